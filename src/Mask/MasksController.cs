/*
 * Runs a mask-choosing sequence over several Spine characters. Start builds a visiting order that
 * begins with character 3 and then shuffles the rest. It shades every other character and slides
 * in the top panel, enabling the mask buttons once the panel arrives. Each SetMask call stores the
 * chosen mask for the current character in DataScript, fades that character out and fades the next
 * one in. A DoColor coroutine copies the mask sprite's tweened colour onto the character's
 * skeleton slots each frame. m_IndexCurrentCharacter is shared by SetMask, its tween callbacks and
 * DoColor. After the last character, ChoiceMask lights everyone, plays a voice line, advances
 * CurrentStage and loads the Map scene.
 */
using DG.Tweening;
using FenveFen;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Callano;

namespace Mask
{
    public class MasksController : BaseSceneController
    {
        #region Public variables
        /// <summary>
        /// Assigned in Start; the mask buttons and every tween ID call go through it, so nothing
        /// may use it before Start runs.
        /// </summary>
        public static MasksController Instance;
        #endregion

        #region Inspector variables
        [SerializeField]
        GameObject TopPanel;
        [SerializeField]
        MaskButtonScript[] m_MaskButtonScript;
        [SerializeField]
        SpriteRenderer[] m_CharacterMask;
        [SerializeField]
        SkeletonAnimation[] m_Characters;
        [SerializeField]
        SkeletonAnimation[] m_Veers;
        [SerializeField]
        SpriteRenderer[] m_Lights;
        [SerializeField]
        SpriteRenderer[] m_Cups;
        [SerializeField]
        Transform m_TopPanelMovePosition;
        [SerializeField]
        GameObject m_ChoiceButton;
        [SerializeField]
        SpriteRenderer m_Ikebana;
        #endregion

        #region Private variables
        int m_MaskID = 0;
        int m_IndexCurrentCharacter = 0;
        /// <summary>
        /// Holds character indices in visiting order. Entry 0 is always 3, so at least four
        /// characters are needed.
        /// </summary>
        List<int> m_CharacterOrder;
        float time = 0.5f;
        /// <summary>
        /// Shade applied to inactive characters and fans, and the colour a chosen mask fades to.
        /// </summary>
        Color shadow = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1f);
        #endregion

        #region Methods

        private void Start()
        {
            Instance = this;
            m_Ikebana.sprite = DataScript.Instance.GetIkebana(-1);

            for (int i = 0; i < m_Cups.Length; i++)
            {
                m_Cups[i].sprite = DataScript.Instance.GetCup(-1);
            }

            m_CharacterOrder = new List<int>();

            m_CharacterOrder.Add(3);
            List<int> rest = new List<int>();
            for (int i = 0; i < m_Characters.Length; i++)
            {
                if (!m_CharacterOrder.Contains(i))
                {
                    rest.Add(i);
                }
            }

            int count = rest.Count;
            int index;
            // Draw-without-replacement shuffle: with 5 characters, rest holds 0,1,2,4 and each pass
            // moves one random entry into the order.
            for (int i = 0; i < count; i++)
            {
                // The int overload of Random.Range excludes the maximum, so the index always falls
                // inside rest.
                index = UnityEngine.Random.Range(0, rest.Count);
                m_CharacterOrder.Add(rest[index]);
                rest.RemoveAt(index);
            }

            m_IndexCurrentCharacter = 0;

            for (int i = 0; i < m_Characters.Length; i++)
            {
                Debug.Log(m_CharacterOrder[i]);
                if (m_Characters[i].state == null)
                {
                    m_Characters[i].Initialize(false);
                }

                // The skin name is the character's GameObject name followed by the kimono ID; for
                // example, "Girl" with KimonoId 2 gives "Girl2".
                m_Characters[i].Skeleton.SetSkin($"{m_Characters[i].name}{DataScript.Instance.KimonoId}");

                Utils.SetAnimationAtRandomFrame(m_Characters[i].state, 0, "Idle", true);

                // Only the first character in the order starts unshaded.
                if (i != m_CharacterOrder[0])
                {
                    for (int j = 0; j < m_Characters[i].skeleton.slots.Items.Length; j++)
                    {
                        m_Characters[i].skeleton.slots.Items[j].SetColor(shadow);
                    }
                }
            }

            for (int i = 0; i < m_Veers.Length; i++)
            {
                if (m_Veers[i].state == null)
                {
                    m_Veers[i].Initialize(false);
                }
                for (int j = 0; j < m_Veers[i].skeleton.slots.Items.Length; j++)
                {
                    m_Veers[i].skeleton.slots.Items[j].SetColor(shadow);
                }
            }

            // Characters 0 and 2 lose their WeaponR attachment and idle with "Idle4". DoColor
            // tints fan 0 with character 0 and fan 1 with character 2.
            m_Characters[0].skeleton.SetAttachment("WeaponR", null);
            m_Characters[2].skeleton.SetAttachment("WeaponR", null);
            Utils.SetAnimationAtRandomFrame(m_Characters[0].state, 0, "Idle4", true);
            Utils.SetAnimationAtRandomFrame(m_Characters[2].state, 0, "Idle4", true);

            for (int i = 0; i < m_CharacterMask.Length; i++)
            {
                m_CharacterMask[i].sprite = null;
                // Each mask sorts one above its character and sits slightly forward in z, so it
                // draws over the face.
                m_CharacterMask[i].sortingOrder = m_Characters[i].GetComponent<Renderer>().sortingOrder + 1;
                m_CharacterMask[i].transform.localPosition = new Vector3(
                    m_CharacterMask[i].transform.localPosition.x,
                    m_CharacterMask[i].transform.localPosition.y,
                    -0.001f);
            }

            m_ChoiceButton.SetActive(false);

            m_Lights[m_CharacterOrder[0]].gameObject.SetActive(true);

            AudioController.PlaySound("hp-77", AudioController.StreamGroup.FX, 1f, false, 1f);
            // "Mouth" runs on track 1 over the Idle on track 0 for the length of the voice clip
            // plus 0.2 s. It is then cleared, leaving Idle visible.
            m_Characters[m_CharacterOrder[0]].state.SetAnimation(1, "Mouth", true);
            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-77").length + 0.2f,
                () =>
                {
                    m_Characters[m_CharacterOrder[0]].state.SetEmptyAnimation(1, 0f);
                }, true).SetId(MasksController.Instance.GetID());

            AudioController.PlaySound("fx-22", AudioController.StreamGroup.FX, 1f, false, 1f);
            DOVirtual.DelayedCall(0.1f,
                () =>
                {
                    // The buttons are activated only when the panel finishes its 0.6 s move, so no
                    // mask can be picked before the panel arrives.
                    TopPanel.transform.DOLocalMove(m_TopPanelMovePosition.localPosition, 0.6f)
                    .OnComplete(() =>
                    {
                        for (int i = 0; i < m_MaskButtonScript.Length; i++)
                        {
                            m_MaskButtonScript[i].Activate();
                        }
                    }).SetId(MasksController.Instance.GetID());
                }, true).SetId(MasksController.Instance.GetID());
        }

        public void SetMask(int index)
        {
            // With 5 characters, "fx-25" plays for indices 0 to 3 but not for the last pick, where
            // ChoiceMask plays its own voice line instead.
            if (m_IndexCurrentCharacter + 1 < m_Characters.Length)
            {
                AudioController.PlaySound("fx-25", AudioController.StreamGroup.FX, 1f, false, 1f);
            }

            for (int i = 0; i < m_MaskButtonScript.Length; i++)
            {
                m_MaskButtonScript[i].Deactivate();
            }
            m_MaskID = index;

            // The mask is stored against the character's own index, not its position in the
            // visiting order.
            DataScript.Instance.SetMask(m_CharacterOrder[m_IndexCurrentCharacter], m_MaskID);
            
            m_CharacterMask[m_CharacterOrder[m_IndexCurrentCharacter]].sprite = DataScript.Instance.GetMaskSprite(m_MaskID);

            Coroutine changeColor = StartCoroutine(DoColor(m_CharacterMask[m_CharacterOrder[m_IndexCurrentCharacter]]));

            m_Lights[m_CharacterOrder[m_IndexCurrentCharacter]].DOColor(Color.clear, time)
                    .SetId(MasksController.Instance.GetID());

            // The light fades to clear while the mask darkens to the shade over `time`, and
            // DoColor carries that darkening onto the skeleton.
            m_CharacterMask[m_CharacterOrder[m_IndexCurrentCharacter]].DOColor(shadow, time)
                .SetId(MasksController.Instance.GetID())
                .OnComplete(() =>
                {
                    // The coroutine must stop before the index advances. Otherwise DoColor would
                    // read the new index and tint the next character with this mask's colour.
                    StopCoroutine(changeColor);
                    m_IndexCurrentCharacter++;
                    if (m_IndexCurrentCharacter < m_Characters.Length)
                    {
                        m_Lights[m_CharacterOrder[m_IndexCurrentCharacter]].gameObject.SetActive(true);
                        m_Lights[m_CharacterOrder[m_IndexCurrentCharacter]].color = Color.clear;
                        // The next mask starts at the shade and tweens to white, so the next
                        // character brightens in step through DoColor.
                        m_CharacterMask[m_CharacterOrder[m_IndexCurrentCharacter]].color = shadow;
                        m_CharacterMask[m_CharacterOrder[m_IndexCurrentCharacter]].DOColor(Color.white, time)
                            .SetId(MasksController.Instance.GetID());
                        
                        // Reassigning the captured local means the StopCoroutine in the inner
                        // callback stops this new coroutine, not the finished one.
                        changeColor = StartCoroutine(DoColor(m_CharacterMask[m_CharacterOrder[m_IndexCurrentCharacter]]));

                        m_Lights[m_CharacterOrder[m_IndexCurrentCharacter]].DOColor(Color.white, time)
                            .SetId(MasksController.Instance.GetID())
                            .OnComplete(() =>
                            {
                                StopCoroutine(changeColor);
                                for (int i = 0; i < m_MaskButtonScript.Length; i++)
                                {
                                    m_MaskButtonScript[i].Activate();
                                }
                            });
                    }
                    else
                    {
                                ChoiceMask();
                    }
                });
        }

        /// <summary>
        /// Loops until stopped, re-reading m_IndexCurrentCharacter on every pass, so whichever
        /// character is current receives spriteRenderer's colour. Waiting for the end of the frame
        /// applies the colour after that frame's tween updates.
        /// </summary>
        IEnumerator DoColor(SpriteRenderer spriteRenderer)
        {
            while (true)
            {
                for (int i = 0; i < m_Characters[m_CharacterOrder[m_IndexCurrentCharacter]].skeleton.slots.Items.Length; i++)
                {
                    m_Characters[m_CharacterOrder[m_IndexCurrentCharacter]].skeleton.slots.Items[i].SetColor(spriteRenderer.color);
                }

                if (m_CharacterOrder[m_IndexCurrentCharacter] == 0)
                {
                    for (int j = 0; j < m_Veers[0].skeleton.slots.Items.Length; j++)
                    {
                        m_Veers[0].skeleton.slots.Items[j].SetColor(spriteRenderer.color);
                    }
                }
                else if (m_CharacterOrder[m_IndexCurrentCharacter] == 2)
                {
                    for (int j = 0; j < m_Veers[1].skeleton.slots.Items.Length; j++)
                    {
                        m_Veers[1].skeleton.slots.Items[j].SetColor(spriteRenderer.color);
                    }
                }

                yield return new WaitForEndOfFrame();
            }
        }

        public void ChoiceMask()
        {
            // Ends the sequence: buttons are disabled, and every light and mask is set fully
            // white, undoing the shading left by each pick.
            m_ChoiceButton.SetActive(false);

            for (int i = 0; i < m_MaskButtonScript.Length; i++)
            {
                m_MaskButtonScript[i].Deactivate();
            }
            for (int i = 0; i < m_Lights.Length; i++)
            {
                m_Lights[m_CharacterOrder[i]].gameObject.SetActive(true);
                m_Lights[m_CharacterOrder[i]].color = Color.white;
                m_CharacterMask[m_CharacterOrder[i]].color = Color.white;
            }

            AudioController.PlaySound("hp-78", AudioController.StreamGroup.FX, 1f, false, 1f);

            DOVirtual.DelayedCall(LanguageAudio.GetSoundByName("hp-78").length + 0.2f,
                () =>
                {
                    // CurrentStage is incremented only after the voice line plus 0.2 s, right
                    // before the Map scene loads.
                    DataScript.Instance.CurrentStage++;
                    SceneLoader.Instance.SwitchToScene(
                        Scenes.Map,
                        SceneLoader.TransitionMethod.Default,
                        -1f);
                }, true).SetId(MasksController.Instance.GetID());
        }

        #endregion
    }
}
