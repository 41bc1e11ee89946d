using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common;
using DatabaseManager;
using DataObject;
using Xunit;
using static BackEnd.Tests.Database.FoldersTests;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// The system folders of listings, listing templates and sales, their grid and count SQL, and
    /// the counts per folder that the three ComputeCounts jobs store in FolderCounts.
    /// </summary>
    [Collection("Database")]
    public class FolderCountsTests
    {
        private readonly DatabaseFixture fixture;

        public FolderCountsTests(DatabaseFixture fixture)
        {
            this.fixture = fixture;
        }

        private static IEnumerable<FolderDO> All(IEnumerable<FolderDO> folders)
        {
            return folders.SelectMany(f => new[] { f }.Concat(All(f.SubFolders)));
        }

        private static long Listing(SQLServerDatabaseManagerType db, string seller, string title, string status)
        {
            return NewRow(db, TableNamesEnum.Listing, "ListingID", ("Title", title), ("eBayItemID", title), ("Site", "US"), ("eBayUserID", seller),
                ("ListingStatus", status), ("StartTime", DateTime.UtcNow.AddDays(-2)), ("IsArchived", false));
        }

        [Fact]
        public void EverySystemFolderRunsItsGridAndCountSQL()
        {
            var db = fixture.Db;
            var listings = All(db.BuildListOfSystemFoldersForListings(true)).ToList();
            var templates = All(db.BuildListOfSystemFoldersForListingTemplates(true)).ToList();
            var sales = All(db.BuildListOfSystemFoldersForSales(true)).ToList();
            Assert.True(listings.Count > 20 && templates.Count > 5 && sales.Count > 10);
            Assert.Single(db.BuildListOfSystemFoldersForListingTemplates(false).SelectMany(f => f.SubFolders.Append(f)));

            foreach (FolderDO f in listings)
            {
                Assert.NotNull(db.ExecuteSelectSQL(db.TransformSqlConditionForListings(f.SQLStatement, "US", "grid-seller", "Overview", false, false)));
                Assert.NotNull(db.ExecuteSelectSQL(db.TransformSqlConditionForListings(f.CountSQLStatement, "US", "grid-seller", null, true, false)));
            }
            foreach (FolderDO f in templates)
            {
                Assert.NotNull(db.ExecuteSelectSQL(db.TransformSqlConditionForListingTemplates(f.SQLStatement, "US", "grid-seller", "Overview")));
                Assert.NotNull(db.ExecuteSelectSQL(db.TransformSqlConditionForListingTemplates(f.CountSQLStatement, "US", "grid-seller", null, true)));
            }
            foreach (FolderDO f in sales)
            {
                Assert.NotNull(db.ExecuteSelectSQL(db.TransformSqlConditionForSales(f.SQLStatement, "US", "grid-seller", "Overview")));
                Assert.NotNull(db.ExecuteSelectSQL(db.TransformSqlConditionForSales(f.CountSQLStatement, "US", "grid-seller", null, true)));
            }
        }

        [Fact]
        public void ListingCountsAreStoredPerFolderAndReadBack()
        {
            var db = fixture.Db;
            NewRow(db, TableNamesEnum.eBaySellerAccounts, null, ("UserID", "cnt-seller"), ("eBayAuthToken", "token"), ("Site", "US"));
            long a1 = Listing(db, "cnt-seller", "Cnt active 1", "Active");
            long a2 = Listing(db, "cnt-seller", "Cnt active 2", "Active");
            Listing(db, "cnt-seller", "Cnt ended", "Completed");
            long parent = NewFolder(db, FolderTypeEnum.MIXED, "Cnt parent");
            long child = NewFolder(db, FolderTypeEnum.MIXED, "Cnt child", parent);
            long rule = NewFolder(db, FolderTypeEnum.MIXED, "Cnt rule", null, true, "l.Title LIKE 'Cnt %' AND l.ListingStatus = 'Completed'");
            Assert.Equal(2, db.AddItemsToFolder(child, new List<string> { a1.ToString(), a2.ToString() }, ContentTypeEnum.Listing));

            db.ComputeCountsForListingsAsync();
            db.ComputeCountsForListingsAsync();

            Dictionary<long, long> system = db.GetFolderCountsForFolder("All", "cnt-seller", "MIXED", true);
            Assert.Equal(2, system[(long)SystemFolderEnum.Active]);
            Assert.Equal(3, system[(long)SystemFolderEnum.AllListings]);
            Dictionary<long, long> user = db.GetFolderCountsForFolder("All", "cnt-seller", "MIXED", false);
            Assert.Equal(new long[] { 2, 2, 1 }, new[] { user[child], user[parent], user[rule] });

            db.ComputeCountsForListingsAsync(null, "US", "cnt-seller", rule, false);
            db.ComputeCountsForListingsAsync(null, "US", "cnt-seller", (long)SystemFolderEnum.Active, true);
            Assert.Equal(1, db.GetFolderCountsForFolder("US", "cnt-seller", "MIXED", false)[rule]);
            Assert.Equal(2, db.GetFolderCountsForFolder("US", "cnt-seller", "MIXED", true)[(long)SystemFolderEnum.Active]);
        }
    
        [Fact]
        public void TemplateCountsAreStoredPerFolderAndReadBack()
        {
            var db = fixture.Db;
            NewRow(db, TableNamesEnum.eBaySellerAccounts, null, ("UserID", "tpl-seller"), ("eBayAuthToken", "token"), ("Site", "US"));
            var ids = new[] { "CntT one", "CntT two", "CntT old" }.Select(t => NewRow(db, TableNamesEnum.ListingTemplates, "ListingTemplateID",
                ("Title", t), ("Site", "US"), ("eBayUserID", "tpl-seller"), ("IsArchived", t == "CntT old"))).ToList();
            long parent = NewFolder(db, FolderTypeEnum.ListingTemplate, "CntT parent");
            long child = NewFolder(db, FolderTypeEnum.ListingTemplate, "CntT child", parent);
            long rule = NewFolder(db, FolderTypeEnum.ListingTemplate, "CntT rule", null, true, "lt.Title LIKE 'CntT %' AND lt.IsArchived = 'true'");
            Assert.Equal(2, db.AddItemsToFolder(child, ids.Take(2).Select(i => i.ToString()).ToList(), ContentTypeEnum.ListingTemplate));

            db.ComputeCountsForListingTemplates();

            Dictionary<long, long> system = db.GetFolderCountsForFolder("All", "tpl-seller", "ListingTemplate", true);
            Assert.Equal(new long[] { 3, 2 }, new[] { system[1], system[2] });
            Dictionary<long, long> user = db.GetFolderCountsForFolder("All", "tpl-seller", "ListingTemplate", false);
            Assert.Equal(new long[] { 2, 2, 1 }, new[] { user[child], user[parent], user[rule] });
        }

        [Fact]
        public void SalesCountsAreStoredPerFolderAndReadBack()
        {
            var db = fixture.Db;
            NewRow(db, TableNamesEnum.eBaySellerAccounts, null, ("UserID", "sale-seller"), ("eBayAuthToken", "token"), ("Site", "US"));
            long product = NewRow(db, TableNamesEnum.Products, "ProductID", ("Title", "CntS product"));
            NewRow(db, TableNamesEnum.Listing, "ListingID", ("Title", "CntS listing"), ("eBayItemID", "CntS-item"), ("ProductID", product));
            foreach (var (order, paid) in new[] { ("CntS-1", true), ("CntS-2", true), ("CntS-3", false) })
            {
                NewRow(db, TableNamesEnum.Orders, null, ("OrderID", order), ("SellerUserID", "sale-seller"), ("SiteID", "US"), ("IsPaid", paid),
                    ("CreatedTime", DateTime.UtcNow.AddDays(-1)), ("PaidTime", DateTime.UtcNow.AddDays(-1)));
                NewRow(db, TableNamesEnum.Transactions, null, ("OrderLineItemID", order), ("ItemID", "CntS-item"), ("TransactionID", order), ("OrderID", order));
            }
            long parent = NewFolder(db, FolderTypeEnum.Sales, "CntS parent");
            long child = NewFolder(db, FolderTypeEnum.Sales, "CntS child", parent);
            Assert.Equal(2, db.AddItemsToFolder(child, new List<string> { "CntS-1", "CntS-3" }, ContentTypeEnum.OrderTransaction));

            db.ComputeCountsForSales();

            Dictionary<long, long> system = db.GetFolderCountsForFolder("All", "sale-seller", "Sales", true);
            Assert.Equal(3, system[SharedNonUIConstantsType.SYS_FOLDER_SL_ALL_SALES]);
            Assert.Equal(2, system[SharedNonUIConstantsType.SYS_FOLDER_SL_PAID_NOT_SHIPPED]);
            Dictionary<long, long> user = db.GetFolderCountsForFolder("All", "sale-seller", "Order", false);
            Assert.Equal(new long[] { 2, 2 }, new[] { user[child], user[parent] });
        }
    }
}
