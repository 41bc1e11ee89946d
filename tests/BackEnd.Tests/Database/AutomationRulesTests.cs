using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Common;
using DatabaseManager;
using DataObject;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Auto-list rules on templates and listings, and the listing automation rules.
    /// </summary>
    [Collection("Database")]
    public class AutomationRulesTests
    {
        private readonly SQLServerDatabaseManagerType db;

        public AutomationRulesTests(DatabaseFixture fixture)
        {
            db = fixture.Db;
        }

        private static long[] Column(DataTable dt, string column)
        {
            return dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r[column])).ToArray();
        }

        private AutoListRuleDO Rule(string name)
        {
            var rule = new AutoListRuleDO { RuleName = name, StartTime = DateTime.UtcNow.Date, ExecutionIntervalInDays = 7, NextExecutionTime = DateTime.UtcNow.Date.AddDays(7) };
            Assert.True(db.SaveAutoListRule(rule));
            return rule;
        }

        [Fact]
        public void AutoListRulesAreSavedListedDisabledAndDeleted()
        {
            AutoListRuleDO weekly = Rule("Weekly R1");
            AutoListRuleDO daily = Rule("Daily R1");
            weekly.ExecutionIntervalInDays = 14;
            Assert.True(db.SaveAutoListRule(weekly));
            DateTime next = new DateTime(2031, 1, 2, 3, 4, 5);
            db.UpdateAutoListRuleNextExecutionTime(daily.RuleID, next);
            db.EnableDisableAutoListRulesByIDsIN(new List<long> { daily.RuleID }, true);

            Assert.Equal(14, Convert.ToInt64(db.GetAutoListRuleByID(weekly.RuleID).Rows[0]["ExecutionIntervalInDays"]));
            Assert.Equal(weekly.RuleID, Column(db.GetAllAutoListRulesByName("Weekly R1"), "RuleID").Single());
            Assert.Equal(next, Convert.ToDateTime(db.GetAutoListRuleByID(daily.RuleID).Rows[0]["NextExecutionTime"]));
            var enabled = Column(db.GetAllAutoListRules(true), "RuleID");
            Assert.Contains(weekly.RuleID, enabled);
            Assert.DoesNotContain(daily.RuleID, enabled);
            var all = db.GetAllAutoListRules().Rows.Cast<DataRow>().Select(r => (string)r["RuleName"]).ToList();
            Assert.True(all.IndexOf("Daily R1") < all.IndexOf("Weekly R1"));

            long templateID = TestRows.Template(db, TestRows.Product(db, "Ruled R1"));
            db.SetAutoListRuleOnListingTemplates(daily.RuleID, new List<long> { templateID });
            db.DeleteAutoListRulesByIDsIN(new List<long> { daily.RuleID });
            db.DeleteAutoListRulesByIDsIN(new List<long>());
            Assert.Empty(db.GetAutoListRuleByID(daily.RuleID).Rows.Cast<DataRow>());
            Assert.Empty(db.GetAllListingTemplatesWithRuleID(daily.RuleID).Rows.Cast<DataRow>());
        }

        [Fact]
        public void RulesOnTemplatesKeepTheirRunsUntilTheRuleChanges()
        {
            long first = Rule("First R2").RuleID;
            long second = Rule("Second R2").RuleID;
            long productID = TestRows.Product(db, "Ruled R2");
            long a = TestRows.Template(db, productID);
            long b = TestRows.Template(db, productID);
            DateTime now = new DateTime(2030, 5, 6, 7, 8, 9);

            db.SetAutoListRuleOnListingTemplates(first, new List<long> { a, b });
            db.UpdateListingTemplatesRuleExecutionStatus(a, first, 77, null, now);
            db.UpdateListingTemplatesRuleExecutionStatus(b, first, 0, "no quantity", now);
            db.SetAutoListRuleOnListingTemplates(first, new List<long> { a });
            DataTable runs = db.GetAllListingTemplatesWithRuleID(first);
            Assert.Equal(77, Convert.ToInt64(runs.Select("ListingTemplateID = " + a)[0]["LastSuccessfulListingIDCreated"]));
            Assert.Equal("no quantity", runs.Select("ListingTemplateID = " + b)[0]["LastSubmissionError"]);

            db.SetAutoListRuleOnListingTemplates(second, new List<long> { a });
            db.RemoveAutoListRuleOnListingTemplates(new List<long> { b });
            Assert.Empty(Column(db.GetAllListingTemplatesWithRuleID(first), "ListingTemplateID"));
            DataRow moved = db.GetAllListingTemplatesWithRuleID(second).Rows[0];
            Assert.Equal(DBNull.Value, moved["LastSuccessfulListingIDCreated"]);
        }

        [Fact]
        public void RulesOnListingsKeepTheirRunsUntilTheRuleChanges()
        {
            long first = Rule("First R3").RuleID;
            long second = Rule("Second R3").RuleID;
            long productID = TestRows.Product(db, "Ruled R3");
            long a = TestRows.Listing(db, productID, "R3-1");
            long b = TestRows.Listing(db, productID, "R3-2");
            DateTime now = new DateTime(2030, 5, 6, 7, 8, 9);

            db.SetAutoListRuleOnListings(first, new List<long> { a, b });
            db.UpdateListingsRuleExecutionStatus(a, first, 88, " ", now);
            db.UpdateListingsRuleExecutionStatus(b, first, 0, "ended", now);
            DataTable runs = db.GetAllListingsWithRuleID(first);
            Assert.Equal(88, Convert.ToInt64(runs.Select("ListingID = " + a)[0]["LastSuccessfulListingIDCreated"]));
            Assert.Equal(now, Convert.ToDateTime(runs.Select("ListingID = " + b)[0]["LastDateOfExecution"]));

            db.SetAutoListRuleOnListings(second, new List<long> { a });
            db.RemoveAutoListRuleOnListings(new List<long> { b });
            Assert.Empty(Column(db.GetAllListingsWithRuleID(first), "ListingID"));
            Assert.Equal(DBNull.Value, db.GetAllListingsWithRuleID(second).Rows[0]["LastSuccessfulListingIDCreated"]);
        }

        [Fact]
        public void ListingAutomationRulesAreListedAndDisabled()
        {
            long on = TestRows.Insert(db, TableNamesEnum.ListingAutomationRules, "RuleID", "RuleName", "A R4", "CreatedOn", DateTime.UtcNow);
            long off = TestRows.Insert(db, TableNamesEnum.ListingAutomationRules, "RuleID", "RuleName", "B R4", "CreatedOn", DateTime.UtcNow);

            Assert.Equal(1, db.DisableListingAutomationRule(off, true));
            Assert.Equal(0, db.DisableListingAutomationRule(-1, true));

            Assert.Equal("A R4", db.GetListingAutomationRuleByID(on).Rows[0]["RuleName"]);
            var enabled = Column(db.GetAllListingAutomationRules(), "RuleID");
            Assert.Contains(on, enabled);
            Assert.DoesNotContain(off, enabled);
            Assert.Contains(off, Column(db.GetAllListingAutomationRules(false), "RuleID"));
        }

        [Fact]
        public void ARuleSetOnAListingWaitsUntilExecutedOrRemoved()
        {
            long ruleID = TestRows.Insert(db, TableNamesEnum.ListingAutomationRules, "RuleID", "RuleName", "R5", "CreatedOn", DateTime.UtcNow);
            long otherRuleID = TestRows.Insert(db, TableNamesEnum.ListingAutomationRules, "RuleID", "RuleName", "R5b", "CreatedOn", DateTime.UtcNow);
            long productID = TestRows.Product(db, "Automated R5");
            long a = TestRows.Listing(db, productID, "R5-1");
            long b = TestRows.Listing(db, productID, "R5-2");
            long c = TestRows.Listing(db, productID, "R5-3");

            Assert.True(db.SaveListingRule(a, otherRuleID));
            Assert.True(db.SaveListingRule(a, ruleID));
            Assert.True(db.SaveListingRule(b, ruleID));
            Assert.True(db.SaveListingRule(c, ruleID));
            db.ExecuteSQL("UPDATE ListingRules SET ExecutionTime = GETUTCDATE() WHERE ListingID = " + c);

            Assert.Equal(ruleID, Column(db.GetListingRuleByListingID(a), "RuleID").Single());
            var pending = Column(db.GetAllListingRulesPendingExecution(), "ListingID");
            Assert.Contains(a, pending);
            Assert.DoesNotContain(c, pending);
            Assert.Equal(new[] { a, b, c }, Column(db.GetAllListingsHavingSpecifiedRule(ruleID), "ListingID").OrderBy(i => i));

            db.DeleteUnExecutedListingRule(a);
            db.DeleteUnExecutedListingRule(c);
            Assert.Empty(db.GetListingRuleByListingID(a).Rows.Cast<DataRow>());
            Assert.Single(db.GetListingRuleByListingID(c).Rows.Cast<DataRow>());
            Assert.Equal(2, db.DeleteRuleFromSelectedListings(new Collection<long> { b, c }));
        }
    }
}
