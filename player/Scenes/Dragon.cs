/*
 * Builds the dragon scene for DragonScript and TopPanelScript. A panel scaled to 0.4 holds six
 * clickable parts in a row on its content, with three content offsets for scrolling. Left and
 * right scroll buttons are bound to the panel, and six hidden places line the bottom. Three
 * materials are found by shader name, and a particle object starts hidden.
 */
using Dragon;
using UnityEngine;

namespace Player.Scenes
{
    /// <summary>
    /// The dragon: the top panel (TopPanel) off screen with six parts (Part1-Part6) on its content,
    /// four in view at a time, the arrows (Left, Right), the dragon's places (Place1-Place6), hidden,
    /// and the finish particle.
    /// </summary>
    public static class Dragon
    {
        public static void Build()
        {
            DragonScript dragon = Kit.Obj("DragonScript").AddComponent<DragonScript>();
            TopPanelScript panel = Kit.Obj("TopPanel", null, -3.9f, 7.5f).AddComponent<TopPanelScript>();
            // At scale 0.4 the parts' local spacing of 6.5 becomes 2.6 world units, and a size-2
            // clickable spans 0.8.
            panel.transform.localScale = Vector3.one * 0.4f;
            Transform content = Kit.Obj("Content", panel.transform, -3.9f, 7.5f).transform;
            ElementScript[] parts = new ElementScript[6];
            SpriteRenderer[] places = new SpriteRenderer[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                GameObject part = Kit.Clickable("Part" + (i + 1), content, 0, 0, 2);
                // Local x runs 0, 6.5 and so on up to 32.5, overriding the world point Clickable
                // gave the part.
                part.transform.localPosition = new Vector3(6.5f * i, 0, 0);
                parts[i] = part.AddComponent<ElementScript>();
                // The places stand 1.6 apart from x -4 to 4 at y -2.
                places[i] = Kit.Renderer(Kit.Obj("Place" + (i + 1), null, -4 + 1.6f * i, -2));
                places[i].gameObject.SetActive(false);
            }
            Kit.Set(panel, "m_Sprites", Kit.Sprites("Part", parts.Length));
            Kit.Set(panel, "m_Content", parts);
            // The offsets step by one part's local spacing, 6.5.
            Kit.Set(panel, "m_ContentPositions", new[] { Vector3.zero, new Vector3(-6.5f, 0, 0), new Vector3(-13, 0, 0) });
            Kit.Set(panel, "m_MovePosition", Kit.Obj("PanelPosition", null, -3.9f, 3.5f).transform);
            // Set returns its target, so the Left button gets both the panel and isLeft set to
            // true; Right keeps isLeft's default.
            Kit.Set(Kit.Set(Kit.Clickable("Left", null, -7.5f, 2).AddComponent<ButtonScrollScript>(), "m_TopPanel", panel), "isLeft", true);
            Kit.Set(Kit.Clickable("Right", null, 7.5f, 2).AddComponent<ButtonScrollScript>(), "m_TopPanel", panel);
            Kit.Set(dragon, "m_TopPanel", panel);
            Kit.Set(dragon, "m_SpriteDefault", new Material(Shader.Find("Sprites/Default")));
            Kit.Set(dragon, "m_Splatter", new Material(Shader.Find("Splatter")));
            Kit.Set(dragon, "m_Surface", new Material(Shader.Find("Surface")));
            Kit.Set(dragon, "m_DragonSpriteRenderer", places);
            GameObject particle = Kit.Obj("Particle", null, 0, 0);
            particle.AddComponent<ParticleSystem>();
            particle.SetActive(false);
            Kit.Set(dragon, "m_Particle", particle);
        }
    }
}
