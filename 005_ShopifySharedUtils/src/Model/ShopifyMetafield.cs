namespace ShopifyShared.Model
{
    using System;

    /// <summary>
    /// A metafield (namespace, key, value) of a store object. MetafieldId is the local key;
    /// SP_SysId and SP_SysType name the local owner (SP_SysType "Product" for a product's).
    /// Id, OwnerId and OwnerResource are the store's.
    /// </summary>
    public class ShopifyMetafield
    {
        public long MetafieldId { get; set; }
        public long SP_SysId { get; set; }
        public string SP_SysType { get; set; }
        public long? Id { get; set; }
        public long? OwnerId { get; set; }
        public string OwnerResource { get; set; }
        public string Namespace { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public string ValueType { get; set; }
        public string Description { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateLastUpdated { get; set; }
    }
}
