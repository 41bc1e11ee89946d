/*
 * Maps a Shopify location JSON object to a ShopifyLocation through explicit JToken casts. The
 * string and nullable date casts give null for an absent or null key, while active and legacy are
 * cast to bool and need a value. id is cast to string, so a numeric id arrives as its digits.
 */
namespace ShopifyShared.Utils
{
    using Newtonsoft.Json.Linq;
    using ShopifyShared.Model;
    using System;

    public static class LocationModelCreator
    {
        public static ShopifyLocation CreateModel(JObject variant)
        {
            ShopifyLocation location;

            location = new ShopifyLocation()
            {
                Active          = (bool)variant["active"],
                Address1        = (string)variant["address1"],
                Address2        = (string)variant["address2"],
                City            = (string)variant["city"],
                Country         = (string)variant["country"],
                Country_code    = (string)variant["country_code"],
                Created_at      = (DateTime?)variant["created_at"],
                Id              = (string)variant["id"],
                Legacy          = (bool)variant["legacy"],
                Name            = (string)variant["name"],
                Phone           = (string)variant["phone"],
                Province        = (string)variant["province"],
                Province_code   = (string)variant["province_code"],
                Updated_at      = (DateTime?)variant["updated_at"],
                Zip             = (string)variant["zip"],
            };
            return location;
        }
    }
}
