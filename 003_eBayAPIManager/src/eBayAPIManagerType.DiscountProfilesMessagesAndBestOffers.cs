/*
 * Five public methods wrap four eBay API operations (shipping discount profiles, GetMyMessages
 * used twice, GetBestOffers and RespondToBestOffer), and two thin wrappers fix the accept or
 * decline choice. Each method records its inputs in the result's performance data and builds a
 * request stamped with eBayAPIVersion. It then gets a disposable proxy from PrepareCall for the
 * call name and site and invokes the proxy at most twice. The second attempt happens only after
 * RefreshAccessToken, when the first failure's message equals ExpiredIAFToken. A received response
 * goes through ProcessApiResponse and is logged with its request to one XML file; without a
 * response, the last failure's message is added to the result instead. Other exceptions are
 * logged, tagged and rethrown, and a finally block stores the elapsed time for every run that
 * reaches the try.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data.SqlTypes;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Web.Configuration;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Common;
using Common.DataObject;
using eBayAPIManager.ebaySvc;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math.EC.Rfc7748;
using DetailLevelCodeType = eBayAPIManager.ebaySvc.DetailLevelCodeType;

namespace eBayAPIManager
{
    public partial class eBayAPIManagerType
    {
        #region Public Methods

        /// <summary>
        /// Gets seller's shipping discount profiles.
        /// </summary>
        public MyApiResponseType GetShippingDiscountProfiles(SiteCodeType eBaySiteId)
        {
            // The result collects the request, response, messages and timing. It is returned only
            // on the normal path; any exception reaching the outer catch below is rethrown
            // instead.
            var returnValue = new MyApiResponseType();
            returnValue.PerformanceDataObject.EntityName = EntityNameEnum.Insert;
            // Inputs are recorded before anything can fail, so the performance data names the site
            // even for a call that later throws.
            returnValue.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());

            // Reflection gives the running method's name, here GetShippingDiscountProfiles, which
            // labels the start, duration and end log lines.
            var TargetMethod = MethodBase.GetCurrentMethod().Name;
            // The stopwatch is stopped in the finally block, so the measured time includes the
            // token refresh, the one-second pause and all logging.
            var t = StopWatchType.Start();

            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", TargetMethod));

            #region Parsing

            // These are declared outside the try so the catch can tell how far the method got. A
            // non-null response means the proxy answered; only a request means the failure came
            // before or during the call.
            GetShippingDiscountProfilesRequestType request = null;
            GetShippingDiscountProfilesResponseType response = null;

            try
            {
                #region Setup the API call

                // Only the version and the ReturnAll detail level are sent; this call takes no
                // other input.
                request = new GetShippingDiscountProfilesRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[] { DetailLevelCodeType.ReturnAll }
                };
                // The request is attached before the call so that a result returned without a
                // response still shows what was sent.
                returnValue.ApiRequest = request;

                #endregion Setup the API call

                #region Actual eBay API call

                // PrepareCall gets the operation name as text from eBayAPICallName plus the site;
                // the using block below disposes the returned proxy once the attempts end.
                var proxy = PrepareCall(eBayAPICallName.GetShippingDiscountProfiles.ToString(), eBaySiteId);

                // With the limit of one, a failure ends the loop unless it is an expired token. In
                // that case callCount goes back to zero and the flag is cleared, allowing exactly
                // one more attempt. Trace: attempt 1 throws the expired-token message, the token
                // is refreshed and the count returns to 0. If attempt 2 throws the same message,
                // the flag is now false, so the message is stored and the loop ends with callCount
                // 1.
                var callCount = 0;
                string errorMessage = null;
                var tryRefreshingAccessToken = true;

                using (proxy)
                {
                    //This loop is to attempt re-registration
                    while (callCount < 1)
                    {
                        callCount++;

                        try
                        {
                            // Success breaks out at once; any exception thrown by the proxy call
                            // is handled by the inner catch, not the outer one.
                            response = proxy.GetShippingDiscountProfiles(request);
                            break;
                        }
                        catch (Exception e)
                        {
                            // Both sides are lower-cased and compared whole, so case differences
                            // are ignored. A message that merely contains the expired-token text
                            // among other words does not trigger a refresh.
                            if (tryRefreshingAccessToken && e.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                // RefreshAccessToken runs inside this catch block, so an exception
                                // from it leaves the loop and reaches the outer catch with only
                                // the request logged.
                                RefreshAccessToken(true);
                                callCount--;
                                tryRefreshingAccessToken = false;
                                continue;
                            }

                            // Only the last failure's message is kept; it becomes the error added
                            // to the result if response stays null.
                            errorMessage = e.Message;
                            // A usage-limit message leaves the loop at once, skipping the
                            // one-second pause.
                            if (e.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }

                            // Any other failure pauses one second; the loop condition is then
                            // false, so the method returns its error result about a second later.
                            Thread.Sleep(1000);
                        }
                    }
                }

                // ProcessApiResponse runs before IsSuccessful is read, so the log file name
                // reflects the processed result.
                if (response != null)
                {
                    returnValue.ApiResponse = response;
                    ProcessApiResponse(returnValue);
                    var xmlLogFileName = GetXMLLogFileName(eBaySiteId, response.GetType().Name, returnValue.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    // Request and response are written under the same file name so one exchange
                    // can be read together.
                    LogManagerType.LogApiCallAsXML(LogManager, request, xmlLogFileName, null);
                    LogManagerType.LogApiCallAsXML(LogManager, response, xmlLogFileName, null);
                }
                else
                {
                    // No response: the stored message is added as an error, and only the request
                    // is logged, under a failure file name built from the request's type name.
                    returnValue.AddErrorMessage(errorMessage);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, GetXMLLogFileName(eBaySiteId, request.GetType().Name, false), errorMessage);
                }

                #endregion
            }
            catch (Exception e)
            {
                // Reached only by exceptions outside the proxy call itself: PrepareCall,
                // RefreshAccessToken, ProcessApiResponse or the logging calls.
                if (response != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, response,
                                                GetXMLLogFileName(eBaySiteId, response.GetType().Name, returnValue.IsSuccessful()), e.Message);
                }
                else if (request != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, GetXMLLogFileName(eBaySiteId, request.GetType().Name, false), e.Message);
                }

                // The exception is recorded on returnValue, and its Source is overwritten before
                // the bare throw rethrows it with its stack trace kept.
                returnValue.AddExceptionMessage(e);
                e.Source = MessageSource.eBayAPIManager.ToString();
                throw;
            }
            finally
            {
                // This runs on both the normal and the rethrow path, so timing and the end log
                // line are written for failed calls as well.
                var timspspann = StopWatchType.Stop(t);
                returnValue.PerformanceDataObject.TotalExecutionTimeInMS = timspspann.TotalMilliseconds;

                // Seconds are joined with " secs" as text, for example 1.234 secs.
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", TargetMethod, timspspann.TotalSeconds + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", TargetMethod));
            }

            #endregion Parsing
            // A failed proxy call does not throw from here: its message sits among returnValue's
            // errors, so callers must inspect the result.
            return returnValue;
        }


        /// <summary>
        /// Gets the listing messages (My Messages) of a seller's listings.
        /// 
        /// This call supports pagination.
        /// </summary>
        public MyApiResponseType GetMyMessages(SiteCodeType eBaySiteId, DateTime? startTime = null, DateTime? endTime = null, int pageNumber = 1)
        {
            // Same flow as GetShippingDiscountProfiles; only the recorded inputs and the request
            // differ.
            var returnValue = new MyApiResponseType();
            returnValue.PerformanceDataObject.EntityName = EntityNameEnum.MyMessage;
            returnValue.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            // A missing time is recorded as an empty string rather than skipped, so both keys are
            // always present.
            returnValue.PerformanceDataObject.AddInput("StartTime", startTime.HasValue ? startTime.Value.ToString() : string.Empty);
            returnValue.PerformanceDataObject.AddInput("EndTime", endTime.HasValue ? endTime.Value.ToString() : string.Empty);
            returnValue.PerformanceDataObject.AddInput("Page number", pageNumber.ToString());

            var TargetMethod = MethodBase.GetCurrentMethod().Name;
            var t = StopWatchType.Start();

            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", TargetMethod));

            #region Parsing

            GetMyMessagesRequestType request = null;
            GetMyMessagesResponseType response = null;

            try
            {
                #region Setup the API call

                // ReturnHeaders is used here; GetMyMessageDetails asks for ReturnMessages against
                // specific IDs.
                request = new GetMyMessagesRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[] { DetailLevelCodeType.ReturnHeaders }
                };

                //Pagination
                if (startTime.HasValue)
                {
                    // The Specified flag must be set along with the value, because XmlSerializer
                    // omits a value-type member whose Specified flag is false. Without the flag,
                    // the time window would not be sent.
                    request.StartTime = startTime.Value;
                    request.StartTimeSpecified = true;
                }
                if (endTime.HasValue)
                {
                    // Either bound may be given alone; a missing bound keeps its flag false and is
                    // left out of the request.
                    request.EndTime = endTime.Value;
                    request.EndTimeSpecified = true;
                }
                // Pagination is always sent with the page number, default 1, while EntriesPerPage
                // is never set here. Callers page by calling again with pageNumber 2, 3 and so on.
                request.Pagination = new PaginationType
                {
                    PageNumber = pageNumber,
                    PageNumberSpecified = true,
                };

                returnValue.ApiRequest = request;

                #endregion Setup the API call

                #region Actual eBay API call

                // The retry loop and logging below behave exactly as in
                // GetShippingDiscountProfiles.
                var proxy = PrepareCall(eBayAPICallName.GetMyMessages.ToString(), eBaySiteId);

                var callCount = 0;
                string errorMessage = null;
                var tryRefreshingAccessToken = true;

                using (proxy)
                {
                    //This loop is to attempt re-registration
                    while (callCount < 1)
                    {
                        callCount++;

                        try
                        {
                            response = proxy.GetMyMessages(request);
                            break;
                        }
                        catch (Exception e)
                        {
                            // The refresh happens at most once per method call, because the flag
                            // is cleared before the retry.
                            if (tryRefreshingAccessToken && e.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);
                                callCount--;
                                tryRefreshingAccessToken = false;
                                continue;
                            }

                            errorMessage = e.Message;
                            if (e.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }

                            Thread.Sleep(1000);
                        }
                    }
                }

                if (response != null)
                {
                    returnValue.ApiResponse = response;
                    // The response is processed before the file name is chosen, as in the first
                    // method.
                    ProcessApiResponse(returnValue);
                    var xmlLogFileName = GetXMLLogFileName(eBaySiteId, response.GetType().Name, returnValue.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, xmlLogFileName, null);
                    LogManagerType.LogApiCallAsXML(LogManager, response, xmlLogFileName, null);
                }
                else
                {
                    // The error comes from the last proxy failure; a usage-limit stop leaves that
                    // limit message here.
                    returnValue.AddErrorMessage(errorMessage);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, GetXMLLogFileName(eBaySiteId, request.GetType().Name, false), errorMessage);
                }

                #endregion
            }
            catch (Exception e)
            {
                if (response != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, response,
                                                GetXMLLogFileName(eBaySiteId, response.GetType().Name, returnValue.IsSuccessful()), e.Message);
                }
                else if (request != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, GetXMLLogFileName(eBaySiteId, request.GetType().Name, false), e.Message);
                }

                // The exception is recorded and its Source tagged before it is rethrown to the
                // caller.
                returnValue.AddExceptionMessage(e);
                e.Source = MessageSource.eBayAPIManager.ToString();
                throw;
            }
            finally
            {
                var timspspann = StopWatchType.Stop(t);
                returnValue.PerformanceDataObject.TotalExecutionTimeInMS = timspspann.TotalMilliseconds;

                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", TargetMethod, timspspann.TotalSeconds + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", TargetMethod));
            }

            #endregion Parsing
            return returnValue;
        }


        /// <summary>
        /// Gets the details of listing messages (My Messages) by unique message ID of a seller's listings.
        /// </summary>
        public MyApiResponseType GetMyMessageDetails(SiteCodeType eBaySiteId, List<string> messageIDs)
        {
            // The performance entity here is SpecialsEmail, unlike MyMessage in GetMyMessages,
            // although both send the same operation.
            var returnValue = new MyApiResponseType();
            returnValue.PerformanceDataObject.EntityName = EntityNameEnum.SpecialsEmail;
            returnValue.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            // messageIDs is read before the try, so a null list throws here before the timer
            // starts; neither the catch logging nor the finally timing then runs.
            returnValue.PerformanceDataObject.AddInput("Message IDs", UtilsType.StringArrayToCSV(messageIDs.ToArray()));

            var TargetMethod = MethodBase.GetCurrentMethod().Name;
            var t = StopWatchType.Start();

            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", TargetMethod));

            #region Parsing

            GetMyMessagesRequestType request = null;
            GetMyMessagesResponseType response = null;

            try
            {
                #region Setup the API call

                // The IDs are copied into an array and no time window or pagination is set, so
                // every ID in the list goes out in a single request.
                request = new GetMyMessagesRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[] { DetailLevelCodeType.ReturnMessages },
                    MessageIDs = messageIDs.ToArray()
                };
                returnValue.ApiRequest = request;

                #endregion Setup the API call

                #region Actual eBay API call

                // The operation name is GetMyMessages, the same as the header query; only the
                // request contents differ.
                var proxy = PrepareCall(eBayAPICallName.GetMyMessages.ToString(), eBaySiteId);

                var callCount = 0;
                string errorMessage = null;
                var tryRefreshingAccessToken = true;

                // One attempt, plus one more after an expired-token refresh, as in the methods
                // above.
                using (proxy)
                {
                    //This loop is to attempt re-registration
                    while (callCount < 1)
                    {
                        callCount++;

                        try
                        {
                            response = proxy.GetMyMessages(request);
                            break;
                        }
                        catch (Exception e)
                        {
                            if (tryRefreshingAccessToken && e.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);
                                callCount--;
                                tryRefreshingAccessToken = false;
                                continue;
                            }

                            errorMessage = e.Message;
                            if (e.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }

                            Thread.Sleep(1000);
                        }
                    }
                }

                if (response != null)
                {
                    returnValue.ApiResponse = response;
                    // The processed outcome decides whether the success or failure file name is
                    // used.
                    ProcessApiResponse(returnValue);
                    var xmlLogFileName = GetXMLLogFileName(eBaySiteId, response.GetType().Name, returnValue.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, xmlLogFileName, null);
                    LogManagerType.LogApiCallAsXML(LogManager, response, xmlLogFileName, null);
                }
                else
                {
                    // A null response leaves only the request and the last failure message to log.
                    returnValue.AddErrorMessage(errorMessage);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, GetXMLLogFileName(eBaySiteId, request.GetType().Name, false), errorMessage);
                }

                #endregion
            }
            catch (Exception e)
            {
                if (response != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, response,
                                                GetXMLLogFileName(eBaySiteId, response.GetType().Name, returnValue.IsSuccessful()), e.Message);
                }
                else if (request != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, GetXMLLogFileName(eBaySiteId, request.GetType().Name, false), e.Message);
                }

                // The result is not returned on this path; the caller receives the rethrown
                // exception.
                returnValue.AddExceptionMessage(e);
                e.Source = MessageSource.eBayAPIManager.ToString();
                throw;
            }
            finally
            {
                var timspspann = StopWatchType.Stop(t);
                returnValue.PerformanceDataObject.TotalExecutionTimeInMS = timspspann.TotalMilliseconds;

                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", TargetMethod, timspspann.TotalSeconds + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", TargetMethod));
            }

            #endregion Parsing
            return returnValue;
        }
        #region Best Offers

        /// <summary>
        /// The optional arguments select one of three filters, and pagination is sent only when
        /// asked for.
        /// </summary>
        public MyApiResponseType GetBestOffers(SiteCodeType eBaySiteId, string itemID = null, string bestOfferID = null,
            int? entriesPerPage = null, int? pageNumber = null)
        {
            var returnValue = new MyApiResponseType();
            returnValue.PerformanceDataObject.EntityName = EntityNameEnum.BestOffer;
            returnValue.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            // Whitespace-only IDs count as missing both here and in the request below, so they are
            // logged as Not specified.
            returnValue.PerformanceDataObject.AddInput("Best Offer ID", !string.IsNullOrWhiteSpace(bestOfferID) ? bestOfferID : "Not specified");
            returnValue.PerformanceDataObject.AddInput("Item ID", !string.IsNullOrWhiteSpace(itemID) ? itemID : "Not specified");
            returnValue.PerformanceDataObject.AddInput("Entries Per Page", entriesPerPage != null ? entriesPerPage.ToString() : "Not specified");
            returnValue.PerformanceDataObject.AddInput("Page Number", pageNumber != null ? pageNumber.ToString() : "Not specified");

            var TargetMethod = MethodBase.GetCurrentMethod().Name;
            var t = StopWatchType.Start();

            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", TargetMethod));

            #region Parsing

            GetBestOffersRequestType request = null;
            GetBestOffersResponseType response = null;

            try
            {
                #region Setup the API call

                request = new GetBestOffersRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[] { DetailLevelCodeType.ReturnAll }
                };

                // A best-offer ID wins and sends no status filter. Otherwise an item ID sends
                // status All for that item, and with neither, status Active is sent. Example:
                // itemID "123" with bestOfferID "  " takes the item branch, because the blank
                // offer ID is ignored.
                if (!string.IsNullOrWhiteSpace(bestOfferID))
                {
                    request.BestOfferID = bestOfferID;
                }
                else if (!string.IsNullOrWhiteSpace(itemID))
                {
                    request.ItemID = itemID;
                    request.BestOfferStatus = BestOfferStatusCodeType.All;
                    // The enum is serialized only when this flag is true; without it the status
                    // filter would be dropped.
                    request.BestOfferStatusSpecified = true;
                }
                else
                {
                    request.BestOfferStatus = BestOfferStatusCodeType.Active;
                    request.BestOfferStatusSpecified = true;
                }

                //Pagination
                if (entriesPerPage != null)
                {
                    // Pagination is created by whichever argument needs it first, so with both
                    // arguments null no Pagination element is sent. With entriesPerPage 25 and
                    // pageNumber null, only EntriesPerPage is sent.
                    if (request.Pagination == null) request.Pagination = new PaginationType();
                    // The null check above means this cast cannot throw.
                    request.Pagination.EntriesPerPage = (int)entriesPerPage;
                    request.Pagination.EntriesPerPageSpecified = true;
                }
                if (pageNumber != null)
                {
                    if (request.Pagination == null) request.Pagination = new PaginationType();
                    request.Pagination.PageNumber = (int)pageNumber;
                    request.Pagination.PageNumberSpecified = true;
                }

                returnValue.ApiRequest = request;

                #endregion Setup the API call

                #region Actual eBay API call

                // Apart from the operation name, the call and logging below follow the same steps
                // as the methods above.
                var proxy = PrepareCall(eBayAPICallName.GetBestOffers.ToString(), eBaySiteId);

                var callCount = 0;
                string errorMessage = null;
                var tryRefreshingAccessToken = true;

                using (proxy)
                {
                    //This loop is to attempt re-registration
                    while (callCount < 1)
                    {
                        callCount++;

                        try
                        {
                            response = proxy.GetBestOffers(request);
                            break;
                        }
                        catch (Exception e)
                        {
                            // An expired token triggers one refresh and one extra attempt; any
                            // other failure ends the loop.
                            if (tryRefreshingAccessToken && e.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);
                                callCount--;
                                tryRefreshingAccessToken = false;
                                continue;
                            }

                            errorMessage = e.Message;
                            if (e.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }

                            Thread.Sleep(1000);
                        }
                    }
                }

                if (response != null)
                {
                    returnValue.ApiResponse = response;
                    // ProcessApiResponse sees the response before it is logged.
                    ProcessApiResponse(returnValue);
                    var xmlLogFileName = GetXMLLogFileName(eBaySiteId, response.GetType().Name, returnValue.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, xmlLogFileName, null);
                    LogManagerType.LogApiCallAsXML(LogManager, response, xmlLogFileName, null);
                }
                else
                {
                    returnValue.AddErrorMessage(errorMessage);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    // The failure file name uses the request type's name, because there is no
                    // response type to use.
                    LogManagerType.LogApiCallAsXML(LogManager, request, GetXMLLogFileName(eBaySiteId, request.GetType().Name, false), errorMessage);
                }

                #endregion
            }
            catch (Exception e)
            {
                if (response != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, response,
                                                GetXMLLogFileName(eBaySiteId, response.GetType().Name, returnValue.IsSuccessful()), e.Message);
                }
                else if (request != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, GetXMLLogFileName(eBaySiteId, request.GetType().Name, false), e.Message);
                }

                // The result is recorded and the exception rethrown; the finally block below still
                // records the timing.
                returnValue.AddExceptionMessage(e);
                e.Source = MessageSource.eBayAPIManager.ToString();
                throw;
            }
            finally
            {
                var timspspann = StopWatchType.Stop(t);
                returnValue.PerformanceDataObject.TotalExecutionTimeInMS = timspspann.TotalMilliseconds;

                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", TargetMethod, timspspann.TotalSeconds + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", TargetMethod));
            }

            #endregion Parsing
            return returnValue;
        }

        /// <summary>
        /// Passes toAccept true and null for every counter-offer argument, which the Accept branch
        /// never reads.
        /// </summary>
        public MyApiResponseType AcceptBestOffer(SiteCodeType eBaySiteId, string itemID, string bestOfferID)
        {
            return AcceptOrDeclineBestOffer(eBaySiteId, itemID, bestOfferID, true, null, null, null, null);
        }

        /// <summary>
        /// Same as AcceptBestOffer but with toAccept false, which maps to the Decline action.
        /// </summary>
        public MyApiResponseType DeclineBestOffer(SiteCodeType eBaySiteId, string itemID, string bestOfferID)
        {
            return AcceptOrDeclineBestOffer(eBaySiteId, itemID, bestOfferID, false, null, null, null, null);
        }

        /// <summary>
        /// toAccept selects the action: true means Accept, false means Decline and null means
        /// Counter. The currency, price, quantity and seller response are read only in the Counter
        /// case.
        /// </summary>
        public MyApiResponseType AcceptOrDeclineBestOffer(SiteCodeType eBaySiteId, string itemID, string bestOfferID,
            bool? toAccept, CurrencyCodeType? currencyID, double? counterOfferPrice,
            int? counterOfferQuantity, string sellerResponse)
        {
            var returnValue = new MyApiResponseType();
            returnValue.PerformanceDataObject.EntityName = EntityNameEnum.UpdateItemBestOffer;
            returnValue.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            returnValue.PerformanceDataObject.AddInput("Item ID", itemID);
            returnValue.PerformanceDataObject.AddInput("BestOfferID", bestOfferID);
            // The logged choice follows the same rule as the branch below, so a null toAccept is
            // logged as Counter.
            returnValue.PerformanceDataObject.AddInput("Accept, Decline or Counter",
                toAccept != null ? ((bool)toAccept ? "Accept" : "Decline") : "Counter");

            var TargetMethod = MethodBase.GetCurrentMethod().Name;
            var t = StopWatchType.Start();

            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", TargetMethod));

            #region Parsing

            RespondToBestOfferRequestType request = null;
            RespondToBestOfferResponseType response = null;

            try
            {
                #region Setup the API call

                // The single offer ID is wrapped in the array the request type expects and sent
                // with its item ID.
                request = new RespondToBestOfferRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[] { DetailLevelCodeType.ReturnAll },
                    BestOfferID = new string[] { bestOfferID },
                    ItemID = itemID
                };

                // The nullable flag is tested before being cast to bool, so a null value takes the
                // Counter branch instead of throwing.
                if (toAccept != null)
                {
                    if ((bool)toAccept)
                    {
                        request.Action = BestOfferActionCodeType.Accept;
                    }
                    else
                    {
                        request.Action = BestOfferActionCodeType.Decline;
                    }
                }
                else
                {
                    request.Action = BestOfferActionCodeType.Counter;
                    // In the Counter case, currencyID, counterOfferPrice and counterOfferQuantity
                    // must all be non-null; casting a null Nullable throws
                    // InvalidOperationException. The outer catch then logs the already assigned
                    // request and rethrows. sellerResponse may be null.
                    request.CounterOfferPrice = new AmountType { currencyID = (CurrencyCodeType)currencyID, Value = (double)counterOfferPrice };
                    request.CounterOfferQuantity = (int)counterOfferQuantity;
                    // Without this flag the serializer would leave the counter quantity out of the
                    // request.
                    request.CounterOfferQuantitySpecified = true;
                    request.SellerResponse = sellerResponse;
                }
                // The flag is set after all three branches, so whichever action was chosen is
                // serialized.
                request.ActionSpecified = true;

                returnValue.ApiRequest = request;

                #endregion Setup the API call

                #region Actual eBay API call

                // RespondToBestOffer is the operation sent for accept, decline and counter alike.
                var proxy = PrepareCall(eBayAPICallName.RespondToBestOffer.ToString(), eBaySiteId);

                var callCount = 0;
                string errorMessage = null;
                var tryRefreshingAccessToken = true;

                // The retry behaves as above; a failed response attempt is not repeated unless the
                // token had expired.
                using (proxy)
                {
                    //This loop is to attempt re-registration
                    while (callCount < 1)
                    {
                        callCount++;

                        try
                        {
                            response = proxy.RespondToBestOffer(request);
                            break;
                        }
                        catch (Exception e)
                        {
                            if (tryRefreshingAccessToken && e.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);
                                callCount--;
                                tryRefreshingAccessToken = false;
                                continue;
                            }

                            errorMessage = e.Message;
                            if (e.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }

                            Thread.Sleep(1000);
                        }
                    }
                }

                if (response != null)
                {
                    returnValue.ApiResponse = response;
                    // The processed result decides which log file name the request and response
                    // share.
                    ProcessApiResponse(returnValue);
                    var xmlLogFileName = GetXMLLogFileName(eBaySiteId, response.GetType().Name, returnValue.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, xmlLogFileName, null);
                    LogManagerType.LogApiCallAsXML(LogManager, response, xmlLogFileName, null);
                }
                else
                {
                    // When the proxy never answered, the last failure's message becomes the
                    // result's error.
                    returnValue.AddErrorMessage(errorMessage);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, GetXMLLogFileName(eBaySiteId, request.GetType().Name, false), errorMessage);
                }

                #endregion
            }
            catch (Exception e)
            {
                if (response != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, response,
                                                GetXMLLogFileName(eBaySiteId, response.GetType().Name, returnValue.IsSuccessful()), e.Message);
                }
                else if (request != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, GetXMLLogFileName(eBaySiteId, request.GetType().Name, false), e.Message);
                }

                // The exception is recorded on the result, tagged with the eBayAPIManager source
                // and rethrown.
                returnValue.AddExceptionMessage(e);
                e.Source = MessageSource.eBayAPIManager.ToString();
                throw;
            }
            finally
            {
                // Elapsed milliseconds are stored on this path and on the rethrow path alike.
                var timspspann = StopWatchType.Stop(t);
                returnValue.PerformanceDataObject.TotalExecutionTimeInMS = timspspann.TotalMilliseconds;

                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", TargetMethod, timspspann.TotalSeconds + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", TargetMethod));
            }

            #endregion Parsing
            // As in the other methods, proxy failures come back as errors in the result rather
            // than as exceptions.
            return returnValue;
        }
        #endregion

        #endregion
    }
}
