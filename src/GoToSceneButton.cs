/*
 * On click, plays the button sound and has SceneLoader switch to target; the click hookup comes
 * from ButtonClickHandler.Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using FenveFen;

/// <summary>
/// Change scene on button click
/// </summary>
[RequireComponent(typeof(Button))]
public class GoToSceneButton : ButtonClickHandler
{
    public FenveFen.Scenes target;

    protected override void OnButtonClick()
    {
        AudioController.PlaySound("TestButtonClick");
        SceneLoader.Instance.SwitchToScene(target);
    }
}
