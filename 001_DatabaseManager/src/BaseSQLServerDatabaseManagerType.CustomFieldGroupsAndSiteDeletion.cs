/*
 * Implements part of the SQL Server data layer behind IDatabaseManager. It keeps auto-list rule
 * bookkeeping for listings and listing templates, looks up pictures, compatibility names and
 * full-text search state, maintains custom field groups and compatibility sets, builds category
 * paths, and purges everything stored for one site. Most methods build a statement against a table
 * named by TableNamesEnum, fill the array from GetDbParameters in @p1, @p2 order and run it
 * through ExecuteSelectSQL or ExecuteSQL. The rest load rows into a DataTable, edit them in memory
 * and hand the table to SaveChanges. Where a list of IDs is needed, it is joined into a comma
 * string and placed directly inside an IN (...) clause.
 */
using Common;
using eBayAPIManager.ebaySvc;
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Globalization;
using System.Data.Common;
using System.Security.Cryptography;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        #region IDatabaseManager Members

        /// <summary>
        /// Removes the auto-list rule rows of several templates in one DELETE. A null or empty list
        /// returns before any SQL is built, so no statement with an empty IN () is ever sent.
        /// </summary>
        public void RemoveAutoListRuleOnListingTemplates(List<long> listingTemplateIDs)
        {
            if (listingTemplateIDs == null || listingTemplateIDs.Count == 0)
            {
                return;
            }        

            // UtilsType.CollectionToCSV joins the IDs with commas, e.g. [4, 9] becomes the text
            // placed inside IN (...).
            string strListingTemplateIDs = UtilsType.CollectionToCSV(listingTemplateIDs, false, ",");

            string deleteSQL = string.Format("DELETE FROM {0} WHERE ListingTemplateID IN ({1})", TableNamesEnum.ListingTemplatesWithAutoListRule.ToString(), strListingTemplateIDs);

            ExecuteSQL(deleteSQL);
        }

        /// <summary>
        /// Returns every template row bound to the rule. Unlike several readers below, it leaves
        /// the result's TableName unset.
        /// </summary>
        public DataTable GetAllListingTemplatesWithRuleID(long ruleID)
        {
            string selectSQL = "SELECT * FROM " + TableNamesEnum.ListingTemplatesWithAutoListRule.ToString() + " WHERE RuleID = @p1";
            DbParameter[] selectSQLParameters = GetDbParameters(1);
            selectSQLParameters[0].Value = ruleID;

            DataTable dtResult = ExecuteSelectSQL(selectSQL, selectSQLParameters);

            return dtResult;
        }

        /// <summary>
        /// Records the outcome of one rule run for one template. Success and failure write
        /// different column sets to the same row, matched by template and rule together.
        /// </summary>
        public void UpdateListingTemplatesRuleExecutionStatus(long listingTemplateID, long ruleID, long listingID, string errorMessage, DateTime currentTime)
        {
            string updateSQL;
            DbParameter[] updateSQLParameters;

            // A null, empty or whitespace-only message counts as success.
            if (string.IsNullOrWhiteSpace(errorMessage))
            {
                // On success, both time columns receive the same currentTime, and any earlier
                // error is cleared. For example, listingID 700 at 10:00 gives
                // LastSuccessfulListingIDCreated 700, both timestamps 10:00 and a null error.
                updateSQL = "UPDATE " + TableNamesEnum.ListingTemplatesWithAutoListRule.ToString() + " SET LastSuccessfulListingIDCreated = @p1,LastSuccessfulListingIDCreatedOn = @p2,LastDateOfExecution = @p3,LastSubmissionError = null WHERE ListingTemplateID = @p4 AND RuleID = @p5";
                updateSQLParameters = GetDbParameters(5);
                updateSQLParameters[0].Value = listingID;
                updateSQLParameters[1].Value = currentTime;
                updateSQLParameters[2].Value = currentTime;
                updateSQLParameters[3].Value = listingTemplateID;
                updateSQLParameters[4].Value = ruleID;
            }
            else
            {
                // On failure, the last-success columns are left untouched, so the previous good
                // listing stays visible next to the new error.
                updateSQL = "UPDATE " + TableNamesEnum.ListingTemplatesWithAutoListRule.ToString() + " SET LastSubmissionError = @p1,LastDateOfExecution = @p2 WHERE ListingTemplateID = @p3 AND RuleID = @p4";
                updateSQLParameters = GetDbParameters(4);
                updateSQLParameters[0].Value = errorMessage;
                updateSQLParameters[1].Value = currentTime;
                updateSQLParameters[2].Value = listingTemplateID;
                updateSQLParameters[3].Value = ruleID;
            }

            ExecuteSQL(updateSQL, updateSQLParameters);
        }

        /// <summary>
        /// Returns the Pictures rows for the products behind the given listings, by joining
        /// Pictures to ProductPictures on PictureID and ProductPictures to Listing on ProductID.
        /// </summary>
        public DataTable GetAllPicturesUsedInSpecifiedListings(List<long> listingIDs)
        {
            string listingIDList = UtilsType.CollectionToCSV(listingIDs, false, ",");
            string pictureTablePrefix = GetTablePrefix(TableNamesEnum.Pictures);
            string productPictureTablePrefix = GetTablePrefix(TableNamesEnum.ProductPictures);
            string listingTablePrefix = GetTablePrefix(TableNamesEnum.Listing);

            // There is no DISTINCT, so a picture reached through several matching listings appears
            // once per listing.
            string strSql = "SELECT " + pictureTablePrefix + ".* FROM Pictures " + pictureTablePrefix + " INNER JOIN ProductPictures " + productPictureTablePrefix + " ON " + productPictureTablePrefix + ".PictureID = " + pictureTablePrefix + ".PictureID " +
                            "INNER JOIN Listing " + listingTablePrefix + " ON " + listingTablePrefix + ".ProductID = " + productPictureTablePrefix + ".ProductID " +
                            "WHERE " + listingTablePrefix + ".ListingID IN (" + listingIDList + ")";

            DataTable dtResults = ExecuteSelectSQL(strSql);
            // Naming the result Pictures lets callers treat it as that table.
            dtResults.TableName = TableNamesEnum.Pictures.ToString();
            return dtResults;
        }

        /// <summary>
        /// Same join as the listing version, but through ListingTemplates.ProductID, keyed by
        /// template IDs.
        /// </summary>
        public DataTable GetAllPicturesUsedInSpecifiedListingTemplates(List<long> listingTemplateIDs)
        {
            string listingTemplateIDList = UtilsType.CollectionToCSV(listingTemplateIDs, false, ",");
            string pictureTablePrefix = GetTablePrefix(TableNamesEnum.Pictures);
            string productPictureTablePrefix = GetTablePrefix(TableNamesEnum.ProductPictures);
            string listingTemplateTablePrefix = GetTablePrefix(TableNamesEnum.ListingTemplates);

            string strSql = "SELECT " + pictureTablePrefix + ".* FROM Pictures " + pictureTablePrefix + " INNER JOIN ProductPictures " + productPictureTablePrefix + " ON " + productPictureTablePrefix + ".PictureID = " + pictureTablePrefix + ".PictureID " +
                            "INNER JOIN ListingTemplates " + listingTemplateTablePrefix + " ON " + listingTemplateTablePrefix + ".ProductID = " + productPictureTablePrefix + ".ProductID " +
                            "WHERE " + listingTemplateTablePrefix + ".ListingTemplateID IN (" + listingTemplateIDList + ")";

            DataTable dtResults = ExecuteSelectSQL(strSql);
            dtResults.TableName = TableNamesEnum.Pictures.ToString();
            return dtResults;
        }

        /// <summary>
        /// Flags listings as sold off eBay, but only those that have finished without a sale. A
        /// null or empty list returns without touching the database.
        /// </summary>
        public void MarkAsSoldOffeBay(List<long> listOfListingIDs)
        {
            if (listOfListingIDs == null || listOfListingIDs.Count == 0)
            {
                return;
            }

            string strListingIDs = UtilsType.CollectionToCSV(listOfListingIDs, false, ",");
            string markAsSoldSQL = "UPDATE " + TableNamesEnum.Listing.ToString() + " SET MarkedAsSoldOffeBay = 'true' WHERE ListingID IN (" + strListingIDs + ")";
            // Listings in the list that are still active or that sold anything are skipped. For
            // IDs 1 and 2, where 1 is Ended with QuantitySold 0 and 2 is Completed with
            // QuantitySold 3, only listing 1 is flagged.
            markAsSoldSQL = markAsSoldSQL + " AND (ListingStatus = '" + ListingStatusCodeType.Ended.ToString() + "' OR ListingStatus = '" + ListingStatusCodeType.Completed.ToString() + "') AND QuantitySold = 0";
            ExecuteSQL(markAsSoldSQL);
        }

        /// <summary>
        /// Returns all listings whose ListingTemplateID is the given template, with the table named
        /// Listing.
        /// </summary>
        public DataTable GetListingByListingTemplateID(long listingTemplateID)
        {
            string selectSQL = "SELECT * FROM Listing WHERE ListingTemplateID = @p1";
            DbParameter[] selectSQLParameters = GetDbParameters(1);
            selectSQLParameters[0].Value = listingTemplateID;

            DataTable dtResult = ExecuteSelectSQL(selectSQL, selectSQLParameters);
            dtResult.TableName = TableNamesEnum.Listing.ToString();

            return dtResult;
        }

        /// <summary>
        /// Returns flagged listings that are Active and running now: StartTime before the current
        /// UTC time and EndTime after it. This assumes the stored times are UTC.
        /// </summary>
        public DataTable GetActiveListingsFlagged()
        {
            string selectSQL = "SELECT * FROM " + TableNamesEnum.Listing.ToString() + " WHERE IsFlagged = @p1 AND ListingStatus = @p2 AND StartTime < @p3 AND EndTime > @p4";
            DbParameter[] selectSQLParameters = GetDbParameters(4);
            selectSQLParameters[0].Value = true;
            selectSQLParameters[1].Value = ListingStatusCodeType.Active.ToString();
            // DateTime.UtcNow is read once for each bound, so the two values can differ by the
            // moment between the reads.
            selectSQLParameters[2].Value = DateTime.UtcNow;
            selectSQLParameters[3].Value = DateTime.UtcNow;

            DataTable dtResult = ExecuteSelectSQL(selectSQL, selectSQLParameters);
            return dtResult;
        }

        /// <summary>
        /// Binds each listing to ruleID, one listing at a time. A listing with no rule row gets a
        /// new one; a listing already on this rule is skipped; a listing on another rule is
        /// switched over and its run history is reset.
        /// </summary>
        public void SetAutoListRuleOnListings(long ruleID, List<long> listingIDs)
        {
            // The same SELECT text is reused for every listing, each time with a fresh parameter
            // array.
            string selectSQL = "SELECT * FROM " + TableNamesEnum.ListingsWithAutoListRule.ToString() + " WHERE ListingID = @p1";

            foreach (long listingID in listingIDs)
            {
                DbParameter[] selectSQLParameters = GetDbParameters(1);
                selectSQLParameters[0].Value = listingID;

                DataTable autoListingTable = ExecuteSelectSQL(selectSQL, selectSQLParameters);
                bool isInsert = false;
                // A null result ends the whole method, so listings later in the list are not
                // processed.
                if (autoListingTable == null)
                {
                    return;
                }

                DataRow autoListingRow;
                // No existing row means a new binding. ListingID and DateCreated are set only
                // here, and the row is attached to the table only after all its columns are
                // filled.
                if (autoListingTable.Rows.Count == 0)
                {
                    autoListingRow = autoListingTable.NewRow();
                    isInsert = true;
                    autoListingRow["ListingID"] = listingID;
                    autoListingRow["DateCreated"] = DateTime.UtcNow;
                }
                else
                {
                    autoListingRow = autoListingTable.Rows[0];
                    // The listing is already on this rule, so it keeps its last success, last run
                    // and last error untouched.
                    if (Convert.ToInt64(autoListingRow["RuleID"]) == ruleID)
                    {
                        continue;
                    }
                }

                // Changing the rule wipes the four status columns. For example, a listing on rule
                // 3 with a recorded success, reassigned to rule 4, ends with RuleID 4 and all four
                // status columns null.
                autoListingRow["RuleID"] = ruleID;
                autoListingRow["LastSuccessfulListingIDCreated"] = DBNull.Value;
                autoListingRow["LastSuccessfulListingIDCreatedOn"] = DBNull.Value;
                autoListingRow["LastDateOfExecution"] = DBNull.Value;
                autoListingRow["LastSubmissionError"] = DBNull.Value;

                if (isInsert)
                {
                    // An existing row is already part of autoListingTable.Rows, so only new rows
                    // need adding.
                    autoListingTable.Rows.Add(autoListingRow);
                }

                // Each listing is passed to SaveChanges on its own before the next listing is
                // read.
                SaveChanges(autoListingTable, TableNamesEnum.ListingsWithAutoListRule.ToString());
            }
        }

        /// <summary>
        /// Bulk counterpart of the template removal above, deleting rule rows by ListingID. Null or
        /// empty input does nothing.
        /// </summary>
        public void RemoveAutoListRuleOnListings(List<long> listingIDs)
        {
            if (listingIDs == null || listingIDs.Count == 0)
            {
                return;
            }

            string strListingIDs = UtilsType.CollectionToCSV(listingIDs, false, ",");
            string deleteSQL = string.Format("DELETE FROM {0} WHERE ListingID IN ({1})", TableNamesEnum.ListingsWithAutoListRule.ToString(), strListingIDs);

            ExecuteSQL(deleteSQL);
        }

        /// <summary>
        /// Returns every listing row bound to the rule; the result's TableName is left unset.
        /// </summary>
        public DataTable GetAllListingsWithRuleID(long ruleID)
        {
            string selectSQL = "SELECT * FROM " + TableNamesEnum.ListingsWithAutoListRule.ToString() + " WHERE RuleID = @p1";
            DbParameter[] selectSQLParameters = GetDbParameters(1);
            selectSQLParameters[0].Value = ruleID;

            DataTable dtResult = ExecuteSelectSQL(selectSQL, selectSQLParameters);

            return dtResult;
        }

        /// <summary>
        /// Listing version of UpdateListingTemplatesRuleExecutionStatus. The row is matched by
        /// originalListingID and ruleID, while newListingID is what gets stored as the last listing
        /// created.
        /// </summary>
        public void UpdateListingsRuleExecutionStatus(long originalListingID, long ruleID, long newListingID, string errorMessage, DateTime currentTime)
        {
            string updateSQL;
            DbParameter[] updateSQLParameters;

            if (string.IsNullOrWhiteSpace(errorMessage))
            {
                updateSQL = "UPDATE " + TableNamesEnum.ListingsWithAutoListRule.ToString() + " SET LastSuccessfulListingIDCreated = @p1,LastSuccessfulListingIDCreatedOn = @p2,LastDateOfExecution = @p3,LastSubmissionError = null WHERE ListingID = @p4 AND RuleID = @p5";
                updateSQLParameters = GetDbParameters(5);
                updateSQLParameters[0].Value = newListingID;
                updateSQLParameters[1].Value = currentTime;
                updateSQLParameters[2].Value = currentTime;
                updateSQLParameters[3].Value = originalListingID;
                updateSQLParameters[4].Value = ruleID;
            }
            else 
            {
                updateSQL = "UPDATE " + TableNamesEnum.ListingsWithAutoListRule.ToString() + " SET LastSubmissionError = @p1,LastDateOfExecution = @p2 WHERE ListingID = @p3 AND RuleID = @p4";
                updateSQLParameters = GetDbParameters(4);
                updateSQLParameters[0].Value = errorMessage;
                updateSQLParameters[1].Value = currentTime;
                updateSQLParameters[2].Value = originalListingID;
                updateSQLParameters[3].Value = ruleID;
            }        

            ExecuteSQL(updateSQL, updateSQLParameters);
        }

        /// <summary>
        /// Collects the distinct compatibility names used by the given listings, in the order first
        /// met. Returns an empty list when no compatibility rows match.
        /// </summary>
        public List<string> GetListOfCompatibilitiesNamesForListingIDs(List<long> listOfListingIDs)
        {
            List<string> compatibilitiesList = new List<string>();
            string strListingIDs = UtilsType.CollectionToCSV(listOfListingIDs, false, ",");
            // DISTINCT works on the whole stored string, so names shared by different strings are
            // removed again in the loop below.
            string selectSQL = "SELECT DISTINCT CompatibilityNamesAndValues FROM ListingCompatibilities WHERE ListingID IN (" + strListingIDs + ")";
            DataTable dtLCs = ExecuteSelectSQL(selectSQL, null);
            if (dtLCs == null || dtLCs.Rows.Count == 0)
            {
                return compatibilitiesList;
            }

            foreach (DataRow dr in dtLCs.Rows)
            {
                string NameValues = dr["CompatibilityNamesAndValues"] as string;
                // Split on a char array breaks at every '|' character, and RemoveEmptyEntries
                // drops the empty piece between the two bars of "||". "Make=Ford||Model=F150"
                // yields "Make=Ford" and "Model=F150".
                foreach (string nv in NameValues.Split("||".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                {
                    // The text before the first '=' is taken as the name, so "Make=Ford"
                    // contributes "Make".
                    string name = nv.Split("=".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[0];
                    // List.Contains is a linear check that keeps each name once and preserves
                    // first-seen order.
                    if (!compatibilitiesList.Contains(name))
                    {
                        compatibilitiesList.Add(name);
                    }
                }
            }
            return compatibilitiesList;
        }

        /// <summary>
        /// Reports whether any column of the named table belongs to a full-text index. OBJECT_ID
        /// resolves the name, and sys.fulltext_index_columns lists the indexed columns.
        /// </summary>
        public bool IsFullTextSearchIndexCreatedOnTable(string tablename)
        {
            string selectSQL = "SELECT * FROM sys.columns c INNER JOIN sys.fulltext_index_columns fic ON c.object_id = fic.object_id AND c.column_id = fic.column_id WHERE c.object_id = OBJECT_ID(@p1)";
            DbParameter[] selectSQLParameters = GetDbParameters(1);
            // A null name is sent as DBNull. OBJECT_ID(NULL) yields NULL, which matches no
            // object_id, so the method returns false.
            selectSQLParameters[0].Value = (object)tablename ?? DBNull.Value;
            DataTable dtOut = ExecuteSelectSQL(selectSQL, selectSQLParameters);
            // One indexed column is enough for true.
            if (dtOut != null && dtOut.Rows.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// FULLTEXTSERVICEPROPERTY('IsFullTextInstalled') reports whether the full-text component
        /// is installed on the SQL Server instance.
        /// </summary>
        public bool IsFullTextSearchInstalledOnServer()
        {
            string selectSQL = "SELECT FULLTEXTSERVICEPROPERTY('IsFullTextInstalled')";
            DataTable dtOut = ExecuteSelectSQL(selectSQL);
            if (dtOut != null && dtOut.Rows.Count > 0)
            {
                int isFullTextInstalled = Convert.ToInt16(dtOut.Rows[0][0]);
                // Only a value of exactly 1 returns true. An empty result or any other value gives
                // false.
                if (isFullTextInstalled == 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Groups item specifics by Name and returns each name with its row count. The count column
        /// has no alias, so callers read it by position.
        /// </summary>
        public DataTable GetAllUniqueListingItemSpecificNames()
        {
            // string.Format turns the enum into its member name, just as the explicit ToString
            // does elsewhere.
            string strSql = string.Format("SELECT Name, COUNT(*) FROM {0} GROUP BY Name", TableNamesEnum.ListingItemSpecifics);
            return ExecuteSelectSQL(strSql, null);
        }

        public DataTable GetAllUniqueListingTemplateItemSpecificNames()
        {
            // Unlike the listing version, this returns distinct names only, without counts.
            string strSql = "SELECT DISTINCT Name FROM " + TableNamesEnum.ListingTemplateItemSpecifics.ToString();
            return ExecuteSelectSQL(strSql, null);
        }

        #endregion

        #region CustomField methods 

        public DataTable GetAllCustomFieldGroups()
        {
            // Sorted by CFType first, so groups of the same type come together, alphabetical
            // within each type.
            string selectSQL = "SELECT * FROM " + TableNamesEnum.CustomFieldGroups.ToString() + " ORDER BY CFType, CFGroupName";

            DataTable dtOut = ExecuteSelectSQL(selectSQL);

            return dtOut;
        }

        public DataTable GetAllUniqueCustomFieldGroupNames()
        {
            // One row per group name, however many fields the group holds.
            string selectSQL = "SELECT DISTINCT CFGroupName FROM " + TableNamesEnum.CustomFieldGroups.ToString() + " ORDER BY CFGroupName";

            DataTable dtOut = ExecuteSelectSQL(selectSQL);

            return dtOut;
        }

        /// <summary>
        /// Returns the fields of one group, sorted by CFName. An unknown name yields an empty
        /// table.
        /// </summary>
        public DataTable GetCustomFieldGroupDetailsByName(string cfGroupName)
        {
            string selectSQL = "SELECT * FROM " + TableNamesEnum.CustomFieldGroups.ToString() + " WHERE CFGroupName = @p1 ORDER BY CFName";
            DbParameter[] selectSQLParameters = GetDbParameters(1);
            selectSQLParameters[0].Value = cfGroupName;
            DataTable dtOut = ExecuteSelectSQL(selectSQL, selectSQLParameters);

            return dtOut;
        }

        /// <summary>
        /// Upserts the named fields of a custom field group and returns what SaveChanges returns.
        /// When oldGroupName is given, rows are looked up under that name and moved to groupName,
        /// which makes this also a rename.
        /// </summary>
        public bool SaveCustomFieldGroup(CustomFieldTypeEnum cfType, string groupName, List<string> cfNames, string oldGroupName = null)
        {   
            string selectSQL = string.Format("SELECT * FROM {0} WHERE CFGroupName = @p1", TableNamesEnum.CustomFieldGroups.ToString());
            DbParameter[] selectSQLParameters = GetDbParameters(1);
            // A null or blank oldGroupName means the group is looked up under its current name.
            selectSQLParameters[0].Value = string.IsNullOrWhiteSpace(oldGroupName) ? groupName : oldGroupName;
            DataTable dtOut = ExecuteSelectSQL(selectSQL, selectSQLParameters);

            // A temporary marker column is added to dtOut for this edit and is taken off again
            // before saving.
            DataColumn markForDeletion = AddDeletedColumnToTable(dtOut);

            foreach (string cfName in cfNames)
            {
                // DataTable.Select takes a filter expression, so a single quote is doubled to stay
                // inside the string literal: O'Brien becomes CFName = 'O''Brien'. A null name
                // formats as CFName = ''.
                DataRow[] drs = dtOut.Select(string.Format("CFName = '{0}'", cfName == null ? cfName : cfName.Replace("'", "''")));

                DataRow dr;
                if (drs.Length == 0)
                {
                    //new record
                    dr = dtOut.NewRow();
                    dtOut.Rows.Add(dr);
                    dr[markForDeletion] = false;
                    dr["CFGroupName"] = groupName;
                    // CFType is written only for new rows; a field that already exists keeps its
                    // stored type.
                    dr["CFType"] = cfType;
                    dr["CFName"] = cfName;
                    dr["DateCreated"] = DateTime.UtcNow;
                    dr["DateLastUpdated"] = DBNull.Value;
                }
                else
                {
                    //update
                    dr = drs[0];
                    dr[markForDeletion] = false;
                    // Existing fields get the new group name and a fresh DateLastUpdated, but keep
                    // their DateCreated.
                    dr["CFGroupName"] = groupName;
                    dr["DateLastUpdated"] = DateTime.UtcNow;
                }                
            }

            // The marker column is removed before saving, so it is never sent to the database
            // table.
            RemoveDeletedColumnFromTable(dtOut, markForDeletion);

            return SaveChanges(dtOut, TableNamesEnum.CustomFieldGroups.ToString());
        }

        /// <summary>
        /// Deletes every field row of the group in one statement; an unknown name deletes nothing.
        /// </summary>
        public void DeleteCustomFieldGroup(string cfGroupName)
        {
            string selectSQL = "DELETE FROM " + TableNamesEnum.CustomFieldGroups.ToString() + " WHERE CFGroupName = @p1";
            DbParameter[] selectSQLParameters = GetDbParameters(1);
            selectSQLParameters[0].Value = cfGroupName;

            ExecuteSQL(selectSQL, selectSQLParameters);
        }

        /// <summary>
        /// Renames a group across all its rows. Returns false when no row carried the old name.
        /// </summary>
        public bool RenameCustomFieldGroupName(string cfGroupNameOld, string cfGroupNameNew)
        {
            string updateSQL = "UPDATE " + TableNamesEnum.CustomFieldGroups.ToString() + " SET CFGroupName = @p1 WHERE CFGroupName = @p2";
            DbParameter[] updateSQLParameters = GetDbParameters(2);
            updateSQLParameters[0].Value = cfGroupNameNew;
            updateSQLParameters[1].Value = cfGroupNameOld;

            int numRowsUpdated = ExecuteSQL(updateSQL, updateSQLParameters);
            return numRowsUpdated > 0;
        }

        #endregion

        #region Category-methods

        /// <summary>
        /// Builds the path from the top category down to categoryID by walking parents upward. Each
        /// step prepends its name, and the walk ends when a category cannot be found or its parent
        /// is itself.
        /// </summary>
        public string GetCategoryPathFromRoot(SiteCodeType siteID, long categoryID, string delimiter)
        {
            string categoryPath = string.Empty;
            long checkCategoryID = categoryID;
            while (true)
            {
                // One lookup runs per level, so the number of queries equals the depth of the
                // category.
                DataTable dtCategory = GetCategoryByID(siteID, checkCategoryID);
                if (dtCategory == null || dtCategory.Rows.Count == 0)
                {
                    break;
                }

                // The first name found is the starting category itself. Each later name is an
                // ancestor and goes in front, joined by the delimiter.
                if (string.IsNullOrWhiteSpace(categoryPath))
                {
                    categoryPath = dtCategory.Rows[0]["CategoryName"] as string;
                }
                else
                {
                    categoryPath = (dtCategory.Rows[0]["CategoryName"] as string) + delimiter + categoryPath;
                }

                long categoryParentID = Convert.ToInt64(dtCategory.Rows[0]["CategoryParentID"]);
                // A category whose parent ID equals its own ID is treated as the root. For
                // example, 30 "Brakes" with parent 20 "Parts", and 20 with parent 10 "Cars", where
                // 10 is its own parent, gives "Cars > Parts > Brakes" with delimiter " > ".
                if (checkCategoryID == categoryParentID)
                {
                    break;
                }
                checkCategoryID = categoryParentID;
            }

            // If categoryID itself is not found, the loop stops on its first pass and the empty
            // string is returned.
            return categoryPath;
        }

        #endregion 

        /// <summary>
        /// Returns Active listings for the given products that have no BaseListingID, meaning
        /// listings not derived from another listing.
        /// </summary>
        public DataTable GetAllNonEditedActiveListingsHavingProductIDs(string productIDs)
        {
            // The caller's comma string is passed through ToNumericIDList, so only parsed whole
            // numbers reach the IN list.
            string SQL = "SELECT * FROM " + TableNamesEnum.Listing.ToString() + " WHERE ProductID IN(" + ToNumericIDList(productIDs) + ") AND ListingStatus = 'Active' AND BaseListingID IS NULL";
            DataTable dtOut = ExecuteSelectSQL(SQL);
            return dtOut;
        }

        /// <summary>
        /// Same filter as above but for any ListingStatus.
        /// </summary>
        public DataTable GetAllNonEditedListingsHavingProductIDs(string productIDs)
        {
            string SQL = "SELECT * FROM " + TableNamesEnum.Listing.ToString() + " WHERE ProductID IN(" + ToNumericIDList(productIDs) + ") AND BaseListingID IS NULL";
            DataTable dtOut = ExecuteSelectSQL(SQL);
            return dtOut;
        }

        /// <summary>
        /// Reduces a comma-separated ID string to plain integers. Surrounding whitespace and single
        /// quotes are trimmed, and any entry that does not parse as a long is dropped: " 12,
        /// '34',abc" becomes "12,34".
        /// </summary>
        private static string ToNumericIDList(string ids)
        {
            // Null, empty or whitespace input is returned as given, not converted.
            if (string.IsNullOrWhiteSpace(ids))
            {
                return ids;
            }

            List<string> numericIDs = new List<string>();
            foreach (string id in ids.Split(','))
            {
                long value;
                // Parsing uses the invariant culture and NumberStyles.Integer, so a leading sign
                // is allowed but group separators and decimals are not.
                if (long.TryParse(id.Trim().Trim('\''), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    numericIDs.Add(value.ToString(CultureInfo.InvariantCulture));
                }
            }
            // If nothing parses, the result is an empty string.
            return string.Join(",", numericIDs);
        }

        /// <summary>
        /// Finds fixed-price GTC listings marked to be ended before auto-renewal that are Active,
        /// have sold nothing, and end within the window after endTime. Results are ordered by
        /// EndTime, soonest first.
        /// </summary>
        public DataTable GetAllListingsThatNeedToBeEndedBeforeAutoRenewalKicksIn(DateTime endTime)
        {
            string selectSQL = "SELECT * FROM " + TableNamesEnum.Listing.ToString() + " " +
                                "WHERE ForceEndListingBeforeAutoRenewal = 'true' AND ListingType = @p1 AND ListingDuration = 'GTC' AND ListingStatus = @p2 AND EndTime > @p3 AND EndTime < @p4 AND QuantitySold = 0 ORDER BY EndTime";
            // The window's upper bound is endTime plus SharedNonUIConstantsType.SixtyMinutes
            // minutes. Both bounds are strict, so a listing ending exactly at either edge is not
            // returned.
            DateTime afterOneHour = endTime.AddMinutes(SharedNonUIConstantsType.SixtyMinutes);
            DbParameter[] selectSQLParameters = GetDbParameters(4);
            selectSQLParameters[0].Value = ListingTypeCodeType.FixedPriceItem.ToString();
            selectSQLParameters[1].Value = ListingStatusCodeType.Active.ToString();
            selectSQLParameters[2].Value = endTime;
            selectSQLParameters[3].Value = afterOneHour;
            DataTable dtResult = ExecuteSelectSQL(selectSQL, selectSQLParameters);
            dtResult.TableName = TableNamesEnum.Listing.ToString();
            return dtResult;
        }

        #region Compatibility Set

        /// <summary>
        /// Looks up compatibility sets by exact Name, with the result named CompatibilitySets.
        /// </summary>
        public DataTable GetCompatibilitySetByName(string compatibilitySetName)
        {
            string selectSQL = "SELECT * FROM " + TableNamesEnum.CompatibilitySets.ToString() + " WHERE Name = @p1";
            DbParameter[] selectSQLParameters = GetDbParameters(1);
            selectSQLParameters[0].Value = compatibilitySetName;

            DataTable dtResult = ExecuteSelectSQL(selectSQL, selectSQLParameters);
            dtResult.TableName = TableNamesEnum.CompatibilitySets.ToString();
            return dtResult;
        }

        /// <summary>
        /// A null or blank vehicle type returns all sets. Otherwise only sets of that type are
        /// returned, in both cases sorted by Name.
        /// </summary>
        public DataTable GetAllCompatibilitySets(string compatibleVehicleType)
        {
            string selectSQL = string.Format("SELECT * FROM {0}", TableNamesEnum.CompatibilitySets.ToString());
            // With no filter, the parameter array stays null and the statement carries no @p1.
            DbParameter[] selectSQLParameters = null;
            if (!string.IsNullOrWhiteSpace(compatibleVehicleType))
            {
                selectSQL += " WHERE CompatibleVehicleType = @p1";
                selectSQLParameters = GetDbParameters(1);
                selectSQLParameters[0].Value = compatibleVehicleType;
            }
            selectSQL += " ORDER BY Name";
            DataTable dtResult = ExecuteSelectSQL(selectSQL, selectSQLParameters);
            dtResult.TableName = TableNamesEnum.CompatibilitySets.ToString();
            return dtResult;
        }

        /// <summary>
        /// A set is tied either to a listing or to a template. The IsTemplate flag together with
        /// the ID selects which one.
        /// </summary>
        public DataTable GetCompatibilitySetByListingId(bool isTemplate, long listingOrTemplateId)
        {
            string selectSQL = "SELECT * FROM " + TableNamesEnum.CompatibilitySets.ToString() + " WHERE IsTemplate = @p1 AND ListingOrTemplateId = @p2";
            DbParameter[] selectSQLParameters = GetDbParameters(2);
            selectSQLParameters[0].Value = isTemplate;
            selectSQLParameters[1].Value = listingOrTemplateId;

            DataTable dtResult = ExecuteSelectSQL(selectSQL, selectSQLParameters);
            dtResult.TableName = TableNamesEnum.CompatibilitySets.ToString();
            return dtResult;
        }

        /// <summary>
        /// Deletes the compatibility set tied to a listing or template and resets CSId to 0 on
        /// every Listing row that pointed at it. Nothing happens when no set is found.
        /// </summary>
        public void DeleteCompatibilitySetForId(bool isTemplate, long listingOrTemplateId)
        {
            DataTable dt = GetCompatibilitySetByListingId(isTemplate, listingOrTemplateId);
            if (dt != null && dt.Rows.Count > 0)
            {
                // CSId is read before Delete because ADO.NET does not allow reading current values
                // of a row marked Deleted. Only the first matching row is removed.
                long CSId = Convert.ToInt64(dt.Rows[0]["CSId"]);
                dt.Rows[0].Delete();
                // The row deletion is passed to SaveChanges before the Listing update runs.
                SaveChanges(dt, TableNamesEnum.CompatibilitySets.ToString());

                //clear the link to this compatibility set from Listing
                string selectSQL = "UPDATE " + TableNamesEnum.Listing.ToString() + " SET CSId = 0 WHERE CSId = @p1";
                DbParameter[] selectSQLParameters = GetDbParameters(1);
                selectSQLParameters[0].Value = CSId;
                ExecuteSQL(selectSQL, selectSQLParameters);
            }
        }

        #endregion

        #region Delete all data for site

        /// <summary>
        /// Removes everything stored for a site: listings and their child rows first, then listing
        /// templates and theirs.
        /// </summary>
        public void DeleteAllDataForSite(eBayAPIManager.ebaySvc.SiteCodeType siteCode)
        {
            DeleteAllListingsForSite(siteCode);
            DeleteAllListingTemplatesForSite(siteCode);
        }

        /// <summary>
        /// Child tables are emptied first and Listing last, because every child delete finds its
        /// rows through a subquery on Listing by Site; once the Listing rows are gone those
        /// subqueries match nothing and the child rows would be left behind. The deletes from
        /// tables that no creator here makes (ItemToPayPalMap, ListingCharity, ...) pass over a
        /// database that lacks them.
        /// </summary>
        private void DeleteAllListingsForSite(SiteCodeType siteCode)
        {
            string deleteSQL;
            // Every statement filters on the site enum's member name, compared against the Site
            // column of Listing.
            DbParameter[] deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();

            // ItemToPayPalMap and ListingPictureURL are matched through eBayItemID rather than
            // ListingID.
            deleteSQL = "DELETE FROM " + "ItemToPayPalMap" + " WHERE eBayItemID IN (SELECT DISTINCT eBayItemID FROM Listing WHERE Site = @p1)";
            // Errors whose message contains "Invalid object name", SQL Server's text for a missing
            // table, are passed over here. Any other failure is left to ExecuteSQL's normal
            // handling.
            ExecuteSQL(deleteSQL, deleteSQLParameters, ignoreExceptionContainingString: "Invalid object name");

            // Each statement gets its own new parameter array, so no DbParameter object is shared
            // between commands.
            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            deleteSQL = "DELETE FROM " + "ListingCompatibilityItemSpecific" + " WHERE ListingID IN (SELECT DISTINCT ListingID FROM Listing WHERE Site = @p1)";
            ExecuteSQL(deleteSQL, deleteSQLParameters, ignoreExceptionContainingString: "Invalid object name");

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            deleteSQL = "DELETE FROM " + TableNamesEnum.ListingCompatibilities.ToString() + " WHERE ListingID IN(SELECT DISTINCT ListingID FROM Listing WHERE Site = @p1)";
            // Tables named through TableNamesEnum are deleted without the ignore option, so a
            // missing table there is not passed over.
            ExecuteSQL(deleteSQL, deleteSQLParameters);

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            deleteSQL = "DELETE FROM " + TableNamesEnum.ListingItemSpecifics.ToString() + " WHERE ListingID IN (SELECT DISTINCT ListingID FROM Listing WHERE Site = @p1)";
            ExecuteSQL(deleteSQL, deleteSQLParameters);

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            deleteSQL = "DELETE FROM " + "ListingPictureSet" + " WHERE ListingID IN (SELECT DISTINCT ListingID FROM Listing WHERE Site = @p1)";
            ExecuteSQL(deleteSQL, deleteSQLParameters, ignoreExceptionContainingString: "Invalid object name");

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            deleteSQL = "DELETE FROM " + "ListingPictureURL" + " WHERE eBayItemID IN (SELECT DISTINCT eBayItemID FROM Listing WHERE Site = @p1)";
            ExecuteSQL(deleteSQL, deleteSQLParameters, ignoreExceptionContainingString: "Invalid object name");

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            deleteSQL = "DELETE FROM " + "ListingCharity" + " WHERE ListingID IN (SELECT DISTINCT ListingID FROM Listing WHERE Site = @p1)";
            ExecuteSQL(deleteSQL, deleteSQLParameters, ignoreExceptionContainingString: "Invalid object name");

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            deleteSQL = "DELETE FROM " + "ListingFeature" + " WHERE ListingID IN (SELECT DISTINCT ListingID FROM Listing WHERE Site = @p1)";
            ExecuteSQL(deleteSQL, deleteSQLParameters, ignoreExceptionContainingString: "Invalid object name");

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            deleteSQL = "DELETE FROM " + TableNamesEnum.ListingVariations.ToString() + " WHERE ListingID IN (SELECT DISTINCT ListingID FROM Listing WHERE Site = @p1)";
            ExecuteSQL(deleteSQL, deleteSQLParameters);

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            deleteSQL = "DELETE FROM " + TableNamesEnum.ListingsWithAutoListRule.ToString() + " WHERE ListingID IN (SELECT DISTINCT ListingID FROM Listing WHERE Site = @p1)";
            ExecuteSQL(deleteSQL, deleteSQLParameters);

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            deleteSQL = "DELETE FROM " + "ListingShippingDiscountProfiles" + " WHERE ListingID IN (SELECT DISTINCT ListingID FROM Listing WHERE Site = @p1)";
            ExecuteSQL(deleteSQL, deleteSQLParameters, ignoreExceptionContainingString: "Invalid object name");

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            deleteSQL = "DELETE FROM " + "ListingShippingService" + " WHERE ListingID IN (SELECT DISTINCT ListingID FROM Listing WHERE Site = @p1)";
            ExecuteSQL(deleteSQL, deleteSQLParameters, ignoreExceptionContainingString: "Invalid object name");

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            // The Listing rows themselves go last, after every subquery above has used them.
            deleteSQL = "DELETE FROM " + TableNamesEnum.Listing.ToString() + " WHERE Site = @p1";
            ExecuteSQL(deleteSQL, deleteSQLParameters);
        }

        /// <summary>
        /// Same order as for listings: each child table is cleared through a subquery on
        /// ListingTemplates by Site before the ListingTemplates rows themselves are deleted, and
        /// the template tables that no creator here makes are passed over in the same way.
        /// </summary>
        private void DeleteAllListingTemplatesForSite(SiteCodeType siteCode)
        {
            string deleteSQL;
            DbParameter[] deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();

            // ListingTemplateFeature, ListingTemplateCharity and both shipping tables use the
            // "Invalid object name" ignore option; the enum-named tables do not.
            deleteSQL = "DELETE FROM " + "ListingTemplateFeature" + " WHERE ListingTemplateID IN(SELECT DISTINCT ListingTemplateID FROM ListingTemplates WHERE Site = @p1)";
            ExecuteSQL(deleteSQL, deleteSQLParameters, ignoreExceptionContainingString: "Invalid object name");

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            deleteSQL = "DELETE FROM " + TableNamesEnum.ListingTemplateItemSpecifics.ToString() + " WHERE ListingTemplateID IN (SELECT DISTINCT ListingTemplateID FROM ListingTemplates WHERE Site = @p1)";
            ExecuteSQL(deleteSQL, deleteSQLParameters);

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            deleteSQL = "DELETE FROM " + "ListingTemplateCharity" + " WHERE ListingTemplateID IN (SELECT DISTINCT ListingTemplateID FROM ListingTemplates WHERE Site = @p1)";
            ExecuteSQL(deleteSQL, deleteSQLParameters, ignoreExceptionContainingString: "Invalid object name");

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            deleteSQL = "DELETE FROM " + TableNamesEnum.ListingTemplatesWithAutoListRule.ToString() + " WHERE ListingTemplateID IN (SELECT DISTINCT ListingTemplateID FROM ListingTemplates WHERE Site = @p1)";
            ExecuteSQL(deleteSQL, deleteSQLParameters);

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            deleteSQL = "DELETE FROM " + "ListingTemplateShippingDiscountProfiles" + " WHERE ListingTemplateID IN (SELECT DISTINCT ListingTemplateID FROM ListingTemplates WHERE Site = @p1)";
            ExecuteSQL(deleteSQL, deleteSQLParameters, ignoreExceptionContainingString: "Invalid object name");

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            deleteSQL = "DELETE FROM " + "ListingTemplateShippingService" + " WHERE ListingTemplateID IN (SELECT DISTINCT ListingTemplateID FROM ListingTemplates WHERE Site = @p1)";
            ExecuteSQL(deleteSQL, deleteSQLParameters, ignoreExceptionContainingString: "Invalid object name");

            deleteSQLParameters = GetDbParameters(1);
            deleteSQLParameters[0].Value = siteCode.ToString();
            // The ListingTemplates rows are deleted only after every child table has been cleared.
            deleteSQL = "DELETE FROM " + TableNamesEnum.ListingTemplates.ToString() + " WHERE Site = @p1";
            ExecuteSQL(deleteSQL, deleteSQLParameters);
        }

        #endregion
    }
}
