using System;
using System.Data;
using System.Linq;
using Common.DataObject;
using DataObject;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Ad templates and their tags, invoice templates and their tags.
    /// </summary>
    [Collection("Database")]
    public class TemplatesTests
    {
        private readonly DatabaseFixture fixture;

        public TemplatesTests(DatabaseFixture fixture)
        {
            this.fixture = fixture;
        }

        private static AdTemplateTagDOType Tag(string name, string html, bool isSystem = false)
        {
            return new AdTemplateTagDOType { TagName = name, Description = name + " tag", HTMLContent = html, IsSystem = isSystem };
        }

        [Fact]
        public void AdTemplatesAreSavedFoundAndListed()
        {
            var db = fixture.Db;
            Assert.True(db.SaveAdTemplate(0, "AdT Blue", " <b>[[Title]]</b> "));
            Assert.True(db.SaveAdTemplate(0, "AdT Red", "<i>[[AdTPrice]]</i>"));
            long blueID = Convert.ToInt64(db.GetAdTemplateByTitle("AdT Blue").Rows[0]["TemplateID"]);

            Assert.True(db.SaveAdTemplate(blueID, "AdT Blue 2", "<b>[[AdTPrice]]</b>"));

            DataRow blue = db.GetAdTemplateByID(blueID).Rows.Cast<DataRow>().Single();
            Assert.Equal("AdT Blue 2", blue["Title"]);
            Assert.Equal("<b>[[AdTPrice]]</b>", blue["HTMLContent"]);
            var titles = db.GetAllAdTemplates().Rows.Cast<DataRow>().Select(r => (string)r["Title"]).Where(t => t.StartsWith("AdT ")).ToList();
            Assert.Equal(new[] { "AdT Blue 2", "AdT Red" }, titles);
            Assert.Equal(2, db.GetAdTemplatesUsingTagName("AdTPrice").Rows.Count);
            Assert.Empty(db.GetAdTemplatesUsingTagName("AdTNone").Rows.Cast<DataRow>());
            foreach (string title in new[] { "AdT product 1", "AdT product 2" })
            {
                var prms = db.GetDbParameters(2);
                prms[0].Value = title;
                prms[1].Value = blueID;
                Assert.Equal(1, db.ExecuteSQL("INSERT INTO Products (Title, AdTemplateID) VALUES (@p1, @p2)", prms));
            }
            Assert.Equal(2, db.GetAllProductsUsingTemplate(blueID).Rows.Count);
        }

        [Fact]
        public void UserAdTemplateTagsAreSavedAndListedWithSystemTagsAndCustomFields()
        {
            var db = fixture.Db;
            Assert.True(db.SaveUserDefinedAdTemplateTag(Tag("AdTagShip", " ships fast "), out string error), error);
            Assert.True(db.SaveUserDefinedAdTemplateTag(Tag("AdTagShip", "ships today"), out error), error);

            DataRow tag = db.GetAllUserDefinedAdTemplateTags().Rows.Cast<DataRow>().Single(r => (string)r["TagName"] == "AdTagShip");
            Assert.Equal("ships today", tag["HTMLContent"]);
            var usable = db.GetAllTagsUsableInListingTemplate().Rows.Cast<DataRow>().Select(r => (string)r["TagName"]).ToList();
            Assert.Contains("AdTagShip", usable);
            Assert.Contains("Title", usable);
        }

        [Fact]
        public void SystemAdTemplateTagsCannotBeSavedOrShadowed()
        {
            var db = fixture.Db;
            Assert.False(db.SaveUserDefinedAdTemplateTag(Tag("AdTagSys", "x", true), out string error));
            Assert.Equal("Saving of a System tag is not supported", error);
            Assert.False(db.SaveUserDefinedAdTemplateTag(Tag("Title", "x"), out error));
            Assert.StartsWith("There is a system defined tag of the same name.", error);
        }

        [Fact]
        public void InvoiceTemplatesKeepOneDefault()
        {
            var db = fixture.Db;
            Assert.True(db.SaveInvoiceTemplate(0, "InvT One", "<p>one</p>", true, out var message));
            Assert.True(db.SaveInvoiceTemplate(0, "InvT Two", "<p>two</p>", true, out message));
            Assert.Equal("InvT Two", db.GetDefaultInvoiceTemplate().Rows.Cast<DataRow>().Single()["Title"]);
            long twoID = Convert.ToInt64(db.GetDefaultInvoiceTemplate().Rows[0]["TemplateID"]);

            Assert.True(db.SaveInvoiceTemplate(twoID, "InvT Two", "<p>two</p>", false, out message));

            DataRow fallback = db.GetDefaultInvoiceTemplate().Rows.Cast<DataRow>().Single();
            Assert.True((bool)fallback["IsSystem"]);
            Assert.False(db.SaveInvoiceTemplate(Convert.ToInt64(fallback["TemplateID"]), "x", "x", true, out message));
            Assert.StartsWith("A system defined template can not be edited.", message.Message);
            var titles = db.GetAllInvoiceTemplates().Rows.Cast<DataRow>().Select(r => (string)r["Title"]).ToList();
            Assert.Contains("InvT One", titles);
            Assert.Contains("InvT Two", titles);
        }

        [Fact]
        public void UserInvoiceTemplateTagsAreSavedAndSystemTagsProtected()
        {
            var db = fixture.Db;
            Assert.True(db.SaveUserDefinedInvoiceTemplateTag(Tag("InvTagThanks", " Thank you "), out string error), error);
            Assert.True(db.SaveUserDefinedInvoiceTemplateTag(Tag("InvTagNote", "Note"), out error), error);
            Assert.False(db.SaveUserDefinedInvoiceTemplateTag(Tag("Currency", "x"), out error));
            Assert.StartsWith("There is a system defined tag of the same name.", error);
            Assert.False(db.SaveUserDefinedInvoiceTemplateTag(Tag("InvTagSys", "x", true), out error));

            var user = db.GetAllInvoiceTemplateTags(true).Rows.Cast<DataRow>().Select(r => (string)r["TagName"]).ToList();
            Assert.Equal(new[] { "InvTagNote", "InvTagThanks" }, user.Where(t => t.StartsWith("InvTag")));
            Assert.Equal("Thank you", db.GetAllUserDefinedInvoiceTemplateTags().Rows.Cast<DataRow>().Single(r => (string)r["TagName"] == "InvTagThanks")["HTMLContent"]);
            Assert.Contains(db.GetAllInvoiceTemplateTags().Rows.Cast<DataRow>(), r => (string)r["TagName"] == "Currency");
        }
    }
}
