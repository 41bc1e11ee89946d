/*
 * Builds configured SOAP client proxies for eBay's Trading, Product, ProductMetadata,
 * SellerProfilesManagement and Shopping services, turns each service's response into error and
 * warning messages on a wrapper response object, and issues two Trading calls, GetAccount and
 * GeteBayOfficialTime. Each call method creates a MyApiResponseType and gets a client from
 * PrepareCall. For most calls PrepareCall first swaps in the latest SellerAccount from
 * mapOfSellerAccountById under _lock and calls RefreshAccessToken. The call method then sends the
 * request, allowing one extra attempt after an expired-token error. It runs ProcessApiResponse and
 * writes the request and response XML to a log file whose unique name comes from GetXMLLogFileName
 * under _xmlLogFileNameLock. Timing is measured in a finally block, so every outcome is logged.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.IO;
using System.Xml.Serialization;

using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Web.Services.Protocols;
using eBayAPIManager.ebaySvc;
using ApiPagination = eBayAPIManager.ebaySvc.PaginationType;
using AM = eBayAPIManager.ebaySvc;
using Common;
using System.Reflection;
using Common.DataObject;

namespace eBayAPIManager
{
    public partial class eBayAPIManagerType
    {
        /// <summary>
        /// Chooses one of three client builders. GetSessionID and FetchToken get a client that
        /// carries only the application keys. GetUser with an explicit sellerToken gets a client
        /// built purely from that token, so it does not depend on SellerAccount. Every other call
        /// uses SellerAccount, which must be non-null here because its IsOAuth2Token and
        /// AccessToken are read unconditionally. The isOAuth2Token argument only affects the
        /// GetUser path.
        /// </summary>
        private eBayAPIInterfaceServiceEx PrepareCall(string callName, SiteCodeType eBaySiteId = SiteCodeType.US, int timeOut = 0, string sellerToken = null, bool isOAuth2Token = false)
        {
            // Compares exact, case-sensitive strings against the enum names, so callName must be
            // passed exactly as eBayAPICallName produces it.
            if (callName == eBayAPICallName.GetSessionID.ToString() || callName == eBayAPICallName.FetchToken.ToString())
            {
                return PrepareCallWithoutAnyToken(callName, eBaySiteId, timeOut);
            }
            else if (callName == eBayAPICallName.GetUser.ToString() && !string.IsNullOrWhiteSpace(sellerToken))
            {
                return PrepareCallForGetUser(callName, eBaySiteId, timeOut, sellerToken, isOAuth2Token);
            }

            string eBayTradingApiEndPoint_ExtraRoutingInfo = null;
            eBayAPIInterfaceServiceEx clientService = null;            

            // Replaces this instance's account object with the copy held in the shared map for the
            // same eBayUserId, so any newer access token stored there is used. If the map has no
            // entry, the current object is kept as is.
            if (SellerAccount != null)
            {
                // ensures uodating in-memory access token for given seller account
                lock (_lock)
                {
                    eBaySellerAccountDO myAcc;
                    if (mapOfSellerAccountById.TryGetValue(SellerAccount.eBayUserId, out myAcc))
                    {
                        SellerAccount = myAcc;
                    }
                }
            }

            // Runs after the swap above, so it acts on the account object just taken from the map
            // rather than on a stale one.
            RefreshAccessToken();
            

            // The Trading endpoint receives call name, numeric site id, app id and version in the
            // query string. For example, a GetAccount call on the US site gives
            // "...?callname=GetAccount&siteid=<numeric id>&appid=...&version=...&routing=new". The
            // token-less and GetUser builders use routing=default instead.
            eBayTradingApiEndPoint_ExtraRoutingInfo = eBayTradingApiEndPoint + "?callname=" + callName + "&siteid=" + GetNumericSiteId(eBaySiteId).ToString() + "&appid=" + eBayAppId + "&version=" + eBayAPIVersion + "&routing=new";            
            clientService = new eBayAPIInterfaceServiceEx(eBayTradingApiEndPoint_ExtraRoutingInfo);
            // A timeout of zero or any negative value falls back to the 300000 default, so callers
            // pass a positive value only to override it.
            if (timeOut > 0)
            {
                clientService.Timeout = timeOut;
            }
            else
            {
                clientService.Timeout = 300000; // 5 minutes allowed for any API call. eBay will have problem if we have less value.
            }

            // OAuth2 tokens travel only in the X-EBAY-API-IAF-TOKEN HTTP header, and no
            // RequesterCredentials SOAP header is created. The other branch sends the token inside
            // the SOAP header together with the app, dev and cert ids.
            if (SellerAccount.IsOAuth2Token)
            {
                clientService.SetHeader("X-EBAY-API-IAF-TOKEN", SellerAccount.AccessToken);
            }
            else
            {
                // Assigns the same URL the constructor already received, so the legacy-token
                // client points at the routed endpoint.
                clientService.Url = eBayTradingApiEndPoint_ExtraRoutingInfo;

                clientService.RequesterCredentials = new CustomSecurityHeaderType();

                // An explicit sellerToken overrides the account's token, but only for legacy
                // tokens; in the OAuth2 branch above the account's AccessToken is sent regardless.
                if (string.IsNullOrWhiteSpace(sellerToken))
                {
                    clientService.RequesterCredentials.eBayAuthToken = SellerAccount.AccessToken;
                }
                else
                {
                    clientService.RequesterCredentials.eBayAuthToken = sellerToken;
                }

                UserIdPasswordType credential = new UserIdPasswordType()
                {
                    AppId = eBayAppId,
                    DevId = eBayDevId,
                    AuthCert = eBayCertId
                };

                clientService.RequesterCredentials.Credentials = credential;
            }
                
            return clientService;
        }

        /// <summary>
        /// Uses only its arguments and configuration fields. It takes no lock, does no map swap and
        /// makes no RefreshAccessToken call, so it works when SellerAccount is null. The token's
        /// type is taken from isOAuth2Token and not from any stored account.
        /// </summary>
        private eBayAPIInterfaceServiceEx PrepareCallForGetUser(string callName, SiteCodeType eBaySiteId, int timeOut, string sellerToken, bool isOAuth2Token)
        {            
            eBayAPIInterfaceServiceEx clientService = null;

            string eBayTradingApiEndPoint_ExtraRoutingInfo = null;
            eBayTradingApiEndPoint_ExtraRoutingInfo = eBayTradingApiEndPoint + "?callname=" + callName + "&siteid=" + GetNumericSiteId(eBaySiteId).ToString() + "&appid=" + eBayAppId + "&version=" + eBayAPIVersion + "&routing=default";
            clientService = new eBayAPIInterfaceServiceEx(eBayTradingApiEndPoint_ExtraRoutingInfo);
            if (timeOut > 0)
            {
                clientService.Timeout = timeOut;
            }
            else
            {
                clientService.Timeout = 300000; // 5 minutes allowed for any API call. eBay will have problem if we have less value.
            }

            // The same header-versus-SOAP split as PrepareCall applies, but the token is always
            // the caller's sellerToken.
            if (isOAuth2Token)
            {
                clientService.SetHeader("X-EBAY-API-IAF-TOKEN", sellerToken);
            }
            else
            {
                clientService.Url = eBayTradingApiEndPoint_ExtraRoutingInfo;

                clientService.RequesterCredentials = new CustomSecurityHeaderType()
                {
                    eBayAuthToken = sellerToken,
                    Credentials = new UserIdPasswordType()
                    {
                        AppId = eBayAppId,
                        DevId = eBayDevId,
                        AuthCert = eBayCertId
                    }
                };
            }
            
            return clientService;
        }

        /// <summary>
        /// Produces a client whose RequesterCredentials holds app, dev and cert ids but no
        /// eBayAuthToken. PrepareCall routes GetSessionID and FetchToken here.
        /// </summary>
        private eBayAPIInterfaceServiceEx PrepareCallWithoutAnyToken(string callName, SiteCodeType eBaySiteId = SiteCodeType.US, int timeOut = 0)
        {
            string eBayTradingApiEndPoint_ExtraRoutingInfo = null;
            eBayAPIInterfaceServiceEx clientService = null;
            eBayTradingApiEndPoint_ExtraRoutingInfo = eBayTradingApiEndPoint + "?callname=" + callName + "&siteid=" + GetNumericSiteId(eBaySiteId).ToString() + "&appid=" + eBayAppId + "&version=" + eBayAPIVersion + "&routing=default";
            clientService = new eBayAPIInterfaceServiceEx(eBayTradingApiEndPoint_ExtraRoutingInfo);
            if (timeOut > 0)
            {
                clientService.Timeout = timeOut;
            }
            else
            {
                clientService.Timeout = 300000; // 5 minutes allowed for any API call. eBay will have problem if we have less value.
            }

            clientService.Url = eBayTradingApiEndPoint_ExtraRoutingInfo;
            clientService.RequesterCredentials = new CustomSecurityHeaderType();

            UserIdPasswordType credential = new UserIdPasswordType()
            {
                AppId = eBayAppId,
                DevId = eBayDevId,
                AuthCert = eBayCertId
            };
            clientService.RequesterCredentials.Credentials = credential;
            
            return clientService;
        }

        /// <summary>
        /// Configures the Product Service entirely through HTTP headers set by the wrapper, with no
        /// query string. The global id is derived from the site, and the account's AccessToken is
        /// sent as the security token. Unlike PrepareCall, it does not swap the account from the
        /// map or call RefreshAccessToken. It also does not pass IsOAuth2Token, so SellerAccount
        /// must already be set and hold a current token.
        /// </summary>
        private ProductService.ProductService PrepareCallForProductService(string callName, SiteCodeType eBaySiteId = SiteCodeType.US, int timeOut = 0)
        {
            string globalID = GetGlobalID(eBaySiteId);
            var service = new ProductServiceEx(eBayProductServiceEndPoint);

            if (timeOut > 0)
            {
                service.Timeout = timeOut;
            }
            else
            {
                service.Timeout = 300000; // 5 minutes allowed for any API call. eBay will have problem if we have less value.
            }

            // Each header describes the SOAP 1.1 XML exchange and names the operation, so callName
            // must match an operation this service exposes.
            service.SetHeaderContentType("text/xml");
            service.SetHeaderMessageProtocol("SOAP11");
            service.SetHeaderOperationName(callName);
            service.SetHeaderSecurityAppName(eBayAppId);
            service.SetHeaderSecurityToken(SellerAccount.AccessToken);
            service.SetHeaderServiceName("ProductService");
            service.SetHeaderServiceVersion(eBayProductServiceVersion);
            service.SetHeaderGlobalID(globalID);
            service.SetHeaderRequestDataFormat("XML");
            service.SetHeaderResponseDataFormat("XML");

            return service;
        }

        /// <summary>
        /// Takes the site before callName, the reverse of its sibling builders, so positional
        /// callers must keep that order. It sets the application name header but no security token
        /// header.
        /// </summary>
        private ProductMetadataService.ProductMetadataService PrepareCallForProductMetadataService(SiteCodeType eBaySiteId, string callName, int timeOut = 0)
        {
            string globalID = GetGlobalID(eBaySiteId);            
            var service = new ProductMetadataServiceEx(eBayProductMetdadataServiceEndPoint);

            if (timeOut > 0)
            {
                service.Timeout = timeOut;
            }
            else
            {
                service.Timeout = 300000; // 5 minutes allowed for any API call. eBay will have problem if we have less value.
            }

            service.SetHeaderContentType("text/xml");
            service.SetHeaderMessageProtocol("SOAP11");
            service.SetHeaderOperationName(callName);
            service.SetHeaderSecurityAppName(eBayAppId);
            service.SetHeaderServiceName("ProductMetadataService");
            service.SetHeaderServiceVersion(eBayProductMetadataServiceVersion);
            service.SetHeaderGlobalID(globalID);
            service.SetHeaderRequestDataFormat("XML");
            service.SetHeaderResponseDataFormat("XML");

            return service;
        }

        /// <summary>
        /// Passes IsOAuth2Token along with the token so the wrapper can choose the header form. It
        /// sets no application name header.
        /// </summary>
        private SellerProfilesManagementService.SellerProfilesManagementService PrepareCallForSellerProfilesManagementService(string callName, SiteCodeType eBaySiteId, int timeOut = 0)
        {
            string globalID = GetGlobalID(eBaySiteId);            
            var service = new SellerProfilesManagementServiceEx(eBaySellerProfilesManagementServiceEndPoint);

            if (timeOut > 0)
            {
                service.Timeout = timeOut;
            }
            else
            {
                service.Timeout = 300000; // 5 minutes allowed for any API call. eBay will have problem if we have less value.
            }

            service.SetHeaderContentType("text/xml");
            service.SetHeaderMessageProtocol("SOAP11");
            service.SetHeaderOperationName(callName);
            service.SetHeaderSecurityToken(SellerAccount.AccessToken, SellerAccount.IsOAuth2Token);
            service.SetHeaderServiceName("SellerProfilesManagementService");
            service.SetHeaderServiceVersion(eBaySellerProfilesManagementServiceVersion);
            service.SetHeaderGlobalID(globalID);
            service.SetHeaderRequestDataFormat("XML");
            service.SetHeaderResponseDataFormat("XML");

            return service;
        }

        /// <summary>
        /// Builds the Shopping endpoint URL with call name, app id, version and numeric site id in
        /// the query string. The constructor receives the bare endpoint, and Url is then
        /// overwritten with this full string.
        /// </summary>
        private ShoppingService.Shopping PrepareCallForShoppingService(string callName, SiteCodeType eBaySiteId = SiteCodeType.US, int timeOut = 0, string sellerToken = null)
        {
            string eBayShoppingServiceEndPoint_ExtraInfo = eBayShoppingServiceEndPoint + "?callname=" + callName + "&appid=" + eBayAppId
                + "&version=" + eBayShoppingServiceVersion + "&siteid=" + GetNumericSiteId(eBaySiteId).ToString();

            var service = new ShoppingEx(eBayShoppingServiceEndPoint);

            if (timeOut > 0)
            {
                service.Timeout = timeOut;
            }
            else
            {
                service.Timeout = 300000; // 5 minutes allowed for any API call. eBay will have problem if we have less value.
            }

            service.Url = eBayShoppingServiceEndPoint_ExtraInfo;

            // The account's AccessToken is sent as an IAF token header whatever its type. The call
            // name and version are repeated here as headers alongside the query string.
            service.SetHeader(ServiceHeaderNames.X_EBAY_API_IAF_TOKEN, SellerAccount.AccessToken);
            service.SetHeader(ServiceHeaderNames.X_EBAY_API_CALL_NAME, callName);
            service.SetHeader(ServiceHeaderNames.X_EBAY_API_VERSION, eBayShoppingServiceVersion);

            return service;
        }

        /// <summary>
        /// Checks a Trading response in a fixed order: a null response fails, and a missing Ack,
        /// seen as AckSpecified false from XmlSerializer, fails. Error and Warning entries are then
        /// copied into the wrapper even when Ack is Success, and entries of any other severity are
        /// ignored. Ack alone decides the result. For example, Ack Warning with one warning entry
        /// returns true with one warning message. PartialFailure or Failure returns false after
        /// messages are added. The call methods in this file discard the bool and read the wrapper
        /// afterwards.
        /// </summary>
        private bool ProcessApiResponse(MyApiResponseType response)
        {            
            if (response.ApiResponse == null)
            {
                response.AddErrorMessage("NULL Response returned from API");
                return false;
            }

            if (response.ApiResponse.AckSpecified == false)
            {
                response.AddErrorMessage("API did not return any Ack Code");
                return false;
            }

            if(response.ApiResponse.Errors != null)
            {
                foreach(ErrorType errorInfo in response.ApiResponse.Errors)
                {
                    if (errorInfo.SeverityCode == SeverityCodeType.Error)
                    {
                        response.AddErrorMessage(errorInfo.LongMessage);
                    }                      
                    else if (errorInfo.SeverityCode == SeverityCodeType.Warning)
                    {                                                
                        response.AddWarningMessage(errorInfo.LongMessage);
                    }
                }
            }

            // Returning false here leaves the collected messages in place; the Ack value is what
            // marks the call as failed.
            if (response.ApiResponse.Ack != AckCodeType.Success && response.ApiResponse.Ack != AckCodeType.Warning)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when any entry has severity Error and ErrorCode exactly "17". It adds no
        /// messages, and a null response or null Errors returns false.
        /// </summary>
        public bool ProcessApiResponseForErrorCode17(MyApiResponseType response)
        {
            if (response.ApiResponse == null)
            {
                return false;
            }

            if (response.ApiResponse.Errors != null)
            {
                foreach (ErrorType errorInfo in response.ApiResponse.Errors)
                {
                    if (errorInfo.SeverityCode == SeverityCodeType.Error && errorInfo.ErrorCode == "17")
                    {
                        return true;
                    }                    
                }
            }

            return false;
        }

        /// <summary>
        /// This is the Product Service form of ProcessApiResponse. It has no Ack-present check, so
        /// the ack field's value is used as read. Error and Warning entries become messages, and
        /// only Success or Warning returns true.
        /// </summary>
        private bool ProcessProductServiceResponse(MyProductServiceResponseType response)
        {
            if (response.ApiResponse == null)
            {
                response.AddErrorMessage("NULL Response returned from API");
                return false;
            }

            if (response.ApiResponse.errorMessage != null)
            {                
                foreach (ProductService.ErrorData errorInfo in response.ApiResponse.errorMessage)
                {
                    if (errorInfo.severity == ProductService.ErrorSeverity.Error)
                    {
                        response.AddErrorMessage(errorInfo.message);
                    }
                    else if (errorInfo.severity == ProductService.ErrorSeverity.Warning)
                    {
                        response.AddWarningMessage(errorInfo.message);
                    }
                }
            }

            if (response.ApiResponse.ack != ProductService.AckValue.Success && response.ApiResponse.ack != ProductService.AckValue.Warning)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Follows the same rules as the Product Service check, using the ProductMetadataService
        /// schema types.
        /// </summary>
        private bool ProcessProductMetadataServiceApiResponse(MyProductMetadataResponseType response)
        {
            if (response.ApiResponse == null)
            {
                response.AddErrorMessage("NULL Response returned from API");
                return false;
            }

            if (response.ApiResponse.errorMessage != null)
            {
                foreach (ProductMetadataService.ErrorData errorInfo in response.ApiResponse.errorMessage)
                {
                    if (errorInfo.severity == ProductMetadataService.ErrorSeverity.Error)
                    {
                        response.AddErrorMessage(errorInfo.message);
                    }
                    else if (errorInfo.severity == ProductMetadataService.ErrorSeverity.Warning)
                    {
                        response.AddWarningMessage(errorInfo.message);
                    }
                }
            }

            if (response.ApiResponse.ack != ProductMetadataService.AckValue.Success && response.ApiResponse.ack != ProductMetadataService.AckValue.Warning)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Follows the same rules as the Product Service check, using the
        /// SellerProfilesManagementService schema types.
        /// </summary>
        private bool ProcessSellerProfilesManagementServiceResponse(MySellerProfilesManagementServiceResponseType response)
        {
            if (response.ApiResponse == null)
            {
                response.AddErrorMessage("NULL Response returned from API");
                return false;
            }

            if (response.ApiResponse.errorMessage != null)
            {
                foreach (SellerProfilesManagementService.ErrorData errorInfo in response.ApiResponse.errorMessage)
                {
                    if (errorInfo.severity == SellerProfilesManagementService.ErrorSeverity.Error)
                    {
                        response.AddErrorMessage(errorInfo.message);
                    }
                    else if (errorInfo.severity == SellerProfilesManagementService.ErrorSeverity.Warning)
                    {
                        response.AddWarningMessage(errorInfo.message);
                    }
                }
            }

            if (response.ApiResponse.ack != SellerProfilesManagementService.AckValue.Success && response.ApiResponse.ack != SellerProfilesManagementService.AckValue.Warning)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This is the Shopping form of ProcessApiResponse, including the AckSpecified check that
        /// the three lowercase-schema services lack.
        /// </summary>
        private bool ProcessShoppingServiceResponse(MyShoppingServiceResponseType response)
        {
            if (response.ApiResponse == null)
            {
                response.AddErrorMessage("NULL Response returned from API");
                return false;
            }

            if (response.ApiResponse.AckSpecified == false)
            {
                response.AddErrorMessage("API did not return any Ack Code");
                return false;
            }

            if (response.ApiResponse.Errors != null)
            {
                foreach (ShoppingService.ErrorType errorInfo in response.ApiResponse.Errors)
                {
                    if (errorInfo.SeverityCode == ShoppingService.SeverityCodeType.Error)
                    {
                        response.AddErrorMessage(errorInfo.LongMessage);
                    }
                    else if (errorInfo.SeverityCode == ShoppingService.SeverityCodeType.Warning)
                    {
                        response.AddWarningMessage(errorInfo.LongMessage);
                    }
                }
            }

            if (response.ApiResponse.Ack != ShoppingService.AckCodeType.Success && response.ApiResponse.Ack != ShoppingService.AckCodeType.Warning)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns an empty string when there is no LogManager or API logging is off, and callers
        /// pass that value on unchanged. Otherwise it builds
        /// "site_user_call[_id_identifier]_dt_ticks[_OK|_ERROR].txt" in the log file's directory.
        /// For example, US, user "abc", GetAccountResponseType, identifier "42" and success give
        /// "US_abc_GetAccountResponseType_id_42_dt_&lt;ticks&gt;_OK.txt". A null SellerAccount
        /// leaves an empty user part, as in "US__...".
        /// </summary>
        private string GetXMLLogFileName(SiteCodeType siteId, string apiCallName, bool? isResponseSuccessful = null, string identifier = null)
        {
            if(LogManager == null || !LogManager.IsEnabled(LogCategory.API))
            {
                return string.Empty;
            }

            string fileName = string.Empty;
            // Log files go into the folder of the configured main log file, not a separate log
            // directory.
            string directory = Path.GetDirectoryName(LogManager.LogConfig.LogFileName);

            bool isFileNameSame = true;
            // The lock and the existence check together make each returned name distinct across
            // threads of this process. The loop waits 50 ms whenever the name exists, so the tick
            // count changes before the next try.
            lock (_xmlLogFileNameLock)
            {
                while(isFileNameSame)
                {
                    if (!isResponseSuccessful.HasValue)
                    {
                        if (string.IsNullOrWhiteSpace(identifier))
                        {
                            // When isResponseSuccessful is null, the name gets no _OK or _ERROR
                            // suffix; neither call method in this file passes null.
                            fileName = siteId.ToString() + "_" + SellerAccount?.eBayUserId + "_" + apiCallName + "_dt_" + DateTime.UtcNow.Ticks.ToString() + ".txt";
                        }
                        else
                        {
                            fileName = siteId.ToString() + "_" + SellerAccount?.eBayUserId + "_" + apiCallName + "_id_" + identifier + "_dt_" + DateTime.UtcNow.Ticks.ToString() + ".txt";
                        }
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(identifier))
                        {
                            fileName = siteId.ToString() + "_" + SellerAccount?.eBayUserId + "_" + apiCallName + "_dt_" + DateTime.UtcNow.Ticks.ToString() + ((bool)isResponseSuccessful ? "_OK" : "_ERROR") + ".txt";
                        }
                        else
                        {
                            fileName = siteId.ToString() + "_" + SellerAccount?.eBayUserId + "_" + apiCallName + "_id_" + identifier + "_dt_" + DateTime.UtcNow.Ticks.ToString() + ((bool)isResponseSuccessful ? "_OK" : "_ERROR") + ".txt";
                        }
                    }

                    //removing extraneous character from teh generated file name, so file name is created in a safe way
                    char[] invalidChars = Path.GetInvalidFileNameChars();
                    // Sanitising runs before Path.Combine because the invalid-file-name set
                    // includes path separators. Replacing them after combining would mangle the
                    // directory part.
                    foreach (char ch in invalidChars)
                    {
                        while(fileName.IndexOf(ch) != -1)
                        {
                            fileName = fileName.Replace(ch, '_');
                        }
                    }

                    fileName = Path.Combine(directory, fileName);

                    // Any name that already exists is rejected, even one created by an earlier
                    // call with an identical tick value.
                    isFileNameSame = File.Exists(fileName);

                    if (isFileNameSame)
                    {
                        Thread.Sleep(50);
                        continue;
                    }

                    // Creates the empty file while still holding the lock, so the name is reserved
                    // before another thread can check it.
                    File.AppendAllText(fileName, string.Empty);
                    break;
                }
            }

            return fileName;
        }

        /// <summary>
        /// Fetches one page of up to 200 account entries, newest first. Filter priority is itemID,
        /// then a start and end date range, then the last invoice. When only one date is given, the
        /// request falls back to LastInvoice, although the date is still recorded as an input. The
        /// method returns the wrapper in every case and does not rethrow.
        /// </summary>
        public MyApiResponseType GetAccount(
            AM.SiteCodeType eBaySiteId,
            DateTime? startDate, DateTime? endDate,
            string itemID,
            int pageNumber)
        {
            // Dates are adjusted only when no itemID is given, because an item filter ignores
            // them.
            if (string.IsNullOrWhiteSpace(itemID))
            {
                if (startDate.HasValue)
                {
                    // Keeps the year, month and day as stored and labels them UTC without any
                    // time-zone conversion. The start then moves forward one day: a start at 15:30
                    // on day D becomes 00:00 UTC on day D+1. An end at 09:00 on day E becomes
                    // 00:00 UTC on day E.
                    startDate = new DateTime(startDate.Value.Year, startDate.Value.Month, startDate.Value.Day, 0, 0, 0, DateTimeKind.Utc);
                    startDate = startDate.Value.AddDays(1);
                }

                if (endDate.HasValue)
                {
                    endDate = new DateTime(endDate.Value.Year, endDate.Value.Month, endDate.Value.Day, 0, 0, 0, DateTimeKind.Utc);
                }
            }
            
            MyApiResponseType apiResponse = new MyApiResponseType();
            apiResponse.PerformanceDataObject.EntityName = EntityNameEnum.PaymentHistory;
            apiResponse.AddInput("eBaySiteId", eBaySiteId.ToString());
            // Records the already adjusted dates, so logged inputs show what was sent rather than
            // what the caller passed.
            apiResponse.AddInput("StartDate", startDate.HasValue ? startDate.Value.ToString() : "Not specified");
            apiResponse.AddInput("EndDate", endDate.HasValue ? endDate.Value.ToString() : "Not specified");

            string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            LogManagerType.LogDebug(LogManager, $"Method Start executing: {methodName}.");
            int stopWatchId = StopWatchType.Start();
            
            GetAccountRequestType apiRequest = null;
            GetAccountResponseType apiResponsePost = null;

            try
            {
                // create web service client
                eBayAPIInterfaceServiceEx clientService = PrepareCall(eBayAPICallName.GetAccount.ToString(), eBaySiteId);

                // prepare request
                apiRequest = new GetAccountRequestType();
                apiRequest.Version = eBayAPIVersion;
                apiRequest.IncludeConversionRate = true;
                apiRequest.IncludeConversionRateSpecified = true;

                if (!string.IsNullOrWhiteSpace(itemID))
                {
                    apiRequest.ItemID = itemID;
                }
                else if (startDate.HasValue && endDate.HasValue)
                {
                    apiRequest.BeginDate = startDate.Value;
                    apiRequest.BeginDateSpecified = true;
                    apiRequest.EndDate = endDate.Value;
                    apiRequest.EndDateSpecified = true;
                    apiRequest.AccountHistorySelection = AccountHistorySelectionCodeType.BetweenSpecifiedDates;
                    apiRequest.AccountHistorySelectionSpecified = true;
                }
                else
                {
                    apiRequest.AccountHistorySelection = AccountHistorySelectionCodeType.LastInvoice;
                    apiRequest.AccountHistorySelectionSpecified = true;
                }

                apiRequest.AccountEntrySortType = AccountEntrySortTypeCodeType.AccountEntryCreatedTimeDescending;
                apiRequest.AccountEntrySortTypeSpecified = true;
                apiRequest.IncludeNettedEntries = true;
                apiRequest.IncludeNettedEntriesSpecified = true;
                // Pagination is fixed at 200 entries per page, and pageNumber is sent unchecked,
                // so the caller drives paging.
                apiRequest.Pagination = new ApiPagination();
                apiRequest.Pagination.PageNumber = pageNumber;
                apiRequest.Pagination.PageNumberSpecified = true;
                apiRequest.Pagination.EntriesPerPage = 200;
                apiRequest.Pagination.EntriesPerPageSpecified = true;
                apiResponse.ApiRequest = apiRequest;

                //Allow retries when any temporary error occurs
                const int MAX_RETRY_COUNT = 1;
                // With MAX_RETRY_COUNT at 1, only one ordinary attempt is made. The expired-token
                // branch winds retryCount back so exactly one more attempt follows. Trace: attempt
                // 1 fails with ExpiredIAFToken, the token is refreshed, retryCount returns to 0,
                // and attempt 2 runs. If attempt 2 fails, its message is kept and the loop ends.
                int retryCount = 0;
                string errorMessage = null;
                bool hasRetriedForExpiredIAFToken = false;

                #region process signature
                // Signature headers are added to the client before the send. A non-null result
                // from AddSignatureHeaders is recorded on the wrapper.
                if (AddSignatureHeaders(clientService, apiRequest, eBaySiteId) != null)
                {
                    apiResponse.SetSigningKeyCreated(true);
                }
                #endregion

                #region MAKE API REQUEST
                // Disposes the client once the attempt loop ends, including when an attempt throws
                // out of the loop.
                using (clientService)
                {
                    while (retryCount < MAX_RETRY_COUNT)
                    {
                        ++retryCount;
                        try
                        {
                            apiResponsePost = clientService.GetAccount(apiRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            // Matches the whole exception message ignoring case, so a message that
                            // merely contains the expired-token text takes the ordinary failure
                            // path.
                            if (!hasRetriedForExpiredIAFToken && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);

                                --retryCount;
                                hasRetriedForExpiredIAFToken = true;
                                continue;
                            }

                            errorMessage = ex.Message;

                            // A usage-limit error leaves the loop at once, skipping the one-second
                            // pause.
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }

                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                }
                #endregion

                #region HANDLE API RESPONSE
                // A non-null response means an attempt succeeded at transport level. Ack-level
                // failures are still handled here and show up as messages in the wrapper.
                if (apiResponsePost != null)
                {
                    apiResponse.ApiResponse = apiResponsePost;

                    ProcessApiResponse(apiResponse);

                    // ProcessApiResponse must run first, because IsSuccessful decides the _OK or
                    // _ERROR suffix. Request and response are then written to the same file.
                    string xmlLogFileName = GetXMLLogFileName(eBaySiteId, apiResponsePost.GetType().Name, apiResponse.IsSuccessful(), itemID);
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML<GetAccountRequestType>(LogManager, apiRequest, xmlLogFileName);
                    LogManagerType.LogApiCallAsXML<GetAccountResponseType>(LogManager, apiResponsePost, xmlLogFileName);
                    
                }
                else
                {
                    // Reached only when every attempt threw, so errorMessage holds the last
                    // attempt's message. The request is logged alone under an _ERROR name based on
                    // the request type.
                    apiResponse.AddErrorMessage(errorMessage);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<GetAccountRequestType>(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false, itemID), errorMessage);
                    
                }
                #endregion
            }
            catch (Exception ex)
            {
                #region HANDLE EXCEPTION                
                // Handles failures outside the send loop, such as in PrepareCall, signing or
                // logging. It logs whichever of response or request exists.
                if (apiResponsePost != null)
                {                    
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML<GetAccountResponseType>(LogManager, apiResponsePost, GetXMLLogFileName(eBaySiteId, apiResponsePost.GetType().Name, apiResponse.IsSuccessful(), itemID), ex.Message);                    
                }
                else if (apiRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<GetAccountRequestType>(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false, itemID), ex.Message);                    
                }
                // INTERNAL_ERROR_TO_APPLICATION messages are not added to the wrapper. Other
                // exceptions are recorded on the wrapper and the method still returns normally.
                if (!ex.Message.Equals(INTERNAL_ERROR_TO_APPLICATION))
                {
                    apiResponse.AddExceptionMessage(ex);
                    ex.Source = MessageSource.eBayAPIManager.ToString();                    
                }
                #endregion
            }
            finally
            {
                #region COMPUTE PERFORMANCE               
                // Elapsed time is stored on the wrapper as well as logged; GeteBayOfficialTime
                // only logs it.
                var timeElapsed = StopWatchType.Stop(stopWatchId);
                apiResponse.PerformanceDataObject.TotalExecutionTimeInMS = timeElapsed.TotalMilliseconds;

                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, timeElapsed.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, $"Method End executing: {methodName}.");
                #endregion
            }

            return apiResponse;
        }

        /// <summary>
        /// Checks for the lowercase substrings ".qa." or ".sandbox." in the Trading endpoint. For
        /// example, a host containing ".sandbox." returns true, and any other endpoint returns
        /// false.
        /// </summary>
        private bool IsNotInProductionEnvironment()
        {
            if (eBayTradingApiEndPoint.ToLower().Contains(".qa.") || eBayTradingApiEndPoint.ToLower().Contains(".sandbox."))
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Fetches eBay's official time through the Trading API without signature headers. The
        /// request is built before PrepareCall, so a failure while preparing the client can still
        /// log the request. Unlike GetAccount, the outer catch rethrows, so the caller gets the
        /// exception instead of the wrapper.
        /// </summary>
        public MyApiResponseType GeteBayOfficialTime(AM.SiteCodeType eBaySiteId)
        {
            MyApiResponseType apiResponse = new MyApiResponseType();
            apiResponse.PerformanceDataObject.EntityName = EntityNameEnum.Other;
            apiResponse.AddInput("eBaySiteId", eBaySiteId.ToString());


            string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            LogManagerType.LogDebug(LogManager, $"Method Start executing: {methodName}.");
            int stopWatchId = StopWatchType.Start();

            GeteBayOfficialTimeRequestType requestBase = null;
            GeteBayOfficialTimeResponseType responseBase = null;

            try
            {
                // prepare request
                requestBase = new GeteBayOfficialTimeRequestType();
                requestBase.Version = eBayAPIVersion;
                apiResponse.ApiRequest = requestBase;

                // create web service client
                var service = PrepareCall(eBayAPICallName.GeteBayOfficialTime.ToString(), eBaySiteId);
                
                //Allow retries when any temporary error occurs
                const int MAX_RETRY_COUNT = 1;
                // Uses the same single attempt plus one expired-token attempt as GetAccount.
                int retryCount = 0;
                string errorMessage = null;
                bool hasRetriedForExpiredIAFToken = false;

                #region MAKE API REQUEST
                using (service)
                {
                    while (retryCount < MAX_RETRY_COUNT)
                    {
                        ++retryCount;
                        try
                        {
                            responseBase = service.GeteBayOfficialTime(requestBase);
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (!hasRetriedForExpiredIAFToken && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);

                                --retryCount;
                                hasRetriedForExpiredIAFToken = true;
                                continue;
                            }

                            errorMessage = ex.Message;

                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }

                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                }
                #endregion

                #region HANDLE API RESPONSE
                //Got response        
                if (responseBase != null)
                {
                    apiResponse.ApiResponse = responseBase;

                    ProcessApiResponse(apiResponse);

                    // Has no identifier argument, so the log name has no _id_ part.
                    string xmlLogFileName = GetXMLLogFileName(eBaySiteId, responseBase.GetType().Name, apiResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML<GeteBayOfficialTimeRequestType>(LogManager, requestBase, xmlLogFileName);
                    LogManagerType.LogApiCallAsXML<GeteBayOfficialTimeResponseType>(LogManager, responseBase, xmlLogFileName);
                }
                // Received null response
                else
                {
                    // errorMessage is the last attempt's exception message, because a null
                    // response means every attempt threw.
                    apiResponse.AddErrorMessage(errorMessage);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<GeteBayOfficialTimeRequestType>(LogManager, requestBase, GetXMLLogFileName(eBaySiteId, requestBase.GetType().Name, false), errorMessage);                    
                }
                #endregion
            }
            catch (Exception ex)
            {
                #region HANDLE EXCEPTION
                
                if (responseBase != null)
                {                    
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML<GeteBayOfficialTimeResponseType>(LogManager, responseBase, GetXMLLogFileName(eBaySiteId, responseBase.GetType().Name, apiResponse.IsSuccessful()), ex.Message);                    
                }
                else if (requestBase != null)
                {                    
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<GeteBayOfficialTimeRequestType>(LogManager, requestBase, GetXMLLogFileName(eBaySiteId, requestBase.GetType().Name, false), ex.Message);
                }
                
                // The exception is recorded on the wrapper before rethrowing, but the wrapper is
                // not returned on this path.
                apiResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.eBayAPIManager.ToString();                
                // The bare throw keeps the original stack trace. The Source set just above stays
                // on the same exception object the caller receives.
                throw;
                #endregion
            }
            finally
            {
                #region COMPUTE PERFORMANCE                
                // Runs whether the method returns or rethrows, so the timing and end lines are
                // always logged.
                var timeElapsed = StopWatchType.Stop(stopWatchId);

                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, timeElapsed.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, $"Method End executing: {methodName}.");
                #endregion
            }

            return apiResponse;
        }
    }
}
