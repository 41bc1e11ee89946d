/*
 * Checks the database manager's logging. It covers messages saved directly, the EXCEPTION message
 * left behind by a failing SQL statement, and how an exception's Source maps to a message source.
 * It also covers performance data that is stored only while debug mode is on, the clearing of old
 * message and performance rows, and the reports the exception handler writes through Trace. Static
 * switches on MainWindowViewModel and WLExceptionHandler are set inside try blocks and reset in
 * finally, so other tests in the shared Database collection start from their defaults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Common;
using Common.DataObject;
using DatabaseManager.Helper;
using DataObject;
using Xunit;
using MainWindowViewModel = GlobalData.MainWindowViewModel;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// The Messages and PerformanceData logs, their clearing, and the reports to customer support.
    /// </summary>
    [Collection("Database")]
    public class LoggingTests
    {
        /// <summary>
        /// Keeps the whole fixture; each test reads fixture.Db when it runs.
        /// </summary>
        private readonly DatabaseFixture fixture;

        public LoggingTests(DatabaseFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Newest message whose text matches exactly, or null when there is none; the text is
        /// passed as a parameter so it is compared as a literal value.
        /// </summary>
        private DataRow LastMessage(string text) => fixture.Db.ExecuteSelectSQLWithParameterValues("SELECT * FROM Messages WHERE MessageText = @p1 ORDER BY MessageID DESC", new List<object> { text }, false).Rows.Cast<DataRow>().FirstOrDefault();

        [Fact]
        public void MessagesAreStoredForCallsStatementsAndFailures()
        {
            var db = fixture.Db;
            db.SaveMessage(new MessageDOType { MessageType = MessageType.INFO, MessageSource = MessageSource.eBay, MessageText = "handed over", InputData = "in", TechMessage = "tech" });
            DataRow row = LastMessage("handed over");
            Assert.Equal(new object[] { "INFO", "eBay", "in", "tech" }, new[] { row["MessageType"], row["MessageSource"], row["InputData"], row["TechMessage"] });
            // CreationDate is compared with UtcNow, so it is expected to be stored in UTC; the
            // five-minute margin allows for slow runs.
            Assert.True((DateTime.UtcNow - (DateTime)row["CreationDate"]).TotalMinutes < 5);

            // The failing select still throws to the caller, and the manager also logs an
            // EXCEPTION message whose text is the statement prefixed with "SQL: ".
            Assert.ThrowsAny<Exception>(() => db.ExecuteSelectSQL("SELECT * FROM NoSuchTableForLog"));
            Assert.Equal("EXCEPTION", LastMessage("SQL: SELECT * FROM NoSuchTableForLog")["MessageType"]);

            // An exception whose Source is eBay keeps that source, while any other source is
            // logged as API.
            db.SaveException(new InvalidOperationException("from eBay") { Source = "eBay" });
            db.SaveException(new InvalidOperationException("from elsewhere") { Source = "Elsewhere" });
            Assert.Equal(new object[] { "EXCEPTION", "eBay" }, new[] { LastMessage("from eBay")["MessageType"], LastMessage("from eBay")["MessageSource"] });
            Assert.Equal("API", LastMessage("from elsewhere")["MessageSource"]);
        }

        [Fact]
        public void PerformanceDataIsSavedInDebugModeAndOldRowsAreCleared()
        {
            var db = fixture.Db;
            // One parameter holding a time eight days back, which makes the row old enough for the
            // clear methods to remove; a fresh parameter list is fetched for the second insert.
            var old = db.GetDbParameters(1);
            old[0].Value = DateTime.UtcNow.AddDays(-8);
            db.ExecuteSQL("INSERT INTO Messages (MessageType, MessageText, CreationDate) VALUES ('INFO', 'old message', @p1)", old);
            old = db.GetDbParameters(1);
            old[0].Value = DateTime.UtcNow.AddDays(-8);
            db.ExecuteSQL("INSERT INTO PerformanceData (ReferenceID, EntityType, EntityName, TotalNumInvocations, TotalExecutionTimeInMS, StartTime) VALUES ('old', 'eMySQL', 'Other', 1, 5, @p1)", old);
            var performance = new PerformanceDataDOType(EntityTypeEnum.eMySQL) { EntityName = EntityNameEnum.SiteSettings, StartTime = DateTime.UtcNow.AddSeconds(-2) };
            // The child entry makes the save write a second row under the same ReferenceID; it is
            // read back below with EntityName "Other".
            performance.ChildrenPerformanceDataDOs.Add(new PerformanceDataDOType(EntityTypeEnum.eMySQL));
            string saved = "SELECT * FROM PerformanceData WHERE ReferenceID = '" + performance.ReferenceID + "' ORDER BY PerformanceDataID";

            // With debug mode off, the save still returns true but writes nothing.
            Assert.True(db.SavePerformanceData(performance));
            Assert.Empty(db.ExecuteSelectSQL(saved).Rows);
            // Static flag; it is reset in finally so a failed assertion cannot leave debug mode on
            // for other tests.
            MainWindowViewModel.IsDebugModeEnabled = true;
            try
            {
                Assert.True(db.SavePerformanceData(performance));
            }
            finally
            {
                MainWindowViewModel.IsDebugModeEnabled = false;
            }
            DataRow[] rows = db.ExecuteSelectSQL(saved).Rows.Cast<DataRow>().ToArray();
            Assert.Equal(new object[] { "SiteSettings", "Other" }, rows.Select(r => r["EntityName"]));
            // A StartTime two seconds back is expected to give the parent row a total execution
            // time of at least 2000 ms.
            Assert.True(Convert.ToDouble(rows[0]["TotalExecutionTimeInMS"]) >= 2000);

            db.ClearOldMessages();
            db.ClearOldPerformanceData();
            Assert.Null(LastMessage("old message"));
            Assert.Equal(0, db.ExecuteCountSQL("SELECT COUNT(*) FROM PerformanceData WHERE ReferenceID = 'old'"));
            // Both fresh rows survive the clearing, so only the eight-day-old rows are removed.
            Assert.Equal(2, db.ExecuteSelectSQL(saved).Rows.Count);
        }

        [Fact]
        public void ExceptionReportsHonourTheSendOptionAndTheRateLimit()
        {
            var db = fixture.Db;
            // The listener captures every Trace write, and the handler is given this manager,
            // whose SendErrorReportsToCS setting is changed below.
            var reports = new ReportListener();
            Trace.Listeners.Add(reports);
            WLExceptionHandler.DbManager = db;
            try
            {
                Assert.True(WLExceptionHandler.HandleException(new Exception("report-1"), null, "user data"));
                // Eleven identical reports are sent, but the assertions expect only ten of them to
                // reach Trace.
                for (int i = 0; i < 11; i++)
                {
                    WLExceptionHandler.HandleException(new Exception("report-2"), null);
                }
                // With eDoNotSend set, report-3 must not be written; deleting the setting
                // afterwards returns later tests to the default.
                db.SaveSettings(SettingNameEnum.SendErrorReportsToCS.ToString(), SendErrorReportsToCSEnum.eDoNotSend.ToString());
                WLExceptionHandler.HandleException(new Exception("report-3"), null);
                db.DeleteSetting(SettingNameEnum.SendErrorReportsToCS.ToString());
                // Once shutdown has been started, the handler returns false and writes nothing.
                MainWindowViewModel.ShutdownInitiated = true;
                Assert.False(WLExceptionHandler.HandleException(new Exception("report-5"), null));
            }
            finally
            {
                MainWindowViewModel.ShutdownInitiated = false;
                WLExceptionHandler.DbManager = null;
                Trace.Listeners.Remove(reports);
            }

            Assert.Single(reports.Lines, l => l.Contains("report-1") && l.Contains("user data"));
            Assert.Equal(10, reports.Lines.Count(l => l.Contains("report-2")));
            Assert.DoesNotContain(reports.Lines, l => l.Contains("report-3") || l.Contains("report-5"));
        }

        /// <summary>
        /// Stores every Write and WriteLine message as its own line for the assertions to search.
        /// </summary>
        private sealed class ReportListener : TraceListener
        {
            public List<string> Lines { get; } = new List<string>();

            public override void Write(string message) => Lines.Add(message);

            public override void WriteLine(string message) => Lines.Add(message);
        }
    }
}
