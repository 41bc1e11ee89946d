/*
 * Runs the static CreateModel methods of the Shopify model creators on two kinds of input:
 * JObjects shaped like store API replies, and DataRows built by Row with typed columns. The JSON
 * case is a product with nested images, metafields, options and variants, where prices arrive as
 * strings and null fields become null properties. The DataRow cases check that DBNull maps to null
 * and that stored comma-joined text is split back into a list. The location, inventory location
 * and inventory level creators are each read once, and each treats ids and nulls in its own way.
 */
using System;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using ShopifyShared.Model;
using ShopifyShared.Utils;
using Xunit;

namespace BackEnd.Tests.Shopify
{
    /// <summary>
    /// The 005 creators, on store-style JSON and on rows shaped as the database gives them.
    /// </summary>
    public class ShopifyModelCreatorTests
    {
        /// <summary>
        /// The second variant omits several fields and sets compare_at_price and
        /// inventory_management to null, which the red assertions below depend on.
        /// </summary>
        private const string ProductJson = @"{'id':632910392,'title':'Nano','body_html':'<p>Small</p>','created_at':'2024-01-02T10:00:00Z',
            'gift_card':false,'handle':'nano','product_type':'Players','published_at':null,'published_scope':'web','tags':'music',
            'template_suffix':null,'updated_at':'2024-01-03T10:00:00Z','vendor':'Acme',
            'images':[{'id':850703190,'product_id':632910392,'position':1,'created_at':'2024-01-02T10:00:00Z','updated_at':'2024-01-02T10:00:00Z','src':'http://img/a.jpg','variant_ids':[808950810]}],
            'metafields':[{'id':5,'namespace':'global','key':'care','value':'Dry','value_type':'string','description':null,'owner_id':632910392,'owner_resource':'product','created_at':'2024-01-02T10:00:00Z','updated_at':'2024-01-02T10:00:00Z'}],
            'options':[{'id':594680422,'product_id':632910392,'name':'Color','position':1,'values':['Pink','Red']}],
            'variants':[
              {'id':808950810,'product_id':632910392,'title':'Pink','price':'199.00','sku':'NANO-PINK','position':1,'inventory_policy':'continue','compare_at_price':'249.50',
               'fulfillment_service':'manual','inventory_management':'shopify','option1':'Pink','option2':null,'option3':null,'taxable':true,'barcode':'1234',
               'grams':567,'weight':1.25,'weight_unit':'lb','inventory_item_id':1001,'inventory_quantity':10,'old_inventory_quantity':10,'requires_shipping':true},
              {'id':808950811,'product_id':632910392,'title':'Red','price':'9.50','sku':'NANO-RED','position':2,'compare_at_price':null,
               'inventory_management':null,'option1':'Red','taxable':false,'weight_unit':'kg','inventory_quantity':0,'requires_shipping':false}]}";

        [Fact]
        public void ProductIsReadFromJsonWithImagesMetafieldsOptionsAndVariants()
        {
            ShopifyProduct product = ProductModelCreator.CreateModel(JObject.Parse(ProductJson));

            // A product read from JSON is marked Imported; in the DataRow case the source comes
            // from the CreationSource column instead.
            Assert.Equal(CreationSourceEnum.Imported, product.CreationSource);
            Assert.Equal(632910392, product.Id);
            Assert.Equal("Nano", product.Title);
            // There is no published key and published_at is null, and Published comes out false.
            Assert.False(product.Published);
            Assert.NotNull(product.UpdatedAt);
            // variant_ids keeps its numbers as longs.
            Assert.Equal(new long[] { 808950810 }, product.Images.Single().VariantIds);
            Assert.Equal("care", product.Metafields.Single().Key);

            ShopifyProductOption option = product.Options.Single();
            Assert.Equal("Color", option.Name);
            Assert.Equal(1, option.Position);
            Assert.Equal(new[] { "Pink", "Red" }, option.Values);

            ShopifyProductVariant pink = product.Variants[0];
            // price and compare_at_price arrive as strings and parse to the decimals 199.00 and
            // 249.50.
            Assert.Equal(199.00m, pink.Price);
            Assert.Equal(249.50m, pink.CompareAtPrice);
            // grams is a JSON integer but lands in a decimal property.
            Assert.Equal(567m, pink.Grams);
            Assert.Equal(InventoryManagementEnum.shopify, pink.InventoryManagement);
            Assert.Equal(WeightUnitEnum.lb, pink.WeightUnit);
            Assert.Equal(1001, pink.Inventory_Item_Id);
            Assert.True(pink.Taxable && pink.RequiresShipping);

            ShopifyProductVariant red = product.Variants[1];
            // A null inventory_management gives a null enum rather than a default member, and a
            // null compare_at_price gives a null decimal.
            Assert.Null(red.InventoryManagement);
            Assert.Null(red.CompareAtPrice);
            Assert.Equal(WeightUnitEnum.kg, red.WeightUnit);
            // option1 is copied as text, apart from the option list.
            Assert.Equal("Red", red.Option1);
        }

        [Fact]
        public void ProductImageAndMetafieldAreReadFromDataRows()
        {
            DateTime saved = new DateTime(2024, 5, 6);
            // Id is DBNull, so Row types that column as object and the product's Id must come back
            // null. CreationSource is stored as the enum member's name.
            ShopifyProduct product = ProductModelCreator.CreateModel(Row(("SysId", 7L), ("Id", DBNull.Value), ("Title", "Mug"),
                ("CreationSource", "File"), ("Published", true), ("GiftCard", false), ("DateCreated", saved)));
            // VariantIds is stored as comma-joined text, and the doubled comma leaves an empty
            // piece between 11 and 22.
            ShopifyProductImage image = ImageModelCreator.CreateModel(Row(("ImageId", 3L), ("SP_SysId", 7L), ("Position", 2L),
                ("Src", "http://img/m.jpg"), ("VariantIds", "11,,22")));
            ShopifyMetafield metafield = MetafieldModelCreator.CreateModel(Row(("MetafieldId", 9L), ("Key", "care"), ("Value", "Dry"), ("OwnerId", DBNull.Value)));

            Assert.Equal(CreationSourceEnum.File, product.CreationSource);
            Assert.Equal(7, product.SysId);
            Assert.Null(product.Id);
            Assert.True(product.Published);
            // The stored DateCreated value comes back unchanged.
            Assert.Equal(saved, product.DateCreated);
            // A product row carries no variants, so the list is empty rather than null.
            Assert.Empty(product.Variants);

            Assert.Equal(2, image.Position);
            // The Int64 Position column gives 2, and the empty piece is skipped, leaving just 11
            // and 22.
            Assert.Equal(new long[] { 11, 22 }, image.VariantIds);

            Assert.Equal(9, metafield.MetafieldId);
            Assert.Equal("Dry", metafield.Value);
            // A DBNull OwnerId gives null.
            Assert.Null(metafield.OwnerId);
        }

        [Fact]
        public void LocationIsReadWithItsIdAsText()
        {
            ShopifyLocation location = LocationModelCreator.CreateModel(JObject.Parse(
                "{'id':487838322,'name':'Store','active':true,'legacy':false,'city':'Ottawa','country_code':'CA','created_at':'2024-01-02T10:00:00Z','updated_at':null}"));

            // The numeric JSON id comes back as the string "487838322".
            Assert.Equal("487838322", location.Id);
            Assert.True(location.Active);
            Assert.Equal("Ottawa", location.City);
            // The created_at text becomes a value, while the null updated_at stays null.
            Assert.NotNull(location.Created_at);
            Assert.Null(location.Updated_at);
        }

        [Fact]
        public void InventoryLocationLeavesNullValuesUnset()
        {
            ShopifyInventoryLocation location = InventoryLocationModelCreator.CreateModel(JObject.Parse(
                @"{'id':905684977,'name':'Warehouse','address1':'1 Main St','address2':null,'city':'Ottawa','zip':'K1A','province':'Ontario','country':'CA',
                   'phone':null,'created_at':'2024-01-02T10:00:00Z','updated_at':null,'country_code':'CA','country_name':'Canada','province_code':'ON',
                   'legacy':false,'active':true,'admin_graphql_api_id':'gid://shopify/Location/905684977'}"));

            // Here the id stays numeric, unlike ShopifyLocation's string id.
            Assert.Equal(905684977, location.Id);
            Assert.Equal("1 Main St", location.Address1);
            // Null JSON values such as address2 and updated_at leave their properties unset.
            Assert.Null(location.Address2);
            Assert.Null(location.Updated_at);
            Assert.Equal(true, location.Active);
            Assert.Equal(false, location.Legacy);
        }

        [Fact]
        public void InventoryLevelIsRead()
        {
            ShopifyInventoryLevel level = InventoryLevelCreator.CreateModel(JObject.Parse(
                "{'inventory_item_id':808950810,'location_id':905684977,'available':6,'updated_at':'2024-01-02T10:00:00Z','admin_graphql_api_id':'gid://x'}"));

            Assert.Equal(808950810, level.InventoryItemId);
            Assert.Equal(905684977, level.LocationId);
            Assert.Equal(6, level.Available);
            // updated_at is parsed, and only its year is checked.
            Assert.Equal(2024, level.UpdatedAt.Year);

            // An untracked item's level has no count.
            ShopifyInventoryLevel untracked = InventoryLevelCreator.CreateModel(JObject.Parse(
                "{'inventory_item_id':808950811,'location_id':905684977,'available':null,'updated_at':'2024-01-02T10:00:00Z'}"));
            // A null available reads as 0, not null.
            Assert.Equal(0, untracked.Available);
        }

        /// <summary>
        /// One row of a table whose columns take the types of the values given.
        /// </summary>
        private static DataRow Row(params (string Name, object Value)[] cells)
        {
            // Each column takes the CLR type of its value: 7L gives Int64 and "Mug" gives String.
            // A DBNull carries no useful type, so its column is object.
            DataTable table = new DataTable();
            foreach (var cell in cells)
                table.Columns.Add(cell.Name, cell.Value is DBNull ? typeof(object) : cell.Value.GetType());
            // Rows.Add takes the values in column order, adds the row and returns it, so the row
            // stays attached to its table.
            return table.Rows.Add(cells.Select(cell => cell.Value).ToArray());
        }
    }
}
