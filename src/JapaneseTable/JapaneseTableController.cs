/*
 * Drives a scripted scene as a chain of stages: Spine animations, DOTween moves and voice clips,
 * each stage started by Action(Stage). A stage hands off to the next in one of four ways: a
 * tween's OnComplete, a DOVirtual.DelayedCall timed to a clip's length, a Spine Complete callback,
 * or a Spine event that retimes a move mid-jump. The chain stops at Action19 until the public
 * Table(bool) is called from outside, and loops between table stops via the shared index field.
 * Characters and the trolley are reparented at several stages, so which transform a later tween
 * moves depends on the stages that came before. The final stage records a product type in
 * DataScript and loads another scene.
 */
using DG.Tweening;
using FenveFen;
using Spine;
using Spine.Unity;
using UnityEngine;
using Callano;

namespace JapaneseTable
{
    public class JapaneseTableController : BaseSceneController
    {
        /// <summary>
        /// Stages of the scripted sequence. The order here does not drive the flow; every
        /// transition is written out by hand inside Action or in the Spine callbacks.
        /// </summary>
        private enum Stage
        {
            Family_ComeToShop,
            Father_Talking1,
            Peppa_Talking1,
            Father_Talking2,
            Peppa_Talking2,
            Father_Talking3,
            Family_MoveToTrolley,
            Family_TakeTrolley,
            Family_MoveToMirror,
            Family_LookInTheMirror,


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
            Action37,
        }

        [SerializeField] private SkeletonAnimation m_Peppa;
        [SerializeField] private SkeletonAnimation m_FatherLeo;
        [SerializeField] private GameObject StartLocation;
        [SerializeField] private SkeletonAnimation m_Trolley;
        [SerializeField] private SkeletonAnimation m_FatherCloud;
        [SerializeField] private SkeletonAnimation m_PeppaCloud;
        [SerializeField] private Transform m_PeppaStartPosition;
        [SerializeField] private Transform m_FatherStartPosition;
        [SerializeField] private Transform m_PeppaTrolleyPosition;
        [SerializeField] private Transform m_FatherTrolleyPosition;
        [SerializeField] private Transform m_PeppaTrolleySitPosition;
        [SerializeField] private Transform m_MirrorPosition;
        [SerializeField] private Transform m_SofaPosition;
        [SerializeField] private Transform m_СonditionerPosition;
        [SerializeField] private Transform m_TablePosition;
        [SerializeField] private GameObject m_MirrorObjects;
        [SerializeField] private SkeletonAnimation m_MirrorFather;
        [SerializeField] private SkeletonAnimation m_MirrorPeppa;
        [SerializeField] private SkeletonAnimation m_MirrorTrolley;
        [SerializeField] private TableScript[] m_Tables;
        [SerializeField] private GameObject m_TableInTrolley;
        /// <summary>
        /// Every object tagged "Stripe" at Start, looping "Idle" at their own random speed.
        /// </summary>
        private SkeletonAnimation[] m_Stripes;
        /// <summary>
        /// Times of the named Spine events inside the Jump2, Jump3 and Jump4 animations, read once
        /// in Start. They split each jump's tween into a part before the event and a part after it.
        /// </summary>
        private float time_Jump2_Event1;
        private float time_Jump3_Event1;
        private float time_Jump4_Event1;
        /// <summary>
        /// Time of WakeUpEvent1 inside the father's skeleton data, read once in Start.
        /// </summary>
        private float time_WakeUp_Event1;

        /// <summary>
        /// Set in Awake so other scripts can reach this controller, for example to call Table; the
        /// code here also reads its tween id through it.
        /// </summary>
        public static JapaneseTableController Instance;
        private Renderer m_PeppaRenderer;
        /// <summary>
        /// Position in m_Tables of the table Peppa is at: reset to 0 in Action15 and moved one
        /// forward in Action22 after each rejected table.
        /// </summary>
        private int index;

        /// <summary>
        /// Clip names picked from at random each time Peppa's Idle7 fires Idle7Event1.
        /// </summary>
        private string[] m_Laughing = new string[] { "ep-hp-23", "ep-hp-24", "ep-hp-27" };
        private Vector2 m_LentaStartPosition;
        /// <summary>
        /// Local offset of the trolley holder under the father, recorded in Family_MoveToMirror and
        /// used as the tween target in Action32.
        /// </summary>
        private Vector2 m_TrolleyLocalPosition;

        private void Awake()
        {
            // Runs the base controller's Awake before publishing this object as Instance.
            base.Awake();
            Instance = this;
        }

        private void Start()
        {
            // The cloud skeletons are initialized here if they have no state yet, so the Complete
            // handlers below have a state to attach to; the clouds are then hidden until Action11.
            if (m_FatherCloud.state == null) { m_FatherCloud.Initialize(false); }
            if (m_PeppaCloud.state == null) { m_PeppaCloud.Initialize(false); }
            // Spine callbacks are where the sequence moves on from animation ends and
            // mid-animation events, so they must be wired before the first stage runs.
            m_Peppa.state.Event += OnEventPeppa;
            m_Peppa.state.Complete += OnCompletePeppa;
            m_FatherLeo.state.Complete += OnEndFather;
            m_FatherLeo.state.Event += OnEventFather;
            // Sets the "Body" slot to the "Body" attachment on both the father and his mirror
            // copy, so the reflection shows the same body.
            m_FatherLeo.skeleton.SetAttachment("Body", "Body");
            m_MirrorFather.skeleton.SetAttachment("Body", "Body");
            m_FatherCloud.state.Complete += OnCompleteFatherCloud;
            m_PeppaCloud.state.Complete += OnCompletePeppaCloud;

            m_FatherCloud.gameObject.SetActive(false);
            m_PeppaCloud.gameObject.SetActive(false);
            // Event times are read from skeleton data before any animation plays; the jump stages
            // rely on them to time their first tween.
            time_Jump2_Event1 = Utils.GetAnimationEventTime(m_Peppa.skeleton, "Jump2Event1");
            time_Jump3_Event1 = Utils.GetAnimationEventTime(m_Peppa.skeleton, "Jump3Event1");
            time_Jump4_Event1 = Utils.GetAnimationEventTime(m_Peppa.skeleton, "Jump4Event1");
            time_WakeUp_Event1 = Utils.GetAnimationEventTime(m_FatherLeo.skeleton, "WakeUpEvent1");
            m_PeppaRenderer = m_Peppa.GetComponent<Renderer>();
            Debug.Log(time_Jump2_Event1);
            // Starts the chain. Everything after this runs from tween completions, delayed calls
            // and Spine callbacks.
            Action(Stage.Family_ComeToShop);
            // Each tagged object must carry a SkeletonAnimation. A random start frame and a time
            // scale drawn from 0.3 to 0.6 keep the stripes from animating in step.
            GameObject[] stripes = GameObject.FindGameObjectsWithTag("Stripe");
            m_Stripes = new SkeletonAnimation[stripes.Length];
            for (int i = 0; i < stripes.Length; i++)
            {
                m_Stripes[i] = stripes[i].GetComponent<SkeletonAnimation>();
                Utils.SetAnimationAtRandomFrame(m_Stripes[i].state, 0, "Idle", true);
                m_Stripes[i].state.TimeScale = Random.Range(0.3f, 0.6f);

            }

        }

        /// <summary>
        /// When an animation named "PackagingGoods" completes on the track this handler is given,
        /// the sequence goes to Action36.
        /// </summary>
        private void OnCashierComplete(TrackEntry trackEntry)
        {
            if (trackEntry.animation.name == "PackagingGoods")
            {
                Action(Stage.Action36);
            }
        }

        /// <summary>
        /// The thought clouds are the same in shape: "Show" plays once and then loops "Idle", and
        /// "Hide" switches the cloud object off when it ends. Action11 starts Show and Action12
        /// starts Hide.
        /// </summary>
        private void OnCompleteFatherCloud(TrackEntry trackEntry)
        {
            if (trackEntry.animation.name == "Show")
            {
                m_FatherCloud.state.SetAnimation(0, "Idle", true);
            }
            else if (trackEntry.animation.name == "Hide")
            {
                m_FatherCloud.gameObject.SetActive(false);
            }
        }
        private void OnCompletePeppaCloud(TrackEntry trackEntry)
        {
            if (trackEntry.animation.name == "Show")
            {
                m_PeppaCloud.state.SetAnimation(0, "Idle", true);
            }
            else if (trackEntry.animation.name == "Hide")
            {
                m_PeppaCloud.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Sequencing driven by the father's animation ends: SitDown2 leads to Seating2 and then to
        /// a looping Sleaping. WakeUp leads to StandUp plus a 0.5 step left that undoes Action12's
        /// 0.5 step right. StandUp leads to Action28, and IdleBelly, the non-looping animation from
        /// the mirror stage, leads to Action10.
        /// </summary>
        private void OnEndFather(TrackEntry trackEntry)
        {

            switch (trackEntry.animation.name)
            {
                case "SitDown2":
                    m_FatherLeo.state.SetAnimation(0, "Seating2", false);
                    break;
                case "Seating2":
                    m_FatherLeo.state.SetAnimation(0, "Sleaping", true);
                    break;
                case "WakeUp":
                    m_FatherLeo.state.SetAnimation(0, "StandUp", false);
                    m_FatherLeo.transform.DOMoveX(m_FatherLeo.transform.position.x - 0.5f, 0.5f).SetId(Instance.GetID()); ;
                    break;
                case "StandUp":
                    Action(Stage.Action28);
                    break;
                case "IdleBelly":
                    Action(Stage.Action10);
                    break;

            }
        }

        /// <summary>
        /// Peppa's finished jumps move the story on: Jump2, from the trolley stage, goes to the
        /// mirror walk, and Jump3, from the sofa stage, goes to Action14.
        /// </summary>
        private void OnCompletePeppa(TrackEntry trackEntry)
        {
            switch (trackEntry.animation.name)
            {
                case "Jump2":
                    Action(Stage.Family_MoveToMirror);
                    break;
                case "Jump3":
                    Action(Stage.Action14);
                    break;
            }
        }
        /// <summary>
        /// Plays a sound when the WakeUp animation started in Action27 reaches its event.
        /// </summary>
        private void OnEventFather(TrackEntry trackEntry, Spine.Event e)
        {
            if (e.Data.name == "WakeUpEvent1")
            {
                AudioController.PlaySound("dh-12", AudioController.StreamGroup.FX, 1, false, 1);
            }
        }
        /// <summary>
        /// Peppa's jumps are split into two tweens at their events. The rise tween started by the
        /// stage is killed, and a new move covers what is left of the animation: duration minus
        /// event time. For example, a 1.2 s jump with its event at 0.5 s gets a 0.7 s landing move.
        /// </summary>
        private void OnEventPeppa(TrackEntry trackEntry, Spine.Event e)
        {
            if (e.Data.name == "Jump2Event1")
            {
                // DOKill stops every tween on Peppa's transform, including the rise started in
                // Family_TakeTrolley, so the two moves cannot overlap.
                m_Peppa.transform.DOKill();
                // Sorting order is changed at the moment she lands so she draws in the right layer
                // against the trolley.
                m_PeppaRenderer.sortingOrder = 20;
                Debug.Log(trackEntry.animation.duration - time_Jump2_Event1);
                m_Peppa.transform.DOMove(m_PeppaTrolleySitPosition.position, trackEntry.animation.duration - time_Jump2_Event1)
                    .SetId(Instance.GetID());
            }
            else if (e.Data.name == "Jump3Event1")
            {
                m_Peppa.transform.DOKill();
                m_PeppaRenderer.sortingOrder = 17;
                Debug.Log(trackEntry.animation.duration - time_Jump3_Event1);
                // Only y is changed to the sofa's height, so she lands straight down from where
                // she is.
                Vector2 sofa = m_Peppa.transform.position;
                sofa.y = m_SofaPosition.transform.position.y;
                m_Peppa.transform.DOMove(sofa, trackEntry.animation.duration - time_Jump3_Event1)
                    .SetId(Instance.GetID());
                // The trolley holder is sent 2.55 to the right of her landing point, arriving 0.2
                // s after she lands.
                sofa.x += 2.55f;
                m_Trolley.transform.parent.DOMove(sofa, trackEntry.animation.duration - time_Jump3_Event1 + 0.2f)
                    .SetId(Instance.GetID());
            }
            else if(e.data.name=="Idle6Event1")
            {
                AudioController.PlaySound("ep-hp-53", AudioController.StreamGroup.FX, 1, false, 1);
            }
            else if (e.data.name == "Idle7Event1")
            {
                // Picks one of the three laugh clips at random each time the looping Idle7 fires
                // its event.
                AudioController.PlaySound(m_Laughing[UnityEngine.Random.Range(0, m_Laughing.Length)], AudioController.StreamGroup.FX, 1, false, 1);

            }

        }


        /// <summary>
        /// Runs one stage: it sets up animations, sounds and tweens, and schedules the next stage
        /// if that is not left to a Spine callback. Every tween and delayed call is tagged with
        /// Instance.GetID().
        /// </summary>
        private void Action(Stage stage)
        {
            switch (stage)
            {
                case Stage.Family_ComeToShop:

                    // Starting walk loops at random frames keeps the two characters' steps out of
                    // phase.
                    Utils.SetAnimationAtRandomFrame(m_Peppa.state, 0, "Walk", true);
                    Utils.SetAnimationAtRandomFrame(m_FatherLeo.state, 0, "Walk", true);

                    m_Peppa.transform.DOLocalMove(m_PeppaStartPosition.localPosition, 5)
                        .SetEase(Ease.Linear)
                        .SetId(Instance.GetID());
                    // The father's 5 s linear walk is the one that moves the sequence on; Peppa's
                    // walk of the same length finishes at the same moment.
                    m_FatherLeo.transform.DOLocalMove(m_FatherStartPosition.localPosition, 5)
                        .SetEase(Ease.Linear)
                        .SetId(Instance.GetID())
                        .OnComplete(delegate
                         {
                             Action(Stage.Father_Talking1);
                         }
                        );
                    break;

                case Stage.Father_Talking1:
                    m_Peppa.state.SetAnimation(0, "Idle", true);
                    m_FatherLeo.state.SetAnimation(0, "Idle", true);
                    // Clears the "Veer4" attachment on the father before the talking starts.
                    m_FatherLeo.skeleton.SetAttachment("Veer4", null);
                    AudioController.PlaySound("dh-8", AudioController.StreamGroup.FX, 1, false, 1);
                    // The lip-sync "Mouth" loop runs on track 1, over the body animation on track
                    // 0; the next speaker's stage clears it with SetEmptyAnimation(1, 0), which
                    // takes effect at once.
                    m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                    // Each dialogue line waits for its clip's length plus 0.2 s before the next
                    // stage, so a 3.1 s clip moves on after 3.3 s. The length is looked up by the
                    // same name that was played.
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-8", true).length + 0.2f, delegate
                    {
                        Action(Stage.Peppa_Talking1);
                    }).SetId(Instance.GetID());

                    break;

                case Stage.Peppa_Talking1:
                    m_FatherLeo.state.SetEmptyAnimation(1, 0);
                    AudioController.PlaySound("hp-18", AudioController.StreamGroup.FX, 1, false, 1);
                    m_Peppa.state.SetAnimation(1, "Mouth", true);
                    Debug.Log(LanguageAudio.GetSoundByName("hp-18", true));
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-18", true).length + 0.2f, delegate
                     {
                         Action(Stage.Father_Talking2);
                     }).SetId(Instance.GetID());


                    break;

                case Stage.Father_Talking2:
                    AudioController.PlaySound("dh-9", AudioController.StreamGroup.FX, 1, false, 1);
                    m_Peppa.state.SetEmptyAnimation(1, 0);
                    m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-9", true).length + 0.2f, delegate
                    {
                        Action(Stage.Peppa_Talking2);
                    }).SetId(Instance.GetID());

                    break;

                case Stage.Peppa_Talking2:
                    m_FatherLeo.state.SetEmptyAnimation(1, 0);
                    AudioController.PlaySound("hp-19", AudioController.StreamGroup.FX, 1, false, 1);
                    m_Peppa.state.SetAnimation(1, "Mouth", true);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-19", true).length + 0.2f, delegate
                     {
                         Action(Stage.Father_Talking3);
                     }).SetId(Instance.GetID());

                    break;

                case Stage.Father_Talking3:
                    AudioController.PlaySound("dh-10", AudioController.StreamGroup.FX, 1, false, 1);
                    m_Peppa.state.SetEmptyAnimation(1, 0);
                    m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-10", true).length + 0.2f, delegate
                    {
                        Action(Stage.Family_MoveToTrolley);
                    }).SetId(Instance.GetID());

                    break;

                case Stage.Family_MoveToTrolley:
                    Utils.SetAnimationAtRandomFrame(m_Peppa.state, 0, "Walk", true);
                    Utils.SetAnimationAtRandomFrame(m_FatherLeo.state, 0, "Walk", true);
                    m_Peppa.transform.DOLocalMove(m_PeppaTrolleyPosition.localPosition, 1)
                        .SetEase(Ease.Linear)
                        .SetId(Instance.GetID());
                    m_FatherLeo.transform.DOLocalMove(m_FatherTrolleyPosition.localPosition, 1)
                        .SetEase(Ease.Linear)
                        .SetId(Instance.GetID())
                        .OnComplete(delegate
                        {
                            Action(Stage.Family_TakeTrolley);
                        })
                        ;
                    break;

                // Peppa starts Jump2 and rises toward a point 0.7 above the trolley seat over 1 s.
                // Jump2Event1 cuts this tween short and lands her on the seat, and the end of
                // Jump2 starts the mirror walk.
                case Stage.Family_TakeTrolley:
                    m_FatherLeo.state.SetAnimation(0, "Idle", true);
                    m_FatherLeo.state.SetEmptyAnimation(1, 0);

                    m_Peppa.state.SetAnimation(0, "Jump2", false);
                    Vector2 jump1 = m_PeppaTrolleySitPosition.position;
                    jump1.y += 0.7f;
                    m_Peppa.transform.DOMove(jump1, 1).SetId(Instance.GetID());

                    break;

                case Stage.Family_MoveToMirror:
                    // KillAllTween runs before the father is made the parent and given his walk
                    // tween.
                    KillAllTween();
                    // fx-17 is played with the fourth argument true and runs until
                    // StopSound("fx-17"). It is stopped on arrival at the mirror and again at the
                    // conditioner and the table.
                    AudioController.PlaySound("fx-17", AudioController.StreamGroup.FX, 1, true, 1);

                    m_FatherLeo.state.SetAnimation(0, "Walk4", true);
                    // Each mirror copy is given the same animation as its source, so the
                    // reflection moves with the family.
                    m_MirrorFather.state.SetAnimation(0, "Walk4", true);

                    m_Trolley.state.SetAnimation(0, "Ride", true);
                    m_MirrorTrolley.state.SetAnimation(0, "Ride", true);

                    m_Peppa.state.SetAnimation(0, "Idle7", true);
                    m_MirrorPeppa.state.SetAnimation(0, "Idle7", true);


                    // Peppa and the trolley holder become children of the father, so the father's
                    // tween alone carries all three. SetParent keeps their world positions, so
                    // nothing jumps.
                    m_Peppa.transform.SetParent(m_FatherLeo.transform);
                    m_Trolley.transform.parent.SetParent(m_FatherLeo.transform);
                    m_TrolleyLocalPosition = m_Trolley.transform.parent.localPosition;
                    m_FatherLeo.transform.DOLocalMove(m_MirrorPosition.localPosition, 5).SetId(Instance.GetID())
                       .SetEase(Ease.Linear)
                       .OnComplete(delegate
                       {
                           Action(Stage.Family_LookInTheMirror);
                       })
                       ;
                    break;
                // Every animation here plays once, with no tween or delay. The sequence continues
                // only when the father's IdleBelly completes and OnEndFather calls Action10.
                case Stage.Family_LookInTheMirror:
                    AudioController.StopSound("fx-17");
                    m_Peppa.state.SetAnimation(0, "Idle6", false);
                    m_MirrorPeppa.state.SetAnimation(0, "Idle6", false);
                    m_FatherLeo.state.SetAnimation(0, "IdleBelly", false);
                    m_MirrorFather.state.SetAnimation(0, "IdleBelly", false);
                    m_Trolley.state.SetAnimation(0, "Idle", false);
                    m_MirrorTrolley.state.SetAnimation(0, "Idle", false);
                    break;
                case Stage.Action10:
                    AudioController.PlaySound("fx-17", AudioController.StreamGroup.FX, 1, true, 1);
                    m_Peppa.state.SetAnimation(0, "Idle7", true);
                    m_MirrorPeppa.state.SetAnimation(0, "Idle7", true);
                    m_FatherLeo.state.SetAnimation(0, "Walk4", true);
                    m_MirrorFather.state.SetAnimation(0, "Walk4", true);
                    m_Trolley.state.SetAnimation(0, "Ride", true);
                    m_MirrorTrolley.state.SetAnimation(0, "Ride", true);
                    // Peppa and the trolley are still the father's children from the mirror stage,
                    // so this 8.5 s move to the sofa carries them too.
                    m_FatherLeo.transform.DOMove(m_SofaPosition.position, 8.5f)
                        .SetEase(Ease.Linear).SetId(Instance.GetID())
                        .OnComplete(delegate
                        {
                            Action(Stage.Action11);
                        })
                        ;
                    break;
                case Stage.Action11:
                    // Both clouds are switched on before Show is set; each cloud's Complete
                    // handler then keeps it in Idle until Action12 hides it.
                    m_FatherCloud.gameObject.SetActive(true);
                    m_PeppaCloud.gameObject.SetActive(true);
                    AudioController.PlaySound("fx-19", AudioController.StreamGroup.FX, 1, false, 1);
                    m_FatherCloud.state.SetAnimation(0, "Show", false);
                    m_PeppaCloud.state.SetAnimation(0, "Show", false);
                    // The mirror copies are hidden once the family has walked past the mirror.
                    m_MirrorObjects.SetActive(false);
                    m_FatherLeo.transform.DOMove(m_СonditionerPosition.position, 7)
                        .SetEase(Ease.Linear).SetId(Instance.GetID())
                                .OnComplete(delegate
                                {
                                    Action(Stage.Action12);
                                });
                    break;
                case Stage.Action12:
                    AudioController.StopSound("fx-17");
                    m_FatherCloud.state.SetAnimation(0, "Hide", false);
                    m_PeppaCloud.state.SetAnimation(0, "Hide", false);

                    // The father is flipped and steps 0.5 right as he sits. The 0.5 step is undone
                    // in OnEndFather when he stands up, and flipX is reset in Action28.
                    m_FatherLeo.skeleton.flipX = true;
                    m_FatherLeo.state.SetAnimation(0, "SitDown2", false);
                    m_FatherLeo.transform.DOMoveX(m_FatherLeo.transform.position.x + 0.5f, 0.5f).SetId(Instance.GetID());
                    m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                    // Sorting order 4 sets the seated father's draw order against the other
                    // renderers until Action28 sets it to 17.
                    m_FatherLeo.GetComponent<Renderer>().sortingOrder = 4;

                    AudioController.PlaySound("dh-11", AudioController.StreamGroup.FX, 1, false, 1);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-11", true).length + 0.2f, delegate
                    {
                        Action(Stage.Action13);
                    }).SetId(Instance.GetID());
                    // Peppa and the trolley holder are detached from the father, moving to his
                    // parent with their world positions kept, so they can move on their own from
                    // here.
                    m_Peppa.transform.SetParent(m_FatherLeo.transform.parent);
                    m_Trolley.transform.parent.SetParent(m_FatherLeo.transform.parent);
                    break;

                case Stage.Action13:
                    m_FatherLeo.state.SetEmptyAnimation(1, 0);
                    // Peppa rises 0.3 over exactly the time up to Jump3Event1; the event then
                    // kills this tween and lands her on the sofa.
                    m_Peppa.state.SetAnimation(0, "Jump3", false);
                    Vector2 jump = m_Peppa.transform.position;
                    jump.y += 0.3f;
                    m_Peppa.transform.DOMove(jump, time_Jump3_Event1).SetEase(Ease.Linear).SetId(Instance.GetID());
                    break;
                case Stage.Action14:
                    AudioController.PlaySound("fx-17", AudioController.StreamGroup.FX, 1, true, 1);
                    m_PeppaRenderer.sortingOrder = 17;
                    // The trolley holder becomes Peppa's child for the 5 s walk to the table, and
                    // is detached again in Action15.
                    m_Trolley.transform.parent.SetParent(m_Peppa.transform);
                    m_Peppa.state.SetAnimation(0, "Walk2", true);
                    m_Peppa.transform.DOMove(m_TablePosition.position, 5).SetEase(Ease.Linear).SetId(Instance.GetID())
                         .OnComplete(delegate
                         {
                             Action(Stage.Action15);
                         });
                    break;
                case Stage.Action15:
                    m_Trolley.transform.parent.SetParent(m_Peppa.transform.parent);
                    // After detaching, the trolley holder is nudged 0.5 right and 0.25 up over 0.3
                    // s.
                    m_Trolley.transform.parent.DOMove(new Vector2(m_Trolley.transform.parent.position.x + 0.5f, m_Trolley.transform.parent.position.y + 0.25f), 0.3f).SetId(Instance.GetID());
                    m_PeppaRenderer.sortingOrder = 22;
                    m_Peppa.state.SetAnimation(0, "Walk", true);
                    // Starts the table walk at the first entry of m_Tables; only the x coordinate
                    // is tweened, so Peppa keeps her height.
                    index = 0;
                    AudioController.StopSound("fx-17");
                    m_Peppa.transform.DOMoveX(m_Tables[index].transform.position.x, 2).SetEase(Ease.Linear).SetId(Instance.GetID())
                        .OnComplete(delegate
                        {
                            Action(Stage.Action16);
                        });
                    break;
                case Stage.Action16:
                    m_Peppa.state.SetAnimation(0, "Idle", true);
                    m_Trolley.state.SetAnimation(0, "Idle", false);
                    AudioController.PlaySound("hp-20", AudioController.StreamGroup.FX, 1, false, 1);
                    m_Peppa.state.SetAnimation(1, "Mouth", true);
                    // Negating localScale.x turns Peppa to face the other way while she speaks.
                    // Action17 negates it again to turn her back. Both set the z scale to 0
                    // through the two-argument Vector3 constructor.
                    m_Peppa.transform.localScale = new Vector3(-m_Peppa.transform.localScale.x, m_Peppa.transform.localScale.y);

                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-20", true).length + 0.2f, delegate
                    {
                        Action(Stage.Action17);
                    }).SetId(Instance.GetID());
                    break;
                case Stage.Action17:
                    m_Peppa.state.SetAnimation(0, "Talk3", true);
                    m_Peppa.state.SetEmptyAnimation(1, 0);
                    AudioController.PlaySound("hp-21", AudioController.StreamGroup.FX, 1, false, 1);
                    m_Peppa.transform.localScale = new Vector3(-m_Peppa.transform.localScale.x, m_Peppa.transform.localScale.y);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-21", true).length + 0.2f, delegate
                    {
                        Action(Stage.Action18);
                    }).SetId(Instance.GetID());
                    break;
                case Stage.Action18:
                    AudioController.PlaySound("hp-22", AudioController.StreamGroup.FX, 1, false, 1);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-22", true).length + 0.2f, delegate
                    {
                        Action(Stage.Action19);
                    }).SetId(Instance.GetID());
                    break;
                // Sets Peppa to idle and starts the current table's Activate and StartOutline. No
                // tween or delay is scheduled, so the chain waits here until Table(bool) is
                // called.
                case Stage.Action19:
                    m_Peppa.state.SetAnimation(0, "Idle", true);
                    m_Peppa.state.SetEmptyAnimation(1, 0);
                    m_Tables[index].Activate();
                    m_Tables[index].StartOutline();

                    break;
                // Jump onto a table that is not taken: she rises 1.9 until the Jump4 event, then
                // falls the same 1.9 for the rest of the animation. She ends where she started,
                // and Action22 sends her on to the next table.
                case Stage.Action20:
                    AudioController.PlaySound("fx-2", AudioController.StreamGroup.FX, 1, false, 1);
                    m_Peppa.state.SetAnimation(0, "Jump4", false);
                    Vector2 position = m_Peppa.transform.position;
                    position.y += 1.9f;
                    m_Peppa.transform.DOMove(position, time_Jump4_Event1).SetId(Instance.GetID())
                         .OnComplete(delegate
                         {
                             position.y -= 1.9f;
                             // The fall time is read from whatever animation is on track 0 when
                             // the rise ends, which is Jump4 when no other stage has changed it.
                             m_Peppa.transform.DOMove(position, m_Peppa.state.GetCurrent(0).animation.duration - time_Jump4_Event1).SetId(Instance.GetID())
                             .OnComplete(delegate
                             {
                                 Action(Stage.Action22);
                             });
                         })
                         ;
                    break;
                // Jump onto the chosen table: she rises 2.1 and then settles only 0.02, so she
                // stays 2.08 above her start until Action24 brings her down.
                case Stage.Action21:
                    AudioController.PlaySound("fx-2", AudioController.StreamGroup.FX, 1, false, 1);
                    m_Peppa.state.SetAnimation(0, "Jump4", false);
                    Vector2 position2 = m_Peppa.transform.position;
                    position2.y += 2.1f;
                    m_Peppa.transform.DOMove(position2, time_Jump4_Event1).SetId(Instance.GetID())
                         .OnComplete(delegate
                         {
                             position2.y -= 0.02f;
                             m_Peppa.transform.DOMove(position2, m_Peppa.state.GetCurrent(0).animation.duration - time_Jump4_Event1).SetId(Instance.GetID())
                             .OnComplete(delegate
                             {
                                 Action(Stage.Action23);
                             });
                         })
                         ;
                    break;
                // The Mouth layer is cleared after the clip instead of through another stage. The
                // walk to the next table starts at once, and Action19 runs again on arrival.
                case Stage.Action22:
                    AudioController.PlaySound("hp-23", AudioController.StreamGroup.FX, 1, false, 1);
                    m_Peppa.state.SetAnimation(1, "Mouth", true);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-23", true).length + 0.2f, delegate
                    {
                        m_Peppa.state.SetEmptyAnimation(1, 0);
                    }).SetId(Instance.GetID());
                    // index moves to the next entry of m_Tables before that entry's x position is
                    // read for the walk.
                    index++;
                    m_Peppa.state.SetAnimation(0, "Walk", true);
                    m_Peppa.transform.DOMoveX(m_Tables[index].transform.position.x, 2).SetEase(Ease.Linear).SetId(Instance.GetID())
                        .OnComplete(delegate
                        {
                            Action(Stage.Action19);
                        });
                    break;
                case Stage.Action23:
                    m_Peppa.state.SetAnimation(0, "Idle", true);
                    m_Peppa.state.SetAnimation(1, "Mouth", true);
                    AudioController.PlaySound("hp-24", AudioController.StreamGroup.FX, 1, false, 1);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-24", true).length + 0.2f, delegate
                    {
                        Action(Stage.Action24);
                    }).SetId(Instance.GetID());
                    break;
                // The trolley holder is shifted 0.15 right at once, and Peppa jumps down. She
                // rises 0.4 and then drops 2.3, a net drop of 1.9. After Action21's net rise of
                // 2.08, she ends 0.18 above where she stood before the good jump.
                case Stage.Action24:
                    AudioController.PlaySound("fx-2", AudioController.StreamGroup.FX, 1, false, 1);
                    m_Trolley.transform.parent.position = new Vector3(m_Trolley.transform.parent.position.x + 0.15f, m_Trolley.transform.parent.position.y);
                    m_Peppa.state.SetEmptyAnimation(1, 0);
                    m_Peppa.state.SetAnimation(0, "Jump4", false);
                    Vector2 position3 = m_Peppa.transform.position;
                    position3.y += 0.4f;
                    m_Peppa.transform.DOMove(position3, time_Jump4_Event1).SetId(Instance.GetID())
                         .OnComplete(delegate
                         {
                             position3.y -= 2.3f;
                             m_Peppa.transform.DOMove(position3, m_Peppa.state.GetCurrent(0).animation.duration - time_Jump4_Event1).SetId(Instance.GetID())
                             .OnComplete(delegate
                             {
                                 Action(Stage.Action25);
                             });
                         })
                         ;
                    break;
                case Stage.Action25:
                    AudioController.PlaySound("fx-4", AudioController.StreamGroup.FX, 1, true, 1);
                    m_Peppa.state.SetAnimation(0, "Run", true);
                    // She runs flipped toward a point 3 to the right of the conditioner position
                    // over 10 s. fx-4 was started with the fourth argument true, and Action26
                    // stops it.
                    m_Peppa.skeleton.flipX = true;
                    Vector2 conditioner = m_СonditionerPosition.position;
                    conditioner.x += 3;
                    m_Peppa.transform.DOMove(conditioner, 10).SetEase(Ease.Linear).SetId(Instance.GetID())
                        .OnComplete(delegate
                        {
                            Action(Stage.Action26);
                        })
                        ;
                    break;
                case Stage.Action26:
                    m_Peppa.state.SetAnimation(0, "Talk4", true);
                    AudioController.StopSound("fx-4");
                    AudioController.PlaySound("hp-25", AudioController.StreamGroup.FX, 1, false, 1);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-25", true).length + 0.2f, delegate
                    {
                        Action(Stage.Action27);
                    }).SetId(Instance.GetID());
                    break;
                case Stage.Action27:
                    m_Peppa.state.SetAnimation(0, "Idle", true);
                    m_Peppa.state.SetEmptyAnimation(1, 0);
                    // Only the father's WakeUp is started here. OnEventFather plays its sound at
                    // WakeUpEvent1, and OnEndFather goes on through StandUp to Action28.
                    m_FatherLeo.state.SetAnimation(0, "WakeUp", false);

                    break;
                case Stage.Action28:
                    m_FatherLeo.skeleton.flipX = false;
                    m_FatherLeo.state.SetAnimation(0, "Idle", true);
                    // Sorting order 17 replaces the 4 set while he was seated.
                    m_FatherLeo.GetComponent<Renderer>().sortingOrder = 17;
                    // Action29 is called directly, inside this call, rather than scheduled.
                    Action(Stage.Action29);

                    break;
                case Stage.Action29:
                    m_Peppa.state.SetAnimation(1, "Mouth", true);
                    m_FatherLeo.state.SetEmptyAnimation(1, 0);
                    AudioController.PlaySound("hp-26", AudioController.StreamGroup.FX, 1, false, 1);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-26", true).length + 0.2f, delegate
                    {
                        Action(Stage.Action30);
                    }).SetId(Instance.GetID());
                    break;
                case Stage.Action30:
                    AudioController.PlaySound("hp-27", AudioController.StreamGroup.FX, 1, false, 1);
                    // The table object inside the trolley is switched on while hp-27 plays.
                    m_TableInTrolley.SetActive(true);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-27", true).length + 0.2f, delegate
                    {
                        Action(Stage.Action31);
                    }).SetId(Instance.GetID());
                    break;
                case Stage.Action31:
                    m_Peppa.skeleton.flipX = false;
                    m_Peppa.state.SetEmptyAnimation(1, 0);
                    // Both characters return to idle at random frames. Action37 is then called
                    // right away, which gives the scene 0.5 s before it switches.
                    Utils.SetAnimationAtRandomFrame(m_Peppa.state, 0, "Idle", true);
                    Utils.SetAnimationAtRandomFrame(m_FatherLeo.state, 0, "Idle", true);
                    Action(Stage.Action37);

                    break;
                // Puts the father back in a Walk4 loop and Peppa in a walk loop, tweens the
                // trolley holder over 1 s back to the local offset recorded in
                // Family_MoveToMirror, and makes Peppa the father's child again, so both follow
                // his transform.
                case Stage.Action32:
                    Utils.SetAnimationAtRandomFrame(m_FatherLeo.state, 0, "Walk4", true);
                    Utils.SetAnimationAtRandomFrame(m_Peppa.state, 0, "Walk", true);
                    m_Trolley.transform.parent.SetParent(m_FatherLeo.transform);
                    m_Trolley.transform.parent.DOLocalMove(m_TrolleyLocalPosition, 1).SetId(Instance.GetID());
                    m_Trolley.state.SetAnimation(0, "Ride", true);
                    m_Peppa.transform.SetParent(m_FatherLeo.transform);
                    break;
                case Stage.Action33:
                    Utils.SetAnimationAtRandomFrame(m_FatherLeo.state, 0, "Idle", true);
                    Utils.SetAnimationAtRandomFrame(m_Peppa.state, 0, "Idle", true);
                    // Sets both characters to idle and turns the table in the trolley back to zero
                    // rotation over 1 s.
                    m_TableInTrolley.transform.DORotate(Vector3.zero, 1).SetId(Instance.GetID());

                    break;
                case Stage.Action34:

                    break;
                case Stage.Action35:

                    break;
                // After 2 s, advances DataScript's CurrentStage by one and loads the Map scene.
                case Stage.Action36:
                    DOVirtual.DelayedCall(2, delegate
                    {
                        DataScript.Instance.CurrentStage++;
                        SceneLoader.Instance.SwitchToScene(Scenes.Map);
                    }).SetId(Instance.GetID())
                    ;
                    break;
                case Stage.Action37:
                    DOVirtual.DelayedCall(0.5f, delegate
                    {
                        // The product type is written to DataScript before the CashRegister scene
                        // is loaded, inside the same delayed call.
                        DataScript.Instance.TypeProduct = DataScript.Product.Table;
                        SceneLoader.Instance.SwitchToScene(Scenes.CashRegister);
                    }).SetId(Instance.GetID())
                    ;
                    break;
            }
        }

        /// <summary>
        /// Entry point for the table choice made while Action19 waits. true leads to Action21,
        /// where Peppa stays on the table and goes on to the ending; false leads to Action20 and a
        /// walk to the next table.
        /// </summary>
        public void Table(bool isGoodTable)
        {
            if (isGoodTable)
            {
                Action(Stage.Action21);
            }
            else
            {
                Action(Stage.Action20);
            }
        }
    }
}
