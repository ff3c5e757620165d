/*
 * Keeps the registered offers and, on a scene change, shows at most one of them. Either the first
 * offer that accepts in list order is shown, or, with use_qeue set, only the offer whose turn it
 * is, with the turn moving on when that offer is shown.
 */
using System.Collections.Generic;

using UnityEngine;

namespace FenveFen
{
	public static class OffersManager
	{
        public interface IOffer
		{
			bool TryShow(Scenes current_scene, Scenes target_scene);

			bool IsEmpty();
        }

        public static bool use_qeue;

		private static List<IOffer> offers;
        private static int current_offer;

        static OffersManager()
		{
			// The purchase offer is registered before the rate-me offer, which gives it priority
			// in list order.
			offers = new List<IOffer>(3);

			PurchaseOffer purchase_offer = new PurchaseOffer();
			if (purchase_offer.IsEmpty() == false)
				offers.Add(purchase_offer);

			RateMeOffer rate_me_offer = new RateMeOffer();
			if (rate_me_offer.IsEmpty() == false)
				offers.Add(rate_me_offer);
		}

		public static void AddOffer(IOffer offer)
		{
			// The same offer object is not added twice.
			if (offers.Contains(offer) == false)
			{
				offers.Add(offer);
			}
		}

		public static bool ShowOffers(Scenes current_scene, Scenes target_scene)
		{
			if (offers.Count == 0)
				return false;

            if (use_qeue == false)
            {
                for (int offer_index = 0; offer_index < offers.Count; ++offer_index)
                {
                    if (offers[offer_index].TryShow(current_scene, target_scene) == true)
                        return true;
                }
                return false;
            }
            else
            {
                return ShowOfferFromQueue(current_scene, target_scene);
            }
		}

        private static bool ShowOfferFromQueue(Scenes current_scene, Scenes target_scene)
        {
            bool shown = offers[current_offer].TryShow(current_scene, target_scene);
            // If the current offer declines, the turn stays with it and it is asked again next
            // time.
            if (shown == true)
                NextOffer();
            return shown;
        }

        public static void NextOffer()
        {
            // Wraps around, so with two offers the turns go 0, 1, 0.
            current_offer = (current_offer + 1) % offers.Count;
        }
	}
}
