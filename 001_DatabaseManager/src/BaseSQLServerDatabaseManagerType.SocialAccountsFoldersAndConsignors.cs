/*
 * Reads and writes SQL Server data for Facebook posting, user folders, invoice template tags and
 * templates, consignor links, and the deletion of products and per-account data. Each method
 * builds SQL from table names in TableNamesEnum and fills the array from GetDbParameters in the
 * order @p1, @p2. It then either runs the SQL directly through ExecuteSelectSQL, ExecuteSQL or
 * ExecuteCountSQL, or loads rows into a DataTable, edits or appends them, and writes them back
 * with SaveChanges. No state is kept between calls apart from the database itself. In the
 * consignor methods, the order in which they are called decides which table's value wins.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataObject;
using Common;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Returns every FacebookAccounts row sorted by AccountName, exactly as ExecuteSelectSQL
        /// returns it, with no null check.
        /// </summary>
        public DataTable GetAllFacebookAccounts()
        {
            string strSQL = "SELECT * FROM " + TableNamesEnum.FacebookAccounts + " ORDER BY AccountName";
            DataTable dt = this.ExecuteSelectSQL(strSQL);
            return dt;
        }

        /// <summary>
        /// The cutoff is taken from the UTC clock, so DatePosted must hold UTC values, as
        /// SaveListingPosted writes them. AddMonths steps back one calendar month rather than a
        /// fixed number of days.
        /// </summary>
        public int GetNumOfPostsSentInLastOneMonth()
        {
            string strSQL = "SELECT COALESCE(COUNT(*),0) FROM " + TableNamesEnum.ListingsPosted + " WHERE DatePosted >= @p1";
            System.Data.Common.DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = DateTime.UtcNow.AddMonths(-1);
            int recs = this.ExecuteCountSQL(strSQL, parameters, true);
            return recs;
        }

        /// <summary>
        /// Upserts by AccountName. An existing row is edited in place; otherwise a new row is
        /// appended, so SaveChanges inserts it. If several rows share the name, only the first one
        /// is updated. Returns false only when the lookup yields null; otherwise it returns the
        /// SaveChanges result.
        /// </summary>
        public bool SaveFacebookCredentials(string accountName, string accessToken, DateTime expires)
        {
            string strSQL = "SELECT * FROM " + TableNamesEnum.FacebookAccounts + " WHERE AccountName = @p1";
            System.Data.Common.DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = accountName;
            DataTable dt = this.ExecuteSelectSQL(strSQL, parameters);
            if (dt == null) return false;
            DataRow dr;
            if (dt.Rows.Count > 0)
                dr = dt.Rows[0];
            else
            {
                // A new row gets only its AccountName here; the token and expiry are set below on
                // both paths.
                dr = dt.NewRow();
                dr["AccountName"] = accountName;
                dt.Rows.Add(dr);
            }

            this.SetFieldValue(dr, "AccessToken", accessToken);
            this.SetFieldValue(dr, "Expires", new DateTime?(expires));

            return this.SaveChanges(dt, TableNamesEnum.FacebookAccounts.ToString(), "");
        }

        /// <summary>
        /// True when any ListingsPosted row pairs this listing with this account. A null result is
        /// treated the same as no match.
        /// </summary>
        public bool IsListingPosted(long listingID, string accountName)
        {
            string strSQL = "SELECT * FROM " + TableNamesEnum.ListingsPosted + " WHERE ListingID = @p1 AND AccountName = @p2";
            System.Data.Common.DbParameter[] parameters = this.GetDbParameters(2);
            parameters[0].Value = listingID;
            parameters[1].Value = accountName;
            DataTable dt = this.ExecuteSelectSQL(strSQL, parameters);
            if (dt == null || dt.Rows.Count == 0)
                return false;
            return true;
        }

        /// <summary>
        /// The listing's SentToFacebook flag is set first and unconditionally, so it flips even
        /// when the posting record already exists or the insert below fails. A second call for the
        /// same listing and account writes nothing and returns true, so its postID is not stored.
        /// </summary>
        public bool SaveListingPosted(long listingID, string accountName, string postID)
        {
            // Only listingID reaches the UPDATE; the account name plays no part in which rows
            // change.
            this.UpdateListingPostedFlag(listingID, accountName);
            string strSQL = "SELECT * FROM " + TableNamesEnum.ListingsPosted + " WHERE ListingID = @p1 AND AccountName = @p2";
            System.Data.Common.DbParameter[] parameters = this.GetDbParameters(2);
            parameters[0].Value = listingID;
            parameters[1].Value = accountName;
            DataTable dt = this.ExecuteSelectSQL(strSQL, parameters);
            if (dt == null)
                return false;
            // The pair is already recorded, so no duplicate row is added and the first PostID is
            // kept.
            if (dt.Rows.Count > 0)
                return true;

            DataRow dr = dt.NewRow();
            dr["ListingID"] = listingID;
            dr["AccountName"] = accountName;
            // Stamped in UTC so that GetNumOfPostsSentInLastOneMonth's UTC cutoff compares like
            // with like.
            dr["DatePosted"] = DateTime.UtcNow;
            dr["PostID"] = postID;
            dt.Rows.Add(dr);
            return this.SaveChanges(dt, TableNamesEnum.ListingsPosted.ToString(), "");
        }

        /// <summary>
        /// Only rows whose flag is exactly 'false' change. A NULL flag fails the SQL comparison and
        /// stays NULL.
        /// </summary>
        private void UpdateListingPostedFlag(long listingID, string accountName)
        {
            string strSQLUpdate = "UPDATE " + TableNamesEnum.Listing + " SET SentToFacebook = 'true' WHERE ListingID = @p1 AND SentToFacebook = 'false'";
            System.Data.Common.DbParameter[] parametersUpdate = this.GetDbParameters(1);
            parametersUpdate[0].Value = listingID;
            this.ExecuteSQL(strSQLUpdate, parametersUpdate);
        }

        /// <summary>
        /// Same filter as UpdateListingPostedFlag, applied to the SentToTwitter column.
        /// </summary>
        private void UpdateListingTweetedFlag(long listingID, string accountName)
        {
            string strSQLUpdate = "UPDATE " + TableNamesEnum.Listing + " SET SentToTwitter = 'true' WHERE ListingID = @p1 AND SentToTwitter = 'false'";
            System.Data.Common.DbParameter[] parametersUpdate = this.GetDbParameters(1);
            parametersUpdate[0].Value = listingID;
            this.ExecuteSQL(strSQLUpdate, parametersUpdate);
        }

        /// <summary>
        /// Non-system, non-rule-based folders of one type, sorted by Title. The type is compared as
        /// the enum member's name string.
        /// </summary>
        public DataTable GetAllUserManagedUserFolders(FolderTypeEnum folderType)
        {
            string strSQL = "SELECT * FROM " + TableNamesEnum.Folders + " WHERE IsSystem = 'false' AND IsRuleBased = 'false' AND FolderType = @p1 ORDER BY Title";
            System.Data.Common.DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = folderType.ToString();
            DataTable dt = this.ExecuteSelectSQL(strSQL, parameters);
            return dt;
        }

        /// <summary>
        /// Same as GetAllUserManagedUserFolders, except that only rule-based folders are returned.
        /// </summary>
        public DataTable GetAllRuleBasedUserFolders(FolderTypeEnum folderType)
        {
            string strSQL = "SELECT * FROM " + TableNamesEnum.Folders + " WHERE IsSystem = 'false' AND IsRuleBased = 'true' AND FolderType = @p1 ORDER BY Title";
            System.Data.Common.DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = folderType.ToString();
            DataTable dt = this.ExecuteSelectSQL(strSQL, parameters);
            return dt;
        }

        /// <summary>
        /// Returns folders that no folder names as its parent, with each Title rewritten to its
        /// full path. Leaves and parents are loaded separately, and every parent is indexed by
        /// FolderID. Example: A(1) has child B(2, parent 1), which has child C(3, parent 2). C's
        /// title becomes "B &gt; C", then "A &gt; B &gt; C". Each ancestor must also be in the
        /// parent set, meaning the same type, the same IsRuleBased and not a system folder;
        /// otherwise the dictionary lookup throws.
        /// </summary>
        public DataTable GetAllLeafLevelUserFolders(FolderTypeEnum folderType, bool isRuleBased)
        {
            // The rule-based flag is written into the SQL as a literal 'true' or 'false'. The
            // subquery looks at all folders regardless of type.
            string strSQL = "SELECT * FROM " + TableNamesEnum.Folders + " WHERE IsSystem = 'false' AND IsRuleBased = '" + (isRuleBased ? "true" : "false") + "' AND FolderType = @p1 AND FolderID NOT IN (SELECT DISTINCT ParentFolderID FROM Folders WHERE ParentFolderID IS NOT NULL) ORDER BY Title";
            System.Data.Common.DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = folderType.ToString();
            DataTable dtLeafLevelFolders = this.ExecuteSelectSQL(strSQL, parameters);

            // Folders that at least one other folder points to. Their titles are only read, never
            // rewritten, so each path is built from original names.
            strSQL = "SELECT * FROM " + TableNamesEnum.Folders + " WHERE IsSystem = 'false' AND IsRuleBased = '" + (isRuleBased ? "true" : "false") + "' AND FolderType = @p1 AND FolderID IN (SELECT DISTINCT ParentFolderID FROM Folders WHERE ParentFolderID IS NOT NULL)";
            parameters = this.GetDbParameters(1);
            parameters[0].Value = folderType.ToString();
            DataTable dtParentFolders = this.ExecuteSelectSQL(strSQL, parameters);

            Dictionary<long, DataRow> dParentFolders = new Dictionary<long, DataRow>();
            foreach (DataRow dr in dtParentFolders.Rows)
                dParentFolders.Add(Convert.ToInt64(dr["FolderID"]), dr);

            foreach (DataRow dr in dtLeafLevelFolders.Rows)
            {
                if (dr["ParentFolderID"] != DBNull.Value)
                {
                    long id = Convert.ToInt64(dr["ParentFolderID"]);
                    // A zero or negative parent ID also ends the walk, as does a NULL parent
                    // further up.
                    while (id > 0)
                    {
                        DataRow drParent = dParentFolders[id];
                        string title = Convert.ToString(drParent["Title"]);
                        // Prepends the ancestor's title, so the path reads from the root down to
                        // the leaf.
                        dr["Title"] = title + " > " + dr["Title"];
                        if (drParent["ParentFolderID"] == DBNull.Value)
                            break;
                        else
                            id = Convert.ToInt64(drParent["ParentFolderID"]);
                    }
                }
            }
            // The rewritten titles leave these rows in the Modified state; this method does not
            // accept the changes.
            return dtLeafLevelFolders;
        }

        /// <summary>
        /// Like GetAllLeafLevelUserFolders, but it returns every folder, parents included, with
        /// path titles. An ancestor outside the loaded set stops the walk instead of throwing.
        /// Optionally, a folder and the IDs returned for its subtree are removed from the result.
        /// </summary>
        public DataTable GetAllUserFolderPaths(DataObject.FolderTypeEnum folderType, bool isRuleBased, long? idOfFolderAndItsChildrenToIgnore)
        {
            string strSQL = "SELECT * FROM " + TableNamesEnum.Folders + " WHERE IsSystem = 'false' AND FolderType = @p1 AND IsRuleBased = @p2 ORDER BY Title";
            System.Data.Common.DbParameter[] parameters = this.GetDbParameters(2);
            parameters[0].Value = folderType.ToString();
            // Here the rule-based flag is passed as a bool parameter rather than written inline.
            parameters[1].Value = isRuleBased;
            DataTable dtFolders = this.ExecuteSelectSQL(strSQL, parameters);
            Dictionary<long, DataRow> dParentFolders = new Dictionary<long, DataRow>();
            Dictionary<long, string> dOriginalTitles = new Dictionary<long, string>();
            foreach (DataRow dr in dtFolders.Rows)
            {
                dParentFolders.Add(Convert.ToInt64(dr["FolderID"]), dr);
                // Snapshot of each title before any path rewriting, keyed by FolderID.
                dOriginalTitles.Add(Convert.ToInt64(dr["FolderID"]), Convert.ToString(dr["Title"]));
            }

            foreach (DataRow dr in dtFolders.Rows)
            {
                // Titles are rewritten in place in the same table they are read from, so ancestor
                // titles are taken from a copy made before any rewrite.
                if (dr["ParentFolderID"] != DBNull.Value)
                {
                    long id = Convert.ToInt64(dr["ParentFolderID"]);
                    while (id > 0)
                    {
                        // An ancestor with a different type or rule flag, or a system ancestor, is
                        // not loaded. The path then starts at the nearest loaded ancestor.
                        if (!dParentFolders.ContainsKey(id))
                            break;

                        DataRow drParent = dParentFolders[id];
                        string title = dOriginalTitles[id];
                        dr["Title"] = title + " > " + dr["Title"];
                        if (drParent["ParentFolderID"] == DBNull.Value)
                            break;
                        else
                            id = Convert.ToInt64(drParent["ParentFolderID"]);
                    }
                }
            }

            if (idOfFolderAndItsChildrenToIgnore != null)
            {
                List<long> listFolders;
                // GetAllChildrenFolders fills listFolders with IDs; IDs not in this result set are
                // skipped below.
                GetAllChildrenFolders(out listFolders, idOfFolderAndItsChildrenToIgnore.Value, true);
                foreach (long id in listFolders)
                {
                    if (dParentFolders.ContainsKey(id))
                    {
                        DataRow dr = dParentFolders[id];
                        // Rows.Remove takes the row out of the table entirely, so it cannot come
                        // back as a pending delete.
                        dtFolders.Rows.Remove(dr);
                    }
                }
            }
            dtFolders.TableName = TableNamesEnum.Folders.ToString();
            // Marks the path titles as unchanged, so a later save of this table does not see them
            // as edits to write back.
            dtFolders.AcceptChanges();
            return dtFolders;
        }

        public DataTable GetAllPicturesWithEmptyLocalPath()
        {
            // Both NULL and empty-string LocalPath count as missing.
            string strSQL = "SELECT * FROM " + TableNamesEnum.Pictures + " WHERE LocalPath IS NULL OR LocalPath = ''";
            DataTable dtPictures = this.ExecuteSelectSQL(strSQL);
            return dtPictures;
        }

        //------------------ INVOICE TEMPLATE TAGS ------------------ 

        public DataTable GetAllUserDefinedInvoiceTemplateTags()
        {
            // Gives the same rows as GetAllInvoiceTemplateTags(true).
            string strSQL = "SELECT * FROM " + TableNamesEnum.InvoiceTemplateTags + " WHERE IsSystem = 'false' ORDER BY TagName";
            DataTable dt = this.ExecuteSelectSQL(strSQL);
            return dt;
        }

        /// <summary>
        /// Upserts a user tag keyed by TagName. It refuses a data object flagged as system, and it
        /// refuses a name already held by a system tag. errorMessage stays empty on success and
        /// also when SaveChanges returns false.
        /// </summary>
        public bool SaveUserDefinedInvoiceTemplateTag(DataObject.AdTemplateTagDOType invoiceTemplateTagDO, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (invoiceTemplateTagDO.IsSystem)
            {
                errorMessage = "Saving of a System tag is not supported";
                return false;
            }
            string strSQL = "SELECT * FROM " + TableNamesEnum.InvoiceTemplateTags + " WHERE TagName = @p1";
            System.Data.Common.DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = invoiceTemplateTagDO.TagName;
            DataTable dt = this.ExecuteSelectSQL(strSQL, parameters);
            DataRow dr;
            if (dt == null || dt.Rows.Count == 0)
            {
                // No tag has this name yet, so a new non-system row is appended and becomes an
                // insert.
                dr = dt.NewRow();
                dr["TagName"] = invoiceTemplateTagDO.TagName;
                dr["IsSystem"] = false;
                dt.Rows.Add(dr);
            }
            else
            {
                dr = dt.Rows[0];
                // An existing user tag of the same name is overwritten; an existing system tag
                // blocks the save.
                if (Convert.ToBoolean(dr["IsSystem"]))
                {
                    errorMessage = "There is a system defined tag of the same name. Please use a different name.";
                    return false;
                }
            }
            this.SetFieldValue(dr, "Description", invoiceTemplateTagDO.Description);
            // HTMLContent must be non-null because Trim is called on it. Surrounding whitespace is
            // not stored.
            this.SetFieldValue(dr, "HTMLContent", invoiceTemplateTagDO.HTMLContent.Trim());
            return this.SaveChanges(dt, TableNamesEnum.InvoiceTemplateTags.ToString(), "");
        }

        /// <summary>
        /// When onlyUserDefined is true, the WHERE clause is inserted before ORDER BY so the SQL
        /// stays valid.
        /// </summary>
        public DataTable GetAllInvoiceTemplateTags(bool onlyUserDefined = false)
        {
            string strSQL = "SELECT * FROM " + TableNamesEnum.InvoiceTemplateTags.ToString();
            if (onlyUserDefined) strSQL += " WHERE IsSystem = 'false'";
            strSQL += " ORDER BY TagName";
            DataTable dt = this.ExecuteSelectSQL(strSQL);
            return dt;
        }

        /// <summary>
        /// Upserts by TemplateID; an unknown ID appends a new row. System templates are refused.
        /// Every save sets IsSystem to false and overwrites DateCreated with the UTC time. If
        /// isDefault is true, every other default is cleared first. If it is false,
        /// SetDefaultInvoiceTemplateIfNoneExists runs afterwards. Example: template 5 is the only
        /// default and is saved with isDefault false. No default is left, so the system template
        /// with the lowest ID becomes the default.
        /// </summary>
        public bool SaveInvoiceTemplate(long templateID, string title, string htmlContent, bool isDefault, out AbstractMessageType errorMessage)
        {
            errorMessage = null;
            string strSQL = "SELECT * FROM " + TableNamesEnum.InvoiceTemplates + " WHERE TemplateID = @p1";
            System.Data.Common.DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = templateID;
            DataTable dt = this.ExecuteSelectSQL(strSQL, parameters);
            DataRow dr;
            if (dt == null || dt.Rows.Count == 0)
            {
                dr = dt.NewRow();
                dt.Rows.Add(dr);
            }
            else
            {
                dr = dt.Rows[0];
                if (Convert.ToBoolean(dr["IsSystem"]))
                {
                    errorMessage = new ErrorMessageType("A system defined template can not be edited. You should copy / paste the HTML to a new template.");
                    return false;
                }
            }
            dr["Title"] = title;
            dr["HTMLContent"] = htmlContent.Trim();
            dr["IsSystem"] = false;
            dr["DateCreated"] = DateTime.UtcNow;
            dr["IsDefault"] = isDefault;
            if (isDefault)
            {
                // Runs before SaveChanges and outside it, so the other templates lose their
                // default flag even if the save below fails.
                string strSQLSetDefault = "UPDATE " + TableNamesEnum.InvoiceTemplates + " SET IsDefault = 'false' WHERE IsDefault = 'true' AND TemplateID != " + templateID;
                this.ExecuteSQL(strSQLSetDefault);
            }
            bool result = this.SaveChanges(dt, TableNamesEnum.InvoiceTemplates.ToString(), "");
            // Runs whatever the save result was.
            if (!isDefault)
                this.SetDefaultInvoiceTemplateIfNoneExists();
            if (!result)
                errorMessage = new ErrorMessageType("An error occurred trying to save the template. Please try again after some time.");
            return result;
        }

        /// <summary>
        /// Does nothing while any default exists. Otherwise it promotes the system template with
        /// the smallest TemplateID. With no system templates, the UPDATE matches nothing and no
        /// default remains.
        /// </summary>
        public void SetDefaultInvoiceTemplateIfNoneExists()
        {
            string strSQL = "SELECT * FROM " + TableNamesEnum.InvoiceTemplates + " WHERE IsDefault = 'true'";
            DataTable dt = this.ExecuteSelectSQL(strSQL);
            if (dt.Rows.Count > 0)
                return;
            strSQL = "UPDATE " + TableNamesEnum.InvoiceTemplates + " SET IsDefault = 'true' WHERE IsSystem = 'true' AND TemplateID = (SELECT MIN(TemplateID) FROM " + TableNamesEnum.InvoiceTemplates + " WHERE IsSystem = 'true')";
            this.ExecuteSQL(strSQL);
        }

        /// <summary>
        /// Can return zero rows, or more than one if several rows are flagged.
        /// </summary>
        public DataTable GetDefaultInvoiceTemplate()
        {
            string strSQL = "SELECT * FROM " + TableNamesEnum.InvoiceTemplates + " WHERE IsDefault = 'true'";
            DataTable dt = this.ExecuteSelectSQL(strSQL);
            return dt;
        }

        public DataTable GetAllProductsUsingTemplate(long templateID)
        {
            // Products are matched through their AdTemplateID column.
            string strSQL = "SELECT * FROM " + TableNamesEnum.Products + " WHERE AdTemplateID = @p1";
            System.Data.Common.DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = templateID;
            return this.ExecuteSelectSQL(strSQL, parameters);
        }

        //---------------- CONSIGNMENT -------------------
        public void SavePolicyRates(long consignorPolicyID, DataView AvailablePolicyRates)
        {
            // Walks the underlying table, not the view, so rows the view filters out are still
            // renumbered and saved. LineID counts from 1 over non-deleted rows in table order.
            // Example: r1, deleted r2, r3 get LineIDs 1 and 2. The SaveChanges result is
            // discarded.
            int lineID = 1;
            foreach(DataRow dr in AvailablePolicyRates.Table.Rows)
            {
                // Deleted rows cannot be read, and skipping them keeps the numbering contiguous.
                // They stay in the table that is passed to SaveChanges.
                if (dr.RowState == DataRowState.Deleted)
                    continue;

                this.SetFieldValue(dr, "ConsignorPolicyID", new long?(consignorPolicyID));
                this.SetFieldValue(dr, "LineID", new int?(lineID++));
                // A zero EndingSaleAmount is stored as null. A value that is already DBNull is
                // left as it is.
                if (dr["EndingSaleAmount"] != DBNull.Value && Convert.ToDecimal(dr["EndingSaleAmount"]) == 0)
                    this.SetFieldValue(dr, "EndingSaleAmount", (decimal?)null);
            }
            this.SaveChanges(AvailablePolicyRates.Table, TableNamesEnum.ConsignorPolicyRates.ToString(), "");
        }

        public void DeleteConsignorPolicyRates(long consignorPolicyID)
        {
            // Removes every rate row of the policy; the policy row itself is not touched.
            string strSQL = "DELETE FROM " + TableNamesEnum.ConsignorPolicyRates + " WHERE ConsignorPolicyID = @p1";
            System.Data.Common.DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = consignorPolicyID;
            this.ExecuteSQL(strSQL, parameters);
        }

        /// <summary>
        /// Null ID means a new policy, so any row with the name counts as a clash. With an ID, only
        /// a row owned by a different policy counts. Example: the name is held by policy 4.
        /// Checking with 4 gives false; checking with 7 gives true.
        /// </summary>
        public bool DoesConsignorPolicyNameExists(string policyName, long? consignorPolicyID)
        {
            string strSQL = "SELECT * FROM " + TableNamesEnum.ConsignorPolicies + " WHERE PolicyName = @p1";
            System.Data.Common.DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = policyName;
            DataTable dt = this.ExecuteSelectSQL(strSQL, parameters);
            if (dt == null || dt.Rows.Count == 0)
                return false;
            if (consignorPolicyID == null)
                return true; // name already exists, when adding a new policy.
            bool result = false;
            foreach(DataRow dr in dt.Rows)
            {
                if (Convert.ToInt64(dr["ConsignorPolicyID"]) != consignorPolicyID.Value)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        public void UpdateConsignorIDForListing(string eBayItemID, long consignorID)
        {
            // Updates every Listing row that carries this eBayItemID.
            string strSQLUpdate = "UPDATE " + TableNamesEnum.Listing + " SET ConsignorID = @p1 WHERE eBayItemID = @p2";
            System.Data.Common.DbParameter[] parametersUpdate = this.GetDbParameters(2);
            parametersUpdate[0].Value = consignorID;
            parametersUpdate[1].Value = eBayItemID;
            this.ExecuteSQL(strSQLUpdate, parametersUpdate);
        }

        public void UpdateConsignorPolicyIDForListing(string eBayItemID, long consignorPolicyID)
        {
            string strSQLUpdate = "UPDATE " + TableNamesEnum.Listing + " SET ConsignorPolicyID = @p1 WHERE eBayItemID = @p2";
            System.Data.Common.DbParameter[] parametersUpdate = this.GetDbParameters(2);
            parametersUpdate[0].Value = consignorPolicyID;
            parametersUpdate[1].Value = eBayItemID;
            this.ExecuteSQL(strSQLUpdate, parametersUpdate);
        }

        public void UpdateConsignorIDForTransaction(string orderLineItemID, long? consignorID)
        {
            string strSQLUpdate = "UPDATE " + TableNamesEnum.Transactions + " SET ConsignorID = @p1 WHERE OrderLineItemID = @p2";
            System.Data.Common.DbParameter[] parametersUpdate = this.GetDbParameters(2);
            // When no ID is given, parameter 0 keeps whatever value GetDbParameters gave it.
            if (consignorID != null)
                parametersUpdate[0].Value = consignorID;
            parametersUpdate[1].Value = orderLineItemID;
            this.ExecuteSQL(strSQLUpdate, parametersUpdate);
        }

        public void UpdateConsignorPolicyIDForTransaction(string orderLineItemID, long? consignorPolicyID)
        {
            string strSQLUpdate = "UPDATE " + TableNamesEnum.Transactions + " SET ConsignorPolicyID = @p1 WHERE OrderLineItemID = @p2";
            System.Data.Common.DbParameter[] parametersUpdate = this.GetDbParameters(2);
            // Same as UpdateConsignorIDForTransaction: a null policy ID leaves parameter 0 as
            // GetDbParameters created it.
            if (consignorPolicyID != null)
                parametersUpdate[0].Value = consignorPolicyID;
            parametersUpdate[1].Value = orderLineItemID;
            this.ExecuteSQL(strSQLUpdate, parametersUpdate);
        }

        public void UpdateListingConsignorIDFromTransaction()
        {
            // Copies a positive transaction consignor onto its listing, overwriting a different
            // value. The join is Transactions.ItemID to Listing.eBayItemID.
            string strSQLUpdate = "UPDATE l SET ConsignorID = t.ConsignorID FROM Listing l INNER JOIN Transactions t ON t.ItemID = l.eBayItemID WHERE t.ConsignorID > 0 AND (l.ConsignorID IS NULL OR l.ConsignorID != t.ConsignorID)";
            this.ExecuteSQL(strSQLUpdate);
        }

        public void UpdateListingConsignorPolicyIDFromTransaction()
        {
            string strSQLUpdate = "UPDATE l SET ConsignorPolicyID = t.ConsignorPolicyID FROM Listing l INNER JOIN Transactions t ON t.ItemID = l.eBayItemID WHERE t.ConsignorPolicyID > 0 AND (l.ConsignorPolicyID IS NULL OR l.ConsignorPolicyID != t.ConsignorPolicyID)";
            this.ExecuteSQL(strSQLUpdate);
        }

        public void RemoveListingConsignorIDFromTransaction()
        {
            // Clears a listing's consignor when any joined transaction has none. If one listing
            // has transactions with mixed values, whichever of this method and
            // UpdateListingConsignorIDFromTransaction runs last decides the value.
            string strSQLUpdate = "UPDATE l SET ConsignorID = NULL FROM Listing l INNER JOIN Transactions t ON t.ItemID = l.eBayItemID WHERE (t.ConsignorID IS NULL OR t.ConsignorID = 0) AND l.ConsignorID IS NOT NULL";
            this.ExecuteSQL(strSQLUpdate);
        }

        public void RemoveListingConsignorPolicyIDFromTransaction()
        {
            // Policy counterpart of RemoveListingConsignorIDFromTransaction, with the same
            // dependence on call order.
            string strSQLUpdate = "UPDATE l SET ConsignorPolicyID = NULL FROM Listing l INNER JOIN Transactions t ON t.ItemID = l.eBayItemID WHERE (t.ConsignorPolicyID IS NULL OR t.ConsignorPolicyID = 0) AND l.ConsignorPolicyID IS NOT NULL";
            this.ExecuteSQL(strSQLUpdate);
        }

        public void UpdateProductConsignorIDFromListing()
        {
            // Fills only products whose ConsignorID IS NULL; a stored 0 is kept. When several
            // listings share a product, SQL Server picks one of them.
            string strSQLUpdate = "UPDATE p SET ConsignorID = l.ConsignorID FROM Products p INNER JOIN Listing l ON l.ProductID = p.ProductID WHERE l.ConsignorID > 0 AND p.ConsignorID IS NULL";
            this.ExecuteSQL(strSQLUpdate);
        }

        public void UpdateProductConsignorPolicyIDFromListing()
        {
            // Same NULL-only fill for ConsignorPolicyID.
            string strSQLUpdate = "UPDATE p SET ConsignorPolicyID = l.ConsignorPolicyID FROM Products p INNER JOIN Listing l ON l.ProductID = p.ProductID WHERE l.ConsignorPolicyID > 0 AND p.ConsignorPolicyID IS NULL";
            this.ExecuteSQL(strSQLUpdate);
        }

        public void UpdateListingConsignorIDFromProduct()
        {
            // Never overwrites: a listing is filled only when its value is NULL or 0.
            string strSQLUpdate = "UPDATE l SET ConsignorID = p.ConsignorID FROM Products p INNER JOIN Listing l ON l.ProductID = p.ProductID WHERE p.ConsignorID > 0 AND (l.ConsignorID IS NULL OR l.ConsignorID = 0)";
            this.ExecuteSQL(strSQLUpdate);
        }

        public void UpdateListingConsignorPolicyIDFromProduct()
        {
            // Same fill-empty rule for ConsignorPolicyID on Listing.
            string strSQLUpdate = "UPDATE l SET ConsignorPolicyID = p.ConsignorPolicyID FROM Products p INNER JOIN Listing l ON l.ProductID = p.ProductID WHERE p.ConsignorPolicyID > 0 AND (l.ConsignorPolicyID IS NULL OR l.ConsignorPolicyID = 0)";
            this.ExecuteSQL(strSQLUpdate);
        }

        public void UpdateTransactionConsignorIDFromListing()
        {
            // Fills transactions that have no consignor yet (NULL or 0) from their listing.
            string strSQLUpdate = "UPDATE t SET ConsignorID = l.ConsignorID FROM Listing l INNER JOIN Transactions t ON t.ItemID = l.eBayItemID WHERE l.ConsignorID > 0 AND (t.ConsignorID IS NULL OR t.ConsignorID = 0)";
            this.ExecuteSQL(strSQLUpdate);
        }

        public void UpdateTransactionConsignorPolicyIDFromListing()
        {
            // Same fill-empty rule for the transaction's ConsignorPolicyID.
            string strSQLUpdate = "UPDATE t SET ConsignorPolicyID = l.ConsignorPolicyID FROM Listing l INNER JOIN Transactions t ON t.ItemID = l.eBayItemID WHERE l.ConsignorPolicyID > 0 AND (t.ConsignorPolicyID IS NULL OR t.ConsignorPolicyID = 0)";
            this.ExecuteSQL(strSQLUpdate);
        }

        private void DeleteProductAndAssociatedDataByID(long productID)
        {
            this.GetProductById(productID);

            // Dependent rows are deleted before the Products row itself.
            DeleteProducDescriptionByID(productID);
            DeleteProducPicturesByID(productID);

            // Matching on ContentType as well keeps folder entries of other content kinds that
            // share the same numeric ID.
            string strSQL = "DELETE FROM " + TableNamesEnum.FolderContents + " WHERE ContentID = @p1 AND ContentType = @p2";
            System.Data.Common.DbParameter[] parameters = this.GetDbParameters(2);
            parameters[0].Value = productID;
            parameters[1].Value = DataObject.ContentTypeEnum.Product.ToString();
            this.ExecuteSQL(strSQL, parameters);

            strSQL = "DELETE FROM " + TableNamesEnum.Products + " WHERE ProductID = @p1";
            parameters = this.GetDbParameters(1);
            parameters[0].Value = productID;
            this.ExecuteSQL(strSQL, parameters);
        }

        private void DeleteProducDescriptionByID(long productID)
        {
            // Deletes every ProductsDescription row for the product.
            string strSQL = "DELETE FROM " + TableNamesEnum.ProductsDescription + " WHERE ProductID = @p1";
            System.Data.Common.DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = productID;
            this.ExecuteSQL(strSQL, parameters);
        }

        private void DeleteProducPicturesByID(long productID)
        {
            //Delete the pictures
            string strSQL = "DELETE FROM " + TableNamesEnum.ProductPictures + " WHERE ProductID = @p1";
            System.Data.Common.DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = productID;
            this.ExecuteSQL(strSQL, parameters);
        }

        /// <summary>
        /// Updates every Listing row that carries eBayItemID.
        /// </summary>
        public void UpdateListingRelistFromItemID(string eBayItemID, string relistFromeBayItemID)
        {
            string strSQLUpdate = "UPDATE " + TableNamesEnum.Listing + " SET RelistFromeBayItemID = @p1 WHERE eBayItemID = @p2";
            System.Data.Common.DbParameter[] parametersUpdate = this.GetDbParameters(2);
            parametersUpdate[0].Value = relistFromeBayItemID;
            parametersUpdate[1].Value = eBayItemID;
            this.ExecuteSQL(strSQLUpdate, parametersUpdate);
        }

        /// <summary>
        /// Deletes all data for each distinct eBayUserID in Listing that has no matching UserID
        /// among the seller accounts returned by GetAllSellerAccounts(true, false). Progress is
        /// reported per account, and an empty message is sent at the end.
        /// </summary>
        public void RemoveAllDataForInvalidUserIds(IProgressMessageHandler messageHandler)
        {
            DataTable dt = this.GetAllSellerAccounts(true, false);
            string strSQL = string.Format("SELECT DISTINCT eBayUserID FROM {0}", TableNamesEnum.Listing);
            DataTable dt1 = this.ExecuteSelectSQL(strSQL);
            foreach (DataRow dr in dt1.Rows)
            {
                string userId = dr["eBayUserID"] as string;
                // Apostrophes are doubled for the DataTable.Select filter syntax; for example,
                // ab'c becomes 'ab''c'.
                var drFound = dt.Select("UserID = '" + userId.Replace("'", "''") + "'");
                if (drFound == null || drFound.Length == 0)
                {
                    if (messageHandler != null)
                        messageHandler.ShowProgressMessage(new InfoMessageType("Deleteing all data for eBay account: " + userId));
                    DeleteAllDataForUserID(userId);
                }
            }
            if (messageHandler != null)
                messageHandler.ShowProgressMessage(new InfoMessageType(""));
        }

        public void DeleteAllDataForUserID(string eBayUserID)
        {
            // Remove all data for the UserID
            // Process all listings (NOTE: A listing can only have only one userID but is is possible for a Product to have more than one user ID).
            string strSQLGetListings = "SELECT * FROM " + TableNamesEnum.Listing + " WHERE eBayUserID = @p1";
            System.Data.Common.DbParameter[] parametersGetListings = this.GetDbParameters(1);
            parametersGetListings[0].Value = eBayUserID;
            // Each listing of the account is processed in turn. The related data goes first, then
            // the transactions on its item ID.
            DataTable dtListings = this.ExecuteSelectSQL(strSQLGetListings, parametersGetListings);
            foreach (DataRow dr in dtListings.Rows)
            {
                long listingID = Convert.ToInt64(dr["ListingID"]);
                string eBayItemID = Convert.ToString(dr["eBayItemID"]);
                this.DeleteAllListingRelatedDataForItemID(listingID, eBayItemID, false);

                string strSQLDeleteTransactions = "DELETE FROM " + TableNamesEnum.Transactions + " WHERE ItemID = @p1";
                System.Data.Common.DbParameter[] parametersDelTransactions = this.GetDbParameters(1);
                parametersDelTransactions[0].Value = eBayItemID;
                this.ExecuteSQL(strSQLDeleteTransactions, parametersDelTransactions);

                // Removes every order left with no transaction, including orders of other
                // accounts. The IS NOT NULL filter matters: one NULL in a NOT IN list makes the
                // test unknown for every row, and nothing would be deleted.
                strSQLDeleteTransactions = "DELETE FROM " + TableNamesEnum.Orders + " WHERE OrderID NOT IN (SELECT DISTINCT OrderID FROM " + TableNamesEnum.Transactions + " WHERE OrderID IS NOT NULL)";
                this.ExecuteSQL(strSQLDeleteTransactions);
            }

            //Process all listing templates
            string strSQLGetTemplates = "SELECT * FROM " + TableNamesEnum.ListingTemplates + " WHERE eBayUserID = @p1";
            System.Data.Common.DbParameter[] parametersGetTemplates = this.GetDbParameters(1);
            parametersGetTemplates[0].Value = eBayUserID;
            // The account's listing templates are removed after its listings, one template ID at a
            // time.
            DataTable dtTemplates = this.ExecuteSelectSQL(strSQLGetTemplates, parametersGetTemplates);
            foreach (DataRow dr in dtTemplates.Rows)
            {
                long listingTemplateID = Convert.ToInt64(dr["ListingTemplateID"]);
                this.DeleteAllListingTemplateRelatedData(listingTemplateID);
            }
        }
    }
}
