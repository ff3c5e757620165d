/*
 * Builds the flower shop and wires it into BuyingFlowersController by field name. It creates the
 * girl with a reaching hand, the father, their start positions and the ikebana sample. It adds
 * four clickable bunches with matching Flower data, and three hidden clouds holding one to three
 * flower slots. It ends with the four ikebana recipes from the table below.
 */
using BuyingFlowers;
using Spine.Unity;
using UnityEngine;

namespace Player.Scenes
{
    /// <summary>
    /// The flower shop: four bunches (Bunch_0..Bunch_3, the id is the sprite name's ending), the
    /// clouds (cloud k shows k+1 flowers) and four ikebanas made of those flowers.
    /// </summary>
    public static class BuyingFlowers
    {
        /// <summary>
        /// Each row is {flower id, count}; the second ikebana, for example, takes one of flower 1,
        /// two of flower 2 and one of flower 3.
        /// </summary>
        static readonly int[][,] Ikebanas =
        {
            new[,] { { 0, 2 }, { 1, 1 } },
            new[,] { { 1, 1 }, { 2, 2 }, { 3, 1 } },
            new[,] { { 2, 1 }, { 3, 3 } },
            new[,] { { 0, 1 }, { 1, 1 }, { 3, 2 } },
        };

        public static void Build()
        {
            BuyingFlowersController controller = Kit.Obj("BuyingFlowersController").AddComponent<BuyingFlowersController>();
            SkeletonAnimation girl = Kit.Skeleton("Girl", null, -12, -2);
            SkeletonAnimation hand = Kit.Skeleton("Hand", SkeletonDataAsset.Placeholder("Hand").Anim("Reaching", 1.2f, ("Reaching1Event1", 0.6f)), girl.transform);
            // The hand is placed relative to the girl, overriding the world position Obj gave it.
            hand.transform.localPosition = new Vector3(0.2f, 0.2f, 0);
            Kit.Set(controller, "m_Peppa", girl);
            Kit.Set(controller, "m_HandPeppa", hand);
            Kit.Set(controller, "m_FlowerPosition", Kit.Obj("FlowerPosition", hand.transform, -11.5f, -1.5f).transform);
            Kit.Set(controller, "m_FatherLeo", Kit.Skeleton("Father", SkeletonDataAsset.Placeholder("Father").Slot("Body"), null, -14, -2));
            Kit.Set(controller, "m_PeppaStartPosition", Kit.Obj("GirlPosition", null, -6, -2).transform);
            Kit.Set(controller, "m_FatherStartPosition", Kit.Obj("FatherPosition", null, -8, -2).transform);
            Kit.Set(controller, "m_TopPlatform", Kit.Obj("TopPlatform", null, 0, 3).transform);
            // The sample and its holder share the world point (4, 8), so the sample sits at the
            // holder's origin.
            GameObject sample = Kit.Obj("IkebanaSample", Kit.Obj("SampleHolder", null, 4, 8).transform, 4, 8);
            sample.AddComponent<SpriteRenderer>();
            Kit.Set(controller, "IkebanaSample", sample);

            FlowerScript[] bunches = new FlowerScript[4];
            Flower[] flowers = new Flower[4];
            for (int i = 0; i < bunches.Length; i++)
            {
                // Bunches stand at x -1, 1.5, 4 and 6.5 along y -3; the bunch object is the one to
                // name in click, because its children's names repeat across bunches.
                GameObject bunch = Kit.Clickable("Bunch_" + i, null, i * 2.5f - 1, -3, 1.5f);
                // Each bunch gets children named "1" to "5", and each of those has a child "1"
                // carrying a blank sprite.
                for (int n = 1; n <= 5; n++)
                    Kit.Renderer(Kit.Obj("1", Kit.Obj(n.ToString(), bunch.transform, i * 2.5f - 1, -3).transform, i * 2.5f - 1, -3));
                bunches[i] = bunch.AddComponent<FlowerScript>();
                // Flower i carries index i, matching bunch i.
                flowers[i] = new Flower { pot = Kit.Sprite("Pot" + i), flower = Kit.Sprite("Flower" + i), index = i };
            }
            Kit.Set(controller, "m_FlowerScripts", bunches);
            Kit.Set(controller, "m_Flowers", flowers);

            CloudScript[] clouds = new CloudScript[3];
            for (int k = 0; k < clouds.Length; k++)
            {
                GameObject cloud = Kit.Obj("Cloud" + (k + 1), null, -6, 2);
                SpriteRenderer[] slots = new SpriteRenderer[k + 1];
                // Slots sit one unit apart starting at x -7, and cloud k gets k+1 of them.
                for (int s = 0; s <= k; s++)
                    slots[s] = Kit.Obj("Slot" + s, cloud.transform, s - 7, 2).AddComponent<SpriteRenderer>();
                clouds[k] = cloud.AddComponent<CloudScript>();
                Kit.Set(clouds[k], "m_Flowers", slots);
                // Inactive clouds cannot be found by click or look until the controller shows one.
                cloud.SetActive(false);
            }
            Kit.Set(controller, "m_Clouds", clouds);

            controller.m_Ikebanas = new Ikebana[Ikebanas.Length];
            for (int i = 0; i < Ikebanas.Length; i++)
            {
                // GetLength(0) is the row count, so the first ikebana gets two items: {ID 0, count
                // 2} and {ID 1, count 1}.
                Item[] items = new Item[Ikebanas[i].GetLength(0)];
                for (int j = 0; j < items.Length; j++)
                    items[j] = new Item { ID = Ikebanas[i][j, 0], count = Ikebanas[i][j, 1] };
                controller.m_Ikebanas[i] = new Ikebana { full = Kit.Sprite("Ikebana" + i), items = items };
            }
        }
    }
}
