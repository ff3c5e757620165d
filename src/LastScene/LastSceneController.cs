/*
 * Runs a closing scene in which six Spine characters play looping animations until m_George's
 * one-shot "Searching" ends. When it ends, the other characters react and a timed dialogue chain
 * alternates between m_Hippo and m_Father. Each spoken line plays its clip, opens the speaker's
 * mouth layer on track 1, clears the previous speaker's mouth layer and schedules the next line
 * for the clip length plus 0.2 seconds. Every delayed call is tagged with Instance.GetID(). After
 * the last line the scene waits one second, sets CurrentStage to -1 and loads the map scene.
 */
using DG.Tweening;
using FenveFen;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace LastScene
{
    public class LastSceneController : BaseSceneController
    {
        /// <summary>
        /// Assigned in Awake; each delayed call reads it for its ID, so it must be set before the
        /// sequence starts.
        /// </summary>
        public static LastSceneController Instance;

        [SerializeField] private SkeletonAnimation m_Father;
        [SerializeField] private SkeletonAnimation m_Mother;
        [SerializeField] private SkeletonAnimation m_MotherHand;
        [SerializeField] private SkeletonAnimation m_Hippo;
        [SerializeField] private SkeletonAnimation m_George;
        [SerializeField] private SkeletonAnimation m_Lala;
        [SerializeField] private SpriteRenderer m_Ikebana;

        private void Awake()
        {
            base.Awake();
            Instance = this;
        }

        private void Start()
        {
            // SetAnimation and the Complete subscriptions below dereference state, so any skeleton
            // not yet initialized would throw a NullReferenceException there.
            if(m_Father.state == null)
            {
                m_Father.Initialize(false);
            }
            if(m_Mother.state == null)
            {
                m_Mother.Initialize(false);
            }
            if(m_MotherHand.state == null)
            {
                m_MotherHand.Initialize(false);
            }
            if(m_Hippo.state == null)
            {
                m_Hippo.Initialize(false);
            }
            if(m_George.state == null)
            {
                m_George.Initialize(false);
            }
            if(m_Lala.state == null)
            {
                m_Lala.Initialize(false);
            }

            m_Ikebana.sprite = DataScript.Instance.GetIkebana(-1);
            
            m_Father.state.SetAnimation(0,"Seating4",true);
            m_Mother.state.SetAnimation(0,"Play",true);
            m_MotherHand.state.SetAnimation(0,"Play",true);
            m_Hippo.state.SetAnimation(0,"Drawing",true);
            // This is the only non-looping starting animation, so its Complete event is what
            // triggers the whole sequence.
            m_George.state.SetAnimation(0,"Searching",false);
            m_Lala.state.SetAnimation(0,"Playing",true);

            // m_MotherHand gets no handler of its own; OnCompleteMother switches it together with
            // m_Mother so the two stay in step.
            m_George.state.Complete += OnCompleteGeorg;
            m_Father.state.Complete += OnCompleteFather;
            m_Mother.state.Complete += OnCompleteMother;
            m_Hippo.state.Complete += OnCompleteHippo;
            m_Lala.state.Complete += OnCompleteLala;
        }

        /// <summary>
        /// Complete also fires at the end of every loop of a looping animation, so each handler
        /// checks the animation name and ignores the others.
        /// </summary>
        private void OnCompleteFather(TrackEntry trackEntry)
        {
            // The one-shot "Surprised" reaction is followed by a looping idle so the pose holds
            // until the scene ends.
            if(trackEntry.animation.name == "Surprised")
            {
                m_Father.state.SetAnimation(0,"SurprisedIdle",true);
            }
        }

        private void OnCompleteMother(TrackEntry trackEntry)
        {
            if(trackEntry.animation.name == "Confused")
            {
                m_Mother.state.SetAnimation(0,"ConfusedIdle",true);
                m_MotherHand.state.SetAnimation(0,"ConfusedIdle",true);
            }
        }

        private void OnCompleteHippo(TrackEntry trackEntry)
        {
            if(trackEntry.animation.name == "Surprised2")
            {
                m_Hippo.state.SetAnimation(0,"SurprisedIdle",true);
            }
        }

        private void OnCompleteLala(TrackEntry trackEntry)
        {
            if(trackEntry.animation.name == "Confused")
            {
                m_Lala.state.SetAnimation(0,"ConfusedIdle",true);
            }
        }

        /// <summary>
        /// Starts every reaction on track 0 and puts a looping mouth layer for m_George on track 1
        /// while "ji-3" plays. HippoPhrase1 starts one second after the clip ends, for example at
        /// 3.5 seconds if the clip is 2.5 seconds long.
        /// </summary>
        private void OnCompleteGeorg(TrackEntry trackEntry)
        {
            if(trackEntry.animation.name == "Searching")
            {
                m_Mother.state.SetAnimation(0,"Confused",false);
                m_MotherHand.state.SetAnimation(0,"Confused",false);
                m_Hippo.state.SetAnimation(0,"Surprised2",false);
                m_George.state.SetAnimation(0,"Idle4",true);
                m_Lala.state.SetAnimation(0,"Confused",false);
                m_Father.state.SetAnimation(0,"Surprised",false);

                AudioController.PlaySound("ji-3",AudioController.StreamGroup.FX);
                m_George.state.SetAnimation(1,"Mouth",true);

                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("ji-3").length + 1f, () =>
                {
                    HippoPhrase1();
                    
                }).SetId(Instance.GetID());
            }
        }
        
        #region HippoPhrases

        /// <summary>
        /// A mix duration of 0 clears the previous speaker's mouth layer immediately. The chain
        /// runs HippoPhrase1, FatherPhrase1, HippoPhrase2, FatherPhrase2, HippoPhrase3,
        /// FatherPhrase3.
        /// </summary>
        private void HippoPhrase1()
        {
            m_George.state.SetEmptyAnimation(1,0);
            AudioController.PlaySound("hp-82",AudioController.StreamGroup.FX);
            m_Hippo.state.SetAnimation(1,"Mouth",true);
            // The 0.2 second gap runs from the end of the clip, so the next speaker never starts
            // over this one.
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-82").length+0.2f, FatherPhrase1).SetId(Instance.GetID());
        }
        
        private void HippoPhrase2()
        {
            m_Father.state.SetEmptyAnimation(1,0);
            AudioController.PlaySound("hp-82",AudioController.StreamGroup.FX);
            m_Hippo.state.SetAnimation(1,"Mouth",true);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-82").length+0.2f, FatherPhrase2).SetId(Instance.GetID());
        }
        
        private void HippoPhrase3()
        {
            m_Father.state.SetEmptyAnimation(1,0);
            AudioController.PlaySound("hp-83",AudioController.StreamGroup.FX);
            m_Hippo.state.SetAnimation(1,"Mouth",true);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-83").length+0.2f, FatherPhrase3).SetId(Instance.GetID());
        }

        private void FatherPhrase1()
        {
            m_Hippo.state.SetEmptyAnimation(1,0);
            AudioController.PlaySound("dh-26",AudioController.StreamGroup.FX);
            m_Father.state.SetAnimation(1,"Mouth",true);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-26").length+0.2f, HippoPhrase2).SetId(Instance.GetID());
        }
        
        private void FatherPhrase2()
        {
            m_Hippo.state.SetEmptyAnimation(1,0);
            AudioController.PlaySound("dh-27",AudioController.StreamGroup.FX);
            m_Father.state.SetAnimation(1,"Mouth",true);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-27").length+0.2f, HippoPhrase3).SetId(Instance.GetID());
        }
        
        private void FatherPhrase3()
        {
            m_Hippo.state.SetEmptyAnimation(1,0);
            AudioController.PlaySound("hp-84",AudioController.StreamGroup.FX);
            m_Father.state.SetAnimation(1,"Mouth",true);
            // The last step closes m_Father's mouth, waits one more second, then resets the stage
            // and leaves for the map.
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-84").length+0.2f, () =>
            {
                m_Father.state.SetEmptyAnimation(1,0);
                DOVirtual.DelayedCall(1f, () =>
                {
                    DataScript.Instance.CurrentStage = -1;
                    SceneLoader.Instance.SwitchToScene(Scenes.Map);
                }).SetId(Instance.GetID());
                
            }).SetId(Instance.GetID());
        }

        #endregion
    }
}
