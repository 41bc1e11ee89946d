/*
 * Computes a consignor's commission for one sale report item from its consignor policy and tiered
 * rate rows, and writes Etsy API model objects into their database tables. The commission code
 * reads the policy and its rate rows through lookups on this class, picks one rate row, and writes
 * the policy details, commission, listing fees and amount payable onto the passed
 * SaleReportItemDO. Every Etsy save method follows the same upsert pattern: select the row by its
 * key with a single parameter, reuse the first row found or append a new one, copy fields with
 * SetFieldValue, then persist with SaveChanges under the table's name. SaveEtsyListings fans out
 * to the inventory, image, payment and shipping savers, and SaveInventory in turn saves property
 * values and offerings per product. The read methods return whole tables, some sorted, built from
 * TableNamesEnum names.
 */
#region Using Directives

using Common;

using DataObject;

using EtsyAPIManager.Model;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

#endregion Using Directives

namespace DatabaseManager
{
    #region BaseSQLServerDatabaseManagerType

    /// <summary>
    /// abstract class for base sql server database manager
    /// </summary>
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        #region CalculateConsignorCommission

        /// <summary>
        /// calculate the consignor commission
        /// </summary>
        /// <param name="consignorPolicyID"></param>
        /// <param name="saleReportItemDO"></param>
        private void CalculateConsignorCommission(long consignorPolicyID, SaleReportItemDO saleReportItemDO)
        {
            // populate the consignor policy id
            var consignorPolicyDataTable = GetConsignorPolicyByID(consignorPolicyID);

            // With no policy row the item is left completely untouched, so none of the policy
            // fields below are set.
            if (consignorPolicyDataTable == null || consignorPolicyDataTable.Rows.Count == 0) return;

            // Both the current and the original policy ID receive the same value here.
            saleReportItemDO.ConsignorPolicyID = consignorPolicyID;

            saleReportItemDO.OriginalConsignorPolicyID = consignorPolicyID;

            saleReportItemDO.PolicyName = consignorPolicyDataTable.Rows[0]["PolicyName"] as string;

            // A null listing charge leaves AmountToChargeForEachListing as it was, which decides
            // whether listing fees are added near the end of this method.
            if (consignorPolicyDataTable.Rows[0]["AmountToChargeForEachListing"] != DBNull.Value)
            {
                saleReportItemDO.AmountToChargeForEachListing =
                    Convert.ToDouble(consignorPolicyDataTable.Rows[0]["AmountToChargeForEachListing"]);
            }

            // get the consignor policy rates for this consignor
            var consignorPolicyRates = GetConsignorPolicyRatesByID(consignorPolicyID);

            // Leaving here means the policy ID, name and listing charge are already on the item,
            // but no commission or payable amount is computed.
            if (consignorPolicyRates == null || consignorPolicyRates.Rows.Count == 0) return;

            // Rows are scanned in the order GetConsignorPolicyRatesByID returns them and the first
            // match wins, so the tiers are expected to come back in ascending EndingSaleAmount
            // order.
            DataRow dataRowToUseToCalculateCommission = null;

            // Example with endings 50, 100 and 0 and an OrderSubTotal of 75: 75 <= 50 fails, 75 <=
            // 100 matches, so the second row is used; with 150 neither matches and the row ending
            // at 0 is taken.
            foreach (DataRow dataRow in consignorPolicyRates.Rows)
            {
                // if the range is 0, then it is the max range
                if (dataRow["EndingSaleAmount"] == DBNull.Value || Convert.ToDouble(dataRow["EndingSaleAmount"]) == 0)
                {
                    // if it is the max range, then this is the slab to use
                    dataRowToUseToCalculateCommission = dataRow;

                    // A null or zero ending is taken as soon as it is reached, even if a later row
                    // has a real ending that would also match.
                    break;
                }
                // start the range use the orderSubTotal but if the flag is set, the order total needs to be used and not the order sub total
                else if (Convert.ToBoolean(dataRow["SaleAmountIncludesBuyerPaidShipping"]))
                {
                    // if it is in this range, then this is the slab to use
                    if (saleReportItemDO.TotalInExcludingTaxes <= Convert.ToDouble(dataRow["EndingSaleAmount"]))
                    {
                        // For this row the comparison uses TotalInExcludingTaxes because the row's
                        // own SaleAmountIncludesBuyerPaidShipping flag is set; each row is tested
                        // against the amount its own flag names.
                        dataRowToUseToCalculateCommission = dataRow;

                        break;
                    }
                }
                else
                {
                    // if it is in this range, then this is the slab to use
                    if (saleReportItemDO.OrderSubTotal <= Convert.ToDouble(dataRow["EndingSaleAmount"]))
                    {
                        // Here the row's flag is false, so the pre-shipping OrderSubTotal is
                        // compared instead.
                        dataRowToUseToCalculateCommission = dataRow;

                        break;
                    }
                }
            }

            // Reached only when no row has an open ending and the sale exceeds every ending, in
            // which case the item keeps the policy fields but gets no commission.
            if (dataRowToUseToCalculateCommission == null) return;

            // we have found the slab to use
            // first get the policy type
            var policyType = dataRowToUseToCalculateCommission["PolicyType"] as string;

            // get the percent or Amount
            var percentOrAmount = Convert.ToDouble(dataRowToUseToCalculateCommission["PercentOrAmount"]);

            // get the Additional Amount To Charge For Percent Based Slab Rate
            var additionalAmountToChargeForPercentBasedSlabRate = 0.0;

            // A null additional charge is treated as 0.0 so the percent formulas below can always
            // add it.
            if (dataRowToUseToCalculateCommission["AdditionalAmountToChargeForPercentBasedSlabRate"] != DBNull.Value)
            {
                additionalAmountToChargeForPercentBasedSlabRate = Convert.ToDouble(dataRowToUseToCalculateCommission["AdditionalAmountToChargeForPercentBasedSlabRate"]);
            }

            // get the Sale Amount Includes Buyer Paid Shipping
            var saleAmountIncludesBuyerPaidShipping = Convert.ToBoolean(dataRowToUseToCalculateCommission["SaleAmountIncludesBuyerPaidShipping"]);

            // get the Exclude Shipping Incurred From Expenses
            var excludeShippingIncurredFromExpenses = Convert.ToBoolean(dataRowToUseToCalculateCommission["ExcludeShippingIncurredFromExpenses"]);

            // set the consignor policy type
            saleReportItemDO.PolicyType = policyType;

            // set the consignor policy value
            saleReportItemDO.PercentOrAmount = percentOrAmount;

            // set the Additional Amount To Charge For Percent Based Slab Rate
            saleReportItemDO.AdditionalAmountToChargeForPercentBasedSlabRate = additionalAmountToChargeForPercentBasedSlabRate;

            // based on the policy type, we calculate the commission
            if (policyType == PolicyTypeEnum.Amount.ToString())
            {
                // it is a simple Amount assigned for each order
                saleReportItemDO.ConsignorCommission = percentOrAmount;
            }
            else if (policyType == PolicyTypeEnum.AmountPlusUsedTicketsFromExpenses.ToString())
            {
                // it is a simple Amount assigned for each order plus used tickets from expenses
                if (excludeShippingIncurredFromExpenses)
                {
                    // Expenses minus the seller's shipping cost are passed on, e.g. amount 5,
                    // TotalOut 30, shipping 10 gives 5 + 30 - 10 = 25.
                    saleReportItemDO.ConsignorCommission = percentOrAmount + saleReportItemDO.TotalOut - saleReportItemDO.CMP_ShippingCostToSeller;
                }
                else
                {
                    // Here the whole of TotalOut is added to the flat amount.
                    saleReportItemDO.ConsignorCommission = percentOrAmount + saleReportItemDO.TotalOut;
                }
            }
            else if (policyType == PolicyTypeEnum.Percent.ToString())
            {
                // it is a Percent value, not including Shipping Incurred From Expenses
                // first set the SaleAmountUsedForCalculatingCommission
                if (saleAmountIncludesBuyerPaidShipping)
                {
                    // With the shipping flag set, the base includes buyer-paid shipping but
                    // excludes taxes.
                    saleReportItemDO.SaleAmountUsedForCalculatingCommission = saleReportItemDO.TotalInExcludingTaxes;
                }
                else
                {
                    saleReportItemDO.SaleAmountUsedForCalculatingCommission = saleReportItemDO.OrderSubTotal;
                }

                // Only the percent part is rounded to cents before the flat extra is added: sale
                // 200, rate 10 and extra 1.5 give 1.5 + Math.Round(20.00, 2) = 21.5.
                saleReportItemDO.ConsignorCommission = additionalAmountToChargeForPercentBasedSlabRate + Math.Round(saleReportItemDO.SaleAmountUsedForCalculatingCommission * percentOrAmount / 100.0, 2);
            }
            else if (policyType == PolicyTypeEnum.PercentPlusUsedTicketsFromExpenses.ToString())
            {
                // it is a Percent value plus Shipping Incurred From Expenses
                // first set the SaleAmountUsedForCalculatingCommission
                if (saleAmountIncludesBuyerPaidShipping)
                {
                    // For this policy type the expenses are first taken off the sale amount and
                    // then added back on top of the percentage, so the consignor pays the
                    // percentage only on what remains after expenses.
                    if (excludeShippingIncurredFromExpenses)
                    {
                        // Only expenses other than the seller's shipping cost are subtracted when
                        // that shipping is excluded.
                        saleReportItemDO.SaleAmountUsedForCalculatingCommission = saleReportItemDO.TotalInExcludingTaxes - (saleReportItemDO.TotalOut - saleReportItemDO.CMP_ShippingCostToSeller);
                    }
                    else
                    {
                        saleReportItemDO.SaleAmountUsedForCalculatingCommission = saleReportItemDO.TotalInExcludingTaxes - saleReportItemDO.TotalOut;
                    }
                }
                else
                {
                    if (excludeShippingIncurredFromExpenses)
                    {
                        // Example: OrderSubTotal 200, TotalOut 30, CMP_ShippingCostToSeller 10
                        // gives a base of 200 - (30 - 10) = 180.
                        saleReportItemDO.SaleAmountUsedForCalculatingCommission = saleReportItemDO.OrderSubTotal - (saleReportItemDO.TotalOut - saleReportItemDO.CMP_ShippingCostToSeller);
                    }
                    else
                    {
                        saleReportItemDO.SaleAmountUsedForCalculatingCommission = saleReportItemDO.OrderSubTotal - saleReportItemDO.TotalOut;
                    }
                }

                // The same exclusion flag that shaped the base decides what is added back, so the
                // amount subtracted above and the amount added here always match.
                if (excludeShippingIncurredFromExpenses)
                {
                    // Continuing the example at rate 10: Math.Round(180 * 10 / 100.0 + 20, 2) =
                    // 38, plus the additional slab charge.
                    saleReportItemDO.ConsignorCommission = additionalAmountToChargeForPercentBasedSlabRate + Math.Round(saleReportItemDO.SaleAmountUsedForCalculatingCommission * percentOrAmount / 100.0 + (saleReportItemDO.TotalOut - saleReportItemDO.CMP_ShippingCostToSeller), 2);
                }
                else
                {
                    saleReportItemDO.ConsignorCommission = additionalAmountToChargeForPercentBasedSlabRate + Math.Round(saleReportItemDO.SaleAmountUsedForCalculatingCommission * percentOrAmount / 100.0 + saleReportItemDO.TotalOut, 2);
                }
            }
            else if (policyType == PolicyTypeEnum.PercentPlusUsedTicketsFromExpensesPlusTicketingCommission.ToString())
            {
                // Unlike the previous type, the base here is the full sale amount with no expenses
                // subtracted, while expenses are still added on top below.
                if (saleAmountIncludesBuyerPaidShipping)
                {
                    saleReportItemDO.SaleAmountUsedForCalculatingCommission = saleReportItemDO.TotalInExcludingTaxes;
                }
                else
                {
                    saleReportItemDO.SaleAmountUsedForCalculatingCommission = saleReportItemDO.OrderSubTotal;
                }

                if (excludeShippingIncurredFromExpenses)
                {
                    // Example: base 200, rate 10, TotalOut 30, shipping 10 gives extra +
                    // Math.Round(20 + 20, 2) = extra + 40.
                    saleReportItemDO.ConsignorCommission = additionalAmountToChargeForPercentBasedSlabRate + Math.Round(saleReportItemDO.SaleAmountUsedForCalculatingCommission * percentOrAmount / 100.0 + (saleReportItemDO.TotalOut - saleReportItemDO.CMP_ShippingCostToSeller), 2);
                }
                else
                {
                    saleReportItemDO.ConsignorCommission = additionalAmountToChargeForPercentBasedSlabRate + Math.Round(saleReportItemDO.SaleAmountUsedForCalculatingCommission * percentOrAmount / 100.0 + saleReportItemDO.TotalOut, 2);
                }
            }

            // A policy type matching no branch above leaves ConsignorCommission at whatever value
            // the item already carried, yet listing fees and the payable amount below are still
            // applied.
            if (saleReportItemDO.AmountToChargeForEachListing.HasValue)
            {
                // The original listing counts once and every relist adds one, e.g. two relists
                // give 3.
                var numTimesListed = 1 + GetNumberOfTimesItemWasRelisted(saleReportItemDO.ItemID);

                // Example: a charge of 0.2 per listing with 3 listings adds 0.6 to the commission.
                var additionalCommissionForListingFees = numTimesListed * saleReportItemDO.AmountToChargeForEachListing.Value;

                saleReportItemDO.NumTimesListed = numTimesListed;

                // The listing fee is added after the rounding above and is not itself rounded.
                saleReportItemDO.ConsignorCommission += additionalCommissionForListingFees;
            }

            // The payable amount is taken from the same sale figure the chosen rate row's flag
            // selects, so commission and payout use one consistent base.
            if (saleAmountIncludesBuyerPaidShipping)
            {
                saleReportItemDO.AmountPayableToConsignor = saleReportItemDO.TotalInExcludingTaxes - saleReportItemDO.ConsignorCommission;
            }
            else
            {
                saleReportItemDO.AmountPayableToConsignor = saleReportItemDO.OrderSubTotal - saleReportItemDO.ConsignorCommission;
            }
        }

        #endregion CalculateConsignorCommission

        /// <summary>
        /// get the number of times the item was relisted based on itemID so far
        /// </summary>
        /// <param name="itemID"></param>
        /// <returns></returns>
        private int GetNumberOfTimesItemWasRelisted(string itemID)
        {
            // Counts how many times a listing was relisted by following the RelistedItemID chain
            // from the given item onward.
            var numTimesRelisted = 0;

            while (true)
            {
                // Each pass looks up the current item ID and moves to its successor, so the passed
                // itemID parameter is overwritten as the chain is walked.
                var listingDataTable = GetListingByeBayItemID(itemID);

                // The walk stops at the first item with no listing row or with a null
                // RelistedItemID; only the first returned row is consulted.
                if (listingDataTable == null || listingDataTable.Rows.Count == 0 || listingDataTable.Rows[0]["RelistedItemID"] == DBNull.Value) break;

                itemID = Convert.ToString(listingDataTable.Rows[0]["RelistedItemID"]);

                if (!string.IsNullOrWhiteSpace(itemID))
                {
                    // Example chain A to B to C, where C has no successor: A yields B (count 1), B
                    // yields C (count 2), C stops the loop, so 2 is returned.
                    numTimesRelisted++;
                }
            }

            return numTimesRelisted;
        }

        #region Etsy Methods

        /// <summary>
        /// get all the data necessary to populate the default view
        /// </summary>
        /// <returns></returns>
        public DataTable GetEtsyDefaultView()
        {
            // The two left joins keep every listing even without products or offerings; a listing
            // with two products, each having two offerings, yields four rows, and SELECT * returns
            // the columns of all three tables.
            var sqlToExecute = "SELECT * FROM " + TableNamesEnum.EtsyListing.ToString() + " el " +
                " LEFT OUTER JOIN " + TableNamesEnum.EtsyProducts.ToString() + " ep ON ep.listing_Id = el.listing_Id" +
                " LEFT OUTER JOIN " + TableNamesEnum.EtsyOfferings.ToString() + " eo ON eo.product_id = ep.product_id";


            var dataTable = ExecuteSelectSQL(sqlToExecute);

            // The result is named distinctly from the plain EtsyListing table so it is not
            // mistaken for that table's shape.
            dataTable.TableName = TableNamesEnum.EtsyListing.ToString() + "_WithProductInfo";

            return dataTable;
        }

        /// <summary>
        /// save the given etsy users in the database
        /// </summary>
        /// <param name="etsyUsers"></param>
        /// <returns></returns>
        public bool SaveEtsyUserDetails(List<EtsyUser> etsyUsers)
        {
            // Starts true and only ever turns false, so one failed save makes the whole call
            // report failure while the remaining users are still processed.
            var success = true;

            foreach (var etsyUser in etsyUsers)
            {
                // get the row data from the database
                var sqlToExecute = "SELECT * FROM " + TableNamesEnum.EtsyUsers.ToString() + " WHERE user_id = @p1";

                // GetDbParameters(1) supplies the single parameter bound to @p1 in the query.
                var parameters = GetDbParameters(1);

                parameters[0].Value = etsyUser.UserId;

                // The select returns the existing row if any, and the same table object is later
                // handed to SaveChanges, so the table must come from this query for the update or
                // insert to target the right rows.
                var userDataTable = ExecuteSelectSQL(sqlToExecute, parameters);

                // if it doesnt exist, create it
                DataRow dataRow;

                // Records whether the row is new, because the key and token columns below are
                // written only on insert.
                bool insertingData = false;

                if (userDataTable != null && userDataTable.Rows.Count > 0)
                {
                    dataRow = userDataTable.Rows[0];
                }
                else
                {
                    // A new row is appended to the selected table so SaveChanges sees it as an
                    // insert.
                    dataRow = userDataTable.NewRow();

                    userDataTable.Rows.Add(dataRow);

                    insertingData = true;
                }

                // set the values
                // always update these fields
                SetFieldValue(dataRow, "user_id", etsyUser.UserId);
                // These fields come from the Etsy user object and overwrite the stored values on
                // every save.
                SetFieldValue(dataRow, "login_name", etsyUser.LoginName);
                SetFieldValue(dataRow, "primary_email", etsyUser.PrimaryEmail);
                SetFieldValue(dataRow, "creation_tsz", etsyUser.CreationTsz);
                SetFieldValue(dataRow, "awaiting_feedback_count", etsyUser.AwaitingFeedbackCount);

                // only update these values when inserting because we dont have a way of updating these values in the database UI (but the etsy API has updated them, so they are wrong in the database)
                if (insertingData)
                {
                    // On updates these four columns keep their stored values even when the passed
                    // object holds different ones.
                    SetFieldValue(dataRow, "Consumer_key", etsyUser.Consumer_key);
                    SetFieldValue(dataRow, "Consumer_secret", etsyUser.Consumer_secret);
                    SetFieldValue(dataRow, "Token_key", etsyUser.Token_key);
                    SetFieldValue(dataRow, "Token_secret", etsyUser.Token_secret);
                }

                // save the data
                if (!SaveChanges(userDataTable, TableNamesEnum.EtsyUsers.ToString()))
                {
                    // The failure is recorded but the loop continues with the next user.
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// save the given etsy shops in the database
        /// </summary>
        /// <param name="etsyShops"></param>
        /// <returns></returns>
        public bool SaveEtsyShops(List<EtsyShop> etsyShops)
        {
            // Same upsert pattern as the user save, keyed by shop_id; any failed save turns the
            // result false without stopping the loop.
            var success = true;

            foreach (var etsyShop in etsyShops)
            {
                // get the row data from the database
                var sqlToExecute = "SELECT * FROM " + TableNamesEnum.EtsyShop.ToString() + " WHERE shop_id = @p1";

                var parameters = GetDbParameters(1);

                parameters[0].Value = etsyShop.ShopId;

                // The existing shop row, if any, is returned in this table, which is reused for
                // the save below.
                var shopDataTable = ExecuteSelectSQL(sqlToExecute, parameters);

                // if it doesnt exist, create it
                DataRow dataRow;

                if (shopDataTable != null && shopDataTable.Rows.Count > 0)
                {
                    dataRow = shopDataTable.Rows[0];
                }
                else
                {
                    // A shop not yet stored gets a new row added to the selected table.
                    dataRow = shopDataTable.NewRow();

                    shopDataTable.Rows.Add(dataRow);
                }

                // set the values
                SetFieldValue(dataRow, "shop_id", etsyShop.ShopId);
                // All shop columns are overwritten from the passed object each time, unlike users,
                // which keep some columns after insert.
                SetFieldValue(dataRow, "shop_name", etsyShop.ShopName);
                SetFieldValue(dataRow, "user_id", etsyShop.UserId);
                SetFieldValue(dataRow, "creation_tsz", etsyShop.CreationTsz);
                SetFieldValue(dataRow, "title", etsyShop.Title);
                SetFieldValue(dataRow, "announcement", etsyShop.Announcement);
                SetFieldValue(dataRow, "currency_code", etsyShop.CurrencyCode);
                SetFieldValue(dataRow, "is_vacation", etsyShop.IsVacation);
                SetFieldValue(dataRow, "vacation_message", etsyShop.VacationMessage);
                SetFieldValue(dataRow, "sale_message", etsyShop.SaleMessage);
                SetFieldValue(dataRow, "digital_sale_message", etsyShop.DigitalSaleMessage);
                SetFieldValue(dataRow, "last_updated_tsz", etsyShop.LastUpdatedTsz);
                SetFieldValue(dataRow, "listing_active_count", etsyShop.ListingActiveCount);
                SetFieldValue(dataRow, "digital_listing_count", etsyShop.DigitalListingCount);
                SetFieldValue(dataRow, "login_name", etsyShop.LoginName);
                SetFieldValue(dataRow, "accepts_custom_requests", etsyShop.AcceptsCustomRequests);
                SetFieldValue(dataRow, "policy_welcome", etsyShop.PolicyWelcome);
                SetFieldValue(dataRow, "policy_payment", etsyShop.PolicyPayment);
                SetFieldValue(dataRow, "policy_shipping", etsyShop.PolicyShipping);
                SetFieldValue(dataRow, "policy_refunds", etsyShop.PolicyRefunds);
                SetFieldValue(dataRow, "policy_additional", etsyShop.PolicyAdditional);
                SetFieldValue(dataRow, "policy_seller_info", etsyShop.PolicySellerInfo);
                SetFieldValue(dataRow, "policy_updated_tsz", etsyShop.PolicyUpdatedTsz);
                SetFieldValue(dataRow, "policy_has_private_receipt_info", etsyShop.PolicyHasPrivateReceiptInfo);
                SetFieldValue(dataRow, "vacation_autoreply", etsyShop.VacationAutoreply);
                SetFieldValue(dataRow, "ga_code", etsyShop.GaCode);
                SetFieldValue(dataRow, "url", etsyShop.Url);
                SetFieldValue(dataRow, "image_url_760x100", etsyShop.ImageUrl760x100);
                SetFieldValue(dataRow, "num_favorers", etsyShop.NumFavorers);
                SetFieldValue(dataRow, "languages", etsyShop.Languages);
                SetFieldValue(dataRow, "upcoming_local_event_id", etsyShop.UpcomingLocalEventId);
                SetFieldValue(dataRow, "icon_url_fullxfull", etsyShop.IconUrlFullxFull);
                SetFieldValue(dataRow, "is_using_structured_policies", etsyShop.IsUsingStructuredPolicies);
                SetFieldValue(dataRow, "has_onboarded_structured_policies", etsyShop.HasOnboardedStructuredPolicies);
                SetFieldValue(dataRow, "has_unstructured_policies", etsyShop.HasUnstructuredPolicies);
                SetFieldValue(dataRow, "use_new_inventory_endpoints", etsyShop.UseNewInventoryEndpoints);
                SetFieldValue(dataRow, "include_dispute_form_link", etsyShop.IncludeDisputeFormLink);

                // save the data
                if (!SaveChanges(shopDataTable, TableNamesEnum.EtsyShop.ToString()))
                {
                    // One failed shop save makes the method return false, but later shops are
                    // still saved.
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// save the given etsy shop sections in the database
        /// </summary>
        /// <param name="etsyShopSections"></param>
        /// <returns></returns>
        public bool SaveEtsyShopSections(List<EtsyShopSection> etsyShopSections)
        {
            // Same upsert pattern keyed by shop_section_id, with the success flag turning false on
            // any failed save.
            var success = true;

            foreach (var etsyShopSection in etsyShopSections)
            {
                // get the row data from the database
                var sqlToExecute = "SELECT * FROM " + TableNamesEnum.EtsyShopSections.ToString() + " WHERE shop_section_id = @p1";

                var parameters = GetDbParameters(1);

                parameters[0].Value = etsyShopSection.ShopSectionId;

                // The section's existing row, if found, is updated in place through this table.
                var shopSectionDataTable = ExecuteSelectSQL(sqlToExecute, parameters);

                // if it doesnt exist, create it
                DataRow dataRow;

                if (shopSectionDataTable != null && shopSectionDataTable.Rows.Count > 0)
                {
                    dataRow = shopSectionDataTable.Rows[0];
                }
                else
                {
                    dataRow = shopSectionDataTable.NewRow();

                    shopSectionDataTable.Rows.Add(dataRow);
                }

                // set the values
                SetFieldValue(dataRow, "shop_section_id", etsyShopSection.ShopSectionId);
                // The section row records its shop and user IDs, which link it to the shop and
                // user tables saved above.
                SetFieldValue(dataRow, "shop_id", etsyShopSection.ShopId);
                SetFieldValue(dataRow, "title", etsyShopSection.Title);
                SetFieldValue(dataRow, "rank", etsyShopSection.Rank);
                SetFieldValue(dataRow, "user_id", etsyShopSection.UserId);
                SetFieldValue(dataRow, "active_listing_count", etsyShopSection.ActiveListingCount);

                // save the data
                if (!SaveChanges(shopSectionDataTable, TableNamesEnum.EtsyShopSections.ToString()))
                {
                    // A failed save marks the result false while the loop continues.
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// get all the etsy shops from the database
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllEtsyShops()
        {
            // Shops are returned sorted by title.
            var sqlToExecute = "SELECT * FROM " + TableNamesEnum.EtsyShop.ToString() + " ORDER BY title";

            var dataTable = ExecuteSelectSQL(sqlToExecute);

            return dataTable;
        }

        /// <summary>
        /// get all the etsy users from the database
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllEtsyUsers()
        {
            // Returns every stored user row with no filter or ordering.
            var sqlToExecute = "SELECT * FROM " + TableNamesEnum.EtsyUsers.ToString();

            var dataTable = ExecuteSelectSQL(sqlToExecute);

            return dataTable;
        }

        /// <summary>
        /// get the etsy user for the given userId
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public DataTable GetEtsyUser(long userId)
        {
            // The user is looked up by user_id through the single bound parameter @p1.
            var sqlToExecute = "SELECT * FROM " + TableNamesEnum.EtsyUsers.ToString() + " WHERE user_id = @p1";

            var parameters = GetDbParameters(1);

            parameters[0].Value = userId;

            var dataTable = ExecuteSelectSQL(sqlToExecute, parameters);

            return dataTable;
        }

        /// <summary>
        /// save the given listings to the database
        /// </summary>
        /// <param name="etsyListings"></param>
        /// <returns></returns>
        public bool SaveEtsyListings(List<EtsyListing> etsyListings)
        {
            // A null list counts as success with nothing saved.
            if (etsyListings == null) return true;

            var success = true;

            // Each listing is upserted by listing_id, then its inventory, images, payment
            // templates and shipping templates are saved in that order.
            foreach (var etsyListing in etsyListings)
            {
                // get the row data from the database
                var sqlToExecute = "SELECT * FROM " + TableNamesEnum.EtsyListing.ToString() + " WHERE listing_id = @p1";

                var parameters = GetDbParameters(1);

                parameters[0].Value = etsyListing.ListingId;

                // The selected table holds the existing listing row, if any, and is reused for the
                // save below.
                var listingDataTable = ExecuteSelectSQL(sqlToExecute, parameters);

                // if it doesnt exist, create it
                DataRow dataRow = null;

                if (listingDataTable != null && listingDataTable.Rows.Count > 0)
                {
                    dataRow = listingDataTable.Rows[0];
                }
                else
                {
                    // A listing not yet stored is added as a new row.
                    dataRow = listingDataTable.NewRow();

                    listingDataTable.Rows.Add(dataRow);
                }

                // set the values
                SetFieldValue(dataRow, "listing_id", etsyListing.ListingId);
                SetFieldValue(dataRow, "state", etsyListing.State);
                SetFieldValue(dataRow, "user_id", etsyListing.UserId);
                SetFieldValue(dataRow, "category_id", etsyListing.CategoryId);
                SetFieldValue(dataRow, "title", etsyListing.Title);
                SetFieldValue(dataRow, "description", etsyListing.Description);
                SetFieldValue(dataRow, "creation_tsz", etsyListing.CreationTsz);
                SetFieldValue(dataRow, "ending_tsz", etsyListing.EndingTsz);
                SetFieldValue(dataRow, "original_creation_tsz", etsyListing.OriginalCreationTsz);
                SetFieldValue(dataRow, "last_modified_tsz", etsyListing.LastModifiedTsz);
                SetFieldValue(dataRow, "price", etsyListing.Price);
                SetFieldValue(dataRow, "currency_code", etsyListing.CurrencyCode);
                SetFieldValue(dataRow, "quantity", etsyListing.Quantity);
                SetFieldValue(dataRow, "tags", etsyListing.Tags);
                SetFieldValue(dataRow, "category_path", etsyListing.CategoryPath);
                SetFieldValue(dataRow, "category_path_ids", etsyListing.CategoryPathIds);
                SetFieldValue(dataRow, "taxonomy_id", etsyListing.TaxonomyId);
                SetFieldValue(dataRow, "suggested_taxonomy_id", etsyListing.SuggestedTaxonomyId);
                SetFieldValue(dataRow, "taxonomy_path", etsyListing.TaxonomyPath);
                SetFieldValue(dataRow, "materials", etsyListing.Materials);
                SetFieldValue(dataRow, "shop_section_id", etsyListing.ShopSectionId);
                SetFieldValue(dataRow, "state_tsz", etsyListing.StateTsz);
                SetFieldValue(dataRow, "url", etsyListing.Url);
                SetFieldValue(dataRow, "views", etsyListing.Views);
                SetFieldValue(dataRow, "num_favorers", etsyListing.NumFavorers);
                SetFieldValue(dataRow, "shipping_template_id", etsyListing.ShippingTemplateId);
                SetFieldValue(dataRow, "processing_min", etsyListing.ProcessingMin);
                SetFieldValue(dataRow, "processing_max", etsyListing.ProcessingMax);
                // Enum-typed properties such as WhoMade are stored as their names via ToString
                // rather than as numbers.
                SetFieldValue(dataRow, "who_made", etsyListing.WhoMade.ToString());
                SetFieldValue(dataRow, "is_supply", etsyListing.IsSupply);
                SetFieldValue(dataRow, "when_made", etsyListing.WhenMade.ToString());
                SetFieldValue(dataRow, "item_weight", etsyListing.ItemWeight);
                SetFieldValue(dataRow, "item_weight_units", etsyListing.ItemWeightUnits.ToString());
                SetFieldValue(dataRow, "item_length", etsyListing.ItemLength);
                SetFieldValue(dataRow, "item_width", etsyListing.ItemWidth);
                SetFieldValue(dataRow, "item_height", etsyListing.ItemHeight);
                SetFieldValue(dataRow, "item_dimensions_unit", etsyListing.ItemDimensionsUnit.ToString());
                SetFieldValue(dataRow, "is_private", etsyListing.IsPrivate);
                SetFieldValue(dataRow, "recipient", etsyListing.Recipient.ToString());
                SetFieldValue(dataRow, "occasion", etsyListing.Occasion.ToString());
                SetFieldValue(dataRow, "style", etsyListing.Style);
                SetFieldValue(dataRow, "non_taxable", etsyListing.NonTaxable);
                SetFieldValue(dataRow, "is_customizable", etsyListing.IsCustomizable);
                SetFieldValue(dataRow, "is_digital", etsyListing.IsDigital);
                SetFieldValue(dataRow, "file_data", etsyListing.FileData);
                SetFieldValue(dataRow, "can_write_inventory", etsyListing.CanWriteInventory);
                SetFieldValue(dataRow, "has_variations", etsyListing.HasVariations);
                SetFieldValue(dataRow, "should_auto_renew", etsyListing.ShouldAutoRenew);
                SetFieldValue(dataRow, "language", etsyListing.Language);

                // Only the first payment entry's template ID is copied onto the listing row; when
                // there is none the column keeps its stored value.
                if (etsyListing.PaymentInfo != null && etsyListing.PaymentInfo.Count > 0)
                {
                    SetFieldValue(dataRow, "PaymentTemplateId", etsyListing.PaymentInfo[0].PaymentTemplateId);
                }

                // save the data
                if (!SaveChanges(listingDataTable, TableNamesEnum.EtsyListing.ToString()))
                {
                    // A failed listing save marks the result false but does not skip the child
                    // saves that follow.
                    success = false;
                }

                // save the inventory
                if (etsyListing.Inventory != null)
                {
                    // The inventory is saved under this listing's ID, and its boolean result is
                    // not folded into the value this method returns.
                    SaveInventory(etsyListing.ListingId, etsyListing.Inventory);
                }

                // save the images
                if (etsyListing.Images != null)
                {
                    // Image saves run only when the listing carries images, and their result does
                    // not affect the return value.
                    SaveListingImages(etsyListing.Images);
                }

                // save payment info
                if (etsyListing.PaymentInfo != null)
                {
                    // Payment templates are saved whenever the list is present, even when it is
                    // empty.
                    SaveEtsyPaymentTemplates(etsyListing.PaymentInfo);
                }

                // save shipping info
                if (etsyListing.ShippingTemplates != null)
                {
                    // Shipping templates follow the same rule: saved when the list is non-null,
                    // with no effect on the return value.
                    SaveEtsyShippingTemplates(etsyListing.ShippingTemplates);
                }
            }

            // True only if every listing row saved; failures in the child saves are not reflected
            // here.
            return success;
        }

        /// <summary>
        /// get all the etsy listings from the database
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllEtsyListings()
        {
            // Listings are returned sorted by Title.
            var sqlToExecute = "SELECT * FROM " + TableNamesEnum.EtsyListing.ToString() + " ORDER BY Title";

            var dataTable = ExecuteSelectSQL(sqlToExecute);

            return dataTable;
        }

        /// <summary>
        /// save the etsy categories to the database
        /// </summary>
        /// <param name="taxonomyObjs"></param>
        public void SaveEtsyCategories(EtsyAPIManager.Model.Taxonomy[] taxonomyObjs)
        {
            // Walks the category tree depth first, saving each node before its children.
            foreach (EtsyAPIManager.Model.Taxonomy taxonomyObj in taxonomyObjs)
            {
                // get the row data from the database
                var sqlToExecute = "SELECT * FROM " + TableNamesEnum.EtsyCategories.ToString() + " WHERE id = @p1";

                var parameters = GetDbParameters(1);

                parameters[0].Value = taxonomyObj.Id;

                // Categories are keyed by id, so saving the same tree again updates the existing
                // rows instead of duplicating them.
                var categoryDataTable = ExecuteSelectSQL(sqlToExecute, parameters);

                // if it doesnt exist, create it
                DataRow dataRow;

                if (categoryDataTable != null && categoryDataTable.Rows.Count > 0)
                {
                    dataRow = categoryDataTable.Rows[0];
                }
                else
                {
                    // A category not yet stored is added as a new row.
                    dataRow = categoryDataTable.NewRow();

                    categoryDataTable.Rows.Add(dataRow);
                }

                // set the values
                SetFieldValue(dataRow, "id", taxonomyObj.Id);
                // Every column is overwritten from the taxonomy object on each save.
                SetFieldValue(dataRow, "level", taxonomyObj.Level);
                SetFieldValue(dataRow, "name", taxonomyObj.Name);
                SetFieldValue(dataRow, "description", taxonomyObj.Description);
                SetFieldValue(dataRow, "parent", taxonomyObj.Parent);
                SetFieldValue(dataRow, "parent_id", taxonomyObj.Parent_id);
                SetFieldValue(dataRow, "path", taxonomyObj.Path);
                SetFieldValue(dataRow, "category_id", taxonomyObj.Category_id);
                SetFieldValue(dataRow, "children_ids", taxonomyObj.Children_ids);
                SetFieldValue(dataRow, "full_path_taxonomy_ids", taxonomyObj.Full_path_taxonomy_ids);

                // save the data
                SaveChanges(categoryDataTable, TableNamesEnum.EtsyCategories.ToString());

                // save the children
                if (taxonomyObj.Children != null && taxonomyObj.Children.Length > 0)
                {
                    // Recursion goes as deep as the tree; a node with a null or empty Children
                    // array ends that branch.
                    SaveEtsyCategories(taxonomyObj.Children);
                }
            }
        }

        /// <summary>
        /// save the inventory for the given listing
        /// </summary>
        /// <param name="listingId"></param>
        /// <param name="inventoryObjs"></param>
        /// <returns></returns>
        public bool SaveInventory(long listingId, List<EtsyListingInventory> inventoryObjs)
        {
            // Turns false if any product row fails to save; the other products are still
            // processed.
            var success = true;

            foreach (EtsyListingInventory inventory in inventoryObjs)
            {
                // Inventory entries without products are skipped.
                if (inventory.Products != null)
                {
                    foreach (EtsyProduct product in inventory.Products)
                    {
                        // get the row data from the database
                        var sqlToExecute = "SELECT * FROM " + TableNamesEnum.EtsyProducts.ToString() + " WHERE product_id = @p1";

                        var parameters = GetDbParameters(1);

                        parameters[0].Value = product.ProductId;

                        // Products are keyed by product_id alone, so a product already stored is
                        // updated regardless of which listing it was saved under before.
                        var productsDataTable = ExecuteSelectSQL(sqlToExecute, parameters);

                        // if it doesnt exist, create it
                        DataRow dataRow = null;

                        if (productsDataTable != null && productsDataTable.Rows.Count > 0)
                        {
                            dataRow = productsDataTable.Rows[0];
                        }
                        else
                        {
                            // A product not yet stored is added as a new row.
                            dataRow = productsDataTable.NewRow();

                            productsDataTable.Rows.Add(dataRow);
                        }

                        // set the values
                        SetFieldValue(dataRow, "product_id", product.ProductId);
                        // listing_id comes from the method argument, not from the product, which
                        // ties the product to the listing whose inventory is being saved.
                        SetFieldValue(dataRow, "listing_id", listingId);

                        SetFieldValue(dataRow, "sku", product.Sku);

                        // Built up in the loop below as a comma-separated list of the product's
                        // property IDs.
                        string propertyValueIDs = string.Empty;

                        foreach (EtsyPropertyValue etsyPropertyValue in product.PropertyValues)
                        {
                            // A comma is added only before the second and later IDs, so property
                            // IDs 200 and 513 produce "200,513" with no leading or trailing comma.
                            if (!string.IsNullOrWhiteSpace(propertyValueIDs))
                            {
                                propertyValueIDs += ",";
                            }

                            propertyValueIDs += etsyPropertyValue.PropertyId.ToString();

                            // Each property value is saved before the product row itself, so these
                            // rows exist even if the product save below fails.
                            SavePropertyValue(product.ProductId, etsyPropertyValue);
                        }

                        // The joined property IDs are stored on the product row, alongside one row
                        // per property in the property values table.
                        SetFieldValue(dataRow, "property_ids", propertyValueIDs);
                        SetFieldValue(dataRow, "is_deleted", product.IsDeleted);

                        // save the data
                        if (!SaveChanges(productsDataTable, TableNamesEnum.EtsyProducts.ToString()))
                        {
                            // When the product save fails, its offerings are not saved.
                            success = false;
                        }
                        else
                        {
                            // save the offerings
                            foreach (EtsyOffering etsyOffering in product.Offerings)
                            {
                                // Offerings are saved one by one under this product's ID, and
                                // their results do not change success.
                                SaveOffering(product.ProductId, etsyOffering);
                            }
                        }
                    }
                }
            }

            // Reflects only the product row saves, not the property value or offering saves.
            return success;
        }

        /// <summary>
        /// get the images for the specified listing
        /// </summary>
        /// <param name="listingId"></param>
        /// <returns></returns>
        public DataTable GetAllEtsyImagesForListing(long listingId)
        {
            // Images come back in rank order for the given listing.
            var sqlToExecute = "SELECT * FROM " + TableNamesEnum.EtsyListingImages.ToString() + " WHERE listing_id = @p1 ORDER BY rank";

            var parameters = GetDbParameters(1);

            parameters[0].Value = listingId;

            var dataTable = ExecuteSelectSQL(sqlToExecute, parameters);

            return dataTable;
        }

        /// <summary>
        /// save the given listing images to the database
        /// </summary>
        /// <param name="listingImages"></param>
        /// <returns></returns>
        public bool SaveListingImages(List<EtsyListingImage> listingImages)
        {
            // Same upsert pattern keyed by listing_image_id; any failed save makes the method
            // return false.
            var success = true;

            foreach (EtsyListingImage etsyListingImage in listingImages)
            {
                // get the row data from the database
                var sqlToExecute = "SELECT * FROM " + TableNamesEnum.EtsyListingImages.ToString() + " WHERE listing_image_id = @p1";

                var parameters = GetDbParameters(1);

                parameters[0].Value = etsyListingImage.ListingImageId;

                // The existing image row, if found, is returned in this table, which is reused for
                // the save below.
                var listingImageDataTable = ExecuteSelectSQL(sqlToExecute, parameters);

                // if it doesnt exist, create it
                DataRow dataRow = null;
                if (listingImageDataTable != null && listingImageDataTable.Rows.Count > 0)
                {
                    dataRow = listingImageDataTable.Rows[0];
                }
                else
                {
                    // An image not yet stored is added as a new row.
                    dataRow = listingImageDataTable.NewRow();

                    listingImageDataTable.Rows.Add(dataRow);
                }

                // set the values
                SetFieldValue(dataRow, "listing_image_id", etsyListingImage.ListingImageId);
                SetFieldValue(dataRow, "hex_code", etsyListingImage.HexCode);
                SetFieldValue(dataRow, "red", etsyListingImage.Red);
                SetFieldValue(dataRow, "green", etsyListingImage.Green);
                SetFieldValue(dataRow, "blue", etsyListingImage.Blue);
                SetFieldValue(dataRow, "hue", etsyListingImage.Hue);
                SetFieldValue(dataRow, "saturation", etsyListingImage.Saturation);
                SetFieldValue(dataRow, "brightness", etsyListingImage.Brightness);
                SetFieldValue(dataRow, "is_black_and_white", etsyListingImage.IsBlackAndWhite);
                SetFieldValue(dataRow, "creation_tsz", etsyListingImage.CreationTsz);
                // The image's listing link comes from the image object itself, not from any
                // listing passed by the caller.
                SetFieldValue(dataRow, "listing_id", etsyListingImage.ListingId);
                SetFieldValue(dataRow, "rank", etsyListingImage.Rank);
                SetFieldValue(dataRow, "url_75x75", etsyListingImage.Url75x75);
                SetFieldValue(dataRow, "url_170x135", etsyListingImage.Url170x135);
                SetFieldValue(dataRow, "url_570xN", etsyListingImage.Url570xN);
                SetFieldValue(dataRow, "url_fullxfull", etsyListingImage.UrlFullxFull);
                SetFieldValue(dataRow, "full_height", etsyListingImage.FullHeight);
                SetFieldValue(dataRow, "full_width", etsyListingImage.FullWidth);

                // save the data
                if (!SaveChanges(listingImageDataTable, TableNamesEnum.EtsyListingImages.ToString()))
                {
                    // A failed image save is recorded and the loop moves on to the next image.
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// save the property values (when a listing is in a collection (for example, size M only))
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="epv"></param>
        public void SavePropertyValue(long productId, EtsyPropertyValue epv)
        {
            // get the row data from the database
            var sqlToExecute = "SELECT * FROM " + TableNamesEnum.EtsyPropertyValues.ToString() + " WHERE property_id = @p1";

            // The lookup is keyed by property_id alone, so products sharing a property ID share
            // one row and the last save wins.
            var parameters = GetDbParameters(1);

            parameters[0].Value = epv.PropertyId;

            // The existing property row, if any, is returned in this table and reused for the
            // save.
            var propertyValuesDataTable = ExecuteSelectSQL(sqlToExecute, parameters);

            // if it doesnt exist, create it
            DataRow dataRow = null;

            if (propertyValuesDataTable != null && propertyValuesDataTable.Rows.Count > 0)
            {
                dataRow = propertyValuesDataTable.Rows[0];
            }
            else
            {
                // A property not yet stored is added as a new row.
                dataRow = propertyValuesDataTable.NewRow();

                propertyValuesDataTable.Rows.Add(dataRow);
            }

            // set the values
            SetFieldValue(dataRow, "property_id", epv.PropertyId);
            // All property columns are overwritten from the passed value each time, and no success
            // value is returned to the caller.
            SetFieldValue(dataRow, "property_name", epv.PropertyName);
            SetFieldValue(dataRow, "scale_id", epv.ScaleId);
            SetFieldValue(dataRow, "scale_name", epv.ScaleName);
            SetFieldValue(dataRow, "value_ids", epv.ValueIds);
            SetFieldValue(dataRow, "values", epv.Values);

            // save the row

            SaveChanges(propertyValuesDataTable, TableNamesEnum.EtsyPropertyValues.ToString());

        }

        #endregion Etsy Methods
    }

    #endregion BaseSQLServerDatabaseManagerType
}
