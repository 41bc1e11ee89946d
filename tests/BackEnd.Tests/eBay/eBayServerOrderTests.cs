/*
 * Checks the order, best-offer and feedback calls of eBayAPIManagerType against the orders, offers
 * and feedback the server loads from its data file. Each change is followed by a read back.
 * GetOrders fetches named orders and fails the test unless the call succeeded. OrderRow builds the
 * one-column DataRow that MarkOrderAsPaid and MarkOrderAsShipped take. Line items are named as
 * ItemID-TransactionID, as in 110000000103-9003, and each test starts its own manager.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Common;
using eBayAPIManager;
using eBayAPIManager.ebaySvc;
using Xunit;

namespace BackEnd.Tests.eBay
{
    /// <summary>
    /// The order, best offer and feedback jobs of eBayAPIManagerType, made against the eBay
    /// stand-in server, on the seller's orders, offers and feedback of the data file.
    /// </summary>
    [Collection("eBayAPISettings")]
    public class eBayServerOrderTests : eBayServerTestBase
    {
        /// <summary>
        /// Passes the params array on as the ID list and returns the OrderArray of the answer.
        /// </summary>
        private static OrderType[] GetOrders(eBayAPIManagerType manager, params string[] orderIDs)
        {
            MyApiResponseType result = manager.GetOrders(SiteCodeType.US, orderIDs);
            AssertSuccessful(result);
            return ((GetOrdersResponseType)result.ApiResponse).OrderArray;
        }

        /// <summary>
        /// Builds a throwaway table with one OrderID column and returns its one row. Rows.Add with
        /// values creates the row and attaches it, so the row can still reach its OrderID column.
        /// </summary>
        private static DataRow OrderRow(string orderID)
        {
            var table = new DataTable();
            table.Columns.Add("OrderID", typeof(string));
            return table.Rows.Add(orderID);
        }

        #region Orders

        [Fact]
        public void OrdersAreThoseCreatedInTheRangeOrNamed()
        {
            eBayAPIManagerType manager = StartSellersManager();

            // The range call passes null IDs and selects by creation date in UTC, giving orders
            // 001 and 002 for March.
            MyApiResponseType march = manager.GetOrders(SiteCodeType.US, null, new DateTime(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc), new DateTime(2024, 3, 31, 0, 0, 0, DateTimeKind.Utc));
            // Naming IDs with includeFinalValueFee false returns those orders with a null
            // FinalValueFee on their line items. The default call carries the fee, 15.6 on order
            // 001.
            MyApiResponseType named = manager.GetOrders(SiteCodeType.US, new[] { "120000000001", "120000000003" }, includeFinalValueFee: false);

            AssertSuccessful(march);
            OrderType[] marchOrders = ((GetOrdersResponseType)march.ApiResponse).OrderArray;
            Assert.Equal(new[] { "120000000001", "120000000002" }, marchOrders.Select(order => order.OrderID));
            Assert.Equal(15.6, marchOrders[0].TransactionArray.Single().FinalValueFee.Value);
            OrderType[] namedOrders = ((GetOrdersResponseType)named.ApiResponse).OrderArray;
            Assert.Equal(new[] { "120000000001", "120000000003" }, namedOrders.Select(order => order.OrderID));
            Assert.Null(namedOrders[0].TransactionArray.Single().FinalValueFee);
        }

        [Fact]
        public void MarkingPaidAndShippedShowsInTheOrderButNotForAnOrderEbayDoesNotHold()
        {
            eBayAPIManagerType manager = StartSellersManager();
            var shippedOn = new DateTime(2024, 3, 6, 15, 0, 0, DateTimeKind.Utc);

            // The amount 120 and PayPal are passed for order 001, then a UTC ship time.
            // ShippedTime is converted back to UTC before the comparison, in case it comes back as
            // local time.
            AssertSuccessful(manager.MarkOrderAsPaid(SiteCodeType.US, OrderRow("120000000001"), 120m, BuyerPaymentMethodCodeType.PayPal));
            AssertSuccessful(manager.MarkOrderAsShipped(SiteCodeType.US, OrderRow("120000000001"), shippedOn));
            // An order the server lacks fails with one error naming its ID. Order 002, never
            // marked, stays unpaid.
            MyApiResponseType unknown = manager.MarkOrderAsPaid(SiteCodeType.US, OrderRow("120999999999"), null, null);

            OrderType order = GetOrders(manager, "120000000001").Single();
            Assert.True(order.PaidTimeSpecified);
            Assert.Equal(shippedOn, order.ShippedTime.ToUniversalTime());
            Assert.False(unknown.IsSuccessful());
            Assert.Contains("120999999999", Assert.Single(unknown.ErrorMessages));
            Assert.False(GetOrders(manager, "120000000002").Single().PaidTimeSpecified);
        }

        [Fact]
        public void TrackingDetailsGoOnTheLineItemAndShipTheOrder()
        {
            eBayAPIManagerType manager = StartSellersManager();

            // Tracking numbers and carriers are paired by position, so 1Z999 goes with UPS and
            // 9400111 with USPS. Adding them also marks order 003 as shipped.
            MyApiResponseType result = manager.AddShipmentTrackingDetails(SiteCodeType.US, "110000000103-9003", new[] { "1Z999", "9400111" }, new[] { "UPS", "USPS" });

            AssertSuccessful(result);
            OrderType order = GetOrders(manager, "120000000003").Single();
            Assert.Equal(new[] { "UPS 1Z999", "USPS 9400111" }, order.TransactionArray.Single().ShippingDetails.ShipmentTrackingDetails.Select(details => details.ShippingCarrierUsed + " " + details.ShipmentTrackingNumber));
            Assert.True(order.ShippedTimeSpecified);
        }

        [Fact]
        public void AddingAnOrderCombinesTheBuyersLineItems()
        {
            eBayAPIManagerType manager = StartSellersManager();
            // The table gives each line item's currency, subtotal, item ID and transaction ID in
            // the columns passed to AddOrder.
            var table = new DataTable();
            table.Columns.Add("Currency");
            table.Columns.Add("SubTotal", typeof(decimal));
            table.Columns.Add("ItemID");
            table.Columns.Add("TransactionID");
            table.Rows.Add("USD", 120m, "110000000101", "9001");
            table.Rows.Add("USD", 35m, "110000000102", "9002");
            var shipping = new[] { new ShippingServiceOptionsType { ShippingService = "UPSGround" } };

            // Both line items belong to the same buyer, so they combine into one new order. Its
            // total is 120 + 35 = 155, and it carries the chosen shipping service.
            MyApiResponseType result = manager.AddOrder(SiteCodeType.US, new Collection<DataRowView>(table.DefaultView.Cast<DataRowView>().ToList()), new[] { BuyerPaymentMethodCodeType.PayPal }, shipping, null);

            AssertSuccessful(result);
            OrderType combined = GetOrders(manager, ((AddOrderResponseType)result.ApiResponse).OrderID).Single();
            Assert.Equal(new[] { "9001", "9002" }, combined.TransactionArray.Select(transaction => transaction.TransactionID));
            Assert.Equal((155.0, "buyer_one", "UPSGround"), (combined.Total.Value, combined.BuyerUserID, combined.ShippingDetails.ShippingServiceOptions.Single().ShippingService));
            // The orders the line items came from, 001 and 002, no longer exist, so asking for
            // them returns no orders.
            Assert.Empty(GetOrders(manager, "120000000001", "120000000002").Select(order => order.OrderID));
        }

        [Fact]
        public void AnInvoiceGoesForAnUnpaidLineItemOnly()
        {
            eBayAPIManagerType manager = StartSellersManager();
            var shipping = new[] { new ShippingServiceOptionsType { ShippingService = "USPSPriority" } };

            // The invoice goes to order 002's unpaid line item and stores its invoice-sent time
            // and the chosen shipping service.
            MyApiResponseType result = manager.SendInvoice(SiteCodeType.US, "110000000102-9002", new[] { BuyerPaymentMethodCodeType.PayPal }, "anvils@example.com", shipping, null);
            manager.MarkOrderAsPaid(SiteCodeType.US, OrderRow("120000000001"), null, null);
            // Order 001 was just marked paid, so an invoice for its line item fails.
            MyApiResponseType paid = manager.SendInvoice(SiteCodeType.US, "110000000101-9001", null, null, shipping, null);

            AssertSuccessful(result);
            OrderType order = GetOrders(manager, "120000000002").Single();
            Assert.True(order.TransactionArray.Single().InvoiceSentTimeSpecified);
            Assert.Equal("USPSPriority", order.ShippingDetails.ShippingServiceOptions.Single().ShippingService);
            Assert.False(paid.IsSuccessful());
        }

        #endregion

        #region Best offers

        [Fact]
        public void BestOffersAreAnItemsAllOrEveryItemsActiveOnes()
        {
            eBayAPIManagerType manager = StartSellersManager();

            // An item ID returns all that item's offers, 7001 to 7003. A best offer ID returns
            // that one offer. No arguments returns only active offers grouped by item, which
            // leaves 7003 out of item 201's group.
            var ofItem = (GetBestOffersResponseType)manager.GetBestOffers(SiteCodeType.US, "110000000201").ApiResponse;
            var one = (GetBestOffersResponseType)manager.GetBestOffers(SiteCodeType.US, bestOfferID: "7004").ApiResponse;
            var active = (GetBestOffersResponseType)manager.GetBestOffers(SiteCodeType.US).ApiResponse;

            Assert.Equal(new[] { "7001", "7002", "7003" }, ofItem.BestOfferArray.Select(offer => offer.BestOfferID));
            Assert.Equal(25, one.BestOfferArray.Single().Price.Value);
            Assert.Equal(new[] { "110000000201:7001,7002", "110000000202:7004" },
                active.ItemBestOffersArray.ItemBestOffers.Select(item => item.Item.ItemID + ":" + string.Join(",", item.BestOfferArray.Select(offer => offer.BestOfferID))));
        }

        [Fact]
        public void AnsweringBestOffersChangesThemOnce()
        {
            eBayAPIManagerType manager = StartSellersManager();

            AssertSuccessful(manager.AcceptBestOffer(SiteCodeType.US, "110000000201", "7001"));
            AssertSuccessful(manager.DeclineBestOffer(SiteCodeType.US, "110000000201", "7002"));
            // Countering 7004 at 30 for 2 declines it and adds a SellerCounterOffer as the item's
            // second offer.
            AssertSuccessful(manager.AcceptOrDeclineBestOffer(SiteCodeType.US, "110000000202", "7004", null, CurrencyCodeType.USD, 30, 2, "Meet me at 30"));
            // An answered offer cannot be answered again, so accepting 7001 a second time fails.
            MyApiResponseType again = manager.AcceptBestOffer(SiteCodeType.US, "110000000201", "7001");

            Assert.False(again.IsSuccessful());
            BestOfferType[] first = ((GetBestOffersResponseType)manager.GetBestOffers(SiteCodeType.US, "110000000201").ApiResponse).BestOfferArray;
            BestOfferType[] second = ((GetBestOffersResponseType)manager.GetBestOffers(SiteCodeType.US, "110000000202").ApiResponse).BestOfferArray;
            Assert.Equal((BestOfferStatusCodeType.Accepted, BestOfferStatusCodeType.Declined), (first[0].Status, first[1].Status));
            Assert.Equal(BestOfferStatusCodeType.Declined, second[0].Status);
            Assert.Equal((BestOfferTypeCodeType.SellerCounterOffer, 30.0, 2), (second[1].BestOfferCodeType, second[1].Price.Value, second[1].Quantity));
        }

        #endregion

        #region Feedback

        [Fact]
        public void FeedbackLeftForMeIsTheDataFiles()
        {
            // With null, the call returns all feedback left for the seller. With a line item ID,
            // it returns only that line item's feedback, which here is the neutral one.
            MyApiResponseType result = StartSellersManager().GetFeedbackLeftByOthersForMe(SiteCodeType.US, null);
            MyApiResponseType oneLineItem = StartSellersManager().GetFeedbackLeftByOthersForMe(SiteCodeType.US, "110000000091-8002");

            AssertSuccessful(result);
            Assert.Equal(new[] { "Heavy and true.", "Slow to ship." }, ((GetFeedbackResponseType)result.ApiResponse).FeedbackDetailArray.Select(detail => detail.CommentText));
            Assert.Equal(CommentTypeCodeType.Neutral, ((GetFeedbackResponseType)oneLineItem.ApiResponse).FeedbackDetailArray.Single().CommentType);
        }

        [Fact]
        public void FeedbackLeftForABuyerShowsOnceAmongMineAndOnTheLineItem()
        {
            eBayAPIManagerType manager = StartSellersManager();
            // The seller's left-feedback list starts empty, so the single entry read afterwards is
            // the one left here.
            Assert.Empty(((GetFeedbackResponseType)manager.GetFeedbackLeftByMeForOthers(SiteCodeType.US).ApiResponse).FeedbackDetailArray);

            MyApiResponseType result = manager.LeaveFeedbackForTransaction(SiteCodeType.US, "buyer_one", "110000000101", "9001", "Prompt payment.", CommentTypeCodeType.Positive);
            // The same feedback for the same line item fails the second time. Naming a user who is
            // not that line item's buyer also fails.
            MyApiResponseType again = manager.LeaveFeedbackForTransaction(SiteCodeType.US, "buyer_one", "110000000101", "9001", "Prompt payment.", CommentTypeCodeType.Positive);
            MyApiResponseType notTheBuyer = manager.LeaveFeedbackForTransaction(SiteCodeType.US, "buyer_two", "110000000102", "9002", "Who?", CommentTypeCodeType.Positive);

            AssertSuccessful(result);
            FeedbackDetailType left = ((GetFeedbackResponseType)manager.GetFeedbackLeftByMeForOthers(SiteCodeType.US).ApiResponse).FeedbackDetailArray.Single();
            Assert.Equal(("Prompt payment.", "110000000101-9001"), (left.CommentText, left.OrderLineItemID));
            // The accepted feedback also shows as FeedbackLeft on the line item of order 001.
            Assert.Equal(CommentTypeCodeType.Positive, GetOrders(manager, "120000000001").Single().TransactionArray.Single().FeedbackLeft.CommentType);
            Assert.False(again.IsSuccessful());
            Assert.False(notTheBuyer.IsSuccessful());
        }

        #endregion
    }
}
