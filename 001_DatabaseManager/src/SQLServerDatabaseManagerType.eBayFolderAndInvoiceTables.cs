/*
 * Creates the SQL Server tables for cached eBay reference and account data, a Facebook account
 * store, and the folder, inventory and invoice-template data. Every method follows the same path.
 * It asks DoesTableExist whether its table name, taken from the matching TableNamesEnum member's
 * ToString, is already in the caller's tableNames array, and returns true at once if it is.
 * Otherwise it concatenates a CREATE TABLE statement ending in a primary-key constraint, gets a
 * connection from GetConnection(true) and runs the statement with ExecuteNonQuery. No method
 * declares a foreign key, and the methods share only the connection factory, so they can run in
 * any order. Each returns true on both paths, and a SQL error surfaces as an exception instead of
 * a false result.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using Common;
using DataObject;

namespace DatabaseManager
{
    public partial class SQLServerDatabaseManagerType : BaseSQLServerDatabaseManagerType
    {
        #region "tables_abp_api"
        /// <summary>
        /// Create data table
        /// </summary>
        /// <param name="tableNames">List of eBay table names</param>
        public Boolean CreateTable_eBayDescTemplates(string[] tableNames)
        {
            //check table exists
            if (DoesTableExist(Common.TableNamesEnum.eBayDescTemplates.ToString(), tableNames) == true) return true;

            // The name in the statement comes from the same enum member passed to DoesTableExist,
            // so the check and the CREATE always agree on the name. The column list is built one
            // fragment at a time: each column fragment ends in a comma, and only the closing
            // CONSTRAINT fragment closes the parenthesis, so a new column must go before that last
            // line.
            string sSQL = "CREATE TABLE " + TableNamesEnum.eBayDescTemplates.ToString() + "(";

            sSQL = sSQL + "SiteID NVARCHAR(15) NOT NULL,";
            sSQL = sSQL + "ID NVARCHAR(25) NOT NULL,";
            sSQL = sSQL + "GroupID NVARCHAR(25) NOT NULL,";
            sSQL = sSQL + "ImageURL NVARCHAR(255) NULL,";
            sSQL = sSQL + "Name NVARCHAR(255) NULL,";
            // NVARCHAR(MAX) lets a template's XML grow past 4000 characters, the largest length a
            // sized NVARCHAR column accepts.
            sSQL = sSQL + "TemplateXML NVARCHAR(MAX) NULL,";
            sSQL = sSQL + "Type NVARCHAR(25) NULL,";
            // The two-part key means an ID only has to be unique within one site. ID T1 can be
            // stored once for site S1 and once for site S2, but a second T1 row for S1 is rejected
            // with a key violation.
            sSQL = sSQL + "CONSTRAINT PK_eBayDescTemplates PRIMARY KEY (SiteID, ID))";

            //open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                // The cast requires GetConnection to hand back a SqlConnection; any other
                // connection type throws InvalidCastException before the statement runs. The using
                // block disposes the connection whether ExecuteNonQuery finishes or throws.
                SqlCommand cmd = new SqlCommand(sSQL, cn);

                //create table
                cmd.ExecuteNonQuery();
            }

            //return
            return true;
        }

        /// <summary>
        /// Create data table
        /// </summary>
        /// <param name="tableNames">List of eBay table names</param>
        public Boolean CreateTable_eBayDetails(string[] tableNames)
        {
            //check table exists
            if (DoesTableExist(Common.TableNamesEnum.eBayDetails.ToString(), tableNames) == true) return true;

            string sSQL = "CREATE TABLE " + TableNamesEnum.eBayDetails.ToString() + "(";

            sSQL = sSQL + "SiteID NVARCHAR(15) NOT NULL,";
            sSQL = sSQL + "DetailType NVARCHAR(255) NOT NULL,";
            sSQL = sSQL + "DetailID NVARCHAR(255) NOT NULL,";
            sSQL = sSQL + "Description NVARCHAR(255) NULL,";
            // At 4000 characters this is the widest sized NVARCHAR. An insert with a longer value
            // fails with a truncation error instead of being cut short.
            sSQL = sSQL + "ExtraInfo NVARCHAR(4000) NULL,";
            sSQL = sSQL + "Version INT NULL,";
            sSQL = sSQL + "UpdateTime DATETIME NULL,";
            // With three key columns, a DetailID only needs to be unique within one DetailType on
            // one site. DetailID 1 can appear under two different DetailType values for the same
            // SiteID, and those are two separate rows.
            sSQL = sSQL + "CONSTRAINT PK_eBayDetails PRIMARY KEY (SiteID, DetailType, DetailID))";

            //open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                // The table is created only when the existence check above found no match. If the
                // tableNames list left out an existing table, this call throws because SQL Server
                // refuses to create a table that already exists.
                SqlCommand cmd = new SqlCommand(sSQL, cn);

                //create table
                cmd.ExecuteNonQuery();
            }

            //return
            return true;
        }

        /// <summary>
        /// Create data table
        /// </summary>
        /// <param name="tableNames">List of eBay table names</param>
        public Boolean CreateTable_eBayListingDurations(string[] tableNames)
        {
            //check table exists
            if (DoesTableExist(Common.TableNamesEnum.eBayListingDurations.ToString(), tableNames) == true) return true;

            string sSQL = "CREATE TABLE " + TableNamesEnum.eBayListingDurations.ToString() + "(";

            // SiteID is NVARCHAR(15) here and in most tables below, so a site value needs the same
            // width wherever it is copied.
            sSQL = sSQL + "SiteID NVARCHAR(15) NOT NULL,";
            sSQL = sSQL + "DurationSetID INT NOT NULL,";
            sSQL = sSQL + "Duration NVARCHAR(10) NOT NULL,";
            // Every column is part of the key, so a duration set is a group of rows, one per
            // allowed duration. A set with three durations is three rows sharing SiteID and
            // DurationSetID, and inserting the same duration twice for that set is rejected.
            sSQL = sSQL + "CONSTRAINT PK_eBayListingDurations PRIMARY KEY (SiteID, DurationSetID, Duration))";

            //open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                SqlCommand cmd = new SqlCommand(sSQL, cn);

                //create table
                cmd.ExecuteNonQuery();
            }

            //return
            return true;
        }

        /// <summary>
        /// Create data table
        /// </summary>
        /// <param name="tableNames">List of eBay table names</param>
        public Boolean CreateTable_eBayMessages(string[] tableNames)
        {
            //check table exists
            if (DoesTableExist(Common.TableNamesEnum.eBayMessages.ToString(), tableNames) == true) return true;

            string sSQL = "CREATE TABLE " + TableNamesEnum.eBayMessages.ToString() + "(";

            sSQL = sSQL + "MessageID NVARCHAR(255) NOT NULL,";
            sSQL = sSQL + "Sender NVARCHAR(50) NULL,";
            sSQL = sSQL + "RecipientUserID NVARCHAR(50) NULL,";
            sSQL = sSQL + "Subject NVARCHAR(MAX) NULL,";
            sSQL = sSQL + "Content NVARCHAR(MAX) NULL,";
            // The BIT flags in this table default to 0, so an insert that leaves them out stores
            // false instead of breaking their NOT NULL rule.
            sSQL = sSQL + "Flagged BIT NOT NULL DEFAULT 0,";
            // The column name is bracketed because READ is a reserved word in T-SQL. Queries that
            // use this column must bracket it the same way.
            sSQL = sSQL + "[Read] BIT NOT NULL DEFAULT 0,";
            sSQL = sSQL + "ReceiveDate DATETIME NULL,";
            sSQL = sSQL + "ExpirationDate DATETIME NULL,";
            sSQL = sSQL + "ResponseEnabled BIT NOT NULL DEFAULT 0,";
            // FolderID here is a plain nullable BIGINT with no foreign key, so the schema does not
            // check it against the Folders table.
            sSQL = sSQL + "FolderID BIGINT NULL,";
            sSQL = sSQL + "Replied BIT NOT NULL DEFAULT 0,";
            sSQL = sSQL + "HighPriority  BIT NOT NULL DEFAULT 0,";
            sSQL = sSQL + "ItemID NVARCHAR(50) NULL,";
            sSQL = sSQL + "ItemTitle NVARCHAR(255) NULL,";
            sSQL = sSQL + "ItemEndTime DATETIME NULL,";
            sSQL = sSQL + "ListingStatus NVARCHAR(20) NULL,";
            sSQL = sSQL + "MessageText NVARCHAR(MAX) NULL,";
            sSQL = sSQL + "SiteID NVARCHAR(15) NOT NULL,";
            // Only MessageID forms the key, so SiteID, although required, does not tell messages
            // apart. Two rows with the same MessageID cannot both be stored, even when their
            // SiteID values differ.
            sSQL = sSQL + "CONSTRAINT PK_eBayMessages PRIMARY KEY (MessageID))";

            //open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                SqlCommand cmd = new SqlCommand(sSQL, cn);

                //create table
                cmd.ExecuteNonQuery();
            }

            //return
            return true;
        }

        /// <summary>
        /// Create data table
        /// </summary>
        /// <param name="tableNames">List of eBay table names</param>
        public Boolean CreateTable_eBayOffers(string[] tableNames)
        {
            //check table exists
            if (DoesTableExist(Common.TableNamesEnum.eBayOffers.ToString(), tableNames) == true) return true;

            string sSQL = "CREATE TABLE " + TableNamesEnum.eBayOffers.ToString() + "(";

            sSQL = sSQL + "ItemID NVARCHAR(20) NOT NULL,";
            // UserID is part of the key, so it cannot be NULL or left empty of a value even though
            // the default nullability would otherwise apply.
            sSQL = sSQL + "UserID NVARCHAR(50) NOT NULL ,";
            sSQL = sSQL + "Action NVARCHAR(25) NULL,";
            sSQL = sSQL + "Currency NVARCHAR(25) NULL,";
            // DECIMAL(15,2) holds up to 13 digits before the point and 2 after. A value such as
            // 12.345 is rounded to 12.35 when it is stored.
            sSQL = sSQL + "MaxBid DECIMAL(15,2) NULL,";
            sSQL = sSQL + "Quantity INT NULL,";
            // SQL Server converts the string 'false' to the bit value 0 (and 'true' to 1), so this
            // default behaves the same as DEFAULT 0 used in other tables.
            sSQL = sSQL + "SecondChanceEnabled BIT NOT NULL DEFAULT 'false',";
            sSQL = sSQL + "TimeBid DATETIME NULL,";
            sSQL = sSQL + "HighestBid DECIMAL(15,2) NULL,";
            sSQL = sSQL + "ConvertedPrice DECIMAL(15,2) NULL,";
            // One row per bidder per item. A second offer from the same UserID on the same ItemID
            // collides with the first row, so it has to be written as an update rather than an
            // insert.
            sSQL = sSQL + "CONSTRAINT PK_eBayOffers PRIMARY KEY (ItemID, UserID))";

            //open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                SqlCommand cmd = new SqlCommand(sSQL, cn);

                //create table
                cmd.ExecuteNonQuery();
            }

            //return
            return true;
        }

        /// <summary>
        /// Create data table
        /// </summary>
        /// <param name="tableNames">List of eBay table names</param>
        public Boolean CreateTable_eBayPaymentProfiles(string[] tableNames)
        {
            //check table exists
            if (DoesTableExist(Common.TableNamesEnum.eBayPaymentProfiles.ToString(), tableNames) == true) return true;

            string sSQL = "CREATE TABLE " + TableNamesEnum.eBayPaymentProfiles.ToString() + "(";

            sSQL = sSQL + "eBayUserID NVARCHAR(50) NOT NULL,";
            sSQL = sSQL + "SiteID NVARCHAR(15) NOT NULL,";
            sSQL = sSQL + "ProfileID BIGINT NOT NULL,";
            sSQL = sSQL + "ProfileName NVARCHAR(100) NOT NULL,";
            sSQL = sSQL + "ProfileVersion NVARCHAR(25) NULL,";
            sSQL = sSQL + "ProfileDesc NVARCHAR(255) NULL,";
            sSQL = sSQL + "DeletedDate DATETIME NULL,";
            // The whole comma-separated list must fit in 25 characters. A longer list makes the
            // insert fail rather than being trimmed.
            sSQL = sSQL + "CategoryGroupNamesAsCSV NVARCHAR(25) NULL,";
            sSQL = sSQL + "DefaultCategoryGroupName NVARCHAR(25) NULL,";
            sSQL = sSQL + "AcceptedPaymentMethodsAsCSV NVARCHAR(500) NULL,";
            // ImmediatePay has no default, so every insert must supply it explicitly or SQL Server
            // rejects the row.
            sSQL = sSQL + "ImmediatePay BIT NOT NULL,";
            sSQL = sSQL + "PaymentInstructions NVARCHAR(MAX) NULL,";
            sSQL = sSQL + "PaypalEmailAddress NVARCHAR(255) NULL,";
            sSQL = sSQL + "HoursToDeposit INT NULL,";
            // DECIMAL(10,0) keeps no fractional digits, so SQL Server rounds a value such as 25.5
            // to 26 when it is stored.
            sSQL = sSQL + "DepositAmount DECIMAL(10,0) NULL,";
            sSQL = sSQL + "DaysToFullPayment INT NULL,";
            sSQL = sSQL + "GivenName NVARCHAR(100) NOT NULL,";
            // IDENTITY makes SQL Server generate WLProfileID on insert, starting at 1 and stepping
            // by 1 by default. Insert statements must leave this column out unless IDENTITY_INSERT
            // is turned on. It is not part of the key below.
            sSQL = sSQL + "WLProfileID BIGINT NOT NULL IDENTITY,";
            // The key is the seller, site and profile ID together. The same ProfileID can
            // therefore exist under two sellers or two sites as separate rows.
            sSQL = sSQL + "CONSTRAINT PK_eBayPaymentProfiles PRIMARY KEY (eBayUserID, SiteID, ProfileID))";
            //open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {

                // The statement is sent exactly as concatenated, so a missing comma between
                // fragments only shows up here as a SqlException.
                SqlCommand cmd = new SqlCommand(sSQL, cn);
                //create table
                cmd.ExecuteNonQuery();


            }
            //return
            return true;
        }

        /// <summary>
        /// Create data table
        /// </summary>
        /// <param name="tableNames">List of eBay table names</param>
        public Boolean CreateTable_eBayReturnPolicies(string[] tableNames)
        {
            //check table exists
            if (DoesTableExist(Common.TableNamesEnum.eBayReturnPolicies.ToString(), tableNames) == true) return true;

            string sSQL = "CREATE TABLE " + TableNamesEnum.eBayReturnPolicies.ToString() + "(";

            sSQL = sSQL + "SiteID NVARCHAR(15) NOT NULL,";
            sSQL = sSQL + "RefundDetails NVARCHAR(500) NULL,";
            sSQL = sSQL + "ReturnsWithinDetails NVARCHAR(500) NULL,";
            sSQL = sSQL + "ReturnsAcceptedDetails NVARCHAR(500) NULL,";
            sSQL = sSQL + "Description NVARCHAR(100) NULL,";
            sSQL = sSQL + "WarrantyOfferedDetails NVARCHAR(500) NULL,";
            sSQL = sSQL + "WarrantyTypeDetails NVARCHAR(500) NULL,";
            sSQL = sSQL + "WarrantyDurationDetails NVARCHAR(500) NULL,";
            // EAN is a nullable BIT in this table but NVARCHAR(50) in eBayReturnPolicyProfiles.
            // Code moving values between the two tables has to convert between those types.
            sSQL = sSQL + "EAN BIT NULL,";
            sSQL = sSQL + "ShippingCostPaidByDetails NVARCHAR(500) NULL,";
            sSQL = sSQL + "RestockingFeeValueDetails NVARCHAR(500) NULL,";
            // With SiteID as the only key column, the table holds at most one return-policy row
            // per site.
            sSQL = sSQL + "CONSTRAINT PK_eBayReturnPolicies PRIMARY KEY (SiteID))";

            //open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                // Like the other methods, this one gives no result beyond true. A failure to
                // create the table reaches the caller only as the exception thrown here.
                SqlCommand cmd = new SqlCommand(sSQL, cn);
                //create table
                cmd.ExecuteNonQuery();
            }
            //return
            return true;
        }


        /// <summary>
        /// Create data table
        /// </summary>
        /// <param name="tableNames">List of eBay table names</param>
        public Boolean CreateTable_eBayReturnPolicyProfiles(string[] tableNames)
        {
            //check table exists
            if (DoesTableExist(Common.TableNamesEnum.eBayReturnPolicyProfiles.ToString(), tableNames) == true) return true;

            string sSQL = "CREATE TABLE " + TableNamesEnum.eBayReturnPolicyProfiles.ToString() + "(";

            sSQL = sSQL + "eBayUserID NVARCHAR(50) NOT NULL,";
            sSQL = sSQL + "SiteID NVARCHAR(15) NOT NULL,";
            sSQL = sSQL + "ProfileID BIGINT NOT NULL,";
            sSQL = sSQL + "ProfileName NVARCHAR(100) NOT NULL,";
            sSQL = sSQL + "ProfileVersion NVARCHAR(25) NULL,";
            sSQL = sSQL + "ProfileDesc NVARCHAR(255) NULL,";
            sSQL = sSQL + "DeletedDate DATETIME NULL,";
            sSQL = sSQL + "CategoryGroupNamesAsCSV NVARCHAR(25) NULL,";
            sSQL = sSQL + "DefaultCategoryGroupName NVARCHAR(25) NULL,";
            // Description is NVARCHAR(MAX) here, while the same-named column in eBayReturnPolicies
            // is limited to 100 characters.
            sSQL = sSQL + "Description NVARCHAR(MAX) NULL,";
            sSQL = sSQL + "ReturnsAcceptedOption NVARCHAR(255) NULL,";
            sSQL = sSQL + "RefundOption NVARCHAR(255) NULL,";
            sSQL = sSQL + "ReturnsWithinOption NVARCHAR(255) NULL,";
            sSQL = sSQL + "ShippingCostPaidByOption NVARCHAR(255) NULL,";
            sSQL = sSQL + "RestockingFeeValueOption NVARCHAR(255) NULL,";
            sSQL = sSQL + "WarrantyOfferedOption NVARCHAR(255) NULL,";
            sSQL = sSQL + "WarrantyDurationOption NVARCHAR(255) NULL,";
            sSQL = sSQL + "WarrantyTypeOption NVARCHAR(255) NULL,";
            sSQL = sSQL + "EAN NVARCHAR(50) NULL,";
            // ExtendedHolidayReturns is NOT NULL with no default, so each insert has to state it.
            sSQL = sSQL + "ExtendedHolidayReturns BIT NOT NULL,";
            sSQL = sSQL + "GivenName NVARCHAR(100) NOT NULL,";
            // This is the table's only IDENTITY column; SQL Server allows at most one per table.
            sSQL = sSQL + "WLProfileID BIGINT NOT NULL IDENTITY,";
            // The constraint is named PK_eBayReturnProfiles rather than after the table. Any
            // statement that drops or alters this key by name must use that exact name.
            sSQL = sSQL + "CONSTRAINT PK_eBayReturnProfiles PRIMARY KEY (eBayUserID, SiteID, ProfileID))";

            //open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                SqlCommand cmd = new SqlCommand(sSQL, cn);

                //create table
                cmd.ExecuteNonQuery();
            }

            //return
            return true;
        }

        /// <summary>
        /// Create data table
        /// </summary>
        /// <param name="tableNames">List of eBay table names</param>
        public Boolean CreateTable_eBaySellerAccounts(string[] tableNames)
        {
            //check table exists
            if (DoesTableExist(Common.TableNamesEnum.eBaySellerAccounts.ToString(), tableNames) == true) return true;

            string sSQL = "CREATE TABLE " + TableNamesEnum.eBaySellerAccounts.ToString() + "(";

            sSQL = sSQL + "UserID NVARCHAR(50) NOT NULL,";
            // The token is required, so a seller row cannot be stored until a token exists. Tokens
            // longer than 4000 characters are rejected.
            sSQL = sSQL + "eBayAuthToken NVARCHAR(4000) NOT NULL,";
            sSQL = sSQL + "Site NVARCHAR(15) NOT NULL,";
            sSQL = sSQL + "HardExpirationTime DATETIME NULL,";
            sSQL = sSQL + "LastUpdatedOn DATETIME NULL,";

            sSQL = sSQL + "BillingEmail NVARCHAR(255) NULL,";
            sSQL = sSQL + "Email NVARCHAR(255) NULL,";
            sSQL = sSQL + "RegistrationDate DATETIME NULL,";
            sSQL = sSQL + "FeedbackRatingStar NVARCHAR(25) NULL,";
            sSQL = sSQL + "FeedbackScore INT NULL,";
            // Each 'FALSE' default is converted to bit 0, so a new account row starts with all of
            // these flags off unless the insert sets them.
            sSQL = sSQL + "MotorsDealer BIT NOT NULL DEFAULT 'FALSE',";
            sSQL = sSQL + "PayPalAccountLevel NVARCHAR(25) NULL,";
            sSQL = sSQL + "PayPalAccountStatus NVARCHAR(25) NULL,";
            sSQL = sSQL + "PayPalAccountType NVARCHAR(25) NULL,";
            sSQL = sSQL + "DomesticRateTable BIT NOT NULL DEFAULT 'FALSE',";
            sSQL = sSQL + "QualifiedForAuctionOneDayDuration BIT NOT NULL DEFAULT 'FALSE',";
            sSQL = sSQL + "QualifiesForBuyItNow BIT NOT NULL DEFAULT 'FALSE',";
            sSQL = sSQL + "QualifiesForBuyItNowMultiple BIT NOT NULL DEFAULT 'FALSE',";
            sSQL = sSQL + "QualifiesForVariations BIT NOT NULL DEFAULT 'FALSE',";
            sSQL = sSQL + "StoreOwner BIT NOT NULL DEFAULT 'FALSE',";
            sSQL = sSQL + "StoreSite NVARCHAR(25) NULL,";
            sSQL = sSQL + "StoreURL NVARCHAR(255) NULL,";
            sSQL = sSQL + "TopRatedSeller BIT NOT NULL DEFAULT 'FALSE',";
            sSQL = sSQL + "SkypeID NVARCHAR(MAX) NULL,";
            sSQL = sSQL + "UserSubscription NVARCHAR(MAX) NULL,";
            sSQL = sSQL + "SellerProfileOptedIn BIT NOT NULL DEFAULT 'FALSE',";
            sSQL = sSQL + "OfferGlobalShippingProgramPreference BIT NOT NULL DEFAULT 'FALSE',";
            sSQL = sSQL + "NewUserID NVARCHAR(50) NULL,";
            sSQL = sSQL + "DateCreated DATETIME NULL,";
            sSQL = sSQL + "BusinessName NVARCHAR(250) NULL,";
            sSQL = sSQL + "CityName NVARCHAR(100) NULL,";
            // Country holds at most two characters. A longer value fails the insert.
            sSQL = sSQL + "Country NVARCHAR(2) NULL,";
            sSQL = sSQL + "CountryName NVARCHAR(100) NULL,";
            sSQL = sSQL + "Name NVARCHAR(100) NULL,";
            sSQL = sSQL + "Phone NVARCHAR(50) NULL,";
            sSQL = sSQL + "PostalCode NVARCHAR(25) NULL,";
            sSQL = sSQL + "StateOrProvince NVARCHAR(100) NULL,";
            sSQL = sSQL + "Street NVARCHAR(500) NULL,";
            sSQL = sSQL + "Street1 NVARCHAR(500) NULL,";
            sSQL = sSQL + "Street2 NVARCHAR(500) NULL,";
            sSQL = sSQL + "IsOAuth2Token BIT NOT NULL DEFAULT 'false',";
            sSQL = sSQL + "OutOfStockControlPreference BIT NOT NULL DEFAULT 'false',";
            sSQL = sSQL + "RefreshToken NVARCHAR(4000) NULL,";
            sSQL = sSQL + "RefreshTokenExpiresAt DATETIME NULL,";
            // Unlike the other flags, IsIgnored is nullable and has no default. It can therefore
            // be NULL, 0 or 1, and readers have to handle all three.
            sSQL = sSQL + "IsIgnored BIT NULL,";
            sSQL = sSQL + "SigningKeyAsJson NVARCHAR(MAX) NULL,";
            // UserID alone is the key, so Site does not separate accounts. One user ID can have
            // only one row, whatever site it was stored for.
            sSQL = sSQL + "CONSTRAINT PK_eBaySellerAccounts PRIMARY KEY (UserID))";

            //open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                SqlCommand cmd = new SqlCommand(sSQL, cn);

                //create table
                cmd.ExecuteNonQuery();
            }

            //return
            return true;
        }

        /// <summary>
        /// Create data table
        /// </summary>
        /// <param name="tableNames">List of eBay table names</param>
        public Boolean CreateTable_eBayShippingPolicyInfoService(string[] tableNames)
        {
            //check table exists
            if (DoesTableExist(Common.TableNamesEnum.eBayShippingPolicyInfoService.ToString(), tableNames) == true) return true;

            string sSQL = "CREATE TABLE " + TableNamesEnum.eBayShippingPolicyInfoService.ToString() + "(";

            sSQL = sSQL + "eBayUserID NVARCHAR(50) NOT NULL,";
            sSQL = sSQL + "SiteID NVARCHAR(15) NOT NULL,";
            sSQL = sSQL + "ProfileID BIGINT NOT NULL,";
            sSQL = sSQL + "IsDomestic BIT NOT NULL,";
            sSQL = sSQL + "SortOrderID INT NOT NULL,";
            sSQL = sSQL + "ShippingService NVARCHAR(255) NULL,";
            // These amounts are NOT NULL with no default. Every service row must carry all four,
            // using 0 where no charge applies.
            sSQL = sSQL + "ShippingServiceCost DECIMAL(15,2) NOT NULL,";
            sSQL = sSQL + "ShippingServiceAdditionalCost DECIMAL(15,2) NOT NULL,";
            sSQL = sSQL + "ShippingSurcharge DECIMAL(15,2) NOT NULL,";
            sSQL = sSQL + "CODFee DECIMAL(15,2) NOT NULL,";
            sSQL = sSQL + "FreeShipping BIT NOT NULL,";
            sSQL = sSQL + "FastShipping BIT NOT NULL,";
            sSQL = sSQL + "BuyerResponsibleForShipping BIT NOT NULL,";
            sSQL = sSQL + "BuyerResponsibleForPickup BIT NOT NULL,";
            sSQL = sSQL + "ShipToLocationsAsCSV NVARCHAR(255) NULL,";
            // Unlike the profile tables, WLProfileID here is a nullable plain BIGINT, not an
            // IDENTITY. Its value comes only from the insert or stays NULL.
            sSQL = sSQL + "WLProfileID BIGINT NULL,";
            // One shipping profile can own many service rows, split by IsDomestic and ordered by
            // SortOrderID. For example, profile 5 can hold domestic rows 1 and 2 and an
            // international row 1, but not two domestic rows numbered 1.
            sSQL = sSQL + "CONSTRAINT PK_eBayShippingPolicyInfoService PRIMARY KEY (eBayUserID, SiteID, ProfileID, IsDomestic, SortOrderID))";

            //open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                SqlCommand cmd = new SqlCommand(sSQL, cn);

                //create table
                cmd.ExecuteNonQuery();
            }

            //return
            return true;
        }

        /// <summary>
        /// Create data table
        /// </summary>
        /// <param name="tableNames">List of eBay table names</param>
        public Boolean CreateTable_eBayShippingDiscountProfiles(string[] tableNames)
        {
            //check table exists
            if (DoesTableExist(Common.TableNamesEnum.eBayShippingDiscountProfiles.ToString(), tableNames) == true) return true;

            string sSQL = "CREATE TABLE " + TableNamesEnum.eBayShippingDiscountProfiles.ToString() + "(";

            sSQL = sSQL + "eBayUserID NVARCHAR(50) NOT NULL,";
            sSQL = sSQL + "SiteID NVARCHAR(15) NOT NULL,";
            sSQL = sSQL + "DiscountProfileID NVARCHAR(50) NOT NULL,";
            sSQL = sSQL + "DiscountProfileName NVARCHAR(255) NULL,";
            sSQL = sSQL + "DiscountName NVARCHAR(50) NOT NULL,";
            sSQL = sSQL + "IsFlatShippingDiscount BIT NOT NULL,";
            // All five columns form the key. The same DiscountName can appear under one discount
            // profile twice only when IsFlatShippingDiscount differs.
            sSQL = sSQL + "CONSTRAINT PK_eBayShippingDiscountProfiles PRIMARY KEY (eBayUserID, SiteID, DiscountProfileID, DiscountName, IsFlatShippingDiscount))";

            //open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                SqlCommand cmd = new SqlCommand(sSQL, cn);

                //create table
                cmd.ExecuteNonQuery();
            }

            //return
            return true;
        }

        /// <summary>
        /// Create data table
        /// </summary>
        /// <param name="tableNames">List of eBay table names</param>
        public Boolean CreateTable_eBayShippingProfiles(string[] tableNames)
        {
            //check table exists
            if (DoesTableExist(Common.TableNamesEnum.eBayShippingProfiles.ToString(), tableNames) == true) return true;

            string sSQL = "CREATE TABLE " + TableNamesEnum.eBayShippingProfiles.ToString() + "(";

            sSQL = sSQL + "eBayUserID NVARCHAR(50) NOT NULL,";
            sSQL = sSQL + "SiteID NVARCHAR(15) NOT NULL,";
            sSQL = sSQL + "ProfileID BIGINT NOT NULL,";
            sSQL = sSQL + "ProfileName NVARCHAR(100) NOT NULL,";
            sSQL = sSQL + "ProfileVersion NVARCHAR(25) NULL,";
            sSQL = sSQL + "ProfileDesc NVARCHAR(255) NULL,";
            sSQL = sSQL + "DeletedDate DATETIME NULL,";
            sSQL = sSQL + "CategoryGroupNamesAsCSV NVARCHAR(25) NULL,";
            sSQL = sSQL + "DefaultCategoryGroupName NVARCHAR(25) NULL,";
            sSQL = sSQL + "DispatchTimeMax INT NULL,";
            sSQL = sSQL + "DispatchTimeReason NVARCHAR(255) NULL,";
            sSQL = sSQL + "ShippingOption NVARCHAR(10) NULL,";
            // Both location lists are NVARCHAR(MAX), so the comma-separated values are not limited
            // in length here, unlike the 25-character category lists above.
            sSQL = sSQL + "ExcludeShipToLocationsAsCSV NVARCHAR(MAX) NULL,";
            sSQL = sSQL + "ShipToLocationsAsCSV NVARCHAR(MAX) NULL,";
            sSQL = sSQL + "DomesticShippingType NVARCHAR(25) NULL,";
            sSQL = sSQL + "DomesticPackagingHandlingCosts DECIMAL(15,2) NULL,";
            sSQL = sSQL + "DomesticRateTable NVARCHAR(255) NULL,";
            sSQL = sSQL + "ApplyDomesticPromoShippingProfile BIT NULL,";
            // This column allows 20 characters, while DiscountProfileID in
            // eBayShippingDiscountProfiles allows 50. A longer ID from that table does not fit
            // here.
            sSQL = sSQL + "DomesticShippingDiscountProfileID NVARCHAR(20) NULL,";
            sSQL = sSQL + "InternationalShippingType NVARCHAR(25) NULL,";
            sSQL = sSQL + "InternationalPackagingHandlingCosts DECIMAL(15,2) NULL,";
            sSQL = sSQL + "InternationalRateTable NVARCHAR(255) NULL,";
            sSQL = sSQL + "ApplyInternationalPromoShippingProfile BIT NULL,";
            sSQL = sSQL + "InternationalShippingDiscountProfileID NVARCHAR(20) NULL,";
            sSQL = sSQL + "CurrencyID NVARCHAR(10) NULL,";
            sSQL = sSQL + "GlobalShipping BIT NULL,";
            sSQL = sSQL + "GivenName NVARCHAR(100) NOT NULL,";
            // WLProfileID is generated by SQL Server on insert, as in the other profile tables,
            // and stays outside the key.
            sSQL = sSQL + "WLProfileID BIGINT NOT NULL IDENTITY,";
            sSQL = sSQL + "CONSTRAINT PK_eBayShippingProfiles PRIMARY KEY (eBayUserID, SiteID, ProfileID))";

            //open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                SqlCommand cmd = new SqlCommand(sSQL, cn);

                //create table
                cmd.ExecuteNonQuery();
            }

            //return
            return true;
        }

        /// <summary>
        /// Create data table
        /// </summary>
        /// <param name="tableNames">List of eBay table names</param>
        public Boolean CreateTable_eBayShippingService(string[] tableNames)
        {
            //check table exists
            if (DoesTableExist(Common.TableNamesEnum.eBayShippingService.ToString(), tableNames) == true) return true;

            string sSQL = "CREATE TABLE " + TableNamesEnum.eBayShippingService.ToString() + "(";

            sSQL = sSQL + "SiteID  NVARCHAR(15) NOT NULL,";
            sSQL = sSQL + "ShippingServiceID INT NOT NULL,";
            sSQL = sSQL + "Description NVARCHAR(255) NULL,";
            sSQL = sSQL + "ExpeditedService BIT NULL,";
            sSQL = sSQL + "InternationalService BIT NULL,";
            sSQL = sSQL + "ShippingService NVARCHAR(255) NULL,";
            sSQL = sSQL + "ShippingTimeMax INT NULL,";
            sSQL = sSQL + "ShippingTimeMin INT NULL,";
            sSQL = sSQL + "ShippingServiceCode NVARCHAR(50) NULL,";
            sSQL = sSQL + "DimensionsRequired BIT NULL,";
            sSQL = sSQL + "ValidForSellingFlow BIT NULL,";
            sSQL = sSQL + "SurchargeApplicable BIT NULL,";
            sSQL = sSQL + "CODService BIT NULL,";
            sSQL = sSQL + "MappedToShippingServiceID INT NULL,";
            sSQL = sSQL + "CostGroupFlat NVARCHAR(50) NULL,";
            sSQL = sSQL + "WeightRequired BIT NULL,";
            sSQL = sSQL + "ShippingCategory NVARCHAR(50) NULL,";
            sSQL = sSQL + "ServiceTypes NVARCHAR(500) NULL,";
            sSQL = sSQL + "ShippingPackages NVARCHAR(500) NULL,";
            sSQL = sSQL + "ShippingCarriers NVARCHAR(500) NULL,";
            // A shipping service ID has to be unique only within a site. The same
            // ShippingServiceID can appear once for each SiteID.
            sSQL = sSQL + "CONSTRAINT PK_eBayShippingService PRIMARY KEY (SiteID, ShippingServiceID))";

            //open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                SqlCommand cmd = new SqlCommand(sSQL, cn);

                //create table
                cmd.ExecuteNonQuery();
            }

            //return
            return true;
        }

        /// <summary>
        /// Create data table
        /// </summary>
        /// <param name="tableNames">List of eBay table names</param>
        public Boolean CreateTable_eBaySiteProperties(string[] tableNames)
        {
            //check table exists
            if (DoesTableExist(Common.TableNamesEnum.eBaySiteProperties.ToString(), tableNames) == true) return true;

            string sSQL = "CREATE TABLE " + TableNamesEnum.eBaySiteProperties.ToString() + "(";
            sSQL = sSQL + "SiteID NVARCHAR(15) NOT NULL,";
            sSQL = sSQL + "CategoryTreeId NVARCHAR(25) NULL,";
            // LatestCategoryVersion and MinimumReservePrice are required with no default, so a
            // site row cannot be inserted without them.
            sSQL = sSQL + "LatestCategoryVersion NVARCHAR(25) NOT NULL,";
            sSQL = sSQL + "MinimumReservePrice DECIMAL(15,2) NOT NULL,";
            sSQL = sSQL + "ReduceReserveAllowed BIT NULL,";
            sSQL = sSQL + "ReservePriceAllowed BIT NULL,";
            sSQL = sSQL + "AttributeSystemVersion NVARCHAR(25) NULL,";
            sSQL = sSQL + "LastUpdatedOn DATETIME NULL,";
            // SiteID alone is the key, so the table keeps a single properties row per site.
            sSQL = sSQL + "CONSTRAINT PK_eBaySiteProperties PRIMARY KEY (SiteID))";

            //open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                SqlCommand cmd = new SqlCommand(sSQL, cn);

                //create table
                cmd.ExecuteNonQuery();
            }

            //return
            return true;
        }
        #endregion

        #region "tables_cart_api"

        /// <summary>
        /// Create data table
        /// </summary>
        /// <param name="tableNames">List of FacebookAccounts table names</param>
        public Boolean CreateTable_FacebookAccounts(string[] tableNames)
        {
            //1 Check table exists
            if (DoesTableExist(Common.TableNamesEnum.FacebookAccounts.ToString(), tableNames) == true) return true;

            string sSQL = "CREATE TABLE " + TableNamesEnum.FacebookAccounts.ToString() + "(";

            sSQL = sSQL + "AccountName NVARCHAR(50) NOT NULL,";
            sSQL = sSQL + "AccessToken NVARCHAR(4000) NOT NULL,";
            // Expires is required, so an account can only be stored together with an expiry time.
            sSQL = sSQL + "Expires DateTime NOT NULL,";
            // AccountName is the whole key, so storing a token for an existing account name needs
            // an update rather than a second insert.
            sSQL = sSQL + "CONSTRAINT PK_FacebookAccounts PRIMARY KEY (AccountName))";

            //open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                SqlCommand cmd = new SqlCommand(sSQL, cn);

                //create table
                cmd.ExecuteNonQuery();
            }

            //return
            return true;
        }
        #endregion

        #region "tables_common"



        /// <summary>
        /// Create table - Folders
        /// Table definition and schema changes handled in this function
        /// </summary>
        /// <param name="tableNames"></param>
        /// <returns></returns>
        public Boolean CreateTable_Folders(string[] tableNames)
        {
            //0. Constants and declarations
            string sTableName = Common.TableNamesEnum.Folders.ToString();

            //1. Check the table exists in the database
            if (DoesTableExist(sTableName, tableNames) == true) return true;

            //2. Create new data table
            string sSQL = "CREATE TABLE " + sTableName + "(";
            // FolderID is generated by SQL Server as an IDENTITY, starting at 1 by default, so
            // inserts leave it out and read the new value back afterwards if they need it.
            sSQL = sSQL + "FolderID BIGINT NOT NULL IDENTITY,";
            sSQL = sSQL + "Title NVARCHAR(100) NOT NULL,";
            sSQL = sSQL + "FolderType NVARCHAR(50) NOT NULL,";
            // ParentFolderID is nullable and has no foreign key. A top-level folder stores NULL,
            // and the schema does not check that a given parent exists.
            sSQL = sSQL + "ParentFolderID BIGINT NULL,";
            sSQL = sSQL + "IsSystem BIT NOT NULL,";
            sSQL = sSQL + "IsRuleBased BIT NOT NULL,";
            sSQL = sSQL + "DisplayOrder INT NOT NULL,";
            sSQL = sSQL + "SQLStatement NVARCHAR(MAX) NULL,";
            sSQL = sSQL + "CountSQLStatement NVARCHAR(MAX) NULL,";
            sSQL = sSQL + "DateCreated DATETIME NOT NULL,";
            sSQL = sSQL + "BTFolderID BIGINT NULL,";
            sSQL = sSQL + "CONSTRAINT PK_Folders PRIMARY KEY (FolderID))";

            //2.1 open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                // The index statements reuse the same connection and run only after the CREATE
                // TABLE succeeds. They are not wrapped in a transaction, so if one throws, the
                // table stays and a later call returns early at the existence check without
                // running them again.
                SqlCommand cmd = new SqlCommand(sSQL, cn);
                //create table and its indexes
                cmd.ExecuteNonQuery();
                // The unique index allows a title to repeat only across different folder types.
                // Two folders titled X of the same FolderType are rejected, while one of each of
                // two types is allowed.
                sSQL = "CREATE UNIQUE INDEX UIDX_Folders_Title ON [" + sTableName + "] (FolderType, Title)";
                cmd = new SqlCommand(sSQL, cn);
                cmd.ExecuteNonQuery();
                // The literal [Folders] names the same table as sTableName, because an enum
                // member's ToString returns its own name.
                sSQL = "CREATE INDEX IDX_Folders_FT ON [Folders] (FolderType)";
                cmd = new SqlCommand(sSQL, cn);
                cmd.ExecuteNonQuery();


            }
            //return
            return true;
        }

        /// <summary>
        /// Create table - FolderCounts
        /// Table definition and schema changes handled in this function
        /// </summary>
        /// <param name="tableNames"></param>
        /// <returns></returns>
        public Boolean CreateTable_FolderCounts(string[] tableNames)
        {
            //0. Constants and declarations
            string sTableName = Common.TableNamesEnum.FolderCounts.ToString();

            //1. Check the table exists in the database
            if (DoesTableExist(sTableName, tableNames) == true) return true;

            //2. Create new data table
            string sSQL = "CREATE TABLE " + sTableName + "(";
            sSQL = sSQL + "SiteCode NVARCHAR(15) NOT NULL,";
            sSQL = sSQL + "eBayUserID NVARCHAR(50) NOT NULL,";
            sSQL = sSQL + "FolderType NVARCHAR(50) NOT NULL,";
            sSQL = sSQL + "FolderID BIGINT NOT NULL,";
            sSQL = sSQL + "IsSystem BIT NOT NULL,";
            sSQL = sSQL + "Count BIGINT NOT NULL,";
            // The five key columns give one count per folder, per seller, per site, with IsSystem
            // included. The same FolderID can thus hold separate counts for two sellers on one
            // site.
            sSQL = sSQL + "CONSTRAINT PK_FolderCounts PRIMARY KEY ([SiteCode], [eBayUserID], [FolderType], [FolderID], [IsSystem]))";

            //2.2 open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                SqlCommand cmd = new SqlCommand(sSQL, cn);
                //create table
                cmd.ExecuteNonQuery();


            }
            //return
            return true;
        }

        /// <summary>
        /// Create table - FolderContents
        /// Table definition and schema changes handled in this function
        /// </summary>
        /// <param name="tableNames"></param>
        /// <returns></returns>
        public Boolean CreateTable_FolderContents(string[] tableNames)
        {
            //0. Constants and declarations
            string sTableName = Common.TableNamesEnum.FolderContents.ToString();

            //1. Check the table exists in the database
            if (DoesTableExist(sTableName, tableNames) == true) return true;

            //2. Create new data table
            string sSQL = "CREATE TABLE " + sTableName + "(";
            // FolderID here has no foreign key, so rows can refer to a folder ID that the Folders
            // table does not hold.
            sSQL = sSQL + "FolderID BIGINT NOT NULL,";
            sSQL = sSQL + "ContentID NVARCHAR(50) NOT NULL,";
            sSQL = sSQL + "ContentType NVARCHAR(50) NOT NULL,";
            // Because ContentType is in the key, one folder can hold content ID 123 once as each
            // of two types. Adding the same ID with the same type twice is rejected.
            sSQL = sSQL + "CONSTRAINT PK_FolderContents PRIMARY KEY (FolderID, ContentID, ContentType))";

            //2.3 open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                SqlCommand cmd = new SqlCommand(sSQL, cn);
                //create table
                cmd.ExecuteNonQuery();


            }
            //return
            return true;
        }

        /// <summary>
        /// Create table - Inventory
        /// Table definition and schema changes handled in this function
        /// </summary>
        /// <param name="tableNames"></param>
        /// <returns></returns>
        public Boolean CreateTable_Inventory(string[] tableNames)
        {
            //0. Constants and declarations
            string sTableName = Common.TableNamesEnum.Inventory.ToString();

            //1. Check the table exists in the database
            if (DoesTableExist(sTableName, tableNames) == true) return true;

            //2. Create new data table
            string sSQL = "CREATE TABLE " + sTableName + "(";
            // InventoryID defaults to 0 while also being the whole key. Only one row can rely on
            // the default; a second insert that omits the ID collides on key 0.
            sSQL = sSQL + "InventoryID BIGINT NOT NULL DEFAULT 0,";
            sSQL = sSQL + "QtyOpening INT NOT NULL DEFAULT 0,"; //Opening balance
            sSQL = sSQL + "QtyInwards INT NOT NULL DEFAULT 0,"; //New stock coming in
            sSQL = sSQL + "QtySold INT NOT NULL DEFAULT 0,";    //Quantity sold
            sSQL = sSQL + "QtySoldAndShipped INT NOT NULL DEFAULT 0,";
            sSQL = sSQL + "QtyShippedReturned INT NOT NULL DEFAULT 0,";
            // With QtyOpening 10, QtyInwards 5, QtySoldAndShipped 3 and QtyShippedReturned 1, the
            // stored QtyInStock is 10 + 5 - 3 + 1 = 13. The table stores the result and does not
            // compute it, so the code writing rows must keep it consistent.
            sSQL = sSQL + "QtyInStock INT NOT NULL DEFAULT 0,"; //Current physical stocks --> QtyOpening + QtyInwards - QtySoldAndShipped + QtyShippedReturned
            sSQL = sSQL + "QtyScheduled INT NOT NULL DEFAULT 0,";       //Stock in listings that are scheduled to begin someday in the future
            sSQL = sSQL + "QtyActive INT NOT NULL DEFAULT 0,";  //Stock in active listings
            // With QtyInStock 13 and QtyActive 4, QtyToShip would be 13 - 4 = 9.
            sSQL = sSQL + "QtyToShip INT NOT NULL DEFAULT 0,";  //Instock - Active
            // With QtyInStock 13, QtyScheduled 2 and QtyActive 4, QtyAvailableToList would be 13 -
            // 2 - 4 = 7 before subtracting stock in review, which no column in this table holds.
            sSQL = sSQL + "QtyAvailableToList INT NOT NULL DEFAULT 0,"; //Instock - Scheduled - Active - Stock in review
            // Every quantity column defaults to 0, so a row inserted with only InventoryID starts
            // with all counts at zero and UpdatedOn NULL.
            sSQL = sSQL + "NumListings INT NOT NULL DEFAULT 0,";
            sSQL = sSQL + "UpdatedOn DATETIME NULL,";
            sSQL = sSQL + "CONSTRAINT PK_Inventory PRIMARY KEY (InventoryID))";

            //2.4 open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                SqlCommand cmd = new SqlCommand(sSQL, cn);
                //create table
                cmd.ExecuteNonQuery();


            }
            //return
            return true;
        }

        /// <summary>
        /// Create table - InvoiceTemplates
        /// Table definition and schema changes handled in this function
        /// </summary>
        /// <param name="tableNames"></param>
        /// <returns></returns>
        public Boolean CreateTable_InvoiceTemplates(string[] tableNames)
        {
            //0. Constants and declarations
            string sTableName = Common.TableNamesEnum.InvoiceTemplates.ToString();

            //1. Check the table exists in the database
            if (DoesTableExist(sTableName, tableNames) == true) return true;

            //2. Create new data table
            string sSQL = "CREATE TABLE " + sTableName + "(";
            // TemplateID is generated by SQL Server, so inserts leave it out.
            sSQL = sSQL + "TemplateID BIGINT NOT NULL IDENTITY,";
            sSQL = sSQL + "Title NVARCHAR(100) NOT NULL,";
            sSQL = sSQL + "HTMLContent NVARCHAR(MAX) NULL,";
            // The 'false' defaults are stored as bit 0, so a template added without these flags is
            // neither a system nor a default template.
            sSQL = sSQL + "IsSystem BIT NOT NULL DEFAULT 'false',";
            // The schema does not limit IsDefault to one row. Keeping a single default template is
            // left to the code that writes this table.
            sSQL = sSQL + "IsDefault BIT NOT NULL DEFAULT 'false',"; //This becomes the default invoice template on the system
            // DateCreated is required with no default, so every insert must supply the creation
            // time itself.
            sSQL = sSQL + "DateCreated DATETIME NOT NULL,";
            sSQL = sSQL + "CONSTRAINT PK_InvoiceTemplates PRIMARY KEY (TemplateID))";

            //2.5 open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                SqlCommand cmd = new SqlCommand(sSQL, cn);
                //create table
                cmd.ExecuteNonQuery();
            }
            //return
            return true;
        }

        /// <summary>
        /// Create table - InvoiceTemplateTags
        /// Table definition and schema changes handled in this function
        /// </summary>
        /// <param name="tableNames"></param>
        /// <returns></returns>
        public Boolean CreateTable_InvoiceTemplateTags(string[] tableNames)
        {
            //0. Constants and declarations
            string sTableName = Common.TableNamesEnum.InvoiceTemplateTags.ToString();

            //1. Check the table exists in the database
            if (DoesTableExist(sTableName, tableNames) == true) return true;

            //2. Create new data table
            string sSQL = "CREATE TABLE " + sTableName + "(";
            sSQL = sSQL + "TagName NVARCHAR(100) NOT NULL,";
            sSQL = sSQL + "Description NVARCHAR(250) NOT NULL,";
            sSQL = sSQL + "HTMLContent NVARCHAR(MAX) NULL,";
            sSQL = sSQL + "IsSystem BIT NOT NULL,";
            // TagName alone is the key, so each tag name can be defined once. A second definition
            // has to update the existing row.
            sSQL = sSQL + "CONSTRAINT PK_InvoiceTemplateTags PRIMARY KEY (TagName))";

            //2.6 open connection and create command
            using (SqlConnection cn = (SqlConnection)GetConnection(true))
            {
                SqlCommand cmd = new SqlCommand(sSQL, cn);
                //create table
                cmd.ExecuteNonQuery();
            }
            //return
            return true;
        }

        #endregion tables_common


    }
}
