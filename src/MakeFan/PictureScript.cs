/*
 * Runs a step-by-step fan-making sequence on a Spine-animated picture. A tap takes the picture,
 * then the player alternates swipes and taps, each input playing the next "StepN" animation.
 * OnComplete reacts when each animation finishes: it plays voice lines, optionally shows a tap
 * hint, and moves to the next Stage through SetStage, which also turns input back on. Input
 * handlers clear isActive as soon as they start an animation, so a stage cannot fire twice while
 * its animation or voice delay is running. Activate puts the saved start transform and stage back
 * so the picture can be reused.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using Tutorial;
using UnityEngine;

namespace MakeFan
{
    public class PictureScript : MonoBehaviour
    {
        private SkeletonAnimation m_SkeletonAnimation;
        /// <summary>
        /// Gate for presses. Cleared whenever an animation is started, and set again only by
        /// SetStage or Activate.
        /// </summary>
        private bool isActive = true;
        public enum Stage
        {
            Take,
            Down1,
            Down2,
            Down3,
            Down4,
            Down5,
            Down6,
            Swipe1,
            Swipe2,
            Swipe3,
            Swipe4,
            Swipe5,
            CreateVeer
        }
        private bool isDown;
        private Vector2 positionDown;
        /// <summary>
        /// Current step of the sequence. The shown transitions run Take, Swipe1, Down1, Swipe2,
        /// Down2, Swipe3, Down3, Swipe4, Down4, Swipe5, CreateVeer, each advanced by OnComplete or
        /// TakePicture.
        /// </summary>
        private Stage stage;
        

        Vector3 m_StartPosition;
        Vector3 m_StartScale;
        Vector3 m_StartRotation;
        /// <summary>
        /// Holds a single Tap hint whose position is rewritten before each play, because the
        /// picture moves during the sequence.
        /// </summary>
        TutorialItem[] tutorial;
        void Start()
        {
            stage = Stage.Take;
            m_StartPosition = gameObject.transform.position;
            m_StartScale = gameObject.transform.localScale;
            m_StartRotation = gameObject.transform.rotation.eulerAngles;
            if (m_SkeletonAnimation == null)
            {
                m_SkeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
            }
            // The skeleton's state can still be null this early; initializing first lets the
            // SetAnimation and the Complete subscription below work.
            if (m_SkeletonAnimation.state == null)
            {
                m_SkeletonAnimation.Initialize(false);
            }
            m_SkeletonAnimation.state.SetAnimation(0, "Idle", false);
            // Subscribed once here. Activate does not subscribe again, so a reused picture keeps
            // this single handler.
            m_SkeletonAnimation.state.Complete += OnComplete;
            tutorial = new TutorialItem[1];
            tutorial[0] = new TutorialItem(FingerAnimations.Tap, Vector3.zero);
        }
        void OnComplete(TrackEntry trackEntry)
        {
            // Steps 1, 3 and 9 wait for their voice clip plus 0.2 s before unlocking the next
            // stage. For example, a 2.5 s clip unlocks at 2.7 s, and taps in between are ignored
            // because isActive is still false. Steps 2, 4, 6 and 8 unlock the next swipe at once
            // and show the matching dotted line.
            if (trackEntry.animation.name == "Step1")
            {
                AudioController.PlaySound("hp-8", AudioController.StreamGroup.FX);
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-8").length + 0.2f, () =>
                {
                    if (MakeFanController.Instance.isTutorial)
                    {
                        tutorial[0].m_StartPosition = transform.position;
                        TutorialManager.Instance.Play(tutorial, 1f, true, null, 3f);
                    }
                    SetStage(Stage.Down1);
                }).SetId(MakeFanController.Instance.GetID());
            }
            else if (trackEntry.animation.name == "Step2")
            {
                SetStage(Stage.Swipe2);
                MakeFanController.Instance.ViewDottedLine(1);
            }
            else if (trackEntry.animation.name == "Step3")
            {
                AudioController.PlaySound("hp-9", AudioController.StreamGroup.FX);
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-9").length + 0.2f, () =>
                {
                    if (MakeFanController.Instance.isTutorial)
                    {
                        tutorial[0].m_StartPosition = transform.position;
                        TutorialManager.Instance.Play(tutorial, 1f, true, null, 3f);
                    }
                    SetStage(Stage.Down2);
                }).SetId(MakeFanController.Instance.GetID());
            }
            else if (trackEntry.animation.name == "Step4")
            {
                SetStage(Stage.Swipe3);
                MakeFanController.Instance.ViewDottedLine(2);
            }
            else if (trackEntry.animation.name == "Step5")
            {
                if (MakeFanController.Instance.isTutorial)
                {
                    tutorial[0].m_StartPosition = transform.position;
                    TutorialManager.Instance.Play(tutorial, 1f, true, null, 3f);
                }
                SetStage(Stage.Down3);
            }
            else if (trackEntry.animation.name == "Step6")
            {
                MakeFanController.Instance.ViewDottedLine(3);
                SetStage(Stage.Swipe4);
            }
            else if (trackEntry.animation.name == "Step7")
            {
                if (MakeFanController.Instance.isTutorial)
                {
                    tutorial[0].m_StartPosition = transform.position;
                    TutorialManager.Instance.Play(tutorial, 1f, true, null, 3f);
                }
                SetStage(Stage.Down4);
            }
            else if (trackEntry.animation.name == "Step8")
            {
                SetStage(Stage.Swipe5);
                MakeFanController.Instance.ViewDottedLine(4);
            }
            else if (trackEntry.animation.name == "Step9")
            {
                AudioController.PlaySound("hp-10", AudioController.StreamGroup.FX);
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-10").length + 0.2f, () =>
                {
                    if (MakeFanController.Instance.isTutorial)
                    {
                        tutorial[0].m_StartPosition = transform.position;
                        TutorialManager.Instance.Play(tutorial, 1f, true, null, 3f);
                    }
                    SetStage(Stage.CreateVeer);
                }).SetId(MakeFanController.Instance.GetID());
            }
            else if (trackEntry.animation.name == "Step10")
            {
                // Final step: the hint is stopped for good. After the hp-11 clip, the picture is
                // hidden, its collider is turned off, and it is handed to the controller's Dialog.
                TutorialManager.Instance.Stop(true);
                AudioController.PlaySound("hp-11", AudioController.StreamGroup.FX);
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-11").length + 0.2f, () =>
                {
                    gameObject.SetActive(false);
                    gameObject.GetComponent<BoxCollider2D>().enabled = false;
                    MakeFanController.Instance.Dialog(this);
                }).SetId(MakeFanController.Instance.GetID());
            }
        }
        void OnMouseDown()
        {
            // A press is recorded only when input is unlocked. The press position is kept so that
            // OnMouseDrag can measure vertical travel in screen pixels.
            if (isActive && !isDown)
            {
                isDown = true;
                positionDown = Input.mousePosition;
            }
        }
        void OnMouseUp()
        {
            isDown = false;
        }
        void OnMouseDrag()
        {
            if (isDown)
            {
                // Vertical travel in either direction counts. Pressing at y=300 and dragging to
                // 351 gives 51 and triggers; dragging to 250 gives exactly 50 and does not.
                if (Mathf.Abs(Input.mousePosition.y - positionDown.y) > 50f)
                {
                    switch (stage)
                    {
                        case Stage.Swipe1:
                            {
                                // Swipe clears isDown, so the rest of this drag cannot trigger the
                                // same stage again.
                                Swipe(true, "Step1");
                            }
                            break;
                        case Stage.Swipe2:
                            {
                                Swipe(false, "Step3");
                            }
                            break;
                        case Stage.Swipe3:
                            {
                                Swipe(false, "Step5");
                            }
                            break;
                        case Stage.Swipe4:
                            {
                                Swipe(false, "Step7");
                            }
                            break;
                        case Stage.Swipe5:
                            {
                                Swipe(false, "Step9");
                            }
                            break;
                    }
                }
            }
        }
        private void OnMouseUpAsButton()
        {
            // Acts only on a click whose press began while input was unlocked. Tap stages lock
            // input and start their step animation; OnComplete unlocks the following stage.
            if (isDown)
            {
                switch (stage)
                {
                    case Stage.Take:
                        {
                            isActive = false;
                            TakePicture();
                        }
                        break;
                    case Stage.Down1:
                        {
                            isActive = false;
                            TutorialManager.Instance.Stop();
                            PlayAnimation("Step2", false);
                        }
                        break;
                    case Stage.Down2:
                        {
                            isActive = false;
                            TutorialManager.Instance.Stop();
                            PlayAnimation("Step4", false);
                        }
                        break;
                    case Stage.Down3:
                        {
                            TutorialManager.Instance.Stop();
                            PlayAnimation("Step6", false);
                            isActive = false;
                        }
                        break;
                    case Stage.Down4:
                        {
                            TutorialManager.Instance.Stop();
                            PlayAnimation("Step8", false);
                            isActive = false;
                        }
                        break;
                    case Stage.CreateVeer:
                        {
                            TutorialManager.Instance.Stop();
                            PlayAnimation("Step10", false);
                            isActive = false;
                        }
                        break;
                    case Stage.Swipe1:
                        {
                            // Outside GameMode a plain click also completes a swipe stage, so the
                            // drag gesture is not required.
                            if (!DataScript.Instance.GameMode)
                            {
                                Swipe(true, "Step1");
                            }
                        }
                        break;
                    case Stage.Swipe2:
                        {
                            if (!DataScript.Instance.GameMode)
                            {
                                Swipe(false, "Step3");
                            }
                        }
                        break;
                    case Stage.Swipe3:
                        {
                            if (!DataScript.Instance.GameMode)
                            {
                                Swipe(false, "Step5");
                            }
                        }
                        break;
                    case Stage.Swipe4:
                        {
                            if (!DataScript.Instance.GameMode)
                            {
                                Swipe(false, "Step7");
                            }
                        }
                        break;
                    case Stage.Swipe5:
                        {
                            if (!DataScript.Instance.GameMode)
                            {
                                Swipe(false, "Step9");
                            }
                        }
                        break;
                }
            }
        }
        public void SetStage(Stage _stage)
        {
            // Unlocks input together with the stage change, so every stage begins ready to accept
            // a press.
            isActive = true;
            stage = _stage;
        }
        public void PlayAnimation(string animation, bool isRotate)
        {
            m_SkeletonAnimation.state.SetAnimation(0, animation, false);
            if(isRotate)
            {
                // Replaces the current rotation with a fixed one instead of adding to it.
                gameObject.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 180));
            }
        }
        /// <summary>
        /// Restores the transform saved in Start, the Take stage and the Idle pose, and turns the
        /// collider back on. The object is reparented last, under the given parent.
        /// </summary>
        public void Activate(Transform parent)
        {
            isActive = true;
            gameObject.SetActive(true);
            gameObject.transform.position = m_StartPosition;
            gameObject.transform.localScale = m_StartScale;
            gameObject.transform.rotation = Quaternion.Euler(m_StartRotation);
            gameObject.GetComponent<BoxCollider2D>().enabled = true;
            gameObject.GetComponent<Alignment>().SetAlignment();
            stage = Stage.Take;
            m_SkeletonAnimation.state.SetAnimation(0, "Idle", false);
            m_SkeletonAnimation.Initialize(false);
            gameObject.transform.SetParent(parent);
        }
        public void Disable()
        {
            // Only the collider is turned off, so the picture stays visible but stops receiving
            // mouse events.
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
        }
        void TakePicture()
        {
            AudioController.StopSound("hp-5");
            // The old parent is hidden. The picture is then moved to the grandparent so that it
            // stays visible, then enlarged and centred there.
            transform.parent.gameObject.SetActive(false);
            transform.SetParent(transform.parent.parent);
            // Scale grows 2.4 times from its current value over 0.5 s; for example, 0.5 becomes
            // 1.2.
            transform.DOScaleX(transform.localScale.x * 2.4f, 0.5f).SetId(MakeFanController.Instance.GetID());
            transform.DOScaleY(transform.localScale.y * 2.4f, 0.5f).SetId(MakeFanController.Instance.GetID());
            // The controller receives the name of the picture's current skin, presumably for the
            // fan.
            MakeFanController.Instance.SetFanSkin(m_SkeletonAnimation.skeleton.skin.name);
            // When the move ends, hp-6 and hp-7 play in turn, each followed by a 0.3 s gap. Only
            // then do the first dotted line and Swipe1 unlock.
            transform.DOLocalMove(new Vector2(0, 0.55f), .5f).SetId(MakeFanController.Instance.GetID()).OnComplete(() =>
            {
                AudioController.PlaySound("hp-6", AudioController.StreamGroup.FX);
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-6").length + 0.3f, () =>
                {
                    AudioController.PlaySound("hp-7", AudioController.StreamGroup.FX);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-7").length + 0.3f, () =>
                    {
                        MakeFanController.Instance.ViewDottedLine(0);
                        SetStage(Stage.Swipe1);
                    }).SetId(MakeFanController.Instance.GetID());
                }).SetId(MakeFanController.Instance.GetID());
            });
        }
        /// <summary>
        /// stopInstructions is true only for the first swipe, which also cuts off the hp-6 and hp-7
        /// instructions if they are still playing.
        /// </summary>
        void Swipe(bool stopInstructions, string animation)
        {
            // Both flags are cleared, so no press or drag counts until OnComplete calls SetStage
            // again.
            isActive = false;
            isDown = false;
            if(stopInstructions)
            {
                AudioController.StopSound("hp-6");
                AudioController.StopSound("hp-7");
            }
            TutorialManager.Instance.Stop();
            MakeFanController.Instance.HideDottedLine();
            PlayAnimation(animation, false);
        }
        /// <summary>
        /// Repeats the hp-6 and hp-7 chain from TakePicture and ends at the same Swipe1 stage.
        /// </summary>
        void PlayInstructions()
        {
            AudioController.PlaySound("hp-6", AudioController.StreamGroup.FX);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-6").length + 0.3f, () =>
            {
                AudioController.PlaySound("hp-7", AudioController.StreamGroup.FX);
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-7").length + 0.3f, () =>
                {
                    MakeFanController.Instance.ViewDottedLine(0);
                    SetStage(Stage.Swipe1);
                }).SetId(MakeFanController.Instance.GetID());
            }).SetId(MakeFanController.Instance.GetID());
        }
    }
}
