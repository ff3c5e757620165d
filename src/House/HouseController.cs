/*
 * Runs one scripted scene as a chain of numbered steps in Action. Each step plays voice or effect
 * sounds and Spine animations, then schedules the next step, either after the voice clip's length
 * plus 0.2 seconds or from a Spine completion or event handler. Start hooks those handlers to the
 * characters and the cloud, reads the PickUp event times and starts step 0. The chain waits at
 * steps 9 and 11, with a fan active and the father's glow attachment pulsing, until Fan is called
 * from outside. The last step raises the current stage and switches to the map scene.
 */
using DG.Tweening;
using FenveFen;
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Callano;
using House;
using RotateMode = DG.Tweening.RotateMode;

namespace House
{
    public class HouseController : BaseSceneController
    {
        [SerializeField] private SkeletonAnimation m_Ji;
        [SerializeField] private SkeletonAnimation m_FatherLeo;
        [SerializeField] private SkeletonAnimation m_MotherJosi;
        [SerializeField] private Transform m_JiMovePosition;
        /// <summary>
        /// Captured in Start from Ji's position, and used after PickUpVeer as the target Ji runs
        /// back to.
        /// </summary>
        private Vector2 m_JiStartPosition;
        [SerializeField] private SkeletonAnimation m_Cloud;
        /// <summary>
        /// Element 0 is the fan Ji takes in step 10 and element 1 the fan the mother takes in step
        /// 12; steps 9 and 11 activate m_Fans[index].
        /// </summary>
        [SerializeField] private FanScript[] m_Fans;
        [SerializeField] private Transform m_JiVeerPosition;
        [SerializeField] private Transform m_JiVeerBone;
        [SerializeField] private Transform m_MotherVeerPosition;

        /// <summary>
        /// Set in Start and read by every SetId call, so all tweens and delayed calls are tagged
        /// with this controller's GetID.
        /// </summary>
        public static HouseController Instance;
        const string EVENT_PICK_UP = "PickUp";

        /// <summary>
        /// Times Utils finds for the PickUp event in each skeleton, used as the durations of the
        /// fan tweens in steps 10 and 12.
        /// </summary>
        float timeEventJi;
        float timeEventMother;

        /// <summary>
        /// Counts calls to Fan: it is 0 when step 9 runs and 1 when step 11 runs, so the two steps
        /// activate different fans.
        /// </summary>
        int index;
        bool f;
        bool isJiVeerMove;
        SpriteRenderer spriteRenderer;
        /// <summary>
        /// Holds the running Change coroutine so steps 10 and 12 can stop the colour copy before
        /// removing the glow attachment.
        /// </summary>
        Coroutine coroutine;
        // Start is called before the first frame update
        void Start()
        {
            Instance = this;
            m_JiStartPosition = m_Ji.transform.position;
            // A skeleton is initialised only while its state is still null, because the handler
            // subscriptions below need each state to exist.
            if (m_Ji.state == null)
            {
                m_Ji.Initialize(false);
            }
            if (m_FatherLeo.state == null)
            {
                m_FatherLeo.Initialize(false);
            }
            if (m_MotherJosi.state == null)
            {
                m_MotherJosi.Initialize(false);
            }
            if (m_Cloud.state == null)
            {
                m_Cloud.Initialize(false);
            }
            // Completion handlers advance the story for Ji, the father and the cloud, while event
            // handlers react to PickUp in Ji's and the mother's clips.
            m_Ji.state.Complete += OnCompleteJi;
            m_FatherLeo.state.Complete += OnCompleteFather;
            m_Ji.state.Event += OnEventJi;
            m_MotherJosi.state.Event += OnEventMother;
            m_Cloud.state.Complete += OnCompleteCloud;
            // The cloud stays hidden until step 4 shows it.
            m_Cloud.gameObject.SetActive(false);

            timeEventJi = Utils.GetAnimationEventTime(m_Ji.skeleton, EVENT_PICK_UP);
            timeEventMother = Utils.GetAnimationEventTime(m_MotherJosi.skeleton, EVENT_PICK_UP);
            Debug.Log(timeEventJi);
            Debug.Log(timeEventMother);
            // Ji and the mother start mirrored; Ji is flipped back when running home after
            // PickUpVeer.
            m_Ji.skeleton.flipX = true;
            m_MotherJosi.skeleton.flipX = true;
            Utils.SetAnimationAtRandomFrame(m_FatherLeo.state, 0, "Wag4");
            m_FatherLeo.skeleton.SetAttachment("Veer4", "veer1");
            Utils.SetAnimationAtRandomFrame(m_Ji.state, 0, "Run");
            // Starts the chain; everything after this runs from delayed calls, tween callbacks and
            // Spine handlers.
            Action(0);
        }
        private void OnCompleteCloud(TrackEntry trackEntry)
        {
            // Show moves on to a looping Idle, and Hide, started in step 8, ends by deactivating
            // the cloud.
            if(trackEntry.animation.name == "Show")
            {
                m_Cloud.state.SetAnimation(0, "Idle", true);
            }
            else if(trackEntry.animation.name == "Hide")
            {
                m_Cloud.gameObject.SetActive(false);
            }
        }
        private void OnCompleteJi(TrackEntry trackEntry)
        {
            // StopRun follows Ji's run in step 0, Happy2 comes from step 8 and loops
            // TryingPickUpVeer until step 10, and PickUpVeer comes from step 10.
            if (trackEntry.animation.name == "StopRun")
            {
                m_Ji.state.SetAnimation(0, "Idle3", true);
            }
            else if (trackEntry.animation.name == "Happy2")
            {
                m_Ji.state.SetAnimation(0, "TryingPickUpVeer", true);
            }
            else if (trackEntry.animation.name == "PickUpVeer")
            {
                Utils.SetAnimationAtRandomFrame(m_Ji.state, 0, "Run2");
                m_Ji.skeleton.flipX = false;
                Debug.Log(Vector2.Distance(m_Ji.transform.position, m_JiStartPosition) / 5);
                // Duration is distance divided by 5, a speed of 5 units per second: a distance of
                // 7.5 gives a 1.5 second tween back to the start.
                m_Ji.transform.DOMove(m_JiStartPosition, Vector2.Distance(m_Ji.transform.position, m_JiStartPosition) / 5).SetId(Instance.GetID());
            }
            else if (trackEntry.animation.name == "Talk3")
            {
                m_Ji.state.SetAnimation(0, "Idle3", true);
            }
        }
        private void OnCompleteFather(TrackEntry trackEntry)
        {
            Debug.Log("Complete Father " + trackEntry.animation.name);
            // Cough, started in step 4, has no delayed call of its own, so its completion is what
            // moves the chain on to step 5 and then 6.
            if (trackEntry.animation.name == "Cough")
            {
                Action(5);
            }
            else if (trackEntry.animation.name == "Shame")
            {
                // Shame, started in step 0, settles into looping ShameIdle with Mouth2 on track 1
                // over it.
                m_FatherLeo.state.SetAnimation(0, "ShameIdle", true);
                m_FatherLeo.state.SetAnimation(1, "Mouth2", true);
            }
            else if (trackEntry.animation.name == "TeasingEnd")
            {
                m_FatherLeo.state.SetAnimation(0, "Idle2", true);
            }
        }
        private void OnEventJi(TrackEntry trackEntry, Spine.Event e)
        {
            if (e.data.name == EVENT_PICK_UP)
            {
                // The PickUp event in Ji's clip kills any tween still moving fan 0 from step 10
                // and hides the fan object.
                m_Fans[0].transform.DOKill();
                m_Fans[0].gameObject.SetActive(false);

                AudioController.PlaySound("fx-8", AudioController.StreamGroup.FX, 1, false, 1);
            }
        }
        private void OnEventMother(TrackEntry trackEntry, Spine.Event e)
        {
            if (e.data.name == EVENT_PICK_UP)
            {
                // Passing true completes the fan 1 tweens before killing them, so the move started
                // in step 12 still reaches its OnComplete and the chain goes on to dh-3 and step
                // 13.
                m_Fans[1].transform.DOKill(true);
                m_Fans[1].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Each case is one step; most end with a DelayedCall of the voice clip's length plus 0.2
        /// seconds, so a 2.3 second clip moves on after 2.5 seconds.
        /// </summary>
        void Action(int step)
        {
            switch (step)
            {
                case 0:
                    // The father's line starts after one second while Ji runs in at the same time;
                    // the two do not wait for each other.
                    DOVirtual.DelayedCall(1, () =>
                    {
                        m_FatherLeo.state.SetAnimation(0, "Shame", false);
                        AudioController.PlaySound("n-4", AudioController.StreamGroup.FX, 1, false, 1);
                        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("n-4").length + 0.2f, () => Action(1)).SetId(Instance.GetID());
                    }).SetId(Instance.GetID());
                    Debug.Log(Vector2.Distance(m_Ji.transform.position, m_JiMovePosition.transform.position) / 5);
                    // Linear ease with duration distance / 5 keeps Ji at a steady 5 units per
                    // second; StopRun on arrival leads to Idle3 in OnCompleteJi.
                    m_Ji.transform.DOMove(m_JiMovePosition.transform.position, Vector2.Distance(m_Ji.transform.position, m_JiMovePosition.transform.position) / 5).SetId(Instance.GetID()).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        m_Ji.state.SetAnimation(0, "StopRun", false);
                    });
                    break;
                case 1:
                    AudioController.PlaySound("n-5", AudioController.StreamGroup.FX, 1, false, 1);
                    AudioController.PlaySound("fx-7", AudioController.StreamGroup.FX, 1, false, 1);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("n-5").length+ 0.2f, () => Action(2)).SetId(Instance.GetID());
                    break;
                case 2:
                    AudioController.PlaySound("dh-1", AudioController.StreamGroup.FX, 1, false, 1);
                    m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-1").length + 0.2f, () => Action(3)).SetId(Instance.GetID());
                    break;
                case 3:
                    AudioController.PlaySound("ji-1", AudioController.StreamGroup.FX, 1, false, 1);
                    m_Ji.state.SetAnimation(0, "Talk3", false);
                    m_FatherLeo.state.SetAnimation(1, "Mouth2", true);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("ji-1").length + 0.2f, () => Action(4)).SetId(Instance.GetID());
                    break;
                case 4:
                    // No delayed call here: OnCompleteFather calls Action(5) when Cough finishes.
                    m_FatherLeo.state.SetAnimation(0, "Cough", false);
                    m_Cloud.state.SetAnimation(0, "Show", false);
                    m_Cloud.gameObject.SetActive(true);
                    AudioController.PlaySound("cough", AudioController.StreamGroup.FX);
                    break;
                case 5:
                    Action(6);
                    break;
                case 6:
                    AudioController.PlaySound("dh-2", AudioController.StreamGroup.FX, 1, false, 1);
                    m_FatherLeo.state.SetAnimation(0, "ShameIdle", true);
                    m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-2").length + 0.2f, () =>
                    {
                        // Clearing track 1 with a zero mix ends the talking mouth at once before
                        // the next step.
                        m_FatherLeo.state.SetEmptyAnimation(1, 0);
                        Action(8);
                    }).SetId(Instance.GetID());
                    break;
                case 7:
                    break;
                case 8:
                    // Hide finishes in OnCompleteCloud, which deactivates the cloud.
                    m_Cloud.state.SetAnimation(0, "Hide", false);
                    AudioController.PlaySound("ji-2", AudioController.StreamGroup.FX, 1, false, 1);
                    m_Ji.state.SetAnimation(0, "Happy2", false);
                    m_Ji.state.SetAnimation(1, "Mouth", true);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("ji-2").length + 0.2f, () =>
                    {
                        m_Ji.state.SetEmptyAnimation(1, 0);
                        Action(9);
                    }).SetId(Instance.GetID());
                    break;
                case 9:
                    // The chain stops here until Fan is called; Reminder repeats n-6 every 10
                    // seconds while this fan reports active.
                    m_Fans[index].Activate();
                    m_FatherLeo.state.SetAnimation(0, "Teasing", true);
                    AudioController.PlaySound("n-6", AudioController.StreamGroup.FX, 1, false, 1);
                    StartCoroutine(Reminder("n-6", m_Fans[index]));
                    m_FatherLeo.skeleton.SetAttachment("VeerGlow2", "veerGlow");
                    Slot slot = null;
                    // The glow slot is found by name so Change can tint it.
                    foreach (Slot s in m_FatherLeo.skeleton.Slots.Items)
                    {
                        if (s.data.name == "VeerGlow2")
                        {
                            slot = s;
                            break;
                        }

                    }
                    // DoColor pulses this object's SpriteRenderer and Change copies that colour
                    // into the slot each frame, so the glow attachment fades in and out.
                    DoColor(0.5f, true);
                    coroutine = StartCoroutine(Change(slot));
                    break;
                case 10:
                    // Stopping the copy first leaves the slot colour alone once the glow
                    // attachment is removed.
                    StopCoroutine(coroutine);
                    AudioController.PlaySound("fx-6", AudioController.StreamGroup.FX, 1, false, 1);
                    m_FatherLeo.skeleton.SetAttachment("VeerGlow2", null);
                    m_FatherLeo.skeleton.SetAttachment("Veer4", null);
                    m_FatherLeo.state.SetAnimation(0, "TeasingEnd", false);
                    m_Fans[0].gameObject.GetComponent<SpriteRenderer>().enabled = true;
                    // Fan 0 is parented under Ji's veer point, then scaled, rotated and moved
                    // there over timeEventJi, the same time at which Ji's PickUp event hides it.
                    m_Fans[0].transform.SetParent(m_JiVeerPosition.transform);
                    m_Ji.state.SetAnimation(0, "PickUpVeer", false);
                    m_Fans[0].transform.DOScale(0.25f, timeEventJi).SetId(Instance.GetID());
                    m_Fans[0].transform.DORotate(m_JiVeerPosition.rotation.eulerAngles, timeEventJi, RotateMode.Fast).SetId(Instance.GetID());
                    m_Fans[0].transform.DOMove(m_JiVeerPosition.position, timeEventJi).SetId(Instance.GetID());

                    // The mother starts walking 1.5 seconds later, takes 2.5 seconds to reach Ji's
                    // move position, and only then does step 11 run.
                    DOVirtual.DelayedCall(1.5f, () =>
                    {
                        Utils.SetAnimationAtRandomFrame(m_MotherJosi.state, 0, "Walk");
                        m_MotherJosi.transform.DOMove(m_JiMovePosition.transform.position, 2.5f).OnComplete(() =>
                        {
                            Utils.SetAnimationAtRandomFrame(m_MotherJosi.state, 0, "Idle");
                            Action(11);
                        }).SetId(Instance.GetID());
                    }).SetId(Instance.GetID());
                    break;
                case 11:
                    // Fan incremented index after Action(10) returned, so this activates
                    // m_Fans[1].
                    m_Fans[index].Activate();
                    StartCoroutine(Reminder("n-6", m_Fans[index]));
                    m_FatherLeo.skeleton.SetAttachment("VeerGlow1", "veerGlow");
                    Slot slot2 = null;
                    foreach (Slot s in m_FatherLeo.skeleton.Slots.Items)
                    {
                        if (s.data.name == "VeerGlow1")
                        {
                            slot2 = s;
                            break;
                        }

                    }
                    // The pulse started in step 9 is stopped first, so one pulse runs.
                    spriteRenderer.DOKill();
                    DoColor(0.5f, true);
                    coroutine = StartCoroutine(Change(slot2));
                    AudioController.PlaySound("n-6", AudioController.StreamGroup.FX, 1, false, 1);
                    break;
                case 12:
                    Debug.LogError("Click2");
                    AudioController.PlaySound("fx-6", AudioController.StreamGroup.FX, 1, false, 1);
                    StopCoroutine(coroutine);
                    m_FatherLeo.skeleton.SetAttachment("VeerGlow1", null);
                    m_FatherLeo.skeleton.SetAttachment("Veer5", null);
                    m_MotherJosi.state.SetAnimation(0, "Take1", false);
                    // Idle2 is queued to loop after Take1 ends, with no extra delay.
                    m_MotherJosi.state.AddAnimation(0, "Idle2", true, 0);
                    var fanRenderer = m_Fans[1].gameObject.GetComponent<SpriteRenderer>();
                    fanRenderer.enabled = true;
                    // Fan 1 is parented to the mother and drawn at sorting order 13 while it flies
                    // to her veer point over timeEventMother.
                    fanRenderer.sortingOrder = 13;
                    m_Fans[1].transform.SetParent(m_MotherJosi.transform);
                    m_Fans[1].transform.DORotate(m_MotherVeerPosition.rotation.eulerAngles, timeEventMother, RotateMode.Fast).SetId(Instance.GetID());
                    m_Fans[1].transform.DOScaleX(m_MotherVeerPosition.localScale.x, timeEventMother).SetId(Instance.GetID());
                    m_Fans[1].transform.DOScaleY(m_MotherVeerPosition.localScale.y, timeEventMother).SetId(Instance.GetID());
                    // On arrival the fan is hidden and the father's dh-3 line leads through steps
                    // 13 and 14.
                    m_Fans[1].transform.DOMove(m_MotherVeerPosition.transform.position, timeEventMother).SetId(Instance.GetID()).OnComplete(() => {
                        m_Fans[1].gameObject.SetActive(false);
                        AudioController.PlaySound("dh-3", AudioController.StreamGroup.FX, 1, false, 1);
                        m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                        DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-3").length + 0.2f, () =>
                        {
                            m_FatherLeo.state.SetEmptyAnimation(1, 0);
                            Action(13);
                        }).SetId(Instance.GetID());
                    });
                    break;
                case 13:
                    AudioController.PlaySound("mh-1", AudioController.StreamGroup.FX, 1, false, 1);
                    m_MotherJosi.state.SetAnimation(1, "Mouth", true);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("mh-1").length + 0.2f, () =>
                    {
                        m_MotherJosi.state.SetEmptyAnimation(1, 0);
                        Action(14);
                    }).SetId(Instance.GetID());
                    break;
                case 14:
                    AudioController.PlaySound("dh-4", AudioController.StreamGroup.FX, 1, false, 1);
                    m_FatherLeo.state.SetAnimation(1, "Mouth", true);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("dh-4").length + 0.2f, () =>
                    {
                        m_FatherLeo.state.SetEmptyAnimation(1, 0);
                        Action(15);
                    }).SetId(Instance.GetID());
                    break;
                case 15:
                    // The stage is raised before the scene switch, which ends the chain.
                    DataScript.Instance.CurrentStage++;
                    SceneLoader.Instance.SwitchToScene(Scenes.Map); 
                    break;
            }
        }
        /// <summary>
        /// Ping-pongs the colour between white and clear, each leg lasting time; with 0.5 one full
        /// pulse takes 1 second, and it keeps going until its tweens are killed.
        /// </summary>
        private void DoColor(float time, bool direction)
        {
            if (spriteRenderer == null)
            {
                // The renderer is fetched once and reused by both DoColor and Change.
                spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
            }
            if (direction)
            {
                spriteRenderer.DOColor(Color.white, time).OnComplete(() => DoColor(time, !direction)).SetId(Instance.GetID());
            }
            else
            {
                spriteRenderer.DOColor(Color.clear, time).OnComplete(() => DoColor(time, !direction)).SetId(Instance.GetID());
            }
            
        }

        /// <summary>
        /// Copies the pulsing colour into the slot at the end of every frame; it never ends on its
        /// own, so steps 10 and 12 stop it through coroutine.
        /// </summary>
        IEnumerator Change(Slot slot)
        {
            if (spriteRenderer == null)
            {
                spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
            }
            while (true)
            {
                slot.SetColor(spriteRenderer.color);
                
                yield return new WaitForEndOfFrame();
            }
        }
        // Update is called once per frame
        void Update()
        {
            if (isJiVeerMove)
            {
                // While isJiVeerMove is true, fan 0 moves toward Ji's veer point at 10 units per
                // second.
                m_Fans[0].transform.position =
                Vector2.MoveTowards(m_Fans[0].transform.position, m_JiVeerPosition.position, 10 * Time.deltaTime);
            }
        }

        /// <summary>
        /// Waits 10 seconds, then repeats the sound every 10 seconds for as long as the fan reports
        /// active.
        /// </summary>
        IEnumerator Reminder(string sound, FanScript fan)
        {
            yield return new WaitForSeconds(10);
            while (fan.isActiveScript())
            {
                AudioController.PlaySound(sound, AudioController.StreamGroup.FX, 1, false, 1);
                yield return new WaitForSeconds(10);
            }
        }
        /// <summary>
        /// Public entry that advances past the waiting steps: the first call runs step 10 and every
        /// later call runs step 12, with index rising after each call.
        /// </summary>
        public void Fan()
        {
            if (index == 0)
            {
                Action(10);
            }
            else
            {
                Action(12);
            }
            index++;
        }
    }
}
