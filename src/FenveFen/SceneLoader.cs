using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenveFen
{
    /// <summary>
    /// Kept across scenes; switches to the scene named after a Scenes value behind a fade and logs
    /// its screen to the analytics.
    /// </summary>
    public class SceneLoader : MonoBehaviour
    {
        public enum TransitionMethod { Default }

        public static SceneLoader Instance;

        [SerializeField] private CanvasGroup m_Fade;
        [SerializeField] private float m_DefaultDuration = 0.5f;

        private bool m_IsSwitching;

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }

        public void SwitchToScene(Scenes target, TransitionMethod method = TransitionMethod.Default, float duration = -1f, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (m_IsSwitching)
                return;
            System.Action go = () => StartCoroutine(Transition(duration < 0 ? m_DefaultDuration : duration, () =>
            {
                SceneManager.LoadScene(target.ToString(), mode);
                AnalyticsManager.LogEvent(AnalyticsEvents.LogScreen, target.ToString());
            }));
            if (System.Enum.TryParse(SceneManager.GetActiveScene().name, out Scenes current) && OffersManager.ShowOffers(current, target))
            {
                // An offer's dialogue is on screen: the switch goes on once it closes and unlocks the canvas.
                m_IsSwitching = true;
                CanvasBlocker.Callback closed = null;
                closed = locked =>
                {
                    if (locked)
                        return;
                    CanvasBlocker.OnCanvasLocked -= closed;
                    go();
                };
                CanvasBlocker.OnCanvasLocked += closed;
                return;
            }
            go();
        }

        /// <summary>
        /// The same fade as a scene switch, loading nothing: covered runs while the screen is covered.
        /// </summary>
        public void SimulateTransition(TweenCallback covered)
        {
            if (m_IsSwitching)
                return;
            StartCoroutine(Transition(m_DefaultDuration, () => covered()));
        }

        /// <summary>
        /// Hands the override of the banner settings on to the ads manager.
        /// </summary>
        public void OverrideBannerSettings(bool value)
        {
            ManagerGoogle.Instance.OverrideBannerSettings(value);
        }

        IEnumerator Transition(float duration, System.Action covered)
        {
            m_IsSwitching = true;
            // Half of the duration covers the screen, the other half uncovers it.
            for (float t = 0; t < duration / 2; t += Time.unscaledDeltaTime)
            {
                SetFade(t * 2 / duration);
                yield return null;
            }
            SetFade(1);
            covered();
            yield return null;
            for (float t = 0; t < duration / 2; t += Time.unscaledDeltaTime)
            {
                SetFade(1 - t * 2 / duration);
                yield return null;
            }
            SetFade(0);
            m_IsSwitching = false;
        }

        void SetFade(float alpha)
        {
            if (m_Fade != null)
                m_Fade.alpha = alpha;
        }
    }
}
