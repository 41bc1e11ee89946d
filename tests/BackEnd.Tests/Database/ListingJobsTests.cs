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
    /// Listings imported from eBay (SaveListing from an ItemType), their lookups, status changes,
    /// archiving and duplicates, and scheduled listings, on the SQL stand-in.
    /// </summary>
    [Collection("Database")]
    public class ListingJobsTests
    {
        private readonly SQLServerDatabaseManagerType db;

        public ListingJobsTests(DatabaseFixture fixture)
        {
            db = fixture.Db;
        }

        private static NameValueListType NameValue(string name, params string[] values) => new NameValueListType { Name = name, Value = values };

        /// <summary>
        /// An item as GetItem hands it over: an active fixed-price US listing with item specifics,
        /// buyer requirements, a charity and two compatibilities; with variations, two sizes and
        /// their pictures.
        /// </summary>
        internal static ItemType Item(string itemID, string sku, bool withVariations = false)
        {
            var item = new ItemType
            {
                ItemID = itemID, Title = "Title " + itemID, SKU = sku, Description = "<p>Nice</p>",
                Site = SiteCodeType.US, SiteSpecified = true, Country = CountryCodeType.US, CountrySpecified = true, Currency = CurrencyCodeType.USD, CurrencySpecified = true,
                ListingType = ListingTypeCodeType.FixedPriceItem, ListingTypeSpecified = true, ListingDuration = "GTC",
                Quantity = 5, QuantitySpecified = true, PrivateListing = false, PrivateListingSpecified = true,
                StartPrice = new AmountType { Value = 12.5, currencyID = CurrencyCodeType.USD },
                PrimaryCategory = new CategoryType { CategoryID = "1234" }, Seller = new UserType { UserID = "i14seller" },
                SellingStatus = new SellingStatusType { QuantitySold = 1, QuantitySoldSpecified = true, ListingStatus = ListingStatusCodeType.Active, ListingStatusSpecified = true },
                ListingDetails = new ListingDetailsType { StartTime = DateTime.UtcNow.AddDays(-2), StartTimeSpecified = true, EndTime = DateTime.UtcNow.AddDays(28), EndTimeSpecified = true },
                ItemSpecifics = new[] { NameValue("Brand", "Acme"), NameValue("Color", "Red", "Blue") },
                BuyerRequirementDetails = new BuyerRequirementDetailsType { ShipToRegistrationCountry = true, ShipToRegistrationCountrySpecified = true, MaximumItemRequirements = new MaximumItemRequirementsType { MaximumItemCount = 3, MaximumItemCountSpecified = true } },
                Charity = new CharityType { CharityID = "77", CharityName = "Kids", CharityListing = true, CharityListingSpecified = true, DonationPercent = 10, DonationPercentSpecified = true },
                PictureDetails = new PictureDetailsType { PictureURL = new[] { "http://i.example/" + itemID + "a.jpg", "http://i.example/" + itemID + "b.jpg" } },
                ItemCompatibilityList = new ItemCompatibilityListType { Compatibility = new[] {
                    new ItemCompatibilityType { NameValueList = new[] { NameValue("Make", "Ford"), NameValue("Year", "2010") } },
                    new ItemCompatibilityType { NameValueList = new[] { NameValue("Make", "Audi"), NameValue("Year", "2012") } } } },
                ItemCompatibilityCount = 2, ItemCompatibilityCountSpecified = true,
            };
            if (withVariations)
            {
                item.Variations = new VariationsType
                {
                    VariationSpecificsSet = new[] { NameValue("Size", "S", "M") },
                    Variation = new[] {
                        new VariationType { SKU = sku + "-S", Quantity = 2, QuantitySpecified = true, StartPrice = new AmountType { Value = 10 }, VariationSpecifics = new[] { NameValue("Size", "S") } },
                        new VariationType { SKU = sku + "-M", Quantity = 3, QuantitySpecified = true, StartPrice = new AmountType { Value = 11 }, VariationSpecifics = new[] { NameValue("Size", "M") } } },
                    Pictures = new[] { new PicturesType { VariationSpecificName = "Size", VariationSpecificPictureSet = new[] {
                        new VariationSpecificPictureSetType { VariationSpecificValue = "S", PictureURL = new[] { "http://i.example/" + itemID + "s.jpg" } },
                        new VariationSpecificPictureSetType { VariationSpecificValue = "M", PictureURL = new[] { "http://i.example/" + itemID + "m1.jpg", "http://i.example/" + itemID + "m2.jpg" } } } } },
                };
            }
            return item;
        }

        /// <summary>
        /// A product row as the desktop program keeps it (no file of the back end saves one).
        /// </summary>
        internal static long Product(SQLServerDatabaseManagerType db, string sku)
        {
            Sql(db, "INSERT INTO Products (Title, SKU) VALUES (@p1, @p2)", "Product " + sku, sku);
            return Convert.ToInt64(db.ExecuteSelectSQLWithParameterValues("SELECT ProductID FROM Products WHERE SKU = @p1", new List<object> { sku }).Rows[0][0]);
        }

        /// <summary>
        /// Imports the item for a new product and returns the listing's row.
        /// </summary>
        private DataRow Import(ItemType item, long? productID = null)
        {
            var result = db.SaveListing(item, null, DateTime.UtcNow, productID ?? Product(db, item.SKU));
            Assert.True(((MySqlResponseType)result[0]).IsSuccessful());
            return db.GetListingByeBayItemID(item.ItemID).Rows[0];
        }

        /// <summary>
        /// Runs a statement of the test's own, its values as @p1, @p2...
        /// </summary>
        internal static void Sql(SQLServerDatabaseManagerType db, string sql, params object[] values)
        {
            var parameters = db.GetDbParameters(values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                parameters[i].Value = values[i];
            }
            db.ExecuteSQL(sql, parameters);
        }

        private static long Id(DataRow listing) => Convert.ToInt64(listing["ListingID"]);

        private DataRow Reload(DataRow listing) => db.GetListingByeBayItemID((string)listing["eBayItemID"]).Rows[0];

        [Fact]
        public void AnImportedListingIsSavedWithItsRequirementsSpecificsVariationsPicturesAndCompatibilities()
        {
            DataRow listing = Import(Item("14101", "I14-IMP", withVariations: true));
            long id = Id(listing);

            Assert.Equal("Title 14101", listing["Title"]);
            Assert.Equal(4, Convert.ToInt32(listing["QuantityAvailable"]));
            Assert.Equal("77", listing["CharityID"]);
            Assert.Single(db.ExecuteSelectSQLWithParameterValues("SELECT * FROM ListingBRD WHERE ListingID = @p1 AND ShipToRegistrationCountry = 'true'", new List<object> { id }).Rows);
            Assert.Equal(new[] { "Brand=Acme", "Color=Blue", "Color=Red", "Size=M", "Size=S" },
                db.GetListingItemSpecifics(id).Rows.Cast<DataRow>().Select(r => r["Name"] + "=" + r["Value"]).OrderBy(s => s));
            Assert.Equal(new[] { "I14-IMP-S", "I14-IMP-M" }, db.GetListingVariations(id).Rows.Cast<DataRow>().Select(r => (string)r["SKU"]));
            Assert.Equal(3, db.GetListingVariationPictures(id).Rows.Count);
            Assert.Equal(2, db.GetListingCompatibilitiesByListingID(id).Rows.Count);
            Assert.True(db.IsVariationsListing(id));
            Assert.Equal(5, BLManagerXXX.GetQuantityListedForallVariations(id, db));

            // A refresh of the same item updates the rows in place.
            var again = Item("14101", "I14-IMP", withVariations: true);
            again.SellingStatus.QuantitySold = 3;
            DataRow refreshed = Import(again, Convert.ToInt64(listing["ProductID"]));
            Assert.Equal(id, Id(refreshed));
            Assert.Equal(2, Convert.ToInt32(refreshed["QuantityAvailable"]));
            Assert.Equal(2, db.GetListingVariations(id).Rows.Count);
            Assert.Equal(3, db.GetListingVariationPictures(id).Rows.Count);
            Assert.Equal(5, db.GetListingItemSpecifics(id).Rows.Count);
        }

        [Fact]
        public void TheImportSkipsANullItemAndCompatibilitiesThatDoNotMatchTheirCount()
        {
            object[] result = db.SaveListing(null, null, DateTime.UtcNow, null);
            Assert.True(((MySqlResponseType)result[0]).IsSuccessful());
            Assert.Equal(0, result[1]);

            var item = Item("14102", "I14-CNT");
            item.ItemCompatibilityCount = 3;
            Assert.Equal(0, db.GetListingCompatibilitiesByListingID(Id(Import(item))).Rows.Count);
        }

        [Fact]
        public void TheProductPicturesOfImportedItemsAreSavedForTheProduct()
        {
            var items = new[] { Item("14103", "I14-PIC1"), Item("14104", "I14-PIC2") };
            var pictures = ProductPicturesBuilderType.CreateProductPictureDOs(items);
            long productID = Product(db, "I14-PIC1");
            var productPictures = pictures["14103"];
            productPictures.ProductID = productID;
            productPictures.PictureIDs = productPictures.UploadedPaths
                .Select(url => Convert.ToInt64(db.InsertPictureAsync(new global::DataObject.PictureDOType { UploadedPath = url, PictureTitle = "t" }, 0, db)[0])).ToArray();

            db.InsertPicturesForProduct(productPictures);

            Assert.Equal(2, pictures.Count);
            Assert.Equal(new[] { "http://i.example/14103a.jpg", "http://i.example/14103b.jpg" },
                db.GetAllPicturesForProduct(productID).Rows.Cast<DataRow>().Select(r => (string)r["UploadedPath"]));
            Assert.Throws<ArgumentException>(() => ProductPicturesBuilderType.CreateProductPictureDOs(new[] { items[0], items[0] }));
        }

        [Fact]
        public void ListingsAreFoundByIdsUuidSkusAndStatus()
        {
            long productID = Product(db, "I14-LK");
            DataRow active = Import(Item("14111", "I14-LK", withVariations: true), productID);
            var endedItem = Item("14112", "I14-LK");
            endedItem.SellingStatus.ListingStatus = ListingStatusCodeType.Completed;
            DataRow ended = Import(endedItem, productID);
            DataRow baseCopy = Import(Item("14113", "I14-LK-B"));
            Sql(db, "UPDATE Listing SET BaseListingID = @p1 WHERE ListingID = @p2", Id(active), Id(baseCopy));
            DataRow otherBase = Import(Item("14114", "I14-LK-B2"));
            Sql(db, "UPDATE Listing SET BaseListingID = @p1 WHERE ListingID = @p2", Id(ended), Id(otherBase));

            Assert.Equal("14111", db.GetListingByListingId(Id(active), null, true).Rows[0]["eBayItemID"]);
            Assert.Equal(Id(baseCopy), Id(db.GetListingByBaseListingID(Id(active)).Rows[0]));
            Assert.Equal(2, db.GetListingByBaseListingIDsIn(new List<long> { Id(active), Id(ended) }).Rows.Count);
            Assert.Contains(Id(active), db.GetListingIdsThatHaveBeenModified());
            Assert.Equal("14111", db.GetListingByUUID((string)active["UUID"]).Rows[0]["eBayItemID"]);
            Assert.Null(db.GetListingByUUID(" "));
            Assert.Equal(32, BLManagerXXX.GetUnusedUUID(db).Length);
            Assert.Equal(2, db.FindAllListingsByProductSKU("I14-LK").Rows.Count);
            Assert.Equal("14111", db.FindAllActiveListingsBySKU("I14-LK").Rows[0]["eBayItemID"]);
            Assert.Equal("14112", db.GetLatestEndedNotArchivedListingBySKU("I14-LK").Rows[0]["eBayItemID"]);
            Assert.Equal("14111", db.FindAllActiveListingsByVariationSKU("I14-LK-M").Rows[0]["eBayItemID"]);
            Assert.Single(db.FindAllActiveListingsByeBayItemID("14111").Rows);
            Assert.Single(db.GetAllActiveFixedPriceNonVariationUSListingsForSku("I14-LK", out DataTable variations).Rows);
            Assert.Empty(variations.Rows);
            Assert.Single(db.GetAllFixedPriceVariationUSListingsForSku("I14-LK-S").Rows);
            Assert.True(db.IsItemInDb("14112"));
            Assert.False(db.IsItemInDb("14119"));
        }

        [Fact]
        public void StatusChangesEndFlagRelistArchiveAndDeleteListings()
        {
            var firstItem = Item("14121", "I14-ST1");
            firstItem.Location = "I14 shed";
            DataRow first = Import(firstItem);
            DataRow second = Import(Item("14122", "I14-ST2"));
            var unsold = Item("14123", "I14-ST3");
            unsold.SellingStatus.QuantitySold = 0;
            DataRow third = Import(unsold);
            db.UpdateListingFlaggedStatus(Id(first), true);
            Assert.Contains(Id(first), db.GetActiveListingsFlagged().Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["ListingID"])));
            db.UpdateListingFlaggedStatus("14121", false);
            Assert.Equal(false, Reload(first)["IsFlagged"]);

            Sql(db, "UPDATE Listing SET EndTime = @p1 WHERE ListingID = @p2", DateTime.UtcNow.AddDays(-1), Id(second));
            Sql(db, "INSERT INTO eBaySellerAccounts (UserID, eBayAuthToken, Site) VALUES (@p1, 't', 'US')", "i14seller");

            Assert.Contains("14122", db.GetAllListingsThatAreEndedButHaveActiveStatus().Rows.Cast<DataRow>().Select(r => r["eBayItemID"]));
            db.MarkItemAsEnded("14121", DateTime.UtcNow);
            db.MarkItemAsEnded("14123", DateTime.UtcNow);
            db.MarkAsSoldOffeBay(new List<long> { Id(first), Id(second), Id(third) });
            Assert.Equal("Ended", Reload(first)["ListingStatus"]);
            Assert.Equal(new object[] { false, false, true }, new[] { first, second, third }.Select(l => Reload(l)["MarkedAsSoldOffeBay"]));

            db.UpdateListingRelistFromItemID("14122", "14121");
            db.SetAutoListedIDForListing(Id(first), Id(second));
            db.SetAutoListedIDForListing(Id(first), Id(third));
            Assert.Equal("14121", Reload(second)["RelistFromeBayItemID"]);
            Assert.Equal(Id(second), Convert.ToInt64(Reload(first)["AutoListedID"]));

            // Archiving leaves active listings alone.
            db.UpdateArchivedStatusForListings(new List<long> { Id(first), Id(second) }, true);
            Assert.Equal(new object[] { true, false }, new[] { first, second }.Select(l => Reload(l)["IsArchived"]));

            db.UpdateListingsLocationID(new global::DataObject.StorageLocationDO { LocationID = 9, Country = "US", Location = "I14 shed" });
            Assert.Equal(9L, Convert.ToInt64(Reload(first)["StorageLocationID"]));

            db.DeleteAllListingRelatedDataForItemID(Id(third), "14123");
            Assert.Empty(db.GetListingByeBayItemID("14123").Rows);
        }

        [Fact]
        public void ListingsAreArchivedAndDuplicatesFoundByTitleAndSku()
        {
            var items = new[] { Item("14131", "I14-DUP"), Item("14132", "I14-DUP"), Item("14133", "I14-DUP2") };
            for (int i = 0; i < items.Length; i++)
            {
                items[i].Title = "I14 duplicate";
                items[i].SellingStatus.ListingStatus = i < 2 ? ListingStatusCodeType.Ended : ListingStatusCodeType.Active;
                items[i].ListingDetails.EndTime = DateTime.UtcNow.AddDays(10 * i - 10);
            }
            long productID = Product(db, "I14-DUP");
            long[] ids = { Id(Import(items[0], productID)), Id(Import(items[1], productID)), Id(Import(items[2])) };

            Assert.Equal(3, db.GetAllListingsWithRepeatingTitle().Rows.Cast<DataRow>().Count(r => ((string)r["eBayItemID"]).StartsWith("1413")));
            Assert.Equal(2, db.GetAllListingsRepeatingSKU().Rows.Cast<DataRow>().Count(r => ((string)r["eBayItemID"]).StartsWith("1413")));
            Assert.Equal(2, db.GetAllListingsRepeatingTitleAndSKU().Rows.Cast<DataRow>().Count(r => ((string)r["eBayItemID"]).StartsWith("1413")));
            Assert.Equal(new[] { ids[0] }, db.FindAllListingIDsThatWillBeArchivedBasedOnMatchingTitleAndSKU("I14 duplicate", "I14-DUP"));
            Assert.Equal(new[] { ids[0] }, db.ArchiveAllListingsMatchingSKU("I14-DUP"));
            Assert.Equal(new[] { ids[0], ids[1] }, db.ArchiveAllListingsMatchingTitle("I14 duplicate").OrderBy(id => id));
            Assert.Equal(true, db.GetListingByeBayItemID("14132").Rows[0]["IsArchived"]);
        }

        [Fact]
        public void ScheduledListingsAreDueInScheduleOrder()
        {
            var due = Item("WL-14141", "I14-SCH");
            due.SellingStatus = null;
            due.ScheduleTime = DateTime.UtcNow.AddMinutes(-1);
            due.ScheduleTimeSpecified = true;
            var later = Item("WL-14142", "I14-SCH");
            later.SellingStatus = null;
            later.ScheduleTime = DateTime.UtcNow.AddDays(2);
            later.ScheduleTimeSpecified = true;
            long productID = Product(db, "I14-SCH");
            int scheduledBefore = db.GetCountOfWLScheduledListings();
            DataRow dueListing = Import(due, productID);
            Import(later, productID);

            Assert.Contains("WL-14141", db.GetAllWLUnprocessedScheduledListingsEligibleForSubmission().Rows.Cast<DataRow>().Select(r => r["eBayItemID"]));
            Assert.DoesNotContain("WL-14141", db.GetNextAvailableWLUnprocessedScheduledListings().Rows.Cast<DataRow>().Select(r => r["eBayItemID"]));
            Assert.Contains("WL-14142", db.GetNextAvailableWLUnprocessedScheduledListings().Rows.Cast<DataRow>().Select(r => r["eBayItemID"]));
            Assert.Equal(scheduledBefore + 2, db.GetCountOfWLScheduledListings());
            Assert.Equal(10, db.GetQtyScheduled(productID));
            Assert.True(db.UpdateWLSchedulingErrorForListing(Id(dueListing), "No token"));
            Assert.Equal("No token", Reload(dueListing)["WLSchedulingError"]);
            Assert.Contains(SiteCodeType.US, db.GetSitesInUseByExistingListings());
        }
    }
}
