/*
 * Shows the current language's icon on this object's Image and swaps it on each
 * Languages.OnLangChange while enabled. ParseIcons matches the sprites in lang_array to languages
 * by name. That map feeds the icon lookup and also the SpawnAllToggles context-menu command, which
 * rebuilds one toggle per mapped language under toggles_parrent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace FenveFen {
    /// <summary>
    /// Simple tongle buttons adapter.
    /// Starts listening to language change event and update button icon
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class LangButton: MonoBehaviour
    {
        // Icon for buttons. file name must be as a languge name
        public Sprite[] lang_array;

        /// <summary>
        /// Maps each language to the index of its sprite in lang_array. Null entries are skipped
        /// but still use up an index, so each stored index matches the sprite's position in the
        /// array.
        /// </summary>
        Dictionary<Languages.Language, int> lang_icons;
        Image img;

        public Transform toggles_parrent;
        public GameObject toggle_prefab;

        [ContextMenu("SpawnAllToggles")]
        void SpawnToggles()
        {
            if(toggles_parrent != null && toggle_prefab!=null)
            {
                // In the editor Awake may not have run yet, so the map is built on demand.
                if (lang_icons == null)
                {
                    ParseIcons();
                }

                // DestroyImmediate, since Destroy is not allowed outside play mode.
                for (int i = toggles_parrent.childCount - 1; i >= 0; i--)
                {
                    DestroyImmediate(toggles_parrent.GetChild(i).gameObject);
                }
                var g = toggles_parrent.GetComponent<ToggleGroup>();
                // Each new toggle is named after its language and gets that language's sprite on
                // an Image target graphic. Its LangToggle is bound to the language, and it joins
                // the parent's ToggleGroup when there is one.
                foreach (var l in lang_icons)
                {
                    var t = Instantiate(toggle_prefab);
                    t.name = l.Key.ToString();

                    t.transform.SetParent(toggles_parrent);
                    t.transform.localScale = Vector3.one;

                    var toggle = t.GetComponent<Toggle>();
                    if (toggle != null)
                    {
                        var tgt = toggle.targetGraphic as Image;
                        if (tgt != null)
                        {
                            tgt.sprite = GetLangSprite(l.Key);
                        }
                        var lt = t.GetComponent<LangToggle>();
                        if (lt != null)
                        {
                            lt.lang = l.Key;
                        }
                        if (g != null)
                        {
                            toggle.group = g;
                        }
                    }
                }
            }
        }

        void Awake()
        {
            img = GetComponent<Image>();
            ParseIcons();
        }

        void ParseIcons()
        {
            lang_icons = new Dictionary<Languages.Language, int>();
            for (int i = 0; i < lang_array.Length; i++)
            {
                if (lang_array[i] != null)
                {
                    // Enum.Parse needs the sprite's name to match a Language member name exactly
                    // and throws if it does not. When a language repeats, the first sprite is kept
                    // and later ones are only logged.
                    var key = (Languages.Language)Enum.Parse(typeof(Languages.Language), lang_array[i].name);
                    if (!lang_icons.ContainsKey(key))
                    {
                        lang_icons.Add(key, i);
                    }
                    else
                    {
                        Debug.Log("Key duplicate " + key.ToString() + " icon name : " + lang_array[i].name);
                    }
                }
            }
        }

        void OnEnable()
        {
            var lang = Languages.GetLanguage();
            // The current icon is applied before subscribing, so the button is correct even if no
            // change event ever fires.
            SetSprite(lang);
            Languages.OnLangChange += SetSprite;
        }

        void OnDisable()
        {
            Languages.OnLangChange -= SetSprite;
        }

        void SetSprite(Languages.Language lang)
        {
            if (lang_icons.ContainsKey(lang))
            {
                img.sprite = GetLangSprite(lang);
            }
        }

        /// <summary>
        /// Returns null and logs when the language has no sprite. SetSprite checks the map first,
        /// so in that case the icon already shown stays unchanged.
        /// </summary>
        Sprite GetLangSprite(Languages.Language lang)
        {
            Sprite spr = null;
            if (lang_icons.ContainsKey(lang))
            {
                spr = lang_array[lang_icons[lang]];
            }
            if (spr == null)
            {
                Debug.Log("No lang icon for " + lang);
            }
            return spr;
        }
    }
}
