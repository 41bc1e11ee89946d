using System;
using System.IO;
using System.Reflection;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Xml.XPath;

using Common;
using Common.DataObject;
using eBayAPI = eBayAPIManager.ebaySvc;

namespace eBayAPIManager
{
    public partial class eBayAPIManagerType
    {
        #region GetItem
        /// <summary>
        /// Retrieves the complete details of an active or recently closed fixed price
        /// or auction listing. If the requested listing's end time is more than 30 days
        /// in the past, the call will fail (though relisted items might exist). To retrieve
        /// details about older listings that are no longer available through the GetItem
        /// call, use the Finding call findItemsAdvanced with itemFilter name EndTimeFrom
        /// </summary>
        /// <param name="itemID">The id of the item to retrieve</param>
        /// <param name="includeCrossPromotion">True if Cross-promotion information for listings should be retrieved</param>
        /// <param name="includeItemCompatibilityList">True if item compatibility list should be extracted from the response</param>
        /// <param name="includeItemSpecifics">True if item specifics should be extracted from the response</param>
        /// <param name="includeWatchCount">True if item watch count should be extracted from the response</param>
        /// <returns>MyApiResponse with ApiResponse value from ebay API, as well as all other output variables listed below...
        /// <para><i><b>Item</b></i> populated returned with Item Object containing details of an item</para>
        /// <para><b>MerchandisingItem</b></para>
        /// The unified, generic <c>Merchandising</c> object. It contains merchandising recommendations for every
        /// ItemID parameter value in the <c>ItemID</c> request element of the <c>GetItem</c> call.
        /// <para>An exception is also thrown on communication error with eBay API</para></returns>
        public MyApiResponseType GetItem(eBayAPI.SiteCodeType eBaySiteId, string itemID, bool includeCrossPromotion = false, bool includeItemCompatibilityList = true,
            bool includeItemSpecifics = true, bool includeWatchCount = true)
        {
            //local api response for exception management
            MyApiResponseType apiResponse = new MyApiResponseType();
            // Each call is tagged with its own entity name, so performance data can be grouped per
            // operation.
            apiResponse.PerformanceDataObject.EntityName = EntityNameEnum.LIVEEBAY;
            apiResponse.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            // itemID.ToString() throws on a null itemID. This happens before the stopwatch starts
            // and outside the try, so the exception leaves the method without any XML log or
            // timing entry.
            apiResponse.PerformanceDataObject.AddInput("ItemID", itemID.ToString());
            apiResponse.PerformanceDataObject.AddInput("Include Cross Promotion", includeCrossPromotion.ToString());
            apiResponse.PerformanceDataObject.AddInput("Include Item CompatibilityList", includeItemCompatibilityList.ToString());
            apiResponse.PerformanceDataObject.AddInput("Include Item Specifics", includeItemSpecifics.ToString());
            apiResponse.PerformanceDataObject.AddInput("Include Watch Count", includeWatchCount.ToString());
            string methodName = MethodBase.GetCurrentMethod().Name;
            int stopWatchId = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));

            //declare REQUEST and RESPONSE types
            eBayAPI.GetItemRequestType request = null;
            eBayAPI.GetItemResponseType response = null;

            try
            {
                #region Construct API request
                request = new eBayAPI.GetItemRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new eBayAPI.DetailLevelCodeType[1],//max size of arrays used with .Net is 1!
                    //Root Element: MUST be populated
                    ItemID = itemID,  //REQUIRED
                };

                // Each optional flag is set together with its ...Specified companion. The XML
                // serializer writes a bool value-type element only when the matching Specified
                // property is true, so setting the value alone would leave the element out of the
                // request.
                if (includeCrossPromotion)
                {
                    request.IncludeCrossPromotion = true;
                    request.IncludeCrossPromotionSpecified = true;
                }
                if (includeItemCompatibilityList)
                {
                    request.IncludeItemCompatibilityList = true;
                    request.IncludeItemCompatibilityListSpecified = true;
                }
                if (includeItemSpecifics)
                {
                    request.IncludeItemSpecifics = true;
                    request.IncludeItemSpecificsSpecified = true;
                }

                //BELOW ARE DEFAULTS SET TO INCLUDE
                request.IncludeTaxTable = true;
                request.IncludeTaxTableSpecified = true;

                if (includeWatchCount)
                {
                    request.IncludeWatchCount = true;
                    request.IncludeWatchCountSpecified = true;
                }
                //add request to response
                apiResponse.ApiRequest = request;

                #endregion

                // Send the request and receive response with 
                using (eBayAPIInterfaceServiceEx svc = PrepareCall(eBayAPICallName.GetItem.ToString(), eBaySiteId))
                {
                    // Only one attempt is made. The while loop, the refresh branch and the
                    // one-second pause below decide what happens between attempts, so they only
                    // come into play if this count is raised.
                    const int nTries = 1;//#of times to attempt calling eBay API
                    int nTry = 0;
                    string sLastException = null;
                    bool bTriedToRefreshAccessToken = false;
                    while (nTry < nTries)
                    {
                        nTry++;
                        try
                        {
                            response = svc.GetItem(request);
                            break;
                        }
                        catch (Exception ex)
                        {
                            // This branch runs only while bTriedToRefreshAccessToken is still
                            // false. When it matches an expired-token message, the token is
                            // refreshed and nTry is decremented so the same attempt is repeated.
                            // The flag is then set, which allows at most one refresh before
                            // the next failure falls through to the else branch. The message
                            // comparison ignores case and requires an exact match, so extra text
                            // around the message does not count.
                            if (!bTriedToRefreshAccessToken && ex.Message.ToLower().Equals(eBayAPIManagerType.ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);
                                nTry--;
                                bTriedToRefreshAccessToken = true;
                            }
                            else
                            {
                                sLastException = ex.Message;
                                // A usage-limit message stops the loop at once, because further
                                // calls in the same window would hit the same limit.
                                // sLastException is still recorded first, so the caller sees that
                                // message through AddErrorMessage.
                                if (ex.Message.ToLower().Equals(eBayAPIManagerType.API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                {
                                    break;
                                }
                                else
                                {
                                    LogManagerType.LogException(LogManager, "GetItem exception: ");
                                    LogManagerType.LogException(LogManager, ex);
                                    // When nTries is greater than 1, this pause sets the gap
                                    // between attempts. A failure on the last attempt still waits
                                    // here before the loop ends.
                                    System.Threading.Thread.Sleep(1000); //If error occurs, wait 1 sec before trying again
                                }
                            }
                        }
                    }//WHILE nTries
                    // A null response means every attempt threw. In that case only the request is
                    // logged, under a file name marked as unsuccessful, and the last exception
                    // message becomes the reply's error.
                    if (response != null)
                    {
                        //record api response
                        apiResponse.ApiResponse = response;

                        //process api response...
                        ProcessApiResponse(apiResponse);

                        // The request and the response share one log file name, built from the
                        // response type and the outcome of ProcessApiResponse. That is why
                        // ProcessApiResponse has to run before IsSuccessful is read here.
                        string sXMLFile = GetXMLLogFileName(eBaySiteId, response.GetType().Name, apiResponse.IsSuccessful(), itemID);
                        LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                        LogManagerType.LogApiCallAsXML<eBayAPI.GetItemRequestType>(LogManager, request, sXMLFile);
                        LogManagerType.LogApiCallAsXML<eBayAPI.GetItemResponseType>(LogManager, response, sXMLFile);
                    }
                    else
                    {
                        //add api exception to the reply...
                        apiResponse.AddErrorMessage(sLastException);
                        LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                        LogManagerType.LogApiCallAsXML<eBayAPI.GetItemRequestType>(LogManager, request,
                            GetXMLLogFileName(eBaySiteId, request.GetType().Name, false, itemID), sLastException);
                    }
                }//END USING

            }
            catch (Exception ex)
            {
                // Failures in response processing or logging end up here. Whatever was built
                // furthest is logged: the response if one came back, otherwise the request.
                if (response != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPI.GetItemResponseType>(LogManager, response,
                        GetXMLLogFileName(eBaySiteId, response.GetType().Name, apiResponse.IsSuccessful(), itemID), ex.Message);
                }
                else if (request != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPI.GetItemRequestType>(LogManager, request,
                        GetXMLLogFileName(eBaySiteId, request.GetType().Name, false, itemID), ex.Message);
                }

                //add/append global exception to the reply...
                apiResponse.AddExceptionMessage(ex);
                // Source is overwritten so that callers can tell the exception passed through this
                // layer. Because the bare throw keeps the original stack trace, the caller gets
                // the exception itself and not the apiResponse.
                ex.Source = MessageSource.APPLICATION.ToString();
                throw;
            }
            finally
            {
                // This runs on every exit path, including the rethrow above, so the total time is
                // stored on apiResponse even when that object is never returned.
                var stopwatchId = StopWatchType.Stop(stopWatchId);
                apiResponse.PerformanceDataObject.TotalExecutionTimeInMS = stopwatchId.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, stopwatchId.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));
            }

            return apiResponse;
        }

        #endregion
        #region VerifyAddItem
        /// <summary>
        /// You use the <c>VerifyAddItem</c> call instead of the <c>AddItem</c> call to test whether a listing passes
        /// basic validation by eBay. The <c>VerifyAddItem</c> call validates listing information similar to the
        /// <c>AddItem</c> call, but a verification-only request does not actually create a listing. You cannot use
        /// <c>VerifyAddItem</c> to test the successful upload of a picture set to the eBay Picture Manager.
        /// </summary>
        /// <remarks>
        /// If the listing is a new listing, you use the <c>AddItem</c> call for the listing submission.
        /// If the listing is a re-listing of past listing that has ended, you use the <c>RelistItem</c> call for the
        /// listing submission.
        /// Alternatively you may use <c>VerifyRelistItem</c> to test the same.
        /// </remarks>
        /// <param name="item"><c>Item</c> object with listing details</param>
        /// <param name="eBaySiteId"><c>SiteCodeType</c> enumeration for site for call to be made.</param>
        /// <returns><c>ApiResponse</c> item of success status, response reference code fro eBay and errors</returns>
        public MyApiResponseType VerifyAddItem(eBayAPI.ItemType item
            , eBayAPI.SiteCodeType eBaySiteId)
        {
            //local api response for exception management
            MyApiResponseType apiResponse = new MyApiResponseType();
            // VerifyAddItem records only the site as input. The item is captured later as part of
            // ApiRequest.
            apiResponse.PerformanceDataObject.EntityName = EntityNameEnum.PYEBAYVERIFYLISTING;
            apiResponse.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            string methodName = MethodBase.GetCurrentMethod().Name;
            int stopWatchId = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));

            //declare REQUEST and RESPONSE types
            eBayAPI.VerifyAddItemRequestType request = null;
            eBayAPI.VerifyAddItemResponseType response = null;

            try
            {
                #region Construct API request
                // The listing item is sent as passed in. It is neither copied nor checked here.
                request = new eBayAPI.VerifyAddItemRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new eBayAPI.DetailLevelCodeType[1],//max size of arrays used with .Net is 1!
                    Item = item  //REQUIRED
                };
                //add request to response
                apiResponse.ApiRequest = request;
                #endregion

                // Send the request and receive response
                using (eBayAPI.eBayAPIInterfaceService svc = PrepareCall(eBayAPICallName.VerifyAddItem.ToString(), eBaySiteId))
                {
                    const int nTries = 1;//#of times to attempt calling eBay API
                    int nTry = 0;
                    string sLastException = null;
                    bool bTriedToRefreshAccessToken = false;
                    while (nTry < nTries)
                    {
                        nTry++;
                        try
                        {
                            // A verification call never creates a listing, so the only reason to
                            // repeat it is a transport or token failure.
                            response = svc.VerifyAddItem(request);
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (!bTriedToRefreshAccessToken && ex.Message.ToLower().Equals(eBayAPIManagerType.ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);
                                nTry--;
                                bTriedToRefreshAccessToken = true;
                            }
                            else
                            {
                                sLastException = ex.Message;
                                if (ex.Message.ToLower().Equals(eBayAPIManagerType.API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                {
                                    break;
                                }
                                else
                                {
                                    System.Threading.Thread.Sleep(1000); //If error occurs, wait 1 sec before trying again
                                }
                            }
                        }
                    }//WHILE nTries
                    if (response != null)
                    {
                        //record api response
                        apiResponse.ApiResponse = response;

                        //process api response...
                        ProcessApiResponse(apiResponse);

                        // item.ItemID names the log file. It is usually empty for a new listing
                        // that has not been verified yet, so the file name then depends only on
                        // the site, the response type and the outcome.
                        string sXMLFile = GetXMLLogFileName(eBaySiteId, response.GetType().Name, apiResponse.IsSuccessful(), item.ItemID);
                        LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                        LogManagerType.LogApiCallAsXML<eBayAPI.VerifyAddItemRequestType>(LogManager, request, sXMLFile);
                        LogManagerType.LogApiCallAsXML<eBayAPI.VerifyAddItemResponseType>(LogManager, response, sXMLFile);
                    }
                    else
                    {
                        //add api exception to the reply...
                        apiResponse.AddErrorMessage(sLastException);
                        LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                        LogManagerType.LogApiCallAsXML<eBayAPI.VerifyAddItemRequestType>(LogManager, request,
                            GetXMLLogFileName(eBaySiteId, request.GetType().Name, false, item.ItemID), sLastException);
                    }


                }//END USING
            }
            catch (Exception ex)
            {
                // A null item fails with an exception when the request is built. Here in the
                // catch, item.ItemID would throw again, and that second exception would replace
                // the first.
                if (response != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPI.VerifyAddItemResponseType>(LogManager, response,
                        GetXMLLogFileName(eBaySiteId, response.GetType().Name, apiResponse.IsSuccessful(), item.ItemID), ex.Message);
                }
                else if (request != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPI.VerifyAddItemRequestType>(LogManager, request,
                        GetXMLLogFileName(eBaySiteId, request.GetType().Name, false, item.ItemID), ex.Message);
                }
                //add/append global exception to the reply...
                apiResponse.AddExceptionMessage(ex);
                // This catch does not rethrow. The caller gets apiResponse with the exception
                // message added, so it must check the response and cannot rely on a thrown
                // exception. GetItem and VerifyRelistItem rethrow instead.
                ex.Source = MessageSource.APPLICATION.ToString();
            }
            finally
            {
                var stopwatchId = StopWatchType.Stop(stopWatchId);
                apiResponse.PerformanceDataObject.TotalExecutionTimeInMS = stopwatchId.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, stopwatchId.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));
            }

            return apiResponse;
        }
        #endregion
        #region VerifyRelistItem
        /// <summary>
        /// You use the <c>VerifyRelistItem</c> call instead of the <c>RelistItem</c> call to test whether a
        /// re-listing passes basic validation by eBay. The <c>VerifyRelistItem</c> call validates listing
        /// information similar to the <c>RelistItem</c> call, but a verification-only request does not actually
        /// create a listing.
        /// </summary>
        /// <remarks>
        /// If the listing is a new listing, you use the <c>AddItem</c> call for the listing submission.
        /// If the listing is a re-listing of past listing that has ended, you use the <c>RelistItem</c> call for the
        /// listing submission.
        /// Alternatively you may use <c>VerifyAddItem</c> to test the same.
        /// </remarks>
        /// <param name="item"><c>Item</c> object with listing details</param>
        /// <param name="eBaySiteId"><c>SiteCodeType</c> enumeration for site for call to be made.</param>
        /// <returns><c>ApiResponse</c> item of success status, response reference code fro eBay and errors</returns>
        public MyApiResponseType VerifyRelistItem(eBayAPI.ItemType item
            , eBayAPI.SiteCodeType eBaySiteId)
        {
            //local api response for exception management
            MyApiResponseType apiResponse = new MyApiResponseType();
            // VerifyRelistItem mirrors VerifyAddItem but has a separate entity name and service
            // operation.
            apiResponse.PerformanceDataObject.EntityName = EntityNameEnum.PYEBAYVERIFYRELISTING;
            apiResponse.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            string methodName = MethodBase.GetCurrentMethod().Name;
            int stopWatchId = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));

            //declare REQUEST and RESPONSE types
            eBayAPI.VerifyRelistItemRequestType request = null;
            eBayAPI.VerifyRelistItemResponseType response = null;

            try
            {
                #region Construct API request
                request = new eBayAPI.VerifyRelistItemRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new eBayAPI.DetailLevelCodeType[1],//max size of arrays used with .Net is 1!
                    Item = item  //REQUIRED
                };
                //add request to response
                apiResponse.ApiRequest = request;
                #endregion

                // Send the request and receive response
                using (eBayAPI.eBayAPIInterfaceService svc = PrepareCall(eBayAPICallName.VerifyRelistItem.ToString(), eBaySiteId))
                {
                    const int nTries = 1;//#of times to attempt calling eBay API
                    int nTry = 0;
                    string sLastException = null;
                    bool bTriedToRefreshAccessToken = false;
                    while (nTry < nTries)
                    {
                        nTry++;
                        try
                        {
                            response = svc.VerifyRelistItem(request);
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (!bTriedToRefreshAccessToken && ex.Message.ToLower().Equals(eBayAPIManagerType.ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);
                                nTry--;
                                bTriedToRefreshAccessToken = true;
                            }
                            else
                            {
                                sLastException = ex.Message;
                                if (ex.Message.ToLower().Equals(eBayAPIManagerType.API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                {
                                    break;
                                }
                                else
                                {
                                    System.Threading.Thread.Sleep(1000); //If error occurs, wait 1 sec before trying again
                                }
                            }
                        }
                    }//WHILE nTries

                    if (response != null)
                    {
                        //record api response
                        apiResponse.ApiResponse = response;

                        //process api response...
                        ProcessApiResponse(apiResponse);

                        string sXMLFile = GetXMLLogFileName(eBaySiteId, response.GetType().Name, apiResponse.IsSuccessful(), item.ItemID);
                        LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                        LogManagerType.LogApiCallAsXML<eBayAPI.VerifyRelistItemRequestType>(LogManager, request, sXMLFile);
                        LogManagerType.LogApiCallAsXML<eBayAPI.VerifyRelistItemResponseType>(LogManager, response, sXMLFile);
                    }
                    else
                    {
                        //add api exception to the reply...
                        apiResponse.AddErrorMessage(sLastException);
                        LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                        LogManagerType.LogApiCallAsXML<eBayAPI.VerifyRelistItemRequestType>(LogManager, request,
                            GetXMLLogFileName(eBaySiteId, request.GetType().Name, false, item.ItemID), sLastException);
                    }

                }//END USING
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPI.VerifyRelistItemResponseType>(LogManager, response,
                        GetXMLLogFileName(eBaySiteId, response.GetType().Name, apiResponse.IsSuccessful(), item.ItemID), ex.Message);
                }
                else if (request != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPI.VerifyRelistItemRequestType>(LogManager, request,
                        GetXMLLogFileName(eBaySiteId, request.GetType().Name, false, item.ItemID), ex.Message);
                }
                //add/append global exception to the reply...
                apiResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.APPLICATION.ToString();
                // Unlike VerifyAddItem, this method rethrows. The error message is still added to
                // apiResponse, but the caller only sees it through the exception.
                throw;
            }
            finally
            {
                var stopwatchId = StopWatchType.Stop(stopWatchId);
                apiResponse.PerformanceDataObject.TotalExecutionTimeInMS = stopwatchId.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, stopwatchId.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));
            }

            return apiResponse;
        }
        #endregion

        #region Add... calls
        #region AddItem
        /// <summary>
        /// Lists an item for sale on eBay.
        /// </summary>
        /// <remarks>
        /// There are following restrictions on consecutive calls of the method:
        /// 1. Trading API calls that list items have a limit of 10-second. If have made a prior listing call like AddItem, AddFixedPriceItem,
        ///    RelistItem or VerifyAddItem in the past 10-second, this method will fail. Because of this, you may need a delay 
        ///    between calls to list items.
        /// 2. Trading API daily call limit is 5,000 per day
        /// </remarks>
        /// <param name="item">Item remote parameters</param>
        /// <param name="eBaySiteId">eBay site identifier</param>
        /// <returns>ItemID is returned if listing is successful</returns>
        /// <exception cref="T:Common.ApiExceptionType">legalValidationFailed, when SafeHarbor fails as well as for
        /// invalid validated data</exception>
        public MyApiResponseType AddItem(eBayAPI.ItemType item
            , eBayAPI.SiteCodeType eBaySiteId)
        {
            // A listing cannot be submitted without a UUID. This check runs before timing and
            // logging start, so a missing UUID raises InvalidDataException with no log entry. The
            // UUID is what lets the service recognise a repeated submission of the same listing.
            if (string.IsNullOrWhiteSpace(item.UUID))
            {
                throw new InvalidDataException("AddItem API error: UUID not set for Item");
            }
            // Fixed-price listings are redirected to AddFixedPriceItem and that result is returned
            // as it is. The redirect happens before this method's stopwatch starts, so only
            // AddFixedPriceItem's timing and entity name are recorded for them.
            if (item.ListingType == eBayAPI.ListingTypeCodeType.FixedPriceItem)
            {
                return AddFixedPriceItem(item, eBaySiteId);
            }
            //local api response for exception management
            MyApiResponseType apiResponse = new MyApiResponseType();
            apiResponse.PerformanceDataObject.EntityName = EntityNameEnum.PYEBAYLISTING;
            apiResponse.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            string methodName = MethodBase.GetCurrentMethod().Name;
            int stopWatchId = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));

            //declare REQUEST and RESPONSE types
            eBayAPI.AddItemRequestType request = null;
            eBayAPI.AddItemResponseType response = null;

            try
            {
                #region Construct API request
                // Unlike the verify and GetItem requests, AddItem sends no DetailLevel.
                request = new eBayAPI.AddItemRequestType
                {
                    Version = eBayAPIVersion,
                    Item = item  //REQUIRED
                };
                //add request to response
                apiResponse.ApiRequest = request;
                #endregion

                // Send the request and receive response
                using (eBayAPI.eBayAPIInterfaceService svc = PrepareCall(eBayAPICallName.AddItem.ToString(), eBaySiteId))
                {
                    const int nTries = 1;//#of times to attempt calling eBay API
                    int nTry = 0;
                    string sLastException = null;
                    bool bTriedToRefreshAccessToken = false;
                    while (nTry < nTries)
                    {
                        nTry++;
                        try
                        {
                            // A successful call creates a live listing. If nTries is raised, an
                            // attempt that throws after the service has accepted the listing could
                            // be sent again. The UUID checked above is what ties those repeats to
                            // one listing.
                            response = svc.AddItem(request);
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (!bTriedToRefreshAccessToken && ex.Message.ToLower().Equals(eBayAPIManagerType.ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);
                                nTry--;
                                bTriedToRefreshAccessToken = true;
                            }
                            else
                            {
                                sLastException = ex.Message;
                                if (ex.Message.ToLower().Equals(eBayAPIManagerType.API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                {
                                    break;
                                }
                                else
                                {
                                    System.Threading.Thread.Sleep(1000); //If error occurs, wait 1 sec before trying again
                                }
                            }
                        }
                    }//WHILE nTries
                    if (response != null)
                    {
                        //record api response
                        apiResponse.ApiResponse = response;

                        //process api response...
                        ProcessApiResponse(apiResponse);

                        // The log file is named after the ItemID that the service assigned in the
                        // response. That value is empty when the listing was rejected.
                        string sXMLFile = GetXMLLogFileName(eBaySiteId, response.GetType().Name, apiResponse.IsSuccessful(), response.ItemID);
                        LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                        LogManagerType.LogApiCallAsXML<eBayAPI.AddItemRequestType>(LogManager, request, sXMLFile);
                        LogManagerType.LogApiCallAsXML<eBayAPI.AddItemResponseType>(LogManager, response, sXMLFile);
                    }
                    else
                    {
                        //add api exception to the reply...
                        apiResponse.AddErrorMessage(sLastException);
                        LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                        // When no response came back, no ItemID exists yet, so an empty string is
                        // passed.
                        LogManagerType.LogApiCallAsXML<eBayAPI.AddItemRequestType>(LogManager, request,
                            GetXMLLogFileName(eBaySiteId, request.GetType().Name, false, string.Empty), sLastException);
                    }

                }//END USING
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPI.AddItemResponseType>(LogManager, response,
                        GetXMLLogFileName(eBaySiteId, response.GetType().Name, apiResponse.IsSuccessful(), response.ItemID), ex.Message);
                }
                else if (request != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPI.AddItemRequestType>(LogManager, request,
                        GetXMLLogFileName(eBaySiteId, request.GetType().Name, false, string.Empty), ex.Message);
                }
                //add/append global exception to the reply...
                apiResponse.AddExceptionMessage(ex);
                // Failures are not rethrown from AddItem. They come back inside apiResponse, and
                // the caller has to use IsSuccessful or the error messages to tell that no listing
                // was created.
                ex.Source = MessageSource.APPLICATION.ToString();
            }
            finally
            {
                var stopwatchId = StopWatchType.Stop(stopWatchId);
                apiResponse.PerformanceDataObject.TotalExecutionTimeInMS = stopwatchId.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, stopwatchId.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));
            }

            return apiResponse;
        }
        #endregion

        #region AddFixedPriceItem
        /// <summary>
        /// Lists an item for sale on eBay only for fixed price type. <c>AddItem</c> should be preferred instead of this method
        /// as this calls are eventually obsolete.
        /// </summary>
        /// <remarks>
        /// There are following restrictions on consecutive calls of the method:
        /// 1. Trading API calls that list items have a limit of 10-second. If have made a prior listing call like AddItem, AddFixedPriceItem,
        ///    RelistItem or VerifyAddItem in the past 10-second, this method will fail. Because of this, you may need a delay 
        ///    between calls to list items.
        /// 2. Trading API daily call limit is 5,000 per day
        /// </remarks>
        /// <param name="item">Item remote parameters</param>
        /// <param name="eBaySiteId">_eBay site identifier</param>
        /// <returns>ItemID is returned if listing is successful</returns>
        /// <exception cref="T:Common.ApiExceptionType">legalValidationFailed, when SafeHarbor fails as well as for
        /// invalid validated data</exception>
        private MyApiResponseType AddFixedPriceItem(eBayAPI.ItemType item
            , eBayAPI.SiteCodeType eBaySiteId)
        {
            //local api response for exception management
            MyApiResponseType apiResponse = new MyApiResponseType();
            // This entity name keeps fixed-price listings separate from auction listings in the
            // performance data.
            apiResponse.PerformanceDataObject.EntityName = EntityNameEnum.PYEBAYFIXEDPRICELISTING;
            apiResponse.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            string methodName = MethodBase.GetCurrentMethod().Name;
            int stopWatchId = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));

            //declare REQUEST and RESPONSE types
            eBayAPI.AddFixedPriceItemRequestType request = null;
            eBayAPI.AddFixedPriceItemResponseType response = null;

            try
            {
                #region Construct API request
                // The item reaches this point from AddItem after the UUID check. Because the
                // method is private, that check always comes first.
                request = new eBayAPI.AddFixedPriceItemRequestType
                {
                    Version = eBayAPIVersion,
                    Item = item  //REQUIRED
                };
                //add request to response
                apiResponse.ApiRequest = request;
                #endregion

                // Send the request and receive response
                using (eBayAPI.eBayAPIInterfaceService svc = PrepareCall(eBayAPICallName.AddFixedPriceItem.ToString(), eBaySiteId))
                {
                    const int nTries = 1;//#of times to attempt calling eBay API
                    int nTry = 0;
                    string sLastException = null;
                    bool bTriedToRefreshAccessToken = false;
                    while (nTry < nTries)
                    {
                        nTry++;
                        try
                        {
                            response = svc.AddFixedPriceItem(request);
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (!bTriedToRefreshAccessToken && ex.Message.ToLower().Equals(eBayAPIManagerType.ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);
                                nTry--;
                                bTriedToRefreshAccessToken = true;
                            }
                            else
                            {
                                sLastException = ex.Message;
                                if (ex.Message.ToLower().Equals(eBayAPIManagerType.API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                {
                                    break;
                                }
                                else
                                {
                                    System.Threading.Thread.Sleep(1000); //If error occurs, wait 1 sec before trying again
                                }
                            }
                        }
                    }//WHILE nTries
                    if (response != null)
                    {
                        //record api response
                        apiResponse.ApiResponse = response;

                        //process api response...
                        ProcessApiResponse(apiResponse);

                        // Fixed-price log files are named without an ItemID, so this method passes
                        // null here and in every other file name it builds.
                        string sXMLFile = GetXMLLogFileName(eBaySiteId, response.GetType().Name, apiResponse.IsSuccessful(), null);
                        LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                        LogManagerType.LogApiCallAsXML<eBayAPI.AddFixedPriceItemRequestType>(LogManager, request, sXMLFile);
                        LogManagerType.LogApiCallAsXML<eBayAPI.AddFixedPriceItemResponseType>(LogManager, response, sXMLFile);
                    }
                    else
                    {
                        //add api exception to the reply...
                        apiResponse.AddErrorMessage(sLastException);
                        LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                        LogManagerType.LogApiCallAsXML<eBayAPI.AddFixedPriceItemRequestType>(LogManager, request,
                            GetXMLLogFileName(eBaySiteId, request.GetType().Name, false, null), sLastException);
                    }

                }//END USING
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPI.AddFixedPriceItemResponseType>(LogManager, response,
                        GetXMLLogFileName(eBaySiteId, response.GetType().Name, apiResponse.IsSuccessful(), null), ex.Message);
                }
                else if (request != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPI.AddFixedPriceItemRequestType>(LogManager, request,
                        GetXMLLogFileName(eBaySiteId, request.GetType().Name, false, null), ex.Message);
                }
                //add/append global exception to the reply...
                apiResponse.AddExceptionMessage(ex);
                // Like AddItem, this method does not rethrow, so AddItem's caller sees fixed-price
                // failures only through the returned apiResponse.
                ex.Source = MessageSource.APPLICATION.ToString();
            }
            finally
            {
                var stopwatchId = StopWatchType.Stop(stopWatchId);
                apiResponse.PerformanceDataObject.TotalExecutionTimeInMS = stopwatchId.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, stopwatchId.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));
            }

            return apiResponse;
        }
        #endregion

        #region AddToItemDescription
        /// <summary>
        /// Appends a description to an active listing.
        /// </summary>
        /// <param name="itemID">Unique identifier for <c>Item</c> that has a current active listing.</param>
        /// <param name="description">The text appended to the listing's description.</param>
        /// <param name="eBaySiteId"><c>SiteCodeType</c> enumeration for site for call to be made.</param>
        /// <returns>Boolean of success status, response reference code fro eBay and errors</returns>
        /// <remarks>If there is a current active listing</remarks>
        public MyApiResponseType AddToItemDescription(string itemID
            , string description
            , eBayAPI.SiteCodeType eBaySiteId)
        {
            //local api response for exception management
            MyApiResponseType apiResponse = new MyApiResponseType();
            // Both the ItemID and the site are recorded as inputs. A null itemID throws at
            // ToString before the try block, so nothing is logged for it.
            apiResponse.PerformanceDataObject.EntityName = EntityNameEnum.PYEBAYITEMDESCRIPTION;
            apiResponse.PerformanceDataObject.AddInput("ItemID", itemID.ToString());
            apiResponse.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            string methodName = MethodBase.GetCurrentMethod().Name;
            int stopWatchId = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));

            //declare REQUEST and RESPONSE types
            eBayAPI.AddToItemDescriptionRequestType request = null;
            eBayAPI.AddToItemDescriptionResponseType response = null;

            try
            {
                #region Construct API request
                request = new eBayAPI.AddToItemDescriptionRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new eBayAPI.DetailLevelCodeType[1],//max size of arrays used with .Net is 1!
                    ItemID = itemID,
                    Description = description
                };
                //add request to response
                apiResponse.ApiRequest = request;
                #endregion

                // Send the request and receive response with 
                using (eBayAPI.eBayAPIInterfaceService svc = PrepareCall(eBayAPICallName.AddToItemDescription.ToString(), eBaySiteId))
                {
                    const int nTries = 1;//#of times to attempt calling eBay API
                    int nTry = 0;
                    string sLastException = null;
                    bool bTriedToRefreshAccessToken = false;
                    while (nTry < nTries)
                    {
                        nTry++;
                        try
                        {
                            response = svc.AddToItemDescription(request);
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (!bTriedToRefreshAccessToken && ex.Message.ToLower().Equals(eBayAPIManagerType.ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(true);
                                nTry--;
                                bTriedToRefreshAccessToken = true;
                            }
                            else
                            {
                                sLastException = ex.Message;
                                if (ex.Message.ToLower().Equals(eBayAPIManagerType.API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                {
                                    break;
                                }
                                else
                                {
                                    System.Threading.Thread.Sleep(1000); //If error occurs, wait 1 sec before trying again
                                }
                            }
                        }
                    }//WHILE nTries

                    if (response != null)
                    {
                        //record api response
                        apiResponse.ApiResponse = response;

                        //process api response...
                        ProcessApiResponse(apiResponse);

                        // Log file names for this call carry no ItemID, even though one is known.
                        // Entries for different items are told apart only by the rest of the name.
                        string sXMLFile = GetXMLLogFileName(eBaySiteId, response.GetType().Name, apiResponse.IsSuccessful(), null);
                        LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                        LogManagerType.LogApiCallAsXML<eBayAPI.AddToItemDescriptionRequestType>(LogManager, request, sXMLFile);
                        LogManagerType.LogApiCallAsXML<eBayAPI.AddToItemDescriptionResponseType>(LogManager, response, sXMLFile);
                    }
                    else
                    {
                        //add api exception to the reply...
                        apiResponse.AddErrorMessage(sLastException);
                        LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                        LogManagerType.LogApiCallAsXML<eBayAPI.AddToItemDescriptionRequestType>(LogManager, request,
                            GetXMLLogFileName(eBaySiteId, request.GetType().Name, false, null), sLastException);
                    }

                }//END USING
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPI.AddToItemDescriptionResponseType>(LogManager, response,
                        GetXMLLogFileName(eBaySiteId, response.GetType().Name, apiResponse.IsSuccessful(), null), ex.Message);
                }
                else if (request != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML<eBayAPI.AddToItemDescriptionRequestType>(LogManager, request,
                        GetXMLLogFileName(eBaySiteId, request.GetType().Name, false, null), ex.Message);
                }
                //add/append global exception to the reply...
                apiResponse.AddExceptionMessage(ex);
                // Not rethrown. The exception message in apiResponse is the only sign that the
                // description was not updated.
                ex.Source = MessageSource.APPLICATION.ToString();
            }
            finally
            {
                var stopwatchId = StopWatchType.Stop(stopWatchId);
                apiResponse.PerformanceDataObject.TotalExecutionTimeInMS = stopwatchId.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, stopwatchId.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));
            }

            return apiResponse;
        }
        #endregion
        #endregion
    }
}
