/*
 * Runs a checkout scene as a chain of stages: the father and hippo walk to the counter, the player
 * picks products one at a time, and each product rides the belt to the cashier, who packs it while
 * the totals update. The player then pays by terminal or cash, and the scene switches to a
 * follow-up scene chosen by product type. Action(Stage) drives the flow, and each stage starts the
 * next from a tween's OnComplete, a delayed call, or the cashier's Spine Complete/Event callbacks.
 * Move is the public entry that feeds the chosen product into the stages. Start must run first,
 * since it sets Instance, subscribes the callbacks and records the package position.
 */
using FenveFen;
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Event = Spine.Event;
using Tutorial;
using UnityEngine.SceneManagement;

namespace CashRegister
{
    public class CashRegisterController : BaseSceneController
    {
        /// <summary>
        /// Assigned in Start, so it refers to the most recently started controller and is null
        /// before any Start has run.
        /// </summary>
        public static CashRegisterController Instance;

        [SerializeField] private SkeletonAnimation m_Father;
        [SerializeField] private SkeletonAnimation m_Hippo;
        [SerializeField] private SkeletonAnimation m_Trolley;
        [SerializeField] private SkeletonAnimation m_Cashier;

        [SerializeField] private Transform m_FatherMovePosition;
        [SerializeField] private Transform m_HippoMovePosition;
        [SerializeField] private Transform m_FatherEndPosition;
        [SerializeField] private Transform m_HippoEndPosition;

        [SerializeField] private Transform m_ProductFirstPosition;
        [SerializeField] private Transform m_ProductSecondPosition;

        [SerializeField] private LentaScript m_LentaScript;

        /// <summary>
        /// One array per product type; only the one matching DataScript.Instance.TypeProduct is
        /// shown, activated and walked through with index.
        /// </summary>
        [SerializeField] private ProductScript[] m_Table;
        [SerializeField] private ProductScript[] m_Dish;
        [SerializeField] private ProductScript[] m_Kimono;

        [SerializeField] private TextMesh m_Current;
        [SerializeField] private TextMesh m_Summary;

        /// <summary>
        /// Copies of the package made on the cashier's "End" event and parented to the trolley;
        /// LastStage lays them out on the trolley for product types other than Table and Dish.
        /// </summary>
        private List<GameObject> m_Products = new List<GameObject>();
        [SerializeField] private GameObject m_Shop;
        [SerializeField] private GameObject m_Terminal;
        [SerializeField] private GameObject m_Cash;

        [SerializeField] private GameObject m_Dialog;
        [SerializeField] private GameObject m_Package;
        [SerializeField] private SpriteRenderer m_PackageBack;
        [SerializeField] private SpriteRenderer m_PackageFront;

        /// <summary>
        /// Position in the active product array; it starts at 0 in Start, is raised in Action7, and
        /// Activate reads it to pick the next product.
        /// </summary>
        private int index;

        private ProductScript m_CurrentProduct;

        /// <summary>
        /// Price of the last packed product; m_SummaryPrice accumulates every packed price, so
        /// products priced 10 then 15 show 15 and 25.
        /// </summary>
        private int m_CurrentPrice;
        private int m_SummaryPrice;

        /// <summary>
        /// Offsets added to both belt target points, set per product type in Start: Table gives
        /// (0.3, 0.3), Dish (0, 0.5) and Kimono (0, -0.1), since both fields start at zero.
        /// </summary>
        private float biasX;
        private float biasY;

        /// <summary>
        /// Resting place of the package, captured in Start before any tween moves it; it serves as
        /// the reset target in OnComplete, the drop target in Action9 and the height reference in
        /// Update.
        /// </summary>
        private Vector3 m_PackageStartPosition;
        /// <summary>
        /// Raised when the cashier starts "GetPackage"; while it is set, Update waits for the
        /// package to climb more than 1.1 above its start before raising its sorting orders by 5.
        /// </summary>
        private bool isChekPackage;
        /// <summary>
        /// Products packed into the current package; the third one makes the cashier take the
        /// package and resets it to 0.
        /// </summary>
        private int count;

        private TutorialItem[] tutorial;

        private void Start()
        {
            Instance = this;

            // Skeletons are initialized on demand because state and skeleton are used right below
            // and may still be null this early.
            if (m_Father.state == null) 
                m_Father.Initialize(false);
            if (m_Hippo.state == null)
                m_Hippo.Initialize(false);
            if (m_Trolley.state == null)
                m_Trolley.Initialize(false);
            if (m_Cashier.state == null)
                m_Cashier.Initialize(false);

            m_Father.skeleton.SetAttachment("Body", "Body");
            m_Cashier.state.SetAnimation(0, "Idle2", true);

            // Both handlers are tied to the cashier's animation state only, so the packing stages
            // move on only through the cashier's animations.
            m_Cashier.state.Complete += OnComplete;
            m_Cashier.state.Event += OnEvent;

            // Any product type other than the three handled ones returns here, leaving prices,
            // package position and Action1 unset, so the scene stays idle.
            switch (DataScript.Instance.TypeProduct)
            {
                case DataScript.Product.Table:
                    for (var i = 0; i < m_Table.Length; i++) m_Table[i].View();
                    biasX = 0.3f;
                    biasY = 0.3f;
                    break;
                case DataScript.Product.Dish:
                    for (var i = 0; i < m_Dish.Length; i++) m_Dish[i].View();
                    biasY += 0.5f;
                    break;
                case DataScript.Product.Kimono:
                    for (var i = 0; i < m_Kimono.Length; i++) m_Kimono[i].View();
                    biasY -= 0.1f;
                    break;
                default: return;
            }

            index = 0;

            m_Current.text = m_CurrentPrice.ToString();
            m_Summary.text = m_SummaryPrice.ToString();

            // Read before Action1 so that later tweens and the Update threshold measure from the
            // untouched position.
            m_PackageStartPosition = m_Package.transform.position;

            Action(Stage.Action1);
        }

        /// <summary>
        /// Complete also fires at the end of each loop of looping animations such as "Idle2", which
        /// is why only the two named animations are acted on.
        /// </summary>
        private void OnComplete(TrackEntry trackEntry)
        {
            // The end of packing hands over to Action6, which books the price.
            if (trackEntry.animation.name == "PackagingGoods")
            {
                Action(Stage.Action6);
            }
            else
            {
                // After the cashier lifts the package away, sorting orders drop by 5 to undo the
                // +5 from Update. A fresh package then appears 0.3 below its resting place and
                // slides up in 0.1 s, and Action7 brings the next product.
                if (trackEntry.animation.name == "GetPackage")
                {
                    m_Cashier.state.SetAnimation(0, "Idle2", true);

                    m_PackageBack.sortingOrder -= 5;
                    m_PackageFront.sortingOrder -= 5;

                    m_Package.transform.position = new Vector3(m_PackageStartPosition.x, m_PackageStartPosition.y - 0.3f, m_PackageStartPosition.z);
                    m_Package.transform.DOMove(m_PackageStartPosition, 0.1f).SetId(GetID()).OnComplete(delegate { Action(Stage.Action7); });
                }

            }

        }

        /// <summary>
        /// The "End" event in the cashier's animation leaves a copy of the package on the trolley.
        /// Setting the copy's local scale to the original's world scale while it is still
        /// unparented gives it the same world size. SetParent keeps that size when it moves under
        /// the trolley.
        /// </summary>
        private void OnEvent(TrackEntry trackEntry, Event e)
        {
            if (e.data.name == "End")
            {
                GameObject go = Instantiate(m_Package, m_Package.transform.position, m_Package.transform.rotation);
                go.transform.localScale = m_Package.transform.lossyScale;
                go.transform.SetParent(m_Trolley.transform);
                m_Products.Add(go);
            }
        }

        /// <summary>
        /// Stores the product so every later stage works on it, then starts the belt sequence at
        /// Action3.
        /// </summary>
        public void Move(ProductScript product)
        {
            m_CurrentProduct = product;
            Action(Stage.Action3);
        }

        /// <summary>
        /// Each stage either finishes at once or schedules the next one from a callback. All tweens
        /// and delayed calls are tagged with GetID(), so stages must not be called out of order
        /// while a tween is still running on m_CurrentProduct.
        /// </summary>
        private void Action(Stage stage)
        {
            switch (stage)
            {
                case Stage.Action1:
                    {
                        m_Hippo.state.SetAnimation(0, "Run", true);
                        m_Father.state.SetAnimation(0, "Walk4", true);

                        // Both walks last 3.2 s, but only the father's completion moves on to
                        // Action2; the hippo just turns to face the other way with a negative x
                        // scale when it arrives.
                        m_Hippo.transform.DOMove(m_HippoMovePosition.position, 3.2f).SetEase(Ease.Linear).SetId(GetID()).OnComplete(delegate
                      {
                          m_Hippo.transform.localScale = new Vector3(-Mathf.Abs(m_Hippo.transform.localScale.x), m_Hippo.transform.localScale.y, m_Hippo.transform.localScale.z);
                      });

                        m_Father.transform.DOMove(m_FatherMovePosition.position, 3.2f).SetEase(Ease.Linear).SetId(GetID()).OnComplete(delegate
                        {
                            Action(Stage.Action2);
                        });
                    }
                    break;
                // The characters stand idle, and Activate offers the first product (index 0).
                case Stage.Action2:
                    {
                        m_Hippo.state.SetAnimation(0, "Idle", true);
                        m_Father.state.SetAnimation(0, "Idle", true);
                        Activate();
                    }
                    break;
                // The product is straightened and moved in 0.6 s to the belt's first point plus
                // the per-type offset.
                case Stage.Action3:
                    {
                        m_CurrentProduct.transform.DORotate(Vector3.zero, 0.6f).SetId(GetID());
                        Vector3 target = m_ProductFirstPosition.position;
                        target.x += biasX;
                        target.y += biasY;
                        m_CurrentProduct.transform.DOMove(target, 0.6f).SetId(GetID())
                            .OnComplete(delegate { Action(Stage.Action4); });
                    }
                    break;
                // Sorting order 13 keeps the product drawn over the belt while the belt animation
                // plays during the 1 s linear slide to the second point.
                case Stage.Action4:
                    {
                        m_CurrentProduct.SetOrder(13);
                        m_LentaScript.Play();
                        Vector3 target = m_ProductSecondPosition.position;
                        target.x += biasX;
                        target.y += biasY;
                        m_CurrentProduct.transform.DOMove(target, 1f).SetId(GetID()).SetEase(Ease.Linear)
                            .OnComplete(delegate { Action(Stage.Action5); });
                    }
                    break;
                // Stopping the belt here matches the end of the slide, and the non-looping
                // "PackagingGoods" animation later reaches OnComplete, which calls Action6.
                case Stage.Action5:
                    {
                        m_LentaScript.Stop();
                        AudioController.PlaySound("fx-26", AudioController.StreamGroup.FX, 1f);
                        m_Cashier.state.SetAnimation(0, "PackagingGoods", false);
                    }
                    break;
                // For Table and Dish the payment dialog opens right after this product; Kimono
                // products go on to be dropped into the package through Action8–Action10.
                case Stage.Action6:
                    {
                        m_CurrentPrice = m_CurrentProduct.m_Price;
                        m_SummaryPrice += m_CurrentPrice;

                        m_Summary.text = m_SummaryPrice.ToString();
                        m_Current.text = m_CurrentPrice.ToString();

                        if (DataScript.Instance.TypeProduct != DataScript.Product.Kimono)
                        {
                            m_Cashier.state.SetAnimation(0, "Idle2", true);
                            Dialog();
                        }
                        else
                        {
                            Action(Stage.Action8);
                        }
                    }
                    break;
                // Advances to the next product, which for Kimono may fall past the array and open
                // the dialog in Activate.
                case Stage.Action7:
                    {
                        index++;
                        Activate();
                    }
                    break;
                case Stage.Action8:
                    {
                        // The product is lifted 0.5 above the package, turned 45° about y and
                        // shrunk to 80% of its x scale; these tweens run at the same time, and
                        // only the 0.3 s move drives the next stage.
                        Vector3 target = m_Package.transform.position;
                        target.y += 0.5f;

                        m_CurrentProduct.transform.DORotate(new Vector3(0f, 45f, 0f), 0.2f).SetId(GetID());
                        m_CurrentProduct.transform.DOScale(m_CurrentProduct.transform.localScale.x * 0.8f, 0.2f).SetId(GetID());
                        m_CurrentProduct.transform.DOMove(target, 0.3f).SetId(GetID()).OnComplete(delegate
                        {
                            Action(Stage.Action9);
                        });
                    }
                    break;
                case Stage.Action9:
                    {
                        AudioController.PlaySound("fx-2", AudioController.StreamGroup.FX, 1f);
                        // The drop goes to 0.5 below the package's resting place, with sorting
                        // order 4, which is well under the belt order of 13.
                        Vector3 target = m_PackageStartPosition;
                        target.y -= 0.5f;
                        m_CurrentProduct.SetOrder(4);
                        m_CurrentProduct.transform.DOMove(target, 0.2f).SetId(GetID()).OnComplete(delegate
                        {
                            Action(Stage.Action10);
                        });
                    }
                    break;
                case Stage.Action10:
                    {
                        // The product is parented into the package and hidden. With count at 1 or
                        // 2 the next product comes via Action7. At 3 the cashier plays
                        // "GetPackage", which reaches Action7 through OnComplete, and its "End"
                        // event spawns a package copy on the trolley.
                        m_CurrentProduct.transform.SetParent(m_Package.transform);
                        m_CurrentProduct.gameObject.SetActive(false);

                        count++;

                        if (count > 2)
                        {
                            m_Cashier.state.SetAnimation(0, "GetPackage", false);
                            isChekPackage = true;
                            count = 0;
                        }
                        else
                        {
                            m_Cashier.state.SetAnimation(0, "Idle2", true);
                            Action(Stage.Action7);
                        }
                    }
                    break;
                // Stages from Action11 on do nothing when called.
                case Stage.Action11:
                    break;
                case Stage.Action12:
                    break;
                case Stage.Action13:
                    break;
                case Stage.Action14:
                    break;
                case Stage.Action15:
                    break;
                case Stage.Action16:
                    break;
                case Stage.Action17:
                    break;
                case Stage.Action18:
                    break;
                case Stage.Action19:
                    break;
                case Stage.Action20:
                    break;
            }
        }

        /// <summary>
        /// Checks each frame while the package is being carried. Once it clears start y + 1.1, it
        /// draws 5 orders higher, and the flag drops so this happens once per lift.
        /// </summary>
        private void Update()
        {
            if (isChekPackage)
            {
                if (m_Package.transform.position.y > m_PackageStartPosition.y + 1.1f)
                {
                    m_PackageBack.sortingOrder += 5;
                    m_PackageFront.sortingOrder += 5;
                    isChekPackage = false;
                }
            }
        }

        /// <summary>
        /// Total of all packed products so far.
        /// </summary>
        public int GetPrice()
        {
            return m_SummaryPrice;
        }

        /// <summary>
        /// The cashier talks for the clip's length plus 0.1 s, then returns to idle and shows the
        /// payment dialog; this timing depends on LanguageAudio finding "csh-1".
        /// </summary>
        private void Dialog()
        {
            AudioController.PlaySound("csh-1", AudioController.StreamGroup.FX, 1f);
            m_Cashier.state.SetAnimation(0, "SayCycle", true);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("csh-1").length + 0.1f, delegate
             {
                 m_Cashier.state.SetAnimation(0, "Idle2", true);
                 m_Dialog.SetActive(true);
             }).SetId(GetID());
        }

        /// <summary>
        /// Hippo talk plays on track 1 so the body animation on track 0 keeps running. After the
        /// clip plus 0.1 s the track is cleared, and under the transition the shop is swapped for
        /// the terminal view.
        /// </summary>
        public void Terminal()
        {
            m_Dialog.SetActive(false);
            AudioController.PlaySound("hp-121", AudioController.StreamGroup.FX, 1f);
            m_Hippo.state.SetAnimation(1, "Talk", true);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-121").length + 0.1f, delegate
            {
                m_Hippo.state.SetEmptyAnimation(1, 0f);
                SimulateTransition(delegate
                {
                    m_Shop.SetActive(false);
                    m_Terminal.SetActive(true);
                });
            }).SetId(GetID());
        }

        /// <summary>
        /// Same flow as Terminal, but with clip "hp-122" and the cash view shown instead.
        /// </summary>
        public void Cash()
        {
            m_Dialog.SetActive(false);
            m_Hippo.state.SetAnimation(1, "Talk", true);
            AudioController.PlaySound("hp-122", AudioController.StreamGroup.FX, 1f);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-122").length + 0.1f, delegate
            {
                m_Hippo.state.SetEmptyAnimation(1, 0f);
                SimulateTransition(delegate
                {
                    m_Shop.SetActive(false);
                    m_Cash.SetActive(true);
                });
            }).SetId(GetID());
        }

        /// <summary>
        /// Under a transition it restores the shop and places both characters at their end points
        /// with the hippo facing its default way. It resets the products, has the cashier speak,
        /// then walks both characters out before a scene switch chosen by product type.
        /// </summary>
        public void LastStage()
        {
            SceneLoader.Instance.OverrideBannerSettings(false);
            SimulateTransition(delegate
            {
                m_Terminal.SetActive(false);
                m_Cash.SetActive(false);
                m_Shop.SetActive(true);

                ManagerGoogle.Instance.HideSmallBanner(true);

                Vector3 position = m_FatherEndPosition.position;
                m_Father.transform.position = position;

                position.x += 4f;

                position = m_HippoEndPosition.position;
                m_Hippo.transform.position = position;

                m_Hippo.transform.localScale = new Vector3(Mathf.Abs(m_Hippo.transform.localScale.x), m_Hippo.transform.localScale.y, m_Hippo.transform.localScale.z);

                // The walk-out target is 9 units right of the hippo's end point; both characters
                // head to the same spot, the hippo in 4 s and the father in 6 s.
                position.x += 9f;

                if (DataScript.Instance.TypeProduct == DataScript.Product.Table)
                {
                    for (var i = 0; i < m_Table.Length; i++) m_Table[i].Init();
                }
                else
                {
                    if (DataScript.Instance.TypeProduct == DataScript.Product.Dish)
                    {
                        for (var i = 0; i < m_Dish.Length; i++) m_Dish[i].Init();
                    }
                    else
                    {
                        // The package copies are stacked near local (0.7 ± 0.1, 2.93) on the
                        // trolley and turned -90° on z. Each must have children named "back" and
                        // "front", drawn at orders 20 and 21 so the front stays above the back.
                        for (var i = 0; i < m_Products.Count; i++)
                        {
                            m_Products[i].transform.SetParent(m_Trolley.transform);
                            m_Products[i].transform.localPosition = new Vector3(0.7f + Random.Range(-0.1f, 0.1f), 2.93f, 0f);
                            m_Products[i].transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
                            m_Products[i].transform.Find("back").GetComponent<SpriteRenderer>().sortingOrder = 20;
                            m_Products[i].transform.Find("front").GetComponent<SpriteRenderer>().sortingOrder = 21;
                        }
                    }
                }

                m_Cashier.state.SetAnimation(0, "SayCycle", true);

                AudioController.PlaySound("csh-18", AudioController.StreamGroup.FX, 1f);
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("csh-18").length + 0.1f, delegate
                {
                    m_Cashier.state.SetAnimation(0, "Idle2", true);
                    m_Hippo.transform.DOMove(position, 4f).SetId(GetID());
                    m_Father.transform.DOMove(position, 6f).SetId(GetID());
                    m_Father.state.SetAnimation(0, "Walk4", true);
                    m_Hippo.state.SetAnimation(0, "Run", true);

                    // The scene switch fires 2 s after the walk starts, before either walk tween
                    // ends. Only the Table path raises CurrentStage before going to the map.
                    float time = 2f;

                    if (DataScript.Instance.TypeProduct == DataScript.Product.Table)
                    {
                        DOVirtual.DelayedCall(time, delegate
                        {
                            DataScript.Instance.CurrentStage++;

                            SceneLoader.Instance.SwitchToScene(Scenes.Map,
                                    SceneLoader.TransitionMethod.Default);
                        }).SetId(GetID());
                    }
                    else
                    {
                        if (DataScript.Instance.TypeProduct == DataScript.Product.Dish)
                        {
                            DOVirtual.DelayedCall(time, delegate
                            {
                                SceneLoader.Instance.SwitchToScene(Scenes.CarScene,
                                    SceneLoader.TransitionMethod.Default);
                            }).SetId(GetID());
                        }
                        else
                        {
                            DOVirtual.DelayedCall(time, delegate
                            {
                                SceneLoader.Instance.SwitchToScene(Scenes.CarTrunkScene,
                                    SceneLoader.TransitionMethod.Default);
                            }).SetId(GetID());
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Hides the dialog first so it is not left open, then hands the callback to SceneLoader's
        /// SimulateTransition; callers use it to swap views.
        /// </summary>
        private void SimulateTransition(TweenCallback covered)
        {
            m_Dialog.SetActive(false);
            SceneLoader.Instance.SimulateTransition(covered);
        }

        /// <summary>
        /// Builds three identical tap hints at the product's position and plays them with a 3 s
        /// argument.
        /// </summary>
        private void Activate()
        {
            tutorial = new TutorialItem[3];

            switch (DataScript.Instance.TypeProduct)
            {
                case DataScript.Product.Table:
                    m_Table[index].Activate();
                    tutorial[0] = new TutorialItem(FingerAnimations.Tap, m_Table[index].transform.position);
                    tutorial[1] = new TutorialItem(FingerAnimations.Tap, m_Table[index].transform.position);
                    tutorial[2] = new TutorialItem(FingerAnimations.Tap, m_Table[index].transform.position);
                    TutorialManager.Instance.Play(tutorial, 3f);
                    break;
                case DataScript.Product.Dish:
                    m_Dish[index].Activate();
                    tutorial[0] = new TutorialItem(FingerAnimations.Tap, m_Dish[index].transform.position);
                    tutorial[1] = new TutorialItem(FingerAnimations.Tap, m_Dish[index].transform.position);
                    tutorial[2] = new TutorialItem(FingerAnimations.Tap, m_Dish[index].transform.position);
                    TutorialManager.Instance.Play(tutorial, 3f);
                    break;
                case DataScript.Product.Kimono:
                    // Kimono shows the hint only for the first product. Once index passes the last
                    // kimono, the payment dialog opens instead of activating another product.
                    if (index < m_Kimono.Length)
                    {
                        if (index == 0)
                        {
                            tutorial[0] = new TutorialItem(FingerAnimations.Tap, m_Kimono[index].transform.position);
                            tutorial[1] = new TutorialItem(FingerAnimations.Tap, m_Kimono[index].transform.position);
                            tutorial[2] = new TutorialItem(FingerAnimations.Tap, m_Kimono[index].transform.position);
                            TutorialManager.Instance.Play(tutorial, 3f);
                        }

                        m_Kimono[index].Activate();
                    }
                    else
                    {
                        Dialog();
                    }

                    break;
            }
        }

        /// <summary>
        /// Only Action1 to Action10 do anything in Action; Action11 to Action20 have empty cases,
        /// and the rest have no case at all.
        /// </summary>
        private enum Stage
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
            Action21,
            Action22,
            Action23,
            Action24,
            Action25,
            Action26,
            Action27,
            Action28,
            Action29,
            Action30,
            Action31,
            Action32,
            Action33,
            Action34,
            Action35,
            Action36,
            Action37
        }
    }
}
