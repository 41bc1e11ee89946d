/*
 * Wraps eBay Trading API calls: reading feedback received and feedback left, creating one order
 * from several transaction rows, sending an invoice, and the sign-in pair GetSessionID (which
 * sends RuName) and FetchToken (which sends a session ID). Every method takes the same path: it
 * builds a request, stores it on a new MyApiResponseType, opens a binding through PrepareCall, and
 * calls the operation with at most one extra attempt after a token refresh. A response is handed
 * to ProcessApiResponse and written to XML logs. When no response comes back, the last error
 * message goes on the returned object. Exceptions raised outside the call loop are logged, tagged
 * with the eBay message source and rethrown. The methods share LogManager, RuName and whatever
 * state RefreshAccessToken updates.
 */
namespace eBayAPIManager {
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Collections.ObjectModel;

    using Common;
    using Common.DataObject;

    using eBayAPIManager.ebaySvc;

    using Newtonsoft.Json;
    using System.Web;
    using CommunityToolkit.Mvvm.ComponentModel;

    public partial class eBayAPIManagerType {

        /// <summary>
        /// Asks for feedback of type FeedbackReceived, one page of up to 200 entries, optionally
        /// narrowed to one order line item. A failed call with no response comes back as an error
        /// on the result rather than an exception. Errors in building, processing or logging are
        /// rethrown after logging, so the caller then gets no result object.
        /// </summary>
        public MyApiResponseType GetFeedbackLeftByOthersForMe(SiteCodeType eBaySiteId, string orderLineItemID, int pageNbr = 1) {
            // Thread.Yield offers the rest of this thread's time slice to another ready thread on
            // the same processor; its bool result is ignored.
            System.Threading.Thread.Yield();

            MyApiResponseType myApiResponse = new MyApiResponseType();
            // The entity name and the site input label this call's performance record; they are
            // set before anything can fail, so they exist even on the error paths.
            myApiResponse.PerformanceDataObject.EntityName = EntityNameEnum.Feedback;
            myApiResponse.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            // The reflected method name only feeds the start, duration and end log lines.
            var method = System.Reflection.MethodBase.GetCurrentMethod().Name;
            // The integer handle from Start is what StopWatchType.Stop needs in the finally block
            // to measure this call.
            int _start = Common.StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", method));

            // Request and response are declared outside the try so the catch block can tell how
            // far the method got: no request, request only, or a response.
            GetFeedbackRequestType apiRequest = null;
            GetFeedbackResponseType apiResponse = null;
            try {

                //start apiRequest
                apiRequest = new GetFeedbackRequestType() {
                    FeedbackType = FeedbackTypeCodeType.FeedbackReceived,
                    FeedbackTypeSpecified = true,
                    Version = eBayAPIManagerType.eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[1]
                };

                // A null, empty or whitespace ID leaves OrderLineItemID unset, so the request is
                // not narrowed to a single line item.
                if (!string.IsNullOrWhiteSpace(orderLineItemID)) {
                    apiRequest.OrderLineItemID = orderLineItemID;
                }


                // The Specified flags follow the XmlSerializer pattern: without them the
                // value-type fields are left out of the request. With 200 entries per page,
                // pageNbr 3 covers entries 401 to 600, so callers walk pages by raising pageNbr.
                apiRequest.Pagination = new PaginationType() {
                    EntriesPerPage = 200, // should never be greater than 200, eBay says
                    EntriesPerPageSpecified = true,
                    PageNumber = pageNbr,
                    PageNumberSpecified = true
                };
                // The request is stored before the call, so it is on the result even when every
                // attempt fails.
                myApiResponse.ApiRequest = apiRequest; //for logging we need api request obj
                //end apiRequest

                int NumberofRetries = 0;
                // Holds the message of the last failed attempt. It stays null if the call
                // succeeds.
                string RecentErrorMsg = null;
                // Limits the token refresh to once per method call, so a second expired-token
                // failure is treated like any other error.
                bool IsMaybeIAFExiredTokenprocessed = false;

                // The binding is disposed as soon as the loop ends, before the response is
                // processed or logged.
                using (eBayAPIInterfaceService binding = PrepareCall(eBayAPICallName.GetFeedback.ToString(), eBaySiteId))
				{
                    // Trace: the counter goes 0 to 1 and a success breaks out. On an expired-token
                    // message the token is refreshed, the counter drops back to 0 and the loop
                    // runs once more. Any other failure leaves the counter at 1, so the loop ends.
                    // At most two calls are made.
                    while (NumberofRetries < 1) {
                        NumberofRetries++;

                        try {
                            apiResponse = binding.GetFeedback(apiRequest); // retrieve exactly all my feedback from the call;
                            break;
                        }
                        catch (Exception ex) {
                            // The whole message must equal ExpiredIAFToken, compared through
                            // ToLower on both sides. A message that only contains that text takes
                            // the ordinary failure path.
                            if (!IsMaybeIAFExiredTokenprocessed && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower())) {
                                RefreshAccessToken(true);  // i.e. Call API using an updated Token
                                NumberofRetries--;
                                IsMaybeIAFExiredTokenprocessed = true;
                                continue;
                            }

                            RecentErrorMsg = ex.Message;
                            // On the usage-limit message the loop is left at once, skipping the
                            // one-second pause.
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;

                            // The pause runs before the loop re-tests its counter. With the
                            // counter at 1 the loop then ends.
                            Thread.Sleep(1000);
                        }
                    }
                } // using

                // A non-null response can still carry errors reported by eBay. The outcome is read
                // through IsSuccessful only after ProcessApiResponse has seen the response.
                if (apiResponse != null) {
                    myApiResponse.ApiResponse = apiResponse;
                    ProcessApiResponse(myApiResponse);
                    // Passes null as the last argument, where GetFeedbackLeftByMeForOthers passes
                    // the page number.
                    string xmlFileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful(), null);
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    // Request and response are written under the same file name, so one call's
                    // pair can be found together.
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, xmlFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse, xmlFileName);
                }
                else {
                    // With no response, the last attempt's message becomes an error on the result
                    // instead of an exception.
                    myApiResponse.AddErrorMessage(RecentErrorMsg);

                    // Logged as "Started" with a name marked unsuccessful, because there is no
                    // response type to name the file after.
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), RecentErrorMsg);
                }
            }
            catch (Exception ex) {

                // Reached only from exceptions outside the inner catch, such as in PrepareCall,
                // ProcessApiResponse or the logging calls. Whichever object exists is logged with
                // the exception message.
                if (apiResponse != null) {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse, GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful()), ex.Message);
                }
                else if (apiRequest != null) {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), ex.Message);

                }
                // The message is added to myApiResponse, but the rethrow below means this instance
                // is not returned.
                myApiResponse.AddExceptionMessage(ex);
                // Source is overwritten before the bare throw, which keeps the original stack
                // trace.
                ex.Source = MessageSource.eBay.ToString();
                throw;
            }
            finally {
                // Runs on both return and rethrow, so the duration is stored and logged either
                // way.
                TimeSpan _stop = StopWatchType.Stop(_start);
                myApiResponse.PerformanceDataObject.TotalExecutionTimeInMS = _stop.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", method, _stop.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", method));
            }

            return myApiResponse;
        }

        /// <summary>
        /// Mirrors GetFeedbackLeftByOthersForMe but asks for FeedbackLeft. Here orderLineItemID
        /// defaults to null, so callers can omit it to page through all feedback left.
        /// </summary>
        public MyApiResponseType GetFeedbackLeftByMeForOthers(SiteCodeType eBaySiteId, string orderLineItemID = null, int pageNbr = 1) {
            System.Threading.Thread.Yield();

            MyApiResponseType myApiResponse = new MyApiResponseType();
            myApiResponse.PerformanceDataObject.EntityName = EntityNameEnum.Feedback;
            myApiResponse.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            var method = System.Reflection.MethodBase.GetCurrentMethod().Name;
            int _start = Common.StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", method));

            GetFeedbackRequestType apiRequest = null;
            GetFeedbackResponseType apiResponse = null;
            try {

                //start apiRequest
                apiRequest = new GetFeedbackRequestType() {
                    FeedbackType = FeedbackTypeCodeType.FeedbackLeft,
                    FeedbackTypeSpecified = true,
                    Version = eBayAPIManagerType.eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[1]
                };

                // A blank ID leaves the request unfiltered by line item.
                if (!string.IsNullOrWhiteSpace(orderLineItemID)) {
                    apiRequest.OrderLineItemID = orderLineItemID;
                }


                // Same 200-entry pages. pageNbr 1 returns entries 1 to 200.
                apiRequest.Pagination = new PaginationType() {
                    EntriesPerPage = 200, // should never be greater than 200, eBay says
                    EntriesPerPageSpecified = true,
                    PageNumber = pageNbr,
                    PageNumberSpecified = true
                };
                myApiResponse.ApiRequest = apiRequest; //for logging we need api request obj
                //end apiRequest

                int NumberofRetries = 0;
                string RecentErrorMsg = null;
                bool IsMaybeIAFExiredTokenprocessed = false;
                // The binding is prepared for the GetFeedback call name, the same operation the
                // received-feedback method uses; only FeedbackType differs.
                using (eBayAPIInterfaceService binding = PrepareCall(eBayAPICallName.GetFeedback.ToString(), eBaySiteId))
				{
                    // Same loop: at most two calls, the second only after an expired-token
                    // refresh.
                    while (NumberofRetries < 1) {
                        NumberofRetries++;

                        try {
                            apiResponse = binding.GetFeedback(apiRequest); // retrieve exactly all my feedback from the call;
                            break;
                        }
                        catch (Exception ex) {
                            // An exact case-insensitive match on the full message triggers the
                            // single refresh.
                            if (!IsMaybeIAFExiredTokenprocessed && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower())) {
                                RefreshAccessToken(true);  // i.e. Call API using an updated Token
                                NumberofRetries--;
                                IsMaybeIAFExiredTokenprocessed = true;
                                continue;
                            }

                            RecentErrorMsg = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;

                            Thread.Sleep(1000);
                        }
                    }
                } // using

                if (apiResponse != null) {
                    myApiResponse.ApiResponse = apiResponse;
                    ProcessApiResponse(myApiResponse);
                    // The page number is passed as the last argument here, unlike the
                    // received-feedback method, which passes null.
                    string xmlFileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful(), pageNbr.ToString());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, xmlFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse, xmlFileName);
                }
                else {
                    // Failure without a response leaves the result carrying RecentErrorMsg.
                    myApiResponse.AddErrorMessage(RecentErrorMsg);

                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), RecentErrorMsg);
                }
            }
            catch (Exception ex) {

                // Covers exceptions outside the call loop. The response's log name uses
                // IsSuccessful as already set on myApiResponse.
                if (apiResponse != null) {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse, GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful()), ex.Message);
                }
                else if (apiRequest != null) {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), ex.Message);

                }
                myApiResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.eBay.ToString();
                // Bare throw keeps the stack trace; the caller sees Source set to the eBay message
                // source.
                throw;
            }
            finally {
                // Timing is recorded whether the method returns or rethrows.
                TimeSpan _stop = StopWatchType.Stop(_start);
                myApiResponse.PerformanceDataObject.TotalExecutionTimeInMS = _stop.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", method, _stop.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", method));
            }

            return myApiResponse;
        }

        //https://developer.ebay.com/devzone/xml/docs/reference/ebay/AddOrder.html
        public MyApiResponseType AddOrder(SiteCodeType eBaySiteId, Collection<DataRowView> orderWithTransaction, BuyerPaymentMethodCodeType[] paymentMethods, ShippingServiceOptionsType[] shippingServiceOptions, InternationalShippingServiceOptionsType[] internationalShippingServiceOptions) {
            // Builds one order as seller from the given rows. Each row must supply Currency,
            // SubTotal, ItemID and TransactionID columns. The order total is the sum of the rows'
            // SubTotal values.
            MyApiResponseType myApiResponse = new MyApiResponseType();
            myApiResponse.PerformanceDataObject.EntityName = EntityNameEnum.Order;
            myApiResponse.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());
            var method = System.Reflection.MethodBase.GetCurrentMethod().Name;
            int _start = Common.StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", method));

            AddOrderRequestType apiRequest = null;
            AddOrderResponseType apiResponse = null;
            try {
                //https://developer.ebay.com/devzone/XML/docs/Reference/eBay/AddOrder.html#Usage

                apiRequest = new AddOrderRequestType() {
                    Version = eBayAPIManagerType.eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[1],

                    Order = new OrderType() {

                        CreatingUserRole = TradingRoleCodeType.Seller, // We are a seller
                        CreatingUserRoleSpecified = true,

                        PaymentMethods = paymentMethods,

                        ShippingDetails = new ShippingDetailsType()
                    }
                };

                // Domestic options win: when shippingServiceOptions is non-null, the international
                // options are ignored. Otherwise the international array is used, even if it is
                // null too.
                if (shippingServiceOptions != null) {
                    apiRequest.Order.ShippingDetails.ShippingServiceOptions = shippingServiceOptions;
                }
                else {
                    apiRequest.Order.ShippingDetails.InternationalShippingServiceOption = internationalShippingServiceOptions;
                }

                // The array is sized to the row count and filled in order by index x, so its
                // length always matches the number of rows.
                apiRequest.Order.TransactionArray = new TransactionType[orderWithTransaction.Count];
                string currency = null;
                double subTotal = 0;
                int x = 0;
                foreach (DataRowView row in orderWithTransaction) {
                    // Currency is overwritten on every row, so the last row's value is used for
                    // the total. The as-cast yields null for DBNull or non-string values.
                    currency = row["Currency"] as string;
                    // Example: rows with SubTotal 10.50 and 4.25 give subTotal 14.75, which
                    // becomes Order.Total.
                    subTotal += Convert.ToDouble(row["SubTotal"]);

                    // Each transaction carries only the item ID and transaction ID. DBNull in
                    // either column becomes null through the as-cast.
                    TransactionType transactionType = new TransactionType {
                        Item = new ItemType {
                            ItemID = row["ItemID"] as string
                        },
                        TransactionID = row["TransactionID"] as string
                    };

                    apiRequest.Order.TransactionArray[x++] = transactionType;
                }
                // Enum.Parse needs the currency text to match a CurrencyCodeType member name,
                // case-sensitively. With an empty row collection, currency stays null and
                // Enum.Parse throws ArgumentNullException, which the outer catch logs and
                // rethrows.
                apiRequest.Order.Total = new AmountType() {
                    currencyID = (CurrencyCodeType)Enum.Parse(typeof(CurrencyCodeType), currency),
                    Value = subTotal
                };

                // The request is attached only after the transaction array and total are complete,
                // so the logged request is the one sent.
                myApiResponse.ApiRequest = apiRequest; //for logging we need api request obj

                int NumberofRetries = 0;
                string RecentErrorMsg = null;
                bool IsMaybeIAFExiredTokenprocessed = false;
                // The binding is prepared for the AddOrder call name and disposed right after the
                // loop.
                using (eBayAPIInterfaceService binding = PrepareCall(eBayAPICallName.AddOrder.ToString(), eBaySiteId))
				{
                    // At most two AddOrder calls, the second only after a one-time token refresh.
                    while (NumberofRetries < 1) {
                        NumberofRetries++;
                        try {

                            apiResponse = binding.AddOrder(apiRequest);
                            break;
                        }
                        catch (Exception ex) {
                            // The whole message must equal ExpiredIAFToken, ignoring case.
                            if (!IsMaybeIAFExiredTokenprocessed && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower())) {
                                RefreshAccessToken(true);  // i.e. Call API using an updated Token
                                NumberofRetries--;
                                IsMaybeIAFExiredTokenprocessed = true;
                                continue;
                            }

                            RecentErrorMsg = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;

                            Thread.Sleep(1000);
                        }
                    }
                } // using

                // Processing and XML logging happen only when a response object came back.
                if (apiResponse != null) {
                    myApiResponse.ApiResponse = apiResponse;
                    ProcessApiResponse(myApiResponse);
                    string xmlFileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, xmlFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse, xmlFileName);
                }
                else {
                    // With no response, the last attempt's message is recorded on the result.
                    myApiResponse.AddErrorMessage(RecentErrorMsg);

                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), RecentErrorMsg);
                }
            }
            catch (Exception ex) {

                if (apiResponse != null) {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse, GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful()), ex.Message);
                }
                else if (apiRequest != null) {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), ex.Message);

                }
                // The exception is recorded on the result and then rethrown, so the caller handles
                // it instead of reading the result.
                myApiResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.eBay.ToString();
                throw;
            }
            finally {
                // The total time in milliseconds goes into the performance data on both the
                // success and the exception paths.
                TimeSpan _stop = StopWatchType.Stop(_start);
                myApiResponse.PerformanceDataObject.TotalExecutionTimeInMS = _stop.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", method, _stop.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", method));
            }

            return myApiResponse;
        }

        /// <summary>
        /// Sends an invoice for the given ID, placed in OrderLineItemID. Unlike AddOrder, both the
        /// domestic and the international shipping arrays are passed as given, null or not.
        /// </summary>
        public MyApiResponseType SendInvoice(SiteCodeType eBaySiteId, string orderID, BuyerPaymentMethodCodeType[] paymentMethods, string paypalEmailAddress
            , ShippingServiceOptionsType[] shippingServiceOptions, InternationalShippingServiceOptionsType[] internationalShippingServiceOptions) {

            MyApiResponseType myApiResponse = new MyApiResponseType();
            // The performance record is labelled MerchantData rather than Order.
            myApiResponse.PerformanceDataObject.EntityName = EntityNameEnum.MerchantData;
            myApiResponse.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());

            var method = System.Reflection.MethodBase.GetCurrentMethod().Name;
            int _start = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", method));

            SendInvoiceRequestType apiRequest = null;
            SendInvoiceResponseType apiResponse = null;
            try {
                // Every argument is copied into the request as given, with no checks for null or
                // empty values.
                apiRequest = new SendInvoiceRequestType() {
                    Version = eBayAPIManagerType.eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[1],
                    OrderLineItemID = orderID,
                    ShippingServiceOptions = shippingServiceOptions,
                    InternationalShippingServiceOptions = internationalShippingServiceOptions,
                    PaymentMethods = paymentMethods,
                    PayPalEmailAddress = paypalEmailAddress,
                };

                myApiResponse.ApiRequest = apiRequest; //for logging we need api request obj

                int NumberofRetries = 0;
                string RecentErrorMsg = null;
                bool IsMaybeIAFExiredTokenprocessed = false;
                // The binding is prepared for the SendInvoice call name.
                using (eBayAPIInterfaceService binding = PrepareCall(eBayAPICallName.SendInvoice.ToString(), eBaySiteId))
				{
                    // Same loop: a token-expired failure earns one refreshed retry; any other
                    // failure ends it.
                    while (NumberofRetries < 1) {
                        NumberofRetries++;
                        try {
                            apiResponse = binding.SendInvoice(apiRequest);
                            break;
                        }
                        catch (Exception ex) {
                            if (!IsMaybeIAFExiredTokenprocessed && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower())) {
                                RefreshAccessToken(true);  // i.e. Call API using an updated Token
                                NumberofRetries--;
                                IsMaybeIAFExiredTokenprocessed = true;
                                continue;
                            }

                            RecentErrorMsg = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;

                            Thread.Sleep(1000);
                        }
                    }
                } // using

                // IsSuccessful, read after ProcessApiResponse, goes into the shared log file name.
                if (apiResponse != null) {
                    myApiResponse.ApiResponse = apiResponse;
                    ProcessApiResponse(myApiResponse);
                    string xmlFileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, xmlFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse, xmlFileName);
                }
                else {
                    // A null response leaves the last error message on the result.
                    myApiResponse.AddErrorMessage(RecentErrorMsg);

                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), RecentErrorMsg);
                }
            }
            catch (Exception ex) {

                if (apiResponse != null) {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse, GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful()), ex.Message);
                }
                else if (apiRequest != null) {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), ex.Message);

                }
                // Exceptions outside the call loop are recorded, tagged and rethrown.
                myApiResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.eBay.ToString();
                throw;
            }
            finally {
                // Timing is stored and logged on every exit path.
                TimeSpan _stop = StopWatchType.Stop(_start);
                myApiResponse.PerformanceDataObject.TotalExecutionTimeInMS = _stop.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", method, _stop.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", method));
            }

            return myApiResponse;
        }

        /// <summary>
        /// Asks eBay for a sign-in session using the class's RuName value. Unlike the feedback and
        /// order methods, it sets no entity name or site input on the performance data.
        /// </summary>
        public MyApiResponseType GetSessionID(SiteCodeType eBaySiteId) {
            //https://developer.ebay.com/devzone/XML/docs/Reference/eBay/GetSessionID.html
            MyApiResponseType myApiResponse = new MyApiResponseType();
            var method = System.Reflection.MethodBase.GetCurrentMethod().Name;
            int _start = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", method));

            GetSessionIDRequestType apiRequest = null;
            GetSessionIDResponseType apiResponse = null;
            try {
                // RuName comes from the class, not from a parameter, so every site uses the same
                // value.
                apiRequest = new GetSessionIDRequestType() {
                    Version = eBayAPIManagerType.eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[1],
                    RuName = RuName
                };
                myApiResponse.ApiRequest = apiRequest; //for logging we need api request obj

                int NumberofRetries = 0;
                string RecentErrorMsg = null;
                bool IsMaybeIAFExiredTokenprocessed = false;
                // The binding for GetSessionID comes from PrepareCall with the given site, the
                // same as the other calls.
                using (eBayAPIInterfaceService binding = PrepareCall(eBayAPICallName.GetSessionID.ToString(), eBaySiteId)) {
                    while (NumberofRetries < 1) {
                        NumberofRetries++;
                        try {
                            apiResponse = binding.GetSessionID(apiRequest);
                            break;
                        }
                        catch (Exception ex) {
                            // Each failed attempt is logged, including an expired-token failure
                            // that is then retried. This is the only method here that logs inside
                            // the inner catch.
                            LogManagerType.LogException(LogManager, ex);
                            if (!IsMaybeIAFExiredTokenprocessed && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower())) {
                                RefreshAccessToken(true);  // i.e. Call API using an updated Token
                                NumberofRetries--;
                                IsMaybeIAFExiredTokenprocessed = true;
                                continue;
                            }

                            RecentErrorMsg = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;

                            Thread.Sleep(1000);
                        }
                    }
                } // using

                // The response is processed and both objects are logged under one file name.
                if (apiResponse != null) {
                    myApiResponse.ApiResponse = apiResponse;
                    ProcessApiResponse(myApiResponse);
                    string xmlFileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, xmlFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse, xmlFileName);
                }
                else {
                    // With no response, the result carries the last attempt's message.
                    myApiResponse.AddErrorMessage(RecentErrorMsg);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), RecentErrorMsg);
                }
            }
            catch (Exception ex) {

                if (apiResponse != null) {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiResponse, GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful()), ex.Message);
                }
                else if (apiRequest != null) {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), ex.Message);

                }
                // Recorded, tagged with the eBay source, then rethrown with its stack trace
                // intact.
                myApiResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.eBay.ToString();
                throw;
            }
            finally {
                // Only the duration is logged here; TotalExecutionTimeInMS is not set on the
                // performance data.
                TimeSpan _stop = StopWatchType.Stop(_start);
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", method, _stop.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", method));
            }

            return myApiResponse;
        }

        /// <summary>
        /// Sends the given session ID to FetchToken and returns the wrapped response. Like
        /// GetSessionID, it sets no entity name or site input.
        /// </summary>
        public MyApiResponseType FetchToken(SiteCodeType eBaySiteId, string sessionID) {
            //https://developer.ebay.com/devzone/XML/docs/Reference/eBay/FetchToken.html
            MyApiResponseType myApiResponse = new MyApiResponseType();

            var method = System.Reflection.MethodBase.GetCurrentMethod().Name;
            int _start = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", method));

            FetchTokenRequestType apiRequest = null;
            FetchTokenResponseType apiResponse = null;
            try {
                // The session ID is passed through unchanged, with no check for null or empty.
                apiRequest = new FetchTokenRequestType() {
                    Version = eBayAPIManagerType.eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[1],
                    SessionID = sessionID
                };
                myApiResponse.ApiRequest = apiRequest; //for logging we need api request obj

                int NumberofRetries = 0;
                string RecentErrorMsg = null;
                bool IsMaybeIAFExiredTokenprocessed = false;
                // The binding is prepared for the FetchToken call name and disposed after the
                // loop.
                using (eBayAPIInterfaceService binding = PrepareCall(eBayAPICallName.FetchToken.ToString(), eBaySiteId)) {
                    // At most two calls, the second only after an expired-token refresh.
                    while (NumberofRetries < 1) {
                        NumberofRetries++;
                        try {
                            apiResponse = binding.FetchToken(apiRequest);
                            break;
                        }
                        catch (Exception ex) {
                            if (!IsMaybeIAFExiredTokenprocessed && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower())) {
                                RefreshAccessToken(true);  // i.e. Call API using an updated Token
                                NumberofRetries--;
                                IsMaybeIAFExiredTokenprocessed = true;
                                continue;
                            }

                            RecentErrorMsg = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;

                            Thread.Sleep(1000);
                        }
                    }
                } // using

                // Only the request is written to the XML log here; the response object is stored
                // on the result but not logged.
                if (apiResponse != null) {
                    myApiResponse.ApiResponse = apiResponse;
                    ProcessApiResponse(myApiResponse);
                    string xmlFileName = GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, xmlFileName);
                }
                else {
                    // Without a response, the last error message is returned on the result.
                    myApiResponse.AddErrorMessage(RecentErrorMsg);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), RecentErrorMsg);
                }
            }
            catch (Exception ex) {

                if (apiResponse != null) {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    // The request, not the response, is logged here, under a file name built from
                    // the response type.
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiResponse.GetType().Name, myApiResponse.IsSuccessful()), ex.Message);
                }
                else if (apiRequest != null) {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, apiRequest, GetXMLLogFileName(eBaySiteId, apiRequest.GetType().Name, false), ex.Message);

                }
                // The message is added to a result the caller will not receive, since the
                // exception is rethrown.
                myApiResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.eBay.ToString();
                throw;
            }
            finally {
                // As in GetSessionID, the duration is only logged, not stored in the performance
                // data.
                TimeSpan _stop = StopWatchType.Stop(_start);
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", method, _stop.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", method));
            }

            return myApiResponse;
        }
    }
}
