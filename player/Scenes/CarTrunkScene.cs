/*
 * Builds the car trunk scene: CarTrunkSceneController gets the girl and the father, whose
 * placeholder data has a Body slot, two units either side of centre.
 */
using CarTrunk;
using Spine.Unity;

namespace Player.Scenes
{
    public static class CarTrunkScene
    {
        public static void Build()
        {
            CarTrunkSceneController controller = Kit.Obj("CarTrunkSceneController").AddComponent<CarTrunkSceneController>();
            Kit.Set(controller, "m_Peppa", Kit.Skeleton("Girl", null, -2, 0));
            Kit.Set(controller, "m_FatherLeo", Kit.Skeleton("Father", SkeletonDataAsset.Placeholder("Father").Slot("Body"), null, 2, 0));
        }
    }
}
