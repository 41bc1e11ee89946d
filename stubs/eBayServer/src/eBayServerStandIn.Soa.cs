// Stand-in for eBay's SOA services that eBayAPIManagerType calls: the catalog (ProductService:
// findProducts, findCompatibilitiesBySpecification, getProductDetails), its metadata
// (ProductMetadataService: the compatibility search data version, names and values, the product
// search names) and the seller's business policies (SellerProfilesManagementService:
// getSellerProfiles), on the catalog and users of the data file. The catalog's proxy responses
// carry no payload, so those calls answer whether eBay takes the request: a product, category or
// property name the catalog lacks fails.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using PM = eBayAPIManager.ProductMetadataService;
using PS = eBayAPIManager.ProductService;
using SP = eBayAPIManager.SellerProfilesManagementService;

namespace eBayServer
{
    public partial class eBayServerStandIn
    {
        /// <summary>
        /// Checks the application name (X-EBAY-SOA-SECURITY-APPNAME) when sent, and finds the
        /// user by the token (X-EBAY-SOA-SECURITY-IAFTOKEN or -TOKEN) when sent; a call must carry
        /// one of them.
        /// </summary>
        private void PrepareSoaCall(CallContextType call, HttpListenerRequest request)
        {
            string appName = request.Headers["X-EBAY-SOA-SECURITY-APPNAME"];
            string token = request.Headers["X-EBAY-SOA-SECURITY-IAFTOKEN"] ?? request.Headers["X-EBAY-SOA-SECURITY-TOKEN"];
            if ((appName == null && token == null) || (appName != null && appName != Data.Application.AppId))
            {
                throw new eBayErrorException("11002", "Authentication failed : Invalid Application: " + appName);
            }
            if (token != null)
            {
                call.User = Authenticate(token);
            }
        }

        /// <summary>
        /// Sets a SOA response's ack, and with a failure its errorMessage (the services' ErrorData
        /// types differ by namespace only, so by their member names).
        /// </summary>
        private static void AcknowledgeSoa(object response, eBayErrorException failure)
        {
            Type type = response.GetType();
            PropertyInfo ack = type.GetProperty("ack");
            ack.SetValue(response, Enum.Parse(ack.PropertyType, failure == null ? "Success" : "Failure"));
            type.GetProperty("ackSpecified").SetValue(response, true);
            if (failure == null)
            {
                return;
            }

            PropertyInfo errorMessage = type.GetProperty("errorMessage");
            Type errorType = errorMessage.PropertyType.GetElementType();
            object error = Activator.CreateInstance(errorType);
            errorType.GetProperty("message").SetValue(error, failure.Message);
            errorType.GetProperty("severity").SetValue(error, Enum.Parse(errorType.GetProperty("severity").PropertyType, "Error"));
            errorType.GetProperty("severitySpecified").SetValue(error, true);
            Array errors = Array.CreateInstance(errorType, 1);
            errors.SetValue(error, 0);
            errorMessage.SetValue(response, errors);
        }

        #region ProductService

        /// <summary>
        /// Each search needs keywords, a category or a filter; its category must hold products and
        /// its filters must name their properties.
        /// </summary>
        private PS.FindProductsResponse findProducts(PS.FindProductsRequest request, CallContextType call)
        {
            foreach (PS.ProductRequest search in request.productSearch ?? new PS.ProductRequest[0])
            {
                if (string.IsNullOrWhiteSpace(search.keywords) && search.categoryId == null && search.propertyFilter == null)
                {
                    throw new eBayErrorException("3", "Search " + search.invocationId + " needs keywords, a category or a property filter.");
                }

                List<CatalogProductDataType> products = Data.Products.Where(product => search.categoryId == null || product.CategoryID == search.categoryId).ToList();
                if (products.Count == 0)
                {
                    throw new eBayErrorException("1", "The category " + search.categoryId + " has no catalog.");
                }
                CheckPropertyNames(search.propertyFilter, products.SelectMany(product => product.Properties));
            }

            return new PS.FindProductsResponse();
        }

        /// <summary>
        /// The category must have compatibility data and the specification must name its
        /// properties.
        /// </summary>
        private PS.FindCompatibilitiesBySpecificationResponse findCompatibilitiesBySpecification(PS.FindCompatibilitiesBySpecificationRequest request, CallContextType call)
        {
            CheckPropertyNames(request.specification, FindCompatibilities(request.categoryId).SelectMany(compatibility => compatibility.Properties));
            return new PS.FindCompatibilitiesBySpecificationResponse();
        }

        private PS.GetProductDetailsResponse getProductDetails(PS.GetProductDetailsRequest request, CallContextType call)
        {
            foreach (PS.ProductDetailsRequestType detailsRequest in request.productDetailsRequest ?? new PS.ProductDetailsRequestType[0])
            {
                string ePID = detailsRequest.productIdentifier?.ePID;
                if (!Data.Products.Any(product => product.ePID == ePID))
                {
                    throw new eBayErrorException("2", "There is no product with the ePID " + ePID + ".");
                }
            }

            return new PS.GetProductDetailsResponse();
        }

        private static void CheckPropertyNames(PS.PropertyValue[] properties, IEnumerable<eBayAPIManager.ebaySvc.NameValuePairType> known)
        {
            HashSet<string> knownNames = new HashSet<string>(known.Select(property => property.Name));
            foreach (PS.PropertyValue property in properties ?? new PS.PropertyValue[0])
            {
                if (!knownNames.Contains(property.propertyName))
                {
                    throw new eBayErrorException("4", "The property " + property.propertyName + " is not one of the category's.");
                }
            }
        }

        #endregion

        #region ProductMetadataService

        private PM.GetProductSearchDataVersionResponse getCompatibilitySearchDataVersion(PM.GetProductSearchDataVersionRequest request, CallContextType call)
        {
            FindCompatibilities(request.categoryId);
            return new PM.GetProductSearchDataVersionResponse();
        }

        private PM.GetProductSearchNamesResponse getCompatibilitySearchNames(PM.GetCompatibilitySearchNamesRequest request, CallContextType call)
        {
            FindCompatibilities(request.categoryId);
            return new PM.GetProductSearchNamesResponse();
        }

        /// <summary>
        /// The category must have compatibility data with the property names asked for.
        /// </summary>
        private PM.GetCompatibilitySearchValuesBulkResponse getCompatibilitySearchValuesBulk(PM.GetProductSearchValuesBulkRequest request, CallContextType call)
        {
            HashSet<string> names = new HashSet<string>(FindCompatibilities(request.categoryId).SelectMany(compatibility => compatibility.Properties).Select(property => property.Name));
            string unknownName = (request.propertyName ?? new string[0]).FirstOrDefault(name => !names.Contains(name));
            if (unknownName != null)
            {
                throw new eBayErrorException("4", "The property " + unknownName + " is not one of the category's.");
            }

            return new PM.GetCompatibilitySearchValuesBulkResponse();
        }

        private PM.GetProductSearchNamesResponse getProductSearchNames(PM.GetProductSearchNamesRequest request, CallContextType call)
        {
            if (!Data.Products.Any(product => product.CategoryID == request.categoryId))
            {
                throw new eBayErrorException("1", "The category " + request.categoryId + " has no catalog.");
            }

            return new PM.GetProductSearchNamesResponse();
        }

        private List<CompatibilityDataType> FindCompatibilities(string categoryID)
        {
            List<CompatibilityDataType> compatibilities = Data.Compatibilities.Where(compatibility => compatibility.CategoryID == categoryID).ToList();
            if (compatibilities.Count == 0)
            {
                throw new eBayErrorException("1", "The category " + categoryID + " has no compatibility data.");
            }

            return compatibilities;
        }

        #endregion

        /// <summary>
        /// The caller's business policies, those named in profileId when any are.
        /// </summary>
        private SP.GetSellerProfilesResponse getSellerProfiles(SP.GetSellerProfilesRequest request, CallContextType call)
        {
            if (call.User == null)
            {
                throw new eBayErrorException("11001", "Authentication failed : the call carries no token.");
            }

            SP.GetSellerProfilesResponse profiles = call.User.SellerProfiles ?? new SP.GetSellerProfilesResponse();
            bool IsAskedFor(long profileId) => request.profileId == null || request.profileId.Contains(profileId);
            return new SP.GetSellerProfilesResponse
            {
                paymentProfileList = profiles.paymentProfileList?.Where(profile => IsAskedFor(profile.profileId)).ToArray(),
                returnPolicyProfileList = profiles.returnPolicyProfileList?.Where(profile => IsAskedFor(profile.profileId)).ToArray(),
                shippingPolicyProfile = profiles.shippingPolicyProfile?.Where(profile => IsAskedFor(profile.profileId)).ToArray()
            };
        }
    }
}
