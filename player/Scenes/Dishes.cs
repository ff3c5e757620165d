using Dishes;
using Spine.Unity;
using UnityEngine;

namespace Player.Scenes
{
    /// <summary>
    /// Stage 5: the dish shelf. The girl and the father walk in from the left by the trolley; the
    /// cloud over the girl shows the wanted dish; the dishes 2, 4 and 10 stand on the shelf.
    /// </summary>
    public static class Dishes
    {
        static DishesScript Dish(int index, float x)
        {
            GameObject go = Kit.Clickable("Dish" + index, null, x, -1);
            DishesScript dish = go.AddComponent<DishesScript>();
            Kit.Set(dish, "index", index);
            Kit.Set(dish, "m_SpriteRenderer", go.GetComponent<SpriteRenderer>());
            Kit.Set(dish, "m_Box", Kit.Renderer(Kit.Obj("Dish" + index + "Box", go.transform, x, -1.8f), 1, 0.5f).gameObject);
            return dish;
        }

        public static void Build()
        {
            DishesController controller = Kit.Obj("DishesController").AddComponent<DishesController>();
            Kit.Set(controller, "m_Peppa", Kit.Skeleton("Girl", null, -11, -2));
            Kit.Set(controller, "m_FatherLeo", Kit.Skeleton("Father", SkeletonDataAsset.Placeholder("Father").Slot("Body"), null, -12, -1));
            Kit.Set(controller, "m_PeppaStartPosition", Kit.Obj("GirlStart", null, -5, -2).transform);
            Kit.Set(controller, "m_FatherStartPosition", Kit.Obj("FatherStart", null, -6.5f, -1).transform);
            Kit.Set(controller, "m_Troley", Kit.Renderer(Kit.Obj("Trolley", null, -3, -3), 1.5f, 1).gameObject);

            // The cloud is shown when the girl names the dish; the wanted dish is drawn in it.
            SkeletonAnimation cloud = Kit.Skeleton("Cloud", null, -5, 2.5f);
            Kit.Set(controller, "m_NeededDishes", Kit.Obj("NeededDish", cloud.transform, -5, 2.5f).AddComponent<SpriteRenderer>());
            cloud.gameObject.SetActive(false);
            Kit.Set(controller, "m_Cloud", cloud);

            Kit.Set(controller, "m_DishesScript", new[] { Dish(2, 1), Dish(4, 3.5f), Dish(10, 6) });
        }
    }
}
