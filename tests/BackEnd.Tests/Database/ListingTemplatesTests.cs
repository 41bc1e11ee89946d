using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common;
using DatabaseManager;
using DataObject;
using eBayAPIManager.ebaySvc;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Listing templates: save, get and list, their item specifics, variations and pictures,
    /// compatibilities and shipping cost overrides, the submitted flag, archive and delete.
    /// </summary>
    [Collection("Database")]
    public class ListingTemplatesTests
    {
        private readonly SQLServerDatabaseManagerType db;

        public ListingTemplatesTests(DatabaseFixture fixture)
        {
            db = fixture.Db;
        }

        private DataRow Template(long id)
        {
            return db.ExecuteSelectSQL("SELECT * FROM ListingTemplates WHERE ListingTemplateID = " + id).Rows[0];
        }

        [Fact]
        public void ATemplateIsSavedThenUpdatedByItsId()
        {
            long productID = TestRows.Product(db, "Saved T1");
            var listing = new eBayListingDOType { Title = "Template T1", Site = SiteCodeType.US, ListingType = "Chinese", ProductID = productID, Quantity = 2, ConsignorID = 0, PrivateListing = false };

            Assert.True(db.SaveListingTemplate(listing, new ProductDOType(db) { ProductID = productID }));
            long templateID = listing.ListingID;
            listing.Title = "Template T1 renamed";
            Assert.True(db.SaveListingTemplate(listing, null));

            Assert.Equal(templateID, listing.ListingID);
            DataRow row = Template(templateID);
            Assert.Equal("Template T1 renamed", row["Title"]);
            Assert.Equal("Auction", row["ListingType"]);
            Assert.Equal(DBNull.Value, row["ConsignorID"]);
            Assert.Equal(1, db.GetCountOfListingTemplatesForProduct(productID));
        }

        [Fact]
        public void TemplatesAreFoundListedAndArchived()
        {
            long productID = TestRows.Product(db, "Listed T2");
            long kept = TestRows.Template(db, productID, "BTItemID", 9902L);
            long archived = TestRows.Template(db, productID);

            db.UpdateArchivedStatusForListingTemplates(new List<long> { archived }, true);
            db.UpdateArchivedStatusForListingTemplates(new List<long>(), false);

            var active = db.GetAllListingTemplates(false).Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["ListingTemplateID"])).ToList();
            Assert.Contains(kept, active);
            Assert.DoesNotContain(archived, active);
            Assert.Contains(archived, db.GetAllListingTemplates(true).Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["ListingTemplateID"])));
            Assert.Equal(kept, Convert.ToInt64(db.GetListingTemplateByBTItemID("9902").Rows[0]["ListingTemplateID"]));
            Assert.Equal(archived, Convert.ToInt64(db.GetListingTemplateByListingTemplateID(archived, null).Rows[0]["ListingTemplateID"]));
        }

        [Fact]
        public void ItemSpecificsAndVariationsAreReplacedBySet()
        {
            long templateID = TestRows.Template(db, TestRows.Product(db, "Specifics T3"));
            var red = new EBayListingItemSpecificsDOType { Name = "Color", Value = "Red" };
            var size = new EBayListingItemSpecificsDOType { Name = "Size", Value = "M", IsUsedByVariations = true };

            Assert.True(db.SaveListingTemplateItemSpecifics(new List<EBayListingItemSpecificsDOType> { red, size }, templateID));
            Assert.True(db.SaveListingTemplateItemSpecifics(out MySqlResponseType response, new List<EBayListingItemSpecificsDOType> { size, new EBayListingItemSpecificsDOType { Name = "Brand", Value = "Acme" } }, templateID));

            DataTable specifics = db.GetListingTemplateItemSpecifics(templateID);
            Assert.Equal(new[] { "Brand", "Size" }, specifics.Rows.Cast<DataRow>().Select(r => (string)r["Name"]).OrderBy(n => n));
            Assert.True((bool)specifics.Select("Name = 'Size'")[0]["IsUsedByVariations"]);

            Assert.True(db.SaveListingTemplateVariations(templateID, new List<EBayListingVariationDOType> { new EBayListingVariationDOType { SKU = "T3-S", Quantity = 1 }, new EBayListingVariationDOType { SKU = "T3-M", Quantity = 2 } }));
            Assert.True(db.SaveListingTemplateVariations(templateID, new List<EBayListingVariationDOType> { new EBayListingVariationDOType { SKU = "T3-M", Quantity = 2 } }));
            Assert.Equal(new object[] { "T3-M" }, db.GetListingTemplateVariations(templateID).Rows.Cast<DataRow>().Select(r => r["SKU"]));
        }

        [Fact]
        public void VariationPicturesCompatibilitiesAndShippingOverridesAreReadAndOverridesDeleted()
        {
            long templateID = TestRows.Template(db, TestRows.Product(db, "Children T4"));
            long pictureID = TestRows.Insert(db, TableNamesEnum.Pictures, "PictureID", "LocalPath", @"C:\pics\t4.jpg");
            TestRows.Insert(db, TableNamesEnum.ListingTemplateVariationPictures, null, "ListingTemplateID", templateID, "VariationSpecificValue", "Red", "PictureID", pictureID);
            TestRows.Insert(db, TableNamesEnum.ListingTemplateCompatibilities, "CompatibilityID", "ListingTemplateID", templateID, "CompatibilityNamesAndValues", "Make=Ford");
            TestRows.Insert(db, TableNamesEnum.ListingTemplateCompatibilities, "CompatibilityID", "ListingTemplateID", templateID, "CompatibilityNamesAndValues", "Make=Audi");
            foreach (long priority in new long[] { 2, 1 })
            {
                TestRows.Insert(db, TableNamesEnum.ListingTemplateShippingCostOverride, null, "ListingTemplateID", templateID, "ShippingServiceType", "Domestic", "ShippingServicePriority", priority, "ShippingServiceCost", 4.5m);
            }

            Assert.Equal(@"C:\pics\t4.jpg", db.GetListingTemplateVariationPictures(templateID).Rows[0]["LocalPath"]);
            Assert.Equal("Red", db.GetAllVariationPicturesForListingTemplateID(templateID).Rows[0]["VariationSpecificValue"]);
            Assert.Equal(new object[] { "Make=Ford", "Make=Audi" }, db.GetListingTemplateCompatibilitiesByListingTemplateID(templateID).Rows.Cast<DataRow>().Select(r => r["CompatibilityNamesAndValues"]));
            Assert.Equal(new long[] { 1, 2 }, db.GetListingTemplateShippingCostOverride(templateID).Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["ShippingServicePriority"])));

            db.DeleteShippingCostOverride(true, templateID);
            Assert.Empty(db.GetListingTemplateShippingCostOverride(templateID).Rows.Cast<DataRow>());
        }

        [Fact]
        public void ASubmittedTemplateLosesItsErrorAndWaitingFlag()
        {
            long templateID = TestRows.Template(db, TestRows.Product(db, "Submitted T5"), "SubmissionError", "failed", "WaitingToUpload", true);

            db.UpdateListingTemplateToShowItWasSubmitted(templateID);

            DataRow row = Template(templateID);
            Assert.Equal(DBNull.Value, row["SubmissionError"]);
            Assert.False((bool)row["WaitingToUpload"]);
            Assert.True((DateTime.UtcNow - Convert.ToDateTime(row["DateLastListingCreated"])).TotalMinutes < 5);
        }

        [Fact]
        public void DeletingATemplateTakesItsProductOnlyWhenNothingElseUsesIt()
        {
            long ownProduct = TestRows.Product(db, "Deleted T6");
            long sharedProduct = TestRows.Product(db, "Shared T6");
            long own = TestRows.Template(db, ownProduct);
            long shared = TestRows.Template(db, sharedProduct);
            TestRows.Listing(db, sharedProduct, "T6-1");
            TestRows.Insert(db, TableNamesEnum.ListingTemplateShippingCostOverride, null, "ListingTemplateID", own, "ShippingServiceType", "Domestic", "ShippingServicePriority", 1L, "ShippingServiceCost", 1m);

            db.DeleteAllListingTemplateRelatedData(own);
            db.DeleteAllListingTemplateRelatedData(shared);
            long plain = TestRows.Template(db, sharedProduct);
            db.DeleteListingTemplateByID(plain);

            Assert.Equal(0, db.ExecuteCountSQL("SELECT COUNT(*) FROM ListingTemplates WHERE ListingTemplateID IN (" + own + ", " + shared + ", " + plain + ")"));
            Assert.Empty(db.GetListingTemplateShippingCostOverride(own).Rows.Cast<DataRow>());
            Assert.Empty(db.GetProductById(ownProduct).Rows.Cast<DataRow>());
            Assert.Single(db.GetProductById(sharedProduct).Rows.Cast<DataRow>());
        }
    }
}
