using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Common;
using DatabaseManager;
using DataObject;
using eBayAPIManager;
using eBayAPIManager.ebaySvc;
using EtsyAPIManager.Model;
using Newtonsoft.Json.Linq;
using ShopifyShared.Utils;

namespace Example
{
    /// <summary>
    /// The library's one short example: starts the SQL Server stand-in in a temporary folder and the
    /// eBay stand-in on its data file, runs the desktop program's start of the DB part, then one job
    /// of each part, and prints what comes back.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            string folder = Path.Combine(Path.GetTempPath(), "backend-example-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var sqlServer = new SqlServer.SqlServerStandIn(folder, 0);
            sqlServer.Start();
            var eBayServer = new eBayServer.eBayServerStandIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "eBayServerData.xml"));
            eBayServer.Start();
            try
            {
                // 001: the start, as the desktop program makes it, with the server named in the global state.
                GlobalData.MainWindowViewModel.ComputerName = sqlServer.DataSource;
                GlobalData.MainWindowViewModel.InstanceName = "";
                SQLServerDatabaseManagerType db = StartDatabase(folder, "Example");
                Console.WriteLine("001 start: {0} tables, {1} default invoice template, {2} system tasks queued",
                    db.GetListOfTableNames().Length, db.GetDefaultInvoiceTemplate().Rows.Count, db.GetAllQueueEntries().Rows.Count);

                // 001: save a setting and read it back.
                db.SaveSettings("ExampleGreeting", "hello from the stand-in");
                Console.WriteLine("001 setting: ExampleGreeting = {0}", db.GetSettingValue("ExampleGreeting"));

                // 002: a listing staged with pictures, item specifics and custom fields.
                var listing = new BaseListingDataObject { Title = "Anvil", SKU = "ANV-1" };
                listing.AddPicture(@"C:\pictures\anvil.jpg");
                listing.AddItemSpecific("Color", "Black||Grey");
                listing.AddCustomField("Bin", "A1");
                Console.WriteLine("002 listing: {0} [{1}], {2} picture(s), Color = {3}, custom fields: {4}",
                    listing.Title, listing.SKU, listing.GetPictures().Count,
                    string.Join("/", listing.GetItemSpecifics()["Color"]), listing.GetCFNamesAndValues());

                // 003: an auction listed on the eBay stand-in, the endpoints and keys set as the settings.
                eBayAPISettingsType.TradingApiEndPoint = eBayServer.TradingApiEndPoint;
                eBayAPISettingsType.RestApiBaseAddress = eBayServer.BaseUrl;
                eBayAPISettingsType.AppId = "example-app-id";
                eBayAPISettingsType.DevId = "example-dev-id";
                eBayAPISettingsType.CertId = "example-cert-id";
                var eBay = new eBayAPIManagerType(new LogManagerType(new LogConfigType()),
                    new eBaySellerAccountDO { eBayUserId = "anvil_seller", AccessToken = "AgAAAA-example-seller" });
                MyApiResponseType added = eBay.AddItem(new ItemType
                {
                    Title = "Anvil", UUID = Guid.NewGuid().ToString("N"), PrimaryCategory = new CategoryType { CategoryID = "111" },
                    ListingType = ListingTypeCodeType.Chinese, ListingTypeSpecified = true, ListingDuration = "Days_7",
                    StartPrice = new AmountType { currencyID = CurrencyCodeType.USD, Value = 120 }, Quantity = 1, QuantitySpecified = true
                }, SiteCodeType.US);
                var listed = (GetItemResponseType)eBay.GetItem(SiteCodeType.US, ((AddItemResponseType)added.ApiResponse).ItemID).ApiResponse;
                Console.WriteLine("003 eBay listing: item {0} \"{1}\" {2}, ends {3:u}", listed.Item.ItemID, listed.Item.Title,
                    listed.Item.SellingStatus.ListingStatus, listed.Item.ListingDetails.EndTime);

                // 004: an Etsy shop reply parsed.
                var shops = EtsyShop.CreateFromApiResponse(JObject.Parse(
                    "{'results':[{'shop_id':11,'shop_name':'Anvils','user_id':7,'creation_tsz':1500000000,'currency_code':'USD','listing_active_count':4,'languages':['en-US','de']}]}"));
                Console.WriteLine("004 Etsy shop: {0} (id {1}), {2} active listings, languages {3}",
                    shops[0].ShopName, shops[0].ShopId, shops[0].ListingActiveCount, shops[0].Languages);

                // 005: a Shopify product read from the store's JSON.
                var product = ProductModelCreator.CreateModel(JObject.Parse(
                    "{'id':632910392,'title':'Nano','created_at':'2024-01-02T10:00:00Z','published_at':null,'updated_at':null,'vendor':'Acme'," +
                    "'variants':[{'id':808950810,'product_id':632910392,'title':'Pink','price':'199.00','sku':'NANO-PINK','position':1,'option1':'Pink','compare_at_price':null," +
                    "'inventory_management':null,'taxable':true,'weight_unit':'kg','inventory_quantity':10,'requires_shipping':true}]}"));
                Console.WriteLine("005 Shopify product: {0} by {1}, published {2}, variants {3}",
                    product.Title, product.Vendor, product.Published,
                    string.Join(", ", product.Variants.Select(v => v.SKU + " at " + v.Price)));

                return 0;
            }
            finally
            {
                eBayServer.Stop();
                SqlConnection.ClearAllPools();
                sqlServer.Stop();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The desktop program's start of the DB part: the database made if missing, its tables,
        /// the default rows, this computer's session as the queue processor and the system tasks.
        /// </summary>
        private static SQLServerDatabaseManagerType StartDatabase(string folder, string databaseName)
        {
            var logManager = new LogManagerType(new LogConfigType { LogFileName = Path.Combine(folder, "log.txt") });
            var db = new SQLServerDatabaseManagerType(logManager, GlobalData.MainWindowViewModel.ComputerName,
                GlobalData.MainWindowViewModel.InstanceName, databaseName, false, "sa", "example");
            if (!db.DoesDatabaseExist(databaseName) && !db.CreateDatabase(databaseName, out string error))
            {
                throw new InvalidOperationException(error);
            }
            db.SwitchDatabase(databaseName);
            db.CreateAllTables();
            db.InsertDefaultViews();
            db.InsertDefaultAdTemplateTags();
            db.InsertDefaultInvoiceTemplates();
            db.InsertDefaultInvoiceTemplateTags();
            db.SetDefaultInvoiceTemplateIfNoneExists();
            string sessionID = Guid.NewGuid().ToString();
            db.SaveComputerSession(sessionID, true);
            db.PromoteMeAsQueueProcessor(sessionID);
            db.InsertSystemTasksInQueue();
            return db;
        }
    }
}
