namespace ShopifyShared.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A store product with its images, metafields, options and variants. SysId is the local
    /// key; Id is the store's own and stays null until the product comes from the store.
    /// CreatedAt and UpdatedAt are the store's times, DateCreated and DateLastUpdated the local
    /// ones.
    /// </summary>
    public class ShopifyProduct
    {
        public ShopifyProduct(CreationSourceEnum creationSource)
        {
            CreationSource = creationSource;
        }

        public CreationSourceEnum CreationSource { get; }

        public long SysId { get; set; }
        public long? Id { get; set; }
        public string Title { get; set; }
        public string BodyHtml { get; set; }
        public string Handle { get; set; }
        public string MetafieldsGlobalTitleTag { get; set; }
        public string MetafieldsGlobalDescriptionTag { get; set; }
        public string ProductType { get; set; }
        public string PublishedScope { get; set; }
        public string Tags { get; set; }
        public string TemplateSuffix { get; set; }
        public string Vendor { get; set; }
        public bool GiftCard { get; set; }
        public bool Published { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? PublishedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateLastUpdated { get; set; }

        public List<ShopifyProductImage> Images { get; } = new List<ShopifyProductImage>();
        public List<ShopifyMetafield> Metafields { get; } = new List<ShopifyMetafield>();
        /// <summary>
        /// Option N is at index N-1.
        /// </summary>
        public List<ShopifyProductOption> Options { get; } = new List<ShopifyProductOption>();
        public List<ShopifyProductVariant> Variants { get; } = new List<ShopifyProductVariant>();
    }
}
