/*
 * Builds the wardrobe scene. A WardrobeController receives the girl, the girl-in-kimono skeleton
 * with eight skins, the father, the curtain, the trolley, eight named positions, eight clickable
 * kimonos and the choice button.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Wardrobe;

namespace Player.Scenes
{
    /// <summary>
    /// The wardrobe: the girl and the father walking in with the trolley, the curtain, the girl in
    /// kimono, eight kimonos (Kimono1-Kimono8) and the choice button (Choice), hidden at first.
    /// </summary>
    public static class Wardrobe
    {
        public static void Build()
        {
            WardrobeController controller = Kit.Obj("WardrobeController").AddComponent<WardrobeController>();
            Kit.Set(controller, "m_Peppa", Kit.Skeleton("Girl", null, -8, -3));
            SkeletonDataAsset kimono = SkeletonDataAsset.Placeholder("GirlInKimono").Anim("Idle2", 1.5f, ("Idle2Event1", 0.5f)).Anim("Idle3", 1.5f, ("Idle3Event1", 0.5f));
            // This adds the skins Hippo1 to Hippo8, one per kimono.
            for (int i = 1; i <= 8; i++)
                kimono.Skin("Hippo" + i);
            Kit.Set(controller, "m_PeppaInKimono", Kit.Skeleton("GirlInKimono", kimono));
            SkeletonAnimation father = Kit.Skeleton("Father", SkeletonDataAsset.Placeholder("Father").Slot("Body"), null, -8, -1);
            Kit.Set(controller, "m_FatherLeo", father);
            Kit.Set(controller, "m_Curtain", Kit.Skeleton("Curtain", null, 0, 0));
            // The trolley is given the father's transform where the other objects get null.
            Kit.Set(controller, "m_Trolley", Kit.Obj("Trolley", father.transform, -7, -1));
            string[] positions = { "PeppaStart", "FatherStart", "PeppaTrolley", "FatherTrolley", "PeppaTrolleySit", "Clothes", "Wardrobe", "FatherMove" };
            float[] x = { -4, -2, -4, -2, -4, 4, 0, -6 };
            // Each name builds both the field name and the object name; for example, "Clothes"
            // sets m_ClothesPosition at (4, -2). x[i] pairs with positions[i], so both arrays must
            // keep the same length.
            for (int i = 0; i < positions.Length; i++)
                Kit.Set(controller, "m_" + positions[i] + "Position", Kit.Obj(positions[i] + "Position", null, x[i], -2).transform);
            ClothesScript[] clothes = new ClothesScript[8];
            for (int i = 0; i < clothes.Length; i++)
            {
                // x steps 3, 4.5, 6, 7.5 by i % 4. The first four kimonos sit at y 3 and the rest
                // at y 1; for example, i = 5 gives Kimono6 at (4.5, 1), with index 5.
                clothes[i] = Kit.Clickable("Kimono" + (i + 1), null, 3 + i % 4 * 1.5f, i < 4 ? 3 : 1).AddComponent<ClothesScript>();
                clothes[i].index = i;
            }
            Kit.Set(controller, "m_Clothes", clothes);
            Button choice = Kit.Obj("Choice", null, 7, -4).AddComponent<Button>();
            choice.onClick.AddListener(controller.Choice);
            choice.gameObject.SetActive(false);
            // The button's object is assigned straight to the public m_Choice rather than through
            // Kit.Set.
            controller.m_Choice = choice.gameObject;
        }
    }
}
