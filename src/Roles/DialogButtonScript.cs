/*
 * A dialog button that plays a click sound on press and then, on release, calls PlayAgain or
 * FinishScene on the roles controller, depending on isPlay.
 */
using UnityEngine;

namespace Roles
{
	public class DialogButtonScript : MonoBehaviour
	{
		/// <summary>
		/// True routes the release to PlayAgain, false routes it to FinishScene.
		/// </summary>
		public bool isPlay;

		bool isDown;

		void OnMouseDown()
		{
			if (!isDown)
			{
				AudioController.PlaySound("TestButtonClick", AudioController.StreamGroup.FX, 1f, false, 1f);
				isDown = true;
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
				if (isPlay)
					RolesController.Instance.PlayAgain();
				else
					RolesController.Instance.FinishScene();
			}
		}
	}
}
