/*
 * Provides the provider-neutral half of a data access layer. Abstract members let a concrete
 * subclass supply connections, commands, parameters and schema operations. The methods here build
 * SQL against tables named by TableNamesEnum and run it through the shared helpers
 * ExecuteSelectSQL, ExecuteSQL, ExecuteCountSQL and SaveChanges. Reads return the DataTable from a
 * SELECT. Writes either issue a single UPDATE or DELETE, or follow a read-modify-save pattern: a
 * SELECT fetches the matching row (or no rows, whose columns are reused for a new row), the row is
 * edited, appended or deleted, and SaveChanges writes the table back. Parameters from
 * GetDbParameters are filled by position to match @p1, @p2 and so on.
 */
using DataObject;
using eBayAPIManager.ebaySvc;
using Common;
using System.Data;
using System.Collections.Generic;
using System;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using eBayAPIManager;
using Tweetinvi.Models;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        private const int MAX_DAYS_FOR_DURATION = 119;  // eBay's max is 120 days, but to be safe, we decrease by 1 day

        /// <summary>
        /// Static, so one logger is shared by every instance and subclass; none of the methods
        /// shown here assign it.
        /// </summary>
        public static LogManagerType LogManager;

        private const int MAX_WAIT_FOR_PING_IN_MINS = 15;

        private const int BATCH_SIZE_FOR_UPDATES_NEEDING_IDENTITY_RETRIEVAL = 1;  // This batch size needs to be 1
        private const int BATCH_SIZE_FOR_UPDATES_NOT_NEEDING_IDENTITY_RETRIEVAL = 25;

        /// <summary>
        /// Provider-specific operations a concrete subclass must implement; the methods below touch
        /// the database only through these and the shared execute and save helpers.
        /// </summary>
        public abstract void CreateAllTables(bool dropTableBeforeCreating = false);
        public abstract void ReIndexAllTables();
        public abstract DbConnection GetConnection(bool retry = true);
        public abstract DbConnection GetConnection(string databaseName, bool retry = true);
        public abstract Task<DbConnection> GetConnectionAsync(string databaseName, bool retry = true);
        public abstract DbCommand GetDbCommand(String sql, DbConnection conn);
        public abstract DbDataAdapter GetDbDataAdapter(DbCommand cmd);
        public abstract DbCommandBuilder GetCommandBuilder(DbDataAdapter adapter);
        public abstract DbParameter[] GetDbParameters(int numParameters);
        public abstract void SetRowUpdatedEventHandler(DbDataAdapter adapter, Action<object, System.Data.Common.RowUpdatedEventArgs> OnRowUpdated);
        public abstract void RemoveRowUpdatedEventHandler(DbDataAdapter adapter, Action<object, System.Data.Common.RowUpdatedEventArgs> OnRowUpdated);
        public abstract long GetIdentityValue();
        public abstract int TruncateTable(string tableName);
        public abstract bool CreateDatabase(string DatabaseName, out string errorMessage);
        public abstract bool DoesDatabaseExist(string databaseName);
        public abstract bool SwitchDatabase(string DatabaseName);
        public abstract bool DoesTableExist(string tableName, string[] tableNames);
        public abstract void DropTable(string tablename);
        public abstract string GetConnectionString();
        public abstract string GetServerProperty(string propertyName);
        public abstract void BackupDatabase(string backupFileFullPath, out string errorMessage, out string actualBackupFileFullPath);
        public abstract void ShrinkDatabase(out string errorMessage);
        public abstract bool RestoreDatabase(string backupFileName, IProgressMessageHandler owner = null);
        public abstract void DropAllConstraintsOfColumn(TableNamesEnum tableNamesEnum, string columnName);

        // Getting the Templates

        public DataTable GetAdTemplateByTitle(string adTemplateTitle)
        {
            // The title is bound as a parameter rather than spliced into the SQL, so quotes or
            // other special characters in a title need no escaping.
            string sql = "SELECT * FROM " + TableNamesEnum.AdTemplates.ToString() + " WHERE Title = @p1"; // NO-TRANSLATE
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = adTemplateTitle;
            return ExecuteSelectSQL(sql, parameters);
        }

        public bool SaveAdTemplate(long templateID, string title, string htmlContent)
        {
            // Insert-or-update keyed on TemplateID: an existing row is edited in place, otherwise
            // a new row is appended to the fetched table, so a single SaveChanges call performs
            // either the UPDATE or the INSERT.
            string sql = "SELECT * FROM " + TableNamesEnum.AdTemplates.ToString() + " WHERE TemplateID = @p1";   // NO-TRANSLATE
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = templateID;
            DataTable dtTemplates = ExecuteSelectSQL(sql, parameters);

            DataRow nextTemplateRow;
            if (dtTemplates == null || dtTemplates.Rows.Count == 0)
            {
                nextTemplateRow = dtTemplates.NewRow();
                dtTemplates.Rows.Add(nextTemplateRow);
            }
            else
            {
                nextTemplateRow = dtTemplates.Rows[0];
            }

            SetFieldValue(nextTemplateRow, "Title", title);
            // Only the HTML content is trimmed; the title is stored exactly as given.
            SetFieldValue(nextTemplateRow, "HTMLContent", htmlContent.Trim());
            return SaveChanges(dtTemplates, TableNamesEnum.AdTemplates.ToString(), "");
        }

        public DataTable GetAllAdTemplates()
        {
            string sql = "SELECT * FROM " + TableNamesEnum.AdTemplates.ToString() + " ORDER BY Title";  // NO-TRANSLATE
            DataTable dt = ExecuteSelectSQL(sql, (DbParameter[])null);
            // Labels the returned table with its source table name, which the other getters here
            // leave as ExecuteSelectSQL set it.
            dt.TableName = TableNamesEnum.AdTemplates.ToString();
            return dt;
        }

        public Dictionary<long, long> GetFolderCountsForFolder(string siteCode, string eBayUserId, string folderType, bool isSystem)
        {
            Dictionary<long, long> dict = new Dictionary<long, long>();
            string sql = string.Format("SELECT FolderID, Count FROM {0} WHERE FolderType = @p1 AND IsSystem = @p2", TableNamesEnum.FolderCounts);
            bool hasSiteCode = !string.IsNullOrWhiteSpace(siteCode);
            bool hasUserId = !string.IsNullOrWhiteSpace(eBayUserId);
            // Placeholders are numbered in the order the optional filters are appended. For
            // example, with a site code and no user ID, numParams becomes 3 and the SQL gains "AND
            // SiteCode = @p3". With both present, the site is @p3 and the user is @p4.
            int numParams = 2;
            if (hasSiteCode)
            {
                numParams++;
                sql += " AND SiteCode = @p" + numParams;  // NO-TRANSLATE
            }
            if (hasUserId)
            {
                numParams++;
                sql += " AND eBayUserId = @p" + numParams;
            }
            DbParameter[] prms = GetDbParameters(numParams);
            prms[0].Value = folderType;
            prms[1].Value = isSystem;
            // Values are filled in the same order the clauses were appended, so index 2 always
            // pairs with @p3 whichever filter came first.
            int nextParam = 2;
            if (hasSiteCode)
            {
                prms[nextParam++].Value = siteCode;
            }
            if (hasUserId)
            {
                prms[nextParam++].Value = eBayUserId;
            }
            DataTable dtCounts = ExecuteSelectSQL(sql, prms);
            // A null table means the query itself failed; throwing keeps that case apart from a
            // valid empty result, which returns an empty dictionary.
            if (dtCounts == null)
            {
                throw new ApplicationException("Server error, please try again later");
            }
            foreach (DataRow dr in dtCounts.Rows)
            {
                long folderID = GetValue<long>(dr, "FolderID");
                long count = GetValue<long>(dr, "Count");
                // When a filter is omitted, one FolderID can come back in several rows (for
                // instance once per site), so counts are summed: rows (5, 3) and (5, 4) give 5 ->
                // 7.
                if (dict.ContainsKey(folderID))
                {
                    dict[folderID] += count;
                }
                else
                {
                    dict.Add(folderID, count);
                }
            }
            return dict;
        }

        public DataTable GetProductPictures(long productID)
        {
            // Pictures come back ordered by Sno, so the caller receives them in their stored
            // sequence.
            string sql = string.Format("SELECT * FROM {0} WHERE ProductID = @p1 ORDER BY Sno", TableNamesEnum.ProductPictures);    // NO-TRANSLATE
            DbParameter[] prms = GetDbParameters(1);
            prms[0].Value = productID;
            return ExecuteSelectSQL(sql, prms);
        }

        public void UpdateLocalPathOfPicture(PictureDOType pictureDO)
        {
            // Changing the local file also flags the picture for re-upload in the same statement,
            // so the two values cannot get out of step.
            string sql = string.Format("UPDATE {0} SET LocalPath = @p1, ReUploadNeeded = 'true' WHERE PictureID = @p2", TableNamesEnum.Pictures);  // NO-TRANSLATE
            DbParameter[] prms = GetDbParameters(2);
            prms[0].Value = pictureDO.LocalPath;
            prms[1].Value = pictureDO.PictureID;
            ExecuteSQL(sql, prms);
        }

        public DataTable GetFoldersView(FolderTypeEnum folderType)
        {
            // Every row gets an ItemCount column fixed at 0; this query does not compute how many
            // items a folder holds.
            string sql = "SELECT f.*, 0 AS ItemCount FROM Folders f WHERE f.FolderType = '" + folderType.ToString() + "' ORDER BY f.Title";
            return ExecuteSelectSQL(sql);
        }

        public DataTable GetAdTemplateByID(long adTemplateID)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.AdTemplates.ToString() + " WHERE TemplateID = @p1"; // NO-TRANSLATE
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = adTemplateID;
            return ExecuteSelectSQL(sql, parameters);
        }

        public DataTable GetAdTemplatesUsingTagName(string tagName)
        {
            string sql = string.Format("SELECT * FROM {0} WHERE HTMLContent LIKE @p1", TableNamesEnum.AdTemplates);
            DbParameter[] prms = GetDbParameters(1);
            // The tag is wrapped in double square brackets and % wildcards, so tagName "Price"
            // becomes "%[[Price]]%" and matches any template whose HTML contains that tag
            // anywhere.
            prms[0].Value = "%[[" + tagName + "]]%";
            return ExecuteSelectSQL(sql, prms);
        }

        public DataTable GetListOfUniqueSaleStatuses()
        {
            // Rows with a NULL SaleStatus are excluded, so the list holds only real status values,
            // each once.
            string sql = "SELECT DISTINCT SaleStatus FROM " + TableNamesEnum.Transactions.ToString() + " WHERE SaleStatus IS NOT NULL";
            return ExecuteSelectSQL(sql, (DbParameter[])null);
        }

        public void RollupTransactionDataIntoItsOrder()
        {
            try
            {
                // Running this just so we take this opportunity to reset, the values of IsPaid & IsShipped to false if they have to be
                string sql = "UPDATE " + TableNamesEnum.Orders.ToString() + " SET IsPaid = 'false', IsShipped = 'false'"; // NO-TRANSLATE
                // Resets every order first so the two later statements can derive both flags
                // purely from the timestamps; the order of the three statements matters, since
                // running the reset last would clear flags that were just set.
                ExecuteSQL(sql, null, true, "must be unique");

                sql = "UPDATE " + TableNamesEnum.Orders.ToString() + " SET IsPaid = 'true' WHERE PaidTime IS NOT NULL";  // NO-TRANSLATE
                ExecuteSQL(sql, null, true, "must be unique");

                sql = "UPDATE " + TableNamesEnum.Orders.ToString() + " SET IsShipped = 'true' WHERE ShippedTime IS NOT NULL";  // NO-TRANSLATE
                ExecuteSQL(sql, null, true, "must be unique");
            }
            catch (Exception ex)
            {
                // Failures from any of the three statements are passed to HandleException rather
                // than rethrown, so a caller gets no exception from this method.
                HandleException(ex);
            }
        }

        public DataTable GetPickListReport(List<string> orderLineItemIDs)
        {
            // Each table gets a short alias from GetTablePrefix, and every column reference and
            // join below is built from these aliases.
            string orderLineItems = GetTablePrefix(TableNamesEnum.Transactions);
            string orders = GetTablePrefix(TableNamesEnum.Orders);
            string shippingServicesOptions = GetTablePrefix(TableNamesEnum.eBayShippingService);
            string addresses = GetTablePrefix(TableNamesEnum.Addresses);
            string inventoryMappings = GetTablePrefix(TableNamesEnum.Listing);
            string inventory = GetTablePrefix(TableNamesEnum.Products);
            string productPictures = GetTablePrefix(TableNamesEnum.ProductPictures);
            string pictures = GetTablePrefix(TableNamesEnum.Pictures);

            // Order line item IDs are strings, so CollectionToCSV is called with true here;
            // numeric ID lists elsewhere in this class pass false.
            string strOrderLineItemIDs = orderLineItemIDs.CollectionToCSV(true);

            // Starts from the transaction lines and left-joins order, shipping service, shipping
            // address, listing, product and picture, so a line item still appears when any of
            // those links is missing; the missing columns then come back NULL.
            string sql = "SELECT " + pictures + ".LocalPath, " + pictures + ".UploadedPath, " + pictures + ".eBayUploadedPath, "
                    + inventory + ".Title, " + inventory + ".StorageLocationBin, " + inventory + ".SKU, "
                    + orderLineItems + ".QuantityPurchased, " + orderLineItems + ".OrderLineItemID, "
                    + orderLineItems + ".VariationSpecifics, " + orderLineItems + ".Variation_SKU, "
                    + orderLineItems + ".TransactionPrice, " + orderLineItems + ".CMP_ShippingServiceCost, "
                    + addresses + ".Name, " + addresses + ".Street, " + addresses + ".Street1, " + addresses + ".CityName, " + addresses + ".StateOrProvince, " + addresses + ".PostalCode, " + addresses + ".Country, " + addresses + ".CountryName, "
                    + orders + ".SellingManagerSalesrecordNumber, " + shippingServicesOptions + ".Description"
                    + " FROM " + TableNamesEnum.Transactions.ToString() + " " + orderLineItems
                    + " LEFT OUTER JOIN " + TableNamesEnum.Orders.ToString() + " " + orders + " ON " + orders + ".OrderID = " + orderLineItems + ".OrderID"   // NO-TRANSLATE
                    + " LEFT OUTER JOIN " + TableNamesEnum.eBayShippingService.ToString() + " " + shippingServicesOptions + " ON " + shippingServicesOptions + ".ShippingService = " + orders + ".ShippingServiceSelected"   // NO-TRANSLATE
                    + " LEFT OUTER JOIN " + TableNamesEnum.Addresses.ToString() + " " + addresses + " ON " + addresses + ".AddressID = " + orders + ".ShippingAddressID" // NO-TRANSLATE
                    + " LEFT OUTER JOIN " + TableNamesEnum.Listing.ToString() + " " + inventoryMappings + " ON " + inventoryMappings + ".eBayItemID = " + orderLineItems + ".ItemID" // NO-TRANSLATE
                    + " LEFT OUTER JOIN " + TableNamesEnum.Products.ToString() + " " + inventory + " ON " + inventory + ".ProductID = " + inventoryMappings + ".ProductID" // NO-TRANSLATE
                    + " LEFT OUTER JOIN " + TableNamesEnum.ProductPictures.ToString() + " " + productPictures + " ON " + productPictures + ".ProductID = " + inventory + ".ProductID" // NO-TRANSLATE
                    + " LEFT OUTER JOIN " + TableNamesEnum.Pictures.ToString() + " " + pictures + " ON " + pictures + ".PictureID = " + productPictures + ".PictureID ";    // NO-TRANSLATE

            // Only the requested line items are kept; the IDs are inlined into an IN list rather
            // than bound as parameters.
            sql += SharedNonUIConstantsType.WHERE + orderLineItems + ".OrderLineItemID IN (" + strOrderLineItemIDs + ")";

            // SQL Server considers the NULL in MIN aggregate. Oracle doesn't. So, do it explicitly
            sql += " AND (" + productPictures + ".PictureID = (SELECT MIN(pp2.PictureID) FROM ProductPictures pp2 WHERE pp2.ProductID = " + inventory + ".ProductID) OR " + productPictures + ".PictureID IS NULL)";   // NO-TRANSLATE

            // Because of the picture condition above, a product with several pictures contributes
            // only the row with its smallest PictureID: pictures 12 and 15 leave one row, for 12.
            // A product with no pictures keeps its single NULL-picture row.
            return ExecuteSelectSQL(sql);
        }

        public bool MoveFolderItems(long fromFolderID, long? toFolderID)
        {
            string sql = string.Empty;
            DbParameter[] prms;
            // A null target means the folder's contents are deleted rather than moved.
            if (toFolderID != null)
            {
                sql += "UPDATE " + TableNamesEnum.FolderContents.ToString() + " SET FolderID = @p1 WHERE FolderID = @p2";    // NO-TRANSLATE
                prms = GetDbParameters(2);
                prms[0].Value = toFolderID;
                prms[1].Value = fromFolderID;
            }
            else
            {
                sql += "DELETE FROM " + TableNamesEnum.FolderContents.ToString() + " WHERE FolderID = @p1";    // NO-TRANSLATE
                prms = GetDbParameters(1);
                prms[0].Value = fromFolderID;
            }
            ExecuteSQL(sql, prms);
            // Returns true whenever ExecuteSQL returns, however many rows were affected.
            return true;
        }

        public void MarkObsoleteStatus(List<long> productIDsToUpdate, bool markObsolete)
        {
            // Product IDs are inlined into the IN list; only the obsolete flag is passed as a
            // parameter.
            string csvProductIDs = productIDsToUpdate.CollectionToCSV(false);
            string sql = "UPDATE " + TableNamesEnum.Products.ToString() + " SET IsObsolete = @p1 WHERE ProductID IN (" + csvProductIDs + ")";  // NO-TRANSLATE

            DbParameter[] prms = GetDbParameters(1);
            prms[0].Value = markObsolete;
            ExecuteSQL(sql, prms);
        }

        public void SetInventoryTrackingStatus(List<long> productIDsToUpdate, bool setTrackingOn)
        {
            // Same shape as MarkObsoleteStatus: one UPDATE over every listed product, with the
            // tracking flag as the only parameter.
            string csvProductIDs = productIDsToUpdate.CollectionToCSV(false);
            string sql = "UPDATE " + TableNamesEnum.Products.ToString() + " SET TrackInventory = @p1 WHERE ProductID IN (" + csvProductIDs + ")";  // NO-TRANSLATE

            DbParameter[] prms = GetDbParameters(1);
            prms[0].Value = setTrackingOn;
            ExecuteSQL(sql, prms);
        }

        public void UpdateArchivedStatusForListingTemplates(List<long> listOfListingTemplateIDs, bool toArchive)
        {
            // A null or empty list returns without touching the database, which also avoids
            // building an empty IN list.
            if (listOfListingTemplateIDs == null || listOfListingTemplateIDs.Count == 0)
            {
                return;
            }

            string csvListingTemplateIDs = listOfListingTemplateIDs.CollectionToCSV(false);
            string sql = "UPDATE " + TableNamesEnum.ListingTemplates.ToString() + " SET IsArchived = @p1 WHERE ListingTemplateID IN (" + csvListingTemplateIDs + ")";  // NO-TRANSLATE

            DbParameter[] prms = GetDbParameters(1);
            prms[0].Value = toArchive;
            ExecuteSQL(sql, prms);
        }

        public void UpdateArchivedStatusForListings(List<long> listOfListingIDs, bool toArchive)
        {
            // A null or empty list returns without touching the database.
            if (listOfListingIDs == null || listOfListingIDs.Count == 0)
            {
                return;
            }

            string csvListingIDs = listOfListingIDs.CollectionToCSV(false);
            string sql = "UPDATE " + TableNamesEnum.Listing.ToString() + " SET IsArchived = @p1 WHERE ListingID IN (" + csvListingIDs + ")";  // NO-TRANSLATE

            if (toArchive)
            {
                // When archiving, active listings are left untouched, so only listings with no
                // status or a non-active status get archived; unarchiving applies to every listed
                // ID.
                sql += " AND (ListingStatus IS NULL OR ListingStatus != '" + ListingStatusCodeType.Active.ToString() + "')";   // NO-TRANSLATE
            }

            DbParameter[] prms = GetDbParameters(1);
            prms[0].Value = toArchive;
            ExecuteSQL(sql, prms);
        }

        public void UpdateArchivedStatusForOrders(List<string> listOfOrderIDs, bool toArchive)
        {
            // Order IDs are strings, so they are inlined with the string form of CollectionToCSV.
            string csvOrderIDs = listOfOrderIDs.CollectionToCSV(true);
            string sql = "UPDATE " + TableNamesEnum.Orders.ToString() + " SET IsArchived = @p1 WHERE OrderID IN (" + csvOrderIDs + ")";  // NO-TRANSLATE

            DbParameter[] prms = GetDbParameters(1);
            prms[0].Value = toArchive;
            ExecuteSQL(sql, prms);
        }

        public DataTable GetAllUniqueBuyerEmails(DateTime dateLastSynced)
        {
            string sql = "SELECT DISTINCT t.BuyerEmailAddress, a.* FROM Transactions t LEFT OUTER JOIN Orders o ON o.OrderID = t.OrderID LEFT OUTER JOIN Addresses a ON a.AddressID = o.ShippingAddressID WHERE t.BuyerEmailAddress IS NOT NULL";
            DbParameter[] prms = null;

            // DateTime.MinValue means no previous sync, so every buyer email is returned; any
            // later date limits the result to orders created after it.
            if (dateLastSynced > DateTime.MinValue)
            {
                // DISTINCT covers the email plus all address columns, so one email shipped to two
                // different addresses yields two rows.
                sql += " AND o.CreatedTime > @p1";
                prms = GetDbParameters(1);
                prms[0].Value = dateLastSynced;
            }
            return ExecuteSelectSQL(sql, prms);
        }

        // CIS = Custom Identifier System
        public DataTable GetAllCISNamesAndValues()
        {
            // Sorted by name, then value, so all values of one identifier name come back together.
            string sql = "SELECT * FROM " + TableNamesEnum.CISNamesAndValues.ToString() + " ORDER BY CISName, CISValue";  // NO-TRANSLATE
            return ExecuteSelectSQL(sql);
        }

        public bool SaveCIS(string cisName, string cisValue)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.CISNamesAndValues.ToString() + " WHERE CISName = @p1 AND CISValue = @p2";   // NO-TRANSLATE
            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = cisName;
            parameters[1].Value = cisValue;
            DataTable dt = ExecuteSelectSQL(sql, parameters);
            // The name and value pair already exists, so nothing is written and the call still
            // reports success.
            if (dt != null && dt.Rows.Count > 0)
            {
                // No need to add. Return success
                return true;
            }

            // The new row is built on the empty result of the lookup, so it carries that table's
            // columns for SaveChanges.
            DataRow drNewCIS = dt.NewRow();
            drNewCIS["CISName"] = cisName;
            drNewCIS["CISValue"] = cisValue;

            dt.Rows.Add(drNewCIS);
            return SaveChanges(dt, TableNamesEnum.CISNamesAndValues.ToString(), "");
        }

        public DataTable GetAllCustomFields()
        {
            string sql = "SELECT * FROM " + TableNamesEnum.CustomFields.ToString() + " ORDER BY CFType, CFName";  // NO-TRANSLATE
            return ExecuteSelectSQL(sql, (DbParameter[])null);
        }

        public void RemoveCustomFieldFromAllGroups(string cfType, string cfName)
        {
            string sql = "DELETE FROM " + TableNamesEnum.CustomFieldGroups.ToString() + " WHERE CFType = @p1 AND CFName = @p2";   // NO-TRANSLATE
            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = cfType;
            parameters[1].Value = cfName;
            ExecuteSQL(sql, parameters);
        }

        public bool SaveCustomField(string cfName, CustomFieldTypeEnum cfType, string defaultValue, string cfOldName = null)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.CustomFields.ToString() + " WHERE CFType = @p1 AND CFName = @p2";   // NO-TRANSLATE
            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = cfType.ToString();
            // A non-blank cfOldName makes this a rename: the row is found under the old name and
            // given cfName below. For example, old "Colour" and new "Color" updates that row. If
            // no row exists under the old name, a new one is inserted as "Color".
            parameters[1].Value = string.IsNullOrWhiteSpace(cfOldName) ? cfName : cfOldName;
            DataTable dtCF = ExecuteSelectSQL(sql, parameters);

            DataRow nextCFRow;
            if (dtCF == null || dtCF.Rows.Count == 0)
            {
                nextCFRow = dtCF.NewRow();
                dtCF.Rows.Add(nextCFRow);
                nextCFRow["CFType"] = cfType;
                nextCFRow["CFName"] = cfName;
                nextCFRow["DateCreated"] = DateTime.UtcNow;
            }
            else
            {
                nextCFRow = dtCF.Rows[0];
            }

            // Set for both cases so a found row takes the new name when renaming.
            nextCFRow["CFName"] = cfName;
            SetFieldValue(nextCFRow, "DefaultValue", defaultValue);
            // A newly appended row is in the Added state, so only an existing row edited above
            // receives the update timestamp.
            if (nextCFRow.RowState == DataRowState.Modified)
            {
                // Update the last timestamp only if there has been some updates
                SetFieldValue(nextCFRow, "DateLastUpdated", (DateTime?)DateTime.UtcNow);
            }

            return SaveChanges(dtCF, TableNamesEnum.CustomFields.ToString(), "");
        }

        public DataTable GetAllCustomFieldsOfType(CustomFieldTypeEnum customFieldType)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.CustomFields.ToString() + " WHERE CFType = @p1 ORDER BY CFName";  // NO-TRANSLATE
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = customFieldType.ToString();
            return ExecuteSelectSQL(sql, parameters);
        }

        public DataTable GetCustomFieldDetails(CustomFieldTypeEnum customFieldType, string customFieldName)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.CustomFields.ToString() + " WHERE CFType = @p1 AND CFName = @p2";  // NO-TRANSLATE
            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = customFieldType.ToString();
            parameters[1].Value = customFieldName;
            return ExecuteSelectSQL(sql, parameters);
        }

        public int AddItemsToFolder(long folderID, List<string> contentIDs, ContentTypeEnum contentType)
        {
            List<long> invalidFolderIDs;
            // If GetAllChildrenFolders reports any IDs in its out list for this folder, nothing is
            // added and the method returns -1.
            GetAllChildrenFolders(out invalidFolderIDs, folderID, false);
            if (invalidFolderIDs != null && invalidFolderIDs.Count > 0)
            {
                return -1;
            }

            // The setting is stored as text; a blank or missing value counts as false.
            string allowMultipleFolders = GetSettingValue(SettingNameEnum.AllowMultipleFoldersForListings_Bool);
            bool bAllowMultipleFolders = false;
            if (!string.IsNullOrWhiteSpace(allowMultipleFolders))
            {
                bAllowMultipleFolders = Convert.ToBoolean(allowMultipleFolders);
            }
            if (bAllowMultipleFolders)
            {
                // With the setting on, the work goes to MoveItemsToFolder, which first clears each
                // item from every folder.
                return MoveItemsToFolder(folderID, contentIDs, contentType);
            }

            // A folder ID of 0 or less means remove the items from all folders; the return value
            // is then 0, not the number removed.
            if (folderID <= 0)
            {
                // User wanted to remove listing from the currently assigned folder.
                RemoveItemsFromAllFolders(contentIDs, contentType);
                return 0;
            }

            string sql = "SELECT * FROM " + TableNamesEnum.FolderContents.ToString() + " WHERE FolderID = @p1 AND ContentID = @p2 AND ContentType = @p3";    // NO-TRANSLATE
            int count = 0;
            // One lookup and one save per ID. Items already in this folder are skipped and do not
            // count, so the result is the number of rows actually inserted. A listed ID that
            // repeats is inserted once, then skipped.
            foreach (string listingID in contentIDs)
            {
                DbParameter[] prms = GetDbParameters(3);
                prms[0].Value = folderID;
                prms[1].Value = listingID;
                prms[2].Value = contentType.ToString();
                DataTable dt = ExecuteSelectSQL(sql, prms);
                if (dt == null)
                {
                    // A null table means the lookup failed; the loop stops and returns the count
                    // reached so far instead of trying the remaining IDs.
                    break;
                }
                if (dt.Rows.Count > 0)
                {
                    // This already listing is already there in "this" folder, skip it
                    continue;
                }

                // Insert new record
                DataRow dr = dt.NewRow();
                dr["FolderID"] = folderID;
                dr["ContentID"] = listingID;
                dr["ContentType"] = contentType.ToString();
                dt.Rows.Add(dr);
                if (SaveChanges(dt, TableNamesEnum.FolderContents.ToString(), ""))
                {
                    count++;
                }
            }
            return count;
        }

        private int MoveItemsToFolder(long folderID, List<string> contentIDs, ContentTypeEnum contentType)
        {
            // First, validate to see if any listings already exist in another folder
            RemoveItemsFromAllFolders(contentIDs, contentType);

            if (folderID <= 0)
            {
                // User wanted to remove listing from the currently assigned folder.
                return 0;
            }

            // Unlike AddItemsToFolder, this lookup ignores FolderID, so it finds the item in any
            // folder; after the clear above, that is mainly a row inserted earlier in this loop
            // for a repeated ID.
            string sql = "SELECT * FROM " + TableNamesEnum.FolderContents.ToString() + " WHERE ContentID = @p1 AND ContentType = @p2";    // NO-TRANSLATE
            int count = 0;
            foreach (string listingID in contentIDs)
            {
                DbParameter[] prms = GetDbParameters(2);
                prms[0].Value = listingID;
                prms[1].Value = contentType.ToString();
                DataTable dt = ExecuteSelectSQL(sql, prms);
                if (dt == null)
                {
                    // Stops at the first failed lookup and returns the count reached so far.
                    break;
                }
                if (dt.Rows.Count > 0)
                {
                    // This already listing is already there in "this" folder, skip it
                    continue;
                }

                // Insert new record
                DataRow dr = dt.NewRow();
                dr["FolderID"] = folderID;
                dr["ContentID"] = listingID;
                dr["ContentType"] = contentType.ToString();
                dt.Rows.Add(dr);
                if (SaveChanges(dt, TableNamesEnum.FolderContents.ToString(), ""))
                {
                    count++;
                }
            }
            return count;
        }

        public string GetFolderPath(long folderID, bool topDownFolderPath, string pathSeparator)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.Folders.ToString() + " WHERE FolderID = @p1";   // NO-TRANSLATE

            string fullPath = string.Empty;
            long nextFolderID = folderID;
            // Walks up the parent chain with one query per level and stops at a NULL parent, a
            // missing folder or an ID of 0 or less. For example, Shoes (parent Clothing, parent
            // NULL) with "/" gives "Clothing/Shoes" top-down and "Shoes/Clothing" bottom-up.
            while (nextFolderID > 0)
            {
                DbParameter[] prms = GetDbParameters(1);
                prms[0].Value = nextFolderID;
                DataTable dtNextFolder = ExecuteSelectSQL(sql, prms);
                if (dtNextFolder == null || dtNextFolder.Rows.Count == 0)
                {
                    break;
                }

                string currFolderTitle = Convert.ToString(dtNextFolder.Rows[0]["Title"]);
                if (string.IsNullOrWhiteSpace(fullPath))
                {
                    fullPath = currFolderTitle;
                }
                else
                {
                    // Top-down puts each ancestor in front, so the root ends up first; bottom-up
                    // appends, so the starting folder stays first.
                    if (topDownFolderPath)
                    {
                        fullPath = currFolderTitle + pathSeparator + fullPath;
                    }
                    else
                    {
                        fullPath = fullPath + pathSeparator + currFolderTitle;
                    }
                }

                nextFolderID = 0;
                if (dtNextFolder.Rows[0]["ParentFolderID"] != DBNull.Value)
                {
                    nextFolderID = Convert.ToInt64(dtNextFolder.Rows[0]["ParentFolderID"]);
                }
            }
            return fullPath;
        }

        public Dictionary<long, string> GetFolderPaths(List<long> folderIDs, bool topDownFolderPath, string pathSeparator)
        {
            Dictionary<long, string> folderIDToPath = new Dictionary<long, string>();
            string sql = "SELECT * FROM " + TableNamesEnum.Folders.ToString();   // NO-TRANSLATE
            // Loads the whole Folders table once and resolves every path in memory with
            // DataTable.Select, instead of one query per level as GetFolderPath does.
            DataTable dt = ExecuteSelectSQL(sql, (DbParameter[])null);
            foreach (long thisFolderID in folderIDs)
            {
                string fullPath = string.Empty;
                long nextFolderID = thisFolderID;
                while (nextFolderID > 0)
                {
                    // An ID with no matching folder ends the walk, so an unknown starting ID maps
                    // to an empty string.
                    DataRow[] drNexts = dt.Select("FolderID = " + nextFolderID.ToString());
                    if (drNexts == null || drNexts.Length == 0)
                    {
                        break;
                    }

                    string currFolderTitle = Convert.ToString(drNexts[0]["Title"]);
                    if (string.IsNullOrWhiteSpace(fullPath))
                    {
                        fullPath = currFolderTitle;
                    }
                    else
                    {
                        if (topDownFolderPath)
                        {
                            fullPath = currFolderTitle + pathSeparator + fullPath;
                        }
                        else
                        {
                            fullPath = fullPath + pathSeparator + currFolderTitle;
                        }
                    }

                    nextFolderID = 0;
                    if (drNexts[0]["ParentFolderID"] != DBNull.Value)
                    {
                        nextFolderID = Convert.ToInt64(drNexts[0]["ParentFolderID"]);
                    }
                }
                // Dictionary.Add throws if folderIDs contains the same ID twice, so callers must
                // pass distinct IDs.
                folderIDToPath.Add(thisFolderID, fullPath);
            }
            return folderIDToPath;
        }

        public int RemoveItemsFromFolder(long folderID, List<string> contentIDs, ContentTypeEnum contentType)
        {
            // Each ID is looked up in this specific folder; IDs not in it are skipped and do not
            // count.
            string sql = "SELECT * FROM " + TableNamesEnum.FolderContents.ToString() + " WHERE FolderID = @p1 AND ContentID = @p2 AND ContentType = @p3";    // NO-TRANSLATE
            int count = 0;
            foreach (string listingID in contentIDs)
            {
                DbParameter[] prms = GetDbParameters(3);
                prms[0].Value = folderID;
                prms[1].Value = listingID;
                prms[2].Value = contentType.ToString();
                DataTable dt = ExecuteSelectSQL(sql, prms);
                if (dt == null)
                {
                    break;
                }
                if (dt.Rows.Count == 0)
                {
                    // No record exists. So, continue
                    continue;
                }

                // Only the first matching row is marked for deletion; SaveChanges then issues the
                // DELETE, and each successful save adds one to the count.
                dt.Rows[0].Delete();
                if (SaveChanges(dt, TableNamesEnum.FolderContents.ToString(), ""))
                {
                    count++;
                }
            }
            return count;
        }

        public int RemoveItemsFromAllFolders(List<string> contentIDs, ContentTypeEnum contentType)
        {
            // Unlike RemoveItemsFromFolder, this uses a single DELETE across all folders, and the
            // return value is whatever ExecuteSQL reports for that statement.
            string strObjectIDs = contentIDs.CollectionToCSV(true);
            string sql = "DELETE FROM " + TableNamesEnum.FolderContents.ToString() + " WHERE ContentType = @p1 AND ContentID IN (" + strObjectIDs + ")";  // NO-TRANSLATE

            DbParameter[] prms = GetDbParameters(1);
            prms[0].Value = contentType.ToString();
            return ExecuteSQL(sql, prms);
        }

        public string GetShippingServiceDescription(string shippingServiceSelected)
        {
            string sql = "SELECT Description FROM " + TableNamesEnum.eBayShippingService.ToString() + " WHERE ShippingService = @p1";   // NO-TRANSLATE
            DbParameter[] prms = GetDbParameters(1);
            prms[0].Value = shippingServiceSelected;
            try
            {
                // Any failure, such as a null table or no matching row, is caught and becomes an
                // empty string; a non-string value yields null through the as cast.
                return ExecuteSelectSQL(sql, prms).Rows[0][0] as string;
            }
            catch (Exception) { }
            return string.Empty;
        }

        #region Twitter credentials

        /// <summary>
        /// Saves Twitter authentication data, in brief Access Token and Secret
        /// </summary>
        public bool SaveTwitterCredentials(string accountName, ITwitterCredentials twitterCredentials)
        {
            // Insert-or-update keyed on AccountName; only the access token and its secret are
            // written from the credentials.
            string sql = "SELECT * FROM " + TableNamesEnum.TwitterAccounts.ToString() + " WHERE AccountName = @p1";    // NO-TRANSLATE
            DbParameter[] prms = GetDbParameters(1);
            prms[0].Value = accountName;
            DataTable dt = ExecuteSelectSQL(sql, prms);
            // A null table means the lookup failed, so nothing is saved and false is returned.
            if (dt == null)
            {
                return false;
            }

            DataRow dr;
            if (dt.Rows.Count > 0)
            {
                dr = dt.Rows[0];
            }
            else
            {
                // The account name is set only on a new row; an existing row keeps its name and
                // just has its tokens replaced.
                dr = dt.NewRow();
                SetFieldValue(dr, "AccountName", accountName);
                dt.Rows.Add(dr);
            }
            SetFieldValue(dr, "AccessToken", twitterCredentials.AccessToken);
            SetFieldValue(dr, "AccessTokenSecret", twitterCredentials.AccessTokenSecret);
            return SaveChanges(dt, TableNamesEnum.TwitterAccounts.ToString(), "");
        }

        /// <summary>
        /// Loads all the twitter accounts in the alphabetical order of their names
        /// </summary>
        public DataTable GetAllTwitterAccounts()
        {
            string sql = "SELECT * FROM " + TableNamesEnum.TwitterAccounts.ToString() + " ORDER BY AccountName";   // NO-TRANSLATE
            return ExecuteSelectSQL(sql, (DbParameter[])null);
        }

        public bool IsListingTweeted(long listingID, string accountName)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.ListingsTweeted.ToString() + " WHERE ListingID = @p1 AND AccountName = @p2";   // NO-TRANSLATE
            DbParameter[] prms = GetDbParameters(2);
            prms[0].Value = listingID;
            prms[1].Value = accountName;
            DataTable dt = ExecuteSelectSQL(sql, prms);
            // A failed lookup is reported the same as not tweeted.
            if (dt == null || dt.Rows.Count == 0)
            {
                return false;
            }
            return true;
        }

        public bool SaveListingTweeted(long listingID, string accountName, string tweetID)
        {
            // Runs before the duplicate check, so the flag is updated even when the record already
            // exists or the lookup below fails.
            UpdateListingTweetedFlag(listingID, accountName);

            // First validate if the listing ID and account name combination already exists - that should be considered as duplicates
            string sql = "SELECT * FROM " + TableNamesEnum.ListingsTweeted.ToString() + " WHERE ListingID = @p1 AND AccountName = @p2";    // NO-TRANSLATE
            DbParameter[] prms = GetDbParameters(2);
            prms[0].Value = listingID;
            prms[1].Value = accountName;
            DataTable dt = ExecuteSelectSQL(sql, prms);
            if (dt == null)
            {
                return false;
            }

            // One record per listing and account pair; a repeat is treated as success without
            // inserting, and the existing TweetID is kept.
            if (dt.Rows.Count > 0)
            {
                // This listing is already tweeted - no need to add here again
                return true;
            }

            DataRow dr = dt.NewRow();
            dr["ListingID"] = listingID;
            dr["AccountName"] = accountName;
            // Stored in UTC, which GetNumOfTweetsSentInLastOneMonth relies on when comparing
            // against UtcNow.
            dr["DateTweeted"] = DateTime.UtcNow;
            dr["TweetID"] = tweetID;
            dt.Rows.Add(dr);
            return SaveChanges(dt, TableNamesEnum.ListingsTweeted.ToString(), "");
        }

        #endregion Twitter credentials

        public int GetNumOfTweetsSentInLastOneMonth()
        {
            // COUNT(*) already returns 0 for no rows; the window covers every account's tweets.
            string sql = "SELECT COALESCE(COUNT(*),0) FROM " + TableNamesEnum.ListingsTweeted.ToString() + " WHERE DateTweeted >= @p1";   // NO-TRANSLATE
            DbParameter[] prms = GetDbParameters(1);
            // A calendar month back from now in UTC. AddMonths clamps the day, so on 31 March the
            // window starts on the last day of February.
            prms[0].Value = DateTime.UtcNow.AddMonths(-1);
            return ExecuteCountSQL(sql, prms, true);
        }
    }
}
