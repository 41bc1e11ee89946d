/*
 * Builds SQL text for listing, listing-template and sales folders, and refreshes the per-site,
 * per-seller sales counts kept for order folders in the FolderCounts table. Count refreshes first
 * clear the matching FolderCounts rows through DeleteCountsForFolder, then run one count query per
 * site/account pair, and save the new rows in one SaveChanges call. Each count query comes from
 * TransformSqlConditionForSales. That method splits a folder condition into clauses, rewrites
 * product-field clauses into subqueries, and adds a site/seller filter from
 * GetSiteAndSellerWhereClause. The two recursive walkers run the same refresh depth-first over
 * every subfolder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Common;
using System.Linq;
using DataObject;

using eBayAPIManager.ebaySvc;


namespace DatabaseManager
{
    public partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {

        /// <summary>
        /// Chooses the builder by table and returns an empty string for any other table. Callers
        /// test the result with IsNullOrWhiteSpace before appending " AND ", so an empty result
        /// means no site or seller filter at all.
        /// </summary>
        public string GetSiteAndSellerWhereClause(TableNamesEnum tableName, string selectedSite, string selectedSeller)
        {
            if (tableName.Equals(TableNamesEnum.ListingTemplates))
            {
                return this.GetSiteAndSellerWhereClauseForListingTemplates(selectedSite, selectedSeller);
            }
            else if (tableName.Equals(TableNamesEnum.Listing))
            {
                return this.GetSiteAndSellerWhereClauseForListings(selectedSite, selectedSeller);
            }
            else if (tableName.Equals(TableNamesEnum.Orders))
            {
                return this.GetSiteAndSellerWhereClauseForOrders(selectedSite, selectedSeller);
            }
            else if (tableName.Equals(TableNamesEnum.AmznOrder))
            {
                return this.GetSiteAndSellerWhereClauseForAmznOrders(selectedSite, selectedSeller);
            }
            else
            {
                // Every table not listed above, including Transactions, gets no site or seller
                // restriction.
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns "", one condition, or both conditions joined by " AND ", with columns qualified
        /// by the ListingTemplates table prefix. For example, site "US" and a seller produce
        /// "&lt;prefix&gt;.Site = 'US' AND &lt;prefix&gt;.eBayUserID IN (&lt;csv&gt;)", while
        /// "All", null or blank for both return "".
        /// </summary>
        private string GetSiteAndSellerWhereClauseForListingTemplates(string selectedSite, string selectedSeller)
        {
            string selectionCriteria = string.Empty;
            string tablePrefix = GetTablePrefix(TableNamesEnum.ListingTemplates);
            // "All" and blank both mean "every site", so no site condition is added.
            if (selectedSite != "All" && !string.IsNullOrWhiteSpace(selectedSite))
            {
                // Doubling single quotes keeps a literal such as O'Neil valid inside the quoted
                // SQL string, turning it into 'O''Neil'.
                selectionCriteria += tablePrefix + ".Site = '" + selectedSite.Replace("'", "''") + "'";
            }
            // The explicit null test repeats what IsNullOrWhiteSpace already covers, so null,
            // blank and "All" all skip the seller filter.
            if (selectedSeller != null && selectedSeller != "All" && !string.IsNullOrWhiteSpace(selectedSeller))
            {
                if (!string.IsNullOrWhiteSpace(selectionCriteria))
                {
                    selectionCriteria += " AND ";
                }
                // The seller filter matches every account ID that GetAllSellerAccountsOldOrNew
                // returns for the chosen seller, not just the ID passed in. The list is written as
                // a comma-separated IN list through StringCollectionToCSV, whose second argument
                // is true.
                string sellersCSV = UtilsType.StringCollectionToCSV(this.GetAllSellerAccountsOldOrNew(selectedSeller), true);
                selectionCriteria += tablePrefix + ".eBayUserID IN (" + sellersCSV + ")";
            }
            return selectionCriteria;
        }

        /// <summary>
        /// Same rules as the template builder, applied with the Listing table prefix and its Site
        /// and eBayUserID columns.
        /// </summary>
        private string GetSiteAndSellerWhereClauseForListings(string selectedSite, string selectedSeller)
        {
            string selectionCriteria = string.Empty;
            string tablePrefix = GetTablePrefix(TableNamesEnum.Listing);
            if (selectedSite != "All" && !string.IsNullOrWhiteSpace(selectedSite))
            {
                selectionCriteria += tablePrefix + ".Site = '" + selectedSite.Replace("'", "''") + "'";
            }
            // Null needs no separate test here because IsNullOrWhiteSpace already rejects it.
            if (selectedSeller != "All" && !string.IsNullOrWhiteSpace(selectedSeller))
            {
                if (!string.IsNullOrWhiteSpace(selectionCriteria))
                {
                    selectionCriteria += " AND ";
                }
                string sellersCSV = UtilsType.StringCollectionToCSV(this.GetAllSellerAccountsOldOrNew(selectedSeller), true);
                selectionCriteria += tablePrefix + ".eBayUserID IN (" + sellersCSV + ")";
            }
            return selectionCriteria;
        }

        /// <summary>
        /// Same shape as the listing builder, but for orders the site column is SiteID and the
        /// seller column is SellerUserID. TransformSqlConditionForSales uses this clause for every
        /// sales query.
        /// </summary>
        private string GetSiteAndSellerWhereClauseForOrders(string selectedSite, string selectedSeller)
        {
            string selectionCriteria = string.Empty;
            string tablePrefix = GetTablePrefix(TableNamesEnum.Orders);
            if (selectedSite != "All" && !string.IsNullOrWhiteSpace(selectedSite))
            {
                // The order's SiteID is compared as a quoted string, with the same quote doubling
                // as the other builders.
                selectionCriteria += tablePrefix + ".SiteID = '" + selectedSite.Replace("'", "''") + "'";
            }
            if (selectedSeller != null && selectedSeller != "All" && !string.IsNullOrWhiteSpace(selectedSeller))
            {
                if (!string.IsNullOrWhiteSpace(selectionCriteria))
                {
                    selectionCriteria += " AND ";
                }
                string sellersCSV = UtilsType.StringCollectionToCSV(this.GetAllSellerAccountsOldOrNew(selectedSeller), true);
                // This IN list carries every old and new account ID for the chosen seller, so
                // orders recorded under any of them are matched.
                selectionCriteria += tablePrefix + ".SellerUserID IN (" + sellersCSV + ")";
            }
            return selectionCriteria;
        }

        /// <summary>
        /// Walks the tree depth-first. Each child's own count is recomputed before its descendants.
        /// A folder whose SubFolders is empty ends the recursion, and the starting folder itself is
        /// not recomputed here.
        /// </summary>
        private void ComputeCountOfSalesInUserManagedSubFolders(FolderDO userManagedFolder
            , string[] sites, DataTable dtAccounts, string selectedSite = null, string selectedAccount = null)
        {
            foreach (FolderDO subFolder in userManagedFolder.SubFolders)
            {
                // Passes the same sites, accounts and selection down, so a caller that has already
                // loaded sites and accounts avoids reloading them at every level.
                this.ComputeCountOfSalesInUserManagedFolder(subFolder
                    , sites, dtAccounts, selectedSite, selectedAccount);
                // Recursion depth equals the folder tree depth. A cycle in SubFolders would never
                // end.
                this.ComputeCountOfSalesInUserManagedSubFolders(subFolder
                    , sites, dtAccounts, selectedSite, selectedAccount);
            }
        }

        /// <summary>
        /// Rule-based counterpart of the walker above, with the same depth-first order. Each
        /// rule-based refresh catches and logs its own exceptions, so one failing folder does not
        /// stop the walk.
        /// </summary>
        private void ComputeCountOfSalesInRuleBasedSubFolders(FolderDO folder
            , string[] sites, DataTable dtAccounts, string selectedSite = null, string selectedAccount = null)
        {
            foreach (FolderDO subFolder in folder.SubFolders)
            {
                this.ComputeCountOfSalesInRuleBasedFolder(subFolder
                    , sites, dtAccounts, selectedSite, selectedAccount);
                this.ComputeCountOfSalesInRuleBasedSubFolders(subFolder
                    , sites, dtAccounts, selectedSite, selectedAccount);
            }
        }

        /// <summary>
        /// Selects the existing FolderCounts rows for the given folder scope and hands them to
        /// SaveChanges after the deleted-column helpers. It runs before new rows are built, and its
        /// filter uses the same site and account scope as the recompute.
        /// </summary>
        private void DeleteCountsForFolder(FolderTypeEnum folderType, long folderId, bool isSystem
           , string selectedSite = null, string selectedAccount = null)
        {
            // The folder type is stored as the enum name, such as "Order", and the three fixed
            // filters always take @p1 to @p3.
            string cmdText = string.Format("SELECT * FROM {0} WHERE FolderType = @p1 AND FolderID = @p2 AND IsSystem = @p3"
                    , TableNamesEnum.FolderCounts);
            int numPrams = 3;
            // Optional filters take the next parameter numbers in order. Site only gives @p4 for
            // SiteCode, account only gives @p4 for eBayUserId, and both give @p4 for site and @p5
            // for account. "All" is not special here and is matched literally.
            if (!string.IsNullOrWhiteSpace(selectedSite))
            {
                numPrams++;
                cmdText += string.Format(" AND SiteCode = @p{0}", numPrams);
            }
            if (!string.IsNullOrWhiteSpace(selectedAccount))
            {
                numPrams++;
                cmdText += string.Format(" AND eBayUserId = @p{0}", numPrams);
            }
            // The parameter array is zero-based, so index 0 feeds @p1 and index 3 feeds @p4.
            var parms = this.GetDbParameters(numPrams);
            parms[0].Value = folderType.ToString();
            parms[1].Value = folderId;
            parms[2].Value = isSystem;
            // The counter is reset to 3 and reused as an array index. Values must be filled in the
            // same order the filters were appended, so the site value comes before the account
            // value.
            numPrams = 3;
            if (!string.IsNullOrWhiteSpace(selectedSite))
            {
                parms[numPrams].Value = selectedSite;
                numPrams++;
            }
            if (!string.IsNullOrWhiteSpace(selectedAccount))
            {
                parms[numPrams].Value = selectedAccount;
            }
            // The select goes through the parameter array, so site and account values never enter
            // the SQL text here, unlike in the where-clause builders.
            DataTable dtFolderCounts = this.ExecuteSelectSQL(cmdText, parms);
            DataColumn deleteCol = AddDeletedColumnToTable(dtFolderCounts);
            RemoveDeletedColumnFromTable(dtFolderCounts, deleteCol);
            this.SaveChanges(dtFolderCounts, TableNamesEnum.FolderCounts.ToString());
        }

        /// <summary>
        /// For each site
        /// For each account
        /// Apply SQL condition
        /// Count the sales in the folder and add a folder count row per site/account
        /// </summary>
        /// <param name="userManagedFolder"></param>
        public void ComputeCountOfSalesInUserManagedFolder(FolderDO userManagedFolder, string[] sites, DataTable dtAccounts
            , string selectedSite = null, string selectedAccount = null)
        {
            // When both site and account are non-blank, including the literal "All", a single
            // count row is written. With "All" the where-clause builder adds no filter, so that
            // row counts across everything and is stored under "All".
            if (!string.IsNullOrWhiteSpace(selectedSite) && !string.IsNullOrWhiteSpace(selectedAccount))
            {
                this.ComputeCountOfSalesInUserManagedFolderForSiteAndAccount(userManagedFolder, selectedSite
                    , selectedAccount);
                return;
            }
            // A null sites array means every site listed in the ManagedSites setting, split on
            // commas with no trimming. For example, "US,UK" gives { "US", "UK" }.
            if (sites == null)
            {
                sites = this.GetSettingValue(SettingNameEnum.ManagedSites.ToString()).Split(",".ToCharArray());
            }
            if (dtAccounts == null)
            {
                // The accounts table must provide UserID and NewUserID columns, because the loop
                // below reads both by name.
                dtAccounts = this.GetAllSellerAccounts(false);
            }
            // Only the scope about to be rebuilt is cleared. With a single selected site, rows for
            // other sites stay as they are.
            this.DeleteCountsForFolder(FolderTypeEnum.Order, userManagedFolder.FolderId, false
                , selectedSite, selectedAccount);
            // "1 = 2" is never true, so this returns the FolderCounts columns with no rows, ready
            // for NewRow.
            DataTable dtFolderCounts = this.GetEmptyDataTable(TableNamesEnum.FolderCounts, "1 = 2");
            foreach (string site in sites)
            {                
                // This filter only matters when exactly one of site or account is selected,
                // because both being set returned earlier. "All" keeps every site.
                if (!string.IsNullOrWhiteSpace(selectedSite) && selectedSite != "All" && selectedSite != site)
                {
                    continue;
                }
                foreach (DataRow drAccount in dtAccounts.Rows)
                {
                    // The "as string" casts turn DBNull or non-string cells into null, which the
                    // blank tests below treat as no ID.
                    string userID = drAccount["UserID"] as string;
                    string newUserID = drAccount["NewUserID"] as string;
                    // An account row is skipped only when a specific account is selected and it
                    // matches neither the row's UserID nor a non-blank NewUserID. For example,
                    // selecting "new1" keeps a row with UserID "old1" and NewUserID "new1".
                    if (!string.IsNullOrWhiteSpace(selectedAccount)
                        && selectedAccount != "All" && selectedAccount != userID
                        && (string.IsNullOrWhiteSpace(newUserID) || selectedAccount != newUserID))
                    {
                        continue;
                    }
                    // The condition lists the OrderLineItemIDs filed in this folder as
                    // OrderTransaction content. It contains neither "AND (" nor "OR (", so the
                    // sales transform keeps it as one clause and only adds the select, view and
                    // site/seller filter.
                    string unmodifiedSqlCondition = string.Format("1 = 1 AND t.OrderLineItemID IN (SELECT ContentID FROM {0} WHERE ContentType = '{1}' AND FolderID = {2})"
                        , TableNamesEnum.FolderContents, ContentTypeEnum.OrderTransaction, userManagedFolder.FolderId);
                    // Passing true asks for a "SELECT COALESCE(COUNT(*),0) FROM (...)" wrapper, so
                    // the result is always one row with a non-null number.
                    string sqlCondition = this.TransformSqlConditionForSales(unmodifiedSqlCondition
                        , site, userID, null, true);
                    DataTable dtCount = this.ExecuteSelectSQL(sqlCondition);
                    // Rows[0][0] is safe here because a COUNT query returns exactly one row.
                    int count = Convert.ToInt32(dtCount.Rows[0][0]);
                    // now deal with old ID, also NewUserID only if not empty
                    if (!string.IsNullOrWhiteSpace(newUserID))
                    {
                        // From here userID holds the new ID, so the saved row is keyed by the new
                        // ID and holds the sum of the counts for the old and new IDs. For example,
                        // 3 sales under the old ID plus 5 under the new ID store 8 under the new
                        // ID.
                        userID = newUserID;
                        sqlCondition = this.TransformSqlConditionForSales(unmodifiedSqlCondition
                        , site, userID, null, true);
                        dtCount = this.ExecuteSelectSQL(sqlCondition);
                        count += Convert.ToInt32(dtCount.Rows[0][0]);
                    }
                    // One row is added per kept site and account pair, even when the count is
                    // zero.
                    DataRow drFolderCount = dtFolderCounts.NewRow();
                    this.SetFieldValue(drFolderCount, "SiteCode", site);
                    // When the account has no new ID, the row keeps the original UserID.
                    this.SetFieldValue(drFolderCount, "eBayUserID", userID);
                    this.SetFieldValue(drFolderCount, "FolderType", FolderTypeEnum.Order.ToString());
                    this.SetFieldValue(drFolderCount, "FolderID", userManagedFolder.FolderId);
                    this.SetFieldValue(drFolderCount, "IsSystem", false);
                    this.SetFieldValue(drFolderCount, "Count", count);
                    dtFolderCounts.Rows.Add(drFolderCount);
                }
            }
            // All rows for this folder are saved together in one call after the loops. An
            // exception raised during the loops skips this save, after the clear has already run.
            this.SaveChanges(dtFolderCounts, TableNamesEnum.FolderCounts.ToString());
        }

        /// <summary>
        /// Single-pair version: it clears and writes exactly one row keyed by the selected site and
        /// account as given. The old-ID/new-ID merge does not apply, although the seller filter
        /// still expands the account through GetAllSellerAccountsOldOrNew.
        /// </summary>
        public void ComputeCountOfSalesInUserManagedFolderForSiteAndAccount(FolderDO userManagedFolder
            , string selectedSite, string selectedAccount)
        {
            this.DeleteCountsForFolder(FolderTypeEnum.Order, userManagedFolder.FolderId, false
                , selectedSite, selectedAccount);
            DataTable dtFolderCounts = this.GetEmptyDataTable(TableNamesEnum.FolderCounts, "1 = 2");
            // The condition text must match the multi-site path, so both paths count the same
            // folder contents.
            string unmodifiedSqlCondition = string.Format("1 = 1 AND t.OrderLineItemID IN (SELECT ContentID FROM {0} WHERE ContentType = '{1}' AND FolderID = {2})"
                , TableNamesEnum.FolderContents, ContentTypeEnum.OrderTransaction, userManagedFolder.FolderId);
            string sqlCondition = this.TransformSqlConditionForSales(unmodifiedSqlCondition
                , selectedSite, selectedAccount, null, true);
            DataTable dtCount = this.ExecuteSelectSQL(sqlCondition);
            // The count covers every matching order, because the IN list from the seller filter
            // already includes the account's old and new IDs.
            int count = Convert.ToInt32(dtCount.Rows[0][0]);
            DataRow drFolderCount = dtFolderCounts.NewRow();
            this.SetFieldValue(drFolderCount, "SiteCode", selectedSite);
            this.SetFieldValue(drFolderCount, "eBayUserID", selectedAccount);
            this.SetFieldValue(drFolderCount, "FolderType", FolderTypeEnum.Order.ToString());
            this.SetFieldValue(drFolderCount, "FolderID", userManagedFolder.FolderId);
            this.SetFieldValue(drFolderCount, "IsSystem", false);
            this.SetFieldValue(drFolderCount, "Count", count);
            dtFolderCounts.Rows.Add(drFolderCount);
            this.SaveChanges(dtFolderCounts, TableNamesEnum.FolderCounts.ToString());
        }

        /// <summary>
        /// Same loop as the user-managed refresh, but the condition is the folder's own
        /// CountSQLStatement instead of a FolderContents lookup. Any exception is logged and
        /// swallowed, so callers get no signal of failure.
        /// </summary>
        public void ComputeCountOfSalesInRuleBasedFolder(FolderDO ruleBasedFolder, string[] sites
            , DataTable dtAccounts, string selectedSite = null, string selectedAccount = null)
        {
            // The try also covers the single-pair path, so failures there are logged as well.
            try
            {
                // The early route mirrors the user-managed version: both selections non-blank,
                // including "All", produce one row.
                if (!string.IsNullOrWhiteSpace(selectedSite) && !string.IsNullOrWhiteSpace(selectedAccount))
                {
                    this.ComputeCountOfSalesInRuleBasedFolderForSiteAndAccount(ruleBasedFolder, selectedSite
                        , selectedAccount);
                    return;
                }
                if (sites == null)
                {
                    sites = this.GetSettingValue(SettingNameEnum.ManagedSites.ToString()).Split(",".ToCharArray());
                }
                if (dtAccounts == null)
                {
                    dtAccounts = this.GetAllSellerAccounts(false);
                }
                this.DeleteCountsForFolder(FolderTypeEnum.Order, ruleBasedFolder.FolderId, false
                    , selectedSite, selectedAccount);
                DataTable dtFolderCounts = this.GetEmptyDataTable(TableNamesEnum.FolderCounts, "1 = 2");
                foreach (string site in sites)
                {                    
                    if (!string.IsNullOrWhiteSpace(selectedSite) && selectedSite != "All" && selectedSite != site)
                    {
                        continue;
                    }
                    foreach (DataRow drAccount in dtAccounts.Rows)
                    {
                        string userID = drAccount["UserID"] as string;
                        string newUserID = drAccount["NewUserID"] as string;
                        if (!string.IsNullOrWhiteSpace(selectedAccount)
                            && selectedAccount != "All" && selectedAccount != userID
                            && (string.IsNullOrWhiteSpace(newUserID) || selectedAccount != newUserID))
                        {
                            continue;
                        }
                        // The stored rule text passes through TransformSqlConditionForSales.
                        // Clauses starting with "(p.SKU", "(p.UPC", "(pi.LocalPath" or
                        // "(pd.Description" are rewritten into product or variation subqueries
                        // there.
                        string unmodifiedSqlCondition = ruleBasedFolder.CountSQLStatement;
                        string sqlCondition = this.TransformSqlConditionForSales(unmodifiedSqlCondition
                            , site, userID, null, true);
                        DataTable dtCount = this.ExecuteSelectSQL(sqlCondition);
                        int count = Convert.ToInt32(dtCount.Rows[0][0]);
                        // now deal with old ID, also NewUserID only if not empty
                        if (!string.IsNullOrWhiteSpace(newUserID))
                        {
                            // As in the user-managed refresh, the row is stored under the new ID
                            // with the old-ID and new-ID counts added together.
                            userID = newUserID;
                            sqlCondition = this.TransformSqlConditionForSales(unmodifiedSqlCondition
                            , site, userID, null, true);
                            dtCount = this.ExecuteSelectSQL(sqlCondition);
                            count += Convert.ToInt32(dtCount.Rows[0][0]);
                        }
                        DataRow drFolderCount = dtFolderCounts.NewRow();
                        this.SetFieldValue(drFolderCount, "SiteCode", site);
                        // userID is either the original ID or the new ID assigned above, never
                        // both.
                        this.SetFieldValue(drFolderCount, "eBayUserID", userID);
                        this.SetFieldValue(drFolderCount, "FolderType", FolderTypeEnum.Order.ToString());
                        this.SetFieldValue(drFolderCount, "FolderID", ruleBasedFolder.FolderId);
                        this.SetFieldValue(drFolderCount, "IsSystem", false);
                        this.SetFieldValue(drFolderCount, "Count", count);
                        dtFolderCounts.Rows.Add(drFolderCount);
                    }
                }
                this.SaveChanges(dtFolderCounts, TableNamesEnum.FolderCounts.ToString());
            }
            catch (Exception e)
            {
                // Logging here replaces any rethrow. Rows cleared by DeleteCountsForFolder before
                // a failure are not restored.
                LogManager.LogException(e);
            }
        }

        /// <summary>
        /// Writes one row for the given pair using the folder's CountSQLStatement. Unlike its
        /// caller, it has no try/catch of its own.
        /// </summary>
        public void ComputeCountOfSalesInRuleBasedFolderForSiteAndAccount(FolderDO ruleBasedFolder
            , string selectedSite, string selectedAccount)
        {
            this.DeleteCountsForFolder(FolderTypeEnum.Order, ruleBasedFolder.FolderId, false
                , selectedSite, selectedAccount);
            DataTable dtFolderCounts = this.GetEmptyDataTable(TableNamesEnum.FolderCounts, "1 = 2");
            // A null CountSQLStatement would fail on the first Contains call inside the transform.
            string unmodifiedSqlCondition = ruleBasedFolder.CountSQLStatement;
            string sqlCondition = this.TransformSqlConditionForSales(unmodifiedSqlCondition
                , selectedSite, selectedAccount, null, true);
            DataTable dtCount = this.ExecuteSelectSQL(sqlCondition);
            int count = Convert.ToInt32(dtCount.Rows[0][0]);
            DataRow drFolderCount = dtFolderCounts.NewRow();
            this.SetFieldValue(drFolderCount, "SiteCode", selectedSite);
            this.SetFieldValue(drFolderCount, "eBayUserID", selectedAccount);
            this.SetFieldValue(drFolderCount, "FolderType", FolderTypeEnum.Order.ToString());
            this.SetFieldValue(drFolderCount, "FolderID", ruleBasedFolder.FolderId);
            this.SetFieldValue(drFolderCount, "IsSystem", false);
            this.SetFieldValue(drFolderCount, "Count", count);
            dtFolderCounts.Rows.Add(drFolderCount);
            this.SaveChanges(dtFolderCounts, TableNamesEnum.FolderCounts.ToString());
        }

        /// <summary>
        /// Five-argument form that always forwards isRuleBasedFolder as true, so clause rewriting
        /// runs for every call that binds here.
        /// </summary>
        public string TransformSqlConditionForListings(string sqlCondition, string siteCode, string eBayUserID
           , string forViewName, bool generateCountSQL = false)
        {
            // The six arguments bind to the six-parameter overload, so this call does not recurse.
            return this.TransformSqlConditionForListings(sqlCondition, siteCode, eBayUserID
           , forViewName, generateCountSQL, true);
        }

        /// <summary>
        /// Turns a folder condition into a listing query. It splits the condition on " AND " (or "
        /// OR " if there is no AND), rewrites product-field clauses into subqueries when
        /// rule-based, and rejoins the clauses with one connector. The result is either the
        /// listings view SQL or a count wrapper around it.
        /// </summary>
        public string TransformSqlConditionForListings(string sqlCondition, string siteCode, string eBayUserID
            , string forViewName, bool generateCountSQL = false, bool isRuleBasedFolder = false)
        {
            bool isANDCondition = false;
            string[] andOrClauses;
            // A mixed condition splits only on AND. Pieces that contain OR pass through whole
            // unless a rewrite branch below matches them.
            if (sqlCondition.Contains(" AND "))
            {
                andOrClauses = sqlCondition.Split(new string[] { " AND " }, StringSplitOptions.RemoveEmptyEntries);
                isANDCondition = true;
            }
            else if (sqlCondition.Contains(" OR "))
            {
                // Pure OR conditions split here, and isANDCondition stays false so the rejoin uses
                // " OR ".
                andOrClauses = sqlCondition.Split(new string[] { " OR " }, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                // With no connector, the whole condition is treated as one clause.
                andOrClauses = new string[] { sqlCondition };                
            }

            // The Listing site/seller filter is built once here and appended at the end, outside
            // the rejoined condition.
            string siteSellerWhereClause = this.GetSiteAndSellerWhereClause(TableNamesEnum.Listing, siteCode
                , eBayUserID);
            string lsTblPrefix = GetTablePrefix(TableNamesEnum.Listing);
            bool isAccessToListingSpecifics = false;
            // When isRuleBasedFolder is false, clauses are rejoined untrimmed, which restores the
            // original text exactly.
            if (isRuleBasedFolder)
            {
                for (int ndx = 0; ndx < andOrClauses.Length; ndx++)
                {
                    // p.SKU
                    string clause = andOrClauses[ndx].Trim();
                    // Branch order matters: the first matching test wins, so a clause mentioning
                    // both p.SKU and p.UPC gets only the SKU rewrite.
                    if (clause.Contains("p.SKU"))
                    {
                        // Removing every "p." lets the clause run against ListingVariations' own
                        // SKU column. The main-query copy also loses its prefix here.
                        string modifiedClause = clause.Replace("p.", "");
                        int clauseLen = modifiedClause.Length;
                        // The outer parentheses are recorded before trimming and put back
                        // afterwards, so a group split across clauses keeps its balance.
                        bool isStartParenthesisPresent = modifiedClause.IndexOf("(") == 0;
                        // IndexOf finds the first ")", so this is true only when the first closing
                        // parenthesis is also the last character. For "(SKU = 'A1')" it is true.
                        bool isEndParenthesisPresent = modifiedClause.IndexOf(")") == (clauseLen - 1);
                        // TrimStart and TrimEnd remove every leading "(" and trailing ")", not
                        // just one of each.
                        modifiedClause = modifiedClause.TrimStart("(".ToCharArray());
                        modifiedClause = modifiedClause.TrimEnd(")".ToCharArray());
                        // For "(p.SKU = 'A1')" this gives "<prefix>.ListingID IN (SELECT DISTINCT
                        // ListingID FROM ListingVariations WHERE SKU = 'A1')".
                        string variationClause = lsTblPrefix + ".ListingID IN (SELECT DISTINCT ListingID FROM ListingVariations WHERE "
                            + modifiedClause + ")";
                        // A listing matches when its own SKU or any of its variations matches.
                        // Wrapped and re-parenthesised, the example becomes "((SKU = 'A1' OR
                        // <variation subquery>))".
                        modifiedClause = "(" + modifiedClause + " OR " + variationClause + ")";
                        // Re-adding the recorded parentheses keeps the parenthesis count of the
                        // whole condition unchanged.
                        if (isStartParenthesisPresent)
                        {
                            modifiedClause = "(" + modifiedClause;
                        }
                        if (isEndParenthesisPresent)
                        {
                            modifiedClause = modifiedClause + ")";
                        }
                        andOrClauses[ndx] = modifiedClause;
                    }
                    // p.UPC
                    else if (clause.Contains("p.UPC"))
                    {
                        // UPC, EAN and MPN share one pattern: keep the original clause, add an
                        // item-specifics match by name and value, and add a variation match with
                        // the "p." prefix removed.
                        int clauseLen = clause.Length;
                        bool isStartParenthesisPresent = clause.IndexOf("(") == 0;
                        bool isEndParenthesisPresent = clause.IndexOf(")") == (clauseLen - 1);
                        clause = clause.TrimStart("(".ToCharArray());
                        clause = clause.TrimEnd(")".ToCharArray());
                        // The column is swapped for a name/value pair. For example, "p.UPC =
                        // '123'" becomes "Name = 'UPC' AND Value  = '123'" for the
                        // ListingItemSpecifics subquery.
                        string specificsClause = clause.Replace("p.UPC", "Name = 'UPC' AND Value ");
                        string variationClause = clause.Replace("p.", "");
                        // Result shape: "(clause OR ListingID IN specifics-subquery OR ListingID
                        // IN variations-subquery)", so any one of the three sources is enough.
                        specificsClause = "(" + clause + " OR " + lsTblPrefix + ".ListingID IN (SELECT DISTINCT ListingID FROM ListingItemSpecifics WHERE " 
                            + specificsClause + ")"
                            + " OR " + lsTblPrefix + ".ListingID IN (SELECT DISTINCT ListingID FROM ListingVariations WHERE "
                            + variationClause + "))";
                        if (isStartParenthesisPresent)
                        {
                            specificsClause = "(" + specificsClause;
                        }
                        if (isEndParenthesisPresent)
                        {
                            specificsClause = specificsClause + ")";
                        }
                        andOrClauses[ndx] = specificsClause;
                    }
                    // p.EAN
                    else if (clause.Contains("p.EAN"))
                    {
                        // Same three-way rewrite as UPC, with the specifics name 'EAN'.
                        int clauseLen = clause.Length;
                        bool isStartParenthesisPresent = clause.IndexOf("(") == 0;
                        bool isEndParenthesisPresent = clause.IndexOf(")") == (clauseLen - 1);
                        clause = clause.TrimStart("(".ToCharArray());
                        clause = clause.TrimEnd(")".ToCharArray());
                        string specificsClause = clause.Replace("p.EAN", "Name = 'EAN' AND Value ");
                        string variationClause = clause.Replace("p.", "");
                        specificsClause = "(" + clause + " OR " + lsTblPrefix + ".ListingID IN (SELECT DISTINCT ListingID FROM ListingItemSpecifics WHERE "
                            + specificsClause + ")"
                            + " OR " + lsTblPrefix + ".ListingID IN (SELECT DISTINCT ListingID FROM ListingVariations WHERE "
                            + variationClause + "))";
                        if (isStartParenthesisPresent)
                        {
                            specificsClause = "(" + specificsClause;
                        }
                        if (isEndParenthesisPresent)
                        {
                            specificsClause = specificsClause + ")";
                        }
                        andOrClauses[ndx] = specificsClause;
                    }
                    // p.MPN
                    else if (clause.Contains("p.MPN"))
                    {
                        // Same three-way rewrite as UPC, with the specifics name 'MPN'.
                        int clauseLen = clause.Length;
                        bool isStartParenthesisPresent = clause.IndexOf("(") == 0;
                        bool isEndParenthesisPresent = clause.IndexOf(")") == (clauseLen - 1);
                        clause = clause.TrimStart("(".ToCharArray());
                        clause = clause.TrimEnd(")".ToCharArray());
                        string specificsClause = clause.Replace("p.MPN", "Name = 'MPN' AND Value ");
                        string variationClause = clause.Replace("p.", "");
                        specificsClause = "(" + clause + " OR " + lsTblPrefix + ".ListingID IN (SELECT DISTINCT ListingID FROM ListingItemSpecifics WHERE "
                            + specificsClause + ")"
                            + " OR " + lsTblPrefix + ".ListingID IN (SELECT DISTINCT ListingID FROM ListingVariations WHERE "
                            + variationClause + "))";
                        if (isStartParenthesisPresent)
                        {
                            specificsClause = "(" + specificsClause;
                        }
                        if (isEndParenthesisPresent)
                        {
                            specificsClause = specificsClause + ")";
                        }
                        andOrClauses[ndx] = specificsClause;
                    }
                    else if (clause.StartsWith("(pi.LocalPath"))
                    {
                        // Only clauses that start with "(pi.LocalPath" reach this branch. The
                        // picture path is matched through ProductPictures and Pictures against
                        // p.ProductID.
                        int clauseLen = clause.Length;
                        bool isStartParenthesisPresent = clause.IndexOf("(") == 0;
                        bool isEndParenthesisPresent = clause.IndexOf(")") == (clauseLen - 1);
                        clause = clause.TrimStart("(".ToCharArray());
                        clause = clause.TrimEnd(")".ToCharArray());
                        // After trimming, "pi.LocalPath LIKE 'x'" becomes "LocalPath LIKE 'x'",
                        // the Pictures table's own column.
                        string pictureURLClause = clause.Replace("pi.LocalPath", "LocalPath");
                        // Picture paths become a nested IN through ProductPictures, so a product
                        // matches when any of its pictures matches.
                        pictureURLClause = "(p.ProductID IN (SELECT DISTINCT ProductID FROM ProductPictures WHERE PictureID IN (SELECT DISTINCT PictureID FROM Pictures WHERE " + pictureURLClause + ")))";
                        if (isStartParenthesisPresent)
                        {
                            pictureURLClause = "(" + pictureURLClause;
                        }
                        if (isEndParenthesisPresent)
                        {
                            pictureURLClause = pictureURLClause + ")";
                        }
                        andOrClauses[ndx] = pictureURLClause;
                    }
                    else if (clause.Contains("Contains(pd.Description"))
                    {
                        // This is checked before the plain pd.Description branch because a
                        // full-text Contains(...) clause also contains "pd.Description".
                        int clauseLen = clause.Length;
                        bool isStartParenthesisPresent = clause.IndexOf("(") == 0;
                        bool isEndParenthesisPresent = clause.IndexOf(")") == (clauseLen - 1);
                        clause = clause.TrimStart("(".ToCharArray());
                        clause = clause.TrimEnd(")".ToCharArray());
                        // Removing "pd." leaves "Contains(Description, ...)", which is evaluated
                        // inside the ProductsDescription subquery.
                        string descriptionClause = clause.Replace("pd.", "");
                        descriptionClause = "(p.ProductID IN (SELECT DISTINCT ProductID FROM ProductsDescription WHERE " + descriptionClause + "))";
                        if (isStartParenthesisPresent)
                        {
                            descriptionClause = "(" + descriptionClause;
                        }
                        if (isEndParenthesisPresent)
                        {
                            descriptionClause = descriptionClause + ")";
                        }
                        andOrClauses[ndx] = descriptionClause;
                    }
                    else if (clause.Contains("pd.Description"))
                    {
                        // Plain comparisons on the description, such as LIKE, are moved into a
                        // ProductsDescription subquery keyed by ProductID.
                        int clauseLen = clause.Length;
                        bool isStartParenthesisPresent = clause.IndexOf("(") == 0;
                        bool isEndParenthesisPresent = clause.IndexOf(")") == (clauseLen - 1);
                        clause = clause.TrimStart("(".ToCharArray());
                        clause = clause.TrimEnd(")".ToCharArray());
                        string descriptionClause = clause.Replace("pd.", "");
                        descriptionClause = "(p.ProductID IN (SELECT DISTINCT ProductID FROM ProductsDescription WHERE " + descriptionClause + "))";
                        if (isStartParenthesisPresent)
                        {
                            descriptionClause = "(" + descriptionClause;
                        }
                        if (isEndParenthesisPresent)
                        {
                            descriptionClause = descriptionClause + ")";
                        }
                        andOrClauses[ndx] = descriptionClause;
                    }
                    else if (clause.StartsWith("(l.FolderCount"))
                    {
                        // Replaces the FolderCount pseudo-column with a correlated count of the
                        // folder assignments for each listing.
                        int clauseLen = clause.Length;
                        bool isStartParenthesisPresent = clause.IndexOf("(") == 0;
                        bool isEndParenthesisPresent = clause.IndexOf(")") == (clauseLen - 1);
                        clause = clause.TrimStart("(".ToCharArray());
                        clause = clause.TrimEnd(")".ToCharArray());
                        // Only the operator and operand remain. For example, "l.FolderCount > 2"
                        // leaves " > 2".
                        string folderClause = clause.Replace("l.FolderCount", "");
                        // The example becomes "((SELECT COALESCE(COUNT(*),0) FROM FolderContents
                        // WHERE ContentType = 'Listing' AND ContentID = l.ListingID)  > 2)", so
                        // zero also works for listings in no folder.
                        folderClause = "((SELECT COALESCE(COUNT(*),0) FROM FolderContents WHERE ContentType = 'Listing' AND ContentID = l.ListingID) " + folderClause + ")";
                        if (isStartParenthesisPresent)
                        {
                            folderClause = "(" + folderClause;
                        }
                        if (isEndParenthesisPresent)
                        {
                            folderClause = folderClause + ")";
                        }
                        andOrClauses[ndx] = folderClause;
                    }
                    else if (clause.Contains("lis."))
                    {
                        // The clause is left unchanged. The flag tells the FROM-clause builders
                        // that the condition uses lis. columns.
                        isAccessToListingSpecifics = true;
                    }
                    else
                    {
                        // Other clauses are stored trimmed, dropping the spaces left around the
                        // split points.
                        andOrClauses[ndx] = clause;                        
                    }
                }
            }            
            // The rejoin uses the single connector chosen at the split. Pieces are never mixed,
            // because OR splitting happens only when no " AND " exists.
            string modifiedSqlCondition = string.Empty;
            foreach (string aClause in andOrClauses)
            {
                if (!string.IsNullOrWhiteSpace(modifiedSqlCondition))
                {
                    if (isANDCondition)
                    {
                        modifiedSqlCondition += " AND ";
                    }
                    else
                    {
                        modifiedSqlCondition += " OR ";
                    }
                }
                modifiedSqlCondition += aClause;
            }
            // Both output forms append " AND " after the view or FROM text, so that text must
            // already end inside a WHERE clause.
            string modifiedCondition = string.Empty;
            if (generateCountSQL)
            {
                // Count form: it selects only ListingID, adds the condition and site/seller
                // filter, and then the next step wraps it.
                modifiedCondition = "SELECT " + lsTblPrefix + ".ListingID " + GetListingsViewSQLFromClause(isAccessToListingSpecifics) + " AND " + modifiedSqlCondition;
                if (!string.IsNullOrWhiteSpace(siteSellerWhereClause))
                {
                    modifiedCondition += " AND " + siteSellerWhereClause;
                }
                // Wrapping in "SELECT COALESCE(COUNT(*),0) FROM (...) AS X" always returns one
                // numeric row, which callers read as Rows[0][0].
                modifiedCondition = "SELECT COALESCE(COUNT(*),0) FROM (" + modifiedCondition + ") AS X";
            }
            else
            {
                // View form: forViewName selects the column layout, and false is passed as the
                // second argument.
                modifiedCondition = this.GetListingsViewSQL(forViewName, false, isAccessToListingSpecifics) + " AND " + modifiedSqlCondition;
                if (!string.IsNullOrWhiteSpace(siteSellerWhereClause))
                {
                    modifiedCondition += " AND " + siteSellerWhereClause;
                }
            }
            return modifiedCondition;
        }

        /// <summary>
        /// Template version of the listing transform. It always rewrites clauses, has fewer
        /// branches, and qualifies columns with the ListingTemplates prefix and template tables.
        /// </summary>
        public string TransformSqlConditionForListingTemplates(string sqlCondition, string siteCode, string eBayUserID, string forViewName
            , bool generateCountSQL = false)
        {
            bool isANDCondition = false;
            string[] andOrClauses;
            // The split only triggers when a parenthesised clause follows the connector, as in
            // "... AND (". The split itself still happens on " AND ", and clauses are not trimmed
            // afterwards.
            if (sqlCondition.Contains("AND ("))
            {
                andOrClauses = sqlCondition.Split(new string[] { " AND " }, StringSplitOptions.RemoveEmptyEntries);
                isANDCondition = true;
            }
            else if (sqlCondition.Contains("OR ("))
            {
                andOrClauses = sqlCondition.Split(new string[] { " OR " }, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                andOrClauses = new string[] { sqlCondition };
            }
            string siteSellerWhereClause = this.GetSiteAndSellerWhereClause(TableNamesEnum.ListingTemplates, siteCode, eBayUserID);
            string ltpTblPrefix = GetTablePrefix(TableNamesEnum.ListingTemplates);
            bool isAccessToListingSpecifics = false;
            // Clause tests use StartsWith on untrimmed text, so a piece with leading spaces or no
            // opening "(" keeps its original form.
            for (int ndx = 0; ndx < andOrClauses.Length; ndx++)
            {
                string clause = andOrClauses[ndx];
                // A SKU clause stays as is and also matches template variations. For example,
                // "(p.SKU = 'A')" becomes "(p.SKU = 'A' OR <prefix>.ListingTemplateID IN (SELECT
                // DISTINCT ListingTemplateID FROM ListingTemplateVariations WHERE SKU = 'A'))".
                if (clause.StartsWith("(p.SKU"))
                {
                    string modifiedClause = clause.TrimStart("(".ToCharArray());
                    modifiedClause = modifiedClause.TrimEnd(")".ToCharArray());
                    modifiedClause = modifiedClause.Replace("p.", "");
                    modifiedClause = ltpTblPrefix + ".ListingTemplateID IN (SELECT DISTINCT ListingTemplateID FROM ListingTemplateVariations WHERE "
                        + modifiedClause + ")";
                    // The original clause is re-trimmed here, so unlike the listing version the
                    // outer parentheses are not put back.
                    modifiedClause = "(" + clause.TrimStart("(".ToCharArray()).TrimEnd(")".ToCharArray()) + " OR " + modifiedClause + ")";
                    andOrClauses[ndx] = modifiedClause;
                }
                else if (clause.StartsWith("(p.UPC"))
                {
                    string modifiedClause = clause.TrimStart("(".ToCharArray());
                    modifiedClause = modifiedClause.TrimEnd(")".ToCharArray());
                    // Same name/value swap as in listings, used against
                    // ListingTemplateItemSpecifics.
                    modifiedClause = modifiedClause.Replace("p.UPC", "Name = 'UPC' AND Value ");
                    // Here the whole original clause, outer parentheses included, is kept as the
                    // first OR arm, such as "((p.UPC = '1') OR ...)".
                    modifiedClause = "(" + clause + " OR " + ltpTblPrefix + ".ListingTemplateID IN (SELECT DISTINCT ListingTemplateID FROM ListingTemplateItemSpecifics WHERE "
                        + modifiedClause + "))";
                    andOrClauses[ndx] = modifiedClause;
                }
                else if (clause.StartsWith("(pi.LocalPath"))
                {
                    string modifiedClause = clause.TrimStart("(".ToCharArray());
                    modifiedClause = modifiedClause.TrimEnd(")".ToCharArray());
                    modifiedClause = modifiedClause.Replace("pi.LocalPath", "LocalPath");
                    modifiedClause = "(p.ProductID IN (SELECT DISTINCT ProductID FROM ProductPictures WHERE PictureID IN (SELECT DISTINCT PictureID FROM Pictures WHERE " + modifiedClause + ")))";
                    andOrClauses[ndx] = modifiedClause;
                }
                else if (clause.Contains("Contains(pd.Description"))
                {
                    // The full-text form is not trimmed before it is placed in the
                    // ProductsDescription subquery.
                    string modifiedClause = clause.Replace("pd.", "");
                    modifiedClause = "(p.ProductID IN (SELECT DISTINCT ProductID FROM ProductsDescription WHERE " + modifiedClause + "))";
                    andOrClauses[ndx] = modifiedClause;
                }
                else if (clause.StartsWith("(pd.Description"))
                {
                    // Plain description clauses lose their outer parentheses and are matched
                    // through ProductsDescription by ProductID.
                    string modifiedClause = clause.TrimStart("(".ToCharArray());
                    modifiedClause = modifiedClause.TrimEnd(")".ToCharArray());
                    modifiedClause = modifiedClause.Replace("pd.", "");
                    modifiedClause = "(p.ProductID IN (SELECT DISTINCT ProductID FROM ProductsDescription WHERE " + modifiedClause + "))";
                    andOrClauses[ndx] = modifiedClause;
                }
                else if (clause.Contains("lis."))
                {
                    // Tells the template FROM-clause builder that lis. columns are referenced.
                    isAccessToListingSpecifics = true;
                }
            }
            string modifiedSqlCondition = string.Empty;
            foreach (string aClause in andOrClauses)
            {
                if (!string.IsNullOrWhiteSpace(modifiedSqlCondition))
                {
                    if (isANDCondition)
                    {
                        modifiedSqlCondition += " AND ";
                    }
                    else
                    {
                        modifiedSqlCondition += " OR ";
                    }
                }
                modifiedSqlCondition += aClause;
            }
            string modifiedCondition = string.Empty;
            if (generateCountSQL)
            {
                // Count form over ListingTemplateID, with the same single-row COALESCE wrapper as
                // the listing version.
                modifiedCondition = "SELECT " + ltpTblPrefix + ".ListingTemplateID " + GetListingTemplatesViewSQLFromClause(isAccessToListingSpecifics) + " AND " + modifiedSqlCondition;
                if (!string.IsNullOrWhiteSpace(siteSellerWhereClause))
                {
                    modifiedCondition += " AND " + siteSellerWhereClause;
                }
                modifiedCondition = "SELECT COALESCE(COUNT(*),0) FROM (" + modifiedCondition + ") AS X";
            }
            else
            {
                modifiedCondition = this.GetListingTemplatesViewSQL(forViewName, false, isAccessToListingSpecifics) + " AND " + modifiedSqlCondition;
                if (!string.IsNullOrWhiteSpace(siteSellerWhereClause))
                {
                    modifiedCondition += " AND " + siteSellerWhereClause;
                }
            }
            return modifiedCondition;
        }

        /// <summary>
        /// Builds order-line queries over the transactions view. The site/seller filter comes from
        /// the Orders builder (SiteID, SellerUserID), while the rewritten subqueries use the
        /// Listing prefix. SKU clauses are handled through a UNION rather than an in-place rewrite.
        /// </summary>
        public string TransformSqlConditionForSales(string sqlCondition, string siteCode, string eBayUserID, string forViewName
            , bool generateCountSQL = false)
        {
            bool isANDCondition = false;
            string[] andOrClauses;
            // Splitting needs "AND (" or "OR (". A folder-contents condition such as "1 = 1 AND
            // t.OrderLineItemID IN (SELECT ..." contains neither, so it stays one clause.
            if (sqlCondition.Contains("AND ("))
            {
                andOrClauses = sqlCondition.Split(new string[] { " AND " }, StringSplitOptions.RemoveEmptyEntries);
                isANDCondition = true;
            }
            else if (sqlCondition.Contains("OR ("))
            {
                andOrClauses = sqlCondition.Split(new string[] { " OR " }, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                andOrClauses = new string[] { sqlCondition };
            }
            // Gathers one extra condition per SKU clause. Each becomes a separate UNION arm of the
            // final query.
            List<string> selectParms = new List<string>();
            // Here the Orders builder supplies the filter. Each SKU arm also includes it, since
            // those arms do not share the main condition.
            string siteSellerWhereClause = this.GetSiteAndSellerWhereClause(TableNamesEnum.Orders, siteCode, eBayUserID);
            // SKU, UPC and picture subqueries qualify ListingID with the Listing prefix, so the
            // transactions view must expose that alias.
            string lsTblPrefix = GetTablePrefix(TableNamesEnum.Listing);
            for (int ndx = 0; ndx < andOrClauses.Length; ndx++)
            {
                string clause = andOrClauses[ndx];
                // The SKU clause itself is left in the main condition. The variation match is
                // added as a separate UNION arm instead of being ORed in.
                if (clause.StartsWith("(p.SKU"))
                {
                    string modifiedClause = clause.TrimStart("(".ToCharArray());
                    modifiedClause = modifiedClause.TrimEnd(")".ToCharArray());
                    modifiedClause = modifiedClause.Replace("p.", "");
                    // For "(p.SKU = 'A')" the extra arm is "<prefix>.ListingID IN (SELECT DISTINCT
                    // ListingID FROM ListingVariations WHERE SKU = 'A')".
                    modifiedClause = lsTblPrefix + ".ListingID IN (SELECT DISTINCT ListingID FROM ListingVariations WHERE "
                        + modifiedClause + ")";
                    // Each SKU arm carries its own site/seller filter, because the main filter is
                    // appended only to the first SELECT.
                    if (!string.IsNullOrWhiteSpace(siteSellerWhereClause))
                    {
                        modifiedClause += " AND " + siteSellerWhereClause;
                    }
                    // The arm contains only the variation match. The other clauses of the
                    // condition do not apply to this arm.
                    selectParms.Add(modifiedClause);
                }
                else if (clause.StartsWith("(p.UPC"))
                {
                    string modifiedClause = clause.TrimStart("(".ToCharArray());
                    modifiedClause = modifiedClause.TrimEnd(")".ToCharArray());
                    modifiedClause = modifiedClause.Replace("p.UPC", "Name = 'UPC' AND Value ");
                    // Same UPC rewrite as for templates: the original clause stays and an
                    // item-specifics subquery is ORed in. EAN and MPN have no branch here and pass
                    // through unchanged.
                    modifiedClause = "(" + clause + " OR " + lsTblPrefix + ".ListingID IN (SELECT DISTINCT ListingID FROM ListingItemSpecifics WHERE "
                        + modifiedClause + "))";
                    andOrClauses[ndx] = modifiedClause;
                }
                else if (clause.StartsWith("(pi.LocalPath"))
                {
                    string modifiedClause = clause.TrimStart("(".ToCharArray());
                    modifiedClause = modifiedClause.TrimEnd(")".ToCharArray());
                    modifiedClause = modifiedClause.Replace("pi.LocalPath", "LocalPath");
                    modifiedClause = "(p.ProductID IN (SELECT DISTINCT ProductID FROM ProductPictures WHERE PictureID IN (SELECT DISTINCT PictureID FROM Pictures WHERE " + modifiedClause + ")))";
                    andOrClauses[ndx] = modifiedClause;
                }
                else if (clause.StartsWith("(pd.Description"))
                {
                    string modifiedClause = clause.TrimStart("(".ToCharArray());
                    modifiedClause = modifiedClause.TrimEnd(")".ToCharArray());
                    modifiedClause = modifiedClause.Replace("pd.", "");
                    modifiedClause = "(p.ProductID IN (SELECT DISTINCT ProductID FROM ProductsDescription WHERE " + modifiedClause + "))";
                    andOrClauses[ndx] = modifiedClause;
                }
            }
            // The rejoin happens after all rewrites and includes the untouched SKU clauses.
            string modifiedSqlCondition = string.Empty;
            foreach (string aClause in andOrClauses)
            {
                if (!string.IsNullOrWhiteSpace(modifiedSqlCondition))
                {
                    if (isANDCondition)
                    {
                        modifiedSqlCondition += " AND ";
                    }
                    else
                    {
                        modifiedSqlCondition += " OR ";
                    }
                }
                modifiedSqlCondition += aClause;
            }
            string modifiedCondition = string.Empty;
            // Count form: every arm selects only OrderLineItemID, so UNION removes duplicates and
            // a line item matching both the main condition and a SKU arm is counted once.
            if (generateCountSQL)
            {
                string orderTransTblPrefix = GetTablePrefix(TableNamesEnum.Transactions);
                // The same select prefix is reused for every UNION arm, so all arms return the
                // same single column.
                string selectClause = "SELECT " + orderTransTblPrefix + ".OrderLineItemID " + GetTransactionsViewSQLFromClause();
                modifiedCondition = selectClause + " AND " + modifiedSqlCondition; // p.SKU condition
                if (!string.IsNullOrWhiteSpace(siteSellerWhereClause))
                {
                    modifiedCondition += " AND " + siteSellerWhereClause;
                }
                // With two SKU clauses, the query becomes the main select plus two UNION arms,
                // each limited to its own variation match and site/seller filter.
                foreach (string parmCondition in selectParms)
                {
                    // UNION joins the SKU arms as alternatives to the main select, so a line item
                    // is counted when the main condition or any variation match holds.
                    modifiedCondition = modifiedCondition + " UNION " + selectClause + " AND " + parmCondition;
                }
                // The count wrapper returns one row. Zero matches give 0, so Rows[0][0] is always
                // present.
                modifiedCondition = "SELECT COALESCE(COUNT(*),0) FROM (" + modifiedCondition + ") X";
            }
            else
            {
                // View form: it starts from the full transactions view for forViewName rather than
                // the single-column select.
                modifiedCondition = this.GetTransactionsViewSQL(forViewName) + " AND " + modifiedSqlCondition; // p.SKU condition
                if (!string.IsNullOrWhiteSpace(siteSellerWhereClause))
                {
                    modifiedCondition += " AND " + siteSellerWhereClause;
                }
                foreach (string parmCondition in selectParms)
                {
                    // Each UNION arm repeats the full view SQL, so all arms return the same
                    // columns and UNION removes rows that repeat across arms.
                    modifiedCondition = modifiedCondition + " UNION " + this.GetTransactionsViewSQL(forViewName) + " AND " + parmCondition;
                }
            }
            return modifiedCondition;
        }
        

    }
}
