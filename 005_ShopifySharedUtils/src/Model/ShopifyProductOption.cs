namespace ShopifyShared.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// An option of a product (Size, Color, ...) with the values its variants take. Position is
    /// 1 to 3 and says which of a variant's Option1..Option3 holds its value. SP_SysId is the
    /// product's SysId; Id and ProductId are the store's.
    /// </summary>
    public class ShopifyProductOption
    {
        public long SP_SysId { get; set; }
        public long? Id { get; set; }
        public long? ProductId { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
        public List<string> Values { get; } = new List<string>();
    }
}
