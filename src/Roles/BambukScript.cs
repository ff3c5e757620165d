/*
 * Moves this object to a serialized target once, with a one-second linear tween tagged by the
 * roles controller's id, when it is clicked outside game mode after Activate has been called.
 */
using DG.Tweening;
using UnityEngine;

namespace Roles
{
	public class BambukScript : MonoBehaviour
	{
		[SerializeField]
		private Transform m_MovePosition;

		private bool isActive;
		private bool isDown;

		void OnMouseDown()
		{			
			if (!DataScript.Instance.GameMode && isActive && !isDown)
			{
				// Both flags change before the tween starts, so later clicks are ignored, and
				// nothing here resets them.
				isDown = true;
				isActive = false;
				Action();
			}
		}

		private void Action()
		{
			gameObject.transform.DOMove(m_MovePosition.position, 1).SetEase(Ease.Linear).OnComplete(delegate ()
			{
			}).SetId(RolesController.Instance.GetID());
		}

		void OnMouseDrag()
		{
			if (DataScript.Instance.GameMode && isActive)
			{
			}
		}
		public void Init()
		{
			
		}

		public void Activate()
		{
			isActive = true;
		}

		public void SetMaterial(Material material)
		{
			gameObject.GetComponent<SpriteRenderer>().material = material;
		}
	}
}
