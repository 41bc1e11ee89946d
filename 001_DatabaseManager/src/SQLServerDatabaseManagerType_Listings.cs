/*
 * Creates the listing, template, variation, picture, product, order, message and performance
 * tables in SQL Server, each through its own method that can be called again without error once
 * the table exists. Every method first passes its table name and the caller's tableNames array to
 * DoesTableExist and returns true at once on a match. Otherwise it builds a CREATE TABLE statement
 * by string concatenation, runs it on a connection from GetConnection(true), and then runs any
 * secondary index statements in order. No statement declares a foreign key, so the methods can be
 * called in any order. A failing statement surfaces as an exception, so the returned bool is true
 * on every path that completes.
 */
using Common;
using DataObject;
using GlobalData;
using ShopifyShared;

namespace DatabaseManager
{
    public partial class SQLServerDatabaseManagerType : BaseSQLServerDatabaseManagerType
    {
        #region Create Tables

        /// <summary>
        /// Create table ListingItemSpecifics
        /// </summary>
        public bool CreateTable_ListingItemSpecifics(string[] tableNames)
        {
            // When DoesTableExist reports the name as present, the method returns without touching
            // the database, and the existing table's columns are not compared against the layout
            // below, so a table created earlier with fewer columns is left as it is.
            if (DoesTableExist(Common.TableNamesEnum.ListingItemSpecifics.ToString(), tableNames)) return true;

            // The table name is the enum member's identifier text from ToString, so renaming the
            // member changes the table this statement creates. Each column clause ends in a comma
            // so that the constraint clause can follow and the closing parenthesis completes the
            // statement.
            var exec = "CREATE TABLE " + Common.TableNamesEnum.ListingItemSpecifics.ToString() + "(";
            exec += "ListingID BIGINT NOT NULL,";
            exec += "Name NVARCHAR(50) NOT NULL,";
            exec += "Value NVARCHAR(255) NOT NULL,";
            exec += "Source NVARCHAR(255) NULL,";
            exec += "IsUsedByVariations BIT NOT NULL,";
            // All three key columns are NOT NULL, as a primary key requires. One listing may hold
            // the same Name with different Values as separate rows, but an exact repeat of
            // (ListingID, Name, Value) is rejected. The key is at most 8 + 2×50 + 2×255 = 618
            // bytes wide.
            exec += "CONSTRAINT PK_ListingItemSpecifics PRIMARY KEY (ListingID, Name, Value)";
            exec += ")";

            // The using block disposes the connection after both statements, including when the
            // second one throws. ExecuteNonQuery needs an open connection, so these commands
            // depend on GetConnection returning one that is already open.
            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();

                // The key leads with ListingID, so a lookup by Name alone cannot seek on it; this
                // index serves that case. The table name here is a literal and has to match the
                // enum member's text used in the CREATE TABLE above.
                exec = "CREATE INDEX IDX_ListingItemSpecifics_Name on ListingItemSpecifics(Name)";
                // If this statement throws, the table from the first statement already exists, so
                // a later call whose tableNames includes it returns early and does not try the
                // index again.
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            return true;
        }


        /// <summary>
        /// Create table ListingTemplateItemSpecifics
        /// </summary>
        public bool CreateTable_ListingTemplateItemSpecifics(string[] tableNames)
        {
            // Same layout as the listing version, but keyed by ListingTemplateID, and no index on
            // Name is created afterwards.
            if (DoesTableExist(Common.TableNamesEnum.ListingTemplateItemSpecifics.ToString(), tableNames)) return true;

            var exec = "CREATE TABLE " + Common.TableNamesEnum.ListingTemplateItemSpecifics.ToString() + "(";
            exec += "ListingTemplateID BIGINT NOT NULL,";
            exec += "Name NVARCHAR(50) NOT NULL,";
            exec += "Value NVARCHAR(255) NOT NULL,";
            exec += "Source NVARCHAR(255) NULL,";
            exec += "IsUsedByVariations BIT NOT NULL,";
            // As in the listing table, a template can carry several Values for one Name, while an
            // exact (ListingTemplateID, Name, Value) repeat is rejected.
            exec += "CONSTRAINT PK_ListingTemplateItemSpecifics PRIMARY KEY (ListingTemplateID, Name, Value)";
            exec += ")";

            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            return true;
        }


        /// <summary>
        /// Create table ListingRules
        /// </summary>
        public bool CreateTable_ListingRules(string[] tableNames)
        {
            if (DoesTableExist(Common.TableNamesEnum.ListingRules.ToString(), tableNames)) return true;

            var exec = "CREATE TABLE " + Common.TableNamesEnum.ListingRules.ToString() + "(";
            exec += "ListingID BIGINT NOT NULL,";
            exec += "RuleID BIGINT NOT NULL,";
            exec += "ExecutionTime DATETIME NULL,";
            exec += "eBayItemID NVARCHAR(20) NULL,";
            exec += "ExecutionStatus NVARCHAR(MAX) NULL,";
            // The key is ListingID alone, so a listing holds at most one row and therefore one
            // RuleID; giving a listing a different rule means updating its row, since a second
            // insert violates the key.
            exec += "CONSTRAINT PK_ListingRules PRIMARY KEY (ListingID)";
            exec += ")";

            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
                // RuleID is not part of the key, so this index is what lets queries find all
                // listings for one rule without a full scan.
                exec = "CREATE INDEX IDX_ListingRules_RuleID ON [ListingRules] (RuleID)";
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            return true;
        }

        /// <summary>
        /// Create table ListingsWithAutoListRule
        /// </summary>
        public bool CreateTable_ListingsWithAutoListRule(string[] tableNames)
        {
            if (DoesTableExist(Common.TableNamesEnum.ListingsWithAutoListRule.ToString(), tableNames)) return true;

            var exec = "CREATE TABLE " + Common.TableNamesEnum.ListingsWithAutoListRule.ToString() + "(";
            exec += "ListingID BIGINT NOT NULL,";
            exec += "RuleID BIGINT NOT NULL,";
            // The two LastSuccessful columns are nullable and stay null until a value is written
            // for them.
            exec += "LastSuccessfulListingIDCreated BIGINT NULL,";
            exec += "LastSuccessfulListingIDCreatedOn DATETIME NULL,";
            exec += "LastDateOfExecution DATETIME NULL,";
            exec += "LastSubmissionError NVARCHAR(MAX) NULL,";
            // DateCreated is NOT NULL with no default, so every insert has to supply it.
            exec += "DateCreated DATETIME NOT NULL,";
            // One row per listing: a listing can be attached to only one auto-list rule at a time
            // in this table.
            exec += "CONSTRAINT PK_ListingsWithAutoListRule PRIMARY KEY (ListingID)";
            exec += ")";

            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
                // Indexes RuleID for the same reason as in ListingRules: the key covers only
                // ListingID.
                exec = "CREATE INDEX IDX_ListingsWithAutoListRule_RuleID ON [ListingsWithAutoListRule] (RuleID)";
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            return true;
        }

        /// <summary>
        /// Create table ListingTemplatesWithAutoListRule
        /// </summary>
        public bool CreateTable_ListingTemplatesWithAutoListRule(string[] tableNames)
        {
            // Mirrors ListingsWithAutoListRule, with ListingTemplateID taking the place of
            // ListingID in both the column list and the key.
            if (DoesTableExist(Common.TableNamesEnum.ListingTemplatesWithAutoListRule.ToString(), tableNames)) return true;

            var exec = "CREATE TABLE " + Common.TableNamesEnum.ListingTemplatesWithAutoListRule.ToString() + "(";
            exec += "ListingTemplateID BIGINT NOT NULL,";
            exec += "RuleID BIGINT NOT NULL,";
            exec += "LastSuccessfulListingIDCreated BIGINT NULL,";
            exec += "LastSuccessfulListingIDCreatedOn DATETIME NULL,";
            exec += "LastDateOfExecution DATETIME NULL,";
            exec += "LastSubmissionError NVARCHAR(MAX) NULL,";
            exec += "DateCreated DATETIME NOT NULL,";
            // One row per template, so each template has at most one auto-list rule recorded here.
            exec += "CONSTRAINT PK_ListingTemplatesWithAutoListRule PRIMARY KEY (ListingTemplateID)";
            exec += ")";

            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
                exec = "CREATE INDEX IDX_ListingTemplatesWithAutoListRule_RuleID ON [ListingTemplatesWithAutoListRule] (RuleID)";
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            return true;
        }

        /// <summary>
        /// Create table ListingsPosted
        /// </summary>
        public bool CreateTable_ListingsPosted(string[] tableNames)
        {
            if (DoesTableExist(Common.TableNamesEnum.ListingsPosted.ToString(), tableNames)) return true;

            var exec = "CREATE TABLE " + Common.TableNamesEnum.ListingsPosted.ToString() + "(";
            exec += "ListingID BIGINT NOT NULL,";
            exec += "AccountName NVARCHAR(50) NOT NULL,";
            exec += "DatePosted DATETIME NOT NULL,";
            // PostID is NOT NULL, so a row can only be written once the post has produced an
            // identifier.
            exec += "PostID NVARCHAR(250) NOT NULL,";
            // The composite key allows one row per listing per account: listing 42 posted to two
            // accounts gives two rows, while posting it to the same account again has to update
            // the existing row instead of inserting.
            exec += "CONSTRAINT PK_ListingsPosted PRIMARY KEY (ListingID, AccountName)";
            exec += ")";

            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            return true;
        }


        /// <summary>
        /// Create table ListingsTweeted
        /// </summary>
        public bool CreateTable_ListingsTweeted(string[] tableNames)
        {
            if (DoesTableExist(Common.TableNamesEnum.ListingsTweeted.ToString(), tableNames)) return true;

            var exec = "CREATE TABLE " + Common.TableNamesEnum.ListingsTweeted.ToString() + "(";
            exec += "ListingID BIGINT NOT NULL,";
            exec += "AccountName NVARCHAR(50) NOT NULL,";
            exec += "DateTweeted DATETIME NOT NULL,";
            exec += "TweetID NVARCHAR(250) NOT NULL,";
            // Same per-account rule as ListingsPosted: one row for each (ListingID, AccountName)
            // pair.
            exec += "CONSTRAINT PK_ListingsTweeted PRIMARY KEY (ListingID, AccountName)";
            exec += ")";

            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            return true;
        }


        /// <summary>
        /// Create table ListingVariationPictures
        /// </summary>
        public bool CreateTable_ListingVariationPictures(string[] tableNames)
        {
            if (DoesTableExist(Common.TableNamesEnum.ListingVariationPictures.ToString(), tableNames)) return true;

            var exec = "CREATE TABLE " + Common.TableNamesEnum.ListingVariationPictures.ToString() + "(";
            exec += "ListingID BIGINT NOT NULL,";
            exec += "VariationSpecificValue NVARCHAR(255) NOT NULL,";
            exec += "PictureID BIGINT NOT NULL,";
            // The key lets one picture be linked to several variation values of a listing and one
            // value to several pictures, but never repeats a triple. Its width is 8 + 2×255 + 8 =
            // 526 bytes.
            exec += "CONSTRAINT PK_ListingVariationPictures PRIMARY KEY (ListingID, VariationSpecificValue, PictureID)";
            exec += ")";

            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            return true;
        }

        /// <summary>
        /// Create table ListingTemplateVariationPictures
        /// </summary>
        public bool CreateTable_ListingTemplateVariationPictures(string[] tableNames)
        {
            if (DoesTableExist(Common.TableNamesEnum.ListingTemplateVariationPictures.ToString(), tableNames)) return true;

            var exec = "CREATE TABLE " + Common.TableNamesEnum.ListingTemplateVariationPictures.ToString() + "(";
            exec += "ListingTemplateID BIGINT NOT NULL,";
            exec += "VariationSpecificValue NVARCHAR(255) NOT NULL,";
            exec += "PictureID BIGINT NOT NULL,";
            // Same structure as ListingVariationPictures, keyed by ListingTemplateID.
            exec += "CONSTRAINT PK_ListingTemplateVariationPictures PRIMARY KEY (ListingTemplateID, VariationSpecificValue, PictureID)";
            exec += ")";

            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            return true;
        }

        /// <summary>
        /// Create table ListingVariations
        /// </summary>
        public bool CreateTable_ListingVariations(string[] tableNames)
        {
            if (DoesTableExist(Common.TableNamesEnum.ListingVariations.ToString(), tableNames)) return true;

            var exec = "CREATE TABLE " + Common.TableNamesEnum.ListingVariations.ToString() + "(";
            // IDENTITY without arguments seeds at 1 and steps by 1, so the server assigns
            // VariationID and inserts leave this column out.
            exec += "VariationID BIGINT NOT NULL IDENTITY,";
            exec += "ListingID BIGINT NOT NULL,";
            exec += "SKU NVARCHAR(255) NULL,";
            // DECIMAL(15,2) holds 13 integer digits and 2 decimals; a value such as 19.999 is
            // stored rounded to 20.00.
            exec += "StartPrice DECIMAL(15,2) NULL,";
            exec += "Quantity INT NULL,";
            exec += "VariationSpecifics NVARCHAR(MAX) NULL,";
            // The default applies only when an insert omits the column; an insert that passes NULL
            // explicitly leaves QuantitySold null, since the column allows it.
            exec += "QuantitySold INT NULL DEFAULT 0,";
            exec += "UnitCost DECIMAL(15,2) NULL,";
            exec += "UnitsAvailable INT NULL,";
            exec += "UPC NVARCHAR(15) NULL,";
            exec += "ISBN NVARCHAR(15) NULL,";
            exec += "EAN NVARCHAR(50) NULL,";
            exec += "MPN NVARCHAR(255) NULL,";
            exec += "MadeForOutletComparisonPrice DECIMAL(15,2) NULL,";
            exec += "MinimumAdvertisedPrice DECIMAL(15,2) NULL,";
            exec += "MinimumAdvertisedPriceExposure NVARCHAR(25) NULL,";
            exec += "OriginalRetailPrice DECIMAL(15,2) NULL,";
            exec += "PricingTreatment NVARCHAR(25) NULL,";
            // SoldOffeBay and SoldOneBay are NOT NULL with no default, so every insert must give
            // both of them a value.
            exec += "SoldOffeBay BIT NOT NULL,";
            exec += "SoldOneBay BIT NOT NULL,";
            // The string '0' is converted to the decimal 0.00, so an insert that omits
            // MaxRecordedPrice still satisfies NOT NULL.
            exec += "MaxRecordedPrice DECIMAL(15,2) NOT NULL DEFAULT '0',";
            exec += "ShopifyVariantID BIGINT NULL,";
            // The key is the generated VariationID only; nothing here stops two rows for the same
            // listing from having the same SKU or VariationSpecifics.
            exec += "CONSTRAINT PK_ListingVariations PRIMARY KEY (VariationID)";
            exec += ")";

            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();

                // ListingID is not in the key, so this index serves fetching all variations of one
                // listing.
                exec = "CREATE INDEX IDX_ListingVariations_ListingID ON [ListingVariations] (ListingID)";
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();

                // The index is not unique, so repeated SKUs and any number of null SKUs are
                // allowed.
                exec = "CREATE INDEX IDX_ListingVariations_SKU ON [ListingVariations] (SKU)";
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            return true;
        }

        /// <summary>
        /// Create table ListingTemplateVariations
        /// </summary>
        public bool CreateTable_ListingTemplateVariations(string[] tableNames)
        {
            if (DoesTableExist(Common.TableNamesEnum.ListingTemplateVariations.ToString(), tableNames)) return true;

            var exec = "CREATE TABLE " + Common.TableNamesEnum.ListingTemplateVariations.ToString() + "(";
            // Compared with ListingVariations, this layout has no QuantitySold, sale flags, outlet
            // or advertised-price columns, or ShopifyVariantID; its VariationID values come from a
            // separate identity sequence.
            exec += "VariationID BIGINT NOT NULL IDENTITY,";
            exec += "ListingTemplateID BIGINT NOT NULL,";
            exec += "SKU NVARCHAR(255) NULL,";
            exec += "StartPrice DECIMAL(15,2) NULL,";
            exec += "Quantity INT NULL,";
            exec += "VariationSpecifics NVARCHAR(MAX) NULL,";
            exec += "UnitCost DECIMAL(15,2) NULL,";
            exec += "UnitsAvailable INT NULL,";
            exec += "UPC NVARCHAR(15) NULL,";
            exec += "ISBN NVARCHAR(15) NULL,";
            exec += "EAN NVARCHAR(50) NULL,";
            exec += "MPN NVARCHAR(255) NULL,";
            // As in ListingVariations, the '0' default converts to 0.00 and keeps the NOT NULL
            // column filled when it is omitted.
            exec += "MaxRecordedPrice DECIMAL(15,2) NOT NULL DEFAULT '0',";
            exec += "OriginalRetailPrice DECIMAL(15,2) NULL,";
            exec += "CONSTRAINT PK_ListingTemplateVariations PRIMARY KEY (VariationID)";
            exec += ")";

            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();

                // Indexes the parent template ID, which is not part of the key, for fetching a
                // template's variations.
                exec = "CREATE INDEX IDX_ListingTemplateVariations_ListingTemplateID ON [ListingTemplateVariations] (ListingTemplateID)";
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();

                exec = "CREATE INDEX IDX_ListingTemplateVariations_SKU ON [ListingTemplateVariations] (SKU)";
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            return true;
        }

        /// <summary>
        /// Create table Messages
        /// </summary>
        public bool CreateTable_Messages(string[] tableNames)
        {
            if (DoesTableExist(Common.TableNamesEnum.Messages.ToString(), tableNames)) return true;

            var exec = "CREATE TABLE " + Common.TableNamesEnum.Messages.ToString() + "(";
            // MessageID is generated by the server, starting at 1 and rising by 1.
            exec += "MessageID BIGINT NOT NULL IDENTITY,";
            exec += "MessageType NVARCHAR(15) NOT NULL,";
            // MessageText is capped at 255 characters and required, while longer detail fits into
            // the NVARCHAR(MAX) TechMessage and InputData columns; under default settings SQL
            // Server rejects a longer MessageText with a truncation error.
            exec += "MessageText NVARCHAR(255) NOT NULL,";
            exec += "MessageSource NVARCHAR(25) NULL,";
            exec += "TechMessage NVARCHAR(MAX) NULL,";
            exec += "InputData NVARCHAR(MAX) NULL,";
            // CreationDate has no default, so each insert must pass it.
            exec += "CreationDate DATETIME NOT NULL,";
            exec += "CONSTRAINT PK_Messages PRIMARY KEY (MessageID)";
            exec += ")";

            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            return true;
        }

        /// <summary>
        /// Create table Orders
        /// </summary>
        public bool CreateTable_Orders(string[] tableNames)
        {
            if (DoesTableExist(Common.TableNamesEnum.Orders.ToString(), tableNames)) return true;

            var exec = "CREATE TABLE " + Common.TableNamesEnum.Orders.ToString() + "(";
            // OrderID is a caller-supplied string key of up to 50 characters, not an identity, so
            // inserting an order whose ID already exists violates PK_Orders.
            exec += "OrderID NVARCHAR(50) NOT NULL,";
            exec += "SellerUserID NVARCHAR(50) NOT NULL,";
            exec += "SiteID NVARCHAR(15) NOT NULL,";
            // The money columns declared NOT NULL DEFAULT 0 read as 0 rather than null when an
            // insert omits them, so sums over them need no null handling.
            exec += "ActualHandlingCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "ActualShippingCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "AdjustmentAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "AmountPaid DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "AmountSaved DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "BuyerCheckoutMessage NVARCHAR(MAX) NULL,";
            exec += "BuyerUserID NVARCHAR(50) NULL,";
            exec += "CheckoutStatus_eBayPaymentStatus NVARCHAR(50) NULL,";
            exec += "CheckoutStatus_IntegratedMerchantCreditCardEnabled BIT NULL,";
            exec += "CheckoutStatus_LastModifiedTime DATETIME NULL,";
            exec += "CheckoutStatus_PaymentMethod NVARCHAR(50) NULL,";
            exec += "CheckoutStatus_Status NVARCHAR(25) NULL,";
            exec += "CreatedTime DATETIME NULL,";
            exec += "CreatingUserRole NVARCHAR(25) NULL,";
            exec += "IntegratedMerchantCreditCardEnabled BIT NULL,";
            exec += "IsMultiLegShipping BIT NULL,";
            exec += "ML_ShippingService NVARCHAR(50) NULL,";
            exec += "ML_TotalShippingCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "ML_ShippingTimeMax INT NULL,";
            exec += "ML_ShippingTimeMin INT NULL,";
            exec += "ML_ShipToAddressID NVARCHAR(50) NULL,";
            exec += "OrderStatus NVARCHAR(25) NULL,";
            exec += "PaidTime DATETIME NULL,";
            exec += "PaymentHoldDetails_ExpectedReleaseDate DATETIME NULL,";
            exec += "PaymentHoldDetails_NumOfReqSellerActions INT NULL,";
            exec += "PaymentHoldDetails_RequiredSellerActions NVARCHAR(MAX) NULL,";
            exec += "PaymentHoldStatus NVARCHAR(50) NULL,";
            exec += "PaymentMethods NVARCHAR(MAX) NULL,";
            exec += "RefundAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "RefundStatus NVARCHAR(50) NULL,";
            exec += "ShippedTime DATETIME NULL,";
            // ShippingAddressID and BillingAddressID are plain nullable numbers; no foreign key
            // ties them to another table.
            exec += "ShippingAddressID BIGINT NULL,";
            exec += "BillingAddressID BIGINT NULL,";
            exec += "ShippingServiceSelected NVARCHAR(255) NULL,";
            exec += "ShippingServiceCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "Subtotal DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "Total DECIMAL(15,2) NOT NULL DEFAULT 0,";
            // DECIMAL(5,2) allows at most 999.99; a rate of 8.875 is stored as 8.88.
            exec += "SalesTaxPercent DECIMAL(5,2) NOT NULL DEFAULT 0,";
            exec += "SalesTaxState NVARCHAR(25) NULL,";
            // The string 'false' converts to the bit value 0, which is how every BIT default in
            // this file is written.
            exec += "ShippingIncludedInTax BIT NOT NULL DEFAULT 'false',";
            exec += "SalesTaxAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "PaymentTotals_Amount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "PaymentTotals_FeeOrCreditAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "RefundTotals_Amount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "RefundTotals_FeeOrCreditAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "Currency NVARCHAR(25) NULL,";
            exec += "IsPureBTImported BIT NOT NULL DEFAULT 'false',";
            exec += "IsPaid BIT NOT NULL DEFAULT 'false',";
            exec += "IsShipped BIT NOT NULL DEFAULT 'false',";
            exec += "IsArchived BIT NOT NULL DEFAULT 'false',";
            exec += "IsReimbursed BIT NOT NULL DEFAULT 'false',";
            exec += "ListingSiteID NVARCHAR(15) NULL,";
            exec += "ExternalTransactionIDs NVARCHAR(255) NULL,";
            exec += "DateLastRefreshed DATETIME NULL,";
            exec += "CancelStatus NVARCHAR(50) NULL,";
            // The doubled space before BIGINT is ordinary whitespace to SQL Server and does not
            // change the column.
            exec += "SellingManagerSalesRecordNumber  BIGINT NULL,";

            // The constraint clause follows the last column's trailing comma, closing the column
            // list correctly.
            exec += "CONSTRAINT PK_Orders PRIMARY KEY (OrderID)";
            exec += ")";

            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            return true;
        }

        /// <summary>
        /// Create table PerformanceData
        /// </summary>
        public bool CreateTable_PerformanceData(string[] tableNames)
        {
            if (DoesTableExist(Common.TableNamesEnum.PerformanceData.ToString(), tableNames)) return true;

            var exec = "CREATE TABLE " + Common.TableNamesEnum.PerformanceData.ToString() + "(";
            // PerformanceDataID is server-generated; ReferenceID, EntityType and EntityName are
            // all required on insert.
            exec += "PerformanceDataID BIGINT NOT NULL IDENTITY,";
            exec += "ReferenceID NVARCHAR(64) NOT NULL,";
            exec += "EntityType NVARCHAR(25) NOT NULL,";
            exec += "EntityName NVARCHAR(50) NOT NULL,";
            exec += "TotalNumInvocations INT NOT NULL,";
            // DECIMAL(19) has scale 0, so it holds whole numbers of up to 19 digits; a fractional
            // total such as 12.6 ms is stored as 13.
            exec += "TotalExecutionTimeInMS DECIMAL(19) NOT NULL,";
            exec += "StartTime DATETIME NOT NULL,";
            exec += "Input NVARCHAR(MAX) NULL,";

            exec += "CONSTRAINT PK_PerformanceData PRIMARY KEY (PerformanceDataID)";
            exec += ")";

            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            return true;
        }

        /// <summary>
        /// Create table Pictures
        /// </summary>
        public bool CreateTable_Pictures(string[] tableNames)
        {
            if (DoesTableExist(Common.TableNamesEnum.Pictures.ToString(), tableNames)) return true;

            var exec = "CREATE TABLE " + Common.TableNamesEnum.Pictures.ToString() + "(";
            // PictureID is generated by the server and is the value referenced by ProductPictures
            // and the variation picture tables.
            exec += "PictureID BIGINT NOT NULL IDENTITY,";
            exec += "LocalComputerName NVARCHAR(255) NULL,";
            exec += "LocalPath NVARCHAR(255) NULL,";
            exec += "UploadedPath NVARCHAR(4000) NULL,";
            exec += "eBayUploadedPath NVARCHAR(4000) NULL,";
            exec += "PictureSource NVARCHAR(255) NULL,";
            exec += "UseByDate DATETIME NULL,";
            exec += "DateUploaded DATETIME NULL,";
            exec += "CreationDate DATETIME NULL,";
            exec += "LastModificationDate DATETIME NULL,";
            exec += "Title NVARCHAR(255) NULL,";
            // ReUploadNeeded defaults to 0 when omitted.
            exec += "ReUploadNeeded BIT NOT NULL DEFAULT 'false',";
            exec += "LocalImageWidth INT NULL,";
            exec += "LocalImageHeight INT NULL,";
            exec += "PictureLastModifiedOn DATETIME NULL,";
            // DECIMAL(6,2) allows upload times up to 9999.99 seconds.
            exec += "UploadTimeInSecs DECIMAL(6,2) NULL,";
            exec += "UploadErrorMessage NVARCHAR(MAX) NULL,";
            exec += "CONSTRAINT PK_Pictures PRIMARY KEY (PictureID)";
            exec += ")";

            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
                // Indexes UploadedPath so a picture can be looked up by its uploaded location.
                exec = "CREATE INDEX IDX_Pictures_UP ON [Pictures] (UploadedPath)";
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }
            // The LocalPath index runs on a second connection opened after the first block has
            // disposed its own; it is reached only if the table and the UploadedPath index were
            // both created without an exception.
            exec = "CREATE INDEX IDX_Pictures_LP ON [Pictures] (LocalPath)";
            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            return true;
        }

        /// <summary>
        /// Create table ProductPictures
        /// </summary>
        public bool CreateTable_ProductPictures(string[] tableNames)
        {
            if (DoesTableExist(Common.TableNamesEnum.ProductPictures.ToString(), tableNames)) return true;

            var exec = "CREATE TABLE " + Common.TableNamesEnum.ProductPictures.ToString() + "(";
            exec += "ProductID BIGINT NOT NULL,";
            exec += "PictureID BIGINT NOT NULL,";
            // Sno defaults to 0 when an insert omits it.
            exec += "Sno BIGINT NOT NULL DEFAULT 0,";
            // The key allows each picture to be attached to a given product only once, while the
            // same picture may belong to several products.
            exec += "CONSTRAINT PK_ProductPictures PRIMARY KEY (ProductID, PictureID)";
            exec += ")";

            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
                // The unique index forbids two rows for one product with the same Sno: attaching
                // two pictures to product 7 without setting Sno gives both the default 0, so the
                // second insert fails. Unlike the other index statements here, the table name
                // comes from the enum, so it follows a rename of the member.
                exec = "CREATE UNIQUE INDEX UIDX_PP_PIDSNO ON [" + Common.TableNamesEnum.ProductPictures.ToString() + "] (ProductID, Sno)";
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            return true;
        }

        /// <summary>
        /// Create table Products
        /// </summary>
        public bool CreateTable_Products(string[] tableNames)
        {
            if (DoesTableExist(Common.TableNamesEnum.Products.ToString(), tableNames)) return true;

            var exec = "CREATE TABLE " + Common.TableNamesEnum.Products.ToString() + "(";
            // ProductID is server-generated, starting at 1.
            exec += "ProductID BIGINT NOT NULL IDENTITY,";
            // RevisedIntoProductID, RevisedFromProductID and MergedIntoProductID hold other
            // product IDs, but no foreign key is declared, so the database does not check that
            // they point at existing rows.
            exec += "RevisedIntoProductID BIGINT NULL,";
            exec += "RevisedFromProductID BIGINT NULL,";
            exec += "MergedIntoProductID BIGINT NULL,";
            // Title is the only text column that must be supplied; the other descriptive columns
            // accept null.
            exec += "Title NVARCHAR(255) NOT NULL,";
            exec += "SubTitle NVARCHAR(255) NULL,";
            exec += "ConditionDescription NVARCHAR(MAX) NULL,";
            exec += "LotSize INT NULL,";
            exec += "MeasurementSystem NVARCHAR(10) NULL,";
            exec += "PackageLength DECIMAL(15,2) NULL,";
            exec += "PackageWidth DECIMAL(15,2) NULL,";
            exec += "PackageHeight DECIMAL(15,2) NULL,";
            exec += "WeightMajor DECIMAL(15,2) NULL,";
            exec += "WeightMinor DECIMAL(15,2) NULL,";
            exec += "MetricPackageLength DECIMAL(15,2) NULL,";
            exec += "MetricPackageWidth DECIMAL(15,2) NULL,";
            exec += "MetricPackageHeight DECIMAL(15,2) NULL,";
            exec += "MetricWeightMajor DECIMAL(15,2) NULL,";
            exec += "MetricWeightMinor DECIMAL(15,2) NULL,";
            exec += "UPC NVARCHAR(30) NULL,";
            exec += "ISBN NVARCHAR(15) NULL,";
            exec += "ISBN_13 NVARCHAR(15) NULL,";
            exec += "EAN NVARCHAR(50) NULL,";
            exec += "Brand NVARCHAR(255) NULL,";
            exec += "MPN NVARCHAR(255) NULL,";
            exec += "eBayProductReferenceID NVARCHAR(50) NULL,";
            exec += "eBayProductID NVARCHAR(255) NULL,";
            exec += "eBayProductDetailsURL NVARCHAR(255) NULL,";
            exec += "TrackInventory BIT NOT NULL DEFAULT 'false',";
            exec += "SKU NVARCHAR(50) NULL,";
            // OpeningQty, AverageUnitCost and the Total counters that follow are NOT NULL with
            // default 0, so a newly inserted product reads zero for all of them until they are
            // updated.
            exec += "OpeningQty INT NOT NULL DEFAULT 0,";
            exec += "AverageUnitCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "TotalQtyInwards DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "TotalQtySold DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "TotalQtySoldAndShipped DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "TotalQtyShippedReturned DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "TotalQtyInStock DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "TotalQtyScheduled DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "TotalQtyActive DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "TotalQtyToShip DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "TotalQtyAvailableToList DECIMAL(15,2) NOT NULL DEFAULT 0,";
            exec += "NumListings INT NOT NULL DEFAULT 0,";
            // InventoryCountsUpdatedOn stays null until a value is written for it.
            exec += "InventoryCountsUpdatedOn DATETIME NULL,";
            exec += "IsObsolete BIT NOT NULL DEFAULT 'false',";
            exec += "ConsignorID BIGINT NULL,";
            exec += "ConsignorPolicyID BIGINT NULL,";
            exec += "FolderID BIGINT NULL,";
            exec += "AdTemplateID BIGINT NULL,";
            exec += "CISNameValueGroupID BIGINT NULL,";
            exec += "CFNamesAndValues NVARCHAR(MAX) NULL,";
            exec += "StorageLocationBin NVARCHAR(25) NULL,";
            // InventoryID is NOT NULL with default 0 and is indexed below, so rows that never set
            // it share the value 0 in that index.
            exec += "InventoryID BIGINT NOT NULL DEFAULT 0,";
            exec += "ASIN NVARCHAR(25) NULL,";
            exec += "Mfg NVARCHAR(100) NULL,";
            exec += "AmznTitle NVARCHAR(255) NULL,";
            exec += "AmznDescription NVARCHAR(2000) NULL,";
            exec += "Bullet1 NVARCHAR(100) NULL,";
            exec += "Bullet2 NVARCHAR(100) NULL,";
            exec += "Bullet3 NVARCHAR(100) NULL,";
            exec += "Bullet4 NVARCHAR(100) NULL,";
            exec += "Bullet5 NVARCHAR(100) NULL,";
            exec += "Platinum1 NVARCHAR(100) NULL,";
            exec += "Platinum2 NVARCHAR(100) NULL,";
            exec += "Platinum3 NVARCHAR(100) NULL,";
            exec += "Platinum4 NVARCHAR(100) NULL,";
            exec += "Platinum5 NVARCHAR(100) NULL,";
            exec += "Keyword1 NVARCHAR(100) NULL,";
            exec += "Keyword2 NVARCHAR(100) NULL,";
            exec += "Keyword3 NVARCHAR(100) NULL,";
            exec += "Keyword4 NVARCHAR(100) NULL,";
            exec += "Keyword5 NVARCHAR(100) NULL,";
            exec += "GenericKeywords NVARCHAR(1000) NULL,";
            exec += "Tags NVARCHAR(255) NULL,";
            exec += "Vendor NVARCHAR(100) NULL,";
            exec += "IncludeStockPhotoURL BIT NOT NULL DEFAULT 'false',";
            exec += "UseStockPhotoURLAsGallery BIT NOT NULL DEFAULT 'false',";
            exec += "StockPhotoURL NVARCHAR(255) NULL,";
            exec += "IncludeeBayProductDetails BIT NOT NULL DEFAULT 'false',";
            exec += "CONSTRAINT PK_Products PRIMARY KEY (ProductID)";
            exec += ")";

            using (var conn = (System.Data.SqlClient.SqlConnection)GetConnection(true))
            {
                // Table creation runs first because each following CREATE INDEX needs the Products
                // table to exist; the six indexes then run in sequence on the same connection.
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();

                // These three indexes let queries follow revision and merge links by the linked
                // product ID, none of which is part of the key.
                exec = "CREATE INDEX IDX_Products_RevisedIntoProductID ON [Products] (RevisedIntoProductID)";
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();

                exec = "CREATE INDEX IDX_Products_RevisedFromProductID ON [Products] (RevisedFromProductID)";
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();

                exec = "CREATE INDEX IDX_Products_MergedIntoProductID ON [Products] (MergedIntoProductID)";
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();

                exec = "CREATE INDEX IDX_Products_InventoryID ON [Products] (InventoryID)";
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();

                // Title is NVARCHAR(255), so each key in this index is at most 510 bytes.
                exec = "CREATE INDEX IDX_Products_Title ON [Products] (Title)";
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();

                // The SKU index is not unique, so several products may share a SKU or have none.
                exec = "CREATE INDEX IDX_Products_SKU ON [Products] (SKU)";
                new System.Data.SqlClient.SqlCommand(exec, conn).ExecuteNonQuery();
            }

            // Reached only after every statement above has run without throwing, so true here
            // means the table and all of its indexes were created.
            return true;
        }


        #endregion
    }
}
