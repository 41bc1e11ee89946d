/*
 * Exercises the database manager's sales methods against one database that every test shares
 * through DatabaseFixture. Each test writes rows through a save method or raw SQL, reads them back
 * through the query methods, and asserts counts, values and roll-ups. The helpers build order and
 * transaction objects so that SaveOrder can pass them to SaveOrders in the shape a GetOrders
 * response takes. All tests write to the same database, so each uses its own item and order IDs.
 * Where totals could include rows from other tests, a test compares the change against a snapshot
 * taken first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseManager;
using eBayAPIManager.ebaySvc;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Best offers, offers and promotions; orders and their transactions as GetOrders hands them
    /// over, feedback, account entries and addresses; the reports and the usage statistics.
    /// </summary>
    [Collection("Database")]
    public class SalesJobsTests
    {
        /// <summary>
        /// Every test in the "Database" collection works on this one database, so rows written here
        /// stay visible to the other tests.
        /// </summary>
        private readonly SQLServerDatabaseManagerType db;

        /// <summary>
        /// xUnit passes in the shared fixture because the class belongs to the "Database"
        /// collection.
        /// </summary>
        public SalesJobsTests(DatabaseFixture fixture)
        {
            db = fixture.Db;
        }

        /// <summary>
        /// Every money value in these tests is in USD, and the currency report test reads its
        /// totals back under the "USD" key.
        /// </summary>
        private static AmountType Usd(double value) => new AmountType { Value = value, currencyID = CurrencyCodeType.USD };

        /// <summary>
        /// The OrderLineItemID is the item ID, a dash and the transaction ID, so Line("14221", "1",
        /// 10, 2) gives "14221-1". The lookups by line item below rely on that form. CreatedDate is
        /// one day back, which puts the line inside the two-day window of the between-dates query.
        /// </summary>
        private static TransactionType Line(string itemID, string transactionID, double price, int quantity) => new TransactionType
        {
            TransactionID = transactionID, OrderLineItemID = itemID + "-" + transactionID, QuantityPurchased = quantity, QuantityPurchasedSpecified = true,
            TransactionPrice = Usd(price), CreatedDate = DateTime.UtcNow.AddDays(-1), CreatedDateSpecified = true, Item = new ItemType { ItemID = itemID },
        };

        /// <summary>
        /// An order as GetOrders hands it over: paid unless said otherwise, shipped to a new
        /// address, with a sales tax of 3 and a shipping cost of 5.
        /// </summary>
        private void SaveOrder(string orderID, string buyer, bool paid, params TransactionType[] lines)
        {
            foreach (var line in lines)
            {
                line.Buyer = new UserType { UserID = buyer, Email = buyer + "@example.com" };
            }
            // Subtotal is the sum of price times quantity over the lines: for ORDER-1 that is 10*2
            // + 4*1 = 24. PaidTime is always filled in, but PaidTimeSpecified carries the paid
            // flag, so an unpaid order sends no paid time. The address ID is "A" followed by the
            // order ID, which gives each order its own address.
            var order = new OrderType
            {
                OrderID = orderID, BuyerUserID = buyer, SellerUserID = "acme_seller", CreatedTime = DateTime.UtcNow, CreatedTimeSpecified = true, PaidTime = DateTime.UtcNow, PaidTimeSpecified = paid,
                Subtotal = Usd(lines.Sum(t => t.TransactionPrice.Value * t.QuantityPurchased)), Total = Usd(0),
                ShippingDetails = new ShippingDetailsType { SalesTax = new SalesTaxType { SalesTaxAmount = Usd(3) } },
                ShippingAddress = new AddressType { AddressID = "A" + orderID, Name = buyer + " Smith" },
                ShippingServiceSelected = new ShippingServiceOptionsType { ShippingService = "USPSPriority", ShippingServiceCost = Usd(5) },
                TransactionArray = lines,
            };
            // Saves the order under the US site and seller acme_seller, the seller that the
            // unpaid-buyer query filters on. Both the return value and the response must report
            // success.
            Assert.True(db.SaveOrders(out MySqlResponseType response, new[] { order }, DateTime.UtcNow, SiteCodeType.US, "acme_seller"));
            Assert.True(response.IsSuccessful());
        }

        /// <summary>
        /// Gives one column's values as objects in table order, so they compare directly with
        /// object arrays in Assert.Equal.
        /// </summary>
        private static IEnumerable<object> Column(DataTable table, string column) => table.Rows.Cast<DataRow>().Select(r => r[column]);

        /// <summary>
        /// Reads the first transaction row for a line item ID; Rows[0] throws if that line was
        /// never saved.
        /// </summary>
        private DataRow Line(string orderLineItemID) => db.GetTransactionByOrderLineItemID(orderLineItemID).Rows[0];

        [Fact]
        public void BestOffersAndOffersAreSavedOncePerIdAndCountedOnTheListing()
        {
            // Imports the three listings so the best-offer count and amount have listing rows to
            // land on.
            foreach (string itemID in new[] { "14201", "14202", "14203" })
            {
                ListingJobsTests.Import(db, ListingJobsTests.Item(itemID, "LAMP-BO" + itemID));
            }
            // The buyer ID is "b" followed by the price, so the offer priced 9 gets buyer "b9",
            // the value checked for OFFER-2 below.
            BestOfferType Offer(string id, double price, BestOfferStatusCodeType status) => new BestOfferType
            {
                BestOfferID = id, Price = Usd(price), Status = status, StatusSpecified = true, Buyer = new UserType { UserID = "b" + price }, ExpirationTime = DateTime.UtcNow.AddDays(1), ExpirationTimeSpecified = true,
            };
            // The flat response lists offers for an item passed in separately, while the grouped
            // response carries each item ID inside itself. That is why the grouped one is saved
            // with a null item ID.
            var response = new GetBestOffersResponseType { BestOfferArray = new[] { Offer("OFFER-1", 8, BestOfferStatusCodeType.Pending), Offer("OFFER-2", 9, BestOfferStatusCodeType.Accepted) } };
            var grouped = new GetBestOffersResponseType { ItemBestOffersArray = new ItemBestOffersArrayType { ItemBestOffers = new[] {
                new ItemBestOffersType { Item = new ItemType { ItemID = "14202" }, BestOfferArray = new[] { Offer("OFFER-3", 7, BestOfferStatusCodeType.Accepted), Offer("OFFER-4", 6, BestOfferStatusCodeType.Pending) } },
                new ItemBestOffersType { Item = new ItemType { ItemID = "14203" }, BestOfferArray = new[] { Offer("OFFER-5", 5, BestOfferStatusCodeType.Pending) } } } } };

            // The flat response is saved twice, and the next assertion still finds only OFFER-1
            // and OFFER-2, so each BestOfferID is stored once.
            Assert.True(db.SaveBestOffers(out _, "14201", response) && db.SaveBestOffers(out _, "14201", response) && db.SaveBestOffers(out _, null, grouped));

            Assert.Equal(new object[] { "OFFER-1", "OFFER-2" }, Column(db.GetAllBestOffersForeBayItemID("14201"), "BestOfferID").OrderBy(id => id));
            Assert.Equal("b9", db.GetBestOfferByID("OFFER-2").Rows[0]["BuyerUserID"]);
            // Given only the item, this query returns just the pending OFFER-1 and not the
            // accepted OFFER-2.
            Assert.Equal(new object[] { "OFFER-1" }, Column(db.GetAllBestOffersAsSpecified(itemId: "14201"), "BestOfferID"));
            // Within the 7.5 to 10 range, OFFER-1 (8) and OFFER-2 (9) fall inside, while OFFER-3
            // (7) and the cheaper offers fall outside, which gives 2. Counting only IDs that start
            // with "OFFER-" keeps rows from other tests out of the count.
            Assert.Equal(2, Column(db.GetAllBestOffersAsSpecified(true, null, bestOfferStartPrice: 7.5f, bestOfferEndPrice: 10), "BestOfferID").Count(id => ((string)id).StartsWith("OFFER-")));
            DataRow listing = db.GetListingByeBayItemID("14201").Rows[0];
            // The listing amount matches the accepted offer's price: 9 here, 7 for 14202, and 0
            // for 14203, whose only offer is pending.
            Assert.Equal(new[] { 2.0, 9.0 }, new[] { Convert.ToDouble(listing["BestOfferCount"]), Convert.ToDouble(listing["BestOfferAmount"]) });
            // A grouped response counts each item's own offers.
            Assert.Equal(new[] { 2.0, 7.0, 1.0, 0.0 }, new[] { "14202", "14203" }.Select(id => db.GetListingByeBayItemID(id).Rows[0])
                .SelectMany(row => new[] { Convert.ToDouble(row["BestOfferCount"]), Convert.ToDouble(row["BestOfferAmount"]) }));

            // Both offers come from the same buyer on the same item, and the later max bid of 12
            // replaces the earlier one, leaving a single row.
            foreach (double maxBid in new[] { 10.0, 12.0 })
            {
                Assert.True(db.SaveOffer(out _, new global::DataObject.OfferDO { ItemID = "14201", UserID = "b1", MaxBid = maxBid }));
            }
            Assert.Equal(new object[] { 12.0 }, Column(db.ExecuteSelectSQL("SELECT MaxBid FROM eBayOffers WHERE ItemID = '14201'"), "MaxBid").Select(v => (object)Convert.ToDouble(v)));
        }

        [Fact]
        public void PromotionsAndPromotedListingsAreReadByUserSaleAndItem()
        {
            // Sale 1401 is active and sale 1402 is deleted. The names are set so that ordering by
            // name puts "A sale" before "B sale", which the first assertion relies on.
            ListingJobsTests.Sql(db, "INSERT INTO Promotions (eBayUserID, PromotionalSaleID, PromotionalSaleName, Status) VALUES ('acme_promo', 1401, 'B sale', 'Active'), ('acme_promo', 1402, 'A sale', 'Deleted')");
            // Both promoted items belong to sale 1401. Item 14219 is never promoted, so the
            // multi-item lookup below finds 2 of the 3 IDs.
            ListingJobsTests.Sql(db, "INSERT INTO PromotedListings (eBayUserID, PromotionalSaleID, eBayItemID) VALUES ('acme_promo', 1401, '14211'), ('acme_promo', 1401, '14212')");

            // Without the includeDeleted filter the deleted sale comes back too, ordered by name.
            Assert.Equal(new object[] { "A sale", "B sale" }, Column(db.GetAllPromotions("acme_promo"), "PromotionalSaleName"));
            Assert.Equal(new object[] { "B sale" }, Column(db.GetAllPromotions("acme_promo", includeDeleted: false), "PromotionalSaleName"));
            // With a null user the query covers every user, and includeDeleted false still leaves
            // out the deleted sale.
            Assert.DoesNotContain("A sale", Column(db.GetAllPromotions(null, includeDeleted: false), "PromotionalSaleName"));
            Assert.Equal("A sale", db.GetPromotionsByID("acme_promo", 1402).Rows[0]["PromotionalSaleName"]);
            Assert.Equal(2, db.GetAllPromotedListingsByID("acme_promo", 1401).Rows.Count);
            Assert.Single(db.GetPromotionalSaleForItemID("14211").Rows);
            Assert.Equal(2, db.GetPromotionalSaleForItemIDs(new List<string> { "14211", "14212", "14219" }).Rows.Count);
            // Returns the number of rows removed, 2, and afterwards item 14211 no longer belongs
            // to any sale.
            Assert.Equal(2, db.DeleteAllPromotedListingsByID("acme_promo", 1401));
            Assert.Empty(db.GetPromotionalSaleForItemIDs(new List<string> { "14211" }).Rows);
        }

        [Fact]
        public void OrdersAreSavedWithTheirTransactionsAndRolledUp()
        {
            // ORDER-1 is paid and has two lines; ORDER-2 is unpaid and has one line. Both are sold
            // by acme_seller.
            SaveOrder("ORDER-1", "acme_ann", true, Line("14221", "1", 10, 2), Line("14222", "2", 4, 1));
            SaveOrder("ORDER-2", "acme_bob", false, Line("14221", "3", 10, 1));

            DataRow order = db.GetOrderByID("ORDER-1").Rows[0];
            Assert.Equal(24.0, Convert.ToDouble(order["Subtotal"]));
            // The order row holds only the address row's numeric ID, and the name comes back as
            // the buyer plus " Smith".
            Assert.Equal("acme_ann Smith", db.GetAddressByAddressID(Convert.ToInt64(order["ShippingAddressID"])).Rows[0]["Name"]);
            Assert.Single(db.GetOrdersForBuyer("acme_bob").Rows);
            Assert.Contains("acme_bob", Column(db.GetAllUniqueBuyerIDs(), "BuyerUserID"));
            // Only acme_bob is returned, because ORDER-2 is the order sent without a paid time.
            Assert.Equal(new object[] { "acme_bob" }, Column(db.GetAllUniqueBuyerIDsThatHasUnpaidUnshippedOrders("acme_seller"), "BuyerUserID"));
            Assert.Contains("acme_ann@example.com", Column(db.GetAllUniqueBuyerEmails(DateTime.UtcNow.AddDays(-10)), "BuyerEmailAddress"));
            // The clause built for the given site, seller and buyer ends with the buyer condition
            // bound to parameter @p2.
            Assert.EndsWith("o.BuyerUserID = @p2", db.GetAllUnpaidUnshippedOrdersForBuyerWhereClause(SiteCodeType.US, "acme_seller", "acme_bob", db));

            // After the roll-up, IsPaid follows the paid time each order was saved with: true for
            // ORDER-1 and false for ORDER-2.
            db.RollupTransactionDataIntoItsOrder();
            Assert.Equal(new object[] { true, false }, new[] { "ORDER-1", "ORDER-2" }.Select(id => db.GetOrderByID(id).Rows[0]["IsPaid"]));
            db.UpdateArchivedStatusForOrders(new List<string> { "ORDER-1", "ORDER-2" }, true);
            Assert.Equal(true, db.GetOrderByID("ORDER-2").Rows[0]["IsArchived"]);

            // Deleting ORDER-2's only transaction returns 1 and leaves an order with no lines,
            // which the no-transaction query then reports. Only after that is the order row itself
            // deleted.
            Assert.Equal(1, db.DeleteAllTransactionsForOrder("ORDER-2"));
            Assert.Contains("ORDER-2", Column(db.GetOrderIDsForOrdersWithNoTransaction(), "OrderID"));
            Assert.Equal(1, db.DeleteOrder("ORDER-2"));
            Assert.Empty(db.GetOrderByID("ORDER-2").Rows);
        }

        [Fact]
        public void TransactionsAreFoundByLineItemItemAndOrderAndCarryFeedbackAndSalesTax()
        {
            // Item 14231 is sold in both ORDER-3 and ORDER-4, so the per-item queries see lines
            // from two orders.
            SaveOrder("ORDER-3", "acme_cat", true, Line("14231", "1", 10, 2), Line("14232", "2", 5, 1));
            SaveOrder("ORDER-4", "acme_dan", true, Line("14231", "3", 10, 1));

            Assert.Equal(2, db.GetAllTransactionsByOrderLineItemIDs(new List<string> { "14231-1", "14232-2" }).Rows.Count);
            // Item 14231 has two lines (quantities 2 and 1), ORDER-3 has two lines, and the
            // quantity sold for 14231 is 2 + 1 = 3.
            Assert.Equal(new[] { 2, 2, 3 }, new[] { db.GetAllTransactionsForItem("14231").Rows.Count, db.GetAllTransactionsForOrder("ORDER-3").Rows.Count, db.GetQuantitySoldForItem("14231") });
            Assert.Contains("14231-3", Column(db.GetAllTransactionsBetweenDates(DateTime.UtcNow.AddDays(-2), DateTime.UtcNow), "OrderLineItemID"));
            // The expected 2.4 is the order's tax of 3 times this line's share of the subtotal: 20
            // of 25, so 3 * 20 / 25.
            Assert.Equal(2.4, db.ComputeSalesTaxForTransactionsOfOrder(db.GetOrderByID("ORDER-3").Rows[0], Line("14231-1")));
            // The line carries the order's selected shipping cost of 5.
            Assert.Equal(5.0, Convert.ToDouble(Line("14231-3")["CMP_ShippingServiceCost"]));

            // This overload finds the line by item ID and transaction ID instead of by
            // OrderLineItemID.
            db.UpdateFeedbackLeftForTransaction("14231", "1", "Great buyer", CommentTypeCodeType.Positive);
            FeedbackDetailType Feedback(string lineID, bool roleSpecified) => new FeedbackDetailType { CommentText = "Fast", CommentType = CommentTypeCodeType.Positive, CommentTypeSpecified = true, Role = TradingRoleCodeType.Seller, RoleSpecified = roleSpecified, OrderLineItemID = lineID };
            // The feedback for 14232-2 has RoleSpecified false. The call still returns true, but
            // that line's received text stays DBNull, as the last assertion shows.
            Assert.True(db.UpdateFeedbackForTransactions(new[] { Feedback("14231-3", true), Feedback("14232-2", false) }));
            // Feedback for a line item that was never saved makes the call return false.
            Assert.False(db.UpdateFeedbackForTransactions(new[] { Feedback("14239-9", true) }));
            Assert.Equal(new object[] { true, "Great buyer", "Fast", "Positive", DBNull.Value }, new[] { Line("14231-1")["FeedbackLeft"], Line("14231-1")["FeedbackLeft_CommentText"],
                Line("14231-3")["FeedbackReceived_CommentText"], Line("14231-3")["FeedbackReceived_CommentType"], Line("14232-2")["FeedbackReceived_CommentText"] });
        }

        [Fact]
        public void AccountEntriesAndAddressesAreSavedOnceAndFoundByItemAndId()
        {
            // Midnight yesterday; the two entries fall at hour 0 and hour 5 of that day.
            DateTime day = DateTime.UtcNow.AddDays(-1).Date;
            AccountEntryType Entry(string refNumber, int hour) => new AccountEntryType { ItemID = "14241", RefNumber = refNumber, Date = day.AddHours(hour), DateSpecified = true, GrossDetailAmount = Usd(1.3) };
            var entries = new[] { Entry("ENTRY-1", 0), Entry("ENTRY-2", 5) };
            // The same two entries are saved twice, and the count below is still 2, so each
            // RefNumber is stored once.
            db.SaveAccountEntries(entries);
            db.SaveAccountEntries(entries);
            ListingJobsTests.Import(db, ListingJobsTests.Item("14242", "LAMP-FEE"));

            // With no date both entries count. With day plus 1 hour only the hour-5 entry counts,
            // so the date works as a lower bound.
            Assert.Equal(new[] { 2, 1 }, new[] { db.GetAllAccountEntriesForItem("14241", null).Rows.Count, db.GetAllAccountEntriesForItem("14241", day.AddHours(1)).Rows.Count });
            Assert.Equal(day.AddHours(5), db.GetDateOfLastAccountEntry("14241"));
            // Uses >= because other tests may have saved later entries to the same database.
            Assert.True(db.GetDateOfLastestAccountEntry() >= day.AddHours(5));
            var withoutFees = Column(db.GetAlleBayItemIDsWithouteBayFees(), "eBayItemID").ToList();
            // 14242 has a listing but no fee entries, so it is in the list; 14241 has entries and
            // is not.
            Assert.True(withoutFees.Contains("14242") && !withoutFees.Contains("14241"));

            var address = new AddressType { AddressID = "LAMP-ADR", Name = "Eve", CityName = "Reno" };
            // Saving the same AddressID again with a changed city returns the same row ID and
            // overwrites the city.
            long addressID = db.SaveAddress(address);
            address.CityName = "Sparks";
            Assert.Equal(addressID, db.SaveAddress(address));
            Assert.Equal("Sparks", db.GetAddressByAddressID(addressID).Rows[0]["CityName"]);
        }

        [Fact]
        public void ReportsListPickedItemsSalesAndAmountsByCurrency()
        {
            // Snapshot taken before saving, since orders from other tests also count toward the
            // per-currency totals.
            db.GetSaleAmountsAndCountsByCurrencies(out var amountsBefore, out var countsBefore);
            ListingJobsTests.Import(db, ListingJobsTests.Item("14251", "LAMP-REP"), ListingJobsTests.Product(db, "LAMP-REP", "Bin 4"));
            // ORDER-5's subtotal is 20*1 + 6*2 = 32, the USD increase checked at the end.
            SaveOrder("ORDER-5", "acme_fay", true, Line("14251", "1", 20, 1), Line("14252", "2", 6, 2));
            ListingJobsTests.Sql(db, "INSERT INTO Consignors (ConsignorName) VALUES ('Oak consignor')");
            ListingJobsTests.Sql(db, "UPDATE Transactions SET ConsignorID = (SELECT MAX(ConsignorID) FROM Consignors) WHERE OrderLineItemID = '14251-1'");

            DataTable pickList = db.GetPickListReport(new List<string> { "14251-1", "14252-2" });
            Assert.Equal(new object[] { "14251-1", "14252-2" }, Column(pickList, "OrderLineItemID").OrderBy(id => id));
            // The pick list row joins the listing's SKU, the product's storage bin and the
            // shipping address name.
            DataRow picked = pickList.Rows.Cast<DataRow>().Single(r => (string)r["OrderLineItemID"] == "14251-1");
            Assert.Equal(new object[] { "LAMP-REP", "Bin 4", "acme_fay Smith" }, new[] { picked["SKU"], picked["StorageLocationBin"], picked["Name"] });

            var sale = db.GetSalesReport(Line("14251-1"));
            Assert.Equal(new object[] { "LAMP-REP", "Title 14251", "Oak consignor", "acme_fay Smith", 20.0 }, new object[] { sale.SKU, sale.ItemTitle, sale.ConsignorName, sale.Name, sale.OrderSubTotal });
            db.GetSaleAmountsAndCountsByCurrencies(out var amounts, out var counts);
            // The increase is 32 from ORDER-5. TryGetValue treats a missing USD key in the
            // snapshot as no earlier sales.
            Assert.Equal(32m, amounts["USD"] - (amountsBefore.TryGetValue("USD", out var a) ? a : 0));
            // The count rises by one because ORDER-5 is one order, even though it has two lines.
            Assert.Equal(1, counts["USD"] - (countsBefore.TryGetValue("USD", out var c) ? c : 0));
        }

        [Fact]
        public void UsageStatisticsCountWhatTheSellerUses()
        {
            // Every counter is read before and after, so rows from other tests cancel out in the
            // differences.
            Func<long>[] counts = { db.GetNumListings, db.GetNumListingsWithVariations, db.GetNumListingsWithCompatibilities, db.GetNumOrders, db.GetNumTransactions, () => db.GetCountOfListings() };
            long[] before = counts.Select(count => count()).ToArray();
            var item = ListingJobsTests.Item("14261", "LAMP-USE", withVariations: true);
            // A secondary category is set so that IsUsingSecondCategory has a listing to find.
            item.SecondaryCategory = new CategoryType { CategoryID = "99" };
            ListingJobsTests.Import(db, item);
            SaveOrder("ORDER-6", "acme_gus", true, Line("14261", "1", 10, 1), Line("14261", "2", 10, 1));

            // The expected increases are one listing, one with variations, one with
            // compatibilities, one order, two transactions from ORDER-6's two lines, and one
            // listing.
            Assert.Equal(new[] { 1L, 1, 1, 1, 2, 1 }, counts.Select((count, i) => count() - before[i]));
            Assert.True(db.GetNumActiveListings() >= 1 && db.GetCountOfActiveListings() >= 1 && db.GetNumCategoriesUsed() >= 1);
            Assert.True(db.IsUsingVariations() && db.IsUsingSecondCategory() && db.IsUsingSubTitle() && db.IsUsingCharity());
            Assert.True(db.GetDateOfFirstListing() <= DateTime.UtcNow);
        }
    }
}
