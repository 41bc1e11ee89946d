namespace ShopifyShared.Utils
{
    using Newtonsoft.Json.Linq;
    using ShopifyShared.Model;
    using System;
    using System.Linq;

    /// <summary>
    /// Builds option models from store API JSON.
    /// </summary>
    public static class ProductOptionModelCreator
    {
        /// <summary>
        /// The cast throws if position is absent or null; id, product_id and values may be
        /// missing.
        /// </summary>
        public static ShopifyProductOption CreateModel(JObject shopifyOption)
        {
            ShopifyProductOption option = new ShopifyProductOption()
            {
                Id          = (long?)shopifyOption["id"],
                ProductId   = (long?)shopifyOption["product_id"],
                Name        = (string)shopifyOption["name"],
                Position    = (int)shopifyOption["position"]
            };

            if (shopifyOption["values"] != null)
            {
                option.Values.AddRange(shopifyOption["values"].Select(value => (string)value));
            }

            return option;
        }
    }
}
