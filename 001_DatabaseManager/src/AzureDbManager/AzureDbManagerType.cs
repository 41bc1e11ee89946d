/*
 * Creates the application's SQL Server tables and indexes, and counts rows in them.
 * CreateAllTables walks every TableNamesEnum name, optionally drops each table first, and hands it
 * to the CreateTable switch, which calls one CreateTable_ method of this class or falls back to
 * the SQL Server class. Each creator in this class takes the array of existing table names read by
 * its caller and returns true at once when DoesTableExist reports its table among them. Otherwise
 * it builds a CREATE TABLE string by concatenation and runs it, then any CREATE INDEX statements,
 * on a connection it disposes before returning. The eBaySiteSpecificTables set, filled in the
 * constructor, decides which count method answers for a table: per-site tables are counted only by
 * GetCountOfItemsInTableForSite, and all others only by GetCountOfItemsInTableForCustomer.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Common;
using DatabaseManager;
using GlobalData;
using DataObject;
using ShopifyShared;
using System.Data.Common;

namespace AzureDbManager
{
    /// <summary>
    /// Adds this class's own table definitions on top of the SQL Server class: its CreateTable
    /// switch handles the tables defined below and passes every other TableNamesEnum member to the
    /// base dispatcher.
    /// </summary>
    public class AzureDbManagerType : SQLServerDatabaseManagerType
    {
        /// <summary>
        /// Creates every table named in TableNamesEnum in the order Enum.GetNames returns them,
        /// which follows the members' underlying values, not the order of the switch below. No
        /// statement in this class declares a foreign key, so that order does not matter to the
        /// tables made here. Any exception from DropTable or a creator ends the loop and leaves
        /// later tables unprocessed; with dropTableBeforeCreating set, the tables handled before
        /// the failure have already been dropped and recreated empty.
        /// </summary>
        public override void CreateAllTables(bool dropTableBeforeCreating = false)
        {
            // The list of existing tables is read here and read again after each drop. It is not
            // refreshed after each create.
            string[] tableNames = GetListOfTableNames();

            // As long as no two names share a value, each table is reached once per call, so the
            // list not being refreshed after a create does not cause a second CREATE within this
            // loop.
            foreach (string tableName in Enum.GetNames(typeof(TableNamesEnum)))
            {
                // Parsing a name taken from GetNames cannot fail; it only turns the text back into
                // the member the switch needs.
                TableNamesEnum tableNameEnum = (TableNamesEnum)Enum.Parse(typeof(TableNamesEnum), tableName);

                // Without the flag, tables already in the list are left as they are, so this
                // method then only adds missing tables and changes no existing column or index.
                if (dropTableBeforeCreating)
                {
                    // The table is dropped by the enum's ToString text, the same text the creators
                    // use as the table name, so drop and create address one table.
                    DropTable(tableNameEnum.ToString());
                    // Re-reading is what lets the creator run: the earlier list still holds the
                    // dropped table's name, so its existence check would return true and leave the
                    // table missing.
                    tableNames = GetListOfTableNames();
                }

                // A member with no case here and no creator in the SQL Server class yields false,
                // which fails this check.
                Common.Ensure.IsTrue(CreateTable(tableNameEnum, tableNames), "Table: " + tableName + " could not be created");
            }

        }

        /// <summary>
        /// Names of the tables treated as per-site rather than per-customer. It holds
        /// TableNamesEnum text compared with the default case-sensitive ordinal comparer, so
        /// "ebaycategories" does not match "eBayCategories". The set is public and mutable, and
        /// both count methods read it on every call.
        /// </summary>
        public HashSet<string> eBaySiteSpecificTables = new HashSet<string>();
        /// <summary>
        /// Passes every connection argument to the SQL Server class unchanged, then fills
        /// eBaySiteSpecificTables; the set is an instance field, so each manager object has its own
        /// copy.
        /// </summary>
        public AzureDbManagerType(Common.LogManagerType logManager, string serverName, string instanceName, string databaseName = null, bool isNTAuthentication = false, string userName = null, string password = null)
            : base(logManager, serverName, instanceName, databaseName, isNTAuthentication, userName, password)
        {
            // Seventeen names are added, each from TableNamesEnum's ToString, so they match the
            // names the creators use. Tables such as eBayMessages, eBayOffers and
            // eBaySellerAccounts are not added, so they count as per-customer tables.
            eBaySiteSpecificTables.Add(TableNamesEnum.eBayCategories.ToString());
            eBaySiteSpecificTables.Add(TableNamesEnum.eBayCategoryFeatures.ToString());
            eBaySiteSpecificTables.Add(TableNamesEnum.eBayCategoryMappings.ToString());
            eBaySiteSpecificTables.Add(TableNamesEnum.eBayCategorySpecificsNames.ToString());
            eBaySiteSpecificTables.Add(TableNamesEnum.eBayCategorySpecificsValues.ToString());
            eBaySiteSpecificTables.Add(TableNamesEnum.eBayCharities.ToString());
            eBaySiteSpecificTables.Add(TableNamesEnum.eBayCompatibilitySearchDataVersion.ToString());
            eBaySiteSpecificTables.Add(TableNamesEnum.eBayCompatibilitySearchNames.ToString());
            eBaySiteSpecificTables.Add(TableNamesEnum.eBayCompatibilitySearchValues.ToString());
            eBaySiteSpecificTables.Add(TableNamesEnum.eBayDescTemplateGroups.ToString());
            eBaySiteSpecificTables.Add(TableNamesEnum.eBayDescTemplates.ToString());
            eBaySiteSpecificTables.Add(TableNamesEnum.eBayDetails.ToString());
            eBaySiteSpecificTables.Add(TableNamesEnum.eBayListingDurations.ToString());
            eBaySiteSpecificTables.Add(TableNamesEnum.eBayReturnPolicies.ToString());
            eBaySiteSpecificTables.Add(TableNamesEnum.eBayShippingService.ToString());
            eBaySiteSpecificTables.Add(TableNamesEnum.eBaySiteProperties.ToString());
            // ShippingServiceOptions is in the set though its name lacks the eBay prefix;
            // membership here, not the name, decides which count method serves a table.
            eBaySiteSpecificTables.Add(TableNamesEnum.ShippingServiceOptions.ToString());
        }
        private readonly object locker = new object();
        /// <summary>
        /// String entry point that turns a table name into its TableNamesEnum member and reuses the
        /// enum dispatcher, so both paths reach exactly the same creators.
        /// </summary>
        public bool CreateTable(string tableName, string[] tableNames)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException for text that is no
            // member, e.g. "listing" for "Listing", and ArgumentNullException for null. A numeric
            // string such as "3" parses to that value even if no member has it and then falls to
            // the default case.
            TableNamesEnum tableNameEnum = (TableNamesEnum) Enum.Parse(typeof(TableNamesEnum), tableName);
            return CreateTable(tableNameEnum, tableNames);
        }
        /// <summary>
        /// Dispatches to the creator for one table and passes tableNames through unchanged; a value
        /// with no case goes to the SQL Server class's dispatcher. Every creator returns true or
        /// throws.
        /// </summary>
        public bool CreateTable(TableNamesEnum tableNameEnum, string[] tableNames)
        {
            bool success = false;
            // Each case maps one member to the creator of the same name; a TableNamesEnum member
            // added later reaches a creator of this class only if a case is added here, otherwise
            // it goes to the default branch.
            switch (tableNameEnum)
            {
                case TableNamesEnum.AccountEntries:
                    success = CreateTable_AccountEntries(tableNames);
                    break;
                case TableNamesEnum.Addresses:
                    success = CreateTable_Addresses(tableNames);
                    break;
                case TableNamesEnum.AdTemplates:
                    success = CreateTable_AdTemplates(tableNames);
                    break;
                case TableNamesEnum.AdTemplateTags:
                    success = CreateTable_AdTemplateTags(tableNames);
                    break;
                case TableNamesEnum.CharityProfiles:
                    success = CreateTable_CharityProfiles(tableNames);
                    break;
                case TableNamesEnum.CISNamesAndValues:
                    success = CreateTable_CISNamesAndValues(tableNames);
                    break;
                case TableNamesEnum.ClientComputerSessions:
                    success = CreateTable_ClientComputerSessions(tableNames);
                    break;
                case TableNamesEnum.Consignors:
                    success = CreateTable_Consignors(tableNames);
                    break;
                case TableNamesEnum.ConsignorPolicies:
                    success = CreateTable_ConsignorPolicies(tableNames);
                    break;
                case TableNamesEnum.ConsignorPolicyRates:
                    success = CreateTable_ConsignorPolicyRates(tableNames);
                    break;
                case TableNamesEnum.CustomFields:
                    success = CreateTable_CustomFields(tableNames);
                    break;
                case TableNamesEnum.DashboardCounts:
                    success = CreateTable_DashboardCounts(tableNames);
                    break;
                case TableNamesEnum.DisputeMessages:
                    success = CreateTable_DisputeMessages(tableNames);
                    break;
                case TableNamesEnum.Disputes:
                    success = CreateTable_Disputes(tableNames);
                    break;
                case TableNamesEnum.DisputeSummary:
                    success = CreateTable_DisputeSummary(tableNames);
                    break;
                case TableNamesEnum.eBayCategories:
                    success = CreateTable_eBayCategories(tableNames);
                    break;
                case TableNamesEnum.eBayCategoryFeatures:
                    success = CreateTable_eBayCategoryFeatures(tableNames);
                    break;
                case TableNamesEnum.eBayCategorySpecificsNames:
                    success = CreateTable_eBayCategorySpecificsNames(tableNames);
                    break;
                case TableNamesEnum.eBayCategorySpecificsValues:
                    success = CreateTable_eBayCategorySpecificsValues(tableNames);
                    break;
                case TableNamesEnum.eBayCategoryMappings:
                    success = CreateTable_eBayCategoryMappings(tableNames);
                    break;
                case TableNamesEnum.eBayCharities:
                    success = CreateTable_eBayCharities(tableNames);
                    break;
                case TableNamesEnum.eBayCompatibilitySearchDataVersion:
                    success = CreateTable_eBayCompatibilitySearchDataVersion(tableNames);
                    break;
                case TableNamesEnum.eBayCompatibilitySearchNames:
                    success = CreateTable_eBayCompatibilitySearchNames(tableNames);
                    break;
                case TableNamesEnum.eBayCompatibilitySearchValues:
                    success = CreateTable_eBayCompatibilitySearchValues(tableNames);
                    break;
                case TableNamesEnum.eBayDescTemplateGroups:
                    success = CreateTable_eBayDescTemplateGroups(tableNames);
                    break;
                case TableNamesEnum.eBayDescTemplates:
                    success = CreateTable_eBayDescTemplates(tableNames);
                    break;
                case TableNamesEnum.eBayDetails:
                    success = CreateTable_eBayDetails(tableNames);
                    break;
                case TableNamesEnum.FacebookAccounts:
                    success = CreateTable_FacebookAccounts(tableNames);
                    break;
                case TableNamesEnum.Folders:
                    success = CreateTable_Folders(tableNames);
                    break;
                case TableNamesEnum.FolderContents:
                    success = CreateTable_FolderContents(tableNames);
                    break;
                case TableNamesEnum.Listing:
                    success = CreateTable_Listing(tableNames);
                    break;
                case TableNamesEnum.ListingTemplates:
                    success = CreateTable_ListingTemplates(tableNames);
                    break;
                case TableNamesEnum.ListingAutomationRules:
                    success = CreateTable_ListingAutomationRules(tableNames);
                    break;
                case TableNamesEnum.ListingRules:
                    success = CreateTable_ListingRules(tableNames);
                    break;
                case TableNamesEnum.ListingsPosted:
                    success = CreateTable_ListingsPosted(tableNames);
                    break;
                case TableNamesEnum.ListingsTweeted:
                    success = CreateTable_ListingsTweeted(tableNames);
                    break;
                case TableNamesEnum.ListingBestOffers:
                    success = CreateTable_ListingBestOffers(tableNames);
                    break;
                case TableNamesEnum.ListingBRD:
                    success = CreateTable_ListingBRD(tableNames);
                    break;
                case TableNamesEnum.ListingCompatibilities:
                    success = CreateTable_ListingCompatibilities(tableNames);
                    break;
                case TableNamesEnum.ListingShippingCostOverride:
                    success = CreateTable_ListingShippingCostOverride(tableNames);
                    break;
                case TableNamesEnum.ListingTemplateCompatibilities:
                    success = CreateTable_ListingTemplateCompatibilities(tableNames);
                    break;
                case TableNamesEnum.ListingTemplateShippingCostOverride:
                    success = CreateTable_ListingTemplateShippingCostOverride(tableNames);
                    break;
                case TableNamesEnum.ListingItemSpecifics:
                    success = CreateTable_ListingItemSpecifics(tableNames);
                    break;
                case TableNamesEnum.ListingTemplateItemSpecifics:
                    success = CreateTable_ListingTemplateItemSpecifics(tableNames);
                    break;
                case TableNamesEnum.ListingVariationPictures:
                    success = CreateTable_ListingVariationPictures(tableNames);
                    break;
                case TableNamesEnum.ListingTemplateVariationPictures:
                    success = CreateTable_ListingTemplateVariationPictures(tableNames);
                    break;
                case TableNamesEnum.ListingVariations:
                    success = CreateTable_ListingVariations(tableNames);
                    break;
                case TableNamesEnum.ListingTemplateVariations:
                    success = CreateTable_ListingTemplateVariations(tableNames);
                    break;
                case TableNamesEnum.eBayListingDurations:
                    success = CreateTable_eBayListingDurations(tableNames);
                    break;
                case TableNamesEnum.eBayMessages:
                    success = CreateTable_eBayMessages(tableNames);
                    break;
                case TableNamesEnum.eBayOffers:
                    success = CreateTable_eBayOffers(tableNames);
                    break;
                case TableNamesEnum.eBayPaymentProfiles:
                    success = CreateTable_eBayPaymentProfiles(tableNames);
                    break;
                case TableNamesEnum.Purchases:
                    success = CreateTable_Purchases(tableNames);
                    break;
                case TableNamesEnum.PurchaseTransactions:
                    success = CreateTable_PurchaseTransactions(tableNames);
                    break;
                case TableNamesEnum.eBayReturnPolicies:
                    success = CreateTable_eBayReturnPolicies(tableNames);
                    break;
                case TableNamesEnum.eBayReturnPolicyProfiles:
                    success = CreateTable_eBayReturnPolicyProfiles(tableNames);
                    break;
                case TableNamesEnum.eBaySellerAccounts:
                    success = CreateTable_eBaySellerAccounts(tableNames);
                    break;
                case TableNamesEnum.eBayShippingService:
                    success = CreateTable_eBayShippingService(tableNames);
                    break;
                case TableNamesEnum.eBaySiteProperties:
                    success = CreateTable_eBaySiteProperties(tableNames);
                    break;
                case TableNamesEnum.StorageLocations:
                    success = CreateTable_StorageLocations(tableNames);
                    break;
                case TableNamesEnum.StoreCategories:
                    success = CreateTable_StoreCategories(tableNames);
                    break;
                case TableNamesEnum.Suppliers:
                    success = CreateTable_Suppliers(tableNames);
                    break;
                case TableNamesEnum.Transactions:
                    success = CreateTable_Transactions(tableNames);
                    break;
                case TableNamesEnum.Pictures:
                    success = CreateTable_Pictures(tableNames);
                    break;
                case TableNamesEnum.ProductPictures:
                    success = CreateTable_ProductPictures(tableNames);
                    break;
                case TableNamesEnum.Inventory:
                    success = CreateTable_Inventory(tableNames);
                    break;
                case TableNamesEnum.InvoiceTemplates:
                    success = CreateTable_InvoiceTemplates(tableNames);
                    break;
                case TableNamesEnum.InvoiceTemplateTags:
                    success = CreateTable_InvoiceTemplateTags(tableNames);
                    break;
                case TableNamesEnum.Products:
                    success = CreateTable_Products(tableNames);
                    break;
                case TableNamesEnum.ProductsDescription:
                    success = CreateTable_ProductsDescription(tableNames);
                    break;
                case TableNamesEnum.Queue:
                    success = CreateTable_Queue(tableNames);
                    break;
                case TableNamesEnum.Messages:
                    success = CreateTable_Messages(tableNames);
                    break;
                case TableNamesEnum.Orders:
                    success = CreateTable_Orders(tableNames);
                    break;
                case TableNamesEnum.PerformanceData:
                    success = CreateTable_PerformanceData(tableNames);
                    break;
                case TableNamesEnum.Settings:
                    success = CreateTable_Settings(tableNames);
                    break;
                case TableNamesEnum.eBayShippingProfiles:
                    success = CreateTable_eBayShippingProfiles(tableNames);
                    break;
                case TableNamesEnum.eBayShippingPolicyInfoService:
                    success = CreateTable_eBayShippingPolicyInfoService(tableNames);
                    break;
                case TableNamesEnum.eBayShippingDiscountProfiles:
                    success = CreateTable_eBayShippingDiscountProfiles(tableNames);
                    break;
                case TableNamesEnum.ShippingServiceOptions:
                    success = CreateTable_ShippingServiceOptions(tableNames);
                    break;
                case TableNamesEnum.TwitterAccounts:
                    success = CreateTable_TwitterAccounts(tableNames);
                    break;
                case TableNamesEnum.PromotedListings:
                    success = CreateTable_PromotedListings(tableNames);
                    break;
                case TableNamesEnum.Promotions:
                    success = CreateTable_Promotions(tableNames);
                    break;
                case TableNamesEnum.PropertyNameAndValueGroups:
                    success = CreateTable_PropertyNameAndValueGroups(tableNames);
                    break;
                case TableNamesEnum.PropertyNamesAndValues:
                    success = CreateTable_PropertyNamesAndValues(tableNames);
                    break;
                case TableNamesEnum.Users:
                    success = CreateTable_Users(tableNames);
                    break;
                case TableNamesEnum.Views:
                    success = CreateTable_Views(tableNames);
                    break;
                case TableNamesEnum.ViewColumns:
                    success = CreateTable_ViewColumns(tableNames);
                    break;
                default:
                    // The tables this class has no schema of its own for (the Shopify, Etsy and
                    // Amazon ones, Tasks, ...) are made by the SQL Server class's creators.
                    success = base.CreateTable(tableNameEnum, tableNames);
                    break;
            }
            return success;
        }

        /// <summary>
        /// Creates the account entries table. Its primary key covers six columns, so two entries
        /// that agree on CustomerID, Date, EntryType, ItemID, RefNumber and Memo but differ only in
        /// amounts count as the same row, and the second insert fails.
        /// </summary>
        public bool CreateTable_AccountEntries(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.AccountEntries.ToString(), tableNames))
                return true;
            string sqlCommand;

            // The statement is built one column per string: each column fragment ends in a comma
            // and the CONSTRAINT clause comes last without one, so a new column has to go above
            // the CONSTRAINT line, comma included, or the SQL will not parse. The table name is
            // written unbracketed, which works because enum member names are plain identifiers.
            sqlCommand = "CREATE TABLE " + TableNamesEnum.AccountEntries.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "Date DATETIME NOT NULL,";
            sqlCommand += "EntryType NVARCHAR(50) NOT NULL,";
            sqlCommand += "ItemID NVARCHAR(25) NOT NULL,";
            sqlCommand += "RefNumber NVARCHAR(100) NOT NULL,";
            sqlCommand += "Memo NVARCHAR(255) NOT NULL,";
            sqlCommand += "TransactionID NVARCHAR(25) NULL,";
            sqlCommand += "OrderLineItemID NVARCHAR(75) NULL,";
            // DECIMAL(15,2) keeps 13 digits before the point and 2 after, so the largest value is
            // 9999999999999.99, and 10.005 is stored rounded to 10.01.
            sqlCommand += "GrossDetailAmount DECIMAL(15,2) NULL,";
            sqlCommand += "NetDetailAmount DECIMAL(15,2) NULL,";
            sqlCommand += "VATPercent DECIMAL(15,2) NULL,";
            sqlCommand += "Balance DECIMAL(15,2) NULL,";
            sqlCommand += "ConversionRate DECIMAL(15,2) NULL,";
            sqlCommand += "Description NVARCHAR(MAX) NULL,";
            sqlCommand += "ReceivedTopRatedDiscount BIT NULL,";
            sqlCommand += "Processed BIT NULL,";
            // SQL Server does not allow a PRIMARY KEY column to be declared NULL, which is why all
            // six key columns are NOT NULL; with no other clustered index requested, this key also
            // becomes the table's clustered index.
            sqlCommand += "CONSTRAINT PK_AccountEntries PRIMARY KEY (CustomerID, Date, EntryType, ItemID, RefNumber, Memo)";
            sqlCommand += ")";
            // GetConnection(true) is cast to SqlConnection, which throws InvalidCastException if
            // another DbConnection type comes back. The using block disposes the connection
            // whether the statements finish or throw.
            using (SqlConnection conn = (SqlConnection) GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    // If CREATE TABLE throws, the exception leaves the method and no value is
                    // returned; the method only ever returns true.
                    cmd.ExecuteNonQuery();

                    sqlCommand = "CREATE INDEX IDX_AccountEntries_ItemID ON [" + TableNamesEnum.AccountEntries.ToString() + "] (CustomerID, ItemID)";
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the address table keyed by CustomerID and a numeric AddressID, then adds a
        /// lookup index on the external eBayAddressID text. AddressID is unique only together with
        /// CustomerID, so two customers can both hold address 1.
        /// </summary>
        public bool CreateTable_Addresses(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Addresses.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Addresses.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "AddressID BIGINT NOT NULL,";
            // This column states neither NULL nor NOT NULL, so its nullability comes from the
            // session and database null-default settings rather than from this statement.
            sqlCommand += "eBayAddressID NVARCHAR(50),";

            sqlCommand += "AddressOwner NVARCHAR(15) NULL,";
            sqlCommand += "AddressUsage  NVARCHAR(25) NULL,";
            sqlCommand += "CityName NVARCHAR(100) NULL,";
            sqlCommand += "CompanyName NVARCHAR(100) NULL,";
            // Country holds at most two characters, so only a short code fits; the full name has
            // its own CountryName column.
            sqlCommand += "Country NVARCHAR(2) NULL,";
            sqlCommand += "CountryName NVARCHAR(100) NULL,";
            sqlCommand += "County NVARCHAR(100) NULL,";
            sqlCommand += "ExternalAddressID NVARCHAR(50) NULL,";
            sqlCommand += "FirstName NVARCHAR(50) NULL,";
            sqlCommand += "LastName NVARCHAR(50) NULL,";
            sqlCommand += "Name NVARCHAR(100) NULL,";
            sqlCommand += "InternationalName NVARCHAR(50) NULL,";
            sqlCommand += "InternationalStateAndCity NVARCHAR(50) NULL,";
            sqlCommand += "InternationalStreet NVARCHAR(50) NULL,";
            sqlCommand += "Phone NVARCHAR(50) NULL,";
            sqlCommand += "PhoneAreaOrCityCode NVARCHAR(10) NULL,";
            sqlCommand += "PhoneCountryCode NVARCHAR(2) NULL,";
            sqlCommand += "PhoneCountryPrefix NVARCHAR(10) NULL,";
            sqlCommand += "PhoneLocalNumber NVARCHAR(25) NULL,";
            sqlCommand += "Phone2 NVARCHAR(50) NULL,";
            sqlCommand += "Phone2AreaOrCityCode NVARCHAR(10) NULL,";
            sqlCommand += "Phone2CountryCode NVARCHAR(2) NULL,";
            sqlCommand += "Phone2CountryPrefix NVARCHAR(10) NULL,";
            sqlCommand += "Phone2LocalNumber NVARCHAR(25) NULL,";
            sqlCommand += "PostalCode NVARCHAR(25) NULL,";
            sqlCommand += "ReferenceID NVARCHAR(25) NULL,";
            sqlCommand += "StateOrProvince NVARCHAR(100) NULL,";
            sqlCommand += "Street NVARCHAR(255) NULL,";
            sqlCommand += "Street1 NVARCHAR(255) NULL,";
            sqlCommand += "Street2 NVARCHAR(255) NULL,";

            sqlCommand += "BTAddressID BIGINT NULL,";

            sqlCommand += "CONSTRAINT PK_Addresses PRIMARY KEY (CustomerID, AddressID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // The index is not unique, so one customer may hold several rows with the same
                    // eBayAddressID, and rows whose eBayAddressID is NULL are indexed as well.
                    sqlCommand = "CREATE INDEX IDX_Addresses_eBayAddressID ON [" + TableNamesEnum.Addresses.ToString() + "] (CustomerID, eBayAddressID)";
                    // A new SqlCommand is made for the index, but it runs on the same connection
                    // after the table exists. If it throws, the table created above stays, and a
                    // later call that finds the table by name returns true without adding the
                    // index.
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the ad template table: one row per CustomerID and TemplateID with a required
        /// Title and an optional HTML body. No index is added beyond the primary key, so a lookup
        /// by Title reads through the customer's rows.
        /// </summary>
        public bool CreateTable_AdTemplates(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.AdTemplates.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.AdTemplates.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "TemplateID BIGINT NOT NULL,";

            sqlCommand += "Title NVARCHAR(100) NOT NULL,";
            // NVARCHAR(MAX) lets a body exceed the 4000-character limit of sized NVARCHAR columns;
            // a MAX column cannot be a key column of an index.
            sqlCommand += "HTMLContent NVARCHAR(MAX) NULL,";
            sqlCommand += "BTTemplateID BIGINT NULL,";

            sqlCommand += "CONSTRAINT PK_AdTemplates PRIMARY KEY (CustomerID, TemplateID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the ad template tag table keyed by CustomerID and TagName, so a tag name occurs
        /// once per customer. Description and IsSystem are NOT NULL with no default, so every
        /// insert must supply both.
        /// </summary>
        public bool CreateTable_AdTemplateTags(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.AdTemplateTags.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.AdTemplateTags.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "TagName NVARCHAR(100) NOT NULL,";

            sqlCommand += "Description NVARCHAR(250) NOT NULL,";
            sqlCommand += "HTMLContent NVARCHAR(MAX) NULL,";
            sqlCommand += "IsSystem BIT NOT NULL,";

            sqlCommand += "CONSTRAINT PK_AdTemplateTags PRIMARY KEY (CustomerID, TagName)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the charity profile table keyed by CustomerID and CharityProfileID. CharityID is
        /// required on each row but not unique, so several profiles may name the same charity.
        /// </summary>
        public bool CreateTable_CharityProfiles(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.CharityProfiles.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.CharityProfiles.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "CharityProfileID BIGINT NOT NULL,";

            sqlCommand += "CharityID NVARCHAR(255) NOT NULL,";
            sqlCommand += "CharityName NVARCHAR(255) NULL,";
            sqlCommand += "CharityNumber INT NULL,";
            // DECIMAL(5,2) caps DonationPercent at 999.99; 12.5 reads back as 12.50 and 12.345 is
            // stored as 12.35.
            sqlCommand += "DonationPercent DECIMAL(5,2) NULL,";
            sqlCommand += "LogoURL NVARCHAR(255) NULL,";
            sqlCommand += "Status NVARCHAR(255) NULL,";

            sqlCommand += "CONSTRAINT PK_CharityProfiles PRIMARY KEY (CustomerID, CharityProfileID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates a table whose three columns are all part of the key: one CISName may carry many
        /// CISValue rows per customer, and repeating a pair already stored fails with a key
        /// violation.
        /// </summary>
        public bool CreateTable_CISNamesAndValues(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.CISNamesAndValues.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.CISNamesAndValues.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";

            sqlCommand += "CISName NVARCHAR(50) NOT NULL,";
            sqlCommand += "CISValue NVARCHAR(100) NOT NULL,";

            sqlCommand += "CONSTRAINT PK_CISNamesAndValues PRIMARY KEY (CustomerID, CISName, CISValue)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the session table keyed by CustomerID and SessionID. ComputerName, DateAdded and
        /// IsQueueProcessor have no default and must be given on insert; the login, logout and ping
        /// times are optional and start NULL.
        /// </summary>
        public bool CreateTable_ClientComputerSessions(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ClientComputerSessions.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ClientComputerSessions.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "SessionID NVARCHAR(255) NOT NULL,";

            sqlCommand += "ComputerName NVARCHAR(255) NOT NULL,";
            sqlCommand += "DateAdded DATETIME NOT NULL,";
            sqlCommand += "LastLoginAt DATETIME NULL,";
            sqlCommand += "LastLogoutAt DATETIME NULL,";
            sqlCommand += "LastPingAt DATETIME NULL,";
            sqlCommand += "IsQueueProcessor BIT NOT NULL,";

            sqlCommand += "CONSTRAINT PK_ClientComputerSessions PRIMARY KEY (CustomerID, SessionID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the consignor policy header table keyed by CustomerID and ConsignorPolicyID;
        /// PolicyName and DateCreated are required, DateLastUpdated may stay NULL.
        /// ConsignorPolicyRates repeats the ConsignorPolicyID column, but no foreign key ties the
        /// two tables.
        /// </summary>
        public bool CreateTable_ConsignorPolicies(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ConsignorPolicies.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ConsignorPolicies.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ConsignorPolicyID BIGINT NOT NULL,";

            sqlCommand += "PolicyName NVARCHAR(100) NOT NULL,";

            sqlCommand += "DateCreated DATETIME NOT NULL,";
            sqlCommand += "DateLastUpdated DATETIME NULL,";

            sqlCommand += "CONSTRAINT PK_ConsignorPolicies PRIMARY KEY (CustomerID, ConsignorPolicyID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        public bool CreateTable_ConsignorPolicyRates(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ConsignorPolicyRates.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ConsignorPolicyRates.ToString() + "(";
            sqlCommand += "ConsignorPolicyID BIGINT NOT NULL,";
            sqlCommand += "LineID BIGINT NOT NULL,";
            sqlCommand += "CustomerID BIGINT NOT NULL,";

            sqlCommand += "PolicyType NVARCHAR(50) NOT NULL,";
            sqlCommand += "PercentOrAmount DECIMAL(15,2) NOT NULL,";
            sqlCommand += "EndingSaleAmount DECIMAL(15,2) NULL,";
            // DEFAULT 1 and DEFAULT 0 on these two flags apply only when an INSERT leaves the
            // column out; an explicit NULL is still rejected by NOT NULL.
            sqlCommand += "SaleAmountIncludesBuyerPaidShipping BIT NOT NULL DEFAULT 1,";
            sqlCommand += "ExcludeShippingIncurredFromExpenses BIT NOT NULL DEFAULT 0,";

            sqlCommand += "CONSTRAINT PK_ConsignorPolicyRates PRIMARY KEY (ConsignorPolicyID, LineID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the consignor table keyed by CustomerID and ConsignorID; ConsignorName is the
        /// only other required column, so a consignor can be stored with a name alone.
        /// </summary>
        public bool CreateTable_Consignors(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Consignors.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Consignors.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ConsignorID BIGINT NOT NULL,";
            sqlCommand += "ConsignorName NVARCHAR(100) NOT NULL,";

            sqlCommand += "AddressLine1 NVARCHAR(100) NULL,";
            sqlCommand += "AddressLine2 NVARCHAR(100) NULL,";
            sqlCommand += "AddressLine3 NVARCHAR(100) NULL,";
            sqlCommand += "City NVARCHAR(100) NULL,";
            sqlCommand += "State NVARCHAR(100) NULL,";
            sqlCommand += "ZipCode NVARCHAR(100) NULL,";
            sqlCommand += "Country NVARCHAR(100) NULL,";
            sqlCommand += "Tel01 NVARCHAR(100) NULL,";
            sqlCommand += "Tel02 NVARCHAR(100) NULL,";
            sqlCommand += "Email01 NVARCHAR(100) NULL,";
            sqlCommand += "Email02 NVARCHAR(100) NULL,";
            sqlCommand += "WebPage NVARCHAR(100) NULL,";

            sqlCommand += "BTConsignorID BIGINT NULL,";

            // Notes and CFNamesAndValues use NVARCHAR(MAX), so neither length is capped and
            // neither can be an index key column.
            sqlCommand += "Notes NVARCHAR(MAX) NULL,";
            sqlCommand += "CFNamesAndValues NVARCHAR(MAX) NULL,";

            sqlCommand += "CONSTRAINT PK_Consignors PRIMARY KEY (CustomerID, ConsignorID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the custom field definition table keyed by CustomerID, CFType and CFName, so the
        /// same CFName may be defined once under each CFType. DateCreated must be supplied;
        /// DefaultValue and DateLastUpdated may be NULL.
        /// </summary>
        public bool CreateTable_CustomFields(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.CustomFields.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.CustomFields.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "CFType NVARCHAR(50) NOT NULL,";
            sqlCommand += "CFName NVARCHAR(255) NOT NULL,";
            sqlCommand += "CFDisplayName NVARCHAR(255) NULL,";
            sqlCommand += "DateCreated DATETIME NOT NULL,";
            sqlCommand += "DateLastUpdated DATETIME NULL,";
            sqlCommand += "DefaultValue NVARCHAR(MAX) NULL,";

            sqlCommand += "CONSTRAINT PK_CustomFields PRIMARY KEY (CustomerID, CFType, CFName)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates a table of stored counters, one row per CustomerID, CountID and SiteID. Count
        /// defaults to 0 when omitted, while LastUpdatedOn is NOT NULL with no default and must be
        /// given on every insert.
        /// </summary>
        public bool CreateTable_DashboardCounts(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.DashboardCounts.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.DashboardCounts.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "CountID NVARCHAR(50) NOT NULL,";
            sqlCommand += "SiteID NVARCHAR(15) NOT NULL,";

            sqlCommand += "Count BIGINT NOT NULL DEFAULT 0,";
            sqlCommand += "LastUpdatedOn DATETIME NOT NULL,";

            sqlCommand += "CONSTRAINT PK_DashboardCounts PRIMARY KEY (CustomerID, CountID, SiteID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // This non-unique index leads with CustomerID and SiteID, letting a query for
                    // every counter of one site seek without knowing CountID, which sits between
                    // them in the primary key.
                    sqlCommand = "CREATE INDEX IDX_DashboardCounts_SiteID ON [" + TableNamesEnum.DashboardCounts.ToString() + "] (CustomerID, SiteID)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the dispute message table. The key puts SiteID and DisputeID before the INT
        /// MessageID, so message numbers need to be unique only within one dispute on one site; two
        /// disputes may each have a message 1.
        /// </summary>
        public bool CreateTable_DisputeMessages(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.DisputeMessages.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.DisputeMessages.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "SiteID NVARCHAR(15) NOT NULL,";
            sqlCommand += "DisputeID NVARCHAR(20) NOT NULL,";
            sqlCommand += "MessageID INT NOT NULL,";
            sqlCommand += "MessageSource NVARCHAR(50) NULL,";
            sqlCommand += "MessageCreationTime DATETIME NULL,";
            sqlCommand += "MessageText NVARCHAR(MAX) NULL,";

            sqlCommand += "CONSTRAINT PK_DisputeMessages PRIMARY KEY (CustomerID, SiteID, DisputeID, MessageID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the dispute table keyed by CustomerID, SiteID and DisputeID; all other columns
        /// are nullable, so a row can be inserted with only the key and completed by later updates.
        /// </summary>
        public bool CreateTable_Disputes(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Disputes.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Disputes.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "SiteID NVARCHAR(15) NOT NULL,";
            sqlCommand += "DisputeID NVARCHAR(20) NOT NULL,";

            sqlCommand += "eBayUserID NVARCHAR(50) NULL,";
            sqlCommand += "DisputeRecordType NVARCHAR(50) NULL,";
            sqlCommand += "DisputeState NVARCHAR(50) NULL,";
            sqlCommand += "DisputeStatus NVARCHAR(50) NULL,";
            sqlCommand += "OtherPartyRole NVARCHAR(10) NULL,";
            sqlCommand += "OtherPartyName NVARCHAR(255) NULL,";
            sqlCommand += "OrderLineItemID NVARCHAR(50) NULL,";
            sqlCommand += "ItemID NVARCHAR(25) NULL,";
            sqlCommand += "TransactionID NVARCHAR(25) NULL,";
            sqlCommand += "DisputeReason NVARCHAR(50) NULL,";
            sqlCommand += "DisputeExplanation NVARCHAR(50) NULL,";
            sqlCommand += "DisputeCreditEligibility NVARCHAR(50) NULL,";
            sqlCommand += "DisputeCreatedTime DATETIME NULL,";
            sqlCommand += "DisputeModifiedTime DATETIME NULL,";
            // DisputeResolutionTypes is NVARCHAR(MAX), while the other text columns here are
            // capped between 10 and 255 characters, e.g. OtherPartyRole at 10.
            sqlCommand += "DisputeResolutionTypes NVARCHAR(MAX) NULL,";

            sqlCommand += "CONSTRAINT PK_Disputes PRIMARY KEY (CustomerID, SiteID, DisputeID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the dispute summary table with one row per CustomerID, SiteID and eBayUserID.
        /// Its seven count columns are NOT NULL DEFAULT 0, so an insert naming only the key yields
        /// a row of zeros.
        /// </summary>
        public bool CreateTable_DisputeSummary(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.DisputeSummary.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.DisputeSummary.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "SiteID NVARCHAR(15) NOT NULL,";
            sqlCommand += "eBayUserID NVARCHAR(50) NOT NULL,";

            sqlCommand += "AllInvolvedDisputesCount INT NOT NULL DEFAULT 0,";
            sqlCommand += "DisputesAwaitingMyResponseCount INT NOT NULL DEFAULT 0,";
            sqlCommand += "DisputesAwaitingOtherPartyResponseCount INT NOT NULL DEFAULT 0,";
            sqlCommand += "AllInvolvedClosedDisputesCount INT NOT NULL DEFAULT 0,";
            sqlCommand += "EligibleForCreditCount INT NOT NULL DEFAULT 0,";
            sqlCommand += "UnpaidItemDisputesCount INT NOT NULL DEFAULT 0,";
            sqlCommand += "ItemNotReceivedDisputesCount INT NOT NULL DEFAULT 0,";

            sqlCommand += "CONSTRAINT PK_DisputeSummary PRIMARY KEY (CustomerID, SiteID, eBayUserID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the message table keyed by CustomerID and MessageID. SiteID is required but not
        /// in the key, so a given MessageID is stored once per customer whatever its site.
        /// </summary>
        public bool CreateTable_eBayMessages(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.eBayMessages.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.eBayMessages.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "MessageID NVARCHAR(255) NOT NULL,";

            sqlCommand += "Sender NVARCHAR(50) NULL,";
            sqlCommand += "RecipientUserID NVARCHAR(50) NULL,";
            sqlCommand += "Subject NVARCHAR(MAX) NULL,";
            sqlCommand += "Content NVARCHAR(MAX) NULL,";
            // The five BIT flags of this table default to 0, so an omitted flag reads back as
            // false; the extra space before HighPriority's type is ignored by the parser.
            sqlCommand += "Flagged BIT NOT NULL DEFAULT 0,";
            // READ is a T-SQL reserved keyword, hence the brackets; statements that name this
            // column need [Read] as well.
            sqlCommand += "[Read] BIT NOT NULL DEFAULT 0,";
            sqlCommand += "ReceiveDate DATETIME NULL,";
            sqlCommand += "ExpirationDate DATETIME NULL,";
            sqlCommand += "ResponseEnabled BIT NOT NULL DEFAULT 0,";
            sqlCommand += "FolderID BIGINT NULL,";
            sqlCommand += "Replied BIT NOT NULL DEFAULT 0,";

            sqlCommand += "HighPriority  BIT NOT NULL DEFAULT 0,";
            sqlCommand += "ItemID NVARCHAR(50) NULL,";
            sqlCommand += "ItemTitle NVARCHAR(255) NULL,";
            sqlCommand += "ItemEndTime DATETIME NULL,";
            sqlCommand += "ListingStatus NVARCHAR(20) NULL,";
            sqlCommand += "MessageText NVARCHAR(MAX) NULL,";
            sqlCommand += "SiteID NVARCHAR(15) NOT NULL,";

            sqlCommand += "CONSTRAINT PK_eBayMessages PRIMARY KEY (CustomerID, MessageID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the offer table keyed by CustomerID, ItemID and UserID, so one user keeps one
        /// row per item; a later offer from the same user on the same item has to update that row,
        /// as a second insert would break the key.
        /// </summary>
        public bool CreateTable_eBayOffers(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.eBayOffers.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.eBayOffers.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ItemID NVARCHAR(20) NOT NULL,";
            sqlCommand += "UserID NVARCHAR(50) NOT NULL ,";

            sqlCommand += "Action NVARCHAR(25) NULL,";
            sqlCommand += "Currency NVARCHAR(25) NULL,";
            sqlCommand += "MaxBid DECIMAL(15,2) NULL,";
            sqlCommand += "Quantity INT NULL,";
            // SQL Server converts the string 'false' to bit 0 and 'true' to 1 regardless of case,
            // so this default and the 'FALSE' and 'False' forms in other tables all mean 0.
            sqlCommand += "SecondChanceEnabled BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "TimeBid DATETIME NULL,";
            sqlCommand += "HighestBid DECIMAL(15,2) NULL,";
            sqlCommand += "ConvertedPrice DECIMAL(15,2) NULL,";

            sqlCommand += "CONSTRAINT PK_eBayOffers PRIMARY KEY (CustomerID, ItemID, UserID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the payment profile table keyed by CustomerID, eBayUserID, SiteID and ProfileID.
        /// ProfileName, ImmediatePay and GivenName are NOT NULL with no default, so each insert
        /// must include them.
        /// </summary>
        public bool CreateTable_eBayPaymentProfiles(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.eBayPaymentProfiles.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.eBayPaymentProfiles.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "eBayUserID NVARCHAR(50) NOT NULL,";
            sqlCommand += "SiteID NVARCHAR(15) NOT NULL,";
            sqlCommand += "ProfileID BIGINT NOT NULL,";

            sqlCommand += "ProfileName NVARCHAR(100) NOT NULL,";
            sqlCommand += "ProfileVersion NVARCHAR(25) NULL,";
            sqlCommand += "ProfileDesc NVARCHAR(255) NULL,";
            sqlCommand += "DeletedDate DATETIME NULL,";
            sqlCommand += "CategoryGroupNamesAsCSV NVARCHAR(25) NULL,";
            sqlCommand += "DefaultCategoryGroupName NVARCHAR(25) NULL,";
            sqlCommand += "AcceptedPaymentMethodsAsCSV NVARCHAR(500) NULL,";
            sqlCommand += "ImmediatePay BIT NOT NULL,";

            sqlCommand += "PaymentInstructions NVARCHAR(MAX) NULL,";
            sqlCommand += "PaypalEmailAddress NVARCHAR(255) NULL,";
            sqlCommand += "HoursToDeposit INT NULL,";
            // DECIMAL(10,0) has no fractional digits: 25.60 is stored as 26 and 25.40 as 25.
            sqlCommand += "DepositAmount DECIMAL(10,0) NULL,";
            sqlCommand += "DaysToFullPayment INT NULL,";

            sqlCommand += "GivenName NVARCHAR(100) NOT NULL,";

            sqlCommand += "CONSTRAINT PK_eBayPaymentProfiles PRIMARY KEY (CustomerID, eBayUserID, SiteID, ProfileID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the return policy profile table with the same four-part key and header columns
        /// as the payment profile table. The policy options are text up to 255 characters each, and
        /// ExtendedHolidayReturns and GivenName must be supplied.
        /// </summary>
        public bool CreateTable_eBayReturnPolicyProfiles(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.eBayReturnPolicyProfiles.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.eBayReturnPolicyProfiles.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "eBayUserID NVARCHAR(50) NOT NULL,";
            sqlCommand += "SiteID NVARCHAR(15) NOT NULL,";
            sqlCommand += "ProfileID BIGINT NOT NULL,";

            sqlCommand += "ProfileName NVARCHAR(100) NOT NULL,";
            sqlCommand += "ProfileVersion NVARCHAR(25) NULL,";
            sqlCommand += "ProfileDesc NVARCHAR(255) NULL,";
            sqlCommand += "DeletedDate DATETIME NULL,";
            sqlCommand += "CategoryGroupNamesAsCSV NVARCHAR(25) NULL,";
            sqlCommand += "DefaultCategoryGroupName NVARCHAR(25) NULL,";
            sqlCommand += "Description NVARCHAR(MAX) NULL,";

            sqlCommand += "ReturnsAcceptedOption NVARCHAR(255) NULL,";
            sqlCommand += "RefundOption NVARCHAR(255) NULL,";
            sqlCommand += "ReturnsWithinOption NVARCHAR(255) NULL,";
            sqlCommand += "ShippingCostPaidByOption NVARCHAR(255) NULL,";
            sqlCommand += "RestockingFeeValueOption NVARCHAR(255) NULL,";
            sqlCommand += "WarrantyOfferedOption NVARCHAR(255) NULL,";
            sqlCommand += "WarrantyDurationOption NVARCHAR(255) NULL,";
            sqlCommand += "WarrantyTypeOption NVARCHAR(255) NULL,";
            sqlCommand += "EAN NVARCHAR(50) NULL,";
            sqlCommand += "ExtendedHolidayReturns BIT NOT NULL,";
            sqlCommand += "GivenName NVARCHAR(100) NOT NULL,";

            // The constraint is named PK_eBayReturnProfiles rather than after the table; SQL
            // Server keeps constraint names unique per schema, so a new table must not reuse this
            // or any other PK_ name used here.
            sqlCommand += "CONSTRAINT PK_eBayReturnProfiles PRIMARY KEY (CustomerID, eBayUserID, SiteID, ProfileID)";
            sqlCommand += ")";


            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the seller account table keyed by CustomerID and UserID, so one customer may
        /// hold several user ids but each only once. eBayAuthToken and Site are the other required
        /// columns, and every BIT flag here defaults to 'FALSE'.
        /// </summary>
        public bool CreateTable_eBaySellerAccounts(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.eBaySellerAccounts.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.eBaySellerAccounts.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "UserID NVARCHAR(50) NOT NULL,";
            // 4000 is the widest NVARCHAR short of MAX, so a token is capped at 4000 characters.
            sqlCommand += "eBayAuthToken NVARCHAR(4000) NOT NULL,";
            sqlCommand += "Site NVARCHAR(15) NOT NULL,";
            sqlCommand += "HardExpirationTime DATETIME NULL,";
            sqlCommand += "LastUpdatedOn DATETIME NULL,";
            sqlCommand += "BillingEmail NVARCHAR(255) NULL,";
            sqlCommand += "Email NVARCHAR(255) NULL,";
            sqlCommand += "RegistrationDate DATETIME NULL,";

            sqlCommand += "FeedbackRatingStar NVARCHAR(25) NULL,";
            sqlCommand += "FeedbackScore INT NULL,";
            sqlCommand += "MotorsDealer BIT NOT NULL DEFAULT 'FALSE',";
            sqlCommand += "PayPalAccountLevel NVARCHAR(25) NULL,";
            sqlCommand += "PayPalAccountStatus NVARCHAR(25) NULL,";
            sqlCommand += "PayPalAccountType NVARCHAR(25) NULL,";
            sqlCommand += "DomesticRateTable BIT NOT NULL DEFAULT 'FALSE',";
            sqlCommand += "QualifiedForAuctionOneDayDuration BIT NOT NULL DEFAULT 'FALSE',";
            sqlCommand += "QualifiesForBuyItNow BIT NOT NULL DEFAULT 'FALSE',";
            sqlCommand += "QualifiesForBuyItNowMultiple BIT NOT NULL DEFAULT 'FALSE',";
            sqlCommand += "QualifiesForVariations BIT NOT NULL DEFAULT 'FALSE',";
            sqlCommand += "StoreOwner BIT NOT NULL DEFAULT 'FALSE',";
            sqlCommand += "StoreSite NVARCHAR(25) NULL,";
            sqlCommand += "StoreURL NVARCHAR(255) NULL,";
            sqlCommand += "TopRatedSeller BIT NOT NULL DEFAULT 'FALSE',";

            sqlCommand += "SkypeID NVARCHAR(MAX) NULL,";
            sqlCommand += "UserSubscription NVARCHAR(MAX) NULL,";

            sqlCommand += "SellerProfileOptedIn BIT NOT NULL DEFAULT 'FALSE',";
            sqlCommand += "OfferGlobalShippingProgramPreference BIT NOT NULL DEFAULT 'FALSE',";

            sqlCommand += "NewUserID NVARCHAR(50) NULL,";
            sqlCommand += "DateCreated DATETIME NULL,";

            sqlCommand += "BusinessName NVARCHAR(250) NULL,";
            sqlCommand += "CityName NVARCHAR(100) NULL,";
            // Country holds two characters, as in Addresses, with the full name in CountryName.
            sqlCommand += "Country NVARCHAR(2) NULL,";
            sqlCommand += "CountryName NVARCHAR(100) NULL,";
            sqlCommand += "Name NVARCHAR(100) NULL,";
            sqlCommand += "Phone NVARCHAR(50) NULL,";
            sqlCommand += "PostalCode NVARCHAR(25) NULL,";
            sqlCommand += "StateOrProvince NVARCHAR(100) NULL,";
            sqlCommand += "Street NVARCHAR(100) NULL,";
            sqlCommand += "Street1 NVARCHAR(100) NULL,";
            sqlCommand += "Street2 NVARCHAR(100) NULL,";

            sqlCommand += "CONSTRAINT PK_eBaySellerAccounts PRIMARY KEY (CustomerID, UserID)";
            sqlCommand += ")";


            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the shipping discount profile table. DiscountName and IsFlatShippingDiscount are
        /// part of the key along with the profile id, so one DiscountProfileID may appear on
        /// several rows, e.g. once with IsFlatShippingDiscount 1 and once with 0 under the same
        /// DiscountName.
        /// </summary>
        public bool CreateTable_eBayShippingDiscountProfiles(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.eBayShippingDiscountProfiles.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.eBayShippingDiscountProfiles.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "eBayUserID NVARCHAR(50) NOT NULL,";
            sqlCommand += "SiteID NVARCHAR(15) NOT NULL,";
            // DiscountProfileID is text, unlike the BIGINT ProfileID of the other profile tables;
            // the shipping profile table refers to discount profiles through NVARCHAR columns too.
            sqlCommand += "DiscountProfileID NVARCHAR(50) NOT NULL,";

            sqlCommand += "DiscountProfileName NVARCHAR(255) NULL,";
            sqlCommand += "DiscountName NVARCHAR(50) NOT NULL,";
            sqlCommand += "IsFlatShippingDiscount BIT NOT NULL,";

            sqlCommand += "CONSTRAINT PK_eBayShippingDiscountProfiles PRIMARY KEY (CustomerID, eBayUserID, SiteID, DiscountProfileID, DiscountName, IsFlatShippingDiscount)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the service lines of shipping profiles. IsDomestic and SortOrderID extend the
        /// profile key, so a profile holds one ordered list of domestic lines and one of
        /// international lines, and a second line with the same SortOrderID in the same list fails.
        /// </summary>
        public bool CreateTable_eBayShippingPolicyInfoService(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.eBayShippingPolicyInfoService.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.eBayShippingPolicyInfoService.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "eBayUserID NVARCHAR(50) NOT NULL,";
            sqlCommand += "SiteID NVARCHAR(15) NOT NULL,";
            sqlCommand += "ProfileID BIGINT NOT NULL,";
            sqlCommand += "IsDomestic BIT NOT NULL,";
            sqlCommand += "SortOrderID INT NOT NULL,";

            sqlCommand += "ShippingService NVARCHAR(255) NULL,";

            // These four amounts and the four BIT flags after them are NOT NULL with no default,
            // so every insert must give each of them, zero and false included.
            sqlCommand += "ShippingServiceCost DECIMAL(15,2) NOT NULL,";
            sqlCommand += "ShippingServiceAdditionalCost DECIMAL(15,2) NOT NULL,";
            sqlCommand += "ShippingSurcharge DECIMAL(15,2) NOT NULL,";
            sqlCommand += "CODFee DECIMAL(15,2) NOT NULL,";
            sqlCommand += "FreeShipping BIT NOT NULL,";
            sqlCommand += "FastShipping BIT NOT NULL,";
            sqlCommand += "BuyerResponsibleForShipping BIT NOT NULL,";
            sqlCommand += "BuyerResponsibleForPickup BIT NOT NULL,";
            sqlCommand += "ShipToLocationsAsCSV NVARCHAR(255) NULL,";

            sqlCommand += "CONSTRAINT PK_eBayShippingPolicyInfoService PRIMARY KEY (CustomerID, eBayUserID, SiteID, ProfileID, IsDomestic, SortOrderID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the shipping profile table with the common four-part profile key. Domestic and
        /// international settings sit in parallel column groups, and only ProfileName and GivenName
        /// are required beyond the key.
        /// </summary>
        public bool CreateTable_eBayShippingProfiles(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.eBayShippingProfiles.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.eBayShippingProfiles.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "eBayUserID NVARCHAR(50) NOT NULL,";
            sqlCommand += "SiteID NVARCHAR(15) NOT NULL,";
            sqlCommand += "ProfileID BIGINT NOT NULL,";

            sqlCommand += "ProfileName NVARCHAR(100) NOT NULL,";
            sqlCommand += "ProfileVersion NVARCHAR(25) NULL,";
            sqlCommand += "ProfileDesc NVARCHAR(255) NULL,";
            sqlCommand += "DeletedDate DATETIME NULL,";
            sqlCommand += "CategoryGroupNamesAsCSV NVARCHAR(25) NULL,";
            sqlCommand += "DefaultCategoryGroupName NVARCHAR(25) NULL,";
            sqlCommand += "DispatchTimeMax INT NULL,";
            sqlCommand += "DispatchTimeReason NVARCHAR(255) NULL,";
            sqlCommand += "ShippingOption NVARCHAR(10) NULL,";
            // The location lists are NVARCHAR(MAX), so their length is not capped, unlike
            // ShipToLocationsAsCSV in the service-line table, which stops at 255 characters.
            sqlCommand += "ExcludeShipToLocationsAsCSV NVARCHAR(MAX) NULL,";
            sqlCommand += "ShipToLocationsAsCSV NVARCHAR(MAX) NULL,";

            sqlCommand += "DomesticShippingType NVARCHAR(25) NULL,";
            sqlCommand += "DomesticPackagingHandlingCosts DECIMAL(15,2) NULL,";
            sqlCommand += "DomesticRateTable NVARCHAR(255) NULL,";
            // The two Apply...PromoShippingProfile columns and GlobalShipping are nullable BITs,
            // so each can be 1, 0 or NULL, and code reading them has to treat NULL apart from 0.
            sqlCommand += "ApplyDomesticPromoShippingProfile BIT NULL,";
            sqlCommand += "DomesticShippingDiscountProfileID NVARCHAR(20) NULL,";

            sqlCommand += "InternationalShippingType NVARCHAR(25) NULL,";
            sqlCommand += "InternationalPackagingHandlingCosts DECIMAL(15,2) NULL,";
            sqlCommand += "InternationalRateTable NVARCHAR(255) NULL,";
            sqlCommand += "ApplyInternationalPromoShippingProfile BIT NULL,";
            sqlCommand += "InternationalShippingDiscountProfileID NVARCHAR(20) NULL,";
            sqlCommand += "CurrencyID NVARCHAR(10) NULL,";
            sqlCommand += "GlobalShipping BIT NULL,";

            sqlCommand += "GivenName NVARCHAR(100) NOT NULL,";

            sqlCommand += "CONSTRAINT PK_eBayShippingProfiles PRIMARY KEY (CustomerID, eBayUserID, SiteID, ProfileID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the table of connected accounts keyed by CustomerID and AccountName; AccessToken
        /// and Expires are both NOT NULL, so a row cannot be saved without a token and its expiry.
        /// </summary>
        public bool CreateTable_FacebookAccounts(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.FacebookAccounts.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.FacebookAccounts.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "AccountName NVARCHAR(50) NOT NULL,";

            sqlCommand += "AccessToken NVARCHAR(4000) NOT NULL,";
            // The mixed-case DateTime is the same type as DATETIME, as T-SQL type names ignore
            // case.
            sqlCommand += "Expires DateTime NOT NULL,";

            sqlCommand += "CONSTRAINT PK_FacebookAccounts PRIMARY KEY (CustomerID, AccountName)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the folder membership table. Its key (FolderID, ContentID, ContentType) leaves
        /// out CustomerID, so if two customers both had folder 10 holding content "A" of one
        /// ContentType, the second insert would fail. The same ContentID may sit in one folder once
        /// per ContentType.
        /// </summary>
        public bool CreateTable_FolderContents(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.FolderContents.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.FolderContents.ToString() + "(";
            sqlCommand += "FolderID BIGINT NOT NULL,";
            sqlCommand += "ContentID NVARCHAR(50) NOT NULL,";
            sqlCommand += "ContentType NVARCHAR(50) NOT NULL,";
            sqlCommand += "CustomerID BIGINT NOT NULL,";

            sqlCommand += "CONSTRAINT PK_FolderContents PRIMARY KEY (FolderID, ContentID, ContentType)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the folder table keyed by CustomerID and FolderID; ParentFolderID is nullable,
        /// so a folder may have none. IsSystem, IsRuleBased, DisplayOrder and DateCreated have no
        /// default and must be given.
        /// </summary>
        public bool CreateTable_Folders(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Folders.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Folders.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "FolderID BIGINT NOT NULL,";
            sqlCommand += "Title NVARCHAR(100) NOT NULL,";
            sqlCommand += "FolderType NVARCHAR(50) NOT NULL,";
            sqlCommand += "ParentFolderID BIGINT NULL,";
            sqlCommand += "IsSystem BIT NOT NULL,";
            sqlCommand += "IsRuleBased BIT NOT NULL,";
            sqlCommand += "DisplayOrder INT NOT NULL,";
            // SQLStatement and CountSQLStatement hold SQL text as NVARCHAR(MAX); this method only
            // creates the columns and never runs their contents.
            sqlCommand += "SQLStatement NVARCHAR(MAX) NULL,";
            sqlCommand += "CountSQLStatement NVARCHAR(MAX) NULL,";
            sqlCommand += "DateCreated DATETIME NOT NULL,";

            sqlCommand += "BTFolderID BIGINT NULL,";

            sqlCommand += "CONSTRAINT PK_Folders PRIMARY KEY (CustomerID, FolderID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // The unique index makes Title unique per customer within one FolderType: a
                    // second "Archive" folder of the same type fails, while "Archive" under
                    // another FolderType is allowed.
                    sqlCommand = "CREATE UNIQUE INDEX UIDX_Folders_Title ON [" + TableNamesEnum.Folders.ToString() + "] (CustomerID, FolderType, Title)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the inventory counter table keyed by CustomerID and InventoryID. Every column
        /// except CustomerID and UpdatedOn has a default, InventoryID included, so inserting only a
        /// CustomerID gives InventoryID 0, and a second such insert for the same customer violates
        /// the key.
        /// </summary>
        public bool CreateTable_Inventory(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Inventory.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Inventory.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "InventoryID BIGINT NOT NULL DEFAULT 0,";

            // The quantities are INT counts defaulting to 0, unlike the matching totals in
            // Products, which are DECIMAL(15,2).
            sqlCommand += "QtyOpening INT NOT NULL DEFAULT 0,";
            sqlCommand += "QtyInwards INT NOT NULL DEFAULT 0,";

            sqlCommand += "QtySold INT NOT NULL DEFAULT 0,";
            sqlCommand += "QtySoldAndShipped INT NOT NULL DEFAULT 0,";
            sqlCommand += "QtyShippedReturned INT NOT NULL DEFAULT 0,";
            sqlCommand += "QtyInStock INT NOT NULL DEFAULT 0,";
            sqlCommand += "QtyScheduled INT NOT NULL DEFAULT 0,";
            sqlCommand += "QtyActive INT NOT NULL DEFAULT 0,";
            sqlCommand += "QtyToShip INT NOT NULL DEFAULT 0,";
            sqlCommand += "QtyAvailableToList INT NOT NULL DEFAULT 0,";
            sqlCommand += "NumListings INT NOT NULL DEFAULT 0,";
            sqlCommand += "UpdatedOn DATETIME NULL,";

            sqlCommand += "CONSTRAINT PK_Inventory PRIMARY KEY (CustomerID, InventoryID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the invoice template table keyed by CustomerID and TemplateID. IsSystem and
        /// IsDefault default to 0, and no index limits IsDefault to one row per customer, so the
        /// table itself accepts several templates flagged as default.
        /// </summary>
        public bool CreateTable_InvoiceTemplates(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.InvoiceTemplates.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.InvoiceTemplates.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "TemplateID BIGINT NOT NULL,";

            sqlCommand += "Title NVARCHAR(100) NOT NULL,";
            sqlCommand += "HTMLContent NVARCHAR(MAX) NULL,";
            sqlCommand += "IsSystem BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "IsDefault BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "DateCreated DATETIME NOT NULL,";

            sqlCommand += "CONSTRAINT PK_InvoiceTemplates PRIMARY KEY (CustomerID, TemplateID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the invoice template tag table, laid out like AdTemplateTags but separate from
        /// it, so the same TagName may exist in both tables for one customer.
        /// </summary>
        public bool CreateTable_InvoiceTemplateTags(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.InvoiceTemplateTags.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.InvoiceTemplateTags.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "TagName NVARCHAR(100) NOT NULL,";

            sqlCommand += "Description NVARCHAR(250) NOT NULL,";
            sqlCommand += "HTMLContent NVARCHAR(MAX) NULL,";
            sqlCommand += "IsSystem BIT NOT NULL,";

            sqlCommand += "CONSTRAINT PK_InvoiceTemplateTags PRIMARY KEY (CustomerID, TagName)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the main listing table keyed by CustomerID and ListingID. The external item id
        /// lives in the nullable eBayItemID, so a row can exist without one, and three non-unique
        /// indexes follow on eBayItemID, ProductID and ConsignorID, each led by CustomerID.
        /// </summary>
        public bool CreateTable_Listing(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Listing.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Listing.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ListingID BIGINT NOT NULL,";

            sqlCommand += "eBayItemID NVARCHAR(20) NULL,";
            sqlCommand += "Title NVARCHAR(100) NOT NULL,";
            sqlCommand += "ListingStatus NVARCHAR(255) NULL,";
            sqlCommand += "Site NVARCHAR(15) NULL,";
            sqlCommand += "PrimaryCategoryID NVARCHAR(15) NULL,";
            sqlCommand += "SecondaryCategory_CategoryID NVARCHAR(15) NULL,";
            sqlCommand += "FreeAddedCategory_CategoryID NVARCHAR(15) NULL,";
            sqlCommand += "ListingType NVARCHAR(255) NULL,";
            sqlCommand += "ListingDuration NVARCHAR(10) NULL,";

            // These counts are nullable yet DEFAULT 0: an INSERT that omits them stores 0, while
            // one that passes NULL explicitly stores NULL.
            sqlCommand += "Quantity INT NULL DEFAULT 0,";
            sqlCommand += "QuantitySold INT NULL DEFAULT 0,";
            sqlCommand += "QuantityAvailable INT NULL DEFAULT 0,";
            sqlCommand += "Country NVARCHAR(255) NULL,";
            sqlCommand += "Currency NVARCHAR(25) NULL,";
            sqlCommand += "StartPrice DECIMAL(15,2) NULL,";
            sqlCommand += "CurrentPrice DECIMAL(15,2) NULL,";
            sqlCommand += "ConvertedCurrentPrice DECIMAL(15,2) NULL,";
            sqlCommand += "BuyItNowPrice DECIMAL(15,2) NULL,";
            sqlCommand += "ReservePrice DECIMAL(15,2) NULL,";
            sqlCommand += "BestOfferAmount DECIMAL(15,2) NULL,";
            sqlCommand += "TotaleBayFees DECIMAL(15,2) NULL,";
            sqlCommand += "MaxBid DECIMAL(15,2) NULL,";
            sqlCommand += "BestOfferAutoAcceptPrice DECIMAL(15,2) NULL,";
            sqlCommand += "MinimumBestOfferPrice DECIMAL(15,2) NULL,";
            sqlCommand += "BestOfferCount INT NULL,";
            sqlCommand += "BestOfferStatus NVARCHAR(255) NULL,";
            sqlCommand += "TotalQuestionCount BIGINT NULL,";
            sqlCommand += "WatchCount BIGINT NULL,";
            sqlCommand += "ScheduleTime DATETIME NULL,";
            sqlCommand += "StartTime DATETIME NULL,";
            sqlCommand += "EndTime DATETIME NULL,";
            // The 22 BIT flags from AdminEnded to SecondChanceEligible are NOT NULL with no
            // default, so every INSERT into Listing must list each of them; leaving one out fails
            // the statement.
            sqlCommand += "AdminEnded BIT NOT NULL,";
            sqlCommand += "ApplyShippingDiscount BIT NOT NULL,";
            sqlCommand += "AutoPay BIT NOT NULL,";
            sqlCommand += "BestOfferEnabled BIT NOT NULL,";
            sqlCommand += "BuyerResponsibleForShipping BIT NOT NULL,";
            sqlCommand += "CategoryBasedAttributesPrefill BIT NOT NULL,";
            sqlCommand += "CategoryMappingAllowed BIT NOT NULL,";
            sqlCommand += "DisableBuyerRequirements BIT NOT NULL,";
            sqlCommand += "GetItFast BIT NOT NULL,";
            sqlCommand += "IntegratedMerchantCreditCardEnabled BIT NOT NULL,";
            sqlCommand += "ListingDesigner_OptimalPictureSize BIT NOT NULL,";
            sqlCommand += "PrivateListing BIT NOT NULL,";
            sqlCommand += "ThirdPartyCheckoutIntegration BIT NOT NULL,";
            sqlCommand += "Adult BIT NOT NULL,";
            sqlCommand += "BindingAuction BIT NOT NULL,";
            sqlCommand += "CheckoutEnabled BIT NOT NULL,";
            sqlCommand += "HasPublicMessages BIT NOT NULL,";
            sqlCommand += "HasReservePrice BIT NOT NULL,";
            sqlCommand += "HasUnansweredQuestions BIT NOT NULL,";
            sqlCommand += "PayPerLeadEnabled BIT NOT NULL,";
            sqlCommand += "ReserveMet BIT NOT NULL,";
            sqlCommand += "SecondChanceEligible BIT NOT NULL,";
            sqlCommand += "DispatchTimeMax INT NULL,";
            sqlCommand += "Location NVARCHAR(255) NULL,";
            sqlCommand += "PaymentMethods NVARCHAR(255) NULL,";
            sqlCommand += "PayPalEmailAddress NVARCHAR(255) NULL,";
            sqlCommand += "PostalCode NVARCHAR(25) NULL,";
            sqlCommand += "ShipToLocations NVARCHAR(MAX) NULL,";
            sqlCommand += "ExcludeShipToLocations NVARCHAR(MAX) NULL,";
            sqlCommand += "ConditionDisplayName NVARCHAR(255) NULL,";
            sqlCommand += "ConditionID NVARCHAR(15) NULL,";
            sqlCommand += "ApplicationData NVARCHAR(255) NULL,";
            sqlCommand += "GiftIcon INT NULL,";
            sqlCommand += "HitCount BIGINT NULL,";
            sqlCommand += "HitCounter NVARCHAR(255) NULL,";
            sqlCommand += "ItemPolicyViolation_PolicyID BIGINT NULL,";
            sqlCommand += "ItemPolicyViolation_PolicyText NVARCHAR(MAX) NULL,";
            sqlCommand += "ListingCheckoutRedirectPreference_ProStoresStoreName NVARCHAR(255) NULL,";
            sqlCommand += "ListingCheckoutRedirectPreference_SellerThirdPartyUsername NVARCHAR(255) NULL,";
            sqlCommand += "ListingDesigner_LayoutID INT NULL,";
            sqlCommand += "ListingDesigner_ThemeID INT NULL,";
            sqlCommand += "ListingEnhancement NVARCHAR(255) NULL,";
            sqlCommand += "ListingSubtype2 NVARCHAR(255) NULL,";
            sqlCommand += "GalleryDuration NVARCHAR(255) NULL,";
            sqlCommand += "GalleryType NVARCHAR(255) NULL,";
            sqlCommand += "GalleryURL NVARCHAR(255) NULL,";
            sqlCommand += "PhotoDisplay NVARCHAR(255) NULL,";
            sqlCommand += "PictureSource NVARCHAR(255) NULL,";
            sqlCommand += "Storefront_StoreCategory2ID BIGINT NULL,";
            sqlCommand += "Storefront_StoreCategoryID BIGINT NULL,";
            sqlCommand += "Storefront_StoreURL NVARCHAR(255) NULL,";
            sqlCommand += "PictureVariationSpecificName NVARCHAR(255) NULL,";
            sqlCommand += "PictureDetails_GalleryErrorInfo NVARCHAR(MAX) NULL,";
            sqlCommand += "PictureDetails_GalleryStatus NVARCHAR(25) NULL,";
            sqlCommand += "RelistedItemID NVARCHAR(20) NULL,";
            sqlCommand += "ViewItemURL NVARCHAR(255) NULL,";
            sqlCommand += "BidCount INT NULL,";
            sqlCommand += "LeadCount INT NULL,";
            sqlCommand += "MinimumToBid DECIMAL(15,2) NULL,";

            // All the following is custom
            sqlCommand += "BTListingID BIGINT NULL,";
            sqlCommand += "eBayUserID NVARCHAR(50) NULL,";
            sqlCommand += "ProductID BIGINT NULL,";
            sqlCommand += "CharityID NVARCHAR(15) NULL,";
            // DECIMAL(6,2) allows up to 9999.99 here, wider than the DECIMAL(5,2) DonationPercent
            // of CharityProfiles.
            sqlCommand += "DonationPercent DECIMAL(6,2) NULL,";
            sqlCommand += "PaymentProfileID BIGINT NULL,";
            sqlCommand += "ReturnProfileID BIGINT NULL,";
            sqlCommand += "ShippingProfileID BIGINT NULL,";
            sqlCommand += "WLSchedulingError NVARCHAR(MAX) NULL,";
            sqlCommand += "WLScheduleProcessedOn DATETIME NULL,";

            // StorageLocationID is NOT NULL DEFAULT 0, so a listing inserted without a storage
            // location carries 0 instead of NULL.
            sqlCommand += "StorageLocationID BIGINT NOT NULL DEFAULT 0,";
            sqlCommand += "ConsignorID BIGINT NULL,";
            sqlCommand += "ConsignorPolicyID BIGINT NULL,";
            sqlCommand += "SecondChanceOriginalItemID NVARCHAR(20) NULL,";

            // The flags from here on default to 'false', which SQL Server stores as 0, so inserts
            // that leave them out stay valid.
            sqlCommand += "HideFromSearch BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "ReasonHideFromSearch NVARCHAR(25) NULL,";

            sqlCommand += "IsArchived BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "FolderID BIGINT NULL,";

            sqlCommand += "FeeXML NVARCHAR(MAX) NULL,";
            sqlCommand += "CFNamesAndValues NVARCHAR(MAX) NULL,";
            sqlCommand += "Notes NVARCHAR(MAX) NULL,";
            sqlCommand += "eBayNotes NVARCHAR(MAX) NULL,";

            sqlCommand += "SentToTwitter BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "SentToFacebook BIT NOT NULL DEFAULT 'false',";

            sqlCommand += "RelistFromeBayItemID NVARCHAR(20) NULL,";

            sqlCommand += "IsFlagged BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "OutOfStock BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "IsInventoryTrackingMethodSKU BIT NOT NULL DEFAULT 'false',";

            sqlCommand += "DateLastModifiedByWL DATETIME NULL,";
            sqlCommand += "DateLastRefreshed DATETIME NULL,";
            sqlCommand += "CrossBorderTrade NVARCHAR(100) NULL,";
            sqlCommand += "DateCreated DATETIME NULL,";

            sqlCommand += "MadeForOutletComparisonPrice DECIMAL(15,2) NULL,";
            sqlCommand += "MinimumAdvertisedPrice DECIMAL(15,2) NULL,";
            sqlCommand += "MinimumAdvertisedPriceExposure NVARCHAR(25) NULL,";
            sqlCommand += "OriginalRetailPrice DECIMAL(15,2) NULL,";
            sqlCommand += "PricingTreatment NVARCHAR(25) NULL,";
            // SoldOffeBay and SoldOneBay are NOT NULL with no default, adding two more required
            // flags to the 22 above.
            sqlCommand += "SoldOffeBay BIT NOT NULL,";
            sqlCommand += "SoldOneBay BIT NOT NULL,";
            sqlCommand += "OriginalPrice DECIMAL(15,2) NULL,";

            sqlCommand += "CONSTRAINT PK_Listing PRIMARY KEY (CustomerID, ListingID)";
            sqlCommand += ")";

            // The table and its three indexes are created in sequence on one connection; if an
            // index fails, the table and earlier indexes remain, and a later call that finds the
            // table returns true without retrying the rest.
            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // Not unique: two listing rows of one customer may carry the same eBayItemID,
                    // and any number of rows with a NULL eBayItemID are allowed.
                    sqlCommand = "CREATE INDEX IDX_Listing_eBayItemID ON [" + TableNamesEnum.Listing.ToString() + "] (CustomerID, eBayItemID)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    sqlCommand = "CREATE INDEX IDX_Listing_ProductID ON [" + TableNamesEnum.Listing.ToString() + "] (CustomerID, ProductID)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    sqlCommand = "CREATE INDEX IDX_Listing_ConsignorID ON [" + TableNamesEnum.Listing.ToString() + "] (CustomerID, ConsignorID)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                }
            }
            return true;
        }

        /// <summary>
        /// Creates the automation rule table keyed by CustomerID and RuleID. Apart from the
        /// nullable NewPricePercentage, Hours and Minutes, every column is required, and IsDisabled
        /// alone has a default.
        /// </summary>
        public bool CreateTable_ListingAutomationRules(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingAutomationRules.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingAutomationRules.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "RuleID BIGINT NOT NULL,";

            sqlCommand += "RuleName NVARCHAR(100) NOT NULL,";
            sqlCommand += "ExecuteOnlyIfUnsold BIT NOT NULL,";
            sqlCommand += "OriginalQuantity BIT NOT NULL,";
            sqlCommand += "OriginalPrice BIT NOT NULL,";
            // DECIMAL(6,2) stores at most 9999.99 with two decimals; 12.345 is kept as 12.35.
            sqlCommand += "NewPricePercentage DECIMAL(6,2) NULL,";
            sqlCommand += "Immediately BIT NOT NULL,";
            sqlCommand += "Hours INT NULL,";
            sqlCommand += "Minutes INT NULL,";
            sqlCommand += "WillBorrow BIT NOT NULL,";
            sqlCommand += "IsDisabled BIT NOT NULL DEFAULT 'False',";
            sqlCommand += "CreatedOn DATETIME NOT NULL,";

            sqlCommand += "CONSTRAINT PK_ListingAutomationRules PRIMARY KEY (CustomerID, RuleID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // RuleName is unique per customer through this index, so saving a second rule
                    // with an existing name fails even though its RuleID differs.
                    sqlCommand = "CREATE UNIQUE INDEX UIDX_LAR_RN ON [" + TableNamesEnum.ListingAutomationRules.ToString() + "] (CustomerID, RuleName)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the best offer table keyed by CustomerID and BestOfferID, so offer ids need only
        /// be unique per customer. eBayItemID is required but has no index, so a search for one
        /// item's offers reads through the customer's rows.
        /// </summary>
        public bool CreateTable_ListingBestOffers(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingBestOffers.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingBestOffers.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "BestOfferID NVARCHAR(20) NOT NULL,";
            sqlCommand += "eBayItemID NVARCHAR(20) NOT NULL,";

            sqlCommand += "ExpirationTime DATETIME NULL,";
            sqlCommand += "BuyerUserID NVARCHAR(50) NULL,";
            sqlCommand += "Price DECIMAL(15,2) NULL,";
            sqlCommand += "Status NVARCHAR(50) NULL,";
            sqlCommand += "Quantity INT NULL,";
            sqlCommand += "BuyerMessage NVARCHAR(MAX) NULL,";
            sqlCommand += "BestOfferCodeType NVARCHAR(50) NULL,";

            sqlCommand += "CONSTRAINT PK_ListingBestOffers PRIMARY KEY (CustomerID, BestOfferID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates a table with the same key as Listing, so each listing has at most one row here;
        /// every other column is nullable, leaving an unset value as NULL rather than 0 or false.
        /// </summary>
        public bool CreateTable_ListingBRD(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingBRD.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingBRD.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ListingID BIGINT NOT NULL,";

            sqlCommand += "LinkedPayPalAccount BIT NULL,";
            sqlCommand += "MaximumBuyerPolicyViolationsCount INT NULL,";
            sqlCommand += "MaximumBuyerPolicyViolationsPeriod NVARCHAR(255) NULL,";
            sqlCommand += "MaximumItemRequirements_ItemCount INT NULL,";
            sqlCommand += "MaximumItemRequirements_MinFeedbackScore INT NULL,";
            sqlCommand += "MaximumUnpaidItemStrikes_Count INT NULL,";
            sqlCommand += "MaximumUnpaidItemStrikes_Period NVARCHAR(255) NULL,";
            sqlCommand += "MinimumFeedbackScore INT NULL,";
            sqlCommand += "ShipToRegistrationCountry BIT NULL,";
            sqlCommand += "VerifiedUserRequirements_MinimumFeedbackScore INT NULL,";
            sqlCommand += "VerifiedUserRequirements_VerifiedUser BIT NULL,";
            sqlCommand += "ZeroFeedbackScore BIT NULL,";

            sqlCommand += "CONSTRAINT PK_ListingBRD PRIMARY KEY (CustomerID, ListingID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the compatibility table keyed by CustomerID and CompatibilityID; ListingID is a
        /// plain column, indexed below, so one listing can own many rows.
        /// </summary>
        public bool CreateTable_ListingCompatibilities(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingCompatibilities.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingCompatibilities.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "CompatibilityID BIGINT NOT NULL,";
            sqlCommand += "ListingID BIGINT NOT NULL,";

            // The name/value pairs of a row are kept together in one NVARCHAR(MAX) column rather
            // than spread over rows.
            sqlCommand += "CompatibilityNamesAndValues NVARCHAR(MAX) NULL,";
            sqlCommand += "CompatibilityNotes NVARCHAR(512) NULL,";

            sqlCommand += "CONSTRAINT PK_ListingCompatibilities PRIMARY KEY (CustomerID, CompatibilityID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // Lets a query for all compatibilities of one listing seek on CustomerID and
                    // ListingID instead of reading the customer's whole key range.
                    sqlCommand = "CREATE INDEX IDX_ListingCompatibilities_ListingID ON [" + TableNamesEnum.ListingCompatibilities.ToString() + "] (CustomerID, ListingID)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }

            return true;
        }

        /// <summary>
        /// Creates the item specifics table. Name and Value are both in the key, so one Name may
        /// carry several values per listing, such as Color with Red and with Blue, while storing
        /// the same pair twice fails.
        /// </summary>
        public bool CreateTable_ListingItemSpecifics(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingItemSpecifics.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingItemSpecifics.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ListingID BIGINT NOT NULL,";

            // Name is capped at 50 characters and Value at 255; both are key columns and must not
            // be NULL.
            sqlCommand += "Name NVARCHAR(50) NOT NULL,";
            sqlCommand += "Value NVARCHAR(255) NOT NULL,";
            sqlCommand += "Source NVARCHAR(255) NULL,";
            sqlCommand += "IsUsedByVariations BIT NULL,";

            sqlCommand += "CONSTRAINT PK_ListingItemSpecifics PRIMARY KEY (CustomerID, ListingID, Name, Value)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the listing-to-rule table. RuleID is not in the key (CustomerID, ListingID), so
        /// a listing has at most one row here, and pointing it at another rule means updating that
        /// row.
        /// </summary>
        public bool CreateTable_ListingRules(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingRules.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingRules.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ListingID BIGINT NOT NULL,";
            sqlCommand += "RuleID BIGINT NOT NULL,";

            sqlCommand += "ExecutionTime DATETIME NULL,";
            sqlCommand += "eBayItemID NVARCHAR(20) NULL,";
            sqlCommand += "ExecutionStatus NVARCHAR(MAX) NULL,";

            sqlCommand += "CONSTRAINT PK_ListingRules PRIMARY KEY (CustomerID, ListingID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // This index lets a query for all listings of one rule seek on CustomerID and
                    // RuleID.
                    sqlCommand = "CREATE INDEX IDX_ListingRules_RuleID ON [" + TableNamesEnum.ListingRules.ToString() + "] (CustomerID, RuleID)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                }
            }
            return true;
        }

        /// <summary>
        /// Creates the listing shipping cost override table. The key adds ShippingServiceType and
        /// ShippingServicePriority to the listing key, so one listing holds one override per
        /// service type and priority; all three amounts may be NULL.
        /// </summary>
        public bool CreateTable_ListingShippingCostOverride(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingShippingCostOverride.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingShippingCostOverride.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ListingID BIGINT NOT NULL,";
            sqlCommand += "ShippingServiceType NVARCHAR(15) NOT NULL,";
            sqlCommand += "ShippingServicePriority BIGINT NOT NULL,";

            sqlCommand += "ShippingServiceCost DECIMAL(15,2) NULL,";
            sqlCommand += "ShippingServiceAdditionalCost DECIMAL(15,2) NULL,";
            sqlCommand += "ShippingSurcharge DECIMAL(15,2) NULL,";

            sqlCommand += "CONSTRAINT PK_ListingShippingCostOverride PRIMARY KEY (CustomerID, ListingID, ShippingServiceType, ShippingServicePriority)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the table of listings posted to named accounts, one row per CustomerID,
        /// ListingID and AccountName; posting the same listing to the same account again has to
        /// update DatePosted and PostID, since a second insert breaks the key.
        /// </summary>
        public bool CreateTable_ListingsPosted(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingsPosted.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingsPosted.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ListingID BIGINT NOT NULL,";
            sqlCommand += "AccountName NVARCHAR(50) NOT NULL,";
            sqlCommand += "DatePosted DATETIME NOT NULL,";

            sqlCommand += "PostID NVARCHAR(250) NOT NULL,";

            sqlCommand += "CONSTRAINT PK_ListingsPosted PRIMARY KEY (CustomerID, ListingID, AccountName)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Same layout as ListingsPosted with DateTweeted and TweetID; a listing appears once per
        /// account, so a repeat send has to update the row rather than add one.
        /// </summary>
        public bool CreateTable_ListingsTweeted(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingsTweeted.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingsTweeted.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ListingID BIGINT NOT NULL,";
            sqlCommand += "AccountName NVARCHAR(50) NOT NULL,";
            sqlCommand += "DateTweeted DATETIME NOT NULL,";

            sqlCommand += "TweetID NVARCHAR(250) NOT NULL,";

            sqlCommand += "CONSTRAINT PK_ListingsTweeted PRIMARY KEY (CustomerID, ListingID, AccountName)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the template form of ListingCompatibilities, with ListingTemplateID in place of
        /// ListingID; CompatibilityNotes is 255 characters wide here against 512 in the listing
        /// table.
        /// </summary>
        public bool CreateTable_ListingTemplateCompatibilities(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingTemplateCompatibilities.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingTemplateCompatibilities.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "CompatibilityID BIGINT NOT NULL,";
            sqlCommand += "ListingTemplateID BIGINT NOT NULL,";

            sqlCommand += "CompatibilityNamesAndValues NVARCHAR(MAX) NULL,";
            sqlCommand += "CompatibilityNotes NVARCHAR(255) NULL,";

            sqlCommand += "CONSTRAINT PK_ListingTemplateCompatibilities PRIMARY KEY (CustomerID, CompatibilityID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // Lets the compatibilities of one template be found by a seek on CustomerID
                    // and ListingTemplateID.
                    sqlCommand = "CREATE INDEX IDX_ListingTemplateCompatibilities_ListingTemplateID ON [" + TableNamesEnum.ListingTemplateCompatibilities.ToString() + "] (CustomerID, ListingTemplateID)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }

            return true;
        }

        /// <summary>
        /// Creates the template form of ListingItemSpecifics with the same Name and Value key rule:
        /// several values per Name are allowed, a repeated pair is not.
        /// </summary>
        public bool CreateTable_ListingTemplateItemSpecifics(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingTemplateItemSpecifics.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingTemplateItemSpecifics.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ListingTemplateID BIGINT NOT NULL,";

            sqlCommand += "Name NVARCHAR(50) NOT NULL,";
            sqlCommand += "Value NVARCHAR(255) NOT NULL,";
            sqlCommand += "Source NVARCHAR(255) NULL,";
            sqlCommand += "IsUsedByVariations BIT NULL,";

            sqlCommand += "CONSTRAINT PK_ListingTemplateItemSpecifics PRIMARY KEY (CustomerID, ListingTemplateID, Name, Value)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }
        
        /// <summary>
        /// Creates the listing template table keyed by CustomerID and ListingTemplateID. It keeps a
        /// subset of the Listing columns, with no external item id or sold counts, and only five
        /// BIT flags, BestOfferEnabled, PrivateListing, Adult, BindingAuction and CheckoutEnabled,
        /// are required without a default.
        /// </summary>
        public bool CreateTable_ListingTemplates(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingTemplates.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingTemplates.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ListingTemplateID BIGINT NOT NULL,";

            sqlCommand += "Title NVARCHAR(100) NOT NULL,";
            sqlCommand += "Site NVARCHAR(15) NULL,";
            sqlCommand += "PrimaryCategoryID NVARCHAR(15) NULL,";
            sqlCommand += "SecondaryCategory_CategoryID NVARCHAR(15) NULL,";
            sqlCommand += "ListingType NVARCHAR(255) NULL,";
            sqlCommand += "ListingDuration NVARCHAR(10) NULL,";

            sqlCommand += "Quantity INT NULL DEFAULT 0,";
            sqlCommand += "Country NVARCHAR(255) NULL,";
            sqlCommand += "Currency NVARCHAR(25) NULL,";
            sqlCommand += "StartPrice DECIMAL(15,2) NULL,";
            sqlCommand += "BuyItNowPrice DECIMAL(15,2) NULL,";
            sqlCommand += "ReservePrice DECIMAL(15,2) NULL,";
            sqlCommand += "BestOfferAutoAcceptPrice DECIMAL(15,2) NULL,";
            sqlCommand += "MinimumBestOfferPrice DECIMAL(15,2) NULL,";
            sqlCommand += "BestOfferEnabled BIT NOT NULL,";
            sqlCommand += "PrivateListing BIT NOT NULL,";
            sqlCommand += "Adult BIT NOT NULL,";
            sqlCommand += "BindingAuction BIT NOT NULL,";
            sqlCommand += "CheckoutEnabled BIT NOT NULL,";
            sqlCommand += "ConditionDisplayName NVARCHAR(255) NULL,";
            sqlCommand += "ConditionID NVARCHAR(15) NULL,";
            sqlCommand += "HitCounter NVARCHAR(255) NULL,";
            sqlCommand += "ListingDesigner_LayoutID INT NULL,";
            sqlCommand += "ListingDesigner_ThemeID INT NULL,";
            sqlCommand += "PhotoDisplay NVARCHAR(255) NULL,";
            sqlCommand += "PictureSource NVARCHAR(255) NULL,";
            sqlCommand += "Storefront_StoreCategory2ID BIGINT NULL,";
            sqlCommand += "Storefront_StoreCategoryID BIGINT NULL,";
            sqlCommand += "PictureVariationSpecificName NVARCHAR(255) NULL,";

            // All the following is custom    
            sqlCommand += "BTItemID BIGINT NULL,";

            sqlCommand += "eBayUserID NVARCHAR(50) NULL,";
            sqlCommand += "ProductID BIGINT NULL,";
            sqlCommand += "CharityID NVARCHAR(15) NULL,";
            sqlCommand += "DonationPercent DECIMAL(6,2) NULL,";
            sqlCommand += "PaymentProfileID BIGINT NULL,";
            sqlCommand += "ReturnProfileID BIGINT NULL,";
            sqlCommand += "ShippingProfileID BIGINT NULL,";

            sqlCommand += "StorageLocationID BIGINT NOT NULL DEFAULT 0,";
            sqlCommand += "ConsignorID BIGINT NULL,";
            sqlCommand += "ConsignorPolicyID BIGINT NULL,";

            sqlCommand += "IsArchived BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "FolderID BIGINT NULL,";

            sqlCommand += "CFNamesAndValues NVARCHAR(MAX) NULL,";
            sqlCommand += "Notes NVARCHAR(MAX) NULL,";

            sqlCommand += "OutOfStock BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "IsInventoryTrackingMethodSKU BIT NOT NULL DEFAULT 'false',";

            sqlCommand += "DateLastModified DATETIME NULL,";
            sqlCommand += "DateLastListingCreated DATETIME NULL,";
            sqlCommand += "CrossBorderTrade NVARCHAR(100) NULL,";
            sqlCommand += "SubmissionError NVARCHAR(MAX) NULL,";

            sqlCommand += "CONSTRAINT PK_ListingTemplates PRIMARY KEY (CustomerID, ListingTemplateID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // ProductID and ConsignorID get the same non-unique indexes as in Listing,
                    // both led by CustomerID.
                    sqlCommand = "CREATE INDEX IDX_ListingTemplates_ProductID ON [" + TableNamesEnum.ListingTemplates.ToString() + "] (CustomerID, ProductID)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    sqlCommand = "CREATE INDEX IDX_ListingTemplates_ConsignorID ON [" + TableNamesEnum.ListingTemplates.ToString() + "] (CustomerID, ConsignorID)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the template form of ListingShippingCostOverride, keyed by template, service
        /// type and priority.
        /// </summary>
        public bool CreateTable_ListingTemplateShippingCostOverride(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingTemplateShippingCostOverride.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingTemplateShippingCostOverride.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ListingTemplateID BIGINT NOT NULL,";
            sqlCommand += "ShippingServiceType NVARCHAR(15) NOT NULL,";
            sqlCommand += "ShippingServicePriority BIGINT NOT NULL,";

            // ShippingServiceCost is NOT NULL here while the listing override table allows NULL,
            // so a template override row must always carry a base cost.
            sqlCommand += "ShippingServiceCost DECIMAL(15,2) NOT NULL,";
            sqlCommand += "ShippingServiceAdditionalCost DECIMAL(15,2) NULL,";
            sqlCommand += "ShippingSurcharge DECIMAL(15,2) NULL,";

            sqlCommand += "CONSTRAINT PK_ListingTemplateShippingCostOverride PRIMARY KEY (CustomerID, ListingTemplateID, ShippingServiceType, ShippingServicePriority)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates a link table whose four columns form the key, so a picture may be tied to
        /// several variation values and a value to several pictures, each pairing stored once per
        /// template.
        /// </summary>
        public bool CreateTable_ListingTemplateVariationPictures(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingTemplateVariationPictures.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingTemplateVariationPictures.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ListingTemplateID BIGINT NOT NULL,";
            sqlCommand += "VariationSpecificValue NVARCHAR(255) NOT NULL,";
            sqlCommand += "PictureID BIGINT NOT NULL,";

            sqlCommand += "CONSTRAINT PK_ListingTemplateVariationPictures PRIMARY KEY (CustomerID, ListingTemplateID, VariationSpecificValue, PictureID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the template variation table keyed by CustomerID and VariationID, so a
        /// VariationID is unique across all of a customer's templates, not only within one; the
        /// owning template is the indexed ListingTemplateID column.
        /// </summary>
        public bool CreateTable_ListingTemplateVariations(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingTemplateVariations.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingTemplateVariations.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "VariationID BIGINT NOT NULL,";
            sqlCommand += "ListingTemplateID NVARCHAR(20) NOT NULL,";

            sqlCommand += "SKU NVARCHAR(255) NULL,";
            sqlCommand += "StartPrice DECIMAL(15,2) NULL,";
            sqlCommand += "Quantity INT NULL,";
            sqlCommand += "VariationSpecifics NVARCHAR(MAX) NULL,";

            sqlCommand += "UnitCost DECIMAL(15,2) NULL,";
            sqlCommand += "UnitsAvailable INT NULL,";
            sqlCommand += "UPC NVARCHAR(15) NULL,";
            sqlCommand += "ISBN NVARCHAR(15) NULL,";
            sqlCommand += "EAN NVARCHAR(50) NULL,";

            sqlCommand += "CONSTRAINT PK_ListingTemplateVariations PRIMARY KEY (CustomerID, VariationID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    sqlCommand = "CREATE INDEX IDX_ListingTemplateVariations_ListingTemplateID ON [" + TableNamesEnum.ListingTemplateVariations.ToString() + "] (CustomerID, ListingTemplateID)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // The SKU index is not unique, so several variations may share a SKU, and NULL
                    // SKUs are allowed.
                    sqlCommand = "CREATE INDEX IDX_ListingTemplateVariations_SKU ON [" + TableNamesEnum.ListingTemplateVariations.ToString() + "] (CustomerID, SKU)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the listing form of the variation picture link; as in the template table, all
        /// four columns are the key.
        /// </summary>
        public bool CreateTable_ListingVariationPictures(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingVariationPictures.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingVariationPictures.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ListingID BIGINT NOT NULL,";
            sqlCommand += "VariationSpecificValue NVARCHAR(255) NOT NULL,";
            sqlCommand += "PictureID BIGINT NOT NULL,";

            sqlCommand += "CONSTRAINT PK_ListingVariationPictures PRIMARY KEY (CustomerID, ListingID, VariationSpecificValue, PictureID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the listing variation table with the same key rule as the template version,
        /// VariationID unique per customer across listings.
        /// </summary>
        public bool CreateTable_ListingVariations(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ListingVariations.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ListingVariations.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "VariationID BIGINT NOT NULL,";
            sqlCommand += "ListingID NVARCHAR(20) NOT NULL,";

            sqlCommand += "SKU NVARCHAR(255) NULL,";
            sqlCommand += "StartPrice DECIMAL(15,2) NULL,";
            sqlCommand += "Quantity INT NULL,";
            sqlCommand += "VariationSpecifics NVARCHAR(MAX) NULL,";

            // QuantitySold is nullable but defaults to 0 when an insert leaves it out; the
            // template table has no such column.
            sqlCommand += "QuantitySold INT NULL DEFAULT 0,";
            sqlCommand += "UnitCost DECIMAL(15,2) NULL,";
            sqlCommand += "UnitsAvailable INT NULL,";
            sqlCommand += "UPC NVARCHAR(15) NULL,";
            sqlCommand += "ISBN NVARCHAR(15) NULL,";
            sqlCommand += "EAN NVARCHAR(50) NULL,";

            sqlCommand += "CONSTRAINT PK_ListingVariations PRIMARY KEY (CustomerID, VariationID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // Both indexes lead with CustomerID, letting variations be found by owning
                    // listing or by SKU without reading all of the customer's rows.
                    sqlCommand = "CREATE INDEX IDX_ListingVariations_ListingID ON [" + TableNamesEnum.ListingVariations.ToString() + "] (CustomerID, ListingID)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    sqlCommand = "CREATE INDEX IDX_ListingVariations_SKU ON [" + TableNamesEnum.ListingVariations.ToString() + "] (CustomerID, SKU)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the application message table keyed by CustomerID and MessageID; MessageType,
        /// MessageText and CreationDate are required, and MessageText stops at 255 characters,
        /// whereas TechMessage and InputData have no cap.
        /// </summary>
        public bool CreateTable_Messages(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Messages.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Messages.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "MessageID BIGINT NOT NULL,";
            sqlCommand += "MessageType NVARCHAR(15) NOT NULL,";
            sqlCommand += "MessageText NVARCHAR(255) NOT NULL,";
            sqlCommand += "MessageSource NVARCHAR(25) NULL,";
            sqlCommand += "TechMessage NVARCHAR(MAX) NULL,";
            sqlCommand += "InputData NVARCHAR(MAX) NULL,";
            sqlCommand += "CreationDate DATETIME NOT NULL,";

            sqlCommand += "CONSTRAINT PK_Messages PRIMARY KEY (CustomerID, MessageID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the order table keyed by CustomerID and a text OrderID of up to 50 characters;
        /// SellerUserID and SiteID are required as well.
        /// </summary>
        public bool CreateTable_Orders(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Orders.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Orders.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "OrderID NVARCHAR(50) NOT NULL,";
            sqlCommand += "SellerUserID NVARCHAR(50) NOT NULL,";
            sqlCommand += "SiteID NVARCHAR(15) NOT NULL,";

            // Every DECIMAL column of this table is NOT NULL DEFAULT 0, so an omitted amount reads
            // back as 0.00, never NULL, while an explicit NULL is rejected.
            sqlCommand += "ActualHandlingCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "ActualShippingCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "AdjustmentAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "AmountPaid DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "AmountSaved DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "BuyerCheckoutMessage NVARCHAR(MAX) NULL,";
            sqlCommand += "BuyerUserID NVARCHAR(50) NULL,";

            sqlCommand += "CheckoutStatus_eBayPaymentStatus NVARCHAR(50) NULL,";
            sqlCommand += "CheckoutStatus_IntegratedMerchantCreditCardEnabled BIT NULL,";
            sqlCommand += "CheckoutStatus_LastModifiedTime DATETIME NULL,";
            sqlCommand += "CheckoutStatus_PaymentMethod NVARCHAR(50) NULL,";
            sqlCommand += "CheckoutStatus_Status NVARCHAR(25) NULL,";
            sqlCommand += "CreatedTime DATETIME NULL,";
            sqlCommand += "CreatingUserRole NVARCHAR(25) NULL,";
            sqlCommand += "IntegratedMerchantCreditCardEnabled BIT NULL,";
            sqlCommand += "IsMultiLegShipping BIT NULL,";
            sqlCommand += "ML_ShippingService NVARCHAR(50) NULL,";

            sqlCommand += "ML_TotalShippingCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "ML_ShippingTimeMax INT NULL,";
            sqlCommand += "ML_ShippingTimeMin INT NULL,";
            sqlCommand += "ML_ShipToAddressID NVARCHAR(50) NULL,";
            sqlCommand += "OrderStatus NVARCHAR(25) NULL,";
            sqlCommand += "PaidTime DATETIME NULL,";
            sqlCommand += "PaymentHoldDetails_ExpectedReleaseDate DATETIME NULL,";
            sqlCommand += "PaymentHoldDetails_NumOfReqSellerActions INT NULL,";
            sqlCommand += "PaymentHoldDetails_RequiredSellerActions NVARCHAR(MAX) NULL,";
            sqlCommand += "PaymentHoldStatus NVARCHAR(50) NULL,";
            sqlCommand += "PaymentMethods NVARCHAR(MAX) NULL,";

            sqlCommand += "RefundAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "RefundStatus NVARCHAR(50) NULL,";
            sqlCommand += "ShippedTime DATETIME NULL,";
            // ShippingAddressID and BillingAddressID are BIGINT like Addresses.AddressID, but no
            // foreign key links them, so this DDL does not check that the address exists.
            sqlCommand += "ShippingAddressID BIGINT NULL,";
            sqlCommand += "BillingAddressID BIGINT NULL,";
            sqlCommand += "ShippingServiceSelected NVARCHAR(255) NULL,";
            sqlCommand += "ShippingServiceCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "Subtotal DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "Total DECIMAL(15,2) NOT NULL DEFAULT 0,";
            // DECIMAL(5,2) caps SalesTaxPercent at 999.99; 8.875 is stored as 8.88.
            sqlCommand += "SalesTaxPercent DECIMAL(5,2) NOT NULL DEFAULT 0,";
            sqlCommand += "SalesTaxState NVARCHAR(25) NULL,";
            sqlCommand += "ShippingIncludedInTax BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "SalesTaxAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            
            sqlCommand += "PaymentTotals_Amount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "PaymentTotals_FeeOrCreditAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "RefundTotals_Amount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "RefundTotals_FeeOrCreditAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";

            sqlCommand += "Currency NVARCHAR(25) NULL,";

            // These status flags default to 'false', stored as 0, when an insert leaves them out.
            sqlCommand += "IsPureBTImported BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "IsPaid BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "IsShipped BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "IsArchived BIT NOT NULL DEFAULT 'false',";

            sqlCommand += "IsReimbursed BIT NOT NULL DEFAULT 'false',";

            sqlCommand += "ListingSiteID NVARCHAR(15) NULL,";
            sqlCommand += "ExternalTransactionIDs NVARCHAR(255) NULL,";
            sqlCommand += "DateLastRefreshed DATETIME NULL,";
            sqlCommand += "CancelStatus NVARCHAR(50) NULL,";

            sqlCommand += "CONSTRAINT PK_Orders PRIMARY KEY (CustomerID, OrderID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the timing table keyed by CustomerID and PerformanceDataID; every column but
        /// Input is required.
        /// </summary>
        public bool CreateTable_PerformanceData(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.PerformanceData.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.PerformanceData.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "PerformanceDataID BIGINT NOT NULL,";

            sqlCommand += "ReferenceID NVARCHAR(64) NOT NULL,";
            sqlCommand += "EntityType NVARCHAR(25) NOT NULL,";
            sqlCommand += "EntityName NVARCHAR(50) NOT NULL,";
            sqlCommand += "TotalNumInvocations INT NOT NULL,";
            // DECIMAL(19) means precision 19 with scale 0, so it holds whole numbers of up to 19
            // digits; 1234.6 is stored as 1235.
            sqlCommand += "TotalExecutionTimeInMS DECIMAL(19) NOT NULL,";
            sqlCommand += "StartTime DATETIME NOT NULL,";
            sqlCommand += "Input NVARCHAR(MAX) NULL,";

            sqlCommand += "CONSTRAINT PK_PerformanceData PRIMARY KEY (CustomerID, PerformanceDataID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the picture table keyed by CustomerID and PictureID; apart from ReUploadNeeded,
        /// which defaults to 0, every non-key column is nullable.
        /// </summary>
        public bool CreateTable_Pictures(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Pictures.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Pictures.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "PictureID BIGINT NOT NULL,";

            sqlCommand += "LocalComputerName NVARCHAR(255) NULL,";
            sqlCommand += "LocalPath NVARCHAR(255) NULL,";
            sqlCommand += "UploadedPath NVARCHAR(4000) NULL,";
            sqlCommand += "PictureSource NVARCHAR(255) NULL,";
            sqlCommand += "UseByDate DATETIME NULL,";
            sqlCommand += "DateUploaded DATETIME NULL,";
            sqlCommand += "CreationDate DATETIME NULL,";
            sqlCommand += "LastModificationDate DATETIME NULL,";
            sqlCommand += "Title NVARCHAR(255) NULL,";
            sqlCommand += "ReUploadNeeded BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "LocalImageWidth INT NULL,";
            sqlCommand += "LocalImageHeight INT NULL,";
            sqlCommand += "PictureLastModifiedOn DATETIME NULL,";
            // DECIMAL(6,2) holds upload times up to 9999.99 seconds with two decimals.
            sqlCommand += "UploadTimeInSecs DECIMAL(6,2) NULL,";
            sqlCommand += "UploadErrorMessage NVARCHAR(MAX) NULL,";
            
            sqlCommand += "CONSTRAINT PK_Pictures PRIMARY KEY (CustomerID, PictureID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // A non-unique index led by CustomerID, so a picture can be found from its
                    // UploadedPath; several rows may share a path.
                    sqlCommand = "CREATE INDEX IDX_Pictures_UP ON [" + TableNamesEnum.Pictures.ToString() + "] (CustomerID, UploadedPath)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the product-to-picture link keyed by CustomerID, ProductID and PictureID, with a
        /// numeric Sno column beside the key.
        /// </summary>
        public bool CreateTable_ProductPictures(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ProductPictures.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ProductPictures.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ProductID BIGINT NOT NULL,";
            sqlCommand += "PictureID BIGINT NOT NULL,";

            sqlCommand += "Sno BIGINT NOT NULL DEFAULT 0,";

            sqlCommand += "CONSTRAINT PK_ProductPictures PRIMARY KEY (CustomerID, ProductID, PictureID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // Sno defaults to 0 and this index makes it unique per product, so two
                    // pictures added to one product without an explicit Sno both get 0 and the
                    // second insert fails; each picture of a product needs its own Sno.
                    sqlCommand = "CREATE UNIQUE INDEX UIDX_PP_PIDSNO ON [" + TableNamesEnum.ProductPictures.ToString() + "] (CustomerID, ProductID, Sno)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }

            return true;
        }

        /// <summary>
        /// Creates the product table keyed by CustomerID and ProductID, followed by three
        /// non-unique indexes on InventoryID, Title and SKU, each led by CustomerID.
        /// </summary>
        public bool CreateTable_Products(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Products.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Products.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ProductID BIGINT NOT NULL,";

            // RevisedIntoProductID, RevisedFromProductID and MergedIntoProductID are nullable
            // BIGINTs of the same type as ProductID; no constraint checks that they name an
            // existing product.
            sqlCommand += "RevisedIntoProductID BIGINT NULL,";
            sqlCommand += "RevisedFromProductID BIGINT NULL,";
            sqlCommand += "MergedIntoProductID BIGINT NULL,";

            sqlCommand += "Title NVARCHAR(255) NOT NULL,";
            sqlCommand += "SubTitle NVARCHAR(255) NULL,";
            sqlCommand += "ConditionDescription NVARCHAR(MAX) NULL,";
            sqlCommand += "LotSize INT NULL,";
            sqlCommand += "MeasurementSystem NVARCHAR(10) NULL,";

            sqlCommand += "PackageLength DECIMAL(15,2) NULL,";
            sqlCommand += "PackageWidth DECIMAL(15,2) NULL,";
            sqlCommand += "PackageHeight DECIMAL(15,2) NULL,";
            sqlCommand += "WeightMajor DECIMAL(15,2) NULL,";
            sqlCommand += "WeightMinor DECIMAL(15,2) NULL,";

            sqlCommand += "MetricPackageLength DECIMAL(15,2) NULL,";
            sqlCommand += "MetricPackageWidth DECIMAL(15,2) NULL,";
            sqlCommand += "MetricPackageHeight DECIMAL(15,2) NULL,";
            sqlCommand += "MetricWeightMajor DECIMAL(15,2) NULL,";
            sqlCommand += "MetricWeightMinor DECIMAL(15,2) NULL,";

            sqlCommand += "UPC NVARCHAR(15) NULL,";
            sqlCommand += "ISBN NVARCHAR(15) NULL,";
            sqlCommand += "ISBN_13 NVARCHAR(15) NULL,";
            sqlCommand += "EAN NVARCHAR(50) NULL,";
            sqlCommand += "Brand NVARCHAR(50) NULL,";
            sqlCommand += "MPN NVARCHAR(50) NULL,";

            sqlCommand += "eBayProductReferenceID NVARCHAR(50) NULL,";
            sqlCommand += "eBayProductID NVARCHAR(255) NULL,";
            sqlCommand += "eBayProductDetailsURL NVARCHAR(255) NULL,";

            // Following are added by BT
            sqlCommand += "TrackInventory BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "SKU NVARCHAR(50) NULL,";

            sqlCommand += "OpeningQty INT NOT NULL DEFAULT 0,";
            sqlCommand += "AverageUnitCost DECIMAL(15,2) NOT NULL DEFAULT 0,";

            // The TotalQty columns are DECIMAL(15,2), not INT as in the Inventory table, so they
            // can hold fractions such as 2.50; NumListings stays an INT.
            sqlCommand += "TotalQtyInwards DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "TotalQtySold DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "TotalQtySoldAndShipped DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "TotalQtyShippedReturned DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "TotalQtyInStock DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "TotalQtyScheduled DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "TotalQtyActive DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "TotalQtyToShip DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "TotalQtyAvailableToList DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "NumListings INT NOT NULL DEFAULT 0,";
            sqlCommand += "InventoryCountsUpdatedOn DATETIME NULL,";

            sqlCommand += "IsObsolete BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "ConsignorID BIGINT NULL,";
            sqlCommand += "ConsignorPolicyID BIGINT NULL,";
            sqlCommand += "FolderID BIGINT NULL,";

            sqlCommand += "AdTemplateID BIGINT NULL,";
            sqlCommand += "CISNameValueGroupID BIGINT NULL,";
            sqlCommand += "CFNamesAndValues NVARCHAR(MAX) NULL,";

            sqlCommand += "StorageLocationBin NVARCHAR(25) NULL,";
            // InventoryID is NOT NULL DEFAULT 0, so products inserted without an InventoryID all
            // get 0 and share that value in the index below.
            sqlCommand += "InventoryID BIGINT NOT NULL DEFAULT 0,";


            sqlCommand += "CONSTRAINT PK_Products PRIMARY KEY (CustomerID, ProductID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    sqlCommand = "CREATE INDEX IDX_Products_InventoryID ON [" + TableNamesEnum.Products.ToString() + "] (CustomerID, InventoryID)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    sqlCommand = "CREATE INDEX IDX_Products_Title ON [" + TableNamesEnum.Products.ToString() + "] (CustomerID, Title)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    sqlCommand = "CREATE INDEX IDX_Products_SKU ON [" + TableNamesEnum.Products.ToString() + "] (CustomerID, SKU)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates a side table with the same key as Products holding only the NVARCHAR(MAX)
        /// Description, so each product has at most one description row.
        /// </summary>
        public bool CreateTable_ProductsDescription(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ProductsDescription.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ProductsDescription.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ProductID BIGINT NOT NULL,";

            sqlCommand += "Description NVARCHAR(MAX) NULL,";

            sqlCommand += "CONSTRAINT PK_ProductsDescription PRIMARY KEY (CustomerID, ProductID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates a link table whose four columns are all key parts, so an item appears once per
        /// promotional sale of a seller, and a duplicate fails on insert.
        /// </summary>
        public bool CreateTable_PromotedListings(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.PromotedListings.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.PromotedListings.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "eBayUserID NVARCHAR(50) NOT NULL,";
            sqlCommand += "PromotionalSaleID BIGINT NOT NULL,";
            sqlCommand += "eBayItemID NVARCHAR(20) NOT NULL,";

            sqlCommand += "CONSTRAINT PK_PromotedListings PRIMARY KEY (CustomerID, eBayUserID, PromotionalSaleID, eBayItemID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the promotional sale table keyed by CustomerID, eBayUserID and
        /// PromotionalSaleID; every other column is nullable.
        /// </summary>
        public bool CreateTable_Promotions(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Promotions.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Promotions.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "eBayUserID NVARCHAR(50) NOT NULL,";
            sqlCommand += "PromotionalSaleID BIGINT NOT NULL,";

            sqlCommand += "PromotionalSaleName NVARCHAR(255) NULL,";
            sqlCommand += "PromotionalSaleStartTime DATETIME NULL,";
            sqlCommand += "PromotionalSaleEndTime DATETIME NULL,";
            sqlCommand += "PromotionalSaleType NVARCHAR(50) NULL,";
            sqlCommand += "Status NVARCHAR(50) NULL,";
            sqlCommand += "DiscountType NVARCHAR(50) NULL,";
            sqlCommand += "DiscountValue DECIMAL(15,2) NULL,";
            
            sqlCommand += "CONSTRAINT PK_Promotions PRIMARY KEY (CustomerID, eBayUserID, PromotionalSaleID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the group table keyed by CustomerID and NameValueGroupID; GroupTitle and
        /// GroupType are required.
        /// </summary>
        public bool CreateTable_PropertyNameAndValueGroups(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.PropertyNameAndValueGroups.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.PropertyNameAndValueGroups.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "NameValueGroupID BIGINT NOT NULL,";

            sqlCommand += "GroupTitle NVARCHAR(255) NOT NULL,";
            sqlCommand += "GroupType NVARCHAR(15) NOT NULL,";

            sqlCommand += "BTCISPresetID INT NULL,";

            sqlCommand += "CONSTRAINT PK_PropertyNameAndValueGroups PRIMARY KEY (CustomerID, NameValueGroupID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // GroupTitle is unique per customer within one GroupType, so two groups of the
                    // same type cannot share a title, while the same title under another type is
                    // accepted.
                    sqlCommand = "CREATE UNIQUE INDEX UIDX_PNVG_GT_GT ON [" + TableNamesEnum.PropertyNameAndValueGroups.ToString() + "] (CustomerID, GroupType, GroupTitle)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the name/value rows of those groups, keyed by CustomerID and NameValueID, with
        /// NameValueGroupID naming the owning group as a plain column.
        /// </summary>
        public bool CreateTable_PropertyNamesAndValues(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.PropertyNamesAndValues.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.PropertyNamesAndValues.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "NameValueID BIGINT NOT NULL,";
            sqlCommand += "NameValueGroupID BIGINT NOT NULL,";

            sqlCommand += "PropertyName NVARCHAR(255) NOT NULL,";
            sqlCommand += "PropertyValue NVARCHAR(255) NOT NULL,";
            sqlCommand += "Title NVARCHAR(255) NOT NULL,";
            sqlCommand += "DataType NVARCHAR(15) NOT NULL,";

            sqlCommand += "CONSTRAINT PK_PropertyNamesAndValues PRIMARY KEY (CustomerID, NameValueID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // PropertyName is unique within a group, so a group holds at most one value
                    // per name and a second row for the same name fails, unlike
                    // ListingItemSpecifics, which allows several values per Name.
                    sqlCommand = "CREATE UNIQUE INDEX UIDX_PNV_GID_Name ON [" + TableNamesEnum.PropertyNamesAndValues.ToString() + "] (CustomerID, NameValueGroupID, PropertyName)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the purchase header table keyed by CustomerID and PurchaseID; SupplierID,
        /// PurchaseDate and TotalAmount are required.
        /// </summary>
        public bool CreateTable_Purchases(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Purchases.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Purchases.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "PurchaseID BIGINT NOT NULL,";
            sqlCommand += "SupplierID BIGINT NOT NULL,";
            sqlCommand += "PurchaseDate DATETIME NOT NULL,";
            sqlCommand += "TotalAmount DECIMAL(15,2) NOT NULL,";
            // InvoiceNbr is VARCHAR, not NVARCHAR, so it stores text in the column collation's
            // code page, and characters outside that code page do not survive.
            sqlCommand += "InvoiceNbr VARCHAR(25) NULL,";

            sqlCommand += "CONSTRAINT PK_Purchases PRIMARY KEY (CustomerID, PurchaseID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the purchase line table keyed by CustomerID, PurchaseID and Sno, so line numbers
        /// need to be unique only within one purchase; ProductID, Quantity and SubTotal are
        /// required on each line.
        /// </summary>
        public bool CreateTable_PurchaseTransactions(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.PurchaseTransactions.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.PurchaseTransactions.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "PurchaseID BIGINT NOT NULL,";
            sqlCommand += "Sno INT NOT NULL,";

            sqlCommand += "ProductID BIGINT NOT NULL,";
            sqlCommand += "Quantity INT NOT NULL,";
            sqlCommand += "SubTotal DECIMAL(15,2) NOT NULL,";

            sqlCommand += "CONSTRAINT PK_PurchaseTransactions PRIMARY KEY (CustomerID, PurchaseID, Sno)";
            sqlCommand += ")";


            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the queue table keyed by CustomerID and EntryID. RequestCode is the only other
        /// required column, IsOneTimeOnly defaults to 'FALSE', and RetryCount is nullable but
        /// defaults to 0 when omitted.
        /// </summary>
        public bool CreateTable_Queue(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Queue.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Queue.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "EntryID BIGINT NOT NULL,";
            sqlCommand += "RequestCode NVARCHAR(50) NOT NULL,";
            sqlCommand += "Priority NVARCHAR(50) NULL,";
            sqlCommand += "CreationTime DATETIME NULL,";
            sqlCommand += "IsOneTimeOnly BIT NOT NULL DEFAULT 'FALSE',";
            sqlCommand += "CurrentStatus NVARCHAR(50) NULL,";
            sqlCommand += "CompletionStatus NVARCHAR(50) NULL,";
            sqlCommand += "CompletionMessage NVARCHAR(MAX) NULL,";
            sqlCommand += "ScheduledTime DATETIME NULL,";
            sqlCommand += "StartTime DATETIME NULL,";
            sqlCommand += "EndTime DATETIME NULL,";
            sqlCommand += "IsUserCreated BIT NULL,";
            sqlCommand += "ClientComputerName NVARCHAR(255) NULL,";
            sqlCommand += "ServerComputerName NVARCHAR(255) NULL,";
            sqlCommand += "RetryCount INT NULL DEFAULT 0,";
            sqlCommand += "SiteID NVARCHAR(15) NULL,";
            sqlCommand += "eBayUserID NVARCHAR(50) NULL,";
            sqlCommand += "CategoryID NVARCHAR(10) NULL,";
            sqlCommand += "eBayItemID NVARCHAR(20) NULL,";
            sqlCommand += "TransactionID NVARCHAR(20) NULL,";
            sqlCommand += "OrderLineItemID NVARCHAR(50) NULL,";
            sqlCommand += "OrderID NVARCHAR(50) NULL,";
            sqlCommand += "ItemID BIGINT NULL,";
            sqlCommand += "RuleID BIGINT NULL,";
            sqlCommand += "ProductID BIGINT NULL,";
            sqlCommand += "StartDate_01 DATETIME NULL,";
            sqlCommand += "EndDate_01 DATETIME NULL,";
            sqlCommand += "StartDate_02 DATETIME NULL,";
            sqlCommand += "EndDate_02 DATETIME NULL,";

            sqlCommand += "CONSTRAINT PK_Queue PRIMARY KEY (CustomerID, EntryID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the settings table keyed by CustomerID and an INT SettingID, then adds a unique
        /// index on name and site.
        /// </summary>
        public bool CreateTable_Settings(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Settings.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Settings.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "SettingID INT NOT NULL,";
            sqlCommand += "SettingName NVARCHAR(100) NOT NULL,";
            // SettingValue is NOT NULL, so a setting row always has a value, while SiteID may be
            // NULL.
            sqlCommand += "SettingValue NVARCHAR(MAX) NOT NULL,";
            sqlCommand += "SiteID NVARCHAR(15) NULL,";

            sqlCommand += "CONSTRAINT PK_Settings PRIMARY KEY (CustomerID, SettingID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }

            // The unique index allows one row per CustomerID, SettingName and SiteID. SQL Server
            // treats NULLs as equal in a unique index, so only one row per customer and name can
            // have SiteID NULL: a second site-less row named "X" fails.
            sqlCommand = "CREATE UNIQUE INDEX UIDX_Settings_1 ON [" + TableNamesEnum.Settings.ToString() + "] (CustomerID, SettingName, SiteID)";
            // The index runs on a second connection after the first one has been disposed; if it
            // throws, the table stays, and a later call that finds the table returns true without
            // adding the index.
            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Wraps a name in square brackets and doubles each closing bracket inside it, so "a]b"
        /// becomes "[a]]b]" and cannot end the identifier early. A dotted name such as "dbo.X"
        /// becomes the single identifier "[dbo.X]", not schema plus table, and null is treated like
        /// an empty name.
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Counts the rows of one table that is not in eBaySiteSpecificTables; for a per-site table
        /// it returns 0 without running a query.
        /// </summary>
        public int GetCountOfItemsInTableForCustomer(string tableName)
        {
            if (eBaySiteSpecificTables.Contains(tableName))
                return 0;

            // The statement carries no WHERE clause and no parameters, so the count covers every
            // row the query can see in that table.
            string sqlCommand = "SELECT COUNT(*) FROM " + QuoteName(tableName);
            return ExecuteCountSQL(sqlCommand, null, true);
        }

        /// <summary>
        /// Counts rows of a per-site table for one site code and, when a category column is named,
        /// one category; a table not in eBaySiteSpecificTables returns 0 without a query.
        /// </summary>
        public int GetCountOfItemsInTableForSite(string tableName, string siteIDColumnName, string siteCode, string categoryIDColumnName, string categoryID)
        {
            if (!eBaySiteSpecificTables.Contains(tableName))
                return 0;

            // tableName is placed as is, while the column names go through QuoteName; the
            // membership check above means it can only be one of the names held in the set. The
            // site and category values travel as parameters, never in the SQL text.
            string sqlCommand = "SELECT COUNT(*) FROM " + tableName + " WHERE " + QuoteName(siteIDColumnName) + " = @p1";

            DbParameter[] parameters;
            // A null, empty or whitespace-only categoryIDColumnName drops the category filter, and
            // categoryID is then ignored. E.g. ("eBayCategories", "SiteID", s, "CategoryID", c)
            // gives SELECT COUNT(*) FROM eBayCategories WHERE [SiteID] = @p1 AND [CategoryID] =
            // @p2.
            if (!string.IsNullOrWhiteSpace(categoryIDColumnName))
            {
                sqlCommand += " AND " + QuoteName(categoryIDColumnName) + " = @p2";
                // The SQL names @p1 and @p2 while the values go to parameters[0] and [1], so the
                // two must line up by position with the names GetDbParameters assigns.
                parameters = GetDbParameters(2);

                parameters[0].Value = siteCode;
                parameters[1].Value = categoryID;
            }
            else
            {
                parameters = GetDbParameters(1);

                parameters[0].Value = siteCode;
            }
            return ExecuteCountSQL(sqlCommand, parameters, true);
        }

        /// <summary>
        /// Creates the storage location table keyed by CustomerID and LocationID, followed by two
        /// unique indexes; a location needs LocationName and Country, while PostalCode and Location
        /// may be NULL.
        /// </summary>
        public bool CreateTable_StorageLocations(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.StorageLocations.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.StorageLocations.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "LocationID BIGINT NOT NULL,";

            sqlCommand += "LocationName NVARCHAR(255) NOT NULL,";
            sqlCommand += "Country NVARCHAR(25) NOT NULL,";
            sqlCommand += "PostalCode NVARCHAR(25) NULL,";
            sqlCommand += "Location NVARCHAR(100) NULL,";

            sqlCommand += "CONSTRAINT PK_StorageLocations PRIMARY KEY (CustomerID, LocationID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // LocationName is unique per customer, so two locations cannot share a name.
                    sqlCommand = "CREATE UNIQUE INDEX UIDX_SL_LocationName ON [" + TableNamesEnum.StorageLocations.ToString() + "] (CustomerID, LocationName)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // This unique index covers nullable columns, and SQL Server treats NULLs as
                    // equal in it: two locations in country "X" with both PostalCode and Location
                    // NULL count as duplicates, and the second insert fails even under a different
                    // name.
                    sqlCommand = "CREATE UNIQUE INDEX UIDX_SL_Country_PC_Loation ON [" + TableNamesEnum.StorageLocations.ToString() + "] (CustomerID, Country, PostalCode, Location)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the store category table keyed by CustomerID, eBayUserID and CategoryID;
        /// ParentCategoryID has the same type as CategoryID, with no constraint tying the two.
        /// </summary>
        public bool CreateTable_StoreCategories(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.StoreCategories.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.StoreCategories.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "eBayUserID NVARCHAR(50) NOT NULL,";
            sqlCommand += "CategoryID BIGINT NOT NULL,";

            sqlCommand += "Name NVARCHAR(255) NULL,";
            // ORDER is a T-SQL reserved keyword, so the column is created as [Order], and every
            // statement that names it needs the brackets.
            sqlCommand += "[Order] INT NULL,";
            sqlCommand += "ParentCategoryID BIGINT NULL,";

            sqlCommand += "CONSTRAINT PK_StoreCategories PRIMARY KEY (CustomerID, eBayUserID, CategoryID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the supplier table, laid out like Consignors with an added ContactName;
        /// SupplierName is the only required column besides the key.
        /// </summary>
        public bool CreateTable_Suppliers(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Suppliers.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Suppliers.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "SupplierID BIGINT NOT NULL,";
            sqlCommand += "SupplierName NVARCHAR(100) NOT NULL,";
            sqlCommand += "ContactName NVARCHAR(100) NULL,";

            sqlCommand += "AddressLine1 NVARCHAR(100) NULL,";
            sqlCommand += "AddressLine2 NVARCHAR(100) NULL,";
            sqlCommand += "AddressLine3 NVARCHAR(100) NULL,";
            sqlCommand += "City NVARCHAR(100) NULL,";
            sqlCommand += "State NVARCHAR(100) NULL,";
            sqlCommand += "ZipCode NVARCHAR(100) NULL,";
            sqlCommand += "Country NVARCHAR(100) NULL,";
            sqlCommand += "Tel01 NVARCHAR(100) NULL,";
            sqlCommand += "Tel02 NVARCHAR(100) NULL,";
            sqlCommand += "Email01 NVARCHAR(100) NULL,";
            sqlCommand += "Email02 NVARCHAR(100) NULL,";
            sqlCommand += "WebPage NVARCHAR(100) NULL,";

            sqlCommand += "BTSupplierID BIGINT NULL,";

            sqlCommand += "Notes NVARCHAR(MAX) NULL,";
            sqlCommand += "CFNamesAndValues NVARCHAR(MAX) NULL,";

            sqlCommand += "CONSTRAINT PK_Suppliers PRIMARY KEY (CustomerID, SupplierID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the sale line table keyed by CustomerID and OrderLineItemID, then adds a unique
        /// index on ItemID with TransactionID and plain indexes on OrderID and ConsignorID. Among
        /// its DECIMAL columns only Variation_UnitCost is nullable; the rest are NOT NULL DEFAULT
        /// 0.
        /// </summary>
        public bool CreateTable_Transactions(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Transactions.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Transactions.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "OrderLineItemID NVARCHAR(50) NOT NULL,";
            sqlCommand += "ItemID NVARCHAR(25) NOT NULL,";
            sqlCommand += "TransactionID NVARCHAR(25) NOT NULL,";
            // OrderID is nullable, so a line may have no order id; it is indexed below for lookups
            // by order.
            sqlCommand += "OrderID NVARCHAR(50) NULL,";
            sqlCommand += "ActualHandlingCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "ActualShippingCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "AdjustmentAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "AmountPaid DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "BestOfferSale BIT NULL,";
            sqlCommand += "BuyerCheckoutMessage NVARCHAR(MAX) NULL,";
            sqlCommand += "BuyerGuaranteePrice DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "BuyerPaidStatus NVARCHAR(50) NULL,";
            sqlCommand += "ConvertedAdjustmentAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "ConvertedAmountPaid DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "ConvertedTransactionPrice DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "CreatedDate DATETIME NULL,";
            sqlCommand += "DepositType NVARCHAR(50) NULL,";
            sqlCommand += "FeedbackLeft BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "FeedbackLeft_CommentText NVARCHAR(MAX) NULL,";
            sqlCommand += "FeedbackLeft_CommentType NVARCHAR(50) NULL,";
            sqlCommand += "FeedbackReceived BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "FeedbackReceived_CommentText NVARCHAR(MAX) NULL,";
            sqlCommand += "FeedbackReceived_CommentType NVARCHAR(50) NULL,";
            sqlCommand += "TotaleBayFees DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "FinalValueFee DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "IntangibleItem BIT NULL,";
            sqlCommand += "InvoiceSentTime DATETIME NULL,";
            sqlCommand += "IsMultiLegShipping BIT NULL,";
            sqlCommand += "LCRP_ProStoresStoreName NVARCHAR(255) NULL,";
            sqlCommand += "LCRP_SellerThirdPartyUsername NVARCHAR(255) NULL,";
            sqlCommand += "PaisaPayID NVARCHAR(50) NULL,";
            sqlCommand += "PayPalEmailAddress NVARCHAR(255) NULL,";
            sqlCommand += "Platform NVARCHAR(50) NULL,";
            sqlCommand += "QuantityPurchased INT NULL,";
            sqlCommand += "RefundAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "SellerContactBuyerByEmail BIT NULL,";
            sqlCommand += "SellerPaidStatus NVARCHAR(50) NULL,";
            sqlCommand += "ShipmentTrackingDetails NVARCHAR(1024) NULL,";
            sqlCommand += "Status_BuyerSelectedShipping BIT NULL,";
            sqlCommand += "Status_CheckoutStatus NVARCHAR(50) NULL,";
            sqlCommand += "Status_CompleteStatus NVARCHAR(50) NULL,";
            sqlCommand += "Status_eBayPaymentStatus NVARCHAR(50) NULL,";
            sqlCommand += "Status_IntegratedMerchantCreditCardEnabled BIT NULL,";
            sqlCommand += "Status_LastTimeModified DATETIME NULL,";
            sqlCommand += "Status_PaymentHoldStatus NVARCHAR(50) NULL,";
            sqlCommand += "Status_PaymentMethodUsed NVARCHAR(50) NULL,";
            sqlCommand += "Taxes_TotalTaxAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "TotalPrice DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "TotalTransactionPrice DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "TransactionPrice DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "TransactionSiteID NVARCHAR(15) NULL,";
            sqlCommand += "UnpaidItem_Status NVARCHAR(50) NULL,";
            sqlCommand += "UnpaidItem_Type NVARCHAR(50) NULL,";
            sqlCommand += "Variation_Quantity INT NULL,";
            sqlCommand += "Variation_SKU NVARCHAR(255) NULL,";
            sqlCommand += "Variation_StartPrice DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "Variation_UnitCost DECIMAL(15,2) NULL,";
            sqlCommand += "Variation_UnitsAvailable INT NULL,";
            sqlCommand += "BTSaleID BIGINT NULL,";
            sqlCommand += "BuyerEmailAddress NVARCHAR(255) NULL,";

            sqlCommand += "ConsignorID BIGINT NULL,";
            sqlCommand += "ConsignorPolicyID BIGINT NULL,";
            sqlCommand += "ConsignorCommission DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "AmountPayableToConsignor DECIMAL(15,2) NOT NULL DEFAULT 0,";

            sqlCommand += "DisputeID NVARCHAR(25) NULL,";

            sqlCommand += "IsConsignorPaid BIT NULL,";

            sqlCommand += "Notes NVARCHAR(MAX) NULL,";

            sqlCommand += "InsuranceCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "InsuranceValue DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "ItemCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "ShippingCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "PaypalFees DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "AdjustmentCost DECIMAL(15,2) NOT NULL DEFAULT 0,";

            // ExchangeRate and ExchangeRate2 are FLOAT, an approximate type unlike the DECIMAL
            // amounts, so 0.1 is stored as the nearest binary value; both default to 1 when
            // omitted.
            sqlCommand += "ExchangeRate FLOAT NOT NULL DEFAULT 1,";
            sqlCommand += "ExchangeRate2 FLOAT NOT NULL DEFAULT 1,";
            sqlCommand += "SaleStatus NVARCHAR(50) NULL,";
            sqlCommand += "FolderID BIGINT NULL,";
            sqlCommand += "CFNamesAndValues NVARCHAR(MAX) NULL,";
            sqlCommand += "ListingSiteID NVARCHAR(15) NULL,";

            sqlCommand += "CMP_ShippingServiceCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "CMP_AdjustmentAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "CMP_SalesTaxAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "CMP_TotaleBayFees DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "CMP_FinalValueFee DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "CMP_PaypalFees DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "CMP_HandlingCostToSeller DECIMAL(15,2) NOT NULL DEFAULT 0,";
            sqlCommand += "CMP_ShippingCostToSeller DECIMAL(15,2) NOT NULL DEFAULT 0,";

            sqlCommand += "CONSTRAINT PK_Transactions PRIMARY KEY (CustomerID, OrderLineItemID)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // ItemID and TransactionID together must be unique per customer in addition to
                    // the OrderLineItemID key, so two rows with different OrderLineItemIDs but the
                    // same ItemID and TransactionID cannot both be stored.
                    sqlCommand = "CREATE UNIQUE INDEX UIDX_Transactions_ItemID_TransID ON [" + TableNamesEnum.Transactions.ToString() + "] (CustomerID, ItemID, TransactionID)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    // The OrderID and ConsignorID indexes are not unique, and rows with NULL in
                    // those columns are indexed too.
                    sqlCommand = "CREATE INDEX IDX_Transactions_OrderID ON [" + TableNamesEnum.Transactions.ToString() + "] (CustomerID, OrderID)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                    sqlCommand = "CREATE INDEX IDX_Transactions_ConsignorID ON [" + TableNamesEnum.Transactions.ToString() + "] (CustomerID, ConsignorID)";
                    cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();

                }
            }
            return true;
        }

        /// <summary>
        /// Creates the table of connected accounts keyed by CustomerID and AccountName, laid out
        /// like FacebookAccounts but with AccessTokenSecret in place of Expires; both token columns
        /// are required and capped at 4000 characters.
        /// </summary>
        public bool CreateTable_TwitterAccounts(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.TwitterAccounts.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.TwitterAccounts.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "AccountName NVARCHAR(50) NOT NULL,";

            sqlCommand += "AccessToken NVARCHAR(4000) NOT NULL,";
            sqlCommand += "AccessTokenSecret NVARCHAR(4000) NOT NULL,";

            sqlCommand += "CONSTRAINT PK_TwitterAccounts PRIMARY KEY (CustomerID, AccountName)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the user table keyed by CustomerID and UserName, so user names are unique per
        /// customer and capped at 12 characters. IsAdmin and IsDisabled must be given, and
        /// Permissions is a BIGINT defaulting to 0.
        /// </summary>
        public bool CreateTable_Users(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Users.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Users.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "UserName NVARCHAR(12) NOT NULL,";

            sqlCommand += "Password NVARCHAR(20) NOT NULL,";
            sqlCommand += "EmailAddress NVARCHAR(255) NULL,";
            sqlCommand += "IsAdmin BIT NOT NULL,";
            sqlCommand += "IsDisabled BIT NOT NULL,";
            sqlCommand += "Permissions BIGINT NOT NULL DEFAULT 0,";
            sqlCommand += "DefaultSiteID NVARCHAR(15) NULL,";
            sqlCommand += "CreationDateTime DATETIME NULL,";
            sqlCommand += "LastLoginDateTime DATETIME NULL,";

            sqlCommand += "CONSTRAINT PK_Users PRIMARY KEY (CustomerID, UserName)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the view column table whose five-part key lets a column name appear once per
        /// table within one view; DisplayIndex and ExportAsColumnName are optional and the three
        /// flags default to 0.
        /// </summary>
        public bool CreateTable_ViewColumns(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.ViewColumns.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.ViewColumns.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ViewType NVARCHAR(50) NOT NULL,";
            sqlCommand += "ViewName NVARCHAR(100) NOT NULL,";
            sqlCommand += "TableName NVARCHAR(100) NOT NULL,";
            sqlCommand += "ColumnName NVARCHAR(100) NOT NULL,";

            sqlCommand += "DisplayIndex INT NULL,";
            sqlCommand += "ExportAsColumnName NVARCHAR(100) NULL,";
            sqlCommand += "IsCustomField BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "IsHidden BIT NOT NULL DEFAULT 'false',";
            sqlCommand += "IsEditableInGrid BIT NOT NULL DEFAULT 'false',";

            sqlCommand += "CONSTRAINT PK_ViewColumns PRIMARY KEY (CustomerID, ViewType, ViewName, TableName, ColumnName)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the view table keyed by CustomerID, ViewType and ViewName, so a view name is
        /// unique per customer within each type; CreatedBy is 12 characters wide, the same as
        /// Users.UserName.
        /// </summary>
        public bool CreateTable_Views(string[] tableNames)
        {
            // Check if already exists
            if (DoesTableExist(TableNamesEnum.Views.ToString(), tableNames))
                return true;
            string sqlCommand;

            sqlCommand = "CREATE TABLE " + TableNamesEnum.Views.ToString() + "(";
            sqlCommand += "CustomerID BIGINT NOT NULL,";
            sqlCommand += "ViewType NVARCHAR(50) NOT NULL,";
            sqlCommand += "ViewName NVARCHAR(100) NOT NULL,";
            sqlCommand += "IsSystem BIT NOT NULL,";
            sqlCommand += "IsPublic BIT NOT NULL,";
            sqlCommand += "CreatedBy NVARCHAR(12) NULL,";

            sqlCommand += "CONSTRAINT PK_Views PRIMARY KEY (CustomerID, ViewType, ViewName)";
            sqlCommand += ")";

            using (SqlConnection conn = (SqlConnection)GetConnection(true))
            {
                {
                    SqlCommand cmd = new SqlCommand(sqlCommand, conn);
                    cmd.ExecuteNonQuery();
                }
            }
            return true;
        }
    }
}
