/*
 * Runs the ikebana-making scene: on start it reads the chosen arrangement ID, shows that
 * arrangement's sprites and parts, then chains timed steps that slide the sample into place and
 * enable the flowers. Later, each flower asks ChekItem whether it was dropped near its target
 * part. ChekItem relies on the IkebanaID and count set in the first step. Once every part is
 * filled, the scene bumps the stored stage and loads the map.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace MakeIkebana
{
    public class MakeIkebanaController : BaseSceneController
    {
        //メインシーン管理スクリプト
        public static MakeIkebanaController Instance;


        [SerializeField] private SpriteRenderer m_Ikebana;
        [SerializeField] private SpriteRenderer m_IkebanaSample;
        [SerializeField] private Transform m_IkebanaMovePosition;

        /// <summary>
        /// Both sprite arrays are indexed by IkebanaID, so each needs an entry for every ID in use.
        /// </summary>
        [SerializeField] private Sprite[] m_IkebanaSprite;
        [SerializeField] private Sprite[] m_IkebanaSampleSprite;

        private enum Stage
        {
            Action1,
            Action2,
            Action3,
            Action4,
            Action5,
            Action6,
            Action7,
            Action8,
            Action9,
            Action10,
            Action11,
            Action12,
            Action13,
            Action14,
            Action15,
        }

        /// <summary>
        /// One parent object per IkebanaID; its FlowerScript children are the flowers the player
        /// places.
        /// </summary>
        [SerializeField] private GameObject[] m_Parts;

        [SerializeField] private IkebanaScript[] m_IkebanaScript;

        private FlowerScript[] m_FlowerScript;
        /// <summary>
        /// Strict upper bound in world units: a flower 0.3 away is accepted, one exactly 0.5 away
        /// is not.
        /// </summary>
        private float range = 0.5f;

        private int IkebanaID;
        /// <summary>
        /// Number of flowers accepted so far; reset to zero in the first step.
        /// </summary>
        private int count;

        void Awake()
        {
            base.Awake();
            Instance = this;
        }


        void Start()
        {
            Action(Stage.Action1);
        }


        void Action(Stage stage)
        {
            switch (stage)
            {
                case Stage.Action1:
                {
                    IkebanaID = DataScript.Instance.IkebanaID;
                    count = 0;

                    // Spriteの切替
                    m_Ikebana.sprite = m_IkebanaSprite[IkebanaID];
                    m_IkebanaSample.sprite = m_IkebanaSampleSprite[IkebanaID];
                    m_IkebanaScript[IkebanaID].Init();


                    m_Parts[IkebanaID].SetActive(true);

                    // The parent is activated first because GetComponentsInChildren skips inactive
                    // objects by default.
                    m_FlowerScript = m_Parts[IkebanaID].transform.GetComponentsInChildren<FlowerScript>();


                    //花器を出す
                    DOVirtual.DelayedCall(0.2f + AudioController.PlaySound("dh-22"), () =>
                    {
                        Action(Stage.Action2);
                    }).SetId(MakeIkebanaController.Instance.GetID()); ;

                    break;
                }
                case Stage.Action2:
                {
                    AudioController.PlaySound("fx-2");

                    m_IkebanaSample.transform.DOMove(m_IkebanaMovePosition.position, 0.5f).SetId(MakeIkebanaController.Instance.GetID());

                    //花器を出す
                    DOVirtual.DelayedCall(0.2f + AudioController.PlaySound("hp-46"), () =>
                    {
                        Action(Stage.Action3);
                    }).SetId(MakeIkebanaController.Instance.GetID()); ;

                    break;
                }
                case Stage.Action3:
                {
                    // Enables every flower; nothing moves the chain on past this step.
                    for (int i = 0; i < m_FlowerScript.Length; i++)
                    {
                        m_FlowerScript[i].Activate();

                    }
                }
                break;
                case Stage.Action4:
                break;
            }
        }


        public bool ChekItem(int index,FlowerScript flower)
        {
            // Vector2.Distance compares only x and y, so depth is ignored.
            if (Vector2.Distance(m_IkebanaScript[IkebanaID].m_Parts[index].position.position , flower.transform.position) < range)
            {

                count++;

                flower.gameObject.SetActive(false);

                m_IkebanaScript[IkebanaID].ViewColorSprite(index);
                
                AudioController.PlaySound("fx-5");

                // Reaching the number of target parts ends the scene.
                if (count == m_IkebanaScript[IkebanaID].m_Parts.Length)
                {
                    DataScript.Instance.CurrentStage++;

                    FenveFen.SceneLoader.Instance.SwitchToScene(FenveFen.Scenes.Map);
                }
                    
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
