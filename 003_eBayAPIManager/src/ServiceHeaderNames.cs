namespace eBayAPIManager
{
    /// <summary>
    /// The HTTP headers that the service clients set; each client's SetHeader maps a value to the
    /// header's name.
    /// </summary>
    public enum ServiceHeaderNames
    {
        CONTENT_TYPE,
        X_EBAY_API_IAF_TOKEN,
        X_EBAY_API_CALL_NAME,
        X_EBAY_API_VERSION,
        X_EBAY_SOA_GLOBAL_ID,
        X_EBAY_SOA_MESSAGE_ENCODING,
        X_EBAY_SOA_MESSAGE_PROTOCOL,
        X_EBAY_SOA_SERVICE_NAME,
        X_EBAY_SOA_OPERATION_NAME,
        X_EBAY_SOA_REQUEST_DATA_FORMAT,
        X_EBAY_SOA_RESPONSE_DATA_FORMAT,
        X_EBAY_SOA_SECURITY_APPNAME,
        X_EBAY_SOA_SECURITY_TOKEN,
        X_EBAY_SOA_SECURITY_IAFTOKEN,
        X_EBAY_SOA_SERVICE_VERSION
    }

    /// <summary>
    /// The HTTP methods of the REST calls.
    /// </summary>
    public enum HttpMethodEnum
    {
        GET,
        POST
    }

    /// <summary>
    /// Whom an OAuth token was granted to: a user (seller), or the application itself.
    /// </summary>
    public enum TokenType
    {
        USER,
        APPLICATION
    }
}

namespace eBayAPIManager.Model
{
    /// <summary>
    /// A file sent as the "file" part of a multipart/form-data upload.
    /// </summary>
    public class UploadFileRequest
    {
        public string FileName { get; set; }

        public byte[] File { get; set; }
    }
}
