/*
 * Plays a short car scene in stages: five Spine skeletons play GetIn, the father and Peppa trade
 * voice lines, then everything rides off and the game returns to the map. Start hooks Peppa's
 * Complete event, which is the only path into Action2. Later stages run either directly or from
 * DOTween delayed calls timed to the sound just started, and each call and tween is tagged with
 * the id from GetID. The last stage raises DataScript's CurrentStage before switching scenes.
 */
using DG.Tweening;
using FenveFen;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace CarScene
{
    public class CarSceneController : BaseSceneController
    {
        #region Variables

        /// <summary>
        /// Set in Awake to the most recently awoken instance.
        /// </summary>
        public static CarSceneController Instance;
        /// <summary>
        /// Peppa's skeleton drives the stage flow through its Complete event; the other four are
        /// only given the same animation names she is.
        /// </summary>
        [SerializeField] private SkeletonAnimation m_Peppa, m_FatherLeo, m_Door, m_Back, m_Front;
        [SerializeField] private Transform m_PeppaStartPosition, m_FatherStartPosition;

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
            m_Peppa.state.Complete += OnCompletePeppa;
            
            Action(Stage.Action1);
        }

        private void OnCompletePeppa(TrackEntry trackEntry)
        {
            // Only the end of Peppa's GetIn advances the scene; completions of her looping Idle
            // and Ride animations fall to the default and are ignored.
            switch (trackEntry.Animation.Name)
            {
                case "GetIn":
                    Action(Stage.Action2);
                    break;
                
                default:
                    break;
            }
        }
        #endregion

        #region Action

        private void Action(Stage stage)
        {
            switch (stage)
            {
                case Stage.Action1:
                    m_Peppa.state.SetAnimation(0,"GetIn", false);
                    m_FatherLeo.state.SetAnimation(0, "GetIn", false);
                    m_Door.state.SetAnimation(0, "GetIn", false);
                    m_Back.state.SetAnimation(0, "GetIn", false);
                    m_Front.state.SetAnimation(0, "GetIn", false);
                    break;
                
                case Stage.Action2:
                    
                    AudioController.PlaySound("fx-9", AudioController.StreamGroup.FX, 1f, false);
                    // The looping motor sound starts 0.2 seconds after fx-9 ends, so a 1.5-second
                    // fx-9 puts it at 1.7 seconds.
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("fx-9").length + .2f, () =>
                    {
                        AudioController.PlaySound("motor", AudioController.StreamGroup.FX, 1f, true);
                    }).SetId(this.GetID());

                    m_Peppa.state.SetAnimation(0,"Idle", true);
                    m_FatherLeo.state.SetAnimation(0, "Idle", true);
                    m_Door.state.SetAnimation(0, "Idle", true);
                    m_Back.state.SetAnimation(0, "Idle", true);
                    m_Front.state.SetAnimation(0, "Idle", true);
                    // Action3 runs right away, so the first voice line starts together with fx-9
                    // rather than after it.
                    Action(Stage.Action3);
                    break;
                
                case Stage.Action3:

                    // A looping Mouth on track 1 layers over the Idle on track 0 while the line
                    // plays, and stays until an empty animation clears it.
                    m_FatherLeo.state.SetAnimation(1,"Mouth", true);
                    
                    AudioController.PlaySound("dh-15", AudioController.StreamGroup.FX, 1f, false);
                    // The next stage waits for the clip length plus a 0.2-second gap; Action4 and
                    // Action5 are paced the same way.
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-15").length + .2f, () =>
                    {
                        Action(Stage.Action4);
                    }).SetId(this.GetID());
                    break;
                
                case Stage.Action4:
                    
                    m_FatherLeo.state.SetEmptyAnimation(1,0);
                    
                    AudioController.PlaySound("hp-33", AudioController.StreamGroup.FX, 1f, false);
                    m_Peppa.state.SetAnimation(1, "Mouth", true);
                    
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-33").length + .2f, () =>
                    {
                        Action(Stage.Action5);
                    }).SetId(this.GetID());
                    break;
                
                case Stage.Action5:
                    
                    m_Peppa.state.SetEmptyAnimation(1,0);
                    
                    AudioController.PlaySound("dh-16", AudioController.StreamGroup.FX, 1f, false);
                    m_FatherLeo.state.SetAnimation(1,"Mouth", true);
                    
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-16").length + .2f, () =>
                    {
                        Action(Stage.Action6);
                    }).SetId(this.GetID());
                    break;
                
                case Stage.Action6:
                    
                    m_FatherLeo.state.SetEmptyAnimation(1,0);
                    m_FatherLeo.state.SetAnimation(0,"Ride", true);
                    m_Peppa.state.SetAnimation(0,"Ride", true);
                    m_Door.state.SetAnimation(0, "Ride", true);
                    m_Front.state.SetAnimation(0, "Ride", true);
                    m_Back.state.SetAnimation(0, "Ride", true);
                    Vector2 newPosition = m_Peppa.transform.parent.position;
                    newPosition.x -= 10;
                    // Moves the parent of Peppa's skeleton, with everything under it, 10 units
                    // left over 6 seconds at constant speed.
                    m_Peppa.transform.parent.DOMove(newPosition, 6, false).SetEase(Ease.Linear).SetId(this.GetID());
                    
                    // The scene switch comes after 1 second while the 6-second move is still
                    // running, so about 1.7 of the 10 units are covered before leaving.
                    DOVirtual.DelayedCall(1, () =>
                    {
                        AudioController.StopSound("motor");
                        DataScript.Instance.CurrentStage++;
                        SceneLoader.Instance.SwitchToScene(Scenes.Map);
                    }).SetId(this.GetID());
                    break;
                
                default:
                    break;
            }
        }
        
        #endregion
    }
}
