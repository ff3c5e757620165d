/*
 * Builds the unloading scene. An UnloadingCarController gets the father, his move target and, for
 * each name in Goods, a clickable good with a GoodScript and an item position. The same index i
 * ties them: the good's ID is i and its position is positions[i].
 */
using Spine.Unity;
using UnityEngine;
using UnloadingCar;

namespace Player.Scenes
{
    public static class UnloadingCar
    {
        static readonly string[] Goods = { "Table", "Ikebana", "Good2", "Dish", "Good4" };

        public static void Build()
        {
            UnloadingCarController controller = Kit.Obj("UnloadingCarController").AddComponent<UnloadingCarController>();
            Kit.Set(controller, "m_FatherLeo", Kit.Skeleton("Father", SkeletonDataAsset.Placeholder("Father").Slot("Body"), null, -6, 0));
            Kit.Set(controller, "m_FatherLeoMovePosition", Kit.Obj("FatherMovePosition", null, -4, 0).transform);
            Transform[] positions = new Transform[Goods.Length];
            GoodScript[] goods = new GoodScript[Goods.Length];
            for (int i = 0; i < Goods.Length; i++)
            {
                // For i = 0..4, x runs -4, -2, 0, 2, 4, so each position lies straight above its
                // good.
                positions[i] = Kit.Obj("ItemPosition" + i, null, -4 + 2 * i, 3).transform;
                goods[i] = Kit.Clickable(Goods[i], null, -4 + 2 * i, -3).AddComponent<GoodScript>();
                goods[i].ID = i;
            }
            Kit.Set(controller, "m_ItemPosition", positions);
            Kit.Set(controller, "m_Goods", goods);
        }
    }
}
