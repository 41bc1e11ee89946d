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
    /// Folders: saving, renaming, the tree and its paths, deleting, and the items put in them.
    /// </summary>
    [Collection("Database")]
    public class FoldersTests
    {
        private readonly DatabaseFixture fixture;

        public FoldersTests(DatabaseFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>Saves a folder as the folder dialog does and returns its new ID.</summary>
        internal static long NewFolder(SQLServerDatabaseManagerType db, FolderTypeEnum type, string title, long? parentID = null, bool isRuleBased = false, string sql = null)
        {
            var folder = new FolderDO(type, ViewTypeEnum.LISTINGS) { Title = title, ParentFolderID = parentID, IsRuleBased = isRuleBased, SQLStatement = sql, CountSQLStatement = sql };
            Assert.True(db.SaveFolder(folder));
            return folder.FolderId;
        }

        /// <summary>Inserts a row through the code's SaveChanges; BIT columns not given are false.</summary>
        internal static long NewRow(SQLServerDatabaseManagerType db, TableNamesEnum table, string identity, params (string Column, object Value)[] values)
        {
            DataTable dt = db.GetEmptyDataTable(table, "1 = 2");
            DataRow dr = dt.NewRow();
            foreach (DataColumn dc in dt.Columns.Cast<DataColumn>().Where(c => c.DataType == typeof(bool)))
            {
                dr[dc] = false;
            }
            foreach (var (column, value) in values)
            {
                dr[column] = value;
            }
            dt.Rows.Add(dr);
            Assert.True(db.SaveChanges(dt, table.ToString(), identity ?? ""), dr.RowError);
            return identity == null ? 0 : Convert.ToInt64(dr[identity]);
        }

        [Fact]
        public void FoldersAreSavedRenamedMovedAndDeleted()
        {
            var db = fixture.Db;
            long a = NewFolder(db, FolderTypeEnum.Website, "FldA");
            long b = NewFolder(db, FolderTypeEnum.Website, "FldB", a);
            long c = NewFolder(db, FolderTypeEnum.Website, "FldC", b);
            var rename = new FolderDO(FolderTypeEnum.Website, ViewTypeEnum.LISTINGS) { FolderId = a, Title = "FldA2" };
            Assert.True(db.SaveFolder(rename));

            Assert.Equal("FldA2", db.GetFolderByID(a).Rows[0]["Title"]);
            Assert.Equal(b, Convert.ToInt64(db.GetFolderByTitle(FolderTypeEnum.Website, "FldB").Rows[0]["FolderID"]));
            Assert.Equal(new[] { b }, db.GetAllSubFoldersByParentFolderID(a).Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["FolderID"])));
            db.GetAllChildrenFolders(out List<long> tree, a, true);
            Assert.Equal(new[] { a, b, c }, tree);
            Assert.Equal("FldA2/FldB/FldC", db.GetFolderPath(c, true, "/"));
            Assert.Equal("FldC < FldB < FldA2", db.GetFolderPaths(new List<long> { c, b }, false, " < ")[c]);

            db.SetParentFolder(c, 0);
            Assert.Equal("FldC", db.GetFolderPath(c, true, "/"));
            Assert.Equal(1, db.DeleteFolder(c));
            Assert.Equal(0, db.DeleteFolder(c));
            Assert.Empty(db.GetFolderByID(c).Rows.Cast<DataRow>());
        }

        [Fact]
        public void ATitleIsUniquePerFolderType()
        {
            var db = fixture.Db;
            NewFolder(db, FolderTypeEnum.Website, "FldSame");
            NewFolder(db, FolderTypeEnum.eBuyer, "FldSame");

            Assert.False(db.SaveFolder(new FolderDO(FolderTypeEnum.Website, ViewTypeEnum.LISTINGS) { Title = "FldSame" }));
        }

        [Fact]
        public void UserFoldersAreListedAsTreesLeavesAndPaths()
        {
            var db = fixture.Db;
            long top = NewFolder(db, FolderTypeEnum.eBuyer, "Lst Top");
            long mid = NewFolder(db, FolderTypeEnum.eBuyer, "Lst Mid", top);
            long leaf = NewFolder(db, FolderTypeEnum.eBuyer, "Lst Leaf", mid);
            long rule = NewFolder(db, FolderTypeEnum.eBuyer, "Lst Rule", null, true, "1 = 1");

            Assert.Equal(new[] { "Lst Leaf", "Lst Mid", "Lst Top" }, Titles(db.GetAllUserManagedUserFolders(FolderTypeEnum.eBuyer)));
            Assert.Equal(new[] { "Lst Rule" }, Titles(db.GetAllRuleBasedUserFolders(FolderTypeEnum.eBuyer)));
            Assert.Equal(new[] { "Lst Top > Lst Mid > Lst Leaf" }, Titles(db.GetAllLeafLevelUserFolders(FolderTypeEnum.eBuyer, false)));
            Assert.Equal(new[] { "Lst Top", "Lst Top > Lst Mid", "Lst Top > Lst Mid > Lst Leaf" }, Titles(db.GetAllUserFolderPaths(FolderTypeEnum.eBuyer, false, null)).OrderBy(t => t));
            Assert.Equal(new[] { "Lst Top" }, Titles(db.GetAllUserFolderPaths(FolderTypeEnum.eBuyer, false, mid)));
            Assert.Equal(4, db.GetFoldersView(FolderTypeEnum.eBuyer).Rows.Cast<DataRow>().Count(r => ((string)r["Title"]).StartsWith("Lst ")));

            FolderDO tree = db.GetAllUserManagedFolders(FolderTypeEnum.eBuyer, ViewTypeEnum.LISTINGS).Single(f => f.Title == "Lst Top");
            Assert.Equal(leaf, tree.SubFolders.Single().SubFolders.Single().FolderId);
            Assert.Equal(rule, db.GetAllRuleBasedFolders(FolderTypeEnum.eBuyer, ViewTypeEnum.LISTINGS).Single(f => f.Title == "Lst Rule").FolderId);
        }

        [Fact]
        public void ItemsAreAddedRemovedAndMovedBetweenFolders()
        {
            var db = fixture.Db;
            long parent = NewFolder(db, FolderTypeEnum.MIXED, "Mem Parent");
            long one = NewFolder(db, FolderTypeEnum.MIXED, "Mem One", parent);
            long two = NewFolder(db, FolderTypeEnum.MIXED, "Mem Two");
            long l1 = NewRow(db, TableNamesEnum.Listing, "ListingID", ("Title", "Mem listing 1"), ("eBayItemID", "Mem 1"));
            long l2 = NewRow(db, TableNamesEnum.Listing, "ListingID", ("Title", "Mem listing 2"), ("eBayItemID", "Mem 2"));
            long t1 = NewRow(db, TableNamesEnum.ListingTemplates, "ListingTemplateID", ("Title", "Mem template"));
            long p1 = NewRow(db, TableNamesEnum.Products, "ProductID", ("Title", "Mem product"));
            NewRow(db, TableNamesEnum.Transactions, null, ("OrderLineItemID", "Mem-1"), ("ItemID", "1"), ("TransactionID", "1"));
            var listings = new List<string> { l1.ToString(), l2.ToString() };

            Assert.Equal(-1, db.AddItemsToFolder(parent, listings, ContentTypeEnum.Listing));
            Assert.Equal(2, db.AddItemsToFolder(one, listings, ContentTypeEnum.Listing));
            Assert.Equal(1, db.AddItemsToFolder(two, new List<string> { l1.ToString() }, ContentTypeEnum.Listing));
            Assert.Equal(0, db.AddItemsToFolder(two, new List<string> { l1.ToString() }, ContentTypeEnum.Listing));
            Assert.Equal(1, db.AddItemsToFolder(one, new List<string> { t1.ToString() }, ContentTypeEnum.ListingTemplate));
            Assert.Equal(1, db.AddItemsToFolder(one, new List<string> { p1.ToString() }, ContentTypeEnum.Product));
            Assert.Equal(1, db.AddItemsToFolder(two, new List<string> { "Mem-1" }, ContentTypeEnum.OrderTransaction));

            Assert.Equal(new[] { one, two }, db.GetFolderIDsForListingIDs(new List<long> { l1, l2 })[l1].OrderBy(f => f));
            Assert.Equal(new[] { one, two }, db.GetListOfFolderIDsForListingIDs(new List<long> { l1, l2 }).OrderBy(f => f));
            Assert.Equal(new[] { one }, db.GetFolderIDsForListingTemplateIDs(new List<long> { t1 })[t1]);
            Assert.Equal(new[] { one }, db.GetFolderIDsForProductIDs(new List<long> { p1 })[p1]);
            Assert.Equal(new[] { two }, db.GetFolderIDsForOrderLineItemIDs(FolderTypeEnum.MIXED, new List<string> { "Mem-1" })["Mem-1"]);

            Assert.Equal(2, db.RemoveItemsFromFolder(one, listings, ContentTypeEnum.Listing));
            Assert.True(db.MoveFolderItems(two, one));
            Assert.Equal(new[] { one }, db.GetFolderIDsForListingIDs(new List<long> { l1 })[l1]);
            db.RemoveItemsFromAllFolders(new List<string> { l1.ToString() }, ContentTypeEnum.Listing);
            Assert.Empty(db.GetListOfFolderIDsForListingIDs(new List<long> { l1, l2 }));
            Assert.True(db.MoveFolderItems(one, null));
            Assert.Empty(db.GetFolderIDsForProductIDs(new List<long> { p1 }));
        }

        [Fact]
        public void WithMultipleFoldersAllowedAnItemMovesToTheNewFolder()
        {
            var db = fixture.Db;
            long one = NewFolder(db, FolderTypeEnum.MIXED, "Mov One");
            long two = NewFolder(db, FolderTypeEnum.MIXED, "Mov Two");
            long l1 = NewRow(db, TableNamesEnum.Listing, "ListingID", ("Title", "Mov listing"), ("eBayItemID", "Mov"));
            var items = new List<string> { l1.ToString() };
            db.SaveSettings(SettingNameEnum.AllowMultipleFoldersForListings_Bool.ToString(), "true");
            try
            {
                Assert.Equal(1, db.AddItemsToFolder(one, items, ContentTypeEnum.Listing));
                Assert.Equal(1, db.AddItemsToFolder(two, items, ContentTypeEnum.Listing));
                Assert.Equal(new[] { two }, db.GetFolderIDsForListingIDs(new List<long> { l1 })[l1]);
                Assert.Equal(0, db.AddItemsToFolder(0, items, ContentTypeEnum.Listing));
                Assert.Empty(db.GetListOfFolderIDsForListingIDs(new List<long> { l1 }));
            }
            finally
            {
                db.SaveSettings(SettingNameEnum.AllowMultipleFoldersForListings_Bool.ToString(), "false");
            }
        }

        private static IEnumerable<string> Titles(DataTable dt)
        {
            return dt.Rows.Cast<DataRow>().Select(r => (string)r["Title"]).Where(t => t.StartsWith("Lst "));
        }
    }
}
