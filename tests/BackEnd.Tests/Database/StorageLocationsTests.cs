using System;
using System.Data;
using System.Linq;
using Common;
using DatabaseManager;
using DataObject;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Storage locations (find or create, save, use by listings, delete) and the inventory count.
    /// </summary>
    [Collection("Database")]
    public class StorageLocationsTests
    {
        private readonly SQLServerDatabaseManagerType db;

        public StorageLocationsTests(DatabaseFixture fixture)
        {
            db = fixture.Db;
        }

        [Fact]
        public void ALocationIsCreatedOnceAndThenFound()
        {
            IDatabaseManager manager = db;

            long id = manager.FindOrCreateStorageLocationID("US", "10001", "Shelf S1");
            long again = manager.FindOrCreateStorageLocationID("US", "10001", "Shelf S1");
            long noPostalCode = manager.FindOrCreateStorageLocationID("US", null, "Shelf S1");

            Assert.True(id > 0);
            Assert.Equal(id, again);
            Assert.NotEqual(id, noPostalCode);
            Assert.Equal("Country:US, PostalCode: 10001, Location: Shelf S1", db.GetStorageLocationByID(id).Rows[0]["LocationName"]);
            Assert.Equal(noPostalCode, Convert.ToInt64(db.GetStorageLocation("US", null, "Shelf S1").Rows[0]["LocationID"]));
            Assert.Equal(0, manager.FindOrCreateStorageLocationID(" ", "1", "x"));
        }

        [Fact]
        public void ASavedLocationIsUpdatedByItsIdOrItsAddress()
        {
            var location = new StorageLocationDO { Country = "DE", PostalCode = "S2", Location = "Bin" };
            db.SaveStorageLocation(location);
            location.LocationName = "Main bin S2";
            db.SaveStorageLocation(location);
            var sameAddress = new StorageLocationDO { Country = "DE", PostalCode = "S2", Location = "Bin", LocationName = "Renamed S2" };
            db.SaveStorageLocation(sameAddress);

            Assert.True(location.LocationID > 0);
            Assert.Equal(location.LocationID, sameAddress.LocationID);
            Assert.Equal("Renamed S2", db.GetStorageLocationByID(location.LocationID).Rows[0]["LocationName"]);
            Assert.Single(db.GetAllStorageLocations().Rows.Cast<DataRow>(), r => r["PostalCode"] as string == "S2");
        }

        [Fact]
        public void ListingsTakeTheLocationOfTheirAddressAndKeepItInUse()
        {
            long productID = TestRows.Product(db, "Stored S3");
            long listingID = TestRows.Listing(db, productID, "S3-1", "Country", "FR", "PostalCode", "S3", "Location", "Back room");
            TestRows.Listing(db, productID, "S3-2", "Country", "FR", "PostalCode", "S3", "Location", "Front");
            long locationID = db.FindOrCreateStorageLocationID("FR", "S3", "Back room");

            Assert.True(db.UpdateListingsLocationID(new StorageLocationDO { LocationID = locationID, Country = "FR", PostalCode = "S3", Location = "Back room" }));
            Assert.False(db.UpdateListingsLocationID(new StorageLocationDO { Country = " " }));
            Assert.False(db.UpdateListingsLocationID(null));

            Assert.Equal(locationID, Convert.ToInt64(db.GetListingByeBayItemID("S3-1").Rows[0]["StorageLocationID"]));
            Assert.NotEqual((object)locationID, db.GetListingByeBayItemID("S3-2").Rows[0]["StorageLocationID"]);
            Assert.Contains(db.GetAllUniqueStorageLocations().Rows.Cast<DataRow>(), r => r["Location"] as string == "Front");
            Assert.True(db.IsStorageLocationInUseByAnyListingOrListingTemplate(locationID));
        }

        [Fact]
        public void AnUnusedLocationIsDeletedOnce()
        {
            long locationID = db.FindOrCreateStorageLocationID("IT", "S4", "Attic");
            long templateLocationID = db.FindOrCreateStorageLocationID("IT", "S4", "Cellar");
            TestRows.Template(db, TestRows.Product(db, "Stored S4"), "StorageLocationID", templateLocationID);

            Assert.False(db.IsStorageLocationInUseByAnyListingOrListingTemplate(locationID));
            Assert.True(db.IsStorageLocationInUseByAnyListingOrListingTemplate(templateLocationID));
            Assert.True(db.DeleteStorageLocation(locationID));
            Assert.False(db.DeleteStorageLocation(locationID));
        }

        [Fact]
        public void InventoryRowsAreCounted()
        {
            long before = db.GetNumInventoryProducts();
            TestRows.Insert(db, TableNamesEnum.Inventory, null, "InventoryID", 9501L);
            TestRows.Insert(db, TableNamesEnum.Inventory, null, "InventoryID", 9502L);

            Assert.Equal(before + 2, db.GetNumInventoryProducts());
        }
    }
}
