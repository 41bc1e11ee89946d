/*
 * Deletes listings and listing templates along with their dependent rows, and undoes a listing
 * edit by folding its base copy back into the live listing. It also works out per-transaction fee
 * and cost shares for orders, upserts shipping discount profiles from an API response, and finds
 * listings by SKU. Every statement is built as text with positional @pN parameters from
 * GetDbParameters and run through ExecuteSQL or ExecuteSelectSQL. Rows changed in memory are
 * written back with SaveChanges. Computed fields flow from the item-level method, through the
 * order-level method, to the private per-row overload, and end in one SaveChanges per order.
 */
using Common;
using DataObject;
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// The error text of a statement on a table that no creator makes (ListingsOptions,
        /// ListingRevisions, PrintHistory and the like): older databases may hold them, new ones do not.
        /// </summary>
        private const string LegacyTableMissing = "Invalid object name";

        /// <summary>
        /// Runs in two modes. In delete mode it removes the listing, every child row, possibly its
        /// product, and detaches any base copies. In reverse-edit mode it keeps options, shipping
        /// cost overrides, variations and the listing row itself. It then overwrites the live
        /// listing with the copy whose BaseListingID points at it, and moves that copy's child rows
        /// onto listingID. Steps are ordered so the live listing's own children are gone before the
        /// copy's are repointed.
        /// </summary>
        public void DeleteAllListingRelatedDataForItemID(long listingID, string eBayItemID, bool isReversingEdit = false)
        {
            string SQLCommand;
            DbParameter[] DbParameters;

            // Options and shipping cost overrides belong to the live listing and survive a
            // reversal; only a real deletion removes them.
            if (!isReversingEdit)
            {
                // This table is keyed by eBayItemID rather than ListingID, so the item ID
                // parameter must match what was stored for the listing.
                SQLCommand = "DELETE FROM " + "ListingsOptions" + " WHERE eBayItemID = @p1";
                DbParameters = GetDbParameters(1);
                DbParameters[0].Value = eBayItemID;
                ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: LegacyTableMissing);

                SQLCommand = "DELETE FROM " + TableNamesEnum.ListingShippingCostOverride + " WHERE ListingID = @p1";
                DbParameters = GetDbParameters(1);
                DbParameters[0].Value = listingID;
                ExecuteSQL(SQLCommand, DbParameters);
            }

            // Shipping details, return policies, item specifics, revisions, revision errors,
            // status changes and print history are cleared in both modes. On reversal, the copy's
            // rows for these tables are moved under listingID at the end.
            SQLCommand = "DELETE FROM " + "ListingShippingDetails" + " WHERE ListingID = @p1";
            DbParameters = GetDbParameters(1);
            DbParameters[0].Value = listingID;
            ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: LegacyTableMissing);

            SQLCommand = "DELETE FROM " + "ListingReturnPolicies" + " WHERE ListingID = @p1";
            DbParameters = GetDbParameters(1);
            DbParameters[0].Value = listingID;
            ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: LegacyTableMissing);

            SQLCommand = "DELETE FROM " + TableNamesEnum.ListingItemSpecifics + " WHERE ListingID = @p1";
            DbParameters = GetDbParameters(1);
            DbParameters[0].Value = listingID;
            ExecuteSQL(SQLCommand, DbParameters);

            // Variation pictures and variations are kept on reversal, because the copy's variation
            // rows are never repointed by this method.
            if (!isReversingEdit)
            {
                SQLCommand = "DELETE FROM " + TableNamesEnum.ListingVariationPictures + " WHERE ListingID = @p1";
                DbParameters = GetDbParameters(1);
                DbParameters[0].Value = listingID;
                ExecuteSQL(SQLCommand, DbParameters);

                SQLCommand = "DELETE FROM " + TableNamesEnum.ListingVariations + " WHERE ListingID = @p1";
                DbParameters = GetDbParameters(1);
                DbParameters[0].Value = listingID;
                ExecuteSQL(SQLCommand, DbParameters);
            }

            SQLCommand = "DELETE FROM " + "ListingRevisions" + " WHERE ListingID = @p1";
            DbParameters = GetDbParameters(1);
            DbParameters[0].Value = listingID;
            ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: LegacyTableMissing);

            SQLCommand = "DELETE FROM " + "ListingRevisionErrors" + " WHERE ListingID = @p1";
            DbParameters = GetDbParameters(1);
            DbParameters[0].Value = listingID;
            ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: LegacyTableMissing);

            SQLCommand = "DELETE FROM " + "ListingStatusChanges" + " WHERE ListingID = @p1";
            DbParameters = GetDbParameters(1);
            DbParameters[0].Value = listingID;
            ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: LegacyTableMissing);

            // ContentID is compared as text, so listingID is converted with ToString. ContentType
            // separates listing entries from template entries that share the table.
            SQLCommand = "DELETE FROM " + "PrintHistory" + " WHERE ContentID = @p1 AND ContentType = @p2";
            DbParameters = GetDbParameters(2);
            DbParameters[0].Value = listingID.ToString();
            DbParameters[1].Value = ContentTypeEnum.Listing.ToString();
            ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: LegacyTableMissing);

            // Finds the row whose BaseListingID equals listingID, which is the edited copy. If
            // none exists, baseListingID stays 0, and the repoint updates below then match
            // ListingID = 0.
            DataTable dtBaseListing = GetListingByBaseListingID(listingID);
            long baseListingID = 0;
            if ((dtBaseListing != null) && (dtBaseListing.Rows.Count > 0))
            {
                baseListingID = Convert.ToInt64(dtBaseListing.Rows[0]["ListingID"]);
            }

            // Read before the listing row is deleted, so the ProductID and the live column values
            // are still available for the product check and the reversal.
            DataTable dtListing = GetListingByListingId(listingID, null, true);
            if ((dtListing != null) && (dtListing.Rows.Count > 0))
            {
                long productID = Convert.ToInt64(dtListing.Rows[0]["ProductID"]);
                // The listing still exists at this point, so a count of 1 means it is the only
                // listing on the product. For example, one listing and zero templates deletes the
                // product, while two listings keep it.
                if ((GetCountOfListingsForProduct(productID) <= 1) && (GetCountOfListingTemplatesForProduct(productID) == 0))
                {
                    DeleteProduct(productID);
                }
            }

            if (!isReversingEdit)
            {
                // Deleting the listing row happens only after the product check, because that
                // check counts this row as still present.
                SQLCommand = "DELETE FROM " + TableNamesEnum.Listing + " WHERE ListingID = @p1";
                DbParameters = GetDbParameters(1);
                DbParameters[0].Value = listingID;
                ExecuteSQL(SQLCommand, DbParameters);
            }

            if (isReversingEdit)
            {
                // Reversal needs both the live row and its copy. If either is missing, nothing is
                // copied and only the child-row repointing below still runs.
                if ((dtListing != null) && (dtListing.Rows.Count > 0) && (dtBaseListing != null) && (dtBaseListing.Rows.Count > 0))
                {
                    // Saved first because the column-by-column copy below overwrites eBayItemID
                    // with the copy's value.
                    string item = dtListing.Rows[0]["eBayItemID"] as string;

                    dtListing.Rows[0].BeginEdit();
                    // Copies every column by position, so the two tables must have the same column
                    // order. Both are read from the Listing table.
                    for (int i = 0; i < dtBaseListing.Rows[0].ItemArray.Length; i++)
                    {
                        dtListing.Rows[0][i] = dtBaseListing.Rows[0][i];
                    }
                    // Restores the live row's identity after the copy: its own ListingID and
                    // eBayItemID, and a null BaseListingID so it is no longer marked as a copy.
                    dtListing.Rows[0]["ListingID"] = listingID;
                    dtListing.Rows[0]["eBayItemID"] = item;
                    dtListing.Rows[0]["BaseListingID"] = DBNull.Value;
                    dtListing.Rows[0].EndEdit();

                    // Delete only marks the row. The SaveChanges call for dtBaseListing issues the
                    // DELETE, and it runs before the live row is updated.
                    dtBaseListing.Rows[0].Delete();

                    SaveChanges(dtBaseListing, TableNamesEnum.Listing.ToString(), "");
                    SaveChanges(dtListing, TableNamesEnum.Listing.ToString(), "");
                }
            }
            else
            {
                // Any copies of the deleted listing become standalone listings. BaseListingID is
                // cleared and the first two characters are stripped from eBayItemID. For example,
                // 'B-123' becomes '123', since substring from position 3 takes the rest.
                SQLCommand = "UPDATE " + TableNamesEnum.Listing + " SET BaseListingID = NULL, eBayItemID = substring(eBayItemID,3, len(eBayItemID)) WHERE BaseListingID = @p1 AND eBayItemID LIKE 'B-%'";
                DbParameters = GetDbParameters(1);
                DbParameters[0].Value = listingID;
                ExecuteSQL(SQLCommand, DbParameters);
            }

            // Moves the copy's child rows onto the live listing ID. Because the live listing's own
            // rows in these tables were deleted earlier, the copy's rows replace them instead of
            // mixing with them.
            if (isReversingEdit)
            {
                SQLCommand = string.Format("UPDATE {0} SET ListingID = @p1 WHERE ListingID = @p2", "ListingStatusChanges");
                DbParameters = GetDbParameters(2);
                DbParameters[0].Value = listingID;
                DbParameters[1].Value = baseListingID;
                ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: LegacyTableMissing);

                SQLCommand = string.Format("UPDATE {0} SET ListingID = @p1 WHERE ListingID = @p2", "ListingShippingDetails");
                DbParameters = GetDbParameters(2);
                DbParameters[0].Value = listingID;
                DbParameters[1].Value = baseListingID;
                ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: LegacyTableMissing);

                SQLCommand = string.Format("UPDATE {0} SET ListingID = @p1 WHERE ListingID = @p2", "ListingReturnPolicies");
                DbParameters = GetDbParameters(2);
                DbParameters[0].Value = listingID;
                DbParameters[1].Value = baseListingID;
                ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: LegacyTableMissing);

                SQLCommand = string.Format("UPDATE {0} SET ListingID = @p1 WHERE ListingID = @p2", "ListingRevisionErrors");
                DbParameters = GetDbParameters(2);
                DbParameters[0].Value = listingID;
                DbParameters[1].Value = baseListingID;
                ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: LegacyTableMissing);

                SQLCommand = string.Format("UPDATE {0} SET ListingID = @p1 WHERE ListingID = @p2", "ListingRevisions");
                DbParameters = GetDbParameters(2);
                DbParameters[0].Value = listingID;
                DbParameters[1].Value = baseListingID;
                ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: LegacyTableMissing);

                SQLCommand = string.Format("UPDATE {0} SET ListingID = @p1 WHERE ListingID = @p2", TableNamesEnum.ListingItemSpecifics);
                DbParameters = GetDbParameters(2);
                DbParameters[0].Value = listingID;
                DbParameters[1].Value = baseListingID;
                ExecuteSQL(SQLCommand, DbParameters);

                // The ContentType value is formatted into the SQL text, and ContentID is matched
                // against baseListingID and set to listingID.
                SQLCommand = string.Format("UPDATE {0} SET ContentID = @p1 WHERE ContentID = @p2 AND ContentType = '{1}'", "PrintHistory", ContentTypeEnum.Listing);
                DbParameters = GetDbParameters(2);
                DbParameters[0].Value = listingID;
                DbParameters[1].Value = baseListingID;
                ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: LegacyTableMissing);
            }
        }

        /// <summary>
        /// Removes only Listing rows whose BaseListingID equals the given ID, that is the copies of
        /// that listing. Rows in other tables keyed by the copies' ListingID are not touched here.
        /// </summary>
        public void DeleteListingByBaseListingId(long listingID)
        {
            string SQLCommand = "DELETE FROM " + TableNamesEnum.Listing + " WHERE BaseListingID = @p1";
            DbParameter[] DbParameters = GetDbParameters(1);
            DbParameters[0].Value = listingID;
            ExecuteSQL(SQLCommand, DbParameters);
        }

        /// <summary>
        /// Template counterpart of the listing deletion. It clears the template's child tables and
        /// print history, deletes the product when nothing else uses it, and removes the template
        /// row last.
        /// </summary>
        public void DeleteAllListingTemplateRelatedData(long listingTemplateID)
        {
            string SQLCommand;
            DbParameter[] DbParameters;

            // TemplateDescriptions, TemplateImages, TemplateShippingDetails, TemplateReturnPolicies and
            // PrintHistory are tables of older databases that no creator makes any more.
            SQLCommand = "DELETE FROM " + "TemplateDescriptions" + " WHERE ListingTemplateID = @p1";
            DbParameters = GetDbParameters(1);
            DbParameters[0].Value = listingTemplateID;
            ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: "Invalid object name");

            SQLCommand = "DELETE FROM " + "TemplateImages" + " WHERE ListingTemplateID = @p1";
            DbParameters = GetDbParameters(1);
            DbParameters[0].Value = listingTemplateID;
            ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: "Invalid object name");

            // This is the one child table here without the ignore string.
            SQLCommand = "DELETE FROM " + TableNamesEnum.ListingTemplateShippingCostOverride + " WHERE ListingTemplateID = @p1";
            DbParameters = GetDbParameters(1);
            DbParameters[0].Value = listingTemplateID;
            ExecuteSQL(SQLCommand, DbParameters);

            SQLCommand = "DELETE FROM " + "TemplateShippingDetails" + " WHERE ListingTemplateID = @p1";
            DbParameters = GetDbParameters(1);
            DbParameters[0].Value = listingTemplateID;
            ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: "Invalid object name");

            SQLCommand = "DELETE FROM " + "TemplateReturnPolicies" + " WHERE ListingTemplateID = @p1";
            DbParameters = GetDbParameters(1);
            DbParameters[0].Value = listingTemplateID;
            ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: "Invalid object name");

            // Here ContentID receives the template ID as a long, and ContentType marks the entry
            // as belonging to a template.
            SQLCommand = "DELETE FROM " + "PrintHistory" + " WHERE ContentID = @p1 AND ContentType = @p2";
            DbParameters = GetDbParameters(2);
            DbParameters[0].Value = listingTemplateID;
            DbParameters[1].Value = ContentTypeEnum.ListingTemplate.ToString();
            ExecuteSQL(SQLCommand, DbParameters, ignoreExceptionContainingString: "Invalid object name");

            // Read before the template row is deleted, so its ProductID is still available.
            DataTable dt = GetListingTemplateByListingTemplateID(listingTemplateID, null, false);
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                long productID = Convert.ToInt64(dt.Rows[0]["ProductID"]);
                // The template itself is still counted, so at most 1 template and no listings
                // means this template is the product's last user. For example, zero listings and
                // one template deletes the product.
                if ((GetCountOfListingsForProduct(productID) == 0) && (GetCountOfListingTemplatesForProduct(productID) <= 1))
                {
                    DeleteProduct(productID);
                }
            }

            SQLCommand = "DELETE FROM " + TableNamesEnum.ListingTemplates + " WHERE ListingTemplateID = @p1";
            DbParameters = GetDbParameters(1);
            DbParameters[0].Value = listingTemplateID;
            ExecuteSQL(SQLCommand, DbParameters);
        }

        /// <summary>
        /// Returns the OrderIDs that exist on only one side: orders with no transaction rows, plus
        /// transaction OrderIDs with no order row. UNION drops duplicates, and the combined result
        /// is sorted by OrderID.
        /// </summary>
        public DataTable GetOrderIDsForOrdersWithNoTransaction()
        {
            string SQLCommand = "SELECT o.OrderID" +
                " FROM " + TableNamesEnum.Orders + " o " +
                    "LEFT OUTER JOIN " + TableNamesEnum.Transactions + " t ON t.OrderID = o.OrderID" +
                " WHERE t.OrderID IS NULL" +
                " UNION" +
                " SELECT DISTINCT t.OrderID" +
                " FROM " + TableNamesEnum.Transactions + " t " +
                    "LEFT OUTER JOIN " + TableNamesEnum.Orders + " o ON o.OrderID = t.OrderID" +
                " WHERE o.OrderID IS NULL ORDER BY t.OrderID";

            return ExecuteSelectSQL(SQLCommand);
        }

        /// <summary>
        /// Returns the products of one inventory, newest ProductID first. The table is named after
        /// Products before it is returned.
        /// </summary>
        public DataTable GetAllProductsByInventoryID(long inventoryID)
        {
            string SQLCommand = "SELECT * FROM " + TableNamesEnum.Products + " WHERE InventoryID = @p1 ORDER BY ProductID DESC";
            DbParameter[] DbParameters = GetDbParameters(1);
            DbParameters[0].Value = inventoryID;

            DataTable dt = ExecuteSelectSQL(SQLCommand, DbParameters);
            dt.TableName = TableNamesEnum.Products.ToString();
            return dt;
        }
        
        /// <summary>
        /// Fetches up to maxListingsToFetch active, unflagged listings whose start time has passed
        /// and whose end time has not, both compared with UTC now. The count is placed directly
        /// into the TOP clause, and the default of 1 returns a single listing.
        /// </summary>
        public DataTable GetActiveListingsYetToFlag(long maxListingsToFetch = 1)
        {
            string SQLCommand = "SELECT TOP(" + maxListingsToFetch.ToString() + ") * FROM " + TableNamesEnum.Listing + " WHERE IsFlagged = @p1 AND ListingStatus = @p2 AND StartTime < @p3 AND EndTime > @p4";
            DbParameter[] DbParameters = GetDbParameters(4);
            DbParameters[0].Value = false;
            DbParameters[1].Value = ListingStatusCodeType.Active.ToString();
            DbParameters[2].Value = DateTime.UtcNow;
            DbParameters[3].Value = DateTime.UtcNow;
            return ExecuteSelectSQL(SQLCommand, DbParameters);
        }

        /// <summary>
        /// Same filter as GetActiveListingsYetToFlag but with IsFlagged true. The caller must pass
        /// the row limit.
        /// </summary>
        public DataTable GetActiveListingsFlagged(long maxListingsToFetch)
        {
            string SQLCommand = "SELECT TOP(" + maxListingsToFetch.ToString() + ") * FROM " + TableNamesEnum.Listing + " WHERE IsFlagged = @p1 AND ListingStatus = @p2 AND StartTime < @p3 AND EndTime > @p4";
            DbParameter[] DbParameters = GetDbParameters(4);
            DbParameters[0].Value = true;
            DbParameters[1].Value = ListingStatusCodeType.Active.ToString();
            DbParameters[2].Value = DateTime.UtcNow;
            DbParameters[3].Value = DateTime.UtcNow;
            return ExecuteSelectSQL(SQLCommand, DbParameters);
        }

        /// <summary>
        /// Sets IsFlagged on one listing, matched by ListingID.
        /// </summary>
        public void UpdateListingFlaggedStatus(long listingID, bool flaggedStatus)
        {
            string SQLCommand = "UPDATE " + TableNamesEnum.Listing + " SET IsFlagged = @p1 WHERE ListingID = @p2";
            DbParameter[] DbParameters = GetDbParameters(2);
            DbParameters[0].Value = flaggedStatus;
            DbParameters[1].Value = listingID;
            ExecuteSQL(SQLCommand, DbParameters);
        }

        /// <summary>
        /// Sets IsFlagged on every listing row that has this eBayItemID, which can be more than one
        /// row.
        /// </summary>
        public void UpdateListingFlaggedStatus(string eBayItemID, bool flaggedStatus)
        {
            string SQLCommand = "UPDATE " + TableNamesEnum.Listing + " SET IsFlagged = @p1 WHERE eBayItemID = @p2";
            DbParameter[] DbParameters = GetDbParameters(2);
            DbParameters[0].Value = flaggedStatus;
            DbParameters[1].Value = eBayItemID;
            ExecuteSQL(SQLCommand, DbParameters);
        }

        /// <summary>
        /// Sets the flag (true by default) and stamps DateLastRefreshed with the current UTC time
        /// in one statement.
        /// </summary>
        public void UpdateListingFlaggedStatusAndDateLastRefreshed(long listingID, bool flaggedStatus = true)
        {
            string SQLCommand = "UPDATE " + TableNamesEnum.Listing + " SET IsFlagged = @p1, DateLastRefreshed = @p2 WHERE ListingID = @p3";
            DbParameter[] DbParameters = GetDbParameters(3);
            DbParameters[0].Value = flaggedStatus;
            DbParameters[1].Value = DateTime.UtcNow;
            DbParameters[2].Value = listingID;
            ExecuteSQL(SQLCommand, DbParameters);
        }

        /// <summary>
        /// Collects the distinct OrderIDs of the item's transactions and recomputes each order
        /// once. For example, three transactions in two orders give two recomputations. If a
        /// shutdown starts, it returns at once and the remaining orders keep their old computed
        /// values.
        /// </summary>
        public void UpdateAllComputedFieldsForTransactionsOfItem(string eBayItemID)
        {
            DataTable dtOrderIDs = GetAllTransactionsForItem(eBayItemID);
            HashSet<string> hsOrderIDs = new HashSet<string>();
            foreach (DataRow dr in dtOrderIDs.Rows)
            {
                string orderID = dr["OrderID"] as string;
                if (!hsOrderIDs.Contains(orderID))
                {
                    hsOrderIDs.Add(orderID);
                }
            }

            foreach (string orderID in hsOrderIDs)
            {
                if (GlobalData.MainWindowViewModel.ShutdownInitiated)
                {
                    return;
                }
                UpdateAllComputedFieldsForTransactionsOfOrder(orderID);
            }
        }

        /// <summary>
        /// Loads the order and its transactions and returns without writing if either is missing.
        /// It fills the computed columns of each transaction row in memory, then saves them all
        /// with one SaveChanges. A save failure is logged and not rethrown, so callers continue
        /// with the next order.
        /// </summary>
        public void UpdateAllComputedFieldsForTransactionsOfOrder(string orderID)
        {
            DataTable dtOrder = GetOrderByID(orderID);
            if ((dtOrder == null) || (dtOrder.Rows.Count == 0))
            {
                return;
            }

            DataTable dtTransactions = GetAllTransactionsForOrder(orderID);
            if ((dtTransactions == null) || (dtTransactions.Rows.Count == 0))
            {
                return;
            }

            foreach (DataRow drt in dtTransactions.Rows)
            {
                UpdateAllComputedFieldsForTransactionsOfOrder(dtOrder.Rows[0], drt, this);
            }

            try
            {
                SaveChanges(dtTransactions, TableNamesEnum.Transactions.ToString(), "");
            }
            catch (Exception ex)
            {
                Common.LogManagerType.LogException(LogManager, ex);
            }
        }

        /// <summary>
        /// Fills the CMP_ columns of one transaction row from order totals, the item's account
        /// entries and the listed quantity. Order-level amounts are prorated by this transaction's
        /// value over the order subtotal. Fees not tied to an order are prorated by units bought
        /// over units listed. Values are rounded to 2 places and left in the row for the caller to
        /// save.
        /// </summary>
        private void UpdateAllComputedFieldsForTransactionsOfOrder(DataRow drOrder, DataRow drTransaction, IDatabaseManager DbManager)
        {
            string orderLineItemID = drTransaction["OrderLineItemID"] as string;
            string orderID = drOrder["OrderID"] as string;
            string itemID = drTransaction["ItemID"] as string;
            DateTime? dateOfFirstSale = null;

            string eBayItemID = itemID;
            DataTable dtAccountEntriesForItem = GetAllAccountEntriesForItem(eBayItemID, null);
            DataTable dt = GetListingByeBayItemID(itemID);

            double totalOtherFeesWhenNoTransactionOrder = 0;
            double totalOtherFeesRelatedToShippingLabels = 0;
            double finalValueFee = 0;
            double otherFees = 0;
            double orderSubTotal = 0;
            double itemTransactionPrice = 0;

            // The order's payment fees minus refund fees feed the CMP_PaypalFees share later. When
            // the payment amount is null, this stays 0.
            if (drOrder["PaymentTotals_FeeOrCreditAmount"] != System.DBNull.Value)
            {
                otherFees += Convert.ToDouble(drOrder["PaymentTotals_FeeOrCreditAmount"]) - Convert.ToDouble(drOrder["RefundTotals_FeeOrCreditAmount"]);
            }

            orderSubTotal = Convert.ToDouble(drOrder["Subtotal"]);
            itemTransactionPrice = Convert.ToDouble(drTransaction["TransactionPrice"]);

            // Sorts each account entry into one of three buckets: order-level fees for this order,
            // shipping label fees, and fees that cannot be tied to an order. Entries with a null
            // GrossDetailAmount, or with an OrderLineItemID belonging to another transaction, add
            // nothing.
            foreach (DataRow dra in dtAccountEntriesForItem.Rows)
            {
                if (dra["GrossDetailAmount"] != System.DBNull.Value)
                {
                    double amount = 0;
                    // When a ConversionRate is present, the entry amount is divided by it, so the
                    // gross amount is converted by that rate before use.
                    if (dra["ConversionRate"] != System.DBNull.Value)
                    {
                        amount += Convert.ToDouble(dra["GrossDetailAmount"]) / Convert.ToDouble(dra["ConversionRate"]);
                    }
                    else
                    {
                        amount += Convert.ToDouble(dra["GrossDetailAmount"]);
                    }
                    DateTime entryDate = Convert.ToDateTime(dra["Date"]);
                    DateTime.SpecifyKind(entryDate, DateTimeKind.Utc);
                    string entryType = dra["EntryType"] as string;
                    if (dra["OrderLineItemID"] == System.DBNull.Value)
                    {
                        // For FVF and Insertion, OrderLineItemID is null, but OrderID is provided
                        if ((dra["OrderID"] != System.DBNull.Value) && ((dra["OrderID"] as string).Equals(orderID)))
                        {
                            // For Insertion for multi-quantity item where another buyer has bought the item also, there
                            // will be multiple account entries with the same OrderID.
                            // For such multiple account entries we are prorating and handling each of the account entries.
                            finalValueFee += amount / orderSubTotal * itemTransactionPrice;
                        }
                        else if (entryType.Contains("Label"))
                        {
                            // For shipping label purchase, OrderId is null, but ItemId is provided
                            if (dateOfFirstSale == null)
                            {
                                // Looked up only once per transaction row, the first time a label
                                // entry is seen. If it returns null, the comparison below is false
                                // and no label fees are counted.
                                dateOfFirstSale = GetDateOfFirstSaleFromItem(itemID);
                            }

                            // Only labels bought on or after the item's first sale count toward
                            // this transaction's shipping label fees.
                            if (entryDate >= dateOfFirstSale)
                            {
                                totalOtherFeesRelatedToShippingLabels += amount;
                            }
                        }
                        else
                        {
                            // We cannot find out the orderID for the following categories
                            // 1. Refund: Even though itemID is specified for these entries for reporting, the order could be different. 
                            //            So we are just counting all the refunds of the item as total otherFees
                            // 2. Shipping and Handling 3rd party: This is again a payment made to an associated account, typically paypal.
                            // So both for 1 and 2, we are just counting all their totals.
                            totalOtherFeesWhenNoTransactionOrder += amount;
                        }
                    }
                    else if ((dra["OrderLineItemID"] as string).Equals(orderLineItemID))
                    {
                        // If itemID and transactionID match, then it is 100% accurate
                        finalValueFee += amount;
                    }
                }
            }

            // The transaction's full value is the price times the quantity purchased. For example,
            // 20 × 2 gives 40, and that becomes the weight used in every subtotal-based proration
            // below.
            int quantityThisTime = 1;
            double totalAmountTransaction = 0;

            quantityThisTime = Convert.ToInt32(drTransaction["QuantityPurchased"]);
            totalAmountTransaction += Convert.ToDouble(drTransaction["TransactionPrice"]) * quantityThisTime;


            // Pro-rating the values based on quantity purchased compared to total units sold
            double cmp_ShippingServiceCost = Convert.ToDouble(drOrder["ShippingServiceCost"]) / Convert.ToDouble(drOrder["SubTotal"]) * totalAmountTransaction;
            // Pro-rating the values based on quantity purchased compared to total units sold
            double cmp_AdjustmentAmount = Convert.ToDouble(drOrder["AdjustmentAmount"]) / Convert.ToDouble(drOrder["SubTotal"]) * totalAmountTransaction;
            // SalesTax is recorded for each transactions
            double cmp_SalesTaxAmount = ComputeSalesTaxForTransactionsOfOrder(drOrder, drTransaction);
            double transactionAdjustmentAmount = Convert.ToDouble(drTransaction["AdjustmentAmount"]);

            double cmp_TotaleBayFees = 0;
            double cmp_ShippingLabelFees = 0;
            int quantityListed = 0;

            // The listed quantity comes from the listing's Quantity. When that is null, it falls
            // back to BLManagerXXX.GetQuantityListedForallVariations for the listing's ListingID.
            // If no listing row exists, it stays 0.
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["Quantity"] != System.DBNull.Value)
                {
                    quantityListed = Convert.ToInt32(dt.Rows[0]["Quantity"]);
                }
                else
                {
                    quantityListed = BLManagerXXX.GetQuantityListedForallVariations(Convert.ToInt64(dt.Rows[0]["ListingID"]), DbManager);
                }
            }

            // Pro-rating the fees not tied to an order based on quantity purchased compared to quantity listed
            if (quantityListed > 0)
            {
                cmp_TotaleBayFees = totalOtherFeesWhenNoTransactionOrder / quantityListed * Convert.ToInt32(drTransaction["QuantityPurchased"]);
                cmp_ShippingLabelFees = totalOtherFeesRelatedToShippingLabels / quantityListed * Convert.ToInt32(drTransaction["QuantityPurchased"]);
            }

            double cmp_PaypalFees = 0;
            // Pro-rating the values based on quantity purchased compared to total units sold
            if (Convert.ToDouble(drOrder["Total"]) > 0)
            {
                cmp_PaypalFees = otherFees / Convert.ToDouble(drOrder["SubTotal"]) * totalAmountTransaction;
            }

            double cmp_HandlingCostToSeller = 0;
            // Pro-rating the values based on quantity purchased compared to total units sold
            if (Convert.ToDouble(drOrder["Total"]) > 0)
            {
                cmp_HandlingCostToSeller = Convert.ToDouble(drOrder["ActualHandlingCost"]) / Convert.ToDouble(drOrder["SubTotal"]) * totalAmountTransaction;
            }

            double cmp_ShippingCostToSeller = 0;
            // Pro-rating the values based on quantity purchased compared to total units sold
            if (Convert.ToDouble(drOrder["Total"]) > 0)
            {                
                // Shipping cost to the seller adds the label-fee share to the order's actual
                // shipping cost, then prorates the sum by this transaction's share of the
                // subtotal.
                cmp_ShippingCostToSeller = (cmp_ShippingLabelFees + Convert.ToDouble(drOrder["ActualShippingCost"])) / Convert.ToDouble(drOrder["SubTotal"]) * totalAmountTransaction;
            }

            // SetFieldValue writes into the in-memory row only. Nothing reaches the database until
            // the calling method's SaveChanges.
            SetFieldValue(drTransaction, "CMP_ShippingServiceCost", Math.Round(cmp_ShippingServiceCost, 2));
            SetFieldValue(drTransaction, "CMP_AdjustmentAmount", Math.Round(cmp_AdjustmentAmount, 2));
            SetFieldValue(drTransaction, "CMP_SalesTaxAmount", Math.Round(cmp_SalesTaxAmount, 2));
            SetFieldValue(drTransaction, "CMP_TotaleBayFees", Math.Round(cmp_TotaleBayFees, 2));
            SetFieldValue(drTransaction, "CMP_FinalValueFee", Math.Round(finalValueFee, 2));
            SetFieldValue(drTransaction, "CMP_PaypalFees", Math.Round(cmp_PaypalFees, 2));
            SetFieldValue(drTransaction, "CMP_HandlingCostToSeller", Math.Round(cmp_HandlingCostToSeller, 2));
            SetFieldValue(drTransaction, "CMP_ShippingCostToSeller", Math.Round(cmp_ShippingCostToSeller, 2));
        }

        /// <summary>
        /// Splits the order's sales tax across its transactions by value, and treats a null tax as
        /// 0. Example: tax 6 with transactions 20×2 and 10×2 gives a total of 60. The 40
        /// transaction then gets 6 * 40 / 60 = 4.
        /// </summary>
        public double ComputeSalesTaxForTransactionsOfOrder(DataRow drOrder, DataRow drTransaction)
        {
            double SalesTaxAmount = 0;

            if (drOrder["SalesTaxAmount"] != System.DBNull.Value)
            {
                SalesTaxAmount = Convert.ToDouble(drOrder["SalesTaxAmount"]);
            }

            // Transactions are reloaded from the database, so the split uses stored prices and
            // quantities, not any unsaved edits to the rows.
            DataTable dt = GetAllTransactionsForOrder(drOrder["OrderID"] as string);

            // Calculating the sum of the transaction amounts
            double totalOrderAmount = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // Rows with a null TransactionPrice are left out of the order total.
                if (dr["TransactionPrice"] != System.DBNull.Value)
                {
                    totalOrderAmount += Convert.ToDouble(dr["TransactionPrice"]) *
                                        Convert.ToInt32(dr["QuantityPurchased"]);
                }
            }

            double listingTransactionPrice = Convert.ToDouble(drTransaction["TransactionPrice"]) *
                                        Convert.ToInt32(drTransaction["QuantityPurchased"]);

            return Math.Round(SalesTaxAmount * (listingTransactionPrice / totalOrderAmount), 2);
        }

        /// <summary>
        /// Upserts each discount profile in the response, first the flat group and then the
        /// calculated group. It returns at once when the response is null. Each profile is matched
        /// on user, profile ID, discount name and flat flag. A new row is created with those key
        /// values when none matches, and every profile's name is refreshed and saved before moving
        /// on.
        /// </summary>
        public void SaveShippingDiscountProfiles(string eBayUserID, SiteCodeType siteCode, eBayAPIManager.ebaySvc.GetShippingDiscountProfilesResponseType getShippingDiscountProfilesResponse)
        {
            if (getShippingDiscountProfilesResponse == null)
            {
                return;
            }

            string categoryName;
            bool isFlatShippingDiscount;
            if ((getShippingDiscountProfilesResponse.FlatShippingDiscount != null) && (getShippingDiscountProfilesResponse.FlatShippingDiscount.DiscountProfile != null))
            {
                // The group's DiscountName, converted to text, is stored on new rows and is part
                // of the lookup key. The same profile ID under a different group name therefore
                // gets its own row.
                categoryName = getShippingDiscountProfilesResponse.FlatShippingDiscount.DiscountName.ToString();
                isFlatShippingDiscount = true;
                foreach (var discountProfile in getShippingDiscountProfilesResponse.FlatShippingDiscount.DiscountProfile)
                {
                    string discountProfileID = discountProfile.DiscountProfileID;
                    DataTable dt = GetShippingDiscountProfileByID(eBayUserID, discountProfileID, categoryName, isFlatShippingDiscount);
                    DataRow dr;
                    // SiteID is set only when a row is created. It is not part of the lookup, so
                    // an existing row keeps the site it was first saved with.
                    if (dt.Rows.Count == 0)
                    {
                        dr = dt.NewRow();
                        dr["eBayUserID"] = eBayUserID;
                        dr["SiteID"] = siteCode;
                        dr["DiscountProfileID"] = discountProfileID;
                        dr["DiscountName"] = categoryName;
                        dr["IsFlatShippingDiscount"] = isFlatShippingDiscount;
                        dt.Rows.Add(dr);
                    }
                    else
                    {
                        dr = dt.Rows[0];
                    }

                    // Set on both new and existing rows, so a renamed profile is updated in place.
                    SetFieldValue(dr, "DiscountProfileName", discountProfile.DiscountProfileName);

                    SaveChanges(dt, TableNamesEnum.eBayShippingDiscountProfiles.ToString(), "");
                }
            }

            // Same upsert as the flat group, with isFlatShippingDiscount false, so calculated
            // profiles are stored apart from flat ones.
            if ((getShippingDiscountProfilesResponse.CalculatedShippingDiscount != null) && (getShippingDiscountProfilesResponse.CalculatedShippingDiscount.DiscountProfile != null))
            {
                categoryName = getShippingDiscountProfilesResponse.CalculatedShippingDiscount.DiscountName.ToString();
                isFlatShippingDiscount = false;
                foreach (var discountProfile in getShippingDiscountProfilesResponse.CalculatedShippingDiscount.DiscountProfile)
                {
                    string discountProfileID = discountProfile.DiscountProfileID;
                    DataTable dt = GetShippingDiscountProfileByID(eBayUserID, discountProfileID, categoryName, isFlatShippingDiscount);
                    DataRow dr;
                    if (dt.Rows.Count == 0)
                    {
                        dr = dt.NewRow();
                        dr["eBayUserID"] = eBayUserID;
                        dr["SiteID"] = siteCode;
                        dr["DiscountProfileID"] = discountProfileID;
                        dr["DiscountName"] = categoryName;
                        dr["IsFlatShippingDiscount"] = isFlatShippingDiscount;
                        dt.Rows.Add(dr);
                    }
                    else
                    {
                        dr = dt.Rows[0];
                    }

                    SetFieldValue(dr, "DiscountProfileName", discountProfile.DiscountProfileName);

                    SaveChanges(dt, TableNamesEnum.eBayShippingDiscountProfiles.ToString(), "");
                }
            }
        }

        /// <summary>
        /// Returns the rows matching all four key columns. An empty table means the profile is new,
        /// and its schema is what the caller uses to build the new row.
        /// </summary>
        private DataTable GetShippingDiscountProfileByID(string eBayUserID, string discountProfileID, string discountName, bool isFlatShippingDiscount)
        {
            string SQLCommand = "SELECT * FROM " + TableNamesEnum.eBayShippingDiscountProfiles +
                                " WHERE eBayUserID = @p1 AND DiscountProfileID = @p2 AND DiscountName = @p3 AND IsFlatShippingDiscount = @p4";
            DbParameter[] DbParameters = GetDbParameters(4);
            DbParameters[0].Value = eBayUserID;
            DbParameters[1].Value = discountProfileID;
            DbParameters[2].Value = discountName;
            DbParameters[3].Value = isFlatShippingDiscount;
            return ExecuteSelectSQL(SQLCommand, DbParameters);
        }

        /// <summary>
        /// Lists one user's profiles for one site, comparing SiteID with the site code's name.
        /// </summary>
        public DataTable GetAllShippingDiscountProfilesForUser(string eBayUserID, SiteCodeType siteCode)
        {
            string SQLCommand = "SELECT * FROM " + TableNamesEnum.eBayShippingDiscountProfiles + " WHERE eBayUserID = @p1 AND SiteID = @p2";
            DbParameter[] DbParameters = GetDbParameters(2);
            DbParameters[0].Value = eBayUserID;
            DbParameters[1].Value = siteCode.ToString();
            return ExecuteSelectSQL(SQLCommand, DbParameters);
        }

        /// <summary>
        /// Combines listings whose product SKU matches with those whose variation SKU matches. If
        /// either lookup returns null, the result is null. Merge adds the variation rows into the
        /// product table, and rows are combined only when the table carries a primary key they
        /// share.
        /// </summary>
        public DataTable FindAllNonEndedListingsBySKU(string sku)
        {
            DataTable dtProducts = FindAllNonEndedListingsByProductSKU(sku);
            if (dtProducts == null)
            {
                return null;
            }

            DataTable dtVariations = FindAllNonEndedListingsByVariationSKU(sku);
            if (dtVariations == null)
            {
                return null;
            }

            dtProducts.Merge(dtVariations);
            return dtProducts;
        }

        /// <summary>
        /// Same combination as the non-ended search, restricted to active listings.
        /// </summary>
        public DataTable FindAllActiveListingsBySKU(string sku)
        {
            DataTable dtProducts = FindAllActiveListingsByProductSKU(sku);
            if (dtProducts == null)
            {
                return null;
            }

            DataTable dtVariations = FindAllActiveListingsByVariationSKU(sku);
            if (dtVariations == null)
            {
                return null;
            }

            dtProducts.Merge(dtVariations);
            return dtProducts;
        }

        /// <summary>
        /// Same combination as the non-ended search, with no status filter.
        /// </summary>
        public DataTable FindAllListingsBySKU(string sku)
        {
            DataTable dtProducts = FindAllListingsByProductSKU(sku);
            if (dtProducts == null)
            {
                return null;
            }

            DataTable dtVariations = FindAllListingsByVariationSKU(sku);
            if (dtVariations == null)
            {
                return null;
            }

            dtProducts.Merge(dtVariations);
            return dtProducts;
        }

        /// <summary>
        /// Matches through the listing's product. Base copies (rows with a BaseListingID) are
        /// excluded, so only live listings are returned.
        /// </summary>
        public DataTable FindAllActiveListingsByProductSKU(string sku)
        {
            string SQLCommand = "SELECT l.* FROM " + TableNamesEnum.Listing + " l INNER JOIN " + TableNamesEnum.Products + " p ON p.ProductID = l.ProductID" +
                                " WHERE p.SKU = @p1 AND l.ListingStatus = @p2 AND l.BaseListingID IS NULL";
            DbParameter[] DbParameters = GetDbParameters(2);
            DbParameters[0].Value = sku;
            DbParameters[1].Value = ListingStatusCodeType.Active.ToString();
            return ExecuteSelectSQL(SQLCommand, DbParameters);
        }

        /// <summary>
        /// All statuses are included, but base copies are still excluded.
        /// </summary>
        public DataTable FindAllListingsByProductSKU(string sku)
        {
            string SQLCommand = "SELECT l.* FROM " + TableNamesEnum.Listing + " l INNER JOIN " + TableNamesEnum.Products + " p ON p.ProductID = l.ProductID" +
                                " WHERE p.SKU = @p1 AND l.BaseListingID IS NULL";
            DbParameter[] DbParameters = GetDbParameters(1);
            DbParameters[0].Value = sku;
            return ExecuteSelectSQL(SQLCommand, DbParameters);
        }

        /// <summary>
        /// Non-ended means a status that is null, empty or Active. A listing with any other stored
        /// status is left out.
        /// </summary>
        public DataTable FindAllNonEndedListingsByProductSKU(string sku)
        {
            string SQLCommand = "SELECT l.* FROM " + TableNamesEnum.Listing + " l INNER JOIN " + TableNamesEnum.Products + " p ON p.ProductID = l.ProductID" +
                                " WHERE p.SKU = @p1 AND (l.ListingStatus IS NULL OR l.ListingStatus = '' OR l.ListingStatus = @p2) AND l.BaseListingID IS NULL";
            DbParameter[] DbParameters = GetDbParameters(2);
            DbParameters[0].Value = sku;
            DbParameters[1].Value = ListingStatusCodeType.Active.ToString();
            return ExecuteSelectSQL(SQLCommand, DbParameters);
        }

        /// <summary>
        /// Accepts a null or Active status, but not an empty one. Unlike the other product-SKU
        /// searches, it does not exclude base copies.
        /// </summary>
        public DataTable FindAllActiveOrSavedListingsByProductSKU(string sku)
        {
            string SQLCommand = "SELECT l.* FROM " + TableNamesEnum.Listing + " l INNER JOIN " + TableNamesEnum.Products + " p ON p.ProductID = l.ProductID" +
                                " WHERE p.SKU = @p1 AND (l.ListingStatus IS NULL OR l.ListingStatus = @p2)";
            DbParameter[] DbParameters = GetDbParameters(2);
            DbParameters[0].Value = sku;
            DbParameters[1].Value = ListingStatusCodeType.Active.ToString();
            return ExecuteSelectSQL(SQLCommand, DbParameters);
        }
    }
}
