/*
 * Checks the database's Shopify store methods using products built from a Shopify-style JSON
 * template. Products are saved, saved again, read back through each sub-object table, found by
 * SKU, and deleted with their variants and sub-objects, and inventory locations and levels are
 * upserted. Both product tests take their database from DatabaseFixture.Db, and the asserts pick
 * out rows by fixed product ids and SKU prefixes. Product is the only source of product rows: each
 * call's id, with offsets for its parts, and its SKU prefix decide which rows a test can find
 * again.
 */
using System;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using ShopifyShared.Model;
using ShopifyShared.Utils;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Shopify products with their images, metafields, options and variants, inventory locations
    /// and levels, and the listing's link to its product.
    /// </summary>
    [Collection("Database")]
    public class ShopifyStoreTests
    {
        /// <summary>
        /// The collection fixture that xUnit passes to the constructor; the product tests read the
        /// database from its Db property.
        /// </summary>
        private readonly DatabaseFixture fixture;

        public ShopifyStoreTests(DatabaseFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Fills the JSON template and hands it to ProductModelCreator. PUBLISHED becomes a
        /// timestamp or null, each 'SKU-' becomes the prefix plus a dash, and each ID placeholder
        /// becomes id plus an offset. The numbered placeholders are replaced before the bare ID
        /// because ID is a prefix of ID1 to ID6; replacing it first would turn ID2 into 70002. For
        /// id 7000 the image gets 7001, the variants 7002 and 7003 (also the image's variant_ids),
        /// the metafields 7004 and 7006, and the option 7005.
        /// </summary>
        private static ShopifyProduct Product(long id, string skuPrefix, bool published) => ProductModelCreator.CreateModel(JObject.Parse((@"{'id':ID,'title':'Nano','body_html':'<p>Small</p>','created_at':'2024-01-02T10:00:00Z',
            'handle':'nano','published_at':PUBLISHED,'updated_at':null,'vendor':'Acme',
            'images':[{'id':ID1,'product_id':ID,'position':1,'created_at':'2024-01-02T10:00:00Z','updated_at':'2024-01-02T10:00:00Z','src':'http://img/a.jpg','variant_ids':[ID2,ID3]}],
            'metafields':[{'id':ID4,'namespace':'global','key':'care','value':'Dry','value_type':'string','description':null,'owner_id':ID,'owner_resource':'product','created_at':'2024-01-02T10:00:00Z','updated_at':'2024-01-02T10:00:00Z'},
              {'id':ID6,'namespace':'global','key':'origin','value':'Oslo','value_type':'string','description':null,'owner_id':ID,'owner_resource':'product','created_at':'2024-01-02T10:00:00Z','updated_at':'2024-01-02T10:00:00Z'}],
            'options':[{'id':ID5,'product_id':ID,'name':'Color','position':1,'values':['Pink','Red']}],
            'variants':[
              {'id':ID2,'product_id':ID,'title':'Pink','price':'199.00','sku':'SKU-PINK','position':1,'inventory_policy':'continue','compare_at_price':'249.50','fulfillment_service':'manual','inventory_management':'shopify','option1':'Pink','option2':null,'option3':null,'taxable':true,'barcode':'1234','grams':567,'weight':1.25,'weight_unit':'lb','inventory_item_id':ID2,'inventory_quantity':10,'old_inventory_quantity':10,'requires_shipping':true},
              {'id':ID3,'product_id':ID,'title':'Red','price':'9.50','sku':'SKU-RED','position':2,'compare_at_price':null,'inventory_management':null,'option1':'Red','taxable':false,'weight_unit':'kg','inventory_quantity':0,'requires_shipping':false}]}")
            .Replace("PUBLISHED", published ? "'2024-01-02T10:00:00Z'" : "null").Replace("SKU-", skuPrefix + "-")
            .Replace("ID1", (id + 1).ToString()).Replace("ID2", (id + 2).ToString()).Replace("ID3", (id + 3).ToString()).Replace("ID4", (id + 4).ToString()).Replace("ID5", (id + 5).ToString()).Replace("ID6", (id + 6).ToString()).Replace("ID", id.ToString())));

        [Fact]
        public void ProductsAreSavedWithTheirSubObjectsAndFoundBySku()
        {
            var db = fixture.Db;
            // This product is unpublished and has NANO SKUs, while the next one is published and
            // has MINI SKUs, so the publish-status and SKU checks below have one of each.
            ShopifyProduct nano = Product(7000, "NANO", false);
            db.SaveShopifyProduct(nano);
            db.SaveShopifyProduct(Product(8000, "MINI", true));
            // The first SysId is kept because saving the same object again gives it a new SysId
            // and leaves no row under the old one, so a save replaces the stored product rather
            // than updating it in place.
            long firstSysId = nano.SysId;
            db.SaveShopifyProduct(nano);
            Assert.NotEqual(firstSysId, nano.SysId);
            Assert.Equal(0, db.GetShopifyProductBySysId(firstSysId).Rows.Count);

            // Single() also proves that the second save left exactly one row for product id 7000.
            DataRow product = db.GetShopifyProductByProductId(7000).Rows.Cast<DataRow>().Single();
            Assert.Equal(nano.SysId, Convert.ToInt64(product["SysId"]));
            // Products built from Shopify JSON are stored with the creation source Imported.
            Assert.Equal("Imported", product["CreationSource"]);
            Assert.Contains(7000L, db.GetAllShopifyProductsByPublishStatus(false).Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["Id"])));
            // An image's variant ids are stored as one comma-joined string, here 7000 plus the
            // offsets 2 and 3.
            Assert.Equal("7002,7003", db.GetAllShopifyProductImagesForSysId(nano.SysId).Rows[0]["VariantIds"]);
            // Metafields are read for an owner type, and the values are sorted before comparing
            // because the row order is not part of the check.
            Assert.Equal(new[] { "Dry", "Oslo" }, db.GetAllShopifyMetafieldsForSysId(nano.SysId, "Product").Rows.Cast<DataRow>().Select(r => (string)r["Value"]).OrderBy(v => v));
            // The option values Pink and Red are stored joined by a double pipe.
            Assert.Equal("Pink||Red", db.GetAllShopifyProductOptionsForSysId(nano.SysId).Rows[0]["Values"]);
            Assert.Equal(2, db.GetAllShopifyProductVariantsForSysId(nano.SysId).Rows.Count);

            // The prefix replacement gives the red variant the SKU NANO-RED, and its price comes
            // from the template's 9.50.
            DataTable variant = db.GetShopifyVariantBySKU("NANO-RED");
            Assert.Equal(9.50m, Convert.ToDecimal(variant.Rows.Cast<DataRow>().Single()["Price"]));
            Assert.Contains("MINI-PINK", db.GetAllUniqueShopifySKUs().Rows.Cast<DataRow>().Select(r => (string)r["SKU"]));

            // The Shopify grid and its duplicate-SKU folder run on the created tables.
            db.SaveShopifyProduct(Product(9000, "NANO", true));
            // The product saved just above reuses the NANO prefix, so NANO-PINK now belongs to two
            // products while MINI-PINK belongs to one. The grid query is the default view's FROM
            // clause with a SELECT of the variant SKU, through the spv alias, put in front of it.
            string grid = "SELECT spv.SKU " + DatabaseManager.BaseSQLServerDatabaseManagerType.GetShopifyListingsDefaultViewSQLFromClause();
            Assert.Contains("MINI-RED", db.ExecuteSelectSQL(grid).Rows.Cast<DataRow>().Select(r => (string)r["SKU"]));
            // The duplicate-SKU condition is joined on with AND, so the default FROM clause has to
            // end inside a WHERE clause for this query to run.
            var duplicates = db.ExecuteSelectSQL(grid + " AND " + db.GetCountOfAllShopifyProductsHavingDuplicateSKUWhereClause()).Rows.Cast<DataRow>().Select(r => (string)r["SKU"]).ToList();
            Assert.Contains("NANO-PINK", duplicates);
            Assert.DoesNotContain("MINI-PINK", duplicates);
        }

        [Fact]
        public void VariantsAndProductsAreDeletedAndListingsUnlinked()
        {
            var db = fixture.Db;
            // The product id 9000 is the id that the listing is linked to and that the delete
            // calls below use.
            ShopifyProduct product = Product(9000, "DEL", true);
            db.SaveShopifyProduct(product);
            // Creates a listing row through the social account tests' helper and keeps its
            // ListingID.
            long listingID = SocialAccountTests.AddListing(db, "Linked", "US", "seller-sh", "930001");
            // Linking writes the Shopify product id into the listing's ShopifyId column, which is
            // then read back with plain SQL.
            db.UpdateShopifyIdForListingId(listingID, 9000);
            Assert.Equal(9000L, Convert.ToInt64(db.ExecuteSelectSQL("SELECT ShopifyId FROM Listing WHERE ListingID = " + listingID).Rows[0][0]));

            // The variant is deleted by its Shopify variant id, which leaves the red one, while
            // the count is looked up by the product's SysId.
            db.DeleteShopifyProductVariant(product.Variants[0].VariantId);
            Assert.Equal(1, db.GetCountOfVariantsForShopifyProductId(product.SysId));
            // Deleting all variants takes the Shopify product id 9000, not the SysId.
            db.DeleteAllShopifyProductVariantsForProduct(9000);
            Assert.Equal(0, db.GetCountOfVariantsForShopifyProductId(product.SysId));

            // A product made locally from a file, with only a title set, is saved again in the
            // same way: the row under its first SysId is gone afterwards.
            var local = new ShopifyProduct(CreationSourceEnum.File) { Title = "Made here" };
            db.SaveShopifyProduct(local);
            long localSysId = local.SysId;
            db.SaveShopifyProduct(local);
            Assert.Equal(0, db.GetShopifyProductBySysId(localSysId).Rows.Count);

            // Deleting by product id removes the product row, its images, metafields and options,
            // and sets ShopifyId on the linked listing to DBNull rather than deleting the listing.
            db.DeleteShopifyProductAndAllSubObjectsByProductId(9000);
            Assert.Equal(0, db.GetShopifyProductBySysId(product.SysId).Rows.Count);
            Assert.Equal(0, db.GetAllShopifyProductImagesForSysId(product.SysId).Rows.Count);
            // The metafield and option counts are added, so both must be zero for the sum to be
            // zero.
            Assert.Equal(0, db.GetAllShopifyMetafieldsForSysId(product.SysId, "Product").Rows.Count + db.GetAllShopifyProductOptionsForSysId(product.SysId).Rows.Count);
            Assert.Equal(DBNull.Value, db.ExecuteSelectSQL("SELECT ShopifyId FROM Listing WHERE ListingID = " + listingID).Rows[0][0]);
        }

        [Fact]
        public void InventoryLocationsAndLevelsAreUpserted()
        {
            var db = fixture.Db;
            // The location is parsed from Shopify location JSON; its Id 905684977 is what the
            // second save matches.
            var location = InventoryLocationModelCreator.CreateModel(JObject.Parse("{'id':905684977,'name':'Warehouse','address1':'1 Main St','address2':null,'city':'Ottawa','zip':'K1A','province':'Ontario','country':'CA','phone':null,'created_at':'2024-01-02T10:00:00Z','updated_at':null,'country_code':'CA','country_name':'Canada','province_code':'ON','legacy':false,'active':true,'admin_graphql_api_id':'gid://x'}"));
            db.SaveShopifyInventoryLocation(location);
            // Saving again with a changed name updates the existing row, and the Single() below
            // proves that no second row was added.
            location.Name = "Main warehouse";
            db.SaveShopifyInventoryLocation(location);
            DataTable locations = db.ExecuteSelectSQL("SELECT * FROM Shopify_InventoryLocations WHERE Id = 905684977");
            Assert.Equal("Main warehouse", locations.Rows.Cast<DataRow>().Single()["Name"]);

            // A level is identified by its inventory item and its location.
            var level = InventoryLevelCreator.CreateModel(JObject.Parse("{'inventory_item_id':808950810,'location_id':905684977,'available':6,'updated_at':'2024-01-02T10:00:00Z'}"));
            // SaveShopifyInventoryLevel returns true on each of the three saves here, whether it
            // inserts or updates.
            Assert.True(db.SaveShopifyInventoryLevel(level));
            level.Available = 4;
            Assert.True(db.SaveShopifyInventoryLevel(level));
            // Saving the level under location 1 adds a second row for the same item and leaves the
            // first row in place with Available 4. Ordering by LocationId descending lists
            // 905684977 first and then 1, so both rows read 4.
            level.LocationId = 1;
            Assert.True(db.SaveShopifyInventoryLevel(level));
            Assert.Equal(new[] { 4L, 4L }, db.ExecuteSelectSQL("SELECT Available FROM Shopify_InventoryLevels WHERE InventoryItemId = 808950810 ORDER BY LocationId DESC").Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r[0])));
        }
    }
}
