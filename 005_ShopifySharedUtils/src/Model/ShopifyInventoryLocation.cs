namespace ShopifyShared.Model
{
    using System;

    /// <summary>
    /// A location that holds stock, as stored in the inventory locations table; a value the
    /// store sends as null stays null.
    /// </summary>
    public class ShopifyInventoryLocation
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string Zip { get; set; }
        public string Province { get; set; }
        public string Province_code { get; set; }
        public string Country { get; set; }
        public string Country_code { get; set; }
        public string Country_name { get; set; }
        public string Phone { get; set; }
        public DateTime? Created_at { get; set; }
        public DateTime? Updated_at { get; set; }
        public bool? Legacy { get; set; }
        public bool? Active { get; set; }
        public string Admin_graphql_api_id { get; set; }
    }
}
