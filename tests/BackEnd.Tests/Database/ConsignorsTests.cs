using System;
using System.Data;
using System.Linq;
using Common;
using DatabaseManager;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Consignors, their policies and rate slabs, the id propagation between products, listings
    /// and sales, and the commission on a sale.
    /// </summary>
    [Collection("Database")]
    public class ConsignorsTests
    {
        private readonly SQLServerDatabaseManagerType db;

        public ConsignorsTests(DatabaseFixture fixture)
        {
            db = fixture.Db;
        }

        private long Consignor(string name)
        {
            return TestRows.Insert(db, TableNamesEnum.Consignors, "ConsignorID", "ConsignorName", name);
        }

        private long Policy(string name, decimal? listingFee = null)
        {
            return TestRows.Insert(db, TableNamesEnum.ConsignorPolicies, "ConsignorPolicyID", "PolicyName", name, "DateCreated", DateTime.UtcNow, "AmountToChargeForEachListing", listingFee);
        }

        /// <summary>
        /// The policy's slabs as the policy editor saves them: rows added to the view of its rates.
        /// </summary>
        private void SaveRates(long policyID, params object[][] slabs)
        {
            DataView rates = db.GetConsignorPolicyRatesByID(policyID).DefaultView;
            foreach (object[] slab in slabs)
            {
                DataRow row = rates.Table.NewRow();
                row["PolicyType"] = slab[0];
                row["PercentOrAmount"] = slab[1];
                row["EndingSaleAmount"] = slab[2];
                row["AdditionalAmountToChargeForPercentBasedSlabRate"] = slab[3];
                row["SaleAmountIncludesBuyerPaidShipping"] = true;
                row["ExcludeShippingIncurredFromExpenses"] = false;
                rates.Table.Rows.Add(row);
            }
            db.SavePolicyRates(policyID, rates);
        }

        [Fact]
        public void ConsignorsAndPoliciesAreListedAndFound()
        {
            IDatabaseManager manager = db;
            long zed = Consignor("Zed C1");
            long amy = Consignor("Amy C1");
            long policyID = Policy("Policy C1");

            var names = manager.GetAllConsignors().Rows.Cast<DataRow>().Select(r => (string)r["ConsignorName"]).ToList();
            Assert.True(names.IndexOf("Amy C1") < names.IndexOf("Zed C1"));
            Assert.Contains(manager.GetAllConsignorPolicies().Rows.Cast<DataRow>(), r => (string)r["PolicyName"] == "Policy C1");
            Assert.Equal("Zed C1", db.GetConsignorByID(zed).Rows[0]["ConsignorName"]);
            Assert.Empty(db.GetConsignorByID(-1).Rows.Cast<DataRow>());
            Assert.Equal("Policy C1", db.GetConsignorPolicyByID(policyID).Rows[0]["PolicyName"]);
            Assert.True(db.GetNumConsignors() >= 2 && db.GetNumConsignorPolicies() >= 1);
            Assert.True(db.IsUsingConsignor());
        }

        [Fact]
        public void PolicyRatesAreNumberedAndTheOpenEndedSlabComesLast()
        {
            long policyID = Policy("Policy C2");
            long otherID = Policy("Policy C2b");

            SaveRates(policyID, new object[] { "Percent", 5m, 0m, DBNull.Value }, new object[] { "Amount", 3m, 50m, DBNull.Value });

            DataTable rates = db.GetConsignorPolicyRatesByID(policyID);
            Assert.Equal(new object[] { 50m, DBNull.Value }, rates.Rows.Cast<DataRow>().Select(r => r["EndingSaleAmount"] is DBNull ? r["EndingSaleAmount"] : (object)Convert.ToDecimal(r["EndingSaleAmount"])));
            Assert.Equal(new long[] { 2, 1 }, rates.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["LineID"])));
            Assert.True(db.DoesConsignorPolicyNameExists("Policy C2", null));
            Assert.False(db.DoesConsignorPolicyNameExists("Policy C2", policyID));
            Assert.True(db.DoesConsignorPolicyNameExists("Policy C2", otherID));
            Assert.False(db.DoesConsignorPolicyNameExists("No policy C2", null));

            db.DeleteConsignorPolicyRates(policyID);
            Assert.Empty(db.GetConsignorPolicyRatesByID(policyID).Rows.Cast<DataRow>());
        }

        [Fact]
        public void ConsignorAndPolicyIdsMoveBetweenListingsSalesAndProducts()
        {
            long first = Consignor("First C3");
            long second = Consignor("Second C3");
            long policyID = Policy("Policy C3");
            long productID = TestRows.Product(db, "Consigned C3");
            TestRows.Listing(db, productID, "C3-1");
            TestRows.Insert(db, TableNamesEnum.Transactions, null, "OrderLineItemID", "C3-1-T", "ItemID", "C3-1", "TransactionID", "T");
            Func<string, object> listing = column => db.GetListingByeBayItemID("C3-1").Rows[0][column];
            Func<string, object> sale = column => db.GetTransactionByOrderLineItemID("C3-1-T").Rows[0][column];

            db.UpdateConsignorIDForListing("C3-1", first);
            db.UpdateConsignorPolicyIDForListing("C3-1", policyID);
            db.UpdateTransactionConsignorIDFromListing();
            db.UpdateTransactionConsignorPolicyIDFromListing();
            db.UpdateProductConsignorIDFromListing();
            db.UpdateProductConsignorPolicyIDFromListing();
            Assert.Equal(first, Convert.ToInt64(sale("ConsignorID")));
            Assert.Equal(policyID, Convert.ToInt64(sale("ConsignorPolicyID")));
            Assert.Equal(first, Convert.ToInt64(db.GetProductById(productID).Rows[0]["ConsignorID"]));
            Assert.Equal(policyID, Convert.ToInt64(db.GetProductById(productID).Rows[0]["ConsignorPolicyID"]));

            db.UpdateConsignorIDForTransaction("C3-1-T", null);
            db.UpdateConsignorPolicyIDForTransaction("C3-1-T", null);
            db.RemoveListingConsignorIDFromTransaction();
            db.RemoveListingConsignorPolicyIDFromTransaction();
            Assert.Equal(DBNull.Value, listing("ConsignorID"));
            Assert.Equal(DBNull.Value, listing("ConsignorPolicyID"));

            db.UpdateListingConsignorIDFromProduct();
            db.UpdateListingConsignorPolicyIDFromProduct();
            Assert.Equal(first, Convert.ToInt64(listing("ConsignorID")));
            db.UpdateConsignorIDForTransaction("C3-1-T", second);
            db.UpdateListingConsignorIDFromTransaction();
            Assert.Equal(second, Convert.ToInt64(listing("ConsignorID")));
            Assert.Equal(policyID, Convert.ToInt64(listing("ConsignorPolicyID")));
        }

        [Fact]
        public void TheCommissionOfASaleComesFromTheSlabItFallsIn()
        {
            long consignorID = Consignor("Seller C4");
            long policyID = Policy("Policy C4", 0.5m);
            SaveRates(policyID, new object[] { "Percent", 10m, 0m, 1m }, new object[] { "Amount", 3m, 50m, DBNull.Value });
            long productID = TestRows.Product(db, "Consigned C4");
            TestRows.Listing(db, productID, "C4-1");
            TestRows.Insert(db, TableNamesEnum.Orders, null, "OrderID", "C4-O", "SellerUserID", "seller", "SiteID", "US", "Currency", "USD");
            foreach (var sale in new[] { new { Line = "C4-big", Price = 50m, Qty = 2 }, new { Line = "C4-small", Price = 40m, Qty = 1 } })
            {
                TestRows.Insert(db, TableNamesEnum.Transactions, null, "OrderLineItemID", sale.Line, "ItemID", "C4-1", "TransactionID", sale.Line, "OrderID", "C4-O",
                    "CreatedDate", DateTime.UtcNow, "TransactionPrice", sale.Price, "QuantityPurchased", sale.Qty, "ConsignorID", consignorID, "ConsignorPolicyID", policyID);
            }

            var big = db.GetSalesReport(db.GetTransactionByOrderLineItemID("C4-big").Rows[0]);
            var small = db.GetSalesReport(db.GetTransactionByOrderLineItemID("C4-small").Rows[0]);

            Assert.Equal("Seller C4", big.ConsignorName);
            Assert.Equal("Percent", big.PolicyType);
            Assert.Equal(1 + 10 + 0.5, big.ConsignorCommission, 6);
            Assert.Equal(100 - 11.5, big.AmountPayableToConsignor, 6);
            Assert.Equal("Amount", small.PolicyType);
            Assert.Equal(3 + 0.5, small.ConsignorCommission, 6);
        }
    }
}
