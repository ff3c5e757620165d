/*
 * Starts a scene change when this object is clicked. The target scene comes from the inspector
 * value m_Level, mapped through a fixed switch.
 */
using UnityEngine;

public class LoadLevel : MonoBehaviour
{
    public int m_Level;
    /// <summary>
    /// Set on the first click and never cleared here, so later clicks on the same object start no
    /// second scene switch.
    /// </summary>
    private bool isDown;
    public void OnMouseDown()
    {
        if (!isDown)
        {
            FenveFen.SceneLoader.Instance.SwitchToScene(GetScene(), FenveFen.SceneLoader.TransitionMethod.Default);
            isDown = true;
        }
    }
    FenveFen.Scenes GetScene()
    {
        // For example, m_Level 9 gives BuyingFlowers. Values 3, 6 and 8 all give RoadToShopping.
        // Any value outside 0–15, negatives included, falls to the default Map.
        switch (m_Level)
        {
            case 0:
                return FenveFen.Scenes.Map;
            case 1:
                return FenveFen.Scenes.House;
            case 2:
                return FenveFen.Scenes.MakeFan;
            case 3:
                return FenveFen.Scenes.RoadToShopping;
            case 4:
                return FenveFen.Scenes.JapaneseTable;
            case 5:
                return FenveFen.Scenes.Dishes;
            case 6:
                return FenveFen.Scenes.RoadToShopping;
            case 7:
                return FenveFen.Scenes.Wardrobe;
            case 8:
                return FenveFen.Scenes.RoadToShopping;
            case 9:
                return FenveFen.Scenes.BuyingFlowers;
            case 10:
                return FenveFen.Scenes.MakeIkebana;
            case 11:
                return FenveFen.Scenes.UnloadingCar;
            case 12:
                return FenveFen.Scenes.Roles;
            case 13:
                return FenveFen.Scenes.Dragon;
            case 14:
                return FenveFen.Scenes.Masks;
            case 15:
                return FenveFen.Scenes.Feast;
            default:
                return FenveFen.Scenes.Map;
        }
    }
}
