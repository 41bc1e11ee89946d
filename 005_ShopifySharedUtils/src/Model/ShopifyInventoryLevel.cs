namespace ShopifyShared.Model
{
    using System;

    /// <summary>
    /// The stock of one inventory item at one location.
    /// </summary>
    public class ShopifyInventoryLevel
    {
        public long InventoryItemId { get; set; }
        public long LocationId { get; set; }
        public long Available { get; set; }
        public DateTime UpdatedAt { get; set; }
        public string AdminGraphqlApiId { get; set; }
    }
}
