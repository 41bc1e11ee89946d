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
    /// Saved views and their columns, the column catalogs the grids and exports offer, and the
    /// program's users.
    /// </summary>
    [Collection("Database")]
    public class ViewsTests
    {
        private readonly DatabaseFixture fixture;

        public ViewsTests(DatabaseFixture fixture)
        {
            this.fixture = fixture;
        }

        private static ViewColumnDO Column(TableNamesEnum table, string name)
        {
            return new ViewColumnDO { TableName = table, ColumnName = name };
        }

        [Fact]
        public void ViewsAreSavedListedReadAndDeleted()
        {
            var db = fixture.Db;
            db.SaveView(ViewTypeEnum.Listing, "Vw mine", false, true, false, "ann",
                new List<ViewColumnDO> { Column(TableNamesEnum.Listing, "Title"), Column(TableNamesEnum.Products, "SKU"), Column(TableNamesEnum.Listing, "Site") });
            db.SaveView(ViewTypeEnum.Listing, "Vw mine", false, true, false, "ann",
                new List<ViewColumnDO> { Column(TableNamesEnum.Products, "SKU"), Column(TableNamesEnum.Listing, "Title") });

            Assert.Contains("Vw mine", db.GetListOfViewNamesForType(ViewTypeEnum.Listing));
            Assert.Contains("Overview", db.GetListOfViewNamesForType(ViewTypeEnum.Listing));
            DataRow view = db.GetView(ViewTypeEnum.Listing, "Vw mine").Rows.Cast<DataRow>().Single();
            Assert.Equal("ann", view["CreatedBy"]);
            Assert.False((bool)view["IsSystem"]);
            Assert.Equal(new[] { "SKU", "Title" }, db.GetViewColumns(ViewTypeEnum.Listing, "Vw mine", false).Rows.Cast<DataRow>().Select(r => (string)r["ColumnName"]));
            DataTable withMandatory = db.GetViewColumns(ViewTypeEnum.Listing, "Vw mine");
            Assert.True(withMandatory.Rows.Cast<DataRow>().Single(r => (string)r["ColumnName"] == "ListingID").Field<bool>("IsHidden"));
            Assert.StartsWith("p.SKU,l.Title,l.ListingID,", db.GetViewColumnsAsCSV(ViewTypeEnum.Listing, "Vw mine"));
            Assert.Equal("l.*", db.GetViewColumnsAsCSV(ViewTypeEnum.Listing, null, true));

            Assert.True(db.DeleteView(ViewTypeEnum.Listing, "Vw mine", out string error), error);
            Assert.DoesNotContain("Vw mine", db.GetListOfViewNamesForType(ViewTypeEnum.Listing));
            Assert.Empty(db.GetViewColumns(ViewTypeEnum.Listing, "Vw mine", false).Rows.Cast<DataRow>());
        }

        [Fact]
        public void BlankMissingAndSystemViewsAreNotDeleted()
        {
            var db = fixture.Db;
            Assert.False(db.DeleteView(ViewTypeEnum.Listing, " ", out string error));
            Assert.Equal("No view name specfied for deletion.", error);
            Assert.False(db.DeleteView(ViewTypeEnum.Listing, "Vw none", out error));
            Assert.Equal("No such view.", error);
            Assert.False(db.DeleteView(ViewTypeEnum.Listing, "Overview", out error));
            Assert.Equal("System view can not be deleted.", error);
            Assert.Single(db.GetView(ViewTypeEnum.Listing, "Overview").Rows.Cast<DataRow>());
        }

        [Fact]
        public void EveryColumnTheGridsOfferBindsInTheirSQL()
        {
            var db = fixture.Db;
            var grids = new (ViewTypeEnum Type, List<ViewColumnDO> Columns, Func<string, string> Sql)[]
            {
                (ViewTypeEnum.Listing, db.GetListOfAvailableColumnsForListingView(), n => db.GetListingsViewSQL(n)),
                (ViewTypeEnum.ListingTemplate, db.GetListOfAvailableColumnsForListingTemplatesView(), n => db.GetListingTemplatesViewSQL(n)),
                (ViewTypeEnum.Transaction, db.GetListOfAvailableColumnsForTransactionsView(), n => db.GetTransactionsViewSQL(n)),
            };
            foreach (var grid in grids)
            {
                Assert.True(grid.Columns.Count > 100);
                db.SaveView(grid.Type, "Vw every column", false, false, true, "ann", grid.Columns);
                Assert.NotNull(db.ExecuteSelectSQL(grid.Sql("Vw every column")));
            }
        }

        [Fact]
        public void ExportCatalogsListTheTablesTheyRead()
        {
            var db = fixture.Db;
            Assert.Contains(db.GetListOfAvailableColumnsForExportOfProducts(), c => c.TableName == TableNamesEnum.AdTemplates && c.ColumnName == "HTMLContent");
            Assert.Contains(db.GetListOfAvailableColumnsForExportOfListingTemplates(), c => c.TableName == TableNamesEnum.AdTemplates && c.ColumnName == "TemplateID" && c.IsHidden);
            Assert.Contains(db.GetListOfAvailableColumnsForExportOfListings(), c => c.TableName == TableNamesEnum.Listing && c.ColumnName == "eBayItemID");
            Assert.Empty(db.GetListOfAvailableColumnsForExportOfSales());
        }

        [Fact]
        public void UsersAreFoundByNameAndOtherAdminsListed()
        {
            var db = fixture.Db;
            foreach (var (name, admin) in new[] { ("usr-ann", true), ("usr-bob", true), ("usr-cy", false) })
            {
                NewRow(db, TableNamesEnum.Users, null, ("UserName", name), ("Password", "pw"), ("IsAdmin", admin));
            }

            Assert.True(db.GetAllUsers().Rows.Count >= 3);
            Assert.False((bool)db.GetUserByUserName("usr-cy").Rows[0]["IsAdmin"]);
            Assert.Empty(db.GetUserByUserName("usr-none").Rows.Cast<DataRow>());
            var others = db.GetOtherAdmins("usr-ann").Rows.Cast<DataRow>().Select(r => (string)r["UserName"]).ToList();
            Assert.Contains("usr-bob", others);
            Assert.DoesNotContain("usr-ann", others);
            Assert.DoesNotContain("usr-cy", others);
        }
    }
}
