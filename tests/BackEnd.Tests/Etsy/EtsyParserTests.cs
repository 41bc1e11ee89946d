/*
 * Feeds JSON written with single quotes, which Json.NET parses, to the static
 * CreateFromApiResponse parsers of the Etsy model types and checks the fields they fill. Most
 * replies wrap their records in a "results" array, but the inventory products arrive as a bare
 * array and the shipping and payment templates also as a lone object. The cases pin down three
 * things: how list-valued fields are flattened into comma-joined strings, which absent keys become
 * null rather than a default, and how nested objects go through the same parsers. Nested objects
 * include a user's shops, a listing's inventory, images and translations, and a taxonomy node's
 * children. The taxonomy case also writes a parsed node back with GetAsJson and reads the result.
 */
using System.Linq;
using EtsyAPIManager.Model;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests.Etsy
{
    /// <summary>
    /// The 004 parsers, on Etsy-style replies with a "results" array.
    /// </summary>
    public class EtsyParserTests
    {
        /// <summary>
        /// A full shop record, used both as a top-level result and as the element of a user's Shops
        /// array, so the same fields are checked through two paths.
        /// </summary>
        private const string ShopJson = "{'shop_id':11,'shop_name':'Anvil','user_id':7,'creation_tsz':1500000000,'title':'Tools','currency_code':'USD','is_vacation':true,'listing_active_count':4,'languages':['en-US','de']}";

        [Fact]
        public void ShopsAreReadWithTheirLanguagesJoined()
        {
            // The second shop omits shop_name, is_vacation and listing_active_count and has an
            // empty languages array; the empty-string and false assertions below rest on that.
            var shops = EtsyShop.CreateFromApiResponse(JObject.Parse("{'results':[" + ShopJson + ",{'shop_id':12,'user_id':7,'creation_tsz':1,'languages':[]}]}"));

            Assert.Equal(2, shops.Count);
            Assert.Equal("Anvil", shops[0].ShopName);
            Assert.True(shops[0].IsVacation);
            Assert.Equal(4, shops[0].ListingActiveCount);
            // The array ['en-US','de'] comes back as the single string "en-US,de": the elements
            // are joined by a comma with no spaces.
            Assert.Equal("en-US,de", shops[0].Languages);
            // An empty languages array gives an empty string, not null; compare the second listing
            // below, whose tags key is missing altogether and stays null.
            Assert.Equal("", shops[1].Languages);
            // A missing is_vacation reads as false.
            Assert.False(shops[1].IsVacation);
        }

        [Fact]
        public void ShopTimestampsAreReadToTheSecond()
        {
            var shop = EtsyShop.CreateFromApiResponse(JObject.Parse("{'results':[{'shop_id':13,'user_id':7,'creation_tsz':1571234567,'last_updated_tsz':1450000999,'languages':[]}]}")).Single();

            // Both Unix-second values compare equal to doubles, so nothing is lost in the
            // conversion; LastUpdatedTsz is nullable and is read through Value.
            Assert.Equal((1571234567d, 1450000999d), (shop.CreationTsz, shop.LastUpdatedTsz.Value));
        }

        [Fact]
        public void UsersAreReadWithTheirShopsAndANullShopsStaysNull()
        {
            // The Shops key is capitalised, unlike the snake_case fields, and the first user's
            // shops are the ShopJson record read as a shop.
            var users = EtsyUser.CreateFromApiResponse(JObject.Parse("{'results':[{'user_id':7,'login_name':'smith','primary_email':'s@x.org','creation_tsz':1,'awaiting_feedback_count':2,'Shops':[" + ShopJson + "]},{'user_id':8,'creation_tsz':1,'awaiting_feedback_count':0,'Shops':null}]}"));

            Assert.Equal("smith", users[0].LoginName);
            Assert.Equal(11, users[0].Shops.Single().ShopId);
            // An explicit JSON null for Shops gives a null list, not an empty one.
            Assert.Null(users[1].Shops);
        }

        [Fact]
        public void ShopSectionsTakeTheShopIdFromTheCaller()
        {
            // The shop id 99 is passed in by the caller because section records carry none, and
            // every section gets it.
            var sections = EtsyShopSection.CreateFromApiResponse(99, JObject.Parse("{'results':[{'shop_section_id':1,'title':'Hammers','rank':2,'active_listing_count':5},{'shop_section_id':2,'title':'Tongs'}]}"));

            Assert.Equal(new[] { "Hammers", "Tongs" }, sections.Select(s => s.Title));
            Assert.All(sections, s => Assert.Equal(99, s.ShopId));
            Assert.Equal(5, sections[0].ActiveListingCount);
            // The second section has no rank key, so the nullable Rank stays null.
            Assert.Null(sections[1].Rank);
        }

        [Fact]
        public void ShippingTemplatesAreReadFromAListOrASingleObject()
        {
            var list = EtsyShippingTemplate.CreateFromApiResponse(JObject.Parse("{'results':[{'shipping_template_id':3,'title':'Std','min_processing_days':1,'max_processing_days':3},{'shipping_template_id':4}]}"));
            // There is no results wrapper here: the parser also takes the template object itself
            // and returns a one-element list.
            var single = EtsyShippingTemplate.CreateFromApiResponse(JObject.Parse("{'shipping_template_id':5,'origin_country_id':209}"));

            Assert.Equal(new long[] { 3, 4 }, list.Select(t => t.ShippingTemplateId));
            Assert.Equal(3, list[0].MaxProcessingDays);
            Assert.Equal(209, single.Single().OriginCountryId);
        }

        [Fact]
        public void PaymentTemplatesAreReadFromAListOrASingleObject()
        {
            var list = EtsyPaymentTemplate.CreateFromApiResponse(JObject.Parse("{'results':[{'payment_template_id':1,'user_id':7,'allow_paypal':true,'paypal_email':'p@x.org'},{'payment_template_id':2,'user_id':7}]}"));
            var single = EtsyPaymentTemplate.CreateFromApiResponse(JObject.Parse("{'payment_template_id':3,'user_id':8,'allow_cc':false}"));

            Assert.Equal(2, list.Count);
            Assert.True(list[0].AllowPaypal);
            // allow_paypal is absent on the second template, so the nullable AllowPaypal stays
            // null.
            Assert.Null(list[1].AllowPaypal);
            Assert.False(single.Single().AllowCC);
        }

        /// <summary>
        /// A bare array of two products. The first has one property value and one offering whose
        /// price is an object; the second has an empty offerings array and no property_values key.
        /// </summary>
        private const string ProductsJson = "[{'product_id':21,'sku':'HAM-1','is_deleted':false,'property_values':[{'property_id':200,'property_name':'Color','scale_id':null,'value_ids':[1,2],'values':['Red','Blue']}],'offerings':[{'offering_id':31,'price':{'amount':1999,'divisor':100,'currency_code':'USD','currency_formatted_short':'$19.99'},'quantity':4,'is_enabled':true}]},{'product_id':22,'offerings':[]}]";

        [Fact]
        public void InventoryProductsAreReadWithPropertyValuesAndOfferings()
        {
            var products = EtsyProduct.CreateFromApiResponse(JArray.Parse(ProductsJson));

            var value = products[0].PropertyValues.Single();
            // value_ids [1,2] becomes "1,2" and values becomes "Red,Blue", the same comma join
            // used for shop languages.
            Assert.Equal("1,2", value.ValueIds);
            Assert.Equal("Red,Blue", value.Values);
            var offering = products[0].Offerings.Single();
            // The nested price object is flattened onto the offering: amount 1999 over divisor
            // 100, with the formatted text kept as given.
            Assert.Equal(1999, offering.Amount);
            Assert.Equal(100, offering.Divisor);
            Assert.Equal("$19.99", offering.CurrencyFormattedShort);
            Assert.Equal(4, offering.Quantity);
            // A missing property_values gives null, while an empty offerings array gives an empty
            // list; the two cases differ.
            Assert.Null(products[1].PropertyValues);
            Assert.Empty(products[1].Offerings);
            // The property value parser returns null for a null token instead of throwing.
            Assert.Null(EtsyPropertyValue.CreateFromApiResponse(null));
        }

        [Fact]
        public void ListingsAreReadWithInventoryImagesAndTranslations()
        {
            // The first listing gets a replacement title and description from a Translations entry
            // and its user id from a nested User object; the second listing has only an id and a
            // null Inventory.
            var json = "{'results':[{'listing_id':501,'state':'active','user_id':1,'title':'Old','description':'Old text','price':12.5,'quantity':3,'who_made':'i_did','item_weight_units':'oz','tags':['iron','forge'],'materials':[],"
                + "'Inventory':[{'products':" + ProductsJson + "}],"
                + "'Images':[{'listing_image_id':61,'listing_id':501,'rank':1,'hex_code':'FF0000','red':255,'is_black_and_white':false,'url_fullxfull':'http://img/61.jpg','full_height':800,'full_width':600},{'listing_image_id':62,'rank':2}],"
                + "'Translations':[{'title':'New','description':'New text'}],'User':{'user_id':9}},"
                + "{'listing_id':502,'Inventory':null}]}";

            var listings = EtsyListing.CreateFromApiResponse(JObject.Parse(json));

            var listing = listings[0];
            // The translated title and description replace the listing's own Old values.
            Assert.Equal("New", listing.Title);
            Assert.Equal("New text", listing.Description);
            // UserId 9 comes from the nested User object, not from the listing's own user_id of 1.
            Assert.Equal(9, listing.UserId);
            // The who_made text maps to the enum member of the same name.
            Assert.Equal(WhoMadeEnum.i_did, listing.WhoMade);
            Assert.Equal("iron,forge", listing.Tags);
            // An empty materials array gives an empty string.
            Assert.Equal("", listing.Materials);
            // Each Inventory entry's products array is read by the product parser tested above.
            Assert.Equal(new long[] { 21, 22 }, listing.Inventory.Single().Products.Select(p => p.ProductId));
            Assert.Equal(new long[] { 61, 62 }, listing.Images.Select(i => i.ListingImageId));
            Assert.Equal("FF0000", listing.Images[0].HexCode);
            Assert.Equal(255, listing.Images[0].Red);
            Assert.Equal(800, listing.Images[0].FullHeight);
            Assert.Equal("http://img/61.jpg", listing.Images[0].UrlFullxFull);
            // The second image has no red key, so Red stays null.
            Assert.Null(listing.Images[1].Red);
            Assert.Null(listings[1].Inventory);
            Assert.Null(listings[1].Tags);
            // With the key absent, IsPrivate reads as false.
            Assert.False(listings[1].IsPrivate);
        }

        [Fact]
        public void TaxonomyTreeIsReadAndWrittenBackToJson()
        {
            // One root with two children. The root has a null parent_id, and each child has empty
            // children_ids and children arrays.
            var json = "{'results':[{'id':1,'level':0,'name':'Tools','parent':null,'parent_id':null,'path':'tools','category_id':100,'children_ids':[2,3],'full_path_taxonomy_ids':[1],"
                + "'children':[{'id':2,'level':1,'name':'Hammers','parent_id':1,'category_id':101,'children_ids':[],'children':[],'full_path_taxonomy_ids':[1,2]},"
                + "{'id':3,'level':1,'name':'Tongs','parent_id':1,'category_id':102,'children_ids':[],'children':[],'full_path_taxonomy_ids':[1,3]}]}]}";

            var tree = Taxonomy.CreateFromApiResponse(JObject.Parse(json));

            var root = tree.Single();
            // children_ids is joined like the other id lists.
            Assert.Equal("2,3", root.Children_ids);
            Assert.Equal("1,3", root.Children[1].Full_path_taxonomy_ids);
            // An empty children array gives null here, and so does an empty children_ids, unlike
            // the empty languages and materials arrays, which give empty strings.
            Assert.Null(root.Children[0].Children);
            Assert.Null(root.Children[0].Children_ids);

            // GetAsJson turns the node back into a JObject with snake_case keys.
            var back = root.GetAsJson();
            // The joined "2,3" is split back into a JSON array of numbers.
            Assert.Equal(new[] { 2, 3 }, back["children_ids"].Select(t => (int)t));
            Assert.Equal("Hammers", (string)back["children"][0]["name"]);
            // A null parent id is written as an explicit JSON null token, not left out.
            Assert.Equal(JTokenType.Null, back["parent_id"].Type);
            // The indexer returns null only for a missing key, so a child whose Children is null
            // is written without a children key at all.
            Assert.Null(back["children"][0]["children"]);
            // A null reply gives a null tree.
            Assert.Null(Taxonomy.CreateFromApiResponse(null));
        }
    }
}
