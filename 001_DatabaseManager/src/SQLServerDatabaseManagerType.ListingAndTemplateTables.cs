/*
 * Creates the SQL Server tables for listings, listing templates and their side tables, along with
 * each table's indexes. Each method takes the same array of table names and passes it to
 * DoesTableExist with its own table name. If that check is true, the method returns at once and
 * issues no SQL. Otherwise it builds one CREATE TABLE statement, runs it on the connection from
 * GetConnection(true), and then runs any CREATE INDEX statements on that same connection. A method
 * returns true or lets the exception from the first failing statement propagate.
 */
namespace DatabaseManager
{
#pragma warning disable IDE0005
#pragma warning restore IDE0005
	using System.Data.SqlClient;

	public partial class SQLServerDatabaseManagerType : BaseSQLServerDatabaseManagerType
	{
		/// <summary>
		/// Builds the Listing table, then its indexes, all on one connection. The table statement
		/// is a single string of column fragments, each ending in a comma, closed by the primary
		/// key constraint. A new column must go before the CONSTRAINT fragment and keep its
		/// trailing comma, or the statement will not parse.
		/// </summary>
		public bool CreateTable_Listing(string[] tableNames)
		{
			// The enum member name is what ToString returns, so the table is named Listing. The
			// index statements further down write [Listing] literally and must change if the enum
			// member is renamed.
			if (DoesTableExist(Common.TableNamesEnum.Listing.ToString(), tableNames)) return true;

			string sql = "CREATE TABLE " + Common.TableNamesEnum.Listing.ToString() + "(";
			// IDENTITY with no arguments starts at 1 and steps by 1, so ListingID values are
			// assigned by the server and must not be supplied on insert.
			sql += "ListingID BIGINT NOT NULL IDENTITY,";
			sql += "eBayItemID NVARCHAR(20) NULL,";
			sql += "Title NVARCHAR(100) NOT NULL,";
			sql += "ListingStatus NVARCHAR(255) NULL,";
			sql += "Site NVARCHAR(15) NULL,";
			sql += "PrimaryCategoryID NVARCHAR(15) NULL,";
			sql += "SecondaryCategory_CategoryID NVARCHAR(15) NULL,";
			sql += "FreeAddedCategory_CategoryID NVARCHAR(15) NULL,";
			sql += "ListingType NVARCHAR(255) NULL,";
			sql += "ListingDuration NVARCHAR(10) NULL,";
			// A column default applies only when an INSERT leaves the column out. An explicit NULL
			// is still stored, because the column is nullable.
			sql += "Quantity INT NULL DEFAULT 0,";
			sql += "QuantitySold INT NULL DEFAULT 0,";
			sql += "QuantityAvailable INT NULL DEFAULT 0,";
			sql += "Country NVARCHAR(255) NULL,";
			sql += "Currency NVARCHAR(25) NULL,";
			// DECIMAL(15,2) holds up to 13 digits before the point and 2 after. A value such as
			// 12.345 is rounded to 12.35 on store.
			sql += "StartPrice DECIMAL(15,2) NULL,";
			sql += "CurrentPrice DECIMAL(15,2) NULL,";
			sql += "ConvertedCurrentPrice DECIMAL(15,2) NULL,";
			sql += "BuyItNowPrice DECIMAL(15,2) NULL,";
			sql += "ReservePrice DECIMAL(15,2) NULL,";
			sql += "BestOfferAmount DECIMAL(15,2) NULL,";
			sql += "TotaleBayFees DECIMAL(15,2) NULL,";
			sql += "MaxBid DECIMAL(15,2) NULL,";
			sql += "BestOfferAutoAcceptPrice DECIMAL(15,2) NULL,";
			sql += "MinimumBestOfferPrice DECIMAL(15,2) NULL,";
			sql += "BestOfferCount INT NULL,";
			sql += "BestOfferStatus NVARCHAR(255) NULL,";
			sql += "TotalQuestionCount BIGINT NULL,";
			sql += "WatchCount BIGINT NULL,";
			sql += "ScheduleTime DATETIME NULL,";
			sql += "StartTime DATETIME NULL,";
			sql += "EndTime DATETIME NULL,";
			// This BIT column and the others marked NOT NULL with no default have to be given a
			// value in every INSERT, or the insert fails.
			sql += "AdminEnded BIT NOT NULL,"; // Whether admin ended
			sql += "ApplyShippingDiscount BIT NOT NULL,";
			sql += "AutoPay BIT NOT NULL,";
			sql += "BestOfferEnabled BIT NOT NULL,";
			sql += "BuyerResponsibleForShipping BIT NOT NULL,";
			sql += "CategoryBasedAttributesPrefill BIT NOT NULL,";
			sql += "CategoryMappingAllowed BIT NOT NULL,";
			sql += "DisableBuyerRequirements BIT NOT NULL,"; // Whether to disable buyer requirements
			sql += "GetItFast BIT NOT NULL,";
			sql += "IntegratedMerchantCreditCardEnabled BIT NOT NULL,";
			sql += "ListingDesigner_OptimalPictureSize BIT NOT NULL,";
			sql += "PrivateListing BIT NOT NULL,";
			sql += "ThirdPartyCheckoutIntegration BIT NOT NULL,";
			sql += "Adult BIT NOT NULL,";
			sql += "BindingAuction BIT NOT NULL,";
			sql += "CheckoutEnabled BIT NOT NULL,";
			sql += "HasPublicMessages BIT NOT NULL,";
			sql += "HasReservePrice BIT NOT NULL,";
			sql += "HasUnansweredQuestions BIT NOT NULL,";
			sql += "PayPerLeadEnabled BIT NOT NULL,";
			sql += "ReserveMet BIT NOT NULL,";
			sql += "SecondChanceEligible BIT NOT NULL,";
			sql += "DispatchTimeMax INT NULL,";
			sql += "Location NVARCHAR(255) NULL,";
			sql += "PaymentMethods NVARCHAR(255) NULL,";
			sql += "PayPalEmailAddress NVARCHAR(255) NULL,";
			sql += "PostalCode NVARCHAR(25) NULL,";
			sql += "ShipToLocations NVARCHAR(MAX) NULL,";
			sql += "ExcludeShipToLocations NVARCHAR(MAX) NULL,";
			sql += "ConditionDisplayName NVARCHAR(255) NULL,";
			sql += "ConditionID NVARCHAR(15) NULL,";
			sql += "ApplicationData NVARCHAR(255) NULL,";
			sql += "GiftIcon INT NULL,";
			sql += "HitCount BIGINT NULL,";
			sql += "HitCounter NVARCHAR(255) NULL,";
			sql += "ItemPolicyViolation_PolicyID BIGINT NULL,";
			sql += "ItemPolicyViolation_PolicyText NVARCHAR(MAX) NULL,";
			sql += "ListingCheckoutRedirectPreference_ProStoresStoreName NVARCHAR(255) NULL,";
			sql += "ListingCheckoutRedirectPreference_SellerThirdPartyUsername NVARCHAR(255) NULL,";
			sql += "ListingDesigner_LayoutID INT NULL,";
			sql += "ListingDesigner_ThemeID INT NULL,";
			sql += "ListingEnhancement NVARCHAR(255) NULL,";
			sql += "ListingSubtype2 NVARCHAR(255) NULL,";
			sql += "GalleryDuration NVARCHAR(255) NULL,";
			sql += "GalleryType NVARCHAR(255) NULL,";
			sql += "GalleryURL NVARCHAR(255) NULL,";
			sql += "PhotoDisplay NVARCHAR(255) NULL,";
			sql += "PictureSource NVARCHAR(255) NULL,";
			sql += "Storefront_StoreCategory2ID BIGINT NULL,";
			sql += "Storefront_StoreCategoryID BIGINT NULL,";
			sql += "Storefront_StoreURL NVARCHAR(255) NULL,";
			sql += "PictureVariationSpecificName NVARCHAR(255) NULL,";
			sql += "PictureDetails_GalleryErrorInfo NVARCHAR(MAX) NULL,";
			sql += "PictureDetails_GalleryStatus NVARCHAR(25) NULL,";
			sql += "RelistedItemID NVARCHAR(20) NULL,";
			sql += "ViewItemURL NVARCHAR(255) NULL,";
			sql += "BidCount INT NULL,";
			sql += "LeadCount INT NULL,";
			sql += "MinimumToBid DECIMAL(15,2) NULL,";
			sql += "BTListingID BIGINT NULL,";
			sql += "eBayUserID NVARCHAR(50) NULL,";
			sql += "ProductID BIGINT NULL,";
			sql += "CharityID NVARCHAR(15) NULL,";
			// DECIMAL(6,2) tops out at 9999.99, so a percentage fits with room to spare.
			sql += "DonationPercent DECIMAL(6,2) NULL,";
			sql += "PaymentProfileID BIGINT NULL,";
			sql += "ReturnProfileID BIGINT NULL,";
			sql += "ShippingProfileID BIGINT NULL,";
			sql += "WLSchedulingError NVARCHAR(MAX) NULL,";
			sql += "WLScheduleProcessedOn DATETIME NULL,";
			// DEFAULT 0 together with NOT NULL means a row inserted without a storage location
			// gets 0 rather than NULL.
			sql += "StorageLocationID BIGINT NOT NULL DEFAULT 0,";
			sql += "ConsignorID BIGINT NULL,";
			sql += "ConsignorPolicyID BIGINT NULL,";
			sql += "SecondChanceOriginalItemID NVARCHAR(20) NULL,";
			// SQL Server converts the string 'false' to the bit value 0, so this default stores 0.
			sql += "HideFromSearch BIT NOT NULL DEFAULT 'false',";
			sql += "ReasonHideFromSearch NVARCHAR(25) NULL,";
			sql += "IsArchived BIT NOT NULL DEFAULT 'false',";
			sql += "FolderID BIGINT NULL,";
			sql += "FeeXML NVARCHAR(MAX) NULL,";
			sql += "CFNamesAndValues NVARCHAR(MAX) NULL,";
			sql += "Notes NVARCHAR(MAX) NULL,";
			sql += "eBayNotes NVARCHAR(MAX) NULL,";
			sql += "SentToTwitter BIT NOT NULL DEFAULT 'false',";
			sql += "SentToFacebook BIT NOT NULL DEFAULT 'false',";
			sql += "RelistFromeBayItemID NVARCHAR(20) NULL,";
			sql += "IsFlagged BIT NOT NULL DEFAULT 'false',";
			sql += "OutOfStock BIT NOT NULL DEFAULT 'false',";
			sql += "IsInventoryTrackingMethodSKU BIT NOT NULL DEFAULT 'false',";
			sql += "DateLastModifiedByWL DATETIME NULL,";
			sql += "DateLastRefreshed DATETIME NULL,";
			sql += "CrossBorderTrade NVARCHAR(100) NULL,";
			sql += "DateCreated DATETIME NULL,";
			sql += "MadeForOutletComparisonPrice DECIMAL(15,2) NULL,";
			sql += "MinimumAdvertisedPrice DECIMAL(15,2) NULL,";
			sql += "MinimumAdvertisedPriceExposure NVARCHAR(25) NULL,";
			sql += "OriginalRetailPrice DECIMAL(15,2) NULL,";
			sql += "PricingTreatment NVARCHAR(25) NULL,";
			sql += "SoldOffeBay BIT NOT NULL,";
			sql += "SoldOneBay BIT NOT NULL,";
			sql += "OriginalPrice DECIMAL(15,2) NULL,";
			sql += "SelectedValuesForEachVariationName NVARCHAR(MAX) NULL,";
			sql += "AutoList BIT NOT NULL DEFAULT 'false',";
			sql += "DateAutoListTurnedOn DATETIME NULL,";
			sql += "AutoListedID BIGINT NULL,";
			sql += "VATDetails_BusinessSeller BIT NOT NULL DEFAULT 'false',";
			sql += "VATDetails_RestrictedToBusiness BIT NOT NULL DEFAULT 'false',";
			sql += "VATDetails_VATID NVARCHAR(255) NULL,";
			// DECIMAL(6,3) keeps three decimal places. 19.125 is stored exactly, and the largest
			// value is 999.999.
			sql += "VATDetails_VATPercent DECIMAL(6,3) NULL,";
			sql += "VATDetails_VATSite NVARCHAR(255) NULL,";
			sql += "UseTaxTable BIT NOT NULL DEFAULT 'false',";
			sql += "ShippingPackage NVARCHAR(50) NULL,";
			sql += "ShippingIrregular BIT NULL,";
			sql += "WLPaymentProfileID BIGINT NULL,";
			sql += "WLShippingProfileID BIGINT NULL,";
			sql += "WLReturnProfileID BIGINT NULL,";
			sql += "MarkedAsSoldOffeBay BIT NOT NULL DEFAULT 'false',";
			sql += "SalesTaxPercent DECIMAL(6,3) NULL,";
			sql += "SalesTaxState NVARCHAR(100) NULL,";
			sql += "ShippingIncludedInTax BIT NULL,";
			sql += "WaitingToUpload BIT NULL,";
			sql += "ListingTemplateID BIGINT NULL,";
			sql += "AvailableForPickupDropOff BIT NULL,";
			sql += "CeilingPrice DECIMAL(15,2) NULL,";
			sql += "DigitalDelivery BIT NULL,";
			sql += "eBayPlus BIT NULL,"; // Whether listing counts towards eBay Plus
			sql += "eMailDeliveryAvailable BIT NULL,"; // Whether listing supports email delivery
			sql += "FloorPrice DECIMAL(15,2) NULL,";
			sql += "GiftServices NVARCHAR(100) NULL,";
			sql += "MaximumQuantity INT NULL,";
			sql += "TopRatedListing BIT NULL,";
			sql += "BaseListingID BIGINT NULL,";
			// The string '0' is converted to the BIGINT 0 when it is used as the default.
			sql += "NumVariations BIGINT NOT NULL DEFAULT '0',";
			sql += "MaxRecordedPrice DECIMAL(15,2) NOT NULL DEFAULT '0',";
			sql += "UUID NVARCHAR(32) NULL,";
			sql += "CFGroupName NVARCHAR(100) NULL,"; // Holds custom field group.
			sql += "ShopifyId BIGINT NULL,";
			sql += "EligibleForPickupDropOff BIT NOT NULL DEFAULT 'false',";
			sql += "EligibleForPickupInStore BIT NOT NULL DEFAULT 'false',";
			// DaysActive is a computed column. It is not stored, and it is worked out when read
			// from the current UTC time. DATEDIFF with day counts calendar-day boundaries, not
			// full 24-hour periods. A StartTime of 23:00 read at 01:00 the next UTC day yields 1.
			// A NULL StartTime yields NULL.
			sql += "DaysActive AS DATEDIFF(day, StartTime, SYSUTCDATETIME()),";
			sql += "NumCompatibilities BIGINT NOT NULL DEFAULT '0',";
			sql += "ForceEndListingBeforeAutoRenewal BIT NOT NULL DEFAULT 'false',";
			sql += "CSId BIGINT NOT NULL DEFAULT 0,";
			sql += "ConditionDescriptors NVARCHAR(MAX) NULL,";
			// With no clustered index already on the table, SQL Server makes this primary key
			// clustered by default, so rows are ordered by ListingID.
			sql += "CONSTRAINT PK_Listing PRIMARY KEY (ListingID)";
			sql += ")";

			// The table has to exist before any index on it, so the CREATE TABLE runs first. Every
			// statement shares this connection, which the using block disposes when it exits, even
			// if a statement throws.
			using (SqlConnection conn = (SqlConnection)GetConnection(true))
			{
				new SqlCommand(sql, conn).ExecuteNonQuery();

				// eBayItemID is nullable, and a SQL Server unique index treats NULL as a value, so
				// the index is filtered to non-null item IDs. Any number of Listing rows may lack an
				// item ID. Every non-null item ID can appear only once.
				sql = "CREATE UNIQUE INDEX UIDX_Listing_eBayItemID ON [Listing] (eBayItemID) WHERE eBayItemID IS NOT NULL";
				new SqlCommand(sql, conn).ExecuteNonQuery();

				// These nonclustered indexes allow duplicates and NULLs. They only speed up
				// lookups and sorts on the named column.
				sql = "CREATE INDEX IDX_Listing_ProductID ON [Listing] (ProductID)";
				new SqlCommand(sql, conn).ExecuteNonQuery();

				sql = "CREATE INDEX IDX_Listing_ConsignorID ON [Listing] (ConsignorID)";
				new SqlCommand(sql, conn).ExecuteNonQuery();

				sql = "CREATE INDEX IDX_Listing_StartTime ON [Listing] (StartTime)";
				new SqlCommand(sql, conn).ExecuteNonQuery();

				sql = "CREATE INDEX IDX_Listing_EndTime ON [Listing] (EndTime)";
				new SqlCommand(sql, conn).ExecuteNonQuery();

				sql = "CREATE INDEX IDX_Listing_RelistedItemID ON [Listing] (RelistedItemID)";
				new SqlCommand(sql, conn).ExecuteNonQuery();

				sql = "CREATE INDEX IDX_Listing_ListingStatus ON [Listing] (ListingStatus)";
				new SqlCommand(sql, conn).ExecuteNonQuery();

				sql = "CREATE INDEX IDX_Listing_ListingTemplateID ON [Listing] (ListingTemplateID)";
				new SqlCommand(sql, conn).ExecuteNonQuery();

				sql = "CREATE INDEX IDX_Listing_UUID ON [Listing] (UUID)";
				new SqlCommand(sql, conn).ExecuteNonQuery();

				sql = "CREATE INDEX IDX_Listing_BaseListingID ON [Listing] (BaseListingID)";
				new SqlCommand(sql, conn).ExecuteNonQuery();

				sql = "CREATE INDEX IDX_Listing_CSId ON [Listing] (CSId)";
				new SqlCommand(sql, conn).ExecuteNonQuery();

				// Title is NVARCHAR(100), which is at most 200 bytes, well within SQL Server's
				// size limit for an index key.
				sql = "CREATE INDEX IDX_Listing_Title ON[Listing](Title)";
				new SqlCommand(sql, conn).ExecuteNonQuery();
			}

			// This point is reached only if every statement succeeded, because any SqlException
			// ends the method first.
			return true;
		}

		/// <summary>
		/// Creates the log of ended listings, one row per entry, keyed by a server-assigned LogId.
		/// Unlike the other methods here it is private, so only code inside this class can call it.
		/// </summary>
		private bool CreateTable_ListingsEndedLog(string[] tableNames)
		{
			if (DoesTableExist(Common.TableNamesEnum.ListingsEndedLog.ToString(), tableNames)) return true;

			string sql = "CREATE TABLE " + Common.TableNamesEnum.ListingsEndedLog.ToString() + "(";
			sql += "LogId BIGINT NOT NULL IDENTITY,";
			// Every column except EndedAt and Message is NOT NULL with no default, apart from
			// QuantitySold. An insert must therefore give the item ID, the three times and
			// DateCreated.
			sql += "eBayItemId NVARCHAR(20) NOT NULL,";
			sql += "QuantitySold INT NOT NULL DEFAULT 0,";
			sql += "StartTime DATETIME NOT NULL,";
			sql += "EndTime DATETIME NOT NULL,";
			sql += "EndTimeOfBatch DATETIME NOT NULL,";
			sql += "EndedAt DATETIME NULL,";
			sql += "Message NVARCHAR(MAX) NULL,";
			sql += "DateCreated DATETIME NOT NULL,";
			sql += "CONSTRAINT PK_ListingsEndedLog PRIMARY KEY (LogId)";
			sql += ")";

			using (SqlConnection conn = (SqlConnection)GetConnection(true))
			{
				new SqlCommand(sql, conn).ExecuteNonQuery();

				// The index is not unique, so the same item ID can have many log rows. SQL Server
				// scopes index names to their table, so this name does not clash with indexes on
				// other tables.
				sql = "CREATE INDEX IDX_eBayItemId ON [ListingsEndedLog] (eBayItemId)";
				new SqlCommand(sql, conn).ExecuteNonQuery();
			}

			return true;
		}

		/// <summary>
		/// Creates the template table. It repeats many Listing columns under the same names and
		/// types, but it has its own identity key and no computed column. The columns that track
		/// eBay state, such as the item ID, the sold counts and the end times, are not here.
		/// </summary>
		public bool CreateTable_ListingTemplates(string[] tableNames)
		{
			if (DoesTableExist(Common.TableNamesEnum.ListingTemplates.ToString(), tableNames)) return true;

			string sql = "CREATE TABLE " + Common.TableNamesEnum.ListingTemplates.ToString() + "(";
			sql += "ListingTemplateID BIGINT NOT NULL IDENTITY,";
			sql += "Title NVARCHAR(100) NOT NULL,";
			sql += "Site NVARCHAR(15) NULL,";
			sql += "PrimaryCategoryID NVARCHAR(15) NULL,";
			sql += "SecondaryCategory_CategoryID NVARCHAR(15) NULL,";
			sql += "ListingType NVARCHAR(255) NULL,";
			sql += "ListingDuration NVARCHAR(10) NULL,";
			sql += "Quantity INT NULL DEFAULT 0,";
			sql += "Country NVARCHAR(255) NULL,";
			sql += "Currency NVARCHAR(25) NULL,";
			sql += "StartPrice DECIMAL(15,2) NULL,";
			sql += "BuyItNowPrice DECIMAL(15,2) NULL,";
			sql += "ReservePrice DECIMAL(15,2) NULL,";
			sql += "BestOfferAutoAcceptPrice DECIMAL(15,2) NULL,";
			sql += "MinimumBestOfferPrice DECIMAL(15,2) NULL,";
			// As in Listing, these NOT NULL BIT columns have no default and must be set on every
			// insert.
			sql += "BestOfferEnabled BIT NOT NULL,";
			sql += "PrivateListing BIT NOT NULL,";
			sql += "Adult BIT NOT NULL,";
			sql += "BindingAuction BIT NOT NULL,";
			sql += "CheckoutEnabled BIT NOT NULL,";
			sql += "ConditionDisplayName NVARCHAR(255) NULL,";
			sql += "ConditionID NVARCHAR(15) NULL,";
			sql += "HitCounter NVARCHAR(255) NULL,";
			sql += "ListingDesigner_LayoutID INT NULL,";
			sql += "ListingDesigner_ThemeID INT NULL,";
			sql += "PhotoDisplay NVARCHAR(255) NULL,";
			sql += "PictureSource NVARCHAR(255) NULL,";
			sql += "Storefront_StoreCategory2ID BIGINT NULL,";
			sql += "Storefront_StoreCategoryID BIGINT NULL,";
			sql += "PictureVariationSpecificName NVARCHAR(255) NULL,";
			sql += "BTItemID BIGINT NULL,";
			sql += "eBayUserID NVARCHAR(50) NULL,";
			sql += "ProductID BIGINT NULL,";
			sql += "CharityID NVARCHAR(15) NULL,";
			sql += "DonationPercent DECIMAL(6,2) NULL,";
			sql += "PaymentProfileID BIGINT NULL,";
			sql += "ReturnProfileID BIGINT NULL,";
			sql += "ShippingProfileID BIGINT NULL,";
			sql += "StorageLocationID BIGINT NOT NULL DEFAULT 0,";
			sql += "ConsignorID BIGINT NULL,";
			sql += "ConsignorPolicyID BIGINT NULL,";
			sql += "IsArchived BIT NOT NULL DEFAULT 'false',";
			sql += "FolderID BIGINT NULL,";
			sql += "CFNamesAndValues NVARCHAR(MAX) NULL,";
			sql += "Notes NVARCHAR(MAX) NULL,";
			sql += "OutOfStock BIT NOT NULL DEFAULT 'false',";
			sql += "IsInventoryTrackingMethodSKU BIT NOT NULL DEFAULT 'false',";
			sql += "DateLastModified DATETIME NULL,";
			sql += "DateLastListingCreated DATETIME NULL,";
			sql += "CrossBorderTrade NVARCHAR(100) NULL,";
			sql += "SubmissionError NVARCHAR(MAX) NULL,";
			sql += "SelectedValuesForEachVariationName NVARCHAR(MAX) NULL,";
			sql += "GalleryType NVARCHAR(255) NULL,";
			sql += "VATDetails_BusinessSeller BIT NOT NULL DEFAULT 'false',";
			sql += "VATDetails_RestrictedToBusiness BIT NOT NULL DEFAULT 'false',";
			sql += "VATDetails_VATID NVARCHAR(255) NULL,";
			sql += "VATDetails_VATPercent DECIMAL(6,3) NULL,";
			sql += "VATDetails_VATSite NVARCHAR(255) NULL,";
			sql += "UseTaxTable BIT NOT NULL DEFAULT 'false',";
			sql += "ShippingPackage NVARCHAR(50) NULL,";
			sql += "ShippingIrregular BIT NULL,";
			sql += "WLPaymentProfileID BIGINT NULL,";
			sql += "WLShippingProfileID BIGINT NULL,";
			sql += "WLReturnProfileID BIGINT NULL,";
			// Here WaitingToUpload is NOT NULL with a default of 0, whereas the Listing table
			// declares the same column as nullable with no default.
			sql += "WaitingToUpload BIT NOT NULL DEFAULT 'false',";
			sql += "eBayPlus BIT NULL,"; // Whether listing counts towards eBay Plus
			sql += "NumVariations BIGINT NOT NULL DEFAULT '0',";
			sql += "MaxRecordedPrice DECIMAL(15,2) NOT NULL DEFAULT '0',";
			sql += "CFGroupName NVARCHAR(100) NULL,"; // Holds custom field group.
			sql += "EligibleForPickupDropOff BIT NOT NULL DEFAULT 'false',";
			sql += "EligibleForPickupInStore BIT NOT NULL DEFAULT 'false',";
			sql += "NumCompatibilities BIGINT NOT NULL DEFAULT '0',";
			sql += "ForceEndListingBeforeAutoRenewal BIT NOT NULL DEFAULT 'false',";
			sql += "CSId BIGINT NOT NULL DEFAULT 0,";
			sql += "OriginalRetailPrice DECIMAL(15,2) NULL,";
			// The constraint is the last fragment and has no trailing comma. New columns go above
			// it.
			sql += "CONSTRAINT PK_ListingTemplates PRIMARY KEY (ListingTemplateID)";
			sql += ")";

			using (SqlConnection conn = (SqlConnection)GetConnection(true))
			{
				new SqlCommand(sql, conn).ExecuteNonQuery();

				// These three indexes are nonunique and cover lookups by product, consignor and
				// CSId.
				sql = "CREATE INDEX IDX_ListingTemplates_ProductID ON [ListingTemplates] (ProductID)";
				new SqlCommand(sql, conn).ExecuteNonQuery();

				sql = "CREATE INDEX IDX_ListingTemplates_ConsignorID ON [ListingTemplates] (ConsignorID)";
				new SqlCommand(sql, conn).ExecuteNonQuery();

				sql = "CREATE INDEX IDX_ListingTemplates_CSId ON [ListingTemplates] (CSId)";
				new SqlCommand(sql, conn).ExecuteNonQuery();
			}

			return true;
		}

		/// <summary>
		/// Creates the automation rule table. Each rule has a server-assigned RuleID and a name
		/// that must be unique.
		/// </summary>
		public bool CreateTable_ListingAutomationRules(string[] tableNames)
		{
			if (DoesTableExist(Common.TableNamesEnum.ListingAutomationRules.ToString(), tableNames)) return true;

			string sql = "CREATE TABLE " + Common.TableNamesEnum.ListingAutomationRules.ToString() + "(";
			sql += "RuleID BIGINT NOT NULL IDENTITY,";
			sql += "RuleName NVARCHAR(100) NOT NULL,";
			sql += "ExecuteOnlyIfUnsold BIT NOT NULL,";
			sql += "OriginalQuantity BIT NOT NULL,";
			sql += "OriginalPrice BIT NOT NULL,";
			// DECIMAL(6,2) allows up to 9999.99, so a percentage such as 85.50 is stored exactly.
			sql += "NewPricePercentage DECIMAL(6,2) NULL,";
			sql += "Immediately BIT NOT NULL,";
			sql += "Hours INT NULL,";
			sql += "Minutes INT NULL,";
			sql += "WillBorrow BIT NOT NULL,";
			sql += "IsDisabled BIT NOT NULL DEFAULT 'False',";
			sql += "CreatedOn DATETIME NOT NULL,";
			// DECIMAL(10,2) allows up to 99999999.99. Both price limits default to 0 when left out
			// of an insert.
			sql += "MaxPrice DECIMAL(10,2) NOT NULL DEFAULT 0,";
			sql += "MinPrice DECIMAL(10,2) NOT NULL DEFAULT 0,";
			sql += "CONSTRAINT PK_ListingAutomationRules PRIMARY KEY (RuleID)";
			sql += ")";

			using (SqlConnection conn = (SqlConnection)GetConnection(true))
			{
				new SqlCommand(sql, conn).ExecuteNonQuery();

				// Because this index is unique, an insert or update that repeats an existing
				// RuleName fails. RuleName is NOT NULL, so the NULL case of the Listing item ID
				// index does not arise. This index builds its table name from the enum, whereas
				// the other index statements in the document use a literal name.
				sql = "CREATE UNIQUE INDEX UIDX_LAR_RN ON [" + Common.TableNamesEnum.ListingAutomationRules.ToString() + "] (RuleName)";
				new SqlCommand(sql, conn).ExecuteNonQuery();
			}

			return true;
		}

		/// <summary>
		/// Creates the best offer table. Its key is not an identity, so each row's BestOfferID
		/// comes from the caller.
		/// </summary>
		public bool CreateTable_ListingBestOffers(string[] tableNames)
		{
			if (DoesTableExist(Common.TableNamesEnum.ListingBestOffers.ToString(), tableNames)) return true;

			string sql = "CREATE TABLE " + Common.TableNamesEnum.ListingBestOffers.ToString() + "(";
			// The primary key is an NVARCHAR(20) string. A second insert with the same BestOfferID
			// is rejected, whatever eBayItemID it carries.
			sql += "BestOfferID NVARCHAR(20) NOT NULL,";
			sql += "eBayItemID NVARCHAR(20) NOT NULL,";
			sql += "ExpirationTime DATETIME NULL,";
			sql += "BuyerUserID NVARCHAR(50) NULL,";
			sql += "Price DECIMAL(15,2) NULL,";
			sql += "Status NVARCHAR(50) NULL,";
			sql += "Quantity INT NULL,";
			sql += "BuyerMessage NVARCHAR(MAX) NULL,";
			sql += "BestOfferCodeType NVARCHAR(50) NULL,";
			sql += "CONSTRAINT PK_ListingBestOffers PRIMARY KEY (BestOfferID)";
			sql += ")";

			using (SqlConnection conn = (SqlConnection)GetConnection(true))
			{
				new SqlCommand(sql, conn).ExecuteNonQuery();

				// A nonunique index, so any number of offers can share one item ID.
				sql = "CREATE INDEX IDX_ListingBestOffers_eBayItemID ON [ListingBestOffers] (eBayItemID)";
				new SqlCommand(sql, conn).ExecuteNonQuery();
			}

			return true;
		}

		/// <summary>
		/// Creates a table holding one optional row per listing, keyed by the same ListingID value
		/// that the Listing table uses.
		/// </summary>
		public bool CreateTable_ListingBRD(string[] tableNames)
		{
			if (DoesTableExist(Common.TableNamesEnum.ListingBRD.ToString(), tableNames)) return true;

			string sql = "CREATE TABLE " + Common.TableNamesEnum.ListingBRD.ToString() + "(";
			// ListingID has no IDENTITY here, so the caller supplies it. Because it is the primary
			// key, a listing can have at most one row.
			sql += "ListingID BIGINT NOT NULL,";
			sql += "LinkedPayPalAccount BIT NULL,";
			sql += "MaximumBuyerPolicyViolationsCount INT NULL,";
			sql += "MaximumBuyerPolicyViolationsPeriod NVARCHAR(255) NULL,";
			sql += "MaximumItemRequirements_ItemCount INT NULL,";
			sql += "MaximumItemRequirements_MinFeedbackScore INT NULL,";
			sql += "MaximumUnpaidItemStrikes_Count INT NULL,";
			sql += "MaximumUnpaidItemStrikes_Period NVARCHAR(255) NULL,";
			sql += "MinimumFeedbackScore INT NULL,";
			sql += "ShipToRegistrationCountry BIT NULL,";
			sql += "VerifiedUserRequirements_MinimumFeedbackScore INT NULL,";
			sql += "VerifiedUserRequirements_VerifiedUser BIT NULL,";
			sql += "ZeroFeedbackScore BIT NULL,";
			// Every other column is nullable, so a row can hold ListingID alone.
			sql += "CONSTRAINT PK_ListingBRD PRIMARY KEY (ListingID)";
			sql += ")";

			using (SqlConnection conn = (SqlConnection)GetConnection(true))
			{
				new SqlCommand(sql, conn).ExecuteNonQuery();
			}

			return true;
		}

		/// <summary>
		/// Creates the compatibility table, where any number of rows can refer to one listing
		/// through ListingID.
		/// </summary>
		public bool CreateTable_ListingCompatibilities(string[] tableNames)
		{
			if (DoesTableExist(Common.TableNamesEnum.ListingCompatibilities.ToString(), tableNames)) return true;

			string sql = "CREATE TABLE " + Common.TableNamesEnum.ListingCompatibilities.ToString() + "(";
			// CompatibilityID is server-assigned and is the only key. Nothing stops two rows with
			// the same ListingID and the same values.
			sql += "CompatibilityID BIGINT NOT NULL IDENTITY,";
			sql += "ListingID BIGINT NOT NULL,";
			sql += "CompatibilityNamesAndValues NVARCHAR(MAX) NULL,";
			// This table allows 512 characters of notes, while the template compatibility table
			// below allows 255.
			sql += "CompatibilityNotes NVARCHAR(512) NULL,";
			sql += "CONSTRAINT PK_ListingCompatibilities PRIMARY KEY (CompatibilityID)";
			sql += ")";

			using (SqlConnection conn = (SqlConnection)GetConnection(true))
			{
				new SqlCommand(sql, conn).ExecuteNonQuery();

				// This index serves lookups of all compatibility rows for one listing.
				sql = "CREATE INDEX IDX_ListingCompatibilities_ListingID ON [ListingCompatibilities] (ListingID)";
				new SqlCommand(sql, conn).ExecuteNonQuery();
			}

			return true;
		}

		/// <summary>
		/// Creates per-listing shipping cost overrides, keyed by listing, service type and priority
		/// together.
		/// </summary>
		public bool CreateTable_ListingShippingCostOverride(string[] tableNames)
		{
			if (DoesTableExist(Common.TableNamesEnum.ListingShippingCostOverride.ToString(), tableNames)) return true;

			string sql = "CREATE TABLE " + Common.TableNamesEnum.ListingShippingCostOverride.ToString() + "(";
			sql += "ListingID BIGINT NOT NULL,";
			// ShippingServiceType holds at most 15 characters. It is NOT NULL because it is part
			// of the primary key.
			sql += "ShippingServiceType NVARCHAR(15) NOT NULL,";
			sql += "ShippingServicePriority BIGINT NOT NULL,";
			sql += "ShippingServiceCost DECIMAL(15,2) NULL,";
			sql += "ShippingServiceAdditionalCost DECIMAL(15,2) NULL,";
			sql += "ShippingSurcharge DECIMAL(15,2) NULL,";
			// The three-column key allows several rows per listing, one for each pair of service
			// type and priority. For example, ListingID 7 can have one row for service type A with
			// priority 1 and another for service type A with priority 2, but not a second row with
			// 7, A and 1. No other index is created, so lookups use this clustered key, whose
			// leading column is ListingID.
			sql += "CONSTRAINT PK_ListingShippingCostOverride PRIMARY KEY (ListingID, ShippingServiceType, ShippingServicePriority)";
			sql += ")";

			using (SqlConnection conn = (SqlConnection)GetConnection(true))
			{
				new SqlCommand(sql, conn).ExecuteNonQuery();
			}

			return true;
		}

		/// <summary>
		/// Creates the template counterpart of the compatibility table, with rows linked by
		/// ListingTemplateID.
		/// </summary>
		public bool CreateTable_ListingTemplateCompatibilities(string[] tableNames)
		{
			if (DoesTableExist(Common.TableNamesEnum.ListingTemplateCompatibilities.ToString(), tableNames)) return true;

			string sql = "CREATE TABLE " + Common.TableNamesEnum.ListingTemplateCompatibilities.ToString() + "(";
			sql += "CompatibilityID BIGINT NOT NULL IDENTITY,";
			sql += "ListingTemplateID BIGINT NOT NULL,";
			sql += "CompatibilityNamesAndValues NVARCHAR(MAX) NULL,";
			// Notes here hold at most 255 characters. Longer text fails on insert unless it is cut
			// down first.
			sql += "CompatibilityNotes NVARCHAR(255) NULL,";
			sql += "CONSTRAINT PK_ListingTemplateCompatibilities PRIMARY KEY (CompatibilityID)";
			sql += ")";

			using (SqlConnection conn = (SqlConnection)GetConnection(true))
			{
				new SqlCommand(sql, conn).ExecuteNonQuery();

				// This index serves lookups of all compatibility rows for one template.
				sql = "CREATE INDEX IDX_ListingTemplateCompatibilities_ListingTemplateID ON [ListingTemplateCompatibilities] (ListingTemplateID)";
				new SqlCommand(sql, conn).ExecuteNonQuery();
			}

			return true;
		}

		/// <summary>
		/// Creates per-template shipping cost overrides with the same three-part key as the listing
		/// version.
		/// </summary>
		public bool CreateTable_ListingTemplateShippingCostOverride(string[] tableNames)
		{
			if (DoesTableExist(Common.TableNamesEnum.ListingTemplateShippingCostOverride.ToString(), tableNames)) return true;

			string sql = "CREATE TABLE " + Common.TableNamesEnum.ListingTemplateShippingCostOverride.ToString() + "(";
			sql += "ListingTemplateID BIGINT NOT NULL,";
			sql += "ShippingServiceType NVARCHAR(15) NOT NULL,";
			sql += "ShippingServicePriority BIGINT NOT NULL,";
			// Unlike the listing version, ShippingServiceCost here is NOT NULL, so every template
			// override row must carry a base cost.
			sql += "ShippingServiceCost DECIMAL(15,2) NOT NULL,";
			sql += "ShippingServiceAdditionalCost DECIMAL(15,2) NULL,";
			sql += "ShippingSurcharge DECIMAL(15,2) NULL,";
			// The key columns match the listing table's key columns, with ListingTemplateID in
			// place of ListingID, so each template has at most one row per pair of service type
			// and priority.
			sql += "CONSTRAINT PK_ListingTemplateShippingCostOverride PRIMARY KEY (ListingTemplateID, ShippingServiceType, ShippingServicePriority)";
			sql += ")";

			using (SqlConnection conn = (SqlConnection)GetConnection(true))
			{
				new SqlCommand(sql, conn).ExecuteNonQuery();
			}

			return true;
		}
	}
}
