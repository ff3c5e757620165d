using FenveFen;
using PromoPlugin;
using Tutorial;
using UnityEngine;

namespace Player.Scenes
{
    /// <summary>
    /// The managers, on one root kept across loads.
    /// </summary>
    public static class InitScene
    {
        public static void Build()
        {
            GameObject root = Kit.Obj("Managers");
            root.AddComponent<Initialiser>();
            DataScript data = root.AddComponent<DataScript>();
            Kit.Set(data, "m_ListOfMask", Kit.Sprites("Mask", 10));
            Kit.Set(data, "m_ListOfIkebana", Kit.Sprites("Ikebana", 4));
            Kit.Set(data, "m_ListOfCups", Kit.Sprites("Cup", 10));
            Kit.Set(data, "m_ListOfDishes", Kit.Sprites("Dish", 10));
            Kit.Set(data, "m_ListOfKimonos", Kit.Sprites("Kimono", 8));
            root.AddComponent<SceneLoader>();
            TutorialManager tutorial = root.AddComponent<TutorialManager>();
            var finger = Kit.Skeleton("Finger", root.transform);
            finger.gameObject.SetActive(false);
            Kit.Set(tutorial, "m_Finger", finger);
            root.AddComponent<KeyListener>();
            root.AddComponent<ExternalLinksManager>();
            root.AddComponent<PromoModule>();
            root.AddComponent<GoogleAnalytics>();
        }
    }
}
