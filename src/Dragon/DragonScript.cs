/*
 * Counts dragon pieces as they are placed and reveals each one's sprite at its target, either when
 * a drop lands close enough (ChekPosition) or after an animated snap (MoveToPosition). Both paths
 * raise the shared count and update the top panel. When count equals the number of target
 * renderers, the panel is hidden and NextScene plays two voice lines in turn before advancing the
 * stage and loading the map. The class also hands out three materials and the top panel's scale to
 * other scripts.
 */
using UnityEngine;
using DG.Tweening;
using FenveFen;

namespace Dragon {
	public class DragonScript : BaseSceneController {

        [SerializeField]
        private TopPanelScript m_TopPanel;

        [SerializeField]
        private Material m_SpriteDefault;

        [SerializeField]
        private Material m_Splatter;

        [SerializeField]
        private Material m_Surface;

        [SerializeField]
        private SpriteRenderer[] m_DragonSpriteRenderer;

        [SerializeField]
        private GameObject m_Particle;

        public static DragonScript Instance;

        /// <summary>
        /// A threshold in world units. Vector2.Distance ignores z, so only x and y are compared.
        /// </summary>
        private float range = 0.5f;
        /// <summary>
        /// Shared by both placement paths and compared against m_DragonSpriteRenderer.Length.
        /// </summary>
        private int count;

        void Awake()
        {
            base.Awake();
            DragonScript.Instance = this;
        }

		void Start () {
            m_TopPanel.ViewPanel();
		}

        public Material GetSpriteDefaultMaterial()
        {
            return m_SpriteDefault;
        }

        public Material GetSplatterMaterial()
        {
            return m_Splatter;
        }

        public Material GetSurfaceMaterial()
        {
            return m_Surface;
        }

        public bool ChekPosition(int index, Vector3 position)
        {
            // A target at (1, 1) with a drop at (1.3, 1.4) gives a distance of exactly 0.5, which
            // is not below range, so the drop returns false.
            if (Vector2.Distance(m_DragonSpriteRenderer[index].transform.position, position) < range)
            {
                count++;
                AudioController.PlaySound("fx-5", AudioController.StreamGroup.FX, 1, false, 1);
                m_DragonSpriteRenderer[index].gameObject.SetActive(true);
                m_TopPanel.Change(index);
                // The check needs equality, so completion fires when the last piece brings count
                // to the array length.
                if (count == m_DragonSpriteRenderer.Length)
                {
                    m_TopPanel.HidePanel();
                    NextScene();
                }
                return true;
            }
            else
            {
                return false;
            }
            
        }

        public void MoveToPosition(int index, Transform element)
        {
            m_TopPanel.Change(index);
            // The panel updates at once, but count rises only after the 0.3 s move finishes, so
            // the completion check waits for the move.
            element.DOMove(m_DragonSpriteRenderer[index].transform.position, 0.3f).SetId(GetID()).OnComplete(delegate
            {
                count++;
                element.gameObject.SetActive(false);
                m_DragonSpriteRenderer[index].gameObject.SetActive(true);
                AudioController.PlaySound("fx-5", AudioController.StreamGroup.FX, 1, false, 1);
                if (count == m_DragonSpriteRenderer.Length)
                {
                    m_TopPanel.HidePanel();
                    NextScene();
                }
            });
        }

        private void NextScene()
        {
            m_Particle.gameObject.SetActive(true);
            // Only z is replaced, with -5; x and y are kept.
            m_Particle.transform.position =  new Vector3(m_Particle.transform.position.x, m_Particle.transform.position.y, -5);
            AudioController.PlaySound("Finish", AudioController.StreamGroup.FX, 1, false, 1);
            AudioController.PlaySound("hp-75", AudioController.StreamGroup.FX, 1, false, 1);
            // The delays are nested, so hp-76 starts 0.2 s after hp-75 ends, and the scene switch
            // comes 0.2 s after hp-76 ends.
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-75").length + 0.2f, delegate
            {
                AudioController.PlaySound("hp-76", AudioController.StreamGroup.FX, 1, false, 1);
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-76").length + 0.2f, delegate
                {
                    // Adds 2 to the stage counter before the map loads.
                    DataScript.Instance.CurrentStage += 2;
                    SceneLoader.Instance.SwitchToScene(Scenes.Map);
                }).SetId(Instance.GetID());
            }).SetId(Instance.GetID());
        }

        /// <summary>
        /// Returns the x component only, so a non-uniform scale is not reflected.
        /// </summary>
        public float GetTopPanelScale()
        {
            return m_TopPanel.transform.localScale.x;
        }
	}
}
