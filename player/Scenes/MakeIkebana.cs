using MakeIkebana;
using UnityEngine;

namespace Player.Scenes
{
    /// <summary>
    /// The four ikebanas (as many flowers as bought for each), only the saved one shown: its places
    /// Place0.. and flowers Flower0... A flower sits down-right of its place, so a drag onto the place
    /// sweeps the flower (held half a unit up-left of the finger) over it.
    /// </summary>
    public static class MakeIkebana
    {
        static readonly int[] PartCounts = { 3, 4, 4, 4 };

        public static void Build()
        {
            MakeIkebanaController controller = Kit.Obj("MakeIkebanaController").AddComponent<MakeIkebanaController>();
            Kit.Set(controller, "m_Ikebana", Kit.Obj("Ikebana", null, -1, 2).AddComponent<SpriteRenderer>());
            Kit.Set(controller, "m_IkebanaSample", Kit.Obj("IkebanaSample", null, 7, 8).AddComponent<SpriteRenderer>());
            Kit.Set(controller, "m_IkebanaMovePosition", Kit.Obj("SamplePosition", null, 7, 3).transform);
            Kit.Set(controller, "m_IkebanaSprite", Kit.Sprites("Ikebana", 4));
            Kit.Set(controller, "m_IkebanaSampleSprite", Kit.Sprites("Sample", 4));

            GameObject[] groups = new GameObject[PartCounts.Length];
            IkebanaScript[] ikebanas = new IkebanaScript[PartCounts.Length];
            for (int id = 0; id < PartCounts.Length; id++)
            {
                groups[id] = Kit.Obj("Parts" + id);
                ikebanas[id] = Kit.Obj("IkebanaScript" + id).AddComponent<IkebanaScript>();
                ikebanas[id].m_Parts = new PazlPart[PartCounts[id]];
                for (int j = 0; j < PartCounts[id]; j++)
                {
                    float x = -6 + 3 * j, y = 2;
                    Transform place = Kit.Obj("Place" + j, ikebanas[id].transform, x, y).transform;
                    place.gameObject.AddComponent<SpriteRenderer>();
                    ikebanas[id].m_Parts[j] = new PazlPart { white = Kit.Sprite("White" + j), color = Kit.Sprite("Colour" + j), position = place };
                    Kit.Clickable("Flower" + j, groups[id].transform, x + 2.5f, y - 2.5f).AddComponent<FlowerScript>().ID = j;
                }
                groups[id].SetActive(false);
                ikebanas[id].gameObject.SetActive(false);
            }
            Kit.Set(controller, "m_Parts", groups);
            Kit.Set(controller, "m_IkebanaScript", ikebanas);
        }
    }
}
