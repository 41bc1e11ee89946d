/*
 * Reads and updates listing, product, folder, category and usage data in a SQL Server database.
 * Each method builds one SQL statement from TableNamesEnum names, fills positional parameters from
 * GetDbParameters, and runs it through ExecuteSelectSQL, ExecuteCountSQL or ExecuteSQL. Most of
 * the usage methods return a single row count for one table, and GetNumSites and GetDBSizeInMB
 * build on other methods. The folder lookups turn an ID list into an inline IN list and group the
 * joined FolderContents rows into a map from content ID to folder IDs. GetCategories rewrites leaf
 * category names into full paths in memory, and GetAllChildrenFolders walks the folder tree with
 * one query per folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;
using Common;
using DataObject;
using eBayAPIManager.ebaySvc;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Returns whole Listing rows, not variation rows, for Active listings that have a
        /// variation with this SKU. BaseListingID IS NULL keeps only listings with no base listing.
        /// There is no DISTINCT, so a listing with two variations sharing the SKU comes back twice.
        /// </summary>
        public DataTable FindAllActiveListingsByVariationSKU(string sku)
        {


            string SQL = "SELECT l.* FROM " + TableNamesEnum.Listing.ToString() + " l " +
                " INNER JOIN " + TableNamesEnum.ListingVariations.ToString() + " lv ON lv.ListingID = l.ListingID " +
                " WHERE lv.SKU = @p1 AND l.ListingStatus = @p2 AND l.BaseListingID IS NULL";


            // GetDbParameters(n) supplies parameters bound in order to @p1..@pn, so index 0 is
            // @p1.
            DbParameter[] dbParameters = GetDbParameters(2);
            dbParameters[0].Value = sku;
            // The status is compared as the enum's name text, so the column must hold the same
            // spelling.
            dbParameters[1].Value = ListingStatusCodeType.Active.ToString();
            return ExecuteSelectSQL(SQL, dbParameters);
        }
		/// <summary>
		/// Uses the same join and base-listing filter as FindAllActiveListingsByVariationSKU but
		/// has no status condition, so ended and completed listings are returned too.
		/// </summary>
		public DataTable FindAllListingsByVariationSKU(string sku)
		{
			string SQL = "SELECT l.* FROM " + TableNamesEnum.Listing.ToString() + " l " +
				" INNER JOIN " + TableNamesEnum.ListingVariations.ToString() + " lv ON lv.ListingID = l.ListingID " +
				" WHERE lv.SKU = @p1 AND l.BaseListingID IS NULL";


			DbParameter[] dbParameters = GetDbParameters(1);
			dbParameters[0].Value = sku;
			return ExecuteSelectSQL(SQL, dbParameters);
		}
		/// <summary>
		/// A NULL or empty ListingStatus is treated as not ended, alongside Active, so listings
		/// that have never had a status recorded are included.
		/// </summary>
		public DataTable FindAllNonEndedListingsByVariationSKU(string sku)
		{
			string SQL = "SELECT l.* FROM " + TableNamesEnum.Listing.ToString() + " l " +
				" INNER JOIN " + TableNamesEnum.ListingVariations.ToString() + " lv ON lv.ListingID = l.ListingID " +
				" WHERE lv.SKU = @p1 AND (l.ListingStatus IS NULL OR l.ListingStatus = '' OR l.ListingStatus = @p2) AND l.BaseListingID IS NULL";


			DbParameter[] dbParameters = GetDbParameters(2);
			dbParameters[0].Value = sku;
			dbParameters[1].Value = ListingStatusCodeType.Active.ToString();
			return ExecuteSelectSQL(SQL, dbParameters);
		}
		/// <summary>
		/// Matches on the item ID and Active status only. Unlike the SKU lookups, it applies no
		/// BaseListingID filter.
		/// </summary>
		public DataTable FindAllActiveListingsByeBayItemID(string eBayItemID)
        {
            string SQL = "SELECT l.* FROM " + TableNamesEnum.Listing.ToString() + " l " +
                " WHERE l.eBayItemID = @p1 AND l.ListingStatus = @p2";

            DbParameter[] dbParameters = GetDbParameters(2);
            dbParameters[0].Value = eBayItemID;
            dbParameters[1].Value = ListingStatusCodeType.Active.ToString();
            return ExecuteSelectSQL(SQL, dbParameters);
        }

        /// <summary>
        /// Finds the most recent non-archived listing in Completed or Ended status. It searches
        /// first by the product's own SKU and, only when that finds no row, by a variation SKU. TOP
        /// (1) with ORDER BY EndTime DESC picks the latest end time, so a result holds at most one
        /// row.
        /// </summary>
        public DataTable GetLatestEndedNotArchivedListingBySKU(string sku)
        {
            string SQL = "SELECT TOP (1) l.* FROM " + TableNamesEnum.Listing.ToString() + " l " +
                         "INNER JOIN " + TableNamesEnum.Products.ToString() + " p ON p.ProductID = l.ProductID " +
                         "WHERE l.IsArchived = 'false' AND p.SKU = @p1 AND (l.ListingStatus = @p2 OR l.ListingStatus = @p3) " +
                         "ORDER BY l.EndTime DESC";

            DbParameter[] dbParameters = GetDbParameters(3);
            dbParameters[0].Value = sku;
            dbParameters[1].Value = ListingStatusCodeType.Completed.ToString();
            dbParameters[2].Value = ListingStatusCodeType.Ended.ToString();
            DataTable dt = ExecuteSelectSQL(SQL, dbParameters);

            // A null table from the first query ends the lookup at once, without trying the
            // variation SKU.
            if (dt == null)
                return null;
            if (dt.Rows.Count > 0)
                return dt;

			// try searching by variationSKU if no results found above
			SQL = "SELECT TOP (1) l.* FROM " + TableNamesEnum.Listing.ToString() + " l " +
						 "INNER JOIN " + TableNamesEnum.ListingVariations.ToString() + " lv ON lv.ListingID = l.ListingID " +
						 "WHERE l.IsArchived = 'false' AND lv.SKU = @p1 AND (l.ListingStatus = @p2 OR l.ListingStatus = @p3) " +
						 "ORDER BY l.EndTime DESC";

			// A fresh parameter array is built for the second query rather than reusing the first
			// one.
			dbParameters = GetDbParameters(3);
			dbParameters[0].Value = sku;
			dbParameters[1].Value = ListingStatusCodeType.Completed.ToString();
			dbParameters[2].Value = ListingStatusCodeType.Ended.ToString();
			dt = ExecuteSelectSQL(SQL, dbParameters);

			// The caller gets null, or a table that is empty when neither the product SKU nor a
			// variation SKU matches.
			if (dt == null)
				return null;

			return dt;
		}

        /// <summary>
        /// True when at least one ListingVariations row points at the listing.
        /// </summary>
        public bool IsVariationsListing(long listingID)
        {
            string SQL = "SELECT COUNT(*) FROM " + TableNamesEnum.ListingVariations.ToString() + " " +
                        "WHERE ListingID = @p1";

            DbParameter[] dbParameters = GetDbParameters(1);
            dbParameters[0].Value = listingID;
            return (ExecuteCountSQL(SQL, dbParameters) > 0);
        }

        /// <summary>
        /// Removes every picture row for the product. Zero matching rows is not an error.
        /// </summary>
        public void DeleteAllProductPicturesForProductID(long productID)
        {
            string SQL = "DELETE FROM " + TableNamesEnum.ProductPictures.ToString() + " " +
                        "WHERE ProductID = @p1";

            DbParameter[] dbParameters = GetDbParameters(1);
            dbParameters[0].Value = productID;
            ExecuteSQL(SQL, dbParameters);
        }

        public DataTable GetSpaceUsedByEachDB()
        {
            // sys.master_files.size is counted in 8 KB pages, so SUM(size) * 8 / 1024 gives MB;
            // for example, 1280 pages * 8 = 10240 KB, and 10240 / 1024 = 10 MB. database_id > 4
            // skips the four built-in system databases. The GROUP BY adds all files of one
            // database together.
            string query = "SELECT d.name, ROUND(SUM(mf.size) * 8 / 1024, 2) Size_MBs " +
                                        "FROM sys.master_files mf " +
                                        "INNER JOIN sys.databases d ON d.database_id = mf.database_id " +
                                        "WHERE d.database_id > 4 " +
                                        "GROUP BY d.name " +
                                        "ORDER BY d.name";

            return ExecuteSelectSQL(query);
        }

        /// <summary>
        /// DISTINCT l.* keeps one row per flagged listing even when several of its variations have
        /// QuantitySold above zero.
        /// </summary>
        public DataTable GetAllListingsFlaggedWithVariationQtySoldGTZero()
        {
            string SQL = "SELECT DISTINCT l.* FROM ListingVariations lv " +
                            "INNER JOIN Listing l ON l.ListingID = lv.ListingID " +
                            "WHERE l.IsFlagged = 'true' and lv.QuantitySold > 0 " +
                            "ORDER BY eBayItemID";

            return ExecuteSelectSQL(SQL);
        }

        /// <summary>
        /// Counts distinct computer names, so repeated sessions from one computer count once.
        /// </summary>
        public int GetNumComputers()
        {
            string SQL = "SELECT COUNT(DISTINCT ComputerName) FROM ClientComputerSessions";
            return ExecuteCountSQL(SQL, null);
        }
        /// <summary>
        /// Returns the length of the array from GetSitesConfigured, passing the flag through
        /// unchanged.
        /// </summary>
        public int GetNumSites(bool ignoreeBayMotorsIfUSPresent = false)
        {
            return GetSitesConfigured(ignoreeBayMotorsIfUSPresent).Length;
        }
        public long GetNumInventoryProducts()
        {
            string SQL = "SELECT COALESCE(COUNT(*),0)  FROM " + TableNamesEnum.Inventory.ToString();
            return ExecuteCountSQL(SQL, null);

        }
        public long GetNumListings()
        {
            // Counts every Listing row, including rows that have a BaseListingID, which the SKU
            // lookups above leave out.
            string SQL = "SELECT COALESCE(COUNT(*),0)  FROM " + TableNamesEnum.Listing.ToString();
            return ExecuteCountSQL(SQL, null);

        }
        /// <summary>
        /// The alias from GetTablePrefix follows the table name so that the clause from
        /// GetCountOfActiveListingsWhereClause can refer to columns through that alias.
        /// </summary>
        public long GetNumActiveListings()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);
            string SQL = "SELECT COALESCE(COUNT(*),0)  FROM " + TableNamesEnum.Listing.ToString() + " " + tablePrefix
                        + " WHERE " + GetCountOfActiveListingsWhereClause();
            return ExecuteCountSQL(SQL, null);

        }
        /// <summary>
        /// Differs from GetNumeBayScheduledistings only in the second argument passed to
        /// GetCountOfScheduledListingsWhereClause.
        /// </summary>
        public long GetNumWLScheduledistings()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);
            string SQL = "SELECT COALESCE(COUNT(*),0)  FROM " + TableNamesEnum.Listing.ToString() + " " + tablePrefix
                        + " WHERE " + GetCountOfScheduledListingsWhereClause(false, true);
            return ExecuteCountSQL(SQL, null);

        }
        public long GetNumeBayScheduledistings()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);
            string SQL = "SELECT COALESCE(COUNT(*),0)  FROM " + TableNamesEnum.Listing.ToString() + " " + tablePrefix
                        + " WHERE " + GetCountOfScheduledListingsWhereClause(false, false);
            return ExecuteCountSQL(SQL, null);

        }

        /// <summary>
        /// Adds IsFlagged = 'true' to the active-listing clause, using the same alias.
        /// </summary>
        public long GetNumActiveListingsWithLogo()
        {
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);
            string SQL = "SELECT COALESCE(COUNT(*),0) FROM " + TableNamesEnum.Listing.ToString() + " " + tablePrefix
                        + " WHERE " + GetCountOfActiveListingsWhereClause() + " AND " + tablePrefix + ".IsFlagged = 'true'";

            return ExecuteCountSQL(SQL, null);

        }
        /// <summary>
        /// COUNT(DISTINCT ListingID) counts listings, not variation rows, so a listing with five
        /// variations adds one.
        /// </summary>
        public long GetNumListingsWithVariations()
        {
            string SQL = "SELECT COALESCE(COUNT(DISTINCT ListingID),0) FROM ListingVariations";
            return ExecuteCountSQL(SQL, null);

        }
        public long GetNumListingsWithCompatibilities()
        {
            string SQL = "SELECT COALESCE(COUNT(DISTINCT ListingID),0) FROM ListingCompatibilities";
            return ExecuteCountSQL(SQL, null);

        }
        public long GetNumListingsWithBestOffer()
        {
            string SQL = "SELECT COALESCE(COUNT(DISTINCT ListingID),0) FROM Listing WHERE BestOfferEnabled = 'true'";
            return ExecuteCountSQL(SQL, null);

        }
        /// <summary>
        /// Counts distinct OrderLineItemID values, so several rows for one line item count once.
        /// </summary>
        public long GetNumTransactions()
        {
            string SQL = "SELECT COALESCE(COUNT(DISTINCT OrderLineItemID),0) FROM " + TableNamesEnum.Transactions.ToString();
            return ExecuteCountSQL(SQL, null);

        }
        public long GetNumOrders()
        {

            string SQL = "SELECT COALESCE(COUNT(DISTINCT OrderID),0) FROM " + TableNamesEnum.Orders.ToString();
            return ExecuteCountSQL(SQL, null);

        }
        /// <summary>
        /// COUNT(DISTINCT) ignores NULL, so listings with no PrimaryCategoryID add nothing to the
        /// count.
        /// </summary>
        public long GetNumCategoriesUsed()
        {
            string SQL = "SELECT COALESCE(COUNT(DISTINCT PrimaryCategoryID),0) FROM " + TableNamesEnum.Listing.ToString();
            return ExecuteCountSQL(SQL, null);
        }
        /// <summary>
        /// Fills two maps keyed by currency from one grouped query: one sums SubTotal and the other
        /// counts orders. A group whose Currency is NULL yields a null key, which Dictionary.Add
        /// rejects with an exception.
        /// </summary>
        public void GetSaleAmountsAndCountsByCurrencies(out Dictionary<string, decimal> mapOfSaleAmountByCurrency, out Dictionary<string, long> mapOfNumOfOrdersByCurrency)
        {

            string SQL = "SELECT Currency, COALESCE(SUM(SubTotal),0), COALESCE(COUNT(*),0) FROM Orders GROUP BY Currency";
            DataTable dt = ExecuteSelectSQL(SQL);
            mapOfSaleAmountByCurrency = new Dictionary<string, decimal>();
            mapOfNumOfOrdersByCurrency = new Dictionary<string, long>();

            // GROUP BY gives one row per currency, so each Add meets a new key. Columns are read
            // by position: 0 is the currency, 1 the sum and 2 the count.
            foreach (DataRow row in dt.Rows)
            {
                mapOfSaleAmountByCurrency.Add(row[0] as string, Convert.ToDecimal(row[1]));

                mapOfNumOfOrdersByCurrency.Add(row[0] as string, Convert.ToInt64(row[2]));
            }

        }
        public int GetNumTwitterAccounts()
        {

            string SQL = "SELECT COUNT(*) FROM " + TableNamesEnum.TwitterAccounts.ToString();
            return ExecuteCountSQL(SQL, null);

        }
        public int GetNumFacebookAccounts()
        {
            string SQL = "SELECT COUNT(*) FROM " + TableNamesEnum.FacebookAccounts.ToString();
            return ExecuteCountSQL(SQL, null);
        }
        /// <summary>
        /// The custom field type is matched against the enum name text written into the SQL.
        /// </summary>
        public int GetNumProductCustomFields()
        {
            string SQL = "SELECT COUNT(*) FROM " + TableNamesEnum.CustomFields.ToString() + " WHERE CFType = '" + CustomFieldTypeEnum.Product.ToString() + "'";
            return ExecuteCountSQL(SQL, null);

        }
        public int GetNumAdTemplates()
        {
            string SQL = "SELECT COUNT(*) FROM " + TableNamesEnum.AdTemplates.ToString();
            return ExecuteCountSQL(SQL, null);

        }
        public int GetNumAutomationRulesDefined()
        {
            string SQL = "SELECT COUNT(*) FROM " + TableNamesEnum.ListingAutomationRules.ToString();
            return ExecuteCountSQL(SQL, null);

        }
        /// <summary>
        /// Counts ListingRules rows whose ExecutionTime is still NULL.
        /// </summary>
        public int GetNumUniqueListingsWithPendingAutomationRule()
        {
            string SQL = "SELECT COUNT(*) FROM " + TableNamesEnum.ListingRules.ToString() + " WHERE ExecutionTime IS NULL";
            return ExecuteCountSQL(SQL, null);

        }
        public int GetNumConsignors()
        {
            string SQL = "SELECT COUNT(*) FROM " + TableNamesEnum.Consignors.ToString();
            return ExecuteCountSQL(SQL, null);

        }
        public int GetNumConsignorPolicies()
        {
            string SQL = "SELECT COUNT(*) FROM " + TableNamesEnum.ConsignorPolicies.ToString();
            return ExecuteCountSQL(SQL, null);

        }
        /// <summary>
        /// A ConsignorID of either NULL or 0 means no consignor.
        /// </summary>
        public int GetNumListingsWithConsignor()
        {
            string SQL = "SELECT COUNT(*) FROM " + TableNamesEnum.Listing.ToString() + " WHERE (ConsignorID IS NOT NULL AND ConsignorID <> 0)";
            return ExecuteCountSQL(SQL, null);

        }
        public int GetNumPaymentProfiles()
        {
            string SQL = "SELECT COUNT(*) FROM " + TableNamesEnum.eBayPaymentProfiles.ToString();
            return ExecuteCountSQL(SQL, null);

        }
        public int GetNumShippingProfiles()
        {
            string SQL = "SELECT COUNT(*) FROM " + TableNamesEnum.eBayShippingProfiles.ToString();
            return ExecuteCountSQL(SQL, null);

        }
        public int GetNumReturnPolicyProfiles()
        {
            string SQL = "SELECT COUNT(*) FROM " + TableNamesEnum.eBayReturnPolicyProfiles.ToString();
            return ExecuteCountSQL(SQL, null);

        }
        /// <summary>
        /// Returns the rounded size of the named database from GetSpaceUsedByEachDB, or 0 when no
        /// row matches. Equals on the boxed cell compares the strings exactly, including case. For
        /// example, a size of 10.6 becomes 11.
        /// </summary>
        public int GetDBSizeInMB(string databaseName)
        {
            DataTable dt1 = GetSpaceUsedByEachDB();
            int SizeInMB = 0;
            foreach (DataRow currRow in dt1.Rows)
            {
                if (currRow[0].Equals(databaseName))
                {
                    SizeInMB = Convert.ToInt32(Math.Round(Convert.ToDouble(currRow[1]), 0));
                    break;
                }

            }
            return SizeInMB;
        }

        /// <summary>
        /// MAX over no matching rows still returns one row holding NULL, which is why the DBNull
        /// check follows. Unlike GetDateOfLastestAccountEntry, the result keeps whatever
        /// DateTimeKind Convert.ToDateTime gives.
        /// </summary>
        public DateTime? GetDateOfLastAccountEntry(string eBayItemID)
        {
            string SQL = "SELECT MAX(Date) FROM AccountEntries WHERE ItemID = @p1";

            DbParameter[] dbParameters = GetDbParameters(1);
            dbParameters[0].Value = eBayItemID;
            DataTable dt = ExecuteSelectSQL(SQL, dbParameters);

            if (dt == null || dt.Rows.Count == 0)
                return null;
            if (dt.Rows[0][0] == DBNull.Value)
                return null;
            return Convert.ToDateTime(dt.Rows[0][0]);
        }



        /// <summary>
        /// Marks a template as just submitted in one statement. DateLastListingCreated takes the
        /// server's UTC time from GetUTCDate, any earlier SubmissionError is cleared, and
        /// WaitingToUpload is set false.
        /// </summary>
        public void UpdateListingTemplateToShowItWasSubmitted(long listingTemplateID)
        {
            string SQL = "UPDATE " + TableNamesEnum.ListingTemplates.ToString() + " " +
                         "SET DateLastListingCreated = GetUTCDate(), " +
                         "SubmissionError = NULL, WaitingToUpload = 'false' " +
                        "WHERE ListingTemplateID = @p1";

            DbParameter[] dbParameters = GetDbParameters(1);
            dbParameters[0].Value = listingTemplateID;
            ExecuteSQL(SQL, dbParameters);
        }

        /// <summary>
        /// Deletes only the template row itself. Folder memberships or other rows that refer to it
        /// are not touched here.
        /// </summary>
        public void DeleteListingTemplateByID(long listingTemplateID)
        {
            string SQL = "DELETE FROM " + TableNamesEnum.ListingTemplates.ToString() + " " +
                        "WHERE ListingTemplateID = @p1";
            DbParameter[] dbParameters = GetDbParameters(1);
            dbParameters[0].Value = listingTemplateID;
            ExecuteSQL(SQL, dbParameters);
        }

        /// <summary>
        /// ContentID is stored as text, so the numeric ProductID is converted to NVARCHAR(50) for
        /// the join. ContentType 'Product' limits the rows to product entries. The inner join to Folders
        /// drops entries whose folder row does not exist. A product in no folder gets no key in the
        /// map.
        /// </summary>
        public Dictionary<long, List<long>> GetFolderIDsForProductIDs(List<long> productIDsToProcess)
        {
            // Null or empty input returns an empty map without querying, which also keeps an empty
            // IN () list out of the SQL.
            if (productIDsToProcess == null || productIDsToProcess.Count == 0)
                return new Dictionary<long, List<long>>();

            // The text from CollectionToCSV is concatenated into the IN (...) list rather than
            // bound as a parameter.
            string commaSeparatedListOfProductIDs = Common.UtilsType.CollectionToCSV(productIDsToProcess);

            string SQL = "SELECT p.ProductID, fc.FolderID FROM FolderContents fc " +
                        " INNER JOIN Folders f ON f.FolderID = fc.FolderID " +
                        " INNER JOIN Products p ON fc.ContentID = CONVERT(NVARCHAR(50), p.ProductID)" +
                        " WHERE fc.ContentType = 'Product' AND p.ProductID IN (" + commaSeparatedListOfProductIDs + ")";

            DataTable dt = ExecuteSelectSQL(SQL);

            Dictionary<long, List<long>> mapOfListingIDToFolderIDs = new Dictionary<long, List<long>>();
            // Groups rows by product: the first row for a product creates its list, and later rows
            // append to it. For example, rows (7,1), (7,3) and (8,2) give 7 → [1,3] and 8 → [2].
            // This query has no ORDER BY, so the order within a list follows whatever order the
            // rows arrive in.
            foreach (DataRow row in dt.Rows)
            {
                long productID = Convert.ToInt64(row["ProductID"]);
                long folderID = Convert.ToInt64(row["FolderID"]);
                List<long> folderIDs;
                if (!mapOfListingIDToFolderIDs.TryGetValue(productID, out folderIDs))
                {
                    folderIDs = new List<long>();
                    mapOfListingIDToFolderIDs.Add(productID, folderIDs);
                }

                folderIDs.Add(folderID);

            }

            return mapOfListingIDToFolderIDs;
        }

        /// <summary>
        /// Uses the same grouping as GetFolderIDsForProductIDs, but for ContentType 'Listing' rows
        /// matched against ListingID converted to text. Listings that are in no folder get no key.
        /// </summary>
        public Dictionary<long, List<long>> GetFolderIDsForListingIDs(List<long> listingIDsToProcess)
        {
            if (listingIDsToProcess == null || listingIDsToProcess.Count == 0)
                return new Dictionary<long, List<long>>();

            string commaSeparatedListOfListingIDs = Common.UtilsType.CollectionToCSV(listingIDsToProcess);

            string SQL = "SELECT l.ListingID, fc.FolderID FROM FolderContents fc " +
                        " INNER JOIN Folders f ON f.FolderID = fc.FolderID " +
                        " INNER JOIN Listing l ON fc.ContentID = CONVERT(NVARCHAR(50), l.ListingID)" +
                        " WHERE fc.ContentType = 'Listing' AND l.ListingID IN (" + commaSeparatedListOfListingIDs + ")";

            DataTable dt = ExecuteSelectSQL(SQL, null);

            Dictionary<long, List<long>> mapOfListingIDToFolderIDs = new Dictionary<long, List<long>>();
            foreach (DataRow row in dt.Rows)
            {
                long listingID = Convert.ToInt64(row["ListingID"]);
                long folderID = Convert.ToInt64(row["FolderID"]);
                List<long> folderIDs;
                if (!mapOfListingIDToFolderIDs.TryGetValue(listingID, out folderIDs))
                {
                    folderIDs = new List<long>();
                    mapOfListingIDToFolderIDs.Add(listingID, folderIDs);
                }

                folderIDs.Add(folderID);

            }

            return mapOfListingIDToFolderIDs;
        }
        /// <summary>
        /// Returns one flat list of distinct folder IDs across all the given listings. Unlike
        /// GetFolderIDsForListingIDs, it does not join Folders, so a FolderContents row counts even
        /// if no matching Folders row exists.
        /// </summary>
        public List<long> GetListOfFolderIDsForListingIDs(List<long> listingIDsToProcess)
        {
            List<long> foldersCollection = new List<long>();
            if (listingIDsToProcess == null || listingIDsToProcess.Count == 0)
                return foldersCollection;

            string commaSeparatedListOfListingIDs = Common.UtilsType.CollectionToCSV(listingIDsToProcess);

            string SQL = "SELECT DISTINCT fc.FolderID FROM FolderContents fc " +
                        " INNER JOIN Listing l ON fc.ContentID = CONVERT(NVARCHAR(50), l.ListingID)" +
                        " WHERE fc.ContentType = 'Listing' AND l.ListingID IN (" + commaSeparatedListOfListingIDs + ")";

            DataTable dt = ExecuteSelectSQL(SQL, null);
            foreach (DataRow row in dt.Rows)
            {
                long folderID = Convert.ToInt64(row["FolderID"]);
                foldersCollection.Add(folderID);
            }

            return foldersCollection;
        }

        /// <summary>
        /// Uses the same pattern for ContentType 'ListingTemplate'. The ORDER BY makes each
        /// template's folder IDs come out in ascending order.
        /// </summary>
        public Dictionary<long, List<long>> GetFolderIDsForListingTemplateIDs(List<long> listingTemplateIDsToProcess)
        {
            if (listingTemplateIDsToProcess == null || listingTemplateIDsToProcess.Count == 0)
                return new Dictionary<long, List<long>>();

            string commaSeparatedListOfListingTemplateIDs = Common.UtilsType.CollectionToCSV(listingTemplateIDsToProcess);

            string SQL = "SELECT lt.ListingTemplateID, fc.FolderID FROM FolderContents fc " +
                        " INNER JOIN Folders f ON f.FolderID = fc.FolderID " +
                        " INNER JOIN ListingTemplates lt ON fc.ContentID = CONVERT(NVARCHAR(50), lt.ListingTemplateID)" +
                        " WHERE fc.ContentType = 'ListingTemplate' AND lt.ListingTemplateID IN (" + commaSeparatedListOfListingTemplateIDs + ") ORDER BY lt.ListingTemplateID, fc.FolderID";

            DataTable dt = ExecuteSelectSQL(SQL, null);

            Dictionary<long, List<long>> mapOfListingTemplateIDToFolderIDs = new Dictionary<long, List<long>>();
            foreach (DataRow row in dt.Rows)
            {
                long listingTemplateID = Convert.ToInt64(row["ListingTemplateID"]);
                long folderID = Convert.ToInt64(row["FolderID"]);
                List<long> folderIDs;
                if (!mapOfListingTemplateIDToFolderIDs.TryGetValue(listingTemplateID, out folderIDs))
                {
                    folderIDs = new List<long>();
                    mapOfListingTemplateIDToFolderIDs.Add(listingTemplateID, folderIDs);
                }

                folderIDs.Add(folderID);

            }

            return mapOfListingTemplateIDToFolderIDs;
        }

        public Dictionary<string, List<long>> GetFolderIDsForOrderLineItemIDs(FolderTypeEnum folderType, List<string> orderLineItemIDsToProcess) // string = OrderLineItemID;  returns a map of OrderLineItemIDs to a List of FolderIDs
        {/* orderLineItemIDsToProcess is a list of strings - nned to encode them e.g. '100410003378-0!25'  */
            if (orderLineItemIDsToProcess == null || orderLineItemIDsToProcess.Count == 0)
                return new Dictionary<string, List<long>>();

            // Unlike the numeric ID lookups, this call passes true to CollectionToCSV for the text
            // IDs.
            string commaSeparatedListOfOLIIds = Common.UtilsType.CollectionToCSV(orderLineItemIDsToProcess, true);

            string SQL = "SELECT t.OrderLineItemID, fc.FolderID FROM FolderContents fc " +
                         " INNER JOIN Folders f ON f.FolderID = fc.FolderID " +
                         " INNER JOIN Transactions t ON fc.ContentID = t.OrderLineItemID" +
                         " WHERE f.FolderType = @p1 AND t.OrderLineItemID IN (" + commaSeparatedListOfOLIIds + ") ORDER BY t.OrderLineItemID, fc.FolderID";


            DbParameter[] dbParameters = GetDbParameters(1);
            dbParameters[0].Value = folderType.ToString();
            DataTable dt = ExecuteSelectSQL(SQL, dbParameters);

            Dictionary<string, List<long>> mapOfOrderLineItemIDToFolderIDs = new Dictionary<string, List<long>>();
            foreach (DataRow row in dt.Rows)
            {
                // Convert.ToString keeps the key as the stored text, so callers must look it up
                // with exactly that spelling.
                string orderLineItemID = Convert.ToString(row["OrderLineItemID"]);
                long folderID = Convert.ToInt64(row["FolderID"]);
                List<long> folderIDs;
                if (!mapOfOrderLineItemIDToFolderIDs.TryGetValue(orderLineItemID, out folderIDs))
                {
                    folderIDs = new List<long>();
                    mapOfOrderLineItemIDToFolderIDs.Add(orderLineItemID, folderIDs);
                }

                folderIDs.Add(folderID);

            }

            return mapOfOrderLineItemIDToFolderIDs;
        }

        /// <summary>
        /// Returns category rows for one site, or for all sites when siteCode is null. Non-leaf
        /// rows are removed, and each leaf's CategoryName is replaced by its full path.
        /// SiteIDAndCategoryID is joined with ':' in SQL, which needs both columns to be text.
        /// </summary>
        public DataTable GetCategories(SiteCodeType? siteCode, bool prependeSiteCode = false) // siteCode can be null - in which case, we want categories for all sites
        {

            string SQL = "SELECT SiteID, CategoryID, CategoryName, CategoryParentID, LeafCategory, (SiteID + ':' + CategoryID) AS SiteIDAndCategoryID FROM " + TableNamesEnum.eBayCategories.ToString() + " WHERE 1 = 1";

			// When no site filter is added, dbParameters stays null and ExecuteSelectSQL receives
			// null for its parameters.
			DbParameter[] dbParameters = null;
			if (siteCode.HasValue)
            {
				SQL += " AND SiteID = @p1";
				dbParameters = GetDbParameters(1);
				dbParameters[0].Value = siteCode.ToString();
			}

			DataTable dt = ExecuteSelectSQL(SQL, dbParameters);
			dt.TableName = TableNamesEnum.eBayCategories.ToString();
			// The map holds every fetched row, leaf or not, so parent lookups can reach ancestors
			// that are removed later. Add throws if the same SiteID and CategoryID pair appears
			// twice.
			Dictionary<string, DataRow> mapOfSiteIDAndCategoryIDToDataRows = new Dictionary<string, DataRow>();

			foreach (DataRow row in dt.Rows)
            {
                mapOfSiteIDAndCategoryIDToDataRows.Add((row["SiteID"] as string) + ":" + row["CategoryID"], row);
            }

            HashSet<DataRow> rowsToRemove = new HashSet<DataRow>(); // because a hashset is much faster than a Collection for the Contains() method that we use below to check for duplicates

            int numLooped = 0;
            foreach (DataRow row in dt.Rows)
            {
                numLooped++;
                try {
                    // Non-leaf rows are only marked here; removing them inside this foreach would
                    // change dt.Rows during enumeration, which throws. They are removed after the
                    // loop.
                    if (row["LeafCategory"] == DBNull.Value || (!Convert.ToBoolean(row["LeafCategory"]))) // non-leaf categories can have children and can not have any listings linked to them
                    {
                        rowsToRemove.Add(row);
                        continue;
                    }


                    DataRow curRow = row;

                    // Builds the path starting from the leaf and inserts each ancestor name at the
                    // front. For example, leaf C with parent B, whose parent A lists itself as
                    // parent, gives "A -> B -> C".
                    StringBuilder catName = new StringBuilder();
                    catName.Append(row["CategoryName"]);
                    // A category whose parent ID equals its own ID is treated as the root and ends
                    // the walk. Ancestor names are read from the map, and non-leaf rows are never
                    // rewritten, so each ancestor contributes only its own short name.
                    while (!(curRow["CategoryParentID"] as string).Equals(curRow["CategoryID"] as string))
                    {
                        string siteID = (curRow["SiteID"] as string);
                        string parentCatID = (curRow["CategoryParentID"] as string);
                        // A parent that is missing from the fetched rows is logged and stops the
                        // walk, keeping the partial path built so far.
                        if (!mapOfSiteIDAndCategoryIDToDataRows.ContainsKey(siteID + ":" + parentCatID))
                        {
                            LogManagerType.LogDebug(LogManager, "Missing Category: " + parentCatID + " for site: " + siteID);
                            break;
                        }
                        DataRow parentRow = mapOfSiteIDAndCategoryIDToDataRows[siteID + ":" + parentCatID];
                        catName.Insert(0, parentRow["CategoryName"] + " -> ");
                        curRow = parentRow;
                    }

                    row["CategoryName"] = catName.ToString();
					if (prependeSiteCode)
					{
						// With the flag set, the site ID is put in front as "[S] -> A -> B -> C",
						// where S is the row's SiteID.
						row["CategoryName"] = "[" + row["SiteID"] + "] -> " + row["CategoryName"];
					}
				}
                catch (Exception eX)
                {
                    // An exception in one row is logged, and that row stays in the table with
                    // whatever name it had; later rows carry on.
                    LogManagerType.LogException(LogManager, eX);
                }
            }

            foreach (DataRow currRow in rowsToRemove)
            {
                dt.Rows.Remove(currRow);
            }

            return dt;
        }

        /// <summary>
        /// Collects every descendant of folderID breadth first, one query per folder, using
        /// childrenFolderIDs as both the queue and the result. For example, folder 10 with children
        /// 11 and 12, and 13 under 11, leads to queries for 10, 11, 12 and 13. The list ends as 10,
        /// 11, 12, 13, without 10 when includeOriginalFolderID is false.
        /// </summary>
        public DataTable GetAllChildrenFolders(out List<long> childrenFolderIDs, long folderID, bool includeOriginalFolderID)
        {
            string SQL = "SELECT * FROM " + TableNamesEnum.Folders.ToString() + " WHERE ParentFolderID = @p1";

            // The start folder seeds the queue so that its direct children are queried first. It
            // is removed again further down when it is not wanted.
            childrenFolderIDs = new List<long>() { folderID };

            int i = 0;
            DataTable dt = null;
            // When the start folder is included, its own row from GetFolderByID becomes the first
            // table, and child rows are merged into it.
            if (includeOriginalFolderID)
                dt = GetFolderByID(folderID);

            while (i < childrenFolderIDs.Count)
            {
                DbParameter[] dbParameters = GetDbParameters(1);
                dbParameters[0].Value = childrenFolderIDs[i];
                DataTable currDT = ExecuteSelectSQL(SQL, dbParameters);
                if (dt == null)
                    dt = currDT;
                else
                    dt.Merge(currDT);

                // Adding to the list while the while loop indexes into it is what carries the walk
                // to deeper levels. The loop ends when i catches up with a count that has stopped
                // growing.
                foreach (DataRow row in currDT.Rows)
                {
                    childrenFolderIDs.Add(Convert.ToInt64(row["FolderID"]));
                }

                i++;
            }

            if (!includeOriginalFolderID)
                childrenFolderIDs.Remove(folderID);

            // The table is named Folders whichever query produced it first.
            if (dt != null)
                dt.TableName = TableNamesEnum.Folders.ToString();

            return dt;
        }

        /// <summary>
        /// A parentFolderID of zero or less is stored as NULL instead of the number, so no parent
        /// is recorded.
        /// </summary>
        public void SetParentFolder(long folderID, long parentFolderID)
        {
            string SQL = "UPDATE " + TableNamesEnum.Folders.ToString() + " SET ParentFolderID = @p1 WHERE FolderID = @p2";

            DbParameter[] dbParameters = GetDbParameters(2);

            if (parentFolderID > 0)
            {
                dbParameters[0].Value = parentFolderID;
            }
            else
            {
                dbParameters[0].Value = DBNull.Value;
            }

            dbParameters[1].Value = folderID;

            ExecuteSQL(SQL, dbParameters);
        }


        /// <summary>
        /// isTemplate selects the table and key column, which are concatenated into the SQL because
        /// identifiers cannot be bound as parameters. The notes text and the ID are bound.
        /// </summary>
        public void UpdateNotes(bool isTemplate, long ID, string notes)
        {
            string tableName = string.Empty;
            string primaryKey = string.Empty;
            if (isTemplate)
            {
                tableName = TableNamesEnum.ListingTemplates.ToString();
                primaryKey = "ListingTemplateID";
            }
            else
            {
                tableName = TableNamesEnum.Listing.ToString();
                primaryKey = "ListingID";
            }

            string SQL = "UPDATE " + tableName + " SET Notes = @p1 WHERE " + primaryKey + " = @p2";

            DbParameter[] dbParameters = GetDbParameters(2);

            // Empty or whitespace-only notes are stored as NULL instead of as blank text.
            if (String.IsNullOrWhiteSpace(notes))
            {
                dbParameters[0].Value = DBNull.Value;
            }
            else
            {
                dbParameters[0].Value = notes;
            }
            dbParameters[1].Value = ID;

            ExecuteSQL(SQL, dbParameters);
        }


        /// <summary>
        /// Always targets Listing rows. Blank or whitespace-only text is stored as NULL, in the
        /// same way as UpdateNotes.
        /// </summary>
        public void UpdateCustomFieldNamesAndValues(long ID, string cfNamesAndValues)
        {
            string tableName = string.Empty;
            string primaryKey = string.Empty;

            tableName = TableNamesEnum.Listing.ToString();
            primaryKey = "ListingID";

            string SQL = "UPDATE " + tableName + " SET CFNamesAndValues = @p1 WHERE " + primaryKey + " = @p2";

            DbParameter[] dbParameters = GetDbParameters(2);

            if (String.IsNullOrWhiteSpace(cfNamesAndValues))
            {
                dbParameters[0].Value = DBNull.Value;
            }
            else
            {
                dbParameters[0].Value = cfNamesAndValues;
            }
            dbParameters[1].Value = ID;

            ExecuteSQL(SQL, dbParameters);
        }

        /// <summary>
        /// SpecifyKind marks the maximum date as UTC; it changes only the Kind flag, not the clock
        /// value. An empty table makes MAX return NULL, so the method returns null.
        /// </summary>
        public DateTime? GetDateOfLastestAccountEntry()
        {
            string SQL = "SELECT MAX(Date) FROM " + TableNamesEnum.AccountEntries.ToString();

            DataTable dt = ExecuteSelectSQL(SQL);
            if (dt.Rows.Count > 0 && dt.Rows[0][0] != DBNull.Value)
            {
                return DateTime.SpecifyKind(Convert.ToDateTime(dt.Rows[0][0]), DateTimeKind.Utc);
            }
            else
                return null;
        }

        /// <summary>
        /// Works like GetDateOfLastestAccountEntry, but for the earliest StartTime in Listing.
        /// </summary>
        public DateTime? GetDateOfFirstListing()
        {
            string SQL = "SELECT MIN(StartTime) FROM " + TableNamesEnum.Listing.ToString();

            DataTable dt = ExecuteSelectSQL(SQL);
            if (dt.Rows.Count > 0 && dt.Rows[0][0] != DBNull.Value)
            {
                return DateTime.SpecifyKind(Convert.ToDateTime(dt.Rows[0][0]), DateTimeKind.Utc);
            }
            else
                return null;

        }
        /// <summary>
        /// COUNT(SubTitle) skips NULLs and the WHERE also drops empty strings, so any product with
        /// a non-blank subtitle makes this true.
        /// </summary>
        public bool IsUsingSubTitle()
        {
            string SQL = "SELECT COALESCE(COUNT(SubTitle),0) FROM " + TableNamesEnum.Products.ToString() + " WHERE SubTitle IS NOT NULL AND SubTitle != ''";
            return (ExecuteCountSQL(SQL, null) > 0);
        }

        public bool IsUsingAdTemplate()
        {
            string SQL = "SELECT COALESCE(COUNT(*),0) FROM " + TableNamesEnum.AdTemplates.ToString();
            return (ExecuteCountSQL(SQL, null) > 0);
        }

        /// <summary>
        /// A product counts as soon as any one dimension is non-NULL, so a stored 0 still counts.
        /// The &gt; 0 conditions add no rows beyond that.
        /// </summary>
        public bool IsUsingDimensions()
        {
            string SQL = "SELECT COALESCE(COUNT(*),0) FROM " + TableNamesEnum.Products.ToString() + " WHERE PackageLength IS NOT NULL OR PackageWidth IS NOT NULL OR PackageHeight IS NOT NULL OR PackageLength > 0 OR PackageWidth > 0 OR PackageHeight > 0";
            return (ExecuteCountSQL(SQL, null) > 0);
        }

        /// <summary>
        /// Follows the same rule for weight: any non-NULL WeightMajor or WeightMinor, including 0,
        /// makes this true.
        /// </summary>
        public bool IsUsingWeight()
        {
            string SQL = "SELECT COALESCE(COUNT(*),0) FROM " + TableNamesEnum.Products.ToString() + " WHERE WeightMajor IS NOT NULL OR WeightMinor IS NOT NULL OR WeightMajor > 0 OR WeightMinor > 0";
            return (ExecuteCountSQL(SQL, null) > 0);
        }
    }
}
