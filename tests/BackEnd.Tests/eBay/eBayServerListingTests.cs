/*
 * Runs eBayAPIManagerType's calls against the local eBay test server provided through
 * eBayServerTestBase. It covers sign-in and token fetching, site details, categories and category
 * features, the listing life cycle of verify, add, get, revise, end and relist, seller lists and
 * events, and failures. Managers come from StartManager or StartSellersManager, and most tests
 * list new items of their own through Add. NewItem builds a listing, while Add and Get make calls
 * that must succeed, cast the response to its concrete type, and return the new id or the item.
 * Because the manager keeps its settings in static members, this class belongs to the
 * eBayAPISettings collection, which runs without parallelization.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using Common;
using eBayAPIManager;
using eBayAPIManager.ebaySvc;
using eBayServer;
using Xunit;

namespace BackEnd.Tests.eBay
{
    /// <summary>
    /// eBayAPIManagerType reads its settings (eBayAPISettingsType) and keeps its log manager in
    /// static members, so the test classes that set them run apart from all others.
    /// </summary>
    [CollectionDefinition("eBayAPISettings", DisableParallelization = true)]
    public class eBayAPISettingsCollection
    {
    }

    /// <summary>
    /// The sign-in, site, category and listing jobs of eBayAPIManagerType, made against the eBay
    /// stand-in server started on the data file eBay/Data/eBayServerData.xml.
    /// </summary>
    [Collection("eBayAPISettings")]
    public class eBayServerListingTests : eBayServerTestBase
    {
        /// <summary>
        /// Builds a listing with a new UUID on each call, so separate items never clash on the UUID
        /// check, plus a price of 120 USD, a quantity of 1 and the postal code 95125. Fixed-price
        /// items run GTC and auctions run Days_7. The default category 111 is a leaf, 11 is its
        /// parent and 112 is another leaf. The Specified flags are set because the serialized SOAP
        /// types leave value fields out unless their Specified partner is true.
        /// </summary>
        private static ItemType NewItem(string title, ListingTypeCodeType listingType = ListingTypeCodeType.Chinese, string categoryID = "111")
        {
            return new ItemType
            {
                Title = title,
                UUID = Guid.NewGuid().ToString("N"),
                ListingType = listingType,
                ListingTypeSpecified = true,
                ListingDuration = listingType == ListingTypeCodeType.FixedPriceItem ? "GTC" : "Days_7",
                PrimaryCategory = new CategoryType { CategoryID = categoryID },
                StartPrice = new AmountType { currencyID = CurrencyCodeType.USD, Value = 120 },
                Quantity = 1,
                QuantitySpecified = true,
                PostalCode = "95125"
            };
        }

        /// <summary>
        /// Lists the item on the US site and returns its new id. AddItem answers with
        /// AddItemResponseType for auctions and AddFixedPriceItemResponseType for fixed-price
        /// items, so the id is read from whichever one comes back; the hard cast fails the test on
        /// any other response.
        /// </summary>
        private static string Add(eBayAPIManagerType manager, ItemType item)
        {
            MyApiResponseType result = manager.AddItem(item, SiteCodeType.US);
            AssertSuccessful(result);
            return (result.ApiResponse as AddItemResponseType)?.ItemID ?? ((AddFixedPriceItemResponseType)result.ApiResponse).ItemID;
        }

        /// <summary>
        /// Fetches a listing by id from the US site and fails the test unless the call succeeded.
        /// </summary>
        private static ItemType Get(eBayAPIManagerType manager, string itemID)
        {
            MyApiResponseType result = manager.GetItem(SiteCodeType.US, itemID);
            AssertSuccessful(result);
            return ((GetItemResponseType)result.ApiResponse).Item;
        }

        #region Sign-in and site

        [Fact]
        public void SignInGivesATokenOnceTheUserHasSignedIn()
        {
            eBayAPIManagerType manager = StartManager(null);
            // A session id is requested first, and fetching a token with it fails until a user has
            // signed in on that session.
            string sessionID = ((GetSessionIDResponseType)manager.GetSessionID(SiteCodeType.US).ApiResponse).SessionID;
            Assert.False(manager.FetchToken(SiteCodeType.US, sessionID).IsSuccessful());

            // Signs in as the data file's seller by loading the server's sign-in page: the RU name
            // and session id fill in SignInUrl, and the user id and password are added as query
            // parameters.
            using (var browser = new WebClient())
            {
                browser.DownloadString(string.Format(server.SignInUrl, "test-ru-name", sessionID) + "&userid=anvil_seller&pass=forge");
            }
            MyApiResponseType result = manager.FetchToken(SiteCodeType.US, sessionID);

            AssertSuccessful(result);
            string token = ((FetchTokenResponseType)result.ApiResponse).eBayAuthToken;
            // The fetched token works, because a manager built with it can make a call.
            AssertSuccessful(StartSellersManager(token).GeteBayOfficialTime(SiteCodeType.US));
        }

        [Fact]
        public void OfficialTimeIsEbaysTime()
        {
            MyApiResponseType result = StartSellersManager().GeteBayOfficialTime(SiteCodeType.US);

            AssertSuccessful(result);
            // The response timestamp must be within a minute of the local UTC clock.
            Assert.InRange(result.ApiResponse.Timestamp.ToUniversalTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
        }

        [Fact]
        public void EbayDetailsHoldTheSectionsAskedFor()
        {
            eBayAPIManagerType manager = StartSellersManager();

            // Asking for shipping details only leaves the other sections null, while asking for no
            // particular section returns all of them: two shipping services and a 30-day return
            // option.
            var shippingOnly = (GeteBayDetailsResponseType)manager.GeteBayDetails(SiteCodeType.US, new[] { DetailNameCodeType.ShippingServiceDetails }).ApiResponse;
            var all = (GeteBayDetailsResponseType)manager.GeteBayDetails(SiteCodeType.US).ApiResponse;

            Assert.Equal(new[] { "USPSPriority", "UPSGround" }, shippingOnly.ShippingServiceDetails.Select(details => details.ShippingService));
            Assert.Null(shippingOnly.ReturnPolicyDetails);
            Assert.Equal(2, all.ShippingServiceDetails.Length);
            Assert.Equal("Days_30", all.ReturnPolicyDetails.ReturnsWithin.Single().ReturnsWithinOption);
        }

        [Fact]
        public void DescriptionTemplatesOfEbayMotorsAreTheUSSites()
        {
            // The data file has no eBay Motors site: the job asks the US site for it.
            MyApiResponseType result = StartSellersManager().GetDescriptionTemplates(SiteCodeType.eBayMotors, "111");

            AssertSuccessful(result);
            var templates = (GetDescriptionTemplatesResponseType)result.ApiResponse;
            // The data file's two templates and its single theme group come back.
            Assert.Equal(new[] { "Plain", "Workshop" }, templates.DescriptionTemplate.Select(template => template.Name));
            Assert.Equal("Tools", templates.ThemeGroup.Single().GroupName);
        }

        [Fact]
        public void ShippingDiscountProfilesAreTheSellers()
        {
            MyApiResponseType result = StartSellersManager().GetShippingDiscountProfiles(SiteCodeType.US);

            AssertSuccessful(result);
            // The flat discount is of the each-additional-amount-off kind, and its two profiles
            // are identified by id.
            FlatShippingDiscountType flatDiscount = ((GetShippingDiscountProfilesResponseType)result.ApiResponse).FlatShippingDiscount;
            Assert.Equal(DiscountNameCodeType.EachAdditionalAmountOff, flatDiscount.DiscountName);
            Assert.Equal(new[] { "5001", "5002" }, flatDiscount.DiscountProfile.Select(profile => profile.DiscountProfileID));
        }

        #endregion

        #region Categories

        [Fact]
        public void CategoriesAreAskedForWholeBelowParentsOrForTheirVersion()
        {
            eBayAPIManagerType manager = StartSellersManager();

            // Categories can be requested as a version only, or below given parent ids, here 1 and
            // 11; an unknown parent such as 999 makes the call fail.
            AssertSuccessful(manager.GetCategoriesVersion(SiteCodeType.US));
            AssertSuccessful(manager.GetCategoriesAsync(SiteCodeType.US, new[] { "1", "11" }));
            Assert.False(manager.GetCategories(SiteCodeType.US, new[] { "999" }).IsSuccessful());
        }

        [Fact]
        public void CategoryFeaturesCoverTheCategoryAndThoseBelowIt()
        {
            eBayAPIManagerType manager = StartSellersManager();

            // For parent 11 the default answer includes the node itself and its two children,
            // while false as the third argument keeps only the leaves 111 and 112.
            var allNodes = (GetCategoryFeaturesResponseType)manager.GetCategoryFeatures(SiteCodeType.US, "11").ApiResponse;
            var leavesOnly = (GetCategoryFeaturesResponseType)manager.GetCategoryFeatures(SiteCodeType.US, "11", false).ApiResponse;

            Assert.Equal(new[] { "11", "111", "112" }, allNodes.Category.Select(feature => feature.CategoryID));
            // The third feature entry, category 112, allows variations, while the site default has
            // best offer turned off.
            Assert.True(allNodes.Category[2].VariationsEnabled);
            Assert.False(allNodes.SiteDefaults.BestOfferEnabled);
            Assert.Equal(new[] { "111", "112" }, leavesOnly.Category.Select(feature => feature.CategoryID));
        }

        [Fact]
        public void CategoryMappingsAreFetched()
        {
            AssertSuccessful(StartSellersManager().GetCategoryMappingsAsync(SiteCodeType.US));
        }

        [Fact]
        public void SuggestedCategoriesNeedAQuery()
        {
            eBayAPIManagerType manager = StartSellersManager();

            // A query string is required, and the call below without one fails.
            AssertSuccessful(manager.GetSuggestedCategories(SiteCodeType.US, "anvil"));
            Assert.False(manager.GetSuggestedCategories(SiteCodeType.US).IsSuccessful());
        }

        #endregion

        #region Listings

        [Fact]
        public void VerifyingAnItemListsNothingAndRefusesABranchCategory()
        {
            eBayAPIManagerType manager = StartSellersManager();

            // Verifying checks an item without listing it. A leaf category passes, the parent
            // category 11 gets a single error, and the seller list for the last day is still empty
            // afterwards.
            AssertSuccessful(manager.VerifyAddItem(NewItem("Anvil"), SiteCodeType.US));
            MyApiResponseType refused = manager.VerifyAddItem(NewItem("Anvil", categoryID: "11"), SiteCodeType.US);

            Assert.Contains("not a leaf category", Assert.Single(refused.ErrorMessages));
            Assert.Empty(((GetSellerListResponseType)manager.GetSellerList(SiteCodeType.US, DateTime.UtcNow.AddDays(-1)).ApiResponse).ItemArray);
        }

        [Fact]
        public void AddingListsAuctionsAndFixedPriceItemsOncePerUUID()
        {
            eBayAPIManagerType manager = StartSellersManager();
            ItemType auction = NewItem("Anvil");
            ItemType fixedPrice = NewItem("Hammer", ListingTypeCodeType.FixedPriceItem, "112");

            // Sending the same ItemType a second time reuses its UUID, so that AddItem is refused
            // with one error.
            string auctionID = Add(manager, auction);
            MyApiResponseType fixedPriceResult = manager.AddItem(fixedPrice, SiteCodeType.US);
            MyApiResponseType again = manager.AddItem(auction, SiteCodeType.US);

            // A fixed-price item also goes through AddItem, but it comes back as
            // AddFixedPriceItemResponseType with an id of its own.
            string fixedPriceID = Assert.IsType<AddFixedPriceItemResponseType>(fixedPriceResult.ApiResponse).ItemID;
            Assert.NotEqual(auctionID, fixedPriceID);
            Assert.Contains("UUID has already been used", Assert.Single(again.ErrorMessages));
            Assert.Equal(ListingTypeCodeType.FixedPriceItem, Get(manager, fixedPriceID).ListingType);
        }

        [Fact]
        public void GettingAnItemShowsTheListing()
        {
            eBayAPIManagerType manager = StartSellersManager();
            string itemID = Add(manager, NewItem("Anvil"));

            ItemType item = Get(manager, itemID);

            Assert.Equal("Anvil", item.Title);
            Assert.Equal("anvil_seller", item.Seller.UserID);
            Assert.Equal(ListingStatusCodeType.Active, item.SellingStatus.ListingStatus);
            // A Days_7 auction runs seven days from start to end, compared to three decimal
            // places.
            Assert.Equal(7, (item.ListingDetails.EndTime - item.ListingDetails.StartTime).TotalDays, 3);
        }

        [Fact]
        public void RevisingAnItemClearsTheFieldsLeftBlank()
        {
            eBayAPIManagerType manager = StartSellersManager();
            ItemType item = NewItem("Anvil");
            item.SubTitle = "150 lb, cast steel";
            item.ShippingServiceCostOverrideList = new ShippingServiceCostOverrideListType();
            string itemID = Add(manager, item);

            // The revision carries only the id, a new title and the postal code, with null as the
            // third argument. Afterwards the SubTitle and the empty shipping override list set at
            // listing time are gone, so fields left out of the revision are cleared rather than
            // kept.
            MyApiResponseType result = manager.ReviseItem(new ItemType { ItemID = itemID, Title = "Anvil, 150 lb", PostalCode = "95125" }, SiteCodeType.US, null);

            AssertSuccessful(result);
            ItemType revised = Get(manager, itemID);
            Assert.Equal("Anvil, 150 lb", revised.Title);
            Assert.Equal("95125", revised.PostalCode);
            Assert.Null(revised.SubTitle);
            Assert.Null(revised.ShippingServiceCostOverrideList);
        }

        [Fact]
        public void RevisingAFixedPriceItemCanLeaveItsPrice()
        {
            eBayAPIManagerType manager = StartSellersManager();
            string itemID = Add(manager, NewItem("Hammer", ListingTypeCodeType.FixedPriceItem, "112"));
            ItemType revision = NewItem("Hammer", ListingTypeCodeType.FixedPriceItem, "112");
            revision.ItemID = itemID;
            revision.StartPrice.Value = 99;
            revision.Quantity = 5;

            // The revision offers a price of 99 and a quantity of 5, with an empty list and
            // doNotRevisePrice set. It goes through ReviseFixedPriceItem, the price stays at the
            // listed 120, and the quantity becomes 5.
            MyApiResponseType result = manager.ReviseItem(revision, SiteCodeType.US, new List<string>(), doNotRevisePrice: true);

            Assert.IsType<ReviseFixedPriceItemResponseType>(result.ApiResponse);
            AssertSuccessful(result);
            ItemType revised = Get(manager, itemID);
            Assert.Equal(120, revised.StartPrice.Value);
            Assert.Equal(5, revised.Quantity);
        }

        [Fact]
        public void EndingAnItemClosesItOnce()
        {
            eBayAPIManagerType manager = StartSellersManager();
            string itemID = Add(manager, NewItem("Anvil"));

            // The first end succeeds and marks the listing Completed, while the second end fails
            // with a single already-closed error.
            AssertSuccessful(manager.EndItem(itemID, EndReasonCodeType.NotAvailable, SiteCodeType.US));
            MyApiResponseType again = manager.EndItem(itemID, EndReasonCodeType.NotAvailable, SiteCodeType.US);

            Assert.Equal(ListingStatusCodeType.Completed, Get(manager, itemID).SellingStatus.ListingStatus);
            Assert.Contains("already been closed", Assert.Single(again.ErrorMessages));
        }

        [Fact]
        public void RelistingAnEndedItemListsItAgainUnderANewID()
        {
            eBayAPIManagerType manager = StartSellersManager();
            ItemType auction = NewItem("Anvil");
            ItemType fixedPrice = NewItem("Hammer", ListingTypeCodeType.FixedPriceItem, "112");
            string auctionID = Add(manager, auction);
            string fixedPriceID = Add(manager, fixedPrice);
            // Relisting an auction that is still running fails, so both items are ended before
            // they are relisted.
            Assert.False(manager.RelistItem(new ItemType { ItemID = auctionID, UUID = Guid.NewGuid().ToString("N") }, SiteCodeType.US, null, true).IsSuccessful());
            manager.EndItem(auctionID, EndReasonCodeType.NotAvailable, SiteCodeType.US);
            manager.EndItem(fixedPriceID, EndReasonCodeType.NotAvailable, SiteCodeType.US);

            // Each relist sends the id and a new UUID. The auction also gets a new title, and the
            // fixed-price item names its listing type and is answered with
            // RelistFixedPriceItemResponseType.
            MyApiResponseType relistedAuction = manager.RelistItem(new ItemType { ItemID = auctionID, UUID = Guid.NewGuid().ToString("N"), Title = "Anvil, relisted" }, SiteCodeType.US, null, true);
            MyApiResponseType relistedFixedPrice = manager.RelistItem(new ItemType { ItemID = fixedPriceID, UUID = Guid.NewGuid().ToString("N"), ListingType = ListingTypeCodeType.FixedPriceItem, ListingTypeSpecified = true }, SiteCodeType.US, null, true);

            ItemType newAuction = Get(manager, ((RelistItemResponseType)relistedAuction.ApiResponse).ItemID);
            ItemType newFixedPrice = Get(manager, ((RelistFixedPriceItemResponseType)relistedFixedPrice.ApiResponse).ItemID);
            // The new listings keep the old ids as RelistParentID, and the hammer's title, which
            // was not sent, is carried over.
            Assert.Equal(("Anvil, relisted", long.Parse(auctionID), ListingStatusCodeType.Active), (newAuction.Title, newAuction.RelistParentID, newAuction.SellingStatus.ListingStatus));
            Assert.Equal(("Hammer", long.Parse(fixedPriceID)), (newFixedPrice.Title, newFixedPrice.RelistParentID));
        }

        [Fact]
        public void VerifyingARelistingChecksTheEndedItemAndListsNothing()
        {
            eBayAPIManagerType manager = StartSellersManager();
            string itemID = Add(manager, NewItem("Anvil"));
            // Verifying a relist of a running item fails with a has-not-ended message, so the item
            // is ended before the second verification.
            MyApiResponseType running = manager.VerifyRelistItem(new ItemType { ItemID = itemID, UUID = Guid.NewGuid().ToString("N") }, SiteCodeType.US);
            manager.EndItem(itemID, EndReasonCodeType.NotAvailable, SiteCodeType.US);

            MyApiResponseType verified = manager.VerifyRelistItem(new ItemType { ItemID = itemID, UUID = Guid.NewGuid().ToString("N"), Title = "Anvil, relisted" }, SiteCodeType.US);

            Assert.False(running.IsSuccessful());
            Assert.Contains(running.ErrorMessages, message => message.Contains("has not ended"));
            AssertSuccessful(verified);
            // The verification passes and answers with item id 0 because nothing is listed, and
            // the seller list afterwards still holds only the original item.
            Assert.Equal("0", ((VerifyRelistItemResponseType)verified.ApiResponse).ItemID);
            MyApiResponseType sellerList = manager.GetSellerList(SiteCodeType.US, DateTime.UtcNow.AddDays(-1));
            Assert.Equal(new[] { itemID }, ((GetSellerListResponseType)sellerList.ApiResponse).ItemArray.Select(item => item.ItemID));
        }

        [Fact]
        public void AddingToTheDescriptionNeedsARunningListing()
        {
            eBayAPIManagerType manager = StartSellersManager();
            string itemID = Add(manager, NewItem("Anvil"));

            // The added text lands at the end of the description, and once the listing has ended
            // the same call fails.
            AssertSuccessful(manager.AddToItemDescription(itemID, "<p>Ships in a crate.</p>", SiteCodeType.US));
            Assert.EndsWith("<p>Ships in a crate.</p>", ((GetItemResponseType)manager.GetItem(SiteCodeType.US, itemID).ApiResponse).Item.Description);
            manager.EndItem(itemID, EndReasonCodeType.NotAvailable, SiteCodeType.US);
            Assert.False(manager.AddToItemDescription(itemID, "<p>Late note.</p>", SiteCodeType.US).IsSuccessful());
        }

        [Fact]
        public void SellerListHoldsTheSellersItemsStartedInTheRange()
        {
            eBayAPIManagerType manager = StartSellersManager();
            string auctionID = Add(manager, NewItem("Anvil"));
            string fixedPriceID = Add(manager, NewItem("Hammer", ListingTypeCodeType.FixedPriceItem, "112"));

            // The seller list covers items started after the given time. From a day back it holds
            // both new items, compared after sorting, and from a minute ahead it holds none.
            MyApiResponseType result = manager.GetSellerList(SiteCodeType.US, DateTime.UtcNow.AddDays(-1));
            MyApiResponseType later = manager.GetSellerList(SiteCodeType.US, DateTime.UtcNow.AddMinutes(1));

            AssertSuccessful(result);
            Assert.Equal(new[] { auctionID, fixedPriceID }, ((GetSellerListResponseType)result.ApiResponse).ItemArray.Select(item => item.ItemID).OrderBy(itemID => itemID));
            Assert.Empty(((GetSellerListResponseType)later.ApiResponse).ItemArray);
        }

        [Fact]
        public void SellerEventsMoveATooEarlyStartUntilEbayTakesIt()
        {
            eBayAPIManagerType manager = StartSellersManager();
            string auctionID = Add(manager, NewItem("Anvil"));
            string fixedPriceID = Add(manager, NewItem("Hammer", ListingTypeCodeType.FixedPriceItem, "112"));
            // The window ends a minute ahead, so both items fall inside it.
            DateTime modDateTo = DateTime.UtcNow.AddMinutes(1);

            // Three days back, where eBay allows two: the job moves the start halfway to the end.
            MyApiResponseType result = manager.GetSellerEvents(out Collection<string> itemIDs, SiteCodeType.US, modDateTo.AddDays(-3), modDateTo, out DateTime processedUpto);

            Assert.Empty(result.ErrorMessages);
            Assert.Equal(new[] { auctionID, fixedPriceID }, itemIDs);
            // With a three-day window the start moves halfway to the end, to 1.5 days before
            // modDateTo, which is inside the two days allowed; processedUpto then reaches the
            // requested end.
            Assert.Equal(modDateTo, processedUpto);
        }

        [Fact]
        public void MyEbaySellingIsFetchedPageByPage()
        {
            eBayAPIManagerType manager = StartSellersManager();
            Add(manager, NewItem("Anvil"));

            // The second call asks for page 2, and both calls must succeed.
            AssertSuccessful(manager.GetMyeBaySelling(SiteCodeType.US));
            AssertSuccessful(manager.GetMyeBaySelling(SiteCodeType.US, 2));
        }

        [Fact]
        public void AllBiddersAreAskedForOfAListing()
        {
            eBayAPIManagerType manager = StartSellersManager();
            string itemID = Add(manager, NewItem("Anvil"));

            // The test checks only that asking for all bidders of a new auction succeeds.
            AssertSuccessful(manager.GetAllBidders(SiteCodeType.US, itemID));
        }

        #endregion

        #region Failures and tokens

        [Fact]
        public void AnUnknownItemOrAMissingOrBadTokenFailsWithEbaysError()
        {
            // Three failures are made: an unknown item id with the default token, a wrong token,
            // and no token at all.
            MyApiResponseType unknownItem = StartSellersManager().GetItem(SiteCodeType.US, "110999999999");
            MyApiResponseType badToken = StartSellersManager("AgAAAA-wrong").GetItem(SiteCodeType.US, "110999999999");
            MyApiResponseType noToken = StartSellersManager(null).GetItem(SiteCodeType.US, "110999999999");

            Assert.False(unknownItem.IsSuccessful());
            // ProcessApiResponseForErrorCode17 returns true for the unknown-item failure, and a
            // different manager from the one that made the call can check it.
            Assert.True(StartSellersManager().ProcessApiResponseForErrorCode17(unknownItem));
            Assert.Contains("cannot be accessed", Assert.Single(unknownItem.ErrorMessages));
            Assert.False(badToken.IsSuccessful());
            Assert.Contains("Auth token is invalid", Assert.Single(badToken.ErrorMessages));
            Assert.False(noToken.IsSuccessful());
        }

        [Fact]
        public void AnExpiredOAuthTokenIsRefreshedBeforeTheCall()
        {
            // The account's OAuth access token expired a minute ago, and a refresh token is
            // present.
            var sellerAccount = new eBaySellerAccountDO
            {
                eBayUserId = "oauth_seller",
                IsOAuth2Token = true,
                AccessToken = "v^1.1#expired-access-token",
                AccessTokenExpiresAt = DateTime.UtcNow.AddMinutes(-1),
                RefreshToken = "v^1.1#refresh-token"
            };

            MyApiResponseType result = StartManager(sellerAccount).GeteBayOfficialTime(SiteCodeType.US);

            AssertSuccessful(result);
            // Before the call the manager replaces the access token on the account itself, sets
            // IsAccessTokenRefreshed, and moves the expiry to about two hours ahead, checked as
            // 110 to 130 minutes.
            Assert.NotEqual("v^1.1#expired-access-token", sellerAccount.AccessToken);
            Assert.True(sellerAccount.IsAccessTokenRefreshed);
            Assert.InRange(sellerAccount.AccessTokenExpiresAt, DateTime.UtcNow.AddMinutes(110), DateTime.UtcNow.AddMinutes(130));
        }

        #endregion
    }
}
