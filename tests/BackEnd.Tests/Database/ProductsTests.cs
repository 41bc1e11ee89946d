/*
 * Tests the database manager's product side against the shared fixture. It covers finding products
 * and counting what uses them, notes and custom fields, obsolete and inventory-tracking flags, and
 * deleting a product from the middle of a revision chain. It also covers picture import and upload
 * bookkeeping, the order of a product's pictures, storage locations, and the ProductDOType and
 * FolderDO objects loading from and saving to the database. Each test seeds rows through TestRows
 * helpers or direct inserts, with names unique to that test because the Database collection shares
 * one database, then asserts on what the manager returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common;
using DatabaseManager;
using DataObject;
using Xunit;
using static BackEnd.Tests.Database.TestRows;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Products, pictures, storage locations and inventory, and the ProductDOType and FolderDO
    /// data objects.
    /// </summary>
    [Collection("Database")]
    public class ProductsTests
    {
        private readonly SQLServerDatabaseManagerType db;

        public ProductsTests(DatabaseFixture fixture)
        {
            db = fixture.Db;
        }

        [Fact]
        public void ProductsAreFoundAndTheirUseCounted()
        {
            // Two products with the same title and inventory ID 701: the latest-by-title lookup
            // must return the second one, and the inventory lookup lists the newer one first.
            long first = Product(db, "Lamp P1", 701);
            long second = Product(db, "Lamp P1", 701);
            long unused = Product(db, "Unused P1");
            Listing(db, first, "P1-1");
            Listing(db, first, "P1-2");
            Template(db, first);
            // A listing with no product, which the per-product counts must ignore.
            Insert(db, TableNamesEnum.Listing, "ListingID", "Title", "no product", "eBayItemID", "P1-0");

            Assert.Equal("Lamp P1", db.GetProductById(first).Rows[0]["Title"]);
            // A product ID that does not exist yields an empty table rather than an error.
            Assert.Equal(0, db.GetProductById(-1).Rows.Count);
            Assert.Equal(second, IDs(db.GetLatestProductByTitle("Lamp P1"), "ProductID")[0]);
            Assert.Equal(new[] { second, first }, IDs(db.GetAllProductsByInventoryID(701), "ProductID"));
            Assert.Equal(2, db.GetCountOfListingsForProduct(first));
            // Both listing-count methods must report the same two listings; the template on the
            // product is counted separately.
            Assert.Equal(2, db.GetCntOfListingsUsingProduct(first));
            Assert.Equal(1, db.GetCountOfListingTemplatesForProduct(first));
            Assert.Contains(unused, IDs(db.GetAllUnusedProducts(), "ProductID"));
            // The check uses >= because products from other tests remain in the shared database.
            Assert.True(db.GetCountOfProducts() >= 3);
        }

        [Fact]
        public void NotesAndCustomFieldsAreStoredAndBlankClearsThem()
        {
            long listingID = Listing(db, Product(db, "Notes P2"), "P2-1");
            long templateID = Template(db, Product(db, "Notes P2b"));

            // The flag picks the target: false writes a listing's notes, true a template's.
            db.UpdateNotes(false, listingID, "note");
            db.UpdateNotes(true, templateID, "template note");
            db.UpdateCustomFieldNamesAndValues(listingID, "Color=Red");
            Assert.Equal("note", db.GetListingByeBayItemID("P2-1").Rows[0]["Notes"]);
            Assert.Equal("Color=Red", db.GetListingByeBayItemID("P2-1").Rows[0]["CFNamesAndValues"]);
            Assert.Equal("template note", db.ExecuteSelectSQL("SELECT Notes FROM ListingTemplates WHERE ListingTemplateID = " + templateID).Rows[0][0]);

            // A note of only whitespace is stored as NULL, not as the space.
            db.UpdateNotes(false, listingID, " ");
            Assert.Equal(DBNull.Value, db.GetListingByeBayItemID("P2-1").Rows[0]["Notes"]);
        }

        [Fact]
        public void ObsoleteAndTrackingFlagsAreSetOnTheProductsTheInventoryListReads()
        {
            long a = Product(db, "Flag P3a", 703);
            long b = Product(db, "Flag P3b", 704);
            // Baseline taken before the inventory row exists, since the shared database may
            // already hold others.
            long inventoryCount = db.GetNumInventoryProducts();
            // Only a's inventory ID 703 gets an inventory row, with 3 in stock; b's 704 has none.
            Insert(db, TableNamesEnum.Inventory, null, "InventoryID", 703L, "QtyInStock", 3);

            db.MarkObsoleteStatus(new List<long> { a, b }, true);
            db.SetInventoryTrackingStatus(new List<long> { a, b }, true);
            // Tracking is switched on for both products and then off for b, leaving only a
            // tracked.
            db.SetInventoryTrackingStatus(new List<long> { b }, false);

            // After the one inventory row is added, exactly one more product counts as an
            // inventory product.
            Assert.Equal(inventoryCount + 1, db.GetNumInventoryProducts());
            Assert.True((bool)db.GetProductById(b).Rows[0]["IsObsolete"]);
            // Single over the "Flag P3" titles proves that b dropped out of the tracked list, even
            // though it is still obsolete.
            DataRow tracked = db.GetAllProductsTrackingInventory().Rows.Cast<DataRow>().Single(r => r["Title"].ToString().StartsWith("Flag P3"));
            Assert.Equal(a, Convert.ToInt64(tracked["ProductID"]));
            Assert.Equal(3, Convert.ToInt32(tracked["QtyInStock"]));
        }

        [Fact]
        public void DeletingAProductRemovesItsDataAndJoinsItsRevisionChain()
        {
            long grand = Product(db, "Rev P4a");
            // The revision chain runs from child to parent to grand through RevisedFromProductID.
            long parent = Insert(db, TableNamesEnum.Products, "ProductID", "Title", "Rev P4b", "RevisedFromProductID", grand);
            long child = Insert(db, TableNamesEnum.Products, "ProductID", "Title", "Rev P4c", "RevisedFromProductID", parent);
            Insert(db, TableNamesEnum.ProductsDescription, null, "ProductID", parent, "Description", "d");
            Insert(db, TableNamesEnum.ProductPictures, null, "ProductID", parent, "PictureID", 1L);

            // Deleting the middle product must relink child to grand and remove parent's
            // description and pictures; deleting an ID that does not exist must not throw.
            db.DeleteProduct(parent);
            db.DeleteProduct(-1);

            Assert.Equal(0, db.GetProductById(parent).Rows.Count);
            Assert.Equal(grand, Convert.ToInt64(db.GetProductById(child).Rows[0]["RevisedFromProductID"]));
            Assert.Equal(0, db.GetProductPictures(parent).Rows.Count);
            Assert.Equal(0, db.ExecuteCountSQL("SELECT COUNT(*) FROM ProductsDescription WHERE ProductID = " + parent));
        }

        [Fact]
        public void AnImportedPictureIsInsertedOnceByItsUploadedPath()
        {
            // Both objects share one uploaded path; the second has no title and no width.
            var picture = new PictureDOType { UploadedPath = "https://i.example/q1.jpg", PictureTitle = "q1", LocalImageWidth = 40 };
            var again = new PictureDOType { UploadedPath = "https://i.example/q1.jpg" };

            // The first element of the result is read as the new picture's ID.
            long pictureID = Convert.ToInt64(db.InsertPictureAsync(picture, 1, db)[0]);

            // Inserting the same path again returns the existing picture's ID and fills the stored
            // title into the second object.
            Assert.Equal(pictureID, Convert.ToInt64(db.InsertPictureAsync(again, 1, db)[0]));
            Assert.Equal("q1", again.PictureTitle);
            // The imported picture's uploaded path is also stored as its LocalPath.
            Assert.Equal("https://i.example/q1.jpg", db.GetPictureByID(pictureID).Rows[0]["LocalPath"]);
            // Only the width was given, so the picture is listed as missing dimensions.
            Assert.Contains(pictureID, IDs(db.GetAllPicturesWithMissingDimensions(), "PictureID"));
        }

        [Fact]
        public void LocalPicturesQueueForUploadAndURLPathsAreFixed()
        {
            // A local file uploaded a day ago, inside the 15-day window and expected in the upload
            // queue.
            long local = Insert(db, TableNamesEnum.Pictures, "PictureID", "LocalPath", @"C:\q2.jpg", "Title", "q2", "DateUploaded", DateTime.UtcNow.AddDays(-1), "eBayUploadedPath", "https://i.example/q2.jpg");
            // Uploaded twenty days ago, outside the window, so the lookup by its path returns null
            // rather than an empty table.
            long old = Insert(db, TableNamesEnum.Pictures, "PictureID", "LocalPath", @"C:\q2b.jpg", "UploadedPath", "https://i.example/q2b.jpg", "DateUploaded", DateTime.UtcNow.AddDays(-20));
            // A picture whose LocalPath holds a URL, which the path fix-up query must find.
            long url = Insert(db, TableNamesEnum.Pictures, "PictureID", "LocalPath", "https://i.example/q2c.jpg", "Title", "q2c", "LocalImageWidth", 9, "LocalImageHeight", 9);

            Assert.Contains(local, IDs(db.GetPicturesToUpload(), "PictureID"));
            Assert.Equal(new[] { local }, IDs(db.GetPictureByLocalPathThatIsUploadedInLast15Days(@"C:\q2.jpg"), "PictureID"));
            Assert.Null(db.GetPictureByLocalPathThatIsUploadedInLast15Days(@"C:\q2b.jpg"));
            Assert.Equal(new[] { local, old }, IDs(db.GetPicturesByIDsIn(new List<long> { local, old }), "PictureID").OrderBy(i => i));
            Assert.Contains(url, IDs(db.GetPicturesWhoseLocalPathNeedsFixing(), "PictureID"));
            Assert.Contains(db.GetAllUniqueLocalPathsThatAreLocal().Rows.Cast<DataRow>(), r => r[0] as string == @"C:\q2.jpg");

            // Giving it a real local path marks it as needing a new upload.
            db.UpdateLocalPathOfPicture(new PictureDOType { PictureID = url, LocalPath = @"C:\q2c.jpg" });
            Assert.True((bool)db.GetPictureByID(url).Rows[0]["ReUploadNeeded"]);
        }

        [Fact]
        public void AProductsPicturesAreReplacedInOrderAndFoundThroughItsListingsAndTemplates()
        {
            long productID = Product(db, "Pictures P5");
            long a = Insert(db, TableNamesEnum.Pictures, "PictureID", "LocalPath", @"C:\p5a.jpg");
            long b = Insert(db, TableNamesEnum.Pictures, "PictureID", "LocalPath", @"C:\p5b.jpg");
            long listingID = Listing(db, productID, "P5-1");
            long templateID = Template(db, productID);

            db.InsertPicturesForProduct(new ProductPictureDOType { ProductID = productID, PictureIDs = new long[] { a } });
            // The second insert replaces the first set: the zero ID is skipped, and the rest are
            // numbered 1 and 2 in the order given, so b comes before a.
            db.InsertPicturesForProduct(new ProductPictureDOType { ProductID = productID, PictureIDs = new long[] { b, 0, a } });

            Assert.Equal(new long[] { 1, 2 }, IDs(db.GetProductPictures(productID), "Sno"));
            Assert.Equal(new[] { b, a }, IDs(db.GetAllPicturesForProduct(productID), "PictureID"));
            // The product's pictures are reached through its listing and its template; the order
            // is ignored here.
            Assert.Equal(new[] { a, b }, IDs(db.GetAllPicturesUsedInSpecifiedListings(new List<long> { listingID }), "PictureID").OrderBy(i => i));
            Assert.Equal(new[] { a, b }, IDs(db.GetAllPicturesUsedInSpecifiedListingTemplates(new List<long> { templateID }), "PictureID").OrderBy(i => i));
            db.DeleteAllProductPicturesForProductID(productID);
            Assert.Empty(IDs(db.GetAllPicturesForProduct(productID), "PictureID"));
        }

        [Fact]
        public void StorageLocationsAreCreatedOnceGivenToListingsOfTheirAddressAndDeletedWhenUnused()
        {
            // FindOrCreateStorageLocationID is called through the IDatabaseManager interface.
            IDatabaseManager manager = db;
            long productID = Product(db, "Stored P6");
            // Two listings share a country and postal code but have different locations, Back and
            // Front.
            Listing(db, productID, "P6-1", "Country", "FR", "PostalCode", "P6", "Location", "Back");
            Listing(db, productID, "P6-2", "Country", "FR", "PostalCode", "P6", "Location", "Front");
            long id = manager.FindOrCreateStorageLocationID("FR", "P6", "Back");
            // No listing is at Attic, so this location starts unused.
            long unused = manager.FindOrCreateStorageLocationID("FR", "P6", "Attic");
            var renamed = new StorageLocationDO { Country = "FR", PostalCode = "P6", Location = "Back", LocationName = "Main P6" };
            // The object has no LocationID but matches the Back address, and the save is expected
            // to find that row, rename it, and fill LocationID.
            db.SaveStorageLocation(renamed);

            Assert.Equal(id, manager.FindOrCreateStorageLocationID("FR", "P6", "Back"));
            // A blank country gives 0 instead of creating a row.
            Assert.Equal(0, manager.FindOrCreateStorageLocationID(" ", "P6", "Back"));
            Assert.Equal(id, renamed.LocationID);
            Assert.Equal("Main P6", db.GetStorageLocationByID(id).Rows[0]["LocationName"]);
            Assert.Contains(db.GetAllStorageLocations().Rows.Cast<DataRow>(), r => r["LocationName"] as string == "Main P6");
            // Writes the location's ID onto listings at its address; an object with a blank
            // country returns false.
            Assert.True(db.UpdateListingsLocationID(renamed));
            Assert.False(db.UpdateListingsLocationID(new StorageLocationDO { Country = " " }));
            Assert.Equal(id, Convert.ToInt64(db.GetListingByeBayItemID("P6-1").Rows[0]["StorageLocationID"]));
            Assert.Contains(db.GetAllUniqueStorageLocations().Rows.Cast<DataRow>(), r => r["Location"] as string == "Front");
            Assert.True(db.IsStorageLocationInUseByAnyListingOrListingTemplate(id));
            Assert.False(db.IsStorageLocationInUseByAnyListingOrListingTemplate(unused));
            // A template that points at the unused location makes it count as in use; deleting it
            // still succeeds, and a second delete returns false because the row is gone.
            Template(db, productID, "StorageLocationID", unused);
            Assert.True(db.IsStorageLocationInUseByAnyListingOrListingTemplate(unused));
            Assert.True(db.DeleteStorageLocation(unused));
            Assert.False(db.DeleteStorageLocation(unused));
        }

        [Fact]
        public void TheDataObjectsLoadTheirListsAndRowsAndSaveTheFolderState()
        {
            Insert(db, TableNamesEnum.Consignors, "ConsignorID", "ConsignorName", "Ann P8");
            // Clearing the static consignor list leads the constructor to load it again, so the
            // consignor just inserted must appear.
            ProductDOType.AvailableConsignors = null;
            var product = new ProductDOType(db);
            // The user name becomes part of the setting key that the folder writes.
            GlobalData.MainWindowViewModel.WindowsUserName = "tester";
            long folderID = Insert(db, TableNamesEnum.Folders, "FolderID", "Title", "Folder P8", "FolderType", "eSeller", "DisplayOrder", 3, "DateCreated", DateTime.UtcNow);
            var folder = new FolderDO(FolderTypeEnum.eSeller, ViewTypeEnum.LISTINGS);

            // Init fills the folder from its row, and SQLStatement is built from that row's
            // FolderID.
            folder.Init(db.GetFolderByID(folderID).Rows[0]);
            folder.SubFolders.Add(new FolderDO(FolderTypeEnum.eSeller, ViewTypeEnum.LISTINGS));
            // Collapsing a folder that has a subfolder saves "False" under a setting key made of
            // the user, view, folder type, a False part and the folder ID, as the last assertion
            // spells out.
            folder.IsExpanded = false;

            Assert.Contains(ProductDOType.AvailableConsignors, c => c.ConsignorName == "Ann P8");
            Assert.Equal("Folder P8", folder.Title);
            Assert.Equal("l.FolderID = " + folderID, folder.SQLStatement);
            Assert.Equal("False", db.GetSettingValue("FolderExpansionState_tester_LISTINGS_eSeller_False_" + folderID));
        }
    }
}
