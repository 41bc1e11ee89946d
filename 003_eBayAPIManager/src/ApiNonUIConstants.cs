/*
 * Holds eBay API settings as compile-time values: service version strings, production and sandbox
 * endpoint URLs, test-account credentials for each environment, upload and failure limits, HTTP
 * header names, and one OAuth error code. The class has no methods and no mutable state. Endpoints
 * come in PROD_ and SBOX_ pairs with matching suffixes, so choosing an environment means choosing
 * the prefix. The sign-in and authorize URLs are composite format templates that need their
 * arguments in a fixed order.
 */
namespace eBayAPIManager
{
    /// <summary>
    /// Almost every member is const, so its value is copied into each assembly that uses it when
    /// that assembly compiles; a change here reaches other assemblies only after they are rebuilt.
    /// </summary>
    public static class ApiNonUIConstants
    {
        /// <summary>
        /// EBAY_API_VERSION and the shopping version are bare numbers, while the other service
        /// versions are dotted major.minor.patch strings.
        /// </summary>
        public const string EBAY_API_VERSION = "1327";
        public const string EBAY_PRODUCT_SERVICE_VERSION = "1.4.0";
        public const string EBAY_PRODUCT_METADATA_SERVICE_VERSION = "1.6.0";
        public const string EBAY_SELLER_PROFILES_MGMT_SERVICE_VERSION = "1.0.0";
        public const string EBAY_SHOPPING_SERVICE_VERSION = "991";
        public const string EBAY_BULK_DATA_EXCHANGE_SERVICE_VERSION = "1.5.0";
        public const string EBAY_FILE_TRANSFER_SERVICE_VERSION = "1.1.0";

        // Endpoints
        public const string PROD_TRADING_API_ENDPOINT = "https://api.ebay.com/wsapi";
        public const string PROD_EPS_URL = "https://msa-b1.ebay.com/ws/api.dll";
        public const string PROD_PRODUCT_SERVICE_ENDPOINT = "https://svcs.ebay.com/services/marketplacecatalog/ProductService/v1";
        public const string PROD_PRODUCT_METADATA_SERVICE_ENDPOINT = "https://svcs.ebay.com/services/marketplacecatalog/ProductMetadataService/v1";
        /// <summary>
        /// {0} takes the RuName, matching the RuName constants below, and {1} the session ID, so
        /// the format arguments must come in that order.
        /// </summary>
        public const string PROD_SIGNIN_URL = "https://signin.ebay.com/ws/eBayISAPI.dll?SignIn&RuName={0}&SessID={1}";
        /// <summary>
        /// {0} is the client ID, {1} the redirect URI and {2} the scope, filled in that order;
        /// response_type=code and prompt=login are fixed, so every use asks for an authorization
        /// code and forces a fresh login.
        /// </summary>
        public const string PROD_AUTHORIZE_URL = "https://auth.ebay.com/oauth2/authorize?client_id={0}&redirect_uri={1}&response_type=code&scope={2}&prompt=login";
        public const string PROD_SELLER_PROFILES_MGMT_SERVICE_ENDPOINT = "https://svcs.ebay.com/services/selling/v1/SellerProfilesManagementService";
        public const string PROD_SHOPPING_SERVICE_ENDPOINT = "https://open.api.ebay.com/shopping";
        public const string PROD_BULK_DATA_EXCHANGE_SERVICE_ENDPOINT = "https://webservices.ebay.com/BulkDataExchangeService";
        public const string PROD_FILE_XFER_SERVICE_ENDPOINT = "https://storage.ebay.com/FileTransferService";
        /// <summary>
        /// In the OAuth authorization-code flow, the code returned through the authorize URL is
        /// exchanged at this endpoint for an access token.
        /// </summary>
        public const string PROD_ACCESS_TOKEN_ENDPOINT = "https://api.ebay.com/identity/v1/oauth2/token";

        /// <summary>
        /// Each SBOX_ endpoint mirrors the PROD_ endpoint with the same suffix, eleven pairs in
        /// all, so adding an endpoint to one environment means adding its twin.
        /// </summary>
        public const string SBOX_TRADING_API_ENDPOINT = "https://api.sandbox.ebay.com/wsapi";
        public const string SBOX_EPS_URL = "https://api.sandbox.ebay.com/ws/api.dll";
        public const string SBOX_PRODUCT_SERVICE_ENDPOINT = "https://svcs.sandbox.ebay.com/services/marketplacecatalog/ProductService/v1";
        public const string SBOX_PRODUCT_METADATA_SERVICE_ENDPOINT = "https://svcs.sandbox.ebay.com/services/marketplacecatalog/ProductMetadataService/v1";
        public const string SBOX_SIGNIN_URL = "https://signin.sandbox.ebay.com/ws/eBayISAPI.dll?SignIn&RuName={0}&SessID={1}";
        public const string SBOX_AUTHORIZE_URL = "https://auth.sandbox.ebay.com/oauth2/authorize?client_id={0}&redirect_uri={1}&response_type=code&scope={2}&prompt=login";
        public const string SBOX_SELLER_PROFILES_MGMT_SERVICE_ENDPOINT = "https://svcs.sandbox.ebay.com/services/selling/v1/SellerProfilesManagementService";
        public const string SBOX_SHOPPING_SERVICE_ENDPOINT = "https://open.api.sandbox.ebay.com/shopping";
        public const string SBOX_BULK_DATA_EXCHANGE_SERVICE_ENDPOINT = "https://webservices.sandbox.ebay.com/BulkDataExchangeService";
        public const string SBOX_FILE_XFER_SERVICE_ENDPOINT = "https://storage.sandbox.ebay.com/FileTransferService";
        public const string SBOX_ACCESS_TOKEN_ENDPOINT = "https://api.sandbox.ebay.com/identity/v1/oauth2/token";

        //Test Account keys:
        public const string ProdTestAccountAppid = "YOUR_PROD_APP_ID";
        public const string ProdTestAccountDevID = "YOUR_PROD_DEV_ID";
        public const string ProdTestAccountCertID = "YOUR_PROD_CERT_ID";
        public const string ProdTestAccountRuName = "YOUR_PROD_RU_NAME";
        public const string ProdUserID = "";
        public const string ProdTestAccountToken = "";

        //Sbox Key
        public const string SboxTestAccountAppid = "YOUR_SANDBOX_APP_ID";
        public const string SboxTestAccountDevID = "YOUR_SANDBOX_DEV_ID";
        public const string SboxTestAccountCertID = "YOUR_SANDBOX_CERT_ID";
        public const string SboxTestAccountRuName = "YOUR_SANDBOX_RU_NAME";
        public const string SboxUserID = "sample_sandbox_user";
        public const string SboxTestAccountToken = "YOUR_SANDBOX_USER_TOKEN";
        // eBay allows only 15 MB attachment size when uploading pictures using UploadSiteHostedPictures call. Hence, max file 
        // size is set to this limit so that the UI won't crash.
        public const long MAX_UPLOAD_FILE_SIZE_IN_BYTES = 15 * 1024 * 1024; //15,728,640 Bytes or 15 MB

        public const int MAX_API_FAILURE_COUNT = 1;
        public const int MAX_UPLOAD_PICTURE_API_FAILURE_COUNT = 1;


        // Constants for HTTPHeaders
        public const string CONTENT_TYPE = "CONTENT-TYPE";
        public const string X_EBAY_API_IAF_TOKEN = "X-EBAY-API-IAF-TOKEN";
        public const string X_EBAY_API_CALL_NAME = "X-EBAY-API-CALL-NAME";
        public const string X_EBAY_API_VERSION = "X-EBAY-API-VERSION";
        public const string X_EBAY_SOA_SECURITY_TOKEN = "X-EBAY-SOA-SECURITY-TOKEN";
        public const string X_EBAY_SOA_SECURITY_IAFTOKEN = "X-EBAY-SOA-SECURITY-IAFTOKEN";
        public const string X_EBAY_SOA_GLOBAL_ID = "X-EBAY-SOA-GLOBAL-ID";
        public const string X_EBAY_SOA_MESSAGE_ENCODING = "X-EBAY-SOA-MESSAGE-ENCODING";
        public const string X_EBAY_SOA_MESSAGE_PROTOCOL = "X-EBAY-SOA-MESSAGE-PROTOCOL";
        public const string X_EBAY_SOA_SERVICE_NAME = "X-EBAY-SOA-SERVICE-NAME";
        public const string X_EBAY_SOA_OPERATION_NAME = "X-EBAY-SOA-OPERATION-NAME";
        public const string X_EBAY_SOA_REQUEST_DATA_FORMAT = "X-EBAY-SOA-REQUEST-DATA-FORMAT";
        public const string X_EBAY_SOA_RESPONSE_DATA_FORMAT = "X-EBAY-SOA-RESPONSE-DATA-FORMAT";
        public const string X_EBAY_SOA_SERVICE_VERSION = "X-EBAY-SOA-SERVICE-VERSION";

        /// <summary>
        /// Unlike the consts above, static readonly is read at run time, so callers see a change
        /// without rebuilding, but it cannot be a switch case label; invalid_grant is the standard
        /// OAuth 2.0 error for a rejected or expired grant.
        /// </summary>
        public static readonly string InvalidGrantError = "invalid_grant";
    }
}
