/*
 * Lays a road of collider-backed parts. It gives the road controller a template part kept in an
 * inactive holder, the last laid part, a part length of 10 and a count of 4. It then sets up a car
 * without gravity, with the camera attached, and two passing cars placed further down the road.
 */
using Road;
using UnityEngine;

namespace Player.Scenes
{
    public static class RoadToShopping
    {
        public static void Build()
        {
            // The part the road controller lays, kept in an inactive holder.
            GameObject holder = Kit.Obj("Parts");
            holder.SetActive(false);
            GameObject part = RoadPart(holder.transform, 0);
            GameObject road = Kit.Obj("Road");
            RoadPart(road.transform, -4);
            // The laid parts are 10 apart, matching m_PartLength: one at y -4 and one at -14. The
            // one at -14 becomes m_LastPart.
            GameObject last = RoadPart(road.transform, -14);

            RoadController controller = Kit.Obj("RoadController").AddComponent<RoadController>();
            Kit.Set(controller, "m_RoadPart", part);
            Kit.Set(controller, "m_LastPart", last.transform);
            Kit.Set(controller, "m_PartLength", 10f);
            Kit.Set(controller, "m_PartsCount", 4);

            GameObject car = Kit.Obj("Car", null, 0, 3);
            Kit.Renderer(car, 1, 2);
            car.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
            // A gravity scale of 0 keeps the Rigidbody2D from being pulled downward.
            car.AddComponent<Rigidbody2D>().gravityScale = 0;
            car.AddComponent<MainCarController>();
            // The camera follows the car down the road.
            Camera.main.transform.SetParent(car.transform, true);

            GameObject passing = Kit.Obj("PassingCar1", null, -3.5f, -12);
            Kit.Renderer(passing, 1, 2);
            Kit.Set(passing.AddComponent<NpsSoundController>(), "audioClip", Resources.Load<AudioClip>("Sounds/NonLanguage/Effects/motor"));
            passing = Kit.Obj("PassingCar2", null, 3.5f, -22);
            Kit.Renderer(passing, 1, 2);
            passing.AddComponent<locTripClonesSpeed>();
        }

        static GameObject RoadPart(Transform parent, float y)
        {
            GameObject part = Kit.Obj("road", parent, 0, y);
            Kit.Renderer(part, 4, 10);
            part.AddComponent<BoxCollider2D>().size = new Vector2(4, 10);
            return part;
        }
    }
}
