using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common.eBayRestApiModels;
using DataObject;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// The background queue, eBay's bulk tasks and the computers' sessions with the
    /// queue-processor role, on the stand-in.
    /// </summary>
    [Collection("Database")]
    public class QueueAndSessionTests
    {
        private readonly DatabaseFixture fixture;

        public QueueAndSessionTests(DatabaseFixture fixture)
        {
            this.fixture = fixture;
        }

        private static List<string> Codes(DataTable dt) => dt.Rows.Cast<DataRow>().Select(r => (string)r["RequestCode"]).ToList();

        [Fact]
        public void SystemEntriesAreQueuedOnceAndAgainAfterCompletion()
        {
            var db = fixture.Db;
            int ready = db.GetAllQueueEntries().Rows.Count;
            db.InsertSystemTasksInQueue();
            Assert.Equal(ready, db.GetAllQueueEntries().Rows.Count);
            Assert.Equal(17, Codes(db.GetAllQueueEntries()).Count(c => c == "ImportListings"));
            Assert.True(db.DoesActiveSystemEntryExist(RequestCodeType.PingEBay));
            Assert.False(db.AreAllImportListingsOneTimeEntriesCompleted());

            DataRow ping = db.GetAllQueueEntries().Rows.Cast<DataRow>().First(r => (string)r["RequestCode"] == "PingEBay");
            var entry = new QueueEntryDOType { EntryID = Convert.ToInt64(ping["EntryID"]), CompletionStatus = CompletionStatusCodeType.Success, CompletionMessage = " " };
            Assert.True(db.UpdateQueueEntryStatusToCompleted(entry));
            Assert.False(db.DoesActiveSystemEntryExist(RequestCodeType.PingEBay));
            Assert.True(db.DoesSystemEntryExist(RequestCodeType.PingEBay));
            Assert.Contains("PingEBay", Codes(db.GetAllUniqueCompletedQueueRequests()));
            Assert.Contains("PingEBay", Codes(db.GetAllUniqueQueueRequestsWithCompletionStatus()));
            DataRow done = db.GetAllQueueEntries(CurrentStatusCodeType.Completed).Rows.Cast<DataRow>().Single(r => (string)r["RequestCode"] == "PingEBay");
            Assert.Equal(DBNull.Value, done["CompletionMessage"]);
            Assert.NotEqual(DBNull.Value, done["EndTime"]);

            db.InsertSystemTasksInQueue();
            Assert.Equal(ready, db.GetAllQueueEntries().Rows.Count);
            Assert.True(db.DoesActiveSystemEntryExist(RequestCodeType.PingEBay));
        }

        [Fact]
        public void QueueEntriesTakeDatesAndGoBackToReady()
        {
            var db = fixture.Db;
            db.InsertAutomaticFeedbackQueueEntryIfNecessary(null);
            var entry = new QueueEntryDOType { RequestCode = RequestCodeType.SetFeedback, Priority = PriorityCodeType.Default, IsOneTimeOnly = true, OrderLineItemID = "q-1" };
            Assert.True(db.InsertQueueEntry(entry, true));
            DataRow row = db.GetAllQueueEntries().Rows.Cast<DataRow>().Single(r => r["OrderLineItemID"] as string == "q-1");
            Assert.Equal(true, row["IsUserCreated"]);
            Assert.Equal("Ready", row["CurrentStatus"]);

            entry.EntryID = Convert.ToInt64(row["EntryID"]);
            entry.EndDate_01 = new DateTime(2024, 3, 1);
            entry.eBayUserID = "seller-q";
            Assert.True(db.UpdateQueueEntryStartAndEndDatesAndeBayUserID(entry));
            db.ExecuteSQL("UPDATE Queue SET CurrentStatus = 'InProgress' WHERE EntryID = " + entry.EntryID);
            Assert.True(db.UpdateInProgressQueueEntriesToReady());
            Assert.False(db.UpdateInProgressQueueEntriesToReady());

            row = db.GetAllQueueEntries(null).Rows.Cast<DataRow>().Single(r => Convert.ToInt64(r["EntryID"]) == entry.EntryID);
            Assert.Equal("Ready", row["CurrentStatus"]);
            Assert.Equal("seller-q", row["eBayUserID"]);
            Assert.Equal(DBNull.Value, row["StartDate_01"]);
            Assert.Equal(new DateTime(2024, 3, 1), row["EndDate_01"]);
        }

        [Fact]
        public void BulkTasksAreSavedUpdatedAndFollowedToTheirFiles()
        {
            var db = fixture.Db;
            var tasks = new TaskCollection
            {
                Tasks = new List<Task>
                {
                    new Task { TaskId = "task-1", Status = "Completed", FeedType = "LMS_ACTIVE_INVENTORY_REPORT", CreationDate = "2024-01-02T10:00:00.000Z", CompletionDate = "2024-01-02T11:00:00.000Z", UploadSummary = new UploadSummary { SuccessCount = 3, FailureCount = 1 } },
                    new Task { TaskId = "task-2", Status = "InProcess", FeedType = "LMS_ORDER_REPORT", CreationDate = DateTime.UtcNow.ToString("o") },
                },
            };
            db.SaveTaskCollection("seller-t", tasks);
            tasks.Tasks[1].Status = "Scheduled";
            db.SaveTaskCollection("seller-t", tasks);
            db.SaveTaskCollection("seller-t", new TaskCollection());

            DataTable all = db.GetAllTasks("seller-t");
            Assert.Equal(new[] { "task-2", "task-1" }, all.Rows.Cast<DataRow>().Select(r => (string)r["TaskId"]));
            Assert.Equal("Scheduled", db.GetAllTasks("seller-t", "Scheduled", 1).Rows[0]["Status"]);
            Assert.Equal(3, db.GetTaskById("task-1").Rows[0]["SuccessCount"]);
            Assert.True(db.IsAnyInCompleteTaskExist());
            Assert.Equal("task-2", db.GetAllInCompleteTasks().Rows[0]["TaskId"]);

            Assert.Equal("task-1", db.GetAllCompletedTasksWithoutResponseFile().Rows[0]["TaskId"]);
            db.UpdateFileNameForTask("task-1", "task-1.zip");
            db.UpdateFileNameForTask("no-such-task", "x.zip");
            Assert.Equal(0, db.GetAllCompletedTasksWithoutResponseFile().Rows.Count);
            Assert.Equal("task-1.zip", db.GetAllUnprocessedCompletedTasksWithResponseFile().Rows[0]["FileName"]);
            db.UpdateTaskFileProcessedStatus("task-1");
            Assert.Equal(0, db.GetAllUnprocessedCompletedTasksWithResponseFile().Rows.Count);
        }

        [Fact]
        public void TheQueueProcessorRoleGoesToOneLiveSession()
        {
            var db = fixture.Db;
            try
            {
                RoleMovesBetweenSessions(db);
            }
            finally
            {
                // The fixture's own session holds the role for the other tests.
                db.PromoteMeAsQueueProcessor("session-1");
            }
        }

        private static void RoleMovesBetweenSessions(DatabaseManager.SQLServerDatabaseManagerType db)
        {
            db.SaveComputerSession("session-a", true);
            db.SaveComputerSession("session-b", true);
            Assert.True(db.PromoteMeAsQueueProcessor("session-a"));
            Assert.True(db.IsInQueueProcessorRole("session-a", false));
            Assert.False(db.IsInQueueProcessorRole("session-b", false));
            Assert.True(db.IsInQueueProcessorRole("session-b", true));
            Assert.False(db.IsInQueueProcessorRole("session-a", false));

            db.UpdateMyPingTime("session-b");
            Assert.True(db.DemoteMeAsQueueProcessor("session-b"));
            Assert.False(db.IsInQueueProcessorRole("session-b", false));
            Assert.True(db.IsInQueueProcessorRole("session-a", true));
            db.SaveComputerSession("session-a", false);
            Assert.False(db.IsInQueueProcessorRole("session-a", false));
            Assert.False(db.PromoteMeAsQueueProcessor("no-such-session"));
            Assert.Equal(1, db.GetNumComputers());
        }
    }
}
