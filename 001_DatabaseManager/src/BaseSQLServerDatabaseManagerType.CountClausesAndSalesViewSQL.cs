/*
 * Builds SQL Server query text for listings, listing templates, products and orders. Most methods
 * return WHERE-clause fragments for counts; a few return full SELECT and COUNT statements for the
 * products and transactions views, and one runs an UPDATE that moves rows into or out of the
 * waiting-to-upload state. Fragments refer to tables by the aliases that GetTablePrefix returns,
 * so they only work inside queries whose FROM clause joins those tables under the same aliases, as
 * the view FROM-clause builders here do. Many fragments extend others: the sold, unsold and relist
 * clauses all start from the ended-listings clause, so a change to a base clause reaches every
 * clause built on it. Fragments with @p1 or @p2 placeholders need the caller to bind those values
 * in its own parameter array. The view FROM clauses end with a 1 = 1 predicate so that further
 * conditions can be appended with AND.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using Microsoft.SqlServer.Management.Smo;
using DataObject;
using System.Windows;
using Common;
using eBayAPIManager.ebaySvc;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Security.Cryptography;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        // ------------------------------ QUERY GETTERS ------------------------------ \\




        // ---------------- LISTING TEMPLATES --------------- \\

        public string GetCountOfPotentialDuplicateTemplatesWhereClause()
        {
            // Matches templates whose combined key (seller, listing type, title, country,
            // currency, start price) occurs on more than one row, by comparing each row's key
            // against the keys of GROUP BY groups that have COUNT(*) > 1.
            string listingTableName = GetTablePrefix(TableNamesEnum.ListingTemplates);
            // The version string is tested by its major-version prefix only, so every minor
            // release of those two majors takes the older branch.
            string sqlServerProductVersion = GetSqlServerProductVersion;

            // SQL Server 2005 and 2008 do not support the function CONCAT
            if (sqlServerProductVersion.StartsWith("9.") || sqlServerProductVersion.StartsWith("10."))
            {
                // Without CONCAT the key is built with the + operator, which needs string
                // operands, so the numeric StartPrice is CONVERTed to NVARCHAR(20) before it is
                // joined to the text columns.
                return "(" + listingTableName + ".eBayUserID + " + listingTableName + ".ListingType + " + listingTableName + ".Title + " + listingTableName + ".Country + " + listingTableName + ".Currency + CONVERT(NVARCHAR(20), " + listingTableName + ".StartPrice)) IN (SELECT (eBayUserID + ListingType + Title + Country + Currency + CONVERT(NVARCHAR(20), StartPrice)) FROM ListingTemplates GROUP BY eBayUserID, ListingType, Title, Country, Currency, StartPrice HAVING COUNT(*) > 1)"; ;
            }

            // CONCAT converts StartPrice implicitly, so the same six columns can be passed as they
            // are on both sides of the IN.
            return "CONCAT(" + listingTableName + ".eBayUserID, " + listingTableName + ".ListingType, " + listingTableName + ".Title, " + listingTableName + ".Country, " + listingTableName + ".Currency, " + listingTableName + ".StartPrice) IN (SELECT CONCAT(eBayUserID, ListingType, Title, Country, Currency, StartPrice) FROM ListingTemplates GROUP BY eBayUserID, ListingType, Title, Country, Currency, StartPrice HAVING COUNT(*) > 1)";
        }

        // ---------------- LISTINGS --------------- \\

        public static string GetCountOfSoldListingsWhereClause()
        {
            // Sold means ended and either at least one unit sold on eBay or flagged as sold
            // elsewhere; for example QuantitySold 0 with MarkedAsSoldOffeBay true still counts as
            // sold.
            string listingTableName = GetTablePrefix(TableNamesEnum.Listing);

            string whereClause =
                GetCountOfEndedListingsWhereClause();

            // The extra condition is wrapped in parentheses so that its OR cannot bind to the AND
            // terms of the ended-listings clause.
            whereClause = whereClause + " AND (" +
                listingTableName + ".QuantitySold > 0 OR " +
                listingTableName + ".MarkedAsSoldOffeBay = 'true')";

            return whereClause;
        }

        /// <summary>
        /// This set is a subset of the sold set: ended listings with no eBay sales that were marked
        /// as sold off eBay.
        /// </summary>
        public static string GetCountOfSoldOffeBayListingsWhereClause()
        {
            string listingTableName = GetTablePrefix(TableNamesEnum.Listing);

            string whereClause =
                GetCountOfEndedListingsWhereClause();

            whereClause = whereClause + " AND (" +
                listingTableName + ".QuantitySold = 0 AND " +
                listingTableName + ".MarkedAsSoldOffeBay = 'true')";

            return whereClause;
        }

        /// <summary>
        /// Unsold is the complement of the sold clause among ended listings: no units sold and not
        /// marked as sold off eBay.
        /// </summary>
        public static string GetCountOfUnsoldListingsWhereClause()
        {
            string listingTableName = GetTablePrefix(TableNamesEnum.Listing);

            string whereClause =
                GetCountOfEndedListingsWhereClause();

            whereClause = whereClause + " AND (" +
                listingTableName + ".QuantitySold = 0 AND " +
                listingTableName + ".MarkedAsSoldOffeBay = 'false')";

            return whereClause;
        }

        /// <summary>
        /// Unlike the unsold clause, this compares QuantitySold with Quantity, so Quantity 5 with
        /// QuantitySold 2 passes here, while Quantity 5 with QuantitySold 5 does not.
        /// </summary>
        public static string GetCountOfUnsoldOrPartiallySoldListingsWhereClause()
        {
            string listingTableName = GetTablePrefix(TableNamesEnum.Listing);

            string whereClause =
                GetCountOfEndedListingsWhereClause();

            whereClause = whereClause + " AND (" +
                listingTableName + ".QuantitySold < " + listingTableName + ".Quantity AND " +
                listingTableName + ".MarkedAsSoldOffeBay = 'false')";

            return whereClause;
        }

        /// <summary>
        /// Narrows the unsold clause to auction listings; both the Auction and Chinese type codes
        /// are accepted, their text taken from the enum names.
        /// </summary>
        public string GetCountOfUnsoldAuctionListingsWhereClause()
        {
            string unsoldWhereClause = GetCountOfUnsoldListingsWhereClause();

            string listingTableName = GetTablePrefix(TableNamesEnum.Listing);
            // The two type tests are parenthesised so that the OR stays inside this term and does
            // not widen the AND chain before it.
            unsoldWhereClause = unsoldWhereClause + " AND (" +
                listingTableName + ".ListingType = '" + ListingTypeCodeType.Auction.ToString() + "' OR " +
                listingTableName + ".ListingType = '" + ListingTypeCodeType.Chinese.ToString() + "')";

            return unsoldWhereClause;
        }

        /// <summary>
        /// Narrows the unsold clause to a single listing type, so one equality needs no
        /// parentheses.
        /// </summary>
        public string GetCountOfUnsoldFixedPriceListingsWhereClause()
        {
            string unsoldWhereClause = GetCountOfUnsoldListingsWhereClause();

            string listingTableName = GetTablePrefix(TableNamesEnum.Listing);
            unsoldWhereClause = unsoldWhereClause + " AND " +
                listingTableName + ".ListingType = '" + ListingTypeCodeType.FixedPriceItem.ToString() + "'";

            return unsoldWhereClause;
        }

        /// <summary>
        /// Relistable means ended with units left and not already relisted: a listing is treated as
        /// relisted once its eBayItemID appears as some listing's RelistedItemID.
        /// </summary>
        public string GetCountOfRelistableListingsWhereClause()
        {
            string unsoldOrPartiallySoldWhereClause = GetCountOfUnsoldOrPartiallySoldListingsWhereClause();

            string listingTableName = GetTablePrefix(TableNamesEnum.Listing);
            // The subquery drops NULL RelistedItemIDs because NOT IN against a list that holds a
            // NULL matches no row at all.
            return unsoldOrPartiallySoldWhereClause + " AND " + listingTableName + ".eBayItemID NOT IN (SELECT DISTINCT RelistedItemID FROM Listing WHERE RelistedItemID IS NOT NULL)";
        }

        /// <summary>
        /// Stacks three tests: unsold auction, not yet relisted, and ended no more than 45 days ago
        /// in UTC; a listing that ended 30 days ago passes, one that ended 46 days ago fails.
        /// </summary>
        public string GetCountOfEligibleForRelistFeeCreditListingsWhereClause()
        {
            string unsoldWhereClause = GetCountOfUnsoldAuctionListingsWhereClause();

            string listingTableName = GetTablePrefix(TableNamesEnum.Listing);

            return unsoldWhereClause + " AND " +
                listingTableName + ".eBayItemID NOT IN (SELECT DISTINCT RelistedItemID FROM Listing WHERE RelistedItemID IS NOT NULL)" +
                " AND GETUTCDATE() <= DATEADD(DAY, 45, " + listingTableName + ".EndTime)";
        }


        /// <summary>
        /// Template state clauses below build on this unarchived test, so any change to it moves
        /// every one of them.
        /// </summary>
        public static string GetCountOfUnArchivedListingTemplatesWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.ListingTemplates);

            string whereClause = tablePrefix + ".IsArchived = 'false'";

            return whereClause;
        }

        /// <summary>
        /// A template counts as having a submission error only while no listing has ever been
        /// created from it; once DateLastListingCreated is set the error no longer counts here.
        /// </summary>
        public static string GetCountOfListingTemplatesWithSubmissionErrorWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.ListingTemplates);

            // DateLastListingCreated is not qualified with the template alias, so it resolves
            // against whichever joined table owns that column name.
            string whereClause = GetCountOfUnArchivedListingTemplatesWhereClause() + " AND " +
                tablePrefix + ".SubmissionError IS NOT NULL AND DateLastListingCreated IS NULL";

            return whereClause;
        }

        public static string GetCountOfArchivedListingTemplatesWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.ListingTemplates);

            string whereClause = tablePrefix + ".IsArchived = 'true'";

            return whereClause;
        }

        public static string GetCountOfArchivedListingsWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            string whereClause = tablePrefix + ".IsArchived = 'true'";

            return whereClause;
        }

        public static string GetCountOfListingsPostedToFacebookWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            string whereClause = tablePrefix + ".IsArchived = 'false' AND " + tablePrefix + ".SentToFacebook = 'true'";

            return whereClause;
        }

        public static string GetCountOfListingsNotPostedToFacebookWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            string whereClause = tablePrefix + ".IsArchived = 'false' AND " + tablePrefix + ".SentToFacebook = 'false'";

            return whereClause;
        }

        public static string GetCountOfListingsTweetedWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            string whereClause = tablePrefix + ".IsArchived = 'false' AND " + tablePrefix + ".SentToTwitter = 'true'";

            return whereClause;
        }

        public static string GetCountOfListingsNotTweetedWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            string whereClause = tablePrefix + ".IsArchived = 'false' AND " + tablePrefix + ".SentToTwitter = 'false'";

            return whereClause;
        }

        /// <summary>
        /// Counts unarchived base listings that carry a scheduling error and have no eBay status or
        /// an Active one.
        /// </summary>
        public static string GetCountOfSubmissionErrorsWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            string whereClause = tablePrefix + ".IsArchived = 'false'";

            // a listing with submission error is one that does not have an eBay status or its status is active...
            whereClause += string.Format(" AND ({0}.ListingStatus IS NULL OR {1}.ListingStatus = '{2}')", tablePrefix, tablePrefix, ListingStatusCodeType.Active);

            // BaseListingID IS NULL keeps only base listings, so revision rows that point at a
            // base are not counted a second time.
            whereClause = whereClause + " AND " + tablePrefix + ".WLSchedulingError IS NOT NULL AND (" + tablePrefix + ".BaseListingID IS NULL)";

            return whereClause;
        }

        public static string GetCountOfLocallyEditedListingsWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            // edited local listings are base listings with corresponding revisions on eBay...
            string whereClause = tablePrefix + ".IsArchived = 'false'";

            // Three tests: the listing is named as BaseListingID by at least one other row, is
            // itself a base, and has no schedule time or one that is in the past or more than 365
            // days ahead.
            whereClause = whereClause + " AND " + tablePrefix + ".ListingID IN (SELECT DISTINCT BaseListingID FROM Listing WHERE BaseListingID IS NOT NULL) AND " +
                tablePrefix + ".BaseListingID IS NULL AND ((" + tablePrefix + ".ScheduleTime IS NOT NULL AND (" +
                tablePrefix + ".ScheduleTime < GETUTCDATE() OR " +
                tablePrefix + ".ScheduleTime > DATEADD(d, 365, GETUTCDATE())) ) OR (" +
                tablePrefix + ".ScheduleTime IS NULL))";

            return whereClause;
        }

        /// <summary>
        /// includeArchivedListings switches the set rather than widening it: true keeps archived
        /// rows only, false unarchived rows only.
        /// </summary>
        public static string GetCountOfActiveListingsWithBidsWhereClause(SiteCodeType? siteCode, bool includeArchivedListings = false)
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            string whereClause = includeArchivedListings ? tablePrefix + ".IsArchived = 'true'" : tablePrefix + ".IsArchived = 'false'";
            whereClause += " AND ";

            // When no site is given, 1 = 1 stands in for the site test so the AND chain stays
            // valid; @p1 must be bound only when siteCode is not null.
            whereClause = whereClause + tablePrefix + ".BidCount > 0 AND " + tablePrefix + ".ListingStatus = '" +
                ListingStatusCodeType.Active.ToString() + "' AND " +
                (siteCode != null ? tablePrefix + ".Site = @p1" : "1 = 1");

            return whereClause;
        }

        public static string GetCountOfListingsEndedThisMonthWithSaleWhereClause(SiteCodeType? siteCode)
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Transactions);

            string whereClause = tablePrefix + ".CreatedDate >= @p1 AND " +
                (siteCode != null ? tablePrefix + ".ListingSiteID = @p2" : "1 = 1");

            return whereClause;
        }

        /// <summary>
        /// Same archive and site handling as the active-with-bids clause, with the BestOfferEnabled
        /// flag in place of the bid and status tests.
        /// </summary>
        public static string GetCountOfListingsWithBestOfferWhereClause(SiteCodeType? siteCode, bool includeArchivedListings = false)
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            string whereClause = includeArchivedListings ? tablePrefix + ".IsArchived = 'true'" : tablePrefix + ".IsArchived = 'false'";
            whereClause += " AND ";

            whereClause = whereClause + tablePrefix + ".BestOfferEnabled = 'true' AND " +
                (siteCode != null ? tablePrefix + ".Site = @p1" : "1 = 1");

            return whereClause;
        }

        /// <summary>
        /// Needs both the hidden-from-search flag and an Active status, so ended hidden listings
        /// are not counted.
        /// </summary>
        public static string GetCountOfActiveListingsHiddenFromeBaySearchWhereClause(SiteCodeType? siteCode, bool includeArchivedListings = false)
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            string whereClause = includeArchivedListings ? tablePrefix + ".IsArchived = 'true'" : tablePrefix + ".IsArchived = 'false'";
            whereClause += " AND ";

            whereClause = whereClause + tablePrefix + ".HideFromSearch = 'true' AND " + tablePrefix + ".ListingStatus = '" +
                ListingStatusCodeType.Active.ToString() + "' AND " +
                (siteCode != null ? tablePrefix + ".Site = @p1" : "1 = 1");

            return whereClause;
        }

        /// <summary>
        /// Mixes two aliases, so the enclosing query must join ListingRules to Listing; a rule row
        /// with no ExecutionTime is treated as pending.
        /// </summary>
        public static string GetCountOfListingsWithPendingAutomationRulesWhereClause(SiteCodeType? siteCode, bool includeArchivedListings = false)
        {
            string listingTablePrefix = GetTablePrefix(TableNamesEnum.Listing);
            string tablePrefix = GetTablePrefix(TableNamesEnum.ListingRules);

            string whereClause = includeArchivedListings ? listingTablePrefix + ".IsArchived = 'true'" : listingTablePrefix + ".IsArchived = 'false'";
            whereClause += " AND ";

            whereClause = whereClause + tablePrefix + ".ExecutionTime IS NULL AND ";

            // Same site rule as the other clauses: @p1 is referenced only when a site is given,
            // otherwise 1 = 1 closes the AND.
            if (siteCode != null)
            {
                whereClause = whereClause + listingTablePrefix + ".Site = @p1";
            }
            else
            {
                whereClause += "1 = 1";
            }

            return whereClause;
        }

        public static string GetCountOfWorkInProgressListingsWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);
            // Extends the saved-listings clause with an unqualified WaitingToUpload test,
            // splitting saved listings from those queued by the next method.
            return GetCountOfSavedListingsWhereClause() + " AND WaitingToUpload != 'true'";
        }

        /// <summary>
        /// Queued listings are unarchived, carry an eBayItemID beginning with WL-, and have
        /// WaitingToUpload set.
        /// </summary>
        public static string GetCountOfWaitingToUploadListingsWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            string whereClause = tablePrefix + ".IsArchived = 'false'";

            whereClause = whereClause + " AND " +
                tablePrefix + ".eBayItemID LIKE 'WL-%' ";

            // The schedule must be absent, more than 365 days ahead, or already processed without
            // a scheduling error; a listing scheduled 10 days ahead and not yet processed fails
            // this test.
            whereClause = whereClause + " AND " +
                "(ScheduleTime IS NULL OR ScheduleTime > DATEADD(DAY, 365, GETUTCDATE()) OR (WLScheduleProcessedOn IS NOT NULL AND WLSchedulingError IS NULL))";

            whereClause = whereClause + " AND " +
                "(WaitingToUpload = 'true')";

            return whereClause;
        }

        // ---------------- LISTING TEMPLATES --------------- \\

        public static string GetCountOfWorkInProgressTemplatesWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.ListingTemplates);
            // The template state clauses split unarchived templates on DateLastListingCreated:
            // NULL means no listing has been created yet, and the WaitingToUpload flag then
            // separates work in progress from queued templates.
            return GetCountOfUnArchivedListingTemplatesWhereClause() + " AND DateLastListingCreated IS NULL AND WaitingToUpload != 'true'";
        }

        public static string GetCountOfWaitingToUploadTemplatesWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.ListingTemplates);
            return GetCountOfUnArchivedListingTemplatesWhereClause() + " AND DateLastListingCreated IS NULL AND WaitingToUpload = 'true'";
        }

        public static string GetCountOfSubmittedTemplatesWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.ListingTemplates);
            // Any template with at least one created listing counts as submitted, whatever its
            // WaitingToUpload value.
            return GetCountOfUnArchivedListingTemplatesWhereClause() + " AND DateLastListingCreated IS NOT NULL";
        }

        public static string GetCountOfTemplatesHavingSubmissionErrorsWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.ListingTemplates);
            // Unlike the template submission-error clause above, this one does not require
            // DateLastListingCreated to be NULL, so templates that were later listed are still
            // counted.
            return GetCountOfUnArchivedListingTemplatesWhereClause() + " AND SubmissionError IS NOT NULL";
        }

        /// <summary>
        /// Sets or clears WaitingToUpload for the given IDs, treating them as template IDs or
        /// listing IDs by areTemplates.
        /// </summary>
        public void AddToOrRemoveFromWaitingToUpload(List<long> listOfListingTemplateIDs, bool isAdding, bool areTemplates)
        {
            // A null or empty list returns before any SQL is built, which also avoids issuing an
            // empty IN () list.
            if (listOfListingTemplateIDs == null || listOfListingTemplateIDs.Count == 0)
            {
                return;
            }

            // The IDs are written into the statement text as a comma-separated list; only the two
            // flag values travel as parameters.
            string strIDs = UtilsType.CollectionToCSV<long>(listOfListingTemplateIDs);

            string dbCommand;
            // Templates match only the opposite flag value, whereas listings also match a NULL
            // flag, so a listing never given a value can still be added or removed.
            if (areTemplates)
            {
                dbCommand = "UPDATE " + TableNamesEnum.ListingTemplates.ToString() + " SET WaitingToUpload = @p1 WHERE ListingTemplateID IN (" + strIDs + ") AND WaitingToUpload = @p2";
            }
            else
            {
                dbCommand = "UPDATE " + TableNamesEnum.Listing.ToString() + " SET WaitingToUpload = @p1 WHERE ListingID IN (" + strIDs + ") AND (WaitingToUpload = @p2 OR WaitingToUpload IS NULL)";
            }

            // GetDbParameters(2) supplies @p1 and @p2 in index order, so index 0 is the target
            // value and index 1 the value being replaced.
            DbParameter[] dbParams = GetDbParameters(2);
            dbParams[0].Value = isAdding;
            // @p2 is the opposite of the target value, so only rows that are currently in the
            // other state (or, for listings, in none) are updated. Rows already in the target
            // state are left untouched and are not counted as affected.
            dbParams[1].Value = !isAdding;

            ExecuteSQL(dbCommand, dbParams);
        }

        /// <summary>
        /// Joins each product to its inventory row, description row and pictures; the WHERE on Sno
        /// = 1 keeps only products that have a first picture, because a product without pictures
        /// gets NULL Sno from the outer join and fails the test.
        /// </summary>
        private static string GetProductsViewWithDescriptionSQLFromClause()
        {
            string productsTableName = GetTablePrefix(TableNamesEnum.Products);
            string productsDetailsTableName = GetTablePrefix(TableNamesEnum.ProductsDescription);
            string productPicturesTableName = GetTablePrefix(TableNamesEnum.ProductPictures);
            string picturesTableName = GetTablePrefix(TableNamesEnum.Pictures);
            string inventoryTableName = GetTablePrefix(TableNamesEnum.Inventory);

            return "FROM " + TableNamesEnum.Products.ToString() + " " + productsTableName +
                " LEFT OUTER JOIN " + TableNamesEnum.Inventory.ToString() + " " + inventoryTableName +
                " ON " + inventoryTableName + ".InventoryID = " + productsTableName + ".InventoryID" +
                " LEFT OUTER JOIN " + TableNamesEnum.ProductsDescription.ToString() + " " + productsDetailsTableName +
                " ON " + productsDetailsTableName + ".ProductID = " + productsTableName + ".ProductID" +
                " LEFT OUTER JOIN " + TableNamesEnum.ProductPictures.ToString() + " " + productPicturesTableName +
                " ON " + productPicturesTableName + ".ProductID = " + productsTableName + ".ProductID" +
                " LEFT OUTER JOIN " + TableNamesEnum.Pictures.ToString() + " " + picturesTableName +
                " ON " + picturesTableName + ".PictureID = " + productPicturesTableName + ".PictureID" +
                SharedNonUIConstantsType.WHERE + " " + productPicturesTableName + ".Sno = 1";
        }

        /// <summary>
        /// The column list comes from the saved configuration for the products view, chosen by
        /// viewName, and is placed before the shared FROM clause.
        /// </summary>
        public string GetProductsViewWithDescriptionSQL(string viewName = null)
        {
            string columnsToReturn = GetViewColumnsAsCSV(ViewTypeEnum.ProductsView, viewName);
            return "SELECT " + columnsToReturn + " " + GetProductsViewWithDescriptionSQLFromClause();
        }

        /// <summary>
        /// Uses the same FROM clause as the select, so the count matches the joined row set that
        /// the select would return.
        /// </summary>
        public string GetProductsViewWithDescriptionCountSQL()
        {
            string productsTableName = GetTablePrefix(TableNamesEnum.Products);
            return "SELECT COALESCE(COUNT(" + productsTableName + ".ProductID),0) " + GetProductsViewWithDescriptionSQLFromClause();
        }

        /// <summary>
        /// Here the picture filter sits in the ON clause, so products with no first picture still
        /// appear with NULL picture columns, unlike the description variant above.
        /// </summary>
        private static string GetProductsViewSQLFromClause()
        {
            string productsTableName = GetTablePrefix(TableNamesEnum.Products);
            string inventoryTableName = GetTablePrefix(TableNamesEnum.Inventory);
            string productsPicturesTableName = GetTablePrefix(TableNamesEnum.ProductPictures);
            string picturesTableName = GetTablePrefix(TableNamesEnum.Pictures);

            // The WHERE keeps only the current version of a product: rows revised or merged into
            // another product, and rows some later product names as RevisedFromProductID, are
            // excluded.
            return "FROM " + TableNamesEnum.Products.ToString() + " " + productsTableName +
                 " LEFT OUTER JOIN " + TableNamesEnum.Inventory.ToString() + " " + inventoryTableName +
                 " ON " + inventoryTableName + ".InventoryID = " + productsTableName + ".InventoryID" +
                 " LEFT OUTER JOIN " + TableNamesEnum.ProductPictures.ToString() + " " + productsPicturesTableName +
                 " ON (" + productsPicturesTableName + ".ProductID = " + productsTableName + ".ProductID AND (" + productsPicturesTableName + ".Sno = null OR " + productsPicturesTableName + ".Sno = 1)) " +
                 " LEFT OUTER JOIN " + TableNamesEnum.Pictures.ToString() + " " + picturesTableName +
                 " ON " + picturesTableName + ".PictureID = " + productsPicturesTableName + ".PictureID" +
                 " WHERE (" +
                     productsTableName + ".RevisedIntoProductID IS NULL AND " +
                     productsTableName + ".MergedIntoProductID IS NULL AND " +
                     productsTableName + ".ProductID NOT IN (SELECT DISTINCT RevisedFromProductID FROM Products WHERE RevisedFromProductID IS NOT NULL)" +
                 ")";
        }

        /// <summary>
        /// Same column lookup as the description variant, paired with the current-version FROM
        /// clause.
        /// </summary>
        public string GetProductsViewSQL(string viewName = null)
        {
            string columnsToReturn = GetViewColumnsAsCSV(ViewTypeEnum.ProductsView, viewName);
            return "SELECT " + columnsToReturn + " " + GetProductsViewSQLFromClause();
        }

        public string GetProductsViewCountSQL()
        {
            string productsTableName = GetTablePrefix(TableNamesEnum.Products);
            return "SELECT COALESCE(COUNT(" + productsTableName + ".ProductID),0) " + GetProductsViewSQLFromClause();
        }

        /// <summary>
        /// Matches every row, so the all-products count is just the view's own filters.
        /// </summary>
        public string GetCountOfProductsWhereClause()
        {
            return "1 = 1";
        }

        public string GetCountOfProductsTrackingInventoryWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Products);
            return tablePrefix + ".TrackInventory = 'true'";
        }

        public string GetCountOfProductsNotTrackingInventoryWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Products);
            return tablePrefix + ".TrackInventory = 'false'";
        }

        /// <summary>
        /// The three quantity clauses below read the Inventory alias, so they need a query that
        /// joins Inventory, as both products FROM clauses do; products not tracking inventory are
        /// excluded from all three.
        /// </summary>
        public string GetCountOfProductsWithQtyAvailableToListEqualsToZeroWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Products);
            string inventoryTablePrefix = GetTablePrefix(TableNamesEnum.Inventory);

            return tablePrefix + ".TrackInventory = 'true' AND " + inventoryTablePrefix + ".QtyAvailableToList = 0";
        }

        public string GetCountOfProductsWithQtyAvailableToListLessThanZeroWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Products);
            string inventoryTablePrefix = GetTablePrefix(TableNamesEnum.Inventory);

            return tablePrefix + ".TrackInventory = 'true' AND " + inventoryTablePrefix + ".QtyAvailableToList < 0";
        }

        public string GetCountOfProductsWithQtyAvailableToListMoreThanZeroWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Products);
            string inventoryTablePrefix = GetTablePrefix(TableNamesEnum.Inventory);

            return tablePrefix + ".TrackInventory = 'true' AND " + inventoryTablePrefix + ".QtyAvailableToList > 0";
        }

        public string GetCountOfProductsNoyYetListedWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Products);

            // Any product that appears in at least one Listing row is treated as listed.
            return tablePrefix + ".ProductID NOT IN (SELECT DISTINCT ProductID FROM LISTING)";
        }

        public string GetCountOfProductsMarkedObsoleteWhereClause()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Products);

            return tablePrefix + ".IsObsolete = 'true'";
        }

        /// <summary>
        /// Returns one row per inventory record: the subquery picks the highest ProductID for each
        /// InventoryID across all products, and only that product is then kept if it tracks
        /// inventory.
        /// </summary>
        public DataTable GetAllProductsTrackingInventory()
        {
            string inventoryTablePrefix = GetTablePrefix(TableNamesEnum.Inventory);
            string productsTablePrefix = GetTablePrefix(TableNamesEnum.Products);

            string dbCommand = "SELECT " +
                "* FROM " + TableNamesEnum.Inventory.ToString() + " " + inventoryTablePrefix + " INNER JOIN " + TableNamesEnum.Products.ToString() + " " + productsTablePrefix +
                " ON " + productsTablePrefix + ".InventoryID = " + inventoryTablePrefix + ".InventoryID" +
                " WHERE " + productsTablePrefix + ".ProductID IN (SELECT MAX(ProductID) FROM Products GROUP BY InventoryID) AND " + productsTablePrefix + ".TrackInventory = 'true'" +
                " ORDER BY " + productsTablePrefix + ".Title";

            DataTable ibTable = ExecuteSelectSQL(dbCommand);
            // The result is renamed to the Inventory table name, so consumers can refer to it by
            // that name instead of a default.
            ibTable.TableName = TableNamesEnum.Inventory.ToString();

            return ibTable;
        }

        /// <summary>
        /// Transactions join to orders, listings (by matching itemID to eBayItemID) and products
        /// with inner joins, so a transaction whose listing or product row is absent is not
        /// returned; rules and shipping addresses are optional.
        /// </summary>
        public static string GetTransactionsViewSQLFromClause()
        {
            string transactionTableName = GetTablePrefix(TableNamesEnum.Transactions);
            string ordersTableName = GetTablePrefix(TableNamesEnum.Orders);
            string listingsTableName = GetTablePrefix(TableNamesEnum.Listing);
            string ruleListingsTableName = GetTablePrefix(TableNamesEnum.ListingRules);
            string productsTableName = GetTablePrefix(TableNamesEnum.Products);
            string addressesTableName = GetTablePrefix(TableNamesEnum.Addresses);

            // The clause ends with a 1 = 1 predicate so that GetTransactionsViewSQL and the count
            // builder can append further conditions with AND.
            string whereClause = "FROM " +
                TableNamesEnum.Transactions.ToString() + " " + transactionTableName +
                " INNER JOIN " + TableNamesEnum.Orders.ToString() + " " + ordersTableName +
                " ON " + ordersTableName + ".OrderID = " + transactionTableName + ".OrderID" +
                " INNER JOIN " + TableNamesEnum.Listing.ToString() + " " + listingsTableName +
                " ON " + transactionTableName + ".itemID = " + listingsTableName + ".eBayItemID" +
                " INNER JOIN " + TableNamesEnum.Products.ToString() + " " + productsTableName +
                " ON " + productsTableName + ".ProductID = " + listingsTableName + ".ProductID" +
                " LEFT JOIN " + TableNamesEnum.ListingRules.ToString() + " " + ruleListingsTableName +
                " ON " + ruleListingsTableName + ".ListingID = " + listingsTableName + ".ListingID" +
                " LEFT OUTER JOIN " + TableNamesEnum.Addresses.ToString() + " " + addressesTableName +
                " ON " + addressesTableName + ".AddressID = " + ordersTableName + ".ShippingAddressID " +
                SharedNonUIConstantsType.WHERE + "1 = 1";

            return whereClause;
        }

        /// <summary>
        /// Starts from the configured column list for the transactions view and rewrites chosen
        /// column references into subqueries or constants before adding the shared FROM clause and
        /// the site clause.
        /// </summary>
        public string GetTransactionsViewSQL(string viewName, SiteCodeType? siteCode = null)
        {
            string columnsAsCSV = "";

            columnsAsCSV += GetViewColumnsAsCSV(ViewTypeEnum.Transaction, viewName);

            string transactionTableName = GetTablePrefix(TableNamesEnum.Transactions);
            string listingsTableName = GetTablePrefix(TableNamesEnum.Listing);
            string picturesTableName = GetTablePrefix(TableNamesEnum.Pictures);
            string addressesTableName = GetTablePrefix(TableNamesEnum.Addresses);
            string ruleListingsTableName = GetTablePrefix(TableNamesEnum.ListingRules);

            // ------------------------------- FIELD NAME REPLACEMENT(s) ------------------------------- \\

            // replace Thumbnail with subquery to obtain the thumbnail path at run time
            string thumbnailField = picturesTableName + ".Thumbnail";
            // The rewrites below each replace only the first occurrence found with IndexOf,
            // splicing the string as the text before the match, the replacement, and the text
            // after it.
            string thumbnailFromLocalPathField = picturesTableName + ".Thumbnail_From_LocalPath";
            string productImageFolderIDsField = transactionTableName + ".Folder IDs";
            string productImageFolderNamesField = transactionTableName + ".Folder Names";

            // Thumbnail_From_LocalPath must be rewritten before Thumbnail: the shorter name is a
            // prefix of the longer one, so the other order would cut the longer name and leave
            // _From_LocalPath dangling.
            if (columnsAsCSV.Contains(thumbnailFromLocalPathField))
            {
                int thumbnailIndex = columnsAsCSV.IndexOf(thumbnailFromLocalPathField);
                string oldString = thumbnailFromLocalPathField;

                string partBeforeNeedle = columnsAsCSV.Substring(0, thumbnailIndex);
                string partAfterNeedle = columnsAsCSV.Substring(thumbnailIndex + oldString.Length);
                // The subquery names the listing alias as l literally instead of through
                // GetTablePrefix, so it resolves only if l is the alias the FROM clause gives
                // Listing.
                string replaceString = "(SELECT LocalPath FROM Pictures WHERE PictureID = (SELECT PictureID FROM ProductPictures WHERE ProductID = l.ProductID AND Sno = 1)) AS Thumbnail_From_LocalPath";
                columnsAsCSV = partBeforeNeedle + replaceString + partAfterNeedle;
            }

            if (columnsAsCSV.Contains(thumbnailField))
            {
                int thumbnailIndex = columnsAsCSV.IndexOf(thumbnailField);
                string oldString = thumbnailField;

                string partBeforeNeedle = columnsAsCSV.Substring(0, thumbnailIndex);
                string partAfterNeedle = columnsAsCSV.Substring(thumbnailIndex + oldString.Length);
                string replaceString = "(SELECT UploadedPath FROM Pictures WHERE PictureID = (SELECT PictureID FROM ProductPictures WHERE ProductID = l.ProductID AND Sno = 1)) AS Thumbnail";
                columnsAsCSV = partBeforeNeedle + replaceString + partAfterNeedle;
            }

            // The folder columns are replaced with empty strings under bracketed aliases, since
            // the names contain a space.
            if (columnsAsCSV.Contains(productImageFolderIDsField))
            {
                int thumbnailIndex = columnsAsCSV.IndexOf(productImageFolderIDsField);
                string oldString = productImageFolderIDsField;

                string partBeforeNeedle = columnsAsCSV.Substring(0, thumbnailIndex);
                string partAfterNeedle = columnsAsCSV.Substring(thumbnailIndex + oldString.Length);
                string replaceString = "(SELECT '') AS [Folder IDs]";
                columnsAsCSV = partBeforeNeedle + replaceString + partAfterNeedle;
            }

            if (columnsAsCSV.Contains(productImageFolderNamesField))
            {
                int thumbnailIndex = columnsAsCSV.IndexOf(productImageFolderNamesField);
                string oldString = productImageFolderNamesField;

                string partBeforeNeedle = columnsAsCSV.Substring(0, thumbnailIndex);
                string partAfterNeedle = columnsAsCSV.Substring(thumbnailIndex + oldString.Length);
                string replaceString = "(SELECT '') AS [Folder Names]";
                columnsAsCSV = partBeforeNeedle + replaceString + partAfterNeedle;
            }

            // replace StoreCategoryID with Name from the StoreCategories table
            string storefrontStoreCategoryIDField = listingsTableName + ".Storefront_StoreCategoryID";
            string storefrontStoreCategory2IDField = listingsTableName + ".Storefront_StoreCategory2ID";

            // Each store category ID becomes the category's name, looked up by both the seller and
            // the category ID of the same listing.
            if (columnsAsCSV.Contains(storefrontStoreCategoryIDField))
            {
                int storefrontStoreCategoryIndex = columnsAsCSV.IndexOf(storefrontStoreCategoryIDField);
                string oldString = storefrontStoreCategoryIDField;

                string partBeforeNeedle = columnsAsCSV.Substring(0, storefrontStoreCategoryIndex);
                string partAfterNeedle = columnsAsCSV.Substring(storefrontStoreCategoryIndex + oldString.Length);
                string replaceString = "(SELECT Name FROM StoreCategories WHERE eBayUserID = l.eBayUserID AND CategoryID = l.Storefront_StoreCategoryID) AS [Storefront_StoreCategoryID]";
                columnsAsCSV = partBeforeNeedle + replaceString + partAfterNeedle;
            }

            if (columnsAsCSV.Contains(storefrontStoreCategory2IDField))
            {
                int storefrontStoreCategoryIndex = columnsAsCSV.IndexOf(storefrontStoreCategory2IDField);
                string oldString = storefrontStoreCategory2IDField;

                string partBeforeNeedle = columnsAsCSV.Substring(0, storefrontStoreCategoryIndex);
                string partAfterNeedle = columnsAsCSV.Substring(storefrontStoreCategoryIndex + oldString.Length);
                string replaceString = "(SELECT Name FROM StoreCategories WHERE eBayUserID = l.eBayUserID AND CategoryID = l.Storefront_StoreCategory2ID) AS [Storefront_StoreCategory2ID]";
                columnsAsCSV = partBeforeNeedle + replaceString + partAfterNeedle;
            }

            // replace PictureLoc with subquery on Pictures table to obtain local picture locations
            for (int i = 24; i >= 1; i--)
            {
                // The loop counts down from 24 so that longer names such as PictureLoc12 are
                // rewritten before PictureLoc1, whose text is a prefix of them; the inserted AS
                // PictureLoc12 has no alias dot, so later passes do not match it again.
                string oldString = picturesTableName + ".PictureLoc" + i.ToString();
                if (columnsAsCSV.Contains(oldString))
                {
                    int pictureLocIndex = columnsAsCSV.IndexOf(oldString);

                    string partBeforeNeedle = columnsAsCSV.Substring(0, pictureLocIndex);
                    string partAfterNeedle = columnsAsCSV.Substring(pictureLocIndex + oldString.Length);
                    // Picture number i maps to the ProductPictures row whose Sno is i, and the
                    // result keeps the PictureLoc name as its alias.
                    string replaceString = "(SELECT LocalPath FROM Pictures WHERE PictureID = (SELECT PictureID FROM ProductPictures WHERE ProductID = l.ProductID AND Sno = " + i.ToString() + ")) AS PictureLoc" + i.ToString();
                    columnsAsCSV = partBeforeNeedle + replaceString + partAfterNeedle;
                }
            }

            // replace Profile IDs with the corresponding Profile Names
            Dictionary<string, TableNamesEnum> fieldWithProfileNamesInTransactionsView = new Dictionary<string, TableNamesEnum>();

            // Each profile ID column is swapped for the profile's GivenName from its own profile
            // table, while the column alias stays as the original ID name so the view's column
            // names do not change.
            string wlPaymentProfileIDField = listingsTableName + ".WLPaymentProfileID";
            if (columnsAsCSV.Contains(wlPaymentProfileIDField))
            {
                int profileIDIndex = columnsAsCSV.IndexOf(wlPaymentProfileIDField);
                string oldString = wlPaymentProfileIDField;

                string partBeforeNeedle = columnsAsCSV.Substring(0, profileIDIndex);
                string partAfterNeedle = columnsAsCSV.Substring(profileIDIndex + oldString.Length);
                string replaceString = "(SELECT GivenName FROM eBayPaymentProfiles WHERE WLProfileID = l.WLPaymentProfileID) AS [WLPaymentProfileID]";
                columnsAsCSV = partBeforeNeedle + replaceString + partAfterNeedle;
            }

            string wlShippingProfileIDField = listingsTableName + ".WLShippingProfileID";
            if (columnsAsCSV.Contains(wlShippingProfileIDField))
            {
                int profileIDIndex = columnsAsCSV.IndexOf(wlShippingProfileIDField);
                string oldString = wlShippingProfileIDField;

                string partBeforeNeedle = columnsAsCSV.Substring(0, profileIDIndex);
                string partAfterNeedle = columnsAsCSV.Substring(profileIDIndex + oldString.Length);
                string replaceString = "(SELECT GivenName FROM eBayShippingProfiles WHERE WLProfileID = l.WLShippingProfileID) AS [WLShippingProfileID]";
                columnsAsCSV = partBeforeNeedle + replaceString + partAfterNeedle;
            }

            string wlRetrunProfileIDField = listingsTableName + ".WLReturnProfileID";
            if (columnsAsCSV.Contains(wlRetrunProfileIDField))
            {
                int profileIDIndex = columnsAsCSV.IndexOf(wlRetrunProfileIDField);
                string oldString = wlRetrunProfileIDField;

                string partBeforeNeedle = columnsAsCSV.Substring(0, profileIDIndex);
                string partAfterNeedle = columnsAsCSV.Substring(profileIDIndex + oldString.Length);
                string replaceString = "(SELECT GivenName FROM eBayReturnPolicyProfiles WHERE WLProfileID = l.WLReturnProfileID) AS [WLReturnProfileID]";
                columnsAsCSV = partBeforeNeedle + replaceString + partAfterNeedle;
            }

            // Consignor, consignor policy and storage location IDs follow the same pattern, each
            // with its own name column and key.
            string consignorIDField = listingsTableName + ".ConsignorID";
            if (columnsAsCSV.Contains(consignorIDField))
            {
                int profileIDIndex = columnsAsCSV.IndexOf(consignorIDField);
                string oldString = consignorIDField;

                string partBeforeNeedle = columnsAsCSV.Substring(0, profileIDIndex);
                string partAfterNeedle = columnsAsCSV.Substring(profileIDIndex + oldString.Length);
                string replaceString = "(SELECT ConsignorName FROM Consignors WHERE ConsignorID = l.ConsignorID) AS [ConsignorID]";
                columnsAsCSV = partBeforeNeedle + replaceString + partAfterNeedle;
            }

            string consignorPolicyIDField = listingsTableName + ".ConsignorPolicyID";
            if (columnsAsCSV.Contains(consignorPolicyIDField))
            {
                int profileIDIndex = columnsAsCSV.IndexOf(consignorPolicyIDField);
                string oldString = consignorPolicyIDField;

                string partBeforeNeedle = columnsAsCSV.Substring(0, profileIDIndex);
                string partAfterNeedle = columnsAsCSV.Substring(profileIDIndex + oldString.Length);
                string replaceString = "(SELECT PolicyName FROM ConsignorPolicies WHERE ConsignorPolicyID = l.ConsignorPolicyID) AS [ConsignorPolicyID]";
                columnsAsCSV = partBeforeNeedle + replaceString + partAfterNeedle;
            }

            string storageLocationIDField = listingsTableName + ".StorageLocationID";
            if (columnsAsCSV.Contains(storageLocationIDField))
            {
                int profileIDIndex = columnsAsCSV.IndexOf(storageLocationIDField);
                string oldString = storageLocationIDField;

                string partBeforeNeedle = columnsAsCSV.Substring(0, profileIDIndex);
                string partAfterNeedle = columnsAsCSV.Substring(profileIDIndex + oldString.Length);
                string replaceString = "(SELECT LocationName FROM StorageLocations WHERE LocationID = l.StorageLocationID) AS [StorageLocationID]";
                columnsAsCSV = partBeforeNeedle + replaceString + partAfterNeedle;
            }

            string ruleIDField = ruleListingsTableName + ".RuleID";
            if (columnsAsCSV.Contains(ruleIDField))
            {
                int ruleIDIndex = columnsAsCSV.IndexOf(ruleIDField);
                string oldString = ruleIDField;

                string partBeforeNeedle = columnsAsCSV.Substring(0, ruleIDIndex);
                string partAfterNeedle = columnsAsCSV.Substring(ruleIDIndex + oldString.Length);
                // This subquery uses lr literally for the ListingRules alias, matching the LEFT
                // JOIN in the shared FROM clause only if that is the alias GetTablePrefix returns.
                string replaceString = "(SELECT RuleName FROM ListingAutomationRules WHERE RuleID = lr.RuleID) AS [RuleID]";
                columnsAsCSV = partBeforeNeedle + replaceString + partAfterNeedle;
            }

            // replace Custom Fields with subquery to obtain the field value at run time
            int index = 0;
            // Each custom field reference runs from a start marker to the next end marker and is
            // replaced by an empty-string column named after the database column name returned for
            // that field.
            while (true)
            {
                index = columnsAsCSV.IndexOf(SharedNonUIConstantsType.CUSTOM_FIELD_START_MARKER, index);
                if (index < 0)
                {
                    break;
                }

                int index2 = columnsAsCSV.IndexOf(SharedNonUIConstantsType.CUSTOM_FIELD_END_MARKER, index);
                // A start marker with no end marker after it stops the loop and leaves the rest of
                // the list as it is.
                if (index2 < 0)
                {
                    break;
                }

                string partBeforeNeedle = columnsAsCSV.Substring(0, index);
                string partAfterNeedle = columnsAsCSV.Substring(index2 + SharedNonUIConstantsType.CUSTOM_FIELD_END_MARKER.Length);
                // Ex: InventoryTable.SKU_CustomFieldNumber_ColorTable.SKU_CustomFieldNumber
                string tableDotColumnCSV = columnsAsCSV.Substring(index + 1, index2 - index - 1);

                int dotIndex = tableDotColumnCSV.IndexOf(".");
                // Only the part after the first dot in the marked text is passed on, so the table
                // part before the dot does not affect the chosen column name.
                string replaceColumn = BLManagerXXX.GetDBColumnNameForCustomFieldName(tableDotColumnCSV.Substring(dotIndex + 1));
                string replaceString = "(SELECT '') AS '" + replaceColumn + "'";
                columnsAsCSV = partBeforeNeedle + replaceString + partAfterNeedle;

                // Scanning resumes right after the inserted text, so markers earlier in the string
                // are not found again and the inserted text is never scanned again.
                index = (partBeforeNeedle + replaceString).Length;
            }

            // When the column list contains a star, neither the profile-name insertion nor the
            // extra CFNamesAndValues column is applied, and the list is used as it stands.
            if (!columnsAsCSV.Contains("*"))
            {
                // replace Profile IDs with the corresponding Profile Names
                foreach (string oldString in fieldWithProfileNamesInTransactionsView.Keys)
                {
                    if (columnsAsCSV.Contains(oldString))
                    {
                        columnsAsCSV = InsertProfileNameField(fieldWithProfileNamesInTransactionsView[oldString], oldString, columnsAsCSV);
                    }
                }

                // Add CFNAME;CFVALUE field that includes all Custom Fields with their values
                columnsAsCSV = columnsAsCSV + "," + transactionTableName + ".CFNamesAndValues";
            }

            return "SELECT " + columnsAsCSV + " " + GetTransactionsViewSQLFromClause() +
                    " AND " + GetCountOfTransactionsWhereClause(siteCode);
        }

        /// <summary>
        /// Counts over the same FROM clause and site clause as the select, so the count agrees with
        /// the rows the view shows; groupByBuyerUserID adds the order's BuyerUserID as a leading
        /// column.
        /// </summary>
        public string GetTransactionsViewCountSQL(SiteCodeType? siteCode = null, bool groupByBuyerUserID = false)
        {
            string transactionTableName = GetTablePrefix(TableNamesEnum.Transactions);
            string ordersTableName = GetTablePrefix(TableNamesEnum.Orders);
            string listingsTableName = GetTablePrefix(TableNamesEnum.Listing);

            string sql;

            if (groupByBuyerUserID)
            {
                sql = "SELECT " + ordersTableName + ".BuyerUserID, COALESCE(COUNT(*),0) ";
            }
            else
            {
                sql = "SELECT COALESCE(COUNT(*),0) ";
            }

            sql += GetTransactionsViewSQLFromClause();

            // Appending with AND relies on the FROM clause ending in its 1 = 1 predicate.
            sql = sql + " AND " + GetCountOfTransactionsWhereClause(siteCode);

            return sql;
        }

        public string GetCountOfTransactionsWhereClause(SiteCodeType? siteCode = null)
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Orders);

            if (siteCode == null)
            {
                return "1 = 1";
            }
            else
            {
                return tablePrefix + ".ListingSiteID  = @p1";
            }
        }

        public string GetCountOfArchivedOrdersWhereClause(SiteCodeType? siteCode = null)
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Orders);

            // Builds on the site clause, so @p1 is still expected whenever siteCode is not null.
            return GetCountOfTransactionsWhereClause(siteCode) + " AND " + tablePrefix + ".IsArchived = 'true'";
        }
    }
}
