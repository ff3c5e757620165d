using UnityEngine;

namespace Map
{
    /// <summary>
    /// The map scene's controller: knows the map areas, so that opening one area can close the
    /// others.
    /// </summary>
    public class MapController : BaseSceneController
    {
        public static MapController Instance;

        [SerializeField]
        MapLevelScript[] m_MapLevels;

        private void Awake()
        {
            base.Awake();
            Instance = this;
        }

        /// <summary>
        /// Hides every area other than the one of the given scene type.
        /// </summary>
        public void Hide(int sceneType)
        {
            for (int i = 0; i < m_MapLevels.Length; i++)
            {
                if (m_MapLevels[i].m_SceneType != sceneType)
                {
                    m_MapLevels[i].Hide();
                }
            }
        }
    }
}
