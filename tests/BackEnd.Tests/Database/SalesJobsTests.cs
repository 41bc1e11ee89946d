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
        private readonly SQLServerDatabaseManagerType db;

        public SalesJobsTests(DatabaseFixture fixture)
        {
            db = fixture.Db;
        }

        private static AmountType Usd(double value) => new AmountType { Value = value, currencyID = CurrencyCodeType.USD };

        private static TransactionType Transaction(string itemID, string transactionID, string buyer, double price, int quantity) => new TransactionType
        {
            TransactionID = transactionID, OrderLineItemID = itemID + "-" + transactionID, QuantityPurchased = quantity, QuantityPurchasedSpecified = true,
            TransactionPrice = Usd(price), CreatedDate = DateTime.UtcNow.AddDays(-1), CreatedDateSpecified = true,
            Buyer = new UserType { UserID = buyer, Email = buyer + "@example.com" },
            Item = new ItemType { ItemID = itemID, Site = SiteCodeType.US, SiteSpecified = true, Title = "Title " + itemID },
        };

        /// <summary>
        /// A completed order, paid unless said otherwise, shipped to a saved address.
        /// </summary>
        private static OrderType Order(string orderID, string buyer, bool paid, params TransactionType[] transactions)
        {
            double subtotal = transactions.Sum(t => t.TransactionPrice.Value * t.QuantityPurchased);
            return new OrderType
            {
                OrderID = orderID, OrderStatus = OrderStatusCodeType.Completed, OrderStatusSpecified = true, BuyerUserID = buyer, SellerUserID = "i14seller",
                CreatedTime = DateTime.UtcNow.AddDays(-1), CreatedTimeSpecified = true, PaidTime = DateTime.UtcNow, PaidTimeSpecified = paid,
                AmountPaid = Usd(subtotal + 5), Subtotal = Usd(subtotal), Total = Usd(subtotal + 5),
                CheckoutStatus = new CheckoutStatusType { Status = CompleteStatusCodeType.Complete, StatusSpecified = true },
                ShippingDetails = new ShippingDetailsType { SalesTax = new SalesTaxType { SalesTaxAmount = Usd(3) } },
                ShippingAddress = new AddressType { AddressID = "A" + orderID, Name = buyer + " Smith", Street1 = "1 Main St", CityName = "Springfield", PostalCode = "62701", Country = CountryCodeType.US, CountrySpecified = true },
                ShippingServiceSelected = new ShippingServiceOptionsType { ShippingService = "USPSPriority", ShippingServiceCost = Usd(5) },
                TransactionArray = transactions,
            };
        }

        private void SaveOrders(params OrderType[] orders)
        {
            Assert.True(db.SaveOrders(out MySqlResponseType response, orders, DateTime.UtcNow, SiteCodeType.US, "i14seller"));
            Assert.True(response.IsSuccessful());
        }

        private static IEnumerable<object> Column(DataTable table, string column) => table.Rows.Cast<DataRow>().Select(r => r[column]);

        [Fact]
        public void BestOffersAndOffersAreSavedOncePerIdAndCountedOnTheListing()
        {
            var item = ListingJobsTests.Item("14201", "I14-BO");
            ListingJobsTests.Sql(db, "INSERT INTO Products (Title, SKU) VALUES ('p', 'I14-BO')");
            db.SaveListing(item, null, DateTime.UtcNow, null);
            var response = new GetBestOffersResponseType { BestOfferArray = new[] {
                new BestOfferType { BestOfferID = "I14B1", Price = Usd(8), Status = BestOfferStatusCodeType.Pending, StatusSpecified = true, Buyer = new UserType { UserID = "b1" }, ExpirationTime = DateTime.UtcNow.AddDays(1), ExpirationTimeSpecified = true },
                new BestOfferType { BestOfferID = "I14B2", Price = Usd(9), Status = BestOfferStatusCodeType.Accepted, StatusSpecified = true, Buyer = new UserType { UserID = "b2" }, ExpirationTime = DateTime.UtcNow.AddDays(1), ExpirationTimeSpecified = true } } };

            Assert.True(db.SaveBestOffers(out _, "14201", response));
            Assert.True(db.SaveBestOffers(out _, "14201", response));
            var grouped = new GetBestOffersResponseType { ItemBestOffersArray = new ItemBestOffersArrayType { ItemBestOffers = new[] {
                new ItemBestOffersType { Item = new ItemType { ItemID = "14202" }, BestOfferArray = new[] { new BestOfferType { BestOfferID = "I14B3", Price = Usd(7), Status = BestOfferStatusCodeType.Pending, StatusSpecified = true } } } } } };
            Assert.True(db.SaveBestOffers(out _, null, grouped));

            Assert.Equal(new object[] { "I14B1", "I14B2" }, Column(db.GetAllBestOffersForeBayItemID("14201"), "BestOfferID").OrderBy(id => id));
            Assert.Equal("b2", db.GetBestOfferByID("I14B2").Rows[0]["BuyerUserID"]);
            Assert.Equal(new object[] { "I14B1" }, Column(db.GetAllBestOffersAsSpecified(itemId: "14201"), "BestOfferID"));
            Assert.Equal(2, Column(db.GetAllBestOffersAsSpecified(true, null, bestOfferStartPrice: 7.5f, bestOfferEndPrice: 10), "BestOfferID").Count(id => ((string)id).StartsWith("I14B")));
            Assert.Single(db.GetAllBestOffersForeBayItemID("14202").Rows);
            DataRow listing = db.GetListingByeBayItemID("14201").Rows[0];
            Assert.Equal(2, Convert.ToInt32(listing["BestOfferCount"]));
            Assert.Equal(9.0, Convert.ToDouble(listing["BestOfferAmount"]));

            Assert.True(db.SaveOffer(out _, new global::DataObject.OfferDO { ItemID = "14201", UserID = "b1", Action = "Bid", Currency = "USD", MaxBid = 10 }));
            Assert.True(db.SaveOffer(out _, new global::DataObject.OfferDO { ItemID = "14201", UserID = "b1", Action = "Bid", Currency = "USD", MaxBid = 12 }));
            Assert.Equal(new object[] { 12.0 }, Column(db.ExecuteSelectSQLWithParameterValues("SELECT MaxBid FROM eBayOffers WHERE ItemID = @p1", new List<object> { "14201" }), "MaxBid").Select(Convert.ToDouble).Cast<object>());
        }

        [Fact]
        public void PromotionsAndPromotedListingsAreReadByUserSaleAndItem()
        {
            foreach (var (id, name, status) in new[] { (1401L, "B sale", "Active"), (1402L, "A sale", "Deleted") })
            {
                ListingJobsTests.Sql(db, "INSERT INTO Promotions (eBayUserID, PromotionalSaleID, PromotionalSaleName, Status) VALUES ('i14promo', @p1, @p2, @p3)", id, name, status);
            }
            foreach (var itemID in new[] { "14211", "14212" })
            {
                ListingJobsTests.Sql(db, "INSERT INTO PromotedListings (eBayUserID, PromotionalSaleID, eBayItemID) VALUES ('i14promo', 1401, @p1)", itemID);
            }

            Assert.Equal(new object[] { "A sale", "B sale" }, Column(db.GetAllPromotions("i14promo"), "PromotionalSaleName"));
            Assert.Equal(new object[] { "B sale" }, Column(db.GetAllPromotions("i14promo", includeDeleted: false), "PromotionalSaleName"));
            Assert.DoesNotContain("A sale", Column(db.GetAllPromotions(null, includeDeleted: false), "PromotionalSaleName"));
            Assert.Equal("A sale", db.GetPromotionsByID("i14promo", 1402).Rows[0]["PromotionalSaleName"]);
            Assert.Equal(2, db.GetAllPromotedListingsByID("i14promo", 1401).Rows.Count);
            Assert.Single(db.GetPromotionalSaleForItemID("14211").Rows);
            Assert.Equal(2, db.GetPromotionalSaleForItemIDs(new List<string> { "14211", "14212", "14219" }).Rows.Count);
            Assert.Equal(2, db.DeleteAllPromotedListingsByID("i14promo", 1401));
            Assert.Empty(db.GetPromotionalSaleForItemIDs(new List<string> { "14211" }).Rows);
        }

        [Fact]
        public void OrdersAreSavedWithTheirTransactionsAndRolledUp()
        {
            SaveOrders(Order("I14-O1", "i14ann", true, Transaction("14221", "1", "i14ann", 10, 2), Transaction("14222", "2", "i14ann", 4, 1)),
                Order("I14-O2", "i14bob", false, Transaction("14221", "3", "i14bob", 10, 1)));

            DataRow order = db.GetOrderByID("I14-O1").Rows[0];
            Assert.Equal(24.0, Convert.ToDouble(order["Subtotal"]));
            Assert.Equal("i14ann Smith", db.GetAddressByAddressID(Convert.ToInt64(order["ShippingAddressID"])).Rows[0]["Name"]);
            Assert.Single(db.GetOrdersForBuyer("i14bob").Rows);
            Assert.Contains("i14bob", Column(db.GetAllUniqueBuyerIDs(), "BuyerUserID"));
            Assert.Equal(new object[] { "i14bob" }, Column(db.GetAllUniqueBuyerIDsThatHasUnpaidUnshippedOrders("i14seller"), "BuyerUserID"));
            Assert.Contains("i14ann@example.com", Column(db.GetAllUniqueBuyerEmails(DateTime.UtcNow.AddDays(-10)), "BuyerEmailAddress"));
            string whereClause = db.GetAllUnpaidUnshippedOrdersForBuyerWhereClause(SiteCodeType.US, "i14seller", "i14bob", db);
            Assert.Contains("o.BuyerUserID = @p2", whereClause);

            db.RollupTransactionDataIntoItsOrder();
            Assert.Equal(new object[] { true, false }, new[] { "I14-O1", "I14-O2" }.Select(id => db.GetOrderByID(id).Rows[0]["IsPaid"]));
            db.UpdateArchivedStatusForOrders(new List<string> { "I14-O1", "I14-O2" }, true);
            Assert.Equal(true, db.GetOrderByID("I14-O2").Rows[0]["IsArchived"]);

            Assert.Equal(1, db.DeleteAllTransactionsForOrder("I14-O2"));
            Assert.Contains("I14-O2", Column(db.GetOrderIDsForOrdersWithNoTransaction(), "OrderID"));
            Assert.Equal(1, db.DeleteOrder("I14-O2"));
            Assert.Empty(db.GetOrderByID("I14-O2").Rows);
        }

        [Fact]
        public void TransactionsAreFoundByLineItemItemAndOrderAndCarryFeedbackAndSalesTax()
        {
            SaveOrders(Order("I14-O3", "i14cat", true, Transaction("14231", "1", "i14cat", 10, 2), Transaction("14232", "2", "i14cat", 5, 1)),
                Order("I14-O4", "i14dan", true, Transaction("14231", "3", "i14dan", 10, 1)));

            Assert.Equal(2, db.GetAllTransactionsByOrderLineItemIDs(new List<string> { "14231-1", "14232-2" }).Rows.Count);
            Assert.Equal(2, db.GetAllTransactionsForItem("14231").Rows.Count);
            Assert.Equal(2, db.GetAllTransactionsForOrder("I14-O3").Rows.Count);
            Assert.Equal(3, db.GetQuantitySoldForItem("14231"));
            Assert.Contains("14231-3", Column(db.GetAllTransactionsBetweenDates(DateTime.UtcNow.AddDays(-2), DateTime.UtcNow), "OrderLineItemID"));
            Assert.Equal(2.4, db.ComputeSalesTaxForTransactionsOfOrder(db.GetOrderByID("I14-O3").Rows[0], db.GetTransactionByOrderLineItemID("14231-1").Rows[0]));
            Assert.Equal(5.0, Convert.ToDouble(db.GetTransactionByOrderLineItemID("14231-3").Rows[0]["CMP_ShippingServiceCost"]));

            db.UpdateFeedbackLeftForTransaction("14231", "1", "Great buyer", CommentTypeCodeType.Positive);
            Assert.True(db.UpdateFeedbackForTransactions(new[] {
                new FeedbackDetailType { CommentText = "Fast", CommentType = CommentTypeCodeType.Positive, CommentTypeSpecified = true, Role = TradingRoleCodeType.Seller, RoleSpecified = true, OrderLineItemID = "14231-3" },
                new FeedbackDetailType { CommentText = "No role", OrderLineItemID = "14232-2" } }));
            Assert.False(db.UpdateFeedbackForTransactions(new[] { new FeedbackDetailType { CommentText = "x", Role = TradingRoleCodeType.Seller, RoleSpecified = true, OrderLineItemID = "14239-9" } }));
            DataRow left = db.GetTransactionByOrderLineItemID("14231-1").Rows[0];
            DataRow received = db.GetTransactionByOrderLineItemID("14231-3").Rows[0];
            Assert.Equal(new object[] { true, "Great buyer", "Fast", "Positive" }, new[] { left["FeedbackLeft"], left["FeedbackLeft_CommentText"], received["FeedbackReceived_CommentText"], received["FeedbackReceived_CommentType"] });
            Assert.Equal(DBNull.Value, db.GetTransactionByOrderLineItemID("14232-2").Rows[0]["FeedbackReceived_CommentText"]);
        }

        [Fact]
        public void AccountEntriesAndAddressesAreSavedOnceAndFoundByItemAndId()
        {
            DateTime yesterday = DateTime.UtcNow.AddDays(-1).Date;
            var entries = new[] {
                new AccountEntryType { ItemID = "14241", RefNumber = "I14R1", Date = yesterday, DateSpecified = true, AccountDetailsEntryType = AccountDetailEntryCodeType.FeeFinalValue, AccountDetailsEntryTypeSpecified = true, GrossDetailAmount = Usd(1.3) },
                new AccountEntryType { ItemID = "14241", RefNumber = "I14R2", Date = yesterday.AddHours(5), DateSpecified = true, AccountDetailsEntryType = AccountDetailEntryCodeType.FeeInsertion, AccountDetailsEntryTypeSpecified = true, GrossDetailAmount = Usd(0.35) } };
            db.SaveAccountEntries(entries);
            db.SaveAccountEntries(entries);

            Assert.Equal(2, db.GetAllAccountEntriesForItem("14241", null).Rows.Count);
            Assert.Single(db.GetAllAccountEntriesForItem("14241", yesterday.AddHours(1)).Rows);
            Assert.Equal(yesterday.AddHours(5), db.GetDateOfLastAccountEntry("14241"));
            Assert.True(db.GetDateOfLastestAccountEntry() >= yesterday.AddHours(5));
            ListingJobsTests.Sql(db, "INSERT INTO Products (Title, SKU) VALUES ('p', 'I14-FEE')");
            db.SaveListing(ListingJobsTests.Item("14242", "I14-FEE"), null, DateTime.UtcNow, null);
            Assert.Contains("14242", Column(db.GetAlleBayItemIDsWithouteBayFees(), "eBayItemID"));
            Assert.DoesNotContain("14241", Column(db.GetAlleBayItemIDsWithouteBayFees(), "eBayItemID"));

            var address = new AddressType { AddressID = "I14-ADR", Name = "Eve", Street1 = "2 Elm", CityName = "Reno", Country = CountryCodeType.US, CountrySpecified = true };
            long addressID = db.SaveAddress(address);
            address.CityName = "Sparks";
            Assert.Equal(addressID, db.SaveAddress(address));
            Assert.Equal("Sparks", db.GetAddressByAddressID(addressID).Rows[0]["CityName"]);
        }

        [Fact]
        public void ReportsListPickedItemsSalesAndAmountsByCurrency()
        {
            db.GetSaleAmountsAndCountsByCurrencies(out var amountsBefore, out var countsBefore);
            ListingJobsTests.Sql(db, "INSERT INTO Products (Title, SKU, StorageLocationBin) VALUES ('Lamp', 'I14-REP', 'Bin 4')");
            db.SaveListing(ListingJobsTests.Item("14251", "I14-REP"), null, DateTime.UtcNow,
                Convert.ToInt64(db.ExecuteSelectSQL("SELECT ProductID FROM Products WHERE SKU = 'I14-REP'").Rows[0][0]));
            SaveOrders(Order("I14-O5", "i14fay", true, Transaction("14251", "1", "i14fay", 20, 1), Transaction("14252", "2", "i14fay", 6, 2)));
            ListingJobsTests.Sql(db, "INSERT INTO Consignors (ConsignorName) VALUES ('I14 consignor')");
            ListingJobsTests.Sql(db, "UPDATE Transactions SET ConsignorID = (SELECT MAX(ConsignorID) FROM Consignors) WHERE OrderLineItemID = '14251-1'");

            DataTable pickList = db.GetPickListReport(new List<string> { "14251-1", "14252-2" });
            Assert.Equal(new object[] { "14251-1", "14252-2" }, Column(pickList, "OrderLineItemID").OrderBy(id => id));
            DataRow picked = pickList.Rows.Cast<DataRow>().Single(r => (string)r["OrderLineItemID"] == "14251-1");
            Assert.Equal(new object[] { "I14-REP", "Bin 4", "i14fay Smith" }, new[] { picked["SKU"], picked["StorageLocationBin"], picked["Name"] });

            SaleReportItemDOAssert(db.GetSalesReport(db.GetTransactionByOrderLineItemID("14251-1").Rows[0]));
            db.GetSaleAmountsAndCountsByCurrencies(out var amounts, out var counts);
            Assert.Equal(32m, amounts["USD"] - (amountsBefore.TryGetValue("USD", out var a) ? a : 0));
            Assert.Equal(1, counts["USD"] - (countsBefore.TryGetValue("USD", out var c) ? c : 0));
        }

        private static void SaleReportItemDOAssert(global::DataObject.SaleReportItemDO sale)
        {
            Assert.Equal(new object[] { "I14-REP", "Title 14251", "I14 consignor", true, "i14fay Smith", 20.0 },
                new object[] { sale.SKU, sale.ItemTitle, sale.ConsignorName, sale.IsConsignorSale, sale.Name, sale.OrderSubTotal });
        }

        [Fact]
        public void UsageStatisticsCountWhatTheSellerUses()
        {
            long listings = db.GetNumListings(), variations = db.GetNumListingsWithVariations(), compatibilities = db.GetNumListingsWithCompatibilities();
            long orders = db.GetNumOrders(), transactions = db.GetNumTransactions();
            int count = db.GetCountOfListings();
            ListingJobsTests.Sql(db, "INSERT INTO Products (Title, SKU, SubTitle) VALUES ('p', 'I14-USE', 'sub')");
            var item = ListingJobsTests.Item("14261", "I14-USE", withVariations: true);
            item.SecondaryCategory = new CategoryType { CategoryID = "99" };
            db.SaveListing(item, null, DateTime.UtcNow, null);
            SaveOrders(Order("I14-O6", "i14gus", true, Transaction("14261", "1", "i14gus", 10, 1), Transaction("14261", "2", "i14gus", 10, 1)));

            Assert.Equal(new[] { 1L, 1, 1, 1, 2, 1 }, new[] { db.GetNumListings() - listings, db.GetNumListingsWithVariations() - variations,
                db.GetNumListingsWithCompatibilities() - compatibilities, db.GetNumOrders() - orders, db.GetNumTransactions() - transactions, db.GetCountOfListings() - count });
            Assert.True(db.GetNumActiveListings() >= 1 && db.GetCountOfActiveListings() >= 1 && db.GetNumCategoriesUsed() >= 1);
            Assert.True(db.IsUsingVariations() && db.IsUsingSecondCategory() && db.IsUsingSubTitle() && db.IsUsingCharity());
            Assert.True(db.GetDateOfFirstListing() <= DateTime.UtcNow);
        }
    }
}
