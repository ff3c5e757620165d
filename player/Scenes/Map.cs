using Map;
using PromoPlugin;
using UnityEngine;

namespace Player.Scenes
{
    /// <summary>
    /// The map: four areas (Area0-Area3), each a skeleton with a polygon collider and one hidden
    /// location (Location0-Location3) holding the level buttons (Level1-Level15) of its stages; a
    /// PromoUI (Promo) on a canvas.
    /// </summary>
    public static class Map
    {
        static readonly int[][] m_Stages = { new[] { 1, 2, 11, 12, 13, 14, 15 }, new[] { 3, 4, 5 }, new[] { 6, 7 }, new[] { 8, 9, 10 } };

        public static void Build()
        {
            MapController controller = Kit.Obj("MapController").AddComponent<MapController>();
            MapLevelScript[] areas = new MapLevelScript[m_Stages.Length];
            for (int i = 0; i < areas.Length; i++)
            {
                float x = i % 2 == 0 ? -4.5f : 4.5f, y = i < 2 ? 2.5f : -2.5f;
                GameObject area = Kit.Skeleton("Area" + i, null, x, y).gameObject;
                area.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-4, -2), new Vector2(4, -2), new Vector2(4, 2), new Vector2(-4, 2) };
                areas[i] = area.AddComponent<MapLevelScript>();
                areas[i].m_SceneType = i;
                LocationScript location = Kit.Obj("Location" + i, area.transform, x, y).AddComponent<LocationScript>();
                for (int j = 0; j < m_Stages[i].Length; j++)
                    Kit.Clickable("Level" + m_Stages[i][j], location.transform, x - 3 + j, y, 0.6f).AddComponent<LoadLevel>().m_Level = m_Stages[i][j];
                location.gameObject.SetActive(false);
                Kit.Set(areas[i], "m_Locations", new[] { location });
            }
            Kit.Set(controller, "m_MapLevels", areas);
            Kit.Obj("Promo", Kit.Obj("Canvas").AddComponent<Canvas>().transform).AddComponent<PromoUI>();
        }
    }
}
