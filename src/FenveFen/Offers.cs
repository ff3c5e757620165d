/*
 * Two offers the offers manager can show on a scene change: a purchase dialogue after certain
 * scenes and a rate-me dialogue after others, each gated by the current stage from DataScript.
 */
using FenveFen.PurchaseDialogue;

namespace FenveFen
{
	public class PurchaseOffer : OffersManager.IOffer
	{
		private readonly Scenes[] purchase_dialogue_after = new Scenes[]
		{ Scenes.House, Scenes.Dishes, Scenes.JapaneseTable, Scenes.Wardrobe, Scenes.BuyingFlowers, Scenes.UnloadingCar, Scenes.Masks };

		public PurchaseOffer() { }

		public bool TryShow(Scenes current_scene, Scenes target_scene)
		{
			for (int i = 0; i < purchase_dialogue_after.Length; i++)
			{
				// Shows the dialogue only when leaving a listed scene, and returns false if the
				// purchase service has no instance.
				if (purchase_dialogue_after[i] == current_scene && ExtraPurchaseMeConditions())
					return (PurchaseMeService.Instance != null) && PurchaseMeService.Instance.ShowPurchaseDialogue(current_scene, target_scene);
			}

			return false;
		}

		public bool IsEmpty()
		{
			return purchase_dialogue_after.Length == 0;
		}

		private bool ExtraPurchaseMeConditions()
		{
			UnityEngine.Debug.Log("11    "+ DataScript.Instance.CurrentStage);
			// Stages 1 to 4 block the dialogue, while stage 0, negative stages and stages of 5 or
			// more allow it.
			if (DataScript.Instance.CurrentStage < 5 && DataScript.Instance.CurrentStage > 0)
			{
				return false;
			}
			UnityEngine.Debug.Log("22    " + DataScript.Instance.CurrentStage);

			return true;
		}
	}

	public class RateMeOffer : OffersManager.IOffer
	{
        private int rate_us_counter;
		private const int rate_us_interval = 3;
		public readonly Scenes[] rate_me_after_end = new Scenes[]
		{ Scenes.MakeFan, Scenes.JapaneseTable };

        public RateMeOffer() { }

		public bool TryShow(Scenes current_scene, Scenes target_scene)
		{
            // The checks are chained with &&, so ShowDialogue runs only when both the scene check
            // and the stage check pass.
            bool success = (CanShowRateMe(current_scene, target_scene) &&
                            ExtraRateMeConditions() &&
                            RateMePlugin.RateMeModule.Instance.ShowDialogue(just_check: true,
                            custom_message: false));

			return success;
		}

		public bool IsEmpty()
		{
			return rate_me_after_end.Length == 0;
		}

		private bool ExtraRateMeConditions()
		{
			// Stage -1 blocks the rate-me dialogue, and any other stage allows it.
			if (DataScript.Instance.CurrentStage == -1)
			{
				return false;
			}

			return true;
		}

		private bool CanShowRateMe(Scenes current_scene, Scenes target_scene)
		{
            // Reloading the same scene never counts as leaving it.
            if (target_scene == current_scene)
                return false;

			for (int i = 0; i < rate_me_after_end.Length; i++)
			{
				if (rate_me_after_end[i] == current_scene)
				{
					return true;
				}
			}

			return false;
		}
	}
}
