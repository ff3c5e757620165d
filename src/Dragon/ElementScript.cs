/*
 * One draggable item on the panel beside the dragon, holding a sprite and an ID equal to that
 * sprite's index. Awake records its home local position, scale and sorting order so that a failed
 * drop can be tweened back. On press the item is enlarged, drawn on top and given the default
 * material. When DataScript.Instance.GameMode is false, the item is handed straight to
 * DragonScript.MoveToPosition. Otherwise it follows the pointer, and on release
 * DragonScript.ChekPosition decides whether it is hidden as placed or tweened home. All tweens
 * carry DragonScript's ID.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 
/// Отдельный элемент панели справа от дракона
/// 
/// </summary>
namespace Dragon
{
    public class ElementScript : MonoBehaviour
    {
        public int ID;
        private SpriteRenderer m_SpriteRenderer;
        private Vector3 startLocalPosition;
        private Vector3 m_StartLocalScale;
        private Vector3 position;
        private bool isActive;
        private bool isDown;
        private int m_StartSortingOrder;
        /// <summary>
        /// Length of the return tween; Change uses 0.2 s less, which gives 0.3 s.
        /// </summary>
        private float time = 0.5f;
        /// <summary>
        /// The held scale is multiplier divided by the panel scale, which cancels the parent's
        /// scaling; a panel scale of 1.5 gives a local scale of 1.5.
        /// </summary>
        private float multiplier = 2.25f;

        private void Awake()
        {
            if (m_SpriteRenderer == null)
            {
                m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            }
            // These are captured before any tween runs, so they hold the layout values; Change
            // later shifts startLocalPosition.
            startLocalPosition = gameObject.transform.localPosition;
            m_StartLocalScale = gameObject.transform.localScale;
            m_StartSortingOrder = m_SpriteRenderer.sortingOrder;
        }

        /// <summary>
        /// The index becomes the ID that TopPanelScript.Change and DragonScript use to identify
        /// this item.
        /// </summary>
        public void SetSprite(Sprite sprite, int index)
        {
            ID = index;
            m_SpriteRenderer.sprite = sprite;
        }

        public int GetID()
        {
            return ID;
        }

        public void Activate()
        {
            isActive = true;
        }

        /// <summary>
        /// Shifts the home slot one place left by 6.5 units after an earlier item is removed; the
        /// stored home moves too, so later returns use the new slot. A return under way is
        /// completed first, so its callback still resets the item.
        /// </summary>
        public void Change()
        {
            transform.DOKill(true);
            startLocalPosition.x -= 6.5f;
            transform.DOLocalMove(startLocalPosition, time - 0.2f).SetId(DragonScript.Instance.GetID());
        }

        #region MouseEvents

        private void OnMouseDown()
        {
            Debug.Log($"{transform.localScale}  ||  {isActive}");
            if (isActive && !isDown)
            {
                isDown = true;
                // Stops any return tween still running. DOTween does not fire OnComplete on a
                // plain kill, so that tween's reset does not run.
                transform.DOKill();
                gameObject.transform.DOScale(Vector3.one * multiplier / DragonScript.Instance.GetTopPanelScale(), 0.2f).SetId(DragonScript.Instance.GetID());
                m_SpriteRenderer.material = DragonScript.Instance.GetSpriteDefaultMaterial();
                // The original sorting order and splatter material are restored only when the item
                // gets back home.
                m_SpriteRenderer.sortingOrder = 101;
                // With GameMode false, the press alone delivers the item. Both flags are cleared,
                // so the drag and release logic never runs for it.
                if (!DataScript.Instance.GameMode)
                {
                    DragonScript.Instance.MoveToPosition(ID, transform);
                    isActive = false;
                    isDown = false;
                }

                
            }
        }

        private void OnMouseDrag()
        {
            if (isDown)
            {
                // Follows the pointer in world space with z flattened to 0, offset half a unit
                // left and up so that the item sits up-left of the cursor.
                position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                position.z = 0;
                position.x -= 0.5f;
                position.y += 0.5f;
                gameObject.transform.position = position;
                // A successful check hides the item and clears both flags, which ends the drag.
                if (!DataScript.Instance.GameMode && DragonScript.Instance.ChekPosition(ID, gameObject.transform.position))
                {
                    isDown = false;
                    isActive = false;
                    gameObject.SetActive(false);
                }
            }

        }

        private void OnMouseUp()
        {
            if (isActive && isDown)
            {
                if (DragonScript.Instance.ChekPosition(ID, gameObject.transform.position))
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    // On a failed drop, scale and position tween back. isDown stays true until the
                    // move completes, so the item cannot be picked up again mid-return.
                    transform.DOKill();
                    transform.DOScale(m_StartLocalScale, time).SetId(DragonScript.Instance.GetID());
                    transform.DOLocalMove(startLocalPosition, time).SetId(DragonScript.Instance.GetID()).OnComplete(() =>
                    {
                        isDown = false;
                        m_SpriteRenderer.material = DragonScript.Instance.GetSplatterMaterial();
                        m_SpriteRenderer.sortingOrder = m_StartSortingOrder;
                    });
                }
            }
        }

        private void ResetDown()
        {

            isDown = false;
            m_SpriteRenderer.material = DragonScript.Instance.GetSplatterMaterial();
            m_SpriteRenderer.sortingOrder = m_StartSortingOrder;
        }
        #endregion
    }
}
