/*
 * Turns a shop-sections API response into EtsyShopSection objects, one for each element of its
 * "results" array, each property storing its value through SetNotifyingProperty from BaseDOType.
 * The caller supplies the owning shop id, which is not read from the JSON.
 */
using System.Collections.Generic;
using Common.DataObject;
using Newtonsoft.Json.Linq;

namespace EtsyAPIManager.Model
{
    public class EtsyShopSection : BaseDOType
    {
        /// <summary>
        /// Model Private Variables
        /// </summary>
        private long _shopSectionId;
        private long _shopId;
        private string _title;
        private long? _rank;
        private long? _userId;
        private long? _activeListingCount;

        /// <summary>
        /// Model Public Properties
        /// </summary>
        public long ShopSectionId
        {
            get { return _shopSectionId; }
            set { SetNotifyingProperty(ref _shopSectionId, value); }
        }
        public long ShopId
        {
            get { return _shopId; }
            set { SetNotifyingProperty(ref _shopId, value); }
        }
        public string Title
        {
            get { return _title; }
            set { SetNotifyingProperty(ref _title, value); }
        }
        public long? Rank
        {
            get { return _rank; }
            set { SetNotifyingProperty(ref _rank, value); }
        }
        public long? UserId
        {
            get { return _userId; }
            set { SetNotifyingProperty(ref _userId, value); }
        }
        public long? ActiveListingCount
        {
            get { return _activeListingCount; }
            set { SetNotifyingProperty(ref _activeListingCount, value); }
        }

        // Model Data Parser
        public static List<EtsyShopSection> CreateFromApiResponse(long shop_id, JObject response)
        {
            // The response must hold a "results" array, and an empty one yields an empty list.
            // shop_section_id uses a non-nullable cast and throws when it is absent, while rank,
            // user_id and active_listing_count become null.
            JArray results = (JArray)response["results"];
            List<EtsyShopSection> items = new List<EtsyShopSection>();
            foreach (JObject item in results)
            {
                // ShopId is copied from the shop_id argument into every section, so calling with
                // 42 gives each returned item ShopId 42.
                EtsyShopSection sect = new EtsyShopSection
                {
                    ShopSectionId = (long)item["shop_section_id"],
                    ShopId = shop_id,
                    Title = (string)item["title"],
                    Rank = (long?)item["rank"],
                    UserId = (long?)item["user_id"],
                    ActiveListingCount = (long?)item["active_listing_count"]
                };
                items.Add(sect);
            }

            return items;
        }
    }
}
