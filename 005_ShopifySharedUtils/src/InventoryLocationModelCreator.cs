/*
 * Maps a location object from the Shopify API to a ShopifyInventoryLocation. Id and Name are
 * always converted, and every other key is copied only when its JSON value is not null. A null
 * value therefore leaves that property as the new model holds it. Each key read through .Type must
 * exist in the object, because an absent key gives a null token and reading its Type throws.
 */
namespace ShopifyShared.Utils
{
    using Newtonsoft.Json.Linq;
    using ShopifyShared.Model;
    using System;

    public class InventoryLocationModelCreator
    {
        public static ShopifyInventoryLocation CreateModel(JObject shopifInventoryLocation)
        {
            // Convert gives 0 for an absent id key and an empty string for an absent name key.
            ShopifyInventoryLocation location = new ShopifyInventoryLocation()
            {
                Id      = Convert.ToInt64(shopifInventoryLocation["id"]),
                Name    = Convert.ToString(shopifInventoryLocation["name"])
            };
            // A JSON null here is a token of type Null, not a C# null, which is why Type can be
            // read on it.
            if (shopifInventoryLocation["address1"].Type != JTokenType.Null)
            {
                location.Address1 = Convert.ToString(shopifInventoryLocation["address1"]);
            }
            if (shopifInventoryLocation["address2"].Type != JTokenType.Null)
            {
                location.Address2 = Convert.ToString(shopifInventoryLocation["address2"]);
            }
            if (shopifInventoryLocation["city"].Type != JTokenType.Null)
            {
                location.City = Convert.ToString(shopifInventoryLocation["city"]);
            }
            if (shopifInventoryLocation["zip"].Type != JTokenType.Null)
            {
                location.Zip = Convert.ToString(shopifInventoryLocation["zip"]);
            }
            if (shopifInventoryLocation["province"].Type != JTokenType.Null)
            {
                location.Province = Convert.ToString(shopifInventoryLocation["province"]);
            }
            if (shopifInventoryLocation["country"].Type != JTokenType.Null)
            {
                location.Country = Convert.ToString(shopifInventoryLocation["country"]);
            }
            if (shopifInventoryLocation["phone"].Type != JTokenType.Null)
            {
                location.Phone = Convert.ToString(shopifInventoryLocation["phone"]);
            }
            // The two timestamps go through Convert.ToDateTime, so when they are not null they
            // must hold a date value or text that reads as a date.
            if (shopifInventoryLocation["created_at"].Type != JTokenType.Null)
            {
                location.Created_at = Convert.ToDateTime(shopifInventoryLocation["created_at"]);
            }
            if (shopifInventoryLocation["updated_at"].Type != JTokenType.Null)
            {
                location.Updated_at = Convert.ToDateTime(shopifInventoryLocation["updated_at"]);
            }
            if (shopifInventoryLocation["country_code"].Type != JTokenType.Null)
            {
                location.Country_code = Convert.ToString(shopifInventoryLocation["country_code"]);
            }
            if (shopifInventoryLocation["country_name"].Type != JTokenType.Null)
            {
                location.Country_name = Convert.ToString(shopifInventoryLocation["country_name"]);
            }
            if (shopifInventoryLocation["province_code"].Type != JTokenType.Null)
            {
                location.Province_code = Convert.ToString(shopifInventoryLocation["province_code"]);
            }
            // legacy and active go through Convert.ToBoolean, so a JSON true or false sets the
            // flag and a JSON null skips it.
            if (shopifInventoryLocation["legacy"].Type != JTokenType.Null)
            {
                location.Legacy = Convert.ToBoolean(shopifInventoryLocation["legacy"]);
            }
            if (shopifInventoryLocation["active"].Type != JTokenType.Null)
            {
                location.Active = Convert.ToBoolean(shopifInventoryLocation["active"]);
            }
            if (shopifInventoryLocation["admin_graphql_api_id"].Type != JTokenType.Null)
            {
                location.Admin_graphql_api_id = Convert.ToString(shopifInventoryLocation["admin_graphql_api_id"]);
            }
            return location;
        }
    }
}
