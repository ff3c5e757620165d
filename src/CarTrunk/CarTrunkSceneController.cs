/*
 * Plays a short dialogue at the car trunk: both skeletons idle while the father and Peppa take
 * turns speaking, then the game raises its stage counter and returns to the map. Every step after
 * the first is started by a DOTween delayed call timed to the length of the line just played plus
 * 0.2 seconds, with no animation events involved. While a character speaks, a looping Mouth
 * animation runs on track 1 over the Idle on track 0 and is cleared with an empty animation when
 * the next step begins.
 */
using DG.Tweening;
using FenveFen;
using Spine.Unity;
using UnityEngine;

namespace CarTrunk
{
    public class CarTrunkSceneController : BaseSceneController
    {
        #region Variables

        public static CarTrunkSceneController Instance;
        [SerializeField] private SkeletonAnimation m_Peppa, m_FatherLeo;

        private enum Stage
        {
            Action1, Action2, Action3, Action4, Action5, Action6, Action7, Action8, Action9, Action10, Action11, Action12, Action13, Action14, Action15,
            Action16
        }
        
        #endregion
        
        #region Unity lifecycle

        private void Awake()
        {
            base.Awake();
            Instance = this;
        }

        private void Start()
        {
            // Puts the attachment named Body into the slot named Body on the father's skeleton
            // before any animation is set.
            m_FatherLeo.skeleton.SetAttachment("Body", "Body");
            Action(Stage.Action1);
        }
        #endregion

        #region Action

        private void Action(Stage stage)
        {
            switch (stage)
            {
                case Stage.Action1:

                    m_Peppa.state.SetAnimation(0, "Idle", true);
                    m_FatherLeo.state.SetAnimation(0, "Idle", true);
                    
                    AudioController.PlaySound("dh-19", AudioController.StreamGroup.FX, 1f, false);
                    m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                    // With a 2-second dh-19, Peppa's reply hp-37 starts at 2.2 seconds.
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-19").length + .2f, () =>
                    {
                        Action(Stage.Action2);
                    }).SetId(this.GetID());
                    break;
                
                case Stage.Action2:

                    m_FatherLeo.state.SetEmptyAnimation(1, 0);
                    
                    AudioController.PlaySound("hp-37", AudioController.StreamGroup.FX, 1f, false);
                    m_Peppa.state.SetAnimation(1, "Mouth", true);
                    
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-37").length + .2f, () =>
                    {
                        Action(Stage.Action3);
                    }).SetId(this.GetID());
                    break;
                
                case Stage.Action3:

                    m_Peppa.state.SetEmptyAnimation(1, 0);
                    
                    AudioController.PlaySound("dh-20", AudioController.StreamGroup.FX, 1f, false);
                    m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                    
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-20").length + .2f, () =>
                    {
                        Action(Stage.Action4);
                    }).SetId(this.GetID());
                    break;
                
                case Stage.Action4:
                    
                    m_FatherLeo.state.SetEmptyAnimation(1, 0);
                    
                    // The map is loaded in the same call that clears the mouth, with no wait
                    // beyond the gap after dh-20.
                    DataScript.Instance.CurrentStage++;
                    SceneLoader.Instance.SwitchToScene(Scenes.Map);
                    break;
                
                default:
                    break;
            }
        }
        
        #endregion
    }
}
