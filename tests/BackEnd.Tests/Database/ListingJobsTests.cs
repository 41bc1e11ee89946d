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
        /// <summary>
        /// The fixture's single manager; every test in the collection uses it, so rows written by
        /// one test are still there for the next.
        /// </summary>
        private readonly SQLServerDatabaseManagerType db;

        public ListingJobsTests(DatabaseFixture fixture)
        {
            db = fixture.Db;
        }

        /// <summary>
        /// Builds an eBay name-value list. Several values give one name several entries, so Color
        /// with Red and Blue is expected to be stored as two item-specific rows.
        /// </summary>
        private static NameValueListType NV(string name, params string[] values) => new NameValueListType { Name = name, Value = values };

        /// <summary>
        /// An item as GetItem hands it over: an active fixed-price US listing with item specifics,
        /// buyer requirements, a charity, two pictures and two compatibilities; with variations,
        /// two sizes and their pictures.
        /// </summary>
        internal static ItemType Item(string itemID, string sku, bool withVariations = false)
        {
            // With Quantity 5 and QuantitySold 1 the import is expected to store QuantityAvailable
            // 4 (5 − 1). The two compatibilities match ItemCompatibilityCount 2, and the count
            // test below shows that the import checks that match.
            var item = new ItemType
            {
                ItemID = itemID, Title = "Title " + itemID, SKU = sku, Site = SiteCodeType.US, SiteSpecified = true, Country = CountryCodeType.US, CountrySpecified = true,
                ListingType = ListingTypeCodeType.FixedPriceItem, ListingTypeSpecified = true, Quantity = 5, QuantitySpecified = true,
                StartPrice = new AmountType { Value = 12.5 }, PrimaryCategory = new CategoryType { CategoryID = "1234" }, Seller = new UserType { UserID = "acme_seller" },
                SellingStatus = new SellingStatusType { QuantitySold = 1, QuantitySoldSpecified = true, ListingStatus = ListingStatusCodeType.Active, ListingStatusSpecified = true },
                ListingDetails = new ListingDetailsType { StartTime = DateTime.UtcNow.AddDays(-2), StartTimeSpecified = true, EndTime = DateTime.UtcNow.AddDays(28), EndTimeSpecified = true },
                ItemSpecifics = new[] { NV("Brand", "Acme"), NV("Color", "Red", "Blue") },
                BuyerRequirementDetails = new BuyerRequirementDetailsType { ShipToRegistrationCountry = true, ShipToRegistrationCountrySpecified = true },
                Charity = new CharityType { CharityID = "77", CharityListing = true, CharityListingSpecified = true },
                PictureDetails = new PictureDetailsType { PictureURL = new[] { "http://i.example/" + itemID + "a.jpg", "http://i.example/" + itemID + "b.jpg" } },
                ItemCompatibilityList = new ItemCompatibilityListType { Compatibility = new[] {
                    new ItemCompatibilityType { NameValueList = new[] { NV("Make", "Ford"), NV("Year", "2010") } },
                    new ItemCompatibilityType { NameValueList = new[] { NV("Make", "Audi") } } } },
                ItemCompatibilityCount = 2, ItemCompatibilityCountSpecified = true,
            };
            if (withVariations)
            {
                // Each variation's SKU is the base SKU plus the size, for example LAMP-IMP-S.
                // Quantities 2 and 3 add up to the 5 that GetQuantityListedForallVariations is
                // expected to return.
                VariationType Variation(string size, int quantity) => new VariationType { SKU = sku + "-" + size, Quantity = quantity, QuantitySpecified = true, StartPrice = new AmountType { Value = 10 }, VariationSpecifics = new[] { NV("Size", size) } };
                // Size S has one picture and M has two, which gives the three variation-picture
                // rows that the import test counts.
                item.Variations = new VariationsType
                {
                    VariationSpecificsSet = new[] { NV("Size", "S", "M") }, Variation = new[] { Variation("S", 2), Variation("M", 3) },
                    Pictures = new[] { new PicturesType { VariationSpecificPictureSet = new[] {
                        new VariationSpecificPictureSetType { VariationSpecificValue = "S", PictureURL = new[] { "http://i.example/" + itemID + "s.jpg" } },
                        new VariationSpecificPictureSetType { VariationSpecificValue = "M", PictureURL = new[] { "http://i.example/" + itemID + "m1.jpg", "http://i.example/" + itemID + "m2.jpg" } } } } },
                };
            }
            return item;
        }

        /// <summary>
        /// Runs a statement of the test's own, its values as @p1, @p2...
        /// </summary>
        internal static void Sql(SQLServerDatabaseManagerType db, string sql, params object[] values)
        {
            // One parameter is made per value, and the statement names them @p1, @p2 and so on, in
            // the order the values are passed.
            var parameters = db.GetDbParameters(values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                parameters[i].Value = values[i];
            }
            db.ExecuteSQL(sql, parameters);
        }

        /// <summary>
        /// A product row as the desktop program keeps it.
        /// </summary>
        internal static long Product(SQLServerDatabaseManagerType db, string sku, string bin = null)
        {
            // A null bin is sent as DBNull.Value because ADO.NET does not send a null parameter
            // Value as SQL NULL. The cast to object lets ?? combine a string with DBNull.
            Sql(db, "INSERT INTO Products (Title, SKU, SubTitle, StorageLocationBin) VALUES ('Lamp', @p1, 'sub', @p2)", sku, (object)bin ?? DBNull.Value);
            // Reads the new ID back by SKU and takes the first row, so a caller must use a SKU
            // that no earlier row in the shared database has.
            return Convert.ToInt64(db.ExecuteSelectSQLWithParameterValues("SELECT ProductID FROM Products WHERE SKU = @p1", new List<object> { sku }).Rows[0][0]);
        }

        /// <summary>
        /// Imports the item (for a new product unless one is given) and returns its listing row.
        /// </summary>
        internal static DataRow Import(SQLServerDatabaseManagerType db, ItemType item, long? productID = null)
        {
            // When no product ID is given, a new product row is inserted first from the item's
            // SKU. Element 0 of SaveListing's result is the response that is checked.
            var result = db.SaveListing(item, null, DateTime.UtcNow, productID ?? Product(db, item.SKU));
            Assert.True(((MySqlResponseType)result[0]).IsSuccessful());
            // Returns the first listing row for the item ID; after a refresh of the same item this
            // is the same row, updated.
            return db.GetListingByeBayItemID(item.ItemID).Rows[0];
        }

        private DataRow Import(ItemType item, long? productID = null) => Import(db, item, productID);

        private static long Id(DataRow listing) => Convert.ToInt64(listing["ListingID"]);

        /// <summary>
        /// Queries the column again by the listing's eBay item ID, so the value shows changes made
        /// after the DataRow was read.
        /// </summary>
        private object Field(DataRow listing, string column) => db.GetListingByeBayItemID((string)listing["eBayItemID"]).Rows[0][column];

        /// <summary>
        /// Yields the column's values as objects in row order, for comparing with expected arrays.
        /// </summary>
        private static IEnumerable<object> Column(DataTable table, string column) => table.Rows.Cast<DataRow>().Select(r => r[column]);

        [Fact]
        public void AnImportedListingIsSavedWithItsRequirementsSpecificsVariationsPicturesAndCompatibilities()
        {
            // Adds an ISBN specific, which the import is expected to store without hyphens, as
            // 9781402894626.
            ItemType WithIsbn(ItemType item)
            {
                item.ItemSpecifics = item.ItemSpecifics.Concat(new[] { NV("ISBN", "978-1-4028-9462-6") }).ToArray();
                return item;
            }
            DataRow listing = Import(WithIsbn(Item("14101", "LAMP-IMP", withVariations: true)));
            long id = Id(listing);

            // QuantityAvailable is 4, Quantity 5 less QuantitySold 1. CharityID 77 comes from the
            // item's Charity.
            Assert.Equal(new object[] { "Title 14101", 4, "77" }, new[] { listing["Title"], listing["QuantityAvailable"], listing["CharityID"] });
            Assert.Single(db.ExecuteSelectSQLWithParameterValues("SELECT * FROM ListingBRD WHERE ListingID = @p1 AND ShipToRegistrationCountry = 'true'", new List<object> { id }).Rows);
            // There are six specifics: Brand, two Color values and ISBN from the item, plus Size S
            // and M from the variation set. They are sorted so the check does not depend on row
            // order.
            Assert.Equal(new[] { "Brand=Acme", "Color=Blue", "Color=Red", "ISBN=9781402894626", "Size=M", "Size=S" },
                db.GetListingItemSpecifics(id).Rows.Cast<DataRow>().Select(r => r["Name"] + "=" + r["Value"]).OrderBy(s => s));
            Assert.Equal(new object[] { "LAMP-IMP-S", "LAMP-IMP-M" }, Column(db.GetListingVariations(id), "SKU"));
            Assert.Equal(3, db.GetListingVariationPictures(id).Rows.Count);
            Assert.Equal(2, db.GetListingCompatibilitiesByListingID(id).Rows.Count);
            Assert.True(db.IsVariationsListing(id));
            Assert.Equal(5, BLManagerXXX.GetQuantityListedForallVariations(id, db));

            // A refresh of the same item updates the rows in place.
            var again = WithIsbn(Item("14101", "LAMP-IMP", withVariations: true));
            // Three sold is expected to bring QuantityAvailable to 2 (5 − 3) while the ListingID
            // stays the same.
            again.SellingStatus.QuantitySold = 3;
            again.ItemCompatibilityList.Compatibility[1].CompatibilityNotes = "All trims";
            again.Variations.Variation[0].VariationProductListingDetails = new VariationProductListingDetailsType { NameValueList = new[] { NV("MPN", "LP-100S") } };
            // Passing the listing's own product keeps Import from inserting another product row
            // with the same SKU.
            DataRow refreshed = Import(again, Convert.ToInt64(listing["ProductID"]));
            Assert.Equal(new object[] { id, 2 }, new[] { refreshed["ListingID"], refreshed["QuantityAvailable"] });
            // Variations, variation pictures and specifics stay at 2, 3 and 6, so the refresh did
            // not add copies of child rows.
            Assert.Equal(new[] { 2, 3, 6 }, new[] { db.GetListingVariations(id).Rows.Count, db.GetListingVariationPictures(id).Rows.Count, db.GetListingItemSpecifics(id).Rows.Count });
            // New notes on a kept compatibility, and a variation's MPN without discount prices.
            Assert.Equal(new object[] { DBNull.Value, "All trims" }, Column(db.GetListingCompatibilitiesByListingID(id), "CompatibilityNotes").OrderBy(n => n as string));
            // Only variation S was given product listing details, and its MPN is stored on that
            // variation row.
            Assert.Equal("LP-100S", db.GetListingVariations(id).Rows.Cast<DataRow>().Single(r => (string)r["SKU"] == "LAMP-IMP-S")["MPN"]);
        }

        [Fact]
        public void AnItemWithoutAProductIsImportedWithANewProductAndItsCharity()
        {
            ItemType item = Item("14120", "LAMP-NEW");
            item.Description = "Brass lamp";
            // Passing null as the product ID makes SaveListing create the product itself, which is
            // then expected to have TrackInventory false and the item's description in
            // ProductsDescription.
            Assert.True(((MySqlResponseType)db.SaveListing(item, null, DateTime.UtcNow, null)[0]).IsSuccessful());

            DataRow listing = db.FindAllListingsBySKU("LAMP-NEW").Rows.Cast<DataRow>().Single();
            DataRow product = db.GetProductById(Convert.ToInt64(listing["ProductID"])).Rows[0];
            Assert.Equal(new object[] { "Title 14120", "LAMP-NEW", false }, new[] { product["Title"], product["SKU"], product["TrackInventory"] });
            Assert.Equal("Brass lamp", db.ExecuteSelectSQLWithParameterValues("SELECT Description FROM ProductsDescription WHERE ProductID = @p1", new List<object> { product["ProductID"] }).Rows[0][0]);
            // Every test item carries charity 77, and this count covers the whole shared database,
            // so the profile is expected to be stored once however many imports name it.
            Assert.Equal(1, db.ExecuteCountSQL("SELECT COUNT(*) FROM CharityProfiles WHERE CharityID = '77'"));
        }

        [Fact]
        public void TheImportSkipsANullItemAndCompatibilitiesThatDoNotMatchTheirCountAndSavesARepeatedOneOnce()
        {
            // A null item still gives a successful response, with 0 as the second element.
            object[] result = db.SaveListing(null, null, DateTime.UtcNow, null);
            Assert.True(((MySqlResponseType)result[0]).IsSuccessful());
            Assert.Equal(0, result[1]);

            var item = Item("14102", "LAMP-CNT");
            // The count says 3 while the list holds 2, so no compatibility rows are expected to be
            // saved.
            item.ItemCompatibilityCount = 3;
            Assert.Empty(db.GetListingCompatibilitiesByListingID(Id(Import(item))).Rows);

            var repeated = Item("14105", "LAMP-TWICE");
            // Appending the first compatibility again gives three entries, matching the count of
            // 3. Only two are distinct, and each is expected to be stored once.
            repeated.ItemCompatibilityList.Compatibility = repeated.ItemCompatibilityList.Compatibility.Concat(new[] { repeated.ItemCompatibilityList.Compatibility[0] }).ToArray();
            repeated.ItemCompatibilityCount = 3;
            Assert.Equal(2, db.GetListingCompatibilitiesByListingID(Id(Import(repeated))).Rows.Count);
        }

        [Fact]
        public void TheProductPicturesOfImportedItemsAreSavedForTheProduct()
        {
            var items = new[] { Item("14103", "LAMP-PIC1"), Item("14104", "LAMP-PIC2") };
            // The result is indexed by item ID, and only the entry for 14103 is saved here.
            var pictures = ProductPicturesBuilderType.CreateProductPictureDOs(items);
            var productPictures = pictures["14103"];
            productPictures.ProductID = Product(db, "LAMP-PIC1");
            // Each uploaded path is first inserted as a picture. Element 0 of InsertPictureAsync's
            // result is taken as the new picture ID, so PictureIDs follow the order of
            // UploadedPaths.
            productPictures.PictureIDs = productPictures.UploadedPaths
                .Select(url => Convert.ToInt64(db.InsertPictureAsync(new global::DataObject.PictureDOType { UploadedPath = url, PictureTitle = "t" }, 0, db)[0])).ToArray();

            db.InsertPicturesForProduct(productPictures);

            // The product's pictures are expected back with the same paths in the same order.
            Assert.Equal(productPictures.UploadedPaths, Column(db.GetAllPicturesForProduct(productPictures.ProductID), "UploadedPath"));
            // Passing the same item twice makes the builder throw ArgumentException.
            Assert.Throws<ArgumentException>(() => ProductPicturesBuilderType.CreateProductPictureDOs(new[] { items[0], items[0] }));
        }

        [Fact]
        public void ListingsAreFoundByIdsUuidSkusAndStatus()
        {
            long productID = Product(db, "LAMP-LK");
            // This listing is active, has variations and has best offer on. The second listing on
            // the same product is Completed.
            var activeItem = Item("14111", "LAMP-LK", withVariations: true);
            activeItem.BestOfferDetails = new BestOfferDetailsType { BestOfferEnabled = true };
            DataRow active = Import(activeItem, productID);
            var endedItem = Item("14112", "LAMP-LK");
            endedItem.SellingStatus.ListingStatus = ListingStatusCodeType.Completed;
            DataRow ended = Import(endedItem, productID);
            // Two more imports, each with its own SKU and so its own product, become children of
            // the active and the ended listing through BaseListingID.
            foreach (var (itemID, baseListing) in new[] { ("14113", active), ("14114", ended) })
            {
                Sql(db, "UPDATE Listing SET BaseListingID = @p1 WHERE ListingID = @p2", Id(baseListing), Id(Import(Item(itemID, "LAMP-LK" + itemID))));
            }

            Assert.Equal("14111", db.GetListingByListingId(Id(active), null, true).Rows[0]["eBayItemID"]);
            Assert.Equal("14113", db.GetListingByBaseListingID(Id(active)).Rows[0]["eBayItemID"]);
            Assert.Equal(2, db.GetListingByBaseListingIDsIn(new List<long> { Id(active), Id(ended) }).Rows.Count);
            Assert.Contains(Id(active), db.GetListingIdsThatHaveBeenModified());
            Assert.Equal("14111", db.GetListingByUUID((string)active["UUID"]).Rows[0]["eBayItemID"]);
            // A blank UUID gives null rather than an empty table.
            Assert.Null(db.GetListingByUUID(" "));
            // Only the two listings on product LAMP-LK are expected. The child listings have SKUs
            // such as LAMP-LK14113, each on a product of its own.
            Assert.Equal(2, db.FindAllListingsByProductSKU("LAMP-LK").Rows.Count);
            Assert.Equal(new object[] { "14111" }, Column(db.FindAllActiveListingsBySKU("LAMP-LK"), "eBayItemID"));
            // The Completed listing counts as ended and not archived.
            Assert.Equal("14112", db.GetLatestEndedNotArchivedListingBySKU("LAMP-LK").Rows[0]["eBayItemID"]);
            // The variation SKU LAMP-LK-M finds the active listing that holds it.
            Assert.Equal("14111", db.FindAllActiveListingsByVariationSKU("LAMP-LK-M").Rows[0]["eBayItemID"]);
            Assert.Single(db.GetAllActiveFixedPriceNonVariationUSListingsForSku("LAMP-LK", out DataTable variations).Rows);
            Assert.Empty(variations.Rows);
            Assert.True(db.IsItemInDb("14112") && !db.IsItemInDb("14119"));
            // The returned where clause is combined with a LIKE on this test's item IDs so
            // listings from other tests are left out. Only 14111 has best offer enabled.
            string withBestOffer = BaseSQLServerDatabaseManagerType.GetCountOfListingsWithBestOfferWhereClause(null);
            Assert.Equal(new object[] { "14111" }, Column(db.ExecuteSelectSQL("SELECT l.eBayItemID FROM Listing l WHERE " + withBestOffer + " AND l.eBayItemID LIKE '1411%'"), "eBayItemID"));
        }

        [Fact]
        public void StatusChangesEndFlagRelistArchiveLocateAndDeleteListings()
        {
            var items = new[] { Item("14121", "LAMP-ST1"), Item("14122", "LAMP-ST2"), Item("14123", "LAMP-ST3") };
            items[0].Location = "Oak shed";
            // With nothing sold and with being marked ended below, the third listing is the only
            // one expected to end up marked as sold off eBay.
            items[2].SellingStatus.QuantitySold = 0;
            DataRow[] listings = items.Select(item => Import(item)).ToArray();
            long[] ids = listings.Select(Id).ToArray();

            db.UpdateListingFlaggedStatus(ids[0], true);
            Assert.Contains(ids[0], Column(db.GetActiveListingsFlagged(), "ListingID").Select(Convert.ToInt64));
            // Flagging used the listing ID; unflagging here uses the overload that takes the eBay
            // item ID.
            db.UpdateListingFlaggedStatus("14121", false);
            Assert.Equal(false, Field(listings[0], "IsFlagged"));

            // An end time in the past while the status stays Active makes 14122 an ended listing
            // with an active status.
            Sql(db, "UPDATE Listing SET EndTime = @p1 WHERE ListingID = @p2", DateTime.UtcNow.AddDays(-1), ids[1]);
            // Adds an account row for the items' seller before the ended-but-active lookup runs.
            Sql(db, "INSERT INTO eBaySellerAccounts (UserID, eBayAuthToken, Site) VALUES ('acme_seller', 't', 'US')");
            Assert.Contains("14122", Column(db.GetAllListingsThatAreEndedButHaveActiveStatus(), "eBayItemID"));
            db.MarkItemAsEnded("14121", DateTime.UtcNow);
            db.MarkItemAsEnded("14123", DateTime.UtcNow);
            db.MarkAsSoldOffeBay(ids.ToList());
            // Expects listing one to be Ended and only listing three to be marked sold off eBay.
            Assert.Equal(new object[] { "Ended", false, false, true }, new[] { Field(listings[0], "ListingStatus") }.Concat(listings.Select(l => Field(l, "MarkedAsSoldOffeBay"))));

            db.UpdateListingRelistFromItemID("14122", "14121");
            db.SetAutoListedIDForListing(ids[0], ids[1]);
            // A second auto-listed ID for the same listing is expected to leave the first one,
            // ids[1], in place.
            db.SetAutoListedIDForListing(ids[0], ids[2]);
            Assert.Equal(new object[] { "14121", ids[1] }, new[] { Field(listings[1], "RelistFromeBayItemID"), Convert.ToInt64(Field(listings[0], "AutoListedID")) });

            // Archiving leaves active listings alone.
            db.UpdateArchivedStatusForListings(new List<long> { ids[0], ids[1] }, true);
            Assert.Equal(new object[] { true, false }, listings.Take(2).Select(l => Field(l, "IsArchived")));

            // An imported listing, never queued before, is queued for upload.
            db.AddToOrRemoveFromWaitingToUpload(new List<long> { ids[1] }, true, false);
            Assert.Equal(true, Field(listings[1], "WaitingToUpload"));

            // Listings whose location text equals the storage location's are expected to get its
            // LocationID 9; only item one has that location.
            db.UpdateListingsLocationID(new global::DataObject.StorageLocationDO { LocationID = 9, Country = "US", Location = "Oak shed" });
            Assert.Equal(9L, Convert.ToInt64(Field(listings[0], "StorageLocationID")));

            // Deletes by both listing ID and item ID, after which no listing row remains for
            // 14123.
            db.DeleteAllListingRelatedDataForItemID(ids[2], "14123");
            Assert.Empty(db.GetListingByeBayItemID("14123").Rows);
        }

        [Fact]
        public void ListingsAreArchivedAndDuplicatesFoundByTitleAndSku()
        {
            var items = new[] { Item("14131", "LAMP-DUP"), Item("14132", "LAMP-DUP"), Item("14133", "LAMP-DUP2") };
            for (int i = 0; i < items.Length; i++)
            {
                items[i].Title = "Oak duplicate";
                items[i].SellingStatus.ListingStatus = i < 2 ? ListingStatusCodeType.Ended : ListingStatusCodeType.Active;
                // End times are 10 days ago, now and 10 days ahead for i = 0, 1 and 2. The first
                // two are Ended and the third is Active.
                items[i].ListingDetails.EndTime = DateTime.UtcNow.AddDays(10 * i - 10);
            }
            long productID = Product(db, "LAMP-DUP");
            // The first two share product LAMP-DUP; the third gets its own product for LAMP-DUP2.
            long[] ids = { Id(Import(items[0], productID)), Id(Import(items[1], productID)), Id(Import(items[2])) };
            // Counts only this test's listings, whose item IDs start with 1413, in results that
            // span the whole shared database.
            int Repeating(DataTable table) => Column(table, "eBayItemID").Count(id => ((string)id).StartsWith("1413"));

            // All three share the title, two share the SKU, and the same two share both title and
            // SKU.
            Assert.Equal(new[] { 3, 2, 2 }, new[] { Repeating(db.GetAllListingsWithRepeatingTitle()), Repeating(db.GetAllListingsRepeatingSKU()), Repeating(db.GetAllListingsRepeatingTitleAndSKU()) });
            // Of the matching pair, only ids[0], the one that ended earlier, is expected to be
            // archived.
            Assert.Equal(new[] { ids[0] }, db.FindAllListingIDsThatWillBeArchivedBasedOnMatchingTitleAndSKU("Oak duplicate", "LAMP-DUP"));
            Assert.Equal(new[] { ids[0] }, db.ArchiveAllListingsMatchingSKU("LAMP-DUP"));
            // By title both ended listings are returned and the Active third is not. The result is
            // sorted because its order is not asserted.
            Assert.Equal(new[] { ids[0], ids[1] }, db.ArchiveAllListingsMatchingTitle("Oak duplicate").OrderBy(id => id));
            Assert.Equal(true, db.GetListingByeBayItemID("14132").Rows[0]["IsArchived"]);
        }

        [Fact]
        public void ScheduledListingsAreDueInScheduleOrder()
        {
            long productID = Product(db, "LAMP-SCH");
            // Taken first, because the count also includes scheduled listings left by other tests.
            int scheduledBefore = db.GetCountOfWLScheduledListings();
            // An offset of −0.001 days is about 86 seconds in the past, so WL-14141 is due;
            // WL-14142 is two days ahead.
            DataRow[] listings = new[] { ("WL-14141", -0.001), ("WL-14142", 2) }.Select(scheduled =>
            {
                var item = Item(scheduled.Item1, "LAMP-SCH");
                // These WL- items carry no SellingStatus, only a schedule time.
                item.SellingStatus = null;
                item.ScheduleTime = DateTime.UtcNow.AddDays(scheduled.Item2);
                item.ScheduleTimeSpecified = true;
                return Import(item, productID);
            }).ToArray();

            Assert.Contains("WL-14141", Column(db.GetAllWLUnprocessedScheduledListingsEligibleForSubmission(), "eBayItemID"));
            // The later schedule is expected last, in schedule order.
            Assert.Equal("WL-14142", Column(db.GetNextAvailableWLUnprocessedScheduledListings(), "eBayItemID").Last());
            // The count rises by two, and the product has 10 scheduled, the two items' Quantity of
            // 5 each.
            Assert.Equal(new[] { scheduledBefore + 2, 10 }, new[] { db.GetCountOfWLScheduledListings(), db.GetQtyScheduled(productID) });
            Assert.True(db.UpdateWLSchedulingErrorForListing(Id(listings[0]), "No token"));
            Assert.Equal("No token", Field(listings[0], "WLSchedulingError"));
            Assert.Contains(SiteCodeType.US, db.GetSitesInUseByExistingListings());
        }
    }
}
