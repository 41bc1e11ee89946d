/*
 * Reads and writes the listing-related tables: storage locations, listing automation rules, best
 * offers, compatibilities, item specifics, listing rules, variations, variation pictures and
 * messages. Most methods build one SQL statement with @pN placeholders filled from a
 * GetDbParameters array and run it through ExecuteSelectSQL, ExecuteSQL or ExecuteCountSQL. The
 * save methods read, change and write back: they load the current rows into a DataTable, find or
 * create a row per input entry, copy fields with SetFieldValue, and pass the whole table to
 * SaveChanges under the target table name. The savers for item specifics, variation pictures and
 * variations add a marker column, clear it on each row the input still covers, and drop it with
 * RemoveDeletedColumnFromTable before saving. Listing rules act as a queue: SaveListingRule writes
 * a row with no ExecutionTime, GetAllListingRulesPendingExecution reads such rows, and
 * DeleteUnExecutedListingRule removes only those.
 */
#region "Imports"

using System;

using System.Data;

using System.Data.Common;

using System.Data.OleDb;

using System.Collections;


using System.Collections.Generic;



using System.Linq.Expressions;

using System.Collections.ObjectModel;

using System.Text;

using Common;

using Common.DataObject;

using eBayAPIManager.ebaySvc;

using DataObject;


using GlobalData;





#endregion

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        #region "Storage Location"

        /// <summary>
        /// Counts Listing rows first and returns true as soon as one uses the location, so
        /// ListingTemplates is queried only when no listing does. For example, 0 listings and 2
        /// templates gives true after the second count, and 0 and 0 gives false.
        /// </summary>
        public Boolean IsStorageLocationInUseByAnyListingOrListingTemplate(long storageLocationID)
        {
            string query = "SELECT COUNT(*) FROM " + TableNamesEnum.Listing.ToString() + " WHERE StorageLocationID = @p1";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = storageLocationID;
            int totalListings = 0;
            totalListings = this.ExecuteCountSQL(query, parameters, true);
            if (totalListings > 0)
            {
                return true;
            }
            query = "SELECT COUNT(*) FROM " + TableNamesEnum.ListingTemplates.ToString() + " WHERE StorageLocationID = @p1";
            parameters = this.GetDbParameters(1);
            parameters[0].Value = storageLocationID;
            totalListings = this.ExecuteCountSQL(query, parameters, true);
            if (totalListings > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Makes no in-use check of its own. Returns true when at least one StorageLocations row
        /// with this LocationID was deleted, and false when the ID matched nothing.
        /// </summary>
        public Boolean DeleteStorageLocation(long storageLocationID)
        {
            string query = "DELETE FROM " + TableNamesEnum.StorageLocations + " WHERE LocationID = @p1";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = storageLocationID;
            long rowsAffected = this.ExecuteSQL(query, parameters, true);

            return (rowsAffected > 0);
        }

        #endregion

        #region "Listing Automation Rules"

        public DataTable GetListingAutomationRuleByID(long ruleID)
        {
            // An unknown ID yields an empty table rather than null or an exception, as far as this
            // method goes.
            string query = "SELECT * FROM " + TableNamesEnum.ListingAutomationRules + " WHERE RuleID = @p1";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = ruleID;

            return ExecuteSelectSQL(query, parameters);
        }
        

        /// <summary>
        /// By default the filter binds false to IsDisabled, so only enabled rules come back.
        /// Passing false omits the WHERE clause and leaves parameters null. Both forms sort by
        /// RuleName.
        /// </summary>
        public DataTable GetAllListingAutomationRules(Boolean excludeDisabledRules=true)
        {
            string query = "SELECT * FROM " + TableNamesEnum.ListingAutomationRules.ToString();
            if (excludeDisabledRules)
            {
                query += " WHERE IsDisabled = @p1";
            }
            query += " ORDER BY RuleName";

            DbParameter[] parameters = null;
            if (excludeDisabledRules)
            {
                parameters = GetDbParameters(1);
                parameters[0].Value = false;
            }

            return ExecuteSelectSQL(query, parameters);
        }
        
        
        /// <summary>
        /// A toDisable of true disables the rule and false re-enables it. Returns the affected row
        /// count from ExecuteSQL, which is 0 when no rule has this ID.
        /// </summary>
        public int DisableListingAutomationRule(long ruleID, Boolean toDisable)
        {
            string query = "UPDATE " + TableNamesEnum.ListingAutomationRules.ToString() + " SET IsDisabled = @p1 WHERE RuleID = @p2";
            DbParameter[] parameters = this.GetDbParameters(2);
            parameters[0].Value = toDisable;
            parameters[1].Value = ruleID;
            return this.ExecuteSQL(query, parameters, true);
        }

        #endregion

        #region "Best Offers"

        /// <summary>
        /// Handles two response shapes. With a non-blank item ID, the flat BestOfferArray is saved
        /// under that ID. With a blank ID, each entry of ItemBestOffersArray is saved under its own
        /// item's ID, and entries with no item or a blank ItemID are skipped. The timing is written
        /// to mySqlResponse whether or not an exception occurs.
        /// </summary>
        public Boolean SaveBestOffers(out MySqlResponseType mySqlResponse, string eBayItemID, GetBestOffersResponseType getBestOffersResponse)
        {
            Boolean retValue = true;
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = Common.DataObject.EntityNameEnum.Listing;
            mySqlResponse.PerformanceDataObject.AddInput("ItemID", eBayItemID);
            // Null-safe access is used because this input is logged before the shape is known. In
            // the grouped shape the flat array can be absent, and 0 is logged.
            mySqlResponse.PerformanceDataObject.AddInput("Number of Offers to save", (getBestOffersResponse.BestOfferArray?.Length ?? 0).ToString());
            DateTime startTime = DateTime.UtcNow;
            Int32 totalOffers = 0;
            // Ends as the price of the last Accepted offer in array order, or 0 if none was
            // accepted. For example, offers [Pending 10, Accepted 12, Declined 9] give totalOffers
            // 3 and highBidValue 12.
            Double highBidValue = 0;
            try
            {
                if (!String.IsNullOrWhiteSpace(eBayItemID))
                {
                    totalOffers = getBestOffersResponse.BestOfferArray.Length;
                    foreach(BestOfferType bestOfferType in getBestOffersResponse.BestOfferArray)
                    {
                        if (bestOfferType.Status == BestOfferStatusCodeType.Accepted)
                        {
                            highBidValue = bestOfferType.Price.Value;
                        }
                        // A failed save stops this loop, so offers after it are not written and
                        // false is what the method returns.
                        retValue = this.SaveBestOffers(eBayItemID, bestOfferType);
                        if (!retValue)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    if (getBestOffersResponse.ItemBestOffersArray != null)
                    {
                        if (getBestOffersResponse.ItemBestOffersArray.ItemBestOffers != null)
                        {
                            foreach(ItemBestOffersType itemBestOffersType in getBestOffersResponse.ItemBestOffersArray.ItemBestOffers)
                            {
                                if ((itemBestOffersType.Item != null) && (!String.IsNullOrWhiteSpace(itemBestOffersType.Item.ItemID)))
                                {
                                    totalOffers = itemBestOffersType.BestOfferArray.Length;
                                    // Reset per item so that an accepted price from the previous
                                    // item is not carried into this item's count update.
                                    highBidValue = 0;
                                    foreach (BestOfferType bestOfferType0 in itemBestOffersType.BestOfferArray)
                                    {
                                        if (bestOfferType0.Status == BestOfferStatusCodeType.Accepted)
                                        {
                                            highBidValue = bestOfferType0.Price.Value;
                                        }
                                        retValue = this.SaveBestOffers(itemBestOffersType.Item.ItemID, bestOfferType0);
                                        if (!retValue)
                                        {
                                            // This leaves only the current item's loop. The count
                                            // update below and the later items still run, and a
                                            // later successful save sets retValue back to true.
                                            break;
                                        }
                                    }
                                    // Each item of the grouped response gets its own count and
                                    // accepted price.
                                    UpdateListingBestOfferCount(itemBestOffersType.Item.ItemID, totalOffers, highBidValue);
                                }
                            }
                        }
                    }
                }
                // In the flat shape the listing gets the full array length as its count, even when
                // a save failed partway. The grouped shape never reaches this call, because its
                // item ID is blank and its updates happen per item above.
                if (!String.IsNullOrWhiteSpace(eBayItemID))
                {
                    UpdateListingBestOfferCount(eBayItemID, totalOffers, highBidValue);
                }
            }
            catch (Exception ex)
            {
                // The exception is passed to HandleException and not rethrown. The method then
                // returns retValue as it last stood.
                this.HandleException(ex);
            }
            finally
            {
                // Placed in finally so the elapsed milliseconds are recorded on both success and
                // failure.
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = DateTime.UtcNow.Subtract(startTime).TotalMilliseconds;
            }

            return retValue;
        }

        /// <summary>
        /// Inserts or updates one ListingBestOffers row keyed by BestOfferID: it reuses the stored
        /// row if one exists, otherwise creates a new row, and then overwrites every field. Returns
        /// the SaveChanges result.
        /// </summary>
        private Boolean SaveBestOffers(string eBayItemID, BestOfferType bestOffer)
        {
            string query = "SELECT * FROM " + TableNamesEnum.ListingBestOffers.ToString() + " WHERE BestOfferID = @p1";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = bestOffer.BestOfferID;

            DataTable dataTable = this.ExecuteSelectSQL(query, parameters);
            dataTable.TableName = TableNamesEnum.ListingBestOffers.ToString();
            DataRow dataRow;
            bool addRow = false;

            if ((dataTable != null) && (dataTable.Rows.Count > 0))
            {
                dataRow = dataTable.Rows[0];
            }
            else
            {
                dataRow = dataTable.NewRow();
                addRow = true;
            }

            SetFieldValue(dataRow, "BestOfferID", bestOffer.BestOfferID);
            SetFieldValue(dataRow, "eBayItemID", eBayItemID);
            // The Specified flags of these XML-serialized service types tell whether the response
            // carried the element. When a flag is false, the value field holds only its type
            // default, so null is stored instead. A resave therefore clears a value the newer
            // response omits.
            SetFieldValue(dataRow, "ExpirationTime", bestOffer.ExpirationTimeSpecified ? bestOffer.ExpirationTime : (DateTime?)null);
            SetFieldValue(dataRow, "BuyerUserID", bestOffer.Buyer?.UserID);
            SetFieldValue(dataRow, "Price", bestOffer.Price == null ? (double?)null : bestOffer.Price.Value);
            // Status is stored as the enum name, such as "Pending". GetAllBestOffersAsSpecified
            // compares against this same string form.
            SetFieldValue(dataRow, "Status", bestOffer.StatusSpecified ? bestOffer.Status.ToString() : null);
            SetFieldValue(dataRow, "Quantity", bestOffer.QuantitySpecified ? bestOffer.Quantity : (Int32?)null);
            SetFieldValue(dataRow, "BuyerMessage", bestOffer.BuyerMessage);
            SetFieldValue(dataRow, "BestOfferCodeType", bestOffer.BestOfferCodeTypeSpecified ? bestOffer.BestOfferCodeType.ToString() : null);

            if (addRow)
            {
                dataTable.Rows.Add(dataRow);
            }
            bool retValue = this.SaveChanges(dataTable, TableNamesEnum.ListingBestOffers.ToString());

            return retValue;
        }

        /// <summary>
        /// Combines the set filters with AND. With the defaults it returns unexpired Pending offers
        /// for all items, ordered by ExpirationTime. A status of null or All drops the status
        /// filter.
        /// </summary>
        public DataTable GetAllBestOffersAsSpecified(Boolean includeExpired = false, BestOfferStatusCodeType? bestOfferStatus = BestOfferStatusCodeType.Pending, String itemId = null, float? bestOfferStartPrice = null, float? bestOfferEndPrice = null, DateTime? bestOfferExpirationTimeStart = null, DateTime? bestOfferExpirationTimeEnd = null)
        {
            string query = "SELECT * FROM " + TableNamesEnum.ListingBestOffers;

            List<string> whereClauses = new List<string>();
            int dbParameterIndex = 0;

            if (!includeExpired)
            {
                // The pre-increment numbers placeholders from @p1 in the order clauses are added.
                // The second block must test the same conditions in the same order so that each
                // value lands on its placeholder. For example, includeExpired false, Pending and
                // item "123" give "@p1" for ExpirationTime, "@p2" for Status and "@p3" for
                // eBayItemID.
                whereClauses.Add("ExpirationTime > @p" + ++dbParameterIndex);
            }

            if ((bestOfferStatus != null) && (bestOfferStatus != BestOfferStatusCodeType.All))
            {
                whereClauses.Add("Status = @p" + ++dbParameterIndex);
            }

            if (!string.IsNullOrWhiteSpace(itemId))
            {
                whereClauses.Add("eBayItemID = @p" + ++dbParameterIndex);
            }

            if (bestOfferStartPrice != null)
            {
                whereClauses.Add("Price >= @p" + ++dbParameterIndex);
            }

            if (bestOfferEndPrice != null)
            {
                whereClauses.Add("Price <= @p" + ++dbParameterIndex);
            }

            if (bestOfferExpirationTimeStart != null)
            {
                whereClauses.Add("ExpirationTime >= @p" + ++dbParameterIndex);
            }

            if (bestOfferExpirationTimeEnd != null)
            {
                whereClauses.Add("ExpirationTime <= @p" + ++dbParameterIndex);
            }

            // Joins the clauses with AND, for example "WHERE ExpirationTime > @p1 AND Status =
            // @p2".
            if (whereClauses.Count > 0)
            {
                query += " WHERE ";
                Boolean firstClause = true;
                foreach(string whereClause in whereClauses)
                {
                    if (!firstClause)
                    {
                        query += " AND ";
                    }
                    query += whereClause;
                    if (firstClause)
                    {
                        firstClause = false;
                    }
                }
            }

            query += " ORDER BY ExpirationTime";

            DbParameter[] parameters = null;

            // The array gets one slot per clause. The index restarts at 0 because the array is
            // zero-based while the placeholders start at 1, so parameters[0] fills @p1.
            if (whereClauses.Count > 0)
            {
                dbParameterIndex = 0;
                parameters = GetDbParameters(whereClauses.Count);
                if (!includeExpired)
                {
                    // Offers whose ExpirationTime is at or before the current UTC moment are
                    // excluded.
                    parameters[dbParameterIndex++].Value = DateTime.UtcNow;
                }

                if ((bestOfferStatus != null) && (bestOfferStatus != BestOfferStatusCodeType.All))
                {
                    // Binds the enum name, so Pending is compared as the text "Pending", matching
                    // how the private SaveBestOffers writes Status.
                    parameters[dbParameterIndex++].Value = bestOfferStatus.ToString();
                }

                if (!string.IsNullOrWhiteSpace(itemId))
                {
                    parameters[dbParameterIndex++].Value = itemId;
                }

                if (bestOfferStartPrice != null)
                {
                    parameters[dbParameterIndex++].Value = bestOfferStartPrice;
                }

                if (bestOfferEndPrice != null)
                {
                    parameters[dbParameterIndex++].Value = bestOfferEndPrice;
                }

                if (bestOfferExpirationTimeStart != null)
                {
                    parameters[dbParameterIndex++].Value = bestOfferExpirationTimeStart.Value;
                }

                if (bestOfferExpirationTimeEnd != null)
                {
                    parameters[dbParameterIndex++].Value = bestOfferExpirationTimeEnd.Value;
                }
            }

            DataTable dataTable = ExecuteSelectSQL(query, parameters);
            dataTable.TableName = TableNamesEnum.ListingBestOffers.ToString();

            return dataTable;
        }

        /// <summary>
        /// Returns the rows whose BestOfferID matches, or an empty table for an unknown ID, with
        /// TableName set to ListingBestOffers.
        /// </summary>
        public DataTable GetBestOfferByID(string bestOfferID)
        {
            string query = "SELECT * FROM " + TableNamesEnum.ListingBestOffers.ToString() + " WHERE BestOfferID = @p1";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = bestOfferID;

            DataTable dataTable = this.ExecuteSelectSQL(query, parameters);
            dataTable.TableName = TableNamesEnum.ListingBestOffers.ToString();

            return dataTable;
        }

        /// <summary>
        /// Unlike the defaults of GetAllBestOffersAsSpecified, this returns expired offers and
        /// offers of every status for the item, soonest expiration first.
        /// </summary>
        public DataTable GetAllBestOffersForeBayItemID(string eBayItemID)
        {
            string query = "SELECT * FROM " + TableNamesEnum.ListingBestOffers.ToString() + " WHERE eBayItemID = @p1 ORDER BY ExpirationTime";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = eBayItemID;

            DataTable dataTable = this.ExecuteSelectSQL(query, parameters);
            dataTable.TableName = TableNamesEnum.ListingBestOffers.ToString();

            return dataTable;
        }

        #endregion

        #region "ListingCompatibilities"
        //
        // Function: GetListingTemplateCompatibilitiesByListingTemplateID
        //
        public DataTable GetListingTemplateCompatibilitiesByListingTemplateID(long listingTemplateID)
        {
            // Rows are ordered by CompatibilityID, so repeated reads list the template's
            // compatibilities in the same order.
            string query = "SELECT * FROM " + TableNamesEnum.ListingTemplateCompatibilities.ToString() + " WHERE ListingTemplateID = @p1 ORDER BY CompatibilityID";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = listingTemplateID;

            return ExecuteSelectSQL(query, parameters);
        }


        //
        // Function: GetListingCompatibilitiesByListingID
        //
        public DataTable GetListingCompatibilitiesByListingID(long listingID)
        {
            // Same shape as the template version, but reads ListingCompatibilities keyed by
            // ListingID.
            string query = "SELECT * FROM " + TableNamesEnum.ListingCompatibilities.ToString() + " WHERE ListingID = @p1 ORDER BY CompatibilityID";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = listingID;

            return ExecuteSelectSQL(query, parameters);
        }

        #endregion

        #region "EBayListingItemSpecifics"

        //
        // Function: SaveListingsItemSpecifics
        //
        private Boolean SaveListingsItemSpecifics(long listingID, List<EBayListingItemSpecificsDOType> listingItemSpecifics)
        {
            // Synchronizes the stored item specifics of one listing with the given list. Each
            // entry reuses the row with the same Name and Value, or creates one. An entry with a
            // blank value leaves a matching row untouched and, when nothing matches, adds no row.
            // Returns false when SaveChanges throws.
            Boolean retValue = true;

            string query = "SELECT * FROM " + TableNamesEnum.ListingItemSpecifics.ToString() + " WHERE ListingID = @p1";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = listingID;

            DataTable dataTable = this.ExecuteSelectSQL(query, parameters);
            // Setup primary key
            DataColumn[] primaryKeyColumns = new DataColumn[2];
            primaryKeyColumns[0] = dataTable.Columns["Name"];
            primaryKeyColumns[1] = dataTable.Columns["Value"];
            // Setting PrimaryKey makes the table enforce unique Name and Value pairs, and fails if
            // the loaded rows already share a pair. Because the Select lookup below finds an
            // earlier added row first, a repeated pair in the input reuses that row instead of
            // breaking the constraint.
            dataTable.PrimaryKey = primaryKeyColumns;
            DataColumn deleteColumn;
            deleteColumn = AddDeletedColumnToTable(dataTable);


            foreach (EBayListingItemSpecificsDOType listingItemSpecific in listingItemSpecifics)
            {
                DataRow dataRow;
                bool addRow = false;

                // ISBN cannot contain dashes. Remove them
                if (listingItemSpecific.Name.ToLower() == "isbn")
                {
                    // The dashless value is written back into the caller's object. Because the
                    // name test is case-insensitive, "ISBN" and "Isbn" both qualify.
                    listingItemSpecific.Value = listingItemSpecific.Value.Replace("-", "");
                }

                // Quotes are doubled because DataTable.Select takes single-quoted string literals;
                // a value O'Neil is written as 'O''Neil'. The lookup uses the value as stored,
                // with any ISBN dashes removed.
                DataRow[] matchRow = dataTable.Select(string.Format("Name = '{0}' AND Value = '{1}'", listingItemSpecific.Name.Replace("'", "''"), listingItemSpecific.Value.Replace("'", "''")));
                if (matchRow.Length > 0)
                {
                    dataRow = matchRow[0];
                }
                else
                {
                    dataRow = dataTable.NewRow();
                    addRow = true;
                }
                // The marker is cleared on every matched or new row. Rows no entry reaches keep
                // the marker value AddDeletedColumnToTable gave them when the column goes to
                // RemoveDeletedColumnFromTable.
                dataRow[deleteColumn] = false;
                if (!addRow && dataRow.RowState != DataRowState.Added)
                {
                    // The marker change is committed at once, so flagging a row as kept does not
                    // count as a modification by itself. Only the field assignments below can
                    // leave the row changed. A row added earlier in this loop keeps its insert.
                    dataRow.AcceptChanges();
                }

                // With a blank value, a matched row keeps its stored fields, and a new row is
                // discarded because it is never added to the table.
                if (!string.IsNullOrWhiteSpace(listingItemSpecific.Value))
                {
                    this.SetFieldValue(dataRow, "ListingID", listingID);
                    this.SetFieldValue(dataRow, "Name", listingItemSpecific.Name);
                    this.SetFieldValue(dataRow, "Value", listingItemSpecific.Value);
                    this.SetFieldValue(dataRow, "Source", listingItemSpecific.Source);
                    // A null IsUsedByVariations is stored as false.
                    this.SetFieldValue(dataRow, "IsUsedByVariations", listingItemSpecific.IsUsedByVariations.GetValueOrDefault());

                    if (addRow)
                    {
                        dataTable.Rows.Add(dataRow);
                    }
                }
            }

            // The marker column is removed before SaveChanges, so it never reaches the database
            // table.
            RemoveDeletedColumnFromTable(dataTable, deleteColumn);

            // If SaveChanges throws, the exception is logged and the save reported as failed.
            try
            {
                retValue = this.SaveChanges(dataTable, TableNamesEnum.ListingItemSpecifics.ToString());
            }
            catch (Exception e)
            {
                LogManagerType.LogException(LogManager, e);
                retValue = false;
            }
            return retValue;
        }

        //
        // Function: GetListingTemplateItemSpecifics
        //
        public DataTable GetListingTemplateItemSpecifics(long listingTemplateID)
        {
            // Rows are returned in no guaranteed order, because the query has no ORDER BY.
            string query = "SELECT * FROM " + TableNamesEnum.ListingTemplateItemSpecifics.ToString() + " WHERE ListingTemplateID = @p1";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = listingTemplateID;

            return ExecuteSelectSQL(query, parameters);
        }


        //
        // Function: GetListingItemSpecifics
        //
        public DataTable GetListingItemSpecifics(long listingID)
        {
            // Reads the same table that SaveListingsItemSpecifics writes, unordered.
            string query = "SELECT * FROM " + TableNamesEnum.ListingItemSpecifics.ToString() + " WHERE ListingID = @p1";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = listingID;

            return ExecuteSelectSQL(query, parameters);
        }
        #endregion


        #region "Listing Automation Rules & Listings"

        //
        // Function: GetListingTemplatesWithAutoListRuleByListingTemplateID
        //
        public DataTable GetListingTemplatesWithAutoListRuleByListingTemplateID(long listingTemplateID)
        {
            // Returns rows from ListingTemplatesWithAutoListRule for the template, or an empty
            // table when it has none.
            string query = "SELECT * FROM " + TableNamesEnum.ListingTemplatesWithAutoListRule.ToString() + " WHERE ListingTemplateID = @p1";

            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = listingTemplateID;

            return ExecuteSelectSQL(query, parameters);
        }


        //
        // Function: GetListingRuleByListingID
        //
        public DataTable GetListingRuleByListingID(long listingID)
        {
            // SaveListingRule updates the first row it finds for a listing instead of adding
            // another, so a listing normally has one row here.
            string query = "SELECT * FROM " + TableNamesEnum.ListingRules.ToString() + " WHERE ListingID = @p1";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = listingID;

            return ExecuteSelectSQL(query, parameters);
        }


        //
        // Function: SaveListingRule
        //
        public Boolean SaveListingRule(long listingID, long ruleID)
        {
            // Assigns a rule to a listing by reusing the first existing row, or a new one.
            // ExecutionTime is cleared to null, and eBayItemID and ExecutionStatus to empty, so
            // even a reassigned rule becomes pending again. It is then returned by
            // GetAllListingRulesPendingExecution and removable by DeleteUnExecutedListingRule.
            string query = "SELECT * FROM " + TableNamesEnum.ListingRules.ToString() + " WHERE ListingID = @p1";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = listingID;

            DataTable dataTable = this.ExecuteSelectSQL(query, parameters);
            DataRow dataRow;
            bool addRow = false;

            if ((dataTable != null) && (dataTable.Rows.Count > 0))
            {
                dataRow = dataTable.Rows[0];
            }
            else
            {
                dataRow = dataTable.NewRow();
                addRow = true;
            }
            if (!addRow)
            {
                dataRow.AcceptChanges();
            }

            this.SetFieldValue(dataRow, "ListingID", listingID);
            this.SetFieldValue(dataRow, "RuleID", ruleID);
            this.SetFieldValue(dataRow, "ExecutionTime", (DateTime?)null);
            this.SetFieldValue(dataRow, "eBayItemID", string.Empty);
            this.SetFieldValue(dataRow, "ExecutionStatus", string.Empty);

            if (addRow)
            {
                dataTable.Rows.Add(dataRow);
            }
            bool retValue = this.SaveChanges(dataTable, TableNamesEnum.ListingRules.ToString());

            return retValue;
        }

        //
        // Function: DeleteUnExecutedListingRule
        //
        public void DeleteUnExecutedListingRule(long listingID)
        {
            // SQL Server accepts DELETE without FROM. Only rows with a null ExecutionTime are
            // deleted, so rules that have already run keep their ExecutionTime and status.
            string query = "DELETE " + TableNamesEnum.ListingRules.ToString() + " WHERE ListingID = @p1 AND ExecutionTime IS NULL";

            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = listingID;

            ExecuteSQL(query, parameters, true);
        }

        //
        // Function: GetAllListingRulesPendingExecution
        //
        public DataTable GetAllListingRulesPendingExecution()
        {
            // Returns all pending rows for every listing, in no particular order.
            string query = "SELECT * FROM " + TableNamesEnum.ListingRules.ToString() + " WHERE ExecutionTime IS NULL";
            return ExecuteSelectSQL(query);
        }


        //
        // Function: DeleteRuleFromSelectedListings
        //
        public int DeleteRuleFromSelectedListings(Collection<long> listingIDs)
        {
            // The IDs are longs, joined by CollectionToCSV with a comma separator and placed in
            // the IN list directly, with no parameters. Returns the number of rows deleted,
            // executed and pending alike.
            string listingIDCSVList = UtilsType.CollectionToCSV<long>((ICollection<long>)listingIDs, false, ",");
            string query = "DELETE " + TableNamesEnum.ListingRules.ToString() + " WHERE ListingID IN (" + listingIDCSVList + ")";
            return ExecuteSQL(query, null, true);
        }
        #endregion

        #region "ListingVariations"
        //
        // Function: GetListingTemplateVariationPictures
        //
        public DataTable GetListingTemplateVariationPictures(long listingTemplateID)
        {
            // The comma join with the WHERE condition acts as an inner join. Only
            // variation-picture rows whose PictureID exists in Pictures are returned, each with
            // the picture's columns alongside.
            string query = "SELECT * FROM " + TableNamesEnum.ListingTemplateVariationPictures.ToString() + " v," + TableNamesEnum.Pictures.ToString() + " p WHERE p.PictureID = v.PictureID AND v.ListingTemplateID = @p1";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = listingTemplateID;

            return ExecuteSelectSQL(query, parameters);
        }


        //
        // Function: GetListingVariationPictures
        //
        public DataTable GetListingVariationPictures(long listingID)
        {
            // Same join as the template version, keyed by ListingID.
            string query = "SELECT * FROM " + TableNamesEnum.ListingVariationPictures.ToString() + " v," + TableNamesEnum.Pictures.ToString() + " p WHERE p.PictureID = v.PictureID AND v.ListingID = @p1";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = listingID;

            return ExecuteSelectSQL(query, parameters);
        }

        //
        // Function: SaveListingsVariationsPicturesAsync
        //
        public Boolean SaveListingsVariationsPicturesAsync(long listingID, List<ListingVariationPicturesDOType> listingVariationsPictures)
        {
            // Synchronizes the variation-picture links of a listing. An entry whose URL equals a
            // loaded row's UploadedPath or eBayUploadedPath only marks that row as kept. Otherwise
            // the picture is inserted and its link is found or created. If an inserted picture's
            // ID is 0 or less, the method stops and returns false without calling SaveChanges.
            Boolean retValue = true;
            // The join with Pictures loads UploadedPath and eBayUploadedPath alongside each link;
            // the URL match below needs these columns.
            string query = "Select * from ListingVariationPictures lvp INNER JOIN Pictures p ON p.PictureID = lvp.PictureID where lvp.ListingID = @p1";

            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = listingID;

            DataTable dataTable = this.ExecuteSelectSQL(query, parameters);
            // Setup primary key
            DataColumn[] primaryKeyColumns = new DataColumn[2];
            primaryKeyColumns[0] = dataTable.Columns["VariationSpecificValue"];
            primaryKeyColumns[1] = dataTable.Columns["PictureID"];
            dataTable.PrimaryKey = primaryKeyColumns;
            DataColumn deleteColumn;
            deleteColumn = AddDeletedColumnToTable(dataTable);

            foreach (ListingVariationPicturesDOType listingVariationPicture in listingVariationsPictures)
            {
                PictureDOType pictureDO = new PictureDOType();
                Boolean foundPictureInDataTable = false;
                long pictureID;
                string ebayUploadedPath;
                pictureDO.UploadedPath = listingVariationPicture.PictureURL;
                pictureDO.LocalPath = listingVariationPicture.LocalPicturePath;
                pictureDO.UploadTimeInSecs = listingVariationPicture.UploadTimeInSecs;
                pictureDO.PictureTitle = listingVariationPicture.ItemTitle;
                foreach (DataRow dataRow1 in dataTable.Rows)
                {
                    // Uses exact string equality. A match keeps the row as it is, even when the
                    // entry's VariationSpecificValue differs from the row's, and only the first
                    // matching row is marked.
                    if ((dataRow1["UploadedPath"] as string == listingVariationPicture.PictureURL) || (dataRow1["eBayUploadedPath"] as string == listingVariationPicture.PictureURL))
                    {
                        foundPictureInDataTable = true;
                        dataRow1[deleteColumn] = false;
                        break;
                    }
                }

                if (!foundPictureInDataTable)
                {
                    // Element 0 of the result is the picture ID; the eBay path is left on pictureDO.
                    object[] retValues = InsertPictureAsync(pictureDO, listingID, this);
                    pictureID = Convert.ToInt64(retValues[0]);
                    ebayUploadedPath = pictureDO.eBayUploadedPath;

                    // Setting retValue to false ends the loop, and the check after it returns
                    // before SaveChanges, so no link rows are written by this call.
                    if (pictureID <= 0)
                    {
                        retValue = false;
                        break;
                    }

                    // The text value has its quotes doubled and the numeric ID is left unquoted.
                    // For example, "Red's" with ID 57 gives "VariationSpecificValue = 'Red''s' AND
                    // PictureID = 57".
                    DataRow[] matchRow = dataTable.Select(string.Format("VariationSpecificValue = '{0}' AND PictureID = {1}", listingVariationPicture.VariationSpecificValue.Replace("'", "''"), pictureID));
                    DataRow dataRow;
                    bool addRow = false;

                    if (matchRow.Length > 0)
                    {
                        dataRow = matchRow[0];
                    }
                    else
                    {
                        dataRow = dataTable.NewRow();
                        addRow = true;
                    }
                    dataRow[deleteColumn] = false;
                    if (!addRow && dataRow.RowState != DataRowState.Added)
                    {
                        dataRow.AcceptChanges();
                    }

                    this.SetFieldValue(dataRow, "ListingID", listingID);
                    this.SetFieldValue(dataRow, "VariationSpecificValue", listingVariationPicture.VariationSpecificValue);
                    this.SetFieldValue(dataRow, "PictureID", pictureID);
                    if (addRow)
                    {
                        dataTable.Rows.Add(dataRow);
                    }
                }
            }

            if (!retValue)
            {
                return false;
            }

            RemoveDeletedColumnFromTable(dataTable, deleteColumn);
            // The table was loaded from a join but is saved under the ListingVariationPictures
            // name.
            retValue = this.SaveChanges(dataTable, TableNamesEnum.ListingVariationPictures.ToString());

            return retValue;
        }


        //
        // Function: GetListingTemplateVariations
        //
        public DataTable GetListingTemplateVariations(long listingTemplateID)
        {
            // Ordered by VariationID, like GetListingVariations.
            string query = "SELECT * FROM " + TableNamesEnum.ListingTemplateVariations.ToString() + " WHERE ListingTemplateID = @p1 Order By VariationID";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = listingTemplateID;

            return this.ExecuteSelectSQL(query, parameters);
        }


        //
        // Function: GetListingVariations
        //
        public DataTable GetListingVariations(long listingID)
        {
            string query = "SELECT * FROM " + TableNamesEnum.ListingVariations.ToString() + " WHERE ListingID = @p1 ORDER BY VariationID";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = listingID;

            return this.ExecuteSelectSQL(query, parameters);
        }


        //
        // Function: SaveListingsVariations
        //
        private Boolean SaveListingsVariations(long listingID, List<EBayListingVariationDOType> listingVariations)
        {
            // Synchronizes the variations of a listing by matching on a text key built from the
            // listing ID and the VariationSpecifics string, rather than on a table primary key.
            string query = "SELECT * FROM " + TableNamesEnum.ListingVariations.ToString() + " WHERE ListingID = @p1";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = listingID;

            DataTable dataTable = this.ExecuteSelectSQL(query, parameters);


            string existingListingVariationKey;
            // The key joins both parts with underscores. For example, listing 42 with
            // VariationSpecifics "Color:Red" gives "42_Color:Red_".
            Dictionary<string, DataRow> listingItemVariationsDictionaryByKey = new Dictionary<string, DataRow>();
            foreach (DataRow dataRow in dataTable.Rows)
            {
                StringBuilder meetingVariationStringBuilder = new StringBuilder();
                meetingVariationStringBuilder.Append(Convert.ToString(dataRow["ListingID"]) + "_");
                meetingVariationStringBuilder.Append(Convert.ToString(dataRow["VariationSpecifics"]) + "_");

                existingListingVariationKey = meetingVariationStringBuilder.ToString();

                // When two loaded rows share a key, only the first is indexed. The second can
                // never be matched, so its marker is never cleared.
                if (!listingItemVariationsDictionaryByKey.ContainsKey(existingListingVariationKey))
                {
                    listingItemVariationsDictionaryByKey.Add(existingListingVariationKey, dataRow);
                }
            }

            DataColumn deleteColumn;
            deleteColumn = AddDeletedColumnToTable(dataTable);

            foreach(EBayListingVariationDOType listingVariation in listingVariations)
            {
                DataRow dataRow;
                Boolean addRow = false;

                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append(Convert.ToString(listingID) + "_");
                stringBuilder.Append(Convert.ToString(listingVariation.VariationSpecifics) + "_");
                string listingVariationKey = stringBuilder.ToString();

    
                // New rows are not added to the dictionary, so two input entries with the same key
                // each insert their own row.
                if (listingItemVariationsDictionaryByKey.ContainsKey(listingVariationKey))
                {
                    dataRow = listingItemVariationsDictionaryByKey[listingVariationKey];
                }
                else
                {
                    dataRow = dataTable.NewRow();
                    addRow = true;
                }
                dataRow[deleteColumn] = false;

                if (!addRow)
                {
                    // Commits the marker change so that only the field assignments below can mark
                    // the row as modified.
                    dataRow.AcceptChanges();
                }

                this.SetFieldValue(dataRow, "ListingID", listingID);
                this.SetFieldValue(dataRow, "SKU", listingVariation.SKU);
                this.SetFieldValue(dataRow, "StartPrice", listingVariation.StartPrice);
                this.SetFieldValue(dataRow, "OriginalRetailPrice", listingVariation.OriginalRetailPrice);

                this.SetFieldValue(dataRow, "Quantity", listingVariation.Quantity);

                this.SetFieldValue(dataRow, "VariationSpecifics", listingVariation.VariationSpecifics);
                this.SetFieldValue(dataRow, "QuantitySold", listingVariation.QuantitySold);
                this.SetFieldValue(dataRow, "UnitCost", listingVariation.UnitCost);
                this.SetFieldValue(dataRow, "UnitsAvailable", listingVariation.UnitsAvailable);
                this.SetFieldValue(dataRow, "EAN", listingVariation.EAN);
                this.SetFieldValue(dataRow, "ISBN", listingVariation.ISBN);
                if (listingVariation.QuantitySold > 0)
                {
                    LogManagerType.LogDebug(LogManager, "QuantitySold: " + listingVariation.QuantitySold.ToString() + " for VariationSpecifics: " + listingVariation.VariationSpecifics);
                }
                this.SetFieldValue(dataRow, "UPC", listingVariation.UPC);
                this.SetFieldValue(dataRow, "MadeForOutletComparisonPrice", listingVariation.MadeForOutletComparisonPrice);
                this.SetFieldValue(dataRow, "MinimumAdvertisedPrice", listingVariation.MinimumAdvertisedPrice);
                this.SetFieldValue(dataRow, "MinimumAdvertisedPriceExposure", listingVariation.MinimumAdvertisedPriceExposure);
                this.SetFieldValue(dataRow, "OriginalRetailPrice", listingVariation.OriginalRetailPrice);
                this.SetFieldValue(dataRow, "PricingTreatment", listingVariation.PricingTreatment);
                this.SetFieldValue(dataRow, "SoldOffeBay", listingVariation.SoldOffeBay);
                this.SetFieldValue(dataRow, "SoldOneBay", listingVariation.SoldOneBay);

                // We do not want to override the original MPN 
                if (!string.IsNullOrWhiteSpace(listingVariation.MPN))
                {
                    this.SetFieldValue(dataRow, "MPN", listingVariation.MPN);
                }

                // MaxRecordedPrice only ever rises. If 12.50 is stored, a StartPrice of 10 leaves
                // it at 12.50 and a StartPrice of 15 raises it to 15.
                decimal maxRecordedPrice = 0;
                object foundMaxRecordedPrice = dataRow["MaxRecordedPrice"];
                if (foundMaxRecordedPrice != DBNull.Value)
                {
                    maxRecordedPrice = Convert.ToDecimal(foundMaxRecordedPrice);
                 }

                 // A null StartPrice counts as 0 and so never overwrites a stored maximum. A row
                 // whose field holds DBNull starts from 0, so any positive start price is
                 // recorded.
                 decimal newMaxRecordedPrice = (listingVariation.StartPrice == null) ? 0 : Convert.ToDecimal(listingVariation.StartPrice.Value);
                 if (newMaxRecordedPrice > maxRecordedPrice)
                 {
                     this.SetFieldValue(dataRow, "MaxRecordedPrice", newMaxRecordedPrice);
                 }

                if (addRow)
                {
                    dataTable.Rows.Add(dataRow);
                }
            }

            RemoveDeletedColumnFromTable(dataTable, deleteColumn);

            // Only rows whose marker remains uncleared are ones the input no longer covers. The
            // result of SaveChanges is the method's result.
            return this.SaveChanges(dataTable, TableNamesEnum.ListingVariations.ToString(), "VariationID");
        }
        #endregion

        #region "Messages"

        /// <summary>
        /// Adds the message to Messages, stamped in UTC as ClearOldMessages expects. It runs its
        /// own command, not ExecuteSQL, whose logging would call back here.
        /// </summary>
        public void SaveMessage(MessageDOType messageDO)
        {
            // The CreationDate value comes from the server clock at the time of the call, not from
            // messageDO.
            string sql = "INSERT INTO " + TableNamesEnum.Messages.ToString() + " (MessageType, MessageText, MessageSource, TechMessage, InputData, CreationDate) VALUES (@p1, @p2, @p3, @p4, @p5, @p6)";
            DbParameter[] parameters = this.GetDbParameters(6);
            parameters[0].Value = messageDO.MessageType.ToString();
            // A DbParameter whose Value is null is not sent as SQL NULL, so absent texts are bound
            // as DBNull.Value instead.
            parameters[1].Value = (object)messageDO.MessageText ?? DBNull.Value;
            parameters[2].Value = messageDO.MessageSource.ToString();
            parameters[3].Value = (object)messageDO.TechMessage ?? DBNull.Value;
            parameters[4].Value = (object)messageDO.InputData ?? DBNull.Value;
            parameters[5].Value = DateTime.UtcNow;
            using (DbConnection conn = GetConnection(false))
            {
                // When no connection is available, the message is dropped without an exception.
                if (conn == null)
                {
                    return;
                }
                using (DbCommand cmd = GetDbCommand(sql, conn))
                {
                    cmd.Parameters.AddRange(parameters);
                    // There is no catch here, so a failed insert propagates to the caller.
                    cmd.ExecuteNonQuery();
                }
            }
        }
        /// <summary>
        /// Deletes messages created more than seven days before the current UTC time. For example,
        /// a run at 12:00 removes messages created before 12:00 seven days earlier, which matches
        /// the UTC stamps SaveMessage writes.
        /// </summary>
        public void ClearOldMessages()
        {
            string query = "DELETE FROM " + TableNamesEnum.Messages.ToString() + " WHERE CreationDate < @p1";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = DateTime.UtcNow.AddDays(-7);
            ExecuteSQL(query, parameters, true);
        }
        /// <summary>
        /// Uses the same seven-day UTC window on PerformanceData, measured by StartTime, and
        /// deletes the older rows.
        /// </summary>
        public void ClearOldPerformanceData()
        {
            string query = "DELETE FROM " + TableNamesEnum.PerformanceData.ToString() + " WHERE StartTime < @p1";
            DbParameter[] parameters = this.GetDbParameters(1);
            parameters[0].Value = DateTime.UtcNow.AddDays(-7);
            ExecuteSQL(query, parameters, true);
        }
        #endregion
    }
}
