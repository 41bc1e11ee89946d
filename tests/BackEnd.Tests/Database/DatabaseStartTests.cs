using System;
using System.Linq;
using Common;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// The desktop program's start of the DB part: on a new database, and again on the same one.
    /// </summary>
    [Collection("Database")]
    public class DatabaseStartTests
    {
        private readonly DatabaseFixture fixture;

        public DatabaseStartTests(DatabaseFixture fixture)
        {
            this.fixture = fixture;
        }

        private static readonly TableNamesEnum[] DefaultRowTables =
        {
            TableNamesEnum.Views, TableNamesEnum.ViewColumns, TableNamesEnum.AdTemplateTags, TableNamesEnum.InvoiceTemplates,
            TableNamesEnum.InvoiceTemplateTags, TableNamesEnum.Queue, TableNamesEnum.ClientComputerSessions
        };

        private int[] CountDefaultRows(DatabaseManager.SQLServerDatabaseManagerType db)
        {
            return DefaultRowTables.Select(t => db.ExecuteCountSQL("SELECT COUNT(*) FROM " + t)).ToArray();
        }

        [Fact]
        public void TheStartCreatesEveryTableAndTheDefaultRows()
        {
            string[] tables = fixture.Db.GetListOfTableNames();

            foreach (string name in Enum.GetNames(typeof(TableNamesEnum)))
            {
                Assert.Contains(name, tables, StringComparer.OrdinalIgnoreCase);
            }
            Assert.All(CountDefaultRows(fixture.Db), count => Assert.True(count > 0));
            Assert.Single(fixture.Db.GetDefaultInvoiceTemplate().Rows);
            Assert.True(fixture.Db.IsInQueueProcessorRole("session-1", false));
        }

        [Fact]
        public void ASecondStartOnTheSameDatabaseKeepsTheTablesAndAddsNoDefaultRowTwice()
        {
            var first = fixture.Start("StartTwice");
            first.SaveSettings("KeptAcrossStarts", "yes");
            int[] before = CountDefaultRows(first);

            var second = fixture.Start("StartTwice");

            Assert.Equal("yes", second.GetSettingValue("KeptAcrossStarts"));
            Assert.Equal(before, CountDefaultRows(second));
            Assert.Single(second.GetDefaultInvoiceTemplate().Rows);
        }
    }
}
