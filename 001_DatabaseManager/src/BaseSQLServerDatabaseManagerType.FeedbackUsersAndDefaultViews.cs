/*
 * Persists feedback and view settings for the order line items, users, saved grid views and ad
 * template tags of a SQL Server database manager. Feedback flows from
 * UpdateFeedbackForTransaction, which writes a feedback result once per order line item, into
 * DetermineIfToLeaveAutomaticFeedback, whose yes queues a one-time SetFeedback request. SaveView
 * and SaveSystemAdTemplateTags upsert rows: they load the existing rows, flag each row they keep
 * in a temporary marker column, then hand the table to SaveChanges. GetViewColumns appends hidden
 * mandatory columns, and GetViewColumnsAsCSV turns the resulting rows into a select list.
 * InsertDefaultViews and InsertDefaultAdTemplateTags seed the built-in views and tags through
 * those same upserts.
 */
using Common;
using DataObject;
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Records one feedback entry on its Transactions row and returns true only if a row was
        /// changed. Nothing happens, and false is returned, when RoleSpecified is false.
        /// </summary>
        private bool UpdateFeedbackForTransaction(eBayAPIManager.ebaySvc.FeedbackDetailType feedbackDetail)
        {
            // Stays 0 on every path that skips the UPDATE, so the method then returns false.
            int rowsAffected = 0;
            if (feedbackDetail.RoleSpecified)
            {
                // Seller role writes the FeedbackReceived_* columns and may queue automatic
                // feedback; every other role writes the FeedbackLeft_* columns and never queues
                // anything.
                if (feedbackDetail.Role == TradingRoleCodeType.Seller)
                {
                    // The "IS NULL" guard makes the write once only: a second call for the same
                    // OrderLineItemID matches no row, affects 0 rows and returns false.
                    string sql = "UPDATE " + TableNamesEnum.Transactions.ToString() + " SET FeedbackReceived_CommentText = @p1, FeedbackReceived_CommentType = @p2, FeedbackReceived = @p3 WHERE OrderLineItemID = @p4 AND FeedbackReceived_CommentText IS NULL";
                    DbParameter[] parameters = GetDbParameters(4);
                    parameters[0].Value = feedbackDetail.CommentText;
                    // The text column gets the enum name, such as "Positive", which
                    // DetermineIfToLeaveAutomaticFeedback later compares against. It gets an empty
                    // string when the comment type was not specified.
                    parameters[1].Value = feedbackDetail.CommentTypeSpecified ? feedbackDetail.CommentType.ToString() : String.Empty;
                    // The numeric result comes from CommentType even when CommentTypeSpecified is
                    // false, so it then follows the enum's default value. Any type other than
                    // Positive or Neutral is stored as Negative.
                    if (feedbackDetail.CommentType == CommentTypeCodeType.Positive)
                    {
                        parameters[2].Value = (int)FeedbackResultEnum.Positive;
                    }
                    else if (feedbackDetail.CommentType == CommentTypeCodeType.Neutral)
                    {
                        parameters[2].Value = (int)FeedbackResultEnum.Neutral;
                    }
                    else
                    {
                        parameters[2].Value = (int)FeedbackResultEnum.Negative;
                    }
                    parameters[3].Value = feedbackDetail.OrderLineItemID;
                    rowsAffected = ExecuteSQL(sql, parameters);
                    // Insert an automatic feedback queue entry if necessary.
                    if (rowsAffected > 0)
                    {
                        InsertAutomaticFeedbackQueueEntryIfNecessary(feedbackDetail.OrderLineItemID);
                    }
                }
                else
                {
                    // Mirrors the Seller branch against the FeedbackLeft_* columns, with the same
                    // write-once guard.
                    string sql = "UPDATE " + TableNamesEnum.Transactions.ToString() + " SET FeedbackLeft_CommentText = @p1, FeedbackLeft_CommentType = @p2, FeedbackLeft = @p3 WHERE OrderLineItemID = @p4 AND FeedbackLeft_CommentText IS NULL";
                    DbParameter[] parameters = GetDbParameters(4);
                    parameters[0].Value = feedbackDetail.CommentText;
                    parameters[1].Value = feedbackDetail.CommentTypeSpecified ? feedbackDetail.CommentType.ToString() : String.Empty;
                    if (feedbackDetail.CommentType == CommentTypeCodeType.Positive)
                    {
                        parameters[2].Value = (int)FeedbackResultEnum.Positive;
                    }
                    else if (feedbackDetail.CommentType == CommentTypeCodeType.Neutral)
                    {
                        parameters[2].Value = (int)FeedbackResultEnum.Neutral;
                    }
                    else
                    {
                        parameters[2].Value = (int)FeedbackResultEnum.Negative;
                    }
                    parameters[3].Value = feedbackDetail.OrderLineItemID;
                    rowsAffected = ExecuteSQL(sql, parameters);
                }
            }
            return (rowsAffected > 0);
        }

        /// <summary>
        /// Queues a one-time SetFeedback request for the order line item when
        /// DetermineIfToLeaveAutomaticFeedback approves it. A null, empty or whitespace ID returns
        /// at once without touching the database.
        /// </summary>
        public void InsertAutomaticFeedbackQueueEntryIfNecessary(String orderLineItemID)
        {
            if (String.IsNullOrWhiteSpace(orderLineItemID))
            {
                return;
            }

            if (DetermineIfToLeaveAutomaticFeedback(orderLineItemID))
            {
                // IsOneTimeOnly marks the entry as a single request. The entry carries only the
                // order line item ID, so whatever processes the queue must look the line up again.
                QueueEntryDOType queueEntry = new QueueEntryDOType { RequestCode = RequestCodeType.SetFeedback, Priority = PriorityCodeType.Default, IsOneTimeOnly = true, OrderLineItemID = orderLineItemID };
                InsertQueueEntry(queueEntry);
            }
        }

        /// <summary>
        /// Decides whether automatic feedback should go out for one order line item. It reads the
        /// Transactions row and two settings, and any missing data leads to false.
        /// </summary>
        private bool DetermineIfToLeaveAutomaticFeedback(String orderLineItemID)
        {
            // First we must determine if we need to give feedback automatically
            // or if there's already feedback that has been left for this purchase.
            // If feedback has already been left, then we exit this method.
            string sql = "SELECT * FROM " + TableNamesEnum.Transactions.ToString() + " WHERE OrderLineItemID = @p1";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = orderLineItemID;
            DataTable dataTable = ExecuteSelectSQL(sql, parameters);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                // Shouldn't be the case that you get here usually, but by default if
                // it's not here, we won't leave feedback.
                return false;
            }
            // Only the first matching row is consulted.
            DataRow orderLineItemRow = dataTable.Rows[0];

            // Check to see if feedback has already been left, and if so, exit.
            if (!String.IsNullOrWhiteSpace((orderLineItemRow as DataRow)["FeedbackLeft_CommentText"] as String))
            {
                return false;
            }
            if (!String.IsNullOrWhiteSpace((orderLineItemRow as DataRow)["FeedbackLeft_CommentType"] as String))
            {
                return false;
            }

            // At this point, we should leave feedback only if the setting that controls that
            // is enabled and the setting that says whether to only leave automatic
            // feedback when seller gets positive feedback is also enabled, then we
            // only should leave feedback if we got positive feedback. If the setting
            // says to only leave automatic feedback when positive - we check to see
            // if we got positive feedback - if so, then we should leave feedback.
            {
                // A missing or blank SendFeedbackToBuyer setting means no automatic feedback.
                string sendFeedBackSettingValue = GetSettingValue(SettingNameEnum.SendFeedbackToBuyer);
                if (String.IsNullOrWhiteSpace(sendFeedBackSettingValue))
                {
                    return false;
                }
                // Boolean.Parse accepts only "true" or "false" (case-insensitive, surrounding
                // whitespace ignored) and throws FormatException for any other stored value.
                if (!Boolean.Parse(sendFeedBackSettingValue))
                {
                    return false;
                }

                string onlyLeaveFeedbackWhenPositiveValue = GetSettingValue(SettingNameEnum.OnlyLeaveFeedbackWhenPositive);
                // A missing OnlyLeaveFeedbackWhenPositive setting defaults to false, which means
                // feedback goes out regardless of what was received.
                bool onlyLeaveFeedbackWhenPositive = false;
                if (!String.IsNullOrWhiteSpace(onlyLeaveFeedbackWhenPositiveValue))
                {
                    onlyLeaveFeedbackWhenPositive = Boolean.Parse(onlyLeaveFeedbackWhenPositiveValue);
                }

                bool leaveAutomaticFeedback = false;
                if (onlyLeaveFeedbackWhenPositive)
                {
                    // See if we got feedback and see if it is positive - if
                    // so, then leave feedback.
                    if ((orderLineItemRow as DataRow)["FeedbackReceived_CommentType"] != DBNull.Value)
                    {
                        if (((orderLineItemRow as DataRow)["FeedbackReceived_CommentType"] as String) == CommentTypeCodeType.Positive.ToString())
                        {
                            leaveAutomaticFeedback = true;
                        }
                    }
                }
                else
                {
                    // We should leave feedback minute we update a transaction
                    // as paid - so return true;
                    leaveAutomaticFeedback = true;
                }
                return leaveAutomaticFeedback;
            }
        }

        /// <summary>
        /// Returns Transactions rows joined to their order's Currency and SellerUserID, optionally
        /// bounded by CreatedDate. Both bounds are inclusive, and a null bound is simply left out.
        /// </summary>
        public DataTable GetAllTransactionsBetweenDates(DateTime? startDate, DateTime? endDate)
        {
            string otlAlias = GetTablePrefix(TableNamesEnum.Transactions);
            string oiAlias = GetTablePrefix(TableNamesEnum.Orders);
            // The LEFT JOIN keeps transactions that have no matching order, with Currency and
            // SellerUserID then NULL. "WHERE 1 = 1" lets each optional filter be appended with a
            // leading AND.
            string sql = "SELECT " + otlAlias + ".*, " + oiAlias + ".Currency, " + oiAlias + ".SellerUserID FROM " + TableNamesEnum.Transactions.ToString() + " " + otlAlias + " LEFT JOIN " + TableNamesEnum.Orders.ToString() + " " + oiAlias + " ON " + oiAlias + ".OrderID = " + otlAlias + ".OrderID WHERE 1 = 1";
            // Parameters are numbered from @p1 in the order they appear. With only an end date,
            // that date therefore becomes @p1 rather than @p2.
            int paramCount = 0;
            if (startDate.HasValue)
            {
                if (endDate.HasValue)
                {
                    sql += " AND " + otlAlias + ".CreatedDate >= @p1 AND " + otlAlias + ".CreatedDate <= @p2";
                    paramCount = 2;
                }
                else
                {
                    sql += " AND " + otlAlias + ".CreatedDate >= @p1";
                    paramCount = 1;
                }
            }
            else if (endDate.HasValue)
            {
                sql += " AND " + otlAlias + ".CreatedDate <= @p1";
                paramCount = 1;
            }
            else
            {
                paramCount = 0;
            }
            sql += " ORDER BY CreatedDate";
            // The fill below must follow the same branch structure as the SQL above so each value
            // lands on the right placeholder. With no dates, an empty parameter array is
            // requested.
            DbParameter[] parameters = GetDbParameters(paramCount);
            if (startDate.HasValue)
            {
                if (endDate.HasValue)
                {
                    parameters[0].Value = startDate.Value;
                    parameters[1].Value = endDate.Value;
                }
                else
                {
                    parameters[0].Value = startDate.Value;
                }
            }
            else if (endDate.HasValue)
            {
                parameters[0].Value = endDate.Value;
            }
            return ExecuteSelectSQL(sql, parameters);
        }

        public DataTable GetAllUsers()
        {
            // Loads every user row; the table is named after Users so consumers can identify it.
            string sql = "SELECT * FROM " + TableNamesEnum.Users.ToString();
            DataTable usersInfo = ExecuteSelectSQL(sql, null);
            usersInfo.TableName = TableNamesEnum.Users.ToString();
            return usersInfo;
        }

        public DataTable GetUserByUserName(String userName)
        {
            // Exact match on UserName; the result may have zero rows.
            string sql = "SELECT * FROM " + TableNamesEnum.Users.ToString() + " WHERE UserName = @p1";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = userName;
            DataTable usersInfo = ExecuteSelectSQL(sql, parameters);
            usersInfo.TableName = TableNamesEnum.Users.ToString();
            return usersInfo;
        }

        public DataTable GetOtherAdmins(String userName)
        {
            // Excludes the given user and keeps only rows whose IsAdmin equals 'true'. Rows with a
            // NULL UserName are also excluded, because the != comparison yields unknown for them.
            string sql = "SELECT * FROM " + TableNamesEnum.Users.ToString() + " WHERE UserName != @p1 AND IsAdmin = 'true'";
            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = userName;
            DataTable usersInfo = ExecuteSelectSQL(sql, parameters);
            usersInfo.TableName = TableNamesEnum.Users.ToString();
            return usersInfo;
        }

        /// <summary>
        /// Upserts one view in two phases: first its column rows in ViewColumns, keyed by ViewType,
        /// ViewName, TableName and ColumnName, then its header row in Views, keyed by ViewType and
        /// ViewName. Running it again with the same view reuses the existing rows instead of adding
        /// duplicates.
        /// </summary>
        public void SaveView(DataObject.ViewDO viewDO)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.ViewColumns.ToString() + " WHERE ViewType = @p1 AND ViewName = @p2 ORDER BY DisplayIndex";
            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = viewDO.ViewType.ToString();
            parameters[1].Value = viewDO.ViewName;
            DataTable dtViewColumns = ExecuteSelectSQL(sql, parameters);
            // The marker column is added before matching, and every row the view still names gets
            // false below. Rows the view no longer names keep whatever value
            // AddDeletedColumnToTable gave them.
            DataColumn colToDelete = AddDeletedColumnToTable(dtViewColumns);
            // Positions follow the order of viewDO.ViewColumns: the first column gets DisplayIndex
            // 0, the second 1, and so on, replacing any stored order.
            int displayIndex = 0;
            foreach (var viewColumn in viewDO.ViewColumns)
            {
                // The first stored row with the same TableName and ColumnName is reused; otherwise
                // a fresh detached row is created.
                DataRow[] existingRows = dtViewColumns.Select(String.Format("TableName = '{0}' AND ColumnName = '{1}'", viewColumn.TableName.ToString(), viewColumn.ColumnName));
                DataRow dRow = null;
                bool isNewRow = false;
                if (existingRows != null && existingRows.Length > 0)
                {
                    dRow = existingRows[0];
                }
                else
                {
                    dRow = dtViewColumns.NewRow();
                    isNewRow = true;
                }
                // The marker must be set on every row the incoming view still contains, new or
                // existing.
                dRow[colToDelete] = false;
                if (!isNewRow)
                {
                    // Resetting an existing row to Unchanged keeps the marker write itself from
                    // counting as an edit, so only the field writes below can flag the row for
                    // SaveChanges. A new row is skipped because it is not yet in the table; adding
                    // it below makes it an Added row.
                    dRow.AcceptChanges();
                }
                SetFieldValue(dRow, "ViewType", viewDO.ViewType.ToString());
                SetFieldValue(dRow, "ViewName", viewDO.ViewName);
                SetFieldValue(dRow, "TableName", viewColumn.TableName.ToString());
                SetFieldValue(dRow, "ColumnName", viewColumn.ColumnName);
                SetFieldValue(dRow, "DisplayIndex", displayIndex++);
                SetFieldValue(dRow, "ExportAsColumnName", viewColumn.ExportAsColumnName);
                SetFieldValue(dRow, "IsCustomField", viewColumn.IsCustomField);
                SetFieldValue(dRow, "IsHidden", viewColumn.IsHidden);
                SetFieldValue(dRow, "IsEditableInGrid", viewColumn.IsEditableInGrid);
                if (isNewRow)
                {
                    dtViewColumns.Rows.Add(dRow);
                }
            }
            // The marker column is removed only after all rows are processed, so SaveChanges sees
            // the table's real columns.
            RemoveDeletedColumnFromTable(dtViewColumns, colToDelete);
            SaveChanges(dtViewColumns, TableNamesEnum.ViewColumns.ToString());

            sql = "SELECT * FROM " + TableNamesEnum.Views.ToString() + " WHERE ViewType = @p1 AND ViewName = @p2";
            parameters = GetDbParameters(2);
            parameters[0].Value = viewDO.ViewType.ToString();
            parameters[1].Value = viewDO.ViewName;
            DataTable dt = ExecuteSelectSQL(sql, parameters);
            DataRow[] rows = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                // Select() with no filter returns every row, and the first one is taken as the
                // view's header.
                rows = dt.Select();
            }
            DataRow drView;
            if (rows != null && rows.Length > 0)
            {
                drView = rows[0];
            }
            else
            {
                // No header exists yet, so a new row is added and filled by the field writes
                // below.
                drView = dt.NewRow();
                dt.Rows.Add(drView);
            }
            SetFieldValue(drView, "ViewType", viewDO.ViewType.ToString());
            SetFieldValue(drView, "ViewName", viewDO.ViewName);
            SetFieldValue(drView, "IsSystem", viewDO.IsSystem);
            SetFieldValue(drView, "IsPublic", viewDO.IsPublic);
            SetFieldValue(drView, "CreatedBy", viewDO.CreatedBy);
            SetFieldValue(drView, "NumOfFrozenColumns", viewDO.NumOfFrozenColumns);
            SaveChanges(dt, TableNamesEnum.Views.ToString());
        }

        /// <summary>
        /// Appends, as hidden and non-editable entries, every key column its view type requires
        /// that the stored columns lack, so queries built from the view always include them. View
        /// types without a mandatory set are left unchanged.
        /// </summary>
        private void AddMandatoryColumnsToView(ViewTypeEnum viewType, string viewName, DataTable dtViewColumns)
        {
            HashSet<string> existingColumns = new HashSet<string>();
            foreach (DataRow drViewColumn in dtViewColumns.Rows)
            {
                // Keys are lowercased "table.column" strings, so "Transactions.ItemID" and
                // "transactions.itemid" count as the same column.
                existingColumns.Add(drViewColumn["TableName"].ToString().ToLower() + "." + drViewColumn["ColumnName"].ToString().ToLower());
            }
            HashSet<string> mandatoryColumns = new HashSet<string>();
            if (viewType == ViewTypeEnum.ListingTemplate)
            {
                string table = TableNamesEnum.ListingTemplates.ToString();
                mandatoryColumns.Add(table + ".ListingTemplateID");
                mandatoryColumns.Add(table + ".ProductID");
                mandatoryColumns.Add(table + ".ListingType");
                mandatoryColumns.Add(table + ".eBayUserID");
                mandatoryColumns.Add(table + ".ListingDuration");
                mandatoryColumns.Add(table + ".Quantity");
                mandatoryColumns.Add(table + ".PrimaryCategoryID");
                mandatoryColumns.Add(table + ".Site");
                mandatoryColumns.Add(table + ".WLPaymentProfileID");
                mandatoryColumns.Add(table + ".WLShippingProfileID");
                mandatoryColumns.Add(table + ".WLReturnProfileID");
                mandatoryColumns.Add(table + ".IsArchived");
                mandatoryColumns.Add(table + ".SubmissionError");
            }
            else if (viewType == ViewTypeEnum.Listing)
            {
                string table = TableNamesEnum.Listing.ToString();
                mandatoryColumns.Add(table + ".ListingID");
                mandatoryColumns.Add(table + ".eBayItemID");
                mandatoryColumns.Add(table + ".ProductID");
                mandatoryColumns.Add(table + ".ListingType");
                mandatoryColumns.Add(table + ".ListingStatus");
                mandatoryColumns.Add(table + ".eBayUserID");
                mandatoryColumns.Add(table + ".StartPrice");
                mandatoryColumns.Add(table + ".BuyItNowPrice");
                mandatoryColumns.Add(table + ".ReservePrice");
                mandatoryColumns.Add(table + ".ListingDuration");
                mandatoryColumns.Add(table + ".Quantity");
                mandatoryColumns.Add(table + ".PrimaryCategoryID");
                mandatoryColumns.Add(table + ".Site");
                mandatoryColumns.Add(table + ".WLPaymentProfileID");
                mandatoryColumns.Add(table + ".WLShippingProfileID");
                mandatoryColumns.Add(table + ".WLReturnProfileID");
                mandatoryColumns.Add(table + ".IsArchived");
                mandatoryColumns.Add(table + ".HitCount");
                mandatoryColumns.Add(table + ".WatchCount");
                mandatoryColumns.Add(table + ".QuantitySold");
                mandatoryColumns.Add(table + ".ScheduleTime");
            }
            else if (viewType == ViewTypeEnum.Transaction)
            {
                string table = TableNamesEnum.Transactions.ToString();
                mandatoryColumns.Add(table + ".ItemID");
                mandatoryColumns.Add(table + ".OrderLineItemID");
                mandatoryColumns.Add(table + ".OrderID");
            }
            else if(viewType == ViewTypeEnum.AmznListing)
            {
                // AmznListing views draw their mandatory columns from two tables: the item ID from
                // AmznListing and the order keys from AmznOrder.
                string table = TableNamesEnum.AmznListing.ToString();
                mandatoryColumns.Add(table + ".AmznOrderItemId");
                table = TableNamesEnum.AmznOrder.ToString();
                mandatoryColumns.Add(table + ".SellerId");
                mandatoryColumns.Add(table + ".MarketplaceId");
                mandatoryColumns.Add(table + ".AmazonOrderId");
            }
            foreach (string mandatoryColumn in mandatoryColumns)
            {
                if (!existingColumns.Contains(mandatoryColumn.ToLower()))
                {
                    // Splitting on the dot yields exactly table and column, because none of the
                    // names above contain a dot.
                    string[] parts = mandatoryColumn.Split(".".ToCharArray());
                    DataRow drNewColumn = dtViewColumns.NewRow();
                    drNewColumn["ViewType"] = viewType.ToString();
                    drNewColumn["ViewName"] = viewName;
                    drNewColumn["TableName"] = parts[0];
                    drNewColumn["ColumnName"] = parts[1];
                    // Each added column gets the current row count as its index, placing it after
                    // the stored ones. For example, a Transaction view with 5 stored columns
                    // missing OrderID gets OrderID at DisplayIndex 5.
                    drNewColumn["DisplayIndex"] = dtViewColumns.Rows.Count;
                    drNewColumn["IsCustomField"] = false;
                    drNewColumn["IsHidden"] = true;
                    drNewColumn["IsEditableInGrid"] = false;
                    dtViewColumns.Rows.Add(drNewColumn);
                }
            }
            // Leaves every row Unchanged, so the appended columns appear in the returned table
            // without being pending inserts if the table is later saved.
            dtViewColumns.AcceptChanges();
        }

        /// <summary>
        /// Loads a view's columns in DisplayIndex order and, by default, fills in the mandatory
        /// columns in memory only.
        /// </summary>
        public DataTable GetViewColumns(ViewTypeEnum viewType, string viewName, bool addMandatoryColumns = true)
        {
            string sql = "SELECT * FROM " + TableNamesEnum.ViewColumns.ToString() + " WHERE ViewType = @p1 AND ViewName = @p2 ORDER BY DisplayIndex";
            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = viewType.ToString();
            parameters[1].Value = viewName;
            DataTable dt = ExecuteSelectSQL(sql, parameters);

            // Add any mandatory columns if not already added.
            if (addMandatoryColumns)
            {
                AddMandatoryColumnsToView(viewType, viewName, dt);
            }

            dt.TableName = TableNamesEnum.ViewColumns.ToString();
            return dt;
        }

        /// <summary>
        /// Builds a comma-separated select list from a view's columns, each written as table
        /// prefix, dot and column name. With generateColumnListOnlyForPrimaryTable, columns of
        /// tables other than the view type's own table are dropped.
        /// </summary>
        public string GetViewColumnsAsCSV(ViewTypeEnum viewType, string viewName, bool generateColumnListOnlyForPrimaryTable = false)
        {
            // First check to see if we got a view name and whether view exists with that name.
            DataTable dtViewColumns = null;
            if (!String.IsNullOrWhiteSpace(viewName))
            {
                dtViewColumns = GetViewColumns(viewType, viewName, true);
            }
            // dtViewColumns is null here only when viewName is null, empty or whitespace, since
            // GetViewColumns is then never called. The result is then "*", or the primary table's
            // prefix followed by ".*" when only primary-table columns are wanted.
            if (dtViewColumns == null)
            {
                if (generateColumnListOnlyForPrimaryTable)
                {
                    // If there's no view provided or there are no view columns returned for the view, we need to do something - we can
                    // either take all columns in main table or build a query that considers columns from
                    // the other tables. In the interest of simplicty, we'll do the former for now - may need to
                    // do the latter in future.
                    if (viewType == ViewTypeEnum.ListingTemplate)
                    {
                        return GetTablePrefix(TableNamesEnum.ListingTemplates) + ".*";
                    }
                    else if (viewType == ViewTypeEnum.Listing)
                    {
                        return GetTablePrefix(TableNamesEnum.Listing) + ".*";
                    }
                    else if (viewType == ViewTypeEnum.Transaction)
                    {
                        return GetTablePrefix(TableNamesEnum.Transactions) + ".*";
                    }
                    else if (viewType == ViewTypeEnum.AmznListing)
                    {
                        return GetTablePrefix(TableNamesEnum.AmznListing) + ".*";
                    }
                    else return "*";
                }
                else
                {
                    return "*";
                }
            }
            // Once a view name is given, even a view with no stored columns goes through this
            // loop. Mandatory columns usually fill it, but a view type with no mandatory set and
            // no rows yields an empty string.
            StringBuilder sbColumns = new StringBuilder();
            bool first = true;
            foreach (DataRow drColumn in dtViewColumns.Rows)
            {
                string tableName = (drColumn as DataRow)["TableName"] as string;
                bool isCustomField = Convert.ToBoolean((drColumn as DataRow)["IsCustomField"]);

                // Enum.Parse is case-sensitive here and throws if a stored TableName is not a
                // TableNamesEnum name.
                TableNamesEnum tableEnum = (TableNamesEnum)Enum.Parse(typeof(TableNamesEnum), tableName);
                // Each line allows a column unless the view is of that type and the column's table
                // differs. For example, for a Transaction view with the flag set, Orders.Currency
                // is dropped and Transactions.ItemID kept. For AmznListing, the AmznOrder
                // mandatory columns are also dropped.
                if (!generateColumnListOnlyForPrimaryTable
                    || ((viewType != ViewTypeEnum.ListingTemplate || tableEnum == TableNamesEnum.ListingTemplates)
                        && (viewType != ViewTypeEnum.Listing || tableEnum == TableNamesEnum.Listing)
                        && (viewType != ViewTypeEnum.Transaction || tableEnum == TableNamesEnum.Transactions)
                        && (viewType != ViewTypeEnum.AmznListing || tableEnum == TableNamesEnum.AmznListing))
                    )
                {
                    // The comma is written before every kept column except the first, so skipped
                    // columns never leave stray or doubled commas.
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        sbColumns.Append(",");
                    }

                    // Custom fields are wrapped in the shared start and end markers, so a later
                    // step can tell them apart from plain table columns.
                    if (isCustomField)
                    {
                        sbColumns.Append(Common.SharedNonUIConstantsType.CUSTOM_FIELD_START_MARKER);
                    }
                    sbColumns.Append(GetTablePrefix(tableEnum) + ".");
                    sbColumns.Append((drColumn as DataRow)["ColumnName"] as string);
                    if (isCustomField)
                    {
                        sbColumns.Append(Common.SharedNonUIConstantsType.CUSTOM_FIELD_END_MARKER);
                    }
                }
            }
            return sbColumns.ToString();
        }

        /// <summary>
        /// Seeds the ten built-in views in a fixed order. Each goes through SaveView's upsert, so
        /// running this again updates existing rows by type and name instead of duplicating them.
        /// </summary>
        public void InsertDefaultViews()
        {
            // Listing Templates default view.
            ViewDO viewDO = ViewDO.CreateListingTemplatesView_Overview();
            SaveView(viewDO);

            // Listing Templates default view with product identifier columns.
            viewDO = ViewDO.CreateListingTemplatesView_OverviewWithProductIdentifiers();
            SaveView(viewDO);

            // Listing Templates default view with options columns.
            viewDO = ViewDO.CreateListingTemplatesView_OverviewWithOptions();
            SaveView(viewDO);

            // Listing Templates default view with rule details columns.
            viewDO = ViewDO.CreateListingTemplatesView_OverviewWithAutoListRuleDetails();
            SaveView(viewDO);

            // Listings default view.
            viewDO = ViewDO.CreateListingView_Overview();
            SaveView(viewDO);

            // Listings default view with product identifier columns.
            viewDO = ViewDO.CreateListingView_OverviewWithProductIdentifiers();
            SaveView(viewDO);

            // Listings default view with options columns.
            viewDO = ViewDO.CreateListingView_OverviewWithOptions();
            SaveView(viewDO);

            // Listings default view with rule details columns.
            viewDO = ViewDO.CreateListingView_OverviewWithRuleDetails();
            SaveView(viewDO);

            // Transactions default view.
            viewDO = ViewDO.CreateTransactionView_Overview();
            SaveView(viewDO);

            // AmazonTransactions default view.
            viewDO = ViewDO.CreateAmznTransactionView_Overview();
            SaveView(viewDO);
        }

        /// <summary>
        /// Seeds the built-in ad template tags, each constructed with a tag name, a description, an
        /// empty string and true. SaveSystemAdTemplateTags then merges the list into the stored
        /// tags by TagName.
        /// </summary>
        public void InsertDefaultAdTemplateTags()
        {
            List<AdTemplateTagDOType> listOfAdTemplateTags = new List<AdTemplateTagDOType>()
            {
                new AdTemplateTagDOType(AdTemplateTagsEnum.Title.ToString(), "eBay Listing title", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.SubTitle.ToString(), "Listing sub title", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Description.ToString(), "eBay Listing description", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.ConditionDescription.ToString(), "Condition description", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Condition.ToString(), "Condition", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.BusName.ToString(), "Your Business name", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.ASIN.ToString(), "Amazon ASIN", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Mfg.ToString(), "Manufacturer", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.AmznTitle.ToString(), "Amazon title", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.AmznDescription.ToString(), "Amazon description", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Bullet1.ToString(), "Amazon bullet1", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Bullet2.ToString(), "Amazon bullet2", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Bullet3.ToString(), "Amazon bullet3", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Bullet4.ToString(), "Amazon bullet4", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Bullet5.ToString(), "Amazon bullet5", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Platinum1.ToString(), "Amazon platinum1", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Platinum2.ToString(), "Amazon platinum2", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Platinum3.ToString(), "Amazon platinum3", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Platinum4.ToString(), "Amazon platinum4", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Platinum5.ToString(), "Amazon platinum5", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Keyword1.ToString(), "Amazon Keyword1", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Keyword2.ToString(), "Amazon Keyword2", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Keyword3.ToString(), "Amazon Keyword3", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Keyword4.ToString(), "Amazon Keyword4", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Keyword5.ToString(), "Amazon Keyword5", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.GenericKeywords.ToString(), "Amazon Generic Keywords", String.Empty, true),

                new AdTemplateTagDOType(AdTemplateTagsEnum.Picture1.ToString(), "First Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Picture2.ToString(), "Second Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Picture3.ToString(), "Third Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Picture4.ToString(), "Fourth Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Picture5.ToString(), "Fifth Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Picture6.ToString(), "Sixth Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Picture7.ToString(), "Seventh Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Picture8.ToString(), "Eighth Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Picture9.ToString(), "Ninth Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Picture10.ToString(), "Tenth Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Picture11.ToString(), "Eleventh Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.Picture12.ToString(), "Twelveth Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.PicSrc1.ToString(), "Source for First Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.PicSrc2.ToString(), "Source for Second Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.PicSrc3.ToString(), "Source for Third Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.PicSrc4.ToString(), "Source for Fourth Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.PicSrc5.ToString(), "Source for Fifth Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.PicSrc6.ToString(), "Source for Sixth Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.PicSrc7.ToString(), "Source for Seventh Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.PicSrc8.ToString(), "Source for Eighth Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.PicSrc9.ToString(), "Source for Ninth Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.PicSrc10.ToString(), "Source for Tenth Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.PicSrc11.ToString(), "Source for Eleventh Picture of the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.PicSrc12.ToString(), "Source for Twelveth Picture of the listing", String.Empty, true),
                
                new AdTemplateTagDOType(AdTemplateTagsEnum.PaymentPolicyDescription.ToString(), "The description of the payment policy associated with this listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.ShippingPolicyDescription.ToString(), "The description of the shipping policy associated with this listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.ReturnPolicyDescription.ToString(), "The description of the return policy associated with this listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.ReturnWithin.ToString(), "Number of days during which Returns are expected", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.SKU.ToString(), "SKU", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.SKU_VALUE.ToString(), "Just the SKU Value without any HTML comments", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.FixedPrice.ToString(), "Fixed Price as set in the listing", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.PackageLength.ToString(), "Package Length", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.PackageWidth.ToString(), "Package Width", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.PackageDepth.ToString(), "Package Depth", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.WeightMajor.ToString(), "Weight Major", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.WeightMinor.ToString(), "Weight Minor", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.FormattedWeight.ToString(), "Weight", String.Empty, true),
                new AdTemplateTagDOType(AdTemplateTagsEnum.eBayUserID.ToString(), "eBay User ID", String.Empty, true)
            };
            SaveSystemAdTemplateTags(listOfAdTemplateTags);
        }

        /// <summary>
        /// Upserts the given tags against the stored rows whose IsSystem is 'true', matching by
        /// TagName. It uses the same marker-column and SaveChanges pattern as SaveView.
        /// </summary>
        private void SaveSystemAdTemplateTags(List<AdTemplateTagDOType> listOfSystemDefinedAdTemplateTags)
        {
            // Get all the current ad template tags in the table that are defined in the system
            // - those are the ones that have the IsSystem flag set to true.
            string sql = "SELECT * FROM " + TableNamesEnum.AdTemplateTags.ToString() + " WHERE IsSystem = 'true'";
            // Only system rows are loaded, so a stored non-system tag with the same name is never
            // matched, and a new row is added for it.
            DataTable dtCurrentAdTemplateTags = ExecuteSelectSQL(sql);

            // Iterate through the given list of system defined ad template tags - for each, find
            // out if the tag is already in the table - if so, update the information in the
            // database with that of the given ad template tag, otherwise add it.
            DataColumn colToDelete = AddDeletedColumnToTable(dtCurrentAdTemplateTags);
            foreach (AdTemplateTagDOType systemDefinedAdTemplateTag in listOfSystemDefinedAdTemplateTags)
            {
                // The first stored system row with the same TagName is reused; otherwise a
                // detached row is created.
                DataRow[] drCurrentSystemDefinedTemplateTag = dtCurrentAdTemplateTags.Select(String.Format("TagName = '{0}'", systemDefinedAdTemplateTag.TagName));
                bool isNewRow = false;
                DataRow drSystemDefinedAdTemplateTag;
                if (drCurrentSystemDefinedTemplateTag != null && drCurrentSystemDefinedTemplateTag.Length > 0)
                {
                    drSystemDefinedAdTemplateTag = drCurrentSystemDefinedTemplateTag[0];
                }
                else
                {
                    drSystemDefinedAdTemplateTag = dtCurrentAdTemplateTags.NewRow();
                    isNewRow = true;
                }
                drSystemDefinedAdTemplateTag[colToDelete] = false;
                if (!isNewRow)
                {
                    // As in SaveView, an existing row is reset to Unchanged after its marker
                    // write, so only the field writes below decide whether it is saved as
                    // modified.
                    drSystemDefinedAdTemplateTag.AcceptChanges();
                }
                SetFieldValue(drSystemDefinedAdTemplateTag, "TagName", systemDefinedAdTemplateTag.TagName);
                SetFieldValue(drSystemDefinedAdTemplateTag, "Description", systemDefinedAdTemplateTag.Description);
                // The HTML content is trimmed before storing, so leading and trailing whitespace
                // never reaches the table.
                SetFieldValue(drSystemDefinedAdTemplateTag, "HTMLContent", systemDefinedAdTemplateTag.HTMLContent.Trim());
                SetFieldValue(drSystemDefinedAdTemplateTag, "IsSystem", systemDefinedAdTemplateTag.IsSystem);
                if (isNewRow)
                {
                    dtCurrentAdTemplateTags.Rows.Add(drSystemDefinedAdTemplateTag);
                }
            }
            // The marker column is removed only after all tags are processed and before
            // SaveChanges writes the AdTemplateTags table.
            RemoveDeletedColumnFromTable(dtCurrentAdTemplateTags, colToDelete);
            SaveChanges(dtCurrentAdTemplateTags, TableNamesEnum.AdTemplateTags.ToString());
        }
    }
}
