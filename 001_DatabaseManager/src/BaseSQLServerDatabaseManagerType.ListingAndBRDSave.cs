/*
 * Saves a listing and its buyer-requirement details into the Listing and ListingBRD tables,
 * creating a row when none matches and otherwise updating the row in place. SaveListing finds the
 * Listing row by eBay item ID. It may send its writes to a current listing found through that
 * row's ListingID, copies the listing object's fields onto the chosen row, saves it and writes the
 * saved ListingID back onto the object. The SaveListingBRD pair loads or creates the ListingBRD
 * row for a given ListingID, and the overload with an out response adds timing and exception
 * handling around it. Both use the class's shared helpers to build parameters, run selects, write
 * fields and save tables.
 */
using DataObject;
using eBayAPIManager;
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Returns false when the select fails or the save fails, and on success sets the object's
        /// ListingID from the saved row. Most columns are written through SetFieldValue; only the
        /// key columns, BaseListingID and DateCreated are assigned directly through the row
        /// indexer.
        /// </summary>
        private bool SaveListing(eBayListingDOType eBayListingDO)
        {
            // Matches on eBayItemID only, and when several rows match, only the first one is used
            // below.
            string sql = @"SELECT * FROM " + Common.TableNamesEnum.Listing.ToString() + " WHERE eBayItemID = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = eBayListingDO.eBayItemID;

            DataTable dt = ExecuteSelectSQL(sql, parameters);
            // A null table means the select itself failed, so nothing is written and the method
            // returns false.
            if (dt == null)
                return false;

            DataRow dr = null;
            DataRow oldDr = null;
            bool isNew = false;

            // With no match, a detached row is built from this table's schema and seeded with the
            // item ID and UUID. It is added to the table only just before saving.
            if (dt == null || dt.Rows.Count == 0)
            {
                dr = dt.NewRow();
                isNew = true;
                dr["eBayItemID"] = eBayListingDO.eBayItemID;
                dr["UUID"] = eBayListingDO.UUID;
            }

            // oldDr keeps the row found by item ID. GetListingByBaseListingID is queried with that
            // row's ListingID, and when it returns a row, all the field writes below go to that
            // row instead. oldDr still gets the sold-quantity adjustment and is saved separately.
            if (!isNew)
            {
                dr = dt.Rows[0];
                oldDr = dr;

                // The stored ListingID is converted to long so it can be passed to the
                // base-listing lookup.
                long listingID = Convert.ToInt64(dr["ListingID"]);
                DataTable dtCurrentListing = GetListingByBaseListingID(listingID);
                if (dtCurrentListing != null && dtCurrentListing.Rows.Count > 0)
                {
                    dr = dtCurrentListing.Rows[0];
                }
            }

            long newBaseListingID = 0;

            SetFieldValue(dr, "Title", eBayListingDO.Title);

            // The rows are relinked only when the incoming status is Completed or Ended and the
            // writes were redirected, so dr differs from oldDr. The redirected row takes the
            // incoming item ID and loses its BaseListingID. The old row's ID is kept in
            // newBaseListingID so its related data can be deleted after a successful save. For a
            // new row oldDr is null, so nothing happens here.
            if (eBayAPIManager.ebaySvc.ListingStatusCodeType.Completed.ToString() == eBayListingDO.ListingStatus ||
                eBayAPIManager.ebaySvc.ListingStatusCodeType.Ended.ToString() == eBayListingDO.ListingStatus)
            {
                if (oldDr != dr)
                {
                    if (oldDr != null)
                    {
                        newBaseListingID = Convert.ToInt64(oldDr["ListingID"]);
                        dr["eBayItemID"] = eBayListingDO.eBayItemID;
                        dr["BaseListingID"] = DBNull.Value;
                    }
                }
            }

            SetFieldValue(dr, "ListingStatus", eBayListingDO.ListingStatus ?? null);
            SetFieldValue(dr, "Site", eBayListingDO.Site.ToString());

            // Each of the three category IDs goes through the site's latest category mapping when
            // it is non-blank. Blank or whitespace values are written exactly as they arrive.
            string strCategory = eBayListingDO.PrimaryCategoryId;
            if (!string.IsNullOrWhiteSpace(strCategory))
            {
                strCategory = GetLatestMappedCategory(eBayListingDO.Site, strCategory);
            }
            SetFieldValue(dr, "PrimaryCategoryID", strCategory);

            strCategory = eBayListingDO.SecondaryCategory_CategoryID;
            if (!string.IsNullOrWhiteSpace(strCategory))
            {
                strCategory = GetLatestMappedCategory(eBayListingDO.Site, strCategory);
            }
            SetFieldValue(dr, "SecondaryCategory_CategoryID", strCategory);

            strCategory = eBayListingDO.FreeAddedCategory_CategoryID;
            if (!string.IsNullOrWhiteSpace(strCategory))
            {
                strCategory = GetLatestMappedCategory(eBayListingDO.Site, strCategory);
            }
            SetFieldValue(dr, "FreeAddedCategory_CategoryID", strCategory);

            // A Chinese listing type is stored as Auction, and any other type is stored unchanged.
            // A missing type becomes an empty string rather than null.
            if (eBayListingDO.ListingType != null)
            {
                if (eBayListingDO.ListingType == eBayAPIManager.ebaySvc.ListingTypeCodeType.Chinese.ToString())
                {
                    SetFieldValue(dr, "ListingType", eBayAPIManager.ebaySvc.ListingTypeCodeType.Auction.ToString());
                }
                else
                {
                    SetFieldValue(dr, "ListingType", eBayListingDO.ListingType);
                }
            }
            else
            {
                SetFieldValue(dr, "ListingType", string.Empty);
            }
            SetFieldValue(dr, "ListingDuration", eBayListingDO.ListingDuration ?? null);

            SetFieldValue(dr, "Quantity", eBayListingDO.Quantity ?? null);
            SetFieldValue(dr, "QuantitySold", eBayListingDO.QuantitySold ?? null);
            // Runs only for existing listings that report a sold count. The old row's
            // QuantityAvailable is reduced by the increase in the sold count. For example, stored
            // sold 2, incoming 5 and stored available 10 give 10 - (5 - 2) = 7. When stored
            // available is null it starts from 0, giving -3. If oldDr and dr are the same row,
            // QuantityAvailable is overwritten again just below.
            if (eBayListingDO.QuantitySold != null && oldDr != null)
            {
                int oldQtySold = 0, newQtySold = 0;
                if (eBayListingDO.QuantitySold != null) newQtySold = eBayListingDO.QuantitySold.Value;
                oldQtySold = Convert.ToInt32(oldDr["QuantitySold"]);

                SetFieldValue(oldDr, "QuantitySold", newQtySold);
                if (oldDr["QuantityAvailable"] != System.DBNull.Value)
                    SetFieldValue(oldDr, "QuantityAvailable", Convert.ToInt32(oldDr["QuantityAvailable"]) - (newQtySold - oldQtySold));
                else
                    SetFieldValue(oldDr, "QuantityAvailable", 0 - (newQtySold - oldQtySold));
            }

            // Available is Quantity minus QuantitySold, with each treated as 0 when null. Quantity
            // 10 with 3 sold gives 7, and a null Quantity with 3 sold gives -3.
            int quantityAvailable = 0;
            if (eBayListingDO.Quantity != null)
                quantityAvailable = eBayListingDO.Quantity.Value;
            if (eBayListingDO.QuantitySold != null)
                quantityAvailable -= eBayListingDO.QuantitySold.Value;

            SetFieldValue(dr, "QuantityAvailable", quantityAvailable);

            SetFieldValue(dr, "Country", eBayListingDO.Country ?? null);
            SetFieldValue(dr, "Currency", eBayListingDO.Currency ?? null);
            // Prices and counts default to 0 when null, whereas the text fields above pass null
            // through.
            SetFieldValue(dr, "StartPrice", eBayListingDO.StartPrice ?? 0);
            SetFieldValue(dr, "CurrentPrice", eBayListingDO.CurrentPrice ?? 0);
            SetFieldValue(dr, "ConvertedCurrentPrice", eBayListingDO.ConvertedCurrentPrice ?? 0);
            SetFieldValue(dr, "BuyItNowPrice", eBayListingDO.BuyItNowPrice ?? 0);
            SetFieldValue(dr, "ReservePrice", eBayListingDO.ReservePrice ?? 0);
            SetFieldValue(dr, "BestOfferAmount", eBayListingDO.BestOfferAmount ?? 0);
            SetFieldValue(dr, "TotaleBayFees", eBayListingDO.TotaleBayFees ?? 0);
            SetFieldValue(dr, "MaxBid", eBayListingDO.MaxBid ?? 0);
            SetFieldValue(dr, "BestOfferAutoAcceptPrice", eBayListingDO.BestOfferAutoAcceptPrice ?? 0);
            SetFieldValue(dr, "MinimumBestOfferPrice", eBayListingDO.MinimumBestOfferPrice ?? 0);
            SetFieldValue(dr, "BestOfferCount", eBayListingDO.BestOfferCount ?? 0);
            SetFieldValue(dr, "BestOfferStatus", eBayListingDO.BestOfferStatus);
            SetFieldValue(dr, "TotalQuestionCount", eBayListingDO.TotalQuestionCount ?? 0);
            SetFieldValue(dr, "WatchCount", eBayListingDO.WatchCount ?? 0);
            // WLSchedulingError is cleared in both branches. ScheduleTime is written only when
            // present, so a stored schedule time stays as it is when none is supplied.
            if (eBayListingDO.ScheduleTime != null)
            {
                SetFieldValue(dr, "ScheduleTime", eBayListingDO.ScheduleTime.Value);
                SetFieldValue(dr, "WLSchedulingError", string.Empty);
            }
            else
            {
                SetFieldValue(dr, "WLSchedulingError", string.Empty);
            }
            SetFieldValue(dr, "StartTime", eBayListingDO.StartTime);
            SetFieldValue(dr, "EndTime", eBayListingDO.EndTime);
            SetFieldValue(dr, "AdminEnded", eBayListingDO.AdminEnded);
            SetFieldValue(dr, "ApplyShippingDiscount", eBayListingDO.ApplyShippingDiscount);
            SetFieldValue(dr, "AutoPay", eBayListingDO.AutoPay);
            SetFieldValue(dr, "BestOfferEnabled", eBayListingDO.BestOfferEnabled);
            SetFieldValue(dr, "BuyerResponsibleForShipping", eBayListingDO.BuyerResponsibleForShipping);
            SetFieldValue(dr, "CategoryBasedAttributesPrefill", eBayListingDO.CategoryBasedAttributesPrefill);
            SetFieldValue(dr, "CategoryMappingAllowed", eBayListingDO.CategoryMappingAllowed);
            SetFieldValue(dr, "DisableBuyerRequirements", eBayListingDO.DisableBuyerRequirements);
            SetFieldValue(dr, "GetItFast", eBayListingDO.GetItFast);
            SetFieldValue(dr, "IntegratedMerchantCreditCardEnabled", eBayListingDO.IntegratedMerchantCreditCardEnabled);
            SetFieldValue(dr, "ListingDesigner_OptimalPictureSize", eBayListingDO.ListingDesigner_OptimalPictureSize);
            SetFieldValue(dr, "PrivateListing", eBayListingDO.PrivateListing ?? false);
            // ThirdPartyCheckoutIntegration is always written as false, whatever the listing
            // object holds.
            SetFieldValue(dr, "ThirdPartyCheckoutIntegration", false);
            SetFieldValue(dr, "Adult", eBayListingDO.Adult);
            SetFieldValue(dr, "BindingAuction", eBayListingDO.BindingAuction);
            SetFieldValue(dr, "CheckoutEnabled", eBayListingDO.CheckoutEnabled);
            SetFieldValue(dr, "HasPublicMessages", eBayListingDO.HasPublicMessages);
            SetFieldValue(dr, "HasReservePrice", eBayListingDO.HasReservePrice);
            SetFieldValue(dr, "HasUnansweredQuestions", eBayListingDO.HasUnansweredQuestions);
            SetFieldValue(dr, "PayPerLeadEnabled", eBayListingDO.PayPerLeadEnabled);
            SetFieldValue(dr, "ReserveMet", eBayListingDO.ReserveMet);
            SetFieldValue(dr, "SecondChanceEligible", eBayListingDO.SecondChanceEligible);
            SetFieldValue(dr, "DispatchTimeMax", eBayListingDO.DispatchTimeMax);
            SetFieldValue(dr, "Location", eBayListingDO.Location);
            SetFieldValue(dr, "PaymentMethods", eBayListingDO.PaymentMethods);
            SetFieldValue(dr, "PayPalEmailAddress", eBayListingDO.PayPalEmailAddress);
            SetFieldValue(dr, "PostalCode", eBayListingDO.PostalCode);
            SetFieldValue(dr, "ShipToLocations", eBayListingDO.ShipToLocations);
            SetFieldValue(dr, "ExcludeShipToLocations", eBayListingDO.ExcludeShipToLocations);
            SetFieldValue(dr, "ConditionDisplayName", eBayListingDO.ConditionDisplayName);
            SetFieldValue(dr, "ConditionID", eBayListingDO.ConditionID);
            SetFieldValue(dr, "ApplicationData", eBayListingDO.ApplicationData);
            SetFieldValue(dr, "HitCount", eBayListingDO.HitCount);
            SetFieldValue(dr, "ItemPolicyViolation_PolicyID", eBayListingDO.ItemPolicyViolation_PolicyID);
            SetFieldValue(dr, "ItemPolicyViolation_PolicyText", eBayListingDO.ItemPolicyViolation_PolicyText);
            SetFieldValue(dr, "ListingDesigner_LayoutID", eBayListingDO.ListingDesigner_LayoutID);
            SetFieldValue(dr, "ListingDesigner_ThemeID", eBayListingDO.ListingDesigner_ThemeID);
            SetFieldValue(dr, "ListingEnhancement", eBayListingDO.ListingEnhancement);
            SetFieldValue(dr, "ListingSubtype2", eBayListingDO.ListingSubtype2);
            SetFieldValue(dr, "GalleryDuration", eBayListingDO.GalleryDuration);
            SetFieldValue(dr, "GalleryType", eBayListingDO.GalleryType);
            SetFieldValue(dr, "PhotoDisplay", eBayListingDO.PhotoDisplay);
            SetFieldValue(dr, "PictureSource", eBayListingDO.PictureSource);
            SetFieldValue(dr, "Storefront_StoreCategory2ID", eBayListingDO.Storefront_StoreCategory2ID);
            SetFieldValue(dr, "Storefront_StoreCategoryID", eBayListingDO.Storefront_StoreCategoryID);
            SetFieldValue(dr, "Storefront_StoreURL", eBayListingDO.Storefront_StoreURL);
            SetFieldValue(dr, "PictureVariationSpecificName", eBayListingDO.PictureVariationSpecificName);
            SetFieldValue(dr, "PictureDetails_GalleryErrorInfo", eBayListingDO.PictureDetails_GalleryErrorInfo);
            SetFieldValue(dr, "PictureDetails_GalleryStatus", eBayListingDO.PictureDetails_GalleryStatus);
            SetFieldValue(dr, "RelistedItemID", eBayListingDO.RelistedItemID);
            SetFieldValue(dr, "ViewItemURL", eBayListingDO.ViewItemURL);
            SetFieldValue(dr, "BidCount", eBayListingDO.BidCount);
            SetFieldValue(dr, "LeadCount", eBayListingDO.LeadCount);
            SetFieldValue(dr, "MinimumToBid", eBayListingDO.MinimumToBid);
            SetFieldValue(dr, "BTListingID", eBayListingDO.BTListingID);
            SetFieldValue(dr, "eBayUserID", eBayListingDO.eBayUserID);
            SetFieldValue(dr, "ProductID", eBayListingDO.ProductID);
            SetFieldValue(dr, "CharityID", eBayListingDO.CharityID);
            SetFieldValue(dr, "DonationPercent", eBayListingDO.DonationPercent);
            // The three profile IDs are written only when supplied, so an update without them
            // keeps the values the row already holds.
            if (eBayListingDO.PaymentProfileID != null)
                SetFieldValue(dr, "PaymentProfileID", eBayListingDO.PaymentProfileID);
            if (eBayListingDO.ReturnProfileID != null)
                SetFieldValue(dr, "ReturnProfileID", eBayListingDO.ReturnProfileID);
            if (eBayListingDO.ShippingProfileID != null)
                SetFieldValue(dr, "ShippingProfileID", eBayListingDO.ShippingProfileID);

            // Storage location, consignor and consignor policy are written only for positive IDs.
            // A zero, negative or null ID leaves the column unchanged.
            if (eBayListingDO.StorageLocationID > 0)
                SetFieldValue(dr, "StorageLocationID", eBayListingDO.StorageLocationID);
            if (eBayListingDO.ConsignorID != null && eBayListingDO.ConsignorID > 0)
                SetFieldValue(dr, "ConsignorID", eBayListingDO.ConsignorID);
            if (eBayListingDO.ConsignorPolicyID != null && eBayListingDO.ConsignorPolicyID > 0)
                SetFieldValue(dr, "ConsignorPolicyID", eBayListingDO.ConsignorPolicyID);
            SetFieldValue(dr, "SecondChanceOriginalItemID", eBayListingDO.SecondChanceOriginalItemID);
            SetFieldValue(dr, "HideFromSearch", eBayListingDO.HideFromSearch);
            SetFieldValue(dr, "ReasonHideFromSearch", eBayListingDO.ReasonHideFromSearch);
            SetFieldValue(dr, "IsFlagged", eBayListingDO.IsFlagged);
            SetFieldValue(dr, "IsInventoryTrackingMethodSKU", eBayListingDO.IsInventoryTrackingMethodSKU);
            // DateLastModifiedByWL is kept as stored when the object carries none, while
            // DateLastRefreshed is always overwritten.
            if (eBayListingDO.DateLastModifiedByWL != null)
                SetFieldValue(dr, "DateLastModifiedByWL", eBayListingDO.DateLastModifiedByWL);
            SetFieldValue(dr, "DateLastRefreshed", eBayListingDO.DateLastRefreshed);

            SetFieldValue(dr, "CrossBorderTrade", eBayListingDO.CrossBorderTrade);
            SetFieldValue(dr, "MadeForOutletComparisonPrice", eBayListingDO.MadeForOutletComparisonPrice);
            SetFieldValue(dr, "MinimumAdvertisedPrice", eBayListingDO.MinimumAdvertisedPrice);
            SetFieldValue(dr, "MinimumAdvertisedPriceExposure", eBayListingDO.MinimumAdvertisedPriceExposure);
            SetFieldValue(dr, "OriginalRetailPrice", eBayListingDO.OriginalRetailPrice);
            SetFieldValue(dr, "PricingTreatment", eBayListingDO.PricingTreatment);
            SetFieldValue(dr, "SoldOffeBay", eBayListingDO.SoldOffeBay);
            SetFieldValue(dr, "SoldOneBay", eBayListingDO.SoldOneBay);
            SetFieldValue(dr, "OriginalPrice", eBayListingDO.OriginalPrice);
            SetFieldValue(dr, "SelectedValuesForEachVariationName", eBayListingDO.SelectedValuesForEachVariationName);

            // New rows start with no auto-list date and no auto-listed ID, while existing rows
            // keep theirs.
            if (isNew)
            {
                SetFieldValue(dr, "DateAutoListTurnedOn", (DateTime?)null);
                SetFieldValue(dr, "AutoListedID", (long?)null);
            }

            SetFieldValue(dr, "VATDetails_BusinessSeller", eBayListingDO.VATDetailsBusinessSeller);
            SetFieldValue(dr, "VATDetails_RestrictedToBusiness", eBayListingDO.VATDetailsRestrictedToBusiness);
            SetFieldValue(dr, "VATDetails_VATID", eBayListingDO.VATDetailsVATID);
            SetFieldValue(dr, "VATDetails_VATPercent", eBayListingDO.VATDetailsVATPercent != null ? eBayListingDO.VATDetailsVATPercent : null);
            SetFieldValue(dr, "VATDetails_VATSite", eBayListingDO.VATDetailsVATSite);
            // UseTaxTable and the three WL profile IDs follow the same rule: they are written only
            // when non-null.
            if (eBayListingDO.UseTaxTable != null)
                SetFieldValue(dr, "UseTaxTable", eBayListingDO.UseTaxTable);
            SetFieldValue(dr, "ShippingPackage", eBayListingDO.ShippingPackage);
            SetFieldValue(dr, "ShippingIrregular", eBayListingDO.ShippingIrregular);
            if (eBayListingDO.WLPaymentProfileID != null)
                SetFieldValue(dr, "WLPaymentProfileID", eBayListingDO.WLPaymentProfileID);
            if (eBayListingDO.WLReturnProfileID != null)
                SetFieldValue(dr, "WLReturnProfileID", eBayListingDO.WLReturnProfileID);
            if (eBayListingDO.WLShippingProfileID != null)
                SetFieldValue(dr, "WLShippingProfileID", eBayListingDO.WLShippingProfileID);
            // The sales tax percent is stored as a double. The tax state and the shipping-included
            // flag are written only together with a percent, so without one the stored values
            // stay.
            if (eBayListingDO.SalesTaxPercent != null)
            {
                SetFieldValue(dr, "SalesTaxPercent", (double)eBayListingDO.SalesTaxPercent.Value);
                SetFieldValue(dr, "SalesTaxState", eBayListingDO.SalesTaxState);
                SetFieldValue(dr, "ShippingIncludedInTax", eBayListingDO.ShippingIncludedInTax);
            }
            // WaitingToUpload is cleared to null on every save, for both new and existing rows.
            SetFieldValue(dr, "WaitingToUpload", (bool?)null);

            SetFieldValue(dr, "AvailableForPickupDropOff", eBayListingDO.AvailableForPickupDropOff);
            SetFieldValue(dr, "CeilingPrice", eBayListingDO.CeilingPrice);
            SetFieldValue(dr, "DigitalDelivery", eBayListingDO.DigitalDelivery);
            SetFieldValue(dr, "eBayPlus", eBayListingDO.eBayPlus);
            SetFieldValue(dr, "eMailDeliveryAvailable", eBayListingDO.eMailDeliveryAvailable);
            SetFieldValue(dr, "FloorPrice", eBayListingDO.FloorPrice);
            SetFieldValue(dr, "MaximumQuantity", eBayListingDO.MaximumQuantity);
            SetFieldValue(dr, "TopRatedListing", eBayListingDO.TopRatedListing);
            SetFieldValue(dr, "NumVariations", eBayListingDO.NumVariations);
            SetFieldValue(dr, "NumCompatibilities", eBayListingDO.NumCompatibilities);
            // ForceEndListingBeforeAutoRenewal is written only when provided, so an update without
            // it keeps the stored flag.
            if (eBayListingDO.ForceEndListingBeforeAutoRenewal != null)
                SetFieldValue(dr, "ForceEndListingBeforeAutoRenewal", eBayListingDO.ForceEndListingBeforeAutoRenewal.Value);

            // MaxRecordedPrice only ever rises. A stored 20 with start price 25 becomes 25, while
            // a start price of 15 leaves 20. A null stored value counts as 0, so a new row takes
            // any positive start price.
            double maxRecordedPrice = 0;
            if (dr["MaxRecordedPrice"] != DBNull.Value)
                maxRecordedPrice = Convert.ToDouble(dr["MaxRecordedPrice"]);
            double startPrice = eBayListingDO.StartPrice ?? 0D;
            if (startPrice > maxRecordedPrice)
                SetFieldValue(dr, "MaxRecordedPrice", startPrice);

            SetFieldValue(dr, "EligibleForPickupDropOff", eBayListingDO.EligibleForPickupDropOff);
            SetFieldValue(dr, "EligibleForPickupInStore", eBayListingDO.EligibleForPickupInStore);
            SetFieldValue(dr, "ConditionDescriptors", eBayListingDO.ConditionDescriptors);

            bool IsOK;
            // A new row gets a UTC creation time and is added to its table before saving.
            // "ListingID" is passed to SaveChanges only on this path, and the ListingID read back
            // later depends on the saved row holding a value.
            if (isNew == true)
            {
                dr["DateCreated"] = System.DateTime.UtcNow;
                dt.Rows.Add(dr);
                IsOK = SaveChanges(dr.Table, Common.TableNamesEnum.Listing.ToString(), "ListingID");
            }
            else
            {
                // First saves the table of the row that received the field writes, then the table
                // of the row found by item ID. The second result is discarded, so IsOK reflects
                // only the first save.
                IsOK = SaveChanges(dr.Table, Common.TableNamesEnum.Listing.ToString(), "");
                if (oldDr != null)
                {
                    var _ = SaveChanges(oldDr.Table, Common.TableNamesEnum.Listing.ToString(), "");
                }
            }
            // This runs after both saves, and the earlier listing's data is deleted only when the
            // save succeeded. The item ID passed is the old row's.
            if (IsOK && newBaseListingID > 0)
            {
                DeleteAllListingRelatedDataForItemID(newBaseListingID, oldDr["eBayItemID"] as string, false);
            }
            // On failure the method returns before the read-back, so the object's ListingID is
            // left untouched.
            if (IsOK == false)
                return IsOK;

            // The cast to long throws if the row's ListingID is still null after the save.
            eBayListingDO.ListingID = (long)(dr["ListingID"] as long?);

            return IsOK;
        }

        /// <summary>
        /// Records the entity name and the elapsed milliseconds in the response. The finally block
        /// sets the time whether the inner call returns or throws. An exception is passed to
        /// HandleException, and the method then returns false.
        /// </summary>
        private bool SaveListingBRD(out MySqlResponseType mySqlResponse, EBayListingBRDDOType eBayListingBRDDO, long listingID)
        {
            mySqlResponse = new MySqlResponseType();

            mySqlResponse.PerformanceDataObject.EntityName = Common.DataObject.EntityNameEnum.Listing;

            DateTime dtStart = System.DateTime.UtcNow;

            try
            {
                return SaveListingBRD(eBayListingBRDDO, listingID);
            }
            catch (Exception e)
            {
                this.HandleException(e);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (System.DateTime.UtcNow - dtStart).TotalMilliseconds;
            }
            return false;
        }

        /// <summary>
        /// A null details object counts as success, and nothing is written.
        /// </summary>
        private bool SaveListingBRD(EBayListingBRDDOType eBayListingBRDDO, long listingID)
        {

            if (eBayListingBRDDO == null)
                return true;

            // One row per ListingID is expected, and only the first match is updated.
            string strSQLSelect = @"SELECT * FROM " + Common.TableNamesEnum.ListingBRD.ToString() + " WHERE ListingID = @p1";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = listingID;

            DataTable dt = ExecuteSelectSQL(strSQLSelect, parameters);

            DataRow dr;

            bool isNew = false;

            if (dt.Rows.Count > 0)
            {
                dr = dt.Rows[0];
            }
            else
            {
                dr = dt.NewRow();
                isNew = true;
            }

            // AcceptChanges marks the loaded row as unchanged before any edits, so the writes that
            // follow are what SaveChanges sees as this row's modifications.
            if (!isNew)
                dr.AcceptChanges();

            // ListingID is written on updates as well, which keeps the row keyed to the requested
            // listing.
            SetFieldValue(dr, "ListingID", listingID);
            SetFieldValue(dr, "LinkedPayPalAccount", eBayListingBRDDO.LinkedPayPalAccount);
            SetFieldValue(dr, "MaximumBuyerPolicyViolationsCount", eBayListingBRDDO.MaximumBuyerPolicyViolationsCount);
            SetFieldValue(dr, "MaximumBuyerPolicyViolationsPeriod", eBayListingBRDDO.MaximumBuyerPolicyViolationsPeriod);
            SetFieldValue(dr, "MaximumItemRequirements_ItemCount", eBayListingBRDDO.MaximumItemRequirementsItemCount);
            SetFieldValue(dr, "MaximumItemRequirements_MinFeedbackScore", eBayListingBRDDO.MaximumItemRequirementsMinFeedbackScore);
            SetFieldValue(dr, "MaximumUnpaidItemStrikes_Count", eBayListingBRDDO.MaximumUnpaidItemStrikesCount);
            SetFieldValue(dr, "MaximumUnpaidItemStrikes_Period", eBayListingBRDDO.MaximumUnpaidItemStrikesPeriod);
            SetFieldValue(dr, "MinimumFeedbackScore", eBayListingBRDDO.MinimumFeedbackScore);
            SetFieldValue(dr, "ShipToRegistrationCountry", eBayListingBRDDO.ShipToRegistrationCountry);
            SetFieldValue(dr, "VerifiedUserRequirements_MinimumFeedbackScore", eBayListingBRDDO.VerifiedUserRequirementsMinimumFeedbackScore);
            SetFieldValue(dr, "VerifiedUserRequirements_VerifiedUser", eBayListingBRDDO.VerifiedUserRequirementsVerifiedUser);
            SetFieldValue(dr, "ZeroFeedbackScore", eBayListingBRDDO.ZeroFeedbackScore);
            // A row made by NewRow stays detached until it is added, so without this step
            // SaveChanges on dt would not see the new row.
            if (isNew)
                dt.Rows.Add(dr);

            // The third argument is empty here, as on the update path in SaveListing, and the
            // result is returned as is.
            bool IsOK = SaveChanges(dt, Common.TableNamesEnum.ListingBRD.ToString(), "");
            return IsOK;
        }
    }
}
