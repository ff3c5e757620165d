/*
 * Serves as a base view component for promo buttons: on a mobile platform it loads the icon-ready
 * items from PromoModule, listens for new ones, and registers itself with ExternalLinksManager.
 * ReorderItems builds items_order, a list of indexes into items in which heavier items appear
 * several times, spread out. Visibility is controlled through the transform's scale, and
 * subclasses draw the buttons by overriding RefreshUI.
 */
using FenveFen;
using System.Collections.Generic;
using PromoPlugin;
using UnityEngine;

namespace PromoPlugin
{
    public class PromoUI : MonoBehaviour, IExternalLink, IExternalLinkView, IExternalLinkBuilder
    {
        /// <summary>
        /// Found on the object or added in Awake.
        /// </summary>
        protected CanvasGroup canvas_group;

        protected bool is_initialized;

        public int max_buttons_to_show = 10;

        /// <summary>
        /// Fraction of the item count that sets the most times one item may repeat in items_order.
        /// </summary>
        public float weight_scale = 0.25f;

        protected List<PackageData> items = new List<PackageData>();

        protected List<int> items_order = new List<int>();

        /// <summary>
        /// Scale recorded in Awake so HidePromo can restore it after hiding with a zero scale.
        /// </summary>
        private Vector3 own_scale = Vector3.one;

        public bool IsStatic => true;

        protected virtual void Awake()
        {
            is_initialized = false;
            own_scale = base.transform.localScale;
            canvas_group = GetComponent<CanvasGroup>();
            if (canvas_group == null)
            {
                canvas_group = base.gameObject.AddComponent<CanvasGroup>();
            }
            Canvas canvas = GetComponentInParent<Canvas>();
            if (canvas != null)
            {
                canvas.pixelPerfect = false;
            }
            // Starts hidden; the promo appears only when Show(true) is called.
            HidePromo(hide: true);
        }

        protected virtual void OnEnable()
        {
            if (ServiceUtils.IsMobilePlatform())
            {
                // Init pulls items that are already available before Subscribe, so packages
                // announced later arrive through the event.
                Init();
                Subscribe();
                CreateLink();
            }
            else
            {
                // Off a mobile platform the object deactivates itself, and OnDisable then skips
                // the unsubscribe and link removal.
                base.gameObject.SetActive(value: false);
            }
        }

        protected virtual void OnDisable()
        {
            if (ServiceUtils.IsMobilePlatform())
            {
                Unsubscribe();
                DestroyLink();
            }
        }

        protected virtual void OnPackageReceived(PackageData data)
        {
            // Skips a package already in the list, then rebuilds items_order; RefreshUI is not
            // called here.
            if (!items.Contains(data))
            {
                items.Add(data);
                ReorderItems();
            }
        }

        private void Subscribe()
        {
            PromoModule.OnPackageReceived += OnPackageReceived;
        }

        private void Unsubscribe()
        {
            PromoModule.OnPackageReceived -= OnPackageReceived;
        }

        protected void HidePromo(bool hide)
        {
            // Hides with a zero scale rather than deactivating, so OnEnable and OnDisable do not
            // run again.
            base.transform.localScale = (hide ? Vector3.zero : own_scale);
        }

        private void Init()
        {
            items.Clear();
            // Without a PromoModule in the scene, items stays empty and nothing is drawn.
            if (PromoModule.Instance != null)
            {
                items.AddRange(PromoModule.Instance.GetPromoItems(max_buttons_to_show));
            }
            else
            {
                Debug.LogError("PromoModule: PromoModule is not present on the scene");
                return;
            }
            if (items.Count > 0)
            {
                ReorderItems();
                RefreshUI();
                if (PromoModule.debug)
                {
                    PrintPromoSet(items);
                }
            }
        }

        /// <summary>
        /// Empty hook that subclasses override to draw items in items_order order.
        /// </summary>
        protected virtual void RefreshUI()
        {
        }

        /// <summary>
        /// Index is a position in items_order, not in items.
        /// </summary>
        private PackageData GetItem(int index)
        {
            return items[items_order[index]];
        }

        private void ReorderItems()
        {
            items_order.Clear();
            float max_weight = float.MinValue;
            float min_weight = float.MaxValue;
            List<int> repeat_counts = new List<int>();
            for (int i = 0; i < items.Count; i++)
            {
                float app_weight = items[i].app_weight;
                if (app_weight > max_weight)
                {
                    max_weight = app_weight;
                }
                if (app_weight < min_weight)
                {
                    min_weight = app_weight;
                }
            }
            // Ceiling of count times weight_scale. With 4 items and 0.25 this is 1, so nothing
            // repeats; with 8 items it is 2.
            int max_repeats = Mathf.CeilToInt(items.Count * weight_scale);
            for (int j = 0; j < items.Count; j++)
            {
                // Repeats scale with weight relative to the heaviest item, clamped to at least 1
                // and at most max_repeats. With max_repeats 2, weights 10 and 4 give ceil(2) = 2
                // and ceil(0.8) = 1.
                int repeat_count = Mathf.CeilToInt(Mathf.Clamp(items[j].app_weight / max_weight * max_repeats, 1f, max_repeats));
                repeat_counts.Add(repeat_count);
            }
            for (int k = 0; k < items.Count; k++)
            {
                items_order.Add(k);
            }
            for (int l = 0; l < repeat_counts.Count; l++)
            {
                if (repeat_counts[l] <= 1)
                {
                    continue;
                }
                // Spacing comes from the list length at that moment, which grows with each insert.
                // For example, 8 entries and 2 repeats give spacing 4.
                int spacing = Mathf.FloorToInt(items_order.Count / repeat_counts[l]);
                int first_index = items_order.FindIndex((int X) => X == l);
                if (first_index >= 0)
                {
                    for (int m = 0; m < repeat_counts[l] - 1; m++)
                    {
                        // Extra copies go at intervals after the first occurrence, wrapping round
                        // the list. For item 0 in 0..7 with spacing 4, the copy is inserted at
                        // position 4, giving 0,1,2,3,0,4,5,6,7.
                        int insert_index = (first_index + (m + 1) * spacing + m) % items_order.Count;
                        items_order.Insert(insert_index, l);
                    }
                }
                else
                {
                    Debug.LogError("PromoModule: " + items[l].app_bundle + " not found in repeatings");
                }
            }
            if (PromoModule.debug)
            {
                string text = "Repeatings:";
                for (int n = 0; n < items_order.Count; n++)
                {
                    text = text + "\n" + GetItem(n).app_bundle;
                }
                Debug.Log("PromoModule: " + text);
            }
        }

        private void PrintPromoSet(List<PackageData> set)
        {
            string text = "PromoUI GetItems(), received items " + items.Count + "\n";
            for (int i = 0; i < set.Count; i++)
            {
                text = text + "| " + set[i].app_bundle + " | " + set[i].app_alias + " | " + set[i].app_name + "|\n";
            }
            Debug.Log("PromoModule: " + text);
        }

        public void Show(bool param)
        {
            HidePromo(!param);
        }

        /// <summary>
        /// Adds this component to ExternalLinksManager while enabled; DestroyLink removes it on
        /// disable.
        /// </summary>
        public void CreateLink()
        {
            ExternalLinksManager.Instance.AddLink(this);
        }

        public void DestroyLink()
        {
            ExternalLinksManager.Instance.DeleteLink(this);
        }
    }
}
