/*
 * Copies one eBay site's default category-feature settings, delivered as a SiteDefaultsType, into
 * the row of a category-features DataTable that matches the site and category ID "0", creating
 * that row when none exists. Every property goes through SetFieldValue, one column at a time.
 * Optional value-type properties are checked against their Specified flags and stored as a string,
 * an empty string, a nullable value or null. List-valued properties are flattened into delimited
 * strings. Changes stay in the in-memory DataTable, and a new row joins it only after all of its
 * columns are filled.
 */
#region Directives

using eBayAPIManager;
using eBayAPIManager.ebaySvc;

using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows;

#endregion Directives

namespace DatabaseManager {
	public abstract partial class BaseSQLServerDatabaseManagerType :IDatabaseManager {
		#region Methods

		#region UpdateCategoryFeatureData

		/// <summary>
		/// Upserts the site-defaults row for siteCode in dtCategoryFeatures from categoryFeature.
		/// The category ID is fixed at "0", so each site has one defaults row, separate from rows
		/// keyed by real category IDs. The table must already have every column named below,
		/// because SetFieldValue is handed each column by name.
		/// </summary>
		private void UpdateCategoryFeatureData(SiteCodeType siteCode, DataTable dtCategoryFeatures, SiteDefaultsType categoryFeature) {
			string categoryId = "0";
			// The filter is built by string formatting, and siteCode is an enum, so its member
			// name is used. For a site value named US the filter reads SiteID = 'US' AND
			// CategoryID = '0'. If several rows match, only the first is updated.
			DataRow[] drCategoryFeatures = dtCategoryFeatures.Select(string.Format("SiteID = '{0}' AND CategoryID = '{1}'", siteCode, categoryId));
			DataRow drCategoryFeature;
			bool newCategoryFeature = false;

			if (drCategoryFeatures.Length > 0) {
				drCategoryFeature = drCategoryFeatures[0];
			}
			else {
				// NewRow gives a detached row with the table's schema but no key values. It is not
				// in the table yet; it is added at the end, once every column has been set.
				drCategoryFeature = dtCategoryFeatures.NewRow();
				newCategoryFeature = true;
			}

			// IsDeleted is reset on every call, so a row that an earlier pass had flagged is
			// cleared again whenever the site's defaults are fetched.
			drCategoryFeature["IsDeleted"] = false;

			// For an existing row, AcceptChanges commits the IsDeleted reset together with any
			// earlier pending edits, and the row returns to Unchanged. Only the SetFieldValue
			// calls below can then mark it Modified. A new detached row is skipped here because it
			// stays in its detached, to-be-added state.
			if (!newCategoryFeature) {
				drCategoryFeature.AcceptChanges();
			}

			// The key columns are written for existing rows too. That is what gives a freshly
			// created row its SiteID and CategoryID, the same values the Select above matched on.
			SetFieldValue(drCategoryFeature, "SiteID", siteCode.ToString());
			SetFieldValue(drCategoryFeature, "CategoryID", categoryId);
			// The generated service types follow the XmlSerializer pattern, in which a value-type
			// property has a companion Specified flag telling whether the element was present.
			// Properties written with ToString are stored as text, and an empty string means the
			// value was absent.
			SetFieldValue(drCategoryFeature, "AdFormatEnabled", categoryFeature.AdFormatEnabledSpecified ? categoryFeature.AdFormatEnabled.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "AttributeConversionEnabled", categoryFeature.AttributeConversionEnabledSpecified ? categoryFeature.AttributeConversionEnabled.ToString() : string.Empty);
			// The (bool?) cast gives both branches of the conditional a common type, so an absent
			// flag reaches SetFieldValue as null rather than false. Every bool-valued column below
			// uses the same form.
			SetFieldValue(drCategoryFeature, "BestOfferAutoAcceptEnabled", categoryFeature.BestOfferAutoAcceptEnabledSpecified ? (bool?)categoryFeature.BestOfferAutoAcceptEnabled : null);
			SetFieldValue(drCategoryFeature, "BestOfferAutoDeclineEnabled", categoryFeature.BestOfferAutoDeclineEnabledSpecified ? (bool?)categoryFeature.BestOfferAutoDeclineEnabled : null);
			SetFieldValue(drCategoryFeature, "BestOfferCounterEnabled", categoryFeature.BestOfferCounterEnabledSpecified ? (bool?)categoryFeature.BestOfferCounterEnabled : null);
			SetFieldValue(drCategoryFeature, "BestOfferEnabled", categoryFeature.BestOfferEnabledSpecified ? (bool?)categoryFeature.BestOfferEnabled : null);
			SetFieldValue(drCategoryFeature, "BuyerGuaranteeEnabled", categoryFeature.BuyerGuaranteeEnabledSpecified ? (bool?)categoryFeature.BuyerGuaranteeEnabled : null);
			SetFieldValue(drCategoryFeature, "ClassifiedAdAutoAcceptEnabled", categoryFeature.ClassifiedAdAutoAcceptEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdAutoAcceptEnabled : null);
			SetFieldValue(drCategoryFeature, "ClassifiedAdAutoDeclineEnabled", categoryFeature.ClassifiedAdAutoDeclineEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdAutoDeclineEnabled : null);
			// Within one feature family the columns differ in form: this BestOffer setting is
			// stored as text through ToString, while the neighbouring auto-accept and auto-decline
			// flags are nullable booleans. Any new column must copy the form its column type
			// expects.
			SetFieldValue(drCategoryFeature, "ClassifiedAdBestOfferEnabled", categoryFeature.ClassifiedAdBestOfferEnabledSpecified ? categoryFeature.ClassifiedAdBestOfferEnabled.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "ClassifiedAdCompanyNameEnabled", categoryFeature.ClassifiedAdCompanyNameEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdCompanyNameEnabled : null);
			SetFieldValue(drCategoryFeature, "ClassifiedAdContactByAddressEnabled", categoryFeature.ClassifiedAdContactByAddressEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdContactByAddressEnabled : null);
			SetFieldValue(drCategoryFeature, "ClassifiedAdContactByEmailEnabled", categoryFeature.ClassifiedAdContactByEmailEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdContactByEmailEnabled : null);
			SetFieldValue(drCategoryFeature, "ClassifiedAdContactByPhoneEnabled", categoryFeature.ClassifiedAdContactByPhoneEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdContactByPhoneEnabled : null);
			SetFieldValue(drCategoryFeature, "ClassifiedAdCounterOfferEnabled", categoryFeature.ClassifiedAdCounterOfferEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdCounterOfferEnabled : null);
			SetFieldValue(drCategoryFeature, "ClassifiedAdPaymentMethodEnabled", categoryFeature.ClassifiedAdPaymentMethodEnabledSpecified ? categoryFeature.ClassifiedAdPaymentMethodEnabled.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "ClassifiedAdPayPerLeadEnabled", categoryFeature.ClassifiedAdPayPerLeadEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdPayPerLeadEnabled : null);
			// Counts use an (int?) cast, so an unspecified count is passed as null rather than
			// zero. The street count, the eBayMotorsPro counts and the LocalMarket counts below
			// follow the same rule.
			SetFieldValue(drCategoryFeature, "ClassifiedAdPhoneCount", categoryFeature.ClassifiedAdPhoneCountSpecified ? (int?)categoryFeature.ClassifiedAdPhoneCount : null);
			SetFieldValue(drCategoryFeature, "ClassifiedAdShippingMethodEnabled", categoryFeature.ClassifiedAdShippingMethodEnabledSpecified ? (bool?)categoryFeature.ClassifiedAdShippingMethodEnabled : null);
			SetFieldValue(drCategoryFeature, "ClassifiedAdStreetCount", categoryFeature.ClassifiedAdStreetCountSpecified ? (int?)categoryFeature.ClassifiedAdStreetCount : null);
			SetFieldValue(drCategoryFeature, "CombinedFixedPriceTreatmentEnabled", categoryFeature.CombinedFixedPriceTreatmentEnabledSpecified ? (bool?)categoryFeature.CombinedFixedPriceTreatmentEnabled : null);
			// CompatibleVehicleType is passed through as it is, without a Specified check, so
			// whatever the property holds, null included, goes straight to SetFieldValue.
			SetFieldValue(drCategoryFeature, "CompatibleVehicleType", categoryFeature.CompatibleVehicleType);
			SetFieldValue(drCategoryFeature, "ConditionEnabled", categoryFeature.ConditionEnabledSpecified ? categoryFeature.ConditionEnabled.ToString() : string.Empty);

			// ConditionValues is flattened into one string. The help URL comes first, then "||",
			// then one ID,name pair per condition, each followed by ";|;". For help URL h and
			// conditions 1000 New and 3000 Used, the result is
			// ConditionHelpURL=h||IDsAndNames=1000,New;|;3000,Used;|;. A condition without a
			// specified ID is left out.
			if (categoryFeature.ConditionValues != null) {
				System.Text.StringBuilder tempConditionValues = new System.Text.StringBuilder();
				tempConditionValues.Append("ConditionHelpURL=" + categoryFeature.ConditionValues.ConditionHelpURL);
				tempConditionValues.Append("||");
				tempConditionValues.Append("IDsAndNames=");

				foreach (ConditionType condition in categoryFeature.ConditionValues.Condition) {
					if (condition.IDSpecified) {
						tempConditionValues.Append(condition.ID);
						tempConditionValues.Append(",");
						tempConditionValues.Append(condition.DisplayName);
						tempConditionValues.Append(";|;");
					}
				}
				SetFieldValue(drCategoryFeature, "ConditionValues", tempConditionValues.ToString());
			}
			else {
				// When ConditionValues is absent the column gets an empty string, so stale text
				// from an earlier fetch is overwritten.
				SetFieldValue(drCategoryFeature, "ConditionValues", string.Empty);
			}

			// The three cross-border trade flags are independent nullable booleans; each one is
			// stored as null when its Specified flag is false.
			SetFieldValue(drCategoryFeature, "CrossBorderTradeAustraliaEnabled", categoryFeature.CrossBorderTradeAustraliaEnabledSpecified ? (bool?)categoryFeature.CrossBorderTradeAustraliaEnabled : null);
			SetFieldValue(drCategoryFeature, "CrossBorderTradeGBEnabled", categoryFeature.CrossBorderTradeGBEnabledSpecified ? (bool?)categoryFeature.CrossBorderTradeGBEnabled : null);
			SetFieldValue(drCategoryFeature, "CrossBorderTradeNorthAmericaEnabled", categoryFeature.CrossBorderTradeNorthAmericaEnabledSpecified ? (bool?)categoryFeature.CrossBorderTradeNorthAmericaEnabled : null);
			SetFieldValue(drCategoryFeature, "DepositSupported", categoryFeature.DepositSupportedSpecified ? (bool?)categoryFeature.DepositSupported : null);
			SetFieldValue(drCategoryFeature, "DutchBINEnabled", categoryFeature.DutchBINEnabledSpecified ? (bool?)categoryFeature.DutchBINEnabled : null);
			// The eBayMotorsPro block repeats the pattern of the ClassifiedAd block: ad-format,
			// best-offer and checkout columns are text through ToString, and the other flags and
			// counts are nullable.
			SetFieldValue(drCategoryFeature, "eBayMotorsProAdFormatEnabled", categoryFeature.eBayMotorsProAdFormatEnabledSpecified ? categoryFeature.eBayMotorsProAdFormatEnabled.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "eBayMotorsProAutoAcceptEnabled", categoryFeature.eBayMotorsProAutoAcceptEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProAutoAcceptEnabled : null);
			SetFieldValue(drCategoryFeature, "eBayMotorsProAutoDeclineEnabled", categoryFeature.eBayMotorsProAutoDeclineEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProAutoDeclineEnabled : null);
			SetFieldValue(drCategoryFeature, "eBayMotorsProBestOfferEnabled", categoryFeature.eBayMotorsProBestOfferEnabledSpecified ? categoryFeature.eBayMotorsProBestOfferEnabled.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "eBayMotorsProCompanyNameEnabled", categoryFeature.eBayMotorsProCompanyNameEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProCompanyNameEnabled : null);
			SetFieldValue(drCategoryFeature, "eBayMotorsProContactByAddressEnabled", categoryFeature.eBayMotorsProContactByAddressEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProContactByAddressEnabled : null);
			SetFieldValue(drCategoryFeature, "eBayMotorsProContactByEmailEnabled", categoryFeature.eBayMotorsProContactByEmailEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProContactByEmailEnabled : null);
			SetFieldValue(drCategoryFeature, "eBayMotorsProContactByPhoneEnabled", categoryFeature.eBayMotorsProContactByPhoneEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProContactByPhoneEnabled : null);
			SetFieldValue(drCategoryFeature, "eBayMotorsProCounterOfferEnabled", categoryFeature.eBayMotorsProCounterOfferEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProCounterOfferEnabled : null);
			SetFieldValue(drCategoryFeature, "eBayMotorsProPaymentMethodCheckOutEnabled", categoryFeature.eBayMotorsProPaymentMethodCheckOutEnabledSpecified ? categoryFeature.eBayMotorsProPaymentMethodCheckOutEnabled.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "eBayMotorsProPhoneCount", categoryFeature.eBayMotorsProPhoneCountSpecified ? (int?)categoryFeature.eBayMotorsProPhoneCount : null);
			SetFieldValue(drCategoryFeature, "eBayMotorsProSellerContactDetailsEnabled", categoryFeature.eBayMotorsProSellerContactDetailsEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProSellerContactDetailsEnabled : null);
			SetFieldValue(drCategoryFeature, "eBayMotorsProShippingMethodEnabled", categoryFeature.eBayMotorsProShippingMethodEnabledSpecified ? (bool?)categoryFeature.eBayMotorsProShippingMethodEnabled : null);
			SetFieldValue(drCategoryFeature, "eBayMotorsProStreetCount", categoryFeature.eBayMotorsProStreetCountSpecified ? (int?)categoryFeature.eBayMotorsProStreetCount : null);
			SetFieldValue(drCategoryFeature, "ExpressConditionRequired", categoryFeature.ExpressConditionRequiredSpecified ? (bool?)categoryFeature.ExpressConditionRequired : null);
			SetFieldValue(drCategoryFeature, "ExpressEnabled", categoryFeature.ExpressEnabledSpecified ? (bool?)categoryFeature.ExpressEnabled : null);
			SetFieldValue(drCategoryFeature, "ExpressPicturesRequired", categoryFeature.ExpressPicturesRequiredSpecified ? (bool?)categoryFeature.ExpressPicturesRequired : null);
			SetFieldValue(drCategoryFeature, "FreeGalleryPlusEnabled", categoryFeature.FreeGalleryPlusEnabledSpecified ? (bool?)categoryFeature.FreeGalleryPlusEnabled : null);
			SetFieldValue(drCategoryFeature, "FreePicturePackEnabled", categoryFeature.FreePicturePackEnabledSpecified ? (bool?)categoryFeature.FreePicturePackEnabled : null);

			// The gallery durations are joined with a comma after each entry, trailing one
			// included, so durations a and b become a,b, and an empty Duration array gives an
			// empty string.
			if (categoryFeature.GalleryFeaturedDurations != null) {
				System.Text.StringBuilder tempGalleryFeaturedDurations = new System.Text.StringBuilder();
				foreach (string duration in categoryFeature.GalleryFeaturedDurations.Duration) {
					tempGalleryFeaturedDurations.Append(duration);
					tempGalleryFeaturedDurations.Append(",");
				}
				SetFieldValue(drCategoryFeature, "GalleryFeaturedDurations", tempGalleryFeaturedDurations.ToString());
			}
			else {
				SetFieldValue(drCategoryFeature, "GalleryFeaturedDurations", string.Empty);
			}

			SetFieldValue(drCategoryFeature, "GlobalShippingEnabled", categoryFeature.GlobalShippingEnabledSpecified ? (bool?)categoryFeature.GlobalShippingEnabled : null);

			// Each amount is stored as a double value plus a separate currency column holding the
			// currencyID enum name. There is no else branch, so when the amount is absent an
			// existing row keeps whatever these two columns held before.
			if (categoryFeature.Group1MaxFlatShippingCost != null) {
				SetFieldValue(drCategoryFeature, "Group1MaxFlatShippingCost", (double?)categoryFeature.Group1MaxFlatShippingCost.Value);
				SetFieldValue(drCategoryFeature, "Group1MaxFlatShippingCostCurrency", categoryFeature.Group1MaxFlatShippingCost.currencyID.ToString());
			}

			if (categoryFeature.Group2MaxFlatShippingCost != null) {
				SetFieldValue(drCategoryFeature, "Group2MaxFlatShippingCost", (double?)categoryFeature.Group2MaxFlatShippingCost.Value);
				SetFieldValue(drCategoryFeature, "Group2MaxFlatShippingCostCurrency", categoryFeature.Group2MaxFlatShippingCost.currencyID.ToString());
			}

			if (categoryFeature.Group3MaxFlatShippingCost != null) {
				SetFieldValue(drCategoryFeature, "Group3MaxFlatShippingCost", (double?)categoryFeature.Group3MaxFlatShippingCost.Value);
				SetFieldValue(drCategoryFeature, "Group3MaxFlatShippingCostCurrency", categoryFeature.Group3MaxFlatShippingCost.currencyID.ToString());
			}

			// These flags follow the same rule: the value is used only when its Specified flag is
			// set, otherwise null is passed.
			SetFieldValue(drCategoryFeature, "HandlingTimeEnabled", categoryFeature.HandlingTimeEnabledSpecified ? (bool?)categoryFeature.HandlingTimeEnabled : null);
			SetFieldValue(drCategoryFeature, "HomePageFeaturedEnabled", categoryFeature.HomePageFeaturedEnabledSpecified ? (bool?)categoryFeature.HomePageFeaturedEnabled : null);
			// INEscrowWorkflowTimeline, ItemCompatibilityEnabled and ItemSpecificsEnabled are
			// written as their ToString text, and as an empty string when unspecified.
			SetFieldValue(drCategoryFeature, "INEscrowWorkflowTimeline", categoryFeature.INEscrowWorkflowTimelineSpecified ? categoryFeature.INEscrowWorkflowTimeline.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "ItemCompatibilityEnabled", categoryFeature.ItemCompatibilityEnabledSpecified ? categoryFeature.ItemCompatibilityEnabled.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "ItemSpecificsEnabled", categoryFeature.ItemSpecificsEnabledSpecified ? categoryFeature.ItemSpecificsEnabled.ToString() : string.Empty);

			// Each listing duration becomes Type=name,Value=value followed by "||". Two entries
			// therefore give Type=A,Value=X||Type=B,Value=Y||. Entries whose type flag is not
			// specified are dropped entirely, even when they hold a Value.
			if (categoryFeature.ListingDuration != null) {
				System.Text.StringBuilder tempListingDuration = new System.Text.StringBuilder();
				foreach (ListingDurationReferenceType listingDuration in categoryFeature.ListingDuration) {
					if (listingDuration.typeSpecified) {
						tempListingDuration.Append("Type=" + listingDuration.type.ToString());
						tempListingDuration.Append(",");
						tempListingDuration.Append("Value=" + listingDuration.Value.ToString());
						tempListingDuration.Append("||");
					}
				}
				SetFieldValue(drCategoryFeature, "ListingDuration", tempListingDuration.ToString());
			}
			else {
				// An absent ListingDuration array clears the column to an empty string rather than
				// leaving the previous list.
				SetFieldValue(drCategoryFeature, "ListingDuration", string.Empty);
			}

			// The LocalMarket columns mirror the eBayMotorsPro ones, with subscription flags
			// added. Here the subscription flags are nullable booleans, while the site-level
			// subscription columns further down are stored as text.
			SetFieldValue(drCategoryFeature, "LocalMarketAdFormatEnabled", categoryFeature.LocalMarketAdFormatEnabledSpecified ? categoryFeature.LocalMarketAdFormatEnabled.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "LocalMarketAutoAcceptEnabled", categoryFeature.LocalMarketAutoAcceptEnabledSpecified ? (bool?)categoryFeature.LocalMarketAutoAcceptEnabled : null);
			SetFieldValue(drCategoryFeature, "LocalMarketAutoDeclineEnabled", categoryFeature.LocalMarketAutoDeclineEnabledSpecified ? (bool?)categoryFeature.LocalMarketAutoDeclineEnabled : null);
			SetFieldValue(drCategoryFeature, "LocalMarketBestOfferEnabled", categoryFeature.LocalMarketBestOfferEnabledSpecified ? categoryFeature.LocalMarketBestOfferEnabled.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "LocalMarketCompanyNameEnabled", categoryFeature.LocalMarketCompanyNameEnabledSpecified ? (bool?)categoryFeature.LocalMarketCompanyNameEnabled : null);
			SetFieldValue(drCategoryFeature, "LocalMarketContactByAddressEnabled", categoryFeature.LocalMarketContactByAddressEnabledSpecified ? (bool?)categoryFeature.LocalMarketContactByAddressEnabled : null);
			SetFieldValue(drCategoryFeature, "LocalMarketContactByEmailEnabled", categoryFeature.LocalMarketContactByEmailEnabledSpecified ? (bool?)categoryFeature.LocalMarketContactByEmailEnabled : null);
			SetFieldValue(drCategoryFeature, "LocalMarketContactByPhoneEnabled", categoryFeature.LocalMarketContactByPhoneEnabledSpecified ? (bool?)categoryFeature.LocalMarketContactByPhoneEnabled : null);
			SetFieldValue(drCategoryFeature, "LocalMarketCounterOfferEnabled", categoryFeature.LocalMarketCounterOfferEnabledSpecified ? (bool?)categoryFeature.LocalMarketCounterOfferEnabled : null);
			SetFieldValue(drCategoryFeature, "LocalMarketNonSubscription", categoryFeature.LocalMarketNonSubscriptionSpecified ? (bool?)categoryFeature.LocalMarketNonSubscription : null);
			SetFieldValue(drCategoryFeature, "LocalMarketPaymentMethodCheckOutEnabled", categoryFeature.LocalMarketPaymentMethodCheckOutEnabledSpecified ? categoryFeature.LocalMarketPaymentMethodCheckOutEnabled.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "LocalMarketPhoneCount", categoryFeature.LocalMarketPhoneCountSpecified ? (int?)categoryFeature.LocalMarketPhoneCount : null);
			SetFieldValue(drCategoryFeature, "LocalMarketPremiumSubscription", categoryFeature.LocalMarketPremiumSubscriptionSpecified ? (bool?)categoryFeature.LocalMarketPremiumSubscription : null);
			SetFieldValue(drCategoryFeature, "LocalMarketRegularSubscription", categoryFeature.LocalMarketRegularSubscriptionSpecified ? (bool?)categoryFeature.LocalMarketRegularSubscription : null);
			SetFieldValue(drCategoryFeature, "LocalMarketSellerContactDetailsEnabled", categoryFeature.LocalMarketSellerContactDetailsEnabledSpecified ? (bool?)categoryFeature.LocalMarketSellerContactDetailsEnabled : null);
			SetFieldValue(drCategoryFeature, "LocalMarketShippingMethodEnabled", categoryFeature.LocalMarketShippingMethodEnabledSpecified ? (bool?)categoryFeature.LocalMarketShippingMethodEnabled : null);
			SetFieldValue(drCategoryFeature, "LocalMarketSpecialitySubscription", categoryFeature.LocalMarketSpecialitySubscriptionSpecified ? (bool?)categoryFeature.LocalMarketSpecialitySubscription : null);
			SetFieldValue(drCategoryFeature, "LocalMarketStreetCount", categoryFeature.LocalMarketStreetCountSpecified ? (int?)categoryFeature.LocalMarketStreetCount : null);

			// Like the group amounts, the overall maximum flat shipping cost is written only when
			// present, so with no amount the existing value and currency are left as they were.
			if (categoryFeature.MaxFlatShippingCost != null) {
				SetFieldValue(drCategoryFeature, "MaxFlatShippingCost", (double?)categoryFeature.MaxFlatShippingCost.Value);
				SetFieldValue(drCategoryFeature, "MaxFlatShippingCostCurrency", categoryFeature.MaxFlatShippingCost.currencyID.ToString());
			}

			// The fitment and compatibility limits are nullable ints. The minimum reserve price is
			// cast to double?, so an unspecified price is passed as null rather than zero.
			SetFieldValue(drCategoryFeature, "MaxGranularFitmentCount", categoryFeature.MaxGranularFitmentCountSpecified ? (int?)categoryFeature.MaxGranularFitmentCount : null);
			SetFieldValue(drCategoryFeature, "MaxItemCompatibility", categoryFeature.MaxItemCompatibilitySpecified ? (int?)categoryFeature.MaxItemCompatibility : null);
			SetFieldValue(drCategoryFeature, "MinimumReservePrice", categoryFeature.MinimumReservePriceSpecified ? (double?)categoryFeature.MinimumReservePrice : null);
			SetFieldValue(drCategoryFeature, "MinItemCompatibility", categoryFeature.MinItemCompatibilitySpecified ? (int?)categoryFeature.MinItemCompatibility : null);
			// NonSubscription, and PremiumSubscription, RegularSubscription and
			// SpecialitySubscription below, are written through ToString, unlike the LocalMarket
			// subscription flags above, which are nullable booleans.
			SetFieldValue(drCategoryFeature, "NonSubscription", categoryFeature.NonSubscriptionSpecified ? categoryFeature.NonSubscription.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "PaisaPayFullEscrowEnabled", categoryFeature.PaisaPayFullEscrowEnabledSpecified ? (bool?)categoryFeature.PaisaPayFullEscrowEnabled : null);

			// Payment methods are joined with ";|;" placed only between entries, so two methods A
			// and B give A;|;B with no trailing separator, unlike the comma and "||" lists
			// elsewhere here. With no PaymentMethod array the column is not touched at all.
			if (categoryFeature.PaymentMethod != null) {
				System.Text.StringBuilder tempPaymentMethod = new System.Text.StringBuilder();
				foreach (BuyerPaymentMethodCodeType paymentMethod in categoryFeature.PaymentMethod) {
					if (tempPaymentMethod.Length > 0) {
						tempPaymentMethod.Append(";|;");
					}
					tempPaymentMethod.Append(paymentMethod.ToString());
				}
				SetFieldValue(drCategoryFeature, "PaymentMethod", tempPaymentMethod.ToString());
			}

			// The three profile category group values and the payment options group are enum-like
			// values stored as their ToString names, with an empty string when unspecified.
			SetFieldValue(drCategoryFeature, "PaymentOptionsGroup", categoryFeature.PaymentOptionsGroupSpecified ? categoryFeature.PaymentOptionsGroup.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "PaymentProfileCategoryGroup", categoryFeature.PaymentProfileCategoryGroupSpecified ? categoryFeature.PaymentProfileCategoryGroup.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "PayPalBuyerProtectionEnabled", categoryFeature.PayPalBuyerProtectionEnabledSpecified ? (bool?)categoryFeature.PayPalBuyerProtectionEnabled : null);
			SetFieldValue(drCategoryFeature, "PayPalRequired", categoryFeature.PayPalRequiredSpecified ? (bool?)categoryFeature.PayPalRequired : null);
			SetFieldValue(drCategoryFeature, "PayPalRequiredForStoreOwner", categoryFeature.PayPalRequiredForStoreOwnerSpecified ? (bool?)categoryFeature.PayPalRequiredForStoreOwner : null);
			SetFieldValue(drCategoryFeature, "PremiumSubscription", categoryFeature.PremiumSubscriptionSpecified ? categoryFeature.PremiumSubscription.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "ProductCreationEnabled", categoryFeature.ProductCreationEnabledSpecified ? categoryFeature.ProductCreationEnabled.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "ProPackEnabled", categoryFeature.ProPackEnabledSpecified ? (bool?)categoryFeature.ProPackEnabled : null);
			SetFieldValue(drCategoryFeature, "ProPackPlusEnabled", categoryFeature.ProPackPlusEnabledSpecified ? (bool?)categoryFeature.ProPackPlusEnabled : null);
			SetFieldValue(drCategoryFeature, "RegularSubscription", categoryFeature.RegularSubscriptionSpecified ? categoryFeature.RegularSubscription.ToString() : string.Empty);
			// Return-policy, revise, safe-payment and contact-detail flags are nullable booleans;
			// the ReturnPolicyProfileCategoryGroup between them is text.
			SetFieldValue(drCategoryFeature, "ReturnPolicyEnabled", categoryFeature.ReturnPolicyEnabledSpecified ? (bool?)categoryFeature.ReturnPolicyEnabled : null);
			SetFieldValue(drCategoryFeature, "ReturnPolicyProfileCategoryGroup", categoryFeature.ReturnPolicyProfileCategoryGroupSpecified ? categoryFeature.ReturnPolicyProfileCategoryGroup.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "RevisePriceAllowed", categoryFeature.RevisePriceAllowedSpecified ? (bool?)categoryFeature.RevisePriceAllowed : null);
			SetFieldValue(drCategoryFeature, "ReviseQuantityAllowed", categoryFeature.ReviseQuantityAllowedSpecified ? (bool?)categoryFeature.ReviseQuantityAllowed : null);
			SetFieldValue(drCategoryFeature, "SafePaymentRequired", categoryFeature.SafePaymentRequiredSpecified ? (bool?)categoryFeature.SafePaymentRequired : null);
			SetFieldValue(drCategoryFeature, "SellerContactDetailsEnabled", categoryFeature.SellerContactDetailsEnabledSpecified ? (bool?)categoryFeature.SellerContactDetailsEnabled : null);
			SetFieldValue(drCategoryFeature, "ShippingProfileCategoryGroup", categoryFeature.ShippingProfileCategoryGroupSpecified ? categoryFeature.ShippingProfileCategoryGroup.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "ShippingTermsRequired", categoryFeature.ShippingTermsRequiredSpecified ? (bool?)categoryFeature.ShippingTermsRequired : null);
			SetFieldValue(drCategoryFeature, "SkypeMeNonTransactionalEnabled", categoryFeature.SkypeMeNonTransactionalEnabledSpecified ? (bool?)categoryFeature.SkypeMeNonTransactionalEnabled : null);
			SetFieldValue(drCategoryFeature, "SkypeMeTransactionalEnabled", categoryFeature.SkypeMeTransactionalEnabledSpecified ? (bool?)categoryFeature.SkypeMeTransactionalEnabled : null);
			SetFieldValue(drCategoryFeature, "SpecialitySubscription", categoryFeature.SpecialitySubscriptionSpecified ? categoryFeature.SpecialitySubscription.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "StoreInventoryEnabled", categoryFeature.StoreInventoryEnabledSpecified ? (bool?)categoryFeature.StoreInventoryEnabled : null);

			// The extended store-owner durations use the same trailing-comma join as the gallery
			// durations, and an absent value clears the column to an empty string.
			if (categoryFeature.StoreOwnerExtendedListingDurations != null) {
				System.Text.StringBuilder tempStoreOwnerExtendedListingDurations = new System.Text.StringBuilder();
				foreach (string duration in categoryFeature.StoreOwnerExtendedListingDurations.Duration) {
					tempStoreOwnerExtendedListingDurations.Append(duration);
					tempStoreOwnerExtendedListingDurations.Append(",");
				}
				SetFieldValue(drCategoryFeature, "StoreOwnerExtendedListingDurations", tempStoreOwnerExtendedListingDurations.ToString());
			}
			else {
				SetFieldValue(drCategoryFeature, "StoreOwnerExtendedListingDurations", string.Empty);
			}

			// The remaining flags follow the nullable boolean rule.
			SetFieldValue(drCategoryFeature, "TransactionConfirmationRequestEnabled", categoryFeature.TransactionConfirmationRequestEnabledSpecified ? (bool?)categoryFeature.TransactionConfirmationRequestEnabled : null);
			SetFieldValue(drCategoryFeature, "UserConsentRequired", categoryFeature.UserConsentRequiredSpecified ? (bool?)categoryFeature.UserConsentRequired : null);
			SetFieldValue(drCategoryFeature, "ValueCategory", categoryFeature.ValueCategorySpecified ? (bool?)categoryFeature.ValueCategory : null);
			SetFieldValue(drCategoryFeature, "VariationsEnabled", categoryFeature.VariationsEnabledSpecified ? (bool?)categoryFeature.VariationsEnabled : null);
			SetFieldValue(drCategoryFeature, "VINSupported", categoryFeature.VINSupportedSpecified ? (bool?)categoryFeature.VINSupported : null);
			SetFieldValue(drCategoryFeature, "VRMSupported", categoryFeature.VRMSupportedSpecified ? (bool?)categoryFeature.VRMSupported : null);
			SetFieldValue(drCategoryFeature, "ValuePackEnabled", categoryFeature.ValuePackEnabledSpecified ? (bool?)categoryFeature.ValuePackEnabled : null);
			// These later columns mix both forms. BrandMPNIdentifierEnabled and the pickup and
			// title flags are nullable booleans, while EANEnabled, ISBNEnabled and UPCEnabled are
			// stored as ToString text.
			SetFieldValue(drCategoryFeature, "AdditionalCompatibilityEnabled", categoryFeature.AdditionalCompatibilityEnabledSpecified ? (bool?)categoryFeature.AdditionalCompatibilityEnabled : null);
			SetFieldValue(drCategoryFeature, "BrandMPNIdentifierEnabled", categoryFeature.BrandMPNIdentifierEnabledSpecified ? (bool?)categoryFeature.BrandMPNIdentifierEnabled : null);
			SetFieldValue(drCategoryFeature, "EANEnabled", categoryFeature.EANEnabledSpecified ? categoryFeature.EANEnabled.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "ISBNEnabled", categoryFeature.ISBNEnabledSpecified ? categoryFeature.ISBNEnabled.ToString() : string.Empty);
			SetFieldValue(drCategoryFeature, "PickupDropOffEnabled", categoryFeature.PickupDropOffEnabledSpecified ? (bool?)categoryFeature.PickupDropOffEnabled : null);
			SetFieldValue(drCategoryFeature, "SellerProvidedTitleSupported", categoryFeature.SellerProvidedTitleSupportedSpecified ? (bool?)categoryFeature.SellerProvidedTitleSupported : null);
			SetFieldValue(drCategoryFeature, "StoreOwnerExtendedListingDurationsEnabled", categoryFeature.StoreOwnerExtendedListingDurationsEnabledSpecified ? (bool?)categoryFeature.StoreOwnerExtendedListingDurationsEnabled : null);
			SetFieldValue(drCategoryFeature, "UPCEnabled", categoryFeature.UPCEnabledSpecified ? categoryFeature.UPCEnabled.ToString() : string.Empty);

			// Only a row created above is added here. Adding it after all the SetFieldValue calls
			// means it enters the table in the Added state with every column already filled. An
			// existing row is already in the table and only carries its Modified changes.
			if (newCategoryFeature) {
				dtCategoryFeatures.Rows.Add(drCategoryFeature);
			}
		}

		#endregion UpdateCategoryFeatureData

		#endregion Methods
	}
}
