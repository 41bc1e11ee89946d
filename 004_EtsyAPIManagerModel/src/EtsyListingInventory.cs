using System.Collections.Generic;
using Common.DataObject;
using Newtonsoft.Json.Linq;

namespace EtsyAPIManager.Model
{
    /// <summary>
    /// The inventory of a listing read from an API reply: its products, each with its property
    /// values and offerings.
    /// </summary>
    public class EtsyListingInventory : BaseDOType
    {
        /// <summary>
        /// Model Private Variables
        /// </summary>
        private List<EtsyProduct> _products;

        /// <summary>
        /// Model Public Properties
        /// </summary>
        public List<EtsyProduct> Products
        {
            get { return _products; }
            set { SetNotifyingProperty(ref _products, value); }
        }

        // Model Data Parser
        public static List<EtsyListingInventory> CreateFromApiResponse(JObject response)
        {
            // A reply without a "results" array yields a null here, and the foreach then throws.
            JArray results = (JArray)response["results"];
            List<EtsyListingInventory> items = new List<EtsyListingInventory>();
            foreach (JObject item in results)
            {
                // An inventory without a "products" array keeps Products null.
                EtsyListingInventory inventory = new EtsyListingInventory();
                if ((item["products"] != null) && (item["products"].Type != JTokenType.Null))
                {
                    inventory.Products = EtsyProduct.CreateFromApiResponse((JArray)item["products"]);
                }
                items.Add(inventory);
            }

            return items;
        }
    }
}
