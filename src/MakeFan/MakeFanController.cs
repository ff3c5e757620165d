/*
 * Runs a scripted scene with the Peppa and m_FatherLeo skeletons, then a short picture game, then
 * a closing scene that ends by switching to the map. Action takes a Stage value, starts that
 * stage's Spine animations, voice clips or DOTween moves, and schedules the next stage. The next
 * stage comes from a tween OnComplete, a DOVirtual.DelayedCall timed from a clip length, or the
 * Spine Complete and Event handlers wired in Start. Peppa's Take5Event1 event leads into PlayGame.
 * Other scripts then call the public methods through Instance, and DontPlay hands control back to
 * Action at Father_ComeBack.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using DG.Tweening;
using System.Collections.Generic;
using Tutorial;
using FenveFen;
using Callano;

namespace MakeFan
{
    /// <summary>
    /// A single active controller is assumed, because Awake overwrites the static Instance that
    /// other scripts and every SetId call read.
    /// </summary>
    public class MakeFanController : BaseSceneController
    {
        public static MakeFanController Instance;

        [SerializeField]
        GameObject m_Part1;

        public SpriteRenderer m_Table;

        [SerializeField]
        SkeletonAnimation m_FatherLeo;
        [SerializeField]
        SkeletonAnimation m_FatherHand;

        [SerializeField]
        SkeletonAnimation m_Peppa;
        [SerializeField]
        SkeletonAnimation m_PeppaHand;

        [SerializeField]
        Transform m_PeppaMovePosition;

        /// <summary>
        /// PlayGame shuffles the scene positions of these sheets among themselves. TakeRectangle
        /// hides the parent of sheet 0, so the array must not be empty.
        /// </summary>
        [SerializeField]
        LeafScript[] ListOfPaperSheet;

        [SerializeField]
        GameObject m_Pictures;

        [SerializeField]
        GameObject m_Leafs;

        [SerializeField]
        SpriteRenderer m_DottedLine;

        /// <summary>
        /// Read only by ViewDottedLine(int), whose index must fall inside this array.
        /// </summary>
        [SerializeField]
        Transform[] m_DottedLinePosition;

        [SerializeField]
        GameObject m_Dialog;

        [SerializeField]
        Transform m_FatherWhisperPosition;

        [SerializeField]
        GameObject m_FatherPaper;
        [SerializeField]
        GameObject m_PeppaPaper;

        [SerializeField]
        Transform m_FatherPaperMovePosition;
        [SerializeField]
        Transform m_PeppaPaperMovePosition;

        /// <summary>
        /// Entries 0, 1 and 2 are read, one per veer stage. The value that ViewParticle returns is
        /// used as a wait time.
        /// </summary>
        [SerializeField]
        MagicParticleController[] m_Particles;

        /// <summary>
        /// Peppa_TakePaper gives each of these a distinct random skin. The veer stages reveal them
        /// in the order 2, 1, 0. SetFanSkin writes to the one at index count.
        /// </summary>
        [SerializeField]
        SkeletonAnimation[] m_Veers;

        [SerializeField]
        Image m_FadeImage;

        [SerializeField]
        SpriteRenderer m_TableBackground;

        [SerializeField]
        Light m_LocalLight1, m_LocalLight2;

        /// <summary>
        /// Captured in Awake before any tween moves the characters. Father_GoAway reuses Peppa's
        /// start point as the father's exit target.
        /// </summary>
        Vector2 m_PeppaStartPosition, m_FatherStartPosition;

        Renderer m_FatherRenderer;

        public bool isTutorial = true;

        /// <summary>
        /// Read in Start for the named animation events and used as the duration of the paper
        /// tweens. Each paper therefore travels for exactly this long before the matching event
        /// handler hides it.
        /// </summary>
        float timeFatherTake, timePeppaTake;

        /// <summary>
        /// Number of Dialog calls so far. It picks the veer that SetFanSkin changes and limits the
        /// game to three rounds.
        /// </summary>
        int count;

        /// <summary>
        /// The last picture passed to Dialog. It is null until then, which PlayGame checks before
        /// re-activating it, while DontPlay uses it without a check.
        /// </summary>
        PictureScript m_Picture;

        TutorialItem[] m_Tutorials;

        private void Awake()
        {
            // Instance is set here so that Start and every later callback can call Instance.GetID
            // when tagging tweens.
            base.Awake();
            Instance = this;
            m_PeppaStartPosition = m_Peppa.transform.position;
            m_FatherStartPosition = m_FatherLeo.transform.position;
        }

        void Start()
        {
            // Several stages advance only through these handlers, so they are attached before the
            // chain starts at the end of Start.
            m_FatherLeo.state.Complete += OnCompleteFather;
            m_FatherLeo.state.Event += OnEventFather;
            m_Peppa.state.Complete += OnCompletePeppa;
            m_Peppa.state.Event += OnEventPeppa;
            m_FatherRenderer = m_FatherLeo.GetComponent<Renderer>();
            // Both hand skeletons stay hidden until a take stage enables them.
            m_FatherHand.gameObject.SetActive(false);
            m_PeppaHand.gameObject.SetActive(false);

            timeFatherTake = Utils.GetAnimationEventTime(m_FatherLeo.skeleton, "Take3Event1");
            timePeppaTake = Utils.GetAnimationEventTime(m_Peppa.skeleton, "Take5Event1");

            Debug.Log(timeFatherTake);
            Debug.Log(timePeppaTake);

            Action(Stage.Peppa_MoveToRoom);
        }

        /// <summary>
        /// StopRun4 ends Peppa's walk-in and moves on to Peppa_Talk. TakeHippo2 falls back to a
        /// looping Idle.
        /// </summary>
        void OnCompletePeppa(TrackEntry trackEntry)
        {
            switch (trackEntry.animation.name)
            {
                case "TakeHippo2":
                    m_Peppa.state.SetAnimation(0, "Idle", true);
                    break;
                case "StopRun4":
                    Action(Stage.Peppa_Talk);
                    break;
                case "Take5":
                    break;
            }
        }

        /// <summary>
        /// Drives the father's part of the chain. StandUp leads to the walk, TakeHippo leads to the
        /// talk, and Take3 unflips him (Father_CreateVeer flipped him) and plays Wag3 once. Wag3's
        /// completion then starts Father_Wag3.
        /// </summary>
        void OnCompleteFather(TrackEntry trackEntry)
        {
            switch (trackEntry.animation.name)
            {
                case "StandUp":
                    Action(Stage.Father_MoveToPeppa);
                    break;
                case "TakeHippo":
                    Action(Stage.Father_Talking);
                    break;
                case "Whisper":
                    break;
                case "Take3":
                    m_FatherLeo.skeleton.flipX = false;
                    m_FatherLeo.state.SetAnimation(0, "Wag3", false);
                    break;
                case "Wag3":
                    Action(Stage.Father_Wag3);
                    break;
            }
        }

        /// <summary>
        /// Fires partway through Take3. Take3Event1 hides the moving paper and the separate hand
        /// skeleton. Take3Event2 shows the veer3 attachment in the Veer4 slot.
        /// </summary>
        void OnEventFather(TrackEntry trackEntry, Spine.Event e)
        {
            if (e.data.name == "Take3Event1")
            {
                m_FatherPaper.SetActive(false);
                m_FatherHand.gameObject.SetActive(false);
            }
            else if (e.data.name == "Take3Event2")
            {
                m_FatherLeo.skeleton.SetAttachment("Veer4", "veer3");
            }
        }

        /// <summary>
        /// Smile only plays a laughing sound. Take5Event1 starts Peppa_Take5Event1, which leads to
        /// PlayGame.
        /// </summary>
        void OnEventPeppa(TrackEntry trackEntry, Spine.Event e)
        {
            if (e.data.name == "Smile")
            {
                Action(Stage.Peppa_Laughing);
            }

            if (e.data.name == "Take5Event1")
            {
                Action(Stage.Peppa_Take5Event1);
            }
        }

        /// <summary>
        /// Acts as a state machine driven by callbacks, not by the order of the enum.
        /// Father_StandUp, Father_TakeHippo, Father_CreateVeer and Peppa_TakePaper schedule nothing
        /// themselves and rely on the Spine handlers above to move on. The usual wait before a next
        /// stage is the clip length plus 0.2s; for example, a 3s clip moves on at 3.2s.
        /// </summary>
        void Action(Stage stage)
        {
            switch (stage)
            {
                case Stage.Peppa_MoveToRoom:
                    // Run loops during the 2s linear move. On arrival StopRun4 plays once, and its
                    // completion triggers Peppa_Talk through OnCompletePeppa.
                    m_Peppa.skeleton.flipX = true;
                    m_Peppa.transform.DOMove(m_PeppaMovePosition.position, 2f).SetEase(Ease.Linear).SetId(Instance.GetID()).OnComplete(() =>
                    {
                        m_Peppa.state.SetAnimation(0, "StopRun4", false);
                    });
                    m_Peppa.state.SetAnimation(0, "Run", true);
                    break;
                case Stage.Peppa_Talk:
                    AudioController.PlaySound("hp-1");
                    m_Peppa.state.SetAnimation(0, "Idle2", true);
                    // Track 1 layers MouthSad over Idle2 on track 0. Father_StandUp clears it with
                    // an empty animation.
                    m_Peppa.state.SetAnimation(1, "MouthSad", true);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-1").length + 0.2f, () =>
                    {
                        Action(Stage.Father_StandUp);
                    }).SetId(Instance.GetID());
                    break;
                case Stage.Father_StandUp:
                    m_Peppa.state.SetEmptyAnimation(1, 0f);
                    m_FatherLeo.state.SetAnimation(0, "StandUp", false);
                    break;
                case Stage.Father_MoveToPeppa:
                    m_FatherLeo.state.SetAnimation(0, "Walk", true);
                    // The father stops 1.5 units left of Peppa's target, so a target at x 2 puts
                    // him at x 0.5. Because a Vector2 is passed, the move targets z 0.
                    Vector2 takePosition = m_PeppaMovePosition.position;
                    takePosition.x -= 1.5f;
                    m_FatherLeo.transform.DOMove(takePosition, 1f).SetEase(Ease.Linear).SetId(Instance.GetID()).OnComplete(() =>
                    {
                        Action(Stage.Father_TakeHippo);
                    });
                    break;
                case Stage.Peppa_Laughing:
                    AudioController.PlaySound("ep-hp-24");
                    break;
                case Stage.Father_TakeHippo:
                    // Body order 8 and hand order 15 make the separate hand skeleton draw above
                    // the body during TakeHippo.
                    m_FatherRenderer.sortingOrder = 8;
                    m_FatherHand.GetComponent<Renderer>().sortingOrder = 15;
                    m_FatherHand.gameObject.SetActive(true);
                    m_FatherLeo.state.SetAnimation(0, "TakeHippo", false);
                    m_FatherHand.state.SetAnimation(0, "TakeHippo", false);
                    m_Peppa.state.SetAnimation(0, "TakeHippo2", false);
                    break;
                case Stage.Father_Talking:
                    // Restores the HandR attachment, steps back 1.2 units left over 0.65s, then
                    // talks on track 1 while dh-5 plays before moving to the whisper.
                    m_FatherLeo.skeleton.SetAttachment("HandR", "HandR");
                    Vector2 walkBackPosition = m_FatherLeo.transform.position;
                    walkBackPosition.x -= 1.2f;
                    m_FatherHand.gameObject.SetActive(false);
                    m_FatherLeo.state.SetAnimation(0, "WalkBack", true);
                    m_FatherLeo.transform.DOMove(walkBackPosition, 0.65f).SetId(Instance.GetID()).OnComplete(() =>
                    {
                        m_FatherLeo.state.SetAnimation(0, "Idle", false);
                        m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                        AudioController.PlaySound("dh-5");
                        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-5").length + 0.2f, () =>
                        {
                            Action(Stage.Father_Whisper);
                        }).SetId(Instance.GetID());
                    });
                    break;
                case Stage.Father_Whisper:
                    m_FatherLeo.state.SetEmptyAnimation(1, 0f);
                    // Zooms to orthographic size 2 at the whisper point. Setting z to -10 means
                    // the move changes only x and y and keeps the camera at the depth used
                    // elsewhere.
                    Camera.main.DOOrthoSize(2f, 1f).SetId(Instance.GetID());
                    var position = m_FatherWhisperPosition.position;
                    position.z = -10f;
                    Camera.main.transform.DOMove(position, 1f).SetId(Instance.GetID()).OnComplete(() =>
                    {
                        m_FatherLeo.state.SetAnimation(0, "Whisper", false);
                        AudioController.PlaySound("bormot1");
                        // Once bormot1 has played plus 0.3s, the camera returns to size 5 at the
                        // origin. Father_CreateVeer starts only after that move completes.
                        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("bormot1").length + 0.3f, () =>
                        {
                            Camera.main.DOOrthoSize(5f, 1f);
                            position = Vector3.zero;
                            position.z = -10f;
                            Camera.main.transform.DOMove(position, 1f).SetId(Instance.GetID()).OnComplete(() =>
                            {
                                Action(Stage.Father_CreateVeer);
                            });
                        }, true).SetId(Instance.GetID());
                    });
                    break;
                case Stage.Father_CreateVeer:
                    AudioController.PlaySound("fx-6");
                    // Flipped for Take3 and unflipped when Take3 completes. The paper is parented
                    // to the father and then moved, rotated and scaled over timeFatherTake to
                    // match m_FatherPaperMovePosition.
                    m_FatherLeo.skeleton.flipX = true;
                    m_FatherLeo.state.SetAnimation(0, "Take3", false);
                    m_FatherHand.gameObject.SetActive(true);
                    m_FatherHand.state.SetAnimation(0, "Take3", false);
                    m_FatherHand.skeleton.flipX = true;
                    m_FatherPaper.transform.SetParent(m_FatherLeo.transform);
                    m_FatherPaper.transform.DOMove(m_FatherPaperMovePosition.position, timeFatherTake).SetEase(Ease.Linear).SetId(Instance.GetID());
                    m_FatherPaper.transform.DORotate(m_FatherPaperMovePosition.rotation.eulerAngles, timeFatherTake).SetId(Instance.GetID());
                    m_FatherPaper.transform.DOScaleX(m_FatherPaperMovePosition.localScale.x, timeFatherTake).SetId(Instance.GetID());
                    m_FatherPaper.transform.DOScaleY(m_FatherPaperMovePosition.localScale.y, timeFatherTake).SetId(Instance.GetID());
                    break;
                case Stage.Father_GoAway:
                    m_FatherLeo.state.SetEmptyAnimation(1, 0f);
                    // Order 12 changes how the father draws while he walks to Peppa's start point
                    // over 2.5s. Peppa moves only after he arrives.
                    m_FatherRenderer.sortingOrder = 12;
                    m_FatherLeo.state.SetAnimation(0, "Walk3", true);
                    m_FatherLeo.transform.DOMove(m_PeppaStartPosition, 2.5f).SetId(Instance.GetID()).OnComplete(() =>
                    {
                        Action(Stage.Peppa_MoveToTable);
                    });
                    break;
                case Stage.Peppa_MoveToTable:
                    m_Peppa.state.SetAnimation(0, "Walk", true);
                    Vector2 tablePosition = m_Peppa.transform.position;
                    // Peppa walks 2.7 units left over 1.5s before taking her paper.
                    tablePosition.x -= 2.7f;
                    m_Peppa.transform.DOMove(tablePosition, 1.5f).SetId(Instance.GetID()).OnComplete(() =>
                    {
                        Action(Stage.Peppa_TakePaper);
                    });
                    break;
                case Stage.Peppa_TakePaper:
                    // Random.Range with int bounds excludes the upper bound, so skins run from 1
                    // to 6. The loop retries until it finds an unused number, which means m_Veers
                    // may hold at most six entries. Example: rolls 4, then 4 again and 2 give
                    // skins "4" and "2".
                    var usedSkins = new List<int>();
                    for (int i = 0; i < m_Veers.Length; i++)
                    {
                        // A null state means the skeleton is not built yet. Initialize(false)
                        // builds it so that SetSkin can be called.
                        if (m_Veers[i].state == null)
                        {
                            m_Veers[i].Initialize(false);
                        }
                        int skinNumber = Random.Range(1, 7);
                        while (usedSkins.Contains(skinNumber))
                        {
                            skinNumber = Random.Range(1, 7);
                        }
                        usedSkins.Add(skinNumber);
                        m_Veers[i].skeleton.SetSkin(skinNumber.ToString());
                    }
                    AudioController.PlaySound("fx-6");
                    m_PeppaHand.gameObject.SetActive(true);
                    m_PeppaHand.state.SetAnimation(0, "Take5", false);
                    m_PeppaHand.skeleton.flipX = true;
                    m_Peppa.state.SetAnimation(0, "Take5", false);
                    // Same pattern as the father's paper, timed by timePeppaTake. The Take5Event1
                    // handler hides the paper and starts Peppa's line.
                    m_PeppaPaper.transform.SetParent(m_Peppa.transform);
                    m_PeppaPaper.transform.DOMove(m_PeppaPaperMovePosition.position, timePeppaTake).SetEase(Ease.Linear).SetId(Instance.GetID());
                    m_PeppaPaper.transform.DORotate(m_PeppaPaperMovePosition.rotation.eulerAngles, timePeppaTake).SetId(Instance.GetID());
                    m_PeppaPaper.transform.DOScaleX(m_PeppaPaperMovePosition.localScale.x, timePeppaTake).SetId(Instance.GetID());
                    m_PeppaPaper.transform.DOScaleY(m_PeppaPaperMovePosition.localScale.y, timePeppaTake).SetId(Instance.GetID());
                    break;
                case Stage.Peppa_TalkingAboutHelp:
                    break;
                case Stage.Father_ComeBack:
                    m_FatherLeo.state.SetAnimation(0, "Walk", true);
                    Vector2 comeBackPosition = m_Peppa.transform.position;
                    // The father stops 3.5 units right of Peppa and is flipped to face her. The
                    // three veer stages follow his 3s walk.
                    comeBackPosition.x += 3.5f;
                    m_FatherLeo.skeleton.flipX = true;
                    m_FatherLeo.transform.DOMove(comeBackPosition, 3f).SetId(Instance.GetID()).OnComplete(() =>
                    {
                        Action(Stage.Peppa_VeerForGrendmother);
                    });
                    break;
                case Stage.Peppa_VeerForGrendmother:
                    m_FatherLeo.state.SetAnimation(0, "Idle", true);
                    AudioController.PlaySound("hp-13");
                    // The next stage waits for the longer of the voice and the particle effect.
                    // With a 2.3s clip (2.5 with the margin) and a 3s particle, the mouth stops at
                    // 2.5s and the next stage starts at 3s.
                    float voiceVeerTime1 = LanguageAudio.GetSoundByName("hp-13").length + 0.2f;
                    float particleVeerTime1 = m_Particles[0].ViewParticle();
                    m_Peppa.state.SetAnimation(1, "Mouth", true);
                    DOVirtual.DelayedCall(voiceVeerTime1, () =>
                    {
                        m_Peppa.state.SetEmptyAnimation(1, 0f);
                    }).SetId(Instance.GetID());
                    DOVirtual.DelayedCall(voiceVeerTime1 > particleVeerTime1 ? voiceVeerTime1 : particleVeerTime1, () =>
                    {
                        Action(Stage.Peppa_VeerForGrendfather);
                    }).SetId(Instance.GetID());
                    break;
                case Stage.Peppa_VeerForGrendfather:
                    // Veers appear in reverse index order: 2 here, 1 in the next stage, 0 in
                    // Father_PraisePeppa. Particle entries are used in forward order.
                    m_Veers[2].gameObject.SetActive(true);
                    AudioController.PlaySound("hp-14");
                    float voiceVeerTime2 = LanguageAudio.GetSoundByName("hp-14").length + 0.2f;
                    float particleVeerTime2 = m_Particles[1].ViewParticle();
                    m_Peppa.state.SetAnimation(1, "Mouth", true);
                    DOVirtual.DelayedCall(voiceVeerTime2, () =>
                    {
                        m_Peppa.state.SetEmptyAnimation(1, 0f);
                    }).SetId(Instance.GetID());
                    DOVirtual.DelayedCall(voiceVeerTime2 > particleVeerTime2 ? voiceVeerTime2 : particleVeerTime2, () =>
                    {
                        Action(Stage.Peppa_VeerForPeppa);
                    }).SetId(Instance.GetID());
                    break;
                case Stage.Peppa_VeerForPeppa:
                    m_Veers[1].gameObject.SetActive(true);
                    AudioController.PlaySound("hp-15");
                    float voiceVeerTime3 = LanguageAudio.GetSoundByName("hp-15").length + 0.2f;
                    float particleVeerTime3 = m_Particles[2].ViewParticle();
                    m_Peppa.state.SetAnimation(1, "Mouth", true);
                    DOVirtual.DelayedCall(voiceVeerTime3, () =>
                    {
                        m_Peppa.state.SetEmptyAnimation(1, 0f);
                    }).SetId(Instance.GetID());
                    DOVirtual.DelayedCall(voiceVeerTime3 > particleVeerTime3 ? voiceVeerTime3 : particleVeerTime3, () =>
                    {
                        Action(Stage.Father_PraisePeppa);
                    }).SetId(Instance.GetID());
                    break;
                case Stage.Father_PraisePeppa:
                    m_Veers[0].gameObject.SetActive(true);
                    m_Peppa.skeleton.flipX = false;
                    m_FatherLeo.state.SetAnimation(0, "Idle", true);
                    m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                    AudioController.PlaySound("dh-7");
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-7").length + 0.2f, () =>
                    {
                        Action(Stage.Peppa_HappyToGoShoping);
                    }).SetId(Instance.GetID());
                    break;
                case Stage.Peppa_HappyToGoShoping:
                    m_FatherLeo.state.SetEmptyAnimation(1, 0f);
                    // Happy1 plays once during hp-16, then Peppa talks while idle during hp-17,
                    // and the narrator line follows.
                    m_Peppa.state.SetAnimation(0, "Happy1", false);
                    AudioController.PlaySound("hp-16");
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-16").length + 0.2f, () =>
                    {
                        m_Peppa.state.SetAnimation(0, "Idle", true);
                        m_Peppa.state.SetAnimation(1, "Mouth", true);
                        AudioController.PlaySound("hp-17");

                        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-17").length + 0.2f, () =>
                        {
                            Action(Stage.Norrator_TalkingAboutPeppa);
                        }).SetId(Instance.GetID());
                    }, true).SetId(Instance.GetID());
					break;
                case Stage.Norrator_TalkingAboutPeppa:
                    m_Peppa.state.SetEmptyAnimation(1, 0f);
                    AudioController.PlaySound("n-7");
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("n-7").length + 0.2f, () =>
                    {
                        // End of the chain: the scene switches to Map after the narrator's line.
                        SceneLoader.Instance.SwitchToScene(Scenes.Map);
                    }).SetId(Instance.GetID());
                    break;
                case Stage.Peppa_Take5Event1:
                    // Hides the hand and paper at the moment of the event. When hp-2 ends, the
                    // mouth track is cleared and the game starts.
                    m_PeppaHand.gameObject.SetActive(false);
                    m_PeppaPaper.SetActive(false);
                    m_Peppa.state.SetAnimation(1, "Mouth", true);
                    AudioController.PlaySound("hp-2");
					DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-2").length + 0.2f, () =>
                    {
                        m_Peppa.state.SetEmptyAnimation(1, 0f);
                        PlayGame();
                    }, true).SetId(Instance.GetID());
                    break;
                case Stage.Father_Wag3:
                    AudioController.PlaySound("dh-6");
                    m_FatherLeo.state.SetAnimation(0, "Idle", true);
                    m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                    // A longer 0.8s margin follows dh-6 before the father leaves.
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-6").length + 0.8f, () =>
                    {
                        Action(Stage.Father_GoAway);
                    }, true).SetId(Instance.GetID());
                    break;
            }
        }

        /// <summary>
        /// Reached from Peppa_Take5Event1 and from PlayAgain. It fades to black over 0.5s; while
        /// the screen is black it resets the camera to size 5 at (0, 12, -10) and shows the leaves
        /// and table background. About 0.2s later it clears the fade, re-activates the last picture
        /// and shuffles the sheets. The dialog is hidden immediately, before the fade finishes.
        /// </summary>
        void PlayGame()
        {
            m_LocalLight1.gameObject.SetActive(false);
            m_LocalLight2.gameObject.SetActive(false);
            m_FadeImage.gameObject.SetActive(true);
            m_FadeImage.color = Color.clear;
            m_FadeImage.DOColor(Color.black, 0.5f).SetId(Instance.GetID()).OnComplete(() =>
            {
                // Killing the camera's tweens stops any pending zoom or move from overriding the
                // size and position set next.
                Camera.main.DOKill();
                Camera.main.transform.DOKill();
                m_Leafs.SetActive(true);
                Camera.main.orthographicSize = 5f;
                Camera.main.transform.position = new Vector3(0f, 12f, -10f);
                m_TableBackground.gameObject.SetActive(true);

                DOVirtual.DelayedCall(0.2f, () =>
                {
                    m_FadeImage.color = Color.clear;
                    m_FadeImage.gameObject.SetActive(false);
                    if (m_Picture != null)
                    {
                        m_Picture.Activate(m_Pictures.transform);
                    }
                    // Positions are copied first because Init moves the sheets. Each sheet then
                    // takes a distinct copied position. With 3 sheets and picks 1, 1, 0 from
                    // [0,1,2], the sheets get positions 1, 2 and 0.
                    var oldPositions = new Vector2[ListOfPaperSheet.Length];
                    var unusedPositions = new List<int>();
                    for (int i = 0; i < ListOfPaperSheet.Length; i++)
                    {
                        oldPositions[i] = ListOfPaperSheet[i].transform.position;
                        unusedPositions.Add(i);
                    }

                    int randomIndex = 0;
                    for (int i = 0; i < ListOfPaperSheet.Length; i++)
                    {
                        randomIndex = Random.Range(0, unusedPositions.Count);
                        ListOfPaperSheet[i].Init(oldPositions[unusedPositions[randomIndex]], i);
                        unusedPositions.RemoveAt(randomIndex);
                    }
                }, true).SetId(Instance.GetID());
                // Activate runs as soon as the fade completes, which is before the delayed call
                // above gives the sheets their new positions.
                for (int i = 0; i < ListOfPaperSheet.Length; i++)
                {
                    ListOfPaperSheet[i].Activate();
                }
                // hp-4 follows hp-3 after hp-3's length plus 0.3s. TakeRectangle stops both
                // sounds.
                AudioController.PlaySound("hp-3");
				DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-3").length + 0.3f, () =>
                {
                    AudioController.PlaySound("hp-4");
                }, true).SetId(Instance.GetID());
            });
            m_Dialog.SetActive(false);
        }

        /// <summary>
        /// Called with the chosen rectangle. It hides the parent of sheet 0, calls KillAllTween,
        /// stops the two prompts, hides the rectangle, plays hp-5 and shows the pictures.
        /// </summary>
        public void TakeRectangle(GameObject rectangle)
        {
            ListOfPaperSheet[0].transform.parent.gameObject.SetActive(false);
            KillAllTween();
            AudioController.StopSound("hp-3");
            AudioController.StopSound("hp-4");
            rectangle.SetActive(false);
            AudioController.PlaySound("hp-5");
			m_Pictures.SetActive(true);
        }


		/// <summary>
		/// Endless pulse: true fades alpha to 0 and false fades back to white, each step taking
		/// 0.5s and calling itself with the flag flipped, so one full cycle lasts 1s. Only
		/// HideDottedLine stops it.
		/// </summary>
		void ViewDottedLine(bool direction)
		{
			if (direction)
			{
				m_DottedLine.DOColor(new Color(1f, 1f, 1f, 0f), 0.5f).OnComplete(() =>
				{
					ViewDottedLine(!direction);
				}).SetId(Instance.GetID());
			}
			else
			{
				m_DottedLine.DOColor(Color.white, 0.5f).OnComplete(() =>
				{
					ViewDottedLine(!direction);
				}).SetId(Instance.GetID());
			}
		}

		/// <summary>
		/// Starts the pulse and places the line at the given position. In tutorial mode a finger
		/// taps 1 unit above the line, drags 2 units down over 1.5s and lifts. z -9 places the
		/// finger between the camera at -10 and the scene.
		/// </summary>
		public void ViewDottedLine(int index)
		{
			ViewDottedLine(true);
			m_DottedLine.gameObject.SetActive(true);
			m_DottedLine.transform.position = m_DottedLinePosition[index].position;
            var finger_start = new Vector3(m_DottedLine.transform.position.x, m_DottedLine.transform.position.y + 1f, -9f);
            var finger_move = new Vector3[2];
            finger_move[0] = finger_start;
            finger_move[1] = new Vector3(finger_start.x, finger_start.y - 2f, finger_start.z);
            if (isTutorial)
            {
                m_Tutorials = new TutorialItem[3];
                m_Tutorials[0] = new TutorialItem(FingerAnimations.Tap_Down, finger_start);
                m_Tutorials[1] = new TutorialItem(FingerAnimations.None, finger_start, finger_move, false, 1.5f);
                m_Tutorials[2] = new TutorialItem(FingerAnimations.Tap_Up, new Vector3(finger_start.x, finger_start.y - 2f, finger_start.z));
                TutorialManager.Instance.Play(m_Tutorials, 1.5f, true, null, 3f);
            }
        }

        public void HideDottedLine()
        {
            // Without DOKill the self-restarting pulse would keep running on the hidden renderer.
            m_DottedLine.DOKill();
			m_DottedLine.gameObject.SetActive(false);
		}

		/// <summary>
		/// Targets the veer at index count, so before the first Dialog call it changes m_Veers[0].
		/// count must stay below m_Veers.Length.
		/// </summary>
		public void SetFanSkin(string skin)
		{
			m_Veers[count].skeleton.SetSkin(skin);
		}

		/// <summary>
		/// Clearing isTutorial stops the finger hints for later rounds. CurrentStage rises only on
		/// the first call. After the increment, a count of 1 or 2 shows the dialog (which leads to
		/// PlayAgain or DontPlay), and a count of 3 goes straight to DontPlay.
		/// </summary>
		public void Dialog(PictureScript picture)
		{
			this.m_Picture = picture;
            isTutorial = false;
			AudioController.PlaySound("hp-12");
			if (count == 0)
			{
				DataScript.Instance.CurrentStage++;
			}
			count++;
            if (count <= 2)
			{
				m_Dialog.SetActive(true);
			}
			else
			{
				DontPlay();
			}
		}

		public void PlayAgain()
		{
			// Stops the dialog voice and reruns PlayGame, which shows m_Picture again and
			// reshuffles the sheets.
			AudioController.StopSound("hp-12");
			PlayGame();
		}

		/// <summary>
		/// Requires a prior Dialog call, since it uses m_Picture. It fades to black over 0.5s, then
		/// starts Father_ComeBack, fades out over 0.2s and moves the camera from the game view back
		/// to the origin.
		/// </summary>
		public void DontPlay()
		{
            m_Picture.gameObject.SetActive(false);
            m_Table.gameObject.SetActive(false);
			m_Peppa.state.SetAnimation(0, "Idle", true);
			AudioController.StopSound("hp-12");
			m_Dialog.SetActive(false);
			m_FadeImage.gameObject.SetActive(true);
			m_FadeImage.DOColor(Color.black, 0.5f).SetId(Instance.GetID()).OnComplete(() =>
			{
				Action(Stage.Father_ComeBack);
				m_FadeImage.DOColor(Color.clear, 0.2f).SetId(Instance.GetID()).OnComplete(() =>
				{
					m_FadeImage.gameObject.SetActive(false);
				});
				Camera.main.transform.position = new Vector3(0, 0, -10);
			});
		}

		/// <summary>
		/// Stages handled by Action. Declaration order is not play order: Peppa_Take5Event1 and
		/// Father_Wag3 are reached from Spine events and completions partway through the chain.
		/// </summary>
		enum Stage
		{
			Peppa_MoveToRoom,

			Peppa_Talk,

			Father_StandUp,

			Father_MoveToPeppa,

			Father_TakeHippo,

			Peppa_Laughing,

			Father_Talking,

			Father_Whisper,

			Father_CreateVeer,

			Father_GoAway,

			Peppa_MoveToTable,

			Peppa_TakePaper,

			Peppa_TalkingAboutHelp,

			Father_ComeBack,

			Father_PraisePeppa,

			Peppa_HappyToGoShoping,

			Norrator_TalkingAboutPeppa,

			Peppa_Take5Event1,

			Father_Wag3,

            Peppa_VeerForGrendmother,

            Peppa_VeerForGrendfather,

            Peppa_VeerForPeppa
        }
    }
}
