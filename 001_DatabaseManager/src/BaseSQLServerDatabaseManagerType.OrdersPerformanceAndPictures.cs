/*
 * Saves marketplace orders, performance timings and picture records through the class's shared SQL
 * helpers GetDbParameters, ExecuteSelectSQL and SaveChanges. Saving an order reads any existing
 * row by OrderID, copies the API order object into that DataRow column by column, and writes the
 * table back, so one call either inserts or updates. Performance data objects form a tree that is
 * flattened recursively into PerformanceData rows, and only while debug mode is on. Picture
 * insertion first looks for an existing record by uploaded URL; otherwise it may download a local
 * copy and falls back to storing the URL as LocalPath, which keeps such rows out of the upload
 * queue query. The remaining methods are parameterised reads returning DataTables, a grouping of
 * variation pictures, and a SQL builder for the pictures view.
 */
using Common.DataObject;
using DataObject;
using eBayAPIManager.ebaySvc;
using GlobalData;
using Microsoft.Azure.Cosmos;
using Microsoft.Azure.Cosmos.Linq;
using Microsoft.Azure.Cosmos.Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web.UI.WebControls;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Upserts one order row. Errors are not rethrown: they are recorded in mySqlResponse and
        /// passed to HandleException, so callers must inspect the response to learn whether the
        /// save worked.
        /// </summary>
        private void SaveOrder(out MySqlResponseType mySqlResponse, OrderType order, DateTime dateLastRefreshed, SiteCodeType siteCode, long shippingAddressID, long mlShippingAddressID)
        {
            // The out parameter is assigned before the try block, so the caller always gets a
            // response object, even when an exception is recorded.
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.BaseSQLServerDatabaseManagerType_SaveOrder;
            mySqlResponse.PerformanceDataObject.AddInput("OrderID", order.OrderID);
            DateTime dtMethodStart = DateTime.UtcNow;
            try
            {
                // Reading the existing row first is what turns this method into an upsert. One
                // matching row means update and no row means insert, and the same DataTable is
                // later handed to SaveChanges.
                string sql = "SELECT * FROM " + Common.TableNamesEnum.Orders.ToString() + " WHERE OrderID = @p1";

                // GetDbParameters(1) returns a single parameter that binds to the @p1 placeholder
                // in the SQL above.
                DbParameter[] dbParameters = GetDbParameters(1);
                dbParameters[0].Value = order.OrderID;
                DataTable dtOrders = this.ExecuteSelectSQL(sql, dbParameters);

                DataRow drOrder;
                bool bAddRow = false;
                if (dtOrders.Rows.Count > 0)
                {
                    //this is an update
                    drOrder = dtOrders.Rows[0];
                }
                else
                {
                    //this is an insert
                    drOrder = dtOrders.NewRow();
                    // The new row is only created here. It is added to dtOrders at the end of the
                    // method, so until then its RowState stays Detached.
                    bAddRow = true;
                }

                // AcceptChanges marks the fetched row Unchanged, so any Modified state checked
                // near the end of the method comes only from the SetFieldValue calls below.
                if (bAddRow == false)
                {
                    //i.e. we are doing an update
                    drOrder.AcceptChanges();
                }

                // The site is taken from the first transaction. An order with a null or empty
                // TransactionArray throws here, and the catch block records the error.
                SiteCodeType orderSiteCodeType = order.TransactionArray[0].TransactionSiteID;

                SetFieldValue(drOrder, "OrderID", order.OrderID);
                SetFieldValue(drOrder, "SellerUserID", order.SellerUserID);
                SetFieldValue(drOrder, "SiteID", orderSiteCodeType.ToString());
                // Missing amount objects are stored as 0 rather than NULL. The same pattern
                // applies to AmountPaid, AmountSaved, RefundAmount and Subtotal.
                SetFieldValue(drOrder, "AdjustmentAmount", order.AdjustmentAmount != null ? order.AdjustmentAmount.Value : 0);
                SetFieldValue(drOrder, "AmountPaid", order.AmountPaid != null ? order.AmountPaid.Value : 0);
                SetFieldValue(drOrder, "AmountSaved", order.AmountSaved != null ? order.AmountSaved.Value : 0);
                SetFieldValue(drOrder, "BuyerCheckoutMessage", order.BuyerCheckoutMessage);
                SetFieldValue(drOrder, "BuyerUserID", order.BuyerUserID);

                // The API types pair many fields with a *Specified flag, and a value is only
                // meaningful when its flag is true. Unspecified enums become empty strings, and
                // unspecified dates, bools and ints become NULL.
                if (order.CheckoutStatus != null)
                {
                    SetFieldValue(drOrder, "CheckoutStatus_eBayPaymentStatus", order.CheckoutStatus.eBayPaymentStatusSpecified ? order.CheckoutStatus.eBayPaymentStatus.ToString() : string.Empty);
                    SetFieldValue(drOrder, "CheckoutStatus_IntegratedMerchantCreditCardEnabled", order.CheckoutStatus.IntegratedMerchantCreditCardEnabledSpecified ? order.CheckoutStatus.IntegratedMerchantCreditCardEnabled : (bool?)null);
                    SetFieldValue(drOrder, "CheckoutStatus_LastModifiedTime", order.CheckoutStatus.LastModifiedTimeSpecified ? order.CheckoutStatus.LastModifiedTime : (DateTime?)null);
                    SetFieldValue(drOrder, "CheckoutStatus_PaymentMethod", order.CheckoutStatus.PaymentMethodSpecified ? order.CheckoutStatus.PaymentMethod.ToString() : string.Empty);
                    SetFieldValue(drOrder, "CheckoutStatus_Status", order.CheckoutStatus.StatusSpecified ? order.CheckoutStatus.Status.ToString() : string.Empty);
                }
                else
                {
                    // With no checkout status, every CheckoutStatus column is cleared explicitly,
                    // so an update also wipes values stored by an earlier save.
                    SetFieldValue(drOrder, "CheckoutStatus_eBayPaymentStatus", string.Empty);
                    SetFieldValue(drOrder, "CheckoutStatus_IntegratedMerchantCreditCardEnabled", (bool?)null);
                    SetFieldValue(drOrder, "CheckoutStatus_LastModifiedTime", (DateTime?)null);
                    SetFieldValue(drOrder, "CheckoutStatus_PaymentMethod", string.Empty);
                    SetFieldValue(drOrder, "CheckoutStatus_Status", string.Empty);
                }

                SetFieldValue(drOrder, "CreatedTime", order.CreatedTimeSpecified ? order.CreatedTime : (DateTime?)null);
                SetFieldValue(drOrder, "CreatingUserRole", order.CreatingUserRoleSpecified ? order.CreatingUserRole.ToString() : string.Empty);
                SetFieldValue(drOrder, "IntegratedMerchantCreditCardEnabled", order.IntegratedMerchantCreditCardEnabledSpecified ? order.IntegratedMerchantCreditCardEnabled : (bool?)null);
                SetFieldValue(drOrder, "IsMultiLegShipping", order.IsMultiLegShippingSpecified ? order.IsMultiLegShipping : (bool?)null);

                // When MultiLegShippingDetails is present but SellerShipmentToLogisticsProvider is
                // null, none of the ML_ columns are written. An update then keeps their previous
                // values.
                if (order.MultiLegShippingDetails != null)
                {
                    if (order.MultiLegShippingDetails.SellerShipmentToLogisticsProvider != null)
                    {
                        // The shipping cost defaults to 0 when either ShippingServiceDetails or
                        // its TotalShippingCost is missing.
                        double dMLTotalShippingCost = 0;
                        if (order.MultiLegShippingDetails.SellerShipmentToLogisticsProvider.ShippingServiceDetails != null && order.MultiLegShippingDetails.SellerShipmentToLogisticsProvider.ShippingServiceDetails.TotalShippingCost != null)
                        {
                            dMLTotalShippingCost = order.MultiLegShippingDetails.SellerShipmentToLogisticsProvider.ShippingServiceDetails.TotalShippingCost.Value;
                        }

                        if (order.MultiLegShippingDetails.SellerShipmentToLogisticsProvider.ShippingServiceDetails != null)
                        {
                            SetFieldValue(drOrder, "ML_ShippingService", order.MultiLegShippingDetails.SellerShipmentToLogisticsProvider.ShippingServiceDetails.ShippingService);
                            SetFieldValue(drOrder, "ML_TotalShippingCost", dMLTotalShippingCost);
                        }
                        else
                        {
                            SetFieldValue(drOrder, "ML_ShippingService", string.Empty);
                            SetFieldValue(drOrder, "ML_TotalShippingCost", 0);
                        }

                        SetFieldValue(drOrder, "ML_ShippingTimeMax", order.MultiLegShippingDetails.SellerShipmentToLogisticsProvider.ShippingTimeMaxSpecified ? order.MultiLegShippingDetails.SellerShipmentToLogisticsProvider.ShippingTimeMax : (int?)null);
                        SetFieldValue(drOrder, "ML_ShippingTimeMin", order.MultiLegShippingDetails.SellerShipmentToLogisticsProvider.ShippingTimeMinSpecified ? order.MultiLegShippingDetails.SellerShipmentToLogisticsProvider.ShippingTimeMin : (int?)null);
                        // Address IDs of 0 or below mean no stored address, so they are written as
                        // NULL instead of as an invalid foreign key.
                        SetFieldValue(drOrder, "ML_ShipToAddressID", mlShippingAddressID <= 0 ? (long?)null : mlShippingAddressID);
                    }
                }
                else
                {
                    SetFieldValue(drOrder, "ML_ShippingService", string.Empty);
                    SetFieldValue(drOrder, "ML_TotalShippingCost", 0);
                    SetFieldValue(drOrder, "ML_ShippingTimeMax", (int?)null);
                    SetFieldValue(drOrder, "ML_ShippingTimeMin", (int?)null);
                    SetFieldValue(drOrder, "ML_ShipToAddressID", (long?)null);
                }

                SetFieldValue(drOrder, "OrderStatus", order.OrderStatusSpecified ? order.OrderStatus.ToString() : string.Empty);
                SetFieldValue(drOrder, "PaidTime", order.PaidTimeSpecified ? order.PaidTime : (DateTime?)null);

                if (order.PaymentHoldDetails != null)
                {
                    SetFieldValue(drOrder, "PaymentHoldDetails_ExpectedReleaseDate", order.PaymentHoldDetails.ExpectedReleaseDateSpecified ? order.PaymentHoldDetails.ExpectedReleaseDate : (DateTime?)null);
                    SetFieldValue(drOrder, "PaymentHoldDetails_NumOfReqSellerActions", order.PaymentHoldDetails.NumOfReqSellerActionsSpecified ? order.PaymentHoldDetails.NumOfReqSellerActions : (int?)null);
                    // Required seller actions are stored as one comma-separated string of enum
                    // names. For example, actions A and B are stored as "A,B", and a missing array
                    // is stored as an empty string.
                    if (order.PaymentHoldDetails.RequiredSellerActionArray != null)
                    {
                        StringBuilder sbPaymentHoldDetailsRequiredSellerActionsStrings = new StringBuilder();
                        foreach (RequiredSellerActionCodeType rsact in order.PaymentHoldDetails.RequiredSellerActionArray)
                        {
                            // A comma is added only before the second and later items, so the
                            // result has no leading or trailing separator.
                            if (sbPaymentHoldDetailsRequiredSellerActionsStrings.Length > 0)
                            {
                                sbPaymentHoldDetailsRequiredSellerActionsStrings.Append(",");
                            }

                            sbPaymentHoldDetailsRequiredSellerActionsStrings.Append(rsact.ToString());
                        }

                        SetFieldValue(drOrder, "PaymentHoldDetails_RequiredSellerActions", sbPaymentHoldDetailsRequiredSellerActionsStrings.ToString());
                    }
                    else
                    {
                        SetFieldValue(drOrder, "PaymentHoldDetails_RequiredSellerActions", string.Empty);
                    }
                }
                else
                {
                    SetFieldValue(drOrder, "PaymentHoldDetails_ExpectedReleaseDate", (DateTime?)null);
                    SetFieldValue(drOrder, "PaymentHoldDetails_NumOfReqSellerActions", (int?)null);
                    SetFieldValue(drOrder, "PaymentHoldDetails_RequiredSellerActions", string.Empty);
                }

                SetFieldValue(drOrder, "PaymentHoldStatus", order.PaymentHoldStatusSpecified ? order.PaymentHoldStatus.ToString() : string.Empty);

                // Payment methods are flattened the same way, into a comma-joined list of enum
                // names.
                if (order.PaymentMethods != null)
                {
                    StringBuilder sbPaymentMethodStrings = new StringBuilder();
                    foreach (BuyerPaymentMethodCodeType bpmct in order.PaymentMethods)
                    {
                        if (sbPaymentMethodStrings.Length > 0)
                        {
                            sbPaymentMethodStrings.Append(",");
                        }

                        sbPaymentMethodStrings.Append(bpmct.ToString());
                    }

                    SetFieldValue(drOrder, "PaymentMethods", sbPaymentMethodStrings.ToString());
                }
                else
                {
                    SetFieldValue(drOrder, "PaymentMethods", string.Empty);
                }

                SetFieldValue(drOrder, "RefundAmount", order.RefundAmount != null ? order.RefundAmount.Value : 0);
                SetFieldValue(drOrder, "RefundStatus", order.RefundStatus);
                SetFieldValue(drOrder, "ShippedTime", order.ShippedTimeSpecified ? order.ShippedTime : (DateTime?)null);

                // A non-positive shippingAddressID leaves the column untouched. An update keeps
                // the address already stored, and an insert gets the column's default.
                if (shippingAddressID > 0)
                {
                    SetFieldValue(drOrder, "ShippingAddressID", shippingAddressID);
                }

                // Without a selected shipping service, both shipping columns are left as they were
                // instead of being cleared.
                if (order.ShippingServiceSelected != null)
                {
                    SetFieldValue(drOrder, "ShippingServiceSelected", order.ShippingServiceSelected.ShippingService != null ? order.ShippingServiceSelected.ShippingService : string.Empty);
                    SetFieldValue(drOrder, "ShippingServiceCost", order.ShippingServiceSelected.ShippingServiceCost != null ? order.ShippingServiceSelected.ShippingServiceCost.Value : 0);
                }

                SetFieldValue(drOrder, "Subtotal", order.Subtotal != null ? order.Subtotal.Value : 0);
                // Total is read without a null check, and its currency also supplies the Currency
                // column further down.
                SetFieldValue(drOrder, "Total", order.Total.Value);

                // Sales tax columns are written only for the parts the order supplies. Anything
                // absent keeps its stored value on update.
                if (order.ShippingDetails != null)
                {
                    if (order.ShippingDetails.SalesTax != null)
                    {
                        if (order.ShippingDetails.SalesTax.SalesTaxPercentSpecified)
                        {
                            SetFieldValue(drOrder, "SalesTaxPercent", (double)order.ShippingDetails.SalesTax.SalesTaxPercent);
                        }

                        SetFieldValue(drOrder, "SalesTaxState", order.ShippingDetails.SalesTax.SalesTaxState);
                        if (order.ShippingDetails.SalesTax.ShippingIncludedInTaxSpecified)
                        {
                            SetFieldValue(drOrder, "ShippingIncludedInTax", order.ShippingDetails.SalesTax.ShippingIncludedInTax);
                        }

                        if (order.ShippingDetails.SalesTax.SalesTaxAmount != null)
                        {
                            SetFieldValue(drOrder, "SalesTaxAmount", order.ShippingDetails.SalesTax.SalesTaxAmount.Value);
                        }
                    }
                }

                // Payment and refund totals are summed across all monetary transactions. For
                // example, payments of 10.00 and 5.50 with fees of -0.30 and -0.20 give
                // PaymentTotals_Amount 15.50 and PaymentTotals_FeeOrCreditAmount -0.50. Without
                // MonetaryDetails, all four totals are written as 0.
                double dPaymentTotalsAmount = 0;
                double dPaymentTotalsFeeOrCreditAmount = 0;
                double dRefundTotalsAmount = 0;
                double dRefundTotalsFeeOrCreditAmount = 0;
                if (order.MonetaryDetails != null)
                {
                    if (order.MonetaryDetails.Payments != null)
                    {
                        foreach (PaymentTransactionType ptt in order.MonetaryDetails.Payments.Payment)
                        {
                            if (ptt.PaymentAmount != null)
                            {
                                dPaymentTotalsAmount += ptt.PaymentAmount.Value;
                            }

                            if (ptt.FeeOrCreditAmount != null)
                            {
                                dPaymentTotalsFeeOrCreditAmount += ptt.FeeOrCreditAmount.Value;
                            }
                        }
                    }

                    if (order.MonetaryDetails.Refunds != null)
                    {
                        foreach (RefundTransactionInfoType rt in order.MonetaryDetails.Refunds.Refund)
                        {
                            if (rt.RefundAmount != null)
                            {
                                dRefundTotalsAmount += rt.RefundAmount.Value;
                            }

                            if (rt.FeeOrCreditAmount != null)
                            {
                                dRefundTotalsFeeOrCreditAmount += rt.FeeOrCreditAmount.Value;
                            }
                        }
                    }
                }

                SetFieldValue(drOrder, "PaymentTotals_Amount", dPaymentTotalsAmount);
                SetFieldValue(drOrder, "PaymentTotals_FeeOrCreditAmount", dPaymentTotalsFeeOrCreditAmount);
                SetFieldValue(drOrder, "RefundTotals_Amount", dRefundTotalsAmount);
                SetFieldValue(drOrder, "RefundTotals_FeeOrCreditAmount", dRefundTotalsFeeOrCreditAmount);

                SetFieldValue(drOrder, "Currency", order.Total.currencyID.ToString());

                // IsPureBTImported is forced to false on every save through this method.
                SetFieldValue(drOrder, "IsPureBTImported", false);
                // Paid and shipped flags are derived from whether the API supplied the
                // corresponding timestamps, not from OrderStatus.
                SetFieldValue(drOrder, "IsPaid", order.PaidTimeSpecified);
                SetFieldValue(drOrder, "IsShipped", order.ShippedTimeSpecified);

                // IsReimbursed is only ever set to true, when the refund is above 0. A zero or
                // missing refund leaves the stored flag as it was.
                if (order.RefundAmount != null)
                {
                    if (order.RefundAmount.Value > 0)
                    {
                        SetFieldValue(drOrder, "IsReimbursed", true);
                    }
                }

                // ListingSiteID comes from the item's own Site when specified. Otherwise it falls
                // back to the Site column of the stored listing with the same item ID. If no
                // listing is found, the column is left unchanged.
                TransactionType transaction = order.TransactionArray[0];
                if (transaction.Item != null)
                {
                    if (transaction.Item.SiteSpecified)
                    {
                        SetFieldValue(drOrder, "ListingSiteID", transaction.Item.Site.ToString());
                    }
                    else
                    {
                        DataTable dtListing = GetListingByeBayItemID(transaction.Item.ItemID);
                        if (dtListing != null)
                        {
                            if (dtListing.Rows.Count > 0)
                            {
                                string siteCodeTypeString = dtListing.Rows[0]["Site"] as string;
                                // Enum.Parse needs the stored Site text to be an exact
                                // SiteCodeType name. Any other value throws and ends the save
                                // through the catch block.
                                SiteCodeType sct = (SiteCodeType)Enum.Parse(typeof(SiteCodeType), siteCodeTypeString);
                                SetFieldValue(drOrder, "ListingSiteID", sct.ToString());
                            }
                        }
                    }
                }

                // External transactions are joined as "ID (status)" or just "ID". For example, X1
                // with a status and X2 without one build "X1 (status),X2,", and TrimEnd then drops
                // the trailing comma.
                if (order.ExternalTransaction != null && order.ExternalTransaction.Length > 0)
                {
                    string sExternalTransactionIDs = string.Empty;
                    foreach (ExternalTransactionType ett in order.ExternalTransaction)
                    {
                        if (ett.ExternalTransactionStatusSpecified)
                        {
                            sExternalTransactionIDs = sExternalTransactionIDs + ett.ExternalTransactionID + " (" + ett.ExternalTransactionStatus.ToString() + "),";
                        }
                        else
                        {
                            sExternalTransactionIDs = sExternalTransactionIDs + ett.ExternalTransactionID + ",";
                        }
                    }

                    sExternalTransactionIDs = sExternalTransactionIDs.TrimEnd(",".ToCharArray());
                    SetFieldValue(drOrder, "ExternalTransactionIDs", sExternalTransactionIDs);
                }

                if (order.CancelStatusSpecified)
                {
                    SetFieldValue(drOrder, "CancelStatus", order.CancelStatus.ToString());
                }

                if (order.ShippingDetails != null)
                {
                    if (order.ShippingDetails.SellingManagerSalesRecordNumberSpecified)
                    {
                        SetFieldValue(drOrder, "SellingManagerSalesRecordNumber", order.ShippingDetails.SellingManagerSalesRecordNumber);
                    }
                }

                // DateLastRefreshed is stamped only on an existing row that the calls above
                // actually changed. A new row is still Detached at this point, so inserts do not
                // set it here.
                if (drOrder.RowState == DataRowState.Modified)
                {
                    SetFieldValue(drOrder, "DateLastRefreshed", dateLastRefreshed);
                }

                // The new row must be attached to the table before SaveChanges, or the insert is
                // not seen.
                if (bAddRow == true)
                {
                    dtOrders.Rows.Add(drOrder);
                }

                // SaveChanges receives the whole DataTable and works out from the row states
                // whether to insert or update.
                SaveChanges(dtOrders, Common.TableNamesEnum.Orders.ToString(), string.Empty);
                return;
            }
            catch (Exception exc)
            {
                // The exception is tagged with this class as its source before being recorded and
                // handled.
                exc.Source = MessageSource.BaseSQLServerDatabaseManagerType.ToString();
                mySqlResponse.AddExceptionMessage(exc);
                this.HandleException(exc);
                return;
            }
            finally
            {
                // Timing runs in finally, so it is recorded for both successful and failed saves.
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - dtMethodStart).TotalMilliseconds;
            }
        }

        /// <summary>
        /// Returns every order row with the given buyer user ID. An unknown buyer gives an empty
        /// table.
        /// </summary>
        public DataTable GetOrdersForBuyer(string buyerUserID)
        {
            string sql = "SELECT * FROM " + Common.TableNamesEnum.Orders.ToString() + " WHERE BuyerUserID = @p1";
            DbParameter[] arParameters = this.GetDbParameters(1);
            arParameters[0].Value = buyerUserID;
            DataTable dt = this.ExecuteSelectSQL(sql, arParameters);
            return dt;
        }

        /// <summary>
        /// Uses the same OrderID lookup that SaveOrder runs before deciding between insert and
        /// update.
        /// </summary>
        public DataTable GetOrderByID(string orderID)
        {
            string sql = "SELECT * FROM " + Common.TableNamesEnum.Orders.ToString() + " WHERE OrderID = @p1";
            DbParameter[] arParameters = this.GetDbParameters(1);
            arParameters[0].Value = orderID;
            DataTable dt = this.ExecuteSelectSQL(sql, arParameters);
            return dt;
        }

        /// <summary>
        /// Returns true without writing anything when debug mode is off. When it is on, it returns
        /// the SaveChanges result, or false if anything throws, because the exception is swallowed.
        /// </summary>
        public bool SavePerformanceData(PerformanceDataDOType performanceDataDO)
        {
            if (MainWindowViewModel.IsDebugModeEnabled == true)
            {
                try
                {
                    // Only the root object's duration is recomputed here, from its StartTime to
                    // now. Child objects keep whatever duration they already hold.
                    performanceDataDO.TotalExecutionTimeInMS = (DateTime.UtcNow - performanceDataDO.StartTime).TotalMilliseconds;

                    // The always-false condition 1 = 2 returns an empty table that still has the
                    // PerformanceData schema, ready for new rows.
                    string sql = "SELECT * FROM " + Common.TableNamesEnum.PerformanceData.ToString() + " WHERE 1 = 2";
                    DataTable dtItemSpecData = this.ExecuteSelectSQL(sql, null);
                    SetPerformanceData(dtItemSpecData, performanceDataDO);
                    return this.SaveChanges(dtItemSpecData, Common.TableNamesEnum.PerformanceData.ToString(), string.Empty);
                }
                catch (Exception)
                {
                }

                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Adds one row for the given object and then recurses into its children depth first, so
        /// the whole tree ends up as flat rows in the same table.
        /// </summary>
        private void SetPerformanceData(DataTable dtPerformanceData, PerformanceDataDOType performanceDataDO)
        {
            DataRow dr = dtPerformanceData.NewRow();
            dr["ReferenceID"] = performanceDataDO.ReferenceID;
            dr["EntityType"] = performanceDataDO.EntityType;
            dr["EntityName"] = performanceDataDO.EntityName;
            dr["TotalNumInvocations"] = performanceDataDO.TotalNumInvocations;
            dr["TotalExecutionTimeInMS"] = performanceDataDO.TotalExecutionTimeInMS;
            dr["StartTime"] = performanceDataDO.StartTime;
            dr["Input"] = performanceDataDO.Input;

            dtPerformanceData.Rows.Add(dr);

            foreach (PerformanceDataDOType childPerformanceDataDOType in performanceDataDO.ChildrenPerformanceDataDOs)
            {
                // Each child's ReferenceID is overwritten with its parent's before recursing, so
                // every row from one tree shares the root's ReferenceID.
                childPerformanceDataDOType.ReferenceID = performanceDataDO.ReferenceID;
                this.SetPerformanceData(dtPerformanceData, childPerformanceDataDOType);
            }
        }

        /// <summary>
        /// Returns a two-element array. Element 0 is the picture ID, or -1 on failure, and element
        /// 1 is the MySqlResponseType with any errors and timing. Element 0 holds an int -1 but a
        /// long ID, so callers should convert it rather than unbox it to one fixed type.
        /// </summary>
        public object[] InsertPictureAsync(PictureDOType pictureDO, long listingID, IDatabaseManager DbManager)
        {
            object[] arReturn = new object[2];
            arReturn[0] = -1;
            arReturn[1] = null;
            MySqlResponseType mySqlResponse = new MySqlResponseType();
            arReturn[1] = mySqlResponse;
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.BaseSQLServerDatabaseManagerType_InsertPictureAsync;
            DateTime dtMethodStart = DateTime.UtcNow;
            try
            {
                PictureDOType pictureDOInDb;
                // Without an uploaded path there is nothing to deduplicate on, so the lookup is
                // skipped and a new record is always saved.
                if (!string.IsNullOrWhiteSpace(pictureDO.UploadedPath))
                {
                    pictureDOInDb = GetPictureByUploadedPathOreBayUploadedPath(pictureDO.UploadedPath);
                }
                else
                {
                    pictureDOInDb = null;
                }

                // An existing record with the same URL wins. Its stored fields are copied onto the
                // caller's pictureDO and no new row is written. The finally block still records
                // timing on this early return.
                if (pictureDOInDb != null)
                {
                    //we have already imported this picture
                    pictureDO.PictureID = pictureDOInDb.PictureID;
                    pictureDO.LocalComputerName = pictureDOInDb.LocalComputerName;
                    pictureDO.LocalPath = pictureDOInDb.LocalPath;
                    pictureDO.UploadedPath = pictureDOInDb.UploadedPath;
                    pictureDO.eBayUploadedPath = pictureDOInDb.eBayUploadedPath;
                    pictureDO.PictureSource = pictureDOInDb.PictureSource;
                    pictureDO.UseByDate = pictureDOInDb.UseByDate;
                    // Nullable dates are copied only when present, so the caller's own values
                    // survive where the stored record has none.
                    if (pictureDOInDb.DateUploaded.HasValue == true)
                    {
                        pictureDO.DateUploaded = pictureDOInDb.DateUploaded.Value;
                    }

                    if (pictureDOInDb.CreationDate.HasValue == true)
                    {
                        pictureDO.CreationDate = pictureDOInDb.CreationDate.Value;
                    }

                    if (pictureDOInDb.LastModificationDate.HasValue == true)
                    {
                        pictureDO.LastModificationDate = pictureDOInDb.LastModificationDate;
                    }

                    pictureDO.PictureTitle = pictureDOInDb.PictureTitle;
                    pictureDO.LocalImageWidth = pictureDOInDb.LocalImageWidth;
                    pictureDO.LocalImageHeight = pictureDOInDb.LocalImageHeight;
                    pictureDO.PictureLastModifiedOn = pictureDOInDb.PictureLastModifiedOn;
                    pictureDO.UploadTimeInSecs = pictureDOInDb.UploadTimeInSecs;
                    pictureDO.UploadErrorMessage = pictureDOInDb.UploadErrorMessage;

                    arReturn[0] = pictureDO.PictureID;
                    return arReturn;
                }

                //save the picture locally (only if from eBay)
                if (string.IsNullOrWhiteSpace(pictureDO.LocalPath) && MainWindowViewModel.SavePicturesAlsoOnImportOfListings)
                {
                    // savePictureResult[0] holds the saved file path and savePictureResult[1] an
                    // error message. The path is used only when the error is empty and the path is
                    // not blank.
                    string sPicturesDirectory = BLManagerXXX.GetPicturesDirectory(DbManager);
                    string[] savePictureResult = BLManagerXXX.SaveeBayPictureLocallyAsync(pictureDO.UploadedPath, sPicturesDirectory, pictureDO.PictureTitle, string.Format("{0}", listingID));
                    string sPictureFullPath = savePictureResult[0];
                    if (string.IsNullOrWhiteSpace(savePictureResult[1]))
                    {
                        //no issues saving the picture
                        if (string.IsNullOrWhiteSpace(sPictureFullPath) == false)
                        {
                            pictureDO.LocalPath = sPictureFullPath;
                        }
                    }
                }

                //if we could not save picutre locally (e.g. no rights access etc), then save the URL for fetching the picture on demand
                if (string.IsNullOrWhiteSpace(pictureDO.LocalPath))
                {
                    // As the fallback, LocalPath holds the remote URL. GetPicturesToUpload
                    // excludes http and https LocalPaths, so such rows are not queued for upload.
                    pictureDO.LocalPath = pictureDO.UploadedPath;
                }

                // SavePicture is expected to return the new PictureID. A value of 0 or below is
                // treated as failure and reported as an error message.
                long pictureID = this.SavePicture(pictureDO);

                if (pictureID > 0)
                {
                    pictureDO.PictureID = pictureID;
                    arReturn[0] = pictureID;
                    return arReturn;
                }
                else
                {
                    mySqlResponse.AddErrorMessage("Could not insert picture. UploadURL: " + pictureDO.UploadedPath);
                }
            }
            catch (Exception exc)
            {
                mySqlResponse.AddExceptionMessage(exc);
                this.HandleException(exc);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - dtMethodStart).TotalMilliseconds;
            }

            // Reached only after a failed save or an exception, so element 0 ends up as -1 in both
            // cases.
            arReturn[0] = -1;//just incase the query or any other method fails
            return arReturn;
        }

        private PictureDOType GetPictureByUploadedPathOreBayUploadedPath(string uploadedPath)
        {
            // A null or blank path returns null before any query runs.
            if (string.IsNullOrWhiteSpace(uploadedPath) == true)
            {
                return null;
            }

            // The same URL is bound to both parameters, so it matches a picture whether the URL
            // was stored as UploadedPath or as eBayUploadedPath.
            string sql = "SELECT * FROM " + Common.TableNamesEnum.Pictures.ToString() + " WHERE UploadedPath = @p1 OR eBayUploadedPath = @p2";

            int iNumParameters = 2;
            DbParameter[] arParameters = this.GetDbParameters(iNumParameters);

            int index = 0;
            arParameters[index++].Value = uploadedPath;
            arParameters[index++].Value = uploadedPath;

            DataTable dt = this.ExecuteSelectSQL(sql, arParameters);
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                // InitializeFromDataRow reads the Title column into PictureTitle, which copying by
                // name would leave empty.
                PictureDOType pictureDO = new PictureDOType();
                // Only the first row is used. With several matches and no ORDER BY, which one is
                // returned is not fixed.
                pictureDO.InitializeFromDataRow(dt.Rows[0]);
                return pictureDO;
            }
        }

        /// <summary>
        /// Returns at most one row: the most recent upload of this local file since 15 days before
        /// the current UTC time that has either kind of uploaded path. Returns null rather than an
        /// empty table when nothing qualifies.
        /// </summary>
        public DataTable GetPictureByLocalPathThatIsUploadedInLast15Days(string localPath)
        {
            if (string.IsNullOrWhiteSpace(localPath) == true)
            {
                return null;
            }

            string sql = "SELECT TOP 1 * FROM " + Common.TableNamesEnum.Pictures.ToString() + " WHERE LocalPath = @p1 AND DateUploaded >= @p2 AND (UploadedPath IS NOT NULL OR eBayUploadedPath IS NOT NULL) order by DateUploaded DESC";

            int iNumParameters = 2;
            // The cutoff is computed in UTC. For example, a call at noon UTC on day 20 matches
            // DateUploaded values from noon UTC on day 5 onwards.
            var fifteenDaysAgo = DateTime.UtcNow.AddDays(-15);
            DbParameter[] arParameters = this.GetDbParameters(iNumParameters);

            int index = 0;
            arParameters[index++].Value = localPath;
            arParameters[index++].Value = fifteenDaysAgo;

            DataTable dt = this.ExecuteSelectSQL(sql, arParameters);
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                return dt;
            }
        }

        public DataTable GetAllPictures()
        {
            string sql = "SELECT * FROM " + Common.TableNamesEnum.Pictures.ToString();
            DataTable dt = this.ExecuteSelectSQL(sql, null);
            return dt;
        }

        /// <summary>
        /// Returns pictures whose width or height is NULL or 0, since both mean the dimensions have
        /// not yet been read.
        /// </summary>
        public DataTable GetAllPicturesWithMissingDimensions()
        {
            string sql = "SELECT * FROM " + Common.TableNamesEnum.Pictures.ToString() + " WHERE LocalImageWidth IS NULL OR LocalImageHeight IS NULL OR LocalImageWidth = 0 OR LocalImageHeight = 0";
            DataTable dt = this.ExecuteSelectSQL(sql, null);
            return dt;
        }

        public DataTable GetPictureByID(long pictureID)
        {
            string sql = "SELECT * FROM " + Common.TableNamesEnum.Pictures.ToString() + " WHERE PictureID = @p1";
            DbParameter[] arParameters = this.GetDbParameters(1);
            arParameters[0].Value = pictureID;
            DataTable dt = this.ExecuteSelectSQL(sql, arParameters);
            return dt;
        }

        public DataTable GetPicturesToUpload()
        {
            // Returns a batch of up to 50 pictures, oldest ID first, that have no UploadedPath and
            // whose LocalPath is a file rather than a URL. Once a picture gets an UploadedPath, it
            // drops out of later batches.
            string sql = "SELECT TOP 50 * FROM " + Common.TableNamesEnum.Pictures.ToString() + " WHERE UploadedPath IS NULL AND LocalPath NOT LIKE 'http://%' AND LocalPath NOT LIKE 'https://%' ORDER BY PictureID";
            DataTable dt = this.ExecuteSelectSQL(sql, null);
            return dt;
        }

        public DataTable GetAllPicturesForProduct(long productID)
        {
            // Joins through ProductPictures and orders by its Sno column, so pictures come back in
            // the product's configured sequence.
            string sql = "SELECT p.* FROM " + Common.TableNamesEnum.Pictures.ToString() + " p, " + Common.TableNamesEnum.ProductPictures.ToString() + " pp WHERE p.PictureID = pp.PictureID AND pp.ProductID = @p1 ORDER BY pp.Sno";
            DbParameter[] arParameters = this.GetDbParameters(1);
            arParameters[0].Value = productID;
            DataTable dt = this.ExecuteSelectSQL(sql, arParameters);
            return dt;
        }

        /// <summary>
        /// Groups the LocalPath of each variation picture under its VariationSpecificValue. For
        /// example, rows (Red, a.jpg), (Red, b.jpg) and (Blue, c.jpg) give Red → [a.jpg, b.jpg] and
        /// Blue → [c.jpg].
        /// </summary>
        public Dictionary<string, List<string>> GetAllVariationPicturesForListing(long listingID)
        {
            string sql = "SELECT lvp.*, p.* FROM Pictures p INNER JOIN ListingVariationPictures lvp ON p.PictureID = lvp.PictureID where lvp.ListingID = @p1";
            DbParameter[] arParameters = this.GetDbParameters(1);
            arParameters[0].Value = listingID;
            DataTable dt = this.ExecuteSelectSQL(sql, arParameters);
            Dictionary<string, List<string>> dictReturn = new Dictionary<string, List<string>>();
            foreach (DataRow dr in dt.Rows)
            {
                // A NULL VariationSpecificValue becomes null through "as string", and the
                // dictionary's ContainsKey would then throw ArgumentNullException.
                string variationValue = dr["VariationSpecificValue"] as string;
                string localPath = dr["LocalPath"] as string;

                // Paths within a group follow the order of the returned rows, and the query has no
                // ORDER BY.
                if (dictReturn.ContainsKey(variationValue))
                {
                    dictReturn[variationValue].Add(localPath);
                }
                else
                {
                    List<string> arrayLocalPath = new List<string>();
                    arrayLocalPath.Add(localPath);
                    dictReturn.Add(variationValue, arrayLocalPath);
                }
            }

            return dictReturn;
        }

        /// <summary>
        /// Builds the base SELECT for the pictures view, aliasing the Pictures table with its
        /// prefix. Zero or a negative maximum omits the TOP clause. For example, 10 produces
        /// "SELECT TOP 10 prefix.* FROM Pictures prefix" followed by the WHERE constant and 1 = 1.
        /// </summary>
        public string GetPicturesViewSQL(int maxPicturesToFetch = 0)
        {
            string tablePrefix = GetTablePrefix(Common.TableNamesEnum.Pictures);

            string sql;

            if (maxPicturesToFetch > 0)
            {
                // The closing 1 = 1 is always true, so callers can append further conditions with
                // AND without checking whether a condition already exists.
                sql = string.Format("SELECT TOP {0} {1}.* FROM {2} {3} {4} 1 = 1", maxPicturesToFetch, tablePrefix, Common.TableNamesEnum.Pictures, tablePrefix, Common.SharedNonUIConstantsType.WHERE);
            }
            else
            {
                sql = string.Format("SELECT {0}.* FROM {1} {2} {3} 1 = 1", tablePrefix, Common.TableNamesEnum.Pictures, tablePrefix, Common.SharedNonUIConstantsType.WHERE);
            }

            return sql;
        }
    }
}
