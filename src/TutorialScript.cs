/*
 * Drives one Spine finger pointer that shows tutorial gestures: a looping tap in place, a tap that
 * follows a moving transform, a tap that sweeps back and forth, and a tap that drags to a point
 * and lifts. The sweep and drag gestures chain through the Spine Complete event and DOTween
 * callbacks, and each restarts itself until Hide kills the tweens and clears the animation.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so if several instances exist, the last one to wake is the one callers reach.
    /// </summary>
    public static TutorialScript Instance;

    [SerializeField] private SkeletonAnimation m_Finger;
    
    private Renderer m_FingerRenderer;
    /// <summary>
    /// While isMove is set, Update pulls the finger toward target every frame, so target must stay
    /// non-null until Hide clears the flag.
    /// </summary>
    private bool isMove = false;
    private Transform target;
    private Vector3 startPosition;
    private Vector3 targetPosition;
    /// <summary>
    /// Chooses how OnComplete continues a finished Tap_Down or Tap_Up; only TapAndMove and
    /// TapMoveAndUp set it, and Hide leaves it unchanged.
    /// </summary>
    private string m_Action;
    private Vector3[] m_Path;

    private void Awake()
    {
        Instance = this;
        m_FingerRenderer = m_Finger.GetComponent<Renderer>();

        // Subscribes once here, with Instance, so callers may use it in their own Start.
        m_Finger.Initialize(false);
        m_Finger.state.Complete += OnComplete;
    }

    private void OnComplete(Spine.TrackEntry trackEntry)
    {
        // Tap_Down is started without looping, so its Complete marks the end of the press; the
        // finger then holds the pressed pose while it travels.
        if (trackEntry.animation.name == "Tap_Down" && m_Action == "TapAndMove")
        {
            m_Finger.state.SetAnimation(0, "Tap_Down_Idle", true);
            // Half the gap between the first two path points recovers the bias: tap (0,0) with
            // bias (1,0.5) gives points (1,0.5) and (-1,-0.5), so 2/2 = 1 and 1/2 = 0.5, and the
            // restart rebuilds the same path.
            m_Finger.transform.DOPath(m_Path, 4f, PathType.Linear, PathMode.TopDown2D, 10).SetEase(Ease.Linear).OnComplete(() => TapAndMove(startPosition, Mathf.Abs(m_Path[0].x - m_Path[1].x)/2f, Mathf.Abs(m_Path[0].y - m_Path[1].y) / 2f, m_FingerRenderer.sortingOrder, m_Finger.gameObject.layer, m_FingerRenderer.sortingLayerName));
        }
        else if(trackEntry.animation.name == "Tap_Down" && m_Action == "TapMoveAndUp")
        {
            m_Finger.state.SetAnimation(0, "Tap_Down_Idle", true);
            m_Finger.transform.DOMove(targetPosition, 1.5f).SetEase(Ease.Linear).OnComplete(() => m_Finger.state.SetAnimation(0, "Tap_Up", false));
        }
        else if (trackEntry.animation.name == "Tap_Up" && m_Action == "TapMoveAndUp")
        {
            // Target minus start equals the original bias, so the drag repeats with the same
            // endpoints.
            TapMoveAndUp(startPosition, targetPosition.x - startPosition.x, targetPosition.y - startPosition.y, m_FingerRenderer.sortingOrder, m_Finger.gameObject.layer, m_FingerRenderer.sortingLayerName);
        }
    }

    public void Tap(Vector2 position, int sortingOrder = 25, int layer = 0, string sortingLayerName = "Default")
    {
        m_Finger.gameObject.SetActive(true);
        m_Finger.state.SetAnimation(0, "Tap", true);
        m_Finger.transform.position = new Vector3(position.x, position.y, -9.0f);
        m_Finger.gameObject.layer = layer;
        m_FingerRenderer.sortingOrder = sortingOrder;
        m_FingerRenderer.sortingLayerName = sortingLayerName;
    }

    public void MovingTap(Transform target, int sortingOrder = 25, string sortingLayerName = "Default")
    {
        m_Finger.transform.position = target.position;
        m_Finger.gameObject.SetActive(true);
        m_Finger.state.SetAnimation(0, "Tap", true);
        m_FingerRenderer.sortingOrder = sortingOrder;
        m_FingerRenderer.sortingLayerName = sortingLayerName;

        this.target = target;
        isMove = true;
    }

    public void TapAndMove(Vector3 tapPosition, float biasX, float biasY, int sortingOrder = 25, int layer = 0, string sortingLayerName = "Default")
    {
        m_Action = "TapAndMove";
        m_Finger.transform.position = tapPosition;
        m_Finger.gameObject.SetActive(true);
        m_Finger.state.SetAnimation(0, "Tap_Down", false);
        m_Finger.gameObject.layer = layer;
        m_FingerRenderer.sortingOrder = sortingOrder;
        m_FingerRenderer.sortingLayerName = sortingLayerName;

        startPosition = tapPosition;

        // The five points alternate between tap plus bias and tap minus bias with z at 0, making
        // two strokes across the tap point that end where they began.
        m_Path = new Vector3[5];
        var newPosition = new Vector3(tapPosition.x, tapPosition.y, 0f);
        newPosition.x += biasX; newPosition.y += biasY;
        m_Path[0] = m_Path[2] = m_Path[4] = newPosition;

        newPosition = new Vector3(tapPosition.x, tapPosition.y, 0f);
        newPosition.x -= biasX; newPosition.y -= biasY;
        m_Path[1] = m_Path[3] = newPosition;
    }

    public void TapMoveAndUp(Vector3 tapPosition, float biasX, float biasY, int sortingOrder = 25, int layer = 0, string sortingLayerName = "Default")
    {
        StopAllCoroutines();
        m_Action = "TapMoveAndUp";
        m_Finger.transform.position = tapPosition;
        m_Finger.gameObject.SetActive(true);
        m_Finger.state.SetAnimation(0, "Tap_Down", false);
        m_Finger.gameObject.layer = layer;
        m_FingerRenderer.sortingOrder = sortingOrder;
        m_FingerRenderer.sortingLayerName = sortingLayerName;

        targetPosition = new Vector3(tapPosition.x + biasX, tapPosition.y + biasY, tapPosition.z);

        startPosition = tapPosition;
    }

    public void Hide()
    {
        m_Finger.gameObject.SetActive(false);
        m_Finger.state.SetEmptyAnimation(0, 0f);

        // Killing the transform's tweens stops the callbacks that would otherwise restart the
        // sweep or finish the drag.
        m_Finger.transform.DOKill();

        if (isMove)
        {
            isMove = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isMove)
        {
            // Moves at 3 world units per second; the result is a Vector2, so z becomes 0 here.
            m_Finger.transform.position = Vector2.MoveTowards(m_Finger.transform.position, target.position, 3 * Time.deltaTime);
        }
    }
}
