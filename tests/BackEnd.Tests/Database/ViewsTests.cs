/*
 * Checks the database's saved-view and catalog methods. Views are saved, replaced, listed, read,
 * turned into column lists and SQL, and deleted, and every column in each grid's catalog must bind
 * in that grid's SQL. Users, custom fields and their groups, CIS values and CSV import maps are
 * saved and read back. Rows the methods do not insert themselves are added with
 * FoldersTests.NewRow, which is imported statically. All tests share one database that is started
 * once through the fixture, and the test data carries prefixes such as "Vw ", "Cf ", "Grp ", "Map
 * " and "usr-" so that Names can pick it out from other rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common;
using DataObject;
using Xunit;
using static BackEnd.Tests.Database.FoldersTests;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Saved views and the column catalogs, users, custom fields and their groups, CIS values
    /// and CSV import maps.
    /// </summary>
    [Collection("Database")]
    public class ViewsTests
    {
        /// <summary>
        /// The collection fixture that xUnit passes to the constructor; it is used only to start
        /// this class's own database.
        /// </summary>
        private readonly DatabaseFixture fixture;

        /// <summary>These tests add default-kind rows (views, tags, templates), so they use a database of their own.</summary>
        private static DatabaseManager.SQLServerDatabaseManagerType own;

        public ViewsTests(DatabaseFixture fixture) => this.fixture = fixture;

        /// <summary>
        /// Starts the ViewCatalog database on first use and keeps it in the static field. xUnit
        /// creates a new instance of this class for each test, and the static field lets every
        /// instance reuse the same database.
        /// </summary>
        private DatabaseManager.SQLServerDatabaseManagerType Db => own ??= fixture.Start("ViewCatalog");

        /// <summary>
        /// Returns, in the table's row order, the string values of one column that start with the
        /// prefix; an empty prefix keeps every row. The column must hold no DBNull, because the
        /// string cast would throw on it.
        /// </summary>
        private static List<string> Names(DataTable dt, string column, string prefix = "")
        {
            return dt.Rows.Cast<DataRow>().Select(r => (string)r[column]).Where(n => n.StartsWith(prefix)).ToList();
        }

        /// <summary>
        /// Creates a view column with only the table and column name set, leaving every other
        /// property at its default.
        /// </summary>
        private static ViewColumnDO Column(TableNamesEnum table, string name) => new ViewColumnDO { TableName = table, ColumnName = name };

        [Fact]
        public void ViewsAreSavedListedReadAndDeleted()
        {
            var db = Db;
            // Saving the same view name twice replaces its columns, so the second list, SKU then
            // Title, is the one that is read back.
            db.SaveView(ViewTypeEnum.Listing, "Vw mine", false, true, false, "ann", new List<ViewColumnDO> { Column(TableNamesEnum.Listing, "Title"), Column(TableNamesEnum.Listing, "Site") });
            db.SaveView(ViewTypeEnum.Listing, "Vw mine", false, true, false, "ann", new List<ViewColumnDO> { Column(TableNamesEnum.Products, "SKU"), Column(TableNamesEnum.Listing, "Title") });

            Assert.Contains("Vw mine", db.GetListOfViewNamesForType(ViewTypeEnum.Listing));
            Assert.Equal("ann", db.GetView(ViewTypeEnum.Listing, "Vw mine").Rows[0]["CreatedBy"]);
            // Passing false gives only the columns that were saved, in saved order; the default
            // call also returns ListingID marked as hidden.
            Assert.Equal(new[] { "SKU", "Title" }, Names(db.GetViewColumns(ViewTypeEnum.Listing, "Vw mine", false), "ColumnName"));
            Assert.True(db.GetViewColumns(ViewTypeEnum.Listing, "Vw mine").Rows.Cast<DataRow>().Single(r => (string)r["ColumnName"] == "ListingID").Field<bool>("IsHidden"));
            // The CSV form puts the table alias in front of each column, p for Products and l for
            // Listing, and adds the hidden key after the saved columns.
            Assert.StartsWith("p.SKU,l.Title,l.ListingID,", db.GetViewColumnsAsCSV(ViewTypeEnum.Listing, "Vw mine"));
            // With no view name and true as the third argument, the list is simply l.*.
            Assert.Equal("l.*", db.GetViewColumnsAsCSV(ViewTypeEnum.Listing, null, true));

            // Passing error as the assert message shows the reason if the delete fails.
            Assert.True(db.DeleteView(ViewTypeEnum.Listing, "Vw mine", out string error), error);
            Assert.Empty(db.GetViewColumns(ViewTypeEnum.Listing, "Vw mine", false).Rows.Cast<DataRow>());
            // A second delete of a view that is already gone fails with a message, and the calls
            // below show that a blank name and the system view Overview are refused too.
            Assert.False(db.DeleteView(ViewTypeEnum.Listing, "Vw mine", out error));
            Assert.Equal("No such view.", error);
            Assert.False(db.DeleteView(ViewTypeEnum.Listing, " ", out error));
            Assert.False(db.DeleteView(ViewTypeEnum.Listing, "Overview", out error));
            Assert.Equal("System view can not be deleted.", error);
        }

        [Fact]
        public void EveryColumnTheGridsOfferBindsInTheirSQLAndExportsListTheirTables()
        {
            var db = Db;
            // Each entry pairs a grid's view type with that grid's full catalog of available
            // columns and the function that builds its SQL from a view name.
            var grids = new (ViewTypeEnum Type, List<ViewColumnDO> Columns, Func<string, string> Sql)[]
            {
                (ViewTypeEnum.Listing, db.GetListOfAvailableColumnsForListingView(), n => db.GetListingsViewSQL(n)),
                (ViewTypeEnum.ListingTemplate, db.GetListOfAvailableColumnsForListingTemplatesView(), n => db.GetListingTemplatesViewSQL(n)),
                (ViewTypeEnum.Transaction, db.GetListOfAvailableColumnsForTransactionsView(), n => db.GetTransactionsViewSQL(n)),
            };
            foreach (var grid in grids)
            {
                // Saves a view of every available column, so running the built SQL checks that
                // each catalog entry binds in that grid's query.
                db.SaveView(grid.Type, "Vw every column", false, false, true, "ann", grid.Columns);
                Assert.NotNull(db.ExecuteSelectSQL(grid.Sql("Vw every column")));
                // Picture slot 10 before slot 1, whose name it starts with.
                db.SaveView(grid.Type, "Vw slot ten", false, false, true, "ann", new List<ViewColumnDO> { Column(TableNamesEnum.Pictures, "PictureLoc10"), Column(TableNamesEnum.Pictures, "PictureLoc1") });
                // Assert.Subset takes the expected names first and the query result's column names
                // second, so both PictureLoc10 and PictureLoc1 must be among the result's columns.
                DataTable slots = db.ExecuteSelectSQL(grid.Sql("Vw slot ten"));
                Assert.Subset(new HashSet<string>(slots.Columns.Cast<DataColumn>().Select(c => c.ColumnName)), new HashSet<string> { "PictureLoc10", "PictureLoc1" });
            }
            // The export catalogs bring in ad template columns: products offer HTMLContent,
            // listing templates offer a hidden one, and listings offer at least one.
            Assert.Contains(db.GetListOfAvailableColumnsForExportOfProducts(), c => c.TableName == TableNamesEnum.AdTemplates && c.ColumnName == "HTMLContent");
            Assert.Contains(db.GetListOfAvailableColumnsForExportOfListingTemplates(), c => c.TableName == TableNamesEnum.AdTemplates && c.IsHidden);
            Assert.Contains(db.GetListOfAvailableColumnsForExportOfListings(), c => c.TableName == TableNamesEnum.AdTemplates);
            // The sales export catalog is saved as a transaction view and run against the one
            // product, listing, order and transaction added below.
            db.SaveView(ViewTypeEnum.Transaction, "Vw sales export", false, false, true, "ann", db.GetListOfAvailableColumnsForExportOfSales());
            // The new ProductID links the listing, the listing's eBayItemID matches the
            // transaction's ItemID, and the order and the transaction share the OrderID Exp-O.
            long product = NewRow(db, TableNamesEnum.Products, "ProductID", ("Title", "Exp product"));
            NewRow(db, TableNamesEnum.Listing, "ListingID", ("Title", "Exp 1"), ("eBayItemID", "Exp 1"), ("ProductID", product));
            NewRow(db, TableNamesEnum.Orders, null, ("OrderID", "Exp-O"), ("SellerUserID", "exp-seller"), ("SiteID", "US"), ("CreatedTime", DateTime.UtcNow));
            NewRow(db, TableNamesEnum.Transactions, null, ("OrderLineItemID", "Exp-1"), ("ItemID", "Exp 1"), ("TransactionID", "Exp-1"), ("OrderID", "Exp-O"));
            // The view SQL is extended with AND, so it must end in a WHERE condition; the added
            // filter narrows the result to the transaction just added.
            DataTable sale = db.ExecuteSelectSQL(db.GetTransactionsViewSQL("Vw sales export") + " AND t.OrderLineItemID = 'Exp-1'");
            Assert.Equal("Exp-O", sale.Rows.Cast<DataRow>().Single()["OrderID"]);
            // The product's title appears in the row, so the export reaches the product through
            // the listing.
            Assert.Contains("Exp product", sale.Rows[0].ItemArray);
        }

        [Fact]
        public void UsersAreFoundByNameAndOtherAdminsListed()
        {
            var db = Db;
            // Adds two admins and one non-admin, all under the usr- prefix.
            foreach (var (name, admin) in new[] { ("usr-ann", true), ("usr-bob", true), ("usr-cy", false) })
            {
                NewRow(db, TableNamesEnum.Users, null, ("UserName", name), ("Password", "pw"), ("IsAdmin", admin));
            }
            Assert.Equal(3, Names(db.GetAllUsers(), "UserName", "usr-").Count);
            Assert.Single(db.GetUserByUserName("usr-cy").Rows.Cast<DataRow>());
            // The other admins leave out the named user and every non-admin, which leaves only
            // usr-bob.
            Assert.Equal(new[] { "usr-bob" }, Names(db.GetOtherAdmins("usr-ann"), "UserName", "usr-"));
        }

        [Fact]
        public void CustomFieldsAndCISValuesAreSavedAndListed()
        {
            var db = Db;
            // Two product fields and one listing-template field are saved, and the third call's
            // Note field has no default value.
            Assert.True(db.SaveCustomField("Cf Color", CustomFieldTypeEnum.Product, "Red"));
            Assert.True(db.SaveCustomField("Cf Size", CustomFieldTypeEnum.Product, "M"));
            Assert.True(db.SaveCustomField("Cf Note", CustomFieldTypeEnum.ListingTemplateCF, null));
            // The last argument names an existing field: Cf Color is saved again as Cf Colour with
            // the default Blue.
            Assert.True(db.SaveCustomField("Cf Colour", CustomFieldTypeEnum.Product, "Blue", "Cf Color"));
            // Saving the same CIS name and value twice still returns true, and the list below
            // holds Acme only once.
            Assert.True(db.SaveCIS("Cis Brand", "Acme") && db.SaveCIS("Cis Brand", "Acme") && db.SaveCIS("Cis Brand", "Zeta"));

            // Only product fields are listed, which leaves out the listing-template field Cf Note;
            // Cf Color no longer exists after the rename.
            Assert.Equal(new[] { "Cf Colour", "Cf Size" }, Names(db.GetAllCustomFieldsOfType(CustomFieldTypeEnum.Product), "CFName", "Cf "));
            // Without a type filter all three remaining fields are listed: Colour, Size and Note.
            Assert.Equal(3, Names(db.GetAllCustomFields(), "CFName", "Cf ").Count);
            DataRow colour = db.GetCustomFieldDetails(CustomFieldTypeEnum.Product, "Cf Colour").Rows.Cast<DataRow>().Single();
            Assert.Equal("Blue", colour["DefaultValue"]);
            // DateLastUpdated is filled in for the renamed field.
            Assert.NotEqual(DBNull.Value, colour["DateLastUpdated"]);
            // A custom field is offered as a listing-template tag named after it with " (Custom
            // Field)" added.
            Assert.Contains("Cf Size (Custom Field)", Names(db.GetAllTagsUsableInListingTemplate(), "TagName"));
            Assert.Equal(new[] { "Acme", "Zeta" }, db.GetAllCISNamesAndValues().Rows.Cast<DataRow>().Where(r => (string)r["CISName"] == "Cis Brand").Select(r => r["CISValue"]));
        }

        [Fact]
        public void CustomFieldGroupsAreSavedRenamedAndDeleted()
        {
            var db = Db;
            // The second call's last argument names the group to replace, so Grp shoes becomes Grp
            // boots with two fields, which come back sorted by name.
            Assert.True(db.SaveCustomFieldGroup(CustomFieldTypeEnum.Product, "Grp shoes", new List<string> { "Size", "Color", "Width" }));
            Assert.True(db.SaveCustomFieldGroup(CustomFieldTypeEnum.Product, "Grp boots", new List<string> { "Size", "Color" }, "Grp shoes"));
            Assert.Equal(new[] { "Color", "Size" }, Names(db.GetCustomFieldGroupDetailsByName("Grp boots"), "CFName"));
            Assert.True(db.RenameCustomFieldGroupName("Grp boots", "Grp hats"));
            // Renaming a group name that no longer exists returns false.
            Assert.False(db.RenameCustomFieldGroupName("Grp boots", "Grp caps"));
            // The unique-name list has one entry per group, while the full list has one row per
            // field, here two for Grp hats.
            Assert.Equal(new[] { "Grp hats" }, Names(db.GetAllUniqueCustomFieldGroupNames(), "CFGroupName", "Grp "));
            Assert.Equal(2, Names(db.GetAllCustomFieldGroups(), "CFGroupName", "Grp ").Count);

            // This call takes the field type as its enum name in a string rather than as the enum.
            db.RemoveCustomFieldFromAllGroups(CustomFieldTypeEnum.Product.ToString(), "Color");
            Assert.Equal(new[] { "Size" }, Names(db.GetCustomFieldGroupDetailsByName("Grp hats"), "CFName"));
            db.DeleteCustomFieldGroup("Grp hats");
            Assert.Empty(db.GetCustomFieldGroupDetailsByName("Grp hats").Rows.Cast<DataRow>());
        }

        [Fact]
        public void CSVMapsAndTheirColumnsAreListedAndDeleted()
        {
            var db = Db;
            // Adds two maps, one with the usage Create and one with the usage Edit.
            foreach (var (map, usage) in new[] { ("Map create", "Create"), ("Map edit", "Edit") })
            {
                NewRow(db, TableNamesEnum.CSVMap, null, ("MapName", map), ("Usage", usage), ("DateCreated", DateTime.UtcNow), ("DateLastUpdated", DateTime.UtcNow));
            }
            // The internal names carry prefixes. IS:Color and C:Shade come back as item specifics
            // named Color and Shade, CP:Make as the compatibility name Make, and Title is
            // unchanged.
            foreach (var (external, internalName) in new[] { ("Colour", "IS:Color"), ("Heading", "Title"), ("Make", "CP:Make"), ("Shade", "C:Shade") })
            {
                NewRow(db, TableNamesEnum.CSVMappedColumns, null, ("MapName", "Map create"), ("ExternalColumnName", external), ("InternalColumnName", internalName));
            }

            // Passing true lists only the Create map, while null lists both maps.
            Assert.Equal(new[] { "Map create" }, Names(db.GetAllCSVMaps(true), "MapName", "Map "));
            Assert.Equal(2, Names(db.GetAllCSVMaps(null), "MapName", "Map ").Count);
            Assert.Equal("Edit", db.GetCSVMapByName("Map edit").Rows[0]["Usage"]);
            // With true the mapped columns are translated: the prefix sets the InternalColumnName
            // label and the text after the colon moves to ItemSpecificName or CompatibilityName.
            // The rows come back in the order Colour, Heading, Make, Shade.
            DataRow[] columns = db.GetAllCSVMappedColumns("Map create", true).Rows.Cast<DataRow>().ToArray();
            Assert.Equal(new[] { "Item Specific name", "Title", "Compatibility name", "Item Specific name" }, columns.Select(r => r["InternalColumnName"]));
            Assert.Equal(new object[] { "Color", DBNull.Value, DBNull.Value, "Shade" }, columns.Select(r => r["ItemSpecificName"]));
            Assert.Equal("Make", columns[2]["CompatibilityName"]);
            // With false the stored value comes back unchanged, prefix included.
            Assert.Equal("IS:Color", db.GetAllCSVMappedColumns("Map create", false).Rows[0]["InternalColumnName"]);

            // The deletes return row counts: four mapped columns, then one map, and then zero once
            // the map is gone.
            Assert.Equal(4, db.DeleteAllCSVMappedColumns("Map create"));
            Assert.Equal(1, db.DeleteCSVMapByName("Map create"));
            Assert.Equal(0, db.DeleteCSVMapByName("Map create"));
        }
    }
}
