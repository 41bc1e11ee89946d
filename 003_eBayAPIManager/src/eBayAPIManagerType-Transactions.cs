/*
 * Wraps eBay Trading API order calls. GetOrders fetches orders by ID or by a creation or
 * modification time window. Three CompleteSale-based methods mark an order paid, mark it shipped,
 * or attach tracking numbers to a line item, and LeaveFeedbackForTransaction posts feedback on a
 * buyer. Every method runs the same sequence: record inputs on a new MyApiResponseType, start a
 * stopwatch, build the request, get a service from PrepareCall, make one attempt with one resend
 * after an expired-token refresh, then run ProcessApiResponse and write XML logs. A failed remote
 * call becomes an error message on the returned response, while other exceptions are logged,
 * recorded and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using Common;
using Common.DataObject;
using eBayAPIManager.ebaySvc;

namespace eBayAPIManager
{
    public partial class eBayAPIManagerType
    {
        /// <param name="createTimeFrom">
        /// Duration between the createTimeFrom and createTimeTo values must not exceed 90 days. 
        /// This value is in GMT.
        /// 
        /// The GetOrders call does not return orders created before July 2007, and
        /// the maximum historical search range for this call is 90 days.
        /// If you have not used GetOrders or Sales Records in the past 90 days,
        /// FeedbackResponseConsolidated will not generated for Sellers and Buyers.
        /// </param>
        /// <param name="createTimeTo">
        /// This value is in GMT.
        /// 
        /// The GetOrders call does not return orders created before July 2007, and
        /// the maximum historical search range for this call is 90 days.
        /// If you have not used GetOrders or Sales Records in the past 90 days,
        /// FeedbackResponseConsolidated will not generated for Sellers and Buyers.
        /// </param>
        public MyApiResponseType GetOrders(SiteCodeType eBaySiteId
            , string[] orderIDs = null
            , DateTime? createTimeFrom = null
            , DateTime? createTimeTo = null
            , bool? includeFinalValueFee = true
            , bool inRefreshMode = false
            , int pageNumber = 1) {

            // A fresh response object per call collects the performance data, the request, the API
            // response and any messages that go back to the caller.
            var response = new MyApiResponseType();
            response.PerformanceDataObject.EntityName = EntityNameEnum.GetOrders;

            // Inputs are recorded before the try block, so they exist even if building the request
            // throws. Nullable values are written as "Not specified" rather than left empty.
            response.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            response.PerformanceDataObject.AddInput("orderIDs"
                , UtilsType.StringArrayToCSV(orderIDs));
            response.PerformanceDataObject.AddInput("createTimeFrom"
                , (createTimeFrom.HasValue) ? createTimeFrom.Value.ToString() : "Not specified");
            response.PerformanceDataObject.AddInput("createTimeTo"
                , (createTimeTo.HasValue) ? createTimeTo.Value.ToString() : "Not specified");
            // includeFinalValueFee defaults to true, so "Not specified" appears only when a caller
            // passes null explicitly. ToString on the nullable gives "True" or "False".
            response.PerformanceDataObject.AddInput("includeFinalValueFee"
                , (includeFinalValueFee.HasValue) ? includeFinalValueFee.ToString() : "Not specified");
            response.PerformanceDataObject.AddInput("Pagenumber", pageNumber.ToString());
            response.PerformanceDataObject.AddInput("In Refresh Mode", inRefreshMode.ToString());

            // methodName comes from reflection so the start, duration and end log lines name this
            // method. callIdentifier is the handle StopWatchType.Stop needs in the finally block.
            var methodName = MethodBase.GetCurrentMethod().Name;
            var callIdentifier = StopWatchType.Start();

            LogManagerType.LogDebug(LogManager
                , String.Format("Method Start executing: {0}."
                , methodName));

            // Declared outside the try so the catch block can tell how far execution got. A
            // non-null apiResponse means the call returned. A non-null request with a null
            // apiResponse means the request was built but no response exists.
            eBayAPIManager.ebaySvc.GetOrdersRequestType request = null;
            GetOrdersResponseType apiResponse = null;

            try {
                // DetailLevel is a one-element array holding the enum's default value.
                request = new GetOrdersRequestType {
                    Version = eBayAPIVersion
                    , DetailLevel = new DetailLevelCodeType[1]
                };

                // NOTE: The "GetOrders API call only supports the IncludeFinalValueFee field"
                //      Other means of setting it true results in an error:
                //      O3064 = The 'OutputSelector' and 'OutputSelectorType' fields are invalid in the context of this request type.
                if (includeFinalValueFee.HasValue) {
                    // The Specified flag must be set alongside the value, because the serializer
                    // omits an optional value field whose Specified companion is false.
                    request.IncludeFinalValueFee = includeFinalValueFee.Value;
                    request.IncludeFinalValueFeeSpecified = true;
                }

                // NOTE: In case orderIDs is specified, all date filters (ignored)
                if ((null != orderIDs) && (0 < orderIDs.Length)) {
                    // Any non-empty ID array takes precedence over the time filters, so
                    // createTimeFrom, createTimeTo and inRefreshMode have no effect on this
                    // request. A null or empty array falls through to the date logic below.
                    request.OrderIDArray = orderIDs;
                }
                else if (createTimeFrom.HasValue) {

                    // inRefreshMode switches every window in this method from creation time to
                    // last-modification time, so the query matches orders changed in the window
                    // rather than created in it.
                    if (inRefreshMode) {
                        request.ModTimeFrom = createTimeFrom.Value;
                        request.ModTimeFromSpecified = true;
                    }
                    else { 
                        request.CreateTimeFrom = createTimeFrom.Value;
                        request.CreateTimeFromSpecified = true;
                    }

                    // With both bounds supplied, they are passed through unchanged. Nothing here
                    // checks that the range stays within 90 days or that from precedes to.
                    if (createTimeTo.HasValue) { 
                        if (inRefreshMode) { 
                            request.ModTimeTo = createTimeTo.Value;
                            request.ModTimeToSpecified = true;
                        }
                        else { 
                            request.CreateTimeTo = createTimeTo.Value;
                            request.CreateTimeToSpecified = true;
                        }
                    }
                    else {
                        // NOTE: added as a means to force the call to be made with both from & to 
                        var createTimeTo2 = createTimeFrom.Value.AddDays(90);
                        // With only a start given, the end is set to start plus 90 days minus one
                        // hour, which keeps the range inside the 90-day maximum. For example, a
                        // start at day 0, 00:00 gives an end at day 89, 23:00.
                        var createTimeTo3 = createTimeTo2.AddHours(-1);

                        // The end is clamped so the window never ends in the future. The
                        // comparison is against UtcNow, matching the parameter docs that say the
                        // value is in GMT.
                        if (createTimeTo3 > DateTime.UtcNow) { 
                            createTimeTo3 = DateTime.UtcNow;
                        }

                        if (inRefreshMode) { 
                            request.ModTimeTo = createTimeTo3;
                            request.ModTimeToSpecified = true;
                        }
                        else { 
                            request.CreateTimeTo = createTimeTo3;
                            request.CreateTimeToSpecified = true;
                        }
                    }
                }
                else if (createTimeTo.HasValue) {

                    // With only an end given, the end is used as supplied and a start is derived
                    // backwards from it.
                    if (inRefreshMode) { 
                        request.ModTimeTo = createTimeTo.Value;
                        request.ModTimeToSpecified = true;
                    }
                    else { 
                        request.CreateTimeTo = createTimeTo.Value;
                        request.CreateTimeToSpecified = true;
                    }


                    // The MinValue initial value is always replaced by one of the two branches
                    // below.
                    var createTimeFromNew = DateTime.MinValue;
                    if (inRefreshMode) { 
                        // In refresh mode the derived window is 30 days minus one hour. For
                        // example, an end at day 30, 12:00 gives a start at day 0, 13:00.
                        var createTimeFromNew2 = createTimeTo.Value.AddDays(-30);
                        createTimeFromNew = createTimeFromNew2.AddHours(1);
                        request.ModTimeFrom = createTimeFromNew;
                        request.ModTimeFromSpecified = true;
                    }
                    else {
                        // Otherwise the window is 90 days minus one hour. For example, an end at
                        // day 90, 12:00 gives a start at day 0, 13:00, which keeps the range under
                        // the 90-day limit.
                        var createTimeFromNew2 = createTimeTo.Value.AddDays(-90);
                        createTimeFromNew = createTimeFromNew2.AddHours(1);
                        request.CreateTimeFrom = createTimeFromNew;
                        request.CreateTimeFromSpecified = true;
                    }
                }
                else {
                    // With no IDs and no dates, the window is anchored on the current UTC time. It
                    // is captured once so the start and end derive from the same instant.
                    var now = DateTime.UtcNow;
                    var createTimeFromNew = DateTime.MinValue;
                    if (inRefreshMode) { 
                        // The refresh start is now minus 30 days plus one hour.
                        var createTimeFromNew2 = now.AddDays(-30);
                        createTimeFromNew = createTimeFromNew2.AddHours(1);
                        request.ModTimeTo = now;
                        request.ModTimeToSpecified = true;
                        request.ModTimeFrom = createTimeFromNew;
                        request.ModTimeFromSpecified = true;
                        // This replaces the ModTimeTo set a few lines up. The refresh window sent
                        // therefore runs from now minus 30 days plus one hour to now minus one
                        // hour, which is 29 days and 22 hours, and ModTimeToSpecified stays true.
                        request.ModTimeTo = now.AddHours(-1);
                    }
                    else {
                        // The default non-refresh window runs from now minus 90 days plus one hour
                        // up to now.
                        var createTimeFromNew2 = now.AddDays(-90);
                        createTimeFromNew = createTimeFromNew2.AddHours(1);
                        request.CreateTimeTo = now;
                        request.CreateTimeToSpecified = true;
                        request.CreateTimeFrom = createTimeFromNew;
                        request.CreateTimeFromSpecified = true;
                    }
                }

                // Only the page number is set. Entries per page is left unset, so the API applies
                // its own default.
                request.Pagination = new PaginationType {
                    PageNumber = pageNumber
                    , PageNumberSpecified = true
                };

                // Attached before the call so that a response holding only an error still carries
                // the request that produced it.
                response.ApiRequest = request;

                // These three locals drive the attempt loop below. errorString keeps the last
                // failure message for the case where no response arrives.
                var tryCount = 0;
                var errorString = (string)null;
                var canRefreshIafToken = true;

                // PrepareCall yields a disposable service object for the named call and site. The
                // using block disposes it as soon as the loop ends, before the response is
                // processed.
                using (var service = PrepareCall(eBayAPICallName.GetOrders.ToString(), eBaySiteId)) {

                    // The loop body normally runs once. Only the expired-token path runs it again,
                    // by decrementing tryCount, and canRefreshIafToken limits that to one refresh,
                    // so at most two calls are made.
                    while (tryCount < 1)
                    {
                        tryCount++;

                        try {

                            // Exceptions from the remote call are handled by the inner catch, not
                            // the outer one. A failed call therefore leaves apiResponse null
                            // instead of throwing out of the method.
                            apiResponse = service.GetOrders(request);

                            break;
                        } catch (Exception exc1) {

                            // The message is compared case-insensitively and in full against
                            // ExpiredIAFToken. A message that merely contains that text does not
                            // match.
                            if (
                                canRefreshIafToken
                                &&
                                exc1.Message.ToLower().Equals(ExpiredIAFToken.ToLower())
                            )
                            {
                                // After RefreshAccessToken(true), the same service object and the
                                // same request are sent again. Clearing the flag makes a second
                                // expired-token failure fall through to the error path.
                                RefreshAccessToken(true);

                                tryCount--;
                                canRefreshIafToken = false;

                                continue;
                            }

                            // Any other failure, or a second expired-token failure, is recorded. A
                            // usage-limit message leaves the loop at once. Otherwise the thread
                            // waits one second, and since tryCount is already 1 the loop then ends
                            // without another call.
                            errorString = exc1.Message;
                            if (exc1.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;
                            else
                                Thread.Sleep(1000);
                        }
                    }
                }

                #region Save the response

                // A non-null apiResponse means the call returned, though it may still report
                // errors. IsSuccessful is read only after ProcessApiResponse has run, so the log
                // file name reflects the processed result.
                if (apiResponse != null) {
                    response.ApiResponse = apiResponse;

                    ProcessApiResponse(response);

                    #region Log API Call

                    // The page number is passed into the log file name here, unlike in the other
                    // methods in this class.
                    var fileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name
                        , response.IsSuccessful(), pageNumber.ToString());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, fileName);
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse, fileName);

                    #endregion
                }
                else {
                    // With no response, the last exception message becomes an error on the
                    // response and only the request is logged, with the error text attached. The
                    // method still returns normally.
                    response.AddErrorMessage(errorString);

                    #region Log API Call

                    // request cannot be null here because it was assigned before the loop.
                    var fileName = GetXMLLogFileName(eBaySiteId, request.GetType().Name
                        , false, pageNumber.ToString());
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, fileName, errorString);

                    #endregion
                }

                #endregion
            }
            catch (Exception exc) {
                // Reached for exceptions outside the remote call, such as in PrepareCall,
                // ProcessApiResponse or the logging itself. It logs whichever of response or
                // request exists at that point.
                if (null != apiResponse) {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse
                        , GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name
                                    , response.IsSuccessful(), pageNumber.ToString())
                        , exc.Message);
                }
                else if (null != request) {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request
                        , GetXMLLogFileName(eBaySiteId, request.GetType().Name
                                    , false, pageNumber.ToString())
                        , exc.Message);
                }

                // The exception is recorded on the response and its Source is overwritten, then
                // the bare throw rethrows it with its stack trace. Because the method throws, this
                // response object never reaches the caller.
                response.AddExceptionMessage(exc);
                exc.Source = MessageSource.Application.ToString();
                throw;
            }
            finally {
                // Runs on success, on a handled failure and on a rethrow alike, so timing and the
                // end log lines are written for every call that got past setup.
                var elapsed = StopWatchType.Stop(callIdentifier);
                response.PerformanceDataObject.TotalExecutionTimeInMS = elapsed.TotalMilliseconds;

                LogManagerType.LogAPICalls(LogManager
                    , String.Format("Call {0} took {1}."
                    , methodName, (elapsed.TotalSeconds + " secs")));

                LogManagerType.LogAPICalls(LogManager
                    , String.Format("Method End executing: {0}."
                    , methodName));
            }

            return response;
        }

        /// <summary>
        /// Marks a whole order as paid through CompleteSale, taking the order ID from the OrderID
        /// column of drOrder.
        /// </summary>
        public MyApiResponseType MarkOrderAsPaid(SiteCodeType eBaySiteId, DataRow drOrder
            , decimal? amountPaid
            , BuyerPaymentMethodCodeType? paymentMethod) {

            var response = new MyApiResponseType();
            response.PerformanceDataObject.EntityName = EntityNameEnum.MarkOrderAsPaid;

            response.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            // drOrder must have an OrderID column, or the DataRow indexer throws here, before the
            // stopwatch starts or anything is logged. A DBNull or non-string value becomes null
            // through the as cast.
            response.PerformanceDataObject.AddInput("OrderId", drOrder["OrderID"] as string);
            response.PerformanceDataObject.AddInput("AmountPaid"
                , (amountPaid.HasValue) ? amountPaid.Value.ToString() : "Not specified");
            response.PerformanceDataObject.AddInput("PaymentMethod"
                , (paymentMethod.HasValue) ? paymentMethod.Value.ToString() : "Not specified");

            var methodName = MethodBase.GetCurrentMethod().Name;
            var callIdentifier = StopWatchType.Start();

            LogManagerType.LogDebug(LogManager
                , String.Format("Method Start executing: {0}."
                , methodName));

            eBayAPIManager.ebaySvc.CompleteSaleRequestType request = null;
            CompleteSaleResponseType apiResponse = null;

            try {
                // NOTE: This request/response is observed as part of:
                //  CompleteSale API call: Order:Complete Multiple Item Ordering.
                //  https://developer.ebay.com/api-docs/sell/fulfillment/methods/createOrders
                //  "LineItemId" is not the same as "LegacyOrderId" so API is not applicable anyway
                //  https://developer.ebay.com/api-docs/sell/fulfillment/types/sel:LineItem#legacyOrderLineItemID
                //  https://developer.ebay.com/api-docs/sell/fulfillment/types/sel:Order#legacyOrderId
                request = new CompleteSaleRequestType {
                    Version = eBayAPIVersion
                    , Paid = true
                    , PaidSpecified = true
                    , DetailLevel = new DetailLevelCodeType[1]
                    , OrderID = drOrder["OrderID"] as string
                };
                // The request carries the order ID and the Paid flag with its Specified companion.
                // The order is addressed by OrderID, not by item and transaction.
                response.ApiRequest = request;

                var tryCount = 0;
                var errorString = (string)null;
                var canRefreshIafToken = true;

                // Uses the same attempt loop as GetOrders: one call, one resend after an
                // expired-token refresh, and a one-second pause before the loop ends on other
                // errors.
                using (var service = PrepareCall(eBayAPICallName.CompleteSale.ToString(), eBaySiteId)) {

                    while (tryCount < 1)
                    {
                        tryCount++;

                        try {

                            apiResponse = service.CompleteSale(request);

                            break;
                        } catch (Exception exc1) {

                            if (
                                canRefreshIafToken
                                &&
                                exc1.Message.ToLower().Equals(ExpiredIAFToken.ToLower())
                            )
                            {
                                RefreshAccessToken(true);

                                tryCount--;
                                canRefreshIafToken = false;

                                continue;
                            }

                            errorString = exc1.Message;
                            if (exc1.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;
                            else
                                Thread.Sleep(1000);
                        }
                    }
                }

                #region Save the response

                if (apiResponse != null) {
                    response.ApiResponse = apiResponse;

                    ProcessApiResponse(response);

                    #region Log API Call

                    // No page number is passed here, so the log name depends only on the site, the
                    // response type name and the success flag.
                    var fileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name
                        , response.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, fileName);
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse, fileName);

                    #endregion
                }
                else {
                    // A failed call returns normally with errorString as its error, so callers
                    // have to inspect the response rather than catch an exception.
                    response.AddErrorMessage(errorString);

                    #region Log API Call

                    var fileName = GetXMLLogFileName(eBaySiteId, request.GetType().Name
                        , false);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, fileName, errorString);

                    #endregion
                }

                #endregion
            }
            catch (Exception exc) {
                if (null != apiResponse) {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse
                        , GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name
                                    , response.IsSuccessful())
                        , exc.Message);
                }
                else if (null != request) {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request
                        , GetXMLLogFileName(eBaySiteId, request.GetType().Name
                                    , false)
                        , exc.Message);
                }

                response.AddExceptionMessage(exc);
                exc.Source = MessageSource.Application.ToString();
                // The response built so far is discarded by the rethrow. Only the exception, with
                // its Source replaced, carries the failure to the caller.
                throw;
            }
            finally {
                var elapsed = StopWatchType.Stop(callIdentifier);
                response.PerformanceDataObject.TotalExecutionTimeInMS = elapsed.TotalMilliseconds;

                LogManagerType.LogAPICalls(LogManager
                    , String.Format("Call {0} took {1}."
                    , methodName, (elapsed.TotalSeconds + " secs")));

                LogManagerType.LogAPICalls(LogManager
                    , String.Format("Method End executing: {0}."
                    , methodName));
            }


            return response;
        }

        /// <summary>
        /// Marks an order as shipped through CompleteSale, setting the Shipped flag and a shipment
        /// whose ShippedTime is shippedOn.
        /// </summary>
        public MyApiResponseType MarkOrderAsShipped(SiteCodeType eBaySiteId, DataRow drOrder
            , DateTime shippedOn) {

            var response = new MyApiResponseType();
            response.PerformanceDataObject.EntityName = EntityNameEnum.MarkOrderAsShipped;

            response.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            response.PerformanceDataObject.AddInput("OrderId", drOrder["OrderID"] as string);
            // shippedOn is a non-nullable DateTime, so ShippedTime is always sent. ToString here
            // formats it with the current culture.
            response.PerformanceDataObject.AddInput("ShippedOn", shippedOn.ToString());

            var methodName = MethodBase.GetCurrentMethod().Name;
            var callIdentifier = StopWatchType.Start();

            LogManagerType.LogDebug(LogManager
                , String.Format("Method Start executing: {0}."
                , methodName));

            eBayAPIManager.ebaySvc.CompleteSaleRequestType request = null;
            CompleteSaleResponseType apiResponse = null;

            try {
                // NOTE: This request/response is observed as part of:
                //  CompleteSale API call: Order:Complete Multiple Item Ordering.
                //  https://developer.ebay.com/api-docs/sell/fulfillment/methods/createOrders
                //  "LineItemId" is not the same as "LegacyOrderId" so API is not applicable anyway
                //  https://developer.ebay.com/api-docs/sell/fulfillment/types/sel:LineItem#legacyOrderLineItemID
                //  https://developer.ebay.com/api-docs/sell/fulfillment/types/sel:Order#legacyOrderId
                request = new CompleteSaleRequestType {
                    Version = eBayAPIVersion
                    , DetailLevel = new DetailLevelCodeType[1]
                    , Shipment = new ShipmentType { ShippedTime = shippedOn, ShippedTimeSpecified = true }
                    , Shipped = true
                    , ShippedSpecified = true
                    , OrderID = drOrder["OrderID"] as string
                };
                // The shipment holds only ShippedTime. Tracking numbers are sent by
                // AddShipmentTrackingDetails, which targets a line item rather than the whole
                // order.
                response.ApiRequest = request;

                var tryCount = 0;
                var errorString = (string)null;
                var canRefreshIafToken = true;

                // The service is prepared under the CompleteSale call name, the same as
                // MarkOrderAsPaid, because both operations are the same remote call with different
                // request fields.
                using (var service = PrepareCall(eBayAPICallName.CompleteSale.ToString(), eBaySiteId)) {

                    while (tryCount < 1)
                    {
                        tryCount++;

                        try {

                            apiResponse = service.CompleteSale(request);

                            break;
                        } catch (Exception exc1) {

                            if (
                                canRefreshIafToken
                                &&
                                exc1.Message.ToLower().Equals(ExpiredIAFToken.ToLower())
                            )
                            {
                                RefreshAccessToken(true);

                                tryCount--;
                                canRefreshIafToken = false;

                                continue;
                            }

                            errorString = exc1.Message;
                            if (exc1.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;
                            else
                                Thread.Sleep(1000);
                        }
                    }
                }

                #region Save the response

                if (apiResponse != null) {
                    response.ApiResponse = apiResponse;

                    ProcessApiResponse(response);

                    #region Log API Call

                    var fileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name
                        , response.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, fileName);
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse, fileName);

                    #endregion
                }
                else {
                    // As in the other methods, a failed call surfaces only as an error message on
                    // the returned response.
                    response.AddErrorMessage(errorString);

                    #region Log API Call

                    var fileName = GetXMLLogFileName(eBaySiteId, request.GetType().Name
                        , false);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, fileName, errorString);

                    #endregion
                }

                #endregion
            }
            catch (Exception exc) {
                if (null != apiResponse) {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse
                        , GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name
                                    , response.IsSuccessful())
                        , exc.Message);
                }
                else if (null != request) {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request
                        , GetXMLLogFileName(eBaySiteId, request.GetType().Name
                                    , false)
                        , exc.Message);
                }

                response.AddExceptionMessage(exc);
                exc.Source = MessageSource.Application.ToString();
                throw;
            }
            finally {
                var elapsed = StopWatchType.Stop(callIdentifier);
                response.PerformanceDataObject.TotalExecutionTimeInMS = elapsed.TotalMilliseconds;

                LogManagerType.LogAPICalls(LogManager
                    , String.Format("Call {0} took {1}."
                    , methodName, (elapsed.TotalSeconds + " secs")));

                LogManagerType.LogAPICalls(LogManager
                    , String.Format("Method End executing: {0}."
                    , methodName));
            }


            return response;
        }

        /// <summary>
        /// Adds tracking numbers to one order line item through CompleteSale.
        /// shipmentTrackingNumbers and shippingCarriersUsed are parallel lists matched by index.
        /// </summary>
        public MyApiResponseType AddShipmentTrackingDetails(SiteCodeType eBaySiteId
            , string orderLineItemID
            , IList<string> shipmentTrackingNumbers, IList<string> shippingCarriersUsed) {

            var response = new MyApiResponseType();
            response.PerformanceDataObject.EntityName = EntityNameEnum.AddShipmentTrackingDetails;

            response.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            // orderLineItemID is recorded as given. Unlike the order-level methods, this one does
            // not read a DataRow.
            response.PerformanceDataObject.AddInput("OrderLineItemID", orderLineItemID);
            response.PerformanceDataObject.AddInput("ShipmentTrackingNumber"
                , UtilsType.StringCollectionToCSV(shipmentTrackingNumbers));
            response.PerformanceDataObject.AddInput("ShippingCarrierUsed"
                , UtilsType.StringCollectionToCSV(shippingCarriersUsed));

            var methodName = MethodBase.GetCurrentMethod().Name;
            var callIdentifier = StopWatchType.Start();

            LogManagerType.LogDebug(LogManager
                , String.Format("Method Start executing: {0}."
                , methodName));

            eBayAPIManager.ebaySvc.CompleteSaleRequestType request = null;
            CompleteSaleResponseType apiResponse = null;

            try {
                // NOTE: This request/response is observed as part of:
                //  CompleteSale API call: Order:Complete Multiple Item Ordering.
                //  https://developer.ebay.com/api-docs/sell/fulfillment/methods/createOrders
                //  "LineItemId" is not the same as "LegacyOrderId" so API is not applicable anyway
                //  https://developer.ebay.com/api-docs/sell/fulfillment/types/sel:LineItem#legacyOrderLineItemID
                //  https://developer.ebay.com/api-docs/sell/fulfillment/types/sel:Order#legacyOrderId
                request = new CompleteSaleRequestType {
                    Version = eBayAPIVersion
                    , DetailLevel = new DetailLevelCodeType[1]
                    , OrderLineItemID = orderLineItemID
                };

                // Builds one tracking entry per tracking number. Both lists must be non-null, and
                // shippingCarriersUsed needs at least as many entries; otherwise the indexer
                // throws inside the try and the outer catch logs the partly built request and
                // rethrows. Extra carriers are ignored, and an empty list sends an empty tracking
                // array.
                request.Shipment = new ShipmentType {
                    ShipmentTrackingDetails = new ShipmentTrackingDetailsType[shipmentTrackingNumbers.Count]
                };
                // For example, numbers [A, B] with carriers [X, Y] produce the entries (A, X) and
                // (B, Y).
                for (var i = 0; i < shipmentTrackingNumbers.Count; i++) {

                    request.Shipment.ShipmentTrackingDetails[i] = new ShipmentTrackingDetailsType {
                        ShipmentTrackingNumber = shipmentTrackingNumbers[i]
                        , ShippingCarrierUsed = shippingCarriersUsed[i]
                    };
                }


                // Assigned only after the tracking array is filled, so an exception from a
                // list-length mismatch leaves ApiRequest unset on the response.
                response.ApiRequest = request;

                var tryCount = 0;
                var errorString = (string)null;
                var canRefreshIafToken = true;

                // From here the flow matches the other CompleteSale methods: a single attempt
                // loop, then processing and logging under the CompleteSale response type name.
                using (var service = PrepareCall(eBayAPICallName.CompleteSale.ToString(), eBaySiteId)) {

                    while (tryCount < 1)
                    {
                        tryCount++;

                        try {

                            apiResponse = service.CompleteSale(request);

                            break;
                        } catch (Exception exc1) {

                            if (
                                canRefreshIafToken
                                &&
                                exc1.Message.ToLower().Equals(ExpiredIAFToken.ToLower())
                            )
                            {
                                RefreshAccessToken(true);

                                tryCount--;
                                canRefreshIafToken = false;

                                continue;
                            }

                            errorString = exc1.Message;
                            if (exc1.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;
                            else
                                Thread.Sleep(1000);
                        }
                    }
                }

                #region Save the response

                if (apiResponse != null) {
                    response.ApiResponse = apiResponse;

                    ProcessApiResponse(response);

                    #region Log API Call

                    var fileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name
                        , response.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, fileName);
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse, fileName);

                    #endregion
                }
                else {
                    // No response arrived, so errorString becomes the error and the request is
                    // logged with it.
                    response.AddErrorMessage(errorString);

                    #region Log API Call

                    var fileName = GetXMLLogFileName(eBaySiteId, request.GetType().Name
                        , false);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, fileName, errorString);

                    #endregion
                }

                #endregion
            }
            catch (Exception exc) {
                if (null != apiResponse) {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse
                        , GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name
                                    , response.IsSuccessful())
                        , exc.Message);
                }
                else if (null != request) {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request
                        , GetXMLLogFileName(eBaySiteId, request.GetType().Name
                                    , false)
                        , exc.Message);
                }

                response.AddExceptionMessage(exc);
                exc.Source = MessageSource.Application.ToString();
                throw;
            }
            finally {
                var elapsed = StopWatchType.Stop(callIdentifier);
                response.PerformanceDataObject.TotalExecutionTimeInMS = elapsed.TotalMilliseconds;

                LogManagerType.LogAPICalls(LogManager
                    , String.Format("Call {0} took {1}."
                    , methodName, (elapsed.TotalSeconds + " secs")));

                LogManagerType.LogAPICalls(LogManager
                    , String.Format("Method End executing: {0}."
                    , methodName));
            }


            return response;
        }

        /// <summary>
        /// Leaves feedback of commentType with commentText for buyerUserID on the transaction given
        /// by itemID and transactionID, using the LeaveFeedback call.
        /// </summary>
        public MyApiResponseType LeaveFeedbackForTransaction(SiteCodeType eBaySiteId
            , string buyerUserID
            , string itemID
            , string transactionID
            , string commentText
            , CommentTypeCodeType commentType) {

            var response = new MyApiResponseType();
            response.PerformanceDataObject.EntityName = EntityNameEnum.LeaveFeedback;

            response.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            response.PerformanceDataObject.AddInput("ItemID", itemID);
            response.PerformanceDataObject.AddInput("TransactionID", transactionID);
            response.PerformanceDataObject.AddInput("BuyerUserID", buyerUserID);
            response.PerformanceDataObject.AddInput("CommentText", commentText);
            // Every parameter, including the free-text comment, is copied into the performance
            // inputs.
            response.PerformanceDataObject.AddInput("CommentType", commentType.ToString());

            var methodName = MethodBase.GetCurrentMethod().Name;
            var callIdentifier = StopWatchType.Start();

            LogManagerType.LogDebug(LogManager
                , String.Format("Method Start executing: {0}."
                , methodName));

            eBayAPIManager.ebaySvc.LeaveFeedbackRequestType request = null;
            LeaveFeedbackResponseType apiResponse = null;

            try {
                // CommentTypeSpecified must accompany CommentType, or the enum is left out of the
                // serialized request. TargetUser receives buyerUserID.
                request = new LeaveFeedbackRequestType {
                    Version = eBayAPIVersion
                    , DetailLevel = new DetailLevelCodeType[1]
                    , CommentText = commentText
                    , CommentType = commentType
                    , CommentTypeSpecified = true
                    , ItemID = itemID
                    , TransactionID = transactionID
                    , TargetUser = buyerUserID
                };
                response.ApiRequest = request;

                var tryCount = 0;
                var errorString = (string)null;
                var canRefreshIafToken = true;

                // PrepareCall is given the LeaveFeedback call name, so the service is set up for
                // that call rather than for CompleteSale.
                using (var service = PrepareCall(eBayAPICallName.LeaveFeedback.ToString(), eBaySiteId)) {

                    while (tryCount < 1)
                    {
                        tryCount++;

                        try {

                            // The same retry rules apply: an expired-token message triggers one
                            // refresh and resend, and any other error is stored in errorString.
                            apiResponse = service.LeaveFeedback(request);

                            break;
                        } catch (Exception exc1) {

                            if (
                                canRefreshIafToken
                                &&
                                exc1.Message.ToLower().Equals(ExpiredIAFToken.ToLower())
                            )
                            {
                                RefreshAccessToken(true);

                                tryCount--;
                                canRefreshIafToken = false;

                                continue;
                            }

                            errorString = exc1.Message;
                            if (exc1.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;
                            else
                                Thread.Sleep(1000);
                        }
                    }
                }

                #region Save the response

                if (apiResponse != null) {
                    response.ApiResponse = apiResponse;

                    // ProcessApiResponse interprets the LeaveFeedback response before IsSuccessful
                    // is read for the log file name.
                    ProcessApiResponse(response);

                    #region Log API Call

                    var fileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name
                        , response.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, fileName);
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse, fileName);

                    #endregion
                }
                else {
                    // A missing response yields an error message on the response rather than an
                    // exception.
                    response.AddErrorMessage(errorString);

                    #region Log API Call

                    var fileName = GetXMLLogFileName(eBaySiteId, request.GetType().Name
                        , false);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request, fileName, errorString);

                    #endregion
                }

                #endregion
            }
            catch (Exception exc) {
                if (null != apiResponse) {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse
                        , GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name
                                    , response.IsSuccessful())
                        , exc.Message);
                }
                else if (null != request) {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, request
                        , GetXMLLogFileName(eBaySiteId, request.GetType().Name
                                    , false)
                        , exc.Message);
                }

                // The exception is recorded and rethrown, so callers see it and not this response
                // object.
                response.AddExceptionMessage(exc);
                exc.Source = MessageSource.Application.ToString();
                throw;
            }
            finally {
                // Elapsed time is stored and logged even when the method exits by rethrowing.
                var elapsed = StopWatchType.Stop(callIdentifier);
                response.PerformanceDataObject.TotalExecutionTimeInMS = elapsed.TotalMilliseconds;

                LogManagerType.LogAPICalls(LogManager
                    , String.Format("Call {0} took {1}."
                    , methodName, (elapsed.TotalSeconds + " secs")));

                LogManagerType.LogAPICalls(LogManager
                    , String.Format("Method End executing: {0}."
                    , methodName));
            }


            // Reached only when no exception escaped, whether or not the remote call succeeded.
            return response;
        }
    }
}
