/*
 * Saves an eBay GetCategoryFeatures reply for one site into the eBayCategoryFeatures table through
 * an in-memory DataTable. SaveCategoryFeatures loads every stored row of the site and adds a
 * marker column. It then hands the site defaults and each category entry to
 * UpdateCategoryFeatureData. That method finds or creates the row for the entry's SiteID and
 * CategoryID, clears its marker and copies the feature values into the columns. An absent optional
 * value becomes null in flag, count and price columns and empty text in text-form columns, and
 * list values are flattened into delimited strings. The marker column is removed after the loop,
 * the table goes to SaveChanges in one call, and any failure is recorded on the returned response
 * together with the elapsed time.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;

using Common;
using Common.DataObject;
using eBayAPIManager;
using eBayAPIManager.ebaySvc;

namespace DatabaseManager
{
    /// <summary>
    /// This partial class defines the methods for feature data.
    /// </summary>
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Saves a GetCategoryFeatures reply for the site: its SiteDefaults as the row of category
        /// "0" and a row for each Category. The site's rows that the reply does not hold are
        /// deleted.
        /// </summary>
        /// <param name="siteCode">The site code of the data.</param>
        /// <param name="apiResponse">The GetCategoryFeatures reply.</param>
        public MySqlResponseType SaveCategoryFeatures(SiteCodeType siteCode, GetCategoryFeaturesResponseType apiResponse)
        {
            // The response carries both the outcome and the timing data. The entity name and the
            // site input are set before the try block, so they are present even when a later step
            // throws.
            MySqlResponseType mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.EBayCategoryFeatures;
            mySqlResponse.PerformanceDataObject.AddInput("Site", siteCode.ToString());
            // The start time is taken outside the try block, so the finally block can measure the
            // whole call in milliseconds, including a call that fails.
            var start = DateTime.UtcNow;
            try
            {
                // Only the table name is put into the query text, and it comes from the enum. The
                // site value goes through the @p1 parameter. Every stored row of the site is
                // loaded, so the table holds the rows to update as well as the rows the reply may
                // no longer name.
                string sqlQuery = $"SELECT * FROM {TableNamesEnum.eBayCategoryFeatures} WHERE SiteID = @p1";

                // One parameter is requested because the query has only @p1. The site is compared
                // in its text form, which is the same form UpdateCategoryFeatureData writes to
                // SiteID and uses in its own lookup, so the rows read here are the ones it later
                // finds.
                DbParameter[] parameters = GetDbParameters(1);
                parameters[0].Value = siteCode.ToString();

                DataTable dtCategoryFeatures = ExecuteSelectSQL(sqlQuery, parameters);
                // The marker column must exist before the first update call, because
                // UpdateCategoryFeatureData writes IsDeleted on every row it touches. Rows the
                // loop never reaches keep whatever marker value they had before the loop.
                DataColumn isDeletedColumn = AddDeletedColumnToTable(dtCategoryFeatures);

                if (apiResponse.SiteDefaults is object)
                {
                    // The site defaults go through the same path as a category entry, so their row
                    // is keyed by whatever CategoryID the defaults object holds. When the reply
                    // has no defaults, no row is written for them, and a stored defaults row keeps
                    // its marker untouched.
                    UpdateCategoryFeatureData(siteCode, dtCategoryFeatures, apiResponse.SiteDefaults);
                }
                // A null Category array is replaced by an empty one, so a reply with only site
                // defaults, or with neither, still reaches the save step. In the last case no
                // stored row of the site has its marker cleared.
                foreach (CategoryFeatureType categoryFeature in apiResponse.Category ?? new CategoryFeatureType[0])
                {
                    UpdateCategoryFeatureData(siteCode, dtCategoryFeatures, categoryFeature);
                }

                // The removal must come after every update call, because each call writes
                // IsDeleted. An update call made after this point would fail on the missing
                // column.
                RemoveDeletedColumnFromTable(dtCategoryFeatures, isDeletedColumn);
                // All inserts and updates for the site are handed over in one call. The table name
                // comes from the same enum value as the query, so the select and the save address
                // the same table.
                SaveChanges(dtCategoryFeatures, TableNamesEnum.eBayCategoryFeatures.ToString());
            }
            catch (Exception ex)
            {
                // An exception from the select, the row updates or the save is first recorded on
                // the response and then passed to HandleException. When the failure happens before
                // SaveChanges, the in-memory changes are never handed to it.
                mySqlResponse.AddExceptionMessage(ex);
                HandleException(ex);
            }
            finally
            {
                // Setting the time in finally fills in the timing on both the success path and the
                // failure path.
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - start).TotalMilliseconds;
            }

            // The same response object is returned on both paths, and only the catch path adds an
            // exception message to it.
            return mySqlResponse;
        }

        /// <summary>
        /// This method updates the specifed data table with specified category feature data.
        /// </summary>
        /// <param name="siteCode">The site code of the data.</param>
        /// <param name="dtCategoryFeatures">The data table.</param>
        /// <param name="categoryFeature">The specified category feature data.</param>
        private void UpdateCategoryFeatureData(SiteCodeType siteCode, System.Data.DataTable dtCategoryFeatures, CategoryFeatureType categoryFeature)
        {
            // The row for this entry is found with DataTable.Select on SiteID and CategoryID. The
            // lookup uses the site's text form and the CategoryID exactly as the reply holds it.
            // When several rows match, only the first is updated and the rest are left as they
            // were.
            string categoryId = categoryFeature.CategoryID;

            // "CAT_FEAT_ID", "SiteID", "CategoryID", "AdFormatEnabled", "AttributeConversionEnabled", "BestOfferAutoAcceptEnabled",
            // "BestOfferAutoDeclineEnabled", "BestOfferCounterEnabled", "BestOfferEnabled", "BuyerGuaranteeEnabled", 
            // "ClassifiedAdAutoAcceptEnabled", "ClassifiedAdAutoDeclineEnabled", "ClassifiedAdBestOfferEnabled", "ClassifiedAdCompanyNameEnabled",
            // "ClassifiedAdContactByAddressEnabled", "ClassifiedAdContactByEmailEnabled", "ClassifiedAdContactByPhoneEnabled", "ClassifiedAdCounterOfferEnabled",
            // "ClassifiedAdPaymentMethodEnabled", "ClassifiedAdPayPerLeadEnabled", "ClassifiedAdPhoneCount", "ClassifiedAdShippingMethodEnabled", "ClassifiedAdStreetCount",
            // "CombinedFixedPriceTreatmentEnabled", "CompatibleVehicleType", "ConditionEnabled", "ConditionValues", "CrossBorderTradeAustraliaEnabled",
            // "CrossBorderTradeGBEnabled", "CrossBorderTradeNorthAmericaEnabled", "DepositSupported", "DutchBINEnabled", "eBayMotorsProAdFormatEnabled",
            // "eBayMotorsProAutoAcceptEnabled", "eBayMotorsProAutoDeclineEnabled", "eBayMotorsProBestOfferEnabled", "eBayMotorsProCompanyNameEnabled", 
            // "eBayMotorsProContactByAddressEnabled", "eBayMotorsProContactByEmailEnabled", "eBayMotorsProContactByPhoneEnabled", "eBayMotorsProCounterOfferEnabled",
            // "eBayMotorsProPaymentMethodCheckOutEnabled", "eBayMotorsProPhoneCount", "eBayMotorsProSellerContactDetailsEnabled", "eBayMotorsProShippingMethodEnabled",
            // "eBayMotorsProStreetCount", "ExpressConditionRequired", "ExpressEnabled", "ExpressPicturesRequired", "FreeGalleryPlusEnabled", "FreePicturePackEnabled",
            // "GalleryFeaturedDurations", "GlobalShippingEnabled", "Group1MaxFlatShippingCost", "Group1MaxFlatShippingCostCurrency", "Group2MaxFlatShippingCost", 
            // "Group2MaxFlatShippingCostCurrency", "Group3MaxFlatShippingCost", "Group3MaxFlatShippingCostCurrency", "HandlingTimeEnabled", "HomePageFeaturedEnabled",
            // "INEscrowWorkflowTimeline", "ItemCompatibilityEnabled", "ItemSpecificsEnabled", "ListingDuration", "LocalMarketAdFormatEnabled", "LocalMarketAutoAcceptEnabled",
            // "LocalMarketAutoDeclineEnabled", "LocalMarketBestOfferEnabled", "LocalMarketCompanyNameEnabled", "LocalMarketContactByAddressEnabled", "LocalMarketContactByEmailEnabled",
            // "LocalMarketContactByPhoneEnabled", "LocalMarketCounterOfferEnabled", "LocalMarketNonSubscription", "LocalMarketPaymentMethodCheckOutEnabled", "LocalMarketPhoneCount",
            // "LocalMarketPremiumSubscription", "LocalMarketRegularSubscription", "LocalMarketSellerContactDetailsEnabled", "LocalMarketShippingMethodEnabled", 
            // "LocalMarketSpecialitySubscription", "LocalMarketStreetCount", "MaxFlatShippingCost", "MaxFlatShippingCostCurrency", "MaxGranularFitmentCount", "MaxItemCompatibility",
            // "MinimumReservePrice", "MinItemCompatibility", "NonSubscription", "PaisaPayFullEscrowEnabled", "PaymentMethod", "PaymentOptionsGroup", "PaymentProfileCategoryGroup",
            // "PayPalBuyerProtectionEnabled", "PayPalRequired", "PayPalRequiredForStoreOwner", "PremiumSubscription", "ProductCreationEnabled", "ProPackEnabled", "ProPackPlusEnabled",
            // "RegularSubscription", "ReturnPolicyEnabled", "ReturnPolicyProfileCategoryGroup", "RevisePriceAllowed", "ReviseQuantityAllowed", "SafePaymentRequired", "SellerContactDetailsEnabled",
            // "ShippingProfileCategoryGroup", "ShippingTermsRequired", "SkypeMeNonTransactionalEnabled", "SkypeMeTransactionalEnabled", "SpecialitySubscription", "StoreInventoryEnabled",
            // "StoreOwnerExtendedListingDurations", "TransactionConfirmationRequestEnabled", "UserConsentRequired", "ValueCategory", "VariationsEnabled", "VINSupported", "VRMSupported",
            // "ValuePackEnabled", "AdditionalCompatibilityEnabled", "BrandMPNIdentifierEnabled", "EANEnabled", "ISBNEnabled", "PickupDropOffEnabled",
            // "SellerProvidedTitleSupported", "StoreOwnerExtendedListingDurationsEnabled", "UPCEnabled"
            DataRow[] rowsCatFeat = dtCategoryFeatures.Select(string.Format("SiteID = '{0}' AND CategoryID = '{1}'", siteCode, categoryId));
            DataRow rowCatFeat;
            // isNew records that the row came from NewRow. Such a row stays detached until the end
            // of this method, so it is only added to the table once every column has been written.
            bool isNew = false;
            if (rowsCatFeat.Length > 0)
            {
                rowCatFeat = rowsCatFeat[0];
            }
            else
            {
                // NewRow gives a detached row with all of the table's columns, including the
                // marker column, so the IsDeleted write below works for new rows as well.
                rowCatFeat = dtCategoryFeatures.NewRow();
                isNew = true;
            }
            // Clearing the marker on every row the reply names is what separates these rows from
            // the stored rows the reply left out. It is written before any feature value, so it is
            // set even if a later assignment throws.
            rowCatFeat["IsDeleted"] = false;
            if (!isNew)
            {
                // For an existing row, AcceptChanges right after the marker write returns the row
                // to Unchanged, so the marker change alone is not a pending change. Only the
                // feature values written below can make it Modified. A new row is skipped here and
                // becomes Added when it is inserted at the end.
                rowCatFeat.AcceptChanges();
            }

            // The key columns are written with the same values the lookup used. This fills them on
            // a new row and leaves an existing row's keys as they were.
            this.SetFieldValue(rowCatFeat, "SiteID", siteCode.ToString());
            this.SetFieldValue(rowCatFeat, "CategoryID", categoryId);
            // A value of this kind is written in its text form when the reply specifies it and as
            // an empty string when it does not. So in these columns an unspecified value is stored
            // as empty text, not as a database null, and every ToString column below follows the
            // same rule.
            this.SetFieldValue(rowCatFeat, "AdFormatEnabled", categoryFeature.AdFormatEnabledSpecified ? categoryFeature.AdFormatEnabled.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "AttributeConversionEnabled", categoryFeature.AttributeConversionEnabledSpecified ? categoryFeature.AttributeConversionEnabled.ToString() : string.Empty);
            // Flags are read through their Specified companion property. The bool is cast to bool?
            // so both branches of the conditional share one type, and null is passed when the
            // reply leaves the flag out. Without the check a missing flag would be stored as
            // false, the default the bool property holds.
            this.SetFieldValue(rowCatFeat, "BestOfferAutoAcceptEnabled", categoryFeature.BestOfferAutoAcceptEnabledSpecified ? (bool?)categoryFeature.BestOfferAutoAcceptEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "BestOfferAutoDeclineEnabled", categoryFeature.BestOfferAutoDeclineEnabledSpecified ? (bool?)categoryFeature.BestOfferAutoDeclineEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "BestOfferCounterEnabled", categoryFeature.BestOfferCounterEnabledSpecified ? (bool?)categoryFeature.BestOfferCounterEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "BestOfferEnabled", categoryFeature.BestOfferEnabledSpecified ? (bool?)categoryFeature.BestOfferEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "BuyerGuaranteeEnabled", categoryFeature.BuyerGuaranteeEnabledSpecified ? (bool?)categoryFeature.BuyerGuaranteeEnabled : (bool?)null);
            // Among the ClassifiedAd columns, the best offer and payment method values are stored
            // in text form and the phone and street counts as int?. The remaining ClassifiedAd
            // columns are stored as bool?.
            this.SetFieldValue(rowCatFeat, "ClassifiedAdAutoAcceptEnabled", categoryFeature.ClassifiedAdAutoAcceptEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdAutoAcceptEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "ClassifiedAdAutoDeclineEnabled", categoryFeature.ClassifiedAdAutoDeclineEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdAutoDeclineEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "ClassifiedAdBestOfferEnabled", categoryFeature.ClassifiedAdBestOfferEnabledSpecified ? categoryFeature.ClassifiedAdBestOfferEnabled.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "ClassifiedAdCompanyNameEnabled", categoryFeature.ClassifiedAdCompanyNameEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdCompanyNameEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "ClassifiedAdContactByAddressEnabled", categoryFeature.ClassifiedAdContactByAddressEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdContactByAddressEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "ClassifiedAdContactByEmailEnabled", categoryFeature.ClassifiedAdContactByEmailEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdContactByEmailEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "ClassifiedAdContactByPhoneEnabled", categoryFeature.ClassifiedAdContactByPhoneEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdContactByPhoneEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "ClassifiedAdCounterOfferEnabled", categoryFeature.ClassifiedAdCounterOfferEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdCounterOfferEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "ClassifiedAdPaymentMethodEnabled", categoryFeature.ClassifiedAdPaymentMethodEnabledSpecified ? categoryFeature.ClassifiedAdPaymentMethodEnabled.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "ClassifiedAdPayPerLeadEnabled", categoryFeature.ClassifiedAdPayPerLeadEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdPayPerLeadEnabled : (bool?)null);
            // Counts follow the same rule with int?. An unspecified count is passed as null rather
            // than as the int default of 0, so a stored 0 means the reply actually gave 0.
            this.SetFieldValue(rowCatFeat, "ClassifiedAdPhoneCount", categoryFeature.ClassifiedAdPhoneCountSpecified ? (int?)categoryFeature.ClassifiedAdPhoneCount : (int?)null);
            this.SetFieldValue(rowCatFeat, "ClassifiedAdShippingMethodEnabled", categoryFeature.ClassifiedAdShippingMethodEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdShippingMethodEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "ClassifiedAdStreetCount", categoryFeature.ClassifiedAdStreetCountSpecified ? (int?)categoryFeature.ClassifiedAdStreetCount : (int?)null);
            this.SetFieldValue(rowCatFeat, "CombinedFixedPriceTreatmentEnabled", categoryFeature.CombinedFixedPriceTreatmentEnabledSpecified ? (bool?)categoryFeature.CombinedFixedPriceTreatmentEnabled : (bool?)null);
            // This value is passed as it is, with no Specified check, so whatever the reply holds,
            // null included, goes to SetFieldValue.
            this.SetFieldValue(rowCatFeat, "CompatibleVehicleType", categoryFeature.CompatibleVehicleType);
            this.SetFieldValue(rowCatFeat, "ConditionEnabled", categoryFeature.ConditionEnabledSpecified ? categoryFeature.ConditionEnabled.ToString() : string.Empty);
            // ConditionValues is flattened into one string. It starts with "ConditionHelpURL=" and
            // the URL, then "||IDsAndNames=", then "ID,DisplayName;|;" for each condition. For a
            // URL u and conditions 10 "A" and 20 "B", the result is
            // "ConditionHelpURL=u||IDsAndNames=10,A;|;20,B;|;", with a trailing separator.
            if (categoryFeature.ConditionValues != null)
            {
                StringBuilder condValStr = new StringBuilder();
                condValStr.Append("ConditionHelpURL=" + categoryFeature.ConditionValues.ConditionHelpURL);
                condValStr.Append("||");
                condValStr.Append("IDsAndNames=");
                if (categoryFeature.ConditionValues.Condition != null)
                {
                    foreach (var condition in categoryFeature.ConditionValues.Condition)
                    {
                        // A condition whose ID is not specified is skipped entirely, so its
                        // display name is not stored either.
                        if (condition.IDSpecified)
                        {
                            condValStr.Append(condition.ID);
                            condValStr.Append(",");
                            condValStr.Append(condition.DisplayName);
                            condValStr.Append(";|;");
                        }
                    }
                    this.SetFieldValue(rowCatFeat, "ConditionValues", condValStr.ToString());
                }
                else
                {
                    // With a null Condition array, the prefix already built, help URL included, is
                    // discarded and the column gets an empty string.
                    this.SetFieldValue(rowCatFeat, "ConditionValues", string.Empty);
                }
            }
            else
            {
                // A missing ConditionValues object also stores an empty string, so this column is
                // overwritten on every call, unlike the flat shipping cost columns.
                this.SetFieldValue(rowCatFeat, "ConditionValues", string.Empty);
            }
            this.SetFieldValue(rowCatFeat, "CrossBorderTradeAustraliaEnabled", categoryFeature.CrossBorderTradeAustraliaEnabledSpecified ? (bool?)categoryFeature.CrossBorderTradeAustraliaEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "CrossBorderTradeGBEnabled", categoryFeature.CrossBorderTradeGBEnabledSpecified ? (bool?)categoryFeature.CrossBorderTradeGBEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "CrossBorderTradeNorthAmericaEnabled", categoryFeature.CrossBorderTradeNorthAmericaEnabledSpecified ? (bool?)categoryFeature.CrossBorderTradeNorthAmericaEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "DepositSupported", categoryFeature.DepositSupportedSpecified ? (bool?)categoryFeature.DepositSupported : (bool?)null);
            this.SetFieldValue(rowCatFeat, "DutchBINEnabled", categoryFeature.DutchBINEnabledSpecified ? (bool?)categoryFeature.DutchBINEnabled : (bool?)null);
            // The eBayMotorsPro columns split the same way. The ad format, best offer and payment
            // checkout values are stored in text form, the phone and street counts as int?, and
            // the other flags as bool?.
            this.SetFieldValue(rowCatFeat, "eBayMotorsProAdFormatEnabled", categoryFeature.eBayMotorsProAdFormatEnabledSpecified ? categoryFeature.eBayMotorsProAdFormatEnabled.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "eBayMotorsProAutoAcceptEnabled", categoryFeature.eBayMotorsProAutoAcceptEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProAutoAcceptEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "eBayMotorsProAutoDeclineEnabled", categoryFeature.eBayMotorsProAutoDeclineEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProAutoDeclineEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "eBayMotorsProBestOfferEnabled", categoryFeature.eBayMotorsProBestOfferEnabledSpecified ? categoryFeature.eBayMotorsProBestOfferEnabled.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "eBayMotorsProCompanyNameEnabled", categoryFeature.eBayMotorsProCompanyNameEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProCompanyNameEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "eBayMotorsProContactByAddressEnabled", categoryFeature.eBayMotorsProContactByAddressEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProContactByAddressEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "eBayMotorsProContactByEmailEnabled", categoryFeature.eBayMotorsProContactByEmailEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProContactByEmailEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "eBayMotorsProContactByPhoneEnabled", categoryFeature.eBayMotorsProContactByPhoneEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProContactByPhoneEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "eBayMotorsProCounterOfferEnabled", categoryFeature.eBayMotorsProCounterOfferEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProCounterOfferEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "eBayMotorsProPaymentMethodCheckOutEnabled", categoryFeature.eBayMotorsProPaymentMethodCheckOutEnabledSpecified ? categoryFeature.eBayMotorsProPaymentMethodCheckOutEnabled.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "eBayMotorsProPhoneCount", categoryFeature.eBayMotorsProPhoneCountSpecified ? (int?)categoryFeature.eBayMotorsProPhoneCount : (int?)null);
            this.SetFieldValue(rowCatFeat, "eBayMotorsProSellerContactDetailsEnabled", categoryFeature.eBayMotorsProSellerContactDetailsEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProSellerContactDetailsEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "eBayMotorsProShippingMethodEnabled", categoryFeature.eBayMotorsProShippingMethodEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProShippingMethodEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "eBayMotorsProStreetCount", categoryFeature.eBayMotorsProStreetCountSpecified ? (int?)categoryFeature.eBayMotorsProStreetCount : (int?)null);
            this.SetFieldValue(rowCatFeat, "ExpressConditionRequired", categoryFeature.ExpressConditionRequiredSpecified ? (bool?)categoryFeature.ExpressConditionRequired : (bool?)null);
            this.SetFieldValue(rowCatFeat, "ExpressEnabled", categoryFeature.ExpressEnabledSpecified ? (bool?)categoryFeature.ExpressEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "ExpressPicturesRequired", categoryFeature.ExpressPicturesRequiredSpecified ? (bool?)categoryFeature.ExpressPicturesRequired : (bool?)null);
            this.SetFieldValue(rowCatFeat, "FreeGalleryPlusEnabled", categoryFeature.FreeGalleryPlusEnabledSpecified ? (bool?)categoryFeature.FreeGalleryPlusEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "FreePicturePackEnabled", categoryFeature.FreePicturePackEnabledSpecified ? (bool?)categoryFeature.FreePicturePackEnabled : (bool?)null);
            // The gallery durations are joined with a comma after each one, so durations X and Y
            // give "X,Y,". A missing container stores an empty string.
            if (categoryFeature.GalleryFeaturedDurations != null)
            {
                StringBuilder galFeatAppDur = new StringBuilder();
                foreach (string appDur in categoryFeature.GalleryFeaturedDurations.Duration)
                {
                    galFeatAppDur.Append(appDur);
                    galFeatAppDur.Append(",");
                }
                this.SetFieldValue(rowCatFeat, "GalleryFeaturedDurations", galFeatAppDur.ToString());
            }
            else
            {
                this.SetFieldValue(rowCatFeat, "GalleryFeaturedDurations", string.Empty);
            }
            this.SetFieldValue(rowCatFeat, "GlobalShippingEnabled", categoryFeature.GlobalShippingEnabledSpecified ? (bool?)categoryFeature.GlobalShippingEnabled : (bool?)null);
            // Each of the three group shipping limits is written only when the reply holds it, as
            // the amount and its currencyID text in two columns. When a limit is null, its columns
            // are not touched: an existing row keeps the amount and currency stored earlier, and a
            // new row keeps what NewRow gave it.
            if (categoryFeature.Group1MaxFlatShippingCost != null)
            {
                this.SetFieldValue(rowCatFeat, "Group1MaxFlatShippingCost", categoryFeature.Group1MaxFlatShippingCost.Value);
                this.SetFieldValue(rowCatFeat, "Group1MaxFlatShippingCostCurrency", categoryFeature.Group1MaxFlatShippingCost.currencyID.ToString());
            }
            if (categoryFeature.Group2MaxFlatShippingCost != null)
            {
                this.SetFieldValue(rowCatFeat, "Group2MaxFlatShippingCost", categoryFeature.Group2MaxFlatShippingCost.Value);
                this.SetFieldValue(rowCatFeat, "Group2MaxFlatShippingCostCurrency", categoryFeature.Group2MaxFlatShippingCost.currencyID.ToString());
            }
            if (categoryFeature.Group3MaxFlatShippingCost != null)
            {
                this.SetFieldValue(rowCatFeat, "Group3MaxFlatShippingCost", categoryFeature.Group3MaxFlatShippingCost.Value);
                this.SetFieldValue(rowCatFeat, "Group3MaxFlatShippingCostCurrency", categoryFeature.Group3MaxFlatShippingCost.currencyID.ToString());
            }
            this.SetFieldValue(rowCatFeat, "HandlingTimeEnabled", categoryFeature.HandlingTimeEnabledSpecified ? (bool?)categoryFeature.HandlingTimeEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "HomePageFeaturedEnabled", categoryFeature.HomePageFeaturedEnabledSpecified ? (bool?)categoryFeature.HomePageFeaturedEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "INEscrowWorkflowTimeline", categoryFeature.INEscrowWorkflowTimelineSpecified ? categoryFeature.INEscrowWorkflowTimeline.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "ItemCompatibilityEnabled", categoryFeature.ItemCompatibilityEnabledSpecified ? categoryFeature.ItemCompatibilityEnabled.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "ItemSpecificsEnabled", categoryFeature.ItemSpecificsEnabledSpecified ? categoryFeature.ItemSpecificsEnabled.ToString() : string.Empty);
            // Each listing duration with a specified type becomes "Type=<type>,Value=<value>||",
            // and entries without a type are dropped. Type T with value V, then type U with value
            // W, give "Type=T,Value=V||Type=U,Value=W||". A null array stores an empty string, and
            // so does an array with no typed entries.
            if (categoryFeature.ListingDuration != null)
            {
                StringBuilder listDurStr = new StringBuilder();
                foreach (var listDur in categoryFeature.ListingDuration)
                {
                    if (listDur.typeSpecified)
                    {
                        listDurStr.Append("Type=" + listDur.type.ToString());
                        listDurStr.Append(",");
                        listDurStr.Append("Value=" + listDur.Value.ToString());
                        listDurStr.Append("||");
                    }
                }
                this.SetFieldValue(rowCatFeat, "ListingDuration", listDurStr.ToString());
            }
            else
            {
                this.SetFieldValue(rowCatFeat, "ListingDuration", string.Empty);
            }
            // The LocalMarket columns repeat that split. The ad format, best offer and payment
            // checkout values are stored as text or an empty string, the phone and street counts
            // as int?, and the remaining flags and subscriptions as bool?.
            this.SetFieldValue(rowCatFeat, "LocalMarketAdFormatEnabled", categoryFeature.LocalMarketAdFormatEnabledSpecified ? categoryFeature.LocalMarketAdFormatEnabled.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "LocalMarketAutoAcceptEnabled", categoryFeature.LocalMarketAutoAcceptEnabledSpecified ? (bool?)categoryFeature.LocalMarketAutoAcceptEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "LocalMarketAutoDeclineEnabled", categoryFeature.LocalMarketAutoDeclineEnabledSpecified ? (bool?)categoryFeature.LocalMarketAutoDeclineEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "LocalMarketBestOfferEnabled", categoryFeature.LocalMarketBestOfferEnabledSpecified ? categoryFeature.LocalMarketBestOfferEnabled.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "LocalMarketCompanyNameEnabled", categoryFeature.LocalMarketCompanyNameEnabledSpecified ? (bool?)categoryFeature.LocalMarketCompanyNameEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "LocalMarketContactByAddressEnabled", categoryFeature.LocalMarketContactByAddressEnabledSpecified ? (bool?)categoryFeature.LocalMarketContactByAddressEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "LocalMarketContactByEmailEnabled", categoryFeature.LocalMarketContactByEmailEnabledSpecified ? (bool?)categoryFeature.LocalMarketContactByEmailEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "LocalMarketContactByPhoneEnabled", categoryFeature.LocalMarketContactByPhoneEnabledSpecified ? (bool?)categoryFeature.LocalMarketContactByPhoneEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "LocalMarketCounterOfferEnabled", categoryFeature.LocalMarketCounterOfferEnabledSpecified ? (bool?)categoryFeature.LocalMarketCounterOfferEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "LocalMarketNonSubscription", categoryFeature.LocalMarketNonSubscriptionSpecified ? (bool?)categoryFeature.LocalMarketNonSubscription : (bool?)null);
            this.SetFieldValue(rowCatFeat, "LocalMarketPaymentMethodCheckOutEnabled", categoryFeature.LocalMarketPaymentMethodCheckOutEnabledSpecified ? categoryFeature.LocalMarketPaymentMethodCheckOutEnabled.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "LocalMarketPhoneCount", categoryFeature.LocalMarketPhoneCountSpecified ? (int?)categoryFeature.LocalMarketPhoneCount : (int?)null);
            this.SetFieldValue(rowCatFeat, "LocalMarketPremiumSubscription", categoryFeature.LocalMarketPremiumSubscriptionSpecified ? (bool?)categoryFeature.LocalMarketPremiumSubscription : (bool?)null);
            this.SetFieldValue(rowCatFeat, "LocalMarketRegularSubscription", categoryFeature.LocalMarketRegularSubscriptionSpecified ? (bool?)categoryFeature.LocalMarketRegularSubscription : (bool?)null);
            this.SetFieldValue(rowCatFeat, "LocalMarketSellerContactDetailsEnabled", categoryFeature.LocalMarketSellerContactDetailsEnabledSpecified ? (bool?)categoryFeature.LocalMarketSellerContactDetailsEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "LocalMarketShippingMethodEnabled", categoryFeature.LocalMarketShippingMethodEnabledSpecified ? (bool?)categoryFeature.LocalMarketShippingMethodEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "LocalMarketSpecialitySubscription", categoryFeature.LocalMarketSpecialitySubscriptionSpecified ? (bool?)categoryFeature.LocalMarketSpecialitySubscription : (bool?)null);
            this.SetFieldValue(rowCatFeat, "LocalMarketStreetCount", categoryFeature.LocalMarketStreetCountSpecified ? (int?)categoryFeature.LocalMarketStreetCount : (int?)null);
            // Like the group limits, the overall flat shipping cost and its currency are written
            // only when present and are otherwise left as they were.
            if (categoryFeature.MaxFlatShippingCost != null)
            {
                this.SetFieldValue(rowCatFeat, "MaxFlatShippingCost", categoryFeature.MaxFlatShippingCost.Value);
                this.SetFieldValue(rowCatFeat, "MaxFlatShippingCostCurrency", categoryFeature.MaxFlatShippingCost.currencyID.ToString());
            }
            this.SetFieldValue(rowCatFeat, "MaxGranularFitmentCount", categoryFeature.MaxGranularFitmentCountSpecified ? (int?)categoryFeature.MaxGranularFitmentCount : (int?)null);
            this.SetFieldValue(rowCatFeat, "MaxItemCompatibility", categoryFeature.MaxItemCompatibilitySpecified ? (int?)categoryFeature.MaxItemCompatibility : (int?)null);
            // The minimum reserve price is the one value passed as double?, and it is null when
            // not specified.
            this.SetFieldValue(rowCatFeat, "MinimumReservePrice", categoryFeature.MinimumReservePriceSpecified ? (double?)categoryFeature.MinimumReservePrice : (double?)null);
            this.SetFieldValue(rowCatFeat, "MinItemCompatibility", categoryFeature.MinItemCompatibilitySpecified ? (int?)categoryFeature.MinItemCompatibility : (int?)null);
            // NonSubscription and the Premium, Regular and Speciality subscription columns below
            // are stored in text form, unlike the LocalMarket subscription columns, which are
            // bool?. A reader of the table meets empty text for a missing value here and null
            // there.
            this.SetFieldValue(rowCatFeat, "NonSubscription", categoryFeature.NonSubscriptionSpecified ? categoryFeature.NonSubscription.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "PaisaPayFullEscrowEnabled", categoryFeature.PaisaPayFullEscrowEnabledSpecified ? (bool?)categoryFeature.PaisaPayFullEscrowEnabled : (bool?)null);
            // Payment methods get ";|;" only between items, decided by the builder's length, so
            // methods A and B give "A;|;B" with no trailing separator. An empty array stores an
            // empty string. A null array leaves the column unwritten, so an existing row keeps its
            // earlier list.
            if (categoryFeature.PaymentMethod != null)
            {
                StringBuilder payMethod = new StringBuilder();
                foreach (var pm in categoryFeature.PaymentMethod)
                {
                    if (payMethod.Length > 0)
                    {
                        payMethod.Append(";|;");
                    }
                    payMethod.Append(pm.ToString());
                }
                this.SetFieldValue(rowCatFeat, "PaymentMethod", payMethod.ToString());
            }
            // The payment options group and payment profile group are stored in their text form.
            // The return policy and shipping profile groups further down are stored the same way.
            this.SetFieldValue(rowCatFeat, "PaymentOptionsGroup", categoryFeature.PaymentOptionsGroupSpecified ? categoryFeature.PaymentOptionsGroup.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "PaymentProfileCategoryGroup", categoryFeature.PaymentProfileCategoryGroupSpecified ? categoryFeature.PaymentProfileCategoryGroup.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "PayPalBuyerProtectionEnabled", categoryFeature.PayPalBuyerProtectionEnabledSpecified ? (bool?)categoryFeature.PayPalBuyerProtectionEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "PayPalRequired", categoryFeature.PayPalRequiredSpecified ? (bool?)categoryFeature.PayPalRequired : (bool?)null);
            this.SetFieldValue(rowCatFeat, "PayPalRequiredForStoreOwner", categoryFeature.PayPalRequiredForStoreOwnerSpecified ? (bool?)categoryFeature.PayPalRequiredForStoreOwner : (bool?)null);
            this.SetFieldValue(rowCatFeat, "PremiumSubscription", categoryFeature.PremiumSubscriptionSpecified ? categoryFeature.PremiumSubscription.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "ProductCreationEnabled", categoryFeature.ProductCreationEnabledSpecified ? categoryFeature.ProductCreationEnabled.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "ProPackEnabled", categoryFeature.ProPackEnabledSpecified ? (bool?)categoryFeature.ProPackEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "ProPackPlusEnabled", categoryFeature.ProPackPlusEnabledSpecified ? (bool?)categoryFeature.ProPackPlusEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "RegularSubscription", categoryFeature.RegularSubscriptionSpecified ? categoryFeature.RegularSubscription.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "ReturnPolicyEnabled", categoryFeature.ReturnPolicyEnabledSpecified ? (bool?)categoryFeature.ReturnPolicyEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "ReturnPolicyProfileCategoryGroup", categoryFeature.ReturnPolicyProfileCategoryGroupSpecified ? categoryFeature.ReturnPolicyProfileCategoryGroup.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "RevisePriceAllowed", categoryFeature.RevisePriceAllowedSpecified ? (bool?)categoryFeature.RevisePriceAllowed : (bool?)null);
            this.SetFieldValue(rowCatFeat, "ReviseQuantityAllowed", categoryFeature.ReviseQuantityAllowedSpecified ? (bool?)categoryFeature.ReviseQuantityAllowed : (bool?)null);
            this.SetFieldValue(rowCatFeat, "SafePaymentRequired", categoryFeature.SafePaymentRequiredSpecified ? (bool?)categoryFeature.SafePaymentRequired : (bool?)null);
            this.SetFieldValue(rowCatFeat, "SellerContactDetailsEnabled", categoryFeature.SellerContactDetailsEnabledSpecified ? (bool?)categoryFeature.SellerContactDetailsEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "ShippingProfileCategoryGroup", categoryFeature.ShippingProfileCategoryGroupSpecified ? categoryFeature.ShippingProfileCategoryGroup.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "ShippingTermsRequired", categoryFeature.ShippingTermsRequiredSpecified ? (bool?)categoryFeature.ShippingTermsRequired : (bool?)null);
            this.SetFieldValue(rowCatFeat, "SkypeMeNonTransactionalEnabled", categoryFeature.SkypeMeNonTransactionalEnabledSpecified ? (bool?)categoryFeature.SkypeMeNonTransactionalEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "SkypeMeTransactionalEnabled", categoryFeature.SkypeMeTransactionalEnabledSpecified ? (bool?)categoryFeature.SkypeMeTransactionalEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "SpecialitySubscription", categoryFeature.SpecialitySubscriptionSpecified ? categoryFeature.SpecialitySubscription.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "StoreInventoryEnabled", categoryFeature.StoreInventoryEnabledSpecified ? (bool?)categoryFeature.StoreInventoryEnabled : (bool?)null);
            // The extended store durations are joined like the gallery durations, with a comma
            // after each one, and a missing container stores an empty string.
            if (categoryFeature.StoreOwnerExtendedListingDurations != null)
            {
                StringBuilder storeExtList = new StringBuilder();
                foreach (var duration in categoryFeature.StoreOwnerExtendedListingDurations.Duration)
                {
                    storeExtList.Append(duration);
                    storeExtList.Append(",");
                }
                this.SetFieldValue(rowCatFeat, "StoreOwnerExtendedListingDurations", storeExtList.ToString());
            }
            else
            {
                this.SetFieldValue(rowCatFeat, "StoreOwnerExtendedListingDurations", string.Empty);
            }
            this.SetFieldValue(rowCatFeat, "TransactionConfirmationRequestEnabled", categoryFeature.TransactionConfirmationRequestEnabledSpecified ? (bool?)categoryFeature.TransactionConfirmationRequestEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "UserConsentRequired", categoryFeature.UserConsentRequiredSpecified ? (bool?)categoryFeature.UserConsentRequired : (bool?)null);
            this.SetFieldValue(rowCatFeat, "ValueCategory", categoryFeature.ValueCategorySpecified ? (bool?)categoryFeature.ValueCategory : (bool?)null);
            this.SetFieldValue(rowCatFeat, "VariationsEnabled", categoryFeature.VariationsEnabledSpecified ? (bool?)categoryFeature.VariationsEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "VINSupported", categoryFeature.VINSupportedSpecified ? (bool?)categoryFeature.VINSupported : (bool?)null);
            this.SetFieldValue(rowCatFeat, "VRMSupported", categoryFeature.VRMSupportedSpecified ? (bool?)categoryFeature.VRMSupported : (bool?)null);
            this.SetFieldValue(rowCatFeat, "ValuePackEnabled", categoryFeature.ValuePackEnabledSpecified ? (bool?)categoryFeature.ValuePackEnabled : (bool?)null);
            // eBay Feature
            this.SetFieldValue(rowCatFeat, "AdditionalCompatibilityEnabled", categoryFeature.AdditionalCompatibilityEnabledSpecified ? (bool?)categoryFeature.AdditionalCompatibilityEnabled : (bool?)null);
            // The identifier flags split: BrandMPNIdentifierEnabled is stored as bool?, while
            // EANEnabled, ISBNEnabled and UPCEnabled are stored in text form with an empty string
            // when unspecified.
            this.SetFieldValue(rowCatFeat, "BrandMPNIdentifierEnabled", categoryFeature.BrandMPNIdentifierEnabledSpecified ? (bool?)categoryFeature.BrandMPNIdentifierEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "EANEnabled", categoryFeature.EANEnabledSpecified ? categoryFeature.EANEnabled.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "ISBNEnabled", categoryFeature.ISBNEnabledSpecified ? categoryFeature.ISBNEnabled.ToString() : string.Empty);
            this.SetFieldValue(rowCatFeat, "PickupDropOffEnabled", categoryFeature.PickupDropOffEnabledSpecified ? (bool?)categoryFeature.PickupDropOffEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "SellerProvidedTitleSupported", categoryFeature.SellerProvidedTitleSupportedSpecified ? (bool?)categoryFeature.SellerProvidedTitleSupported : (bool?)null);
            this.SetFieldValue(rowCatFeat, "StoreOwnerExtendedListingDurationsEnabled", categoryFeature.StoreOwnerExtendedListingDurationsEnabledSpecified ? (bool?)categoryFeature.StoreOwnerExtendedListingDurationsEnabled : (bool?)null);
            this.SetFieldValue(rowCatFeat, "UPCEnabled", categoryFeature.UPCEnabledSpecified ? categoryFeature.UPCEnabled.ToString() : string.Empty);

            // A new row is added only after all its columns are set. If an assignment above
            // throws, a new row never reaches the table, whereas an existing row keeps the values
            // written before the failure.
            if (isNew)
            {
                dtCategoryFeatures.Rows.Add(rowCatFeat);
            }
        }
    }
}
