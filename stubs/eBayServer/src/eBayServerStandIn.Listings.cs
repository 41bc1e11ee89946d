// Stand-in for the Trading API's listing calls: verify, add (auction and fixed price), get, revise,
// verify a relisting, relist, end, add to the description, and the seller's lists (GetSellerList, GetSellerEvents,
// GetMyeBaySelling, GetAllBidders), on the listings held in memory. GetMyeBaySelling and
// GetAllBidders check their input only: their proxy response types carry no payload.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using eBayAPIManager.ebaySvc;

namespace eBayServer
{
    public partial class eBayServerStandIn
    {
        /// <summary>
        /// GetSellerList's time ranges may span this many days at most.
        /// </summary>
        private const int MaxSellerListDays = 120;

        /// <summary>
        /// GetSellerEvents' modification time range may start this many days back at most.
        /// </summary>
        private const int MaxSellerEventsDays = 2;

        /// <summary>
        /// The sold, unsold and deleted lists of GetMyeBaySelling look back this many days at most.
        /// </summary>
        private const int MaxMyeBaySellingDurationInDays = 60;

        private const int DefaultEntriesPerPage = 25;

        /// <summary>
        /// What eBay keeps of a listing besides the item itself.
        /// </summary>
        private class ListingStateType
        {
            public ItemType Item;
            public string SellerID;
            public DateTime ModTime;

            public bool IsEnded => Item.SellingStatus.ListingStatus != ListingStatusCodeType.Active || Item.ListingDetails.EndTime <= DateTime.UtcNow;
        }

        /// <summary>
        /// The members of an item that eBay sets and a request's item does not change.
        /// </summary>
        private static readonly string[] serverOwnedItemMembers = { nameof(ItemType.ItemID), nameof(ItemType.ListingDetails), nameof(ItemType.SellingStatus), nameof(ItemType.Seller), nameof(ItemType.RelistParentID) };

        private readonly Dictionary<string, ListingStateType> _listings = new Dictionary<string, ListingStateType>();
        private readonly Dictionary<string, string> _itemIDByUUID = new Dictionary<string, string>();
        private long _lastItemID = 110000000000;

        private VerifyAddItemResponseType VerifyAddItem(VerifyAddItemRequestType request, CallContextType call)
        {
            Validate(request.Item, call.Site, false);
            return new VerifyAddItemResponseType();
        }

        private AddItemResponseType AddItem(AddItemRequestType request, CallContextType call)
        {
            return new AddItemResponseType { ItemID = List(request.Item, call, false) };
        }

        private AddFixedPriceItemResponseType AddFixedPriceItem(AddFixedPriceItemRequestType request, CallContextType call)
        {
            return new AddFixedPriceItemResponseType { ItemID = List(request.Item, call, true) };
        }

        private GetItemResponseType GetItem(GetItemRequestType request, CallContextType call)
        {
            return new GetItemResponseType { Item = FindListing(request.ItemID, null).Item };
        }

        private ReviseItemResponseType ReviseItem(ReviseItemRequestType request, CallContextType call)
        {
            return new ReviseItemResponseType { ItemID = Revise(request.Item, request.DeletedField, call, false) };
        }

        private ReviseFixedPriceItemResponseType ReviseFixedPriceItem(ReviseFixedPriceItemRequestType request, CallContextType call)
        {
            return new ReviseFixedPriceItemResponseType { ItemID = Revise(request.Item, request.DeletedField, call, true) };
        }

        /// <summary>
        /// Checks a relisting as RelistItem does and lists nothing: the item id answered is always 0.
        /// </summary>
        private VerifyRelistItemResponseType VerifyRelistItem(VerifyRelistItemRequestType request, CallContextType call)
        {
            Validate(RelistedItem(request.Item, null, call), call.Site, false);
            return new VerifyRelistItemResponseType { ItemID = "0" };
        }

        private RelistItemResponseType RelistItem(RelistItemRequestType request, CallContextType call)
        {
            return new RelistItemResponseType { ItemID = Relist(request.Item, request.DeletedField, call, false) };
        }

        private RelistFixedPriceItemResponseType RelistFixedPriceItem(RelistFixedPriceItemRequestType request, CallContextType call)
        {
            return new RelistFixedPriceItemResponseType { ItemID = Relist(request.Item, request.DeletedField, call, true) };
        }

        private EndItemResponseType EndItem(EndItemRequestType request, CallContextType call)
        {
            ListingStateType listing = FindListing(request.ItemID, call.User);
            if (!request.EndingReasonSpecified)
            {
                throw eBayErrorException.InvalidInput("EndingReason");
            }
            if (listing.IsEnded)
            {
                throw new eBayErrorException("1047", "The auction has already been closed.", request.ItemID);
            }

            listing.ModTime = DateTime.UtcNow;
            listing.Item.SellingStatus.ListingStatus = ListingStatusCodeType.Completed;
            listing.Item.ListingDetails.EndTime = listing.ModTime;
            return new EndItemResponseType();
        }

        /// <summary>
        /// Appends the request's text to the running listing's description.
        /// </summary>
        private AddToItemDescriptionResponseType AddToItemDescription(AddToItemDescriptionRequestType request, CallContextType call)
        {
            ListingStateType listing = FindListing(request.ItemID, call.User);
            if (listing.IsEnded)
            {
                throw new eBayErrorException("291", "You are not allowed to revise ended listings.", request.ItemID);
            }

            listing.Item.Description += request.Description;
            listing.ModTime = DateTime.UtcNow;
            return new AddToItemDescriptionResponseType();
        }

        /// <summary>
        /// The seller's listings that started, or ended, in the given range, sorted by end time (Sort
        /// 1 ascending, 2 descending), one page of them.
        /// </summary>
        private GetSellerListResponseType GetSellerList(GetSellerListRequestType request, CallContextType call)
        {
            bool hasStartRange = request.StartTimeFromSpecified && request.StartTimeToSpecified;
            bool hasEndRange = request.EndTimeFromSpecified && request.EndTimeToSpecified;
            if (!hasStartRange && !hasEndRange)
            {
                throw eBayErrorException.InvalidInput("EndTimeFrom", "A start or end time range is required.");
            }

            IEnumerable<ListingStateType> listings = _listings.Values.Where(listing => listing.SellerID == call.User.UserID);
            if (hasStartRange)
            {
                listings = InRange(listings, listing => listing.Item.ListingDetails.StartTime, request.StartTimeFrom, request.StartTimeTo, MaxSellerListDays, "StartTimeTo");
            }
            if (hasEndRange)
            {
                listings = InRange(listings, listing => listing.Item.ListingDetails.EndTime, request.EndTimeFrom, request.EndTimeTo, MaxSellerListDays, "EndTimeTo");
            }
            if (request.SortSpecified && request.Sort == 1)
            {
                listings = listings.OrderBy(listing => listing.Item.ListingDetails.EndTime);
            }
            else if (request.SortSpecified && request.Sort == 2)
            {
                listings = listings.OrderByDescending(listing => listing.Item.ListingDetails.EndTime);
            }

            return new GetSellerListResponseType { ItemArray = Page(listings, request.Pagination).Select(listing => listing.Item).ToArray() };
        }

        /// <summary>
        /// The seller's listings changed in the modification time range, which may start
        /// MaxSellerEventsDays back at most; an earlier start is refused with that number of days
        /// as the error's first parameter.
        /// </summary>
        private GetSellerEventsResponseType GetSellerEvents(GetSellerEventsRequestType request, CallContextType call)
        {
            if (!request.ModTimeFromSpecified || !request.ModTimeToSpecified)
            {
                throw eBayErrorException.InvalidInput("ModTimeFrom");
            }
            if (request.ModTimeFrom.ToUniversalTime() < DateTime.UtcNow.AddDays(-MaxSellerEventsDays))
            {
                throw new eBayErrorException("37", "Input data for tag <ModTimeFrom> is invalid: it can go back " + MaxSellerEventsDays + " days at most.", MaxSellerEventsDays.ToString());
            }

            IEnumerable<ListingStateType> listings = _listings.Values.Where(listing => listing.SellerID == call.User.UserID);
            listings = InRange(listings, listing => listing.ModTime, request.ModTimeFrom, request.ModTimeTo, MaxSellerEventsDays, "ModTimeTo");
            return new GetSellerEventsResponseType { ItemArray = listings.Select(listing => listing.Item).ToArray() };
        }

        private GetMyeBaySellingResponseType GetMyeBaySelling(GetMyeBaySellingRequestType request, CallContextType call)
        {
            var lists = new Dictionary<string, ItemListCustomizationType>
            {
                { "SoldList", request.SoldList }, { "UnsoldList", request.UnsoldList },
                { "DeletedFromSoldList", request.DeletedFromSoldList }, { "DeletedFromUnsoldList", request.DeletedFromUnsoldList }
            };
            foreach (KeyValuePair<string, ItemListCustomizationType> list in lists)
            {
                if (list.Value != null && list.Value.DurationInDaysSpecified && (list.Value.DurationInDays < 0 || list.Value.DurationInDays > MaxMyeBaySellingDurationInDays))
                {
                    throw eBayErrorException.InvalidInput(list.Key + ".DurationInDays", "It can be " + MaxMyeBaySellingDurationInDays + " at most.");
                }
            }

            return new GetMyeBaySellingResponseType();
        }

        private GetAllBiddersResponseType GetAllBidders(GetAllBiddersRequestType request, CallContextType call)
        {
            FindListing(request.ItemID, null);
            return new GetAllBiddersResponseType();
        }

        #region Listing rules

        /// <summary>
        /// The checks eBay makes of an item it is to list.
        /// </summary>
        private static void Validate(ItemType item, SiteDataType site, bool isFixedPriceCall)
        {
            if (item == null)
            {
                throw eBayErrorException.InvalidInput("Item");
            }
            if (string.IsNullOrWhiteSpace(item.Title) || item.Title.Length > 80)
            {
                throw eBayErrorException.InvalidInput("Item.Title");
            }

            CategoryDataType category = FindCategory(site, item.PrimaryCategory?.CategoryID, "Item.PrimaryCategory.CategoryID");
            if (!category.LeafCategory)
            {
                throw new eBayErrorException("87", "The category " + category.CategoryID + " is not a leaf category.", category.CategoryID);
            }
            if (item.StartPrice == null || item.StartPrice.Value <= 0)
            {
                throw eBayErrorException.InvalidInput("Item.StartPrice");
            }
            if (isFixedPriceCall && item.ListingType != ListingTypeCodeType.FixedPriceItem)
            {
                throw eBayErrorException.InvalidInput("Item.ListingType", "This call lists fixed-price items only.");
            }

            ListingDays(item.ListingDuration);
        }

        /// <summary>
        /// A listing duration's days: Days_N is N, GTC (good 'til cancelled) renews every 30.
        /// </summary>
        private static int ListingDays(string listingDuration)
        {
            if (listingDuration == "GTC")
            {
                return 30;
            }
            if (listingDuration != null && listingDuration.StartsWith("Days_") && int.TryParse(listingDuration.Substring(5), out int days) && days > 0)
            {
                return days;
            }

            throw eBayErrorException.InvalidInput("Item.ListingDuration");
        }

        /// <summary>
        /// Lists the item for the caller: a new item id, start and end times, an active selling
        /// status. A UUID serves one listing only.
        /// </summary>
        private string List(ItemType item, CallContextType call, bool isFixedPriceCall)
        {
            Validate(item, call.Site, isFixedPriceCall);
            if (!string.IsNullOrEmpty(item.UUID) && _itemIDByUUID.TryGetValue(item.UUID, out string listedItemID))
            {
                throw new eBayErrorException("488", "The specified UUID has already been used; ListedByRequestAppId=1, item ID=" + listedItemID + ".", item.UUID, listedItemID);
            }

            DateTime now = DateTime.UtcNow;
            item.ItemID = (++_lastItemID).ToString();
            item.ListingDetails = item.ListingDetails ?? new ListingDetailsType();
            item.ListingDetails.StartTime = now;
            item.ListingDetails.StartTimeSpecified = true;
            item.ListingDetails.EndTime = now.AddDays(ListingDays(item.ListingDuration));
            item.ListingDetails.EndTimeSpecified = true;
            item.SellingStatus = new SellingStatusType
            {
                ListingStatus = ListingStatusCodeType.Active, ListingStatusSpecified = true,
                CurrentPrice = item.StartPrice, QuantitySold = 0, QuantitySoldSpecified = true
            };
            item.Seller = new UserType { UserID = call.User.UserID };
            if (!item.SiteSpecified)
            {
                item.Site = call.Site.SiteID;
                item.SiteSpecified = true;
            }

            _listings.Add(item.ItemID, new ListingStateType { Item = item, SellerID = call.User.UserID, ModTime = now });
            if (!string.IsNullOrEmpty(item.UUID))
            {
                _itemIDByUUID.Add(item.UUID, item.ItemID);
            }
            return item.ItemID;
        }

        /// <summary>
        /// Changes the caller's running listing: the request item's members that are set replace
        /// the listing's, and the DeletedField ones are cleared.
        /// </summary>
        private string Revise(ItemType item, string[] deletedFields, CallContextType call, bool isFixedPriceCall)
        {
            ListingStateType listing = FindListing(item?.ItemID, call.User);
            if (listing.IsEnded)
            {
                throw new eBayErrorException("291", "You are not allowed to revise ended listings.", listing.Item.ItemID);
            }

            ItemType revised = Clone(listing.Item);
            Merge(revised, item);
            Delete(revised, deletedFields);
            Validate(revised, call.Site, isFixedPriceCall);
            revised.SellingStatus.CurrentPrice = revised.StartPrice;
            listing.Item = revised;
            listing.ModTime = DateTime.UtcNow;
            return revised.ItemID;
        }

        /// <summary>
        /// Lists an ended listing of the caller's again, as changed by the request like a revision,
        /// under a new item id that names the old one as its RelistParentID.
        /// </summary>
        private string Relist(ItemType item, string[] deletedFields, CallContextType call, bool isFixedPriceCall)
        {
            return List(RelistedItem(item, deletedFields, call), call, isFixedPriceCall);
        }

        /// <summary>
        /// The caller's ended listing as the request changes it, naming the old one as its
        /// RelistParentID; a running listing is refused.
        /// </summary>
        private ItemType RelistedItem(ItemType item, string[] deletedFields, CallContextType call)
        {
            ListingStateType listing = FindListing(item?.ItemID, call.User);
            if (!listing.IsEnded)
            {
                throw eBayErrorException.InvalidInput("Item.ItemID", "The listing " + listing.Item.ItemID + " has not ended, so it cannot be relisted.");
            }

            ItemType relisted = Clone(listing.Item);
            Merge(relisted, item);
            Delete(relisted, deletedFields);
            relisted.RelistParentID = long.Parse(listing.Item.ItemID);
            relisted.RelistParentIDSpecified = true;
            return relisted;
        }

        /// <summary>
        /// The listing with the item id; with a seller, only one of the seller's.
        /// </summary>
        private ListingStateType FindListing(string itemID, UserDataType seller)
        {
            if (itemID == null || !_listings.TryGetValue(itemID, out ListingStateType listing) || (seller != null && listing.SellerID != seller.UserID))
            {
                throw new eBayErrorException("17", "This item cannot be accessed because the listing has been deleted, is a Half.com listing, or you are not the seller.", itemID);
            }

            return listing;
        }

        /// <summary>
        /// Copies the source item's members that are set (a value type's when its Specified flag is)
        /// onto the target, but for those eBay owns.
        /// </summary>
        private static void Merge(ItemType target, ItemType source)
        {
            foreach (PropertyInfo property in typeof(ItemType).GetProperties())
            {
                if (serverOwnedItemMembers.Contains(property.Name) || property.Name.EndsWith("Specified"))
                {
                    continue;
                }

                PropertyInfo specified = typeof(ItemType).GetProperty(property.Name + "Specified");
                object value = property.GetValue(source);
                if (specified != null ? (bool)specified.GetValue(source) : value != null)
                {
                    property.SetValue(target, value);
                    specified?.SetValue(target, true);
                }
            }
        }

        /// <summary>
        /// Clears each DeletedField, a path of schema names from Item (Item.SubTitle,
        /// Item.PictureDetails.GalleryURL); a name the schema lacks is refused.
        /// </summary>
        private static void Delete(ItemType item, string[] deletedFields)
        {
            foreach (string deletedField in deletedFields ?? new string[0])
            {
                string[] path = deletedField.Split('.');
                object owner = item;
                for (int i = 1; i < path.Length && owner != null; i++)
                {
                    PropertyInfo property = path[0] == "Item" ? owner.GetType().GetProperty(path[i]) : null;
                    if (property == null)
                    {
                        throw eBayErrorException.InvalidInput("DeletedField", "There is no field " + deletedField + ".");
                    }
                    if (i < path.Length - 1)
                    {
                        owner = property.GetValue(owner);
                        continue;
                    }

                    PropertyInfo specified = owner.GetType().GetProperty(property.Name + "Specified");
                    if (specified != null)
                    {
                        specified.SetValue(owner, false);
                    }
                    else
                    {
                        property.SetValue(owner, null);
                    }
                }
            }
        }

        private static IEnumerable<ListingStateType> InRange(IEnumerable<ListingStateType> listings, Func<ListingStateType, DateTime> time, DateTime from, DateTime to, int maxDays, string tag)
        {
            DateTime fromUtc = from.ToUniversalTime();
            DateTime toUtc = to.ToUniversalTime();
            if ((toUtc - fromUtc).TotalDays > maxDays)
            {
                throw new eBayErrorException("37", "Input data for tag <" + tag + "> is invalid: the time range can span " + maxDays + " days at most.", maxDays.ToString());
            }

            return listings.Where(listing => time(listing) >= fromUtc && time(listing) <= toUtc).ToList();
        }

        private static IEnumerable<ListingStateType> Page(IEnumerable<ListingStateType> listings, PaginationType pagination)
        {
            int entriesPerPage = pagination != null && pagination.EntriesPerPageSpecified ? pagination.EntriesPerPage : DefaultEntriesPerPage;
            int pageNumber = pagination != null && pagination.PageNumberSpecified ? pagination.PageNumber : 1;
            return listings.Skip((pageNumber - 1) * entriesPerPage).Take(entriesPerPage);
        }

        #endregion
    }
}
