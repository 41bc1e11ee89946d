/*
 * Creates SQL Server tables, with primary keys and secondary indexes, for products, purchases, a
 * work queue, settings, shipping options, storage locations, store categories, suppliers, sale
 * line items, feed tasks, promotions and property name/value groups. Every method follows one
 * pattern. It returns true at once when DoesTableExist finds its table name in the caller's
 * tableNames. Otherwise it builds a CREATE TABLE statement by concatenation, runs it through
 * GetConnection(true), then runs any CREATE INDEX statements. No transaction wraps these steps. No
 * foreign keys are declared, so the methods can run in any order.
 */
namespace DatabaseManager {

    public partial class SQLServerDatabaseManagerType : BaseSQLServerDatabaseManagerType {
        /// <summary>
        /// Creates the product table and two non-unique lookup indexes, on Title and on SKU. It
        /// returns true both when the table already exists and when creation succeeds. A failing
        /// statement throws out of the method rather than returning false.
        /// </summary>
        public bool CreateTable_WLProducts(string[] tableNames) {
            // The existence test uses only the caller's tableNames, not a fresh query of the
            // database. If that list is stale and omits a table that does exist, CREATE TABLE runs
            // anyway and SQL Server throws because the object already exists.
            if (DoesTableExist(Common.TableNamesEnum.WLProducts.ToString(), tableNames)) {
                return true;
            }

            // The table name is the enum member's name as text, so renaming that member renames
            // the table this code creates and looks for.
            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.WLProducts.ToString() + "(";

            // IDENTITY with no seed or increment starts at 1 and steps by 1, so the database
            // assigns ProductID and inserts must not supply it.
            cmdText += "ProductID BIGINT NOT NULL IDENTITY,";
            cmdText += "Title NVARCHAR(255) NOT NULL,";
            // DECIMAL(15,2) keeps two decimal places and up to 13 digits before the point. A value
            // such as 12.345 is stored rounded to 12.35, and anything above 9999999999999.99
            // raises an overflow error on insert.
            cmdText += "PackageLength DECIMAL(15,2) NULL,";
            cmdText += "PackageWidth DECIMAL(15,2) NULL,";
            cmdText += "PackageHeight DECIMAL(15,2) NULL,";
            cmdText += "DimesnsionsUOM VARCHAR(2) NULL,";
            cmdText += "Weight DECIMAL(15,2) NULL,";
            cmdText += "WeightUOM VARCHAR(3) NULL,";
            cmdText += "ProductIDType NVARCHAR(4) NULL,";
            cmdText += "ProductIDValue NVARCHAR(50) NULL,";
            // SQL Server converts the string 'false' to the bit value 0, so rows inserted without
            // TrackInventory get 0.
            cmdText += "TrackInventory BIT NOT NULL DEFAULT 'false',";
            cmdText += "SKU NVARCHAR(50) NULL,";
            // The default of 0 fills in only when an insert leaves the column out. Because the
            // column is NOT NULL, an explicit NULL is rejected instead of being replaced by 0.
            cmdText += "AverageUnitCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "InventoryCurrency VARCHAR(3) NULL,";
            cmdText += "InventoryCountsUpdatedOn DATETIME NULL,";
            cmdText += "IsObsolete BIT NOT NULL DEFAULT 'false',";
            cmdText += "ConsignorID BIGINT NULL,";
            cmdText += "ConsignorPolicyID BIGINT NULL,";
            cmdText += "AdTemplateID BIGINT NULL,";
            // NVARCHAR(MAX) columns cannot be index key columns in SQL Server, so this column and
            // other MAX columns in these tables can be read but not indexed for lookups.
            cmdText += "CFNamesAndValues NVARCHAR(MAX) NULL,";
            cmdText += "StorageLocationBin NVARCHAR(25) NULL,";

            cmdText += "CONSTRAINT PK_WLProducts PRIMARY KEY (ProductID)";

            cmdText += ")";

            // The `as` cast yields null if GetConnection returns any type other than
            // SqlConnection, and a command with no connection cannot execute. No Open call appears
            // here, so the returned connection must already be open. The using block disposes it
            // on every path, including when a statement throws.
            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                // The table must exist before either CREATE INDEX below can run. This command
                // therefore has to come first on the connection.
                cmd.ExecuteNonQuery();

                // These two index statements name the table with the literal WLProducts instead of
                // the enum member. The literal must match that member's name, or the indexes
                // target a table that does not exist.
                cmdText = "CREATE INDEX IDX_WLProducts_Title" + " ON [WLProducts] (Title)";
                cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();

                cmdText = "CREATE INDEX IDX_WLProducts_SKU" + " ON [WLProducts] (SKU)";
                cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();

            }
            return true;

        }
        /// <summary>
        /// Creates a one-row-per-product table that holds the long description apart from the main
        /// product row. It has no secondary index.
        /// </summary>
        public bool CreateTable_ProductsDescription(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.ProductsDescription.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.ProductsDescription.ToString() + "(";

            // ProductID has no IDENTITY here, so callers must supply it. The primary key allows at
            // most one description per ID. Nothing in the schema ties that ID to a row in the
            // product table.
            cmdText += "ProductID BIGINT NOT NULL,";
            cmdText += "Description NVARCHAR(MAX) NULL,";

            cmdText += "CONSTRAINT PK_ProductsDescription PRIMARY KEY (ProductID)";

            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }
            return true;

        }

        /// <summary>
        /// Creates the purchase header table with a database-assigned PurchaseID. Its line items go
        /// in the PurchaseTransactions table.
        /// </summary>
        public bool CreateTable_Purchases(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.Purchases.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.Purchases.ToString() + "(";

            cmdText += "PurchaseID BIGINT IDENTITY NOT NULL,";
            // SupplierID is required but not declared as a foreign key. The database accepts any
            // BIGINT here, even one with no matching supplier row.
            cmdText += "SupplierID BIGINT NOT NULL,";
            cmdText += "PurchaseDate DATETIME NOT NULL,";
            cmdText += "TotalAmount DECIMAL(15,2) NOT NULL,";
            cmdText += "InvoiceNbr VARCHAR(25) NULL,";
            cmdText += "CONSTRAINT PK_Purchases PRIMARY KEY (PurchaseID)";
            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }
            return true;

        }

        /// <summary>
        /// Creates the purchase line-item table, one row per line of a purchase header.
        /// </summary>
        public bool CreateTable_PurchaseTransactions(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.PurchaseTransactions.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.PurchaseTransactions.ToString() + "(";

            cmdText += "PurchaseID BIGINT NOT NULL,";
            cmdText += "Sno INT NOT NULL,";
            cmdText += "ProductID BIGINT NOT NULL,";
            cmdText += "Quantity INT NOT NULL,";
            cmdText += "SubTotal DECIMAL(15,2) NOT NULL,";
            cmdText += "CONSTRAINT PK_PurchaseTransactions PRIMARY KEY (PurchaseID, Sno)";
            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }
            return true;

        }

        /// <summary>
        /// Creates the request queue table. EntryID is assigned by the database, and every other
        /// column except RequestCode and IsOneTimeOnly may be NULL.
        /// </summary>
        public bool CreateTable_Queue(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.Queue.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.Queue.ToString() + "(";

            cmdText += "EntryID BIGINT NOT NULL IDENTITY,";
            cmdText += "RequestCode NVARCHAR(50) NOT NULL,";
            cmdText += "Priority NVARCHAR(50) NULL,";
            cmdText += "CreationTime DATETIME NULL,";
            // The uppercase 'FALSE' converts to bit 0 just as 'false' does elsewhere; SQL Server
            // ignores case in this conversion.
            cmdText += "IsOneTimeOnly BIT NOT NULL DEFAULT 'FALSE',";
            cmdText += "CurrentStatus NVARCHAR(50) NULL,";
            cmdText += "CompletionStatus NVARCHAR(50) NULL,";
            cmdText += "CompletionMessage NVARCHAR(MAX) NULL,";
            cmdText += "ScheduledTime DATETIME NULL,";
            cmdText += "StartTime DATETIME NULL,";
            cmdText += "EndTime DATETIME NULL,";
            cmdText += "IsUserCreated BIT NULL,";
            cmdText += "ClientComputerName NVARCHAR(255) NULL,";
            cmdText += "ServerComputerName NVARCHAR(255) NULL,";
            // RetryCount is nullable, so the default 0 fills in only when an insert omits the
            // column. An explicit NULL is stored as NULL, and code reading this column must handle
            // both 0 and NULL.
            cmdText += "RetryCount INT NULL DEFAULT 0,";

            // The columns from here down are all nullable context fields. Each queue entry fills
            // only those its RequestCode needs, and the two StartDate/EndDate pairs give room for
            // two separate date ranges.
            cmdText += "SiteID NVARCHAR(15) NULL,";
            cmdText += "eBayUserID NVARCHAR(50) NULL,";
            cmdText += "CategoryID NVARCHAR(10) NULL,";
            cmdText += "eBayItemID NVARCHAR(20) NULL,";
            cmdText += "TransactionID NVARCHAR(20) NULL,";
            cmdText += "OrderLineItemID NVARCHAR(50) NULL,";
            cmdText += "OrderID NVARCHAR(50) NULL,";
            cmdText += "ItemID BIGINT NULL,";
            cmdText += "RuleID BIGINT NULL,";
            cmdText += "ProductID BIGINT NULL,";
            cmdText += "StartDate_01 DATETIME NULL,";
            cmdText += "EndDate_01 DATETIME NULL,";
            cmdText += "StartDate_02 DATETIME NULL,";
            cmdText += "EndDate_02 DATETIME NULL,";
            cmdText += "CONSTRAINT PK_Queue PRIMARY KEY (EntryID)";
            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }
            return true;

        }

        /// <summary>
        /// Creates the settings table with a database-assigned SettingID. It then adds a unique
        /// index on SettingName and SiteID in a second step.
        /// </summary>
        public bool CreateTable_Settings(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.Settings.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.Settings.ToString() + "(";

            cmdText += "SettingID INT NOT NULL IDENTITY,";
            cmdText += "SettingName NVARCHAR(100) NOT NULL,";
            // SettingValue is NOT NULL, so a setting with no value must be stored as an empty
            // string rather than NULL.
            cmdText += "SettingValue NVARCHAR(MAX) NOT NULL,";
            cmdText += "SiteID NVARCHAR(15) NULL,";
            cmdText += "CONSTRAINT PK_Settings PRIMARY KEY (SettingID)";
            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }

            // SQL Server treats NULLs as equal in a unique index. Only one row per SettingName may
            // have a NULL SiteID. For example, inserting ('Theme', 'x', NULL) twice fails on the
            // second insert, while ('Theme', 'x', '0') and ('Theme', 'x', '3') can coexist beside
            // it.
            cmdText = "CREATE UNIQUE INDEX UIDX_Settings_1" + " ON [" + Common.TableNamesEnum.Settings.ToString() + "] (SettingName, SiteID)";

            // This index runs on a second connection opened after the first was disposed. The
            // table is already committed by then, so an index failure leaves the table without the
            // index. A later call then returns early at the existence check.
            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }

            return true;

        }

        /// <summary>
        /// Creates the shipping option table. Every column except the database-assigned key is
        /// nullable, so a row can hold a partial option. The table has no secondary or unique
        /// index.
        /// </summary>
        public bool CreateTable_ShippingServiceOptions(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.ShippingServiceOptions.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.ShippingServiceOptions.ToString() + "(";

            cmdText += "ShippingServiceOptionID BIGINT NOT NULL IDENTITY,";
            cmdText += "IsDomestic BIT NULL,";
            cmdText += "ExpeditedService BIT NULL,";
            cmdText += "FreeShipping BIT NULL,";
            cmdText += "ShippingInsuranceCost DECIMAL(15,2) NULL,";
            cmdText += "ShippingService NVARCHAR(255) NULL,";
            cmdText += "ShippingServiceAdditionalCost DECIMAL(15,2) NULL,";
            cmdText += "ShippingServiceCost DECIMAL(15,2) NULL,";
            cmdText += "ShippingServicePriority INT NULL,";
            cmdText += "ShippingSurcharge DECIMAL(15,2) NULL,";

            cmdText += "ShippingTimeMax INT NULL,";
            cmdText += "ShippingTimeMin INT NULL,";
            cmdText += "ShipToLocation NVARCHAR(255) NULL,";
            cmdText += "CONSTRAINT PK_ShippingServiceOptions PRIMARY KEY (ShippingServiceOptionID)";
            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }
            return true;

        }

        /// <summary>
        /// Creates the storage location table and two unique indexes, one on the name alone and one
        /// on the combined address fields.
        /// </summary>
        public bool CreateTable_StorageLocations(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.StorageLocations.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.StorageLocations.ToString() + "(";

            cmdText += "LocationID BIGINT NOT NULL IDENTITY,";
            cmdText += "LocationName NVARCHAR(255) NOT NULL,";
            cmdText += "Country NVARCHAR(25) NOT NULL,";
            cmdText += "PostalCode NVARCHAR(25) NULL,";
            cmdText += "Location NVARCHAR(100) NULL,";

            cmdText += "CONSTRAINT PK_StorageLocations PRIMARY KEY (LocationID)";

            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
                // Each LocationName may appear only once across the whole table, whatever its
                // address.
                cmdText = "CREATE UNIQUE INDEX UIDX_SL_LocationName" + " ON [" + Common.TableNamesEnum.StorageLocations.ToString() + "] (LocationName)";
                cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
                // The address triple must also be unique, and NULLs count as equal here. Two rows
                // with Country 'US' and both PostalCode and Location NULL therefore conflict, even
                // when their LocationName values differ.
                cmdText = "CREATE UNIQUE INDEX UIDX_SL_Country_PC_Loation" + " ON [" + Common.TableNamesEnum.StorageLocations.ToString() + "] (Country, PostalCode, Location)";
                cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }
            return true;

        }

        /// <summary>
        /// Creates the store category table, keyed per user account so that two accounts may reuse
        /// the same CategoryID.
        /// </summary>
        public bool CreateTable_StoreCategories(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.StoreCategories.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.StoreCategories.ToString() + "(";

            cmdText += "eBayUserID NVARCHAR(50) NOT NULL,";
            cmdText += "CategoryID BIGINT NOT NULL,";
            cmdText += "Name NVARCHAR(255) NULL,";
            // Order is a reserved word in T-SQL, so the column name needs brackets here. Queries
            // that refer to it must bracket it as well.
            cmdText += "[Order] INT NULL,";
            cmdText += "ParentCategoryID BIGINT NULL,";

            // The key is (user, category), so (A, 10) and (B, 10) can coexist. ParentCategoryID is
            // a plain nullable column, and the schema does not check that the parent row exists.
            cmdText += "CONSTRAINT PK_StoreCategories PRIMARY KEY (eBayUserID, CategoryID)";

            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }
            return true;

        }

        /// <summary>
        /// Creates the supplier table with a database-assigned SupplierID. Only SupplierName is
        /// required, and no index or uniqueness rule applies to the name, so duplicate names are
        /// accepted.
        /// </summary>
        public bool CreateTable_Suppliers(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.Suppliers.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.Suppliers.ToString() + "(";

            cmdText += "SupplierID BIGINT IDENTITY NOT NULL,";
            cmdText += "SupplierName NVARCHAR(100) NOT NULL,";
            cmdText += "ContactName NVARCHAR(100) NULL,";
            cmdText += "AddressLine1 NVARCHAR(100) NULL,";
            cmdText += "AddressLine2 NVARCHAR(100) NULL,";
            cmdText += "AddressLine3 NVARCHAR(100) NULL,";
            cmdText += "City NVARCHAR(100) NULL,";
            cmdText += "State NVARCHAR(100) NULL,";
            cmdText += "ZipCode NVARCHAR(100) NULL,";
            cmdText += "Country NVARCHAR(100) NULL,";
            cmdText += "Tel01 NVARCHAR(100) NULL,";
            cmdText += "Tel02 NVARCHAR(100) NULL,";
            cmdText += "Email01 NVARCHAR(100) NULL,";
            cmdText += "Email02 NVARCHAR(100) NULL,";
            cmdText += "WebPage NVARCHAR(100) NULL,";
            cmdText += "BTSupplierID BIGINT NULL,";
            cmdText += "Notes NVARCHAR(MAX) NULL,";
            cmdText += "CFNamesAndValues NVARCHAR(MAX) NULL,";

            cmdText += "CONSTRAINT PK_Suppliers PRIMARY KEY (SupplierID)";
            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }
            return true;

        }

        /// <summary>
        /// Creates the sale line-item table, the widest table here. After it, the method adds one
        /// unique index and three non-unique indexes.
        /// </summary>
        public bool CreateTable_Transactions(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.Transactions.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.Transactions.ToString() + "(";

            // OrderLineItemID is the primary key and is supplied by the caller as text of up to 50
            // characters. ItemID and TransactionID must also be present, because the unique index
            // below depends on them.
            cmdText += "OrderLineItemID NVARCHAR(50) NOT NULL,";
            cmdText += "ItemID NVARCHAR(25) NOT NULL,";
            cmdText += "TransactionID NVARCHAR(25) NOT NULL,";
            cmdText += "OrderID NVARCHAR(50) NULL,";
            // Most monetary columns are NOT NULL with default 0. An insert that omits them records
            // zero, while an explicit NULL is rejected.
            cmdText += "ActualHandlingCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "ActualShippingCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "AdjustmentAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "AmountPaid DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "BestOfferSale BIT NULL,";
            cmdText += "BuyerCheckoutMessage NVARCHAR(MAX) NULL,";

            cmdText += "BuyerGuaranteePrice DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "BuyerPaidStatus NVARCHAR(50) NULL,";
            cmdText += "ConvertedAdjustmentAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "ConvertedAmountPaid DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "ConvertedTransactionPrice DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "CreatedDate DATETIME NULL,";
            cmdText += "DepositType NVARCHAR(50) NULL,";
            cmdText += "FeedbackLeft BIT NOT NULL DEFAULT 'false',";
            cmdText += "FeedbackLeft_CommentText NVARCHAR(MAX) NULL,";
            cmdText += "FeedbackLeft_CommentType NVARCHAR(50) NULL,";
            cmdText += "FeedbackReceived BIT NOT NULL DEFAULT 'false',";
            cmdText += "FeedbackReceived_CommentText NVARCHAR(MAX) NULL,";
            cmdText += "FeedbackReceived_CommentType NVARCHAR(50) NULL,";
            cmdText += "TotaleBayFees DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "FinalValueFee DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "IntangibleItem BIT NULL,";
            cmdText += "InvoiceSentTime DATETIME NULL,";
            cmdText += "IsMultiLegShipping BIT NULL,";
            cmdText += "LCRP_ProStoresStoreName NVARCHAR(255) NULL,";
            cmdText += "LCRP_SellerThirdPartyUsername NVARCHAR(255) NULL,";
            cmdText += "PaisaPayID NVARCHAR(50) NULL,";
            cmdText += "PayPalEmailAddress NVARCHAR(255) NULL,";
            cmdText += "Platform NVARCHAR(50) NULL,";
            cmdText += "QuantityPurchased INT NULL,";
            cmdText += "RefundAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "SellerContactBuyerByEmail BIT NULL,";
            cmdText += "SellerPaidStatus NVARCHAR(50) NULL,";
            cmdText += "ShipmentTrackingDetails NVARCHAR(1024) NULL,";
            cmdText += "Status_BuyerSelectedShipping BIT NULL,";

            cmdText += "Status_CheckoutStatus NVARCHAR(50) NULL,";
            cmdText += "Status_CompleteStatus NVARCHAR(50) NULL,";
            cmdText += "Status_eBayPaymentStatus NVARCHAR(50) NULL,";
            cmdText += "Status_IntegratedMerchantCreditCardEnabled BIT NULL,";
            cmdText += "Status_LastTimeModified DATETIME NULL,";
            cmdText += "Status_PaymentHoldStatus NVARCHAR(50) NULL,";            
            cmdText += "Status_PaymentMethodUsed NVARCHAR(50) NULL,";
            cmdText += "Taxes_TotalTaxAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";

            cmdText += "TotalPrice DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "TotalTransactionPrice DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "TransactionPrice DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "TransactionSiteID NVARCHAR(15) NULL,";

            cmdText += "UnpaidItem_Status NVARCHAR(50) NULL,";
            cmdText += "UnpaidItem_Type NVARCHAR(50) NULL,";

            cmdText += "Variation_Quantity INT NULL,";
            cmdText += "Variation_SKU NVARCHAR(255) NULL,";
            cmdText += "Variation_StartPrice DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "Variation_UnitCost DECIMAL(15,2) NULL,";
            cmdText += "Variation_UnitsAvailable INT NULL,";

            cmdText += "BTSaleID BIGINT NULL,";
            cmdText += "BuyerEmailAddress NVARCHAR(255) NULL,";

            cmdText += "ConsignorID BIGINT NULL,";
            cmdText += "ConsignorPolicyID BIGINT NULL,";
            cmdText += "ConsignorCommission DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "AmountPayableToConsignor DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "DisputeID NVARCHAR(25) NULL,";
            cmdText += "IsConsignorPaid BIT NULL,";
            cmdText += "Notes NVARCHAR(MAX) NULL,";
            cmdText += "InsuranceCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "InsuranceValue DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "ItemCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "ShippingCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "PaypalFees DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "AdjustmentCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            // The exchange rates are FLOAT with default 1, so an insert that omits them gets a
            // rate of 1. FLOAT is approximate, unlike the DECIMAL money columns around it.
            cmdText += "ExchangeRate FLOAT NOT NULL DEFAULT 1,";
            cmdText += "ExchangeRate2 FLOAT NOT NULL DEFAULT 1,";
            cmdText += "SaleStatus NVARCHAR(50) NULL,";
            cmdText += "FolderID BIGINT NULL,";
            cmdText += "CFNamesAndValues NVARCHAR(MAX) NULL,";
            cmdText += "ListingSiteID NVARCHAR(15) NULL,";
            cmdText += "CMP_ShippingServiceCost DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "CMP_AdjustmentAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "CMP_SalesTaxAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "CMP_TotaleBayFees DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "CMP_FinalValueFee DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "CMP_PaypalFees DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "CMP_HandlingCostToSeller DECIMAL(15,2) NOT NULL DEFAULT 0,";
            cmdText += "CMP_ShippingCostToSeller DECIMAL(15,2) NOT NULL DEFAULT 0,";

            cmdText += "VariationSpecifics NVARCHAR(MAX) NULL,";
            cmdText += "CFGroupName NVARCHAR(100) NULL,";
            cmdText += "eBayCollectAndRemitTax BIT NOT NULL DEFAULT 'false',";
            cmdText += "TotalTaxAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";

            cmdText += "CONSTRAINT PK_Transactions PRIMARY KEY (OrderLineItemID)";

            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();

                // This index enforces a second uniqueness rule besides the primary key. The same
                // ItemID and TransactionID pair cannot appear on two rows, even when their
                // OrderLineItemID values differ.
                cmdText = "CREATE UNIQUE INDEX UIDX_Transactions_ItemID_TransID" + " ON [" + Common.TableNamesEnum.Transactions.ToString() + "] (ItemID, TransactionID)";
                cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();

                // These three indexes are non-unique and speed lookups by BTSaleID, OrderID and
                // ConsignorID. Many rows may share each value, and NULLs are allowed.
                cmdText = "CREATE INDEX IDX_Transactions_BTSaleID" + " ON [" + Common.TableNamesEnum.Transactions.ToString() + "] (BTSaleID)";
                cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();

                cmdText = "CREATE INDEX IDX_Transactions_OrderID" + " ON [" + Common.TableNamesEnum.Transactions.ToString() + "] (OrderID)";
                cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();

                cmdText = "CREATE INDEX IDX_Transactions_ConsignorID" + " ON [" + Common.TableNamesEnum.Transactions.ToString() + "] (ConsignorID)";
                cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }
            return true;

        }

        /// <summary>
        /// Creates the feed task table, keyed by a caller-supplied TaskId. It then adds four
        /// non-unique indexes.
        /// </summary>
        public bool CreateTable_Tasks(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.Tasks.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.Tasks.ToString() + "(";

            // TaskId is NVARCHAR(20) with no IDENTITY, so the caller provides it and inserting the
            // same TaskId twice violates the primary key.
            cmdText += "TaskId NVARCHAR(20) NOT NULL,";
            cmdText += "FeedType NVARCHAR(50) NOT NULL,";
            cmdText += "eBayUserId NVARCHAR(50) NOT NULL,";
            cmdText += "Site NVARCHAR(50) NULL,";
            cmdText += "Status NVARCHAR(25) NOT NULL,";
            cmdText += "CreationDate DATETIME NOT NULL,";
            cmdText += "CompletionDate DATETIME NULL,";
            cmdText += "DetailHref NVARCHAR(500) NULL,";
            cmdText += "FileName NVARCHAR(500) NULL,";

            cmdText += "FileProcessedOn DATETIME NULL,";
            cmdText += "SchemaVersion NVARCHAR(25) NULL,";
            cmdText += "FailureCount INT NULL,";
            cmdText += "SuccessCount INT NULL,";

            cmdText += "CONSTRAINT PK_Tasks PRIMARY KEY (TaskId)";

            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();

                // Separate single-column indexes serve lookups by account, status, creation date
                // or completion date. CompletionDate is nullable, so rows for unfinished tasks are
                // indexed under NULL.
                cmdText = "CREATE INDEX IDX_Tasks_eBayUserId" + " ON [" + Common.TableNamesEnum.Tasks.ToString() + "] (eBayUserId)";
                cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();

                cmdText = "CREATE INDEX IDX_Tasks_Status" + " ON [" + Common.TableNamesEnum.Tasks.ToString() + "] (Status)";
                cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();

                cmdText = "CREATE INDEX IDX_Tasks_CreationDate" + " ON [" + Common.TableNamesEnum.Tasks.ToString() + "] (CreationDate)";
                cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();

                cmdText = "CREATE INDEX IDX_Tasks_CompletionDate" + " ON [" + Common.TableNamesEnum.Tasks.ToString() + "] (CompletionDate)";
                cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();

            }
            return true;
        }

        /// <summary>
        /// Creates the link table between tasks and listings, plus a secondary index on ListingId.
        /// </summary>
        public bool CreateTable_ListingsInTasks(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.ListingsInTasks.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.ListingsInTasks.ToString() + "(";

            cmdText += "ListingId BIGINT NOT NULL,";
            cmdText += "IsTemplate bit NOT NULL,";

            cmdText += "TaskId NVARCHAR(20) NOT NULL,";
            cmdText += "CreationDate DATETIME NOT NULL,";

            // The key lets one listing appear in a task twice, once as a template and once not.
            // For example, (T1, 42, 1) and (T1, 42, 0) can coexist, but a second (T1, 42, 1) is
            // rejected.
            cmdText += "CONSTRAINT PK_ListingsInTasks PRIMARY KEY (TaskId, ListingId, IsTemplate)";

            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();

                // The primary key begins with TaskId, so it cannot seek on ListingId alone. This
                // index serves queries that start from a listing.
                cmdText = "CREATE INDEX IDX_ListingsInTasks_ListingId" + " ON [" + Common.TableNamesEnum.ListingsInTasks.ToString() + "] (ListingId)";
                cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }
            return true;

        }

        /// <summary>
        /// Creates the account credential table, keyed by AccountName. It stores a token and secret
        /// pair for each account and has no secondary index.
        /// </summary>
        public bool CreateTable_TwitterAccounts(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.TwitterAccounts.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.TwitterAccounts.ToString() + "(";

            cmdText += "AccountName NVARCHAR(50) NOT NULL,";
            // 4000 is the largest fixed NVARCHAR length below MAX, and longer token values are
            // rejected on insert.
            cmdText += "AccessToken NVARCHAR(4000) NOT NULL,";
            cmdText += "AccessTokenSecret NVARCHAR(4000) NOT NULL,";

            cmdText += "CONSTRAINT PK_TwitterAccounts PRIMARY KEY (AccountName)";

            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }
            return true;

        }
        /// <summary>
        /// Creates the promotion table, keyed per user account so that sale IDs need only be unique
        /// within one account.
        /// </summary>
        public bool CreateTable_Promotions(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.Promotions.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.Promotions.ToString() + "(";

            cmdText += "eBayUserID NVARCHAR(50) NOT NULL,";

            cmdText += "PromotionalSaleID BIGINT NOT NULL,";
            cmdText += "PromotionalSaleName NVARCHAR(255) NULL,";
            cmdText += "PromotionalSaleStartTime DATETIME NULL,";
            cmdText += "PromotionalSaleEndTime DATETIME NULL,";
            cmdText += "PromotionalSaleType NVARCHAR(50) NULL,";
            cmdText += "Status NVARCHAR(50) NULL,";
            cmdText += "DiscountType NVARCHAR(50) NULL,";
            cmdText += "DiscountValue DECIMAL(15,2) NULL,";

            // (A, 7) and (B, 7) can coexist, but a second (A, 7) fails. The name, times and
            // discount columns are all nullable.
            cmdText += "CONSTRAINT PK_Promotions PRIMARY KEY (eBayUserID, PromotionalSaleID)";

            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }
            return true;
        }

        /// <summary>
        /// Creates the table linking promotions to listed items. Its only columns are the key
        /// parts.
        /// </summary>
        public bool CreateTable_PromotedListings(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.PromotedListings.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.PromotedListings.ToString() + "(";

            cmdText += "eBayUserID NVARCHAR(50) NOT NULL,";

            cmdText += "PromotionalSaleID BIGINT NOT NULL,";
            cmdText += "eBayItemID NVARCHAR(20) NOT NULL,";

            // Each item can join a given promotion once per account. Rows (A, 7, '100') and (A, 8,
            // '100') put one item into two promotions. The schema does not check that a matching
            // row exists in the Promotions table.
            cmdText += "CONSTRAINT PK_PromotedListings PRIMARY KEY (eBayUserID, PromotionalSaleID, eBayItemID)";

            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }
            return true;
        }

        /// <summary>
        /// Creates the table of named property groups with a database-assigned ID. It adds a unique
        /// index so that titles do not repeat within a group type.
        /// </summary>
        public bool CreateTable_PropertyNameAndValueGroups(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.PropertyNameAndValueGroups.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.PropertyNameAndValueGroups.ToString() + "(";

            cmdText += "NameValueGroupID BIGINT NOT NULL IDENTITY,";
            cmdText += "GroupTitle NVARCHAR(255) NOT NULL,";
            cmdText += "GroupType NVARCHAR(15) NOT NULL,";
            cmdText += "BTCISPresetID INT NULL,";

            cmdText += "CONSTRAINT PK_PropertyNameAndValueGroups PRIMARY KEY (NameValueGroupID)";
            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();

                // Titles must be unique only within a type. A title can therefore appear once
                // under each GroupType, but never twice under the same one.
                cmdText = "CREATE UNIQUE INDEX UIDX_PNVG_GT_GT" + " ON [" + Common.TableNamesEnum.PropertyNameAndValueGroups.ToString() + "] (GroupType, GroupTitle)";
                cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }
            return true;

        }

        /// <summary>
        /// Creates the table of properties belonging to a group. Each row carries a name, value,
        /// display title and data type tag, and all of them are required.
        /// </summary>
        public bool CreateTable_PropertyNamesAndValues(string[] tableNames) {
            if (DoesTableExist(Common.TableNamesEnum.PropertyNamesAndValues.ToString(), tableNames)) {
                return true;
            }

            string cmdText = "CREATE TABLE " + Common.TableNamesEnum.PropertyNamesAndValues.ToString() + "(";

            cmdText += "NameValueID BIGINT NOT NULL IDENTITY,";
            cmdText += "NameValueGroupID BIGINT NOT NULL,";

            cmdText += "PropertyName NVARCHAR(255) NOT NULL,";
            cmdText += "PropertyValue NVARCHAR(255) NOT NULL,";
            cmdText += "Title NVARCHAR(255) NOT NULL,";
            cmdText += "DataType NVARCHAR(15) NOT NULL,";

            cmdText += "CONSTRAINT PK_PropertyNamesAndValues PRIMARY KEY (NameValueID)";
            cmdText += ")";

            using (System.Data.SqlClient.SqlConnection conn = GetConnection(true) as System.Data.SqlClient.SqlConnection) {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();

                // One PropertyName per group. Group 3 can hold 'Color' once, and group 4 can hold
                // its own 'Color'. The group ID is not declared as a foreign key, so the database
                // does not check it.
                cmdText = "CREATE UNIQUE INDEX UIDX_PNV_GID_Name" + " ON [" + Common.TableNamesEnum.PropertyNamesAndValues.ToString() + "] (NameValueGroupID, PropertyName)";
                cmd = new System.Data.SqlClient.SqlCommand(cmdText, conn);
                cmd.ExecuteNonQuery();
            }
            // As in every method here, true means the table either existed already or was created
            // with its indexes. Errors surface only as exceptions.
            return true;
        }


    }
}
