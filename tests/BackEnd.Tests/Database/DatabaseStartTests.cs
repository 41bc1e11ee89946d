/*
 * Checks the database start as xUnit tests that share the DatabaseFixture of the "Database"
 * collection. fixture.Db is a database that has already been started, and fixture.Start(name)
 * starts one under the given name. The tests read the table list and the seeded default rows of a
 * fresh start, recreate the tables of a started database, and start the same database twice to
 * compare settings and row counts from before and after the second start.
 */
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

        /// <summary>
        /// CountDefaultRows returns its counts in this order, so the tests read counts[0] as Views,
        /// counts[1] as ViewColumns and so on, up to counts[6] as ClientComputerSessions.
        /// </summary>
        private static readonly TableNamesEnum[] DefaultRowTables =
        {
            TableNamesEnum.Views, TableNamesEnum.ViewColumns, TableNamesEnum.AdTemplateTags, TableNamesEnum.InvoiceTemplates,
            TableNamesEnum.InvoiceTemplateTags, TableNamesEnum.Queue, TableNamesEnum.ClientComputerSessions
        };

        /// <summary>
        /// Builds each COUNT(*) statement from the enum value's name, so every name listed here
        /// must also be the table's name in the database.
        /// </summary>
        private int[] CountDefaultRows(DatabaseManager.SQLServerDatabaseManagerType db)
        {
            return DefaultRowTables.Select(t => db.ExecuteCountSQL("SELECT COUNT(*) FROM " + t)).ToArray();
        }

        private static void AssertEveryTableExists(DatabaseManager.SQLServerDatabaseManagerType db)
        {
            string[] tables = db.GetListOfTableNames();
            // Every TableNamesEnum name must appear among the database's table names, compared
            // ignoring case, so an enum value without a table fails the test.
            foreach (string name in Enum.GetNames(typeof(TableNamesEnum)))
            {
                Assert.Contains(name, tables, StringComparer.OrdinalIgnoreCase);
            }
        }

        [Fact]
        public void TheStartCreatesEveryTableAndTheDefaultRows()
        {
            AssertEveryTableExists(fixture.Db);
            // Every default view, ad template tag, invoice template and invoice template tag is
            // saved; the views' columns, the system tasks and this computer's session are there.
            int[] counts = CountDefaultRows(fixture.Db);
            // Tables whose seeded row count is fixed are compared exactly: Views 10,
            // AdTemplateTags 64, InvoiceTemplates 1 and InvoiceTemplateTags 42. ViewColumns, Queue
            // and ClientComputerSessions are only required to be non-empty.
            Assert.Equal(new[] { 10, 64, 1, 42 }, new[] { counts[0], counts[2], counts[3], counts[4] });
            Assert.All(new[] { counts[1], counts[5], counts[6] }, count => Assert.True(count > 0));
            Assert.Single(fixture.Db.GetDefaultInvoiceTemplate().Rows);
            Assert.True(fixture.Db.IsInQueueProcessorRole("session-1", false));
        }

        [Fact]
        public void RecreatingTheTablesOfAStartedDatabaseLeavesEveryTableInPlace()
        {
            var db = fixture.Start("Recreate");
            db.CreateAllTables(true);

            AssertEveryTableExists(db);
        }

        [Fact]
        public void ASecondStartOnTheSameDatabaseKeepsTheTablesAndAddsNoDefaultRowTwice()
        {
            var first = fixture.Start("StartTwice");
            first.SaveSettings("KeptAcrossStarts", "yes");
            int[] before = CountDefaultRows(first);

            // The second start reuses the database saved under the same name. The setting written
            // through the first manager must be readable through the second, and every default row
            // count must equal its earlier value.
            var second = fixture.Start("StartTwice");

            Assert.Equal("yes", second.GetSettingValue("KeptAcrossStarts"));
            Assert.Equal(before, CountDefaultRows(second));
            Assert.Single(second.GetDefaultInvoiceTemplate().Rows);
        }
    }
}
