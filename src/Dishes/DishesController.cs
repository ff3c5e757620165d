/*
 * Runs a scripted scene in which two Spine characters walk in and trade voiced lines, a thought
 * cloud shows a randomly chosen target dish, and the player picks among the DishesScript objects.
 * Action(Stage) is the hub: each case does its work and schedules the next stage from a tween's
 * OnComplete or a DOVirtual.DelayedCall sized to a voice clip. Stages Action1 to Action6 run on
 * their own; after that the chain waits until ChekDishes is called with a matching index.
 * m_RandomType, chosen once in Start, ties together the cloud sprite, the pick check and the
 * DishId written to DataScript.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using FenveFen;

namespace Dishes
{
    public class DishesController : BaseSceneController
    {
        /// <summary>
        /// Only Action1 to Action12 have cases in Action, so passing Action13 to Action21 has no
        /// effect.
        /// </summary>
        enum Stage
        {
            Action1,
            Action2,
            Action3,
            Action4,
            Action5,
            Action6,
            Action7,
            Action8,
            Action9,
            Action10,
            Action11,
            Action12,
            Action13,
            Action14,
            Action15,
            Action16,
            Action17,
            Action18,
            Action19,
            Action20,
            Action21
        }

        [SerializeField]
        private Spine.Unity.SkeletonAnimation m_Peppa;

        [SerializeField]
        private Spine.Unity.SkeletonAnimation m_FatherLeo;

        [SerializeField]
        private Transform m_PeppaStartPosition;

        [SerializeField]
        private Transform m_FatherStartPosition;

        [SerializeField]
        private SpriteRenderer m_NeededDishes;

        [SerializeField]
        private Spine.Unity.SkeletonAnimation m_Cloud;

        [SerializeField]
        private GameObject m_Troley;

        /// <summary>
        /// Candidate dishes placed in the scene; each exposes an index through GetIndex that is
        /// compared with m_RandomType.
        /// </summary>
        [SerializeField]
        private DishesScript[] m_DishesScript;

        private GameObject[] m_DishesGO;
        private DishesScript[] m_Dishes;
        /// <summary>
        /// Target dish index drawn in Start; the cloud sprite is set only if some DishesScript
        /// reports this same index.
        /// </summary>
        private int m_RandomType;
        /// <summary>
        /// Assigned by ChekDishes just before Action7, which reads it to move the dish, so Action7
        /// must not run before a match.
        /// </summary>
        private GameObject m_SelectedDishes;

        /// <summary>
        /// Published in Awake; every tween and delayed call in Action is tagged with
        /// Instance.GetID().
        /// </summary>
        public static DishesController Instance;

        void Awake()
        {
            // This method hides the base Awake, so it calls it explicitly to keep the base
            // controller's setup.
            base.Awake();
            DishesController.Instance = this;
        }

        private void Start()
        {
            m_FatherLeo.skeleton.SetAttachment("Body", "Body");

            List<int> l_DishTypes = new List<int>();
            l_DishTypes.Add(2);
            l_DishTypes.Add(4);
            l_DishTypes.Add(10);

            // The int overload of Random.Range excludes the upper bound, so it yields 0, 1 or 2
            // with equal chance; a roll of 1 picks 4.
            m_RandomType = l_DishTypes[UnityEngine.Random.Range(0, l_DishTypes.Count)];

            Action(Stage.Action1);
        }

        /// <summary>
        /// Subscribed to the cloud's state in Action5. When "Show" ends, the cloud switches to a
        /// looping Idle on track 0. When "Hide" ends (started in Action7), the cloud object is
        /// turned off.
        /// </summary>
        void OnCompleteFatherCloud(Spine.TrackEntry trackEntry)
        {
            if (trackEntry.animation.name == "Show")
            {
                m_Cloud.state.SetAnimation(0, "Idle", true);
            }
            else if (trackEntry.animation.name == "Hide")
            {
                m_Cloud.gameObject.SetActive(false);
            }
        }

        private void Action(Stage stage)
        {
            switch (stage)
            {
                case Stage.Action1:
                    // Track 0 carries body animations; track 1 is used for the Mouth overlay in
                    // later stages.
                    Callano.Utils.SetAnimationAtRandomFrame(m_Peppa.state, 0, "Walk", true);
                    Callano.Utils.SetAnimationAtRandomFrame(m_FatherLeo.state, 0, "Walk4", true);

                    m_Peppa.transform.DOLocalMove(m_PeppaStartPosition.localPosition, 3.8f).SetId(Instance.GetID()).SetEase(Ease.Linear);
                    // Both moves take 3.8 s with linear easing so the pair arrives together; only
                    // the father's tween advances the chain, so Action2 runs once.
                    m_FatherLeo.transform.DOLocalMove(m_FatherStartPosition.localPosition, 3.8f).SetId(Instance.GetID()).SetEase(Ease.Linear).OnComplete(delegate
                    {
                        Action(Stage.Action2);
                    });
                    break;

                case Stage.Action2:
                    Callano.Utils.SetAnimationAtRandomFrame(m_Peppa.state, 0, "Idle", true);
                    Callano.Utils.SetAnimationAtRandomFrame(m_FatherLeo.state, 0, "Idle", true);

                    // Mouth on track 1 plays over the idle on track 0, and the next stage clears
                    // it with SetEmptyAnimation(1, 0).
                    m_Peppa.state.SetAnimation(1, "Mouth", true);
                    AudioController.PlaySound("hp-28", AudioController.StreamGroup.FX, 1, false, 1);
                    // The wait is the clip length plus 0.2 s; for a 3.0 s clip, Action3 starts
                    // after 3.2 s.
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-28").length + 0.2f, delegate 
                    {
                        Action(Stage.Action3);
                    }).SetId(Instance.GetID());
                    break;

                case Stage.Action3:
                    m_Peppa.state.SetEmptyAnimation(1, 0);
                    m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                    AudioController.PlaySound("dh-13", AudioController.StreamGroup.FX, 1, false, 1);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-13").length + 0.2f, delegate
                    {
                        Action(Stage.Action4);
                    }).SetId(Instance.GetID());
                    break;

                case Stage.Action4:
                    m_FatherLeo.state.SetEmptyAnimation(1, 0);
                    m_Peppa.state.SetAnimation(1, "Mouth", true);
                    AudioController.PlaySound("hp-29", AudioController.StreamGroup.FX, 1, false, 1);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-29").length + 0.2f, delegate
                    {
                        Action(Stage.Action5);
                    }).SetId(Instance.GetID());
                    break;

                case Stage.Action5:
                    // Takes the first script whose index matches; if none matches, m_NeededDishes
                    // keeps its previous sprite.
                    for (int i = 0; i < m_DishesScript.Length; i++)
                    {
                        if (m_RandomType == m_DishesScript[i].GetIndex())
                        {
                            m_NeededDishes.sprite = m_DishesScript[i].GetSpriteDishes();
                            break;
                        }
                    }

                    m_Cloud.gameObject.SetActive(true);
                    // The handler is attached before SetAnimation so that the end of "Show" is
                    // caught.
                    m_Cloud.state.Complete += OnCompleteFatherCloud;
                    m_Cloud.state.SetAnimation(0, "Show", false);
                    AudioController.PlaySound("fx-19", AudioController.StreamGroup.FX, 1, false, 1);
                    // fx-19 and hp-30 start together, but only hp-30's length sets when Action6
                    // begins.
                    AudioController.PlaySound("hp-30", AudioController.StreamGroup.FX, 1, false, 1);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-30").length + 0.2f, delegate
                    {
                        Action(Stage.Action6);
                    }).SetId(Instance.GetID());
                    break;

                case Stage.Action6:
                    m_Peppa.state.SetEmptyAnimation(1, 0);
                    // Action6 schedules nothing, so the chain pauses here until ChekDishes is
                    // called.
                    for (int i = 0; i < m_DishesScript.Length; i++)
                    {
                        m_DishesScript[i].Activate();
                    }
                    break;

                case Stage.Action7:
                    AudioController.PlaySound("fx-5", AudioController.StreamGroup.FX, 1, false, 1);
                    for (int i = 0; i < m_DishesScript.Length; i++)
                    {
                        // Every dish is disabled once the right one is picked.
                        m_DishesScript[i].Disable();
                    }
                    // Stored one below the dish index; a target of 10 writes 9.
                    DataScript.Instance.DishId = m_RandomType - 1;
                    // Order 42 draws the moving dish over sprites with lower sorting orders.
                    m_SelectedDishes.GetComponent<SpriteRenderer>().sortingOrder = 42;
                    m_SelectedDishes.transform.DOMoveX(m_Troley.transform.position.x, 1.2f).SetId(Instance.GetID());
                    // X and Y are tweened separately over the same 1.2 s, with InCubic only on Y,
                    // so the dish follows a curve; only the Y tween advances to Action9.
                    m_SelectedDishes.transform.DOMoveY(m_Troley.transform.position.y, 1.2f).SetId(Instance.GetID()).SetEase(Ease.InCubic).OnComplete(delegate
                    {
                        Action(Stage.Action9);
                    });
                    // Hiding starts at the same moment as the flight; OnCompleteFatherCloud
                    // deactivates the cloud when the animation ends.
                    m_Cloud.state.SetAnimation(0, "Hide", false);
                    break;

                case Stage.Action8:
                    
                    break;

                case Stage.Action9:
                    AudioController.PlaySound("hp-31", AudioController.StreamGroup.FX, 1, false, 1);
                    m_Peppa.state.SetAnimation(1, "Mouth", true);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-31").length + 0.2f, delegate 
                    {
                        Action(Stage.Action10);
                    }).SetId(Instance.GetID());
                    break;

                case Stage.Action10:
                    m_Peppa.state.SetEmptyAnimation(1, 0);
                    m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                    AudioController.PlaySound("dh-14", AudioController.StreamGroup.FX, 1, false, 1);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-14").length + 0.2f, delegate 
                    {
                        Action(Stage.Action11);
                    }).SetId(Instance.GetID());
                    break;

                case Stage.Action11:
                    m_FatherLeo.state.SetEmptyAnimation(1, 0);
                    AudioController.PlaySound("hp-32", AudioController.StreamGroup.FX, 1, false, 1);
                    m_Peppa.state.SetAnimation(1, "Mouth", true);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-32").length + 0.2f, delegate 
                    {
                        Action(Stage.Action12);
                    }).SetId(Instance.GetID());
                    break;

                case Stage.Action12:
                    // The product type is set before the scene switch so the cash register scene
                    // can read it.
                    DataScript.Instance.TypeProduct = DataScript.Product.Dish;
                    SceneLoader.Instance.SwitchToScene(Scenes.CashRegister);
                    break;
            }
        }

        /// <summary>
        /// A matching index stores the dish and runs Action7. Any other index runs Action8, whose
        /// case contains no statements.
        /// </summary>
        public void ChekDishes(int index, GameObject dish)
        {
            if (m_RandomType == index)
            {
                m_SelectedDishes = dish;
                Action(Stage.Action7);
            }
            else
            {
                Action(Stage.Action8);
            }
        }
    }
}
