/*
 * Wraps four eBay Trading API calls (suggested categories, seller list, seller events and My eBay
 * selling) as methods of the partial eBayAPIManagerType, each returning a MyApiResponseType that
 * carries the request, the response, errors and timing. Each call follows the same sequence:
 * record the inputs, start a stopwatch, build the request, get a service from PrepareCall, and
 * make one attempt that is retried once after a token refresh. It then runs ProcessApiResponse and
 * writes the request and response as XML logs; the finally block stores the elapsed time.
 * GetSellerEvents drives GetSellerEventsInDateRange in a loop that narrows the date window when
 * the service rejects it. The methods share class state defined outside this file, such as
 * LogManager, eBayAPIVersion and the error strings ExpiredIAFToken and
 * API_CALL_USAGE_LIMIT_REACHED.
 */
using Common;
using Common.DataObject;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace eBayAPIManager
{
    public partial class eBayAPIManagerType
    {
        /// <summary>
        /// Fetches suggested categories for a site and optional keywords. It returns a
        /// MyApiResponseType whose ApiResponse is set only when the service answered. Transport or
        /// SOAP failures of the call itself come back as an error message on the result, while
        /// failures in preparation, processing or logging are rethrown.
        /// </summary>
        public MyApiResponseType GetSuggestedCategories(eBayAPIManager.ebaySvc.SiteCodeType eBaySiteId, string queryKeywords = null)
        {
            // The swap happens before anything else, so the recorded input, PrepareCall and every
            // log file name use US, never eBayMotors.
            if (eBaySiteId == eBayAPIManager.ebaySvc.SiteCodeType.eBayMotors)
            {
                eBaySiteId = eBayAPIManager.ebaySvc.SiteCodeType.US;
            }

            // Created before the try because the finally block writes the timing into it on both
            // the return path and the rethrow path.
            MyApiResponseType myApiResponse = new MyApiResponseType();

            myApiResponse.PerformanceDataObject.EntityName = EntityNameEnum.Categories;
            myApiResponse.AddInput("eBaySiteId", eBaySiteId.ToString());

            // methodName feeds the start and end log lines. k is the stopwatch handle that the
            // finally block passes back to StopWatchType.Stop.
            string methodName = MethodBase.GetCurrentMethod().Name;
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));
            int k = StopWatchType.Start();

            // Both start as null outside the try so the outer catch can tell how far the call got.
            // A response means the call returned and later work failed; a request alone means the
            // failure came before or during the call.
            eBayAPIManager.ebaySvc.GetSuggestedCategoriesRequestType apiRequest = null;
            eBayAPIManager.ebaySvc.GetSuggestedCategoriesResponseType apiResponse = null;

            try
            {
                // In this method PrepareCall runs before the request is built, so if it throws,
                // both objects are still null and the catch writes no XML log.
                eBayAPIManager.ebaySvc.eBayAPIInterfaceService eBayAPIInterfaceService = PrepareCall(eBayAPICallName.GetSuggestedCategories.ToString(), eBaySiteId, 0, null);

                // Query is passed through unchanged, including null when the caller gave no
                // keywords.
                apiRequest = new eBayAPIManager.ebaySvc.GetSuggestedCategoriesRequestType() { Version = eBayAPIVersion, Query = queryKeywords };
                myApiResponse.ApiRequest = apiRequest;
                // Retry state: numberOfTries counts attempts against the limit of 1, apiErrorStr
                // keeps the last failure text, and isTokenRefreshed allows only one token refresh.
                int numberOfTries = 0;
                string apiErrorStr = null;
                bool isTokenRefreshed = false;
                using (eBayAPIInterfaceService)
                {
                    // Trace: the first pass sets numberOfTries to 1. A success breaks. An
                    // expired-token message refreshes, steps the count back to 0 and tries once
                    // more. Any other failure stores its message and, unless it is the usage
                    // limit, pauses one second, after which the condition ends the loop. At most
                    // two calls are made.
                    while (numberOfTries < 1)
                    {
                        numberOfTries++;
                        try
                        {
                            // Exceptions thrown by this call are caught by the inner catch, not
                            // the outer one; they reach the caller only as apiErrorStr.
                            apiResponse = eBayAPIInterfaceService.GetSuggestedCategories(apiRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            //This can happen when many users are running the application at the same time and the refresh token is refreshed...for example 
                            //switching between dev, test, and prod.  Take this if we can...
                            if (!isTokenRefreshed && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                //Reacquire token and try again
                                RefreshAccessToken(true);
                                //The problem is that numberOfTries might be MAX_NUMBER_OF_CALLS...so we decrement it so we can try this again.
                                //Since isTokenRefreshed is set to "true" this can only happen once before we re-throw the exception
                                numberOfTries--;
                                // A second expired-token message after this point fails the test
                                // above and is treated like any other failure.
                                isTokenRefreshed = true;
                                continue;
                            }
                            // Both token and usage-limit checks compare the whole message
                            // case-insensitively via ToLower on both sides, so a message that only
                            // contains the text does not match.
                            apiErrorStr = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                // A usage-limit failure leaves the loop at once, skipping the
                                // one-second pause.
                                break;
                            }
                            // With the try limit at 1, this pause is followed by the loop ending
                            // rather than by another call.
                            Thread.Sleep(1000);
                        }
                    }
                }

                // A non-null response counts as an answer even if it holds API errors;
                // ProcessApiResponse and IsSuccessful decide success, and that flag goes into the
                // log file name.
                if (apiResponse != null)
                {
                    myApiResponse.ApiResponse = apiResponse;
                    ProcessApiResponse(myApiResponse);

                    // The request and the response are written under the same file name so the
                    // pair can be matched.
                    string fileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful());

                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");

                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetSuggestedCategoriesRequestType>(LogManager, apiRequest, fileName);
                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetSuggestedCategoriesResponseType>(LogManager, apiResponse, fileName);
                }
                else { 
                    // No response arrived, so the stored failure text becomes the result's error
                    // and only the request is logged, with the success flag false.
                    myApiResponse.AddErrorMessage(apiErrorStr);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetSuggestedCategoriesRequestType>(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), apiErrorStr);
                }
            }
            catch (Exception ex)
            {
                // Reached only by failures outside the inner call, such as PrepareCall,
                // RefreshAccessToken, ProcessApiResponse, building file names or logging. It logs
                // whichever object exists before rethrowing.
                if (apiResponse != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetSuggestedCategoriesResponseType>(LogManager, apiResponse, GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful()), ex.Message);
                }
                else if (apiRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetSuggestedCategoriesRequestType>(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), ex.Message);
                }
                // The exception is recorded on myApiResponse, but the caller never receives that
                // object because the rethrow skips the return.
                myApiResponse.AddExceptionMessage(ex);
                // Source is overwritten before the bare throw, which keeps the original stack
                // trace while tagging the error as coming from ShoppingSystem.
                ex.Source = MessageSource.ShoppingSystem.ToString();
                throw;
            }
            finally
            {

                // Runs on both success and rethrow. Stop(k) must pair with the Start above so the
                // right timer is read.
                TimeSpan duration = StopWatchType.Stop(k);
                myApiResponse.PerformanceDataObject.TotalExecutionTimeInMS = duration.TotalMilliseconds;

                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, duration.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));
            }
            // Returned even when the call failed without an escaped exception; callers check
            // IsSuccessful or the error messages.
            return myApiResponse;

        }

        /// <summary>
        /// Lists the seller's items for one page, filtered by a single start-time or end-time
        /// window. The window is built from whichever date arguments are present, with defaults
        /// filled in. It uses the same retry, logging and error flow as GetSuggestedCategories,
        /// with the page number added to the log file names.
        /// </summary>
        public MyApiResponseType GetSellerList(eBayAPIManager.ebaySvc.SiteCodeType eBaySiteId, DateTime? startDateFrom = null, DateTime? startDateTo = null, DateTime? endDateFrom = null, DateTime? endDateTo = null, int? pageNumber = null)
        {
            MyApiResponseType myApiResponse = new MyApiResponseType();

            myApiResponse.PerformanceDataObject.EntityName = EntityNameEnum.Items;
            myApiResponse.PerformanceDataObject.AddInput("Site", eBaySiteId.ToString());
            // Inputs are recorded as the caller gave them, before defaults are filled in, so "Not
            // specified" means omitted even though the request carries a computed value.
            myApiResponse.PerformanceDataObject.AddInput("Start date from", (startDateFrom.HasValue ? (startDateFrom.Value.ToString()) : "Not specified"));
            myApiResponse.PerformanceDataObject.AddInput("Start date till", (startDateTo.HasValue ? (startDateTo.Value.ToString()) : "Not specified"));
            myApiResponse.PerformanceDataObject.AddInput("End date from", (endDateFrom.HasValue ? (endDateFrom.Value.ToString()) : "Not specified"));
            myApiResponse.PerformanceDataObject.AddInput("End date till", (endDateTo.HasValue ? (endDateTo.Value.ToString()) : "Not specified"));
            myApiResponse.PerformanceDataObject.AddInput("Page Number", (pageNumber.HasValue ? (pageNumber.ToString()) : "Not specified"));


            string methodName = MethodBase.GetCurrentMethod().Name;
            // The stopwatch starts before the start log line here, so the logging time is counted
            // in the measured duration.
            int k = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));



            //The getSellerList API can only retrieve items with the same EndTimeTo-EndTimeFrom or ModTimeTo-ModTimeFrom to be a maximum of 120
            //days apart.So the decision must be made to either pass only one of these date ranges or both for the same date range

            eBayAPIManager.ebaySvc.GetSellerListRequestType apiRequest = null;
            // Declared outside the try for the same reason as in GetSuggestedCategories: the catch
            // logs whichever of the two exists.
            eBayAPIManager.ebaySvc.GetSellerListResponseType apiResponse = null;

            try
            {
                // The request is built before PrepareCall here, so if PrepareCall throws, the
                // catch still finds apiRequest and logs it.
                apiRequest = new eBayAPIManager.ebaySvc.GetSellerListRequestType()
                {
                    Version = eBayAPIVersion
                };

                DateTime MaxDateTo;
                DateTime NowDateTime;
                DateTime NowMinus120;
                DateTime MinDateFrom;
                // Only one date pair is ever sent. The first present argument wins, in the order
                // startDateFrom, startDateTo, endDateFrom, endDateTo, then a default window. For
                // example, with startDateFrom and endDateTo both given, only StartTimeFrom and
                // StartTimeTo are set and endDateTo is ignored.
                DateTime Start, End;

                // Code changed to anticipate New dates specified in all 4 transition time fields
                if (startDateFrom.HasValue == true)
                {
                    // Each value goes with its Specified flag set to true; the XmlSerializer omits
                    // a value-type member whose companion Specified flag is false.
                    apiRequest.StartTimeFrom = (DateTime)startDateFrom;
                    apiRequest.StartTimeFromSpecified = true;
                    if (startDateTo.HasValue == true)
                    {
                        // When both start bounds are given they are sent as is, with no check on
                        // how far apart they are.
                        apiRequest.StartTimeTo = (DateTime)startDateTo;
                        apiRequest.StartTimeToSpecified = true;
                    }
                    else
                    {
                        // The missing upper bound is the earlier of from + 120 days and now + 120
                        // days. From 10 days ago gives now + 110 days, which is kept; from 30 days
                        // ahead gives now + 150 days, which is capped to now + 120 days.
                        MaxDateTo = startDateFrom.Value.AddDays(120); // initial value
                        NowDateTime = DateTime.UtcNow.AddDays(120);
                        if (MaxDateTo > NowDateTime)
                            MaxDateTo = NowDateTime;
                        apiRequest.StartTimeTo = MaxDateTo;
                        apiRequest.StartTimeToSpecified = true;
                    }
                }
                else if (startDateTo.HasValue == true)
                {
                    // Only the upper start bound was given, so the lower bound is derived below.
                    apiRequest.StartTimeTo = (DateTime)startDateTo;
                    apiRequest.StartTimeToSpecified = true;
                    // The lower bound is the later of to − 120 days and now − 120 days. A to of 30
                    // days ago gives now − 150 days, which is raised to now − 120 days, a 90-day
                    // window.
                    NowMinus120 = startDateTo.Value.AddDays(-120); // initial value
                    MinDateFrom = DateTime.UtcNow.AddDays(-120);
                    if (NowMinus120 < MinDateFrom)
                        NowMinus120 = MinDateFrom;
                    apiRequest.StartTimeFrom = NowMinus120;
                    apiRequest.StartTimeFromSpecified = true;
                }
                else if (endDateFrom.HasValue == true)
                {
                    // Same rules as the start-time branch, applied to the end-time pair.
                    apiRequest.EndTimeFrom = (DateTime)endDateFrom;
                    apiRequest.EndTimeFromSpecified = true;
                    if (endDateTo.HasValue == true)
                    {
                        apiRequest.EndTimeTo = (DateTime)endDateTo;
                        apiRequest.EndTimeToSpecified = true;
                    }
                    else
                    {
                        // The missing EndTimeTo is capped at now + 120 days, as for StartTimeTo.
                        MaxDateTo = endDateFrom.Value.AddDays(120);
                        NowDateTime = DateTime.UtcNow.AddDays(120);
                        if (MaxDateTo > NowDateTime)
                            MaxDateTo = NowDateTime;
                        apiRequest.EndTimeTo = MaxDateTo;
                        apiRequest.EndTimeToSpecified = true;
                    }
                }
                else if (endDateTo.HasValue == true)
                {
                    apiRequest.EndTimeTo = (DateTime)endDateTo;
                    apiRequest.EndTimeToSpecified = true;
                    // The derived EndTimeFrom is raised to now − 120 days when to − 120 days is
                    // earlier.
                    NowMinus120 = endDateTo.Value.AddDays(-120); // initial value
                    MinDateFrom = DateTime.UtcNow.AddDays(-120);
                    if (NowMinus120 < MinDateFrom)
                        NowMinus120 = MinDateFrom;
                    apiRequest.EndTimeFrom = NowMinus120;
                    apiRequest.EndTimeFromSpecified = true;
                }
                else 
                {
                    // No dates given: the window ends now in UTC and starts 120 days earlier plus
                    // 2 seconds, so it spans just under 120 days.
                    End = DateTime.UtcNow;
                    Start = End.AddDays(-(120)).AddSeconds(2);
                    apiRequest.EndTimeTo = End;  
                    apiRequest.EndTimeToSpecified = true;
                    apiRequest.EndTimeFrom = Start;
                    apiRequest.EndTimeFromSpecified = true;
                }

                // A freshly built request has no Pagination yet, so this creates it before the
                // page number is set.
                if (apiRequest.Pagination == null)
                {
                    apiRequest.Pagination = new eBayAPIManager.ebaySvc.PaginationType();
                }
                if (pageNumber.HasValue == true)
                {
                    apiRequest.Pagination.PageNumber = pageNumber.Value;
                }
                else
                {
                    // Page 1 is the default when no page is given.
                    apiRequest.Pagination.PageNumber = 1;
                }
                apiRequest.Pagination.PageNumberSpecified = true;
                // The sort value is sent with SortSpecified set, so the serializer includes it in
                // the request.
                apiRequest.Sort = 2;
                apiRequest.SortSpecified = true;

                myApiResponse.ApiRequest = apiRequest;
                eBayAPIInterfaceServiceEx eBayAPIInterfaceService = PrepareCall(eBayAPICallName.GetSellerList.ToString(), eBaySiteId, 0, null);
                // Same single-attempt loop with one token refresh as in GetSuggestedCategories.
                int numberOfTries = 0;
                string apiErrorStr = null;
                bool isTokenRefreshed = false;
                //We nest a try/catch for if an expired token comes back as an exception and we need to refresh the access token rather than re-throwing the exception...
                using (eBayAPIInterfaceService)
                {
                    // At most two calls: the first attempt, plus one retry only after a token
                    // refresh.
                    while (numberOfTries < 1)
                    {
                        numberOfTries++;
                        try
                        {
                            // Exceptions from this call stay inside the loop and become
                            // apiErrorStr.
                            apiResponse = eBayAPIInterfaceService.GetSellerList(apiRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            //This can happen when many users are running the application at the same time and the refresh token is refreshed...for example 
                            //switching between dev, test, and prod.  Take this if we can...
                            if (!isTokenRefreshed && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                //Reacquire token and try again
                                RefreshAccessToken(true);
                                //The problem is that numberOfTries might be MAX_NUMBER_OF_CALLS...so we decrement it so we can try this again.
                                //Since isTokenRefreshed is set to "true" this can only happen once before we re-throw the exception
                                numberOfTries--;
                                // After this flag is set, a repeated expired-token message falls
                                // through to the general failure handling.
                                isTokenRefreshed = true;
                                continue;
                            }
                            // Kept as the error text used when no response arrives.
                            apiErrorStr = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                // The usage limit ends the loop without logging the exception or
                                // pausing.
                                break;
                            }
                            // This method also logs each non-token, non-limit exception before
                            // pausing, which the other wrappers here do not do.
                            LogManagerType.LogException(LogManager, "GetSellerList exception: ");
                            LogManagerType.LogException(LogManager, ex);
                            Thread.Sleep(1000);
                        }
                    }
                }

                // A returned response is processed and logged even if it carries API errors.
                if (apiResponse != null)
                {
                    myApiResponse.ApiResponse = apiResponse;
                    ProcessApiResponse(myApiResponse);

                    // The caller's page number is passed to the file name builder, unlike the
                    // calls without paging.
                    string fileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful(), pageNumber.ToString());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");

                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetSellerListRequestType>(LogManager, apiRequest, fileName);
                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetSellerListResponseType>(LogManager, apiResponse, fileName);
                }
                else
                {
                    // The last failure text is recorded and only the request is logged, marked as
                    // unsuccessful.
                    myApiResponse.AddErrorMessage(apiErrorStr);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetSellerListRequestType>(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false, pageNumber.ToString()), apiErrorStr);
                }
            }
            catch (Exception ex)
            {
                // Same logging-then-rethrow handling as GetSuggestedCategories, with the page
                // number included in the file name.
                if (apiResponse != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetSellerListResponseType>(LogManager, apiResponse, GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful(), pageNumber.ToString()), ex.Message);
                }
                else if (apiRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetSellerListRequestType>(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false, pageNumber.ToString()), ex.Message);
                }
                myApiResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.ShoppingSystem.ToString();
                // The bare throw keeps the stack trace; the finally block still records the
                // timing.
                throw;
            }
            finally
            {

                TimeSpan duration = StopWatchType.Stop(k);
                myApiResponse.PerformanceDataObject.TotalExecutionTimeInMS = duration.TotalMilliseconds;

                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, duration.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));
            }
            return myApiResponse;

        }

        /// <summary>
        /// Tells whether a SOAP fault reports an expired OAuth token by searching its detail XML
        /// for the error code shown in the comment below.
        /// </summary>
        private bool HasOAuthTokenExpired(SoapException soapEx)
        {
            // The result is true only when Detail is present and its inner text contains the code
            // anywhere; a null Detail gives false.
            bool isTokenExpiredError = false;
            //Now we check to see is the token hase expired
            //<ErrorCode>21917053</ErrorCode>
            //<ShortMessage>The OAuth Token has expired.</ShortMessage>
            if (soapEx.Detail != null && soapEx.Detail.InnerText.Contains("21917053"))
            {
                isTokenExpiredError = true;
            }
            return isTokenExpiredError;
        }

        /// <summary>
        /// Retrieves explicit itemID's that where changed after ModifiedAtTimeFrom and ModfiedAtTimeTo dates
        /// It loops on GetSellerEvents API because the date range is limited to 120 days
        /// </summary>
        /// <param name="itemIDsToReturn"></param>
        /// <param name="eBaySiteId"></param>
        /// <param name="modDateFrom"></param>
        /// <param name="modDateTo"></param>
        /// <param name="processedUpto"></param>
        /// <returns></returns>
        public MyApiResponseType GetSellerEvents(out Collection<string> itemIDsToReturn, eBayAPIManager.ebaySvc.SiteCodeType eBaySiteId, DateTime modDateFrom, DateTime modDateTo, out DateTime processedUpto)
        {
            // The result collects only failures merged from sub-calls. Successful window responses
            // are not merged in; the item IDs come back through itemIDsToReturn and the progress
            // through processedUpto.
            MyApiResponseType myApiResponse = new MyApiResponseType();

            myApiResponse.PerformanceDataObject.EntityName = EntityNameEnum.MerchantData;
            myApiResponse.PerformanceDataObject.AddInput("Site", eBaySiteId.ToString());
            myApiResponse.PerformanceDataObject.AddInput("Mod date from", modDateFrom.ToString());
            myApiResponse.PerformanceDataObject.AddInput("Mod date till", modDateTo.ToString());


            // MethodStart
            string methodName = MethodBase.GetCurrentMethod().Name;
            int k = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));

            // Created before the try so the caller always gets a collection, which is empty when
            // no window returned items.
            itemIDsToReturn = new Collection<string>();
            try
            {
                // processedUpto moves only after a successful window, so it ends as the upper
                // bound of the last successful call, or modDateFrom if none succeeded.
                processedUpto = modDateFrom;
                DateTime dtTo = modDateTo;
                DateTime dtFrom = modDateFrom;

                // This value only decides, when non-zero, whether the window is narrowed; its size
                // is never used to set the window.
                int maxNumOfDaysBackAllowed = 0;

                // If modDateFrom is not earlier than modDateTo, no call is made, the collection
                // stays empty and processedUpto stays at modDateFrom.
                while ((dtTo <= modDateTo) && (dtFrom < dtTo))
                {
                    // Each pass makes one API call. An exception from it skips the rest of the
                    // loop and is rethrown by the catch below.
                    MyApiResponseType responseType = GetSellerEventsInDateRange(eBaySiteId, dtFrom, dtTo);
                    if (responseType.IsSuccessful() == true)
                    {
                        processedUpto = dtTo;
                        // The first window that returns items ends the loop; no later window is
                        // requested.
                        if ((responseType.ApiResponse as eBayAPIManager.ebaySvc.GetSellerEventsResponseType).ItemArray.Length != 0)
                        {
                            foreach (eBayAPIManager.ebaySvc.ItemType itemType in (responseType.ApiResponse as eBayAPIManager.ebaySvc.GetSellerEventsResponseType).ItemArray)
                            {
                                itemIDsToReturn.Add(itemType.ItemID);
                            }
                            // we have a good response: no hours back requested and some items returned, so breaking the loop
                            break;
                        }
                        //Else nothing was returned, however, we didn't get an error saying too far back, so we set up another "window"
                        dtFrom = dtTo;
                        // dtTo is never changed elsewhere, so it still equals modDateTo here.
                        // dtFrom therefore becomes equal to dtTo, and the loop condition ends the
                        // loop after an empty successful window.
                        dtTo = modDateTo;
                    }
                    else
                    {
                        // Reset on every failure so a value from an earlier failure cannot trigger
                        // narrowing.
                        maxNumOfDaysBackAllowed = 0;
                        eBayAPIManager.ebaySvc.GetSellerEventsResponseType getSellerEventsResponseType = responseType.ApiResponse as eBayAPIManager.ebaySvc.GetSellerEventsResponseType;
                        // A null response means the inner call failed without an answer. The loop
                        // ends without merging responseType, so that error does not reach
                        // myApiResponse.
                        if (getSellerEventsResponseType == null)
                        {
                            //Nothing to parse
                            break;
                        }
                        //There should be only two error params, see comment below
                        if (getSellerEventsResponseType.Errors.Length > 1)
                        {
                            // More than one error is not treated as a too-far-back rejection; the
                            // errors are merged and the loop stops.
                            myApiResponse.MergeResponse(responseType);
                            break;
                        }
                        // Only the first error is inspected for the parameters.
                        eBayAPIManager.ebaySvc.ErrorType errorType = getSellerEventsResponseType.Errors[0];
                        if (errorType.ErrorParameters != null)
                        {
                            foreach (eBayAPIManager.ebaySvc.ErrorParameterType errorParameterType in errorType.ErrorParameters)
                            {
                                // ParamID is compared as a string. A value that is not a number
                                // makes Convert.ToInt32 throw, and the catch below rethrows it.
                                if (errorParameterType.ParamID.Equals("0"))
                                {
                                    //First one indicates max number of days back allowed, in seconds
                                    maxNumOfDaysBackAllowed = Convert.ToInt32(errorParameterType.Value);
                                }
                                else if (errorParameterType.ParamID.Equals("1"))
                                {
                                    //second error parameter where ParamID="1" contains the number of times this error has occurred so far
                                    Convert.ToInt32(errorParameterType.Value);
                                }
                            }
                        }
                        // A parameter "0" whose value is 0 is handled the same way as a missing
                        // parameter.
                        if (maxNumOfDaysBackAllowed == 0)
                        {
                            //If not too far back error, then add the error and opt out of loop
                            myApiResponse.MergeResponse(responseType);
                            break;
                        }
                        //Else...we bring our dates a bit closer together and resubmit with the MaxNumOfDaysBackAllowed
                        TimeSpan totalTimeSpan = dtTo - dtFrom;

                        // The service refused the window as too far back, so keep dtTo and move
                        // dtFrom halfway towards it. For example, an 8 day window ending at dtTo
                        // becomes a 4 day window, then 2, and so on, until a call succeeds, the
                        // service stops sending the days-back parameter, or the window is empty.
                        dtFrom = dtTo - TimeSpan.FromTicks(totalTimeSpan.Ticks / 2);
                    }

                }
            }
            catch (Exception ex)
            {
                // The exception is recorded and tagged, then rethrown, so the out values the
                // caller sees are not returned normally.
                myApiResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.ShoppingSystem.ToString();
                throw;
            }
            finally
            {
                // The timing covers all window calls made in the loop.
                TimeSpan duration = StopWatchType.Stop(k);
                myApiResponse.PerformanceDataObject.TotalExecutionTimeInMS = duration.TotalMilliseconds;


                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, duration.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));
            }
            // Callers should read itemIDsToReturn and processedUpto together with this result,
            // since a failed window can still leave items from none and progress at modDateFrom.
            return myApiResponse;
        }

        /// <summary>
        /// Makes one GetSellerEvents call for a single modification-time window and returns the raw
        /// result. GetSellerEvents reads its ApiResponse and Errors to decide whether to narrow the
        /// window.
        /// </summary>
        private MyApiResponseType GetSellerEventsInDateRange(eBayAPIManager.ebaySvc.SiteCodeType eBaySiteId, DateTime modDateFrom, DateTime modDateTo)
        {
            MyApiResponseType myApiResponse = new MyApiResponseType();

            myApiResponse.PerformanceDataObject.EntityName = EntityNameEnum.MerchantData;
            myApiResponse.PerformanceDataObject.AddInput("Site", eBaySiteId.ToString());
            myApiResponse.PerformanceDataObject.AddInput("Mod date from", modDateFrom.ToString());
            myApiResponse.PerformanceDataObject.AddInput("Mod date till", modDateTo.ToString());


            // MethodStart
            string methodName = MethodBase.GetCurrentMethod().Name;
            int k = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));

            eBayAPIManager.ebaySvc.GetSellerEventsRequestType apiRequest = null;
            eBayAPIManager.ebaySvc.GetSellerEventsResponseType apiResponse = null;

            try
            {
                // Each flag is paired with its Specified member set to true so the serializer
                // sends it; variations are hidden and neither variation specifics nor watch counts
                // are requested.
                apiRequest = new eBayAPIManager.ebaySvc.GetSellerEventsRequestType()
                {
                    Version = eBayAPIVersion,
                    HideVariations = true,
                    HideVariationsSpecified = true,
                    IncludeVariationSpecifics = false,
                    IncludeVariationSpecificsSpecified = true,
                    IncludeWatchCount = false,
                    IncludeWatchCountSpecified = true,
                    ModTimeFrom = modDateFrom,
                    ModTimeFromSpecified = true,
                    ModTimeTo = modDateTo,
                    ModTimeToSpecified = true
                };

                // The request is attached before PrepareCall, so a failure there still leaves it
                // on the result and in the catch's log.
                myApiResponse.ApiRequest = apiRequest;
                eBayAPIManager.ebaySvc.eBayAPIInterfaceService eBayAPIInterfaceService = PrepareCall(eBayAPICallName.GetSellerEvents.ToString(), eBaySiteId, 0, null);
                int numberOfTries = 0;
                string apiErrorStr = null;
                bool isTokenRefreshed = false;
                using (eBayAPIInterfaceService)
                {
                    // Same single attempt with one token-refresh retry as the other wrappers.
                    while (numberOfTries < 1)
                    {
                        numberOfTries++;
                        try
                        {
                            // A failure here leaves apiResponse null, which GetSellerEvents treats
                            // as having nothing to parse.
                            apiResponse = eBayAPIInterfaceService.GetSellerEvents(apiRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            //This can happen when many users are running the application at the same time and the refresh token is refreshed...for example 
                            //switching between dev, test, and prod.  Take this if we can...
                            if (!isTokenRefreshed && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                //Reacquire token and try again
                                RefreshAccessToken(true);
                                //The problem is that numberOfTries might be MAX_NUMBER_OF_CALLS...so we decrement it so we can try this again.
                                //Since isTokenRefreshed is set to "true" this can only happen once before we re-throw the exception
                                numberOfTries--;
                                isTokenRefreshed = true;
                                continue;
                            }
                            apiErrorStr = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }
                            Thread.Sleep(1000);
                        }
                    }
                }

                // ProcessApiResponse sets the success state that GetSellerEvents checks with
                // IsSuccessful.
                if (apiResponse != null)
                {
                    myApiResponse.ApiResponse = apiResponse;
                    ProcessApiResponse(myApiResponse);


                    string fileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");

                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetSellerEventsRequestType>(LogManager, apiRequest, fileName);
                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetSellerEventsResponseType>(LogManager, apiResponse, fileName);
                }
                else { 
                    // The failure text is stored as the error, and ApiResponse stays unset.
                    myApiResponse.AddErrorMessage(apiErrorStr);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetSellerEventsRequestType>(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), apiErrorStr);
                }
            }
            catch (Exception ex)
            {
                // Same logging-then-rethrow handling as the other wrappers.
                if (apiResponse != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetSellerEventsResponseType>(LogManager, apiResponse, GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful()), ex.Message);
                }
                else if (apiRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetSellerEventsRequestType>(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), ex.Message);
                }
                myApiResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.ShoppingSystem.ToString();
                throw;
            }
            finally
            {
                TimeSpan duration = StopWatchType.Stop(k);
                myApiResponse.PerformanceDataObject.TotalExecutionTimeInMS = duration.TotalMilliseconds;

                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, duration.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));
            }
            return myApiResponse;
        }

        /// <summary>
        /// Fetches the seller's My eBay selling lists for one page, with all six lists enabled and
        /// configured by SetDefaultsForItemListCustomization. It uses the same retry, logging and
        /// error flow as the other wrappers.
        /// </summary>
        public MyApiResponseType GetMyeBaySelling(eBayAPIManager.ebaySvc.SiteCodeType eBaySiteId, int? pageNumber = null)
        {
            MyApiResponseType myApiResponse = new MyApiResponseType();

            myApiResponse.PerformanceDataObject.EntityName = EntityNameEnum.MerchantData;
            // Only the page number is recorded as input; the site is not added here.
            myApiResponse.PerformanceDataObject.AddInput("Page Number", (pageNumber.HasValue ? (pageNumber.ToString()) : "Not specified"));


            string methodName = MethodBase.GetCurrentMethod().Name;
            int k = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));

            eBayAPIManager.ebaySvc.GetMyeBaySellingRequestType apiRequest = null;
            eBayAPIManager.ebaySvc.GetMyeBaySellingResponseType apiResponse = null;

            try
            {
                // A missing page number becomes 1. This one pagination object is passed to every
                // list, so all lists ask for the same page.
                eBayAPIManager.ebaySvc.PaginationType paginationType = new eBayAPIManager.ebaySvc.PaginationType() { PageNumber = pageNumber ?? 1, PageNumberSpecified = true };

                // ReturnAll is requested as the detail level, and variations are not hidden.
                apiRequest = new eBayAPIManager.ebaySvc.GetMyeBaySellingRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new eBayAPIManager.ebaySvc.DetailLevelCodeType[] { eBayAPIManager.ebaySvc.DetailLevelCodeType.ReturnAll },
                    HideVariations = false,
                    HideVariationsSpecified = true
                };

                // On a freshly built request each list is null, so every check below creates its
                // list before defaults are applied.
                if (apiRequest.ActiveList == null)
                {
                    apiRequest.ActiveList = new eBayAPIManager.ebaySvc.ItemListCustomizationType();
                }
                // The list type decides inside SetDefaultsForItemListCustomization whether a
                // duration limit is added.
                SetDefaultsForItemListCustomization(ItemListType.ActiveList, apiRequest.ActiveList, paginationType);
                if (apiRequest.DeletedFromSoldList == null)
                {
                    apiRequest.DeletedFromSoldList = new eBayAPIManager.ebaySvc.ItemListCustomizationType();
                }
                SetDefaultsForItemListCustomization(ItemListType.DeletedFromSoldList, apiRequest.DeletedFromSoldList, paginationType);
                if (apiRequest.DeletedFromUnsoldList == null)
                {
                    apiRequest.DeletedFromUnsoldList = new eBayAPIManager.ebaySvc.ItemListCustomizationType();
                }
                SetDefaultsForItemListCustomization(ItemListType.DeletedFromUnsoldList, apiRequest.DeletedFromUnsoldList, paginationType);
                if (apiRequest.ScheduledList == null)
                {
                    apiRequest.ScheduledList = new eBayAPIManager.ebaySvc.ItemListCustomizationType();
                }
                SetDefaultsForItemListCustomization(ItemListType.ScheduledList, apiRequest.ScheduledList, paginationType);
                if (apiRequest.SoldList == null)
                {
                    apiRequest.SoldList = new eBayAPIManager.ebaySvc.ItemListCustomizationType();
                }
                SetDefaultsForItemListCustomization(ItemListType.SoldList, apiRequest.SoldList, paginationType);
                if (apiRequest.UnsoldList == null)
                {
                    apiRequest.UnsoldList = new eBayAPIManager.ebaySvc.ItemListCustomizationType();
                }
                SetDefaultsForItemListCustomization(ItemListType.UnsoldList, apiRequest.UnsoldList, paginationType);

                // The request is complete before PrepareCall, so a PrepareCall failure still has a
                // request to log.
                myApiResponse.ApiRequest = apiRequest;
                eBayAPIManager.ebaySvc.eBayAPIInterfaceService eBayAPIInterfaceService = PrepareCall(eBayAPICallName.GetMyeBaySelling.ToString(), eBaySiteId, 0, null);
                int numberOfTries = 0;
                string apiErrorStr = null;
                bool isTokenRefreshed = false;
                using (eBayAPIInterfaceService)
                {
                    // At most two calls, with the second made only after a token refresh.
                    while (numberOfTries < 1)
                    {
                        numberOfTries++;
                        try
                        {
                            apiResponse = eBayAPIInterfaceService.GetMyeBaySelling(apiRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            //This can happen when many users are running the application at the same time and the refresh token is refreshed...for example 
                            //switching between dev, test, and prod.  Take this if we can...
                            if (!isTokenRefreshed && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                //Reacquire token and try again
                                RefreshAccessToken(true);
                                //The problem is that numberOfTries might be MAX_NUMBER_OF_CALLS...so we decrement it so we can try this again.
                                //Since isTokenRefreshed is set to "true" this can only happen once before we re-throw the exception
                                numberOfTries--;
                                isTokenRefreshed = true;
                                continue;
                            }
                            apiErrorStr = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }
                            Thread.Sleep(1000);
                        }
                    }
                }

                if (apiResponse != null)
                {
                    // The response is attached before ProcessApiResponse so the processing sees
                    // it.
                    myApiResponse.ApiResponse = apiResponse;
                    ProcessApiResponse(myApiResponse);

                    string fileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");

                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetMyeBaySellingRequestType>(LogManager, apiRequest, fileName);
                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetMyeBaySellingResponseType>(LogManager, apiResponse, fileName);
                }
                else
                {
                    // No response: the failure text becomes the error and only the request is
                    // logged.
                    myApiResponse.AddErrorMessage(apiErrorStr);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetMyeBaySellingRequestType>(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), apiErrorStr);
                }
            }
            catch (Exception ex)
            {
                // Same logging-then-rethrow handling as the other wrappers.
                if (apiResponse != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetMyeBaySellingResponseType>(LogManager, apiResponse, GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful()), ex.Message);
                }
                else if (apiRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPIManager.ebaySvc.GetMyeBaySellingRequestType>(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), ex.Message);
                }
                myApiResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.ShoppingSystem.ToString();
                throw;
            }
            finally
            {
                TimeSpan duration = StopWatchType.Stop(k);
                myApiResponse.PerformanceDataObject.TotalExecutionTimeInMS = duration.TotalMilliseconds;

                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, duration.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));
            }
            return myApiResponse;
        }
        /// <summary>
        /// Turns a My eBay list on with notes, the shared pagination and sorting by ItemID. Each
        /// value is paired with its Specified flag so the serializer sends it.
        /// </summary>
        private void SetDefaultsForItemListCustomization(ItemListType listType, eBayAPIManager.ebaySvc.ItemListCustomizationType list, eBayAPIManager.ebaySvc.PaginationType paginationType)
        {
            list.Include = true;
            list.IncludeSpecified = true;
            list.IncludeNotes = true;
            list.IncludeNotesSpecified = true;
            list.Pagination = paginationType;
            list.Sort = eBayAPIManager.ebaySvc.ItemSortTypeCodeType.ItemID;
            list.SortSpecified = true;
            // Of the lists passed in this file, the sold, unsold and both deleted lists get the
            // 60-day duration; the active and scheduled lists get none.
            if (listType != ItemListType.ScheduledList && listType != ItemListType.ActiveList)
            {
                list.DurationInDays = 60;
                list.DurationInDaysSpecified = true;
            }
        }
    }
}
