/*
 * Builds the intro in code. It creates a CatSceneController and hands it, one named value at a
 * time through Kit.Set, the title and father skeletons with their placeholder animation data, the
 * father's two move targets, the conditioner, two papers with their target points, and a dust
 * particle system. A skip button is then wired to the controller.
 */
using CatScene;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    /// <summary>
    /// The intro: the title, the father walking in and taking the papers, the dust, a skip button.
    /// </summary>
    public static class StartScene
    {
        public static void Build()
        {
            CatSceneController controller = Kit.Obj("CatSceneController").AddComponent<CatSceneController>();
            Kit.Set(controller, "m_Tittle", Kit.Skeleton("Title", SkeletonDataAsset.Placeholder("Title").Anim("StartGame", 2f), null, 0, 3));
            // The father's data declares Take1 and Take2, each with its own named events, and the
            // slot Veer4.
            Kit.Set(controller, "m_FatherLeo", Kit.Skeleton("Father", SkeletonDataAsset.Placeholder("Father")
                .Anim("Take1", 1f, ("Take1Event1", 0.5f), ("Take1Event2", 0.7f))
                .Anim("Take2", 1f, ("Take2Event2", 0.2f), ("Take2Event1", 0.5f), ("Take2Event3", 0.6f), ("Take2Event4", 0.7f))
                .Slot("Veer4"), null, -8, -2));
            Kit.Set(controller, "m_FatherMovePosition1", Kit.Obj("FatherMovePosition1", null, -5, -2).transform);
            Kit.Set(controller, "m_FatherMovePosition2", Kit.Obj("FatherMovePosition2", null, -3, -2).transform);
            Kit.Set(controller, "m_Conditioner", Kit.Skeleton("Conditioner", null, 5, 3));
            GameObject paper1 = Kit.Obj("Paper1", null, 3, -3), paper2 = Kit.Obj("Paper2", null, 5, -3);
            // Each paper gets its renderer before it is handed to the controller.
            Kit.Renderer(paper1);
            Kit.Renderer(paper2);
            Kit.Set(controller, "m_Paper1", paper1);
            Kit.Set(controller, "m_Paper2", paper2);
            Kit.Set(controller, "m_PositionPaper1", Kit.Obj("PositionPaper1", null, -2, -1).transform);
            Kit.Set(controller, "m_PositionPaper2", Kit.Obj("PositionPaper2", null, -2, -1).transform);
            Kit.Set(controller, "m_Dust", Kit.Obj("Dust", null, 5, 2).AddComponent<ParticleSystem>());
            Button skip = Kit.Obj("Skip", null, 8, 4).AddComponent<Button>();
            // The listener is bound to this controller instance, so the button must be made after
            // the controller exists.
            skip.onClick.AddListener(controller.Skip);
        }
    }
}
