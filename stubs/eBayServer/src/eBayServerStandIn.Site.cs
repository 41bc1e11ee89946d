// Stand-in for the Trading API's calls about eBay itself: official time, site details, description
// templates, the seller's shipping discount profiles and the category calls, answered from the
// data file. GetCategories, GetCategoryMappings and GetSuggestedCategories check their input only:
// their proxy response types carry no payload to answer with.
using System.Collections.Generic;
using System.Linq;
using eBayAPIManager.ebaySvc;

namespace eBayServer
{
    public partial class eBayServerStandIn
    {
        private GeteBayOfficialTimeResponseType GeteBayOfficialTime(GeteBayOfficialTimeRequestType request, CallContextType call)
        {
            return new GeteBayOfficialTimeResponseType();
        }

        /// <summary>
        /// The sections named in DetailName, or all of them when none is named.
        /// </summary>
        private GeteBayDetailsResponseType GeteBayDetails(GeteBayDetailsRequestType request, CallContextType call)
        {
            GeteBayDetailsResponseType details = call.Site.eBayDetails ?? new GeteBayDetailsResponseType();
            bool IsAskedFor(DetailNameCodeType detailName) => request.DetailName == null || request.DetailName.Length == 0 || request.DetailName.Contains(detailName);
            return new GeteBayDetailsResponseType
            {
                ShippingServiceDetails = IsAskedFor(DetailNameCodeType.ShippingServiceDetails) ? details.ShippingServiceDetails : null,
                ReturnPolicyDetails = IsAskedFor(DetailNameCodeType.ReturnPolicyDetails) ? details.ReturnPolicyDetails : null
            };
        }

        private GetDescriptionTemplatesResponseType GetDescriptionTemplates(GetDescriptionTemplatesRequestType request, CallContextType call)
        {
            if (request.CategoryID != null)
            {
                FindCategory(call.Site, request.CategoryID, "CategoryID");
            }

            GetDescriptionTemplatesResponseType templates = call.Site.DescriptionTemplates ?? new GetDescriptionTemplatesResponseType();
            return new GetDescriptionTemplatesResponseType { DescriptionTemplate = templates.DescriptionTemplate, ThemeGroup = templates.ThemeGroup };
        }

        private GetShippingDiscountProfilesResponseType GetShippingDiscountProfiles(GetShippingDiscountProfilesRequestType request, CallContextType call)
        {
            GetShippingDiscountProfilesResponseType profiles = call.User.ShippingDiscountProfiles ?? new GetShippingDiscountProfilesResponseType();
            return new GetShippingDiscountProfilesResponseType { FlatShippingDiscount = profiles.FlatShippingDiscount, CalculatedShippingDiscount = profiles.CalculatedShippingDiscount };
        }

        /// <summary>
        /// The categories of CategorySiteID's site (eBay Motors' are asked for this way on the US
        /// site), below the CategoryParent ones when given.
        /// </summary>
        private GetCategoriesResponseType GetCategories(GetCategoriesRequestType request, CallContextType call)
        {
            SiteDataType site = call.Site;
            if (request.CategorySiteID != null)
            {
                site = Data.Sites.FirstOrDefault(candidate => candidate.ID.ToString() == request.CategorySiteID)
                    ?? throw eBayErrorException.InvalidInput("CategorySiteID");
            }
            foreach (string parentID in request.CategoryParent ?? new string[0])
            {
                FindCategory(site, parentID, "CategoryParent");
            }

            return new GetCategoriesResponseType();
        }

        /// <summary>
        /// The features that the asked-for categories set, with the site's defaults and feature
        /// definitions. Asked for are the CategoryID one and those below it (all categories without
        /// one); without ViewAllNodes only the leaf categories among them.
        /// </summary>
        private GetCategoryFeaturesResponseType GetCategoryFeatures(GetCategoryFeaturesRequestType request, CallContextType call)
        {
            IEnumerable<CategoryDataType> categories = call.Site.Categories;
            if (request.CategoryID != null)
            {
                categories = SelfAndDescendants(call.Site, FindCategory(call.Site, request.CategoryID, "CategoryID"));
            }
            if (request.ViewAllNodesSpecified && !request.ViewAllNodes)
            {
                categories = categories.Where(category => category.LeafCategory);
            }

            HashSet<string> categoryIDs = new HashSet<string>(categories.Select(category => category.CategoryID));
            GetCategoryFeaturesResponseType features = call.Site.CategoryFeatures ?? new GetCategoryFeaturesResponseType();
            return new GetCategoryFeaturesResponseType
            {
                Category = (features.Category ?? new CategoryFeatureType[0]).Where(feature => categoryIDs.Contains(feature.CategoryID)).ToArray(),
                SiteDefaults = features.SiteDefaults,
                FeatureDefinitions = features.FeatureDefinitions
            };
        }

        private GetCategoryMappingsResponseType GetCategoryMappings(GetCategoryMappingsRequestType request, CallContextType call)
        {
            return new GetCategoryMappingsResponseType();
        }

        private GetSuggestedCategoriesResponseType GetSuggestedCategories(GetSuggestedCategoriesRequestType request, CallContextType call)
        {
            if (string.IsNullOrWhiteSpace(request.Query))
            {
                throw eBayErrorException.InvalidInput("Query");
            }

            return new GetSuggestedCategoriesResponseType();
        }

        private static CategoryDataType FindCategory(SiteDataType site, string categoryID, string tag)
        {
            return site.Categories.FirstOrDefault(category => category.CategoryID == categoryID)
                ?? throw new eBayErrorException("107", "The category " + categoryID + " given in <" + tag + "> is not valid.", categoryID);
        }

        private static IEnumerable<CategoryDataType> SelfAndDescendants(SiteDataType site, CategoryDataType category)
        {
            yield return category;
            foreach (CategoryDataType child in site.Categories.Where(candidate => candidate.CategoryParentID == category.CategoryID))
            {
                foreach (CategoryDataType descendant in SelfAndDescendants(site, child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
