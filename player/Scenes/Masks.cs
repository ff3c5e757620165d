/*
 * Builds the masks stage. It creates five character skeletons in a row, each with a mask renderer
 * and an inactive light, plus two veer skeletons, two cups and an ikebana. It also makes a top
 * panel of six mask buttons, a panel move target and a choice button. Character i stands at x -6 +
 * 3i, from -6 to 6, and its mask and light share that x. The three arrays given to the controller
 * follow the order of Characters, so index i means the same character in each.
 */
using Mask;
using Spine.Unity;
using UnityEngine;

namespace Player.Scenes
{
    /// <summary>
    /// The masks: five seated characters named as their skin prefix (Hippo, index 3, is lit first;
    /// 0 and 2 hold a weapon and a veer), each with its mask renderer and light; the top panel
    /// above the screen with the mask buttons (Mask0-Mask5) slides down to its move target.
    /// </summary>
    public static class Masks
    {
        static readonly string[] Characters = { "Father", "George", "Mother", "Hippo", "Lala" };
        const int MaskCount = 6;

        public static void Build()
        {
            MasksController controller = Kit.Obj("MasksController").AddComponent<MasksController>();
            int count = Characters.Length;
            SkeletonAnimation[] characters = new SkeletonAnimation[count];
            SpriteRenderer[] masks = new SpriteRenderer[count];
            SpriteRenderer[] lights = new SpriteRenderer[count];
            for (int i = 0; i < count; i++)
            {
                float x = -6 + 3 * i;
                // Each character's data declares a Body slot and eight kimono skins named after
                // the character plus a number, for example Father1 to Father8.
                SkeletonDataAsset data = SkeletonDataAsset.Placeholder(Characters[i]).Slot("Body", "Body");
                for (int kimono = 1; kimono <= 8; kimono++)
                    data.Skin(Characters[i] + kimono);
                // Index 0 and index 2 in Characters are Father and Mother.
                if (i == 0 || i == 2)
                    data.Slot("WeaponR", "WeaponR");
                characters[i] = Kit.Skeleton(Characters[i], data, null, x, -1);
                // The mask is a child of its character, one unit above the character's y (0
                // against -1), so it moves with the character. The light, by contrast, has no
                // parent.
                masks[i] = Kit.Obj(Characters[i] + "Mask", characters[i].transform, x, 0).AddComponent<SpriteRenderer>();
                lights[i] = Kit.Renderer(Kit.Obj("Light" + i, null, x, -1), 2, 4);
                lights[i].gameObject.SetActive(false);
            }
            Kit.Set(controller, "m_Characters", characters);
            Kit.Set(controller, "m_CharacterMask", masks);
            Kit.Set(controller, "m_Lights", lights);
            Kit.Set(controller, "m_Veers", new[] { Kit.Skeleton("Veer0", SkeletonDataAsset.Placeholder("Veer").Slot("Veer", "Veer"), null, -5, -1), Kit.Skeleton("Veer1", SkeletonDataAsset.Placeholder("Veer").Slot("Veer", "Veer"), null, 1, -1) });
            Kit.Set(controller, "m_Cups", new[] { Kit.Renderer(Kit.Obj("Cup0", null, -2, -4)), Kit.Renderer(Kit.Obj("Cup1", null, 2, -4)) });
            Kit.Set(controller, "m_Ikebana", Kit.Renderer(Kit.Obj("Ikebana", null, 7, -4)));

            GameObject panel = Kit.Obj("TopPanel", null, 0, 7);
            MaskButtonScript[] buttons = new MaskButtonScript[MaskCount];
            for (int i = 0; i < MaskCount; i++)
            {
                // The buttons step by 2 from x -5, so Mask0 is at -5 and Mask5 at 5, all at the
                // panel's y 7. Each button's ID equals its index.
                buttons[i] = Kit.Clickable("Mask" + i, panel.transform, -5 + 2 * i, 7, 1.2f).AddComponent<MaskButtonScript>();
                buttons[i].ID = i;
            }
            Kit.Set(controller, "TopPanel", panel);
            Kit.Set(controller, "m_TopPanelMovePosition", Kit.Obj("TopPanelMovePosition", null, 0, 3.5f).transform);
            Kit.Set(controller, "m_MaskButtonScript", buttons);
            Kit.Set(controller, "m_ChoiceButton", Kit.Clickable("ChoiceButton", null, 7, 0));
        }
    }
}
