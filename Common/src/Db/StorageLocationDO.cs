namespace DataObject
{
    /// <summary>
    /// One row of the StorageLocations table: where an item is kept.
    /// </summary>
    public class StorageLocationDO
    {
        public long LocationID { get; set; }

        public string LocationName { get; set; }

        public string Country { get; set; }

        public string PostalCode { get; set; }

        public string Location { get; set; }
    }
}
