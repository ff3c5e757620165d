/*
 * Builds the sushi-roll stage. Every object goes under either the start group or the basic group
 * and is wired to its script, then to the controller by field name. The waypoint paths come last.
 * At, Row, Pieces and Path are small helpers for bare markers, evenly spaced marker rows, small
 * sprite pieces and waypoint paths. Several objects are shared between scripts: the bowl serves
 * the rice manager, the sauce, the paddle and the rice script, and the same eight roll parts go to
 * both the knife and the plate.
 */
using System.Collections.Generic;
using Alrelix;
using Roles;
using Spine.Unity;
using UnityEngine;

namespace Player.Scenes
{
    /// <summary>
    /// Stage 12: sushi rolls. GameStart holds the pan; GameBasic (hidden until the mat step) the
    /// mats, sauce, rice bowl, utensil, nori, fish, cucumber, rolling mat, rolls, knife and plate.
    /// </summary>
    public static class Roles
    {
        /// <summary>
        /// At returns only a transform; no renderer or collider is added here.
        /// </summary>
        static Transform At(string name, Transform parent, float x, float y)
        {
            return Kit.Obj(name, parent, x, y).transform;
        }

        /// <summary>
        /// Row places count markers named name0, name1 and so on, starting at x and stepping by
        /// step at a single y. For example, FishSlot with count 3, x 1.5 and step 0.5 gives x 1.5,
        /// 2.0 and 2.5. A count of 0 returns an empty array.
        /// </summary>
        static Transform[] Row(string name, Transform parent, int count, float x, float y, float step)
        {
            Transform[] row = new Transform[count];
            for (int i = 0; i < count; i++)
                row[i] = At(name + i, parent, x + i * step, y);
            return row;
        }

        /// <summary>
        /// Pieces is a Row with a 0.3 step, and each marker gets a 0.2 by 0.2 sprite. For example,
        /// FishPiece from 5.7 gives pieces at 5.7, 6.0 and 6.3.
        /// </summary>
        static Transform[] Pieces(string name, Transform parent, int count, float x, float y)
        {
            Transform[] pieces = Row(name, parent, count, x, y, 0.3f);
            foreach (Transform piece in pieces)
                Kit.Renderer(piece.gameObject, 0.2f, 0.2f);
            return pieces;
        }

        /// <summary>
        /// Path reads xy as x, y pairs and turns each pair into a waypoint at z 0, so it needs an
        /// even count; with an odd count, xy[i + 1] throws IndexOutOfRangeException on the last
        /// pass. Eight numbers give four waypoints.
        /// </summary>
        static PathData Path(string name, params float[] xy)
        {
            PathData path = ScriptableObject.CreateInstance<PathData>();
            path.pathName = name;
            for (int i = 0; i < xy.Length; i += 2)
                path.wayPoints.Add(new Waypoint { position = new Vector3(xy[i], xy[i + 1], 0) });
            return path;
        }

        public static void Build()
        {
            RolesController controller = Kit.Obj("RolesController").AddComponent<RolesController>();
            // Everything below is parented to either start or basic, so switching a group's
            // GameObject on or off also switches everything under it.
            Transform start = Kit.Obj("GameStart").transform;
            Transform basic = Kit.Obj("GameBasic").transform;

            Kit.Set(controller, "m_PeppaSkeleton", Kit.Skeleton("Girl", null, -7.5f, -3));
            Kit.Set(controller, "m_MotherSkeleton", Kit.Skeleton("Mother", null, -7.5f, 1));
            Kit.Set(controller, "m_TableGO", Kit.Obj("Table", basic, 2, -1.5f));
            Kit.Set(controller, "m_GameStart", start.gameObject);
            Kit.Set(controller, "m_GameBasic", basic.gameObject);
            // Shader.Find returns null for a shader it can't find, so Splatter, Surface and
            // Sprites/Default must be included in the build.
            Kit.Set(controller, "m_Splatter", new Material(Shader.Find("Splatter")));
            Kit.Set(controller, "m_Surface", new Material(Shader.Find("Surface")));
            Kit.Set(controller, "m_SpriteDefault", new Material(Shader.Find("Sprites/Default")));

            // The pan pours rice in the bowl; its Take animation raises MaskEvent.
            SkeletonAnimation panSkeleton = Kit.Skeleton("Pan", SkeletonDataAsset.Placeholder("Pan").Anim("Take", 1f, ("MaskEvent", 0.3f)), start, -3, 0);
            panSkeleton.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
            PanScript pan = panSkeleton.gameObject.AddComponent<PanScript>();
            Kit.Set(pan, "m_MovePosition", At("PanMovePosition", start, -1, 1));
            Kit.Set(pan, "m_TakePosition", At("PanTakePosition", start, -3, 2));
            // RiseMask and MaskStart share the point (0, -2), and MaskFinish is one unit higher at
            // (0, -1).
            Kit.Set(pan, "m_RiseMask", At("RiseMask", start, 0, -2));
            Kit.Set(pan, "m_MaskStartPosition", At("MaskStart", start, 0, -2));
            Kit.Set(pan, "m_MaskFinishPosition", At("MaskFinish", start, 0, -1));
            Kit.Set(pan, "m_RiceDropParticle", Kit.Obj("RiceDrop", start, -1, 1).AddComponent<ParticleSystem>());
            // The pan contour sits on the pan's move position (-1, 1), matches its 1.5 collider,
            // and starts inactive.
            SpriteRenderer panContur = Kit.Renderer(Kit.Obj("PanContur", start, -1, 1), 1.5f, 1.5f);
            panContur.gameObject.SetActive(false);
            Kit.Set(pan, "m_PanContur", panContur);
            Kit.Set(controller, "m_PanScript", pan);

            // The mat painted as the chosen mat rolls over it, and the rolling mat of the end.
            PaintingBambuk matPainting = Kit.Renderer(Kit.Obj("MatPainting", basic, 2, -1.5f), 2, 1.2f).gameObject.AddComponent<PaintingBambuk>();
            matPainting.gameObject.AddComponent<BoxCollider2D>();
            // The three bamboo sprites are each 2 by 1.2, the same size as the painting's own
            // renderer.
            matPainting.isAutoDrawing = true;
            matPainting.m_Sprites = new[] { Kit.Sprite("Bamboo0", 2, 1.2f), Kit.Sprite("Bamboo1", 2, 1.2f), Kit.Sprite("Bamboo2", 2, 1.2f) };

            // BambooSpinEnd has a length of 1, with its event at 0.5. The data declares three
            // skins, Bamboo1 to Bamboo3, as many as there are mats below.
            SkeletonDataAsset rollMatData = SkeletonDataAsset.Placeholder("RollMat").Anim("BambooSpinEnd", 1f, ("SpinEndEvent1", 0.5f))
                .Skin("Bamboo1").Skin("Bamboo2").Skin("Bamboo3");
            SkeletonAnimation rollMatSkeleton = Kit.Skeleton("RollMat", rollMatData, basic, 2, -3.5f);
            rollMatSkeleton.gameObject.AddComponent<BoxCollider2D>();
            // The roll mat starts at (2, -3.5) with its mask on that same point. Its move target
            // (2, -0.5) is one unit above the rolls and the painting at (2, -1.5). The rolls start
            // inactive.
            MoveBambukUpScript rollMat = rollMatSkeleton.gameObject.AddComponent<MoveBambukUpScript>();
            Kit.Set(rollMat, "m_MovePosition", At("RollMatMovePosition", basic, 2, -0.5f));
            GameObject rolls = Kit.Renderer(Kit.Obj("Rolls", basic, 2, -1.5f), 2, 0.5f).gameObject;
            rolls.SetActive(false);
            Kit.Set(rollMat, "m_Roles", rolls);
            Kit.Set(rollMat, "m_Mask", Kit.Renderer(Kit.Obj("RollMatMask", basic, 2, -3.5f)).gameObject);
            // m_Target is the roll mat's own transform, not a separate marker.
            Kit.Set(rollMat, "m_Target", rollMatSkeleton.transform);
            Kit.Set(controller, "m_MoveBambuk", rollMat);

            // Three mats to choose from; the chosen one rolls over the painting.
            TakeBambukScript[] mats = new TakeBambukScript[3];
            // Mat i lies at x -6 + 1.5i, that is -6, -4.5 and -3, at y -4, and its type equals i.
            for (int i = 0; i < 3; i++)
            {
                GameObject mat = Kit.Obj("Bambuk" + i, basic, -6 + i * 1.5f, -4);
                mat.AddComponent<BoxCollider2D>();
                mats[i] = mat.AddComponent<TakeBambukScript>();
                mats[i].type = i;
                // Every mat shares the one painting and the one roll mat, which are assigned
                // directly; the mat's other fields go through Kit.Set.
                mats[i].m_Painting = matPainting;
                mats[i].m_MoveBambuk = rollMat;
                Kit.Set(mats[i], "m_Bambuk", Kit.Skeleton("BambukSkeleton" + i, SkeletonDataAsset.Placeholder("Bambuk"), mat.transform, -6 + i * 1.5f, -4));
                // Each mat gets its own move and end markers, all at (2, -0.5) and (2, -2.5), and
                // its own inactive contour at the painting's point (2, -1.5).
                Kit.Set(mats[i], "m_MovePosition", At("BambukMovePosition" + i, basic, 2, -0.5f));
                Kit.Set(mats[i], "m_EndPosition", At("BambukEndPosition" + i, basic, 2, -2.5f));
                SpriteRenderer contur = Kit.Renderer(Kit.Obj("BambooContur" + i, basic, 2, -1.5f));
                contur.gameObject.SetActive(false);
                Kit.Set(mats[i], "m_BambooContur", contur);
            }
            Kit.Set(controller, "m_TakeBambukScript", mats);

            // The mat laid on the table once chosen.
            GameObject bambuk = Kit.Obj("Bambuk", basic, 2, -1.5f);
            Kit.Renderer(bambuk, 2, 1.2f);
            BambukScript bambukScript = bambuk.AddComponent<BambukScript>();
            // The mat's move marker is its own starting point (2, -1.5).
            Kit.Set(bambukScript, "m_MovePosition", At("BambukScriptMovePosition", basic, 2, -1.5f));
            bambuk.SetActive(false);
            Kit.Set(controller, "m_Bambuk", bambuk);
            Kit.Set(controller, "m_BambukScript", bambukScript);
            Kit.Set(controller, "m_BambukSprites", Kit.Sprites("BambukSprite", 3));

            // The rice bowl: sauce, big rice and rice grains tagged "Rice", each with a White child.
            Transform bowl = At("RiceBowl", basic, 3, 2.5f);
            RiceManager riceManager = bowl.gameObject.AddComponent<RiceManager>();
            // The big rice, the sauce and the small sauce are children of the bowl. The small
            // sauce is offset by (0.2, 0.1) from the bowl's centre at (3, 2.5).
            riceManager.m_BigRice = Kit.Renderer(Kit.Obj("BigRice", bowl, 3, 2.5f), 1.2f, 1.2f);
            riceManager.m_Sauce = Kit.Renderer(Kit.Obj("BowlSauce", bowl, 3, 2.5f), 0.8f, 0.8f);
            riceManager.m_SmallSauce = Kit.Renderer(Kit.Obj("BowlSmallSauce", bowl, 3.2f, 2.6f), 0.3f, 0.3f);
            riceManager.m_CenterPosition = bowl;
            // The four grains step by 0.2 from x 2.7, giving 2.7, 2.9, 3.1 and 3.3 at y 2.5. The
            // Rice tag must be defined in the project's tags, or setting it throws.
            for (int i = 0; i < 4; i++)
            {
                GameObject grain = Kit.Obj("Rice" + i, bowl, 2.7f + i * 0.2f, 2.5f);
                Kit.Renderer(grain, 0.2f, 0.2f);
                grain.tag = "Rice";
                grain.AddComponent<RiceItem>();
                // Each White child shares its grain's point and its 0.2 size.
                Kit.Renderer(Kit.Obj("White", grain.transform, 2.7f + i * 0.2f, 2.5f), 0.2f, 0.2f);
            }
            Kit.Set(controller, "m_RiceManager", riceManager);

            // The sauce bottle pours over the bowl.
            SkeletonAnimation sauceSkeleton = Kit.Skeleton("Sauce", SkeletonDataAsset.Placeholder("Sauce"), basic, 6, 3);
            sauceSkeleton.gameObject.AddComponent<BoxCollider2D>();
            SauceScript sauce = sauceSkeleton.gameObject.AddComponent<SauceScript>();
            // The spout is a child of the bottle, so it moves with the bottle. The rice manager's
            // target and the sauce particle both hang on the spout.
            Transform spout = At("SauceSpout", sauceSkeleton.transform, 5.7f, 2.7f);
            riceManager.target = spout;
            Kit.Set(sauce, "m_PlateTransform", bowl);
            Kit.Set(sauce, "m_SauceTransform", spout);
            Kit.Set(sauce, "m_MovePosition", At("SauceMovePosition", basic, 4, 3.5f));
            Kit.Set(sauce, "m_Particle", Kit.Obj("SauceParticle", spout, 5.7f, 2.7f).AddComponent<ParticleSystem>());
            // The sauce script gets the same two renderers the rice manager holds, so both scripts
            // act on one pair of sprites.
            Kit.Set(sauce, "m_Sauce", riceManager.m_Sauce);
            Kit.Set(sauce, "m_SauceSmall", riceManager.m_SmallSauce);
            Kit.Set(controller, "m_SauceScript", sauce);

            // The nori and the rice spread on it.
            GameObject nori = Kit.Clickable("Nori", basic, -1, 3);
            NoriScript noriScript = nori.AddComponent<NoriScript>();
            Kit.Set(noriScript, "m_Nori", nori.transform);
            // NoriMovePosition is given a renderer, unlike the bare At markers used for the other
            // move targets.
            Kit.Set(noriScript, "m_MovePosition", Kit.Renderer(Kit.Obj("NoriMovePosition", basic, 2, -1.5f)).transform);
            Kit.Set(controller, "m_NoriScript", noriScript);
            PaintingRice riceOnNori = Kit.Renderer(Kit.Obj("RiceOnNori", basic, 2, -1.5f), 2, 1.2f).gameObject.AddComponent<PaintingRice>();
            riceOnNori.gameObject.AddComponent<BoxCollider2D>();
            riceOnNori.isAutoDrawing = true;
            Kit.Set(controller, "m_RiceOnBambuk", Kit.Obj("RiceOnBambuk", basic, 2, -1.5f));

            // The paddle mixes in the bowl, then spreads the rice on the nori.
            GameObject van = Kit.Clickable("KitchenVan", basic, 6, 0.5f);
            KitchenVanScript vanScript = van.AddComponent<KitchenVanScript>();
            // The paddle holds the RiceOnNori painting directly; this is the painting set to
            // auto-draw above.
            vanScript.m_PaintingRice = riceOnNori;
            Kit.Set(vanScript, "m_PlatePosition", bowl);
            Kit.Set(vanScript, "m_MovePosition", At("KitchenVanMovePosition", basic, 3.5f, 2.5f));
            Kit.Set(vanScript, "m_MovePositionOnBambuk", At("KitchenVanOnBambuk", basic, 1, -1));
            // The paddle's target is a child of the paddle, 0.3 below it (y 0.2 against 0.5).
            Kit.Set(vanScript, "m_Target", At("KitchenVanTarget", van.transform, 6, 0.2f));
            Kit.Set(controller, "m_KitchenVanScript", vanScript);

            // Three portions of rice carried from the bowl to the nori.
            GameObject riceInPlate = Kit.Clickable("RiceInPlate", basic, 4.5f, 1.5f);
            RiceInPlateScript riceInPlateScript = riceInPlate.AddComponent<RiceInPlateScript>();
            // This field gets the Splatter shader itself, while the controller got a Material
            // built from the same shader.
            riceInPlateScript.m_Splatter = Shader.Find("Splatter");
            for (int i = 1; i <= 3; i++)
            {
                // Portions RicePortion1 to RicePortion3 all start at the bowl point (3, 2.5) and
                // go to m_Rice1 to m_Rice3 in turn. Each gets its own new Spine/Skeleton material
                // rather than one shared instance.
                SkeletonAnimation portion = Kit.Skeleton("RicePortion" + i, SkeletonDataAsset.Placeholder("Rice").Slot("Rice"), basic, 3, 2.5f);
                portion.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Spine/Skeleton"));
                Kit.Set(riceInPlateScript, "m_Rice" + i, portion);
            }
            // The top, centre and bottom markers are 0.5 apart, around the nori point (2, -1.5).
            Kit.Set(riceInPlateScript, "m_MovePositionTop", At("RiceTop", basic, 2, -1));
            Kit.Set(riceInPlateScript, "m_MovePositionCenter", At("RiceCenter", basic, 2, -1.5f));
            Kit.Set(riceInPlateScript, "m_MovePositionBottom", At("RiceBottom", basic, 2, -2));
            Kit.Set(controller, "m_RiceInPlateScript", riceInPlateScript);

            FishScript fish = Kit.Clickable("Fish", basic, 6, -2.5f).AddComponent<FishScript>();
            // The fish pieces at x 5.7, 6.0 and 6.3 (y -3.5) and the slots at 1.5, 2.0 and 2.5 (y
            // -1.5) are both three long. The cucumber repeats this pattern, with pieces at y -2
            // and slots at y -1.3.
            Kit.Set(fish, "m_PiecesOfFish", Pieces("FishPiece", basic, 3, 5.7f, -3.5f));
            Kit.Set(fish, "m_PositionToMove", Row("FishSlot", basic, 3, 1.5f, -1.5f, 0.5f));
            Kit.Set(controller, "m_FishScript", fish);

            CucumberScript cucumber = Kit.Clickable("Cucumber", basic, 7.5f, -1).AddComponent<CucumberScript>();
            Kit.Set(cucumber, "m_PiecesOfCucumber", Pieces("CucumberPiece", basic, 3, 7.2f, -2));
            Kit.Set(cucumber, "m_PositionToMove", Row("CucumberSlot", basic, 3, 1.5f, -1.3f, 0.5f));
            Kit.Set(controller, "m_CucumberScript", cucumber);

            // The rolls to cut: eight pieces, each with a roll and a front sprite, under the knife.
            GameObject rollsForKnife = Kit.Obj("RollsForKnife", basic, -4, -2);
            rollsForKnife.SetActive(false);
            RollPartScript[] parts = new RollPartScript[8];
            for (int i = 0; i < 8; i++)
            {
                // Roll i is at x -7 + 0.8i, from -7 to -1.4. Its 0.6 box leaves a gap of 0.2 to
                // the next roll.
                GameObject part = Kit.Obj("Roll" + i, rollsForKnife.transform, -7 + i * 0.8f, -2);
                part.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
                Kit.Renderer(Kit.Obj("roll", part.transform, -7 + i * 0.8f, -2), 0.6f, 0.6f);
                Kit.Renderer(Kit.Obj("front", part.transform, -7 + i * 0.8f, -2), 0.6f, 0.6f);
                parts[i] = part.AddComponent<RollPartScript>();
            }
            Kit.Set(controller, "m_RollsForKnife", rollsForKnife);

            KnifeScript knife = Kit.Clickable("Knife", basic, -4, 1.5f).AddComponent<KnifeScript>();
            Kit.Set(knife, "m_MovePosition", At("KnifeMovePosition", basic, -4, -2));
            // The knife and the plate receive the same parts array, so both hold the same eight
            // objects.
            Kit.Set(knife, "m_RollParts", parts);
            Kit.Set(controller, "m_KnifeScript", knife);

            PlateScript plate = Kit.Obj("Plate", basic, -4, 3.5f).AddComponent<PlateScript>();
            // The plate's eight slots are its children, 0.4 apart from -5.4 to -2.6 at y 3.5.
            Kit.Set(plate, "m_MovePositions", Row("PlateSlot", plate.transform, 8, -5.4f, 3.5f, 0.4f));
            Kit.Set(plate, "m_RollParts", parts);
            Kit.Set(controller, "m_PlateScript", plate);

            RecipeScript recipe = Kit.Obj("Recipe", basic, 8, 4).AddComponent<RecipeScript>();
            Kit.Set(recipe, "m_MovePosition", At("RecipeMovePosition", basic, 8, 6));
            Kit.Set(controller, "m_RecipeScript", recipe);
            RiceScript riceScript = Kit.Obj("RiceScript", basic, 3, 2.5f).AddComponent<RiceScript>();
            // The rice script's move target is the bowl transform itself.
            Kit.Set(riceScript, "m_MovePosition", bowl);
            Kit.Set(controller, "m_RiceScript", riceScript);

            // The six completion markers step by 0.5 from x -8, giving -8 to -5.5 at y 4.5, and
            // all start inactive.
            GameObject[] stages = new GameObject[6];
            for (int i = 0; i < stages.Length; i++)
            {
                stages[i] = Kit.Obj("CompleteStage" + i, null, -8 + i * 0.5f, 4.5f);
                stages[i].SetActive(false);
            }
            Kit.Set(controller, "m_CompleteStage", stages);

            GameObject dialog = Kit.Obj("Dialog");
            // Only PlayAgain sets isPlay; Finish keeps the field's default value.
            Kit.Clickable("PlayAgain", dialog.transform, -1.5f, 0).AddComponent<DialogButtonScript>().isPlay = true;
            Kit.Clickable("Finish", dialog.transform, 1.5f, 0).AddComponent<DialogButtonScript>();
            dialog.SetActive(false);
            Kit.Set(controller, "m_Dialog", dialog);

            // The paths the bottle and the paddle follow.
            GameObject paths = Kit.Obj("WaypointManager");
            paths.AddComponent<BoxCollider>();
            // Second and Second_4x3 hold the same four points, as do Thierd and Thierd_4x3. Fourth
            // zigzags between x 1 and 3 while stepping down from y -1 to -2. The manager's object
            // carries a 3D BoxCollider, unlike the 2D colliders used elsewhere.
            paths.AddComponent<WaypointManager>().pathList = new List<PathData>
            {
                Path("Second", 4, 3.5f, 3.5f, 3.2f, 4, 2.9f, 4.5f, 3.2f),
                Path("Second_4x3", 4, 3.5f, 3.5f, 3.2f, 4, 2.9f, 4.5f, 3.2f),
                Path("Thierd", 3.5f, 2.5f, 3, 2, 2.5f, 2.5f, 3, 3),
                Path("Thierd_4x3", 3.5f, 2.5f, 3, 2, 2.5f, 2.5f, 3, 3),
                Path("Fourth", 1, -1, 3, -1, 1, -1.5f, 3, -1.5f, 1, -2, 3, -2),
            };
        }
    }
}
