using FenveFen;
using UnityEngine;

namespace Road
{
    /// <summary>
    /// The road to the shops: each part the car touches lays the next one below the last, and the
    /// trip ends when the car has touched the scene's number of parts.
    /// </summary>
    public class RoadController : BaseSceneController
    {
        #region Public variables
        public static RoadController Instance;
        #endregion

        #region Inspector variables
        /// <summary>
        /// The part laid each time; it carries the collider the car touches.
        /// </summary>
        [SerializeField]
        private GameObject m_RoadPart;
        /// <summary>
        /// The last part on the road; the next one is laid m_PartLength below it.
        /// </summary>
        [SerializeField]
        private Transform m_LastPart;
        [SerializeField]
        private float m_PartLength = 10f;
        /// <summary>
        /// Parts the car drives over before it reaches the shops.
        /// </summary>
        [SerializeField]
        private int m_PartsCount = 4;
        #endregion

        #region Private variables
        private int m_Touched;
        #endregion

        #region Methods
        private void Awake()
        {
            base.Awake();
            Instance = this;
        }

        public void GenerateNextPart()
        {
            m_Touched++;
            if (m_Touched < m_PartsCount)
            {
                GameObject part = Instantiate(m_RoadPart, m_LastPart.position - new Vector3(0f, m_PartLength, 0f), m_LastPart.rotation, m_LastPart.parent);
                // The car knows a part by this name.
                part.name = "road";
                m_LastPart = part.transform;
            }
            else if (m_Touched == m_PartsCount)
            {
                DataScript.Instance.CurrentStage++;
                SceneLoader.Instance.SwitchToScene(Scenes.Map);
            }
        }
        #endregion
    }
}
