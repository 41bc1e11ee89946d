/*
 * Sends requests to eBay's product metadata, product and seller profiles services and returns each
 * result in a wrapper that holds the request, the raw response, error text and performance data.
 * Every public method follows the same path. It sets the entity name, starts a stopwatch, builds
 * the request and stores it on the wrapper. It then calls the service inside a loop that can
 * refresh the access token once, passes a non-null response to the matching Process... method, and
 * writes the request and response to XML logs. Failures caught inside the loop become error
 * messages on the wrapper; exceptions thrown outside it are logged, recorded on the wrapper and
 * rethrown. The methods share only members of the partial class, such as LogManager,
 * RefreshAccessToken and the PrepareCallFor... factories, each of which yields a disposable
 * service client.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using Common;
using ProductMetadataServiceRef = eBayAPIManager.ProductMetadataService;
using ProductServiceRef = eBayAPIManager.ProductService;
using SellerProfilesManagementServiceRef = eBayAPIManager.SellerProfilesManagementService;
using Common.DataObject;
using System.Reflection;
using System.Xml.Serialization;
using eBayAPIManager.ebaySvc;
using System.Net.Http;
using Newtonsoft.Json;

#endregion
namespace eBayAPIManager
{
    public partial class eBayAPIManagerType
    {
        /// <summary>
        ///     Get the compatibility search values (MSKU attributes - Make, Model, Trim and Year) for particular category
        /// </summary>
        public MyProductMetadataResponseType GetCompatibilitySearchValuesBulk(SiteCodeType eBaySiteId, string categoryId, string[] propertyNames = null)
        {
            // The wrapper is created before the try, so the catch and finally blocks can always
            // reach it; it is returned on every path that does not rethrow.
            var myProductMetadataResponse = new MyProductMetadataResponseType();
            myProductMetadataResponse.PerformanceDataObject.EntityName = EntityNameEnum.getCompatibilitySearchValuesBulk;

            // Reflection gives the running method's name, here GetCompatibilitySearchValuesBulk,
            // for the start, timing and end log lines.
            var methodName = MethodBase.GetCurrentMethod().Name;
            // The int handle ties this call to its own timer, and StopWatchType.Stop in the
            // finally block needs that same handle, so the measured time covers request building,
            // the service call and logging.
            int stopWatchHandle = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));

            // Both start as null and are declared outside the try, so the catch block can tell how
            // far the call got: a non-null response means a reply was kept, and a non-null request
            // alone means the request was built but no reply was kept.
            ProductMetadataServiceRef.GetProductSearchValuesBulkRequest getProductSearchValuesBulkRequest = null;
            ProductMetadataServiceRef.GetCompatibilitySearchValuesBulkResponse getCompatibilitySearchValuesBulkResponse = null;

            // A null categoryId makes categoryId.ToString() throw before the request is assigned,
            // so the catch block below writes no XML and only records the exception and rethrows
            // it.
            try
            {
                // Instantiate the request object.
                getProductSearchValuesBulkRequest = new ProductMetadataServiceRef.GetProductSearchValuesBulkRequest()
                {
                    categoryId = categoryId.ToString(),
                    propertyName = propertyNames
                };

                // The request is attached before the call, so the wrapper carries it even when no
                // response comes back.
                myProductMetadataResponse.ApiRequest = getProductSearchValuesBulkRequest;

                // With maxRetryAttempts at 1 the loop makes one call, and the token branch below
                // lowers retryCount once, so at most two calls go out. eBayAPIErrorMessage keeps
                // the failure text for the wrapper when no response arrives.
                int retryCount = 0;
                const int maxRetryAttempts = 1;
                string eBayAPIErrorMessage = null;
                bool forceRefreshToken = true;

                // Make the method call.
                using (ProductMetadataServiceRef.ProductMetadataService productMetadataService = PrepareCallForProductMetadataService(eBaySiteId, eBayAPIProductMetadataCallName.getCompatibilitySearchValuesBulk.ToString()))
                {
                    // Trace: retryCount goes from 0 to 1 and the call throws the expired-token
                    // message. The token is refreshed, retryCount drops back to 0 and the flag
                    // turns false. On the second pass retryCount goes from 0 to 1 again, and if
                    // that call fails its message is stored and the loop ends, because 1 is not
                    // below 1.
                    while (retryCount < maxRetryAttempts)
                    {
                        retryCount++;

                        try
                        {
                            // A returned response ends the loop even if it carries eBay errors
                            // inside it; only thrown exceptions reach the catch below.
                            getCompatibilitySearchValuesBulkResponse = productMetadataService.getCompatibilitySearchValuesBulk(getProductSearchValuesBulkRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            // The retryCount decrement gives the call a fresh attempt after the
                            // refresh. Clearing the flag limits that to one refresh, which keeps a
                            // token that stays expired from looping forever.
                            if (forceRefreshToken && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                // If RefreshAccessToken itself throws, that exception leaves this
                                // catch block and goes to the outer catch, which logs the request
                                // and rethrows.
                                RefreshAccessToken(force: true);
                                retryCount--;
                                forceRefreshToken = false;
                                continue;
                            }

                            // Any other failure overwrites the stored text, so after the loop it
                            // holds the message of the last exception.
                            eBayAPIErrorMessage = ex.Message;
                            // Like the token check, this compares the whole message in lower case,
                            // so a message that merely contains the limit text does not match. A
                            // matching usage-limit message ends the loop at once, without the
                            // one-second pause.
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;
                            Thread.Sleep(1000);
                        }
                    }
                }

                // The service client has been disposed by this point; processing and logging work
                // only on the response object that was kept.
                if (getCompatibilitySearchValuesBulkResponse != null)
                {
                    // Process the API response that is contained in the request object.
                    myProductMetadataResponse.ApiResponse = getCompatibilitySearchValuesBulkResponse;
                    // Processing runs before the log file name is built, so the IsSuccessful call
                    // on the next line reads the wrapper after processing.
                    ProcessProductMetadataServiceApiResponse(myProductMetadataResponse);

                    // Request and response go to the same file, whose name is built from the site,
                    // the response type name and the success flag.
                    var xmlFileName = GetXMLLogFileName(eBaySiteId, getCompatibilitySearchValuesBulkResponse.GetType().Name, myProductMetadataResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, getProductSearchValuesBulkRequest, xmlFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, getCompatibilitySearchValuesBulkResponse, xmlFileName);
                }
                else
                {
                    // If the call returned null without throwing, eBayAPIErrorMessage is still
                    // null and that null is what gets added. Only the request can be logged here;
                    // its file name uses the request type name and a fixed false flag.
                    myProductMetadataResponse.AddErrorMessage(eBayAPIErrorMessage);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, getProductSearchValuesBulkRequest, GetXMLLogFileName(eBaySiteId, getProductSearchValuesBulkRequest.GetType().Name, false), eBayAPIErrorMessage);

                }
            }
            catch (Exception e)
            {
                // An exception reaches this block only if it escaped the loop's handling, for
                // example from building the request, creating the client, refreshing the token,
                // processing or logging. When a response was kept, only the response is logged,
                // not the request.
                if (getCompatibilitySearchValuesBulkResponse != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, getCompatibilitySearchValuesBulkResponse, GetXMLLogFileName(eBaySiteId, getCompatibilitySearchValuesBulkResponse.GetType().Name, myProductMetadataResponse.IsSuccessful()), e.Message);
                }
                else if (getProductSearchValuesBulkRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, getProductSearchValuesBulkRequest, GetXMLLogFileName(eBaySiteId, getProductSearchValuesBulkRequest.GetType().Name, false), e.Message);
                }

                // The exception is recorded on the wrapper and its Source is overwritten before
                // the bare throw, which rethrows the same exception with its original stack trace;
                // the wrapper is not returned on this path.
                myProductMetadataResponse.AddExceptionMessage(e);
                e.Source = MessageSource.eBayAPIManager.ToString();
                throw;
            }
            finally
            {
                // Runs on both success and rethrow. Here the elapsed time is only written to the
                // log, for example "Call GetCompatibilitySearchValuesBulk took 2.5 secs."
                TimeSpan elapsedTimeSpent = StopWatchType.Stop(stopWatchHandle);
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, elapsedTimeSpent.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));

            }

            return myProductMetadataResponse;
        }

        /// <summary>
        ///     Get the Search Names for the SiteId + CategoryId
        /// </summary>
        public MyProductMetadataResponseType GetProductSearchNames(SiteCodeType eBaySiteId, string categoryId)
        {
            // Same flow as GetCompatibilitySearchValuesBulk; this method also records the site as
            // a performance input and stores the total time on the wrapper.
            MyProductMetadataResponseType myProductMetadataResponse = new MyProductMetadataResponseType();

            myProductMetadataResponse.PerformanceDataObject.EntityName = EntityNameEnum.getProductSearchNames;
            myProductMetadataResponse.PerformanceDataObject.AddInput("Site", eBaySiteId.ToString());

            var methodName = MethodBase.GetCurrentMethod().Name;
            int stopWatchHandle = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));

            ProductMetadataServiceRef.GetProductSearchNamesRequest getProductSearchNamesRequest = null;
            ProductMetadataServiceRef.GetProductSearchNamesResponse getProductSearchNamesResponse = null;

            // The request asks for the Searchable dataset of names for the category; categoryId is
            // passed as given, so a null value is not rejected before the call.
            try
            {
                // Instantiate the request object.
                getProductSearchNamesRequest = new ProductMetadataServiceRef.GetProductSearchNamesRequest
                {
                    categoryId = categoryId,
                    dataset = new[] { "Searchable" }
                };

                myProductMetadataResponse.ApiRequest = getProductSearchNamesRequest;

                int retryCount = 0;
                const int maxRetryAttempts = 1;
                string eBayAPIErrorMessage = null;
                bool forceRefreshToken = true;

                // Make the method call.
                using (ProductMetadataServiceRef.ProductMetadataService productMetadataService = PrepareCallForProductMetadataService(eBaySiteId, eBayAPICallName.getProductSearchNames.ToString()))
                {
                    // The client for this loop comes from PrepareCallForProductMetadataService
                    // with the site first and the call name second; the call name here comes from
                    // eBayAPICallName, not the enum the bulk method uses.
                    while (retryCount < maxRetryAttempts)
                    {
                        retryCount++;

                        try
                        {
                            getProductSearchNamesResponse = productMetadataService.getProductSearchNames(getProductSearchNamesRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            // This is the same one-time refresh: the first expired-token failure
                            // costs no attempt, and a second one is stored as an ordinary error.
                            if (forceRefreshToken && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(force: true);
                                retryCount--;
                                forceRefreshToken = false;
                                continue;
                            }

                            eBayAPIErrorMessage = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;
                            Thread.Sleep(1000);
                        }
                    }
                }

                // A non-null response is processed and logged even when eBay reports errors inside
                // it; IsSuccessful then sets the success flag in the file name.
                if (getProductSearchNamesResponse != null)
                {
                    // Process the API response that is contained in the request object.
                    myProductMetadataResponse.ApiResponse = getProductSearchNamesResponse;
                    ProcessProductMetadataServiceApiResponse(myProductMetadataResponse);

                    var xmlFileName = GetXMLLogFileName(eBaySiteId, getProductSearchNamesResponse.GetType().Name, myProductMetadataResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, getProductSearchNamesRequest, xmlFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, getProductSearchNamesResponse, xmlFileName);
                }
                else
                {
                    // No response object exists on this path, so the wrapper gets the last
                    // exception text and only the request is logged.
                    myProductMetadataResponse.AddErrorMessage(eBayAPIErrorMessage);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, getProductSearchNamesRequest, GetXMLLogFileName(eBaySiteId, getProductSearchNamesRequest.GetType().Name, false), eBayAPIErrorMessage);

                }
            }
            catch (Exception e)
            {
                if (getProductSearchNamesResponse != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, getProductSearchNamesResponse, GetXMLLogFileName(eBaySiteId, getProductSearchNamesResponse.GetType().Name, myProductMetadataResponse.IsSuccessful()), e.Message);
                }
                else if (getProductSearchNamesRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, getProductSearchNamesRequest, GetXMLLogFileName(eBaySiteId, getProductSearchNamesRequest.GetType().Name, false), e.Message);
                }

                myProductMetadataResponse.AddExceptionMessage(e);
                e.Source = MessageSource.eBayAPIManager.ToString();
                throw;
            }
            finally
            {
                TimeSpan elapsedTimeSpent = StopWatchType.Stop(stopWatchHandle);
                // TotalMilliseconds keeps the fraction, so a call of 1.5 seconds stores 1500.0
                // here and logs "1.5 secs".
                myProductMetadataResponse.PerformanceDataObject.TotalExecutionTimeInMS = elapsedTimeSpent.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, elapsedTimeSpent.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));

            }

            return myProductMetadataResponse;
        }


        /// <summary>
        ///     Find the Products per Search Names entered by User.
        /// </summary>
        public MyProductServiceResponseType FindProducts(SiteCodeType eBaySiteId, string keywords, string categoryId, Collection<NameValuePairType> nvpList, int pageNumber = 1)
        {
            // Builds a single product search from keywords, category, name/value filters and a
            // page number, then follows the shared call, retry and logging path.
            MyProductServiceResponseType myProductServiceResponse = new MyProductServiceResponseType();

            myProductServiceResponse.PerformanceDataObject.EntityName = EntityNameEnum.findProducts;
            myProductServiceResponse.PerformanceDataObject.AddInput("Site", eBaySiteId.ToString());

            var methodName = MethodBase.GetCurrentMethod().Name;
            int stopWatchHandle = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));

            ProductServiceRef.FindProductsRequest findProductsRequest = null;
            ProductServiceRef.FindProductsResponse findProductsResponse = null;

            try
            {
                // Instantiate the request object.
                findProductsRequest = new ProductServiceRef.FindProductsRequest()
                {
                    productSearch = new ProductServiceRef.ProductRequest[1]
                };

                // note: I could have made a loop for multiple count, but to not exceed 10 eBay towkens
                //       will just make one count.
                findProductsRequest.productSearch[0] = new ProductServiceRef.ProductRequest()
                {
                    invocationId = "1"
                };
                // Blank or whitespace-only category and keywords are left unset rather than sent
                // empty; if both are blank and nvpList is empty, the search carries only the
                // dataset and the page number.
                if (!string.IsNullOrWhiteSpace(categoryId))
                    findProductsRequest.productSearch[0].categoryId = categoryId;
                if (!string.IsNullOrWhiteSpace(keywords))
                    findProductsRequest.productSearch[0].keywords = keywords;
                findProductsRequest.productSearch[0].dataset = new[] { "Searchable" };

                // setting up nvp list
                if ((nvpList != null) && (nvpList.Count > 0))
                {
                    // Each pair becomes one PropertyValue holding a single Value. For example, the
                    // pairs Color=Red and Size=10 give a two-element array: propertyName Color
                    // with value[0].Item Red, and propertyName Size with value[0].Item 10. The
                    // array is sized from Count and filled by a separate counter, because the
                    // Collection is walked with foreach.
                    ProductServiceRef.PropertyValue[] propFilter = new ProductServiceRef.PropertyValue[nvpList.Count];

                    int nvpListCounter = 0;
                    foreach (NameValuePairType nvp in nvpList)
                    {
                        propFilter[nvpListCounter] = new ProductServiceRef.PropertyValue()
                        {
                            propertyName = nvp.Name,
                            value = new ProductServiceRef.Value[1]
                        };

                        propFilter[nvpListCounter].value[0] = new ProductServiceRef.Value();
                        propFilter[nvpListCounter].value[0].Item = nvp.Value;
                        nvpListCounter += 1;
                    }

                    // A null or empty nvpList leaves propertyFilter unset instead of sending an
                    // empty array.
                    findProductsRequest.productSearch[0].propertyFilter = propFilter;
                }

                // pageNumberSpecified must be true, or XmlSerializer leaves the int out of the
                // request. pageNumber defaults to 1 and is not checked, so 0 or a negative number
                // is sent as is.
                findProductsRequest.productSearch[0].paginationInput = new ProductServiceRef.PaginationInput
                {
                    pageNumber = pageNumber,
                    pageNumberSpecified = true
                };

                myProductServiceResponse.ApiRequest = findProductsRequest;

                int retryCount = 0;
                const int maxRetryAttempts = 1;
                string eBayAPIErrorMessage = null;
                bool forceRefreshToken = true;

                // Make the method call.
                using (ProductServiceRef.ProductService productService = PrepareCallForProductService(eBayAPICallName.findProducts.ToString(), eBaySiteId))
                {
                    // The client for this loop comes from PrepareCallForProductService, which
                    // takes the call name first and the site second, the reverse of the metadata
                    // factory's order.
                    while (retryCount < maxRetryAttempts)
                    {
                        retryCount++;

                        try
                        {
                            findProductsResponse = productService.findProducts(findProductsRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (forceRefreshToken && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(force: true);
                                retryCount--;
                                forceRefreshToken = false;
                                continue;
                            }

                            eBayAPIErrorMessage = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;
                            Thread.Sleep(1000);
                        }
                    }
                }

                // ProcessProductServiceResponse handles this wrapper here and in the two product
                // service methods that follow.
                if (findProductsResponse != null)
                {
                    // Process the API response that is contained in the request object.
                    myProductServiceResponse.ApiResponse = findProductsResponse;
                    ProcessProductServiceResponse(myProductServiceResponse);

                    var xmlFileName = GetXMLLogFileName(eBaySiteId, findProductsResponse.GetType().Name, myProductServiceResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, findProductsRequest, xmlFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, findProductsResponse, xmlFileName);
                }
                else
                {
                    myProductServiceResponse.AddErrorMessage(eBayAPIErrorMessage);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, findProductsRequest, GetXMLLogFileName(eBaySiteId, findProductsRequest.GetType().Name, false), eBayAPIErrorMessage);

                }
            }
            catch (Exception e)
            {
                if (findProductsResponse != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, findProductsResponse, GetXMLLogFileName(eBaySiteId, findProductsResponse.GetType().Name, myProductServiceResponse.IsSuccessful()), e.Message);
                }
                else if (findProductsRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, findProductsRequest, GetXMLLogFileName(eBaySiteId, findProductsRequest.GetType().Name, false), e.Message);
                }

                myProductServiceResponse.AddExceptionMessage(e);
                e.Source = MessageSource.eBayAPIManager.ToString();
                throw;
            }
            finally
            {
                TimeSpan elapsedTimeSpent = StopWatchType.Stop(stopWatchHandle);
                myProductServiceResponse.PerformanceDataObject.TotalExecutionTimeInMS = elapsedTimeSpent.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, elapsedTimeSpent.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));

            }

            return myProductServiceResponse;
        }

        /// <summary>
        /// Finds compatibilities in a category that match the given name/value pairs, one page per
        /// call, using the same call, retry and logging path as FindProducts.
        /// </summary>
        public MyProductServiceResponseType FindCompatibilitiesBySpecification(SiteCodeType eBaySiteId, string categoryId, Collection<NameValuePairType> nvpList, int pageNumber = 1)
        {
            MyProductServiceResponseType myProductServiceResponse = new MyProductServiceResponseType();

            myProductServiceResponse.PerformanceDataObject.EntityName = EntityNameEnum.findCompatibilitiesBySpecification;
            myProductServiceResponse.PerformanceDataObject.AddInput("Site", eBaySiteId.ToString());

            var methodName = MethodBase.GetCurrentMethod().Name;
            int stopWatchHandle = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));

            ProductServiceRef.FindCompatibilitiesBySpecificationRequest findCompatibilitiesBySpecificationRequest = null;
            ProductServiceRef.FindCompatibilitiesBySpecificationResponse findCompatibilitiesBySpecificationResponse = null;

            try
            {
                // Instantiate the request object.
                findCompatibilitiesBySpecificationRequest = new ProductServiceRef.FindCompatibilitiesBySpecificationRequest();

                // Unlike FindProducts, there are no keywords and no productSearch array; the
                // fields sit directly on the request, and a blank categoryId stays unset.
                if (!string.IsNullOrWhiteSpace(categoryId))
                    findCompatibilitiesBySpecificationRequest.categoryId = categoryId;

                // setting up nvp list
                if ((nvpList != null) && (nvpList.Count > 0))
                {
                    // Built the same way as in FindProducts, one PropertyValue with one Value per
                    // pair, but assigned to specification instead of propertyFilter.
                    ProductServiceRef.PropertyValue[] propFilter = new ProductServiceRef.PropertyValue[nvpList.Count];

                    int nvpListCounter = 0;
                    foreach (NameValuePairType nvp in nvpList)
                    {
                        propFilter[nvpListCounter] = new ProductServiceRef.PropertyValue()
                        {
                            propertyName = nvp.Name,
                            value = new ProductServiceRef.Value[1]
                        };

                        propFilter[nvpListCounter].value[0] = new ProductServiceRef.Value();
                        propFilter[nvpListCounter].value[0].Item = nvp.Value;
                        nvpListCounter += 1;
                    }

                    findCompatibilitiesBySpecificationRequest.specification = propFilter;
                }

                // The Specified flag is set for the same serialization reason; fetching a later
                // page means calling this method again with the next pageNumber.
                findCompatibilitiesBySpecificationRequest.paginationInput = new ProductServiceRef.PaginationInput
                {
                    pageNumber = pageNumber,
                    pageNumberSpecified = true
                };

                myProductServiceResponse.ApiRequest = findCompatibilitiesBySpecificationRequest;

                int retryCount = 0;
                const int maxRetryAttempts = 1;
                string eBayAPIErrorMessage = null;
                bool forceRefreshToken = true;

                // Make the method call.
                using (ProductServiceRef.ProductService productService = PrepareCallForProductService(eBayAPICallName.findCompatibilitiesBySpecification.ToString(), eBaySiteId))
                {
                    // One attempt is made, plus one more only after an expired-token refresh, as
                    // in the other calls.
                    while (retryCount < maxRetryAttempts)
                    {
                        retryCount++;

                        try
                        {
                            findCompatibilitiesBySpecificationResponse = productService.findCompatibilitiesBySpecification(findCompatibilitiesBySpecificationRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (forceRefreshToken && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(force: true);
                                retryCount--;
                                forceRefreshToken = false;
                                continue;
                            }

                            eBayAPIErrorMessage = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;
                            Thread.Sleep(1000);
                        }
                    }
                }

                if (findCompatibilitiesBySpecificationResponse != null)
                {
                    // Process the API response that is contained in the request object.
                    myProductServiceResponse.ApiResponse = findCompatibilitiesBySpecificationResponse;
                    ProcessProductServiceResponse(myProductServiceResponse);

                    var xmlFileName = GetXMLLogFileName(eBaySiteId, findCompatibilitiesBySpecificationResponse.GetType().Name, myProductServiceResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, findCompatibilitiesBySpecificationRequest, xmlFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, findCompatibilitiesBySpecificationResponse, xmlFileName);
                }
                else
                {
                    // The last exception text from the loop becomes the wrapper's error, and only
                    // the request is logged.
                    myProductServiceResponse.AddErrorMessage(eBayAPIErrorMessage);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, findCompatibilitiesBySpecificationRequest, GetXMLLogFileName(eBaySiteId, findCompatibilitiesBySpecificationRequest.GetType().Name, false), eBayAPIErrorMessage);

                }
            }
            catch (Exception e)
            {
                if (findCompatibilitiesBySpecificationResponse != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, findCompatibilitiesBySpecificationResponse, GetXMLLogFileName(eBaySiteId, findCompatibilitiesBySpecificationResponse.GetType().Name, myProductServiceResponse.IsSuccessful()), e.Message);
                }
                else if (findCompatibilitiesBySpecificationRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, findCompatibilitiesBySpecificationRequest, GetXMLLogFileName(eBaySiteId, findCompatibilitiesBySpecificationRequest.GetType().Name, false), e.Message);
                }

                myProductServiceResponse.AddExceptionMessage(e);
                e.Source = MessageSource.eBayAPIManager.ToString();
                throw;
            }
            finally
            {
                TimeSpan elapsedTimeSpent = StopWatchType.Stop(stopWatchHandle);
                myProductServiceResponse.PerformanceDataObject.TotalExecutionTimeInMS = elapsedTimeSpent.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, elapsedTimeSpent.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));

            }

            return myProductServiceResponse;
        }


        /// <summary>
        ///     Get the product details using the specific ePID given by User.
        /// </summary>
        public MyProductServiceResponseType GetProductDetails(SiteCodeType eBaySiteId, string ePID)
        {
            // Looks up one product by its ePID, asking for the Sortable dataset, and returns the
            // product service wrapper built by the shared call path.
            MyProductServiceResponseType myProductServiceResponse = new MyProductServiceResponseType();

            myProductServiceResponse.PerformanceDataObject.EntityName = EntityNameEnum.getProductDetails;
            myProductServiceResponse.PerformanceDataObject.AddInput("Site", eBaySiteId.ToString());

            var methodName = MethodBase.GetCurrentMethod().Name;
            int stopWatchHandle = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));

            ProductServiceRef.GetProductDetailsRequest getProductDetailsRequest = null;
            ProductServiceRef.GetProductDetailsResponse getProductDetailsResponse = null;

            try
            {
                // Instantiate the request object.
                getProductDetailsRequest = new ProductServiceRef.GetProductDetailsRequest()
                {
                    productDetailsRequest = new[]{
                                                 
                     new ProductServiceRef.ProductDetailsRequestType() 
                                            {
                                            // Exactly one ProductDetailsRequestType is sent; ePID
                                            // is passed as given, so a null or blank value is not
                                            // caught before it reaches the service.
                                            productIdentifier = new ProductServiceRef.ProductIdentifier() 
                                                                {
                                                                ePID = ePID
                                                                },
                                             dataset = new[] { "Sortable" }
                                            }
                    }
                };

                myProductServiceResponse.ApiRequest = getProductDetailsRequest;

                int retryCount = 0;
                const int maxRetryAttempts = 1;
                string eBayAPIErrorMessage = null;
                bool forceRefreshToken = true;

                // Make the method call.
                using (ProductServiceRef.ProductService productService = PrepareCallForProductService(eBayAPICallName.getProductDetails.ToString(), eBaySiteId))
                {
                    while (retryCount < maxRetryAttempts)
                    {
                        retryCount++;

                        try
                        {
                            getProductDetailsResponse = productService.getProductDetails(getProductDetailsRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (forceRefreshToken && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(force: true);
                                retryCount--;
                                forceRefreshToken = false;
                                continue;
                            }

                            eBayAPIErrorMessage = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;
                            Thread.Sleep(1000);
                        }
                    }
                }

                // On a null response the wrapper gets the last exception text, as in the other
                // product service calls.
                if (getProductDetailsResponse != null)
                {
                    // Process the API response that is contained in the request object.
                    myProductServiceResponse.ApiResponse = getProductDetailsResponse;
                    ProcessProductServiceResponse(myProductServiceResponse);

                    var xmlFileName = GetXMLLogFileName(eBaySiteId, getProductDetailsResponse.GetType().Name, myProductServiceResponse.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, getProductDetailsRequest, xmlFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, getProductDetailsResponse, xmlFileName);
                }
                else
                {
                    myProductServiceResponse.AddErrorMessage(eBayAPIErrorMessage);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, getProductDetailsRequest, GetXMLLogFileName(eBaySiteId, getProductDetailsRequest.GetType().Name, false), eBayAPIErrorMessage);

                }
            }
            catch (Exception e)
            {
                if (getProductDetailsResponse != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, getProductDetailsResponse, GetXMLLogFileName(eBaySiteId, getProductDetailsResponse.GetType().Name, myProductServiceResponse.IsSuccessful()), e.Message);
                }
                else if (getProductDetailsRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, getProductDetailsRequest, GetXMLLogFileName(eBaySiteId, getProductDetailsRequest.GetType().Name, false), e.Message);
                }

                myProductServiceResponse.AddExceptionMessage(e);
                e.Source = MessageSource.eBayAPIManager.ToString();
                throw;
            }
            finally
            {
                // This block runs even when the catch block rethrows, so the timing is stored on
                // the wrapper before the exception leaves the method.
                TimeSpan elapsedTimeSpent = StopWatchType.Stop(stopWatchHandle);
                myProductServiceResponse.PerformanceDataObject.TotalExecutionTimeInMS = elapsedTimeSpent.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, elapsedTimeSpent.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));
            }

            return myProductServiceResponse;
        }

        /// <summary>
        ///     Get seller profiles for a particular membership
        /// </summary>
        public MySellerProfilesManagementServiceResponseType GetSellerProfiles(SiteCodeType eBaySiteId, long[] profileIDs = null)
        {
            // The site is swapped before anything else, so the performance input, the service
            // client and the XML file names all use US.
            if (eBaySiteId == SiteCodeType.eBayMotors)
            {
                //The eBay Motors site is not used for this call, so the US site is used instead.
                eBaySiteId = SiteCodeType.US;
            }
            var mySellerProfilesManagementServiceResponseType = new MySellerProfilesManagementServiceResponseType();
            mySellerProfilesManagementServiceResponseType.PerformanceDataObject.EntityName = EntityNameEnum.getSellerProfiles;
            mySellerProfilesManagementServiceResponseType.PerformanceDataObject.AddInput("Site", eBaySiteId.ToString());

            var methodName = MethodBase.GetCurrentMethod().Name;
            int stopWatchHandle = StopWatchType.Start();
            LogManagerType.LogDebug(LogManager, string.Format("Method Start executing: {0}.", methodName));

            SellerProfilesManagementServiceRef.GetSellerProfilesRequest getSellerProfilesRequest = null;
            SellerProfilesManagementServiceRef.GetSellerProfilesResponse getSellerProfilesResponse = null;

            try
            {
                // includeDetailsSpecified is set together with includeDetails so that the flag is
                // actually serialized into the request.
                getSellerProfilesRequest = new SellerProfilesManagementServiceRef.GetSellerProfilesRequest()
                {
                    includeDetails = true,
                    includeDetailsSpecified = true
                };

                // profileId is set only for a non-empty array; null and an empty array both leave
                // it unset, so the request carries no profile filter.
                if (profileIDs != null && profileIDs.Length != 0)
                {
                    getSellerProfilesRequest.profileId = profileIDs;
                }


                mySellerProfilesManagementServiceResponseType.ApiRequest = getSellerProfilesRequest;

                int retryCount = 0;
                const int maxRetryAttempts = 1;
                string eBayAPIErrorMessage = null;
                bool forceRefreshToken = true;

                // Make the method call.
                using (SellerProfilesManagementServiceRef.SellerProfilesManagementService sellerProfilesManagementService = PrepareCallForSellerProfilesManagementService(eBayAPICallName.getSellerProfiles.ToString(), eBaySiteId))
                {
                    // The seller profiles client also comes from a factory that takes the call
                    // name first and the site second.
                    while (retryCount < maxRetryAttempts)
                    {
                        retryCount++;

                        try
                        {
                            getSellerProfilesResponse = sellerProfilesManagementService.getSellerProfiles(getSellerProfilesRequest);
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (forceRefreshToken && ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower()))
                            {
                                RefreshAccessToken(force: true);
                                retryCount--;
                                forceRefreshToken = false;
                                continue;
                            }

                            // The stored text is what the wrapper reports if the loop ends without
                            // a response.
                            eBayAPIErrorMessage = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                                break;

                            Thread.Sleep(1000);
                        }
                    }
                }

                if (getSellerProfilesResponse != null)
                {
                    // Process the API response that is contained in the request object.
                    mySellerProfilesManagementServiceResponseType.ApiResponse = getSellerProfilesResponse;
                    ProcessSellerProfilesManagementServiceResponse(mySellerProfilesManagementServiceResponseType);

                    var xmlFileName = GetXMLLogFileName(eBaySiteId, getSellerProfilesResponse.GetType().Name, mySellerProfilesManagementServiceResponseType.IsSuccessful());
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, getSellerProfilesRequest, xmlFileName);
                    LogManagerType.LogApiCallAsXML(LogManager, getSellerProfilesResponse, xmlFileName);
                }
                else
                {
                    // The wrapper gets the last failure text, and the request is logged under its
                    // own type name with a false success flag.
                    mySellerProfilesManagementServiceResponseType.AddErrorMessage(eBayAPIErrorMessage);
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, getSellerProfilesRequest, GetXMLLogFileName(eBaySiteId, getSellerProfilesRequest.GetType().Name, false), eBayAPIErrorMessage);

                }
            }
            catch (Exception e)
            {
                if (getSellerProfilesResponse != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Ended eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, getSellerProfilesResponse, GetXMLLogFileName(eBaySiteId, getSellerProfilesResponse.GetType().Name, mySellerProfilesManagementServiceResponseType.IsSuccessful()), e.Message);
                }
                else if (getSellerProfilesRequest != null)
                {
                    LogManagerType.LogAPICalls(LogManager, "Started eBay API Call...");
                    LogManagerType.LogApiCallAsXML(LogManager, getSellerProfilesRequest, GetXMLLogFileName(eBaySiteId, getSellerProfilesRequest.GetType().Name, false), e.Message);
                }

                mySellerProfilesManagementServiceResponseType.AddExceptionMessage(e);
                e.Source = MessageSource.eBayAPIManager.ToString();
                throw;
            }
            finally
            {
                TimeSpan elapsedTimeSpent = StopWatchType.Stop(stopWatchHandle);
                mySellerProfilesManagementServiceResponseType.PerformanceDataObject.TotalExecutionTimeInMS = elapsedTimeSpent.TotalMilliseconds;
                LogManagerType.LogAPICalls(LogManager, string.Format("Call {0} took {1}.", methodName, elapsedTimeSpent.TotalSeconds.ToString() + " secs"));
                LogManagerType.LogAPICalls(LogManager, string.Format("Method End executing: {0}.", methodName));

            }

            // The wrapper returns either the processed response or an error message; exceptions
            // that escape the retry loop never reach this line.
            return mySellerProfilesManagementServiceResponseType;
        }
    }
}
