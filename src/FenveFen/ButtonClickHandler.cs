/*
 * Base for button behaviours: Awake caches the RectTransform and Button, sends every click to the
 * overridable OnButtonClick, and can centre the pivot; subclasses that override Awake must call
 * base.Awake to keep this wiring.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenveFen
{
    [RequireComponent(typeof(Button))]
    public class ButtonClickHandler : MonoBehaviour 
    {
        protected Button button;
        protected RectTransform rectTransform;

        public bool center_pivot = true;

        protected virtual void Awake()
        {
            rectTransform = GetComponent<RectTransform>();

            button = GetComponent<Button>();
            button.onClick.AddListener(OnButtonClick);

            var animator = GetComponent<Animator>();
            if (animator != null)
            {
                // Keeps button animations playing while Time.timeScale is zero.
                animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            }

            if (center_pivot)
            {
                RectTransformUtils.CenterPivot(rectTransform);
            }
        }

        protected virtual void OnButtonClick()
        {

        }
    }
}
