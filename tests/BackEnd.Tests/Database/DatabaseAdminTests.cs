/*
 * Tests the admin side of the database managers, all sharing one xUnit "Database" collection
 * fixture. The constructor starts the "AdminTests" database once and caches it in a static field,
 * so every test here works on the same database and sees rows that earlier tests left in it. The
 * first tests purge a seller account's or a site's data and check what remains. The middle tests
 * cover database creation and dropping, indexes, constraints and columns, then backup and restore,
 * clearing connection pools wherever a database is dropped or replaced. The last test runs the
 * Azure manager on a database of its own. Rows come from the AddRow and AddListing helpers of
 * SocialAccountTests and from TestRows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using AzureDbManager;
using Common;
using DatabaseManager;
using eBayAPIManager.ebaySvc;
using Xunit;
using static BackEnd.Tests.Database.SocialAccountTests;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Purging an account's or a site's data, the database admin jobs on the stand-in, and the
    /// Azure manager's start and counts. The purge and the admin jobs run on a database of their
    /// own.
    /// </summary>
    [Collection("Database")]
    public class DatabaseAdminTests
    {
        /// <summary>
        /// Static so that the database is started once and shared. xUnit builds a new instance of
        /// the class for each test, so an instance field would start the database again for every
        /// test.
        /// </summary>
        private static SQLServerDatabaseManagerType adminDb;

        private readonly DatabaseFixture fixture;

        public DatabaseAdminTests(DatabaseFixture fixture)
        {
            this.fixture = fixture;
            // The null-coalescing assignment calls fixture.Start only while adminDb is still null.
            // Rows that one test adds therefore stay visible to the tests that run after it.
            adminDb = adminDb ?? fixture.Start("AdminTests");
        }

        /// <summary>
        /// Keeps the text of each progress message in the order it was sent, so a test can compare
        /// the exact sequence a job reported.
        /// </summary>
        private sealed class Messages : IProgressMessageHandler
        {
            public List<string> Shown { get; } = new List<string>();

            public void ShowProgressMessage(AbstractMessageType message) => Shown.Add(message.Message);
        }

        /// <summary>
        /// Runs a scalar COUNT query on the given manager and returns its single value.
        /// </summary>
        private static int Count(SQLServerDatabaseManagerType db, string sql) => db.ExecuteCountSQL(sql, null, false);

        [Fact]
        public void AnAccountIsPurgedWithItsListingsTemplatesAndSales()
        {
            var db = adminDb;
            // Only this seller account is registered. Rows owned by "gone" should be purged, while
            // the listing, template and order rows for "kept" must stay.
            AddRow(db, "eBaySellerAccounts", ("UserID", "Kept"), ("Site", "US"));
            long kept = AddListing(db, "Kept", "US", "kept", "1001");
            AddListing(db, "Gone", "US", "gone", "1002");
            AddRow(db, "Transactions", ("OrderLineItemID", "1002-1"), ("ItemID", "1002"), ("TransactionID", "1"), ("OrderID", "O-gone"));
            AddRow(db, "Transactions", ("OrderLineItemID", "1001-1"), ("ItemID", "1001"), ("TransactionID", "1"), ("OrderID", "O-kept"));
            AddRow(db, "Orders", ("OrderID", "O-gone"), ("SellerUserID", "gone"), ("SiteID", "US"));
            AddRow(db, "Orders", ("OrderID", "O-kept"), ("SellerUserID", "kept"), ("SiteID", "US"));
            TestRows.Template(db, TestRows.Product(db, "Gone template"), "eBayUserID", "gone", "Site", "US");

            var messages = new Messages();
            db.RemoveAllDataForInvalidUserIds(messages);

            // Expects one message for the one purged account, followed by an empty one. The
            // misspelt text has to match what the purge emits, character for character.
            Assert.Equal(new[] { "Deleteing all data for eBay account: gone", "" }, messages.Shown);
            Assert.Contains(kept, db.ExecuteSelectSQL("SELECT ListingID FROM Listing").Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r[0])));
            Assert.Equal(0, Count(db, "SELECT COUNT(*) FROM Listing WHERE eBayUserID = 'gone'") + Count(db, "SELECT COUNT(*) FROM ListingTemplates WHERE eBayUserID = 'gone'"));
            // Single() fails if O-gone was left behind or if O-kept was removed with it.
            Assert.Equal("O-kept", db.ExecuteSelectSQL("SELECT OrderID FROM Orders").Rows.Cast<DataRow>().Single()[0]);
        }

        [Fact]
        public void ASiteIsPurgedWithItsListingsAndTemplates()
        {
            var db = adminDb;
            long uk = AddListing(db, "UK listing", "UK", "kept", "1003");
            AddListing(db, "DE listing", "Germany", "kept", "1004");
            // Gives the UK listing a dependent variation row, so the test can check that the site
            // purge removes rows hanging off its listings too.
            AddRow(db, "ListingVariations", ("ListingID", uk), ("SKU", "UK-1"));
            TestRows.Template(db, 0, "Site", "UK");
            TestRows.Template(db, 0, "Site", "Germany");

            db.DeleteAllDataForSite(SiteCodeType.UK);

            Assert.Equal(0, Count(db, "SELECT COUNT(*) FROM Listing WHERE Site = 'UK'") + Count(db, "SELECT COUNT(*) FROM ListingTemplates WHERE Site = 'UK'"));
            Assert.Equal(0, Count(db, "SELECT COUNT(*) FROM ListingVariations WHERE ListingID = " + uk));
            // Two means the one German listing plus the one German template. Purging UK must not
            // touch another site.
            Assert.Equal(2, Count(db, "SELECT COUNT(*) FROM Listing WHERE Site = 'Germany'") + Count(db, "SELECT COUNT(*) FROM ListingTemplates WHERE Site = 'Germany'"));
        }

        [Fact]
        public void DatabasesAreListedCreatedAndDroppedAndTheServerIsDescribed()
        {
            var db = adminDb;
            Assert.False(db.DoesDatabaseExist("AdminScratch"));
            Assert.True(db.CreateDatabase("AdminScratch", out string error), error);
            // Creating a name that already exists returns false instead of throwing.
            Assert.False(db.CreateDatabase("AdminScratch", out error));
            // Looked up in lower case on purpose: the existence check is expected to ignore case.
            Assert.True(db.DoesDatabaseExist("adminscratch"));
            Assert.DoesNotContain("master", db.GetListOfDatabaseNames());
            Assert.Contains("AdminScratch", db.GetSpaceUsedByEachDB().Rows.Cast<DataRow>().Select(r => r["name"]));
            // An unknown database reports a size of 0 rather than failing.
            Assert.Equal(0, db.GetDBSizeInMB("NoSuchDatabase"));
            // Pooled connections can keep AdminScratch in use, and SQL Server will not drop a
            // database in use, so the pools are cleared first.
            SqlConnection.ClearAllPools();
            Assert.True(db.DropDatabase("AdminScratch"));
            Assert.False(db.DoesDatabaseExist("AdminScratch"));
            // Unlike the failed create above, dropping a database that is already gone throws a
            // SqlException.
            Assert.ThrowsAny<SqlException>(() => db.DropDatabase("AdminScratch"));

            Assert.Equal(db.GetServerProperty("ProductVersion"), db.GetSqlServerProductVersion);
            Assert.NotEmpty(db.GetSqlServerProductVersion);
            // An unknown server property gives an empty string, not null.
            Assert.Equal("", db.GetServerProperty("NoSuchProperty"));
            // Expects a server without full-text search. A null table name must also give false
            // rather than throw.
            Assert.False(db.IsFullTextSearchInstalledOnServer() || db.IsFullTextSearchIndexCreatedOnTable("Listing") || db.IsFullTextSearchIndexCreatedOnTable(null));
        }

        [Fact]
        public void IndexesConstraintsAndColumnsAreAddedAndDropped()
        {
            var db = adminDb;
            string[] Names(DataTable dt, string column) => dt.Rows.Cast<DataRow>().Select(r => (string)r[column]).ToArray();
            AddRow(db, "Purchases", ("SupplierID", 5L), ("PurchaseDate", DateTime.Today), ("TotalAmount", 9.5m));
            // Dropping the primary key leaves the table with no indexes, so the later checks count
            // only what this test adds.
            db.DropIndexOrConstraint("PK_Purchases", TableNamesEnum.Purchases);
            Assert.Empty(db.GetIndexesOnTable(TableNamesEnum.Purchases).Rows);
            db.AddIndex(TableNamesEnum.Purchases, "IDX_Purchases_Supplier", new List<string> { "SupplierID", "InvoiceNbr" }, false);
            // Same index name again. The assertions below expect this call to leave the first
            // definition unchanged, as does the second AddPrimaryKey call.
            db.AddIndex(TableNamesEnum.Purchases, "IDX_Purchases_Supplier", new List<string> { "TotalAmount" }, true);
            db.AddPrimaryKey(TableNamesEnum.Purchases, new List<string> { "PurchaseID" });
            db.AddPrimaryKey(TableNamesEnum.Purchases, new List<string> { "TotalAmount" });
            DataTable indexes = db.GetIndexesOnTable(TableNamesEnum.Purchases);
            // GetIndexesOnTable returns one row per indexed column, so the two-column index
            // appears twice.
            Assert.Equal(new[] { "PK_Purchases", "IDX_Purchases_Supplier", "IDX_Purchases_Supplier" }, Names(indexes, "INDEX_NAME"));
            Assert.Equal(new[] { "PurchaseID", "SupplierID", "InvoiceNbr" }, Names(indexes, "COLUMN_NAME"));
            Assert.Equal(1, Count(db, "SELECT COUNT(*) FROM Purchases WHERE SupplierID = 5 AND TotalAmount = 9.5"));
            // With a column name given, only the indexes that include that column are listed.
            Assert.Equal(new[] { "IDX_Purchases_Supplier" }, Names(db.GetIndexesOnTable(TableNamesEnum.Purchases, "SupplierID"), "INDEX_NAME"));

            // Another table, created earlier, has a MessageSource column too.
            db.AddDefaultConstraint(TableNamesEnum.Messages, "MessageSource", "DF_Messages_Source", "'API'");
            db.AddDefaultConstraint(TableNamesEnum.Purchases, "TotalAmount", "DF_Purchases_Total", "0");
            Assert.Equal(new[] { "MessageSource" }, Names(db.GetDefaultConstraintsOnTable(TableNamesEnum.Messages), "COLUMN_NAME"));
            Assert.Equal(new[] { "DF_Purchases_Total" }, Names(db.GetDefaultConstraintsOnTable(TableNamesEnum.Purchases), "CONSTRAINT_NAME"));
            db.DropAllConstraintsOfColumn(TableNamesEnum.Messages, "MessageSource");
            db.DropIndexOrConstraint("DF_Purchases_Total", TableNamesEnum.Purchases);
            // Dropping a constraint that does not exist must not throw.
            db.DropConstraint("DF_NoSuchConstraint", TableNamesEnum.Purchases);
            Assert.Empty(db.GetDefaultConstraintsOnTable(TableNamesEnum.Messages).Rows);
            Assert.Empty(db.GetDefaultConstraintsOnTable(TableNamesEnum.Purchases).Rows);

            db.DropColumn(TableNamesEnum.Purchases, "InvoiceNbr");
            // Dropping a column that does not exist must not throw either.
            db.DropColumn(TableNamesEnum.Purchases, "NoSuchColumn");
            // SQL Server refuses to drop a column that an index uses. Dropping InvoiceNbr is
            // therefore expected to remove IDX_Purchases_Supplier along with it, leaving only the
            // primary key.
            Assert.Equal(new[] { "PK_Purchases" }, Names(db.GetIndexesOnTable(TableNamesEnum.Purchases), "INDEX_NAME"));
            Assert.DoesNotContain("InvoiceNbr", db.ExecuteSelectSQL("SELECT * FROM Purchases WHERE 1 = 0").Columns.Cast<DataColumn>().Select(c => c.ColumnName));

            db.ReIndexAllTables();
            db.ShrinkDatabase(out string error);
            // ShrinkDatabase signals success with a null error, whereas BackupDatabase above
            // signals it with an empty string.
            Assert.Null(error);
        }

        [Fact]
        public void ABackupIsRestoredOverLaterChanges()
        {
            var db = adminDb;
            db.SaveSettings("BackupMark", "before");
            string file = Path.Combine(fixture.Folder, "admin.bak");
            db.BackupDatabase(file, out string error, out string actual);
            Assert.Equal("", error);
            // The out value reports the path actually written. Here it is the path that was asked
            // for.
            Assert.Equal(file, actual);
            db.SaveSettings("BackupMark", "after");

            var messages = new Messages();
            Assert.True(db.RestoreDatabase(file, messages));
            // Lets the next query open fresh connections to the restored database instead of
            // reusing pooled ones from before the restore.
            SqlConnection.ClearAllPools();
            Assert.Equal("before", db.GetSettingValue("BackupMark"));
            Assert.Equal("Database restore completed successfully.", messages.Shown.Last());
            // A backup restored under a database name the server does not hold yet.
            var restored = new SQLServerDatabaseManagerType(new LogManagerType(new LogConfigType { LogFileName = Path.Combine(fixture.Folder, "restored.txt") }), fixture.Server.DataSource, "", "AdminRestored", false, "sa", "test");
            Assert.True(restored.RestoreDatabase(file, messages));
            SqlConnection.ClearAllPools();
            Assert.Equal("before", restored.GetSettingValue("BackupMark"));

            // A missing backup file gives false, and the last progress message reports the
            // failure.
            Assert.False(db.RestoreDatabase(Path.Combine(fixture.Folder, "none.bak"), messages));
            SqlConnection.ClearAllPools();
            Assert.StartsWith("Database restore failed", messages.Shown.Last());
        }

        [Fact]
        public void TheAzureManagerCreatesItsSchemaAndCountsPerCustomerAndSite()
        {
            var azure = new AzureDbManagerType(new LogManagerType(new LogConfigType { LogFileName = Path.Combine(fixture.Folder, "azure.txt") }), fixture.Server.DataSource, "", "AzureTests", false, "sa", "test");
            Assert.True(azure.CreateDatabase("AzureTests", out string error), error);
            azure.CreateAllTables();
            // The second call runs against tables that already exist and must not fail.
            azure.CreateAllTables();
            Assert.Contains("CustomerID", azure.ExecuteSelectSQL("SELECT * FROM Queue WHERE 1 = 0").Columns.Cast<DataColumn>().Select(c => c.ColumnName));

            AddRow(azure, "Settings", ("CustomerID", 1), ("SettingName", "A"));
            AddRow(azure, "Settings", ("CustomerID", 2), ("SettingName", "B"));
            AddRow(azure, "eBayDetails", ("SiteID", "US"), ("DetailType", "x"), ("DetailID", "1"));
            AddRow(azure, "eBayDetails", ("SiteID", "UK"), ("DetailType", "y"), ("DetailID", "1"));
            Assert.Equal(2, azure.GetCountOfItemsInTableForCustomer("Settings"));
            // The Settings rows were added with a CustomerID and both are counted. The eBayDetails
            // rows carry none, and the expected count is 0.
            Assert.Equal(0, azure.GetCountOfItemsInTableForCustomer("eBayDetails"));
            Assert.Equal(1, azure.GetCountOfItemsInTableForSite("eBayDetails", "SiteID", "UK", null, null));
            // Both counts are 0: the extra DetailType = "x" filter rules out the UK row, and no
            // Settings row was given a SiteID.
            Assert.Equal(0, azure.GetCountOfItemsInTableForSite("eBayDetails", "SiteID", "UK", "DetailType", "x") + azure.GetCountOfItemsInTableForSite("Settings", "SiteID", "UK", null, null));
        }
    }
}
