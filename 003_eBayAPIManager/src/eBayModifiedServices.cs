/*
 * Wraps three generated eBay service proxies so that custom HTTP headers can be set once and then
 * sent with every call. Each wrapper builds one request from its endpoint in the constructor. The
 * SetHeader methods write values onto that stored request, which is never sent itself. The
 * GetWebRequest override gives the proxy a new request for each call and copies the stored method,
 * content type and headers onto it through StoredWebRequest.CopyTo. Headers must be set before a
 * service call for that call to carry them, and a setter run later affects only later calls.
 */
namespace eBayAPIManager
{
    using System.Net;
    using eBayAPIManager.ProductService;
    using eBayAPIManager.ShoppingService;
    using eBayAPIManager.SellerProfilesManagementService;
    using System;

    /// <summary>
    /// Product proxy wrapper. SetHeader maps each handled enum value to one of the constants below,
    /// except the app-name value, which is written as a literal.
    /// </summary>
    public class ProductServiceEx : ProductService.ProductService
    {
        /// <summary>
        /// Plain header-name strings used by SetHeader. The content type itself goes through the
        /// ContentType property, not this name.
        /// </summary>
        public const string CONTENT_TYPE = "CONTENT-TYPE";
        public const string X_EBAY_SOA_GLOBAL_ID = "X-EBAY-SOA-GLOBAL-ID";
        public const string X_EBAY_SOA_MESSAGE_ENCODING = "X-EBAY-SOA-MESSAGE-ENCODING";
        public const string X_EBAY_SOA_MESSAGE_PROTOCOL = "X-EBAY-SOA-MESSAGE-PROTOCOL";
        public const string X_EBAY_SOA_SERVICE_NAME = "X-EBAY-SOA-SERVICE-NAME";
        public const string X_EBAY_SOA_OPERATION_NAME = "X-EBAY-SOA-OPERATION-NAME";
        public const string X_EBAY_SOA_REQUEST_DATA_FORMAT = "X-EBAY-SOA-REQUEST-DATA-FORMAT";
        public const string X_EBAY_SOA_RESPONSE_DATA_FORMAT = "X-EBAY-SOA-RESPONSE-DATA-FORMAT";
        public const string X_EBAY_SOA_SECURITY_TOKEN = "X-EBAY-SOA-SECURITY-TOKEN";
        public const string X_EBAY_SOA_SERVICE_VERSION = "X-EBAY-SOA-SERVICE-VERSION";

        /// <summary>
        /// Template request shared by every call on this instance. The reference is readonly, but
        /// its header collection grows each time a setter runs.
        /// </summary>
        private readonly WebRequest webRequest;

        /// <summary>
        /// endPoint goes through new Uri, so a null or relative string throws here rather than at
        /// the first service call.
        /// </summary>
        public ProductServiceEx(string endPoint)
        {
            Url = endPoint;
            // base.GetWebRequest is called explicitly because the override below would read this
            // field, which is still null here. Url is assigned first so the proxy and the stored
            // request target the same endpoint.
            webRequest = base.GetWebRequest(new Uri(Url));
            // CopyTo copies the method onto each outgoing request, so POST set here applies to
            // every call made through this instance.
            webRequest.Method = "POST";
        }

        /// <summary>
        /// Every call made through this proxy gets a new request copied from the stored one, and the
        /// uri argument is ignored. Headers set through the SetHeader methods therefore reach the
        /// wire only because they sit on this instance. Changing Url after construction does not
        /// change where requests go.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri uri)
        {
            // The base class builds a fresh request for the stored URI. CopyTo then overwrites its
            // method, its content type and every non-restricted header from the stored request.
            return StoredWebRequest.CopyTo(webRequest, base.GetWebRequest(webRequest.RequestUri));
        }

        /// <summary>
        /// Each setter routes one enum value through SetHeader. Calling the same setter twice adds
        /// a second value: WebHeaderCollection.Add joins it to the first with a comma instead of
        /// replacing it.
        /// </summary>
        public void SetHeaderContentType(string headerValue)
        {
            SetHeader(ServiceHeaderNames.CONTENT_TYPE, headerValue);
        }

        public void SetHeaderGlobalID(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_GLOBAL_ID, headerValue);
        }

        public void SetHeaderMessageEncoding(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_MESSAGE_ENCODING, headerValue);
        }

        public void SetHeaderMessageProtocol(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_MESSAGE_PROTOCOL, headerValue);
        }

        public void SetHeaderServiceName(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_SERVICE_NAME, headerValue);
        }

        public void SetHeaderOperationName(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_OPERATION_NAME, headerValue);
        }

        public void SetHeaderRequestDataFormat(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_REQUEST_DATA_FORMAT, headerValue);
        }

        public void SetHeaderResponseDataFormat(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_RESPONSE_DATA_FORMAT, headerValue);
        }

        public void SetHeaderSecurityAppName(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_SECURITY_APPNAME, headerValue);
        }

        public void SetHeaderSecurityToken(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_SECURITY_TOKEN, headerValue);
        }

        public void SetHeaderServiceVersion(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_SERVICE_VERSION, headerValue);
        }

        /// <summary>
        /// Chooses a header name by enum value. Values with no case here, such as the IAF token
        /// names handled by the other wrappers, fall to default and are silently dropped.
        /// </summary>
        private void SetHeader(ServiceHeaderNames headerName, string headerValue)
        {
            switch (headerName)
            {
                case ServiceHeaderNames.CONTENT_TYPE:
                    // Content-Type is a restricted header, so Headers.Add would throw for it and
                    // the property is used instead. CopyTo copies this property separately for the
                    // same reason.
                    webRequest.ContentType = headerValue;
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_GLOBAL_ID:
                    webRequest.Headers.Add(X_EBAY_SOA_GLOBAL_ID, headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_MESSAGE_ENCODING:
                    webRequest.Headers.Add(X_EBAY_SOA_MESSAGE_ENCODING, headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_MESSAGE_PROTOCOL:
                    webRequest.Headers.Add(X_EBAY_SOA_MESSAGE_PROTOCOL, headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_SERVICE_NAME:
                    webRequest.Headers.Add(X_EBAY_SOA_SERVICE_NAME, headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_OPERATION_NAME:
                    webRequest.Headers.Add(X_EBAY_SOA_OPERATION_NAME, headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_REQUEST_DATA_FORMAT:
                    webRequest.Headers.Add(X_EBAY_SOA_REQUEST_DATA_FORMAT, headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_RESPONSE_DATA_FORMAT:
                    webRequest.Headers.Add(X_EBAY_SOA_RESPONSE_DATA_FORMAT, headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_SECURITY_TOKEN:
                    webRequest.Headers.Add(X_EBAY_SOA_SECURITY_TOKEN, headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_SERVICE_VERSION:
                    webRequest.Headers.Add(X_EBAY_SOA_SERVICE_VERSION, headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_SECURITY_APPNAME:
                    // Written as a literal because the class declares no constant for this header
                    // name.
                    webRequest.Headers.Add("X-EBAY-SOA-SECURITY-APPNAME", headerValue);
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Seller profiles wrapper. It follows the same store-and-copy scheme as ProductServiceEx but
    /// writes header names as literals and can send an OAuth token header.
    /// </summary>
    public class SellerProfilesManagementServiceEx : SellerProfilesManagementService.SellerProfilesManagementService
    {
        /// <summary>
        /// Holds the method and headers that CopyTo places on each call's request. It is never sent
        /// itself.
        /// </summary>
        private readonly WebRequest webRequest;
        public SellerProfilesManagementServiceEx(string endPoint)
        {
            Url = endPoint;
            // base.GetWebRequest is used here for the same reason as in ProductServiceEx: the
            // override reads webRequest, which is null until this line completes.
            webRequest = base.GetWebRequest(new Uri(Url));
            // POST is stored so that CopyTo puts it on each call's request.
            webRequest.Method = "POST";
        }

        /// <summary>
        /// A new copy of the stored request is returned for every call, and uri is ignored. Headers
        /// set earlier on this instance go out with each call.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri uri)
        {
            return StoredWebRequest.CopyTo(webRequest, base.GetWebRequest(webRequest.RequestUri));
        }

        /// <summary>
        /// These setters mirror ProductServiceEx's but have no app-name setter. Each one adds to
        /// the stored request's headers.
        /// </summary>
        public void SetHeaderContentType(string headerValue)
        {
            SetHeader(ServiceHeaderNames.CONTENT_TYPE, headerValue);
        }

        public void SetHeaderGlobalID(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_GLOBAL_ID, headerValue);
        }

        public void SetHeaderMessageEncoding(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_MESSAGE_ENCODING, headerValue);
        }

        public void SetHeaderMessageProtocol(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_MESSAGE_PROTOCOL, headerValue);
        }

        public void SetHeaderServiceName(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_SERVICE_NAME, headerValue);
        }

        public void SetHeaderOperationName(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_OPERATION_NAME, headerValue);
        }

        public void SetHeaderRequestDataFormat(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_REQUEST_DATA_FORMAT, headerValue);
        }

        public void SetHeaderResponseDataFormat(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_RESPONSE_DATA_FORMAT, headerValue);
        }

        /// <summary>
        /// Picks the header by token kind. With isTokenOAuth2 true the value goes to
        /// X-EBAY-SOA-SECURITY-IAFTOKEN; otherwise it goes to X-EBAY-SOA-SECURITY-TOKEN. Each call
        /// writes only the header it picks and leaves the other in place, so calling it once with
        /// true and once with false on one instance sends both headers.
        /// </summary>
        public void SetHeaderSecurityToken(string headerValue, bool isTokenOAuth2)
        {
            if (isTokenOAuth2)
            {
                SetHeader(ServiceHeaderNames.X_EBAY_SOA_SECURITY_IAFTOKEN, headerValue);
            }
            else
            {
                SetHeader(ServiceHeaderNames.X_EBAY_SOA_SECURITY_TOKEN, headerValue);
            }
        }

        public void SetHeaderServiceVersion(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_SERVICE_VERSION, headerValue);
        }

        /// <summary>
        /// Same mapping as ProductServiceEx.SetHeader plus two IAF token names. The app-name value
        /// has no case here and falls to default.
        /// </summary>
        private void SetHeader(ServiceHeaderNames headerName, string headerValue)
        {
            switch (headerName)
            {
                case ServiceHeaderNames.CONTENT_TYPE:
                    // Set through the property because Content-Type is restricted. CopyTo carries
                    // it to each call.
                    webRequest.ContentType = headerValue;
                    break;
                    
                case ServiceHeaderNames.X_EBAY_SOA_GLOBAL_ID:
                    webRequest.Headers.Add("X-EBAY-SOA-GLOBAL-ID", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_MESSAGE_ENCODING:
                    webRequest.Headers.Add("X-EBAY-SOA-MESSAGE-ENCODING", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_MESSAGE_PROTOCOL:
                    webRequest.Headers.Add("X-EBAY-SOA-MESSAGE-PROTOCOL", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_SERVICE_NAME:
                    webRequest.Headers.Add("X-EBAY-SOA-SERVICE-NAME", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_OPERATION_NAME:
                    webRequest.Headers.Add("X-EBAY-SOA-OPERATION-NAME", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_REQUEST_DATA_FORMAT:
                    webRequest.Headers.Add("X-EBAY-SOA-REQUEST-DATA-FORMAT", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_RESPONSE_DATA_FORMAT:
                    webRequest.Headers.Add("X-EBAY-SOA-RESPONSE-DATA-FORMAT", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_SECURITY_TOKEN:
                    webRequest.Headers.Add("X-EBAY-SOA-SECURITY-TOKEN", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_SERVICE_VERSION:
                    webRequest.Headers.Add("X-EBAY-SOA-SERVICE-VERSION", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_API_IAF_TOKEN:
                    webRequest.Headers.Add("X-EBAY-API-IAF-TOKEN", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_SECURITY_IAFTOKEN:
                    webRequest.Headers.Add("X-EBAY-SOA-SECURITY-IAFTOKEN", headerValue);
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Shopping wrapper. Its SetHeader is public, so callers can also reach the X-EBAY-API
    /// call-name, version and IAF token headers, which have no dedicated setter.
    /// </summary>
    public class ShoppingEx : Shopping
    {
        /// <summary>
        /// Single template request whose headers every call copies. Setters change only this
        /// object.
        /// </summary>
        private readonly WebRequest webRequest;

        public ShoppingEx(string endPoint)
        {
            Url = endPoint;
            // base.GetWebRequest is used because the override would read the not-yet-assigned
            // field. Url must be set before this line so both agree on the endpoint.
            webRequest = base.GetWebRequest(new Uri(Url));
        }

        /// <summary>
        /// Every call gets a new copy of this single request and ignores uri, so all headers added
        /// on this instance apply to it.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri uri)
        {
            return StoredWebRequest.CopyTo(webRequest, base.GetWebRequest(webRequest.RequestUri));
        }
        /// <summary>
        /// Setters mirror the other wrappers. Repeated calls add comma-joined values rather than
        /// replace them.
        /// </summary>
        public void SetHeaderContentType(string headerValue)
        {
            SetHeader(ServiceHeaderNames.CONTENT_TYPE, headerValue);
        }

        public void SetHeaderGlobalID(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_GLOBAL_ID, headerValue);
        }

        public void SetHeaderMessageEncoding(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_MESSAGE_ENCODING, headerValue);
        }

        public void SetHeaderMessageProtocol(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_MESSAGE_PROTOCOL, headerValue);
        }

        public void SetHeaderServiceName(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_SERVICE_NAME, headerValue);
        }

        public void SetHeaderOperationName(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_OPERATION_NAME, headerValue);
        }

        public void SetHeaderRequestDataFormat(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_REQUEST_DATA_FORMAT, headerValue);
        }

        public void SetHeaderResponseDataFormat(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_RESPONSE_DATA_FORMAT, headerValue);
        }

        /// <summary>
        /// Same token choice as the seller profiles wrapper: true writes the IAF token header,
        /// false writes the plain security token header.
        /// </summary>
        public void SetHeaderSecurityToken(string headerValue, bool isTokenOAuth2)
        {
            if (isTokenOAuth2)
            {
                SetHeader(ServiceHeaderNames.X_EBAY_SOA_SECURITY_IAFTOKEN, headerValue);
            }
            else
            {
                SetHeader(ServiceHeaderNames.X_EBAY_SOA_SECURITY_TOKEN, headerValue);

            }
        }

        public void SetHeaderServiceVersion(string headerValue)
        {
            SetHeader(ServiceHeaderNames.X_EBAY_SOA_SERVICE_VERSION, headerValue);
        }

        /// <summary>
        /// Public entry point. It has a case for every enum value that either other wrapper
        /// handles, except the app-name value, which falls to default and is ignored.
        /// </summary>
        public void SetHeader(ServiceHeaderNames headerName, string headerValue)
        {
            switch (headerName)
            {
                case ServiceHeaderNames.CONTENT_TYPE:
                    // Content-Type is restricted for Headers.Add, so it is stored through the
                    // property.
                    webRequest.ContentType = headerValue;
                    break;
                
                case ServiceHeaderNames.X_EBAY_API_IAF_TOKEN:
                    webRequest.Headers.Add("X-EBAY-API-IAF-TOKEN", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_API_CALL_NAME:
                    webRequest.Headers.Add("X-EBAY-API-CALL-NAME", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_API_VERSION:
                    webRequest.Headers.Add("X-EBAY-API-VERSION", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_GLOBAL_ID:
                    webRequest.Headers.Add("X-EBAY-SOA-GLOBAL-ID", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_MESSAGE_ENCODING:
                    webRequest.Headers.Add("X-EBAY-SOA-MESSAGE-ENCODING", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_MESSAGE_PROTOCOL:
                    webRequest.Headers.Add("X-EBAY-SOA-MESSAGE-PROTOCOL", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_SERVICE_NAME:
                    webRequest.Headers.Add("X-EBAY-SOA-SERVICE-NAME", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_OPERATION_NAME:
                    webRequest.Headers.Add("X-EBAY-SOA-OPERATION-NAME", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_REQUEST_DATA_FORMAT:
                    webRequest.Headers.Add("X-EBAY-SOA-REQUEST-DATA-FORMAT", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_RESPONSE_DATA_FORMAT:
                    webRequest.Headers.Add("X-EBAY-SOA-RESPONSE-DATA-FORMAT", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_SECURITY_TOKEN:
                    webRequest.Headers.Add("X-EBAY-SOA-SECURITY-TOKEN", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_SERVICE_VERSION:
                    webRequest.Headers.Add("X-EBAY-SOA-SERVICE-VERSION", headerValue);
                    break;

                case ServiceHeaderNames.X_EBAY_SOA_SECURITY_IAFTOKEN:
                    webRequest.Headers.Add("X-EBAY-SOA-SECURITY-IAFTOKEN", headerValue);
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// A sent WebRequest can not be sent again, so the service proxies keep their headers on a
    /// stored request and give each call a new request that carries them.
    /// </summary>
    internal static class StoredWebRequest
    {
        /// <summary>
        /// Copies the stored request's method, content type and headers onto the new request and
        /// returns it. Restricted headers are left to the framework, which sets them itself.
        /// </summary>
        public static WebRequest CopyTo(WebRequest stored, WebRequest request)
        {
            // Method and ContentType are copied by property before the loop. The loop skips
            // Content-Type because it is restricted, so without the next line the content type
            // would be lost.
            request.Method = stored.Method;
            request.ContentType = stored.ContentType;
            // AllKeys returns an array of names, so each header name is visited once even when it
            // holds several values. For example, two SetHeaderGlobalID calls with A and B leave
            // one key whose value is A,B, and that value is copied whole.
            foreach (string key in stored.Headers.AllKeys)
            {
                // Setting a restricted name through the indexer would throw, so those names are
                // skipped. Content type is the one restricted value carried over, through the
                // property above.
                if (!WebHeaderCollection.IsRestricted(key))
                {
                    // The indexer replaces any value the new request already holds under that
                    // name. A non-restricted header the framework put on the new request is
                    // overwritten by the stored value, not merged with it.
                    request.Headers[key] = stored.Headers[key];
                }
            }
            return request;
        }
    }
}
