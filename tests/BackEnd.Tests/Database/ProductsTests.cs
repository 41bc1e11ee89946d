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
    /// Products: lookups, counts of their use, notes and custom fields, flags, delete with data.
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
        public void ProductsAreFoundByIdTitleAndInventory()
        {
            long first = TestRows.Product(db, "Lamp P1", 701);
            long second = TestRows.Product(db, "Lamp P1", 701);

            Assert.Equal("Lamp P1", db.GetProductById(first).Rows[0]["Title"]);
            Assert.Empty(db.GetProductById(-1).Rows.Cast<DataRow>());
            Assert.Equal(second, Convert.ToInt64(db.GetLatestProductByTitle("Lamp P1").Rows[0]["ProductID"]));
            Assert.Equal(new[] { second, first }, db.GetAllProductsByInventoryID(701).Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["ProductID"])));
        }

        [Fact]
        public void UseOfAProductIsCounted()
        {
            long used = TestRows.Product(db, "Used P2");
            long unused = TestRows.Product(db, "Unused P2");
            long listingID = TestRows.Listing(db, used, "P2-1");
            TestRows.Listing(db, used, "P2-2");
            TestRows.Template(db, used);

            Assert.Equal(2, db.GetCountOfListingsForProduct(used));
            Assert.Equal(2, db.GetCntOfListingsUsingProduct(used));
            Assert.Equal(1, db.GetCountOfListingTemplatesForProduct(used));
            var unusedIDs = db.GetAllUnusedProducts().Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["ProductID"])).ToList();
            Assert.Contains(unused, unusedIDs);
            Assert.DoesNotContain(used, unusedIDs);
            Assert.True(db.GetCountOfProducts() >= 2);
        }

        [Fact]
        public void NotesAndCustomFieldsAreStoredAndBlankClearsThem()
        {
            long productID = TestRows.Product(db, "Notes P3");
            long listingID = TestRows.Listing(db, productID, "P3-1");
            long templateID = TestRows.Template(db, productID);

            db.UpdateNotes(false, listingID, "listing note");
            db.UpdateNotes(true, templateID, "template note");
            db.UpdateCustomFieldNamesAndValues(listingID, "Color=Red");
            Assert.Equal("listing note", db.GetListingByeBayItemID("P3-1").Rows[0]["Notes"]);
            Assert.Equal("Color=Red", db.GetListingByeBayItemID("P3-1").Rows[0]["CFNamesAndValues"]);
            Assert.Equal("template note", db.ExecuteSelectSQL("SELECT Notes FROM ListingTemplates WHERE ListingTemplateID = " + templateID).Rows[0][0]);

            db.UpdateNotes(false, listingID, "  ");
            db.UpdateCustomFieldNamesAndValues(listingID, "");
            Assert.Equal(DBNull.Value, db.GetListingByeBayItemID("P3-1").Rows[0]["Notes"]);
            Assert.Equal(DBNull.Value, db.GetListingByeBayItemID("P3-1").Rows[0]["CFNamesAndValues"]);
        }

        [Fact]
        public void ObsoleteAndInventoryTrackingFlagsAreSetOnTheProducts()
        {
            long a = TestRows.Product(db, "Flag P4a", 704);
            long b = TestRows.Product(db, "Flag P4b", 705);

            db.MarkObsoleteStatus(new List<long> { a, b }, true);
            db.SetInventoryTrackingStatus(new List<long> { a, b }, true);
            TestRows.Insert(db, TableNamesEnum.Inventory, null, "InventoryID", 704L, "QtyInStock", 3);

            Assert.True((bool)db.GetProductById(b).Rows[0]["IsObsolete"]);
            var tracked = db.GetAllProductsTrackingInventory().Rows.Cast<DataRow>().Where(r => r["Title"].ToString().StartsWith("Flag P4")).ToList();
            Assert.Equal(a, Convert.ToInt64(Assert.Single(tracked)["ProductID"]));
            Assert.Equal(3, Convert.ToInt32(tracked[0]["QtyInStock"]));

            db.SetInventoryTrackingStatus(new List<long> { a }, false);
            Assert.False((bool)db.GetProductById(a).Rows[0]["TrackInventory"]);
        }

        [Fact]
        public void DeletingAProductRemovesItsDataAndJoinsItsRevisionChain()
        {
            long grand = TestRows.Product(db, "Rev P5a");
            long parent = TestRows.Insert(db, TableNamesEnum.Products, "ProductID", "Title", "Rev P5b", "RevisedFromProductID", grand);
            long child = TestRows.Insert(db, TableNamesEnum.Products, "ProductID", "Title", "Rev P5c", "RevisedFromProductID", parent);
            TestRows.Insert(db, TableNamesEnum.ProductsDescription, null, "ProductID", parent, "Description", "d");
            TestRows.Insert(db, TableNamesEnum.ProductPictures, null, "ProductID", parent, "PictureID", 1L, "Sno", 1L);

            db.DeleteProduct(parent);
            db.DeleteProduct(-1);

            Assert.Empty(db.GetProductById(parent).Rows.Cast<DataRow>());
            Assert.Equal(grand, Convert.ToInt64(db.GetProductById(child).Rows[0]["RevisedFromProductID"]));
            Assert.Empty(db.GetProductPictures(parent).Rows.Cast<DataRow>());
            Assert.Equal(0, db.ExecuteCountSQL("SELECT COUNT(*) FROM ProductsDescription WHERE ProductID = " + parent));
        }

        [Fact]
        public void AProductObjectListsTheConsignorsAndPolicies()
        {
            TestRows.Insert(db, TableNamesEnum.Consignors, "ConsignorID", "ConsignorName", "Ann P6");
            TestRows.Insert(db, TableNamesEnum.ConsignorPolicies, "ConsignorPolicyID", "PolicyName", "Half P6", "DateCreated", DateTime.UtcNow);
            ProductDOType.AvailableConsignors = null;

            var product = new ProductDOType(db);

            Assert.Contains(ProductDOType.AvailableConsignors, c => c.ConsignorName == "Ann P6");
            Assert.Contains(ProductDOType.AvailableConsignorPolicies, p => p.PolicyName == "Half P6");
            Assert.False(product.Validate());
            product.Title = "t";
            product.MeasurementSystem = "English";
            Assert.True(product.Validate());
        }
    }
}
