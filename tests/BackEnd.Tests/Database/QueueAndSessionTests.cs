/*
 * Exercises the background queue, eBay bulk tasks and computer sessions against the shared
 * database that DatabaseFixture provides. The queue test first checks that the system entries are
 * already queued, so queuing them again adds no rows. It then drives one system entry and one
 * user-created entry through their statuses. The bulk-task test saves a task collection several
 * times and follows a completed task through getting and processing its response file. The session
 * test passes the queue-processor role between two sessions and, in a finally block, gives it back
 * to the fixture's own session so later tests in the collection still see it there.
 */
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
    /// The background queue, eBay's bulk tasks, and the sessions with the queue-processor role.
    /// </summary>
    [Collection("Database")]
    public class QueueAndSessionTests
    {
        /// <summary>
        /// Every class in the "Database" collection shares this instance, so rows written elsewhere
        /// stay visible here. That is why the tests use their own keys and compare counts against a
        /// baseline rather than expecting an empty database.
        /// </summary>
        private readonly DatabaseFixture fixture;

        public QueueAndSessionTests(DatabaseFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Copies the rows into an array so LINQ can filter and search them.
        /// </summary>
        private static DataRow[] Rows(DataTable dt) => dt.Rows.Cast<DataRow>().ToArray();

        [Fact]
        public void SystemEntriesAreQueuedOnceAndEntriesMoveThroughTheirStatuses()
        {
            var db = fixture.Db;
            // Baseline count. The unchanged count after InsertSystemTasksInQueue shows the system
            // entries already exist, so the insert adds nothing.
            int ready = db.GetAllQueueEntries().Rows.Count;
            db.InsertSystemTasksInQueue();
            Assert.Equal(ready, db.GetAllQueueEntries().Rows.Count);
            Assert.Equal(17, Rows(db.GetAllQueueEntries()).Count(r => (string)r["RequestCode"] == "ImportListings"));
            Assert.False(db.AreAllImportListingsOneTimeEntriesCompleted());

            DataRow ping = Rows(db.GetAllQueueEntries()).First(r => (string)r["RequestCode"] == "PingEBay");
            // The completion message is a single space, and the Completed row later reads DBNull
            // for it, so a blank message is not stored.
            Assert.True(db.UpdateQueueEntryStatusToCompleted(new QueueEntryDOType { EntryID = Convert.ToInt64(ping["EntryID"]), CompletionMessage = " " }));
            // Once completed, PingEBay no longer counts as an active system entry, but
            // DoesSystemEntryExist still finds it. The unchanged count after the second
            // InsertSystemTasksInQueue shows no new PingEBay row is added.
            Assert.False(db.DoesActiveSystemEntryExist(RequestCodeType.PingEBay));
            Assert.True(db.DoesSystemEntryExist(RequestCodeType.PingEBay));
            Assert.Contains("PingEBay", Rows(db.GetAllUniqueCompletedQueueRequests()).Select(r => r[0]));
            Assert.Contains("PingEBay", Rows(db.GetAllUniqueQueueRequestsWithCompletionStatus()).Select(r => r[0]));
            Assert.Equal(DBNull.Value, Rows(db.GetAllQueueEntries(CurrentStatusCodeType.Completed)).Single(r => (string)r["RequestCode"] == "PingEBay")["CompletionMessage"]);

            db.InsertSystemTasksInQueue();
            Assert.Equal(ready, db.GetAllQueueEntries().Rows.Count);

            var entry = new QueueEntryDOType { RequestCode = RequestCodeType.SetFeedback, OrderLineItemID = "q-1", EndDate_01 = new DateTime(2024, 3, 1), eBayUserID = "seller-q" };
            Assert.True(db.InsertQueueEntry(entry, true));
            // InsertQueueEntry hands back no ID. The new row is found by its OrderLineItemID to
            // fill EntryID, which the update calls below need.
            entry.EntryID = Convert.ToInt64(Rows(db.GetAllQueueEntries()).Single(r => r["OrderLineItemID"] as string == "q-1")["EntryID"]);
            Assert.True(db.UpdateQueueEntryStartAndEndDatesAndeBayUserID(entry));
            Assert.True(db.UpdateQueueEntryStatusToInProgress(entry));
            // Moving an entry that is already InProgress to InProgress again returns false.
            Assert.False(db.UpdateQueueEntryStatusToInProgress(entry));
            Assert.Equal("InProgress", Rows(db.GetAllQueueEntries(CurrentStatusCodeType.InProgress)).Single(r => Convert.ToInt64(r["EntryID"]) == entry.EntryID)["CurrentStatus"]);
            // Resets every InProgress entry at once. The repeat call returns false because none
            // are left, so the result tells whether any row changed.
            Assert.True(db.UpdateInProgressQueueEntriesToReady());
            Assert.False(db.UpdateInProgressQueueEntriesToReady());
            DataRow row = Rows(db.GetAllQueueEntries()).Single(r => Convert.ToInt64(r["EntryID"]) == entry.EntryID);
            // Only EndDate_01 was set on the object, and StartDate_01 reads back as DBNull.
            // IsUserCreated reads true for an entry inserted with true as the second argument.
            Assert.Equal(new object[] { true, "seller-q", DBNull.Value, new DateTime(2024, 3, 1) }, new[] { row["IsUserCreated"], row["eBayUserID"], row["StartDate_01"], row["EndDate_01"] });
        }

        [Fact]
        public void BulkTasksAreSavedUpdatedAndFollowedToTheirFiles()
        {
            var db = fixture.Db;
            var tasks = new TaskCollection
            {
                Tasks = new List<Task>
                {
                    new Task { TaskId = "task-1", Status = "Completed", FeedType = "LMS_ORDER_REPORT", CreationDate = "2024-01-02T10:00:00.000Z", CompletionDate = "2024-01-02T11:00:00.000Z", UploadSummary = new UploadSummary { SuccessCount = 3 } },
                    new Task { TaskId = "task-2", Status = "InProcess", FeedType = "LMS_ORDER_REPORT", CreationDate = DateTime.UtcNow.ToString("o") },
                },
            };
            db.SaveTaskCollection("seller-t", tasks);
            // The same two tasks are saved again with task-2's status changed, and then an empty
            // collection is saved.
            tasks.Tasks[1].Status = "Scheduled";
            db.SaveTaskCollection("seller-t", tasks);
            db.SaveTaskCollection("seller-t", new TaskCollection());

            // There are still exactly two rows, so the repeat save updated instead of adding and
            // the empty save removed nothing. task-2, created later, comes first.
            Assert.Equal(new[] { "task-2", "task-1" }, Rows(db.GetAllTasks("seller-t")).Select(r => r["TaskId"]));
            // Filtering by "Scheduled" with a limit of one finds task-2, so the second save
            // overwrote its InProcess status.
            Assert.Equal("task-2", db.GetAllTasks("seller-t", "Scheduled", 1).Rows[0]["TaskId"]);
            Assert.Equal(3, db.GetTaskById("task-1").Rows[0]["SuccessCount"]);
            // task-2 is not completed, so an incomplete task exists.
            Assert.True(db.IsAnyInCompleteTaskExist());
            Assert.Equal("task-1", db.GetAllCompletedTasksWithoutResponseFile().Rows[0]["TaskId"]);
            // A completed task with no file name is waiting for download. Setting the name moves
            // it to the unprocessed-with-file list, and marking it processed takes it off that
            // list as well.
            db.UpdateFileNameForTask("task-1", "task-1.zip");
            Assert.Empty(db.GetAllCompletedTasksWithoutResponseFile().Rows);
            Assert.Equal("task-1.zip", db.GetAllUnprocessedCompletedTasksWithResponseFile().Rows[0]["FileName"]);
            db.UpdateTaskFileProcessedStatus("task-1");
            Assert.Empty(db.GetAllUnprocessedCompletedTasksWithResponseFile().Rows);
        }

        [Fact]
        public void TheQueueProcessorRoleGoesToOneLiveSession()
        {
            var db = fixture.Db;
            try
            {
                // Both sessions are saved with true here. Saving session-a with false later takes
                // the role away from it.
                db.SaveComputerSession("session-a", true);
                db.SaveComputerSession("session-b", true);
                Assert.True(db.PromoteMeAsQueueProcessor("session-a"));
                // With false the call only reports the role. With true session-b takes the role
                // over, and after that session-a no longer holds it.
                Assert.True(db.IsInQueueProcessorRole("session-a", false));
                Assert.False(db.IsInQueueProcessorRole("session-b", false));
                Assert.True(db.IsInQueueProcessorRole("session-b", true));
                Assert.False(db.IsInQueueProcessorRole("session-a", false));

                // After session-b pings and demotes itself, asking for the role with true lets
                // session-a take it back.
                db.UpdateMyPingTime("session-b");
                Assert.True(db.DemoteMeAsQueueProcessor("session-b"));
                Assert.True(db.IsInQueueProcessorRole("session-a", true));
                // Saved with false, session-a no longer reports the role even though it held it
                // just before.
                db.SaveComputerSession("session-a", false);
                Assert.False(db.IsInQueueProcessorRole("session-a", false));
                // Promotion fails for a session ID that was never saved.
                Assert.False(db.PromoteMeAsQueueProcessor("no-such-session"));
                Assert.Equal(1, db.GetNumComputers());
            }
            finally
            {
                // The fixture's own session holds the role for the other tests.
                db.PromoteMeAsQueueProcessor("session-1");
            }
        }
    }
}
