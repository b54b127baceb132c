using System.Collections;
using util;

namespace data
{
    /// <summary>
    /// A special offer of the user; EndDate holds the seconds left and is counted down by
    /// SpecialOfferManager.
    /// </summary>
    public class OfferData
    {
        public string UserOfferId;
        public string Name;
        public string Description;
        public int EndDate;
        public OfferRewardData rewardData;

        public OfferData(IDictionary offerJson)
        {
            UserOfferId = Util.OptString(offerJson, "user_offer_id");
            Name = Util.OptString(offerJson, "name", string.Empty);
            Description = Util.OptString(offerJson, "description", string.Empty);
            EndDate = Util.OptInt(offerJson, "end_date");
            rewardData = new OfferRewardData((IDictionary)offerJson["reward"]);
        }
    }
}
