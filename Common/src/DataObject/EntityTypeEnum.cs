namespace Common.DataObject
{
    /// <summary>
    /// The kind of store or service that a response comes from; recorded with its performance
    /// data. NULL stands for a response that no stored object backs (the eBay calls).
    /// </summary>
    public enum EntityTypeEnum
    {
        NULL,
        eMySQL
    }
}
