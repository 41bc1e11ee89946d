/*
 * Wraps several eBay service calls that fetch site details, description templates, categories,
 * category features and category mappings, each returning a MyApiResponseType that carries the
 * inputs, the request, the response and timing. Each such call follows one sequence: record
 * inputs, start a stopwatch, build a request stamped with eBayAPIVersion, get a service from
 * PrepareCall, make one attempt with a single retry after an expired-token refresh, then run
 * ProcessApiResponse and write the request and response to an XML log named by site, type and
 * success. Failures thrown by the service call become an error message on the returned object,
 * while exceptions from elsewhere are logged, tagged with the ApiReq source and rethrown. Two
 * further methods resolve a site's default category tree id and use it to fetch the tree or a
 * category's aspects, and the methods whose names end in Async forward to their counterparts on
 * the same thread.
 */
using System;
using Common;
using System.Threading;
using System.Reflection;
using System.IO;
using System.Web;
using System.Net.NetworkInformation;
using System.Linq;
using Common.DataObject;
using eBayAPIManager.ebaySvc;
using Common.eBayRestApiModels;
using Newtonsoft.Json;

namespace eBayAPIManager
{
    /// <summary>
    /// This is the class that is used to create objects that will interact with eBay
    /// </summary>
    public partial class eBayAPIManagerType
    {
        /// <summary>
        /// This method returns the eBay details of the given site
        /// </summary> 
        /// <param name="eBaySiteId"></param>
        /// <param name="detailNames"></param>
        /// <returns>MyApiResponseType</returns>
        public MyApiResponseType GeteBayDetails(SiteCodeType eBaySiteId, DetailNameCodeType[] detailNames = null)
        {
            // The response object is created before the try so the finally block can write timing
            // into it on every path; it is returned only when no exception escapes, because the
            // outer catch rethrows.
            MyApiResponseType myResponse = new MyApiResponseType();
            //Assign the objectType
            myResponse.PerformanceDataObject.EntityName = EntityNameEnum.EBaySiteDetail;
            // Only the site is recorded as an input here; the requested detail names are not.
            myResponse.AddInput("eBaySiteId", eBaySiteId.ToString());

            // Reflection yields the running method's name, here GeteBayDetails, which labels the
            // start, timing and end log lines.
            string methodName = MethodBase.GetCurrentMethod().Name;

            LogManager.LogDebug(string.Format("Method Start executing: {0}.", methodName));

            // The returned id identifies this timing run and must reach StopWatchType.Stop in the
            // finally block, which runs on both success and exception.
            int stopWacthId = StopWatchType.Start();
            // Request and response start as null outside the try so the outer catch can tell how
            // far the call got: a non-null response means the service answered, a non-null request
            // only that it was built.
            GeteBayDetailsRequestType request = null;
            GeteBayDetailsResponseType response = null;
            try
            {
                request = new GeteBayDetailsRequestType();
                request.Version = eBayAPIVersion;
                // A null array and an empty array both fall to the default list; a non-empty
                // caller array replaces that list entirely rather than being merged with it.
                if (detailNames != null && detailNames.Length > 0)
                {
                    request.DetailName = detailNames;
                }
                else
                {
                    // The default asks for 24 detail kinds in one call, from
                    // BuyerRequirementDetails through VariationDetails.
                    request.DetailName = new DetailNameCodeType[] {   DetailNameCodeType.BuyerRequirementDetails, DetailNameCodeType.CountryDetails,
                                                                DetailNameCodeType.CurrencyDetails, DetailNameCodeType.DispatchTimeMaxDetails,
                                                                DetailNameCodeType.ExcludeShippingLocationDetails, DetailNameCodeType.ItemSpecificDetails,
                                                                DetailNameCodeType.ListingFeatureDetails, DetailNameCodeType.ListingStartPriceDetails,
                                                                DetailNameCodeType.PaymentOptionDetails, DetailNameCodeType.RecoupmentPolicyDetails,
                                                                DetailNameCodeType.RegionDetails, DetailNameCodeType.RegionOfOriginDetails, DetailNameCodeType.ReturnPolicyDetails,
                                                                DetailNameCodeType.ShippingCarrierDetails, DetailNameCodeType.ShippingCategoryDetails,
                                                                DetailNameCodeType.ShippingLocationDetails, DetailNameCodeType.ShippingPackageDetails, DetailNameCodeType.ShippingServiceDetails,
                                                                DetailNameCodeType.SiteDetails, DetailNameCodeType.TaxJurisdiction, DetailNameCodeType.TimeZoneDetails,
                                                                DetailNameCodeType.UnitOfMeasurementDetails, DetailNameCodeType.URLDetails, DetailNameCodeType.VariationDetails};
                }

                // The request is attached before the call, so the returned object carries it even
                // when the service call fails and the error-message branch is taken.
                myResponse.ApiRequest = request;

                // PrepareCall receives the call name as text and the site, and the service it
                // returns is disposed by the using block below whether or not the call throws.
                eBayAPIInterfaceService myApiService = PrepareCall(eBayAPICallName.GeteBayDetails.ToString(), eBaySiteId);

                // errorString keeps the last failure message for the null-response branch;
                // attempts and hasTryRefreshToken together bound the loop.
                int attempts = 0;
                string errorString = null;
                bool hasTryRefreshToken = false;
                using (myApiService)
                {
                    // With the bound at 1 the loop makes one counted attempt. Trace: the first
                    // call throws the expired-token message, attempts drops back to 0, the token
                    // is refreshed and the call runs once more; if that also fails, or the first
                    // failure was anything else, attempts stays at 1 and the loop ends.
                    while (attempts < 1)
                    {
                        attempts++;
                        try
                        {
                            response = myApiService.GeteBayDetails(request);
                            break; //If Call is Successful for some categories then break out from the while loop
                        }
                        catch (Exception ex)
                        {
                            // The message is compared without regard to case against
                            // ExpiredIAFToken. Only while hasTryRefreshToken is unset does this path
                            // refresh the token and run the call again with the attempt not
                            // counted, and setting the flag limits that to one refresh.
                            if (!hasTryRefreshToken && (ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower())))
                            {
                                // RefreshAccessToken runs inside this catch, so an exception it
                                // throws leaves the loop, disposes the service and reaches the
                                // outer catch with response still null.
                                RefreshAccessToken(true);
                                attempts--;
                                hasTryRefreshToken = true;
                                continue;
                            }
                            // The message is kept before the usage-limit test, so both a
                            // usage-limit stop and a failure after the pause leave it for
                            // AddErrorMessage below.
                            errorString = ex.Message;
                            // The usage-limit message is matched without regard to case, like the
                            // token message, and ends the loop at once without the one-second
                            // pause.
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }
                            //Pause for a while, for the transient errors
                            Thread.Sleep(1000);
                        }
                    }
                }

                // A null response means the attempts threw, or the service returned null without
                // throwing, in which case errorString is still null when passed to
                // AddErrorMessage.
                if (response != null)
                {
                    myResponse.ApiResponse = response;

                    // IsSuccessful is read only after ProcessApiResponse has handled the response,
                    // and its value becomes part of the log file name, so keep this order.
                    ProcessApiResponse(myResponse);
                    // The name is built from the site, the response type name and the success
                    // flag, and the request and response are then both written to that same file.
                    string xmlFile = GetXMLLogFileName(eBaySiteId, response.GetType().Name, myResponse.IsSuccessful());

                    LogManager.LogAPICalls("Ended eBay API Call...");
                    LogManager.LogApiCallAsXML<GeteBayDetailsRequestType>(request, xmlFile);
                    LogManager.LogApiCallAsXML<GeteBayDetailsResponseType>(response, xmlFile);
                 }
                else
                {
                    // On this path only the request is logged, under a name built from the request
                    // type with success forced to false, together with the last error message.
                    myResponse.AddErrorMessage(errorString);

                    LogManager.LogAPICalls("Started eBay API Call...");
                    string xmlFile = GetXMLLogFileName(eBaySiteId, request.GetType().Name, false);
                    LogManager.LogApiCallAsXML<GeteBayDetailsRequestType>(request, xmlFile, errorString);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the service call itself are caught in the loop, so this catch
                // sees failures from PrepareCall, RefreshAccessToken, ProcessApiResponse or the
                // logging, and logs whichever of response or request exists.
                if (response != null)
                {
                    LogManager.LogAPICalls("Ended eBay API Call...");
                    string xmlFile = GetXMLLogFileName(eBaySiteId, response.GetType().Name, myResponse.IsSuccessful()); //File name should be same as it is being done in SOP
                    LogManager.LogApiCallAsXML<GeteBayDetailsResponseType>(response, xmlFile);
                }
                else if (request != null)
                {
                    LogManager.LogAPICalls("Started eBay API Call...");
                    string xmlFile = GetXMLLogFileName(eBaySiteId, request.GetType().Name, false);
                    LogManager.LogApiCallAsXML<GeteBayDetailsRequestType>(request, xmlFile, ex.Message);
                }
                //Add the exception with source
                myResponse.AddExceptionMessage(ex);
                // Source is overwritten with the ApiReq label; the bare throw then keeps the
                // original stack trace, and the caller receives the exception rather than
                // myResponse.
                ex.Source = MessageSource.ApiReq.ToString();
                throw;
            }
            finally
            {
                //Calculate the execution time and assign to responseObj 
                System.TimeSpan executionTimeSpan = StopWatchType.Stop(stopWacthId);
                // The finally block runs for both the return and the rethrow, so
                // TotalExecutionTimeInMS is set on every path.
                myResponse.PerformanceDataObject.TotalExecutionTimeInMS = executionTimeSpan.TotalMilliseconds;
                // The time is logged in seconds while the stored value is in milliseconds, for
                // example 1500 stored against 1.5 secs logged.
                LogManager.LogAPICalls(String.Format("Call {0} took {1}.", methodName, executionTimeSpan.TotalSeconds.ToString() + " secs"));

                LogManager.LogAPICalls(String.Format("Method End executing: {0}.", methodName));
            }

            return myResponse;
        }


        /// <summary>
        /// Fetches description templates for one site and optionally one category, using the same
        /// request, single-attempt-with-token-refresh, logging and timing sequence as
        /// GeteBayDetails.
        /// </summary>
        public MyApiResponseType GetDescriptionTemplates(SiteCodeType eBaySiteId, string categoryID = null)
        {
            // eBayMotors is swapped for US before anything is recorded, so the Site input,
            // PrepareCall and each log file name all use US.
            if (eBaySiteId == SiteCodeType.eBayMotors)
            {
                eBaySiteId = SiteCodeType.US;
            }
            MyApiResponseType myResponse = new MyApiResponseType();
            //Assign the objectType
            myResponse.PerformanceDataObject.EntityName = EntityNameEnum.EBayDescriptionTemplates;
            myResponse.AddInput("Site", eBaySiteId.ToString());
            // categoryID is passed as given, null included, into both the recorded inputs and the
            // request's CategoryID.
            myResponse.AddInput("categoryID", categoryID);

            string methodName = MethodBase.GetCurrentMethod().Name;
            int stopWacthId = StopWatchType.Start();
            LogManager.LogDebug(string.Format("Method Start executing: {0}.", methodName));

            GetDescriptionTemplatesRequestType request = null;
            GetDescriptionTemplatesResponseType response = null;
            try
            {
                // ReturnAll is the only detail level requested; Version, DetailLevel and
                // CategoryID are all set before the request is attached to myResponse.
                request = new GetDescriptionTemplatesRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[1] { DetailLevelCodeType.ReturnAll },
                    //To Get All Themes
                    CategoryID = categoryID
                };
                myResponse.ApiRequest = request;

                eBayAPIInterfaceService myApiService = PrepareCall(eBayAPICallName.GetDescriptionTemplates.ToString(), eBaySiteId);

                int attempts = 0;
                string errorString = null;
                bool hasTryRefreshToken = false;
                using (myApiService)
                {
                    // Same loop as in GeteBayDetails: one counted attempt, at most one extra try
                    // after an expired-token refresh, and an immediate stop on the usage-limit
                    // message.
                    while (attempts < 1)
                    {
                        attempts++;
                        try
                        {
                            response = myApiService.GetDescriptionTemplates(request);
                            break; //If Call is Successful for some categories then break out from the while loop
                        }
                        catch (Exception ex)
                        {
                            // Only the first expired-token failure triggers a refresh; a second
                            // one falls through and is recorded like any other error.
                            if (!hasTryRefreshToken && (ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower())))
                            {
                                RefreshAccessToken(true);
                                attempts--;
                                hasTryRefreshToken = true;
                                continue;
                            }
                            errorString = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }
                            //Pause for a while, for the transient errors
                            Thread.Sleep(1000);
                        }
                    }
                }

                if (response != null)
                {
                    myResponse.ApiResponse = response;

                    ProcessApiResponse(myResponse);
                    string xmlFile = GetXMLLogFileName(eBaySiteId, response.GetType().Name, myResponse.IsSuccessful());

                    LogManager.LogAPICalls("Ended eBay API Call...");
                    LogManager.LogApiCallAsXML<GetDescriptionTemplatesRequestType>(request, xmlFile);
                    LogManager.LogApiCallAsXML<GetDescriptionTemplatesResponseType>(response, xmlFile);
                }
                else
                {
                    myResponse.AddErrorMessage(errorString);

                    LogManager.LogAPICalls("Started eBay API Call...");
                    string xmlFile = GetXMLLogFileName(eBaySiteId, request.GetType().Name, false);
                    LogManager.LogApiCallAsXML<GetDescriptionTemplatesRequestType>(request, xmlFile, errorString);
                }
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    LogManager.LogAPICalls("Ended eBay API Call...");
                    string xmlFile = GetXMLLogFileName(eBaySiteId, response.GetType().Name, myResponse.IsSuccessful()); //File name should be same as it is being done in SOP
                    // This catch passes ex.Message along with the response when logging it.
                    LogManager.LogApiCallAsXML<GetDescriptionTemplatesResponseType>(response, xmlFile, ex.Message);
                }
                else if (request != null)
                {
                    LogManager.LogAPICalls("Started eBay API Call...");
                    string xmlFile = GetXMLLogFileName(eBaySiteId, request.GetType().Name, false);
                    LogManager.LogApiCallAsXML<GetDescriptionTemplatesRequestType>(request, xmlFile, ex.Message);
                }
                //Add the exception with source
                myResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.ApiReq.ToString();
                throw;
            }
            finally
            {
                //Calculate the execution time and assign to responseObj 
                System.TimeSpan executionTimeSpan = StopWatchType.Stop(stopWacthId);
                myResponse.PerformanceDataObject.TotalExecutionTimeInMS = executionTimeSpan.TotalMilliseconds;
                LogManager.LogAPICalls(String.Format("Call {0} took {1}.", methodName, executionTimeSpan.TotalSeconds.ToString() + " secs"));

                LogManager.LogAPICalls(String.Format("Method End executing: {0}.", methodName));
            }

            return myResponse;
        }

       /// <summary>
        /// This method returns the GetCategories version of the categories on 
        /// </summary> 
        /// <param name="eBaySiteId"></param>
        /// <returns>categories</returns>
        public MyApiResponseType GetCategoriesVersion(SiteCodeType eBaySiteId)
        {
            // Passing true for onlyVersionInfo makes GetCategories leave DetailLevel unset, and
            // the null categoryParent leaves CategoryParent null.
            return GetCategories(eBaySiteId, null, true);
        }

        public MyApiResponseType GetCategoriesAsync(SiteCodeType eBaySiteId, string[] categoryParent = null, bool onlyVersionInfo = false)
        {

            // Runs on the calling thread and returns exactly what GetCategories returns for the
            // same arguments.
            return GetCategories(eBaySiteId, categoryParent, onlyVersionInfo);
        }

        /// <summary>
        /// This method returns the GetCategories of the categories on 
        /// </summary> 
        /// <param name="eBaySiteId"></param>
        /// <returns>categories</returns>
        public MyApiResponseType GetCategories(SiteCodeType eBaySiteId, string[] categoryParent = null, bool onlyVersionInfo = false)
        {
            // siteID keeps the site as passed, because eBaySiteId may be switched from eBayMotors
            // to US below; siteID names the log file on success.
            SiteCodeType siteID = eBaySiteId;
            MyApiResponseType myResponse = new MyApiResponseType();
            //Assign the objectType
            myResponse.PerformanceDataObject.EntityName = EntityNameEnum.EBayCategory;
            myResponse.AddInput("eBaySiteId", eBaySiteId.ToString());
            // The optional parent array is turned into one CSV string by
            // UtilsType.StringArrayToCSV before being recorded.
            myResponse.AddInput("categoryParent", Common.UtilsType.StringArrayToCSV(categoryParent, true, true));
            myResponse.AddInput("onlyVersionInfo", onlyVersionInfo.ToString());

            string methodName = MethodBase.GetCurrentMethod().Name;
            int stopWacthId = StopWatchType.Start();
            LogManager.LogDebug(string.Format("Method Start executing: {0}.", methodName));

            GetCategoriesRequestType request = null;
            GetCategoriesResponseType response = null;
            try
            {
                request = new GetCategoriesRequestType();
                request.Version = eBayAPIVersion;
                request.CategoryParent = categoryParent;

                // ReturnAll is set only for full requests; with onlyVersionInfo true the request
                // goes out without any DetailLevel.
                if (!onlyVersionInfo)
                {
                    request.DetailLevel = new DetailLevelCodeType[1] { DetailLevelCodeType.ReturnAll };
                }

                //This site id is for eBayMotors
                if (eBaySiteId == SiteCodeType.eBayMotors)
                {
                    // For eBayMotors the request names the Motors category site through its
                    // numeric id, read before eBaySiteId is switched, while the call itself is
                    // prepared for US.
                    request.CategorySiteID = Convert.ToString(GetNumericSiteId(eBaySiteId));
                    eBaySiteId = SiteCodeType.US;
                }
                // ViewAllNodes is always true here; setting its Specified flag is what makes the
                // serialized request include the value.
                request.ViewAllNodes = true;
                request.ViewAllNodesSpecified = true;

                myResponse.ApiRequest = request;

                // eBaySiteId here is already US for a Motors request, so the service is prepared
                // for the US site.
                eBayAPIInterfaceService myApiService = PrepareCall(eBayAPICallName.GetCategories.ToString(), eBaySiteId);

                int attempts = 0;
                string errorString = null;
                bool hasTryRefreshToken = false;
                using (myApiService)
                {
                    while (attempts < 1)
                    {
                        attempts++;
                        try
                        {
                            response = myApiService.GetCategories(request);

                            break; //If Call is Successful for some categories then break out from the while loop
                        }
                        catch (Exception ex)
                        {
                            if (!hasTryRefreshToken && (ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower())))
                            {
                                RefreshAccessToken(true);
                                attempts--;
                                hasTryRefreshToken = true;
                                continue;
                            }
                            errorString = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }
                            //Pause for a while, for the transient errors
                            Thread.Sleep(1000);
                        }
                    }
                }

                if (response != null)
                {
                    myResponse.ApiResponse = response;
                    ProcessApiResponse(myResponse);
                    // The success path names its log file with siteID, so a Motors call is filed
                    // under eBayMotors; the failure and exception paths below use eBaySiteId,
                    // which is US once the switch above has run.
                    string xmlFile = GetXMLLogFileName(siteID, response.GetType().Name, myResponse.IsSuccessful());

                    LogManager.LogAPICalls("Ended eBay API Call...");
                    LogManager.LogApiCallAsXML<GetCategoriesRequestType>(request, xmlFile);
                    LogManager.LogApiCallAsXML<GetCategoriesResponseType>(response, xmlFile);
                }
                else
                {
                    myResponse.AddErrorMessage(errorString);

                    LogManager.LogAPICalls("Started eBay API Call...");
                    string xmlFile = GetXMLLogFileName(eBaySiteId, request.GetType().Name, false);
                    LogManager.LogApiCallAsXML<GetCategoriesRequestType>(request, xmlFile, errorString);
                }
            }
            catch (Exception ex)
            {
                // If the exception came before the Motors switch, eBaySiteId still holds the
                // original site in these file names.
                if (response != null)
                {
                    LogManager.LogAPICalls("Ended eBay API Call...");
                    string xmlFile = GetXMLLogFileName(eBaySiteId, response.GetType().Name, myResponse.IsSuccessful()); //File name should be same as it is being done in SOP
                    LogManager.LogApiCallAsXML<GetCategoriesResponseType>(response, xmlFile, ex.Message);
                }
                else if (request != null)
                {
                    LogManager.LogAPICalls("Started eBay API Call...");
                    string xmlFile = GetXMLLogFileName(eBaySiteId, request.GetType().Name, false);
                    LogManager.LogApiCallAsXML<GetCategoriesRequestType>(request, xmlFile, ex.Message);
                }
                //Add the exception with source
                myResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.ApiReq.ToString();
                throw;
            }
            finally
            {
                //Calculate the execution time and assign to responseObj 
                System.TimeSpan executionTimeSpan = StopWatchType.Stop(stopWacthId);
                myResponse.PerformanceDataObject.TotalExecutionTimeInMS = executionTimeSpan.TotalMilliseconds;
                LogManager.LogAPICalls(String.Format("Call {0} took {1}.", methodName, executionTimeSpan.TotalSeconds.ToString() + " secs"));

                LogManager.LogAPICalls(String.Format("Method End executing: {0}.", methodName));
            }

            return myResponse;
        }

        /// <summary>
        /// Fetches category features for a site, optionally narrowed to one categoryID, with the
        /// caller choosing ViewAllNodes; the call sequence matches the other methods here.
        /// </summary>
        public MyApiResponseType GetCategoryFeatures(SiteCodeType eBaySiteId, string categoryID = null, bool viewAllNodes = true)
        {
            MyApiResponseType myResponse = new MyApiResponseType();
            //Assign the objectType
            myResponse.PerformanceDataObject.EntityName = EntityNameEnum.EBayCategoryFeatures;
            myResponse.AddInput("eBaySiteId", eBaySiteId.ToString());
            myResponse.AddInput("categoryID", categoryID);
            myResponse.AddInput("viewAllNodes", viewAllNodes.ToString());

            string methodName = MethodBase.GetCurrentMethod().Name;
            int stopWacthId = StopWatchType.Start();
            LogManager.LogDebug(string.Format("Method Start executing: {0}.", methodName));

            GetCategoryFeaturesRequestType request = null;
            GetCategoryFeaturesResponseType response = null;
            try
            {
                // ViewAllNodesSpecified is always true, so a false viewAllNodes is still sent
                // rather than omitted.
                request = new GetCategoryFeaturesRequestType
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[1] { DetailLevelCodeType.ReturnAll },
                    CategoryID = categoryID,
                    ViewAllNodes = viewAllNodes,
                    ViewAllNodesSpecified = true
                };
                myResponse.ApiRequest = request;

                // There is no eBayMotors handling in this method, so the site goes to PrepareCall
                // unchanged.
                eBayAPIInterfaceService myApiService = PrepareCall(eBayAPICallName.GetCategoryFeatures.ToString(), eBaySiteId);

                int attempts = 0;
                string errorString = null;
                bool hasTryRefreshToken = false;
                using (myApiService)
                {
                    // Same one-attempt loop with a single token refresh as the other calls in this
                    // file.
                    while (attempts < 1)
                    {
                        attempts++;
                        try
                        {
                            response = myApiService.GetCategoryFeatures(request);
                            break; //If Call is Successful for some categories then break out from the while loop
                        }
                        catch (Exception ex)
                        {
                            if (!hasTryRefreshToken && (ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower())))
                            {
                                RefreshAccessToken(true);
                                attempts--;
                                hasTryRefreshToken = true;
                                continue;
                            }
                            errorString = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }
                            //Pause for a while, for the transient errors
                            Thread.Sleep(1000);
                        }
                    }
                }

                if (response != null)
                {
                    myResponse.ApiResponse = response;

                    ProcessApiResponse(myResponse);
                    string xmlFile = GetXMLLogFileName(eBaySiteId, response.GetType().Name, myResponse.IsSuccessful());

                    LogManager.LogAPICalls("Ended eBay API Call...");
                    LogManager.LogApiCallAsXML<GetCategoryFeaturesRequestType>(request, xmlFile);
                    LogManager.LogApiCallAsXML<GetCategoryFeaturesResponseType>(response, xmlFile);
                }
                else
                {
                    myResponse.AddErrorMessage(errorString);

                    LogManager.LogAPICalls("Started eBay API Call...");
                    string xmlFile = GetXMLLogFileName(eBaySiteId, request.GetType().Name, false);
                    LogManager.LogApiCallAsXML<GetCategoryFeaturesRequestType>(request, xmlFile, errorString);
                }
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    LogManager.LogAPICalls("Ended eBay API Call...");
                    string xmlFile = GetXMLLogFileName(eBaySiteId, response.GetType().Name, myResponse.IsSuccessful()); //File name should be same as it is being done in SOP
                    LogManager.LogApiCallAsXML<GetCategoryFeaturesResponseType>(response, xmlFile, ex.Message);
                }
                else if (request != null)
                {
                    LogManager.LogAPICalls("Started eBay API Call...");
                    string xmlFile = GetXMLLogFileName(eBaySiteId, request.GetType().Name, false);
                    LogManager.LogApiCallAsXML<GetCategoryFeaturesRequestType>(request, xmlFile, ex.Message);
                }
                //Add the exception with source
                myResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.ApiReq.ToString();
                throw;
            }
            finally
            {
                //Calculate the execution time 
                System.TimeSpan executionTimeSpan = StopWatchType.Stop(stopWacthId);
                // Here the elapsed time goes only to the log; unlike the other calls in this file,
                // TotalExecutionTimeInMS is not set on the response.
                LogManager.LogAPICalls(String.Format("Call {0} took {1}.", methodName, executionTimeSpan.TotalSeconds.ToString() + " secs"));

                LogManager.LogAPICalls(String.Format("Method End executing: {0}.", methodName));
            }

            return myResponse;
        }

        /// <summary>
        /// Get the categories for a given site
        /// </summary>
        /// <param name="eBaySiteId"></param>
        /// <returns></returns>
        public CategoryTree GetCategories(SiteCodeType eBaySiteId)
        {
            // A call with only a site binds to this overload rather than the three-parameter
            // GetCategories, because C# prefers the candidate that needs no default arguments. The
            // site's default tree id is looked up first and the tree is fetched only when an id
            // came back.
            BaseCategoryTree baseCategoryTree = GetDefaultCategoryTreeId(eBaySiteId);
            CategoryTree categoryTree = null;
            // A null CategoryTreeId returns null without a second request.
            if (baseCategoryTree.CategoryTreeId != null)
            {
                categoryTree = GetCategoryTree(baseCategoryTree.CategoryTreeId);
            }
            return categoryTree;
        }

        /// <summary>
        /// Fetches aspects either all or specific based on parameter for the given category
        /// </summary>
        /// <param name="eBaySiteId"></param>
        /// <param name="leafCategoryId"></param>
        /// <returns></returns>
        public AspectMetadata GetCategorySpecifics(SiteCodeType eBaySiteId, string leafCategoryId)
        {

            // Same two steps as the CategoryTree overload: resolve the site's default tree id,
            // then ask for the aspects of leafCategoryId in that tree; a null id yields null.
            BaseCategoryTree baseCategoryTree = GetDefaultCategoryTreeId(eBaySiteId);
            AspectMetadata aspectMetadata = null;
            if (baseCategoryTree.CategoryTreeId != null)
            {
                // leafCategoryId is passed through unchecked as the first argument, with the tree
                // id second.
                aspectMetadata = GetItemAspectsForCategory(leafCategoryId, baseCategoryTree.CategoryTreeId);
            }
            return aspectMetadata;
        }

        /// <summary>
        /// Fetching all cateogory mapping where sellerdefined category id is mapped to eBay category id
        /// </summary>
        /// <param name="eBaySiteId"></param>
        /// <returns></returns>
        public MyApiResponseType GetCategoryMappingsAsync(SiteCodeType eBaySiteId)
        {
            // Runs on the calling thread and returns exactly what GetCategoryMappings returns.
            return GetCategoryMappings(eBaySiteId);
        }

        /// <summary>
        /// Fetches the category mappings with ReturnAll, using the same single-attempt,
        /// token-refresh, logging and timing sequence as the other calls here.
        /// </summary>
        public MyApiResponseType GetCategoryMappings(SiteCodeType eBaySiteId)
        {
            MyApiResponseType myResponse = new MyApiResponseType();

            myResponse.PerformanceDataObject.EntityName = EntityNameEnum.EBayCategoryMapping;
            // The site input is recorded on PerformanceDataObject directly rather than through
            // myResponse.AddInput as the other methods do.
            myResponse.PerformanceDataObject.AddInput("SiteId", eBaySiteId.ToString());


            string methodName = MethodBase.GetCurrentMethod().Name;
            int stopWacthId = StopWatchType.Start();

            LogManager.LogDebug(string.Format("Method Start executing: {0}.", methodName));

            GetCategoryMappingsRequestType request = null;
            GetCategoryMappingsResponseType response = null;
            try
            {
                // Only Version and DetailLevel are set on the request; the site is given only to
                // PrepareCall.
                request = new GetCategoryMappingsRequestType()
                {
                    Version = eBayAPIVersion,
                    DetailLevel = new DetailLevelCodeType[1] { DetailLevelCodeType.ReturnAll }
                };

                myResponse.ApiRequest = request;


                eBayAPIInterfaceService myApiService = PrepareCall(eBayAPICallName.GetCategoryMappings.ToString(), eBaySiteId);

                int attempts = 0;
                string errorString = null;
                bool hasTryRefreshToken = false;
                using (myApiService)
                {
                    while (attempts < 1)
                    {
                        attempts++;
                        try
                        {
                            response = myApiService.GetCategoryMappings(request);

                            break; //If Call is Successful for some categories then break out from the while loop
                        }
                        catch (Exception ex)
                        {
                            // As in the other loops, a second expired-token failure is not
                            // refreshed again and is kept in errorString.
                            if (!hasTryRefreshToken && (ex.Message.ToLower().Equals(ExpiredIAFToken.ToLower())))
                            {
                                RefreshAccessToken(true);
                                attempts--;
                                hasTryRefreshToken = true;
                                continue;
                            }
                            errorString = ex.Message;
                            if (ex.Message.ToLower().Equals(API_CALL_USAGE_LIMIT_REACHED.ToLower()))
                            {
                                break;
                            }
                            //Pause for a while, for the transient errors
                            Thread.Sleep(1000);
                        }
                    }
                }

                if (response != null)
                {
                    myResponse.ApiResponse = response;
                    ProcessApiResponse(myResponse);
                    string xmlFile = GetXMLLogFileName(eBaySiteId, response.GetType().Name, myResponse.IsSuccessful());

                    LogManager.LogAPICalls("Ended eBay API Call...");
                    // The type arguments are inferred from request and response here, giving the
                    // same typed calls as the explicit forms elsewhere.
                    LogManager.LogApiCallAsXML(request, xmlFile);
                    LogManager.LogApiCallAsXML(response, xmlFile);

                }
                else
                {
                    // errorString is null here if the service returned null without throwing.
                    myResponse.AddErrorMessage(errorString);

                    LogManager.LogAPICalls("Started eBay API Call...");
                    string xmlFile = GetXMLLogFileName(eBaySiteId, request.GetType().Name, false);
                    LogManager.LogApiCallAsXML<GetCategoryMappingsRequestType>(request, xmlFile, errorString);
                }
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    LogManager.LogAPICalls("Ended eBay API Call...");
                    string xmlFile = GetXMLLogFileName(eBaySiteId, response.GetType().Name, myResponse.IsSuccessful());
                    // Both objects in this catch are logged with ex.Message attached.
                    LogManager.LogApiCallAsXML(response, xmlFile, ex.Message);

                }
                else if (request != null)
                {
                    LogManager.LogAPICalls("Started eBay API Call...");
                    string xmlFile = GetXMLLogFileName(eBaySiteId, request.GetType().Name, false);
                    LogManager.LogApiCallAsXML(request, xmlFile, ex.Message);

                }

                myResponse.AddExceptionMessage(ex);
                ex.Source = MessageSource.ApiReq.ToString();
                throw;
            }
            finally
            {
                System.TimeSpan executionTimeSpan = StopWatchType.Stop(stopWacthId);
                // Timing is stored and logged on every path, as in GeteBayDetails.
                myResponse.PerformanceDataObject.TotalExecutionTimeInMS = executionTimeSpan.TotalMilliseconds;
                LogManager.LogAPICalls(String.Format("Call {0} took {1}.", methodName, executionTimeSpan.TotalSeconds.ToString() + " secs"));
                LogManager.LogAPICalls(String.Format("Method End executing: {0}.", methodName));
            }

            return myResponse;
        }
    }
}
