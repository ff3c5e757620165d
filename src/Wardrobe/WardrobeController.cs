/*
 * Runs the wardrobe scene as a chain of stages. Action(stage) starts animations, sounds and
 * tweens, then schedules the next stage from a tween's OnComplete or from a DOVirtual.DelayedCall
 * timed to a voice clip's length plus 0.2 s. The early stages walk the characters in, play the
 * dialogue and show Peppa in the kimono skeleton next to the activated clothes. The chain then
 * waits while ChangePeppaSkin applies outfits, and Choice resumes it at stage 7, which saves the
 * pick and switches to the cash register scene. A looping Mouth animation on track 1, over the
 * body animation on track 0, shows who is speaking.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using Spine;
using FenveFen;
using Callano;

namespace Wardrobe
{
    public class WardrobeController : BaseSceneController
    {
        public static WardrobeController Instance;

        public GameObject m_Choice;

        [SerializeField]
        private SkeletonAnimation m_Peppa;
        [SerializeField]
        private SkeletonAnimation m_PeppaInKimono;
        [SerializeField]
        private SkeletonAnimation m_FatherLeo;
        [SerializeField]
        private SkeletonAnimation m_Curtain;
        [SerializeField]
        private GameObject m_Trolley;

        [SerializeField]
        private Transform m_PeppaStartPosition;
        [SerializeField]
        private Transform m_FatherStartPosition;
        [SerializeField]
        private Transform m_PeppaTrolleyPosition;
        [SerializeField]
        private Transform m_FatherTrolleyPosition;
        [SerializeField]
        private Transform m_PeppaTrolleySitPosition;
        [SerializeField]
        private Transform m_ClothesPosition;
        [SerializeField]
        private Transform m_WardrobePosition;
        [SerializeField]
        private Transform m_FatherMovePosition;
        [SerializeField]
        private ClothesScript[] m_Clothes;


        /// <summary>
        /// Skin names for ChangePeppaSkin, indexed 0 to 7. An out-of-range index throws at SetSkin,
        /// after m_SkinIndex has already been set and fx-5 has already played.
        /// </summary>
        private string[] m_ClothesSkin = { "Hippo1", "Hippo2", "Hippo3", "Hippo4", "Hippo5", "Hippo6", "Hippo7", "Hippo8" };
        /// <summary>
        /// Voice clips picked at random for the reactions: m_WowFather for the father during Idle3,
        /// m_Wow for Peppa during Idle2.
        /// </summary>
        private string[] m_WowFather = { "uv-dh-13", "uv-dh-14", "uv-dh-12" };
        private string[] m_Wow = { "ep-hp-4" };

        private int m_SkinIndex = 0;

        private bool isPlaySound = false;
        /// <summary>
        /// Flips on every skin change, so reactions run Idle2, Idle3, Idle2 and so on, starting
        /// with Idle2.
        /// </summary>
        private bool isFatherSound = false;

        private enum Stage
        {
            Action1, Action2, Action3, Action4, Action5, Action6, Action7, Action8, Action9, Action10, Action11, Action12, Action13, Action14, Action15, Action16, Action17, Action18
        };

        private void Awake()
        {
            base.Awake();
            Instance = this;
        }

        void Start()
        {
            // Handlers are attached before stage 1 begins. The kimono skeleton stays hidden until
            // stage 6 places it at the wardrobe.
            m_Curtain.state.Complete += OnEndCurtain;
            m_PeppaInKimono.state.Complete += OnComplete;
            m_PeppaInKimono.state.Event += OnEvent;
            m_PeppaInKimono.gameObject.SetActive(false);

            m_FatherLeo.skeleton.SetAttachment("Body", "Body");

            Action(Stage.Action1);
        }

        private void OnEvent(TrackEntry trackEntry, Spine.Event e)
        {
            Debug.Log(e.data.name);
            if (e.data.name == "Idle2Event1")
            {
                Debug.Log("Hippo");
                // Random.Range with int arguments excludes the upper bound, so index runs from 0
                // to Length - 1; with one entry in m_Wow it is always 0.
                int index = Random.Range(0, m_Wow.Length);
                AudioController.PlaySound(m_Wow[index]);
            }
            else if (e.data.name == "Idle3Event1")
            {
                Debug.Log("Father");
                m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                int index = Random.Range(0, m_WowFather.Length);
                AudioController.PlaySound(m_WowFather[index]);

                // The father's Mouth track is cleared after the chosen clip's length. The delay is
                // tagged with GetID(), like the stage tweens.
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName(m_WowFather[index]).length, () =>
                {
                    m_FatherLeo.state.SetEmptyAnimation(1, 0f);
                }).SetId(GetID());
            }
        }

        private void OnComplete(TrackEntry trackEntry)
        {
            // Both one-shot reactions return to the looping Idle on track 0.
            if (trackEntry.Animation.Name == "Idle2")
            {
                m_PeppaInKimono.state.SetAnimation(0, "Idle", true);
            }
            else if (trackEntry.Animation.Name == "Idle3")
            {
                m_PeppaInKimono.state.SetAnimation(0, "Idle", true);
            }
        }

        private void OnEndCurtain(TrackEntry trackEntry)
        {
            // Once the curtain has opened, it plays Idle once without looping.
            if (trackEntry.Animation.Name == "Open")
            {
                m_Curtain.state.SetAnimation(0, "Idle", false);
            }
        }

        private void Action(Stage stage)
        {
            switch (stage)
            {
                case Stage.Action1:
                    {
                        m_Peppa.state.SetAnimationAtRandomFrame(0, "Walk", true);
                        m_FatherLeo.state.SetAnimationAtRandomFrame(0, "Walk4", true);

                        // Both walks last 2.8 s, and only the father's tween moves the chain on,
                        // so the equal durations keep the two in step.
                        m_Peppa.transform.DOLocalMove(m_PeppaStartPosition.localPosition, 2.8f).SetEase(Ease.Linear).SetId(GetID());
                        m_FatherLeo.transform.DOLocalMove(m_FatherStartPosition.localPosition, 2.8f).SetEase(Ease.Linear).SetId(GetID()).OnComplete(() =>
                        {
                            Action(Stage.Action2);
                        });
                    }
                    break;
                case Stage.Action2:
                    {
                        m_Peppa.state.SetAnimationAtRandomFrame(0, "Idle", true);
                        m_FatherLeo.state.SetAnimationAtRandomFrame(0, "Idle", true);

                        m_Peppa.state.SetAnimation(1, "Mouth", true);
                        AudioController.PlaySound("hp-34");

                        // The speaker's Mouth loops while the line plays, and the next stage
                        // starts 0.2 s after the clip ends. That next stage clears the Mouth
                        // track.
                        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-34").length + 0.2f, () =>
                        {
                            Action(Stage.Action3);
                        }).SetId(GetID());
                    }
                    break;
                case Stage.Action3:
                    {
                        m_Peppa.state.SetEmptyAnimation(1, 0f);

                        AudioController.PlaySound("dh-17");
                        m_FatherLeo.state.SetAnimation(1, "Mouth", true);

                        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-17").length + 0.2f, () =>
                        {
                            Action(Stage.Action4);
                        }).SetId(GetID());
                    }
                    break;
                case Stage.Action4:
                    {
                        m_FatherLeo.state.SetEmptyAnimation(1, 0f);
                        AudioController.PlaySound("hp-35");

                        m_Peppa.state.SetAnimation(1, "Mouth", true);

                        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-35").length + 0.2f, () =>
                        {
                            Action(Stage.Action5);
                        }).SetId(GetID());
                    }
                    break;
                case Stage.Action5:
                    {
                        m_Peppa.state.SetEmptyAnimation(1, 0f);
                        m_Peppa.state.SetAnimation(0, "Walk", true);

                        // Two seconds into Peppa's 4.2 s walk, stage 10 plays the curtain sound
                        // and opens the curtain before she arrives.
                        DOVirtual.DelayedCall(2, () =>
                        {
                            Action(Stage.Action10);
                        }).SetId(GetID());

                        m_FatherLeo.state.SetAnimation(0, "Walk", true);
                        // The trolley is unparented and keeps its world position. The father is
                        // drawn at sorting order 13 while he walks to m_FatherMovePosition over 1
                        // s, and then he idles.
                        m_Trolley.transform.SetParent(null);
                        m_FatherLeo.GetComponent<Renderer>().sortingOrder = 13;

                        m_FatherLeo.transform.DOMove(m_FatherMovePosition.position, 1f).SetId(GetID()).OnComplete(() =>
                        {
                            m_FatherLeo.state.SetAnimation(0, "Idle", true);
                        });
                        // X and Y are tweened separately, but with the same 4.2 s linear timing,
                        // so Peppa moves in a straight line. The X tween's completion starts stage
                        // 6.
                        m_Peppa.transform.DOMoveY(m_WardrobePosition.position.y, 4.2f).SetEase(Ease.Linear).SetId(GetID());
                        m_Peppa.transform.DOMoveX(m_WardrobePosition.position.x, 4.2f).SetEase(Ease.Linear).SetId(GetID()).OnComplete(() =>
                        {
                            Action(Stage.Action6);
                        });
                    }
                    break;
                case Stage.Action6:
                    {
                        // The plain skeleton is swapped for the kimono one at the wardrobe and the
                        // clothes are activated. The chain stops here until Choice is called.
                        m_PeppaInKimono.transform.position = m_WardrobePosition.position;
                        m_PeppaInKimono.gameObject.SetActive(true);
                        m_Peppa.gameObject.SetActive(false);

                        for (int i = 0; i < m_Clothes.Length; i++)
                        {
                            m_Clothes[i].Activate();
                        }
                    }
                    break;
                case Stage.Action7:
                    m_Choice.SetActive(false);
                    for (int i = 0; i < m_Clothes.Length; i++)
                    {
                        m_Clothes[i].Deactivate();
                    }

                    // KimonoId is one-based: skin index 0 (Hippo1) saves 1 and index 7 (Hippo8)
                    // saves 8. If no skin was ever picked, it saves 1.
                    DataScript.Instance.KimonoId = m_SkinIndex + 1;

                    Debug.Log(DataScript.Instance.KimonoId);

                    AudioController.PlaySound("hp-36");
                    m_PeppaInKimono.state.SetAnimation(1, "Mouth", true);

                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-36").length + 0.2f, () =>
                    {
                        Action(Stage.Action8);
                    }).SetId(GetID());
                    break;
                case Stage.Action8:
                    {
                        m_PeppaInKimono.state.SetEmptyAnimation(1, 0f);
                        AudioController.PlaySound("dh-18");
                        m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-18").length + 0.2f, () =>
                        {
                            Action(Stage.Action9);
                        }).SetId(GetID());
                    }
                    break;
                case Stage.Action9:
                    m_FatherLeo.state.SetEmptyAnimation(1, 0f);
                    // The product type is stored on DataScript before the scene switch.
                    DataScript.Instance.TypeProduct = DataScript.Product.Kimono;
                    SceneLoader.Instance.SwitchToScene(Scenes.CashRegister);
                    break;
                case Stage.Action10:
                    AudioController.PlaySound("fx-6");
                    m_Curtain.state.SetAnimation(0, "Open", false);
                    break;
            }
        }

        public void ChangePeppaSkin(int index)
        {
            m_SkinIndex = index;
            AudioController.PlaySound("fx-5");
            // The skin changes at once. The reaction animation then fires the event that plays the
            // voice, and OnComplete returns Peppa to Idle.
            m_PeppaInKimono.skeleton.SetSkin(m_ClothesSkin[index]);

            if (!isFatherSound)
            {
                m_PeppaInKimono.state.SetAnimation(0, "Idle2", false);
            }
            else
            {
                m_PeppaInKimono.state.SetAnimation(0, "Idle3", false);
            }

            isFatherSound = !isFatherSound;

            // The confirm control appears after the first outfit is picked and stays until stage 7
            // hides it.
            if (!m_Choice.activeInHierarchy)
            {
                m_Choice.SetActive(true);
            }

        }

        public void Choice()
        {
            AudioController.PlaySound("TestButtonClick");
            Action(Stage.Action7);
        }
    }
}
