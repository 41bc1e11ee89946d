/*
 * Extends the generated product metadata service client so its HTTP requests can carry custom SOA
 * headers. The constructor builds one POST request for the endpoint and keeps it as a template.
 * Each public SetHeader method routes through the private SetHeader, which writes onto that stored
 * request. The overridden GetWebRequest then gives every service call a copy of it. Headers must
 * therefore be set before a call to go out with it, and they stay on every later call made by the
 * same instance.
 */
using System;
using System.Net;
using eBayMetadataService = eBayAPIManager.ProductMetadataService;

namespace eBayAPIManager
{
    public class ProductMetadataServiceEx : eBayMetadataService.ProductMetadataService
    {
        /// <summary>
        /// These are header names as sent over HTTP; SetHeader pairs each ServiceHeaderNames value
        /// with the constant of the same name.
        /// </summary>
        public const String
            CONTENT_TYPE
            = "CONTENT-TYPE";

        public const String
            X_EBAY_SOA_GLOBAL_ID
            = "X-EBAY-SOA-GLOBAL-ID";

        public const String
            X_EBAY_SOA_MESSAGE_ENCODING
            = "X-EBAY-SOA-MESSAGE-ENCODING";

        public const String
            X_EBAY_SOA_MESSAGE_PROTOCOL
            = "X-EBAY-SOA-MESSAGE-PROTOCOL";

        public const String
            X_EBAY_SOA_SERVICE_NAME
            = "X-EBAY-SOA-SERVICE-NAME";

        public const String
            X_EBAY_SOA_OPERATION_NAME
            = "X-EBAY-SOA-OPERATION-NAME";

        public const String
            X_EBAY_SOA_REQUEST_DATA_FORMAT
            = "X-EBAY-SOA-REQUEST-DATA-FORMAT";

        public const String
            X_EBAY_SOA_RESPONSE_DATA_FORMAT
            = "X-EBAY-SOA-RESPONSE-DATA-FORMAT";

        public const String
            X_EBAY_SOA_SECURITY_APPNAME
            = "X-EBAY-SOA-SECURITY-APPNAME";

        public const String
            X_EBAY_SOA_SECURITY_TOKEN
            = "X-EBAY-SOA-SECURITY-TOKEN";

        public const String
            X_EBAY_SOA_SERVICE_VERSION
            = "X-EBAY-SOA-SERVICE-VERSION";

        /// <summary>
        /// The readonly modifier fixes only the reference; the request's headers and content type
        /// keep changing through SetHeader.
        /// </summary>
        private readonly WebRequest webRequest;

        public ProductMetadataServiceEx(string endPoint)
            : base()
        {
            // The next line reads Url back to build a Uri, so endPoint must be an absolute URI or
            // the Uri constructor throws.
            this.Url = endPoint;
            // The request is created once, up front, and copied by GetWebRequest for each call.
            // Headers set on it go out with every call.
            this.webRequest = base.GetWebRequest(new Uri(this.Url));

            // Set once on the template; SetHeader never changes the method.
            this.webRequest.Method = "POST";
        }

        /// <summary>
        /// Ignores uri and returns a copy of the prepared request, so later changes to Url have no
        /// effect.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri uri)
        {
            // A fresh request is built for the template's stored URI and passed to
            // StoredWebRequest.CopyTo together with the template; the result of that call is what
            // gets sent.
            return StoredWebRequest.CopyTo(this.webRequest, base.GetWebRequest(this.webRequest.RequestUri));
        }

        public void SetHeaderContentType(string headerValue)
        {
            this.SetHeader(ServiceHeaderNames.CONTENT_TYPE, headerValue);
        }

        public void SetHeaderGlobalID(string headerValue)
        {
            this.SetHeader(ServiceHeaderNames.X_EBAY_SOA_GLOBAL_ID, headerValue);
        }

        public void SetHeaderMessageEncoding(string headerValue)
        {
            this.SetHeader(ServiceHeaderNames.X_EBAY_SOA_MESSAGE_ENCODING, headerValue);
        }

        public void SetHeaderMessageProtocol(string headerValue)
        {
            this.SetHeader(ServiceHeaderNames.X_EBAY_SOA_MESSAGE_PROTOCOL, headerValue);
        }

        public void SetHeaderServiceName(string headerValue)
        {
            this.SetHeader(ServiceHeaderNames.X_EBAY_SOA_SERVICE_NAME, headerValue);
        }

        public void SetHeaderOperationName(string headerValue)
        {
            this.SetHeader(ServiceHeaderNames.X_EBAY_SOA_OPERATION_NAME, headerValue);
        }

        public void SetHeaderRequestDataFormat(string headerValue)
        {
            this.SetHeader(ServiceHeaderNames.X_EBAY_SOA_REQUEST_DATA_FORMAT, headerValue);
        }

        public void SetHeaderResponseDataFormat(string headerValue)
        {
            this.SetHeader(ServiceHeaderNames.X_EBAY_SOA_RESPONSE_DATA_FORMAT, headerValue);
        }

        public void SetHeaderSecurityAppName(string headerValue)
        {
            this.SetHeader(ServiceHeaderNames.X_EBAY_SOA_SECURITY_APPNAME, headerValue);
        }

        /// <summary>
        /// Each public setter only forwards a fixed ServiceHeaderNames value; none of them passes
        /// the security token value, so only code inside this class reaches that case.
        /// </summary>
        public void SetHeaderServiceVersion(string headerValue)
        {
            this.SetHeader(ServiceHeaderNames.X_EBAY_SOA_SERVICE_VERSION, headerValue);
        }

        /// <summary>
        /// Matches the enum value to one header, and ignores any value without a case because the
        /// switch has no default. Calling the same setter twice adds a second value under that
        /// name, because WebHeaderCollection.Add appends rather than replaces.
        /// </summary>
        private void SetHeader(ServiceHeaderNames headerName, string headerValue)
        {
            switch (headerName)
            {
                // Content-Type goes through the ContentType property, because HttpWebRequest
                // rejects it when it is added as an ordinary header.
                case ServiceHeaderNames.CONTENT_TYPE:
                    this.webRequest.ContentType = headerValue;
                    break;
                case ServiceHeaderNames.X_EBAY_SOA_GLOBAL_ID:
                    this.webRequest.Headers.Add(ProductMetadataServiceEx.X_EBAY_SOA_GLOBAL_ID, headerValue);
                    break;
                case ServiceHeaderNames.X_EBAY_SOA_MESSAGE_ENCODING:
                    this.webRequest.Headers.Add(ProductMetadataServiceEx.X_EBAY_SOA_MESSAGE_ENCODING, headerValue);
                    break;
                case ServiceHeaderNames.X_EBAY_SOA_MESSAGE_PROTOCOL:
                    this.webRequest.Headers.Add(ProductMetadataServiceEx.X_EBAY_SOA_MESSAGE_PROTOCOL, headerValue);
                    break;
                case ServiceHeaderNames.X_EBAY_SOA_SERVICE_NAME:
                    this.webRequest.Headers.Add(ProductMetadataServiceEx.X_EBAY_SOA_SERVICE_NAME, headerValue);
                    break;
                case ServiceHeaderNames.X_EBAY_SOA_OPERATION_NAME:
                    this.webRequest.Headers.Add(ProductMetadataServiceEx.X_EBAY_SOA_OPERATION_NAME, headerValue);
                    break;
                case ServiceHeaderNames.X_EBAY_SOA_REQUEST_DATA_FORMAT:
                    this.webRequest.Headers.Add(ProductMetadataServiceEx.X_EBAY_SOA_REQUEST_DATA_FORMAT, headerValue);
                    break;
                case ServiceHeaderNames.X_EBAY_SOA_RESPONSE_DATA_FORMAT:
                    this.webRequest.Headers.Add(ProductMetadataServiceEx.X_EBAY_SOA_RESPONSE_DATA_FORMAT, headerValue);
                    break;
                case ServiceHeaderNames.X_EBAY_SOA_SECURITY_APPNAME:
                    this.webRequest.Headers.Add(ProductMetadataServiceEx.X_EBAY_SOA_SECURITY_APPNAME, headerValue);
                    break;
                case ServiceHeaderNames.X_EBAY_SOA_SECURITY_TOKEN:
                    this.webRequest.Headers.Add(ProductMetadataServiceEx.X_EBAY_SOA_SECURITY_TOKEN, headerValue);
                    break;
                case ServiceHeaderNames.X_EBAY_SOA_SERVICE_VERSION:
                    this.webRequest.Headers.Add(ProductMetadataServiceEx.X_EBAY_SOA_SERVICE_VERSION, headerValue);
                    break;
            }
        }
    }
}
