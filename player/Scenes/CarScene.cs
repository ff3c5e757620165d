/*
 * Builds the car scene for CarSceneController: the girl, the father, the door and both car halves
 * as skeletons under one Car object, plus start positions on either side outside it.
 */
using CarScene;
using UnityEngine;

namespace Player.Scenes
{
    public static class CarScene
    {
        public static void Build()
        {
            CarSceneController controller = Kit.Obj("CarSceneController").AddComponent<CarSceneController>();
            Transform car = Kit.Obj("Car").transform;
            // As children of Car, all five skeletons move with it, while their x values are given
            // in world coordinates.
            Kit.Set(controller, "m_Peppa", Kit.Skeleton("Girl", car, -1, 0));
            Kit.Set(controller, "m_FatherLeo", Kit.Skeleton("Father", car, 1, 0));
            Kit.Set(controller, "m_Door", Kit.Skeleton("Door", car, 0, 0));
            Kit.Set(controller, "m_Back", Kit.Skeleton("Back", car, 0, 0));
            Kit.Set(controller, "m_Front", Kit.Skeleton("Front", car, 0, 0));
            Kit.Set(controller, "m_PeppaStartPosition", Kit.Obj("GirlStartPosition", null, -3, 0).transform);
            Kit.Set(controller, "m_FatherStartPosition", Kit.Obj("FatherStartPosition", null, 3, 0).transform);
        }
    }
}
