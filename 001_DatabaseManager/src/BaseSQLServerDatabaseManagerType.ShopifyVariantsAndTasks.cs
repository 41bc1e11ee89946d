/*
 * Stores Shopify product variants, inventory locations and inventory levels, and eBay feed tasks
 * in SQL Server tables, using the shared helpers of this partial class. Deletes and link updates
 * run as parameterized statements, while saves read matching rows into a DataTable, edit an
 * existing row or append a new one, and write the table back with SaveChanges under its table
 * name. Deleting a product first reads its store id, then clears its child tables and the product
 * row, then unlinks any listings that pointed at it. Task queries pick rows by status strings
 * taken from FeedStatusEnum, and SaveTaskCollection merges incoming tasks into stored rows by
 * TaskId.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using DataObject;
using Common;
using Common.eBayRestApiModels;
using ShopifyShared;
using ShopifyShared.Model;

namespace DatabaseManager
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Naming style preferences do not apply to this abstract class provided by the parent class")]
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        #region Database

        /// <summary>
        /// Removes every variant whose SP_SysId equals the given internal product key. The table
        /// name comes from the enum member's ToString, so the member name must match the table
        /// name.
        /// </summary>
        public void DeleteAllShopifyProductVariants(long sysId)
        {
            string sql = "DELETE FROM " + TableNamesEnum.Shopify_ProductVariant.ToString() +
                " WHERE SP_SysId = @p1";

            // Here, as in every query in this file, parms[0] supplies @p1 and later slots supply
            // @p2 and onward in order.
            var parms = GetDbParameters(1);

            parms[0].Value = sysId;

            ExecuteSQL(sql, parms);
        }

        /// <summary>
        /// Removes variants by the ProductId column instead of SP_SysId.
        /// </summary>
        public void DeleteAllShopifyProductVariantsForProduct(long productId)
        {
            string sql = "DELETE FROM " + TableNamesEnum.Shopify_ProductVariant.ToString() +
                " WHERE ProductId = @p1";

            var parms = GetDbParameters(1);

            parms[0].Value = productId;

            ExecuteSQL(sql, parms);
        }

        /// <summary>
        /// Removes at most the one variant whose VariantId matches.
        /// </summary>
        public void DeleteShopifyProductVariant(long variantId)
        {
            string sql = "DELETE FROM " + TableNamesEnum.Shopify_ProductVariant.ToString() +
                " WHERE VariantId = @p1";

            var parms = GetDbParameters(1);

            parms[0].Value = variantId;

            ExecuteSQL(sql, parms);
        }
        #endregion

        /// <summary>
        /// Counts variant rows under the internal product key, giving 0 when there are none.
        /// </summary>
        public int GetCountOfVariantsForShopifyProductId(long sysId)
        {
            string sql = "SELECT COUNT(*) FROM "
               + TableNamesEnum.Shopify_ProductVariant.ToString() +
               " WHERE SP_SysId = @p1";

            var parms = GetDbParameters(1);

            parms[0].Value = sysId;

            return ExecuteCountSQL(sql, parms);
        }

        /// <summary>
        /// Upserts a location keyed by Id: a SELECT by Id decides between inserting a new row and
        /// updating the row already stored.
        /// </summary>
        public void SaveShopifyInventoryLocation(ShopifyInventoryLocation sil)
        {
            string sql = "SELECT * FROM "
                + TableNamesEnum.Shopify_InventoryLocations.ToString() + " WHERE " +
                "Id = @p1";

            var parms = GetDbParameters(1);

            parms[0].Value = sil.Id;

            var dt = ExecuteSelectSQL(sql, parms);

            bool addingNew = false;
            DataRow theRow;

            if (dt.Rows.Count == 0)
            {
                addingNew = true;
                theRow = dt.NewRow();
                // The key is written only on a new row, so an existing row keeps its key and only
                // the other columns change.
                SetFieldValue(theRow, "Id", sil.Id);
            }
            else
            {
                theRow = dt.Rows[0];
            }


			SetFieldValue(theRow, "Name", sil.Name);
			SetFieldValue(theRow, "Address1", sil.Address1);
			SetFieldValue(theRow, "Address2", sil.Address2);
			SetFieldValue(theRow, "City", sil.City);
			SetFieldValue(theRow, "Zip", sil.Zip);
            SetFieldValue(theRow, "Province", sil.Province);
			SetFieldValue(theRow, "Country", sil.Country);
			SetFieldValue(theRow, "Phone", sil.Phone);
			SetFieldValue(theRow, "Created_at", sil.Created_at);
			SetFieldValue(theRow, "Updated_at", sil.Updated_at);
			SetFieldValue(theRow, "Country_code", sil.Country_code);
			SetFieldValue(theRow, "Country_name", sil.Country_name);
			SetFieldValue(theRow, "Province_code", sil.Province_code);
			SetFieldValue(theRow, "Legacy", sil.Legacy);
			SetFieldValue(theRow, "Active", sil.Active);
			SetFieldValue(theRow, "Admin_graphql_api_id", sil.Admin_graphql_api_id);

			// Only a new row is appended, because a row that came from the SELECT already belongs
			// to dt and adding it again would throw.
			if (addingNew)
            {
                dt.Rows.Add(theRow);
            }
            SaveChanges(dt, TableNamesEnum.Shopify_InventoryLocations.ToString());

        }

        /// <summary>
        /// Upserts one level keyed by the pair InventoryItemId and LocationId, and returns the
        /// result of SaveChanges. Only Available is changed on an existing row.
        /// </summary>
        public bool SaveShopifyInventoryLevel(ShopifyInventoryLevel sil)
        {
            string sql = "SELECT * FROM "
                + TableNamesEnum.Shopify_InventoryLevels.ToString() + " WHERE " +
                "InventoryItemId = @p1 AND LocationId = @p2";

            var parms = GetDbParameters(2);

            parms[0].Value = sil.InventoryItemId;
            parms[1].Value = sil.LocationId;
            var dt = ExecuteSelectSQL(sql, parms);

            bool addingNew = false;
            DataRow theRow;

            if (dt.Rows.Count == 0)
            {
                addingNew = true;
                theRow = dt.NewRow();
                SetFieldValue(theRow, "InventoryItemId", sil.InventoryItemId);
                SetFieldValue(theRow, "LocationId", sil.LocationId);

            }
            else
            {
                theRow = dt.Rows[0];
            }


            SetFieldValue(theRow, "Available", sil.Available);

            if (addingNew)
            {
                dt.Rows.Add(theRow);
            }
            var toReturn = SaveChanges(dt, TableNamesEnum.Shopify_InventoryLevels.ToString());
            // A failed save is written to the console and still returned as false.
            if (toReturn == false)
            {
                Console.WriteLine("Debug...");
            }
            return toReturn;
        }
        /// <summary>
        /// Stores a Shopify product id on one listing row, the link that
        /// DeleteShopifyProductAndAllSubObjects later clears.
        /// </summary>
        public void UpdateShopifyIdForListingId(long listingID, long shopifyProductId)
        {
            string sql = "UPDATE " + TableNamesEnum.Listing.ToString()
                + " SET ShopifyId = @p1 WHERE ListingID = @p2";

            var parms = GetDbParameters(2);

            parms[0].Value = shopifyProductId;
            parms[1].Value = listingID;
            ExecuteSQL(sql, parms);
        }

        public void DeleteShopifyProductAndAllSubObjects(long sysId)
        {
            // The product id is read before anything is deleted, because the product row is gone
            // afterwards. If no row is found, or the product has no store id yet (one made from a
            // file), it stays 0, and the listing update then matches ShopifyId = 0.
            long shopifyProductId = 0;
            var dtProduct = GetShopifyProductBySysId(sysId);
            if (dtProduct != null && dtProduct.Rows.Count > 0 && dtProduct.Rows[0]["id"] != DBNull.Value)
            {
                shopifyProductId = Convert.ToInt64(dtProduct.Rows[0]["id"]);
            }

            // Child tables are emptied first, and the product row is deleted last.
            DeleteAllShopifyProductImages(sysId);
            DeleteAllShopifyProductMetafields(sysId);
            DeleteAllShopifyProductOptions(sysId);
            DeleteAllShopifyProductVariants(sysId);
            DeleteShopifyProduct(sysId);

            //update listings table
            string sql = "UPDATE " + TableNamesEnum.Listing.ToString()
                + " SET ShopifyId = null WHERE ShopifyId = @p1";

            // Every listing that holds this store id has its ShopifyId set back to null.
            var parms = GetDbParameters(1);
            parms[0].Value = shopifyProductId;
            ExecuteSQL(sql, parms);

        }

        /// <summary>
        /// Takes the Shopify product id, looks up the row and passes its SysId on. The local
        /// shopifyProductId actually holds that SysId, and it stays 0 when no row is found.
        /// </summary>
        public void DeleteShopifyProductAndAllSubObjectsByProductId(long id)
        {
            long shopifyProductId = 0;
            var dtProduct = GetShopifyProductByProductId(id);
            if (dtProduct != null && dtProduct.Rows.Count > 0)
            {
                shopifyProductId = Convert.ToInt64(dtProduct.Rows[0]["SysId"]);
            }
            DeleteShopifyProductAndAllSubObjects(shopifyProductId);
        }

        #region eBay Task Methods

        public DataTable GetAllTasks(string eBayUserId = null, string status = null, int maxItems = 100)
        {
            string sql = string.Format("SELECT {0} * FROM {1} WHERE 1=1 ", maxItems > 0 ? string.Format("TOP {0}", maxItems) : "",TableNamesEnum.Tasks);
            int i = 0;
            if (!string.IsNullOrWhiteSpace(eBayUserId))
            {
                i++;
                sql += string.Format("AND eBayUserId = @p{0} ", i);
            }

            if (!string.IsNullOrWhiteSpace(status))
            {
                i++;
                sql += string.Format("AND Status = @p{0}", i);
            }

            // i now equals the number of placeholders. The second pass fills the slots in the same
            // order, so with both filters @p1 holds the user and @p2 holds the status.
            DbParameter[] parameters = GetDbParameters(i);
            i = 0;

            if (!string.IsNullOrWhiteSpace(eBayUserId))
            {
                parameters[i].Value = eBayUserId;
                i++;
            }
            if (!string.IsNullOrWhiteSpace(status))
            {
                parameters[i].Value = status;
                i++;
            }

            sql += " ORDER BY CreationDate DESC";
            return ExecuteSelectSQL(sql, parameters);
        }

        public DataTable GetTaskById(string taskId)
        {
            string sql = string.Format("SELECT * FROM {0} WHERE taskId = @p1", TableNamesEnum.Tasks);
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = taskId;
            return ExecuteSelectSQL(sql, parameters);
        }

        /// <summary>
        /// Finds finished tasks, either Completed or CompletedWithErrors, that have no response
        /// file recorded yet, oldest completion first.
        /// </summary>
        public DataTable GetAllCompletedTasksWithoutResponseFile()
        {
            string sql = string.Format("SELECT * FROM {0} WHERE ", TableNamesEnum.Tasks)
             + "(Status = @p1 OR Status = @p2) AND FileName IS NULL ORDER BY CompletionDate";

            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = string.Format("{0}", FeedStatusEnum.Completed);
            parameters[1].Value = string.Format("{0}", FeedStatusEnum.CompletedWithErrors);

            return ExecuteSelectSQL(sql, parameters);
        }

        /// <summary>
        /// Finds finished tasks whose file is recorded but not yet processed.
        /// UpdateTaskFileProcessedStatus removes a task from this set.
        /// </summary>
        public DataTable GetAllUnprocessedCompletedTasksWithResponseFile()
        {
            string sql = string.Format("SELECT * FROM {0} WHERE ", TableNamesEnum.Tasks)
              + "(Status = @p1 OR Status = @p2) AND FileName IS NOT NULL AND FileProcessedOn IS NULL ORDER BY CompletionDate";
            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = string.Format("{0}", FeedStatusEnum.Completed);
            parameters[1].Value = string.Format("{0}", FeedStatusEnum.CompletedWithErrors);

            return ExecuteSelectSQL(sql, parameters);
        }

        /// <summary>
        /// True only when the query below returns at least one row.
        /// </summary>
        public bool IsAnyInCompleteTaskExist()
        {
            var inCompleteTaskRows = GetAllInCompleteTasks();
            return (inCompleteTaskRows != null && inCompleteTaskRows.Rows.Count > 0);
        }

        public DataTable GetAllInCompleteTasks()
        {
            // Only tasks created in the last three hours of UTC time count, so older tasks in an
            // open status are ignored.
            DateTime d = DateTime.UtcNow.AddHours(-3);

            string sql = string.Format("SELECT * FROM {0} WHERE ", TableNamesEnum.Tasks)
                         + "(Status = @p1 OR Status = @p2 OR Status = @p3 OR Status = @p4) AND CreationDate > @p5 ORDER BY CompletionDate";
            DbParameter[] parameters = GetDbParameters(5);
            parameters[0].Value = string.Format("{0}", FeedStatusEnum.Scheduled);
            parameters[1].Value = string.Format("{0}", FeedStatusEnum.InProcess);
            parameters[2].Value = string.Format("{0}", FeedStatusEnum.Acknowledged);
            parameters[3].Value = string.Format("{0}", FeedStatusEnum.PendingSubModel);
            parameters[4].Value = d;

            return ExecuteSelectSQL(sql, parameters);
        }

        /// <summary>
        /// Merges the given tasks into the rows stored for one user and saves them all with a
        /// single SaveChanges. A null or empty list returns before any database access.
        /// </summary>
        public void SaveTaskCollection(string eBayUserId, TaskCollection taskCollection)
        {
            if (taskCollection.Tasks == null || taskCollection.Tasks.Count == 0)
                return;

            // maxItems 0 drops the TOP clause, so every stored task of this user is available for
            // matching.
            DataTable dt = GetAllTasks(eBayUserId, null, 0);
            Dictionary<string, DataRow> taskIdToRowMap = new Dictionary<string, DataRow>();

            foreach (DataRow row in dt.Rows)
            {
                var taskId = (string)row["TaskId"];
                // Dictionary.Add throws if two stored rows share a TaskId. The cast above throws
                // if TaskId is null in the database.
                taskIdToRowMap.Add(taskId, row);
            }

            foreach (Task t in taskCollection.Tasks)
            {
                DataRow taskRow;

                if (taskIdToRowMap.ContainsKey(t.TaskId))
                {
                    taskRow = taskIdToRowMap[t.TaskId];
                }
                else
                {
                    // A new row is added to dt at once, so the field writes below apply to new and
                    // existing rows alike.
                    taskRow = dt.NewRow();
                    SetFieldValue(taskRow, "TaskId", t.TaskId);
                    dt.Rows.Add(taskRow);
                }

                // RoundtripKind keeps the UTC or offset kind from the text. Parse throws on a null
                // or unreadable CreationDate, while an empty CompletionDate is stored as null.
                var creationDate = DateTime.Parse(t.CreationDate, null, DateTimeStyles.RoundtripKind);
                DateTime? completionDate = null;

                if (!string.IsNullOrWhiteSpace(t.CompletionDate))
                {
                    completionDate = DateTime.Parse(t.CompletionDate, null, DateTimeStyles.RoundtripKind);
                }
                SetFieldValue(taskRow, "eBayUserId", eBayUserId);
                SetFieldValue(taskRow, "FeedType", t.FeedType);
                SetFieldValue(taskRow, "Status", t.Status);
                SetFieldValue(taskRow, "CreationDate", creationDate);
                SetFieldValue(taskRow, "CompletionDate", completionDate);

                SetFieldValue(taskRow, "FeedType", t.FeedType);
                SetFieldValue(taskRow, "SchemaVersion", t.SchemaVersion);

                if (t.UploadSummary != null)
                {
                    SetFieldValue(taskRow, "FailureCount", t.UploadSummary.FailureCount);
                    SetFieldValue(taskRow, "SuccessCount", t.UploadSummary.SuccessCount);
                }
                else
                {
                    // Without an upload summary both counts are set to null, so counts stored by
                    // an earlier save do not remain.
                    SetFieldValue(taskRow, "FailureCount", (int?)null);
                    SetFieldValue(taskRow, "SuccessCount", (int?)null);
                }
            }

            SaveChanges(dt, TableNamesEnum.Tasks.ToString());
        }

        /// <summary>
        /// Does nothing when the task id is unknown. Setting FileName moves a task out of the
        /// "without response file" query.
        /// </summary>
        public void UpdateFileNameForTask(string taskId, string fileName)
        {
            DataTable dt = GetTaskById(taskId);
            if (dt == null || dt.Rows.Count == 0)
                return;

            SetFieldValue(dt.Rows[0], "FileName", fileName);

            SaveChanges(dt, TableNamesEnum.Tasks.ToString());
        }

        public void UpdateTaskFileProcessedStatus(string taskId)
        {
            DataTable dt = GetTaskById(taskId);
            if (dt == null || dt.Rows.Count == 0)
                return;

            // The UTC timestamp marks the file as handled, so the task drops out of
            // GetAllUnprocessedCompletedTasksWithResponseFile.
            SetFieldValue(dt.Rows[0], "FileProcessedOn", DateTime.UtcNow);

            SaveChanges(dt, TableNamesEnum.Tasks.ToString());
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Keyed by DataTable reference, since DataTable does not override equality, and paired
        /// with the lock object declared next to it.
        /// </summary>
        private readonly Dictionary<DataTable, string> mapOfIdentityColumnNameByDataTable = new Dictionary<DataTable, string>();
        private readonly object _lockMapOfIdentityColumnNameByDataTable = new object();
        private readonly object createListingLock = new object();
        private readonly object saveProfilesLock = new object();
        private readonly object CheckQueueProcessorRoleLock = new object();
        private readonly object UpdateAccessTokenForSellerAccountLock = new object();

        #endregion

        #region Database Timeout

        /// <summary>
        /// The default command timeout is 60 seconds.
        /// </summary>
        private readonly int DEFAULT_COMMAND_TIMEOUT_IN_SECS = 60;

        #endregion
    }
}
