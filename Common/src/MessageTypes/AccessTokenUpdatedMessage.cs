namespace Common.MessageTypes
{
    /// <summary>
    /// Sent through WeakReferenceMessenger after a seller account's access token has been
    /// refreshed, so that the database manager saves the new token.
    /// </summary>
    public class AccessTokenUpdatedMessage
    {
        public AccessTokenUpdatedMessage(eBaySellerAccountDO eBaySellerAccount)
        {
            this.eBaySellerAccount = eBaySellerAccount;
        }

        public eBaySellerAccountDO eBaySellerAccount { get; }
    }
}
