/*
 * Builds the managers root. Every component here sits on one root object or on its children: the
 * data lists of sprites, the scene loader with its fade, the tutorial with its finger skeleton,
 * input, links, promo and analytics. The Dialogue helper builds the two outward dialogues, and
 * Build then adds the rate dialogue's messages and its Rate button.
 */
using FenveFen;
using FenveFen.PurchaseDialogue;
using RateMePlugin;
using PromoPlugin;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    /// <summary>
    /// The managers, on one root kept across loads.
    /// </summary>
    public static class InitScene
    {
        public static void Build()
        {
            GameObject root = Kit.Obj("Managers");
            root.AddComponent<Initialiser>();
            DataScript data = root.AddComponent<DataScript>();
            Kit.Set(data, "m_ListOfMask", Kit.Sprites("Mask", 10));
            Kit.Set(data, "m_ListOfIkebana", Kit.Sprites("Ikebana", 4));
            Kit.Set(data, "m_ListOfCups", Kit.Sprites("Cup", 10));
            Kit.Set(data, "m_ListOfDishes", Kit.Sprites("Dish", 10));
            Kit.Set(data, "m_ListOfKimonos", Kit.Sprites("Kimono", 8));
            Kit.Set(root.AddComponent<SceneLoader>(), "m_Fade", Kit.Obj("Fade", root.transform).AddComponent<CanvasGroup>());
            TutorialManager tutorial = root.AddComponent<TutorialManager>();
            var finger = Kit.Skeleton("Finger", root.transform);
            // The finger skeleton is deactivated right after creation, so the tutorial receives an
            // inactive object.
            finger.gameObject.SetActive(false);
            Kit.Set(tutorial, "m_Finger", finger);
            root.AddComponent<KeyListener>();
            root.AddComponent<ExternalLinksManager>();
            root.AddComponent<PromoModule>();
            root.AddComponent<GoogleAnalytics>();
            Dialogue<PurchaseMeService>(root, "PurchaseDialogue");
            RateMeModule rateMe = Dialogue<RateMeModule>(root, "RateMeDialogue");
            // These children hang under rateMe.pannel, so they depend on Dialogue having set
            // pannel first.
            Kit.Set(rateMe, "m_Message", Kit.Obj("Message", rateMe.pannel));
            Kit.Set(rateMe, "m_CustomMessage", Kit.Obj("CustomMessage", rateMe.pannel));
            Kit.Obj("Rate", rateMe.pannel).AddComponent<Button>().onClick.AddListener(rateMe.Rate);
        }

        /// <summary>
        /// A dialogue that leads out of the game: its panel and the blocker that closes it.
        /// </summary>
        static T Dialogue<T>(GameObject root, string name) where T : DialoguePanel
        {
            // The service object takes the name plus "Service", with the panel and blocker as its
            // children. For example, "RateMeDialogue" gives RateMeDialogueService holding
            // RateMeDialogue and Blocker. The flag on external links is set for every dialogue
            // built here.
            T dialogue = Kit.Obj(name + "Service", root.transform).AddComponent<T>();
            dialogue.pannel = Kit.Obj(name, dialogue.transform).AddComponent<RectTransform>();
            dialogue.blocker = Kit.Obj("Blocker", dialogue.transform).AddComponent<CanvasBlocker>().gameObject;
            dialogue.contains_external_links = true;
            return dialogue;
        }
    }
}
