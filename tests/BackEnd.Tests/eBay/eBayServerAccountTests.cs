/*
 * Drives the message, user, account, catalog, seller-profile, category and result-file calls of
 * eBayAPIManagerType against a server that answers from a fixed data file, so the expected values
 * come from that data. Managers come from the base class: StartSellersManager for the seller's
 * account, and StartManager with another account or with null. Each test checks both the records
 * that come back and the calls that must fail. The collection attribute keeps these tests from
 * running alongside the other eBay tests, which set the same static settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Common;
using Common.eBayRestApiModels;
using eBayAPIManager;
using eBayAPIManager.ebaySvc;
using eBayAPIManager.SellerProfilesManagementService;
using Xunit;

namespace BackEnd.Tests.eBay
{
    /// <summary>
    /// The user, message, account, catalog, business policy, taxonomy and feed jobs of
    /// eBayAPIManagerType, made against the eBay stand-in server on the data file.
    /// </summary>
    [Collection("eBayAPISettings")]
    public class eBayServerAccountTests : eBayServerTestBase
    {
        #region Messages, users and account

        [Fact]
        public void MessageHeadersComeNewestFirstAndDetailsWithTheirText()
        {
            eBayAPIManagerType manager = StartSellersManager();

            // The header call covers one month, and only the messages inside it come back, newest
            // first.
            MyApiResponseType headers = manager.GetMyMessages(SiteCodeType.US, new DateTime(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc), new DateTime(2024, 3, 31, 0, 0, 0, DateTimeKind.Utc));
            MyApiResponseType details = manager.GetMyMessageDetails(SiteCodeType.US, new List<string> { "m-1", "m-3" });
            MyApiResponseType unknown = manager.GetMyMessageDetails(SiteCodeType.US, new List<string> { "m-9" });

            AssertSuccessful(headers);
            MyMessagesMessageType[] headerMessages = ((GetMyMessagesResponseType)headers.ApiResponse).Messages;
            // m-3 is not among the headers for the month, yet the details call returns it by id,
            // after m-1.
            Assert.Equal(new[] { "m-2", "m-1" }, headerMessages.Select(message => message.MessageID));
            // Headers leave Text unset; only the details call fills it.
            Assert.All(headerMessages, message => Assert.Null(message.Text));
            Assert.Equal(new[] { "Is the horn round or flat?", "Your February invoice is ready." }, ((GetMyMessagesResponseType)details.ApiResponse).Messages.Select(message => message.Text));
            // Asking for one unknown id fails the whole call.
            Assert.False(unknown.IsSuccessful());
        }

        [Fact]
        public void AUsersDetailsAreFullForTheUserAndForASellerTheyBoughtFrom()
        {
            eBayAPIManagerType manager = StartManager(null);

            // With the seller's own token, GetUser gives the seller's full record, email and
            // feedback score included.
            UserType me = ((GetUserResponseType)manager.GetUser(SiteCodeType.US, SellerToken, false).ApiResponse).User;
            UserType buyer = ((GetUserResponseType)StartSellersManager().GetBuyerDetails(SiteCodeType.US, "110000000101", "buyer_one").ApiResponse).User;
            // The same buyer looked up through item 110000000103 comes back with the user id but
            // no email; through item 110000000101, email and postal code are filled.
            UserType stranger = ((GetUserResponseType)StartSellersManager().GetBuyerDetails(SiteCodeType.US, "110000000103", "buyer_one").ApiResponse).User;

            Assert.Equal(("anvil_seller", "anvils@example.com", 152), (me.UserID, me.Email, me.FeedbackScore));
            Assert.Equal(("buyer.one@example.com", "62701"), (buyer.Email, buyer.BuyerInfo.ShippingAddress.PostalCode));
            Assert.Equal(("buyer_one", null), (stranger.UserID, stranger.Email));
        }

        [Fact]
        public void PreferencesAndStoreAreTheSellers()
        {
            eBayAPIManagerType manager = StartSellersManager();

            var preferences = (GetUserPreferencesResponseType)manager.GetUserPreferences(SiteCodeType.US).ApiResponse;
            var store = (GetStoreResponseType)manager.GetStore(SiteCodeType.US).ApiResponse;

            Assert.True(preferences.SellerProfilePreferences.SellerProfileOptedIn);
            Assert.True(preferences.OutOfStockControlPreference);
            Assert.Equal("Anvil Works", store.Store.Name);
            Assert.Equal(new[] { "Anvils", "Hammers" }, store.Store.CustomCategories.Select(category => category.Name));
            // A manager on another account gets a failed store call.
            Assert.False(StartManager(new eBaySellerAccountDO { eBayUserId = "buyer_one" }).GetStore(SiteCodeType.US).IsSuccessful());
        }

        [Fact]
        public void SignedAccountStatementHoldsTheDaysOrTheItemsEntries()
        {
            eBayAPIManagerType manager = StartSellersManager();

            // The job moves the start a day on: this asks for 2 to 4 March.
            MyApiResponseType days = manager.GetAccount(SiteCodeType.US, new DateTime(2024, 3, 1), new DateTime(2024, 3, 5), null, 1);
            // With no dates, the item id selects the entries instead.
            MyApiResponseType item = manager.GetAccount(SiteCodeType.US, null, null, "110000000102", 1);

            AssertSuccessful(days);
            // Two entries fall in the range, and their gross amounts are compared as doubles.
            Assert.Equal(new[] { 4.55, 15.6 }, ((GetAccountResponseType)days.ApiResponse).AccountEntries.Select(entry => entry.GrossDetailAmount.Value));
            // The item's entries include the 4.55 also found in the date range.
            Assert.Equal(new[] { 1, 4.55 }, ((GetAccountResponseType)item.ApiResponse).AccountEntries.Select(entry => entry.GrossDetailAmount.Value));
        }

        #endregion

        #region Catalog and business policies

        [Fact]
        public void CatalogCallsTakeKnownProductsCategoriesAndProperties()
        {
            eBayAPIManagerType manager = StartSellersManager();
            // Name-value filters: a brand for the product search, and make and year for the
            // compatibility search.
            var brand = new Collection<NameValuePairType> { new NameValuePairType { Name = "Brand", Value = "Peddinghaus" } };
            var make = new Collection<NameValuePairType> { new NameValuePairType { Name = "Make", Value = "Ford" }, new NameValuePairType { Name = "Year", Value = "2010" } };

            Assert.True(manager.FindProducts(SiteCodeType.US, "anvil", "111", brand).IsSuccessful());
            // Category 999 is not in the data, so the search fails even without filters.
            Assert.False(manager.FindProducts(SiteCodeType.US, "anvil", "999", null).IsSuccessful());
            Assert.True(manager.FindCompatibilitiesBySpecification(SiteCodeType.US, "33559", make).IsSuccessful());
            Assert.True(manager.GetProductDetails(SiteCodeType.US, "5001").IsSuccessful());
            // An unknown product id fails with exactly one error message, and that message names
            // the id.
            Assert.Contains("9999", Assert.Single(manager.GetProductDetails(SiteCodeType.US, "9999").ErrorMessages));
        }

        [Fact]
        public void CompatibilityMetadataIsTheCategorys()
        {
            eBayAPIManagerType manager = StartManager(null);

            // Category 33559 has compatibility metadata, while category 111 has product search
            // names but no compatibility names.
            Assert.True(manager.GetCompatibilitySearchDataVersion(SiteCodeType.US, "33559").IsSuccessful());
            Assert.True(manager.GetCompatibilitySearchNames(SiteCodeType.US, "33559").IsSuccessful());
            Assert.True(manager.GetCompatibilitySearchValuesBulk(SiteCodeType.US, "33559", new[] { "Make", "Model" }).IsSuccessful());
            // Asking for a property name the category lacks fails the bulk call.
            Assert.False(manager.GetCompatibilitySearchValuesBulk(SiteCodeType.US, "33559", new[] { "Colour" }).IsSuccessful());
            Assert.True(manager.GetProductSearchNames(SiteCodeType.US, "111").IsSuccessful());
            Assert.False(manager.GetCompatibilitySearchNames(SiteCodeType.US, "111").IsSuccessful());
        }

        [Fact]
        public void SellerProfilesAreAllOrThoseNamed()
        {
            eBayAPIManagerType manager = StartSellersManager();

            // Without ids every profile comes back, one of each kind; this call uses the
            // eBayMotors site.
            MySellerProfilesManagementServiceResponseType all = manager.GetSellerProfiles(SiteCodeType.eBayMotors);
            var named = (GetSellerProfilesResponse)manager.GetSellerProfiles(SiteCodeType.US, new long[] { 6001, 6003 }).ApiResponse;

            AssertSuccessful(all);
            var profiles = (GetSellerProfilesResponse)all.ApiResponse;
            Assert.Equal(("PayPal", "30 days", "Freight"), (profiles.paymentProfileList.Single().profileName, profiles.returnPolicyProfileList.Single().profileName, profiles.shippingPolicyProfile.Single().profileName));
            // Ids 6001 and 6003 select one payment profile, one shipping profile and no return
            // policy.
            Assert.Equal((1, 0, 1), (named.paymentProfileList.Length, named.returnPolicyProfileList.Length, named.shippingPolicyProfile.Length));
        }

        #endregion

        #region REST

        [Fact]
        public void CategoriesOfASiteComeAsItsTree()
        {
            CategoryTree tree = StartSellersManager().GetCategories(SiteCodeType.US);

            // The US tree has the id "0".
            Assert.Equal("0", tree.CategoryTreeId);
            Assert.Equal(new[] { "Business & Industrial", "Books" }, tree.RootCategoryNode.ChildCategoryTreeNodes.Select(node => node.Category.CategoryName));
            CategoryTreeNode metalworking = tree.RootCategoryNode.ChildCategoryTreeNodes[0].ChildCategoryTreeNodes.Single();
            // The first root child has one child, whose children are categories 111 and 112, and
            // 111 is flagged as a leaf.
            Assert.Equal(new[] { "111", "112" }, metalworking.ChildCategoryTreeNodes.Select(node => node.Category.CategoryId));
            Assert.True(metalworking.ChildCategoryTreeNodes[0].LeafCategoryTreeNode);
        }

        [Fact]
        public void CategorySpecificsAreTheLeafCategorysAspects()
        {
            eBayAPIManagerType manager = StartSellersManager();

            AspectMetadata aspects = manager.GetCategorySpecifics(SiteCodeType.US, "111");

            Assert.Equal(new[] { "Brand", "Weight" }, aspects.Aspects.Select(aspect => aspect.LocalizedAspectName));
            Assert.True(aspects.Aspects[0].AspectConstraint.AspectRequired);
            Assert.Equal(new[] { "Peddinghaus", "Refflinghaus" }, aspects.Aspects[0].AspectValues.Select(value => value.LocalizedValue));
            // For category 11 this call throws rather than returning a failed result.
            Assert.ThrowsAny<Exception>(() => manager.GetCategorySpecifics(SiteCodeType.US, "11"));
        }

        [Fact]
        public void ResultFileIsDownloadedUnderItsName()
        {
            // The task id gives the name of the downloaded file.
            string fileName = StartSellersManager().DownloadResultFile("task-1");

            try
            {
                Assert.EndsWith("task-1-result.csv", fileName);
                // The content is compared exactly, with \n line endings.
                Assert.Equal("sku,status\nanvil-150,SUCCESS\n", File.ReadAllText(fileName));
            }
            finally
            {
                // The file is removed even when an assertion fails.
                File.Delete(fileName);
            }
        }

        #endregion
    }
}
