namespace ShopifyShared.Utils
{
    using Newtonsoft.Json.Linq;
    using ShopifyShared.Model;
    using System;

    /// <summary>
    /// Builds variant models from store API JSON.
    /// </summary>
    public static class ProductVariantModelCreator
    {
        /// <summary>
        /// The casts throw if price, taxable or requires_shipping is absent or null. Prices come
        /// as text ("19.99") and are read with the invariant culture. The quantities go through
        /// Convert, so a missing one is 0.
        /// </summary>
        public static ShopifyProductVariant CreateModel(JObject shopifyVariant)
        {
            ShopifyProductVariant variant = new ShopifyProductVariant()
            {
                Id                  = (long?)shopifyVariant["id"],
                ProductId           = (long?)shopifyVariant["product_id"],
                Inventory_Item_Id   = (long?)shopifyVariant["inventory_item_id"],
                Title               = (string)shopifyVariant["title"],
                Position            = (long?)shopifyVariant["position"],
                Option1             = (string)shopifyVariant["option1"],
                Option2             = (string)shopifyVariant["option2"],
                Option3             = (string)shopifyVariant["option3"],
                SKU                 = (string)shopifyVariant["sku"],
                Barcode             = (string)shopifyVariant["barcode"],
                Price               = (decimal)shopifyVariant["price"],
                CompareAtPrice      = (decimal?)shopifyVariant["compare_at_price"],
                FulfillmentService  = (string)shopifyVariant["fulfillment_service"],
                InventoryPolicy     = (string)shopifyVariant["inventory_policy"],
                InventoryQuantity   = Convert.ToInt64(shopifyVariant["inventory_quantity"]),
                OldInventoryQuantity = Convert.ToInt64(shopifyVariant["old_inventory_quantity"]),
                Grams               = (decimal?)shopifyVariant["grams"],
                Weight              = (decimal?)shopifyVariant["weight"],
                RequiresShipping    = (bool)shopifyVariant["requires_shipping"],
                Taxable             = (bool)shopifyVariant["taxable"],
                TaxCode             = (string)shopifyVariant["tax_code"],
                CreatedAt           = (DateTime?)shopifyVariant["created_at"],
                UpdatedAt           = (DateTime?)shopifyVariant["updated_at"]
            };

            // inventory_management is null for an untracked variant. Any value the enum does not
            // name (a fulfillment service's handle) is left null as well.
            InventoryManagementEnum inventoryManagement;
            if (Enum.TryParse((string)shopifyVariant["inventory_management"], out inventoryManagement))
            {
                variant.InventoryManagement = inventoryManagement;
            }

            // Enum.Parse is case sensitive: the store sends g, kg, oz or lb.
            string weightUnit = (string)shopifyVariant["weight_unit"];
            if (weightUnit != null)
            {
                variant.WeightUnit = (WeightUnitEnum)Enum.Parse(typeof(WeightUnitEnum), weightUnit);
            }

            return variant;
        }
    }
}
