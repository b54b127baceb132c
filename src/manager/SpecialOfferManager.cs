/*
 * Keeps the user's special offers as a process-wide singleton. Init fills the offer list from
 * parsed JSON, makes the first offer current and starts a timer. Each time that timer completes,
 * every offer's EndDate is reduced by one.
 */
using System.Collections;
using System.Collections.Generic;
using data;
using util;

namespace manager
{
    public class SpecialOfferManager
    {
        private static SpecialOfferManager instance = null;

        public string currOfferSku;

        public OfferData currOfferData;
        public IList<OfferData> offerDataList = new List<OfferData>();
        public Timer offerTimer;

        public static SpecialOfferManager GetInstance()
        {
            if (instance == null)
            {
                instance = new SpecialOfferManager();
            }
            return instance;
        }

        /// <summary>
        /// Offers are appended to the existing list, so a second call adds them again.
        /// </summary>
        public void Init(object userOffersJson)
        {
            // The input must be a List<object> whose items are IDictionary, or the casts throw.
            IList<object> offersJson = (List<object>) userOffersJson;
            for (int offerIndex = 0; offerIndex < offersJson.Count; offerIndex++)
            {
                offerDataList.Add(new OfferData((IDictionary) offersJson[offerIndex]));
            }

            if (OfferExists())
            {
                // The first offer in received order becomes current, and its reward SKU is stored.
                currOfferData = offerDataList[0];
                currOfferSku = currOfferData.rewardData.Sku;
                SetOffersTimer();
            }
        }

        public bool OfferExists()
        {
            return offerDataList != null && offerDataList.Count != 0;
        }

        public void SetOffersTimer()
        {
            offerTimer = new Timer(1, true, true);
            offerTimer.completeTimerHandler += OnOffersTimerComplete;
        }

        public void OnOffersTimerComplete()
        {
            // Each completion lowers every offer's EndDate by 1, whether it is current or not.
            for (int offerIndex = 0; offerIndex < offerDataList.Count; offerIndex++)
            {
                offerDataList[offerIndex].EndDate -= 1;
            }
        }
    }
}
