/*
 * Click target: after Activate shows and arms it, one press and release over it calls
 * HouseController.Instance.Fan and disarms it until the next Activate.
 */
using UnityEngine;

namespace House
{
	public class FanScript : MonoBehaviour
	{
		bool isDown;
		private bool isActive;

		void OnMouseDown()
		{
			if (isActive)
			{
				if (!isDown)
				{
					isDown = true;
				}
			}
		}

		void OnMouseUp()
		{
			isDown = false;
		}

		void OnMouseUpAsButton()
		{
			if (isDown)
			{
				HouseController.Instance.Fan ();
				isActive = false;
			}
		}

		public void Activate()
		{
			isActive = true;
			gameObject.SetActive ( true);
		}

		public bool isActiveScript()
		{
			return isActive;
		}
	}
}
