/*
 * Shows and hides a popup panel by scaling it with DOTween and switching the panel and its blocker
 * object on and off. While the panel is enabled, a click on the CanvasBlocker closes it through
 * the OnClick event. When contains_external_links is set, the panel registers with
 * ExternalLinksManager while shown and unregisters when hidden, or when disabled while shown.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FenveFen
{
    public class DialoguePanel : MonoBehaviour, IExternalLink
    {
        public bool contains_external_links = false;
        public RectTransform pannel;
        public GameObject blocker;
        protected bool pannel_shown = false;
        public float anim_duration = 0.2f;
        public Ease easing = Ease.InCubic;

        protected virtual void OnEnable()
        {
            // Every enable starts hidden at once, with no tween: scale is zero and the panel and
            // blocker are inactive.
            ShowPannel(false, false);
            CanvasBlocker.OnClick += OnBlockerClick;
        }

        protected virtual void OnDisable()
        {
            CanvasBlocker.OnClick -= OnBlockerClick;
            if (pannel_shown)
            {
                DestroyLink();
            }
        }

        protected virtual void OnBlockerClick()
        {
            ShowPannel(false);
        }

        protected virtual void ShowPannel(bool param, bool use_tween = true)
        {
            // The flag is set before the animation starts, so a disable during a hide tween does
            // not unregister the link a second time.
            pannel_shown = param;
            AnimatePanel(param, use_tween);
            if (pannel_shown)
            {
                CreateLink();
            }
            else
            {
                DestroyLink();
            }
        }
        protected virtual void AnimatePanel(bool show, bool use_tween)
        {
            // A hide still running would deactivate the panel on completion.
            pannel.DOKill();
            if (use_tween)
            {
                // Showing activates the objects before the tween so the scale-up is visible.
                // Hiding deactivates them only in OnComplete, after the scale-down.
                // SetUpdate(true) runs the tween on unscaled time.
                if (show)
                {
                    ActivatePanelObjects(show);
                }
                var t_params = new TweenParams().SetEase(easing).SetUpdate(true).OnComplete(() =>
                {
                    if (!show)
                    {
                        ActivatePanelObjects(show);
                    }
                });
                TweenAnimation(show, t_params);
            }
            else
            {
                NoTweenAction(show);
                ActivatePanelObjects(show);
            }
        }
        protected virtual Tweener TweenAnimation(bool show, TweenParams tParams)
        {
            return pannel.DOScale(show ? 1f : 0f, anim_duration).SetAs(tParams);
        }

        protected virtual void NoTweenAction(bool show)
        {
            pannel.localScale = show ? Vector3.one : Vector3.zero;
        }

        protected virtual void ActivatePanelObjects(bool param)
        {
            pannel.gameObject.SetActive(param);
            blocker.SetActive(param);
        }

        public bool IsStatic
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Only hiding is handled here, and it is instant; Show(true) does nothing.
        /// </summary>
        public void Show(bool param)
        {
            if (!param)
            {
                ShowPannel(false, false);
            }
        }
        public void CreateLink()
        {
            if (contains_external_links)
            {
                ExternalLinksManager.Instance.AddLink(this);
            }
        }

        public void DestroyLink()
        {
            if (contains_external_links)
            {
                ExternalLinksManager.Instance.DeleteLink(this);
            }
        }
    }
}
