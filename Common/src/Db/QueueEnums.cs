namespace DataObject
{
    /// <summary>
    /// The jobs that the background queue runs; stored by name as RequestCode in Queue.
    /// </summary>
    public enum RequestCodeType
    {
        ConfirmETSYTransactions,
        DeadLetterCommandQWriter,
        ExportInventroyQuantityChanges,
        ExportListings,
        ExportMarketplacesUpdates,
        ExportMarketplacesUpdatesProhibited,
        ExportTracking,
        ImportBestOffers,
        ImportListings,
        ImportMessages,
        ImportOrders,
        ImportPreferences,
        PingEBay,
        RefreshEBayCategories,
        RefreshFees,
        ReportOnBestOffers,
        RetrieveFeedback,
        SellItemRefreshInventory,
        SendEmails,
        SetFeedback
    }

    /// <summary>
    /// A queue entry's priority; stored by name as Priority in Queue.
    /// </summary>
    public enum PriorityCodeType
    {
        Default,
        Normal
    }

    /// <summary>
    /// Where a queue entry stands; stored by name as CurrentStatus in Queue.
    /// </summary>
    public enum CurrentStatusCodeType
    {
        Completed,
        InProgress,
        Ready
    }

    /// <summary>
    /// How a finished queue entry ended; stored by name as CompletionStatus in Queue.
    /// </summary>
    public enum CompletionStatusCodeType
    {
        Success
    }
}
