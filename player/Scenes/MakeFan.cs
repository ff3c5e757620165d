/*
 * Builds the fan-making stage in two layers. The room holds the father and girl skeletons with
 * their hand overlays, the papers and their targets, three particle groups, three hidden fans and
 * two lights. The table view, 12 units above, holds the background, sheets, pictures, dotted line
 * and play-again dialog, and each of these starts inactive, as does the fade. Each object is
 * handed to the controller by field name, except m_Table, which is assigned directly. Each hand is
 * built from the same skeleton data as its owner, so the animations and slots declared on that
 * data exist on both skeletons.
 */
using MakeFan;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    /// <summary>
    /// Stage 2: the room (camera at the origin) and the table view above it (y 12), where the
    /// sheets, the pictures and the play-again dialog are.
    /// </summary>
    public static class MakeFan
    {
        public static void Build()
        {
            MakeFanController controller = Kit.Obj("MakeFanController").AddComponent<MakeFanController>();
            GameObject room = Kit.Obj("Room");
            Kit.Set(controller, "m_Part1", room);
            // m_Table is the only controller field here set by plain assignment rather than
            // through Kit.Set.
            controller.m_Table = Kit.Renderer(Kit.Obj("Table", room.transform, 3, -3));

            // Take3 has a length of 2, with events at 1 and 1.5. The Veer4 and HandR slots are
            // declared on the data shared by the father and his hand.
            SkeletonDataAsset father = SkeletonDataAsset.Placeholder("Father")
                .Anim("Take3", 2f, ("Take3Event1", 1f), ("Take3Event2", 1.5f)).Slot("Veer4").Slot("HandR");
            SkeletonAnimation fatherLeo = Kit.Skeleton("Father", father, room.transform, 4, -1);
            Kit.Set(controller, "m_FatherLeo", fatherLeo);
            // The hand is a child of the father at the same point (4, -1), so it follows the
            // father's transform.
            Kit.Set(controller, "m_FatherHand", Kit.Skeleton("FatherHand", father, fatherLeo.transform, 4, -1));
            SkeletonDataAsset girl = SkeletonDataAsset.Placeholder("Girl")
                .Anim("TakeHippo2", 1f, ("Smile", 0.5f)).Anim("Take5", 1.5f, ("Take5Event1", 1f));
            SkeletonAnimation peppa = Kit.Skeleton("Girl", girl, room.transform, -7, -1);
            Kit.Set(controller, "m_Peppa", peppa);
            Kit.Set(controller, "m_PeppaHand", Kit.Skeleton("GirlHand", girl, peppa.transform, -7, -1));
            Kit.Set(controller, "m_PeppaMovePosition", Kit.Obj("GirlStop", room.transform, 0, -1).transform);
            Kit.Set(controller, "m_FatherWhisperPosition", Kit.Obj("WhisperPoint", room.transform, -1, 0).transform);
            Kit.Set(controller, "m_FatherPaper", Kit.Renderer(Kit.Obj("FatherPaper", room.transform, 2, -2)).gameObject);
            Kit.Set(controller, "m_FatherPaperMovePosition", Kit.Obj("FatherPaperTo", room.transform, 0, 0).transform);
            Kit.Set(controller, "m_PeppaPaper", Kit.Renderer(Kit.Obj("GirlPaper", room.transform, -4, -2)).gameObject);
            Kit.Set(controller, "m_PeppaPaperMovePosition", Kit.Obj("GirlPaperTo", room.transform, -3, 0).transform);

            // There are three slots at x -4, 0 and 4. Each gets a particle controller at y 2,
            // seven named child particle systems, and an inactive fan skeleton one unit lower at y
            // 1.
            MagicParticleController[] particles = new MagicParticleController[3];
            SkeletonAnimation[] veers = new SkeletonAnimation[3];
            // The fan data declares skins 1 to 6, shared by all three fan skeletons.
            SkeletonDataAsset fan = SkeletonDataAsset.Placeholder("Fan").Skin("1").Skin("2").Skin("3").Skin("4").Skin("5").Skin("6");
            for (int i = 0; i < 3; i++)
            {
                GameObject go = Kit.Obj("Particles" + (i + 1), room.transform, -4 + 4 * i, 2);
                particles[i] = go.AddComponent<MagicParticleController>();
                Kit.Set(particles[i], "m_Particle", go.AddComponent<ParticleSystem>());
                // Each child system is named for its field without the "m_" prefix, so Glow1 goes
                // to m_Glow1. It is placed at the x read back from its parent's position and at y
                // 2.
                foreach (string part in new[] { "Glow1", "Glow2", "Blast", "Smoke1", "Smoke2", "Dust", "KYSmoke" })
                    Kit.Set(particles[i], "m_" + part, Kit.Obj(part, go.transform, go.transform.position.x, 2).AddComponent<ParticleSystem>());
                veers[i] = Kit.Skeleton("Fan" + (i + 1), fan, room.transform, -4 + 4 * i, 1);
                veers[i].gameObject.SetActive(false);
            }
            Kit.Set(controller, "m_Particles", particles);
            Kit.Set(controller, "m_Veers", veers);
            Kit.Set(controller, "m_LocalLight1", Kit.Obj("Light1", room.transform, -3, 4).AddComponent<Light>());
            Kit.Set(controller, "m_LocalLight2", Kit.Obj("Light2", room.transform, 3, 4).AddComponent<Light>());
            GameObject fade = Kit.Obj("Fade");
            Kit.Set(controller, "m_FadeImage", fade.AddComponent<Image>());
            // The fade image has no parent and is switched off once its Image exists.
            fade.SetActive(false);

            // The table view's children all take y 12 or near it, so they sit in that view rather
            // than in the room.
            GameObject table = Kit.Obj("TableView", null, 0, 12);
            // The background renderer is given 17 by 10 and starts inactive.
            SpriteRenderer background = Kit.Renderer(Kit.Obj("TableBackground", table.transform, 0, 12), 17, 10);
            background.gameObject.SetActive(false);
            Kit.Set(controller, "m_TableBackground", background);
            GameObject leafs = Kit.Obj("Sheets", table.transform, 0, 12);
            LeafScript[] sheets = new LeafScript[3];
            // The good sheet is in the middle: index 1 at x 0 gets isGood true, with BadSheet1 at
            // -5 and BadSheet2 at 5. Each sheet is clickable with the extra value 2.
            string[] sheetNames = { "BadSheet1", "GoodSheet", "BadSheet2" };
            for (int i = 0; i < 3; i++)
            {
                sheets[i] = Kit.Clickable(sheetNames[i], leafs.transform, -5 + 5 * i, 12, 2).AddComponent<LeafScript>();
                Kit.Set(sheets[i], "isGood", i == 1);
            }
            leafs.SetActive(false);
            Kit.Set(controller, "ListOfPaperSheet", sheets);
            Kit.Set(controller, "m_Leafs", leafs);

            GameObject pictures = Kit.Obj("Pictures", table.transform, 0, 12);
            SkeletonDataAsset picture = SkeletonDataAsset.Placeholder("Picture").Skin("1").Skin("2").Skin("3");
            for (int i = 0; i < 3; i++)
            {
                SkeletonAnimation skeleton = Kit.Skeleton("Picture" + (i + 1), picture, pictures.transform, 0, 12);
                // Picture i + 1 starts with skin "i + 1", so Picture1 uses skin 1. All three
                // pictures share the point (0, 12), and m_ScreenX follows the index: -0.55, 0,
                // 0.55. Each picture has a 1.5 by 1.5 box collider.
                skeleton.initialSkinName = (i + 1).ToString();
                skeleton.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
                Kit.Set(skeleton.gameObject.AddComponent<Alignment>(), "m_ScreenX", -0.55f + 0.55f * i);
                skeleton.gameObject.AddComponent<PictureScript>();
            }
            pictures.SetActive(false);
            Kit.Set(controller, "m_Pictures", pictures);

            SpriteRenderer line = Kit.Renderer(Kit.Obj("DottedLine", table.transform, 0, 10.5f), 6, 0.1f);
            line.gameObject.SetActive(false);
            Kit.Set(controller, "m_DottedLine", line);
            Transform[] linePositions = new Transform[5];
            // The five line positions step down by 0.1 from y 10.5: 10.5, 10.4, 10.3, 10.2 and
            // 10.1.
            for (int i = 0; i < 5; i++)
                linePositions[i] = Kit.Obj("LinePosition" + i, table.transform, 0, 10.5f - 0.1f * i).transform;
            Kit.Set(controller, "m_DottedLinePosition", linePositions);

            GameObject dialog = Kit.Obj("Dialog", table.transform, 0, 12);
            // Only PlayAgain sets isPlay to true; Stop keeps the field's default value.
            Kit.Clickable("PlayAgain", dialog.transform, -2, 12, 2).AddComponent<PlayScript>().isPlay = true;
            Kit.Clickable("Stop", dialog.transform, 2, 12, 2).AddComponent<PlayScript>();
            dialog.SetActive(false);
            Kit.Set(controller, "m_Dialog", dialog);
        }
    }
}
