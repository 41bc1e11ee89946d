/*
 * Turns eBay API transaction objects into TransactionDOType records and upserts them into the
 * Transactions table. It also offers helpers that read, delete and update feedback on transaction
 * rows. SaveTransactions drives the flow: it recovers a missing ItemID from the OrderLineItemID,
 * builds a data object per transaction with CreateTransactionDOFromResponse (which also reads the
 * listing row for consignor and site data), and saves each buyer shipping address. It then loads
 * every already stored row for the batch in one SELECT, merges each object into an existing or new
 * row through UpdateTransactionData, and writes the table back with SaveChanges. Errors are added
 * to the MySqlResponseType and passed to HandleException, and the elapsed time is always recorded.
 */
using Common;
using DataObject;
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Common.DataObject;
using static Common.UtilsType;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Builds a TransactionDOType from one API transaction. Most fields are copied only when
        /// the source is non-null or its matching Specified flag is set, so unset values keep the
        /// data object's defaults. Besides copying, it queries the listing by ItemID to fill
        /// consignor data and, when needed, the listing site. That costs one database round trip
        /// per transaction.
        /// </summary>
        private TransactionDOType CreateTransactionDOFromResponse(TransactionType transaction)
        {
            TransactionDOType transactionDO = new TransactionDOType();
            if (transaction.OrderLineItemID != null)
            {
                transactionDO.OrderLineItemID = transaction.OrderLineItemID;
            }
            if(transaction.Item != null)
            {
                transactionDO.ItemID = transaction.Item.ItemID;
            }
            if (transaction.TransactionID != null)
            {
                transactionDO.TransactionID = transaction.TransactionID;
            }
            if (transaction.ContainingOrder != null)
            {
                transactionDO.OrderID = transaction.ContainingOrder.OrderID;
            }
            if(transaction.ActualHandlingCost != null)
            {
                transactionDO.ActualHandlingCost = transaction.ActualHandlingCost.Value;
            }
            if(transaction.ActualShippingCost != null)
            {
                transactionDO.ActualShippingCost = transaction.ActualShippingCost.Value;
            }
            if(transaction.AdjustmentAmount != null)
            {
                transactionDO.AdjustmentAmount = transaction.AdjustmentAmount.Value;
            }
            if(transaction.AmountPaid != null)
            {
                transactionDO.AmountPaid = transaction.AmountPaid.Value;
            }
            if(transaction.BestOfferSaleSpecified)
            {
                transactionDO.BestOfferSale = transaction.BestOfferSale;
            }
            if(transaction.BuyerCheckoutMessage != null)
            {
                transactionDO.BuyerCheckoutMessage = transaction.BuyerCheckoutMessage;
            }
            if(transaction.BuyerGuaranteePrice != null)
            {
                transactionDO.BuyerGuaranteePrice = transaction.BuyerGuaranteePrice.Value;
            }
            // Copied with no null or Specified check, so the name of whatever enum value the field
            // holds is always stored.
            transactionDO.BuyerPaidStatus = transaction.BuyerPaidStatus.ToString();
            if(transaction.ConvertedAdjustmentAmount != null)
            {
                transactionDO.ConvertedAdjustmentAmount = transaction.ConvertedAdjustmentAmount.Value;
            }
            if(transaction.ConvertedAmountPaid != null)
            {
                transactionDO.ConvertedAmountPaid = transaction.ConvertedAmountPaid.Value;
            }
            if(transaction.ConvertedTransactionPrice != null)
            {
                transactionDO.ConvertedTransactionPrice = transaction.ConvertedTransactionPrice.Value;
            }
            if (transaction.CreatedDateSpecified)
            {
                transactionDO.CreatedDate = transaction.CreatedDate;
            }
            if(transaction.DepositTypeSpecified)
            {
                transactionDO.DepositType = transaction.DepositType.ToString();
            }
            if(transaction.FeedbackLeft != null)
            {
                // FeedbackLeft becomes true whenever a feedback object is present, even with blank
                // comment text. UpdateTransactionData writes these feedback columns only when the
                // comment text is non-blank.
                transactionDO.FeedbackLeft = true;
                transactionDO.FeedbackLeft_CommentText = transaction.FeedbackLeft.CommentText;
                if (transaction.FeedbackLeft.CommentTypeSpecified)
                {
                    transactionDO.FeedbackLeft_CommentType = transaction.FeedbackLeft.CommentType.ToString();
                }
            }
            if (transaction.FeedbackReceived != null)
            {
                transactionDO.FeedbackReceived = true;
                transactionDO.FeedbackReceived_CommentText = transaction.FeedbackReceived.CommentText;
                if (transaction.FeedbackReceived.CommentTypeSpecified)
                {
                    transactionDO.FeedbackReceived_CommentType = transaction.FeedbackReceived.CommentType.ToString();
                }
            }
            // Only a positive fee is copied. With zero or a negative fee the property keeps its
            // default, and UpdateTransactionData then skips the column, so a stored fee is not
            // replaced by zero.
            if(transaction.FinalValueFee != null && transaction.FinalValueFee.Value > 0)
            {
                transactionDO.FinalValueFee = transaction.FinalValueFee.Value;
            }
            if (transaction.IntangibleItemSpecified)
            {
                transactionDO.IntangibleItem = transaction.IntangibleItem;
            }
            if (transaction.InvoiceSentTimeSpecified)
            {
                transactionDO.InvoiceSentTime = transaction.InvoiceSentTime;
            }
            if (transaction.IsMultiLegShippingSpecified)
            {
                transactionDO.IsMultiLegShipping = transaction.IsMultiLegShipping;
            }
            if(transaction.ListingCheckoutRedirectPreference != null)
            {
                transactionDO.LCRP_ProStoresStoreName = transaction.ListingCheckoutRedirectPreference.ProStoresStoreName;
                transactionDO.LCRP_SellerThirdPartyUsername = transaction.ListingCheckoutRedirectPreference.SellerThirdPartyUsername;
            }
            if (transaction.PaisaPayID != null)
            {
                transactionDO.PaisaPayID = transaction.PaisaPayID;
            }
            if(transaction.PayPalEmailAddress != null)
            {
                transactionDO.PayPalEmailAddress = transaction.PayPalEmailAddress;
            }
            // Platform, like BuyerPaidStatus, is stored as the enum name without any Specified
            // check.
            transactionDO.Platform = transaction.Platform.ToString();
            if (transaction.QuantityPurchasedSpecified)
            {
                transactionDO.QuantityPurchased = transaction.QuantityPurchased;
            }
            if(transaction.RefundAmount != null)
            {
                transactionDO.RefundAmount = transaction.RefundAmount.Value;
            }
            if(transaction.SellerContactBuyerByEmailSpecified)
            {
                transactionDO.SellerContactBuyerByEmail = transaction.SellerContactBuyerByEmail;
            }
            if(transaction.SellerPaidStatusSpecified)
            {
                transactionDO.SellerPaidStatus = transaction.SellerPaidStatus.ToString();
            }
            // Flattens all tracking entries into one text column. Fields within an entry are split
            // by ";|;" and entries by "?|?". For example, two entries (T1, C1) and (T2, C2) give
            // "ShipmentTrackingNumber=T1;|;ShippingCarrierUsed=C1?|?ShipmentTrackingNumber=T2;|;ShippingCarrierUsed=C2".
            // An empty array stores an empty string, not null.
            if(transaction.ShippingDetails != null && transaction.ShippingDetails.ShipmentTrackingDetails != null)
            {
                StringBuilder sbSTD = new StringBuilder();
                foreach (ShipmentTrackingDetailsType shipmentTrackingDetails in transaction.ShippingDetails.ShipmentTrackingDetails)
                {
                    if (sbSTD.Length > 0)
                    {
                        sbSTD.Append("?|?");
                    }
                    sbSTD.Append("ShipmentTrackingNumber=" + shipmentTrackingDetails.ShipmentTrackingNumber);
                    sbSTD.Append(";|;");
                    sbSTD.Append("ShippingCarrierUsed=" + shipmentTrackingDetails.ShippingCarrierUsed);
                }
                transactionDO.ShipmentTrackingDetails = sbSTD.ToString();
            }
            if(transaction.Status != null)
            {
                if (transaction.Status.BuyerSelectedShippingSpecified)
                {
                    transactionDO.Status_BuyerSelectedShipping = transaction.Status.BuyerSelectedShipping;
                }
                if (transaction.Status.CheckoutStatusSpecified)
                {
                    transactionDO.Status_CheckoutStatus = transaction.Status.CheckoutStatus.ToString();
                }
                if (transaction.Status.CompleteStatusSpecified)
                {
                    transactionDO.Status_CompleteStatus = transaction.Status.CompleteStatus.ToString();
                }
                if (transaction.Status.eBayPaymentStatusSpecified)
                {
                    transactionDO.Status_eBayPaymentStatus = transaction.Status.eBayPaymentStatus.ToString();
                }
                // Tests the flag's value itself rather than a Specified flag, so only true is
                // copied and false leaves the default.
                if (transaction.Status.IntegratedMerchantCreditCardEnabled)
                {
                    transactionDO.Status_IntegratedMerchantCreditCardEnabled = transaction.Status.IntegratedMerchantCreditCardEnabled;
                }
                if (transaction.Status.LastTimeModifiedSpecified)
                {
                    transactionDO.Status_LastTimeModified = transaction.Status.LastTimeModified;
                }
                if (transaction.Status.PaymentHoldStatusSpecified)
                {
                    transactionDO.Status_PaymentHoldStatus = transaction.Status.PaymentHoldStatus.ToString();
                }
                if (transaction.Status.PaymentMethodUsedSpecified)
                {
                    transactionDO.Status_PaymentMethodUsed = transaction.Status.PaymentMethodUsed.ToString();
                }
            }
            // Assumes TotalTaxAmount is present whenever Taxes is present, because .Value is read
            // directly.
            if(transaction.Taxes != null)
            {
                transactionDO.Taxes_TotalTaxAmount = transaction.Taxes.TotalTaxAmount.Value;
            }
            if(transaction.TotalPrice != null)
            {
                transactionDO.TotalPrice = transaction.TotalPrice.Value;
            }
            if(transaction.TransactionPrice != null)
            {
                transactionDO.TransactionPrice = transaction.TransactionPrice.Value;
            }
            // Copied as is. UpdateTransactionData writes it only when it has a value, and then as
            // the enum name.
            transactionDO.TransactionSiteID = transaction.TransactionSiteID;
            if(transaction.UnpaidItem != null)
            {
                if(transaction.UnpaidItem.StatusSpecified)
                {
                    transactionDO.UnpaidItem_Status = transaction.UnpaidItem.Status.ToString();
                }
                if (transaction.UnpaidItem.TypeSpecified)
                {
                    transactionDO.UnpaidItem_Type = transaction.UnpaidItem.Type.ToString();
                }
            }
            if(transaction.Variation != null)
            {
                if(transaction.Variation.QuantitySpecified)
                {
                    transactionDO.Variation_Quantity = transaction.Variation.Quantity;
                }
                if(transaction.Variation.SKU != null)
                {
                    transactionDO.Variation_SKU = transaction.Variation.SKU;
                }
                if(transaction.Variation.StartPrice != null)
                {
                    transactionDO.Variation_StartPrice = transaction.Variation.StartPrice.Value;
                }
                if(transaction.Variation.UnitsAvailableSpecified)
                {
                    transactionDO.Variation_UnitsAvailable = transaction.Variation.UnitsAvailable;
                }
                // Joins the variation specifics as name=value pairs separated by "||". Only the
                // first value of each name is kept, so Color=[Red] and Size=[M, L] become
                // "Color=Red||Size=M". Each entry must have at least one value.
                // Variation_Specifics is set only when the specifics array exists, and an empty
                // array gives "".
                StringBuilder sbVariationSpecifics = new StringBuilder();
                if(transaction.Variation.VariationSpecifics != null)
                {
                    foreach (NameValueListType variationSpecific in transaction.Variation.VariationSpecifics)
                    {
                        string name = variationSpecific.Name;
                        string value = variationSpecific.Value[0];
                        if (sbVariationSpecifics.Length > 0)
                        {
                            sbVariationSpecifics.Append("||");
                        }
                        sbVariationSpecifics.Append(name + "=" + value);
                    }
                    transactionDO.Variation_Specifics = sbVariationSpecifics.ToString();
                }
            }
            // The buyer email is kept only when it is non-blank and is not the literal text
            // "Invalid Request", compared without regard to case.
            if (transaction.Buyer != null && !string.IsNullOrWhiteSpace(transaction.Buyer.Email) && !transaction.Buyer.Email.Equals("Invalid Request", StringComparison.InvariantCultureIgnoreCase))
            {
                transactionDO.BuyerEmailAddress = transaction.Buyer.Email;
            }
            // Reads the listing row for this ItemID. The row supplies ConsignorID,
            // ConsignorPolicyID and the Site fallback below, and only its first row is used.
            DataTable dtItem = GetListingByeBayItemID(transactionDO.ItemID);
            if (dtItem != null && dtItem.Rows.Count > 0)
            {
                // so that Transactions that come in from the eBay api have their ConsignorID set
                if (dtItem.Rows[0]["ConsignorID"] != System.DBNull.Value)
                {
                    // The "as long?" conversion yields a value only when the column holds a boxed
                    // Int64. Any other type leaves ConsignorID null.
                    transactionDO.ConsignorID = dtItem.Rows[0]["ConsignorID"] as long?;
                }
                if (dtItem.Rows[0]["ConsignorPolicyID"] != System.DBNull.Value)
                {
                    transactionDO.ConsignorPolicyID = dtItem.Rows[0]["ConsignorPolicyID"] as long?;
                }
                // use the listing's values if ConsignorID or ConsignorPolicyID is still null
                if (!transactionDO.ConsignorID.HasValue || !transactionDO.ConsignorPolicyID.HasValue)
                {
                    if (!transactionDO.ConsignorID.HasValue && dtItem.Rows[0]["ConsignorID"] != System.DBNull.Value)
                    {
                        transactionDO.ConsignorID = dtItem.Rows[0]["ConsignorID"] as long?;
                    }
                    if (!transactionDO.ConsignorPolicyID.HasValue && dtItem.Rows[0]["ConsignorPolicyID"] != System.DBNull.Value)
                    {
                        transactionDO.ConsignorPolicyID = dtItem.Rows[0]["ConsignorPolicyID"] as long?;
                    }
                }
            }
            if (transaction.Item != null)
            {
                // The listing site comes from the API item when Site is specified, and otherwise
                // from the listing row's Site text. Enum.Parse throws on a null or unknown name.
                // Inside SaveTransactions that exception lands in the outer catch, which ends the
                // loop over the remaining transactions.
                if (transaction.Item.SiteSpecified)
                {
                    transactionDO.ListingSiteID = transaction.Item.Site;
                }
                else if (dtItem != null && dtItem.Rows.Count > 0)
                {
                    string site = dtItem.Rows[0]["Site"] as string;
                    transactionDO.ListingSiteID = (eBayAPIManager.ebaySvc.SiteCodeType)Enum.Parse(typeof(eBayAPIManager.ebaySvc.SiteCodeType), site);
                }
            }
            // A missing collect-and-remit flag is stored as false, never left unset.
            transactionDO.eBayCollectAndRemitTax = transaction.eBayCollectAndRemitTaxSpecified ? transaction.eBayCollectAndRemitTax : false;
            if (transaction.Taxes != null)
            {
                // Fills a second tax property, converted to decimal. Unlike Taxes_TotalTaxAmount,
                // UpdateTransactionData writes this one without a positive check.
                transactionDO.TotalTaxAmount = (decimal)transaction.Taxes.TotalTaxAmount.Value;
            }
            return transactionDO;
        }

        /// <summary>
        /// Save a collection of TransactionType objects (that originated from orders) for EbaySellerType (the only one supported right now)
        /// </summary>
        /// <param name="mySqlResponse"></param>
        /// <param name="order"></param>
        /// <param name="siteCode"></param>
        public void SaveTransactions(out MySqlResponseType mySqlResponse, OrderType order, SiteCodeType siteCode)
        {
            // Convenience overload that saves the order's TransactionArray under the order's own
            // OrderID.
            SaveTransactions(out mySqlResponse, order.OrderID, order.TransactionArray, siteCode);
        }

        /// <summary>
        /// Upserts a batch of transactions keyed by OrderLineItemID. A null array saves nothing and
        /// still returns a response with the timing set. Per-transaction address failures are
        /// recorded and skipped. Any other failure while building objects stops the loop, but
        /// objects built before it are still saved.
        /// </summary>
        public void SaveTransactions(out MySqlResponseType mySqlResponse, string orderID, TransactionType[] transactions, SiteCodeType siteCode)
        {
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.TransactionType;
            // Records the batch size as a performance input, using "0" for a null array.
            mySqlResponse.PerformanceDataObject.AddInput("Number of transactions", transactions == null ? "0" : transactions.Length.ToString());
            DateTime startTime = DateTime.UtcNow;
            List<TransactionDOType> transactionDOs = new List<TransactionDOType>();
            if (transactions != null)
            {
                try
                {
                    foreach (TransactionType transaction in transactions)
                    {
                        // When the item or its ItemID is missing, the ID is recovered from the
                        // OrderLineItemID. A transaction that has neither is skipped completely.
                        if (transaction.Item == null || string.IsNullOrWhiteSpace(transaction.Item.ItemID))
                        {
                            if (transaction.Item == null)
                            {
                                transaction.Item = new ItemType();
                            }
                            // For some odd reason the item id is null, however the OrderLineItemID has it in it, we will parse it out and set it, because we don't want NO ItemID
                            if (string.IsNullOrWhiteSpace(transaction.OrderLineItemID))
                            {
                                continue;
                            }
                            // Keeps the text before the first hyphen. For example,
                            // "110000000001-2000000001" gives ItemID "110000000001". An
                            // OrderLineItemID with no hyphen makes IndexOf return -1, and
                            // Remove(-1) then throws into the outer catch.
                            transaction.Item.ItemID = transaction.OrderLineItemID.Remove(transaction.OrderLineItemID.IndexOf("-"));
                        }
                        // The ItemID must be set before this call, because the listing lookup
                        // inside uses it.
                        TransactionDOType transactionDO = CreateTransactionDOFromResponse(transaction);

                        // we will set the orderID value on the TransactionDOType object, for use later with updating the totals in the order record.
                        if (!string.IsNullOrWhiteSpace(orderID))
                        {
                            // A caller-supplied orderID overrides the OrderID taken from
                            // ContainingOrder in CreateTransactionDOFromResponse. Without one,
                            // ContainingOrder's ID is applied again, or null.
                            transactionDO.OrderID = orderID;
                        }
                        else
                        {
                            transactionDO.OrderID = transaction.ContainingOrder?.OrderID;
                        }
                        // The object is added before the address is saved, so an address failure
                        // does not drop the transaction.
                        transactionDOs.Add(transactionDO);

                        // This inner try isolates address save errors to one transaction, and the
                        // loop goes on with the next.
                        try
                        {
                            if (transaction.Buyer != null && transaction.Buyer.BuyerInfo != null && transaction.Buyer.BuyerInfo.ShippingAddress != null && !string.IsNullOrWhiteSpace(transaction.Buyer.BuyerInfo.ShippingAddress.AddressID))
                            {
                                SaveAddress(transaction.Buyer.BuyerInfo.ShippingAddress, 0);
                            }
                        }
                        catch (Exception ex)
                        {
                            mySqlResponse.AddExceptionMessage(ex);
                            HandleException(ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    mySqlResponse.AddExceptionMessage(ex);
                    HandleException(ex);
                }
            }
            try
            {
                // The guard prevents running "IN ()", which is invalid SQL, when nothing was
                // built.
                if (transactionDOs.Count > 0)
                {
                    string csvListOfOrderLineItemIDs = GetCSVListOfOrderLineItemIDs(transactionDOs);
                    // Loads only the stored rows for this batch, in one query. The IN list is
                    // quoted and escaped by GetCSVListOfOrderLineItemIDs.
                    string selectStatement = "SELECT * FROM " + TableNamesEnum.Transactions.ToString() + " WHERE OrderLineItemID IN (" + csvListOfOrderLineItemIDs + ")";
                    DataTable dtTransactions = ExecuteSelectSQL(selectStatement);
                    // Makes OrderLineItemID the table key. If the batch holds the same
                    // OrderLineItemID twice, the first pass adds the row, and the second pass
                    // finds that row through Select and overwrites it, so the later transaction
                    // wins.
                    dtTransactions.PrimaryKey = new DataColumn[] { dtTransactions.Columns["OrderLineItemID"] };

                    foreach (TransactionDOType transactionDO in transactionDOs)
                    {
                        UpdateTransactionData(dtTransactions, transactionDO);
                    }
                    // All new and changed rows are written together after every object has been
                    // merged.
                    SaveChanges(dtTransactions, TableNamesEnum.Transactions.ToString(), "");
                }
            }
            catch (Exception ex)
            {
                // Tags the exception with the SaveTransactions source before recording it, so save
                // failures can be told apart from the conversion errors caught above.
                ex.Source = MessageSource.SaveTransactions.ToString();
                mySqlResponse.AddExceptionMessage(ex);
                HandleException(ex);
            }
            finally
            {
                // Runs on success and failure alike, so the response always carries the elapsed
                // time.
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - startTime).TotalMilliseconds;
            }
        }

        /// <summary>
        /// Merges one data object into the loaded table, either updating the matching row or
        /// creating a new one. A new row is added to the table only at the end, after all its
        /// columns are set.
        /// </summary>
        private void UpdateTransactionData(DataTable dtTransactions, TransactionDOType transactionDO)
        {
            DataRow drCurrent;
            // Searches only the rows loaded in SaveTransactions plus rows added earlier in this
            // batch, not the database.
            DataRow[] drsTrans = dtTransactions.Select(string.Format("OrderLineItemID = '{0}'", transactionDO.OrderLineItemID));
            bool isNew = false;
            if (drsTrans.Length > 0)
            {
                drCurrent = drsTrans[0];
            }
            else
            {
                drCurrent = dtTransactions.NewRow();
                isNew = true;
                // New rows start with these cost, commission and exchange-rate columns at 0 rather
                // than DBNull. Existing rows keep their stored values, because this method never
                // writes these columns for them, except ItemCost, which is written only for new
                // rows.
                drCurrent["ConsignorCommission"] = 0;
                drCurrent["AmountPayableToConsignor"] = 0;
                drCurrent["InsuranceCost"] = 0;
                drCurrent["InsuranceValue"] = 0;
                drCurrent["ItemCost"] = 0;
                drCurrent["ShippingCost"] = 0;
                drCurrent["PaypalFees"] = 0;
                drCurrent["AdjustmentCost"] = 0;
                drCurrent["ExchangeRate"] = 0;
                drCurrent["ExchangeRate2"] = 0;
            }

            SetFieldValue(drCurrent, "OrderLineItemID", transactionDO.OrderLineItemID);
            SetFieldValue(drCurrent, "ItemID", transactionDO.ItemID);
            SetFieldValue(drCurrent, "TransactionID", transactionDO.TransactionID);
            SetFieldValue(drCurrent, "OrderID", transactionDO.OrderID);
            SetFieldValue(drCurrent, "ActualHandlingCost", transactionDO.ActualHandlingCost);
            SetFieldValue(drCurrent, "ActualShippingCost", transactionDO.ActualShippingCost);
            SetFieldValue(drCurrent, "AdjustmentAmount", transactionDO.AdjustmentAmount);
            SetFieldValue(drCurrent, "AmountPaid", transactionDO.AmountPaid);
            SetFieldValue(drCurrent, "BestOfferSale", transactionDO.BestOfferSale);
            SetFieldValue(drCurrent, "BuyerGuaranteePrice", transactionDO.BuyerGuaranteePrice);
            SetFieldValue(drCurrent, "BuyerPaidStatus", transactionDO.BuyerPaidStatus);
            SetFieldValue(drCurrent, "ConvertedAdjustmentAmount", transactionDO.ConvertedAdjustmentAmount);
            SetFieldValue(drCurrent, "ConvertedAmountPaid", transactionDO.ConvertedAmountPaid);
            SetFieldValue(drCurrent, "ConvertedTransactionPrice", transactionDO.ConvertedTransactionPrice);
            SetFieldValue(drCurrent, "CreatedDate", transactionDO.CreatedDate);
            SetFieldValue(drCurrent, "DepositType", transactionDO.DepositType);
            // Feedback columns are written only when there is comment text. For an existing row
            // with no text, stored feedback (for example from UpdateFeedbackLeftForTransaction) is
            // kept. A new row gets FeedbackLeft = false.
            if (!String.IsNullOrWhiteSpace(transactionDO.FeedbackLeft_CommentText))
            {
                SetFieldValue(drCurrent, "FeedbackLeft", transactionDO.FeedbackLeft);
                SetFieldValue(drCurrent, "FeedbackLeft_CommentText", transactionDO.FeedbackLeft_CommentText);
                SetFieldValue(drCurrent, "FeedbackLeft_CommentType", transactionDO.FeedbackLeft_CommentType);
            }
            else if (isNew)
            {
                SetFieldValue(drCurrent, "FeedbackLeft", false);
            }
            // Same rule as feedback left: keep stored values unless there is text, and default new
            // rows to false.
            if (!String.IsNullOrWhiteSpace(transactionDO.FeedbackReceived_CommentText))
            {
                SetFieldValue(drCurrent, "FeedbackReceived", transactionDO.FeedbackReceived);
                SetFieldValue(drCurrent, "FeedbackReceived_CommentText", transactionDO.FeedbackReceived_CommentText);
                SetFieldValue(drCurrent, "FeedbackReceived_CommentType", transactionDO.FeedbackReceived_CommentType);
            }
            else if (isNew)
            {
                SetFieldValue(drCurrent, "FeedbackReceived", false);
            }
            // A zero fee never overwrites a stored one, matching the positive-only copy in
            // CreateTransactionDOFromResponse.
            if (transactionDO.FinalValueFee > 0)
            {
                SetFieldValue(drCurrent, "FinalValueFee", transactionDO.FinalValueFee);
            }
            SetFieldValue(drCurrent, "IntangibleItem", transactionDO.IntangibleItem);
            SetFieldValue(drCurrent, "InvoiceSentTime", transactionDO.InvoiceSentTime);
            SetFieldValue(drCurrent, "IsMultiLegShipping", transactionDO.IsMultiLegShipping);
            SetFieldValue(drCurrent, "LCRP_ProStoresStoreName", transactionDO.LCRP_ProStoresStoreName);
            SetFieldValue(drCurrent, "LCRP_SellerThirdPartyUsername", transactionDO.LCRP_SellerThirdPartyUsername);
            SetFieldValue(drCurrent, "PaisaPayID", transactionDO.PaisaPayID);
            SetFieldValue(drCurrent, "PayPalEmailAddress", transactionDO.PayPalEmailAddress);
            SetFieldValue(drCurrent, "Platform", transactionDO.Platform);
            SetFieldValue(drCurrent, "QuantityPurchased", transactionDO.QuantityPurchased);
            SetFieldValue(drCurrent, "RefundAmount", transactionDO.RefundAmount);
            SetFieldValue(drCurrent, "SellerContactBuyerByEmail", transactionDO.SellerContactBuyerByEmail);
            SetFieldValue(drCurrent, "SellerPaidStatus", transactionDO.SellerPaidStatus);
            SetFieldValue(drCurrent, "ShipmentTrackingDetails", transactionDO.ShipmentTrackingDetails);
            SetFieldValue(drCurrent, "Status_BuyerSelectedShipping", transactionDO.Status_BuyerSelectedShipping);
            SetFieldValue(drCurrent, "Status_CheckoutStatus", transactionDO.Status_CheckoutStatus);
            SetFieldValue(drCurrent, "Status_CompleteStatus", transactionDO.Status_CompleteStatus);
            SetFieldValue(drCurrent, "Status_eBayPaymentStatus", transactionDO.Status_eBayPaymentStatus);
            SetFieldValue(drCurrent, "Status_IntegratedMerchantCreditCardEnabled", transactionDO.Status_IntegratedMerchantCreditCardEnabled);
            SetFieldValue(drCurrent, "Status_LastTimeModified", transactionDO.Status_LastTimeModified);
            SetFieldValue(drCurrent, "Status_PaymentHoldStatus", transactionDO.Status_PaymentHoldStatus);
            SetFieldValue(drCurrent, "Status_PaymentMethodUsed", transactionDO.Status_PaymentMethodUsed);
            // Only a positive tax total is written, so an existing row keeps its stored amount
            // when the API reports none.
            if (transactionDO.Taxes_TotalTaxAmount > 0)
            {
                SetFieldValue(drCurrent, "Taxes_TotalTaxAmount", transactionDO.Taxes_TotalTaxAmount);
            }
            SetFieldValue(drCurrent, "TotalPrice", transactionDO.TotalPrice);
            SetFieldValue(drCurrent, "TotalTransactionPrice", transactionDO.TotalTransactionPrice);
            SetFieldValue(drCurrent, "TransactionPrice", transactionDO.TransactionPrice);
            if (transactionDO.TransactionSiteID.HasValue)
            {
                // Stored as the enum's name text, and only when the transaction carries a site.
                SetFieldValue(drCurrent, "TransactionSiteID", transactionDO.TransactionSiteID.ToString());
            }
            SetFieldValue(drCurrent, "UnpaidItem_Status", transactionDO.UnpaidItem_Status);
            SetFieldValue(drCurrent, "UnpaidItem_Type", transactionDO.UnpaidItem_Type);
            SetFieldValue(drCurrent, "Variation_Quantity", transactionDO.Variation_Quantity);
            SetFieldValue(drCurrent, "Variation_SKU", transactionDO.Variation_SKU);
            SetFieldValue(drCurrent, "Variation_StartPrice", transactionDO.Variation_StartPrice);
            SetFieldValue(drCurrent, "Variation_UnitCost", transactionDO.Variation_UnitCost);
            SetFieldValue(drCurrent, "Variation_UnitsAvailable", transactionDO.Variation_UnitsAvailable);
            SetFieldValue(drCurrent, "VariationSpecifics", transactionDO.Variation_Specifics);
            SetFieldValue(drCurrent, "BuyerEmailAddress", transactionDO.BuyerEmailAddress);
            SetFieldValue(drCurrent, "ConsignorID", transactionDO.ConsignorID);
            SetFieldValue(drCurrent, "ConsignorPolicyID", transactionDO.ConsignorPolicyID);
            // The item cost is looked up only when the row is first created. Later syncs keep
            // whatever ItemCost the row already holds, and each new row costs one extra query.
            if (isNew)
            {
                decimal itemCost = GetItemCostForItem(transactionDO.ItemID);
                SetFieldValue(drCurrent, "ItemCost", itemCost);
            }
            SetFieldValue(drCurrent, "CFNamesAndValues", transactionDO.CFNamesAndValues);
            if (transactionDO.ListingSiteID != null)
            {
                // The listing site is stored as its enum name, and only when one was resolved.
                SetFieldValue(drCurrent, "ListingSiteID", transactionDO.ListingSiteID.ToString());
            }
            SetFieldValue(drCurrent, "eBayCollectAndRemitTax", transactionDO.eBayCollectAndRemitTax);
            SetFieldValue(drCurrent, "TotalTaxAmount", transactionDO.TotalTaxAmount);

            // A new row joins the table only here, so SaveChanges sees it as an insert and later
            // objects in the same batch can find it with Select.
            if (isNew)
            {
                dtTransactions.Rows.Add(drCurrent);
            }
        }

        /// <summary>
        /// Gets the AverageUnitCost of the product that has been merged onto the eBay item id
        /// </summary>
        /// <param name="eBayItemID"></param>
        /// <returns></returns>
        private decimal GetItemCostForItem(string eBayItemID)
        {
            // this eBayItemID could have a product id (which means it is a MERGE), we will get it if it does
            string sqlSelect = "SELECT AverageUnitCost FROM " + TableNamesEnum.Products.ToString() + " WHERE ProductID = (SELECT ProductID FROM " + TableNamesEnum.Listing.ToString() + " WHERE eBayItemID = @p1)";
            // The scalar subquery finds the listing's ProductID for this eBay item. If the listing
            // has no ProductID, or no listing exists, "ProductID = NULL" matches no product, so no
            // row comes back and the cost is 0. The subquery must return at most one listing per
            // eBayItemID, because SQL Server rejects a scalar subquery that yields several rows.
            DbParameter[] dbParameters = GetDbParameters(1);
            dbParameters[0].Value = eBayItemID;
            DataTable dtResult = ExecuteSelectSQL(sqlSelect, dbParameters);
            if (dtResult == null || dtResult.Rows.Count == 0)
            {
                return 0;
            }
            else
            {
                // The first column of the first product row is taken as the average unit cost.
                return Convert.ToDecimal(dtResult.Rows[0][0]);
            }
        }

        /// <summary>
        /// Marks feedback as left on rows matched by ItemID and TransactionID, not by
        /// OrderLineItemID. SQL Server converts the string 'true' to the bit column. When no row
        /// matches, nothing changes and no error is raised.
        /// </summary>
        public void UpdateFeedbackLeftForTransaction(string itemID, string transactionID, string commentText, CommentTypeCodeType commentType)
        {
            string sqlUpdate = "UPDATE " + TableNamesEnum.Transactions.ToString() + " SET FeedbackLeft = 'true', FeedbackLeft_CommentText = @p1, FeedbackLeft_CommentType = @p2 WHERE ItemID = @p3 AND TransactionID = @p4";
            DbParameter[] dbParameters = GetDbParameters(4);
            dbParameters[0].Value = commentText;
            dbParameters[1].Value = commentType.ToString();
            dbParameters[2].Value = itemID;
            dbParameters[3].Value = transactionID;
            ExecuteSQL(sqlUpdate, dbParameters);
        }

        /// <summary>
        /// Returns every column of the rows for one OrderLineItemID. The table is named after the
        /// Transactions table before it is returned.
        /// </summary>
        public DataTable GetTransactionByOrderLineItemID(string orderLineItemID)
        {
            string sqlSelect = "SELECT * FROM " + TableNamesEnum.Transactions.ToString() + " WHERE OrderLineItemID = @p1";
            DbParameter[] dbParameters = GetDbParameters(1);
            dbParameters[0].Value = orderLineItemID;
            DataTable dt = ExecuteSelectSQL(sqlSelect, dbParameters);
            dt.TableName = TableNamesEnum.Transactions.ToString();
            return dt;
        }

        /// <summary>
        /// The IDs are inlined into the IN clause as the text built by UtilsType.CollectionToCSV,
        /// not passed as parameters. The result table is named like the single-row lookup's.
        /// </summary>
        public DataTable GetAllTransactionsByOrderLineItemIDs(List<string> orderLineItemIDs)
        {
            string csvOLIIDs = UtilsType.CollectionToCSV(orderLineItemIDs, true, ",");
            string sqlSelect = "SELECT * FROM " + TableNamesEnum.Transactions.ToString() + " WHERE OrderLineItemID IN (" + csvOLIIDs + ")";
            DataTable dt = ExecuteSelectSQL(sqlSelect);
            dt.TableName = TableNamesEnum.Transactions.ToString();
            return dt;
        }

        /// <summary>
        /// Returns all stored transaction rows for one eBay item ID, unnamed and unkeyed.
        /// </summary>
        public DataTable GetAllTransactionsForItem(string itemID)
        {
            string sqlSelect = "SELECT * FROM " + TableNamesEnum.Transactions.ToString() + " WHERE ItemID = @p1";
            DbParameter[] dbParameters = GetDbParameters(1);
            dbParameters[0].Value = itemID;
            return ExecuteSelectSQL(sqlSelect, dbParameters);
        }

        public DataTable GetAllTransactionsForOrder(string orderID)
        {
            // The LEFT JOINs keep transactions whose listing or product is missing, and their
            // Title and SKU come back null. If several listings share one eBayItemID, each
            // transaction appears once per listing.
            string sqlSelect = "SELECT t.*, p.Title, p.SKU FROM " + TableNamesEnum.Transactions.ToString() + " t " +
                "LEFT JOIN " + TableNamesEnum.Listing.ToString() + " l ON l.eBayItemID = t.ItemID " +
                "LEFT JOIN Products p ON p.ProductID = l.ProductID " +
                "WHERE t.OrderID = @p1";
            DbParameter[] dbParameters = GetDbParameters(1);
            dbParameters[0].Value = orderID;
            return ExecuteSelectSQL(sqlSelect, dbParameters);
        }

        /// <summary>
        /// Builds the quoted IN list for the batch SELECT. Embedded single quotes are doubled, and
        /// a null ID becomes ''. For example, IDs "1-2" and "O'x" give "'1-2','O''x'".
        /// </summary>
        private string GetCSVListOfOrderLineItemIDs(List<TransactionDOType> transactionDOs)
        {
            bool isFirst = true;
            StringBuilder csvStringBuilder = new StringBuilder();
            foreach (TransactionDOType transactionDO in transactionDOs)
            {
                if (isFirst)
                {
                    isFirst = false;
                }
                else
                {
                    csvStringBuilder.Append(",");
                }
                csvStringBuilder.Append("'" + (transactionDO.OrderLineItemID ?? "").Replace("'", "''") + "'");
            }
            return csvStringBuilder.ToString();
        }

        public int DeleteAllTransactionsForOrder(string orderID)
        {
            // "DELETE table WHERE" without FROM is valid T-SQL. The method returns ExecuteSQL's
            // result for this statement.
            string sqlDelete = "DELETE " + TableNamesEnum.Transactions.ToString() + " WHERE OrderID = @p1";
            DbParameter[] dbParameters = GetDbParameters(1);
            dbParameters[0].Value = orderID;
            return ExecuteSQL(sqlDelete, dbParameters);
        }

        /// <summary>
        /// Create or Update Transaction(s) for multiple FeedbackDetails.
        /// </summary>
        /// <param name="feedbackDetails">The feedback details to apply to the matching transactions.</param>
        /// <returns>True if at least one transaction was found.</returns>
        public bool UpdateFeedbackForTransactions(FeedbackDetailType[] feedbackDetails)
        {
            bool transactionFound = false;
            foreach (FeedbackDetailType feedbackDetail in feedbackDetails)
            {
                bool found = UpdateFeedbackForTransaction(feedbackDetail);
                if (found)
                {
                    transactionFound = true;
                }
            }
            return transactionFound;
        }

    }
}
