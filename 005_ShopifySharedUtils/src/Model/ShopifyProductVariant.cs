namespace ShopifyShared.Model
{
    using System;

    /// <summary>
    /// A variant of a product: one combination of option values (Option1..Option3) with its own
    /// SKU, price, stock and weight. VariantId is the local key and SP_SysId the product's SysId;
    /// Id, ProductId and Inventory_Item_Id are the store's.
    /// </summary>
    public class ShopifyProductVariant
    {
        public long VariantId { get; set; }
        public long SP_SysId { get; set; }
        public long? Id { get; set; }
        public long? ProductId { get; set; }
        public long? Inventory_Item_Id { get; set; }
        public string Title { get; set; }
        public long? Position { get; set; }
        public string Option1 { get; set; }
        public string Option2 { get; set; }
        public string Option3 { get; set; }
        public string SKU { get; set; }
        public string Barcode { get; set; }
        public decimal Price { get; set; }
        public decimal? CompareAtPrice { get; set; }
        public string FulfillmentService { get; set; }
        /// <summary>
        /// Null when the store does not track the variant's stock.
        /// </summary>
        public InventoryManagementEnum? InventoryManagement { get; set; }
        public string InventoryPolicy { get; set; }
        public long InventoryQuantity { get; set; }
        public long OldInventoryQuantity { get; set; }
        public decimal? Grams { get; set; }
        public decimal? Weight { get; set; }
        public WeightUnitEnum? WeightUnit { get; set; }
        public bool RequiresShipping { get; set; }
        public bool Taxable { get; set; }
        public string TaxCode { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
    }
}
