/*
 * Tests the folder store of SQLServerDatabaseManagerType on the shared fixture database. It covers
 * saving, renaming, moving and deleting folders, listing them as trees, leaves and paths, their
 * visibility, the items placed in them, the system folders' SQL, and the per-folder counts. Test
 * rows are written through NewFolder and NewRow, which go through the program's own SaveFolder and
 * SaveChanges. Titles carry a per-test prefix so that assertions on the shared database can tell
 * their rows from those left by other tests. The count test fills the listing, template, order and
 * transaction tables, runs the ComputeCounts jobs, and reads FolderCounts back by site, seller and
 * folder type.
 */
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
    /// Folders, the items in them, the system folders' grid and count SQL, and the counts per
    /// folder that the three ComputeCounts jobs keep in FolderCounts.
    /// </summary>
    [Collection("Database")]
    public class FoldersTests
    {
        private readonly DatabaseFixture fixture;

        public FoldersTests(DatabaseFixture fixture) => this.fixture = fixture;

        /// <summary>Saves a folder as the folder dialog does and returns its new ID.</summary>
        internal static long NewFolder(SQLServerDatabaseManagerType db, FolderTypeEnum type, string title, long? parentID = null, string rule = null)
        {
            // A folder is rule based only when a rule text is given, and that text serves as both
            // its grid SQL and its count SQL. SaveFolder fills FolderId on the object, and that ID
            // is what gets returned.
            var folder = new FolderDO(type, ViewTypeEnum.LISTINGS) { Title = title, ParentFolderID = parentID, IsRuleBased = rule != null, SQLStatement = rule, CountSQLStatement = rule };
            Assert.True(db.SaveFolder(folder));
            return folder.FolderId;
        }

        /// <summary>Inserts a row through the code's SaveChanges; BIT columns not given are false.</summary>
        internal static long NewRow(SQLServerDatabaseManagerType db, TableNamesEnum table, string identity, params (string Column, object Value)[] values)
        {
            // The condition 1 = 2 matches no row, so the table comes back empty but carries the
            // table's columns and types.
            DataTable dt = db.GetEmptyDataTable(table, "1 = 2");
            DataRow dr = dt.NewRow();
            // Every bool column is set to false before the caller's values are applied, so NOT
            // NULL BIT columns that the caller leaves out still get a value.
            foreach (DataColumn dc in dt.Columns.Cast<DataColumn>().Where(c => c.DataType == typeof(bool)))
            {
                dr[dc] = false;
            }
            foreach (var (column, value) in values)
            {
                dr[column] = value;
            }
            dt.Rows.Add(dr);
            // identity names the key column that SaveChanges fills in. For tables saved without
            // one, null is passed on as an empty string and the helper returns 0. If the save
            // fails, the row's RowError becomes the assertion message.
            Assert.True(db.SaveChanges(dt, table.ToString(), identity ?? ""), dr.RowError);
            return identity == null ? 0 : Convert.ToInt64(dr[identity]);
        }

        private static long Listing(SQLServerDatabaseManagerType db, string title, string status = "Active", long? productID = null, string seller = "mem-seller")
        {
            // The eBay item ID is the title, so titles must be unique across the shared database.
            // StartTime is two days back, and ProductID is NULL when none is given.
            return NewRow(db, TableNamesEnum.Listing, "ListingID", ("Title", title), ("eBayItemID", title), ("Site", "US"), ("eBayUserID", seller),
                ("ListingStatus", status), ("StartTime", DateTime.UtcNow.AddDays(-2)), ("ProductID", (object)productID ?? DBNull.Value));
        }

        /// <summary>
        /// Keeps only titles that start with "Lst ", the prefix the user folder tests use, and
        /// keeps them in the query's row order.
        /// </summary>
        private static List<string> Titles(DataTable dt) => dt.Rows.Cast<DataRow>().Select(r => (string)r["Title"]).Where(t => t.StartsWith("Lst ")).ToList();

        /// <summary>
        /// Flattens a folder tree depth first, with each folder placed before its subfolders.
        /// </summary>
        private static IEnumerable<FolderDO> All(IEnumerable<FolderDO> folders) => folders.SelectMany(f => All(f.SubFolders).Prepend(f));

        [Fact]
        public void FoldersAreSavedRenamedMovedAndDeleted()
        {
            var db = fixture.Db;
            long a = NewFolder(db, FolderTypeEnum.Website, "FldA");
            long b = NewFolder(db, FolderTypeEnum.Website, "FldB", a);
            long c = NewFolder(db, FolderTypeEnum.Website, "FldC", b);
            // Saving with an existing FolderId renames folder a in place instead of adding a
            // folder.
            Assert.True(db.SaveFolder(new FolderDO(FolderTypeEnum.Website, ViewTypeEnum.LISTINGS) { FolderId = a, Title = "FldA2" }));
            // A new folder of the same type whose title, FldB, is already taken is refused, even
            // though this one has no parent and the existing FldB sits under a.
            Assert.False(db.SaveFolder(new FolderDO(FolderTypeEnum.Website, ViewTypeEnum.LISTINGS) { Title = "FldB" }));

            Assert.Equal(b, Convert.ToInt64(db.GetFolderByTitle(FolderTypeEnum.Website, "FldB").Rows[0]["FolderID"]));
            Assert.Equal(b, Convert.ToInt64(db.GetAllSubFoldersByParentFolderID(a).Rows.Cast<DataRow>().Single()["FolderID"]));
            // With true, the starting folder comes first in the list, followed by its descendants:
            // a, b, c.
            db.GetAllChildrenFolders(out List<long> tree, a, true);
            Assert.Equal(new[] { a, b, c }, tree);
            // With true the path runs from the root down to the folder. GetFolderPaths with false
            // runs from the folder up to the root, and its result is keyed by folder ID.
            Assert.Equal("FldA2/FldB/FldC", db.GetFolderPath(c, true, "/"));
            Assert.Equal("FldC < FldB < FldA2", db.GetFolderPaths(new List<long> { c, b }, false, " < ")[c]);
            // Parent 0 makes c a top-level folder, so its path is just its own title.
            db.SetParentFolder(c, 0);
            Assert.Equal("FldC", db.GetFolderPath(c, true, "/"));
            // DeleteFolder returns the number of folders it deleted: 1 the first time and 0 once c
            // is gone.
            Assert.Equal(1, db.DeleteFolder(c));
            Assert.Equal(0, db.DeleteFolder(c));
            Assert.Empty(db.GetFolderByID(c).Rows.Cast<DataRow>());
        }

        [Fact]
        public void UserFoldersAreListedAsTreesLeavesAndPaths()
        {
            var db = fixture.Db;
            long top = NewFolder(db, FolderTypeEnum.eBuyer, "Lst Top");
            long mid = NewFolder(db, FolderTypeEnum.eBuyer, "Lst Mid", top);
            long leaf = NewFolder(db, FolderTypeEnum.eBuyer, "Lst Leaf", mid);
            long rule = NewFolder(db, FolderTypeEnum.eBuyer, "Lst Rule", null, "1 = 1");

            // The managed list leaves out the rule-based folder and is sorted by title. The leaf
            // list holds only Lst Leaf, written as its full path joined with " > ".
            Assert.Equal(new[] { "Lst Leaf", "Lst Mid", "Lst Top" }, Titles(db.GetAllUserManagedUserFolders(FolderTypeEnum.eBuyer)));
            Assert.Equal(new[] { "Lst Rule" }, Titles(db.GetAllRuleBasedUserFolders(FolderTypeEnum.eBuyer)));
            Assert.Equal(new[] { "Lst Top > Lst Mid > Lst Leaf" }, Titles(db.GetAllLeafLevelUserFolders(FolderTypeEnum.eBuyer, false)));
            Assert.Equal(3, Titles(db.GetAllUserFolderPaths(FolderTypeEnum.eBuyer, false, null)).Count);
            // Passing mid as the folder leaves only Lst Top, so mid and its subtree are left out
            // of the paths.
            Assert.Equal(new[] { "Lst Top" }, Titles(db.GetAllUserFolderPaths(FolderTypeEnum.eBuyer, false, mid)));
            // GetFoldersView includes the rule-based folder as well, which makes four.
            Assert.Equal(4, Titles(db.GetFoldersView(FolderTypeEnum.eBuyer)).Count);
            // GetAllUserManagedFolders builds FolderDO trees: Lst Top has the single subfolder Lst
            // Mid, which has the single subfolder Lst Leaf.
            FolderDO tree = db.GetAllUserManagedFolders(FolderTypeEnum.eBuyer, ViewTypeEnum.LISTINGS).Single(f => f.Title == "Lst Top");
            Assert.Equal(leaf, tree.SubFolders.Single().SubFolders.Single().FolderId);
            Assert.Equal(rule, db.GetAllRuleBasedFolders(FolderTypeEnum.eBuyer, ViewTypeEnum.LISTINGS).Single(f => f.Title == "Lst Rule").FolderId);
        }

        [Fact]
        public void APathNamesEachAncestorOnceWhenTheParentSortsBeforeTheChild()
        {
            var db = fixture.Db;
            long attic = NewFolder(db, FolderTypeEnum.ePriceResearch, "Lst Attic");
            long boxes = NewFolder(db, FolderTypeEnum.ePriceResearch, "Lst Boxes", attic);
            NewFolder(db, FolderTypeEnum.ePriceResearch, "Lst Clocks", boxes);

            // Each path names every ancestor exactly once, root first. Here each parent's title
            // sorts before its child's.
            Assert.Equal(new[] { "Lst Attic", "Lst Attic > Lst Boxes", "Lst Attic > Lst Boxes > Lst Clocks" },
                Titles(db.GetAllUserFolderPaths(FolderTypeEnum.ePriceResearch, false, null)));
        }

        [Fact]
        public void AHiddenFolderStaysHiddenAndItsStateIsSaved()
        {
            // Only the setter is used on this folder. Setting IsVisible to false saves a setting
            // whose name starts with FolderVisibilityState and ends with
            // _ePriceResearch_False_4711; the % in the lookup is a LIKE wildcard.
            var folder = new FolderDO(FolderTypeEnum.ePriceResearch, ViewTypeEnum.LISTINGS) { FolderId = 4711 };
            folder.IsVisible = false;

            Assert.False(folder.IsVisible);
            DataTable saved = fixture.Db.GetSettingValueForSettingNameStartingWith(SettingNameEnum.FolderVisibilityState + "%_ePriceResearch_False_4711");
            Assert.Equal("False", saved.Rows.Cast<DataRow>().Single()["SettingValue"]);
        }

        [Fact]
        public void ItemsAreAddedRemovedAndMovedBetweenFolders()
        {
            var db = fixture.Db;
            long parent = NewFolder(db, FolderTypeEnum.MIXED, "Mem Parent");
            long one = NewFolder(db, FolderTypeEnum.MIXED, "Mem One", parent);
            long two = NewFolder(db, FolderTypeEnum.MIXED, "Mem Two");
            long p1 = NewRow(db, TableNamesEnum.Products, "ProductID", ("Title", "Mem product"));
            long l1 = Listing(db, "Mem 1"), l2 = Listing(db, "Mem 2");
            long t1 = NewRow(db, TableNamesEnum.ListingTemplates, "ListingTemplateID", ("Title", "Mem template"));
            NewRow(db, TableNamesEnum.Transactions, null, ("OrderLineItemID", "Mem-1"), ("ItemID", "1"), ("TransactionID", "1"));
            var listings = new List<string> { l1.ToString(), l2.ToString() };

            // The parent has a subfolder, and adding items to it returns -1 and adds nothing.
            Assert.Equal(-1, db.AddItemsToFolder(parent, listings, ContentTypeEnum.Listing));
            // The return value is the number of items added. With the default setting, l1 goes
            // into two while staying in one, and adding it to two a second time adds 0.
            Assert.Equal(2, db.AddItemsToFolder(one, listings, ContentTypeEnum.Listing));
            Assert.Equal(1, db.AddItemsToFolder(two, new List<string> { l1.ToString() }, ContentTypeEnum.Listing));
            Assert.Equal(0, db.AddItemsToFolder(two, new List<string> { l1.ToString() }, ContentTypeEnum.Listing));
            Assert.Equal(1, db.AddItemsToFolder(one, new List<string> { t1.ToString() }, ContentTypeEnum.ListingTemplate));
            Assert.Equal(1, db.AddItemsToFolder(one, new List<string> { p1.ToString() }, ContentTypeEnum.Product));
            // Order line items are placed in folders by their OrderLineItemID string rather than
            // by a numeric ID.
            Assert.Equal(1, db.AddItemsToFolder(two, new List<string> { "Mem-1" }, ContentTypeEnum.OrderTransaction));
            // Each lookup returns a dictionary from item ID to that item's folder IDs. l1 is in
            // both one and two.
            Assert.Equal(new[] { one, two }, db.GetFolderIDsForListingIDs(new List<long> { l1, l2 })[l1].OrderBy(f => f));
            Assert.Equal(new[] { one }, db.GetFolderIDsForListingTemplateIDs(new List<long> { t1 })[t1]);
            Assert.Equal(new[] { one }, db.GetFolderIDsForProductIDs(new List<long> { p1 })[p1]);
            Assert.Equal(new[] { two }, db.GetFolderIDsForOrderLineItemIDs(FolderTypeEnum.MIXED, new List<string> { "Mem-1" })["Mem-1"]);

            Assert.Equal(2, db.RemoveItemsFromFolder(one, listings, ContentTypeEnum.Listing));
            // Moving two's items into one leaves l1 only in one, because the remove above had
            // already taken it out of one.
            Assert.True(db.MoveFolderItems(two, one));
            Assert.Equal(new[] { one }, db.GetFolderIDsForListingIDs(new List<long> { l1 })[l1]);
            // Removing from all folders clears l1. l2 was already removed from one above, so the
            // lookup for both listings comes back empty.
            db.RemoveItemsFromAllFolders(new List<string> { l1.ToString() }, ContentTypeEnum.Listing);
            Assert.Empty(db.GetListOfFolderIDsForListingIDs(new List<long> { l1, l2 }));
            // Moving to null takes one's remaining items out of every folder, which removes the
            // product p1 as well.
            Assert.True(db.MoveFolderItems(one, null));
            Assert.Empty(db.GetFolderIDsForProductIDs(new List<long> { p1 }));
        }

        [Fact]
        public void WithMultipleFoldersAllowedAnItemMovesToTheNewFolder()
        {
            var db = fixture.Db;
            long one = NewFolder(db, FolderTypeEnum.MIXED, "Mov One"), two = NewFolder(db, FolderTypeEnum.MIXED, "Mov Two");
            long l1 = Listing(db, "Mov");
            var items = new List<string> { l1.ToString() };
            // The setting lives in the shared database, so the finally block resets it to false
            // for the other tests.
            db.SaveSettings(SettingNameEnum.AllowMultipleFoldersForListings_Bool.ToString(), "true");
            try
            {
                Assert.Equal(1, db.AddItemsToFolder(one, items, ContentTypeEnum.Listing));
                // With the setting on, adding to a second folder moves the listing instead of
                // adding a second placement, so l1 is then only in two.
                Assert.Equal(1, db.AddItemsToFolder(two, items, ContentTypeEnum.Listing));
                Assert.Equal(new[] { two }, db.GetFolderIDsForListingIDs(new List<long> { l1 })[l1]);
                // Folder ID 0 returns 0 and takes the listing out of every folder.
                Assert.Equal(0, db.AddItemsToFolder(0, items, ContentTypeEnum.Listing));
                Assert.Empty(db.GetListOfFolderIDsForListingIDs(new List<long> { l1 }));
            }
            finally
            {
                db.SaveSettings(SettingNameEnum.AllowMultipleFoldersForListings_Bool.ToString(), "false");
            }
        }

        [Fact]
        public void EverySystemFolderRunsItsGridAndCountSQL()
        {
            var db = fixture.Db;
            // With true the lists hold more than 20, 5 and 10 folders once All has flattened their
            // subfolders. With false the template list is a single folder.
            var listings = All(db.BuildListOfSystemFoldersForListings(true)).ToList();
            var templates = All(db.BuildListOfSystemFoldersForListingTemplates(true)).ToList();
            var sales = All(db.BuildListOfSystemFoldersForSales(true)).ToList();
            Assert.True(listings.Count > 20 && templates.Count > 5 && sales.Count > 10);
            Assert.Single(All(db.BuildListOfSystemFoldersForListingTemplates(false)));

            // Each folder's grid SQL and count SQL is turned into a statement for site US and one
            // seller, then run. An SQL error throws and fails the test, which is all that this
            // test checks.
            foreach (FolderDO f in listings)
            {
                db.ExecuteSelectSQL(db.TransformSqlConditionForListings(f.SQLStatement, "US", "grid-seller", "Overview", false, false));
                db.ExecuteSelectSQL(db.TransformSqlConditionForListings(f.CountSQLStatement, "US", "grid-seller", null, true, false));
            }
            foreach (FolderDO f in templates)
            {
                db.ExecuteSelectSQL(db.TransformSqlConditionForListingTemplates(f.SQLStatement, "US", "grid-seller", "Overview"));
                db.ExecuteSelectSQL(db.TransformSqlConditionForListingTemplates(f.CountSQLStatement, "US", "grid-seller", null, true));
            }
            foreach (FolderDO f in sales)
            {
                db.ExecuteSelectSQL(db.TransformSqlConditionForSales(f.SQLStatement, "US", "grid-seller", "Overview"));
                db.ExecuteSelectSQL(db.TransformSqlConditionForSales(f.CountSQLStatement, "US", "grid-seller", null, true));
            }
        }

        [Fact]
        public void CountsAreStoredPerFolderAndReadBack()
        {
            var db = fixture.Db;
            // Data for a single seller: two active listings (only Cnt 1 has a product) and one
            // completed one. The child folder holds both active listings, and the rule folder
            // matches the completed one.
            NewRow(db, TableNamesEnum.eBaySellerAccounts, null, ("UserID", "cnt-seller"), ("eBayAuthToken", "token"), ("Site", "US"));
            long product = NewRow(db, TableNamesEnum.Products, "ProductID", ("Title", "Cnt product"));
            long a1 = Listing(db, "Cnt 1", "Active", product, "cnt-seller"), a2 = Listing(db, "Cnt 2", "Active", null, "cnt-seller");
            Listing(db, "Cnt 3", "Completed", null, "cnt-seller");
            long parent = NewFolder(db, FolderTypeEnum.MIXED, "Cnt parent");
            long child = NewFolder(db, FolderTypeEnum.MIXED, "Cnt child", parent);
            long rule = NewFolder(db, FolderTypeEnum.MIXED, "Cnt rule", null, "l.Title LIKE 'Cnt %' AND l.ListingStatus = 'Completed'");
            db.AddItemsToFolder(child, new List<string> { a1.ToString(), a2.ToString() }, ContentTypeEnum.Listing);
            var templates = new[] { "CntT 1", "CntT 2" }.Select(t => NewRow(db, TableNamesEnum.ListingTemplates, "ListingTemplateID", ("Title", t), ("Site", "US"), ("eBayUserID", "cnt-seller"))).ToList();
            long tParent = NewFolder(db, FolderTypeEnum.ListingTemplate, "CntT parent");
            long tChild = NewFolder(db, FolderTypeEnum.ListingTemplate, "CntT child", tParent);
            db.AddItemsToFolder(tChild, new List<string> { templates[0].ToString() }, ContentTypeEnum.ListingTemplate);
            // Two orders with one line item each. CntS-1 is paid and placed in the sales child
            // folder, and CntS-2 is unpaid.
            foreach (var (order, paid) in new[] { ("CntS-1", true), ("CntS-2", false) })
            {
                NewRow(db, TableNamesEnum.Orders, null, ("OrderID", order), ("SellerUserID", "cnt-seller"), ("SiteID", "US"), ("IsPaid", paid), ("CreatedTime", DateTime.UtcNow));
                NewRow(db, TableNamesEnum.Transactions, null, ("OrderLineItemID", order), ("ItemID", "Cnt 1"), ("TransactionID", order), ("OrderID", order));
            }
            long sParent = NewFolder(db, FolderTypeEnum.Sales, "CntS parent");
            long sChild = NewFolder(db, FolderTypeEnum.Sales, "CntS child", sParent);
            db.AddItemsToFolder(sChild, new List<string> { "CntS-1" }, ContentTypeEnum.OrderTransaction);

            // The listing count job runs twice, and the counts below expect 2 and 3 rather than
            // double those values, so a second run replaces the stored counts instead of adding to
            // them.
            db.ComputeCountsForListingsAsync();
            db.ComputeCountsForListingsAsync();
            db.ComputeCountsForListingTemplates();
            db.ComputeCountsForSales();

            var listings = db.GetFolderCountsForFolder("All", "cnt-seller", "MIXED", true);
            // For this seller there are 2 active listings and 3 listings in all.
            Assert.Equal(new long[] { 2, 3 }, new[] { listings[(long)SystemFolderEnum.Active], listings[(long)SystemFolderEnum.AllListings] });
            var user = db.GetFolderCountsForFolder("All", "cnt-seller", "MIXED", false);
            // The child folder holds 2 listings, the parent's count includes its child's 2, and
            // the rule folder counts the 1 completed listing.
            Assert.Equal(new long[] { 2, 2, 1 }, new[] { user[child], user[parent], user[rule] });
            // System template folder 1 counts both templates. tParent gets 1, the template placed
            // in its child.
            Assert.Equal(2, db.GetFolderCountsForFolder("All", "cnt-seller", "ListingTemplate", true)[1]);
            Assert.Equal(1, db.GetFolderCountsForFolder("All", "cnt-seller", "ListingTemplate", false)[tParent]);
            var sales = db.GetFolderCountsForFolder("All", "cnt-seller", "Sales", true);
            // Both orders count toward all sales, and only the unpaid CntS-2 counts toward not
            // paid and not shipped.
            Assert.Equal(new long[] { 2, 1 }, new[] { sales[SharedNonUIConstantsType.SYS_FOLDER_SL_ALL_SALES], sales[SharedNonUIConstantsType.SYS_FOLDER_SL_NOT_PAID_NOT_SHIPPED] });
            // The user sales folders are read back under the type name "Order", and sParent gets
            // the 1 item placed in its child.
            Assert.Equal(1, db.GetFolderCountsForFolder("All", "cnt-seller", "Order", false)[sParent]);

            // Recomputing only the rule folder for site US stores its count under "US", which the
            // read below uses instead of "All".
            db.ComputeCountsForListingsAsync(null, "US", "cnt-seller", rule, false);
            Assert.Equal(1, db.GetFolderCountsForFolder("US", "cnt-seller", "MIXED", false)[rule]);
        }
    }
}
