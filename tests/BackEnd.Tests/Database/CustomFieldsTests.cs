using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common;
using Xunit;
using static BackEnd.Tests.Database.FoldersTests;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Custom fields, their groups, the CIS names and values, and the CSV import maps.
    /// </summary>
    [Collection("Database")]
    public class CustomFieldsTests
    {
        private readonly DatabaseFixture fixture;

        public CustomFieldsTests(DatabaseFixture fixture)
        {
            this.fixture = fixture;
        }

        private static List<string> Names(DataTable dt, string column, string prefix)
        {
            return dt.Rows.Cast<DataRow>().Select(r => (string)r[column]).Where(n => n.StartsWith(prefix)).ToList();
        }

        [Fact]
        public void CustomFieldsAreSavedRenamedAndListedByType()
        {
            var db = fixture.Db;
            Assert.True(db.SaveCustomField("Cf Color", CustomFieldTypeEnum.Product, "Red"));
            Assert.True(db.SaveCustomField("Cf Size", CustomFieldTypeEnum.Product, "M"));
            Assert.True(db.SaveCustomField("Cf Note", CustomFieldTypeEnum.ListingTemplateCF, null));
            Assert.True(db.SaveCustomField("Cf Colour", CustomFieldTypeEnum.Product, "Blue", "Cf Color"));

            Assert.Equal(new[] { "Cf Colour", "Cf Size" }, Names(db.GetAllCustomFieldsOfType(CustomFieldTypeEnum.Product), "CFName", "Cf "));
            DataRow colour = db.GetCustomFieldDetails(CustomFieldTypeEnum.Product, "Cf Colour").Rows.Cast<DataRow>().Single();
            Assert.Equal("Blue", colour["DefaultValue"]);
            Assert.NotEqual(DBNull.Value, colour["DateLastUpdated"]);
            Assert.Empty(db.GetCustomFieldDetails(CustomFieldTypeEnum.Product, "Cf Color").Rows.Cast<DataRow>());
            Assert.Equal(3, Names(db.GetAllCustomFields(), "CFName", "Cf ").Count);
            Assert.Contains("Cf Size (Custom Field)", db.GetAllTagsUsableInListingTemplate().Rows.Cast<DataRow>().Select(r => (string)r["TagName"]));
        }

        [Fact]
        public void CustomFieldGroupsAreSavedRenamedAndDeleted()
        {
            var db = fixture.Db;
            Assert.True(db.SaveCustomFieldGroup(CustomFieldTypeEnum.Product, "Grp shoes", new List<string> { "Size", "Color", "Width" }));
            Assert.True(db.SaveCustomFieldGroup(CustomFieldTypeEnum.Product, "Grp boots", new List<string> { "Size", "Color" }, "Grp shoes"));

            Assert.Equal(new[] { "Color", "Size" }, Names(db.GetCustomFieldGroupDetailsByName("Grp boots"), "CFName", ""));
            Assert.Empty(db.GetCustomFieldGroupDetailsByName("Grp shoes").Rows.Cast<DataRow>());
            Assert.True(db.RenameCustomFieldGroupName("Grp boots", "Grp hats"));
            Assert.False(db.RenameCustomFieldGroupName("Grp boots", "Grp caps"));
            Assert.Equal(new[] { "Grp hats" }, Names(db.GetAllUniqueCustomFieldGroupNames(), "CFGroupName", "Grp "));
            Assert.Equal(2, Names(db.GetAllCustomFieldGroups(), "CFGroupName", "Grp ").Count);

            db.RemoveCustomFieldFromAllGroups(CustomFieldTypeEnum.Product.ToString(), "Color");
            Assert.Equal(new[] { "Size" }, Names(db.GetCustomFieldGroupDetailsByName("Grp hats"), "CFName", ""));
            db.DeleteCustomFieldGroup("Grp hats");
            Assert.Empty(db.GetCustomFieldGroupDetailsByName("Grp hats").Rows.Cast<DataRow>());
        }

        [Fact]
        public void CISPairsAreStoredOnce()
        {
            var db = fixture.Db;
            Assert.True(db.SaveCIS("Cis Brand", "Acme"));
            Assert.True(db.SaveCIS("Cis Brand", "Acme"));
            Assert.True(db.SaveCIS("Cis Brand", "Zeta"));

            Assert.Equal(new[] { "Acme", "Zeta" }, db.GetAllCISNamesAndValues().Rows.Cast<DataRow>().Where(r => (string)r["CISName"] == "Cis Brand").Select(r => (string)r["CISValue"]));
        }

        [Fact]
        public void ItemSpecificVariationAndCompatibilityNamesAreCollected()
        {
            var db = fixture.Db;
            var listings = new[] { "Isn one", "Isn two" }.Select(t => NewRow(db, TableNamesEnum.Listing, "ListingID", ("Title", t), ("eBayItemID", t),
                ("SelectedValuesForEachVariationName", "Color?|?Red\r\nSize?|?M\nColor?|?Blue"))).ToList();
            long template = NewRow(db, TableNamesEnum.ListingTemplates, "ListingTemplateID", ("Title", "Isn template"), ("SelectedValuesForEachVariationName", "Width?|?W"));
            foreach (var (listing, name) in new[] { (listings[0], "IsnBrand"), (listings[1], "IsnBrand"), (listings[1], "IsnMaterial") })
            {
                NewRow(db, TableNamesEnum.ListingItemSpecifics, null, ("ListingID", listing), ("Name", name), ("Value", "x"));
            }
            NewRow(db, TableNamesEnum.ListingTemplateItemSpecifics, null, ("ListingTemplateID", template), ("Name", "IsnStyle"), ("Value", "x"));
            NewRow(db, TableNamesEnum.ListingCompatibilities, "CompatibilityID", ("ListingID", listings[0]), ("CompatibilityNamesAndValues", "Make=Ford||Model=Focus"));

            Assert.Equal(new[] { "IsnBrand", "IsnMaterial" }, db.GetListOfISNamesForListingIDs(listings));
            Assert.Equal(new[] { "Color", "Size" }, db.GetListOfVariationNamesForListingIDs(listings));
            Assert.Equal(new[] { "Width" }, db.GetListOfVariationNamesForListingTemplateIDs(new List<long> { template }));
            Assert.Equal(new[] { "IsnStyle" }, db.GetListOfISNamesForListingTemplateIDs(new List<long> { template }));
            Assert.Equal(new[] { "Make", "Model" }, db.GetListOfCompatibilitiesNamesForListingIDs(listings));
            Assert.Equal(2, db.GetAllUniqueListingItemSpecificNames().Rows.Cast<DataRow>().Where(r => (string)r["Name"] == "IsnBrand").Select(r => Convert.ToInt32(r[1])).Single());
            Assert.Contains("IsnStyle", Names(db.GetAllUniqueListingTemplateItemSpecificNames(), "Name", "Isn"));
        }

        [Fact]
        public void CSVMapsAndTheirColumnsAreListedAndDeleted()
        {
            var db = fixture.Db;
            foreach (var (map, usage) in new[] { ("Map create", "Create"), ("Map edit", "Edit") })
            {
                NewRow(db, TableNamesEnum.CSVMap, null, ("MapName", map), ("Usage", usage), ("DateCreated", DateTime.UtcNow), ("DateLastUpdated", DateTime.UtcNow));
            }
            foreach (var (external, internalName) in new[] { ("Colour", "IS:Color"), ("Make", "CP:Make"), ("Heading", "Title"), ("Shade", "C:Shade") })
            {
                NewRow(db, TableNamesEnum.CSVMappedColumns, null, ("MapName", "Map create"), ("ExternalColumnName", external), ("InternalColumnName", internalName));
            }

            Assert.Equal(new[] { "Map create" }, Names(db.GetAllCSVMaps(true), "MapName", "Map "));
            Assert.Equal(new[] { "Map create", "Map edit" }, Names(db.GetAllCSVMaps(null), "MapName", "Map "));
            Assert.Equal("Edit", db.GetCSVMapByName("Map edit").Rows[0]["Usage"]);
            DataRow[] columns = db.GetAllCSVMappedColumns("Map create", true).Rows.Cast<DataRow>().ToArray();
            Assert.Equal(new[] { "Colour", "Heading", "Make", "Shade" }, columns.Select(r => (string)r["ExternalColumnName"]));
            Assert.Equal(new object[] { "Item Specific name", "Color", DBNull.Value }, new[] { columns[0]["InternalColumnName"], columns[0]["ItemSpecificName"], columns[0]["CompatibilityName"] });
            Assert.Equal(new object[] { "Compatibility name", "Make" }, new[] { columns[2]["InternalColumnName"], columns[2]["CompatibilityName"] });
            Assert.Equal(new object[] { "Title", "Shade" }, new[] { columns[1]["InternalColumnName"], columns[3]["ItemSpecificName"] });
            Assert.Equal("IS:Color", db.GetAllCSVMappedColumns("Map create", false).Rows[0]["InternalColumnName"]);

            Assert.Equal(4, db.DeleteAllCSVMappedColumns("Map create"));
            Assert.Equal(1, db.DeleteCSVMapByName("Map create"));
            Assert.Equal(0, db.DeleteCSVMapByName("Map create"));
            Assert.Empty(db.GetAllCSVMappedColumns("Map create", false).Rows.Cast<DataRow>());
        }
    }
}
