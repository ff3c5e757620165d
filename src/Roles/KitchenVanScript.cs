/*
 * Drives a kitchen utensil sprite through two sushi steps: mixing rice on a plate, then spreading
 * rice onto nori. When `DataScript.Instance.GameMode` is false, a tap after `Activate` plays a
 * fixed tween-and-path sequence. When it is true, the player drags the sprite, and `Update`
 * measures progress from where `m_Target` sits. Outside code calls `Init` to reset and `Activate`
 * to open each step, and `isDown` must be false before a press is accepted. Step ends go back to
 * `RolesController` through `TakeNori` or `TakeFish`, some of them triggered by the static
 * `PathFollower.OnFinished` and `PaintingRice.OnFinished` events.
 */
using DG.Tweening;
using Alrelix;
using System;
using Tutorial;
using UnityEngine;

namespace Roles
{
    /// <summary>
    /// Every tween it starts is tagged with `RolesController.Instance.GetID()`, and each step
    /// returns the sprite to the position and sorting order cached in `Start`.
    /// </summary>
    public class KitchenVanScript : MonoBehaviour
    {
        /// <summary>
        /// Surface the rice is spread on, drawn through `AutoDraw`; in drag mode its bounds also
        /// decide when the spreading sound plays.
        /// </summary>
        public PaintingRice m_PaintingRice;
        [SerializeField]
        private Transform m_PlatePosition;
        [SerializeField]
        private Transform m_MovePosition;
        [SerializeField]
        private Transform m_MovePositionOnBambuk;
        [SerializeField]
        private Transform m_Target;

        /// <summary>
        /// True while the plate-mixing step is open.
        /// </summary>
        private bool isActiveRiceInPlate;
        /// <summary>
        /// True while the rice-on-nori step is open.
        /// </summary>
        private bool isActiveRiceOnNori;

        private Vector3 m_StartPosition;
        /// <summary>
        /// Captured once in `Activate(true)`, so `Update` checks against the rice bounds as they
        /// stood at that moment.
        /// </summary>
        private Bounds m_PaintingRiceBounds;
        private SpriteRenderer m_SpriteRenderer;
        /// <summary>
        /// Restored whenever the sprite returns, undoing the raise to 50 made on press.
        /// </summary>
        private int m_StartSortingOrder;

        private TutorialItem[] tutorial;

        private bool isRotation;

        /// <summary>
        /// Drag-mode mixing time held inside the plate zone; it survives releases and is cleared
        /// only by `Init`.
        /// </summary>
        private float m_NowTime;
        /// <summary>
        /// Seconds of in-zone holding needed to finish drag-mode mixing.
        /// </summary>
        private float m_FinishTime = 7f;

        /// <summary>
        /// Tracks whether `Update` has the looping sound running, so it starts or stops the sound
        /// once per crossing of the rice bounds rather than every frame.
        /// </summary>
        private bool isFX;

        /// <summary>
        /// True blocks presses. It starts true, so taps are ignored until `Activate` clears it. It
        /// becomes true again on press, and a drag-mode release clears it so the player can grab
        /// again.
        /// </summary>
        private bool isDown = true;

        /// <summary>
        /// Length of the automatic mixing loop; `Action` waits this plus 0.5 s, so 8.8 s.
        /// </summary>
        private float time = 8.3F;
        /// <summary>
        /// Speed passed to every `FollowPath` call.
        /// </summary>
        private float speed = 20f;

        private void Start()
        {
            // Cached here, so anything that moves the object before `Start` shifts the return
            // point.
            m_StartPosition = gameObject.transform.position;
            m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            m_StartSortingOrder = m_SpriteRenderer.sortingOrder;

            // Both events are static, so these handlers run whenever any raiser fires them, in
            // either game mode.
            PathFollower.OnFinished += OnEnd;
            PaintingRice.OnFinished += OnEndHardMode;
        }

        private void OnMouseDown()
        {
            // Automatic mode: the open step picks the sequence. A press is taken only once per
            // `Activate`, because `isDown` is not cleared again in this mode.
            if (DataScript.Instance.GameMode == false)
            {
                if (isActiveRiceInPlate == true)
                {
                    if (isDown == false)
                    {
                        isDown = true;

                        Action();

                        TutorialManager.Instance.Stop(false);

                        // Lifts the sprite above the scene for the move; it is restored when the
                        // sequence returns.
                        m_SpriteRenderer.sortingOrder = 50;
                    }
                }
                else
                {
                    // Reached when the plate step is not open, which after the second `Activate`
                    // means the nori step.
                    if (isDown == false)
                    {
                        isDown = true;

                        ActionRice();

                        TutorialManager.Instance.Stop(false);

                        m_SpriteRenderer.sortingOrder = 50;
                    }
                }
            }
            else
            {
                if (isActiveRiceInPlate == true)
                {
                    if (isDown == false)
                    {
                        isDown = true;

                        // Drag mode: tilt the utensil to start working; the actual movement then
                        // comes from `OnMouseDrag`.
                        gameObject.transform.DORotate(new Vector3(0, -60, 0), 0.5F).SetId(RolesController.Instance.GetID());

                        TutorialManager.Instance.Stop(false);

                        m_SpriteRenderer.sortingOrder = 50;
                    }
                }
                else
                {
                    if (isActiveRiceOnNori == true)
                    {
                        if (isDown == false)
                        {
                            isDown = true;

                            gameObject.transform.DORotate(new Vector3(0, -60, 0), 0.5F).SetId(RolesController.Instance.GetID());

                            // Spreading starts drawing at once at `m_Target`, while mixing
                            // progress is counted in `Update`.
                            m_PaintingRice.AutoDraw(m_Target.gameObject, 0);

                            TutorialManager.Instance.Stop(false);

                            m_SpriteRenderer.sortingOrder = 50;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unhooks the static events. Without this, a later event would call into a destroyed
        /// object's transform.
        /// </summary>
        private void OnDestroy()
        {
            PathFollower.OnFinished -= OnEnd;
            PaintingRice.OnFinished -= OnEndHardMode;
        }

        /// <summary>
        /// Move and tilt run together for 1 s. Only when the tilt completes does mixing begin:
        /// looping sound, `StartMixingRice` for 10 units, and a looping path chosen by screen
        /// ratio.
        /// </summary>
        private void Action()
        {
            gameObject.transform.DOMove(m_MovePosition.position, 1f).SetId(RolesController.Instance.GetID()).SetEase(Ease.Linear);

            gameObject.transform.DORotate(new Vector3(0, -60, 0), 1).SetId(RolesController.Instance.GetID()).OnComplete(() =>
            {
                AudioController.PlaySound("fx-14", AudioController.StreamGroup.FX, 1f, true, 1f);

                RolesController.Instance.StartMixingRice(m_Target, 10f);

                if (DataScript.Instance.GetResolution() == DataScript.Resolutions._4x3)
                {
                    gameObject.transform.FollowPath("Thierd_4x3", speed, Alrelix.FollowType.Loop, Alrelix.FollowDirection.Forward);
                }
                else
                {
                    gameObject.transform.FollowPath("Thierd", speed, Alrelix.FollowType.Loop, Alrelix.FollowDirection.Forward);
                }

                // A looping path never finishes on its own, so this timer ends it. The `true` flag
                // makes the 8.8 s run on unscaled time. The timer then returns the sprite and
                // calls `TakeNori`, leaving `isActiveRiceInPlate` true so the next `Activate`
                // moves on to the nori step.
                DOVirtual.DelayedCall(time + 0.5F, () => {
                    gameObject.transform.StopFollowing();

                    gameObject.transform.DOMove(m_StartPosition, 1F).SetId(RolesController.Instance.GetID());
                    gameObject.transform.DORotate(Vector3.zero, 0.5F).SetId(RolesController.Instance.GetID());

                    m_SpriteRenderer.sortingOrder = m_StartSortingOrder;

                    AudioController.StopSound("fx-14");

                    RolesController.Instance.TakeNori();
                }, true).SetId(RolesController.Instance.GetID());
            });
        }

        /// <summary>
        /// Moves to the bamboo spot and tilts. Once tilted, it starts the sound and drawing, then
        /// runs the "Fourth" path a single time; the end of that path reaches `OnEnd`.
        /// </summary>
        private void ActionRice()
        {
            gameObject.transform.DOMove(m_MovePositionOnBambuk.position, 1f).SetId(RolesController.Instance.GetID()).SetEase(Ease.Linear);

            gameObject.transform.DORotate(new Vector3(0, -60, 0), 1).SetId(RolesController.Instance.GetID()).OnComplete(() => {
                AudioController.PlaySound("fx-14", AudioController.StreamGroup.FX, 1f, true, 1f);

                m_PaintingRice.AutoDraw(m_Target.gameObject, 0);

                gameObject.transform.FollowPath("Fourth", speed, Alrelix.FollowType.Once, Alrelix.FollowDirection.Forward);

                m_SpriteRenderer.sortingOrder = m_StartSortingOrder;
            });
        }

        /// <summary>
        /// Called from `PathFollower.OnFinished`: it stops the sound and path, returns the sprite
        /// and hands on to `TakeFish`. The sorting order is left as it is here.
        /// </summary>
        private void OnEnd()
        {
            isActiveRiceInPlate = false;

            AudioController.StopSound("fx-14");

            gameObject.transform.StopFollowing();

            gameObject.transform.DOMove(m_StartPosition, 1F).SetId(RolesController.Instance.GetID());
            gameObject.transform.DORotate(Vector3.zero, 0.5F).SetId(RolesController.Instance.GetID());

            RolesController.Instance.TakeFish();
        }

        /// <summary>
        /// Called from `PaintingRice.OnFinished`. It closes the nori step, resets the sound flag,
        /// returns the sprite and calls `TakeFish`; the sorting order drops only after the 1 s move
        /// ends.
        /// </summary>
        private void OnEndHardMode()
        {
            isActiveRiceOnNori = false;

            AudioController.StopSound("fx-14");

            isFX = false;

            gameObject.transform.DOMove(m_StartPosition, 1F).SetId(RolesController.Instance.GetID()).OnComplete(() =>
            {
                m_SpriteRenderer.sortingOrder = m_StartSortingOrder;
            });
            gameObject.transform.DORotate(Vector3.zero, 0.5F).SetId(RolesController.Instance.GetID());

            RolesController.Instance.TakeFish();
        }

        private void OnMouseDrag()
        {
            if (DataScript.Instance.GameMode == true)
            {
                if (isActiveRiceInPlate == true || isActiveRiceOnNori == true)
                {
                    if (isDown == true)
                    {
                        // Turns the pointer into a world point. z is forced to 0 so the sprite
                        // stays in the 2D plane.
                        Vector3 screenCoordinates = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        screenCoordinates.z = 0;

                        // A short 0.1 s tween each frame smooths the follow, instead of snapping
                        // to the pointer.
                        transform.DOMove(screenCoordinates, 0.1F).SetId(RolesController.Instance.GetID());
                    }
                }
            }
        }

        /// <summary>
        /// Drag-mode release abandons the current attempt. It returns the sprite and stops mixing
        /// or drawing, but keeps the step open, and clears `isDown` so the player can grab again.
        /// Mixing time already gained is kept.
        /// </summary>
        private void OnMouseUp()
        {
            if (DataScript.Instance.GameMode == true)
            {
                if (isActiveRiceInPlate == true)
                {
                    isDown = false;

                    AudioController.StopSound("fx-14");

                    gameObject.transform.StopFollowing();

                    gameObject.transform.DOMove(m_StartPosition, 1F).SetId(RolesController.Instance.GetID());
                    gameObject.transform.DORotate(Vector3.zero, 0.5F).SetId(RolesController.Instance.GetID());

                    RiceManager.Instance.StopMixing();
                }
                else
                {
                    if (isActiveRiceOnNori == true)
                    {
                        isDown = false;

                        AudioController.StopSound("fx-14");

                        isFX = false;

                        gameObject.transform.DOMove(m_StartPosition, 1F).SetId(RolesController.Instance.GetID());
                        gameObject.transform.DORotate(Vector3.zero, 0.5F).SetId(RolesController.Instance.GetID());

                        m_PaintingRice.StopAutoDraw();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the next step. Automatic mode ignores `isSecond`: the first call opens the plate
        /// step, and a call while the plate flag is still set switches to nori. Drag mode opens the
        /// plate step unless `isSecond` is true. Either way `isDown` is cleared so a press is
        /// accepted.
        /// </summary>
        public void Activate(bool isSecond = false)
        {
            if (DataScript.Instance.GameMode == false)
            {
                isDown = false;

                Debug.Log("1 " + isActiveRiceInPlate + " || " + isActiveRiceOnNori);

                if (isActiveRiceInPlate == false)
                {
                    isActiveRiceInPlate = true;
                }
                else
                {
                    isActiveRiceOnNori = true;
                    isActiveRiceInPlate = false;
                }

                if (RolesController.Instance.isTutorial == true)
                {
                    // Automatic mode shows the same tap hint three times over the utensil.
                    tutorial = new TutorialItem[3];

                    tutorial[0] = new TutorialItem(FingerAnimations.Tap, transform.position, 0, false, 50);
                    tutorial[1] = tutorial[0];
                    tutorial[2] = tutorial[0];
                }
            }
            else
            {
                RiceManager.Instance.InitMixingHardMode(m_Target);

                isDown = false;

                Debug.Log("1 " + isActiveRiceInPlate + " || " + isActiveRiceOnNori);

                if (isSecond == false)
                {
                    isActiveRiceInPlate = true;

                    if (RolesController.Instance.isTutorial == true)
                    {
                        float radius = 0.8f;

                        // Nine points at radius 0.8 around the plate: below, left, above, right,
                        // twice over, ending below. Each point is jittered by up to 0.1 along one
                        // axis, so the finger traces about two loops in 3.8 s.
                        Vector3[] points = new Vector3[] {
                        new Vector3(m_PlatePosition.position.x, m_PlatePosition.position.y - radius + UnityEngine.Random.Range(-0.1F, 0.1F), m_PlatePosition.position.z),
                        new Vector3(m_PlatePosition.position.x - radius + UnityEngine.Random.Range(-0.1F, 0.1F), m_PlatePosition.position.y, m_PlatePosition.position.z),
                        new Vector3(m_PlatePosition.position.x, m_PlatePosition.position.y + radius + UnityEngine.Random.Range(-0.1F, 0.1F), m_PlatePosition.position.z),
                        new Vector3(m_PlatePosition.position.x + radius + UnityEngine.Random.Range(-0.1F, 0.1F), m_PlatePosition.position.y, m_PlatePosition.position.z),

                        new Vector3(m_PlatePosition.position.x, m_PlatePosition.position.y - radius + UnityEngine.Random.Range(-0.1F, 0.1F), m_PlatePosition.position.z),
                        new Vector3(m_PlatePosition.position.x - radius + UnityEngine.Random.Range(-0.1F, 0.1F), m_PlatePosition.position.y, m_PlatePosition.position.z),
                        new Vector3(m_PlatePosition.position.x, m_PlatePosition.position.y + radius + UnityEngine.Random.Range(-0.1F, 0.1F), m_PlatePosition.position.z),
                        new Vector3(m_PlatePosition.position.x + radius + UnityEngine.Random.Range(-0.1F, 0.1F), m_PlatePosition.position.y, m_PlatePosition.position.z),
                        new Vector3(m_PlatePosition.position.x, m_PlatePosition.position.y - radius + UnityEngine.Random.Range(-0.1F, 0.1F), m_PlatePosition.position.z),
                        };

                        tutorial = new TutorialItem[3];

                        tutorial[0] = new TutorialItem(FingerAnimations.Tap_Down, transform.position, 0, false, 50);
                        tutorial[1] = new TutorialItem(FingerAnimations.None, transform.position, points, false, 3.8f);
                        // The release hint goes to the last circle point, below the plate.
                        tutorial[2] = new TutorialItem(FingerAnimations.Tap_Up, points[points.Length - 1], 0, false, 50);
                    }
                }
                else
                {
                    // Spreading only makes sound while `m_Target` is strictly inside these bounds.
                    m_PaintingRiceBounds = m_PaintingRice.GetBounds();

                    isActiveRiceOnNori = true;
                    isActiveRiceInPlate = false;

                    if (RolesController.Instance.isTutorial == true)
                    {
                        float radius = 0.8f;

                        // Six points alternating 0.8 left and right of the rice centre at its
                        // height, giving three side-to-side sweeps in 4.5 s.
                        Vector3[] points = new Vector3[] {
                        new Vector3(m_PaintingRice.transform.position.x - radius + UnityEngine.Random.Range(-0.1F, 0.1F), m_PaintingRice.transform.position.y, m_PaintingRice.transform.position.z),
                        new Vector3(m_PaintingRice.transform.position.x + radius + UnityEngine.Random.Range(-0.1F, 0.1F), m_PaintingRice.transform.position.y, m_PaintingRice.transform.position.z),
                        new Vector3(m_PaintingRice.transform.position.x - radius + UnityEngine.Random.Range(-0.1F, 0.1F), m_PaintingRice.transform.position.y, m_PaintingRice.transform.position.z),
                        new Vector3(m_PaintingRice.transform.position.x + radius + UnityEngine.Random.Range(-0.1F, 0.1F), m_PaintingRice.transform.position.y, m_PaintingRice.transform.position.z),
                        new Vector3(m_PaintingRice.transform.position.x - radius + UnityEngine.Random.Range(-0.1F, 0.1F), m_PaintingRice.transform.position.y, m_PaintingRice.transform.position.z),
                        new Vector3(m_PaintingRice.transform.position.x + radius + UnityEngine.Random.Range(-0.1F, 0.1F), m_PaintingRice.transform.position.y, m_PaintingRice.transform.position.z),
                        };

                        tutorial = new TutorialItem[3];

                        tutorial[0] = new TutorialItem(FingerAnimations.Tap_Down, transform.position, 0, false, 50);
                        tutorial[1] = new TutorialItem(FingerAnimations.None, transform.position, points, false, 4.5f);
                        tutorial[2] = new TutorialItem(FingerAnimations.Tap_Up, points[points.Length - 1], 0, false, 50);
                    }
                }
            }

            if (RolesController.Instance.isTutorial == true)
            {
                // `tutorial` is rebuilt above in every branch when this flag is set, so the hint
                // played always matches this activation.
                TutorialManager.Instance.Play(tutorial, 2f, true, null, 3f);
            }
        }

        /// <summary>
        /// Closes both steps and relocks presses until the next `Activate`. It also zeroes mixing
        /// time so the next drag-mode mix starts from nothing; `isFX` is not reset here.
        /// </summary>
        public void Init()
        {
            isActiveRiceOnNori = false;
            isActiveRiceInPlate = false;

            m_PaintingRice.Init();

            isDown = true;

            m_NowTime = 0f;
        }

        private void Update()
        {
            if (DataScript.Instance.GameMode == true)
            {
                if (isActiveRiceInPlate == true)
                {
                    if (isDown == true)
                    {
                        // The zone test ignores z; for example a target 1.0 units from the plate
                        // counts as mixing, while 1.3 units stops it.
                        if (Vector2.Distance(m_PlatePosition.position, m_Target.position) < 1.2F)
                        {
                            if (isRotation == false)
                            {
                                isRotation = true;
                            }

                            if (m_NowTime < m_FinishTime)
                            {
                                // Progress passed on is held time over 7 s; for example 3.5 s in
                                // the zone gives 0.5.
                                m_NowTime += Time.deltaTime;

                                RiceManager.Instance.MixingHardMode(m_NowTime / m_FinishTime);
                            }
                            else
                            {
                                // Mixing is done: the step closes, input is locked, the sprite
                                // returns and the flow moves to `TakeNori`.
                                isActiveRiceInPlate = false;

                                isDown = false;
                                AudioController.StopSound("fx-14");

                                gameObject.transform.StopFollowing();

                                gameObject.transform.DOMove(m_StartPosition, 1F).SetId(RolesController.Instance.GetID()).OnComplete(() =>
                                {
                                    m_SpriteRenderer.sortingOrder = m_StartSortingOrder;
                                });
                                gameObject.transform.DORotate(Vector3.zero, 0.5F).SetId(RolesController.Instance.GetID());

                                RiceManager.Instance.StopMixing();

                                RolesController.Instance.TakeNori();
                            }
                        }
                        else
                        {
                            // Runs every frame while the target is pressed but out of range, so
                            // mixing pauses without losing time.
                            RiceManager.Instance.StopMixing();
                        }
                    }
                }
                else
                {
                    if (isActiveRiceOnNori == true)
                    {
                        if (m_Target.transform.position.x < m_PaintingRiceBounds.max.x 
                        && m_Target.transform.position.x > m_PaintingRiceBounds.min.x
                        && m_Target.transform.position.y < m_PaintingRiceBounds.max.y
                        && m_Target.transform.position.y > m_PaintingRiceBounds.min.y)
                        {
                            if (isFX == false)
                            {
                                AudioController.PlaySound("fx-14", AudioController.StreamGroup.FX, 1f, true, 1f);

                                isFX = true;
                            }
                        }
                        else
                        {
                            if (isFX == true)
                            {
                                AudioController.StopSound("fx-14");

                                isFX = false;
                            }
                        }
                    }
                }
            }
        }
    }
}
