/*
 * Sends item-level eBay Trading calls (revise, relist, end and bidder lookup). Each call builds a
 * request object, sends it through a service from PrepareCall and wraps everything in a
 * MyApiResponseType that carries the request, the response, any errors and the timing. ReviseItem
 * and RelistItem are the public entry points for listing changes, and they can hand fixed-price
 * listings to private variants. Every method follows the same order: record the entity name and
 * inputs, start a stopwatch, build the request and attach it to the result, then call the service
 * in a loop that allows one extra attempt after an expired-token refresh. After that,
 * ProcessApiResponse runs and the request and response are written as XML log files. The revise
 * and relist methods keep exceptions from their outer catch on the result, while EndItem and
 * GetAllBidders record them and then rethrow.
 */
using Common;
using Common.DataObject;
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace eBayAPIManager
{
    public partial class eBayAPIManagerType
    {
        /// <summary> 
        /// This call revises the specified item on eBay. 
        /// </summary>
        /// <returns></returns>
        public MyApiResponseType ReviseItem(ItemType item, SiteCodeType eBaySiteId, List<string> deletedFields, bool autoInsertDeletedFields = true, bool doNotRevisePrice = false)
        {
            // Before choosing a call, ReviseItem fills deletedFields and may clear prices on item
            // itself, so both the caller's list and the caller's item object are changed in place.
            // A null list is replaced by a new local list, which then travels to
            // ReviseFixedPriceItem as well.
            if (deletedFields == null)
            {
                deletedFields = new List<string>();
            }

            // Each empty or missing field below is named in the deleted-field list, so the revise
            // request asks eBay to clear it. The Contains check stops a name being added twice
            // when the caller already supplied it. Example: PostalCode "  ", SubTitle "Blue",
            // ProductListingDetails null, a cost override list set and a null list give
            // ["Item.PostalCode", "Item.ProductListingDetails"].
            if (string.IsNullOrWhiteSpace(item.PostalCode) && !deletedFields.Contains("Item.PostalCode"))
            {
                deletedFields.Add("Item.PostalCode");
            }
            if (string.IsNullOrWhiteSpace(item.SubTitle) && !deletedFields.Contains("Item.SubTitle"))
            {
                deletedFields.Add("Item.SubTitle");
            }
            // The two object fields are tested only for null, so an empty ProductListingDetails or
            // an empty override list is not marked for deletion. The two string fields also count
            // whitespace-only values as empty.
            if (item.ProductListingDetails == null && !deletedFields.Contains("Item.ProductListingDetails"))
            {
                deletedFields.Add("Item.ProductListingDetails");
            }
            if (item.ShippingServiceCostOverrideList == null && !deletedFields.Contains("Item.ShippingServiceCostOverrideList"))
            {
                deletedFields.Add("Item.ShippingServiceCostOverrideList");
            }

            // With doNotRevisePrice set, the price members are nulled on the item so they are left
            // out of the serialized request. A Chinese listing also loses BuyItNowPrice and
            // ReservePrice. For example, a Chinese listing with start 10, buy-it-now 25 and
            // reserve 15 is sent with all three null, while a FixedPriceItem has only StartPrice
            // cleared.
            if (doNotRevisePrice)
            {
                item.StartPrice = null;
                if (item.ListingType == ListingTypeCodeType.Chinese)
                {
                    item.BuyItNowPrice = null;
                    item.ReservePrice = null;
                }
            }



            // Routing happens after the deleted fields and price clearing, so both apply on the
            // fixed-price path too. On that path nothing below this line runs, and the result
            // comes back from ReviseFixedPriceItem.
            if (item.ListingType == ListingTypeCodeType.FixedPriceItem)
            {
                return ReviseFixedPriceItem(item, eBaySiteId, deletedFields);
            }

            // The result object is created before the try so the finally block can always store
            // the elapsed time on it, and so the method can still return it after a caught
            // exception.
            MyApiResponseType apiResponseObject = new MyApiResponseType();

            apiResponseObject.PerformanceDataObject.EntityName = EntityNameEnum.ReviseItem;
            apiResponseObject.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            string methodName = MethodBase.GetCurrentMethod().Name;
             // The id returned here is the handle StopWatchType.Stop needs in the finally block to
             // measure the whole method.
             int stopWatchId = StopWatchType.Start();
            LogManager.LogDebug(string.Format("Method Start executing: {0}.", methodName));

            // Both are declared outside the try so the outer catch can tell how far the call got.
            // A non-null response means the service answered and a later step failed. A request
            // with no response means the failure came before any response existed.
            ReviseItemRequestType apiRequest = null;
            ReviseItemResponseType apiResponse = null;
            try
            {
                apiRequest = new ReviseItemRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[] { DetailLevelCodeType.ReturnAll }
                };
                // An empty list leaves DeletedField null. On this path the list was already made
                // non-null above, so only its count matters.
                if (deletedFields != null && deletedFields.Count > 0)
                {
                    apiRequest.DeletedField = deletedFields.ToArray();
                }
                apiRequest.Item = item;

                // The request is attached before the service call, so the returned object shows
                // what was sent even when no response comes back.
                apiResponseObject.ApiRequest = apiRequest;

                // PrepareCall receives the call name and site. The using block disposes the
                // service right after the loop, before the response is processed or logged.
                eBayAPIInterfaceService service = PrepareCall(eBayAPICallName.ReviseItem.ToString(), eBaySiteId);
                // retryCount starts at 0 and the loop runs while it is below 1, so there is one
                // attempt. The expired-token branch decrements it to allow exactly one more.
                int retryCount = 0; //RetryCount 
                string errorMessage = null;
                // refreshApiCred allows a single token refresh per method call: once it is false,
                // a second expired-token error is handled like any other failure.
                bool refreshApiCred = true;
                using (service)
                {
                    while (retryCount < 1)
                    {
                        retryCount++;
                        try
                        {
                            // UTC wall-clock time around the service call measures the API latency
                            // alone. It is logged separately from the whole-method time the
                            // stopwatch records.
                            var apiResponseTime = DateTime.UtcNow;
                            apiResponse = service.ReviseItem(apiRequest);
                            double responseTimeInMs = (DateTime.UtcNow - apiResponseTime).TotalMilliseconds;
                            LogManager.LogPerformance("Time taken by API ReviseItem: " + Math.Round(responseTimeInMs).ToString() + " ms");
                            break;
                        }
                        catch (Exception ex)
                        {
                            // The exception message is compared in full and case-insensitively
                            // against ExpiredIAFToken. Trace: the first attempt throws that
                            // message, retryCount goes 1 then 0, the flag turns false and a second
                            // attempt runs. If that attempt throws the same message, errorMessage
                            // is set, the thread sleeps one second and, with retryCount now 1, the
                            // loop exits with apiResponse null. An exception from
                            // RefreshAccessToken leaves the loop and reaches the outer catch.
                            if (refreshApiCred && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);
                                retryCount--;
                                refreshApiCred = false;
                                continue;
                            }

                            // Only the latest failure message is kept. It becomes the error on the
                            // result if no response arrives.
                            errorMessage = ex.Message;
                            // A usage-limit message ends the loop at once, without the one-second
                            // pause.
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }
                            // For any other failure the pause runs, then the loop condition fails
                            // because retryCount is 1, so the method continues with no response.
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                }

                // Any non-null response goes through ProcessApiResponse before IsSuccessful is
                // read. The request and response are then written to one XML log file named from
                // the site, response type, success flag and item ID.
                if (apiResponse != null)
                {
                    apiResponseObject.ApiResponse = apiResponse;
                    ProcessApiResponse(apiResponseObject);

                    string fileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, apiResponseObject.IsSuccessful(), item.ItemID);

                    LogManager.LogAPICalls("Ended eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, fileName);
                    LogManager.LogApiCallAsXML(apiResponse, fileName);
                }
                else
                {
                    // No response means every attempt threw or the service returned null. In the
                    // latter case errorMessage is still null when it is added. The request is
                    // logged alone, under a file name marked unsuccessful.
                    apiResponseObject.AddErrorMessage(errorMessage);

                    LogManager.LogAPICalls("Started eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false, item.ItemID), errorMessage);
                }
            }
            catch (Exception ex)
            {
                // Reached by exceptions outside the inner try, such as from PrepareCall,
                // RefreshAccessToken, ProcessApiResponse or the logging above. Whichever of
                // response or request exists is logged together with the exception message.
                if (apiResponse != null)
                {
                    LogManager.LogAPICalls("Ended eBay API Call...");
                    LogManager.LogApiCallAsXML(apiResponse, GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, apiResponseObject.IsSuccessful(), item.ItemID), ex.Message);
                }
                else if (apiRequest != null)
                {
                    LogManager.LogAPICalls("Started eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false, item.ItemID), ex.Message);
                }

                // The exception is recorded on the result and not rethrown, so ReviseItem's
                // callers learn of it only through the returned object. Source is changed after
                // AddExceptionMessage has already taken the exception.
                apiResponseObject.AddExceptionMessage(ex);
                ex.Source = MessageSource.API.ToString();
            }
            finally
            {
                // The finally block runs whether the call succeeded, failed into a recorded
                // message or threw, so the total time is stored on the result every time.
                var t = StopWatchType.Stop(stopWatchId);
                apiResponseObject.PerformanceDataObject.TotalExecutionTimeInMS = t.TotalMilliseconds;
                LogManager.LogAPICalls($"Call {methodName} took {t.TotalSeconds.ToString() + " secs"}.");
                LogManager.LogAPICalls($"Method End executing: {methodName}.");
            }

            return apiResponseObject;
        }




        /// <summary>
        /// Sends the same kind of request as ReviseItem through the fixed-price call. It does no
        /// deleted-field filling or price clearing itself, so it uses deletedFields as given, null
        /// included, and relies on ReviseItem having done that work.
        /// </summary>
        private MyApiResponseType ReviseFixedPriceItem(ItemType item, SiteCodeType eBaySiteId, List<string> deletedFields)
        {
            MyApiResponseType apiResponseObject = new MyApiResponseType();
            // A separate entity name keeps fixed-price revisions apart in the performance data,
            // even though ReviseItem was the entry point.
            apiResponseObject.PerformanceDataObject.EntityName = EntityNameEnum.ReviseFixedPriceItem;
            apiResponseObject.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            string methodName = MethodBase.GetCurrentMethod().Name;
             int stopWatchId = StopWatchType.Start();
            LogManager.LogDebug(string.Format("Method Start executing: {0}.", methodName));

            ReviseFixedPriceItemRequestType apiRequest = null;
            ReviseFixedPriceItemResponseType apiResponse = null;
            try
            {
                apiRequest = new ReviseFixedPriceItemRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[] { DetailLevelCodeType.ReturnAll }
                };
                if (deletedFields != null && deletedFields.Count > 0)
                {
                    apiRequest.DeletedField = deletedFields.ToArray();
                }
                apiRequest.Item = item;

                apiResponseObject.ApiRequest = apiRequest;

                // PrepareCall receives the ReviseFixedPriceItem call name, matching the service
                // method invoked in the loop below.
                eBayAPIInterfaceService service = PrepareCall(eBayAPICallName.ReviseFixedPriceItem.ToString(), eBaySiteId);
                int retryCount = 0; //RetryCount 
                string errorMessage = null;
                bool refreshApiCred = true;
                using (service)
                {
                    while (retryCount < 1)
                    {
                        retryCount++;
                        try
                        {
                            var apiResponseTime = DateTime.UtcNow;
                            apiResponse = service.ReviseFixedPriceItem(apiRequest);
                            double responseTimeInMs = (DateTime.UtcNow - apiResponseTime).TotalMilliseconds;
                            LogManager.LogPerformance("Time taken by API ReviseFixedPriceItem: " + Math.Round(responseTimeInMs).ToString() + " ms");
                            break;
                        }
                        catch (Exception ex)
                        {
                            // Only this loop runs for a fixed-price revise, because ReviseItem
                            // hands over before reaching its own loop. A request therefore still
                            // gets at most one token refresh.
                            if (refreshApiCred && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);
                                retryCount--;
                                refreshApiCred = false;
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

                if (apiResponse != null)
                {
                    apiResponseObject.ApiResponse = apiResponse;
                    ProcessApiResponse(apiResponseObject);

                    // The log file name uses item.ItemID as supplied on the item passed in, not
                    // any ID found in the response.
                    string fileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, apiResponseObject.IsSuccessful(), item.ItemID);

                    LogManager.LogAPICalls("Ended eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, fileName);
                    LogManager.LogApiCallAsXML(apiResponse, fileName);
                }
                else
                {
                    // When no response arrived, the error message from the last attempt, or null,
                    // is what the caller sees through ReviseItem.
                    apiResponseObject.AddErrorMessage(errorMessage);

                    LogManager.LogAPICalls("Started eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false, item.ItemID), errorMessage);
                }
            }
            catch (Exception ex)
            {
                if (apiResponse != null)
                {
                    LogManager.LogAPICalls("Ended eBay API Call...");
                    LogManager.LogApiCallAsXML(apiResponse, GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, apiResponseObject.IsSuccessful(), item.ItemID), ex.Message);
                }
                else if (apiRequest != null)
                {
                    LogManager.LogAPICalls("Started eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false, item.ItemID), ex.Message);
                }

                // As in ReviseItem, the exception stays on the result and travels back through
                // ReviseItem to the caller without being rethrown.
                apiResponseObject.AddExceptionMessage(ex);
                ex.Source = MessageSource.API.ToString();
            }
            finally
            {
                // Timing covers only this method, so it does not include the field and price
                // preparation that ReviseItem did before handing over.
                var t = StopWatchType.Stop(stopWatchId);
                apiResponseObject.PerformanceDataObject.TotalExecutionTimeInMS = t.TotalMilliseconds;
                LogManager.LogAPICalls($"Call {methodName} took {t.TotalSeconds.ToString() + " secs"}.");
                LogManager.LogAPICalls($"Method End executing: {methodName}.");
            }
            return apiResponseObject;
        }



        /// <summary> 
        /// This call relist the specified item on eBay. 
        /// </summary>
        /// <param name="item">Should have UUID set else will throw Exception.</param>
        /// <param name="eBaySiteId"></param>
        /// <returns></returns>
        public MyApiResponseType RelistItem(ItemType item, SiteCodeType eBaySiteId, List<string> deletedFields, bool allowRelistingAsFixedPrice)
        {
            // A missing or blank UUID throws InvalidDataException before the result object,
            // stopwatch or logging exist. The caller therefore gets this failure as an exception,
            // not as a message on the result.
            if (string.IsNullOrWhiteSpace(item.UUID))
            {
                throw new InvalidDataException("RelistItem API error: UUID not set for Item");
            }

            // Fixed-price listings go to RelistFixedPriceItem only when the caller allows it. With
            // the flag false, a FixedPriceItem is still sent through the RelistItem call below.
            // Unlike ReviseItem, deletedFields is passed on untouched and may be null.
            if (allowRelistingAsFixedPrice && item.ListingType == ListingTypeCodeType.FixedPriceItem)
            {
                return RelistFixedPriceItem(item, eBaySiteId, deletedFields);
            }

            MyApiResponseType apiResponseObject = new MyApiResponseType();

            apiResponseObject.PerformanceDataObject.EntityName = EntityNameEnum.RelistItem;
            apiResponseObject.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            string methodName = MethodBase.GetCurrentMethod().Name;
             int stopWatchId = StopWatchType.Start();
            LogManager.LogDebug(string.Format("Method Start executing: {0}.", methodName));

            RelistItemRequestType apiRequest = null;
            RelistItemResponseType apiResponse = null;
            try
            {
                apiRequest = new RelistItemRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[] { DetailLevelCodeType.ReturnAll }
                };
                // A null or empty deletedFields leaves DeletedField unset. The item is attached as
                // given, with no fields added and no prices cleared.
                if (deletedFields != null && deletedFields.Count > 0)
                {
                    apiRequest.DeletedField = deletedFields.ToArray();
                }
                apiRequest.Item = item;

                apiResponseObject.ApiRequest = apiRequest;

                // The service is prepared for the RelistItem call name and the given site, and is
                // disposed when the loop ends.
                eBayAPIInterfaceService service = PrepareCall(eBayAPICallName.RelistItem.ToString(), eBaySiteId);
                int retryCount = 0; //RetryCount 
                string errorMessage = null;
                bool refreshApiCred = true;
                using (service)
                {
                    while (retryCount < 1)
                    {
                        retryCount++;
                        try
                        {
                            // This call is not timed on its own; only the stopwatch total in the
                            // finally block covers it.
                            apiResponse = service.RelistItem(apiRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (refreshApiCred && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);
                                retryCount--;
                                refreshApiCred = false;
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

                if (apiResponse != null)
                {
                    apiResponseObject.ApiResponse = apiResponse;
                    // ProcessApiResponse sees the response before IsSuccessful is read for the log
                    // file name, the same order the revise methods use.
                    ProcessApiResponse(apiResponseObject);

                    string fileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, apiResponseObject.IsSuccessful(), item.ItemID);

                    LogManager.LogAPICalls("Ended eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, fileName);
                    LogManager.LogApiCallAsXML(apiResponse, fileName);
                }
                else
                {
                    // The result carries the last failure message, or null if the service returned
                    // nothing without throwing.
                    apiResponseObject.AddErrorMessage(errorMessage);

                    LogManager.LogAPICalls("Started eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false, item.ItemID), errorMessage);
                }
            }
            catch (Exception ex)
            {
                if (apiResponse != null)
                {
                    LogManager.LogAPICalls("Ended eBay API Call...");
                    LogManager.LogApiCallAsXML(apiResponse, GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, apiResponseObject.IsSuccessful(), item.ItemID), ex.Message);
                }
                else if (apiRequest != null)
                {
                    LogManager.LogAPICalls("Started eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false, item.ItemID), ex.Message);
                }

                // Exceptions here are kept on the result like the revise methods. The one
                // exception that reaches the caller directly is the UUID check at the top.
                apiResponseObject.AddExceptionMessage(ex);
                ex.Source = MessageSource.API.ToString();
            }
            finally
            {
                var t = StopWatchType.Stop(stopWatchId);
                apiResponseObject.PerformanceDataObject.TotalExecutionTimeInMS = t.TotalMilliseconds;
                LogManager.LogAPICalls($"Call {methodName} took {t.TotalSeconds.ToString() + " secs"}.");
                LogManager.LogAPICalls($"Method End executing: {methodName}.");
            }

            return apiResponseObject;
        }




        /// <summary>
        /// Relists through the fixed-price call with the same request-building, single-retry and
        /// logging steps as RelistItem. RelistItem has already checked the UUID before routing
        /// here, so this method does not repeat that check.
        /// </summary>
        private MyApiResponseType RelistFixedPriceItem(ItemType item, SiteCodeType eBaySiteId, List<string> deletedFields)
        {
            MyApiResponseType apiResponseObject = new MyApiResponseType();

            // The entity name and the call name given to PrepareCall below both name the
            // fixed-price relist, so its timing and logs stay separate from RelistItem.
            apiResponseObject.PerformanceDataObject.EntityName = EntityNameEnum.RelistFixedPriceItem;
            apiResponseObject.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            string methodName = MethodBase.GetCurrentMethod().Name;
             int stopWatchId = StopWatchType.Start();
            LogManager.LogDebug(string.Format("Method Start executing: {0}.", methodName));

            RelistFixedPriceItemRequestType apiRequest = null;
            RelistFixedPriceItemResponseType apiResponse = null;
            try
            {
                apiRequest = new RelistFixedPriceItemRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[] { DetailLevelCodeType.ReturnAll }
                };
                // deletedFields may arrive null from RelistItem, which this check tolerates by
                // leaving DeletedField unset.
                if (deletedFields != null && deletedFields.Count > 0)
                {
                    apiRequest.DeletedField = deletedFields.ToArray();
                }
                apiRequest.Item = item;

                apiResponseObject.ApiRequest = apiRequest;

                eBayAPIInterfaceService service = PrepareCall(eBayAPICallName.RelistFixedPriceItem.ToString(), eBaySiteId);
                int retryCount = 0; //RetryCount 
                string errorMessage = null;
                bool refreshApiCred = true;
                using (service)
                {
                    while (retryCount < 1)
                    {
                        retryCount++;
                        try
                        {
                            apiResponse = service.RelistFixedPriceItem(apiRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            // refreshApiCred is local and starts true on every method call, so a
                            // later call can refresh the token again even if an earlier call
                            // already did.
                            if (refreshApiCred && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);
                                retryCount--;
                                refreshApiCred = false;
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

                if (apiResponse != null)
                {
                    apiResponseObject.ApiResponse = apiResponse;
                    ProcessApiResponse(apiResponseObject);

                    // The same item.ItemID names the log file for both request and response, so
                    // they share one file name.
                    string fileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, apiResponseObject.IsSuccessful(), item.ItemID);

                    LogManager.LogAPICalls("Ended eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, fileName);
                    LogManager.LogApiCallAsXML(apiResponse, fileName);
                }
                else
                {
                    apiResponseObject.AddErrorMessage(errorMessage);

                    LogManager.LogAPICalls("Started eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false, item.ItemID), errorMessage);
                }
            }
            catch (Exception ex)
            {
                if (apiResponse != null)
                {
                    LogManager.LogAPICalls("Ended eBay API Call...");
                    LogManager.LogApiCallAsXML(apiResponse, GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, apiResponseObject.IsSuccessful(), item.ItemID), ex.Message);
                }
                else if (apiRequest != null)
                {
                    LogManager.LogAPICalls("Started eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false, item.ItemID), ex.Message);
                }

                // The exception is recorded and not rethrown, so RelistItem returns this object to
                // its caller unchanged.
                apiResponseObject.AddExceptionMessage(ex);
                ex.Source = MessageSource.API.ToString();
            }
            finally
            {
                var t = StopWatchType.Stop(stopWatchId);
                apiResponseObject.PerformanceDataObject.TotalExecutionTimeInMS = t.TotalMilliseconds;
                LogManager.LogAPICalls($"Call {methodName} took {t.TotalSeconds.ToString() + " secs"}.");
                LogManager.LogAPICalls($"Method End executing: {methodName}.");
            }

            return apiResponseObject;
        }

        

        /// <summary> 
        /// End an ebay item 
        /// </summary>
        /// <returns></returns> 
        public MyApiResponseType EndItem(string itemID, EndReasonCodeType endReason, SiteCodeType eBaySiteId)
        {
            // Unlike the listing methods, EndItem works from an item ID and end reason alone, and
            // rethrows exceptions from its outer catch.
            MyApiResponseType apiResponseObject = new MyApiResponseType();

            apiResponseObject.PerformanceDataObject.EntityName = EntityNameEnum.EndItem;
            
            apiResponseObject.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            // itemID must be non-null: calling ToString on null throws here, outside the try, so
            // no request is logged for that failure. The ID and end reason are stored as
            // performance inputs along with the site.
            apiResponseObject.PerformanceDataObject.AddInput("ItemID", itemID.ToString());
            apiResponseObject.PerformanceDataObject.AddInput("End Reason", endReason.ToString());

            string methodName = MethodBase.GetCurrentMethod().Name;
             int stopWatchId = StopWatchType.Start();
            LogManager.LogDebug(string.Format("Method Start executing: {0}.", methodName));

            EndItemRequestType apiRequest = null;
            EndItemResponseType apiResponse = null;
            try
            {
                // EndingReasonSpecified has to be true for XmlSerializer to write the value-type
                // EndingReason member. With it false, the reason would be left out of the request.
                apiRequest = new EndItemRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[] { DetailLevelCodeType.ReturnAll },
                    ItemID = itemID,
                    EndingReason = endReason,
                    EndingReasonSpecified = true
                };

                // The request is attached to the result before the call so that it survives a
                // failed attempt.
                apiResponseObject.ApiRequest = apiRequest;
                
                eBayAPIInterfaceService service = PrepareCall(eBayAPICallName.EndItem.ToString(), eBaySiteId);
                int retryCount = 0; //RetryCount 
                string errorMessage = null;
                bool refreshApiCred = true;
                using (service)
                {
                    while (retryCount < 1)
                    {
                        retryCount++;
                        try
                        {
                            // Not timed on its own; the stopwatch total covers the call together
                            // with logging and processing.
                            apiResponse = service.EndItem(apiRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (refreshApiCred && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);
                                retryCount--;
                                refreshApiCred = false;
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

                if (apiResponse != null)
                {
                    apiResponseObject.ApiResponse = apiResponse;
                    ProcessApiResponse(apiResponseObject);

                    // With no item object, the itemID argument names the log file.
                    string fileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, apiResponseObject.IsSuccessful(), itemID);

                    LogManager.LogAPICalls("Ended eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, fileName);
                    LogManager.LogApiCallAsXML(apiResponse, fileName);
                }
                else
                {
                    // If every attempt failed, the last exception message is stored. The request
                    // alone is logged under an unsuccessful file name.
                    apiResponseObject.AddErrorMessage(errorMessage);

                    LogManager.LogAPICalls("Started eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false, itemID), errorMessage);
                }
            }
            catch (Exception ex)
            {
                if (apiResponse != null)
                {
                    LogManager.LogAPICalls("Ended eBay API Call...");
                    LogManager.LogApiCallAsXML(apiResponse, GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, apiResponseObject.IsSuccessful(), itemID), ex.Message);
                }
                else if (apiRequest != null)
                {
                    LogManager.LogAPICalls("Started eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false, itemID), ex.Message);
                }

                // After recording the exception and setting Source, the exception is rethrown with
                // its stack trace kept. The finally block still stores the timing on
                // apiResponseObject, but that object is not returned to the caller on this path.
                apiResponseObject.AddExceptionMessage(ex);
                ex.Source = MessageSource.API.ToString();
                throw;
            }
            finally
            {
                var t = StopWatchType.Stop(stopWatchId);
                apiResponseObject.PerformanceDataObject.TotalExecutionTimeInMS = t.TotalMilliseconds;
                LogManager.LogAPICalls($"Call {methodName} took {t.TotalSeconds.ToString() + " secs"}.");
                LogManager.LogAPICalls($"Method End executing: {methodName}.");
            }
            // Reached only when nothing escaped the outer catch. The caller then inspects the
            // returned object for success or the recorded error.
            return apiResponseObject;
        }




        /// <summary> 
        /// Retrieve a list of bidders on a buyer's closed auctions or reviewcurrent bids for a seller's live auctions
        /// </summary>
        /// <returns></returns>
        public MyApiResponseType GetAllBidders(SiteCodeType eBaySiteId, string itemID)
        {
            // Builds a bidder lookup for one item and, like EndItem, rethrows exceptions after
            // logging them.
            MyApiResponseType apiResponseObject = new MyApiResponseType();

            apiResponseObject.PerformanceDataObject.EntityName = EntityNameEnum.GetAllBidders;
            apiResponseObject.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            // The same non-null itemID rule as EndItem applies: ToString on null throws before the
            // try.
            apiResponseObject.PerformanceDataObject.AddInput("ItemID", itemID.ToString());

            string methodName = MethodBase.GetCurrentMethod().Name;
             int stopWatchId = StopWatchType.Start();
            LogManager.LogDebug(string.Format("Method Start executing: {0}.", methodName));

            GetAllBiddersRequestType apiRequest = null;
            GetAllBiddersResponseType apiResponse = null;
            try
            {
                // CallModeSpecified is set so XmlSerializer writes the ViewAll call mode. The item
                // ID is the only selector in this request.
                apiRequest = new GetAllBiddersRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[] { DetailLevelCodeType.ReturnAll },
                    CallMode = GetAllBiddersModeCodeType.ViewAll,
                    CallModeSpecified = true,
                    ItemID = itemID
                };

                apiResponseObject.ApiRequest = apiRequest;

                eBayAPIInterfaceService service = PrepareCall(eBayAPICallName.GetAllBidders.ToString(), eBaySiteId);
                int retryCount = 0; //RetryCount 
                string errorMessage = null;
                bool refreshApiCred = true;
                using (service)
                {
                    while (retryCount < 1)
                    {
                        retryCount++;
                        try
                        {
                            // One attempt is made, plus a second only after an expired-token
                            // refresh, the same rule as the other calls.
                            apiResponse = service.GetAllBidders(apiRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (refreshApiCred && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);
                                retryCount--;
                                refreshApiCred = false;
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
                if (apiResponse != null)
                {
                    apiResponseObject.ApiResponse = apiResponse;
                    ProcessApiResponse(apiResponseObject);

                    // This GetXMLLogFileName overload takes no item ID, so the file name comes
                    // from the site, response type and success flag alone.
                    string fileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, apiResponseObject.IsSuccessful());

                    LogManager.LogAPICalls("Ended eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, fileName);
                    LogManager.LogApiCallAsXML(apiResponse, fileName);
                }
                else
                {
                    apiResponseObject.AddErrorMessage(errorMessage);

                    LogManager.LogAPICalls("Started eBay API Call...");
                    // The failed-request log also omits the item ID, matching the success path
                    // above.
                    LogManager.LogApiCallAsXML(apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), errorMessage);
                }
            }
            catch (Exception ex)
            {
                if (apiResponse != null)
                {
                    LogManager.LogAPICalls("Ended eBay API Call...");
                    LogManager.LogApiCallAsXML(apiResponse, GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, apiResponseObject.IsSuccessful()), ex.Message);
                }
                else if (apiRequest != null)
                {
                    LogManager.LogAPICalls("Started eBay API Call...");
                    LogManager.LogApiCallAsXML(apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), ex.Message);
                }

                apiResponseObject.AddExceptionMessage(ex);
                ex.Source = MessageSource.API.ToString();
                // The exception is rethrown after being recorded, so the caller never receives the
                // result object on this path.
                throw;
            }
            finally
            {
                var t = StopWatchType.Stop(stopWatchId);
                apiResponseObject.PerformanceDataObject.TotalExecutionTimeInMS = t.TotalMilliseconds;
                LogManager.LogAPICalls($"Call {methodName} took {t.TotalSeconds.ToString() + " secs"}.");
                LogManager.LogAPICalls($"Method End executing: {methodName}.");
            }
            // Returned whenever no exception escaped, holding either the processed response or the
            // error message from the last attempt.
            return apiResponseObject;
        }
    }
}
