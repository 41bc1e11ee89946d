namespace ShopifyShared.Utils
{
    using Newtonsoft.Json.Linq;
    using ShopifyShared.Model;
    using System;

    public class InventoryLevelCreator
    {
        /// <summary>
        /// Convert turns a missing value into 0, DateTime.MinValue or an empty string, with no
        /// exception. An untracked item's available comes as an explicit null and reads as 0.
        /// </summary>
        public static ShopifyInventoryLevel CreateModel(JObject inventoryLevel)
        {
            ShopifyInventoryLevel model = new ShopifyInventoryLevel()
            {
                InventoryItemId     = Convert.ToInt64(inventoryLevel["inventory_item_id"]),
                LocationId          = Convert.ToInt64(inventoryLevel["location_id"]),
                Available           = (long?)inventoryLevel["available"] ?? 0,
                UpdatedAt           = Convert.ToDateTime(inventoryLevel["updated_at"]),
                AdminGraphqlApiId   = Convert.ToString(inventoryLevel["admin_graphql_api_id"])
            };
            return model;
        }
    }
}
