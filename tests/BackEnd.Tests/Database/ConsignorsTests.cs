/*
 * Exercises the consignor features of SQLServerDatabaseManagerType on the shared test database. It
 * covers listing and finding consignors and policies, saving and numbering rate slabs, copying
 * consignor and policy IDs between listings, products and sales, and working out the commission in
 * a sales report. Rows are added with the TestRows helpers, and every name carries a C1 to C4
 * suffix so tests sharing the database stay apart. The ID-copy test depends on the order of its
 * calls, because each Update or Remove step reads what the earlier ones wrote.
 */
using System;
using System.Data;
using System.Linq;
using Common;
using DatabaseManager;
using Xunit;
using static BackEnd.Tests.Database.TestRows;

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

        /// <summary>
        /// Adds a consignor with just a name and returns the value of its ConsignorID column.
        /// </summary>
        private long Consignor(string name) => Insert(db, TableNamesEnum.Consignors, "ConsignorID", "ConsignorName", name);

        /// <summary>
        /// The listing fee goes into AmountToChargeForEachListing. When it is null, that column
        /// gets no amount.
        /// </summary>
        private long Policy(string name, decimal? listingFee = null) => Insert(db, TableNamesEnum.ConsignorPolicies, "ConsignorPolicyID", "PolicyName", name, "DateCreated", DateTime.UtcNow, "AmountToChargeForEachListing", listingFee);

        /// <summary>
        /// Slabs (type, percent or amount, ending amount, additional amount) added to the view of
        /// the policy's rates, as the policy editor saves them.
        /// </summary>
        private void SaveRates(long policyID, params object[][] slabs)
        {
            // Reading the existing rates first gives a table with the right schema. The new slabs
            // are appended to it, and the whole view is saved in one call.
            DataView rates = db.GetConsignorPolicyRatesByID(policyID).DefaultView;
            foreach (object[] slab in slabs)
            {
                // Rows.Add fills columns by position. The additional amount (slab[3]) therefore
                // goes before the ending amount (slab[2]) to match the table's column order.
                rates.Table.Rows.Add(null, null, slab[0], slab[1], slab[3], slab[2], true, false);
            }
            db.SavePolicyRates(policyID, rates);
        }

        [Fact]
        public void ConsignorsAndPoliciesAreListedAndFound()
        {
            // The manager is held as IDatabaseManager so the two GetAll calls go through the
            // interface.
            IDatabaseManager manager = db;
            long zed = Consignor("Zed C1");
            Consignor("Amy C1");
            long policyID = Policy("Policy C1");
            long otherID = Policy("Policy C1b");

            var names = manager.GetAllConsignors().Rows.Cast<DataRow>().Select(r => r["ConsignorName"]).ToList();
            // Consignors come back sorted by name, so Amy is listed before Zed.
            Assert.True(names.IndexOf("Amy C1") < names.IndexOf("Zed C1"));
            Assert.Contains(manager.GetAllConsignorPolicies().Rows.Cast<DataRow>(), r => r["PolicyName"] as string == "Policy C1");
            Assert.Equal("Zed C1", db.GetConsignorByID(zed).Rows[0]["ConsignorName"]);
            Assert.Equal("Policy C1", db.GetConsignorPolicyByID(policyID).Rows[0]["PolicyName"]);
            // With at least two consignors stored, IsUsingConsignor reports true.
            Assert.True(db.GetNumConsignors() >= 2 && db.IsUsingConsignor());
            // The second argument is the policy being edited. A policy's own name is no clash for
            // itself, but it does clash when checked against another policy or with no policy
            // given.
            Assert.True(db.DoesConsignorPolicyNameExists("Policy C1", null));
            Assert.False(db.DoesConsignorPolicyNameExists("Policy C1", policyID));
            Assert.True(db.DoesConsignorPolicyNameExists("Policy C1", otherID));
        }

        [Fact]
        public void PolicyRatesAreNumberedWithTheOpenEndedSlabLastAndDeleted()
        {
            long policyID = Policy("Policy C2");

            // The first slab has an ending amount of 0 and the second an ending of 50.
            SaveRates(policyID, new object[] { "Percent", 5m, 0m, null }, new object[] { "Amount", 3m, 50m, null });

            DataTable rates = db.GetConsignorPolicyRatesByID(policyID);
            Assert.Equal(new long[] { 2, 1 }, IDs(rates, "LineID"));
            // Of the two slabs read back, the second has no ending amount.
            Assert.Equal(DBNull.Value, rates.Rows[1]["EndingSaleAmount"]);
            db.DeleteConsignorPolicyRates(policyID);
            Assert.Equal(0, db.GetConsignorPolicyRatesByID(policyID).Rows.Count);
        }

        [Fact]
        public void ConsignorAndPolicyIdsMoveBetweenListingsSalesAndProducts()
        {
            long first = Consignor("First C3");
            long second = Consignor("Second C3");
            long policyID = Policy("Policy C3");
            long productID = Product(db, "Consigned C3");
            Listing(db, productID, "C3-1");
            Insert(db, TableNamesEnum.Transactions, null, "OrderLineItemID", "C3-T", "ItemID", "C3-1", "TransactionID", "T");
            // The listing is re-read on every call, so later asserts see what the updates wrote.
            Func<string, object> listing = column => db.GetListingByeBayItemID("C3-1").Rows[0][column];

            // The IDs are set on the listing first. The next four calls copy them from listings to
            // the matching transaction and product.
            db.UpdateConsignorIDForListing("C3-1", first);
            db.UpdateConsignorPolicyIDForListing("C3-1", policyID);
            db.UpdateTransactionConsignorIDFromListing();
            db.UpdateTransactionConsignorPolicyIDFromListing();
            db.UpdateProductConsignorIDFromListing();
            db.UpdateProductConsignorPolicyIDFromListing();
            // The sale's ConsignorID and the product's ConsignorPolicyID now hold the values set
            // on the listing.
            Assert.Equal(new[] { first, policyID }, IDs(db.ExecuteSelectSQL("SELECT ConsignorID, ConsignorPolicyID FROM Transactions WHERE OrderLineItemID = 'C3-T'"), "ConsignorID").Concat(IDs(db.GetProductById(productID), "ConsignorPolicyID")));

            // Clearing the IDs on the sale and then running the Remove calls also clears them on
            // the listing.
            db.UpdateConsignorIDForTransaction("C3-T", null);
            db.UpdateConsignorPolicyIDForTransaction("C3-T", null);
            db.RemoveListingConsignorIDFromTransaction();
            db.RemoveListingConsignorPolicyIDFromTransaction();
            Assert.Equal(new object[] { DBNull.Value, DBNull.Value }, new[] { listing("ConsignorID"), listing("ConsignorPolicyID") });

            // The product still holds the first consignor, so copying from the product restores it
            // on the listing.
            db.UpdateListingConsignorIDFromProduct();
            db.UpdateListingConsignorPolicyIDFromProduct();
            Assert.Equal(first, Convert.ToInt64(listing("ConsignorID")));
            db.UpdateConsignorIDForTransaction("C3-T", second);
            db.UpdateConsignorPolicyIDForTransaction("C3-T", policyID);
            // Copying from the transaction instead brings in the second consignor, replacing the
            // value copied from the product.
            db.UpdateListingConsignorIDFromTransaction();
            db.UpdateListingConsignorPolicyIDFromTransaction();
            Assert.Equal(second, Convert.ToInt64(listing("ConsignorID")));
        }

        [Fact]
        public void TheCommissionOfASaleComesFromTheSlabItFallsIn()
        {
            long consignorID = Consignor("Seller C4");
            long policyID = Policy("Policy C4", 0.5m);
            // This Percent slab, saved with an ending of 0, has an additional amount of 1. The
            // Amount slab charges 3 on sales up to 50.
            SaveRates(policyID, new object[] { "Percent", 10m, 0m, 1m }, new object[] { "Amount", 3m, 50m, null });
            Listing(db, Product(db, "Consigned C4"), "C4-1");
            Insert(db, TableNamesEnum.Orders, null, "OrderID", "C4-O", "SellerUserID", "seller", "SiteID", "US");
            foreach (var sale in new[] { Tuple.Create("C4-big", 50m, 2), Tuple.Create("C4-small", 40m, 1) })
            {
                Insert(db, TableNamesEnum.Transactions, null, "OrderLineItemID", sale.Item1, "ItemID", "C4-1", "TransactionID", sale.Item1, "OrderID", "C4-O",
                    "CreatedDate", DateTime.UtcNow, "TransactionPrice", sale.Item2, "QuantityPurchased", sale.Item3, "ConsignorID", consignorID, "ConsignorPolicyID", policyID);
            }

            // GetSalesReport takes the transaction row and fills in consignor name, policy type,
            // commission and amount payable.
            var big = db.GetSalesReport(db.GetTransactionByOrderLineItemID("C4-big").Rows[0]);
            var small = db.GetSalesReport(db.GetTransactionByOrderLineItemID("C4-small").Rows[0]);

            Assert.Equal("Seller C4", big.ConsignorName);
            // 50 × 2 = 100 is above the Amount slab's ending of 50, so the Percent slab applies.
            // 10% of 100 is 10, plus its additional 1, plus the 0.5 listing fee, gives 11.5. The
            // fee is added once, not once per unit.
            Assert.Equal(1 + 10 + 0.5, big.ConsignorCommission, 6);
            // The consignor is owed the sale total less the commission: 100 − 11.5 = 88.5.
            Assert.Equal(100 - 11.5, big.AmountPayableToConsignor, 6);
            Assert.Equal("Amount", small.PolicyType);
            // 40 × 1 is within the ending of 50, so the flat Amount slab applies: 3 plus the 0.5
            // fee gives 3.5.
            Assert.Equal(3 + 0.5, small.ConsignorCommission, 6);
        }
    }
}
