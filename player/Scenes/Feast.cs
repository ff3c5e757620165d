/*
 * Builds the feast for FeastController. Five seated characters each get placeholder data with
 * eight skins and a mask. Two cups, the ikebana, the cloud and its root, and the hidden show and
 * fireworks objects follow. The two newcomers and a canvas with the titles image come last.
 */
using Feast;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    /// <summary>
    /// The feast: the family seated (named as their skin prefix, in the masks' order) with their
    /// masks, cups and ikebana; FatherBo and JiBo coming in; the cloud over its root; the show
    /// (Fight) and fireworks (Particle), hidden; the titles image on a canvas.
    /// </summary>
    public static class Feast
    {
        /// <summary>
        /// The masks array is filled in this same order, so m_Mask[i] belongs to m_Characters[i].
        /// </summary>
        static readonly string[] Characters = { "Father", "George", "Mother", "Hippo", "Lala" };

        public static void Build()
        {
            FeastController controller = Kit.Obj("FeastController").AddComponent<FeastController>();
            SkeletonAnimation[] characters = new SkeletonAnimation[Characters.Length];
            SpriteRenderer[] masks = new SpriteRenderer[Characters.Length];
            for (int i = 0; i < Characters.Length; i++)
            {
                SkeletonDataAsset data = SkeletonDataAsset.Placeholder(Characters[i]);
                // Skins are named after the character plus a number, such as Hippo1 to Hippo8.
                for (int kimono = 1; kimono <= 8; kimono++)
                    data.Skin(Characters[i] + kimono);
                // Characters sit three units apart from x -6 to 6 at y -1, each with its mask one
                // unit above as a child.
                characters[i] = Kit.Skeleton(Characters[i], data, null, -6 + 3 * i, -1);
                masks[i] = Kit.Obj(Characters[i] + "Mask", characters[i].transform, -6 + 3 * i, 0).AddComponent<SpriteRenderer>();
            }
            Kit.Set(controller, "m_Characters", characters);
            Kit.Set(controller, "m_Mask", masks);
            Kit.Set(controller, "m_Cups", new[] { Kit.Renderer(Kit.Obj("Cup0", null, -2, -4)), Kit.Renderer(Kit.Obj("Cup1", null, 2, -4)) });
            Kit.Set(controller, "m_Ikebana", Kit.Renderer(Kit.Obj("Ikebana", null, 7, -4)));
            // The cloud's placeholder data carries a Show animation.
            Kit.Set(controller, "m_Cloud", Kit.Skeleton("Cloud", SkeletonDataAsset.Placeholder("Cloud").Anim("Show", 2f), null, 0, 0));
            Kit.Set(controller, "m_CloudRoot", Kit.Obj("CloudRoot", null, 4, 3).transform);
            GameObject particle = Kit.Obj("Particle", null, 0, 3), fight = Kit.Obj("Fight", null, 0, 1);
            // Both objects start hidden, so click and look do not find them.
            particle.SetActive(false);
            fight.SetActive(false);
            Kit.Set(controller, "m_Particle", particle);
            Kit.Set(controller, "m_Fight", fight);
            Kit.Set(controller, "m_FatherBo", Kit.Skeleton("FatherBo", null, -8, 2));
            Kit.Set(controller, "m_JiBo", Kit.Skeleton("JiBo", null, 8, 2));
            GameObject canvas = Kit.Obj("Canvas");
            canvas.AddComponent<Canvas>();
            // A UI Image renders only under a Canvas, which is why the titles image is parented to
            // the Canvas object.
            Kit.Set(controller, "m_Titles", Kit.Obj("Titles", canvas.transform).AddComponent<Image>());
        }
    }
}
