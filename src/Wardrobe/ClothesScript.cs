/*
 * A click on an active piece of clothing asks WardrobeController to change Peppa's skin to this
 * index, but only if the press also began on it.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Wardrobe
{
public class ClothesScript : MonoBehaviour
{
	public int index;

	bool isActive;
	bool isDown;

	private void OnMouseDown()
	{
		if(isActive && !isDown)
		{
			isDown = true;
		}
	}

	private void OnMouseUp()
	{
		isDown = false;
	}

	private void OnMouseUpAsButton()
	{
		if(isDown)
		{
			WardrobeController.Instance.ChangePeppaSkin(index);
		}
	}

	public void Activate()
	{
		isActive = true;
	}

	public void Deactivate()
	{
		isActive = false;
	}
}
}
