/*
 * Builds the furniture-shop stage around its controller. It creates the girl and father skeletons
 * with their thought clouds, a trolley holder, marker points, the mirror reflections and two
 * tables, then hands each to the controller by field name. It also creates two ribbon stripe
 * skeletons tagged Stripe at (6, 4) and (12, 4), which are never handed to the controller. The
 * markers run from x -7 to 17, and the tables stand further right at 20 and 24. At makes bare
 * markers and Table makes a clickable table with its outline. Last, the main camera gets a mover
 * that is pointed at the girl.
 */
using Effects;
using JapaneseTable;
using Spine.Unity;
using UnityEngine;

namespace Player.Scenes
{
    /// <summary>
    /// Stage 4: the furniture shop. The family walks in from the left past the trolley, the mirror,
    /// the sofa and the conditioner to the tables, visited in order; the last table is the good one.
    /// </summary>
    public static class JapaneseTable
    {
        static Transform At(string name, float x, float y)
        {
            // Markers get no parent, so the x and y given here are their world positions.
            return Kit.Obj(name, null, x, y).transform;
        }

        static TableScript Table(string name, float x, bool good)
        {
            // Every table stands at floor height y -2, and only x changes between tables.
            GameObject go = Kit.Clickable(name, null, x, -2, 1.5f);
            TableScript table = go.AddComponent<TableScript>();
            table.isGoodTable = good;
            // The outline is a child at the table's own point. It gets the table's SpriteRenderer
            // as its prototype and opaque yellow (r 1, g 1, b 0, a 1) as its colour.
            BackLighting outline = Kit.Obj(name + "Outline", go.transform, x, -2).AddComponent<BackLighting>();
            Kit.Set(outline, "m_SpriteRendererPrototype", go.GetComponent<SpriteRenderer>());
            Kit.Set(outline, "m_Color", new Color(1, 1, 0, 1));
            Kit.Set(table, "m_Outline", outline);
            return table;
        }

        public static void Build()
        {
            JapaneseTableController controller = Kit.Obj("JapaneseTableController").AddComponent<JapaneseTableController>();
            // Each jump and idle animation carries one event: Jump2 and Jump3 at 0.4 of a length
            // of 1, Jump4 at 0.5 of 1.2, and Idle6 and Idle7 at 0.5 of 1.
            SkeletonAnimation girl = Kit.Skeleton("Girl", SkeletonDataAsset.Placeholder("Girl")
                .Anim("Jump2", 1, ("Jump2Event1", 0.4f)).Anim("Jump3", 1, ("Jump3Event1", 0.4f)).Anim("Jump4", 1.2f, ("Jump4Event1", 0.5f))
                .Anim("Idle6", 1, ("Idle6Event1", 0.5f)).Anim("Idle7", 1, ("Idle7Event1", 0.5f)), null, -11, -2);
            SkeletonAnimation father = Kit.Skeleton("Father", SkeletonDataAsset.Placeholder("Father")
                .Slot("Body").Slot("Veer4").Anim("WakeUp", 1, ("WakeUpEvent1", 0.5f)), null, -12, -1);
            Kit.Set(controller, "m_Peppa", girl);
            Kit.Set(controller, "m_FatherLeo", father);
            Kit.Set(controller, "m_FatherCloud", Kit.Skeleton("FatherCloud", father.transform, -12, 2));
            Kit.Set(controller, "m_PeppaCloud", Kit.Skeleton("GirlCloud", girl.transform, -11, 1));

            // The trolley skeleton sits in a holder that the scripts move and reparent.
            Transform trolley = At("Trolley", -3, -2);
            Kit.Set(controller, "m_Trolley", Kit.Skeleton("TrolleyBody", trolley, -3, -2));
            // The table in the trolley is a child of the trolley holder, so it moves with the
            // trolley. It starts inactive.
            GameObject tableInTrolley = Kit.Renderer(Kit.Obj("TableInTrolley", trolley, -3, -1.5f)).gameObject;
            tableInTrolley.SetActive(false);
            Kit.Set(controller, "m_TableInTrolley", tableInTrolley);

            Kit.Set(controller, "m_PeppaStartPosition", At("GirlStart", -6, -2));
            Kit.Set(controller, "m_FatherStartPosition", At("FatherStart", -7, -1));
            Kit.Set(controller, "m_PeppaTrolleyPosition", At("GirlTrolley", -4, -2));
            Kit.Set(controller, "m_FatherTrolleyPosition", At("FatherTrolley", -5, -1));
            Kit.Set(controller, "m_PeppaTrolleySitPosition", At("GirlTrolleySit", -3, -1.5f));
            Kit.Set(controller, "m_MirrorPosition", At("MirrorPosition", 2, -1));
            Kit.Set(controller, "m_SofaPosition", At("Sofa", 8, -1.5f));
            Kit.Set(controller, "m_СonditionerPosition", At("Conditioner", 13, -1));
            Kit.Set(controller, "m_TablePosition", At("TablePosition", 17, -2));

            // The reflections in the mirror.
            Transform mirror = At("Mirror", 3, 1);
            Kit.Set(controller, "m_MirrorObjects", mirror.gameObject);
            Kit.Set(controller, "m_MirrorFather", Kit.Skeleton("MirrorFather", SkeletonDataAsset.Placeholder("MirrorFather").Slot("Body"), mirror, 2, 1));
            Kit.Set(controller, "m_MirrorPeppa", Kit.Skeleton("MirrorGirl", mirror, 3, 0.5f));
            Kit.Set(controller, "m_MirrorTrolley", Kit.Skeleton("MirrorTrolley", mirror, 4, 0.5f));

            // The array order matches the x order: index 0 is at 20 and is not good, index 1 is at
            // 24 and is good.
            Kit.Set(controller, "m_Tables", new[] { Table("Table1", 20, false), Table("Table2", 24, true) });

            // The shop's ribbon stripes, animated out of step.
            for (int i = 1; i <= 2; i++)
                Kit.Skeleton("Stripe" + i, null, i * 6, 4).gameObject.tag = "Stripe";

            // Camera.main must exist when Build runs, or this line throws. The mover's Peppa field
            // is set to the girl's GameObject. The Stripe tag set above must also be defined in
            // the project's tags, because Unity throws on an unknown tag.
            Camera.main.gameObject.AddComponent<MoveCameraScript>().Peppa = girl.gameObject;
        }
    }
}
