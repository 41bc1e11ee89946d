/*
 * Covers ad templates, invoice templates and the user-defined tags usable in them, on a database
 * of the class's own. HTML content is trimmed on save. System tags, and user tags reusing a system
 * tag's name, are refused with a message. Invoice templates keep one default: a new default takes
 * over from the old one. Clearing the last user default falls back to a system template that
 * cannot be edited.
 */
using System;
using System.Data;
using System.Linq;
using Common;
using DataObject;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>Ad templates, invoice templates and their tags.</summary>
    [Collection("Database")]
    public class TemplatesTests
    {
        private readonly DatabaseFixture fixture;

        /// <summary>These tests add default-kind rows (views, tags, templates), so they use a database of their own.</summary>
        private static DatabaseManager.SQLServerDatabaseManagerType own;

        public TemplatesTests(DatabaseFixture fixture) => this.fixture = fixture;

        /// <summary>
        /// The database is started on first use and kept in a static field, so every test in this
        /// class shares it.
        /// </summary>
        private DatabaseManager.SQLServerDatabaseManagerType Db => own ??= fixture.Start("AdTemplateCatalog");

        private static AdTemplateTagDOType Tag(string name, string html, bool isSystem = false)
        {
            return new AdTemplateTagDOType { TagName = name, Description = name, HTMLContent = html, IsSystem = isSystem };
        }

        [Fact]
        public void AdTemplatesAreSavedFoundAndListed()
        {
            var db = Db;
            // Id 0 creates a template; a non-zero id edits that one.
            Assert.True(db.SaveAdTemplate(0, "AdT Blue", "<b>[[Title]]</b>"));
            Assert.True(db.SaveAdTemplate(0, "AdT Red", "<i>[[AdTPrice]]</i>"));
            long blue = Convert.ToInt64(db.GetAdTemplateByTitle("AdT Blue").Rows[0]["TemplateID"]);
            // The padded content is stored trimmed, as the next check shows.
            Assert.True(db.SaveAdTemplate(blue, "AdT Blue 2", " <b>[[AdTPrice]]</b> "));

            Assert.Equal("<b>[[AdTPrice]]</b>", db.GetAdTemplateByID(blue).Rows.Cast<DataRow>().Single()["HTMLContent"]);
            // Sorted by title; the prefix filter skips templates the database already holds.
            Assert.Equal(new[] { "AdT Blue 2", "AdT Red" }, db.GetAllAdTemplates().Rows.Cast<DataRow>().Select(r => (string)r["Title"]).Where(t => t.StartsWith("AdT ")));
            // Both templates now use [[AdTPrice]]: red from the start and blue after the edit.
            Assert.Equal(2, db.GetAdTemplatesUsingTagName("AdTPrice").Rows.Count);
            Assert.Empty(db.GetAdTemplatesUsingTagName("AdTNone").Rows.Cast<DataRow>());
            FoldersTests.NewRow(db, TableNamesEnum.Products, null, ("Title", "AdT product"), ("AdTemplateID", blue));
            Assert.Single(db.GetAllProductsUsingTemplate(blue).Rows.Cast<DataRow>());
        }

        [Fact]
        public void UserAdTemplateTagsAreSavedAndSystemTagsProtected()
        {
            var db = Db;
            Assert.True(db.SaveUserDefinedAdTemplateTag(Tag("AdTagShip", "ships"), out string error), error);
            // The same name updates the tag instead of failing, and the content is trimmed.
            Assert.True(db.SaveUserDefinedAdTemplateTag(Tag("AdTagShip", " ships today "), out error), error);
            // A tag with IsSystem set is refused, and so is a user tag named like the system tag
            // Title.
            Assert.False(db.SaveUserDefinedAdTemplateTag(Tag("AdTagSys", "x", true), out error));
            Assert.Equal("Saving of a System tag is not supported", error);
            Assert.False(db.SaveUserDefinedAdTemplateTag(Tag("Title", "x"), out error));
            Assert.StartsWith("There is a system defined tag of the same name.", error);

            Assert.Equal("ships today", db.GetAllUserDefinedAdTemplateTags().Rows.Cast<DataRow>().Single(r => (string)r["TagName"] == "AdTagShip")["HTMLContent"]);
            var usable = db.GetAllTagsUsableInListingTemplate().Rows.Cast<DataRow>().Select(r => (string)r["TagName"]).ToList();
            Assert.Contains("AdTagShip", usable);
            Assert.Contains("Title", usable);
        }

        [Fact]
        public void InvoiceTemplatesKeepOneDefault()
        {
            var db = Db;
            Assert.True(db.SaveInvoiceTemplate(0, "InvT One", "<p>1</p>", true, out var message));
            // The second default takes over, so the default lookup returns only Two.
            Assert.True(db.SaveInvoiceTemplate(0, "InvT Two", "<p>2</p>", true, out message));
            DataRow two = db.GetDefaultInvoiceTemplate().Rows.Cast<DataRow>().Single();
            Assert.Equal("InvT Two", two["Title"]);

            // Clearing Two's flag leaves no user default, so the lookup falls back to a system
            // template.
            Assert.True(db.SaveInvoiceTemplate(Convert.ToInt64(two["TemplateID"]), "InvT Two", "<p>2</p>", false, out message));

            DataRow fallback = db.GetDefaultInvoiceTemplate().Rows.Cast<DataRow>().Single();
            Assert.True((bool)fallback["IsSystem"]);
            // Editing the system template fails; the message is an object whose Message text
            // starts with the fixed wording.
            Assert.False(db.SaveInvoiceTemplate(Convert.ToInt64(fallback["TemplateID"]), "x", "x", true, out message));
            Assert.StartsWith("A system defined template can not be edited.", message.Message);
            Assert.Equal(2, db.GetAllInvoiceTemplates().Rows.Cast<DataRow>().Count(r => ((string)r["Title"]).StartsWith("InvT ")));
        }

        [Fact]
        public void UserInvoiceTemplateTagsAreSavedAndSystemTagsProtected()
        {
            var db = Db;
            // The tag is stored as "Thank you" without its spaces.
            Assert.True(db.SaveUserDefinedInvoiceTemplateTag(Tag("InvTagThanks", " Thank you "), out string error), error);
            Assert.True(db.SaveUserDefinedInvoiceTemplateTag(Tag("InvTagNote", "Note"), out error), error);
            Assert.False(db.SaveUserDefinedInvoiceTemplateTag(Tag("Currency", "x"), out error));
            Assert.StartsWith("There is a system defined tag of the same name.", error);
            Assert.False(db.SaveUserDefinedInvoiceTemplateTag(Tag("InvTagSys", "x", true), out error));

            // Tags come sorted by name, so InvTagNote is first. The default call still lists the
            // system tag Currency.
            var user = db.GetAllInvoiceTemplateTags(true).Rows.Cast<DataRow>().Where(r => ((string)r["TagName"]).StartsWith("InvTag")).ToList();
            Assert.Equal(new[] { "InvTagNote", "InvTagThanks" }, user.Select(r => (string)r["TagName"]));
            Assert.Equal("Thank you", user[1]["HTMLContent"]);
            Assert.Equal(2, db.GetAllUserDefinedInvoiceTemplateTags().Rows.Cast<DataRow>().Count(r => ((string)r["TagName"]).StartsWith("InvTag")));
            Assert.Contains(db.GetAllInvoiceTemplateTags().Rows.Cast<DataRow>(), r => (string)r["TagName"] == "Currency");
        }
    }
}
