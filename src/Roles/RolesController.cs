/*
 * Runs a scene as a chain of narrated steps. Most step methods stop the clips of the previous
 * step, may show a stage marker, play a clip, and once that clip's length plus 0.2 seconds has
 * passed, activate the next interactive object. Delays use DOVirtual.DelayedCall tagged with
 * GetID. Game mode picks different clips in several steps, but the same objects. Awake starts the
 * intro coroutine, and the scene ends in Dialog, which either shows the replay dialog (PlayAgain)
 * or calls FinishScene.
 */
using DG.Tweening;
using FenveFen;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Roles
{
    public class RolesController : BaseSceneController
    {
        /// <summary>
        /// Set in Awake; other scripts reach the steps and GetID through it.
        /// </summary>
        public static RolesController Instance;

        [SerializeField] private SkeletonAnimation m_MotherSkeleton;
        [SerializeField] private SkeletonAnimation m_PeppaSkeleton;
        [SerializeField] private GameObject m_TableGO;
        [SerializeField] private PanScript m_PanScript;
        [SerializeField] private TakeBambukScript[] m_TakeBambukScript;
        [SerializeField] private SauceScript m_SauceScript;
        [SerializeField] private BambukScript m_BambukScript;
        [SerializeField] private CucumberScript m_CucumberScript;
        [SerializeField] private FishScript m_FishScript;
        [SerializeField] private KitchenVanScript m_KitchenVanScript;
        [SerializeField] private NoriScript m_NoriScript;
        [SerializeField] private PlateScript m_PlateScript;
        [SerializeField] private RecipeScript m_RecipeScript;
        [SerializeField] private RiceManager m_RiceManager;
        [SerializeField] private RiceInPlateScript m_RiceInPlateScript;
        [SerializeField] private RiceScript m_RiceScript;
        [SerializeField] private MoveBambukUpScript m_MoveBambuk;
        [SerializeField] private KnifeScript m_KnifeScript;
        [SerializeField] private GameObject m_Bambuk;

        [SerializeField] private GameObject m_GameStart;
        [SerializeField] private GameObject m_GameBasic;

        /// <summary>
        /// Indexed by the value passed to RiceAndSauce.
        /// </summary>
        [SerializeField] private Sprite[] m_BambukSprites;

        [SerializeField] private GameObject m_RiceOnBambuk;
        [SerializeField] private GameObject m_RollsForKnife;

        [SerializeField] private Material m_Splatter;
        [SerializeField] private Material m_Surface;
        [SerializeField] private Material m_SpriteDefault;

        public bool isTutorial = true;

        /// <summary>
        /// Stage markers; indices 0 to 5 are used, so at least six entries are required.
        /// </summary>
        [SerializeField] private GameObject[] m_CompleteStage;
        /// <summary>
        /// Reset only in Beginning_Pan, so the count carries over PlayAgain replays.
        /// </summary>
        private int m_CountRounds;

        [SerializeField] private GameObject m_Dialog;

        private void Awake()
        {
            base.Awake();

            Instance = this;
            // The start view stays up until TakeBambook swaps the two roots.
            m_GameBasic.SetActive(false);
            m_GameStart.SetActive(true);

            StartCoroutine(Beginning_Pan());
        }

        /// <summary>
        /// Plays the intro clips back to back, each wait being the clip's length plus 0.2 seconds,
        /// with the fourth clip chosen by game mode. The mouth animation loops on track 1 for the
        /// whole intro and is cleared before the pan becomes interactive.
        /// </summary>
        IEnumerator Beginning_Pan()
        {
            yield return new WaitForSeconds(0.1f);
            AudioController.PlaySound("hp-49", AudioController.StreamGroup.FX, 1.0f);
            m_PeppaSkeleton.state.SetAnimation(1, "Mouth", true);
            yield return new WaitForSeconds(LanguageAudio.GetSoundByName("hp-49").length + 0.2f);

            AudioController.PlaySound("hp-55", AudioController.StreamGroup.FX, 1.0f);
            yield return new WaitForSeconds(LanguageAudio.GetSoundByName("hp-55").length + 0.2f);

            AudioController.PlaySound("hp-56", AudioController.StreamGroup.FX, 1.0f);
            yield return new WaitForSeconds(LanguageAudio.GetSoundByName("hp-56").length + 0.2f);

            if (!DataScript.Instance.GameMode)
            {
                AudioController.PlaySound("hp-57", AudioController.StreamGroup.FX, 1.0f);
                yield return new WaitForSeconds(LanguageAudio.GetSoundByName("hp-57").length + 0.2f);
            }
            else
            {
                AudioController.PlaySound("hp-58", AudioController.StreamGroup.FX, 1.0f);
                yield return new WaitForSeconds(LanguageAudio.GetSoundByName("hp-58").length + 0.2f);
            }
            m_PeppaSkeleton.state.SetEmptyAnimation(1, 0f);
            m_PanScript.Activate();
            m_CountRounds = 0;
        }

        public void Hide()
        {
            m_NoriScript.Hide();
            m_CucumberScript.Hide();
            m_FishScript.Hide();
            m_RiceOnBambuk.SetActive(false);
            m_RiceInPlateScript.Hide();
        }

        /// <summary>
        /// Stops each named clip, so narration from an earlier step is cut off when the player
        /// moves on before it ends.
        /// </summary>
        private void StopSound(params string[] sounds)
        {
            foreach (string sound in sounds)
            {
                AudioController.StopSound(sound);
            }
        }

        /// <summary>
        /// Also the first call in PlayAgain. After the clips, only the mat at index 1 is activated
        /// with true, and every other mat gets false.
        /// </summary>
        public void TakeBambook()
        {
            StopSound("hp-49", "hp-55", "hp-56", "hp-57", "hp-58");

            m_GameBasic.SetActive(true);
            m_GameStart.SetActive(false);

            AudioController.PlaySound("hp-53", AudioController.StreamGroup.FX, 1.0f);
            // The delays are nested: the second clip starts when the first ends plus 0.2 s, and
            // the mats become usable only after both.
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-53").length + 0.2f, () =>
            {
                if (!DataScript.Instance.GameMode)
                {
                    AudioController.PlaySound("hp-53-1", AudioController.StreamGroup.FX, 1.0f);

                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-53-1").length + 0.2f, () =>
                    {
                        for (int i = 0; i < m_TakeBambukScript.Length; i++)
                        {
                            if (i == 1) m_TakeBambukScript[i].Activate(true);
                            else m_TakeBambukScript[i].Activate(false);
                        }
                    }).SetId(Instance.GetID());

                }
                else
                {
                    AudioController.PlaySound("hp-54", AudioController.StreamGroup.FX, 1.0f);

                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-54").length + 0.2f, () =>
                    {
                        for (int i = 0; i < m_TakeBambukScript.Length; i++)
                        {
                            if (i == 1) m_TakeBambukScript[i].Activate(true);
                            else m_TakeBambukScript[i].Activate(false);
                        }
                    }).SetId(Instance.GetID());
                }
            }).SetId(Instance.GetID());
        }

        public void DisableAllBambuk()
        {
            for (int i = 0; i < m_TakeBambukScript.Length; i++)
            {
                m_TakeBambukScript[i].Disable();
            }
        }

        /// <summary>
        /// index must be within m_BambukSprites; stage 0 is marked and the sauce becomes usable
        /// after the next clip.
        /// </summary>
        public void RiceAndSauce(int index)
        {
            StopSound("hp-53", "hp-54");
            for (int i = 0; i < m_TakeBambukScript.Length; i++)
            {
                m_TakeBambukScript[i].Disable();
            }

            m_CompleteStage[0].SetActive(true);

            m_Bambuk.SetActive(true);
            m_Bambuk.GetComponent<SpriteRenderer>().sprite = m_BambukSprites[index];

            AudioController.PlaySound("hp-59", AudioController.StreamGroup.FX, 1.0f);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-59").length + 0.2f, () =>
            {
                m_SauceScript.Activate();
            }
            ).SetId(Instance.GetID());
        }

        /// <summary>
        /// Forwarded to RiceManager, which stops or resumes its timed painting pass.
        /// </summary>
        public void DisableRiceInPlate()
        {
            m_RiceManager.Disable();
        }

        public void ActivateRiceInPlate()
        {
            m_RiceManager.Activate();
        }

        /// <summary>
        /// Marks stage 1 and activates the kitchen van with false, whereas KitchenVanOnNori passes
        /// true.
        /// </summary>
        public void KitchenVan()
        {
            StopSound("hp-59");

            m_CompleteStage[1].SetActive(true);

            if (!DataScript.Instance.GameMode)
            {
                AudioController.PlaySound("hp-60", AudioController.StreamGroup.FX, 1.0f);
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-60").length + 0.2f, () =>
                {
                    m_KitchenVanScript.Activate(false);
                }).SetId(Instance.GetID());
            }
            else
            {
                AudioController.PlaySound("hp-61", AudioController.StreamGroup.FX, 1.0f);
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-61").length + 0.2f, () =>
                {
                    m_KitchenVanScript.Activate(false);
                }).SetId(Instance.GetID());
            }
        }

        public void StartMixingRice(Transform _target, float _time)
        {
            m_RiceManager.StartMixing(_target, _time);
        }

        public void StopMixingRice()
        {
            m_RiceManager.StopMixing();
        }

        /// <summary>
        /// Stops the rice rotation first, then marks stage 3; marker indices do not follow call
        /// order, as TakeRice, which stops this step's clips, marks stage 2.
        /// </summary>
        public void TakeNori()
        {
            m_RiceManager.StopMixing();
            StopSound("hp-60", "hp-61");

            m_CompleteStage[3].SetActive(true);

            if (!DataScript.Instance.GameMode)
            {
                AudioController.PlaySound("hp-62", AudioController.StreamGroup.FX, 1.0f);
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-62").length + 0.2f, () =>
                {
                    m_NoriScript.Activate();
                }).SetId(Instance.GetID());
            }
            else
            {
                AudioController.PlaySound("hp-63", AudioController.StreamGroup.FX, 1.0f);
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-63").length + 0.2f, () =>
                {
                    m_NoriScript.Activate();
                }).SetId(Instance.GetID());
            }
        }

        /// <summary>
        /// Chains two clips before the rice-in-plate step is activated.
        /// </summary>
        public void TakeRice()
        {
            m_CompleteStage[2].SetActive(true);
            StopSound("hp-62", "hp-63");

            AudioController.PlaySound("hp-64", AudioController.StreamGroup.FX, 1.0f);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-64").length + 0.2f, () =>
            {
                AudioController.PlaySound("hp-65", AudioController.StreamGroup.FX, 1.0f);
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-65").length + 0.2f, () =>
                {
                    m_RiceInPlateScript.Activate();
                }).SetId(Instance.GetID());
            }).SetId(Instance.GetID());
        }

        public void KitchenVanOnNori()
        {
            StopSound("hp-64", "hp-65");

            AudioController.PlaySound("hp-66", AudioController.StreamGroup.FX, 1.0f);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-66").length + 0.2f, () =>
            {
                m_KitchenVanScript.Activate(true);
            }).SetId(Instance.GetID());
        }

        /// <summary>
        /// No stage marker is set in this step.
        /// </summary>
        public void TakeFish()
        {
            Debug.Log("12121");
            StopSound("hp-66");

            AudioController.PlaySound("hp-67", AudioController.StreamGroup.FX, 1.0f);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-67").length + 0.2f, () =>
            {
                m_FishScript.Activate();
            }).SetId(Instance.GetID());
        }

        public void TakeCucumber()
        {
            StopSound("hp-67");

            m_CompleteStage[4].SetActive(true);

            AudioController.PlaySound("hp-68", AudioController.StreamGroup.FX, 1.0f);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-68").length + 0.2f, () =>
            {
                m_CucumberScript.Activate();
            }).SetId(Instance.GetID());
        }

        /// <summary>
        /// Chains three clips, each started when the previous one's length plus 0.2 s has passed,
        /// before the mat can be moved up.
        /// </summary>
        public void TurnOffBambuk()
        {
            StopSound("hp-68");

            m_CompleteStage[5].SetActive(true);

            AudioController.PlaySound("hp-69", AudioController.StreamGroup.FX, 1.0f);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-69").length + 0.2f, () =>
            {
                AudioController.PlaySound("hp-70", AudioController.StreamGroup.FX, 1.0f);
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-70").length + 0.2f, () =>
                {
                    AudioController.PlaySound("hp-71", AudioController.StreamGroup.FX, 1.0f);
                    DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-71").length + 0.2f, () =>
                    {
                        m_MoveBambuk.Activate();
                    }).SetId(Instance.GetID());
                }).SetId(Instance.GetID());
            }).SetId(Instance.GetID());
        }


        public void CuttingSushi()
        {
            KillAllTween();
            StopSound("hp-69", "hp-70", "hp-71");
            AudioController.PlaySound("hp-79", AudioController.StreamGroup.FX, 1.0f);

            // Shows the rolls and switches the mask and mat to the default sprite material before
            // the knife is enabled.
            m_RollsForKnife.SetActive(true);
            m_MoveBambuk.HideMask(m_SpriteDefault);
            m_BambukScript.SetMaterial(m_SpriteDefault);

            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-79").length + 0.2f, () =>
            {
                AudioController.PlaySound("hp-80", AudioController.StreamGroup.FX, 1.0f);
                DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-80").length + 0.2f, () =>
                {
                    m_KnifeScript.Activate();
                }).SetId(Instance.GetID());
            }).SetId(Instance.GetID());
        }

        public void MoveRolesToPlate()
        {
            // Nothing in this class sets isTutorial back, not even PlayAgain.
            isTutorial = false;
            AudioController.PlaySound("hp-72", AudioController.StreamGroup.FX, 1.0f);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-72").length + 0.2f, () =>
            {
                m_PlateScript.Activate();
            }).SetId(Instance.GetID());
        }


        public Vector3 GetRollPosition()
        {
            return m_PlateScript.GetPosition();
        }

        /// <summary>
        /// The first three calls raise the counter from 0 to 1, 2 and 3 and show the replay dialog;
        /// the fourth call, with the counter at 3, finishes the scene instead.
        /// </summary>
        public void Dialog()
        {
            if (m_CountRounds < 3)
            {
                m_CountRounds++;
                AudioController.PlaySound("hp-12", AudioController.StreamGroup.FX, 1.0f);
                m_Dialog.SetActive(true);
            }
            else
            {
                FinishScene();
            }
        }

        /// <summary>
        /// TakeBambook only schedules delayed activations, so the Init calls below run before any
        /// mat is activated again.
        /// </summary>
        public void PlayAgain()
        {
            TakeBambook();

            for (int i =0; i<m_TakeBambukScript.Length; i++)
            {
                m_TakeBambukScript[i].Init();
            }
            m_SauceScript.Init();
            m_BambukScript.Init();
            m_CucumberScript.Init();
            m_FishScript.Init();
            m_KitchenVanScript.Init();
            m_NoriScript.Init();
            m_RiceInPlateScript.Init();
            m_MoveBambuk.Init();
            m_KnifeScript.Init();
            m_RiceManager.Init();


            for (int i =0; i < m_CompleteStage.Length; i++)
            {
                m_CompleteStage[i].SetActive(false);
            }

            m_Dialog.SetActive(false);
        }

        /// <summary>
        /// Hides the dialog and switches to Scenes.Dragon after the closing clip plus 0.2 s.
        /// </summary>
        public void FinishScene()
        {
            m_Dialog.SetActive(false);
            AudioController.PlaySound("hp-74", AudioController.StreamGroup.FX, 1.0f);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-74").length + 0.2f, () =>
            {
                SceneLoader.Instance.SwitchToScene(Scenes.Dragon);
            }).SetId(Instance.GetID());
        }
    }
}
