namespace ShopifyShared.Model
{
    using System;

    /// <summary>
    /// A store location (shop, warehouse) as the location API gives it; Id is kept as text.
    /// </summary>
    public class ShopifyLocation
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool Active { get; set; }
        public bool Legacy { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string Zip { get; set; }
        public string Province { get; set; }
        public string Province_code { get; set; }
        public string Country { get; set; }
        public string Country_code { get; set; }
        public string Phone { get; set; }
        public DateTime? Created_at { get; set; }
        public DateTime? Updated_at { get; set; }
    }
}
