/*
 * Animates three Spine rice portions onto a plate after the player taps this object once it has
 * been armed. Activate arms the tap and, during the tutorial, starts a tap-finger hint.
 * OnMouseDown passes an accepted tap to Action, which clears both flags, stops the hint and starts
 * the MoveRice coroutine. MoveRice sends the portions off half a second apart, each tinted, drawn
 * higher and tweened to its own target, with the splatter shader applied on arrival; the third
 * arrival calls RolesController.KitchenVanOnNori. Init undoes all of this from values captured in
 * Start, so Start must run before Init.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System.Collections;
using Tutorial;
using UnityEngine;

namespace Roles
{
    public class RiceInPlateScript : MonoBehaviour
    {
        /// <summary>
        /// Shader put on each portion's material in its tween completion, once that portion reaches
        /// its target.
        /// </summary>
        public Shader m_Splatter;
        [SerializeField]
        private SkeletonAnimation m_Rice1;
        [SerializeField]
        private SkeletonAnimation m_Rice2;
        [SerializeField]
        private SkeletonAnimation m_Rice3;
        [SerializeField]
        private Transform m_MovePositionTop;
        [SerializeField]
        private Transform m_MovePositionCenter;
        [SerializeField]
        private Transform m_MovePositionBottom;
        /// <summary>
        /// Taps are accepted only while this is true; Activate sets it, and Action and Init clear
        /// it.
        /// </summary>
        private bool isActive;
        /// <summary>
        /// Latched by the first accepted tap so further taps cannot restart MoveRice while it
        /// plays; only Init clears it.
        /// </summary>
        private bool isDown;
        private Vector3 m_StartPositionRice1;
        private Vector3 m_StartPositionRice2;
        private Vector3 m_StartPositionRice3;
        /// <summary>
        /// Read from m_Rice1's material in its tween completion, just before the splatter swap;
        /// Init puts this one shader back on all three renderers.
        /// </summary>
        private Shader m_StartShader;
        /// <summary>
        /// Original sorting orders; MoveRice overrides them with 7, 8 and 9 so each later portion
        /// draws over the earlier ones.
        /// </summary>
        private int m_Rice1SortingOrder;
        private int m_Rice2SortingOrder;
        private int m_Rice3SortingOrder;
        private TutorialItem[] tutorial;
        /// <summary>
        /// Tint for every skeleton slot as its portion starts moving: RGB 249, 225, 162 divided by
        /// 255, because Color takes channels in 0..1.
        /// </summary>
        Color brown = new Color(249 / 255f, 225 / 255f, 162 / 255f, 1);

        private void Start()
        {
            // Start-time positions and sorting orders that Init uses to restore the portions.
            m_StartPositionRice1 = m_Rice1.transform.position;
            m_StartPositionRice2 = m_Rice2.transform.position;
            m_StartPositionRice3 = m_Rice3.transform.position;
            m_Rice1SortingOrder = m_Rice1.GetComponent<Renderer>().sortingOrder;
            m_Rice2SortingOrder = m_Rice2.GetComponent<Renderer>().sortingOrder;
            m_Rice3SortingOrder = m_Rice3.GetComponent<Renderer>().sortingOrder;
        }

        private void OnMouseDown()
        {
            // Both game-mode branches run the same test, so a tap behaves the same in either mode.
            if (DataScript.Instance.GameMode == false)
            {
                if (isActive && !isDown)
                {
                    Action();
                }
            }
            else
            {
                if (isActive && !isDown)
                {
                    Action();
                }
            }
        }

        private void Action()
        {
            // Both flags change before the coroutine starts, so any later tap fails the isActive
            // && !isDown test.
            isDown = true;
            isActive = false;
            TutorialManager.Instance.Stop();
            StartCoroutine(MoveRice());

        }

        /// <summary>
        /// Each portion plays "Take" once at 1.4x speed and tweens for 1 s. The 0.5 s waits overlap
        /// those tweens, so the portions start at 0, 0.5 and 1.0 s and the last one lands at about
        /// 2.0 s.
        /// </summary>
        private IEnumerator MoveRice()
        {
            m_Rice1.state.SetAnimation(0, "Take", false);
            m_Rice1.timeScale = 1.4f;
            m_Rice1.GetComponent<Renderer>().sortingOrder = 7;
            foreach (var slot in m_Rice1.Skeleton.slots)
            {
                slot.SetColor(brown);
            }
            m_Rice1.transform.DOMove(m_MovePositionTop.transform.position, 1).OnComplete(() =>
            {
                // The shader is read only here, before the first swap, so Init gives all three
                // renderers m_Rice1's original shader.
                m_StartShader = m_Rice1.GetComponent<Renderer>().material.shader;
                m_Rice1.GetComponent<Renderer>().material.shader = m_Splatter;
                AudioController.PlaySound("fx-5", AudioController.StreamGroup.FX);
            }).SetId(RolesController.Instance.GetID());

            yield return new WaitForSeconds(0.5f);

            m_Rice2.timeScale = 1.4f;
            m_Rice2.state.SetAnimation(0, "Take", false);
            m_Rice2.GetComponent<Renderer>().sortingOrder = 8;
            foreach (var slot in m_Rice2.Skeleton.slots)
            {
                slot.SetColor(brown);
            }
            m_Rice2.transform.DOMove(m_MovePositionCenter.transform.position, 1).OnComplete(() =>
            {
                m_Rice2.GetComponent<Renderer>().material.shader = m_Splatter;
                AudioController.PlaySound("fx-5", AudioController.StreamGroup.FX);
            }).SetId(RolesController.Instance.GetID());

            yield return new WaitForSeconds(0.5f);

            m_Rice3.timeScale = 1.4f;
            m_Rice3.state.SetAnimation(0, "Take", false);
            m_Rice3.GetComponent<Renderer>().sortingOrder = 9;
            foreach (var slot in m_Rice3.Skeleton.slots)
            {
                slot.SetColor(brown);
            }
            // With equal durations and staggered starts, this tween finishes last, so
            // KitchenVanOnNori runs only after all three portions have landed.
            m_Rice3.transform.DOMove(m_MovePositionBottom.transform.position, 1).OnComplete(() =>
            {
                AudioController.PlaySound("fx-5", AudioController.StreamGroup.FX);
                m_Rice3.GetComponent<Renderer>().material.shader = m_Splatter;
                RolesController.Instance.KitchenVanOnNori();
            }).SetId(RolesController.Instance.GetID());
        }

        private void OnMouseDrag()
        {
            if (DataScript.Instance.GameMode)
            {
                if (isActive)
                {

                }
            }
        }

        /// <summary>
        /// In tutorial mode the same tap item, placed at this object, is assigned to all three
        /// array entries before it goes to TutorialManager.Play.
        /// </summary>
        public void Activate()
        {
            isActive = true;
            if (RolesController.Instance.isTutorial)
            {
                tutorial = new TutorialItem[3];
                tutorial[0] = new TutorialItem(FingerAnimations.Tap, transform.position, 0, false, 50, 0, "Default");
                tutorial[1] = tutorial[0];
                tutorial[2] = tutorial[0];
                TutorialManager.Instance.Play(tutorial, 2, true, null, 3);
            }
        }

        public void Hide()
        {
            m_Rice1.gameObject.SetActive(false);
            m_Rice2.gameObject.SetActive(false);
            m_Rice3.gameObject.SetActive(false);
        }

        /// <summary>
        /// Restores state for a replay. It re-enables the portions, clears animation track 0 with
        /// zero mix time, and restores positions, slot colours, shader and sorting order. It leaves
        /// the object disarmed until Activate is called again.
        /// </summary>
        public void Init()
        {
            m_Rice1.gameObject.SetActive(true);
            m_Rice2.gameObject.SetActive(true);
            m_Rice3.gameObject.SetActive(true);

            m_Rice1.state.SetEmptyAnimation(0, 0);
            m_Rice2.state.SetEmptyAnimation(0, 0);
            m_Rice3.state.SetEmptyAnimation(0, 0);

            m_Rice1.transform.position = m_StartPositionRice1;
            m_Rice2.transform.position = m_StartPositionRice2;
            m_Rice3.transform.position = m_StartPositionRice3;

            // The slots tinted brown in MoveRice get their setup colours back.
            foreach (SkeletonAnimation rice in new[] { m_Rice1, m_Rice2, m_Rice3 })
            {
                foreach (var slot in rice.Skeleton.slots)
                {
                    slot.SetToSetupPose();
                }
            }

            // m_StartShader is the shader captured from m_Rice1 in MoveRice's first tween
            // completion.
            m_Rice1.GetComponent<Renderer>().material.shader = m_StartShader;
            m_Rice2.GetComponent<Renderer>().material.shader = m_StartShader;
            m_Rice3.GetComponent<Renderer>().material.shader = m_StartShader;

            m_Rice1.GetComponent<Renderer>().sortingOrder = m_Rice1SortingOrder;
            m_Rice2.GetComponent<Renderer>().sortingOrder = m_Rice2SortingOrder;
            m_Rice3.GetComponent<Renderer>().sortingOrder = m_Rice3SortingOrder;

            isDown = false;
            isActive = false;
        }
    }
}
