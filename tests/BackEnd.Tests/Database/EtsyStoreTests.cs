/*
 * Saves Etsy data built from JSON replies into the shared fixture database and reads it back. Each
 * test parses single-quoted JSON with Newtonsoft's JObject.Parse, which accepts that quoting. It
 * turns the result into model objects with the models' CreateFromApiResponse, hands them to a Save
 * method, and then checks the rows through the Get methods or raw SQL. Saving objects that are
 * already stored is expected to update their rows rather than add new ones. Column flattens one
 * column of a result into strings in row order, so that whole columns can be compared at once.
 */
using System.Data;
using System.Linq;
using EtsyAPIManager.Model;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Etsy's users, shops, sections, listings with their inventory, images and templates, and
    /// categories, saved from parsed replies and read back.
    /// </summary>
    [Collection("Database")]
    public class EtsyStoreTests
    {
        private readonly DatabaseFixture fixture;

        public EtsyStoreTests(DatabaseFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Convert.ToString turns DBNull into an empty string, so a NULL cell and an empty text
        /// compare equal in the assertions.
        /// </summary>
        private static string[] Column(DataTable dt, string name) => dt.Rows.Cast<DataRow>().Select(r => System.Convert.ToString(r[name])).ToArray();

        [Fact]
        public void UsersShopsAndSectionsAreSavedAndUpdated()
        {
            var db = fixture.Db;
            var users = EtsyUser.CreateFromApiResponse(JObject.Parse("{'results':[{'user_id':7,'login_name':'smith','primary_email':'s@x.org','creation_tsz':1,'awaiting_feedback_count':2,'Shops':null},{'user_id':8,'login_name':'jones','creation_tsz':1,'awaiting_feedback_count':0,'Shops':null}]}"));
            // Only the first user gets a token. The second save below changes that user's login
            // name and token.
            users[0].Token_key = "key-1";
            Assert.True(db.SaveEtsyUserDetails(users));
            users[0].LoginName = "smith2";
            users[0].Token_key = "key-2";
            // Saving only the first user again updates its row. The login name becomes smith2, but
            // the check below expects Token_key to still hold "key-1", so this update leaves the
            // stored token as it was.
            Assert.True(db.SaveEtsyUserDetails(users.Take(1).ToList()));
            Assert.Subset(new System.Collections.Generic.HashSet<string>(Column(db.GetAllEtsyUsers(), "login_name")), new System.Collections.Generic.HashSet<string> { "smith2", "jones" });
            DataRow smith = db.GetEtsyUser(7).Rows[0];
            Assert.Equal("key-1", smith["Token_key"]);

            var shops = EtsyShop.CreateFromApiResponse(JObject.Parse("{'results':[{'shop_id':11,'shop_name':'Anvil','user_id':7,'creation_tsz':1571234567,'title':'Tools','currency_code':'USD','is_vacation':true,'languages':['en-US','de']},{'shop_id':12,'shop_name':'Bench','user_id':8,'creation_tsz':1,'title':'Benches','languages':[]}]}"));
            Assert.True(db.SaveEtsyShops(shops));
            DataTable savedShops = db.GetAllEtsyShops();
            // The shops come back ordered by title, so the row of shop 11 ("Tools") is Rows[1].
            Assert.Equal(new[] { "Benches", "Tools" }, Column(savedShops, "title"));
            // The languages array is stored as one comma-joined string, and creation_tsz is read
            // back as a double.
            Assert.Equal("en-US,de", savedShops.Rows[1]["languages"]);
            Assert.Equal(1571234567d, savedShops.Rows[1]["creation_tsz"]);

            // The shop ID is passed separately because the section objects in the reply carry
            // none. The second section has no rank and no active listing count.
            var sections = EtsyShopSection.CreateFromApiResponse(11, JObject.Parse("{'results':[{'shop_section_id':1,'title':'Hammers','rank':2,'user_id':7,'active_listing_count':5},{'shop_section_id':2,'title':'Tongs','user_id':7}]}"));
            Assert.True(db.SaveEtsyShopSections(sections));
            Assert.Equal(2, db.ExecuteCountSQL("SELECT COUNT(*) FROM EtsyShopSections WHERE shop_id = 11"));
        }

        /// <summary>
        /// Listing 501 has two products. The first has two property values and one enabled offering
        /// whose price is amount 1999 over divisor 100. The second has no property values and one
        /// disabled offering of 500.
        /// </summary>
        private const string ProductsJson = "[{'product_id':21,'sku':'HAM-1','is_deleted':false,'property_values':[{'property_id':200,'property_name':'Color','scale_id':null,'value_ids':[1,2],'values':['Red','Blue']},{'property_id':513,'property_name':'Size','value_ids':[3],'values':['M']}],"
            + "'offerings':[{'offering_id':31,'price':{'amount':1999,'divisor':100,'currency_code':'USD','currency_formatted_short':'$19.99'},'quantity':4,'is_enabled':true}]},"
            + "{'product_id':22,'sku':'HAM-2','property_values':[],'offerings':[{'offering_id':32,'price':{'amount':500,'divisor':100,'currency_code':'USD'},'quantity':1,'is_enabled':false}]}]";

        [Fact]
        public void ListingsAreSavedWithInventoryImagesAndTemplates()
        {
            var db = fixture.Db;
            var json = "{'results':[{'listing_id':501,'state':'active','user_id':7,'title':'Hammer','description':'Forged','price':19.99,'quantity':5,'who_made':'i_did','when_made':'2010_2019','tags':['iron','forge'],'materials':[],"
                + "'Inventory':[{'products':" + ProductsJson + "}],"
                + "'Images':[{'listing_image_id':62,'listing_id':501,'rank':2,'full_height':800},{'listing_image_id':61,'listing_id':501,'rank':1,'hex_code':'FF0000'}],"
                + "'PaymentInfo':{'results':[{'payment_template_id':41,'user_id':7,'allow_paypal':true,'paypal_email':'p@x.org'}]},"
                + "'ShippingTemplate':{'shipping_template_id':51,'title':'Std','user_id':7,'processing_days_display_label':'1-3 days'}},"
                + "{'listing_id':502,'state':'draft','user_id':7,'title':'Anvil','quantity':1,'when_made':'made_to_order','PaymentInfo':{'results':[]}}]}";
            var listings = EtsyListing.CreateFromApiResponse(JObject.Parse(json));

            // The same listings are saved twice. The image, product and offering queries below
            // each expect exactly the rows of a single save, so a repeated save does not add child
            // rows twice.
            Assert.True(db.SaveEtsyListings(listings));
            Assert.True(db.SaveEtsyListings(listings));

            DataTable saved = db.GetAllEtsyListings();
            // The titles come back sorted, so Rows[1] is listing 501 ("Hammer").
            Assert.Equal(new[] { "Anvil", "Hammer" }, Column(saved, "title"));
            Assert.Equal("iron,forge", saved.Rows[1]["tags"]);
            // The ID of the payment template nested under PaymentInfo is stored on the listing row
            // itself.
            Assert.Equal("41", System.Convert.ToString(saved.Rows[1]["PaymentTemplateId"]));
            // Image 61 (rank 1) comes before image 62 (rank 2), although the reply lists 62 first.
            Assert.Equal(new[] { "61", "62" }, Column(db.GetAllEtsyImagesForListing(501), "listing_image_id"));
            // Each product's property IDs are joined with commas. Product 22 has no property
            // values and reads back as an empty string, whether it is stored as empty text or as
            // NULL.
            Assert.Equal(new[] { "200,513", "" }, Column(db.ExecuteSelectSQL("SELECT * FROM EtsyProducts WHERE listing_id = 501 ORDER BY product_id"), "property_ids"));
            // Offerings keep the raw integer amount (1999, not 19.99). Both listings' offerings
            // are in the table, ordered by offering ID.
            Assert.Equal(new[] { "1999", "500" }, Column(db.ExecuteSelectSQL("SELECT * FROM EtsyOfferings ORDER BY offering_id"), "amount"));
            // The column name values is bracketed because VALUES is a reserved word in SQL.
            Assert.Equal("Red,Blue", db.ExecuteSelectSQL("SELECT [values] FROM EtsyPropertyValues WHERE property_id = 200").Rows[0][0]);
            Assert.Equal("p@x.org", db.ExecuteSelectSQL("SELECT paypal_email FROM EtsyPaymentTemplates WHERE payment_template_id = 41").Rows[0][0]);
            Assert.Equal("1-3 days", db.ExecuteSelectSQL("SELECT processing_days_display_label FROM EtsyShippingTemplates WHERE shipping_template_id = 51").Rows[0][0]);

            Assert.Equal(3, db.GetEtsyDefaultView().Rows.Count);
        }

        [Fact]
        public void CategoriesAreSavedParentsFirst()
        {
            var db = fixture.Db;
            var json = "{'results':[{'id':1,'level':0,'name':'Tools','parent_id':null,'path':'tools','category_id':100,'children_ids':[2,3],'full_path_taxonomy_ids':[1],"
                + "'children':[{'id':2,'level':1,'name':'Hammers','parent_id':1,'category_id':101,'children_ids':[],'children':[],'full_path_taxonomy_ids':[1,2]},"
                + "{'id':3,'level':1,'name':'Tongs','parent_id':1,'category_id':102,'children_ids':[],'children':[],'full_path_taxonomy_ids':[1,3]}]}]}";

            // The reply nests categories 2 and 3 under category 1's children. The ORDER BY id
            // query below finds all three rows, so the nested entries were flattened and saved
            // along with their parent.
            db.SaveEtsyCategories(Taxonomy.CreateFromApiResponse(JObject.Parse(json)));

            DataTable saved = db.ExecuteSelectSQL("SELECT * FROM EtsyCategories ORDER BY id");
            Assert.Equal(new[] { "Tools", "Hammers", "Tongs" }, Column(saved, "name"));
            // Rows[2] is category 3, whose taxonomy path array [1,3] is stored comma-joined.
            Assert.Equal("1,3", saved.Rows[2]["full_path_taxonomy_ids"]);
        }
    }
}
