using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common;
using DatabaseManager;
using DataObject;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Pictures and product pictures: insert, lookups, upload and dimension queues, local paths.
    /// </summary>
    [Collection("Database")]
    public class PicturesTests
    {
        private readonly SQLServerDatabaseManagerType db;

        public PicturesTests(DatabaseFixture fixture)
        {
            db = fixture.Db;
        }

        private static long[] IDs(DataTable dt)
        {
            return dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["PictureID"])).ToArray();
        }

        [Fact]
        public void AnImportedPictureIsInsertedOnceByItsUploadedPath()
        {
            var picture = new PictureDOType { UploadedPath = "https://i.example/q1.jpg", PictureTitle = "q1", LocalImageWidth = 40, LocalImageHeight = 30 };

            object[] first = db.InsertPictureAsync(picture, 1, db);
            var again = new PictureDOType { UploadedPath = "https://i.example/q1.jpg" };
            object[] second = db.InsertPictureAsync(again, 1, db);

            long pictureID = Convert.ToInt64(first[0]);
            Assert.True(pictureID > 0);
            Assert.Equal(pictureID, Convert.ToInt64(second[0]));
            Assert.Equal("https://i.example/q1.jpg", again.LocalPath);
            Assert.Equal("q1", again.PictureTitle);
            DataRow row = db.GetPictureByID(pictureID).Rows[0];
            Assert.Equal("https://i.example/q1.jpg", row["LocalPath"]);
            Assert.Equal(40, Convert.ToInt32(row["LocalImageWidth"]));
        }

        [Fact]
        public void LocalPicturesQueueForUploadAndDimensions()
        {
            long local = TestRows.Insert(db, TableNamesEnum.Pictures, "PictureID", "LocalPath", @"C:\pics\q2.jpg", "Title", "q2", "DateUploaded", DateTime.UtcNow.AddDays(-1), "eBayUploadedPath", "https://i.example/q2.jpg");
            long remote = TestRows.Insert(db, TableNamesEnum.Pictures, "PictureID", "LocalPath", "http://i.example/q2b.jpg", "Title", "q2b", "LocalImageWidth", 10, "LocalImageHeight", 10);
            long old = TestRows.Insert(db, TableNamesEnum.Pictures, "PictureID", "LocalPath", @"C:\pics\q2c.jpg", "UploadedPath", "https://i.example/q2c.jpg", "DateUploaded", DateTime.UtcNow.AddDays(-20), "LocalImageWidth", 10, "LocalImageHeight", 0);

            Assert.Contains(local, IDs(db.GetPicturesToUpload()));
            Assert.DoesNotContain(remote, IDs(db.GetPicturesToUpload()));
            Assert.Contains(local, IDs(db.GetAllPicturesWithMissingDimensions()));
            Assert.Contains(old, IDs(db.GetAllPicturesWithMissingDimensions()));
            Assert.DoesNotContain(remote, IDs(db.GetAllPicturesWithMissingDimensions()));
            Assert.Equal(new[] { local }, IDs(db.GetPictureByLocalPathThatIsUploadedInLast15Days(@"C:\pics\q2.jpg")));
            Assert.Null(db.GetPictureByLocalPathThatIsUploadedInLast15Days(@"C:\pics\q2c.jpg"));
            Assert.Equal(new[] { local, old }, IDs(db.GetPicturesByIDsIn(new List<long> { local, old })).OrderBy(i => i));
        }

        [Fact]
        public void LocalPathsThatAreURLsAreFixedAndFlaggedForReUpload()
        {
            long url = TestRows.Insert(db, TableNamesEnum.Pictures, "PictureID", "LocalPath", "https://i.example/q3.jpg", "Title", "q3");
            long file = TestRows.Insert(db, TableNamesEnum.Pictures, "PictureID", "LocalPath", @"C:\pics\q3.jpg", "Title", "q3b");
            long empty = TestRows.Insert(db, TableNamesEnum.Pictures, "PictureID", "LocalPath", "", "Title", "q3c");

            Assert.Contains(url, IDs(db.GetPicturesWhoseLocalPathNeedsFixing()));
            Assert.DoesNotContain(file, IDs(db.GetPicturesWhoseLocalPathNeedsFixing()));
            var localPaths = db.GetAllUniqueLocalPathsThatAreLocal().Rows.Cast<DataRow>().Select(r => r["LocalPath"]).ToList();
            Assert.Contains(@"C:\pics\q3.jpg", localPaths);
            Assert.DoesNotContain("https://i.example/q3.jpg", localPaths);
            Assert.Contains(empty, IDs(db.GetAllPicturesWithEmptyLocalPath()));

            db.UpdateLocalPathOfPicture(new PictureDOType { PictureID = url, LocalPath = @"C:\pics\q3-fixed.jpg" });

            DataRow row = db.GetPictureByID(url).Rows[0];
            Assert.Equal(@"C:\pics\q3-fixed.jpg", row["LocalPath"]);
            Assert.True((bool)row["ReUploadNeeded"]);
        }

        [Fact]
        public void AProductsPicturesAreReplacedInOrderAndFoundThroughItsListingsAndTemplates()
        {
            long productID = TestRows.Product(db, "Pictures Q4");
            long a = TestRows.Insert(db, TableNamesEnum.Pictures, "PictureID", "LocalPath", @"C:\pics\q4a.jpg");
            long b = TestRows.Insert(db, TableNamesEnum.Pictures, "PictureID", "LocalPath", @"C:\pics\q4b.jpg");
            long listingID = TestRows.Listing(db, productID, "Q4-1");
            long templateID = TestRows.Template(db, productID);

            db.InsertPicturesForProduct(new ProductPictureDOType { ProductID = productID, PictureIDs = new long[] { a, 0, b } });
            db.InsertPicturesForProduct(new ProductPictureDOType { ProductID = productID, PictureIDs = new long[] { b, a } });

            Assert.Equal(new[] { b, a }, IDs(db.GetProductPictures(productID)));
            Assert.Equal(new[] { 1L, 2L }, db.GetProductPictures(productID).Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["Sno"])));
            Assert.Equal(new[] { b, a }, IDs(db.GetAllPicturesForProduct(productID)));
            Assert.Equal(new[] { a, b }, IDs(db.GetAllPicturesUsedInSpecifiedListings(new List<long> { listingID })).OrderBy(i => i));
            Assert.Equal(new[] { a, b }, IDs(db.GetAllPicturesUsedInSpecifiedListingTemplates(new List<long> { templateID })).OrderBy(i => i));

            db.DeleteAllProductPicturesForProductID(productID);
            Assert.Empty(IDs(db.GetAllPicturesForProduct(productID)));
        }
    }
}
