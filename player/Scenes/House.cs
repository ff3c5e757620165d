/*
 * Builds the house stage. It creates a controller, then the Ji, Father and Mother skeletons, a
 * cloud, marker transforms and two clickable fans, and hands each to the controller by field name.
 * Ji's two markers are children of Ji, and the mother's marker is a child of Mother, so these
 * points move with their skeletons. Father's data declares the Veer4, Veer5 and the two VeerGlow
 * slots.
 */
using House;
using Spine.Unity;
using UnityEngine;

namespace Player.Scenes
{
    public static class House
    {
        public static void Build()
        {
            GameObject go = Kit.Obj("HouseController");
            go.AddComponent<SpriteRenderer>();
            HouseController controller = go.AddComponent<HouseController>();
            // Ji's PickUpVeer animation is given a length of 2, with its PickUp event at 1,
            // halfway through.
            SkeletonAnimation ji = Kit.Skeleton("Ji", SkeletonDataAsset.Placeholder("Ji").Anim("PickUpVeer", 2f, ("PickUp", 1f)), null, -7, -2);
            SkeletonAnimation father = Kit.Skeleton("Father", SkeletonDataAsset.Placeholder("Father")
                .Slot("Veer4").Slot("Veer5").Slot("VeerGlow1").Slot("VeerGlow2"), null, 4, -2);
            // The mother's PickUp lands in the very frame the fan's flight to her ends.
            SkeletonAnimation mother = Kit.Skeleton("Mother", SkeletonDataAsset.Placeholder("Mother").Anim("Take1", 2f, ("PickUp", 0.5f)), null, 8, -2);
            Kit.Set(controller, "m_Ji", ji);
            Kit.Set(controller, "m_FatherLeo", father);
            Kit.Set(controller, "m_MotherJosi", mother);
            Kit.Set(controller, "m_Cloud", Kit.Skeleton("Cloud", null, 4, 2));
            Kit.Set(controller, "m_JiMovePosition", Kit.Obj("JiMovePosition", null, -2, -2).transform);
            // JiVeerPosition and JiVeerBone are both children of Ji at the same point (-6.5,
            // -1.5), so both follow Ji's transform.
            Kit.Set(controller, "m_JiVeerPosition", Kit.Obj("JiVeerPosition", ji.transform, -6.5f, -1.5f).transform);
            Kit.Set(controller, "m_JiVeerBone", Kit.Obj("JiVeerBone", ji.transform, -6.5f, -1.5f).transform);
            Kit.Set(controller, "m_MotherVeerPosition", Kit.Obj("MotherVeerPosition", mother.transform, 7.5f, -1.5f).transform);
            FanScript[] fans = new FanScript[2];
            for (int i = 0; i < 2; i++)
            {
                // Fan i sits at x 2 + 3i, so Fan1 is at 2 and Fan2 at 5, both at y 1. Only the
                // sprite renderer is switched off; the object itself stays active.
                GameObject fan = Kit.Clickable("Fan" + (i + 1), null, 2 + 3 * i, 1);
                fan.GetComponent<SpriteRenderer>().enabled = false;
                fans[i] = fan.AddComponent<FanScript>();
            }
            Kit.Set(controller, "m_Fans", fans);
        }
    }
}
