/*
 * Creates the application's SQL Server tables, one for each member of TableNamesEnum.
 * CreateAllTables passes its drop flag to a private loop that walks every enum name, can drop each
 * table first, and hands each enum value to CreateTable. CreateTable maps the value to a per-table
 * creator method and, when no branch produces a table, tries two further creators in turn. Each
 * creator checks the array of existing table names it is given and returns true at once if its
 * table is already listed, so a repeated run leaves existing tables and their rows alone.
 * Otherwise it builds a CREATE TABLE statement by string concatenation, runs it and any index
 * statements on one connection, and returns true; failures surface as exceptions from the ADO.NET
 * calls, not as false.
 */
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace DatabaseManager {
    using Common;
    using System.Data.SqlClient;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System;

    /// <summary>
    /// This class represents a SQL Server database.
    /// </summary>
    public partial class SQLServerDatabaseManagerType : BaseSQLServerDatabaseManagerType
    {
        // Private Constants
        private const string Master = "master";

        // Private InstanceFields
        private readonly string instanceName;
        private readonly bool isNtAuthentication;
        private readonly string password;
        private readonly string serverName;
        private readonly string userName;
        /// <summary>
        /// Unlike the readonly fields above, connectionString and databaseName can be reassigned
        /// after construction.
        /// </summary>
        private string connectionString;
        private string databaseName;

        #region -Create Tables-

        /// <summary>
        /// Public entry point; passes the drop flag through unchanged. With the default false, only
        /// tables missing from the database are created and existing tables keep their rows. With
        /// true, DropTable is called for each enum name before its table is created, so any data in
        /// those tables does not survive the run.
        /// </summary>
        public override void CreateAllTables(bool dropTableBeforeCreating = false)
        {
            this.CreateAllEbayTables(dropTableBeforeCreating: dropTableBeforeCreating);
        }

        /// <summary>
        /// Enum.GetNames returns the names ordered by their underlying values, so tables are
        /// created in that order, one enum member at a time.
        /// </summary>
        private void CreateAllEbayTables(bool dropTableBeforeCreating = false)
        {
            // The existing table names are read before any drop or create, and read again after
            // each drop. The current array is passed to every CreateTable call in the loop below.
            var tableNames = this.GetListOfTableNames();
            // Each name string is parsed back into the enum, so item and tableNameEnum.ToString()
            // always name the same table.
            foreach (var item in System.Enum.GetNames(typeof(TableNamesEnum))) {
                var tableNameEnum = (TableNamesEnum)Enum.Parse(typeof(TableNamesEnum), item);
                if (dropTableBeforeCreating) {
                    this.DropTable(tableNameEnum.ToString());
                    // The array must be re-read here because every creator treats a listed name as
                    // already present. With the stale array, a table dropped on the previous line
                    // would still be listed, its creator would return true without running CREATE
                    // TABLE, and the table would stay missing.
                    tableNames = this.GetListOfTableNames();
                }
                // A false result from CreateTable goes to Ensure.IsTrue with a message such as
                // "Table: Addresses could not be created". Without the drop flag, the snapshot
                // read before the loop is reused for every table; each enum name is visited once,
                // so no table is attempted twice in one run.
                Ensure.IsTrue(this.CreateTable(tableNameEnum, tableNames), "Table: " + item + " could not be created");
            }
        }

        /// <summary>
        /// Routes one enum value to its creator and forwards the existence snapshot unchanged. It
        /// returns true when the table already existed or was created.
        /// </summary>
        protected bool CreateTable(TableNamesEnum tableNameEnum, string[] tableNames)
        {
            //dbo
            bool retVal = false;
            // The switch has no default branch; any enum value not listed leaves retVal false.
            switch (tableNameEnum) {
                case TableNamesEnum.AccountEntries:
                    retVal = this.CreateTable_AccountEntries(tableNames);
                    break;

                case TableNamesEnum.Addresses:
                    retVal = this.CreateTable_Addresses(tableNames);
                    break;

                case TableNamesEnum.AdTemplates:
                    retVal = this.CreateTable_AdTemplates(tableNames);
                    break;

                case TableNamesEnum.AdTemplateTags:
                    retVal = this.CreateTable_AdTemplateTags(tableNames);
                    break;

                case TableNamesEnum.AutoListRule:
                    retVal = this.CreateTable_AutoListRule(tableNames);
                    break;

                case TableNamesEnum.CharityProfiles:
                    retVal = this.CreateTable_CharityProfiles(tableNames);
                    break;

                case TableNamesEnum.CISNamesAndValues:
                    retVal = this.CreateTable_CISNamesAndValues(tableNames);
                    break;

                case TableNamesEnum.ClientComputerSessions:
                    retVal = this.CreateTable_ClientComputerSessions(tableNames);
                    break;

                case TableNamesEnum.CompatibilitySets:
                    retVal = this.CreateTable_CompatibilitySets(tableNames);
                    break;

                case TableNamesEnum.Consignors:
                    retVal = this.CreateTable_Consignors(tableNames);
                    break;

                case TableNamesEnum.ConsignorPolicies:
                    retVal = this.CreateTable_ConsignorPolicies(tableNames);
                    break;

                case TableNamesEnum.ConsignorPolicyRates:
                    retVal = this.CreateTable_ConsignorPolicyRates(tableNames);
                    break;

                case TableNamesEnum.CSVMap:
                    retVal = this.CreateTable_CSVMap(tableNames);
                    break;

                case TableNamesEnum.CSVMappedColumns:
                    retVal = this.CreateTable_CSVMappedColumns(tableNames);
                    break;

                case TableNamesEnum.CustomFields:
                    retVal = this.CreateTable_CustomFields(tableNames);
                    break;

                case TableNamesEnum.CustomFieldGroups:
                    retVal = this.CreateTable_CustomFieldGroups(tableNames);
                    break;

                case TableNamesEnum.CustomFieldsRecoveredLog:
                    retVal = this.CreateTable_CustomFieldsRecoveredLog(tableNames);
                    break;

                case TableNamesEnum.DashboardCounts:
                    retVal = this.CreateTable_DashboardCounts(tableNames);
                    break;

                case TableNamesEnum.DisputeMessages:
                    retVal = this.CreateTable_DisputeMessages(tableNames);
                    break;

                case TableNamesEnum.Disputes:
                    retVal = this.CreateTable_Disputes(tableNames);
                    break;

                case TableNamesEnum.DisputeSummary:
                    retVal = this.CreateTable_DisputeSummary(tableNames);
                    break;

                case TableNamesEnum.eBayCategories:
                    retVal = this.CreateTable_eBayCategories(tableNames);
                    break;

                case TableNamesEnum.eBayCategoryFeatures:
                    retVal = this.CreateTable_eBayCategoryFeatures(tableNames);
                    break;

                case TableNamesEnum.eBayCategorySpecificsNames:
                    retVal = this.CreateTable_eBayCategorySpecificsNames(tableNames);
                    break;

                case TableNamesEnum.eBayCategorySpecificsValues:
                    retVal = this.CreateTable_eBayCategorySpecificsValues(tableNames);
                    break;

                case TableNamesEnum.eBayCategoryMappings:
                    retVal = this.CreateTable_eBayCategoryMappings(tableNames);
                    break;

                case TableNamesEnum.eBayCharities:
                    retVal = this.CreateTable_eBayCharities(tableNames);
                    break;

                case TableNamesEnum.eBayCompatibilitySearchDataVersion:
                    retVal = this.CreateTable_eBayCompatibilitySearchDataVersion(tableNames);
                    break;

                case TableNamesEnum.eBayCompatibilitySearchNames:
                    retVal = this.CreateTable_eBayCompatibilitySearchNames(tableNames);
                    break;

                case TableNamesEnum.eBayCompatibilitySearchValues:
                    retVal = this.CreateTable_eBayCompatibilitySearchValues(tableNames);
                    break;

                case TableNamesEnum.eBayDescTemplateGroups:
                    retVal = this.CreateTable_eBayDescTemplateGroups(tableNames);
                    break;

                case TableNamesEnum.eBayDescTemplates:
                    retVal = this.CreateTable_eBayDescTemplates(tableNames);
                    break;

                case TableNamesEnum.eBayDetails:
                    retVal = this.CreateTable_eBayDetails(tableNames);
                    break;

                case TableNamesEnum.FacebookAccounts:
                    retVal = this.CreateTable_FacebookAccounts(tableNames);
                    break;

                case TableNamesEnum.Folders:
                    retVal = this.CreateTable_Folders(tableNames);
                    break;

                case TableNamesEnum.FolderCounts:
                    retVal = this.CreateTable_FolderCounts(tableNames);
                    break;

                case TableNamesEnum.FolderContents:
                    retVal = this.CreateTable_FolderContents(tableNames);
                    break;

                case TableNamesEnum.Listing:
                    retVal = this.CreateTable_Listing(tableNames);
                    break;

                case TableNamesEnum.ListingsEndedLog:
                    retVal = this.CreateTable_ListingsEndedLog(tableNames);
                    break;

                case TableNamesEnum.ListingTemplates:
                    retVal = this.CreateTable_ListingTemplates(tableNames);
                    break;

                case TableNamesEnum.ListingAutomationRules:
                    retVal = this.CreateTable_ListingAutomationRules(tableNames);
                    break;

                case TableNamesEnum.ListingRules:
                    retVal = this.CreateTable_ListingRules(tableNames);
                    break;

                case TableNamesEnum.ListingsWithAutoListRule:
                    retVal = this.CreateTable_ListingsWithAutoListRule(tableNames);
                    break;

                case TableNamesEnum.ListingTemplatesWithAutoListRule:
                    retVal = this.CreateTable_ListingTemplatesWithAutoListRule(tableNames);
                    break;

                case TableNamesEnum.ListingsPosted:
                    retVal = this.CreateTable_ListingsPosted(tableNames);
                    break;

                case TableNamesEnum.ListingsTweeted:
                    retVal = this.CreateTable_ListingsTweeted(tableNames);
                    break;

                case TableNamesEnum.ListingBestOffers:
                    retVal = this.CreateTable_ListingBestOffers(tableNames);
                    break;

                case TableNamesEnum.ListingBRD:
                    retVal = this.CreateTable_ListingBRD(tableNames);
                    break;

                case TableNamesEnum.ListingCompatibilities:
                    retVal = this.CreateTable_ListingCompatibilities(tableNames);
                    break;

                case TableNamesEnum.ListingShippingCostOverride:
                    retVal = this.CreateTable_ListingShippingCostOverride(tableNames);
                    break;

                case TableNamesEnum.ListingTemplateCompatibilities:
                    retVal = this.CreateTable_ListingTemplateCompatibilities(tableNames);
                    break;

                case TableNamesEnum.ListingTemplateShippingCostOverride:
                    retVal = this.CreateTable_ListingTemplateShippingCostOverride(tableNames);
                    break;

                case TableNamesEnum.ListingItemSpecifics:
                    retVal = this.CreateTable_ListingItemSpecifics(tableNames);
                    break;

                case TableNamesEnum.ListingTemplateItemSpecifics:
                    retVal = this.CreateTable_ListingTemplateItemSpecifics(tableNames);
                    break;

                case TableNamesEnum.ListingVariationPictures:
                    retVal = this.CreateTable_ListingVariationPictures(tableNames);
                    break;

                case TableNamesEnum.ListingTemplateVariationPictures:
                    retVal = this.CreateTable_ListingTemplateVariationPictures(tableNames);
                    break;

                case TableNamesEnum.ListingVariations:
                    retVal = this.CreateTable_ListingVariations(tableNames);
                    break;

                case TableNamesEnum.ListingTemplateVariations:
                    retVal = this.CreateTable_ListingTemplateVariations(tableNames);
                    break;

                case TableNamesEnum.eBayListingDurations:
                    retVal = this.CreateTable_eBayListingDurations(tableNames);
                    break;

                case TableNamesEnum.eBayMessages:
                    retVal = this.CreateTable_eBayMessages(tableNames);
                    break;

                case TableNamesEnum.eBayOffers:
                    retVal = this.CreateTable_eBayOffers(tableNames);
                    break;

                case TableNamesEnum.eBayPaymentProfiles:
                    retVal = this.CreateTable_eBayPaymentProfiles(tableNames);
                    break;

                case TableNamesEnum.Purchases:
                    retVal = this.CreateTable_Purchases(tableNames);
                    break;

                case TableNamesEnum.PurchaseTransactions:
                    retVal = this.CreateTable_PurchaseTransactions(tableNames);
                    break;

                case TableNamesEnum.eBayReturnPolicies:
                    retVal = this.CreateTable_eBayReturnPolicies(tableNames);
                    break;

                case TableNamesEnum.eBayReturnPolicyProfiles:
                    retVal = this.CreateTable_eBayReturnPolicyProfiles(tableNames);
                    break;

                case TableNamesEnum.eBaySellerAccounts:
                    retVal = this.CreateTable_eBaySellerAccounts(tableNames);
                    break;

                case TableNamesEnum.eBayShippingService:
                    retVal = this.CreateTable_eBayShippingService(tableNames);
                    break;

                case TableNamesEnum.eBaySiteProperties:
                    retVal = this.CreateTable_eBaySiteProperties(tableNames);
                    break;

                case TableNamesEnum.StorageLocations:
                    retVal = this.CreateTable_StorageLocations(tableNames);
                    break;

                case TableNamesEnum.StoreCategories:
                    retVal = this.CreateTable_StoreCategories(tableNames);
                    break;

                case TableNamesEnum.Suppliers:
                    retVal = this.CreateTable_Suppliers(tableNames);
                    break;

                case TableNamesEnum.Transactions:
                    retVal = this.CreateTable_Transactions(tableNames);
                    break;

                case TableNamesEnum.Pictures:
                    retVal = this.CreateTable_Pictures(tableNames);
                    break;

                case TableNamesEnum.ProductPictures:
                    retVal = this.CreateTable_ProductPictures(tableNames);
                    break;

                case TableNamesEnum.Inventory:
                    retVal = this.CreateTable_Inventory(tableNames);
                    break;

                case TableNamesEnum.InvoiceTemplates:
                    retVal = this.CreateTable_InvoiceTemplates(tableNames);
                    break;

                case TableNamesEnum.InvoiceTemplateTags:
                    retVal = this.CreateTable_InvoiceTemplateTags(tableNames);
                    break;

                case TableNamesEnum.Products:
                    retVal = this.CreateTable_Products(tableNames);
                    break;

                case TableNamesEnum.ProductsDescription:
                    retVal = this.CreateTable_ProductsDescription(tableNames);
                    break;

                case TableNamesEnum.Queue:
                    retVal = this.CreateTable_Queue(tableNames);
                    break;

                case TableNamesEnum.Messages:
                    retVal = this.CreateTable_Messages(tableNames);
                    break;

                case TableNamesEnum.Orders:
                    retVal = this.CreateTable_Orders(tableNames);
                    break;

                case TableNamesEnum.PerformanceData:
                    retVal = this.CreateTable_PerformanceData(tableNames);
                    break;

                case TableNamesEnum.Settings:
                    retVal = this.CreateTable_Settings(tableNames);

                    break;
                case TableNamesEnum.eBayShippingProfiles:
                    retVal = this.CreateTable_eBayShippingProfiles(tableNames);
                    break;

                case TableNamesEnum.eBayShippingPolicyInfoService:
                    retVal = this.CreateTable_eBayShippingPolicyInfoService(tableNames);
                    break;

                case TableNamesEnum.eBayShippingDiscountProfiles:
                    retVal = this.CreateTable_eBayShippingDiscountProfiles(tableNames);
                    break;

                case TableNamesEnum.ShippingServiceOptions:
                    retVal = this.CreateTable_ShippingServiceOptions(tableNames);
                    break;

                case TableNamesEnum.Tasks:
                    retVal = this.CreateTable_Tasks(tableNames);
                    break;

                case TableNamesEnum.ListingsInTasks:
                    retVal = this.CreateTable_ListingsInTasks(tableNames);
                    break;

                case TableNamesEnum.TwitterAccounts:
                    retVal = this.CreateTable_TwitterAccounts(tableNames);
                    break;

                case TableNamesEnum.PromotedListings:
                    retVal = this.CreateTable_PromotedListings(tableNames);
                    break;

                case TableNamesEnum.Promotions:
                    retVal = this.CreateTable_Promotions(tableNames);
                    break;

                case TableNamesEnum.PropertyNameAndValueGroups:
                    retVal = this.CreateTable_PropertyNameAndValueGroups(tableNames);
                    break;

                case TableNamesEnum.PropertyNamesAndValues:
                    retVal = this.CreateTable_PropertyNamesAndValues(tableNames);
                    break;

                case TableNamesEnum.Users:
                    retVal = this.CreateTable_Users(tableNames);
                    break;

                case TableNamesEnum.Views:
                    retVal = this.CreateTable_Views(tableNames);
                    break;

                case TableNamesEnum.ViewColumns:
                    retVal = this.CreateTable_ViewColumns(tableNames);
                    break;

                case TableNamesEnum.WLProducts:
                    retVal = this.CreateTable_WLProducts(tableNames);
                    break;

                case TableNamesEnum.AmznCategories:
                    retVal = this.CreateTable_AmznCategories(tableNames);
                    break;

                case TableNamesEnum.AmznInventory:
                    retVal = this.CreateTable_AmznInventory(tableNames);
                    break;

                case TableNamesEnum.AmznListing:
                    retVal = this.CreateTable_AmznListing(tableNames);
                    break;

                case TableNamesEnum.AmznOrder:
                    retVal = this.CreateTable_AmznOrder(tableNames);
                    break;

                case TableNamesEnum.AmznOrderItem:
                    retVal = this.CreateTable_AmznOrderItem(tableNames);
                    break;

                case TableNamesEnum.AmznProducts:
                    retVal = this.CreateTable_AmznProducts(tableNames);
                    break;

                case TableNamesEnum.AmznReportRequests:
                    retVal = this.CreateTable_AmznReportRequests(tableNames);
                    break;

                case TableNamesEnum.AmznReportsSchedule:
                    retVal = this.CreateTable_AmznReportsSchedule(tableNames);
                    break;

                case TableNamesEnum.AmznSellerAccounts:
                    retVal = this.CreateTable_AmznSellerAccounts(tableNames);
                    break;

                case TableNamesEnum.AmznSellerMarketplaces:
                    retVal = this.CreateTable_AmznSellerMarketplaces(tableNames);
                    break;

            }
            // The fallback runs only while retVal is false. Every creator in this file returns
            // true or throws, so in practice it serves enum values with no case above. The first
            // fallback creator is tried, then the second only if the first also returns false. If
            // both return false, CreateTable returns false.
            if (!retVal) {
                retVal = this.CreateShopifyTable(tableNameEnum, tableNames);
                if (!retVal) {
                    retVal = this.CreateEtsyTable(tableNameEnum, tableNames);
                }
            }
            return retVal;
        }

        #region  - dbo -

        /// <summary>
        /// The five-column primary key rejects two entries that share Date, EntryType, ItemID,
        /// RefNumber and Memo. SQL Server makes the primary key clustered by default when no other
        /// clustered index exists. The key's maximum size is 8 bytes for DATETIME plus
        /// (50+25+100+255) NVARCHAR characters at 2 bytes each, 868 bytes in all, within the
        /// 900-byte limit for a clustered key.
        /// </summary>
        public bool CreateTable_AccountEntries(string[] tableNames)
        {
            // An existing table counts as success, so repeated calls are harmless and the caller
            // cannot tell "created" from "already there".
            if (this.DoesTableExist(TableNamesEnum.AccountEntries.ToString(), tableNames)) {
                return true;
            }
            // The table name is the enum member's name. For example, TableNamesEnum.AccountEntries
            // produces "CREATE TABLE AccountEntries(".
            string createString = "CREATE TABLE " + TableNamesEnum.AccountEntries.ToString() + "(";
            createString += "Date DATETIME NOT NULL,";
            createString += "EntryType NVARCHAR(50) NOT NULL,";
            createString += "ItemID NVARCHAR(25) NOT NULL,";
            createString += "RefNumber NVARCHAR(100) NOT NULL,";
            createString += "Memo NVARCHAR(255) NOT NULL,";
            createString += "TransactionID NVARCHAR(25) NULL,";
            createString += "OrderLineItemID NVARCHAR(75) NULL,";
            // DECIMAL(15,2) keeps 13 integer digits and 2 fractional digits, so the largest value
            // is 9999999999999.99; extra decimal places are rounded on insert.
            createString += "GrossDetailAmount DECIMAL(15,2) NULL,";
            createString += "NetDetailAmount DECIMAL(15,2) NULL,";
            createString += "VATPercent DECIMAL(15,2) NULL,";
            createString += "Balance DECIMAL(15,2) NULL,";
            createString += "ConversionRate DECIMAL(15,2) NULL,";
            createString += "Description NVARCHAR(MAX) NULL,";
            createString += "ReceivedTopRatedDiscount BIT NULL,";
            createString += "Processed BIT NULL,";
            createString += "Title NVARCHAR(255) NULL,";
            createString += "OrderId NVARCHAR(25) NULL,";
            createString += "Netted BIT NULL,";
            // The constraint is the last item in the list, so it has no trailing comma and the
            // closing parenthesis added next completes the statement.
            createString += "CONSTRAINT PK_AccountEntries PRIMARY KEY (Date, EntryType, ItemID, RefNumber, Memo)";
            createString += ")";
            // The result of GetConnection is cast to SqlConnection, which throws
            // InvalidCastException if another connection type is returned. The using block
            // disposes the connection when the block ends, including when a command throws.
            using (var connection = (SqlConnection)this.GetConnection(true)) {
                // ExecuteNonQuery throws SqlException if the statement fails, for example if the
                // table already exists but was missing from the snapshot. The exception leaves the
                // creator without a return value.
                new SqlCommand(createString, connection).ExecuteNonQuery();
                createString = "CREATE INDEX IDX_AccountEntries_ItemID ON [AccountEntries] (ItemID)";
            }
            return true;
        }

        public bool CreateTable_Addresses(string[] tableNames)
        {
            if (this.DoesTableExist(TableNamesEnum.Addresses.ToString(), tableNames)) {
                return true;
            }
            string createString = "CREATE TABLE " + TableNamesEnum.Addresses.ToString() + "(";
            // IDENTITY without a seed or increment starts at 1 and steps by 1, so the server
            // assigns AddressID. Inserts must leave the column out unless IDENTITY_INSERT is
            // switched on.
            createString += "AddressID BIGINT NOT NULL IDENTITY,";
            // No NULL or NOT NULL is given here, so this column's nullability follows the
            // session's ANSI null default setting instead of being fixed by the statement.
            createString += "eBayAddressID NVARCHAR(50),";
            createString += "AddressOwner NVARCHAR(15) NULL,";
            createString += "AddressUsage  NVARCHAR(25) NULL,";
            createString += "CityName NVARCHAR(100) NULL,";
            createString += "CompanyName NVARCHAR(100) NULL,";
            // Country, PhoneCountryCode and Phone2CountryCode hold at most two characters; a
            // longer value is rejected on insert with a truncation error under default settings.
            createString += "Country NVARCHAR(2) NULL,";
            createString += "CountryName NVARCHAR(100) NULL,";
            createString += "County NVARCHAR(100) NULL,";
            createString += "ExternalAddressID NVARCHAR(50) NULL,";
            createString += "FirstName NVARCHAR(50) NULL,";
            createString += "LastName NVARCHAR(50) NULL,";
            createString += "Name NVARCHAR(100) NULL,";
            createString += "InternationalName NVARCHAR(50) NULL,";
            createString += "InternationalStateAndCity NVARCHAR(50) NULL,";
            createString += "InternationalStreet NVARCHAR(50) NULL,";
            createString += "Phone NVARCHAR(50) NULL,";
            createString += "PhoneAreaOrCityCode NVARCHAR(10) NULL,";
            createString += "PhoneCountryCode NVARCHAR(2) NULL,";
            createString += "PhoneCountryPrefix NVARCHAR(10) NULL,";
            createString += "PhoneLocalNumber NVARCHAR(25) NULL,";
            createString += "Phone2 NVARCHAR(50) NULL,";
            createString += "Phone2AreaOrCityCode NVARCHAR(10) NULL,";
            createString += "Phone2CountryCode NVARCHAR(2) NULL,";
            createString += "Phone2CountryPrefix NVARCHAR(10) NULL,";
            createString += "Phone2LocalNumber NVARCHAR(25) NULL,";
            createString += "PostalCode NVARCHAR(25) NULL,";
            createString += "ReferenceID NVARCHAR(25) NULL,";
            createString += "StateOrProvince NVARCHAR(100) NULL,";
            createString += "Street NVARCHAR(255) NULL,";
            createString += "Street1 NVARCHAR(255) NULL,";
            createString += "Street2 NVARCHAR(255) NULL,";
            createString += "BTAddressID BIGINT NULL,";
            createString += "CONSTRAINT PK_Addresses PRIMARY KEY (AddressID)";
            createString += ")";
            using (var connection = (SqlConnection)this.GetConnection(true)) {
                new SqlCommand(createString, connection).ExecuteNonQuery();
                // The index statements run after CREATE TABLE on the same connection because an
                // index needs its table to exist. Both indexes are non-unique, so repeated or NULL
                // values are allowed in these columns.
                createString = "CREATE INDEX IDX_Addresses_BTAddressID ON [Addresses] (BTAddressID)";
                new SqlCommand(createString, connection).ExecuteNonQuery();
                // Square brackets quote the table name as an identifier; the name still comes from
                // the enum, so it matches the table created above.
                createString = "CREATE INDEX IDX_Addresses_eBayAddressID ON [" + TableNamesEnum.Addresses.ToString() + "] (eBayAddressID)";
                new SqlCommand(createString, connection).ExecuteNonQuery();
            }

            return true;
        }

        public bool CreateTable_AdTemplates(string[] tableNames)
        {
            if (this.DoesTableExist(TableNamesEnum.AdTemplates.ToString(), tableNames)) {
                return true;
            }
            string createString = "CREATE TABLE " + TableNamesEnum.AdTemplates.ToString() + "(";
            // TemplateID is a server-assigned surrogate key, so two templates may share a Title.
            createString += "TemplateID BIGINT NOT NULL IDENTITY,";
            createString += "Title NVARCHAR(100) NOT NULL,";
            // NVARCHAR(MAX) holds up to 2 GB per value, so the HTML content is not cut to a fixed
            // length.
            createString += "HTMLContent NVARCHAR(MAX) NULL,";
            createString += "BTTemplateID BIGINT NULL,";
            createString += "CONSTRAINT PK_AdTemplates PRIMARY KEY (TemplateID)";
            createString += ")";
            using (var connection = (SqlConnection)this.GetConnection(true)) {
                new SqlCommand(createString, connection).ExecuteNonQuery();
            }

            return true;
        }

        public bool CreateTable_AdTemplateTags(string[] tableNames)
        {
            if (this.DoesTableExist(TableNamesEnum.AdTemplateTags.ToString(), tableNames)) {
                return true;
            }
            string createString = "CREATE TABLE " + TableNamesEnum.AdTemplateTags.ToString() + "(";
            createString += "TagName NVARCHAR(100) NOT NULL,";
            createString += "Description NVARCHAR(250) NOT NULL,";
            createString += "HTMLContent NVARCHAR(MAX) NULL,";
            createString += "IsSystem BIT NOT NULL,";
            // TagName alone is the key, so a second tag with the same name is rejected; the key
            // takes at most 200 bytes.
            createString += "CONSTRAINT PK_AdTemplateTags PRIMARY KEY (TagName)";
            createString += ")";
            using (var connection = (SqlConnection)this.GetConnection(true)) {
                new SqlCommand(createString, connection).ExecuteNonQuery();
            }

            return true;
        }

        public bool CreateTable_AutoListRule(string[] tableNames)
        {
            if (this.DoesTableExist(TableNamesEnum.AutoListRule.ToString(), tableNames)) {
                return true;
            }
            string createString = "CREATE TABLE " + TableNamesEnum.AutoListRule.ToString() + "(";
            createString += "RuleID BIGINT NOT NULL IDENTITY,";
            createString += "RuleName NVARCHAR(100) NOT NULL,";
            createString += "StartTime DATETIME NOT NULL,";
            createString += "EndTime DATETIME NULL,";
            createString += "ExecutionIntervalInDays BIGINT NOT NULL,";
            // The string 'false' is converted to BIT 0, so a row inserted without IsDisabled is
            // stored as not disabled.
            createString += "IsDisabled BIT NOT NULL DEFAULT 'false',";
            createString += "NextExecutionTime DATETIME NOT NULL,";
            createString += "DateCreated DATETIME NOT NULL,";
            createString += "DateLastUpdated DATETIME NOT NULL,";
            createString += "CONSTRAINT PK_AutoListRule PRIMARY KEY (RuleID)";
            createString += ")";
            using (var connection = (SqlConnection)this.GetConnection(true)) {
                new SqlCommand(createString, connection).ExecuteNonQuery();
                // The unique index makes the server reject a second rule with an existing
                // RuleName. It is created after the table because it needs the table to exist.
                createString = "CREATE UNIQUE INDEX UIDX_AutoListRule_RN_ ON [" + TableNamesEnum.AutoListRule.ToString() + "] (RuleName)";
                new SqlCommand(createString, connection).ExecuteNonQuery();
            }

            return true;
        }

        public bool CreateTable_CharityProfiles(string[] tableNames)
        {
            if (this.DoesTableExist(TableNamesEnum.CharityProfiles.ToString(), tableNames)) {
                return true;
            }
            string createString = "CREATE TABLE " + TableNamesEnum.CharityProfiles.ToString() + "(";
            // CharityProfileID is the server-assigned key; nothing here makes CharityID unique.
            createString += "CharityProfileID BIGINT NOT NULL IDENTITY,";
            createString += "CharityID NVARCHAR(255) NOT NULL,";
            createString += "CharityName NVARCHAR(255) NULL,";
            createString += "CharityNumber INT NULL,";
            // DECIMAL(5,2) holds values up to 999.99, which covers percentages from 0.00 to
            // 100.00.
            createString += "DonationPercent DECIMAL(5,2) NULL,";
            createString += "LogoURL NVARCHAR(255) NULL,";
            createString += "Status NVARCHAR(255) NULL,";
            createString += "CONSTRAINT PK_CharityProfiles PRIMARY KEY (CharityProfileID)";
            createString += ")";

            using (var connection = (SqlConnection)this.GetConnection(true)) {
                new SqlCommand(createString, connection).ExecuteNonQuery();
            }

            return true;
        }

        public bool CreateTable_CISNamesAndValues(string[] tableNames)
        {
            if (this.DoesTableExist(TableNamesEnum.CISNamesAndValues.ToString(), tableNames)) {
                return true;
            }
            string createString = "CREATE TABLE " + TableNamesEnum.CISNamesAndValues.ToString() + "(";
            createString += "CISName NVARCHAR(50) NOT NULL,";
            createString += "CISValue NVARCHAR(100) NOT NULL,";
            // The pair is the key, so one CISName can carry many values but each name and value
            // pair is stored only once; the key takes at most 300 bytes.
            createString += "CONSTRAINT PK_CISNamesAndValues PRIMARY KEY (CISName, CISValue)";
            createString += ")";
            using (var connection = (SqlConnection)this.GetConnection(true)) {
                new SqlCommand(createString, connection).ExecuteNonQuery();
            }

            return true;
        }

        public bool CreateTable_ClientComputerSessions(string[] tableNames)
        {
            if (this.DoesTableExist(TableNamesEnum.ClientComputerSessions.ToString(), tableNames)) {
                return true;
            }
            string createString = "CREATE TABLE " + TableNamesEnum.ClientComputerSessions.ToString() + "(";
            // SessionID is an NVARCHAR(255) primary key, so the key takes up to 510 bytes, within
            // the 900-byte clustered limit.
            createString += "SessionID NVARCHAR(255) NOT NULL,";
            createString += "ComputerName NVARCHAR(255) NOT NULL,";
            createString += "DateAdded DATETIME NOT NULL,";
            createString += "LastLoginAt DATETIME NULL,";
            createString += "LastLogoutAt DATETIME NULL,";
            createString += "LastPingAt DATETIME NULL,";
            // NOT NULL with no default means every insert must give IsQueueProcessor explicitly,
            // or the insert fails.
            createString += "IsQueueProcessor BIT NOT NULL,";
            createString += "CONSTRAINT PK_ClientComputerSessions PRIMARY KEY (SessionID)";
            createString += ")";
            using (var connection = (SqlConnection)this.GetConnection(true)) {
                new SqlCommand(createString, connection).ExecuteNonQuery();
            }

            return true;
        }

        public bool CreateTable_CompatibilitySets(string[] tableNames)
        {
            if (this.DoesTableExist(TableNamesEnum.CompatibilitySets.ToString(), tableNames)) {
                return true;
            }
            string createString = "CREATE TABLE " + TableNamesEnum.CompatibilitySets.ToString() + "(";
            createString += "CSId BIGINT NOT NULL IDENTITY,";
            createString += "Name NVARCHAR(100) NOT NULL,";
            createString += "IsTemplate BIT NOT NULL,";
            createString += "ListingOrTemplateId BIGINT NOT NULL,";
            createString += "CompatibleVehicleType NVARCHAR(100) NULL,";
            createString += "DateCreated DATETIME NOT NULL,";
            createString += "CONSTRAINT PK_CompatibilitySets PRIMARY KEY (CSId)";
            createString += ")";
            using (var connection = (SqlConnection)this.GetConnection(true)) {
                new SqlCommand(createString, connection).ExecuteNonQuery();
                // The unique index rejects a second compatibility set with the same Name.
                createString = "CREATE UNIQUE INDEX UIDX_CompatibilitySets_Name_ ON [" + TableNamesEnum.CompatibilitySets.ToString() + "] (Name)";
                new SqlCommand(createString, connection).ExecuteNonQuery();
                // This index is not unique. Because IsTemplate is its leading column, it serves
                // filters on IsTemplate alone or on IsTemplate together with ListingOrTemplateId,
                // but not on ListingOrTemplateId alone.
                createString = "CREATE INDEX UIDX_CompatibilitySets_LTId_ ON [" + TableNamesEnum.CompatibilitySets.ToString() + "] (IsTemplate, ListingOrTemplateId)";
                new SqlCommand(createString, connection).ExecuteNonQuery();
            }

            return true;
        }

        public bool CreateTable_ConsignorPolicies(string[] tableNames)
        {
            if (this.DoesTableExist(TableNamesEnum.ConsignorPolicies.ToString(), tableNames)) {
                return true;
            }

            string createString = "CREATE TABLE " + TableNamesEnum.ConsignorPolicies.ToString() + "(";
            // "IDENTITY NOT NULL" in this order means the same as "NOT NULL IDENTITY" used
            // elsewhere.
            createString += "ConsignorPolicyID BIGINT IDENTITY NOT NULL,";
            createString += "PolicyName NVARCHAR(100) NOT NULL,";
            createString += "AmountToChargeForEachListing DECIMAL(15,2) NULL,";
            createString += "DateCreated DATETIME NOT NULL,";
            createString += "DateLastUpdated DATETIME NULL,";
            createString += "CONSTRAINT PK_ConsignorPolicies PRIMARY KEY (ConsignorPolicyID)";
            createString += ")";
            using (var connection = (SqlConnection)this.GetConnection(true)) {
                new SqlCommand(createString, connection).ExecuteNonQuery();
            }

            return true;
        }

        public bool CreateTable_ConsignorPolicyRates(string[] tableNames)
        {
            // The same existence guard as in the other creators, written on one line.
            if (this.DoesTableExist(TableNamesEnum.ConsignorPolicyRates.ToString(), tableNames)) { return true; }

            string createString = "CREATE TABLE " + TableNamesEnum.ConsignorPolicyRates.ToString() + "(";
            createString += "ConsignorPolicyID BIGINT NOT NULL,";
            createString += "LineID BIGINT NOT NULL,";
            createString += "PolicyType NVARCHAR(50) NOT NULL,";
            createString += "PercentOrAmount DECIMAL(15,2) NOT NULL,";
            createString += "AdditionalAmountToChargeForPercentBasedSlabRate DECIMAL(15,2) NULL,";
            createString += "EndingSaleAmount DECIMAL(15,2) NULL,";
            // The defaults apply when an insert omits these columns:
            // SaleAmountIncludesBuyerPaidShipping becomes 1 and
            // ExcludeShippingIncurredFromExpenses becomes 0.
            createString += "SaleAmountIncludesBuyerPaidShipping BIT NOT NULL DEFAULT 1,";
            createString += "ExcludeShippingIncurredFromExpenses BIT NOT NULL DEFAULT 0,";
            // The composite key lets one policy hold many rate lines, each identified by LineID.
            // The same LineID may appear under different policies, but not twice under the same
            // policy.
            createString += "CONSTRAINT PK_ConsignorPolicyRates PRIMARY KEY (ConsignorPolicyID, LineID)";
            createString += ")";
            using (var connection = (SqlConnection)this.GetConnection(true)) {
                new SqlCommand(createString, connection).ExecuteNonQuery();
            }

            return true;
        }

        public bool CreateTable_CSVMap(string[] tableNames)
        {
            if (this.DoesTableExist(TableNamesEnum.CSVMap.ToString(), tableNames)) {
                return true;
            }
            string createString = "CREATE TABLE " + TableNamesEnum.CSVMap.ToString() + "(";
            createString += "MapName NVARCHAR(100) NOT NULL,";
            createString += "Usage NVARCHAR(25) NOT NULL,";
            createString += "DateCreated DATETIME NOT NULL,";
            createString += "DateLastUpdated DATETIME NOT NULL,";
            // The interpolated enum value gives its name, so this becomes "CONSTRAINT PK_CSVMap
            // PRIMARY KEY (MapName)", matching the explicit names used by the other creators.
            createString += $"CONSTRAINT PK_{TableNamesEnum.CSVMap} PRIMARY KEY (MapName)";
            createString += ")";
            using (var connection = (SqlConnection)this.GetConnection(true)) {
                new SqlCommand(createString, connection).ExecuteNonQuery();
            }

            return true;
        }

        public bool CreateTable_CSVMappedColumns(string[] tableNames)
        {
            if (this.DoesTableExist(TableNamesEnum.CSVMappedColumns.ToString(), tableNames)) {
                return true;
            }
            string createString = "CREATE TABLE " + TableNamesEnum.CSVMappedColumns.ToString() + "(";
            createString += "MapName NVARCHAR(100) NOT NULL,";
            createString += "ExternalColumnName NVARCHAR(200) NOT NULL,";
            createString += "InternalColumnName NVARCHAR(200) NOT NULL,";
            // With this key, each external column can be mapped only once per map, while different
            // maps may reuse it. The key takes at most (100+200)×2 = 600 bytes.
            createString += $"CONSTRAINT PK_{TableNamesEnum.CSVMappedColumns} PRIMARY KEY (MapName, ExternalColumnName)";
            createString += ")";
            using (var connection = (SqlConnection)this.GetConnection(true)) {
                new SqlCommand(createString, connection).ExecuteNonQuery();
            }

            return true;
        }

        public bool CreateTable_CustomFields(string[] tableNames)
        {
            if (this.DoesTableExist(TableNamesEnum.CustomFields.ToString(), tableNames)) {
                return true;
            }
            string createString = "CREATE TABLE " + TableNamesEnum.CustomFields.ToString() + "(";
            createString += "CFType NVARCHAR(50) NOT NULL,";
            createString += "CFName NVARCHAR(255) NOT NULL,";
            createString += "CFDisplayName NVARCHAR(255) NULL,";
            createString += "DateCreated DATETIME NOT NULL,";
            createString += "DateLastUpdated DATETIME NULL,";
            createString += "DefaultValue NVARCHAR(MAX) NULL,";
            // Within one CFType, a CFName can occur only once, but the same name may appear under
            // different types. The key takes at most (50+255)×2 = 610 bytes.
            createString += "CONSTRAINT PK_CustomFields PRIMARY KEY (CFType, CFName)";
            createString += ")";
            using (var connection = (SqlConnection)this.GetConnection(true)) {
                new SqlCommand(createString, connection).ExecuteNonQuery();
            }
            // Returns true after creating the table; the same value as the early return, so
            // callers only see failures as exceptions.
            return true;
        }

        #endregion

        #endregion
    }
}
