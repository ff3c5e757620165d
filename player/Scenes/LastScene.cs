using LastScene;
using Spine.Unity;
using UnityEngine;

namespace Player.Scenes
{
    /// <summary>
    /// The last scene: the family at home (Father, Mother and her hand, Hippo, George searching,
    /// Lala) and the ikebana.
    /// </summary>
    public static class LastScene
    {
        public static void Build()
        {
            LastSceneController controller = Kit.Obj("LastSceneController").AddComponent<LastSceneController>();
            Kit.Set(controller, "m_Father", Kit.Skeleton("Father", null, -6, -1));
            Kit.Set(controller, "m_Mother", Kit.Skeleton("Mother", null, -3, -1));
            Kit.Set(controller, "m_MotherHand", Kit.Skeleton("MotherHand", null, -3, -1));
            Kit.Set(controller, "m_Hippo", Kit.Skeleton("Hippo", null, 0, -1));
            Kit.Set(controller, "m_George", Kit.Skeleton("George", SkeletonDataAsset.Placeholder("George").Anim("Searching", 3f), null, 3, -1));
            Kit.Set(controller, "m_Lala", Kit.Skeleton("Lala", null, 6, -1));
            Kit.Set(controller, "m_Ikebana", Kit.Renderer(Kit.Obj("Ikebana", null, 7, -4)));
        }
    }
}
