/*
 * Flattens one eBay API ItemType into an eBayListingDOType for storage. CreateListingDO copies
 * scalar fields when their Specified flag is set or their object is non-null, and turns arrays
 * into delimited strings. It calls the supplied IDatabaseManager for a UUID fallback, three
 * seller-profile lookups and a storage-location lookup. It finishes by calling
 * FillInListingDetails and FillInListingStatus, which copy the ListingDetails and SellingStatus
 * sections into the same object.
 */
using System;
using System.Linq;
using System.Text;
using DataObject;
using eBayAPIManager.ebaySvc;
using Common;

namespace DatabaseManager
{
    public static class EBayListingBuilderType
    {
        /// <summary>
        /// timeRequestProcessed becomes DateLastRefreshed unchanged. productId only decides whether
        /// DateLastModifiedByWL is stamped. DbManager is used for the UUID fallback, the payment,
        /// return and shipping profile lookups, and FindOrCreateStorageLocationID, so it must be
        /// usable whenever those branches run.
        /// </summary>
        internal static eBayListingDOType CreateListingDO(ItemType item, DateTime? timeRequestProcessed, long? productId
            , IDatabaseManager DbManager)
        {
            eBayListingDOType dataObj = new eBayListingDOType();
            dataObj.DateLastRefreshed = timeRequestProcessed;
            dataObj.eBayItemID = item.ItemID;
            // An item without a UUID gets one from BLManagerXXX.GetUnusedUUID, so the data object
            // always leaves here with a UUID value assigned.
            if (!string.IsNullOrWhiteSpace(item.UUID))
            {
                dataObj.UUID = item.UUID;
            }
            else
            {
                dataObj.UUID = BLManagerXXX.GetUnusedUUID(DbManager);
            }
            // A seller-provided title, when non-blank, takes priority over Title.
            if (string.IsNullOrWhiteSpace(item.SellerProvidedTitle))
            {
                dataObj.Title = item.Title;
            }
            else
            {
                dataObj.Title = item.SellerProvidedTitle;
            }
            if (item.Seller != null)
            {
                dataObj.eBayUserID = item.Seller.UserID;
            }
            // Value-type proxy fields come with a companion Specified flag that is false when the
            // response left them out. Checking it keeps the data object's own default instead of
            // copying a meaningless zero or false. The same pattern repeats throughout this
            // method.
            if (item.AutoPaySpecified)
            {
                dataObj.AutoPay = item.AutoPay;
            }
            if (item.BestOfferDetails != null)
            {
                if (item.BestOfferDetails.BestOffer != null)
                {
                    dataObj.BestOfferAmount = item.BestOfferDetails.BestOffer.Value;
                }
                if (item.BestOfferDetails.BestOfferCountSpecified)
                {
                    dataObj.BestOfferCount = item.BestOfferDetails.BestOfferCount;
                }
                // BestOfferEnabled has no Specified guard, so it is copied whenever
                // BestOfferDetails exists.
                dataObj.BestOfferEnabled = item.BestOfferDetails.BestOfferEnabled;
                if (item.BestOfferDetails.BestOfferStatusSpecified)
                {
                    dataObj.BestOfferStatus = item.BestOfferDetails.BestOfferStatus.ToString();
                }
            }
            if (item.BiddingDetails != null && item.BiddingDetails.MaxBid != null)
            {
                dataObj.MaxBid = item.BiddingDetails.MaxBid.Value;
            }
            if (item.BuyerResponsibleForShippingSpecified)
            {
                dataObj.BuyerResponsibleForShipping = item.BuyerResponsibleForShipping;
            }
            if (item.BuyItNowPrice != null)
            {
                dataObj.BuyItNowPrice = item.BuyItNowPrice.Value;
            }
            dataObj.CategoryMappingAllowed = item.CategoryMappingAllowed;

            if (item.ConditionDisplayName != null)
            {
                dataObj.ConditionDisplayName = item.ConditionDisplayName;
            }
            if (item.ConditionIDSpecified)
            {
                dataObj.ConditionID = item.ConditionID;
            }
            // Each descriptor becomes Name=..||Value=..||AdditionalInfo=.., and descriptors are
            // joined with ?|?. Only the first element of Value is kept. For example, (A, [x, y],
            // i1) and (B, null, null) give
            // Name=A||Value=x||AdditionalInfo=i1?|?Name=B||Value=||AdditionalInfo=.
            if (item.ConditionDescriptors != null && item.ConditionDescriptors.ConditionDescriptor != null)
            {
                StringBuilder conditionDescList = new StringBuilder();
                bool isFirst = true;
                foreach (ConditionDescriptorType conditionDesc in item.ConditionDescriptors.ConditionDescriptor)
                {
                    // The separator goes before every descriptor except the first, so there is
                    // none at either end.
                    if (isFirst == false)
                    {
                        conditionDescList.Append("?|?");
                    }
                    string value = string.Empty;
                    if (conditionDesc.Value != null && conditionDesc.Value.Length > 0)
                    {
                        value = conditionDesc.Value[0];
                    }
                    conditionDescList.Append("Name=" + conditionDesc.Name + "||");
                    conditionDescList.Append("Value=" + value + "||");
                    conditionDescList.Append("AdditionalInfo=" + conditionDesc.AdditionalInfo);
                    if (isFirst == true)
                    {
                        isFirst = false;
                    }
                }
                dataObj.ConditionDescriptors = conditionDescList.ToString();
            }
            if (item.CountrySpecified)
            {
                dataObj.Country = item.Country.ToString();
            }
            if (item.CurrencySpecified)
            {
                dataObj.Currency = item.Currency.ToString();
            }
            if (item.DisableBuyerRequirementsSpecified)
            {
                dataObj.DisableBuyerRequirements = item.DisableBuyerRequirements;
            }
            if (item.FreeAddedCategory != null)
            {
                dataObj.FreeAddedCategory_CategoryID = item.FreeAddedCategory.CategoryID;
            }
            if (item.GetItFastSpecified)
            {
                dataObj.GetItFast = item.GetItFast;
            }
            if (item.HitCountSpecified)
            {
                dataObj.HitCount = item.HitCount;
            }
            if (item.IntegratedMerchantCreditCardEnabledSpecified)
            {
                dataObj.IntegratedMerchantCreditCardEnabled = item.IntegratedMerchantCreditCardEnabled;
            }
            if (item.ItemPolicyViolation != null && item.ItemPolicyViolation.PolicyIDSpecified)
            {
                dataObj.ItemPolicyViolation_PolicyID = item.ItemPolicyViolation.PolicyID;
                dataObj.ItemPolicyViolation_PolicyText = item.ItemPolicyViolation.PolicyText;
            }
            if (item.DispatchTimeMaxSpecified)
            {
                dataObj.DispatchTimeMax = item.DispatchTimeMax;
            }
            // The Chinese listing type is stored under the Auction member name. Every other type
            // is stored by its own name.
            if (item.ListingTypeSpecified)
            {
                if (item.ListingType == ListingTypeCodeType.Chinese)
                {
                    dataObj.ListingType = ListingTypeCodeType.Auction.ToString();
                }
                else
                {
                    dataObj.ListingType = item.ListingType.ToString();
                }
            }
            if (item.ListingDuration != null)
            {
                dataObj.ListingDuration = item.ListingDuration;
            }
            if (item.ListingEnhancement != null)
            {
                // Every enhancement name is followed by a comma, including the last. [A, B]
                // becomes A,B, with the trailing comma.
                StringBuilder listingEnhancement = new StringBuilder();
                foreach (ListingEnhancementsCodeType enhancement in item.ListingEnhancement)
                {
                    listingEnhancement.Append(enhancement.ToString());
                    listingEnhancement.Append(",");
                }
                dataObj.ListingEnhancement = listingEnhancement.ToString();
            }
            if (item.ListingSubtype2Specified)
            {
                dataObj.ListingSubtype2 = item.ListingSubtype2.ToString();
            }
            dataObj.Location = item.Location;
            if (item.PaymentMethods != null)
            {
                // The string starts empty, so the length check skips the comma before the first
                // entry. [PayPal, MOCC] becomes PayPal,MOCC. An empty array leaves an empty
                // string, while a null array leaves PaymentMethods unset.
                dataObj.PaymentMethods = string.Empty;
                foreach (BuyerPaymentMethodCodeType paymentMethod in item.PaymentMethods)
                {
                    if (dataObj.PaymentMethods != null && dataObj.PaymentMethods.ToString().Length > 0)
                    {
                        dataObj.PaymentMethods += ",";
                    }
                    dataObj.PaymentMethods += paymentMethod.ToString();
                }
            }
            dataObj.PayPalEmailAddress = item.PayPalEmailAddress;
            if (item.PictureDetails != null)
            {
                dataObj.PictureDetails_GalleryErrorInfo = item.PictureDetails.GalleryErrorInfo;
                if (item.PictureDetails.GalleryStatusSpecified)
                {
                    dataObj.PictureDetails_GalleryStatus = item.PictureDetails.GalleryStatus.ToString();
                }
                if (item.PictureDetails.GalleryTypeSpecified)
                {
                    dataObj.GalleryType = item.PictureDetails.GalleryType.ToString();
                }
                dataObj.GalleryURL = item.PictureDetails.GalleryURL;
                if (item.PictureDetails.PictureSourceSpecified)
                {
                    dataObj.PictureSource = item.PictureDetails.PictureSource.ToString();
                }
            }
            dataObj.PostalCode = item.PostalCode;
            if (item.PrimaryCategory != null)
            {
                dataObj.PrimaryCategoryId = item.PrimaryCategory.CategoryID;
            }
            if (item.PrivateListingSpecified)
            {
                dataObj.PrivateListing = item.PrivateListing;
            }
            if (item.QuantitySpecified)
            {
                dataObj.Quantity = item.Quantity;
            }
            if (item.ReservePrice != null)
            {
                dataObj.ReservePrice = item.ReservePrice.Value;
            }
            if (item.SecondaryCategory != null)
            {
                dataObj.SecondaryCategory_CategoryID = item.SecondaryCategory.CategoryID;
            }
            if (item.ScheduleTimeSpecified)
            {
                dataObj.ScheduleTime = item.ScheduleTime;
            }
            if (item.ShipToLocations != null)
            {
                // Built the same way as PaymentMethods: comma-joined without a trailing comma, an
                // empty string for an empty array, and unset when the source is null.
                dataObj.ShipToLocations = string.Empty;
                foreach (string shipLoc in item.ShipToLocations)
                {
                    if (dataObj.ShipToLocations != null && dataObj.ShipToLocations.ToString().Length > 0)
                    {
                        dataObj.ShipToLocations += ",";
                    }
                    dataObj.ShipToLocations += shipLoc;
                }
            }
            if (item.SiteSpecified)
            {
                // The site is rebuilt from its member name with Enum.Parse. Enum.Parse throws
                // ArgumentException if that name is not a member of SiteCodeType.
                dataObj.Site = (SiteCodeType)Enum.Parse(typeof(SiteCodeType), item.Site.ToString());
            }
            if (item.StartPrice != null)
            {
                dataObj.StartPrice = item.StartPrice.Value;
            }
            if (item.Storefront != null)
            {
                dataObj.Storefront_StoreCategory2ID = item.Storefront.StoreCategory2ID;
                dataObj.Storefront_StoreCategoryID = item.Storefront.StoreCategoryID;
                dataObj.Storefront_StoreURL = item.Storefront.StoreURL;
            }
            if (item.TotalQuestionCountSpecified)
            {
                dataObj.TotalQuestionCount = item.TotalQuestionCount;
            }
            if (item.Variations != null)
            {
                if (item.Variations.Pictures != null)
                {
                    // Only the variation name of the first picture set is kept.
                    dataObj.PictureVariationSpecificName = item.Variations.Pictures[0].VariationSpecificName;
                }
                if (item.Variations.VariationSpecificsSet != null &&
                    item.Variations.VariationSpecificsSet.Length > 0)
                {
                    // Each specifics set becomes one line, Name?|?v1;|;v2, and lines are separated
                    // by Environment.NewLine. Color [Red, Blue] and Size [S] give
                    // Color?|?Red;|;Blue, then a new line, then Size?|?S.
                    bool isFirst = true;
                    dataObj.SelectedValuesForEachVariationName = string.Empty;
                    foreach (NameValueListType specificsSet in item.Variations.VariationSpecificsSet)
                    {
                        StringBuilder arrValues = new StringBuilder();
                        foreach (string variationSpecificValue in specificsSet.Value)
                        {
                            // Values within a set are separated with ;|; only between entries, so
                            // a single value stands alone.
                            if (arrValues.Length > 0)
                            {
                                arrValues.Append(";|;");
                            }
                            arrValues.Append(variationSpecificValue);
                        }
                        if (isFirst == false)
                        {
                            dataObj.SelectedValuesForEachVariationName += Environment.NewLine;
                        }
                        else
                        {
                            isFirst = false;
                        }
                        dataObj.SelectedValuesForEachVariationName +=
                            specificsSet.Name + "?|?" + arrValues.ToString();
                    }
                }
            }
            if (item.WatchCountSpecified)
            {
                dataObj.WatchCount = item.WatchCount;
            }
            // For each profile kind whose ID is specified, the eBay profile ID is stored first. It
            // is then looked up by site, ID and seller user ID. When the lookup returns rows, the
            // WLProfileID column of the first row fills the matching WL field. Otherwise that WL
            // field stays unset. The three blocks are independent of each other.
            if (item.SellerProfiles != null)
            {
                if (item.SellerProfiles.SellerPaymentProfile != null &&
                    item.SellerProfiles.SellerPaymentProfile.PaymentProfileIDSpecified)
                {
                    dataObj.PaymentProfileID = item.SellerProfiles.SellerPaymentProfile.PaymentProfileID;
                    System.Data.DataTable dtLookUpPaymentProfile =
                        DbManager.GetPaymentProfileByID(item.Site, dataObj.PaymentProfileID.Value, item.Seller.UserID);
                    if (dtLookUpPaymentProfile != null && dtLookUpPaymentProfile.Rows.Count > 0)
                    {
                        dataObj.WLPaymentProfileID = Convert.ToInt64(dtLookUpPaymentProfile.Rows[0]["WLProfileID"]);
                    }
                }
                if (item.SellerProfiles.SellerReturnProfile != null &&
                    item.SellerProfiles.SellerReturnProfile.ReturnProfileIDSpecified)
                {
                    dataObj.ReturnProfileID = item.SellerProfiles.SellerReturnProfile.ReturnProfileID;
                    System.Data.DataTable dtLookUpReturnProfile =
                        DbManager.GetReturnPolicyProfileByID(item.Site, dataObj.ReturnProfileID.Value, item.Seller.UserID);
                    if (dtLookUpReturnProfile != null && dtLookUpReturnProfile.Rows.Count > 0)
                    {
                        dataObj.WLReturnProfileID = Convert.ToInt64(dtLookUpReturnProfile.Rows[0]["WLProfileID"]);
                    }
                }
                if (item.SellerProfiles.SellerShippingProfile != null &&
                    item.SellerProfiles.SellerShippingProfile.ShippingProfileIDSpecified)
                {
                    dataObj.ShippingProfileID = item.SellerProfiles.SellerShippingProfile.ShippingProfileID;
                    System.Data.DataTable dtLookUpShippingProfile =
                        DbManager.GetShippingProfileByID(item.Site, dataObj.ShippingProfileID.Value, item.Seller.UserID);
                    if (dtLookUpShippingProfile != null && dtLookUpShippingProfile.Rows.Count > 0)
                    {
                        dataObj.WLShippingProfileID = Convert.ToInt64(dtLookUpShippingProfile.Rows[0]["WLProfileID"]);
                    }
                }
            }
            // Charity data is read only when CharityListingSpecified is set. DonationPercent is
            // additionally gated by its own flag and converted to decimal.
            if (item.Charity != null && item.Charity.CharityListingSpecified)
            {
                dataObj.CharityID = item.Charity.CharityID;
                if (item.Charity.DonationPercentSpecified)
                {
                    dataObj.DonationPercent = Convert.ToDecimal(item.Charity.DonationPercent);
                }
            }
            // This must follow the assignments of Country, PostalCode and Location above, because
            // the lookup reads those three values from the data object. Moving it earlier would
            // pass unset values.
            long storageLocationID = DbManager.FindOrCreateStorageLocationID(dataObj.Country, dataObj.PostalCode, dataObj.Location);
            dataObj.StorageLocationID = storageLocationID;
            if (item.HideFromSearchSpecified)
            {
                dataObj.HideFromSearch = item.HideFromSearch;
            }
            if (item.ReasonHideFromSearchSpecified)
            {
                dataObj.ReasonHideFromSearch = item.ReasonHideFromSearch.ToString();
            }
            if (item.InventoryTrackingMethodSpecified)
            {
                // Only SKU tracking sets the flag to true. Any other method leaves
                // IsInventoryTrackingMethodSKU at its default.
                if (item.InventoryTrackingMethod == InventoryTrackingMethodCodeType.SKU)
                {
                    dataObj.IsInventoryTrackingMethodSKU = true;
                }
            }
            // The modification stamp uses the current UTC time, and only for a positive productId.
            // Null, zero or negative values leave DateLastModifiedByWL unset.
            if (productId.HasValue && productId.Value > 0)
            {
                dataObj.DateLastModifiedByWL = DateTime.UtcNow;
            }
            // Unlike PaymentMethods and ShipToLocations, CrossBorderTrade is always assigned, so a
            // missing array yields an empty string rather than an unset field. Entries are
            // comma-joined without a trailing comma.
            dataObj.CrossBorderTrade = string.Empty;
            if (item.CrossBorderTrade != null)
            {
                foreach (string crossBorderTrade in item.CrossBorderTrade)
                {
                    if (dataObj.CrossBorderTrade != null && dataObj.CrossBorderTrade.ToString().Length > 0)
                    {
                        dataObj.CrossBorderTrade += ",";
                    }
                    dataObj.CrossBorderTrade += crossBorderTrade;
                }
            }
            if (item.DiscountPriceInfo != null)
            {
                if (item.DiscountPriceInfo.MadeForOutletComparisonPrice != null)
                {
                    dataObj.MadeForOutletComparisonPrice = Convert.ToDecimal(item.DiscountPriceInfo.MadeForOutletComparisonPrice.Value);
                }
                if (item.DiscountPriceInfo.MinimumAdvertisedPrice != null)
                {
                    dataObj.MinimumAdvertisedPrice = Convert.ToDecimal(item.DiscountPriceInfo.MinimumAdvertisedPrice.Value);
                }
                if (item.DiscountPriceInfo.MinimumAdvertisedPriceExposureSpecified)
                {
                    dataObj.MinimumAdvertisedPriceExposure = Convert.ToString(item.DiscountPriceInfo.MinimumAdvertisedPriceExposure);
                }
                if (item.DiscountPriceInfo.OriginalRetailPrice != null)
                {
                    dataObj.OriginalRetailPrice = Convert.ToDecimal(item.DiscountPriceInfo.OriginalRetailPrice.Value);
                }
                if (item.DiscountPriceInfo.PricingTreatmentSpecified)
                {
                    dataObj.PricingTreatment = item.DiscountPriceInfo.PricingTreatment.ToString();
                }
                // SoldOffeBay and SoldOneBay have no Specified guard and are copied whenever
                // DiscountPriceInfo exists.
                dataObj.SoldOffeBay = item.DiscountPriceInfo.SoldOffeBay;
                dataObj.SoldOneBay = item.DiscountPriceInfo.SoldOneBay;
            }
            if (string.IsNullOrWhiteSpace(item.Description) == false)
            {
                // Counts every position where the fixed address string starts, searching again
                // from one past each hit. A description containing it twice gives flaggedCount 2
                // and IsFlagged true. A description without it gives flaggedCount 0 and leaves
                // IsFlagged unchanged. A blank description sets neither field.
                int index = -1;
                int numFoundWonderList = 0;
                while ((index = item.Description.IndexOf("http://www.listingtool.example", index + 1)) != -1)
                {
                    numFoundWonderList++;
                }
                if (numFoundWonderList > 0)
                {
                    dataObj.IsFlagged = true;
                }
                dataObj.flaggedCount = numFoundWonderList;
            }
            if (item.VATDetails != null)
            {
                // The two VAT flags are true only when both specified and true. VATPercent falls
                // back to 0 when it is not specified.
                dataObj.VATDetailsBusinessSeller = item.VATDetails.BusinessSellerSpecified && item.VATDetails.BusinessSeller;
                dataObj.VATDetailsRestrictedToBusiness = item.VATDetails.RestrictedToBusinessSpecified && item.VATDetails.RestrictedToBusiness;
                dataObj.VATDetailsVATID = item.VATDetails.VATID;
                dataObj.VATDetailsVATPercent = item.VATDetails.VATPercentSpecified ? Convert.ToDecimal(item.VATDetails.VATPercent) : 0;
                dataObj.VATDetailsVATSite = item.VATDetails.VATSite;
            }
            // UseTaxTable is resolved in order. An explicit true on the item wins. Otherwise, when
            // ShippingDetails exists, it is true only if the tax table has entries. When
            // ShippingDetails is absent, it is true. For example, UseTaxTable unspecified with a
            // ShippingDetails whose TaxTable is empty gives false.
            if (item.UseTaxTableSpecified && item.UseTaxTable == true)
            {
                dataObj.UseTaxTable = item.UseTaxTable;
            }
            else
            {
                if (item.ShippingDetails != null)
                {
                    if (item.ShippingDetails.TaxTable != null && item.ShippingDetails.TaxTable.Length > 0)
                    {
                        dataObj.UseTaxTable = true;
                    }
                    else
                    {
                        dataObj.UseTaxTable = false;
                    }
                    // Sales tax fields are copied only for a specified percent above zero. A 0
                    // percent leaves SalesTaxPercent and SalesTaxState unset. This branch is
                    // reached only when the item did not explicitly set UseTaxTable to true.
                    if (item.ShippingDetails.SalesTax != null && item.ShippingDetails.SalesTax.SalesTaxPercentSpecified &&
                        item.ShippingDetails.SalesTax.SalesTaxPercent > 0)
                    {
                        dataObj.SalesTaxPercent = item.ShippingDetails.SalesTax.SalesTaxPercent;
                        dataObj.SalesTaxState = item.ShippingDetails.SalesTax.SalesTaxState;
                        if (item.ShippingDetails.SalesTax.ShippingIncludedInTaxSpecified)
                        {
                            dataObj.ShippingIncludedInTax = item.ShippingDetails.SalesTax.ShippingIncludedInTax;
                        }
                    }
                }
                else
                {
                    dataObj.UseTaxTable = true;
                }
            }
            if (item.AvailableForPickupDropOffSpecified)
            {
                dataObj.AvailableForPickupDropOff = item.AvailableForPickupDropOff;
            }
            if (item.CeilingPrice != null)
            {
                dataObj.CeilingPrice = item.CeilingPrice.Value;
            }
            if (item.DigitalGoodInfo != null)
            {
                if (item.DigitalGoodInfo.DigitalDeliverySpecified)
                {
                    dataObj.DigitalDelivery = item.DigitalGoodInfo.DigitalDelivery;
                }
            }
            if (item.eBayPlusSpecified)
            {
                dataObj.eBayPlus = item.eBayPlus;
            }
            if (item.eMailDeliveryAvailableSpecified)
            {
                dataObj.eMailDeliveryAvailable = item.eMailDeliveryAvailable;
            }
            if (item.FloorPrice != null)
            {
                dataObj.FloorPrice = item.FloorPrice.Value;
            }
            if (item.QuantityRestrictionPerBuyer != null && item.QuantityRestrictionPerBuyer.MaximumQuantitySpecified)
            {
                dataObj.MaximumQuantity = item.QuantityRestrictionPerBuyer.MaximumQuantity;
            }
            if (item.TopRatedListingSpecified)
            {
                dataObj.TopRatedListing = item.TopRatedListing;
            }
            if (item.Variations != null && item.Variations.Variation != null)
            {
                // NumVariations counts the variation entries themselves, not the specifics sets
                // used above.
                dataObj.NumVariations = item.Variations.Variation.Length;
            }
            // The explicit compatibility count is preferred. The length of the compatibility list
            // is used only when the count is not specified.
            if (item.ItemCompatibilityCountSpecified)
            {
                dataObj.NumCompatibilities = item.ItemCompatibilityCount;
            }
            else if (item.ItemCompatibilityList != null && item.ItemCompatibilityList.Compatibility != null)
            {
                dataObj.NumCompatibilities = item.ItemCompatibilityList.Compatibility.Length;
            }

            // Both helpers fill the same data object in place and return early when their source
            // section is null.
            FillInListingDetails(dataObj, item);
            FillInListingStatus(dataObj, item);
            if (item.PickupInStoreDetails != null && item.PickupInStoreDetails.EligibleForPickupDropOffSpecified)
            {
                dataObj.EligibleForPickupDropOff = item.PickupInStoreDetails.EligibleForPickupDropOff;
            }
            if (item.PickupInStoreDetails != null && item.PickupInStoreDetails.EligibleForPickupInStoreSpecified)
            {
                dataObj.EligibleForPickupInStore = item.PickupInStoreDetails.EligibleForPickupInStore;
            }

            return dataObj;
        }

        /// <summary>
        /// Copies ListingDetails fields under the same Specified and null rules. The early return
        /// also skips RelistParentID and ShippingPackageDetails, even though both are read from the
        /// item itself rather than from ListingDetails.
        /// </summary>
        private static void FillInListingDetails(eBayListingDOType dataObj, ItemType item)
        {
            if (item.ListingDetails == null)
            {
                return;
            }
            if (item.ListingDetails.AdultSpecified)
            {
                dataObj.Adult = item.ListingDetails.Adult;
            }
            if (item.ListingDetails.BestOfferAutoAcceptPrice != null)
            {
                dataObj.BestOfferAutoAcceptPrice = item.ListingDetails.BestOfferAutoAcceptPrice.Value;
            }
            if (item.ListingDetails.BindingAuctionSpecified)
            {
                dataObj.BindingAuction = item.ListingDetails.BindingAuction;
            }
            if (item.ListingDetails.CheckoutEnabledSpecified)
            {
                dataObj.CheckoutEnabled = item.ListingDetails.CheckoutEnabled;
            }
            if (item.ListingDetails.EndTimeSpecified)
            {
                dataObj.EndTime = item.ListingDetails.EndTime;
            }
            if (item.ListingDetails.HasPublicMessagesSpecified)
            {
                dataObj.HasPublicMessages = item.ListingDetails.HasPublicMessages;
            }
            if (item.ListingDetails.HasReservePriceSpecified)
            {
                dataObj.HasReservePrice = item.ListingDetails.HasReservePrice;
            }
            if (item.ListingDetails.HasUnansweredQuestionsSpecified)
            {
                dataObj.HasUnansweredQuestions = item.ListingDetails.HasUnansweredQuestions;
            }
            if (item.ListingDetails.MinimumBestOfferPrice != null)
            {
                dataObj.MinimumBestOfferPrice = item.ListingDetails.MinimumBestOfferPrice.Value;
            }
            if (item.ListingDetails.PayPerLeadEnabledSpecified)
            {
                dataObj.PayPerLeadEnabled = item.ListingDetails.PayPerLeadEnabled;
            }
            if (item.RelistParentIDSpecified)
            {
                // The numeric relist parent ID is stored as text.
                dataObj.RelistedItemID = item.RelistParentID.ToString();
            }
            if (item.ListingDetails.StartTimeSpecified)
            {
                dataObj.StartTime = item.ListingDetails.StartTime;
            }
            if (item.ListingDetails.ViewItemURL != null)
            {
                dataObj.ViewItemURL = item.ListingDetails.ViewItemURL;
            }
            // SecondChanceOriginalItemID is copied without a check, so a missing value is copied
            // as null.
            dataObj.SecondChanceOriginalItemID = item.ListingDetails.SecondChanceOriginalItemID;
            if (item.ShippingPackageDetails != null)
            {
                if (item.ShippingPackageDetails.ShippingPackageSpecified)
                {
                    dataObj.ShippingPackage = item.ShippingPackageDetails.ShippingPackage.ToString();
                }
                if (item.ShippingPackageDetails.ShippingIrregularSpecified)
                {
                    dataObj.ShippingIrregular = item.ShippingPackageDetails.ShippingIrregular;
                }
            }
        }

        /// <summary>
        /// Copies the SellingStatus fields using the same pattern. Prices come from each amount
        /// object's Value, and ListingStatus is stored by its enum member name. Nothing is copied
        /// when SellingStatus is null.
        /// </summary>
        private static void FillInListingStatus(eBayListingDOType dataObj, ItemType item)
        {
            if (item.SellingStatus == null)
            {
                return;
            }
            if (item.SellingStatus.AdminEndedSpecified)
            {
                dataObj.AdminEnded = item.SellingStatus.AdminEnded;
            }
            if (item.SellingStatus.BidCountSpecified)
            {
                dataObj.BidCount = item.SellingStatus.BidCount;
            }
            if (item.SellingStatus.CurrentPrice != null)
            {
                dataObj.CurrentPrice = item.SellingStatus.CurrentPrice.Value;
            }
            if (item.SellingStatus.ConvertedCurrentPrice != null)
            {
                dataObj.ConvertedCurrentPrice = item.SellingStatus.ConvertedCurrentPrice.Value;
            }
            if (item.SellingStatus.LeadCountSpecified)
            {
                dataObj.LeadCount = item.SellingStatus.LeadCount;
            }
            if (item.SellingStatus.ListingStatusSpecified)
            {
                dataObj.ListingStatus = item.SellingStatus.ListingStatus.ToString();
            }
            if (item.SellingStatus.MinimumToBid != null)
            {
                dataObj.MinimumToBid = item.SellingStatus.MinimumToBid.Value;
            }
            if (item.SellingStatus.ReserveMetSpecified)
            {
                dataObj.ReserveMet = item.SellingStatus.ReserveMet;
            }
            if (item.SellingStatus.SecondChanceEligibleSpecified)
            {
                dataObj.SecondChanceEligible = item.SellingStatus.SecondChanceEligible;
            }
            if (item.SellingStatus.QuantitySoldSpecified)
            {
                dataObj.QuantitySold = item.SellingStatus.QuantitySold;
            }
            if (item.SellingStatus.PromotionalSaleDetails != null)
            {
                // The promotional original price is taken from the Value of
                // PromotionalSaleDetails.OriginalPrice whenever the details object exists.
                dataObj.OriginalPrice = item.SellingStatus.PromotionalSaleDetails.OriginalPrice.Value;
            }
        }
    }
}
