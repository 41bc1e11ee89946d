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
    /// The Messages and PerformanceData logs, their clearing, and the exception handler's
    /// reports to customer support.
    /// </summary>
    [Collection("Database")]
    public class LoggingTests
    {
        private readonly DatabaseFixture fixture;

        public LoggingTests(DatabaseFixture fixture)
        {
            this.fixture = fixture;
        }

        private DataRow LastMessage(string textLike)
        {
            return fixture.Db.ExecuteSelectSQLWithParameterValues("SELECT * FROM Messages WHERE MessageText LIKE @p1 ORDER BY MessageID DESC", new List<object> { textLike }, false).Rows.Cast<DataRow>().FirstOrDefault();
        }

        [Fact]
        public void MessagesAreStoredForCallsStatementsAndFailures()
        {
            var db = fixture.Db;
            db.SaveMessage(new MessageDOType { MessageType = MessageType.INFO, MessageSource = MessageSource.eBay, MessageText = "handed over", InputData = "in", TechMessage = "tech" });
            DataRow row = LastMessage("handed over");
            Assert.Equal(new object[] { "INFO", "eBay", "in", "tech" }, new[] { row["MessageType"], row["MessageSource"], row["InputData"], row["TechMessage"] });
            Assert.True((DateTime.UtcNow - (DateTime)row["CreationDate"]).TotalMinutes < 5);

            db.ExecuteSQL("UPDATE Settings SET SettingValue = @p1 WHERE SettingName = 'log-test'", db.GetDbParameters(1));
            Assert.StartsWith("Number of recs updated = 0", (string)LastMessage("SQL: UPDATE Settings SET SettingValue = @p1 WHERE SettingName = 'log-test'")["TechMessage"]);

            Assert.ThrowsAny<Exception>(() => db.ExecuteSelectSQL("SELECT * FROM NoSuchTableForLog"));
            Assert.Equal("EXCEPTION", LastMessage("SQL: SELECT * FROM NoSuchTableForLog")["MessageType"]);

            Exception thrown;
            try { throw new InvalidOperationException("save-exception test") { Source = "eBay" }; } catch (Exception e) { thrown = e; }
            db.SaveException(thrown);
            db.SaveException(new InvalidOperationException("unknown source") { Source = "Elsewhere" });
            row = LastMessage("save-exception test");
            Assert.Equal(new object[] { "EXCEPTION", "eBay" }, new[] { row["MessageType"], row["MessageSource"] });
            Assert.Contains("LoggingTests", (string)row["TechMessage"]);
            Assert.Equal("API", LastMessage("unknown source")["MessageSource"]);
        }

        [Fact]
        public void OldMessagesAndPerformanceDataAreCleared()
        {
            var db = fixture.Db;
            db.ExecuteSQL("INSERT INTO Messages (MessageType, MessageText, CreationDate) VALUES ('INFO', 'old message', @p1)", new[] { Parameter(DateTime.UtcNow.AddDays(-8)) });
            db.ExecuteSQL("INSERT INTO PerformanceData (ReferenceID, EntityType, EntityName, TotalNumInvocations, TotalExecutionTimeInMS, StartTime) VALUES ('old', 'eMySQL', 'Other', 1, 5, @p1)", new[] { Parameter(DateTime.UtcNow.AddDays(-8)) });
            var performance = new PerformanceDataDOType(EntityTypeEnum.eMySQL) { EntityName = EntityNameEnum.SiteSettings, StartTime = DateTime.UtcNow.AddSeconds(-2) };
            performance.ChildrenPerformanceDataDOs.Add(new PerformanceDataDOType(EntityTypeEnum.eMySQL));

            Assert.True(db.SavePerformanceData(performance));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM PerformanceData WHERE ReferenceID = '" + performance.ReferenceID + "'"));
            MainWindowViewModel.IsDebugModeEnabled = true;
            try
            {
                Assert.True(db.SavePerformanceData(performance));
            }
            finally
            {
                MainWindowViewModel.IsDebugModeEnabled = false;
            }
            DataTable saved = db.ExecuteSelectSQL("SELECT * FROM PerformanceData WHERE ReferenceID = '" + performance.ReferenceID + "' ORDER BY PerformanceDataID");
            Assert.Equal(new object[] { "SiteSettings", "Other" }, saved.Rows.Cast<DataRow>().Select(r => r["EntityName"]));
            Assert.True(Convert.ToDouble(saved.Rows[0]["TotalExecutionTimeInMS"]) >= 2000);

            db.ClearOldMessages();
            db.ClearOldPerformanceData();
            Assert.Null(LastMessage("old message"));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM PerformanceData WHERE ReferenceID = 'old'"));
            Assert.Equal(2, Count("SELECT COUNT(*) FROM PerformanceData WHERE ReferenceID = '" + performance.ReferenceID + "'"));
            Assert.NotNull(LastMessage("SQL: DELETE FROM Messages WHERE CreationDate < @p1"));
        }

        [Fact]
        public void ExceptionReportsHonourTheSendOptionAndTheRateLimit()
        {
            var db = fixture.Db;
            var reports = new ReportListener();
            Trace.Listeners.Add(reports);
            WLExceptionHandler.DbManager = db;
            try
            {
                Assert.True(WLExceptionHandler.HandleException(new Exception("report-1"), null, "user data"));
                for (int i = 0; i < 11; i++)
                {
                    WLExceptionHandler.HandleException(new Exception("report-2"), null);
                }
                db.SaveSettings(SettingNameEnum.SendErrorReportsToCS.ToString(), SendErrorReportsToCSEnum.eDoNotSend.ToString());
                WLExceptionHandler.HandleException(new Exception("report-3"), null);
                db.DeleteSetting(SettingNameEnum.SendErrorReportsToCS.ToString());
                MainWindowViewModel.IsDebugModeEnabled = true;
                WLExceptionHandler.HandleException(new Exception("report-4"), null);
                MainWindowViewModel.IsDebugModeEnabled = false;
                MainWindowViewModel.ShutdownInitiated = true;
                Assert.False(WLExceptionHandler.HandleException(new Exception("report-5"), null));
            }
            finally
            {
                MainWindowViewModel.IsDebugModeEnabled = false;
                MainWindowViewModel.ShutdownInitiated = false;
                WLExceptionHandler.DbManager = null;
                Trace.Listeners.Remove(reports);
            }

            Assert.Single(reports.Lines, l => l.Contains("report-1") && l.Contains("user data"));
            Assert.Equal(10, reports.Lines.Count(l => l.Contains("report-2")));
            Assert.DoesNotContain(reports.Lines, l => l.Contains("report-3") || l.Contains("report-4") || l.Contains("report-5"));
        }

        private System.Data.Common.DbParameter Parameter(object value)
        {
            var parameter = fixture.Db.GetDbParameters(1)[0];
            parameter.Value = value;
            return parameter;
        }

        private int Count(string sql) => fixture.Db.ExecuteCountSQL(sql, null, false);

        private sealed class ReportListener : TraceListener
        {
            public List<string> Lines { get; } = new List<string>();

            public override void Write(string message) => Lines.Add(message);

            public override void WriteLine(string message) => Lines.Add(message);
        }
    }
}
