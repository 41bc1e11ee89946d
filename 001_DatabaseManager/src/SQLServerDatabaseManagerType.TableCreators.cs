/*
 * Creates missing SQL Server tables by passing each table's column and key definitions to
 * CreateTableIfMissing. CreateTableIfMissing first checks the caller's list of existing table
 * names with DoesTableExist, and otherwise builds one CREATE TABLE statement and runs it on a
 * connection from GetConnection(true). CreateEtsyTable routes an Etsy member of TableNamesEnum to
 * its creator and returns false for any other member. Every creator returns true whether the table
 * was already there or has just been made, and a failed statement surfaces as an exception rather
 * than as false. The tableNames array is only read here, never updated with the tables this code
 * creates.
 */
using System.Data.SqlClient;
using Common;

namespace DatabaseManager
{
    /// <summary>
    /// Table creators that CreateTable calls, with the columns the data store reads and writes
    /// (the tables the Azure manager also creates have the same columns, without its CustomerID),
    /// and the Etsy fallback of CreateTable.
    /// </summary>
    public partial class SQLServerDatabaseManagerType : BaseSQLServerDatabaseManagerType
    {
        /// <summary>
        /// Create an Etsy Table
        /// </summary>
        /// <param name="tableNameEnum">The table to create</param>
        /// <param name="tableNames">The names of the existing tables</param>
        /// <returns>true, if the table exists or is successfully created; false for a table that is not an Etsy table</returns>
        private bool CreateEtsyTable(TableNamesEnum tableNameEnum, string[] tableNames)
        {
            // Each case hands the same tableNames snapshot on, so the chosen creator decides
            // existence from the list the caller gathered.
            switch (tableNameEnum)
            {
                case TableNamesEnum.EtsyCategories:
                    return CreateTable_EtsyCategories(tableNames);
                case TableNamesEnum.EtsyListing:
                    return CreateTable_EtsyListing(tableNames);
                case TableNamesEnum.EtsyListingImages:
                    return CreateTable_EtsyListingImages(tableNames);
                case TableNamesEnum.EtsyOfferings:
                    return CreateTable_EtsyOfferings(tableNames);
                case TableNamesEnum.EtsyPaymentTemplates:
                    return CreateTable_EtsyPaymentTemplates(tableNames);
                case TableNamesEnum.EtsyProducts:
                    return CreateTable_EtsyProducts(tableNames);
                case TableNamesEnum.EtsyPropertyValues:
                    return CreateTable_EtsyPropertyValues(tableNames);
                case TableNamesEnum.EtsyShippingTemplates:
                    return CreateTable_EtsyShippingTemplates(tableNames);
                case TableNamesEnum.EtsyShop:
                    return CreateTable_EtsyShop(tableNames);
                case TableNamesEnum.EtsyShopSections:
                    return CreateTable_EtsyShopSections(tableNames);
                case TableNamesEnum.EtsyUsers:
                    return CreateTable_EtsyUser(tableNames);
                // A non-Etsy member such as TableNamesEnum.Consignors lands here, and the false
                // tells the caller this router did not handle it; it does not mean creation
                // failed.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Creates the table from its column and constraint definitions, unless it exists.
        /// </summary>
        /// <returns>true, if the table exists or is successfully created</returns>
        private bool CreateTableIfMissing(TableNamesEnum table, string[] tableNames, params string[] definitions)
        {
            // The enum member's name is both the name looked up and the name of the table created,
            // so renaming a member changes the table this code checks for and creates. An existing
            // table is left exactly as it is: a column added to a creator's list reaches only
            // databases where the table is created fresh.
            if (DoesTableExist(table.ToString(), tableNames))
            {
                return true;
            }
            // The definitions are joined verbatim with commas. For CustomFieldsRecoveredLog the
            // statement starts "CREATE TABLE CustomFieldsRecoveredLog(LogID BIGINT NOT NULL
            // IDENTITY,CFType NVARCHAR(50) NULL," and ends ",CONSTRAINT
            // PK_CustomFieldsRecoveredLog PRIMARY KEY (LogID))". The table name is not bracketed,
            // and any definition that needs quoting must carry its own brackets, as [Name] does.
            string createString = "CREATE TABLE " + table.ToString() + "(" + string.Join(",", definitions) + ")";
            // The cast throws InvalidCastException if GetConnection returns anything other than a
            // SqlConnection, and the using block closes the connection even when the statement
            // throws.
            using (var connection = (SqlConnection)GetConnection(true))
            {
                // Any SQL error, such as a bad definition or a table created meanwhile by another
                // caller, propagates out of this method as a SqlException.
                new SqlCommand(createString, connection).ExecuteNonQuery();
            }
            // This point is only reached after the statement has run, so true here means the table
            // has just been created.
            return true;
        }

        /// <summary>
        /// Etsy's category tree, one row per category, as SaveEtsyCategories writes it.
        /// </summary>
        private bool CreateTable_EtsyCategories(string[] tableNames)
        {
            // The primary key is id, while category_id is a separate NOT NULL column with no
            // uniqueness declared. children_ids and full_path_taxonomy_ids are stored as text.
            return CreateTableIfMissing(TableNamesEnum.EtsyCategories, tableNames,
                "id INT NOT NULL", "level INT NOT NULL", "name NVARCHAR(255) NULL", "description NVARCHAR(MAX) NULL",
                "parent NVARCHAR(255) NULL", "parent_id INT NULL", "path NVARCHAR(500) NULL", "category_id INT NOT NULL",
                "children_ids NVARCHAR(MAX) NULL", "full_path_taxonomy_ids NVARCHAR(500) NULL",
                "CONSTRAINT PK_EtsyCategories PRIMARY KEY (id)");
        }

        /// <summary>
        /// ConsignorID is an IDENTITY column, so SQL Server assigns it and inserts must leave it
        /// out unless IDENTITY_INSERT is switched on.
        /// </summary>
        public bool CreateTable_Consignors(string[] tableNames)
        {
            return CreateTableIfMissing(TableNamesEnum.Consignors, tableNames,
                "ConsignorID BIGINT NOT NULL IDENTITY", "ConsignorName NVARCHAR(100) NOT NULL",
                "AddressLine1 NVARCHAR(100) NULL", "AddressLine2 NVARCHAR(100) NULL", "AddressLine3 NVARCHAR(100) NULL",
                "City NVARCHAR(100) NULL", "State NVARCHAR(100) NULL", "ZipCode NVARCHAR(100) NULL", "Country NVARCHAR(100) NULL",
                "Tel01 NVARCHAR(100) NULL", "Tel02 NVARCHAR(100) NULL", "Email01 NVARCHAR(100) NULL", "Email02 NVARCHAR(100) NULL",
                "WebPage NVARCHAR(100) NULL", "BTConsignorID BIGINT NULL", "Notes NVARCHAR(MAX) NULL", "CFNamesAndValues NVARCHAR(MAX) NULL",
                "CONSTRAINT PK_Consignors PRIMARY KEY (ConsignorID)");
        }

        /// <summary>
        /// The three-part key lets the same CFName appear under several groups and types, but only
        /// once within one type and group.
        /// </summary>
        public bool CreateTable_CustomFieldGroups(string[] tableNames)
        {
            return CreateTableIfMissing(TableNamesEnum.CustomFieldGroups, tableNames,
                "CFType NVARCHAR(50) NOT NULL", "CFGroupName NVARCHAR(100) NOT NULL", "CFName NVARCHAR(100) NOT NULL",
                "DateCreated DATETIME NULL", "DateLastUpdated DATETIME NULL",
                "CONSTRAINT PK_CustomFieldGroups PRIMARY KEY (CFType, CFGroupName, CFName)");
        }

        /// <summary>
        /// A log of recovered custom fields: an id and the custom field it names.
        /// </summary>
        public bool CreateTable_CustomFieldsRecoveredLog(string[] tableNames)
        {
            // LogID is the only key and the other columns are nullable, so the same custom field
            // can be logged any number of times.
            return CreateTableIfMissing(TableNamesEnum.CustomFieldsRecoveredLog, tableNames,
                "LogID BIGINT NOT NULL IDENTITY", "CFType NVARCHAR(50) NULL", "CFName NVARCHAR(100) NULL", "DateCreated DATETIME NULL",
                "CONSTRAINT PK_CustomFieldsRecoveredLog PRIMARY KEY (LogID)");
        }

        /// <summary>
        /// There is one counter per CountID per site. Count falls back to 0 when an insert omits
        /// it, but LastUpdatedOn has no default and must always be supplied.
        /// </summary>
        public bool CreateTable_DashboardCounts(string[] tableNames)
        {
            return CreateTableIfMissing(TableNamesEnum.DashboardCounts, tableNames,
                "CountID NVARCHAR(50) NOT NULL", "SiteID NVARCHAR(15) NOT NULL", "Count BIGINT NOT NULL DEFAULT 0", "LastUpdatedOn DATETIME NOT NULL",
                "CONSTRAINT PK_DashboardCounts PRIMARY KEY (CountID, SiteID)");
        }

        /// <summary>
        /// MessageID is unique only within one site and dispute, so message 1 can exist under every
        /// dispute.
        /// </summary>
        public bool CreateTable_DisputeMessages(string[] tableNames)
        {
            return CreateTableIfMissing(TableNamesEnum.DisputeMessages, tableNames,
                "SiteID NVARCHAR(15) NOT NULL", "DisputeID NVARCHAR(20) NOT NULL", "MessageID INT NOT NULL", "MessageSource NVARCHAR(50) NULL",
                "MessageCreationTime DATETIME NULL", "MessageText NVARCHAR(MAX) NULL",
                "CONSTRAINT PK_DisputeMessages PRIMARY KEY (SiteID, DisputeID, MessageID)");
        }

        /// <summary>
        /// Keying on SiteID as well as DisputeID lets the same dispute id exist once per site as
        /// separate rows.
        /// </summary>
        public bool CreateTable_Disputes(string[] tableNames)
        {
            return CreateTableIfMissing(TableNamesEnum.Disputes, tableNames,
                "SiteID NVARCHAR(15) NOT NULL", "DisputeID NVARCHAR(20) NOT NULL", "eBayUserID NVARCHAR(50) NULL",
                "DisputeRecordType NVARCHAR(50) NULL", "DisputeState NVARCHAR(50) NULL", "DisputeStatus NVARCHAR(50) NULL",
                "OtherPartyRole NVARCHAR(10) NULL", "OtherPartyName NVARCHAR(255) NULL", "OrderLineItemID NVARCHAR(50) NULL",
                "ItemID NVARCHAR(25) NULL", "TransactionID NVARCHAR(25) NULL", "DisputeReason NVARCHAR(50) NULL",
                "DisputeExplanation NVARCHAR(50) NULL", "DisputeCreditEligibility NVARCHAR(50) NULL", "DisputeCreatedTime DATETIME NULL",
                "DisputeModifiedTime DATETIME NULL", "DisputeResolutionTypes NVARCHAR(MAX) NULL",
                "CONSTRAINT PK_Disputes PRIMARY KEY (SiteID, DisputeID)");
        }

        /// <summary>
        /// There is one summary row per site and eBay user, and each counter column reads 0 when an
        /// insert leaves it out.
        /// </summary>
        public bool CreateTable_DisputeSummary(string[] tableNames)
        {
            return CreateTableIfMissing(TableNamesEnum.DisputeSummary, tableNames,
                "SiteID NVARCHAR(15) NOT NULL", "eBayUserID NVARCHAR(50) NOT NULL",
                "AllInvolvedDisputesCount INT NOT NULL DEFAULT 0", "DisputesAwaitingMyResponseCount INT NOT NULL DEFAULT 0",
                "DisputesAwaitingOtherPartyResponseCount INT NOT NULL DEFAULT 0", "AllInvolvedClosedDisputesCount INT NOT NULL DEFAULT 0",
                "EligibleForCreditCount INT NOT NULL DEFAULT 0", "UnpaidItemDisputesCount INT NOT NULL DEFAULT 0",
                "ItemNotReceivedDisputesCount INT NOT NULL DEFAULT 0",
                "CONSTRAINT PK_DisputeSummary PRIMARY KEY (SiteID, eBayUserID)");
        }

        /// <summary>
        /// CategoryID and CategoryParentID are NVARCHAR, so they compare as text: "10" sorts before
        /// "9". A parent is matched by string equality.
        /// </summary>
        public bool CreateTable_eBayCategories(string[] tableNames)
        {
            return CreateTableIfMissing(TableNamesEnum.eBayCategories, tableNames,
                "SiteID NVARCHAR(15) NOT NULL", "CategoryID NVARCHAR(10) NOT NULL", "CategoryName NVARCHAR(255) NULL",
                "CategoryParentID NVARCHAR(10) NULL", "LeafCategory BIT NULL",
                "CONSTRAINT PK_eBayCategories PRIMARY KEY (SiteID, CategoryID)");
        }

        /// <summary>
        /// One row per site and category, as SaveCategoryFeatures writes it; the site's defaults
        /// are the row of category "0".
        /// </summary>
        public bool CreateTable_eBayCategoryFeatures(string[] tableNames)
        {
            // Several *Enabled columns are NVARCHAR(50) rather than BIT, so they hold a text value
            // rather than only true or false. Each FLOAT shipping cost sits beside its own
            // NVARCHAR(25) currency column.
            return CreateTableIfMissing(TableNamesEnum.eBayCategoryFeatures, tableNames,
                "SiteID NVARCHAR(15) NOT NULL", "CategoryID NVARCHAR(10) NOT NULL", "ConditionValues NVARCHAR(MAX) NULL",
                "AdFormatEnabled NVARCHAR(50) NULL", "AttributeConversionEnabled NVARCHAR(50) NULL", "BestOfferAutoAcceptEnabled BIT NULL",
                "BestOfferAutoDeclineEnabled BIT NULL", "BestOfferCounterEnabled BIT NULL", "BestOfferEnabled BIT NULL",
                "BuyerGuaranteeEnabled BIT NULL", "ClassifiedAdAutoAcceptEnabled BIT NULL", "ClassifiedAdAutoDeclineEnabled BIT NULL",
                "ClassifiedAdBestOfferEnabled NVARCHAR(50) NULL", "ClassifiedAdCompanyNameEnabled BIT NULL",
                "ClassifiedAdContactByAddressEnabled BIT NULL", "ClassifiedAdContactByEmailEnabled BIT NULL",
                "ClassifiedAdContactByPhoneEnabled BIT NULL", "ClassifiedAdCounterOfferEnabled BIT NULL",
                "ClassifiedAdPaymentMethodEnabled NVARCHAR(50) NULL", "ClassifiedAdPayPerLeadEnabled BIT NULL", "ClassifiedAdPhoneCount INT NULL",
                "ClassifiedAdShippingMethodEnabled BIT NULL", "ClassifiedAdStreetCount INT NULL", "CombinedFixedPriceTreatmentEnabled BIT NULL",
                "CompatibleVehicleType NVARCHAR(50) NULL", "ConditionEnabled NVARCHAR(50) NULL", "CrossBorderTradeAustraliaEnabled BIT NULL",
                "CrossBorderTradeGBEnabled BIT NULL", "CrossBorderTradeNorthAmericaEnabled BIT NULL", "DepositSupported BIT NULL",
                "DutchBINEnabled BIT NULL", "eBayMotorsProAdFormatEnabled NVARCHAR(50) NULL", "eBayMotorsProAutoAcceptEnabled BIT NULL",
                "eBayMotorsProAutoDeclineEnabled BIT NULL", "eBayMotorsProBestOfferEnabled NVARCHAR(50) NULL",
                "eBayMotorsProCompanyNameEnabled BIT NULL", "eBayMotorsProContactByAddressEnabled BIT NULL",
                "eBayMotorsProContactByEmailEnabled BIT NULL", "eBayMotorsProContactByPhoneEnabled BIT NULL",
                "eBayMotorsProCounterOfferEnabled BIT NULL", "eBayMotorsProPaymentMethodCheckOutEnabled NVARCHAR(50) NULL",
                "eBayMotorsProPhoneCount INT NULL", "eBayMotorsProSellerContactDetailsEnabled BIT NULL",
                "eBayMotorsProShippingMethodEnabled BIT NULL", "eBayMotorsProStreetCount INT NULL", "ExpressConditionRequired BIT NULL",
                "ExpressEnabled BIT NULL", "ExpressPicturesRequired BIT NULL", "FreeGalleryPlusEnabled BIT NULL", "FreePicturePackEnabled BIT NULL",
                "GalleryFeaturedDurations NVARCHAR(MAX) NULL", "GlobalShippingEnabled BIT NULL", "Group1MaxFlatShippingCost FLOAT NULL",
                "Group1MaxFlatShippingCostCurrency NVARCHAR(25) NULL", "Group2MaxFlatShippingCost FLOAT NULL",
                "Group2MaxFlatShippingCostCurrency NVARCHAR(25) NULL", "Group3MaxFlatShippingCost FLOAT NULL",
                "Group3MaxFlatShippingCostCurrency NVARCHAR(25) NULL", "HandlingTimeEnabled BIT NULL", "HomePageFeaturedEnabled BIT NULL",
                "INEscrowWorkflowTimeline NVARCHAR(50) NULL", "ItemCompatibilityEnabled NVARCHAR(50) NULL", "ItemSpecificsEnabled NVARCHAR(50) NULL",
                "ListingDuration NVARCHAR(MAX) NULL", "LocalMarketAdFormatEnabled NVARCHAR(50) NULL", "LocalMarketAutoAcceptEnabled BIT NULL",
                "LocalMarketAutoDeclineEnabled BIT NULL", "LocalMarketBestOfferEnabled NVARCHAR(50) NULL", "LocalMarketCompanyNameEnabled BIT NULL",
                "LocalMarketContactByAddressEnabled BIT NULL", "LocalMarketContactByEmailEnabled BIT NULL",
                "LocalMarketContactByPhoneEnabled BIT NULL", "LocalMarketCounterOfferEnabled BIT NULL", "LocalMarketNonSubscription BIT NULL",
                "LocalMarketPaymentMethodCheckOutEnabled NVARCHAR(50) NULL", "LocalMarketPhoneCount INT NULL",
                "LocalMarketPremiumSubscription BIT NULL", "LocalMarketRegularSubscription BIT NULL",
                "LocalMarketSellerContactDetailsEnabled BIT NULL", "LocalMarketShippingMethodEnabled BIT NULL",
                "LocalMarketSpecialitySubscription BIT NULL", "LocalMarketStreetCount INT NULL", "MaxFlatShippingCost FLOAT NULL",
                "MaxFlatShippingCostCurrency NVARCHAR(25) NULL", "MaxGranularFitmentCount INT NULL", "MaxItemCompatibility INT NULL",
                "MinimumReservePrice FLOAT NULL", "MinItemCompatibility INT NULL", "NonSubscription NVARCHAR(50) NULL",
                "PaisaPayFullEscrowEnabled BIT NULL", "PaymentMethod NVARCHAR(MAX) NULL", "PaymentOptionsGroup NVARCHAR(50) NULL",
                "PaymentProfileCategoryGroup NVARCHAR(50) NULL", "PayPalBuyerProtectionEnabled BIT NULL", "PayPalRequired BIT NULL",
                "PayPalRequiredForStoreOwner BIT NULL", "PremiumSubscription NVARCHAR(50) NULL", "ProductCreationEnabled NVARCHAR(50) NULL",
                "ProPackEnabled BIT NULL", "ProPackPlusEnabled BIT NULL", "RegularSubscription NVARCHAR(50) NULL", "ReturnPolicyEnabled BIT NULL",
                "ReturnPolicyProfileCategoryGroup NVARCHAR(50) NULL", "RevisePriceAllowed BIT NULL", "ReviseQuantityAllowed BIT NULL",
                "SafePaymentRequired BIT NULL", "SellerContactDetailsEnabled BIT NULL", "ShippingProfileCategoryGroup NVARCHAR(50) NULL",
                "ShippingTermsRequired BIT NULL", "SkypeMeNonTransactionalEnabled BIT NULL", "SkypeMeTransactionalEnabled BIT NULL",
                "SpecialitySubscription NVARCHAR(50) NULL", "StoreInventoryEnabled BIT NULL", "StoreOwnerExtendedListingDurations NVARCHAR(MAX) NULL",
                "TransactionConfirmationRequestEnabled BIT NULL", "UserConsentRequired BIT NULL", "ValueCategory BIT NULL",
                "VariationsEnabled BIT NULL", "VINSupported BIT NULL", "VRMSupported BIT NULL", "ValuePackEnabled BIT NULL",
                "AdditionalCompatibilityEnabled BIT NULL", "BrandMPNIdentifierEnabled BIT NULL", "EANEnabled NVARCHAR(50) NULL",
                "ISBNEnabled NVARCHAR(50) NULL", "PickupDropOffEnabled BIT NULL", "SellerProvidedTitleSupported BIT NULL",
                "StoreOwnerExtendedListingDurationsEnabled BIT NULL", "UPCEnabled NVARCHAR(50) NULL",
                "CONSTRAINT PK_eBayCategoryFeatures PRIMARY KEY (SiteID, CategoryID)");
        }

        public bool CreateTable_eBayCategorySpecificsNames(string[] tableNames)
        {
            // Square brackets quote Name as an identifier. The key allows each specific name once
            // per site and category.
            return CreateTableIfMissing(TableNamesEnum.eBayCategorySpecificsNames, tableNames,
                "SiteID NVARCHAR(15) NOT NULL", "CategoryID NVARCHAR(10) NOT NULL", "[Name] NVARCHAR(100) NOT NULL",
                "CONSTRAINT PK_eBayCategorySpecificsNames PRIMARY KEY (SiteID, CategoryID, [Name])");
        }

        public bool CreateTable_eBayCategorySpecificsValues(string[] tableNames)
        {
            // ValueID is an IDENTITY key and nothing else is unique, so the same site, category,
            // name and value can be stored more than once. ParentName and ParentValue are
            // optional.
            return CreateTableIfMissing(TableNamesEnum.eBayCategorySpecificsValues, tableNames,
                "ValueID BIGINT NOT NULL IDENTITY", "SiteID NVARCHAR(15) NOT NULL", "CategoryID NVARCHAR(10) NOT NULL",
                "[Name] NVARCHAR(100) NOT NULL", "[Value] NVARCHAR(255) NOT NULL", "ParentName NVARCHAR(100) NULL", "ParentValue NVARCHAR(255) NULL",
                "CONSTRAINT PK_eBayCategorySpecificsValues PRIMARY KEY (ValueID)");
        }

        public bool CreateTable_eBayCategoryMappings(string[] tableNames)
        {
            // Each old category id maps to at most one new id per site, and a null NewCategoryID
            // is allowed.
            return CreateTableIfMissing(TableNamesEnum.eBayCategoryMappings, tableNames,
                "SiteID NVARCHAR(15) NOT NULL", "OldCategoryID NVARCHAR(10) NOT NULL", "NewCategoryID NVARCHAR(10) NULL",
                "CONSTRAINT PK_eBayCategoryMappings PRIMARY KEY (SiteID, OldCategoryID)");
        }

        public bool CreateTable_eBayCharities(string[] tableNames)
        {
            // The logo address columns allow up to 1024 characters, and both CharityID and the
            // domain and region columns are part of the row for one site only.
            return CreateTableIfMissing(TableNamesEnum.eBayCharities, tableNames,
                "SiteID NVARCHAR(15) NOT NULL", "CharityID NVARCHAR(20) NOT NULL", "CharityDomain1 BIGINT NULL", "CharityDomain2 BIGINT NULL",
                "CharityDomain3 BIGINT NULL", "CharityRegion BIGINT NULL", "Description NVARCHAR(MAX) NULL", "ExternalID NVARCHAR(50) NULL",
                "LogoURL NVARCHAR(1024) NULL", "LogoURLSelling NVARCHAR(1024) NULL", "Mission NVARCHAR(MAX) NULL", "[Name] NVARCHAR(255) NULL",
                "ShowMultipleDonationAmountInCheckout BIT NULL", "PopularityIndex INT NULL", "EIN NVARCHAR(50) NULL", "LastUpdatedOn DATETIME NULL",
                "CONSTRAINT PK_eBayCharities PRIMARY KEY (SiteID, CharityID)");
        }

        public bool CreateTable_eBayCompatibilitySearchDataVersion(string[] tableNames)
        {
            // One NamesVersion and one ValuesVersion are kept for each site and vehicle type pair.
            return CreateTableIfMissing(TableNamesEnum.eBayCompatibilitySearchDataVersion, tableNames,
                "SiteID NVARCHAR(15) NOT NULL", "CompatibleVehicleType NVARCHAR(50) NOT NULL", "NamesVersion NVARCHAR(50) NULL",
                "ValuesVersion NVARCHAR(50) NULL",
                "CONSTRAINT PK_eBayCompatibilitySearchDataVersion PRIMARY KEY (SiteID, CompatibleVehicleType)");
        }

        public bool CreateTable_eBayCompatibilitySearchNames(string[] tableNames)
        {
            // DisplaySequence is nullable, so rows need not carry an order for display.
            return CreateTableIfMissing(TableNamesEnum.eBayCompatibilitySearchNames, tableNames,
                "SiteID NVARCHAR(15) NOT NULL", "CompatibleVehicleType NVARCHAR(50) NOT NULL", "[Name] NVARCHAR(100) NOT NULL",
                "DisplayName NVARCHAR(100) NULL", "DisplaySequence INT NULL",
                "CONSTRAINT PK_eBayCompatibilitySearchNames PRIMARY KEY (SiteID, CompatibleVehicleType, [Name])");
        }

        /// <summary>
        /// PropertyValues (the site, the vehicle type and the values run together) is the key
        /// that SaveeBayCompatibilitySearchValues matches rows on.
        /// </summary>
        public bool CreateTable_eBayCompatibilitySearchValues(string[] tableNames)
        {
            // The key is PropertyValues alone, not SiteID or CompatibleVehicleType. At 450
            // NVARCHAR characters it takes at most 900 bytes, the size SQL Server allows for a
            // clustered index key.
            return CreateTableIfMissing(TableNamesEnum.eBayCompatibilitySearchValues, tableNames,
                "SiteID NVARCHAR(15) NOT NULL", "CompatibleVehicleType NVARCHAR(50) NOT NULL",
                "PropertyValue1 NVARCHAR(255) NULL", "PropertyValue2 NVARCHAR(255) NULL", "PropertyValue3 NVARCHAR(255) NULL",
                "PropertyValue4 NVARCHAR(255) NULL", "PropertyValue5 NVARCHAR(255) NULL", "PropertyValues NVARCHAR(450) NOT NULL",
                "CONSTRAINT PK_eBayCompatibilitySearchValues PRIMARY KEY (PropertyValues)");
        }

        public bool CreateTable_eBayDescTemplateGroups(string[] tableNames)
        {
            // GroupID is an INT unique only within its site.
            return CreateTableIfMissing(TableNamesEnum.eBayDescTemplateGroups, tableNames,
                "SiteID NVARCHAR(15) NOT NULL", "GroupID INT NOT NULL", "GroupName NVARCHAR(255) NULL",
                "CONSTRAINT PK_eBayDescTemplateGroups PRIMARY KEY (SiteID, GroupID)");
        }

        public bool CreateTable_Users(string[] tableNames)
        {
            // UserName is at most 12 characters, the same width as CreatedBy in Views. IsAdmin and
            // IsDisabled have no defaults, so every insert must give them. Permissions falls back
            // to 0.
            return CreateTableIfMissing(TableNamesEnum.Users, tableNames,
                "UserName NVARCHAR(12) NOT NULL", "Password NVARCHAR(20) NOT NULL", "EmailAddress NVARCHAR(255) NULL", "IsAdmin BIT NOT NULL",
                "IsDisabled BIT NOT NULL", "Permissions BIGINT NOT NULL DEFAULT 0", "DefaultSiteID NVARCHAR(15) NULL",
                "CreationDateTime DATETIME NULL", "LastLoginDateTime DATETIME NULL",
                "CONSTRAINT PK_Users PRIMARY KEY (UserName)");
        }

        /// <summary>
        /// SaveView also stores NumOfFrozenColumns.
        /// </summary>
        public bool CreateTable_Views(string[] tableNames)
        {
            // A view is identified by its type and name together, so two view types may reuse the
            // same name.
            return CreateTableIfMissing(TableNamesEnum.Views, tableNames,
                "ViewType NVARCHAR(50) NOT NULL", "ViewName NVARCHAR(100) NOT NULL", "IsSystem BIT NOT NULL", "IsPublic BIT NOT NULL",
                "CreatedBy NVARCHAR(12) NULL", "NumOfFrozenColumns INT NOT NULL DEFAULT 0",
                "CONSTRAINT PK_Views PRIMARY KEY (ViewType, ViewName)");
        }

        public bool CreateTable_ViewColumns(string[] tableNames)
        {
            // SQL Server converts the string 'false' to 0 for a BIT column, so these defaults
            // store 0. TableName is part of the key, so one view can hold columns of the same name
            // from different tables.
            return CreateTableIfMissing(TableNamesEnum.ViewColumns, tableNames,
                "ViewType NVARCHAR(50) NOT NULL", "ViewName NVARCHAR(100) NOT NULL", "TableName NVARCHAR(100) NOT NULL",
                "ColumnName NVARCHAR(100) NOT NULL", "DisplayIndex INT NULL", "ExportAsColumnName NVARCHAR(100) NULL",
                "IsCustomField BIT NOT NULL DEFAULT 'false'", "IsHidden BIT NOT NULL DEFAULT 'false'", "IsEditableInGrid BIT NOT NULL DEFAULT 'false'",
                "CONSTRAINT PK_ViewColumns PRIMARY KEY (ViewType, ViewName, TableName, ColumnName)");
        }

        // The Amazon tables: each holds its key, its seller and marketplace columns and, for a
        // listing, the order item it points at.

        public bool CreateTable_AmznCategories(string[] tableNames)
        {
            // A category id is unique only within its marketplace.
            return CreateTableIfMissing(TableNamesEnum.AmznCategories, tableNames,
                "MarketplaceId NVARCHAR(20) NOT NULL", "CategoryId NVARCHAR(50) NOT NULL",
                "CONSTRAINT PK_AmznCategories PRIMARY KEY (MarketplaceId, CategoryId)");
        }

        public bool CreateTable_AmznInventory(string[] tableNames)
        {
            // There is one inventory row per SKU per seller, so two sellers can use the same SKU.
            return CreateTableIfMissing(TableNamesEnum.AmznInventory, tableNames,
                "SellerId NVARCHAR(50) NOT NULL", "SellerSKU NVARCHAR(50) NOT NULL",
                "CONSTRAINT PK_AmznInventory PRIMARY KEY (SellerId, SellerSKU)");
        }

        public bool CreateTable_AmznListing(string[] tableNames)
        {
            // AmznListingId is assigned by SQL Server. AmznOrderItemId is nullable and no foreign
            // key is declared, so the order item it names need not exist.
            return CreateTableIfMissing(TableNamesEnum.AmznListing, tableNames,
                "AmznListingId BIGINT NOT NULL IDENTITY", "AmznOrderItemId NVARCHAR(50) NULL",
                "CONSTRAINT PK_AmznListing PRIMARY KEY (AmznListingId)");
        }

        public bool CreateTable_AmznOrder(string[] tableNames)
        {
            // SellerId and MarketplaceId are nullable and not constrained to AmznSellerAccounts.
            return CreateTableIfMissing(TableNamesEnum.AmznOrder, tableNames,
                "AmazonOrderId NVARCHAR(50) NOT NULL", "SellerId NVARCHAR(50) NULL", "MarketplaceId NVARCHAR(20) NULL",
                "CONSTRAINT PK_AmznOrder PRIMARY KEY (AmazonOrderId)");
        }

        public bool CreateTable_AmznOrderItem(string[] tableNames)
        {
            // AmazonOrderId is nullable with no foreign key, so an order item can be stored before
            // or without its order.
            return CreateTableIfMissing(TableNamesEnum.AmznOrderItem, tableNames,
                "AmznOrderItemId NVARCHAR(50) NOT NULL", "AmazonOrderId NVARCHAR(50) NULL",
                "CONSTRAINT PK_AmznOrderItem PRIMARY KEY (AmznOrderItemId)");
        }

        public bool CreateTable_AmznProducts(string[] tableNames)
        {
            // ASIN alone is the key, so a product is stored once whatever the marketplace.
            return CreateTableIfMissing(TableNamesEnum.AmznProducts, tableNames,
                "ASIN NVARCHAR(20) NOT NULL", "CONSTRAINT PK_AmznProducts PRIMARY KEY (ASIN)");
        }

        public bool CreateTable_AmznReportRequests(string[] tableNames)
        {
            // A report request is keyed by its own id, and SellerId may be null.
            return CreateTableIfMissing(TableNamesEnum.AmznReportRequests, tableNames,
                "ReportRequestId NVARCHAR(50) NOT NULL", "SellerId NVARCHAR(50) NULL",
                "CONSTRAINT PK_AmznReportRequests PRIMARY KEY (ReportRequestId)");
        }

        public bool CreateTable_AmznReportsSchedule(string[] tableNames)
        {
            // Each seller can schedule each report type only once.
            return CreateTableIfMissing(TableNamesEnum.AmznReportsSchedule, tableNames,
                "SellerId NVARCHAR(50) NOT NULL", "ReportType NVARCHAR(100) NOT NULL",
                "CONSTRAINT PK_AmznReportsSchedule PRIMARY KEY (SellerId, ReportType)");
        }

        public bool CreateTable_AmznSellerAccounts(string[] tableNames)
        {
            // Only SellerId is defined, and it is the key.
            return CreateTableIfMissing(TableNamesEnum.AmznSellerAccounts, tableNames,
                "SellerId NVARCHAR(50) NOT NULL", "CONSTRAINT PK_AmznSellerAccounts PRIMARY KEY (SellerId)");
        }

        public bool CreateTable_AmznSellerMarketplaces(string[] tableNames)
        {
            // This holds one row for each marketplace a seller is linked to.
            return CreateTableIfMissing(TableNamesEnum.AmznSellerMarketplaces, tableNames,
                "SellerId NVARCHAR(50) NOT NULL", "MarketplaceId NVARCHAR(20) NOT NULL",
                "CONSTRAINT PK_AmznSellerMarketplaces PRIMARY KEY (SellerId, MarketplaceId)");
        }
    }
}
