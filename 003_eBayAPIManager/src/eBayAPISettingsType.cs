namespace eBayAPIManager
{
    /// <summary>
    /// Where the eBay calls go and the application keys they carry. The desktop program sets these
    /// before it creates an eBayAPIManagerType (production or sandbox addresses from
    /// ApiNonUIConstants, and its own keys). Nothing has a default, so nothing is called until the
    /// caller says where.
    /// </summary>
    public static class eBayAPISettingsType
    {
        /// <summary>
        /// The Trading API's SOAP address, for example ApiNonUIConstants.PROD_TRADING_API_ENDPOINT.
        /// A host holding ".sandbox." or ".qa." makes every call a sandbox call.
        /// </summary>
        public static string TradingApiEndPoint { get; set; }

        public static string ProductServiceEndPoint { get; set; }

        public static string ProductMetadataServiceEndPoint { get; set; }

        public static string SellerProfilesManagementServiceEndPoint { get; set; }

        public static string ShoppingServiceEndPoint { get; set; }

        /// <summary>
        /// Scheme and host (and port) that the REST calls go to in place of the eBay host named in
        /// their URL, for example "http://127.0.0.1:8080". When null, the URL is called as written.
        /// </summary>
        public static string RestApiBaseAddress { get; set; }

        /// <summary>
        /// The application's App ID, also the OAuth client id.
        /// </summary>
        public static string AppId { get; set; }

        public static string DevId { get; set; }

        /// <summary>
        /// The application's Cert ID, also the OAuth client secret.
        /// </summary>
        public static string CertId { get; set; }

        /// <summary>
        /// The RuName (eBay Redirect URL name) that GetSessionID sends.
        /// </summary>
        public static string RuName { get; set; }
    }
}
