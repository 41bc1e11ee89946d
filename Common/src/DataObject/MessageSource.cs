namespace Common.DataObject
{
    /// <summary>
    /// Where a message or an exception comes from; the name goes into Exception.Source and into
    /// the Messages table. Some values differ only in case (eBay and Ebay, APPLICATION and
    /// Application): each is kept as the code names it.
    /// </summary>
    public enum MessageSource
    {
        API,
        ApiReq,
        APPLICATION,
        Application,
        eBay,
        Ebay,
        eBayAPIManager,
        ShoppingSystem,
        BaseSQLServerDatabaseManagerType,
        SaveTransactions
    }
}
