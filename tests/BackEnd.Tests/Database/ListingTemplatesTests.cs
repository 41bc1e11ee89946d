using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Common;
using DatabaseManager;
using DataObject;
using eBayAPIManager.ebaySvc;
using Xunit;
using static BackEnd.Tests.Database.TestRows;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Listing templates and their child rows, auto-list rules on templates and listings, and
    /// the listing automation rules.
    /// </summary>
    [Collection("Database")]
    public class ListingTemplatesTests
    {
        private readonly SQLServerDatabaseManagerType db;

        public ListingTemplatesTests(DatabaseFixture fixture)
        {
            db = fixture.Db;
        }

        /// <summary>
        /// Re-reads the template row on each call, so it shows updates made after setup.
        /// </summary>
        private DataRow Row(long templateID) => db.ExecuteSelectSQL("SELECT * FROM ListingTemplates WHERE ListingTemplateID = " + templateID).Rows[0];

        private long Rule(string name)
        {
            // SaveAutoListRule is expected to fill RuleID on the object it is given, and Rule
            // returns that ID.
            var rule = new AutoListRuleDO { RuleName = name, StartTime = DateTime.UtcNow, ExecutionIntervalInDays = 7, NextExecutionTime = DateTime.UtcNow };
            Assert.True(db.SaveAutoListRule(rule));
            return rule.RuleID;
        }

        [Fact]
        public void ATemplateIsSavedUpdatedByItsIdFoundListedAndArchived()
        {
            long productID = Product(db, "Saved T1");
            var listing = new eBayListingDOType { Title = "T1", Site = SiteCodeType.US, ListingType = "Chinese", ProductID = productID, BTListingID = 9901 };
            Assert.True(db.SaveListingTemplate(listing, null));
            long templateID = listing.ListingID;
            listing.Title = "T1 renamed";
            // Saving the same object again updates the template created by the first save, and the
            // ID stays the same.
            Assert.True(db.SaveListingTemplate(listing, null));
            long archived = Template(db, productID);
            db.UpdateArchivedStatusForListingTemplates(new List<long> { archived }, true);

            Assert.Equal(templateID, listing.ListingID);
            Assert.Equal("T1 renamed", Row(templateID)["Title"]);
            // BTListingID 9901 is found again through its text form.
            Assert.Equal(templateID, IDs(db.GetListingTemplateByBTItemID("9901"), "ListingTemplateID").Single());
            Assert.Equal(archived, IDs(db.GetListingTemplateByListingTemplateID(archived, null), "ListingTemplateID").Single());
            // Archived templates are left out unless true is passed.
            Assert.DoesNotContain(archived, IDs(db.GetAllListingTemplates(false), "ListingTemplateID"));
            Assert.Contains(archived, IDs(db.GetAllListingTemplates(true), "ListingTemplateID"));
        }

        [Fact]
        public void ItemSpecificsVariationsAndTheirPicturesCompatibilitiesAndShippingOverridesAreKept()
        {
            long templateID = Template(db, Product(db, "Children T2"));
            var size = new EBayListingItemSpecificsDOType { Name = "Size", Value = "M", IsUsedByVariations = true };
            long pictureID = Insert(db, TableNamesEnum.Pictures, "PictureID", "LocalPath", @"C:\t2.jpg");
            Insert(db, TableNamesEnum.ListingTemplateVariationPictures, null, "ListingTemplateID", templateID, "VariationSpecificValue", "Red", "PictureID", pictureID);
            Insert(db, TableNamesEnum.ListingTemplateShippingCostOverride, null, "ListingTemplateID", templateID, "ShippingServiceType", "Domestic", "ShippingServicePriority", 1L, "ShippingServiceCost", 4.5m);

            Assert.True(db.SaveListingTemplateItemSpecifics(new List<EBayListingItemSpecificsDOType> { new EBayListingItemSpecificsDOType { Name = "Color", Value = "Red" }, size }, templateID));
            // The second save, with only the size specific, replaces the first pair; the row that
            // remains keeps IsUsedByVariations true.
            Assert.True(db.SaveListingTemplateItemSpecifics(out MySqlResponseType response, new List<EBayListingItemSpecificsDOType> { size }, templateID));
            Assert.True(db.SaveListingTemplateVariations(templateID, new List<EBayListingVariationDOType> { new EBayListingVariationDOType { SKU = "T2-S" }, new EBayListingVariationDOType { SKU = "T2-M" } }));
            // In the same way, the variations end up as the single T2-M.
            Assert.True(db.SaveListingTemplateVariations(templateID, new List<EBayListingVariationDOType> { new EBayListingVariationDOType { SKU = "T2-M" } }));
            // Make=Audi is given twice, yet two rows are expected, so a repeat is stored once.
            Assert.True(db.SaveListingTemplateCompatibilities(new List<EBayListingCompatibilityDOType> { new EBayListingCompatibilityDOType { CompatibilityNamesAndValues = "Make=Audi" }, new EBayListingCompatibilityDOType { CompatibilityNamesAndValues = "Make=Ford" }, new EBayListingCompatibilityDOType { CompatibilityNamesAndValues = "Make=Audi" } }, templateID));
            Assert.Equal(2, db.GetListingTemplateCompatibilitiesByListingTemplateID(templateID).Rows.Count);
            // Saving only Ford with notes replaces both rows with one row that carries the notes.
            Assert.True(db.SaveListingTemplateCompatibilities(out response, new List<EBayListingCompatibilityDOType> { new EBayListingCompatibilityDOType { CompatibilityNamesAndValues = "Make=Ford", CompatibilityNotes = "All trims" } }, templateID));

            Assert.True((bool)db.GetListingTemplateItemSpecifics(templateID).Rows.Cast<DataRow>().Single()["IsUsedByVariations"]);
            Assert.Equal("T2-M", db.GetListingTemplateVariations(templateID).Rows.Cast<DataRow>().Single()["SKU"]);
            // The variation picture comes back with the LocalPath of the Pictures row it refers
            // to.
            Assert.Equal(@"C:\t2.jpg", db.GetListingTemplateVariationPictures(templateID).Rows[0]["LocalPath"]);
            DataRow compatibility = db.GetListingTemplateCompatibilitiesByListingTemplateID(templateID).Rows.Cast<DataRow>().Single();
            Assert.Equal(("Make=Ford", "All trims"), ((string)compatibility["CompatibilityNamesAndValues"], (string)compatibility["CompatibilityNotes"]));
            // Deletes the template's shipping cost overrides, removing the one row inserted above.
            db.DeleteShippingCostOverride(true, templateID);
            Assert.Equal(0, db.GetListingTemplateShippingCostOverride(templateID).Rows.Count);
        }

        [Fact]
        public void SubmittingClearsTheErrorAndDeletingTakesAProductNothingElseUses()
        {
            long ownProduct = Product(db, "Deleted T3");
            long sharedProduct = Product(db, "Shared T3");
            // Starts with a failed SubmissionError and WaitingToUpload set, which submitting is
            // expected to clear.
            long own = Template(db, ownProduct, "SubmissionError", "failed", "WaitingToUpload", true);
            long shared = Template(db, sharedProduct);
            // A listing on the shared product keeps that product when its template is deleted.
            Listing(db, sharedProduct, "T3-1");

            db.UpdateListingTemplateToShowItWasSubmitted(own);
            Assert.Equal(DBNull.Value, Row(own)["SubmissionError"]);
            Assert.False((bool)Row(own)["WaitingToUpload"]);

            db.DeleteAllListingTemplateRelatedData(own);
            db.DeleteAllListingTemplateRelatedData(shared);
            // A third template on the shared product is removed by its ID alone.
            long plain = Template(db, sharedProduct);
            db.DeleteListingTemplateByID(plain);
            Assert.Equal(0, db.ExecuteCountSQL("SELECT COUNT(*) FROM ListingTemplates WHERE ListingTemplateID IN (" + own + ", " + shared + ", " + plain + ")"));
            // The product used only by the deleted template is gone, while the one a listing still
            // uses stays.
            Assert.Equal(0, db.GetProductById(ownProduct).Rows.Count);
            Assert.Equal(1, db.GetProductById(sharedProduct).Rows.Count);
        }

        [Fact]
        public void AutoListRulesAreSavedListedDisabledAndDeleted()
        {
            long weekly = Rule("Weekly R1");
            long daily = Rule("Daily R1");
            // A fixed time, so the value read back can be compared exactly.
            DateTime next = new DateTime(2031, 1, 2, 3, 4, 5);
            db.UpdateAutoListRuleNextExecutionTime(daily, next);
            // Passing true is expected to drop the daily rule out of GetAllAutoListRules(true)
            // while the weekly rule stays.
            db.EnableDisableAutoListRulesByIDsIN(new List<long> { daily }, true);

            Assert.Equal(next, Convert.ToDateTime(db.GetAutoListRuleByID(daily).Rows[0]["NextExecutionTime"]));
            Assert.Equal(weekly, IDs(db.GetAllAutoListRulesByName("Weekly R1"), "RuleID").Single());
            Assert.Contains(weekly, IDs(db.GetAllAutoListRules(true), "RuleID"));
            Assert.DoesNotContain(daily, IDs(db.GetAllAutoListRules(true), "RuleID"));

            long templateID = Template(db, Product(db, "Ruled R1"));
            db.SetAutoListRuleOnListingTemplates(daily, new List<long> { templateID });
            // Deleting the rule is expected to clear it from the template it was set on as well.
            db.DeleteAutoListRulesByIDsIN(new List<long> { daily });
            Assert.Equal(0, db.GetAutoListRuleByID(daily).Rows.Count);
            Assert.Equal(0, db.GetAllListingTemplatesWithRuleID(daily).Rows.Count);
        }

        [Fact]
        public void RulesOnTemplatesAndListingsKeepTheirRunsUntilTheRuleChanges()
        {
            long first = Rule("First R2");
            long second = Rule("Second R2");
            long productID = Product(db, "Ruled R2");
            long template = Template(db, productID);
            long listing = Listing(db, productID, "R2-1");
            long other = Listing(db, productID, "R2-2");
            DateTime now = new DateTime(2030, 5, 6, 7, 8, 9);

            db.SetAutoListRuleOnListingTemplates(first, new List<long> { template });
            db.SetAutoListRuleOnListings(first, new List<long> { listing, other });
            // Records a run: 77 as the last listing created and no error for the template, and 0
            // with error "ended" for the listing.
            db.UpdateListingTemplatesRuleExecutionStatus(template, first, 77, null, now);
            db.UpdateListingsRuleExecutionStatus(listing, first, 0, "ended", now);
            // Setting the same rule again keeps the recorded result, so 77 and "ended" are still
            // read back.
            db.SetAutoListRuleOnListingTemplates(first, new List<long> { template });
            Assert.Equal(77, IDs(db.GetAllListingTemplatesWithRuleID(first), "LastSuccessfulListingIDCreated").Single());
            Assert.Equal("ended", db.GetAllListingsWithRuleID(first).Select("ListingID = " + listing)[0]["LastSubmissionError"]);

            // Switching the template to another rule resets LastSuccessfulListingIDCreated to
            // NULL.
            db.SetAutoListRuleOnListingTemplates(second, new List<long> { template });
            db.SetAutoListRuleOnListings(second, new List<long> { listing });
            db.RemoveAutoListRuleOnListings(new List<long> { other });
            Assert.Equal(DBNull.Value, db.GetAllListingTemplatesWithRuleID(second).Rows[0]["LastSuccessfulListingIDCreated"]);
            Assert.Equal(new[] { listing }, IDs(db.GetAllListingsWithRuleID(second), "ListingID"));
            db.RemoveAutoListRuleOnListingTemplates(new List<long> { template });
            Assert.Equal(0, db.GetAllListingTemplatesWithRuleID(second).Rows.Count);
        }

        [Fact]
        public void ListingAutomationRulesWaitOnListingsUntilExecutedOrRemoved()
        {
            long ruleID = Insert(db, TableNamesEnum.ListingAutomationRules, "RuleID", "RuleName", "R3", "CreatedOn", DateTime.UtcNow);
            long off = Insert(db, TableNamesEnum.ListingAutomationRules, "RuleID", "RuleName", "R3b", "CreatedOn", DateTime.UtcNow);
            long productID = Product(db, "Automated R3");
            long a = Listing(db, productID, "R3-1");
            long b = Listing(db, productID, "R3-2");
            // Returns 1, the number of rules disabled; the disabled rule then drops out of
            // GetAllListingAutomationRules.
            Assert.Equal(1, db.DisableListingAutomationRule(off, true));
            Assert.Equal("R3", db.GetListingAutomationRuleByID(ruleID).Rows[0]["RuleName"]);
            Assert.DoesNotContain(off, IDs(db.GetAllListingAutomationRules(), "RuleID"));

            // Saving a second rule for listing a replaces the first, so a ends up with ruleID
            // only.
            Assert.True(db.SaveListingRule(a, off) && db.SaveListingRule(a, ruleID) && db.SaveListingRule(b, ruleID));
            // Giving b's rule an execution time makes it executed rather than pending.
            db.ExecuteSQL("UPDATE ListingRules SET ExecutionTime = GETUTCDATE() WHERE ListingID = " + b);

            Assert.Equal(ruleID, IDs(db.GetListingRuleByListingID(a), "RuleID").Single());
            Assert.Contains(a, IDs(db.GetAllListingRulesPendingExecution(), "ListingID"));
            Assert.DoesNotContain(b, IDs(db.GetAllListingRulesPendingExecution(), "ListingID"));
            Assert.Equal(new[] { a, b }, IDs(db.GetAllListingsHavingSpecifiedRule(ruleID), "ListingID").OrderBy(i => i));
            // Only a's unexecuted rule is removed here; b's executed rule stays, so the later
            // delete over both listings removes exactly 1 row.
            db.DeleteUnExecutedListingRule(a);
            db.DeleteUnExecutedListingRule(b);
            Assert.Equal(0, db.GetListingRuleByListingID(a).Rows.Count);
            Assert.Equal(1, db.DeleteRuleFromSelectedListings(new Collection<long> { a, b }));
        }
    }
}
