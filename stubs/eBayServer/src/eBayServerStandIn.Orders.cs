// Stand-in for the Trading API's calls about what a seller has sold: orders (GetOrders, AddOrder,
// SendInvoice, CompleteSale), best offers (GetBestOffers, RespondToBestOffer) and feedback
// (GetFeedback, LeaveFeedback), on the seller's orders, offers and feedback of the data file.
using System;
using System.Collections.Generic;
using System.Linq;
using eBayAPIManager.ebaySvc;

namespace eBayServer
{
    public partial class eBayServerStandIn
    {
        private const int MaxFeedbackCommentLength = 80;

        /// <summary>
        /// The ids of the orders and counter offers made here follow these (the data file's lie below
        /// them).
        /// </summary>
        private long _lastOrderID = 260000000000;
        private long _lastBestOfferID = 270000000000;

        #region Orders

        /// <summary>
        /// The seller's orders named in OrderIDArray, or else those created (or, with ModTimeFrom,
        /// modified) in the time range, oldest first, one page of them. Without
        /// IncludeFinalValueFee the transactions carry no final value fee.
        /// </summary>
        private GetOrdersResponseType GetOrders(GetOrdersRequestType request, CallContextType call)
        {
            IEnumerable<OrderType> orders = call.User.Orders;
            if (request.OrderIDArray != null && request.OrderIDArray.Length > 0)
            {
                orders = orders.Where(order => request.OrderIDArray.Contains(order.OrderID));
            }
            else if (request.CreateTimeFromSpecified && request.CreateTimeToSpecified)
            {
                orders = orders.Where(order => InTimeRange(order.CreatedTime, request.CreateTimeFrom, request.CreateTimeTo));
            }
            else if (request.ModTimeFromSpecified && request.ModTimeToSpecified)
            {
                orders = orders.Where(order => InTimeRange(ModTime(order), request.ModTimeFrom, request.ModTimeTo));
            }
            else
            {
                // Unlike eBay's GetOrders, which also accepts NumberOfDays as a time filter, this
                // stub ignores NumberOfDays and refuses a request that gives neither order ids nor
                // a complete creation or modification time range.
                throw eBayErrorException.InvalidInput("CreateTimeFrom", "Give order ids, or a creation or modification time range.");
            }

            OrderType[] page = Paged(orders.OrderBy(order => order.CreatedTime), request.Pagination).Select(order => Clone(order)).ToArray();
            if (!request.IncludeFinalValueFeeSpecified || !request.IncludeFinalValueFee)
            {
                foreach (TransactionType transaction in page.SelectMany(order => order.TransactionArray ?? new TransactionType[0]))
                {
                    transaction.FinalValueFee = null;
                }
            }
            return new GetOrdersResponseType { OrderArray = page };
        }

        /// <summary>
        /// Combines unpaid line items of one buyer, from the seller's orders, into a new order with
        /// the request's total, payment methods and shipping; the orders they leave empty go.
        /// </summary>
        private AddOrderResponseType AddOrder(AddOrderRequestType request, CallContextType call)
        {
            TransactionType[] wanted = request.Order?.TransactionArray ?? new TransactionType[0];
            if (wanted.Length < 2)
            {
                throw eBayErrorException.InvalidInput("Order.TransactionArray", "An order combines two line items or more.");
            }

            var found = wanted.Select(line => FindLineItem(call.User, order => order.TransactionArray.FirstOrDefault(transaction => transaction.Item?.ItemID == line.Item?.ItemID && transaction.TransactionID == line.TransactionID),
                line.Item?.ItemID + "-" + line.TransactionID)).ToList();
            if (found.Select(line => line.Order.BuyerUserID).Distinct().Count() > 1 || found.Any(line => line.Order.PaidTimeSpecified))
            {
                throw new eBayErrorException("21916232", "Only unpaid line items of one buyer can be combined into an order.");
            }

            DateTime now = DateTime.UtcNow;
            var combined = new OrderType
            {
                OrderID = (++_lastOrderID).ToString(),
                OrderStatus = OrderStatusCodeType.Active, OrderStatusSpecified = true,
                BuyerUserID = found[0].Order.BuyerUserID,
                SellerUserID = call.User.UserID,
                CreatingUserRole = request.Order.CreatingUserRole, CreatingUserRoleSpecified = request.Order.CreatingUserRoleSpecified,
                CreatedTime = now, CreatedTimeSpecified = true,
                PaymentMethods = request.Order.PaymentMethods,
                ShippingDetails = request.Order.ShippingDetails,
                Total = request.Order.Total,
                TransactionArray = found.Select(line => line.Transaction).ToArray(),
                CheckoutStatus = new CheckoutStatusType { Status = CompleteStatusCodeType.Incomplete, StatusSpecified = true }
            };
            foreach (var line in found)
            {
                line.Order.TransactionArray = line.Order.TransactionArray.Where(transaction => transaction != line.Transaction).ToArray();
            }
            call.User.Orders.RemoveAll(order => order.TransactionArray.Length == 0);
            Touch(combined, now);
            call.User.Orders.Add(combined);
            return new AddOrderResponseType { OrderID = combined.OrderID };
        }

        /// <summary>
        /// Invoices the buyer for an unpaid line item: the order takes the request's payment
        /// methods and shipping options, and the line item the time the invoice went.
        /// </summary>
        private SendInvoiceResponseType SendInvoice(SendInvoiceRequestType request, CallContextType call)
        {
            var line = FindLineItem(call.User, order => order.TransactionArray.FirstOrDefault(transaction => transaction.OrderLineItemID == request.OrderLineItemID), request.OrderLineItemID);
            if (line.Order.PaidTimeSpecified)
            {
                throw new eBayErrorException("21916335", "The order has been paid for; no invoice can be sent.", line.Order.OrderID);
            }

            DateTime now = DateTime.UtcNow;
            line.Order.PaymentMethods = request.PaymentMethods ?? line.Order.PaymentMethods;
            line.Order.ShippingDetails = line.Order.ShippingDetails ?? new ShippingDetailsType();
            line.Order.ShippingDetails.ShippingServiceOptions = request.ShippingServiceOptions ?? line.Order.ShippingDetails.ShippingServiceOptions;
            line.Order.ShippingDetails.InternationalShippingServiceOption = request.InternationalShippingServiceOptions ?? line.Order.ShippingDetails.InternationalShippingServiceOption;
            line.Transaction.PayPalEmailAddress = request.PayPalEmailAddress ?? line.Transaction.PayPalEmailAddress;
            line.Transaction.InvoiceSentTime = now;
            line.Transaction.InvoiceSentTimeSpecified = true;
            Touch(line.Order, now);
            return new SendInvoiceResponseType();
        }

        /// <summary>
        /// Marks an order (by OrderID) or the order of a line item (by OrderLineItemID) paid or
        /// unpaid, shipped or not, and adds the shipment's tracking details to its line items; a
        /// shipment with tracking marks the order shipped.
        /// </summary>
        private CompleteSaleResponseType CompleteSale(CompleteSaleRequestType request, CallContextType call)
        {
            OrderType order = request.OrderID != null
                ? call.User.Orders.FirstOrDefault(candidate => candidate.OrderID == request.OrderID)
                : FindLineItem(call.User, candidate => candidate.TransactionArray.FirstOrDefault(transaction => transaction.OrderLineItemID == request.OrderLineItemID), request.OrderLineItemID).Order;
            if (order == null)
            {
                throw eBayErrorException.InvalidInput("OrderID", "The order " + request.OrderID + " is not one of the seller's.");
            }

            DateTime now = DateTime.UtcNow;
            ShipmentTrackingDetailsType[] tracking = request.Shipment?.ShipmentTrackingDetails ?? new ShipmentTrackingDetailsType[0];
            if (tracking.Any(details => string.IsNullOrWhiteSpace(details.ShipmentTrackingNumber) || string.IsNullOrWhiteSpace(details.ShippingCarrierUsed)))
            {
                throw eBayErrorException.InvalidInput("Shipment.ShipmentTrackingDetails", "Each tracking number needs its carrier.");
            }
            if (request.PaidSpecified)
            {
                order.PaidTime = now;
                order.PaidTimeSpecified = request.Paid;
            }
            if (request.ShippedSpecified || tracking.Length > 0)
            {
                order.ShippedTime = request.Shipment != null && request.Shipment.ShippedTimeSpecified ? request.Shipment.ShippedTime : now;
                order.ShippedTimeSpecified = !request.ShippedSpecified || request.Shipped;
            }
            foreach (TransactionType transaction in order.TransactionArray.Where(transaction => request.OrderLineItemID == null || transaction.OrderLineItemID == request.OrderLineItemID))
            {
                transaction.ShippingDetails = transaction.ShippingDetails ?? new ShippingDetailsType();
                transaction.ShippingDetails.ShipmentTrackingDetails = (transaction.ShippingDetails.ShipmentTrackingDetails ?? new ShipmentTrackingDetailsType[0]).Concat(tracking).ToArray();
            }
            Touch(order, now);
            return new CompleteSaleResponseType();
        }

        /// <summary>
        /// The line item that pick finds in one of the seller's orders.
        /// </summary>
        private static (OrderType Order, TransactionType Transaction) FindLineItem(UserDataType seller, Func<OrderType, TransactionType> pick, string lineItemID)
        {
            foreach (OrderType order in seller.Orders)
            {
                TransactionType transaction = pick(order);
                if (transaction != null)
                {
                    return (order, transaction);
                }
            }

            throw new eBayErrorException("21916263", "The line item " + lineItemID + " is not one of the seller's.", lineItemID);
        }

        private static DateTime ModTime(OrderType order)
        {
            return order.CheckoutStatus != null && order.CheckoutStatus.LastModifiedTimeSpecified ? order.CheckoutStatus.LastModifiedTime : order.CreatedTime;
        }

        private static void Touch(OrderType order, DateTime now)
        {
            order.CheckoutStatus = order.CheckoutStatus ?? new CheckoutStatusType();
            order.CheckoutStatus.LastModifiedTime = now;
            order.CheckoutStatus.LastModifiedTimeSpecified = true;
        }

        private static bool InTimeRange(DateTime time, DateTime from, DateTime to)
        {
            return time.ToUniversalTime() >= from.ToUniversalTime() && time.ToUniversalTime() <= to.ToUniversalTime();
        }

        #endregion

        #region Best offers

        /// <summary>
        /// With BestOfferID, that offer; with ItemID, the item's offers of the BestOfferStatus
        /// (Active or All); with neither, the active offers of every item, by item.
        /// </summary>
        private GetBestOffersResponseType GetBestOffers(GetBestOffersRequestType request, CallContextType call)
        {
            bool onlyActive = !request.BestOfferStatusSpecified || request.BestOfferStatus != BestOfferStatusCodeType.All;
            if (request.BestOfferID != null)
            {
                return new GetBestOffersResponseType { BestOfferArray = new[] { FindBestOffer(call.User, null, request.BestOfferID).Offer } };
            }
            if (request.ItemID != null)
            {
                ItemBestOffersType item = call.User.BestOffers.FirstOrDefault(candidate => candidate.Item.ItemID == request.ItemID)
                    ?? throw new eBayErrorException("17", "This item cannot be accessed because the listing has been deleted or you are not the seller.", request.ItemID);
                return new GetBestOffersResponseType { BestOfferArray = Paged(item.BestOfferArray.Where(offer => !onlyActive || offer.Status == BestOfferStatusCodeType.Active), request.Pagination).ToArray() };
            }

            return new GetBestOffersResponseType
            {
                ItemBestOffersArray = new ItemBestOffersArrayType
                {
                    ItemBestOffers = call.User.BestOffers
                        .Select(item => new ItemBestOffersType { Item = item.Item, BestOfferArray = item.BestOfferArray.Where(offer => offer.Status == BestOfferStatusCodeType.Active).ToArray() })
                        .Where(item => item.BestOfferArray.Length > 0).ToArray()
                }
            };
        }

        /// <summary>
        /// Accepts or declines the item's active offers, or counters them: a counter declines the
        /// buyer's offer and makes the seller's counter offer, pending the buyer's answer.
        /// </summary>
        private RespondToBestOfferResponseType RespondToBestOffer(RespondToBestOfferRequestType request, CallContextType call)
        {
            if (!request.ActionSpecified || request.BestOfferID == null || request.BestOfferID.Length == 0)
            {
                throw eBayErrorException.InvalidInput(request.ActionSpecified ? "BestOfferID" : "Action");
            }
            if (request.Action == BestOfferActionCodeType.Counter && (request.CounterOfferPrice == null || request.CounterOfferPrice.Value <= 0 || !request.CounterOfferQuantitySpecified))
            {
                throw eBayErrorException.InvalidInput("CounterOfferPrice", "A counter offer needs its price and quantity.");
            }

            var offers = request.BestOfferID.Select(bestOfferID => FindBestOffer(call.User, request.ItemID, bestOfferID)).ToList();
            if (offers.Any(found => found.Offer.Status != BestOfferStatusCodeType.Active))
            {
                throw new eBayErrorException("21917", "Only an active best offer can be answered.");
            }

            foreach (var found in offers)
            {
                found.Offer.Status = request.Action == BestOfferActionCodeType.Accept ? BestOfferStatusCodeType.Accepted : BestOfferStatusCodeType.Declined;
                if (request.Action == BestOfferActionCodeType.Counter)
                {
                    found.Item.BestOfferArray = found.Item.BestOfferArray.Concat(new[]
                    {
                        new BestOfferType
                        {
                            BestOfferID = (++_lastBestOfferID).ToString(), Buyer = found.Offer.Buyer, Price = request.CounterOfferPrice,
                            Quantity = request.CounterOfferQuantity, QuantitySpecified = true, Status = BestOfferStatusCodeType.Pending, StatusSpecified = true,
                            BestOfferCodeType = BestOfferTypeCodeType.SellerCounterOffer, BestOfferCodeTypeSpecified = true
                        }
                    }).ToArray();
                }
            }
            return new RespondToBestOfferResponseType();
        }

        /// <summary>
        /// The seller's offer with the id, on the item when one is given.
        /// </summary>
        private static (ItemBestOffersType Item, BestOfferType Offer) FindBestOffer(UserDataType seller, string itemID, string bestOfferID)
        {
            foreach (ItemBestOffersType item in seller.BestOffers.Where(candidate => itemID == null || candidate.Item.ItemID == itemID))
            {
                BestOfferType offer = item.BestOfferArray.FirstOrDefault(candidate => candidate.BestOfferID == bestOfferID);
                if (offer != null)
                {
                    return (item, offer);
                }
            }

            throw eBayErrorException.InvalidInput("BestOfferID", "The best offer " + bestOfferID + " is not one on the seller's item.");
        }

        #endregion

        #region Feedback

        /// <summary>
        /// The feedback the user left (FeedbackLeft) or received (otherwise), for one line item
        /// when OrderLineItemID is given, one page of it.
        /// </summary>
        private GetFeedbackResponseType GetFeedback(GetFeedbackRequestType request, CallContextType call)
        {
            // Unlike eBay, where FeedbackReceivedAsBuyer and FeedbackReceivedAsSeller return only
            // the feedback received in that role, this stub returns all the feedback received for
            // every type other than FeedbackLeft. It also ignores the request's UserID and always
            // reads the caller's own feedback.
            IEnumerable<FeedbackDetailType> feedback = request.FeedbackTypeSpecified && request.FeedbackType == FeedbackTypeCodeType.FeedbackLeft ? call.User.FeedbackLeft : call.User.FeedbackReceived;
            if (request.OrderLineItemID != null)
            {
                feedback = feedback.Where(detail => detail.OrderLineItemID == request.OrderLineItemID);
            }

            return new GetFeedbackResponseType { FeedbackDetailArray = Paged(feedback, request.Pagination).ToArray() };
        }

        /// <summary>
        /// The seller's feedback for the buyer of a line item (ItemID and TransactionID), once per
        /// line item: kept on the line item, in the seller's feedback left and in the buyer's
        /// feedback received.
        /// </summary>
        private LeaveFeedbackResponseType LeaveFeedback(LeaveFeedbackRequestType request, CallContextType call)
        {
            if (!request.CommentTypeSpecified || string.IsNullOrWhiteSpace(request.CommentText) || request.CommentText.Length > MaxFeedbackCommentLength)
            {
                throw eBayErrorException.InvalidInput(request.CommentTypeSpecified ? "CommentText" : "CommentType");
            }

            var line = FindLineItem(call.User, order => order.BuyerUserID != request.TargetUser ? null
                : order.TransactionArray.FirstOrDefault(transaction => transaction.Item?.ItemID == request.ItemID && transaction.TransactionID == request.TransactionID),
                request.ItemID + "-" + request.TransactionID);
            if (line.Transaction.FeedbackLeft != null)
            {
                throw new eBayErrorException("55", "Feedback has already been left for this line item.", request.ItemID, request.TransactionID);
            }

            line.Transaction.FeedbackLeft = new FeedbackInfoType { CommentText = request.CommentText, CommentType = request.CommentType, CommentTypeSpecified = true };
            var detail = new FeedbackDetailType
            {
                CommentText = request.CommentText, CommentType = request.CommentType, CommentTypeSpecified = true,
                Role = TradingRoleCodeType.Buyer, RoleSpecified = true, OrderLineItemID = line.Transaction.OrderLineItemID ?? request.ItemID + "-" + request.TransactionID
            };
            call.User.FeedbackLeft.Add(detail);
            Data.Users.FirstOrDefault(user => user.UserID == request.TargetUser)?.FeedbackReceived.Add(Clone(detail));
            Touch(line.Order, DateTime.UtcNow);
            return new LeaveFeedbackResponseType();
        }

        #endregion

        /// <summary>
        /// One page of the entries (DefaultEntriesPerPage of them unless the pagination says).
        /// </summary>
        private static IEnumerable<T> Paged<T>(IEnumerable<T> entries, PaginationType pagination)
        {
            int entriesPerPage = pagination != null && pagination.EntriesPerPageSpecified ? pagination.EntriesPerPage : DefaultEntriesPerPage;
            int pageNumber = pagination != null && pagination.PageNumberSpecified ? pagination.PageNumber : 1;
            return entries.Skip((pageNumber - 1) * entriesPerPage).Take(entriesPerPage).ToList();
        }
    }
}
