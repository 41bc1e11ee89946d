namespace ShopifyShared.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// An image of a product. ImageId is the local key and SP_SysId the product's SysId; Id and
    /// ProductId are the store's.
    /// </summary>
    public class ShopifyProductImage
    {
        public long ImageId { get; set; }
        public long SP_SysId { get; set; }
        public long? Id { get; set; }
        public long? ProductId { get; set; }
        public long Position { get; set; }
        public string AltText { get; set; }
        public string Src { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateLastUpdated { get; set; }
        /// <summary>
        /// The store's ids of the variants that show this image.
        /// </summary>
        public List<long> VariantIds { get; } = new List<long>();
    }
}
