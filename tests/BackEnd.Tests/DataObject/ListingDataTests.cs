/*
 * Checks the in-memory data objects without a database: column metadata looked up in a shared
 * cache by table and column name, a listing's staged pictures, item specifics and custom fields, a
 * picture filled from a DataRow or from a file path, ad template tag validation and the customer
 * password digest. Each test builds its own objects. ColumnPropertiesCache.Instance is the only
 * state shared between tests, and it is only read, so the tests do not depend on their order.
 */
using System;
using System.Data;
using System.Linq;
using Common;
using DataObject;
using Xunit;

namespace BackEnd.Tests.DataObject
{
    /// <summary>
    /// The 002 grid metadata, package list and the listing, picture and tag records.
    /// </summary>
    public class ListingDataTests
    {
        [Fact]
        public void ColumnPropertiesAreLookedUpByTableAndColumnIgnoringCase()
        {
            var cache = ColumnPropertiesCache.Instance;

            // The column name is given in capitals, yet it still finds the start price column.
            var startPrice = cache.GetColumnProperty(TableNamesEnum.ListingTemplates, "STARTPRICE");
            Assert.Equal("Starting Price", startPrice.ExportedColumnName);
            // The two parts of the multi-line title are split by a carriage return, not by
            // Environment.NewLine.
            Assert.Equal("Start/Fixed\rPrice", startPrice.MultiLineColumnTitle);
            Assert.Equal("Description Template Title", cache.GetColumnProperty(TableNamesEnum.AdTemplates, "Title").ExportedColumnName);
            // An unknown column gives null rather than throwing, so callers must check the result
            // before using it.
            Assert.Null(cache.GetColumnProperty(TableNamesEnum.Listing, "NoSuchColumn"));
        }

        [Fact]
        public void TheListingTitleIsExportedAsTitleAndHasNoFormat()
        {
            var title = ColumnPropertiesCache.Instance.GetColumnProperty(TableNamesEnum.Listing, "Title");

            Assert.Equal("Title", title.ExportedColumnName);
            // The title has no StringFormat, so code that formats exported values has to handle
            // null here.
            Assert.Null(title.StringFormat);
        }

        [Fact]
        public void AListingIsStagedWithPicturesItemSpecificsAndCustomFields()
        {
            var listing = new BaseListingDataObject();

            listing.AddPicture(@"C:\pics\a.jpg");
            // A blank path is dropped, so after these two calls GetPictures holds only the first
            // picture.
            listing.AddPicture(" ");
            // The value is split on '|' and empty parts are dropped, so "Red||Blue|" becomes Red
            // and Blue.
            listing.AddItemSpecific("Color", "Red||Blue|");
            listing.AddCustomField("Bin", "A1");
            // A repeated custom field name is kept rather than replaced. Both pairs appear as
            // Name=Value lines joined by Environment.NewLine.
            listing.AddCustomField("Bin", "A2");

            Assert.Equal(@"C:\pics\a.jpg", listing.GetPictures().Single().LocalPath);
            Assert.Equal(new[] { "Red", "Blue" }, listing.GetItemSpecifics()["Color"]);
            // Unlike custom fields, a second item specific with an existing name is refused with
            // an exception.
            Assert.Throws<ArgumentException>(() => listing.AddItemSpecific("Color", "Green"));
            Assert.Equal("Bin=A1" + Environment.NewLine + "Bin=A2", listing.GetCFNamesAndValues());
            // Each name is listed once, even though Bin was added twice.
            Assert.Equal(new[] { "Bin" }, listing.GetCustomFieldNames());
        }

        [Fact]
        public void APictureIsReadFromItsRowWithTitleAndNullDates()
        {
            // The table has the picture row's columns and types. Only some are set, and the rest
            // stay DBNull, so the test also shows how missing values are read.
            var table = new DataTable();
            foreach (var name in new[] { "LocalComputerName", "LocalPath", "UploadedPath", "eBayUploadedPath", "PictureSource", "Title", "UploadErrorMessage" })
                table.Columns.Add(name, typeof(string));
            foreach (var name in new[] { "UseByDate", "DateUploaded", "CreationDate", "LastModificationDate", "PictureLastModifiedOn" })
                table.Columns.Add(name, typeof(DateTime));
            table.Columns.Add("PictureID", typeof(long));
            table.Columns.Add("ReUploadNeeded", typeof(bool));
            table.Columns.Add("LocalImageWidth", typeof(int));
            table.Columns.Add("LocalImageHeight", typeof(int));
            table.Columns.Add("UploadTimeInSecs", typeof(decimal));
            var row = table.NewRow();
            row["PictureID"] = 7L;
            row["Title"] = "front.jpg";
            row["DateUploaded"] = new DateTime(2020, 1, 2);
            row["ReUploadNeeded"] = true;
            row["LocalImageWidth"] = 640;

            var picture = new PictureDOType();
            picture.InitializeFromDataRow(row);

            // The long 7 from the row becomes PictureID.
            Assert.Equal(7, picture.PictureID);
            Assert.Equal("front.jpg", picture.PictureTitle);
            Assert.Equal(new DateTime(2020, 1, 2), picture.DateUploaded);
            // A DBNull date column becomes a null date.
            Assert.Null(picture.UseByDate);
            Assert.True(picture.ReUploadNeeded);
            Assert.Equal(640, picture.LocalImageWidth);
        }

        [Fact]
        public void APictureMadeFromAFileNeedsUploading()
        {
            // A missing file: the image decoder (WPF, which Mono lacks) is not reached.
            var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".jpg");
            // These two fields are set beforehand to show which ones InitializeUsingFile resets
            // and which it keeps.
            var picture = new PictureDOType { UploadedPath = "http://old", PictureTitle = "kept" };

            picture.InitializeUsingFile(path);

            Assert.Equal(path, picture.LocalPath);
            Assert.Equal(System.Net.Dns.GetHostName(), picture.LocalComputerName);
            // The old uploaded path is cleared and ReUploadNeeded is set, so the new file is
            // marked for a fresh upload.
            Assert.Null(picture.UploadedPath);
            Assert.True(picture.ReUploadNeeded);
            // The creation date is stamped as UTC.
            Assert.Equal(DateTimeKind.Utc, picture.CreationDate.Value.Kind);
            Assert.Equal("kept", picture.PictureTitle);
        }

        [Fact]
        public void TagsAreValidated()
        {
            // The arguments are tag name, description, HTML content and a flag. With the flag
            // false, the HTML is required and is kept.
            var tag = new AdTemplateTagDOType("Shipping", "Shipping text", "<p>Ships fast</p>", false);
            Assert.Equal("<p>Ships fast</p>", tag.HTMLContent);
            // With the flag true, the HTML may be null.
            Assert.Equal("Year", new AdTemplateTagDOType("Year", "The year", null, true).TagName);

            // A blank name, a null description or blank HTML each throw ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new AdTemplateTagDOType(" ", "d", "<p/>", false));
            Assert.Throws<ArgumentNullException>(() => new AdTemplateTagDOType("t", null, "<p/>", false));
            // Giving HTML while the flag is true is refused with ArgumentException instead.
            Assert.Throws<ArgumentException>(() => new AdTemplateTagDOType("t", "d", "<p/>", true));
            Assert.Throws<ArgumentNullException>(() => new AdTemplateTagDOType("t", "d", " ", false));
        }

        [Fact]
        public void TheCustomerPasswordIsHashedWithSha1InBase64()
        {
            var customer = new CustomerDOType { Password = "password" };

            // The expected digest is a fixed string, so any change to how GetEncryptedPassword
            // hashes or encodes Password makes this test fail.
            Assert.Equal("W6fj7Bn6Zy0XqzBWpTtzM59bl3z=", customer.GetEncryptedPassword());
        }
    }
}
