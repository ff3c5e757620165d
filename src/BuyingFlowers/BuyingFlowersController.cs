/*
 * Runs a flower-shop scene. The characters walk in, a chain of voiced lines plays, and a randomly
 * picked bouquet sample is shown; then the player taps flowers to collect the items that bouquet
 * needs. Action is a stage chain in which each step starts the next directly or from a tween or
 * delayed-call callback tagged with the scene id, so the base class's KillAllTween on disable also
 * stops the chain. ChoiceFlowers is called by FlowerScript taps and tracks the current item and
 * how many of it remain, updates the request clouds and runs GoodFlower to move the picked flower
 * into place. After the last item, the final stages advance DataScript's stage and load the map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using Spine;
using FenveFen;


namespace BuyingFlowers
{


    /// <summary>
    /// One bouquet requirement: ID indexes m_Flowers, and count is how many of that flower must be
    /// picked.
    /// </summary>
    [System.Serializable]
    public class Item
    {
        public int ID;
        public int count;
    }

    /// <summary>
    /// full is the sprite shown as the sample; items are collected in array order.
    /// </summary>
    [System.Serializable]
    public class Ikebana
    {
        public Sprite full;
        public Item[] items;
    }

    /// <summary>
    /// index is matched against the tapped FlowerScript's ID, and flower is the sprite drawn in the
    /// request cloud.
    /// </summary>
    [System.Serializable]
    public class Flower
    {
        public Sprite pot;
        public Sprite flower;
        public int index;
    }

    public class BuyingFlowersController : BaseSceneController
    {
        /// <summary>
        /// Assigned in Awake; FlowerScript reaches the controller through it, and tweens read the
        /// tag id from it.
        /// </summary>
        public static BuyingFlowersController Instance;

        [SerializeField]
        private SkeletonAnimation m_Peppa, m_HandPeppa;
        [SerializeField]
        private Transform m_FlowerPosition;
        [SerializeField]
        private SkeletonAnimation m_FatherLeo;
        [SerializeField]
        private GameObject StartLocation;
        [SerializeField]
        private GameObject IkebanaSample;
        [SerializeField]
        private Transform m_TopPlatform;
        [SerializeField]
        private Transform m_PeppaStartPosition;
        [SerializeField]
        private Transform m_FatherStartPosition;
        private Vector3 m_StartPlatformPosition;
        [SerializeField]
        private Transform m_EndPlatformPosition;
        [SerializeField]
        private FlowerScript[] m_FlowerScripts;
        [SerializeField]
        private CloudScript[] m_Clouds;
        [SerializeField]
        private Flower[] m_Flowers;
        public Ikebana[] m_Ikebanas;
        /// <summary>
        /// Picked at random in Start and used for every later lookup into m_Ikebanas.
        /// </summary>
        private int m_IkebanaID;
        /// <summary>
        /// index is the current position in the chosen bouquet's items; count is how many flowers
        /// of that item are still needed.
        /// </summary>
        private int index, count;
        private Vector2 m_IkebanaSampleStartPosition, m_IkebanaSampleMovePosition;
        /// <summary>
        /// Raised by one for each placed flower, so later flowers draw over earlier ones.
        /// </summary>
        private int orderFlower = 20;
        /// <summary>
        /// Time of the Reaching1Event1 event in the hand animation; GoodFlower uses it as both the
        /// flower's travel time and its first wait.
        /// </summary>
        private float timeReachingEvent;

        /// <summary>
        /// Action8 goes straight to Action10, and Action9 and Action13 have no case in Action, so
        /// passing them does nothing.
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
            Action13
        }

        // Use this for initialization
        string[] m_GoodFlowers = new string[] { "hp-41", "hp-42", "hp-43", "hp-44" };
        /// <summary>
        /// Holds the last praise clip so that the next pick differs; it is null until the first
        /// pick.
        /// </summary>
        string m_GoodFlowerString;
        void Awake()
        {
            // Sets the id that every SetId(Instance.GetID()) below relies on.
            base.Awake();
            Instance = this;
            m_StartPlatformPosition = m_TopPlatform.transform.position;
        }

        int m_PeppaOrder = 0;

        void Start()
        {
            // The integer Random.Range excludes its upper bound, so with three bouquets the result
            // is 0, 1 or 2.
            m_IkebanaID = Random.Range(0, m_Ikebanas.Length);
            DataScript.Instance.IkebanaID = m_IkebanaID;
            IkebanaSample.GetComponent<SpriteRenderer>().sprite = m_Ikebanas[m_IkebanaID].full;
            m_IkebanaSampleStartPosition = IkebanaSample.transform.parent.position;
            // Action7 slides the sample 6 units down to this point, and Action8 slides it back.
            m_IkebanaSampleMovePosition = new Vector2(m_IkebanaSampleStartPosition.x, m_IkebanaSampleStartPosition.y - 6);
            index = 0;
            count = m_Ikebanas[m_IkebanaID].items[index].count;
            m_FatherLeo.skeleton.SetAttachment("Body", "Body");
            // The handlers are attached while the hand is still active; it is hidden until
            // Action2.
            m_HandPeppa.state.Event += OnEventPeppaHand;
            m_HandPeppa.state.Complete += OnCompletePeppaHand;
            timeReachingEvent = Callano.Utils.GetAnimationEventTime(m_HandPeppa.skeleton, "Reaching1Event1");
            Debug.Log(timeReachingEvent);
            m_HandPeppa.gameObject.SetActive(false);

            Action(Stage.Action1);
        }

        /// <summary>
        /// Flowers are disabled in GoodFlower and only become tappable again when Reaching
        /// completes, while an item is still wanted.
        /// </summary>
        void OnCompletePeppaHand(TrackEntry trackEntry)
        {
            if (trackEntry.Animation.Name == "Reaching" && index < m_Ikebanas[m_IkebanaID].items.Length)
            {
                for (int i = 0; i < m_FlowerScripts.Length; i++)
                {
                    m_FlowerScripts[i].Activate();
                }
            }
        }


        void OnEventPeppaHand(TrackEntry trackEntry, Spine.Event e)
        {
            if (e.Data.Name == "Reaching1Event1")
            {

            }
        }

        /// <summary>
        /// Plays one stage. Voiced stages wait for the clip's length plus 0.2 s before moving on;
        /// for example, a 2.3 s clip gives a 2.5 s delay.
        /// </summary>
        void Action(Stage stage)
        {
            Debug.Log(stage);
            Debug.Log(" " + stage.ToString());

            switch (stage)
            {
                case Stage.Action1:
                    {
                        // A random start frame keeps the three walk cycles out of step.
                        Callano.Utils.SetAnimationAtRandomFrame(m_Peppa.state, 0, "Walk", true);
                        Callano.Utils.SetAnimationAtRandomFrame(m_HandPeppa.state, 0, "Walk", true);
                        Callano.Utils.SetAnimationAtRandomFrame(m_FatherLeo.state, 0, "Walk", true);
                        m_Peppa.transform.DOLocalMove(m_PeppaStartPosition.localPosition, Random.Range(3.75f, 4.25f)).SetId(Instance.GetID()).SetEase(Ease.Linear);
                        // Only the father's arrival starts Action2; both durations are random
                        // between 3.75 and 4.25 s, so Peppa can arrive before or after him.
                        m_FatherLeo.transform.DOLocalMove(m_FatherStartPosition.localPosition, Random.Range(3.75f, 4.25f)).SetId(Instance.GetID()).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            Action(Stage.Action2);
                        });
                    }
                    break;
                case Stage.Action2:
                    {
                        m_HandPeppa.gameObject.SetActive(true);
                        m_Peppa.state.SetAnimation(0, "Idle", true);
                        m_HandPeppa.state.SetAnimation(0, "Idle", true);
                        m_HandPeppa.state.SetAnimation(0, "Idle", true);
                        Callano.Utils.SetAnimationAtRandomFrame(m_FatherLeo.state, 0, "Idle", true);
                        Action(Stage.Action3);
                    }
                    break;
                case Stage.Action3:
                    {
                        AudioController.PlaySound("hp-37_1", AudioController.StreamGroup.FX);
                        // The mouth plays on track 1 over the body animation on track 0, and the
                        // next speaking stage clears it with SetEmptyAnimation.
                        m_Peppa.state.SetAnimation(1, "Mouth", true);
                        float time = LanguageAudio.GetSoundByName("hp-37_1").length;
                        DOVirtual.DelayedCall(time + 0.2f, () =>
                        {
                            Action(Stage.Action4);
                        }).SetId(Instance.GetID());
                    }
                    break;
                case Stage.Action4:
                    {
                        m_Peppa.state.SetEmptyAnimation(1, 0);
                        m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                        AudioController.PlaySound("dh-21", AudioController.StreamGroup.FX);
                        float time = LanguageAudio.GetSoundByName("dh-21").length;
                        DOVirtual.DelayedCall(time + 0.2f, () =>
                        {
                            Action(Stage.Action5);
                        }).SetId(Instance.GetID());
                    }
                    break;
                case Stage.Action5:
                    {
                        m_FatherLeo.state.SetEmptyAnimation(1, 0);
                        m_Peppa.state.SetAnimation(1, "Mouth", true);
                        AudioController.PlaySound("hp-38", AudioController.StreamGroup.FX);
                        float time = LanguageAudio.GetSoundByName("hp-38").length;
                        DOVirtual.DelayedCall(time + 0.2f, () =>
                        {
                            m_PeppaOrder = m_Peppa.GetComponent<Renderer>().sortingOrder;
                            Action(Stage.Action6);
                        }).SetId(Instance.GetID());
                    }
                    break;
                case Stage.Action6:
                    {
                        AudioController.PlaySound("hp-39", AudioController.StreamGroup.FX);
                        float time = LanguageAudio.GetSoundByName("hp-39").length;
                        DOVirtual.DelayedCall(time + 0.2f, () =>
                        {
                            Action(Stage.Action7);
                        }).SetId(Instance.GetID());
                    }
                    break;
                case Stage.Action7:
                    {
                        AudioController.PlaySound("hp-40", AudioController.StreamGroup.FX);
                        AudioController.PlaySound("fx-2", AudioController.StreamGroup.FX);
                        float time = LanguageAudio.GetSoundByName("hp-40").length;
                        // The sample moves down over 0.5 s while the line plays.
                        IkebanaSample.transform.parent.DOMove(m_IkebanaSampleMovePosition, 0.5f).SetId(Instance.GetID());
                        DOVirtual.DelayedCall(time + 0.2f, () =>
                        {
                            Action(Stage.Action8);
                        }).SetId(Instance.GetID());
                    }
                    break;
                case Stage.Action8:
                    {
                        m_Peppa.state.SetEmptyAnimation(1, 0f);
                        // Action10 fires at 0.1 s, before the sample returns at 0.4 s, so flowers
                        // become tappable while the sample is still moving back.
                        DOVirtual.DelayedCall(0.4f, () =>
                        {
                            AudioController.PlaySound("fx-2", AudioController.StreamGroup.FX);
                            IkebanaSample.transform.parent.DOMove(m_IkebanaSampleStartPosition, 0.5f);
                        }).SetId(Instance.GetID());
                        DOVirtual.DelayedCall(0.1f, () =>
                        {
                            Action(Stage.Action10);
                        }).SetId(Instance.GetID());
                    }
                    break;
                case Stage.Action10:
                    {

                        for (int i = 0; i < m_FlowerScripts.Length; i++)
                        {
                            m_FlowerScripts[i].Activate();
                        }
                        // The cloud is picked by count - 1; for example, an item that needs 3
                        // flowers shows m_Clouds[2], filled with that item's flower sprite.
                        m_Clouds[count - 1].Init(m_Flowers[m_Ikebanas[m_IkebanaID].items[index].ID].flower);
                    }
                    break;
                case Stage.Action11:
                    {
                        m_Peppa.state.SetAnimation(1, "Mouth", true);
                        // The wait comes from the float that PlaySound returns, not from a
                        // LanguageAudio lookup.
                        float time = AudioController.PlaySound("hp-45", AudioController.StreamGroup.FX);
                        DOVirtual.DelayedCall(time + 0.2f, () =>
                        {
                            Action(Stage.Action12);
                        }).SetId(Instance.GetID());
                    }
                    break;
                case Stage.Action12:
                    {

                        m_Peppa.state.SetEmptyAnimation(1, 0);
                        // The stage counter is raised before the scene switch; leaving the scene
                        // then runs the base OnDisable cleanup.
                        DataScript.Instance.CurrentStage++;
                        SceneLoader.Instance.SwitchToScene(Scenes.Map);
                    }
                    break;
            }
        }

        void GetCloud(int count, Sprite sprite)
        {
            m_Clouds[count].Init(sprite);
        }

        /// <summary>
        /// Taps whose ID does not match the current item have no effect. For an item with count 2,
        /// the first correct tap leaves count at 1 and only animates the flower; the second brings
        /// it to 0, shadows the cloud and moves on to the next item, or to Action11 after the last
        /// one.
        /// </summary>
        public void ChoiceFlowers(int _id, GameObject flower)
        {
            Debug.Log(_id + " || " + m_Flowers[m_Ikebanas[m_IkebanaID].items[index].ID].index);
            if (_id == m_Flowers[m_Ikebanas[m_IkebanaID].items[index].ID].index)
            {
                m_HandPeppa.transform.localPosition = new Vector2(0.2f, 0.2f);

                count--;
                if (count <= 0)
                {
                    // The coroutine runs up to its first yield right away, so it calls Hide with
                    // the current index and count 0, before index is incremented below.
                    StartCoroutine(GoodFlower(flower));
                    // This is the same cloud that was picked by Init, since it also uses this
                    // item's count - 1.
                    m_Clouds[m_Ikebanas[m_IkebanaID].items[index].count - 1].Shadow();

                    index++;
                    if (index < m_Ikebanas[m_IkebanaID].items.Length)
                    {
                        count = m_Ikebanas[m_IkebanaID].items[index].count;
                        // The next item's cloud is shown at once, while the previous flower is
                        // still moving.
                        m_Clouds[count - 1].Init(m_Flowers[m_Ikebanas[m_IkebanaID].items[index].ID].flower);
                    }
                    else
                    {
                        // GoodFlower is still running here; it skips its praise line because index
                        // now equals the item count.
                        Action(Stage.Action11);
                    }
                }
                else
                {
                    StartCoroutine(GoodFlower(flower));
                }
            }
        }

        /// <summary>
        /// Locks every flower, moves the picked flower under m_FlowerPosition with a small tilt,
        /// plays the reach, then after timeReachingEvent plays a sound and a praise line. Flowers
        /// become tappable again through OnCompletePeppaHand.
        /// </summary>
        IEnumerator GoodFlower(GameObject flower)
        {
            Vector2 movePosition;
            for (int i = 0; i < m_FlowerScripts.Length; i++)
            {
                m_FlowerScripts[i].Disable();
            }
            movePosition = m_FlowerPosition.position;
            flower.transform.SetParent(m_FlowerPosition);
            // The child named "1" of the handed-out flower gets the next order, so it draws over
            // the flowers placed before it.
            flower.transform.Find("1").GetComponent<SpriteRenderer>().sortingOrder = ++orderFlower;
            flower.transform.DORotate(new Vector3(0, 0, Random.Range(-10f, 10f)), timeReachingEvent).SetId(BuyingFlowersController.Instance.GetID());
            // The x offset stays within ±0.1; for example, Random.value 0.9 gives +0.08.
            movePosition.x = movePosition.x + (Random.value - 0.5f) / 5;
            flower.transform.DOMove(movePosition, timeReachingEvent).SetId(BuyingFlowersController.Instance.GetID()).SetEase(Ease.Linear);
            m_Peppa.state.SetAnimation(0, "Reaching", false);
            m_HandPeppa.state.SetAnimation(0, "Reaching", false);

            if ((m_IkebanaID >= 0) && (m_IkebanaID < m_Ikebanas.Length))
            {
                // Clears the cloud slot that matches the remaining count; for an item of 3, the
                // taps clear slots 2, 1 and then 0.
                m_Clouds[m_Ikebanas[m_IkebanaID].items[index].count - 1].Hide(count);
            }
            yield return new WaitForSeconds(timeReachingEvent);

            AudioController.PlaySound("fx-5", AudioController.StreamGroup.FX);
            m_Peppa.state.SetAnimation(1, "Mouth", true);

            AudioController.StopSound(m_GoodFlowerString);
            string sound = m_GoodFlowerString;
            // Draws until the pick differs from the previous clip, so no praise line repeats back
            // to back; on the first call the field is null and the first draw is kept.
            while (sound == m_GoodFlowerString)
            {
                m_GoodFlowerString = m_GoodFlowers[Random.Range(0, m_GoodFlowers.Length)];
            }
            // After the last item no praise plays, leaving Action11's line on its own.
            if (index < m_Ikebanas[m_IkebanaID].items.Length)
            {
                AudioController.PlaySound(m_GoodFlowerString, AudioController.StreamGroup.FX);
                yield return new WaitForSeconds((LanguageAudio.GetSoundByName(m_GoodFlowerString).length + 0.2f));
                m_Peppa.state.SetEmptyAnimation(1, 0);

            }
        }
    }
}
