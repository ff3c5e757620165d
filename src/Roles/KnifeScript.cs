using DG.Tweening;
using Tutorial;
using UnityEngine;

namespace Roles
{
    /// <summary>
    /// Knife over the rolls: once activated, a tap makes the cut, brings the cut pieces up and
    /// hands over to plating.
    /// </summary>
    public class KnifeScript : MonoBehaviour
    {
        [SerializeField] private Transform m_MovePosition;
        [SerializeField] private RollPartScript[] m_RollParts;

        private Vector3 m_StartPosition;

        private bool isActive;
        private bool isDown;

        private TutorialItem[] tutorial;

        void Start()
        {
            m_StartPosition = transform.position;
        }

        private void OnMouseDown()
        {
            // Both game modes cut with a tap; one cut per Activate.
            if (isActive && !isDown)
            {
                isDown = true;
                isActive = false;
                TutorialManager.Instance.Stop(false);
                Action();
            }
        }

        /// <summary>
        /// The knife goes down through the rolls and back; the pieces come up when it is back.
        /// </summary>
        private void Action()
        {
            transform.DOMove(m_MovePosition.position, 0.5f).SetEase(Ease.Linear).SetId(RolesController.Instance.GetID()).OnComplete(() =>
            {
                transform.DOMove(m_StartPosition, 0.5f).SetEase(Ease.Linear).SetId(RolesController.Instance.GetID()).OnComplete(() =>
                {
                    for (int i = 0; i < m_RollParts.Length; i++)
                    {
                        m_RollParts[i].IncrementOrder();
                    }
                    RolesController.Instance.MoveRolesToPlate();
                });
            });
        }

        public void Activate()
        {
            isActive = true;
            if (RolesController.Instance.isTutorial)
            {
                tutorial = new[] {
                    new TutorialItem(FingerAnimations.Tap, this.transform.position),
                    new TutorialItem(FingerAnimations.Tap, this.transform.position),
                    new TutorialItem(FingerAnimations.Tap, this.transform.position),
                };

                TutorialManager.Instance.Play(tutorial, 2f);
            }
        }

        /// <summary>
        /// Readies the next round: the knife is back and inert, and the pieces go back under the
        /// rolls until the next cut.
        /// </summary>
        public void Init()
        {
            transform.position = m_StartPosition;
            isActive = false;
            isDown = false;
            for (int i = 0; i < m_RollParts.Length; i++)
            {
                m_RollParts[i].DecreaseOrder();
            }
        }
    }
}
