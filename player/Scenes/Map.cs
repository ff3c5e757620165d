using System;
using System.Linq;
using FenveFen;
using Map;
using PromoPlugin;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    /// <summary>
    /// The map: four areas (Area0-Area3), each a skeleton with a polygon collider and one hidden
    /// location (Location0-Location3) holding the level buttons (Level1-Level15) of its stages. The
    /// settings panel (Settings): MusicToggle, SoundsToggle, VibroToggle, one language toggle per
    /// language (English, Russian) under a group, LangButton; SettingsButton shows or hides it. Two
    /// buttons back to the start: Home (a UI button) and Back (a sprite between the areas); a PromoUI
    /// (Promo) on a canvas.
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

            GameObject settings = Kit.Obj("Settings");
            foreach (AudioToggle.Toggles type in Enum.GetValues(typeof(AudioToggle.Toggles)))
                Kit.Obj(type + "Toggle", settings.transform).AddComponent<AudioToggle>().ToggleType = type;
            ToggleGroup group = Kit.Obj("Languages", settings.transform).AddComponent<ToggleGroup>();
            Languages.Language[] languages = (Languages.Language[])Enum.GetValues(typeof(Languages.Language));
            foreach (Languages.Language lang in languages)
            {
                LangToggle toggle = Kit.Obj(lang.ToString(), group.transform).AddComponent<LangToggle>();
                toggle.lang = lang;
                toggle.GetComponent<Toggle>().group = group;
            }
            Kit.Obj("LangButton", settings.transform).AddComponent<LangButton>().lang_array = languages.Select(l => Kit.Sprite(l.ToString())).ToArray();
            Button button = Kit.Obj("SettingsButton").AddComponent<Button>();
            button.gameObject.AddComponent<ButtonClickSound>();
            button.onClick.AddListener(() => settings.SetActive(!settings.activeSelf));
            Kit.Obj("Home", null, -8, 4.5f).AddComponent<GoToSceneButton>().target = FenveFen.Scenes.StartScene;
            Kit.Set(Kit.Clickable("Back", null, 0, 0, 0.8f).AddComponent<ButtonScript>(), "m_TargetScene", FenveFen.Scenes.StartScene);
            Kit.Obj("Promo", Kit.Obj("Canvas").AddComponent<Canvas>().transform).AddComponent<PromoUI>();
        }
    }
}
