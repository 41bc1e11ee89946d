/*
 * Sends user, store and vehicle-compatibility lookups to eBay and returns each result inside a
 * response wrapper that carries the raw request, the raw reply, any error text and timing data.
 * Every public method follows the same path: record the entity and inputs for performance data,
 * start a stopwatch, build and fill the request, get a service proxy from PrepareCall or
 * PrepareCallForProductMetadataService, and make the call inside a guarded loop. On success it
 * hands the wrapper to ProcessApiResponse or ProcessProductMetadataServiceApiResponse and writes
 * the request and reply XML to one log file. An expired-token error triggers RefreshAccessToken
 * and exactly one more call, while any other call failure is stored as an error message instead of
 * being thrown. Exceptions raised outside the call itself are logged, recorded on the wrapper,
 * tagged with the Ebay message source and rethrown.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Common;
using Common.DataObject;
using eBayAPIManager.ebaySvc;

namespace eBayAPIManager
{
    /// <summary>
    /// This is the base class for eBay API calls
    /// To enhance the existing calls or write new API calls follow the steps carefully
    /// 1. Goto "/ebay/ebaySvc" folder delete the existing WSDL and xsds, and Download the latest files from eBay and rename them as "eBaySvc.wsdl" and "eBaySvc_portBinding.xsd"
    /// 2. Goto Solution explorer -> Right click on "eBaySvc_portBinding.xsd" -> Click on "Run Custom Tool" to regenerate "eBaySvc.cs" file with latest eBaySvc.wsdl file
    /// 3. Select the already modified "eBaySvc.cs" file -> Cut it -> Delete the file from Solution -> Paste the modified cs file in "/ebay/ebaySvc" folder
    /// 4. Open the eBaySvc.cs file -> Add namesapce to the proxy class (Example: namespace ebaySvc)
    /// 5. Change the access modifiers of all classes, properties & methods inside eBaySvc.cs file from [public or protected] to internal
    /// 6. Write all the new API methods in this class (eBayAPIManager.cs). You can clone and modify the existing API methods by following the below steps
    ///    * Clone any existing API method in this class and modify the method name accordingly
    ///    * Change the XML Specific request and response objects as required in the cloned API method
    ///    * Change/Update the eBay API call name in the eBayAPICallName enum
    /// 7. Add a new method in this class to process the ApiResponses from eBay for each entity separately and call the new method from the end of the newly updated API method
    /// </summary>
    public partial class eBayAPIManagerType
    {
        /// <summary>
        /// Gets the UserPreferences on for eBay authentication for specified site.
        /// </summary>
        /// <param name="eBaySiteId">eBay site ID value.</param>
        /// <returns></returns>
        public MyApiResponseType GetUserPreferences(SiteCodeType eBaySiteId)
        {
            //Instantiate response objects
            MyApiResponseType apiResponse = new MyApiResponseType();
            // EntityName and the inputs recorded here label the PerformanceDataObject that travels
            // back with the result, so the timing can be matched to the call and site that
            // produced it.
            apiResponse.PerformanceDataObject.EntityName = EntityNameEnum.UserPreferences;
            apiResponse.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            // Reflection yields the running method's own name, here "GetUserPreferences", which is
            // reused in the start, duration and end log lines.
            String cmName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            // The id returned here is the handle the finally block passes to StopWatchType.Stop,
            // so the measured time covers request building, the call, any retry pause, response
            // processing and logging.
            int _stopWatchId = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, String.Format("Method Start executing: {0}.", cmName));
            //Instantiate request and response objects
            GetUserPreferencesRequestType apiRequest = null;
            // Both variables are declared outside the try so the catch block can tell how far the
            // method got: a non-null apiResponse2 means eBay answered, and a non-null apiRequest
            // alone means the request was built but no reply was stored.
            GetUserPreferencesResponseType apiResponse2 = null;            
            //API Call implementation
            try
            {
                GetUserPreferencesRequestType request = new GetUserPreferencesRequestType();
                //Set Core Request
                request.Version = eBayAPIVersion; 
                // A one-element array holds the default value of DetailLevelCodeType; this method
                // never sets that element to anything else.
                request.DetailLevel = new DetailLevelCodeType[1];
                // apiRequest and request refer to the same object, so every property set through
                // apiRequest below is also visible on the wrapper's ApiRequest.
                apiRequest = request;
                apiResponse.ApiRequest = apiRequest;
                //Set Configurable Request
                apiRequest.ShowBidderNoticePreferences = true;
                // In XmlSerializer-generated proxy types a value-type member is written to the
                // request XML only when its matching Specified flag is true, which is why each
                // Show value in this block is paired with its Specified flag; dropping a Specified
                // line silently removes that preference group from the request.
                apiRequest.ShowBidderNoticePreferencesSpecified = true;
                apiRequest.ShowCombinedPaymentPreferences = true;
                apiRequest.ShowCombinedPaymentPreferencesSpecified = true;
                apiRequest.ShowDispatchCutoffTimePreferences = true;
                apiRequest.ShowDispatchCutoffTimePreferencesSpecified = true;
                apiRequest.ShoweBayPLUSPreference = true;
                apiRequest.ShoweBayPLUSPreferenceSpecified = true;
                apiRequest.ShowEmailShipmentTrackingNumberPreference = true;
                apiRequest.ShowEmailShipmentTrackingNumberPreferenceSpecified = true;
                apiRequest.ShowEndOfAuctionEmailPreferences = true;
                apiRequest.ShowEndOfAuctionEmailPreferencesSpecified = true;
                apiRequest.ShowGlobalShippingProgramListingPreference = true;
                apiRequest.ShowGlobalShippingProgramListingPreferenceSpecified = true;
                apiRequest.ShowGlobalShippingProgramPreference = true;
                apiRequest.ShowGlobalShippingProgramPreferenceSpecified = true;
                apiRequest.ShowOutOfStockControlPreference = true;
                apiRequest.ShowOutOfStockControlPreferenceSpecified = true;
                apiRequest.ShowOverrideGSPServiceWithIntlServicePreference = true;
                apiRequest.ShowOverrideGSPServiceWithIntlServicePreferenceSpecified = true;
                apiRequest.ShowPickupDropoffPreferences = true;
                apiRequest.ShowPickupDropoffPreferencesSpecified = true;
                apiRequest.ShowProStoresPreferences = true;
                apiRequest.ShowProStoresPreferencesSpecified = true;
                apiRequest.ShowPurchaseReminderEmailPreferences = true;
                apiRequest.ShowPurchaseReminderEmailPreferencesSpecified = true;
                apiRequest.ShowRequiredShipPhoneNumberPreference = true;
                apiRequest.ShowRequiredShipPhoneNumberPreferenceSpecified = true;
                apiRequest.ShowSellerExcludeShipToLocationPreference = true;
                apiRequest.ShowSellerExcludeShipToLocationPreferenceSpecified = true;
                apiRequest.ShowSellerFavoriteItemPreferences = true;
                apiRequest.ShowSellerFavoriteItemPreferencesSpecified = true;
                apiRequest.ShowSellerPaymentPreferences = true;
                apiRequest.ShowSellerPaymentPreferencesSpecified = true;
                apiRequest.ShowSellerProfilePreferences = true;
                apiRequest.ShowSellerProfilePreferencesSpecified = true;
                apiRequest.ShowSellerReturnPreferences = true;
                apiRequest.ShowSellerReturnPreferencesSpecified = true;
                apiRequest.ShowUnpaidItemAssistanceExclusionList = true;
                apiRequest.ShowUnpaidItemAssistanceExclusionListSpecified = true;
                apiRequest.ShowUnpaidItemAssistancePreference = true;
                apiRequest.ShowUnpaidItemAssistancePreferenceSpecified = true;
                // The call name comes from the eBayAPICallName enum through ToString. The zero,
                // null and false arguments match those passed by GetStore and GetBuyerDetails;
                // only GetUser supplies its own token and token flag here.
                eBayAPIInterfaceService service = PrepareCall(eBayAPICallName.GetUserPreferences.ToString(), eBaySiteId, 0, null, false);

                // x counts attempts against a limit of one. A normal call, or any non-token
                // failure, leaves x at 1 and ends the loop; only the expired-token branch rolls x
                // back to 0 so that the loop body runs once more.
                int x = 0;
                // strApiError keeps the message of the last failed attempt and becomes the
                // wrapper's error message when no reply is obtained.
                string strApiError = null;
                bool isTokenFailCaseChecked = false;
                // Disposing the service at the end of the using block releases the proxy once the
                // loop is done, whether the call succeeded, failed or threw.
                using (service)
                {
                    while (x < 1)
                    {
                        x++;
                        try
                        {
                            // Any reply object is stored, including one that reports errors in its
                            // own fields. Only a thrown exception counts as a failure in this
                            // loop.
                            apiResponse2 = service.GetUserPreferences(apiRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            // Both sides are lower-cased, so the match ignores case but still
                            // needs the whole exception message to equal ExpiredIAFToken; a
                            // message with any extra text goes to the generic handling below
                            // instead.
                            if (!isTokenFailCaseChecked && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                //do refresh token and make the api call again
                                RefreshAccessToken(true);
                                // Undoing the increment lets the while condition pass again, so
                                // the same apiRequest is sent once more through the same service
                                // instance after the refresh. Trace: x goes 0 to 1, the token
                                // error arrives, x returns to 0, continue, x goes 0 to 1, and the
                                // second call is made.
                                x--;
                                // Setting the flag means a second expired-token message on the
                                // retried call falls through to the normal error handling instead
                                // of refreshing again.
                                isTokenFailCaseChecked = true;
                                continue;
                            }
                            // Only non-token failures and a repeated token failure reach this
                            // point, and each overwrites any earlier message.
                            strApiError = ex.Message;
                            // The usage-limit message ends the loop at once, skipping the
                            // one-second pause below.
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }
                            // The pause blocks the calling thread for one second. Because x is
                            // already 1, the loop then ends, so the delay comes before the error
                            // is returned and no further attempt is made.
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                }

                // apiResponse2 stays null only when every attempt threw, and that is the only way
                // to reach the else branch.
                if (apiResponse2 != null)
                {
                    // The reply must be attached before ProcessApiResponse runs, because that
                    // method receives only the wrapper.
                    apiResponse.ApiResponse = apiResponse2;
                    //Process useful information from the API response to return to caller
                    ProcessApiResponse(apiResponse);
                    // The success flag built into the file name is read from apiResponse after
                    // ProcessApiResponse has run. The same name is then used for both XML logs, so
                    // the request and its reply land in one file.
                    string xmlLogFileName = GetXMLLogFileName(eBaySiteId, apiResponse2.GetType().Name, apiResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, xmlLogFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse2, xmlLogFileName);
                }
                else
                {
                    // The error is stored in the wrapper instead of being thrown, so a failed call
                    // still returns normally and callers must inspect the wrapper rather than
                    // catch an exception.
                    apiResponse.AddErrorMessage(strApiError);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    // Only the request is logged on this path, under a name built from the request
                    // type with a false success flag, together with the captured error text.
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), strApiError);
                }
            }
            catch (Exception ex)
            {
                // Reaching this catch with a stored reply means the exception came after eBay
                // answered, during processing or logging, so the reply is the object logged. With
                // only a request, the exception happened before any reply was stored, for example
                // in PrepareCall or RefreshAccessToken. When apiRequest is still null, nothing is
                // logged here.
                if (apiResponse2 != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse2, GetXMLLogFileName(eBaySiteId, apiResponse2.GetType().Name, apiResponse.IsSuccessful()), ex.Message);
                }
                else if (apiRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), ex.Message);
                }
                // The exception is recorded on the wrapper, but the wrapper is not handed back on
                // this path because the exception is rethrown.
                apiResponse.AddExceptionMessage(ex);
                // Source is overwritten with the Ebay message source before the rethrow, so
                // upstream handlers see the exception labelled as coming from eBay; the bare throw
                // keeps the original stack trace.
                ex.Source = MessageSource.Ebay.ToString();
                throw;
            }
            finally
            {
                // This block runs on success, on a handled call error and on rethrow alike, so the
                // stopwatch started above is always stopped and its elapsed time stored on the
                // wrapper.
                TimeSpan ts = StopWatchType.Stop(_stopWatchId);
                apiResponse.PerformanceDataObject.TotalExecutionTimeInMS = ts.TotalMilliseconds;
                LogManagerType.LogAPICalls(eBayAPIManagerType.LogManager, String.Format("Call {0} took {1}.", cmName, ts.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, String.Format("Method End executing: {0}.", cmName));
            }
            // Reached only when no exception escaped; the wrapper then holds either a processed
            // reply or an error message.
            return apiResponse;
        }


        /// <summary>
        /// Gets the User on for eBay authentication for specified site.
        /// </summary>
        /// <param name="eBaySiteId">eBay site ID value.</param>
        /// <param name="eBayAuthToken"></param>
        /// <returns></returns>
        public MyApiResponseType GetUser(SiteCodeType eBaySiteId, string eBayAuthToken, bool isOAuth2Token)
        {
            //Instantiate response objects
            MyApiResponseType apiResponse = new MyApiResponseType();
            // The setup matches GetUserPreferences. Only the site id is recorded as an input; the
            // token argument is not added to the performance data.
            apiResponse.PerformanceDataObject.EntityName = EntityNameEnum.User;
            apiResponse.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            String cmName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            int _stopWatchId = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, String.Format("Method Start executing: {0}.", cmName));
            //Instantiate request and response objects
            GetUserRequestType apiRequest = null;
            // Declared before the try so the catch block can choose between logging the reply and
            // logging the request.
            GetUserResponseType apiResponse2 = null;            
            //API Call implementation
            try
            {
                GetUserRequestType request = new GetUserRequestType();
                //Set Core Request
                request.Version = eBayAPIVersion;
                // As in GetUserPreferences, this is a one-element array holding the enum's default
                // value.
                request.DetailLevel = new DetailLevelCodeType[1];
                apiRequest = request;
                apiResponse.ApiRequest = apiRequest;
                //Set Configurable Request
                apiRequest.IncludeFeatureEligibility = true;
                // Setting the Specified flag is what makes the serializer emit
                // IncludeFeatureEligibility; without it the true value would not be sent.
                apiRequest.IncludeFeatureEligibilitySpecified = true;
                // Unlike the other methods here, GetUser forwards the caller's eBayAuthToken and
                // isOAuth2Token to PrepareCall instead of null and false.
                eBayAPIInterfaceService service = PrepareCall(eBayAPICallName.GetUser.ToString(), eBaySiteId, 0, eBayAuthToken, isOAuth2Token);

                // This is the same single-attempt loop as in GetUserPreferences: one extra call
                // after an expired-token refresh, and none otherwise.
                int x = 0;
                string strApiError = null;
                bool isTokenFailCaseChecked = false;
                using (service)
                {
                    while (x < 1)
                    {
                        x++;
                        try
                        {
                            apiResponse2 = service.GetUser(apiRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            // Once isTokenFailCaseChecked is true, a second expired-token message
                            // falls through to the generic error handling instead of refreshing
                            // again.
                            if (!isTokenFailCaseChecked && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                //do refresh token and make the api call again
                                RefreshAccessToken(true);
                                // x returns to 0 so that the while condition admits the retried
                                // call.
                                x--;
                                isTokenFailCaseChecked = true;
                                continue;
                            }
                            strApiError = ex.Message;
                            // A usage-limit message exits immediately, while every other message
                            // takes the one-second pause first.
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                }

                // A stored reply takes the processing path even when it carries eBay error fields;
                // only a call that threw on every attempt leaves this null.
                if (apiResponse2 != null)
                {
                    apiResponse.ApiResponse = apiResponse2;
                    //Process useful information from the API response to return to caller
                    ProcessApiResponse(apiResponse);
                    string xmlLogFileName = GetXMLLogFileName(eBaySiteId, apiResponse2.GetType().Name, apiResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, xmlLogFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse2, xmlLogFileName);
                }
                else
                {
                    // A failed call comes back as a wrapper holding this error message rather than
                    // as an exception.
                    apiResponse.AddErrorMessage(strApiError);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), strApiError);
                }
            }
            catch (Exception ex)
            {
                // A stored reply here means the exception came from processing or logging after
                // eBay had already answered.
                if (apiResponse2 != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse2, GetXMLLogFileName(eBaySiteId, apiResponse2.GetType().Name, apiResponse.IsSuccessful()), ex.Message);
                }
                else if (apiRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), ex.Message);
                }
                apiResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.Ebay.ToString();
                throw;
            }
            finally
            {
                // The elapsed time is written to the wrapper on every exit path, including the
                // rethrow.
                TimeSpan ts = StopWatchType.Stop(_stopWatchId);
                apiResponse.PerformanceDataObject.TotalExecutionTimeInMS = ts.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, String.Format("Call {0} took {1}.", cmName, ts.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, String.Format("Method End executing: {0}.", cmName));
            }
            return apiResponse;
        }

        /// <summary>
        /// Gets the User on for eBay authentication for specified site.
        /// </summary>
        /// <param name="eBaySiteId">eBay site ID value.</param>
        /// <param name="itemID"></param>
        /// <param name="buyerUserID"></param>
        /// <returns></returns>
        public MyApiResponseType GetBuyerDetails(SiteCodeType eBaySiteId, string itemID, string buyerUserID)
        {
            //Instantiate response objects
            MyApiResponseType apiResponse = new MyApiResponseType();
            // Recording the entity and site first means these values are set even if the inputs
            // below cannot be read.
            apiResponse.PerformanceDataObject.EntityName = EntityNameEnum.BuyerDetails;
            apiResponse.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            // ToString on a string returns the same text but throws NullReferenceException for
            // null, so a null itemID or buyerUserID fails here, before the stopwatch starts and
            // outside the try, and nothing is logged for it.
            apiResponse.PerformanceDataObject.AddInput("ItemID", itemID.ToString());
            apiResponse.PerformanceDataObject.AddInput("Buyer UserID", buyerUserID.ToString());
            String cmName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            int _stopWatchId = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, String.Format("Method Start executing: {0}.", cmName));
            //Instantiate request and response objects
            GetUserRequestType apiRequest = null;
            // This method reuses the GetUser request and reply types; it differs from GetUser by
            // filling ItemID and UserID.
            GetUserResponseType apiResponse2 = null;            
            //API Call implementation
            try
            {
                GetUserRequestType request = new GetUserRequestType();
                //Set Core Request
                request.Version = eBayAPIVersion;
                request.DetailLevel = new DetailLevelCodeType[1];
                apiRequest = request;
                apiResponse.ApiRequest = apiRequest;
                //Set Configurable Request
                apiRequest.ItemID = itemID;
                apiRequest.UserID = buyerUserID;
                apiRequest.IncludeFeatureEligibility = true;
                // The Specified flag is required for IncludeFeatureEligibility to appear in the
                // serialized request.
                apiRequest.IncludeFeatureEligibilitySpecified = true;
                // The call name is GetUser because this method sends that same operation, and
                // PrepareCall receives null and false rather than a caller-supplied token.
                eBayAPIInterfaceService service = PrepareCall(eBayAPICallName.GetUser.ToString(), eBaySiteId, 0, null, false);

                // The same single-attempt loop applies: a retry happens only once, after an
                // expired-token refresh.
                int x = 0;
                string strApiError = null;
                bool isTokenFailCaseChecked = false;
                using (service)
                {
                    while (x < 1)
                    {
                        x++;
                        try
                        {
                            apiResponse2 = service.GetUser(apiRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            // Only the first expired-token message leads to a refresh; any later
                            // one is treated as an ordinary error.
                            if (!isTokenFailCaseChecked && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                //do refresh token and make the api call again
                                RefreshAccessToken(true);
                                x--;
                                isTokenFailCaseChecked = true;
                                continue;
                            }
                            strApiError = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                }

                // A null reply here means every attempt threw, so the error branch records
                // strApiError.
                if (apiResponse2 != null)
                {
                    apiResponse.ApiResponse = apiResponse2;
                    //Process useful information from the API response to return to caller
                    ProcessApiResponse(apiResponse);
                    string xmlLogFileName = GetXMLLogFileName(eBaySiteId, apiResponse2.GetType().Name, apiResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, xmlLogFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse2, xmlLogFileName);
                }
                else
                {
                    // The failure is returned inside the wrapper, not thrown.
                    apiResponse.AddErrorMessage(strApiError);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), strApiError);
                }
            }
            catch (Exception ex)
            {
                if (apiResponse2 != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse2, GetXMLLogFileName(eBaySiteId, apiResponse2.GetType().Name, apiResponse.IsSuccessful()), ex.Message);
                }
                else if (apiRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), ex.Message);
                }
                // The exception is recorded and tagged, then rethrown to the caller.
                apiResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.Ebay.ToString();
                throw;
            }
            finally
            {
                // Timing is stopped and stored on the wrapper on every exit path.
                TimeSpan ts = StopWatchType.Stop(_stopWatchId);
                apiResponse.PerformanceDataObject.TotalExecutionTimeInMS = ts.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, String.Format("Call {0} took {1}.", cmName, ts.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, String.Format("Method End executing: {0}.", cmName));
            }
            return apiResponse;
        }

        /// <summary>
        /// Gets the Store for eBay authentication for specified site.
        /// </summary>
        /// <param name="eBaySiteId">eBay site ID value.</param>
        /// <returns></returns>
        public MyApiResponseType GetStore(SiteCodeType eBaySiteId)
        {
            //Instantiate response objects
            MyApiResponseType apiResponse = new MyApiResponseType();
            // Only the site id is recorded as a performance input, because this request takes no
            // other arguments.
            apiResponse.PerformanceDataObject.EntityName = EntityNameEnum.Store;
            apiResponse.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            String cmName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            int _stopWatchId = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, String.Format("Method Start executing: {0}.", cmName));
            //Instantiate request and response objects
            GetStoreRequestType apiRequest = null;
            GetStoreResponseType apiResponse2 = null;            
            //API Call implementation
            try
            {
                GetStoreRequestType request = new GetStoreRequestType();
                //Set Core Request
                request.Version = eBayAPIVersion;
                // Apart from Version and this DetailLevel array, no request fields are set, so the
                // request carries only core settings.
                request.DetailLevel = new DetailLevelCodeType[1];
                apiRequest = request;
                apiResponse.ApiRequest = apiRequest;
                // PrepareCall receives the same zero, null and false arguments as
                // GetUserPreferences.
                eBayAPIInterfaceService service = PrepareCall(eBayAPICallName.GetStore.ToString(), eBaySiteId, 0, null, false);

                int x = 0;
                string strApiError = null;
                bool isTokenFailCaseChecked = false;
                // The using block disposes the proxy after the loop ends, however it ends.
                using (service)
                {
                    while (x < 1)
                    {
                        x++;
                        try
                        {
                            apiResponse2 = service.GetStore(apiRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            // An expired-token message triggers a single refresh and one retry of
                            // the same request.
                            if (!isTokenFailCaseChecked && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                //do refresh token and make the api call again
                                RefreshAccessToken(true);
                                x--;
                                isTokenFailCaseChecked = true;
                                continue;
                            }
                            // The last non-token message is kept for the wrapper in case no reply
                            // arrives.
                            strApiError = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                }

                // Processing runs only when a reply object was stored; otherwise the error branch
                // runs.
                if (apiResponse2 != null)
                {
                    apiResponse.ApiResponse = apiResponse2;
                    //Process useful information from the API response to return to caller
                    ProcessApiResponse(apiResponse);
                    string xmlLogFileName = GetXMLLogFileName(eBaySiteId, apiResponse2.GetType().Name, apiResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, xmlLogFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse2, xmlLogFileName);
                }
                else
                {
                    apiResponse.AddErrorMessage(strApiError);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), strApiError);
                }
            }
            catch (Exception ex)
            {
                // The catch logs whichever object exists, reply first, then records, tags and
                // rethrows the exception.
                if (apiResponse2 != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse2, GetXMLLogFileName(eBaySiteId, apiResponse2.GetType().Name, apiResponse.IsSuccessful()), ex.Message);
                }
                else if (apiRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), ex.Message);
                }
                apiResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.Ebay.ToString();
                throw;
            }
            finally
            {
                // The stopwatch is stopped on every path, and its total is copied to the wrapper.
                TimeSpan ts = StopWatchType.Stop(_stopWatchId);
                apiResponse.PerformanceDataObject.TotalExecutionTimeInMS = ts.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, String.Format("Call {0} took {1}.", cmName, ts.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, String.Format("Method End executing: {0}.", cmName));
            }
            return apiResponse;
        }

        /// <summary>
        /// Asks the product metadata service for the compatibility search data version of one
        /// category and returns it in a MyProductMetadataResponseType, using the same retry,
        /// logging and error handling as the trading calls above.
        /// </summary>
        public MyProductMetadataResponseType GetCompatibilitySearchDataVersion(SiteCodeType eBaySiteId, string categoryId)
        {
            //Instantiate response objects
            MyProductMetadataResponseType apiResponse = new MyProductMetadataResponseType();
            // Unlike the trading calls, neither the site nor the category is added as a
            // performance input.
            apiResponse.PerformanceDataObject.EntityName = EntityNameEnum.CompatibilitySearchDataVersion;
            String cmName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            int _stopWatchId = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, String.Format("Method Start executing: {0}.", cmName));
            //Instantiate request and response objects
            ProductMetadataService.GetProductSearchDataVersionRequest apiRequest = null;
            // The request and reply types come from the ProductMetadataService proxy rather than
            // ebaySvc, and the reply is handed to ProcessProductMetadataServiceApiResponse.
            ProductMetadataService.GetProductSearchDataVersionResponse apiResponse2 = null;

            //API Call implementation
            try
            {
                //Set request parameters
                apiRequest = new ProductMetadataService.GetProductSearchDataVersionRequest
                {
                    categoryId = categoryId
                };
                // categoryId is copied as given, so a null value reaches the service unchanged,
                // unlike GetCompatibilitySearchNames, which calls ToString on it.
                apiResponse.ApiRequest = apiRequest;


                //Call eBay
                ProductMetadataService.ProductMetadataService service = PrepareCallForProductMetadataService(eBaySiteId, eBayAPIProductMetadataCallName.getCompatibilitySearchDataVersion.ToString(), 0);
                // The service comes from PrepareCallForProductMetadataService with the call name
                // taken from the eBayAPIProductMetadataCallName enum; the loop that follows allows
                // one call plus a single retry after a token refresh.
                int x = 0;
                string strApiError = null;
                bool isTokenFailCaseChecked = false;
                using (service)
                {
                    while (x < 1)
                    {
                        x++;
                        try
                        {
                            apiResponse2 = service.getCompatibilitySearchDataVersion(apiRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            // The token check is the same as in the trading calls: after
                            // RefreshAccessToken, the same request is sent once more on the same
                            // ProductMetadataService instance.
                            if (!isTokenFailCaseChecked && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                //do refresh token and make the api call again
                                RefreshAccessToken(true);
                                x--;
                                isTokenFailCaseChecked = true;
                                continue;
                            }
                            strApiError = ex.Message;
                            // A usage-limit message stops the loop without the pause.
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                }
                
                //Process response
                if (apiResponse2 != null)
                {
                    // The reply must be on the wrapper before
                    // ProcessProductMetadataServiceApiResponse reads it.
                    apiResponse.ApiResponse = apiResponse2;
                    //Process useful information from the API response to return to caller
                    ProcessProductMetadataServiceApiResponse(apiResponse);
                    // The file name is computed after processing, so it reflects the wrapper's
                    // success state at that point.
                    string xmlLogFileName = GetXMLLogFileName(eBaySiteId, apiResponse2.GetType().Name, apiResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, xmlLogFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse2, xmlLogFileName);
                }
                else
                {
                    // Without a reply, the last captured message becomes the wrapper's error and
                    // the method returns normally.
                    apiResponse.AddErrorMessage(strApiError);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), strApiError);
                }
            }
            catch (Exception ex)
            {
                if (apiResponse2 != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse2, GetXMLLogFileName(eBaySiteId, apiResponse2.GetType().Name, apiResponse.IsSuccessful()), ex.Message);
                }
                else if (apiRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), ex.Message);
                }
                // The exception is recorded, tagged with the Ebay source and rethrown with its
                // stack trace intact.
                apiResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.Ebay.ToString();
                throw;
            }
            finally
            {
                // Only the elapsed time is logged here; this method does not copy it to
                // PerformanceDataObject.TotalExecutionTimeInMS.
                TimeSpan ts = StopWatchType.Stop(_stopWatchId);
                LogManagerType.LogAPICalls(LogManager, String.Format("Call {0} took {1}.", cmName, ts.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, String.Format("Method End executing: {0}.", cmName));
            }
            // The wrapper returned holds either the processed reply or an error message.
            return apiResponse;
        }

        /// <summary>
        /// Asks the product metadata service for the searchable compatibility names of one category
        /// and returns them in a MyProductMetadataResponseType, with the same retry, logging and
        /// error handling as the other calls here.
        /// </summary>
        public MyProductMetadataResponseType GetCompatibilitySearchNames(SiteCodeType eBaySiteId, string categoryId)
        {
            //Instantiate response objects
            MyProductMetadataResponseType apiResponse = new MyProductMetadataResponseType();
            // As in GetCompatibilitySearchDataVersion, no site or category input is recorded here.
            apiResponse.PerformanceDataObject.EntityName = EntityNameEnum.CompatibilitySearchNames;
            String cmName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            int _stopWatchId = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, String.Format("Method Start executing: {0}.", cmName));
            //Instantiate request and response objects
            ProductMetadataService.GetCompatibilitySearchNamesRequest apiRequest = null;
            // The reply type is GetProductSearchNamesResponse while the request type is
            // GetCompatibilitySearchNamesRequest, matching what
            // service.getCompatibilitySearchNames takes and returns.
            ProductMetadataService.GetProductSearchNamesResponse apiResponse2 = null;

            //API Call implementation
            try
            {
                //Set request parameters
                apiRequest = new ProductMetadataService.GetCompatibilitySearchNamesRequest
                {
                    categoryId = categoryId.ToString(),
                    dataset = new[] { "Searchable" }
                };

                // The initializer above calls categoryId.ToString(), which throws for a null
                // categoryId inside the try while apiRequest is still null, so the catch logs
                // nothing, records the exception and rethrows. The dataset array carries the
                // single value "Searchable".
                apiResponse.ApiRequest = apiRequest;
                //Call eBay
                ProductMetadataService.ProductMetadataService service = PrepareCallForProductMetadataService(eBaySiteId, eBayAPIProductMetadataCallName.getCompatibilitySearchNames.ToString(), 0);

                // The same attempt counter applies: one call, plus one retry only after an
                // expired-token refresh.
                int x = 0;
                string strApiError = null;
                bool isTokenFailCaseChecked = false;
                using (service)
                {
                    while (x < 1)
                    {
                        x++;
                        try
                        {
                            apiResponse2 = service.getCompatibilitySearchNames(apiRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            // A second expired-token message is handled as an ordinary error,
                            // because the flag is already set.
                            if (!isTokenFailCaseChecked && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                //do refresh token and make the api call again
                                RefreshAccessToken(true);
                                x--;
                                isTokenFailCaseChecked = true;
                                continue;
                            }
                            strApiError = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                }
                //Process response
                if (apiResponse2 != null)
                {
                    // The reply is attached before processing, as in the other methods.
                    apiResponse.ApiResponse = apiResponse2;
                    //Process useful information from the API response to return to caller
                    ProcessProductMetadataServiceApiResponse(apiResponse);
                    string xmlLogFileName = GetXMLLogFileName(eBaySiteId, apiResponse2.GetType().Name, apiResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, xmlLogFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse2, xmlLogFileName);
                }
                else
                {
                    // The error is returned in the wrapper rather than thrown.
                    apiResponse.AddErrorMessage(strApiError);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), strApiError);
                }
            }
            catch (Exception ex)
            {
                if (apiResponse2 != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse2, GetXMLLogFileName(eBaySiteId, apiResponse2.GetType().Name, apiResponse.IsSuccessful()), ex.Message);
                }
                else if (apiRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), ex.Message);
                }
                // The exception is recorded, tagged and rethrown.
                apiResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.Ebay.ToString();
                throw;
            }
            finally
            {
                // As in GetCompatibilitySearchDataVersion, the elapsed time is only logged and not
                // stored on the wrapper.
                TimeSpan ts = StopWatchType.Stop(_stopWatchId);
                LogManagerType.LogAPICalls(LogManager, String.Format("Call {0} took {1}.", cmName, ts.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, String.Format("Method End executing: {0}.", cmName));
            }
            // Reached only when no exception escaped the try block.
            return apiResponse;
        }
    }


}
