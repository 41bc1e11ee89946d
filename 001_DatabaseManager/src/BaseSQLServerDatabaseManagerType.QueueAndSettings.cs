/*
 * Manages the work queue table and the settings table for the SQL Server database manager. Queue
 * methods check for system-created entries, seed recurring tasks and batched date-range jobs, and
 * move entries between Ready, InProgress and Completed with conditional UPDATE statements. A
 * worker claims an entry with UpdateQueueEntryStatusToInProgress and closes it with
 * UpdateQueueEntryStatusToCompleted, and UpdateInProgressQueueEntriesToReady puts claimed entries
 * back to Ready. Settings methods read, upsert and delete rows keyed by a setting name and an
 * optional site, where a null site means a global setting. Methods with a try block pass
 * exceptions to a handler and then return their default result instead of throwing.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Net;

using DataObject;
using Common;
using Common.DataObject;
using System.Reflection;
using eBayAPIManager.ebaySvc;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        #region IDatabaseManager Member


        #region System Tasks

        /// <summary>
        /// Reports whether any system-created queue entry (IsUserCreated 'False') with this request
        /// code exists in any status, Completed included. InsertSystemTasksInQueue uses it for
        /// tasks that must not be seeded again once they exist. Returns false on an empty result or
        /// after an exception.
        /// </summary>
        public bool DoesSystemEntryExist(RequestCodeType requestType)
        {
            String MethodName = MethodBase.GetCurrentMethod().Name;
            // The stopwatch is stopped in finally, so its timing is closed whether the query
            // succeeds or throws.
            int StopWatchID = StopWatchType.Start();
            Boolean retVal = false;
            try
            {
                // The request code is compared with the enum member's name as text, so the column
                // holds names such as "ImportOrders".
                String sql = @"SELECT COALESCE(COUNT(*),0)  FROM " + TableNamesEnum.Queue.ToString() + " WHERE RequestCode = @p1 AND IsUserCreated = 'False'";

                DbParameter[] dbParameters = this.GetDbParameters(1);
                dbParameters[0].Value = requestType.ToString();

                DataTable dt = this.ExecuteSelectSQL(sql, dbParameters);
                // A null or empty table leaves retVal false.
                if (dt != null && dt.Rows.Count > 0)
                {
                    String result = System.Convert.ToString(dt.Rows[0][0]);
                    // The count object is converted through its text to Int64. For example, a
                    // count of 3 gives "3", then 3 > 0, then true.
                    retVal = System.Convert.ToInt64(result) > 0;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                StopWatchType.Stop(StopWatchID);
            }
            return retVal;
        }

        /// <summary>
        /// Works like DoesSystemEntryExist but ignores Completed entries. A finished recurring task
        /// therefore does not block a new one, while an entry in any other status does.
        /// </summary>
        public bool DoesActiveSystemEntryExist(RequestCodeType requestType)
        {
            String MethodName = MethodBase.GetCurrentMethod().Name;
            int StopWatchID = StopWatchType.Start();
            Boolean retVal = false;
            try
            {
                String sql = @"SELECT COALESCE(COUNT(*),0)  FROM " + TableNamesEnum.Queue.ToString() + " WHERE RequestCode = @p1 AND CurrentStatus != @p2 AND IsUserCreated = 'False'";

                DbParameter[] dbParameters = this.GetDbParameters(2);
                dbParameters[0].Value = requestType.ToString();
                dbParameters[1].Value = CurrentStatusCodeType.Completed.ToString();

                DataTable dt = this.ExecuteSelectSQL(sql, dbParameters);
                if (dt != null && dt.Rows.Count > 0)
                {
                    String result = System.Convert.ToString(dt.Rows[0][0]);
                    retVal = System.Convert.ToInt64(result) > 0;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                StopWatchType.Stop(StopWatchID);
            }
            return retVal;

        }

        /// <summary>
        /// Claims a Ready entry. The WHERE clause needs both the id and CurrentStatus Ready, so
        /// only an update that still finds the entry Ready changes a row and returns true. An entry
        /// that is already InProgress, is Completed or does not exist gives false. StartTime is
        /// stamped in UTC and ServerComputerName records the local host name.
        /// </summary>
        public Boolean UpdateQueueEntryStatusToInProgress(QueueEntryDOType queueEntryDO)
        {
            String MethodName = MethodBase.GetCurrentMethod().Name;
            int StopWatchID = StopWatchType.Start();
            Boolean retVal = false;
            try
            {
                String sql = @"UPDATE " + TableNamesEnum.Queue.ToString() + " SET CurrentStatus = @p1, StartTime = @p2, ServerComputerName = @p3 WHERE CurrentStatus = @p4 AND EntryId = @p5";


                DbParameter[] dbParameters = this.GetDbParameters(5);
                dbParameters[0].Value = CurrentStatusCodeType.InProgress.ToString();
                // UTC, matching the UTC ScheduledTime values set by the insert helpers below.
                dbParameters[1].Value = DateTime.UtcNow;
                dbParameters[2].Value = System.Net.Dns.GetHostName();
                dbParameters[3].Value = CurrentStatusCodeType.Ready.ToString();
                dbParameters[4].Value = queueEntryDO.EntryID;

                // Explicit types match the columns: strings for the statuses and host name,
                // DateTime for the timestamp, and Int64 for the entry id.
                dbParameters[0].DbType = System.Data.DbType.String;
                dbParameters[1].DbType = System.Data.DbType.DateTime;
                dbParameters[2].DbType = System.Data.DbType.String;
                dbParameters[3].DbType = System.Data.DbType.String;
                dbParameters[4].DbType = System.Data.DbType.Int64;


                if (this.ExecuteSQL(sql, dbParameters) > 0)
                {
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                StopWatchType.Stop(StopWatchID);
            }
            return retVal;

        }

        /// <summary>
        /// Marks the entry Completed by id alone, with no status guard, so it also closes an entry
        /// that was never claimed. EndTime is stamped in UTC along with the caller's completion
        /// status.
        /// </summary>
        public bool UpdateQueueEntryStatusToCompleted(QueueEntryDOType queueEntryDO)
        {
            String MethodName = MethodBase.GetCurrentMethod().Name;
            int StopWatchID = StopWatchType.Start();
            Boolean retVal = false;
            try
            {
                String sql = @"UPDATE " + TableNamesEnum.Queue.ToString() + " SET CurrentStatus = @p1, EndTime = @p2, CompletionStatus = @p3, CompletionMessage = @p4 WHERE EntryId = @p5";


                DbParameter[] dbParameters = this.GetDbParameters(5);
                dbParameters[0].Value = CurrentStatusCodeType.Completed.ToString();
                dbParameters[1].Value = DateTime.UtcNow;
                dbParameters[2].Value = queueEntryDO.CompletionStatus.ToString();
                // A blank or whitespace-only message is stored as NULL rather than as empty text.
                dbParameters[3].Value = (!String.IsNullOrWhiteSpace(queueEntryDO.CompletionMessage))?(object)queueEntryDO.CompletionMessage:System.DBNull.Value ;
                dbParameters[4].Value = queueEntryDO.EntryID;

                dbParameters[0].DbType = System.Data.DbType.String;
                dbParameters[1].DbType = System.Data.DbType.DateTime;
                dbParameters[2].DbType = System.Data.DbType.String;
                dbParameters[3].DbType = System.Data.DbType.String;
                dbParameters[4].DbType = System.Data.DbType.Int64;


                if (this.ExecuteSQL(sql, dbParameters) > 0)
                {
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                StopWatchType.Stop(StopWatchID);
            }
            return retVal;
        }

        /// <summary>
        /// Writes the date window and eBayUserID of one entry, found by id, in a single update.
        /// Returns true only if a row changed.
        /// </summary>
        public bool UpdateQueueEntryStartAndEndDatesAndeBayUserID(QueueEntryDOType qedo)
        {
            String MethodName = MethodBase.GetCurrentMethod().Name;
            int StopWatchID = StopWatchType.Start();
            Boolean retVal = false;
            try
            {
                String sql = @"UPDATE " + TableNamesEnum.Queue.ToString() + " SET StartDate_01 = @p1, EndDate_01 = @p2, eBayUserID = @p3 WHERE EntryId = @p4";


                DbParameter[] dbParameters = this.GetDbParameters(4);
                // A missing start date is written as DBNull, so the column is left NULL.
                if (qedo.StartDate_01.HasValue)
                {
                    dbParameters[0].Value = qedo.StartDate_01.Value;
                }
                else
                {
                    dbParameters[0].Value = System.DBNull.Value;
                }
                dbParameters[1].Value = qedo.EndDate_01;
                dbParameters[2].Value = qedo.eBayUserID;
                dbParameters[3].Value = qedo.EntryID;

                dbParameters[0].DbType = System.Data.DbType.DateTime;
                dbParameters[1].DbType = System.Data.DbType.DateTime;
                dbParameters[2].DbType = System.Data.DbType.String;
                dbParameters[3].DbType = System.Data.DbType.Int64;


                if (this.ExecuteSQL(sql, dbParameters) > 0)
                {
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                // Failures here go to LogManagerType.LogException instead of HandleException, and
                // the method still returns false.
                LogManagerType.LogException(LogManager, ex);
            }
            finally
            {
                StopWatchType.Stop(StopWatchID);
            }
            return retVal;
        }

        /// <summary>
        /// Puts every InProgress entry back to Ready, whichever server claimed it, so it can be
        /// claimed again. Returns true if at least one row changed and false when no entry was
        /// InProgress.
        /// </summary>
        public bool UpdateInProgressQueueEntriesToReady()
        {
            String MethodName = MethodBase.GetCurrentMethod().Name;
            int StopWatchID = StopWatchType.Start();
            Boolean retVal = false;
            try
            {
                String sql = @"UPDATE " + TableNamesEnum.Queue.ToString() + " SET CurrentStatus = @p1 WHERE CurrentStatus = @p2";


                DbParameter[] dbParameters = this.GetDbParameters(2);
                dbParameters[0].Value = CurrentStatusCodeType.Ready.ToString();
                dbParameters[1].Value = CurrentStatusCodeType.InProgress.ToString();

                if (this.ExecuteSQL(sql, dbParameters) > 0)
                {
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                StopWatchType.Stop(StopWatchID);
            }
            return retVal;

        }

        /// <summary>
        /// Seeds the queue with system tasks, each due one minute from now at Normal priority. A
        /// recurring task is added only when no non-Completed system entry with its code exists, so
        /// repeated calls do not stack duplicates. The batched ImportListings and RefreshFees jobs
        /// are seeded only while the IsConfigured setting is blank and no system entry with that
        /// code exists in any status.
        /// </summary>
        public void InsertSystemTasksInQueue()
        {
            if (!this.DoesActiveSystemEntryExist(RequestCodeType.RetrieveFeedback))
            {
                QueueEntryDOType qedo = new QueueEntryDOType()
                {
                    RequestCode = RequestCodeType.RetrieveFeedback,
                    Priority = PriorityCodeType.Normal,
                    ScheduledTime = DateTime.UtcNow.AddMinutes(1.0)
                };
                this.InsertQueueEntry(qedo);
            }

            if (!this.DoesActiveSystemEntryExist(RequestCodeType.ImportMessages))
            {
                QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.ImportMessages, Priority = PriorityCodeType.Normal, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
                this.InsertQueueEntry(qedo);
            }

            if (!this.DoesActiveSystemEntryExist(RequestCodeType.SendEmails))
            {
                QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.SendEmails, Priority = PriorityCodeType.Normal, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
                this.InsertQueueEntry(qedo);
            }
            if (!this.DoesActiveSystemEntryExist(RequestCodeType.ExportTracking))
            {
                QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.ExportTracking, Priority = PriorityCodeType.Normal, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
                this.InsertQueueEntry(qedo);
            }
            if (!this.DoesActiveSystemEntryExist(RequestCodeType.DeadLetterCommandQWriter))
            {
                QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.DeadLetterCommandQWriter, Priority = PriorityCodeType.Normal, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
                this.InsertQueueEntry(qedo);
            }
            if (!this.DoesActiveSystemEntryExist(RequestCodeType.ConfirmETSYTransactions))
            {
                QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.ConfirmETSYTransactions, Priority = PriorityCodeType.Normal, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
                this.InsertQueueEntry(qedo);
            }

            if (!this.DoesActiveSystemEntryExist(RequestCodeType.ExportInventroyQuantityChanges))
            {
                QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.ExportInventroyQuantityChanges, Priority = PriorityCodeType.Normal, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
                this.InsertQueueEntry(qedo);
            }

            if (!this.DoesActiveSystemEntryExist(RequestCodeType.ExportListings))
            {
                QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.ExportListings, Priority = PriorityCodeType.Normal, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
                this.InsertQueueEntry(qedo);
            }

            if (!this.DoesActiveSystemEntryExist(RequestCodeType.ExportMarketplacesUpdates))
            {
                QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.ExportMarketplacesUpdates, Priority = PriorityCodeType.Normal, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
                this.InsertQueueEntry(qedo);
            }

            // Read once and used for both the ImportListings and the RefreshFees checks. Any
            // non-blank value counts as configured.
            bool isConfigured =  !String.IsNullOrWhiteSpace(GetSettingValue(SettingNameEnum.IsConfigured));
            if ((!isConfigured) && (!this.DoesSystemEntryExist(RequestCodeType.ImportListings)))
            {
                // This check looks for an entry in any status, so a set of batches that has fully
                // completed is not seeded again.
                InsertImportListingsWeeklyQueueEntries();
            }

            if (!this.DoesActiveSystemEntryExist(RequestCodeType.PingEBay))
            {
                QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.PingEBay, Priority = PriorityCodeType.Normal, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
                this.InsertQueueEntry(qedo);
            }

            // Uses the any-status check, so ImportBestOffers is not inserted again while any
            // system entry with that code exists, even a Completed one.
            if (!this.DoesSystemEntryExist(RequestCodeType.ImportBestOffers))
            {
                InsertImportBestOffers();
            }

            if (!this.DoesActiveSystemEntryExist(RequestCodeType.ReportOnBestOffers))
            {
                QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.ReportOnBestOffers, Priority = PriorityCodeType.Normal, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
                this.InsertQueueEntry(qedo);
            }

            if ((!isConfigured) && (!this.DoesSystemEntryExist(RequestCodeType.RefreshFees)))
            {
                InsertRefreshFeesWeeklyQueueEntries();
            }

            if (!this.DoesActiveSystemEntryExist(RequestCodeType.SellItemRefreshInventory))
            {
                QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.SellItemRefreshInventory, Priority = PriorityCodeType.Normal, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
                this.InsertQueueEntry(qedo);
            }


            if (!this.DoesActiveSystemEntryExist(RequestCodeType.ImportPreferences))
            {
                QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.ImportPreferences, Priority = PriorityCodeType.Normal, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
                this.InsertQueueEntry(qedo);
            }

            if (!this.DoesActiveSystemEntryExist(RequestCodeType.RefreshEBayCategories))
            {
                QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.RefreshEBayCategories, Priority = PriorityCodeType.Normal, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
                this.InsertQueueEntry(qedo);
            }

            if (!this.DoesActiveSystemEntryExist(RequestCodeType.ExportMarketplacesUpdatesProhibited))
            {
                QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.ExportMarketplacesUpdatesProhibited, Priority = PriorityCodeType.Normal, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
                this.InsertQueueEntry(qedo);
            }

            if (!this.DoesActiveSystemEntryExist(RequestCodeType.ImportOrders))
            {
                QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.ImportOrders, Priority = PriorityCodeType.Normal, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
                this.InsertQueueEntry(qedo);
            }
        }
        /// <summary>
        /// Queues one-time ImportListings entries over consecutive seven-day windows from now to
        /// about 119 days ahead, and each window's end becomes the next window's start. Worked
        /// example: windows start at now, now+7, up to now+112. After the 17th window, dt reaches
        /// now+119, which is not before endDate, so 17 entries are created.
        /// </summary>
        private void InsertImportListingsWeeklyQueueEntries()
        {
            // endDate is taken before dt, so dt's start is at or after endDate's base time and the
            // loop ends after exactly 17 steps.
            DateTime endDate = DateTime.UtcNow.AddDays(119);
            DateTime dt = DateTime.UtcNow;
            while (dt < endDate)
            {
                // Every window gets the same ScheduledTime, one minute from now. StartDate_01 and
                // EndDate_01 hold the window itself.
                QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.ImportListings, Priority = PriorityCodeType.Normal, IsOneTimeOnly = true, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
                qedo.StartDate_01 = dt;
                qedo.EndDate_01 = dt.AddDays(7.0);
                this.InsertQueueEntry(qedo, false);
                dt = qedo.EndDate_01.Value;
            }
        }
        /// <summary>
        /// Queues one recurring ImportBestOffers entry (IsOneTimeOnly false), due in one minute.
        /// </summary>
        private void InsertImportBestOffers()
        {
            QueueEntryDOType qedo = new QueueEntryDOType() { RequestCode = RequestCodeType.ImportBestOffers, Priority = PriorityCodeType.Normal, IsOneTimeOnly = false, ScheduledTime = DateTime.UtcNow.AddMinutes(1.0) };
            this.InsertQueueEntry(qedo, false);
        }
        /// <summary>
        /// Queues one-time RefreshFees entries with eBayUserID "All". They walk backward from now
        /// over 120 days in seven-day windows, and the oldest window is cut at the 120-day
        /// boundary.
        /// </summary>
        private void InsertRefreshFeesWeeklyQueueEntries()
        {
            DateTime endDate = DateTime.UtcNow;
            DateTime tempDT = endDate.AddDays(-120.0);

            this.GetAllSellerAccounts(false, false);

            DateTime dt = endDate;
            while (dt > tempDT)
            {
                QueueEntryDOType qedo = new QueueEntryDOType()
                {
                    RequestCode = RequestCodeType.RefreshFees,
                    Priority = PriorityCodeType.Normal,
                    IsOneTimeOnly = true,
                    ScheduledTime = DateTime.UtcNow.AddMinutes(1.0),
                    eBayUserID = "All",
                    EndDate_01 = dt

                };
                // Cuts the last window so it never starts before the 120-day boundary.
                if (dt.AddDays(-7.0) < tempDT)
                {
                    qedo.StartDate_01 = tempDT;
                }
                else
                {
                    qedo.StartDate_01 = dt.AddDays(-7.0);
                }
                InsertQueueEntry(qedo, false);
                // The next window ends one millisecond before this one starts, so windows do not
                // overlap. Worked example: windows end at now, then now−7d−1ms, and so on. The
                // 18th ends at about now−119d and would start at now−126d, so it is cut to start
                // at now−120d. The next dt then falls below the boundary and the loop stops with
                // 18 entries.
                dt = qedo.StartDate_01.Value.AddMilliseconds(-1.0);
            }
        }

        /// <summary>
        /// Returns queue rows with one status, Ready by default, or every row when null is passed.
        /// Only a Ready query is sorted by StartTime then ScheduledTime. Any other status, and
        /// null, sort by EndTime newest first.
        /// </summary>
        public DataTable GetAllQueueEntries(CurrentStatusCodeType? currentStatus = CurrentStatusCodeType.Ready)
        {
            String sql = "SELECT * FROM " + TableNamesEnum.Queue.ToString();
            if (currentStatus.HasValue)
            {
                sql += " WHERE CurrentStatus = '" + currentStatus.Value.ToString() + "'";
            }

            if (currentStatus == CurrentStatusCodeType.Ready)
            {
                sql += " ORDER BY StartTime, ScheduledTime";
            }
            else
            {
                sql += " ORDER BY EndTime DESC";
            }
            return this.ExecuteSelectSQL(sql);
        }

        /// <summary>
        /// GROUP BY returns one row per distinct RequestCode among Completed entries, with
        /// RequestCode as the only column.
        /// </summary>
        public DataTable GetAllUniqueCompletedQueueRequests()
        {
            String sql = "SELECT RequestCode FROM " + TableNamesEnum.Queue.ToString() + " WHERE CurrentStatus = @p1" + " GROUP BY RequestCode";

            DbParameter[] dbParameters = this.GetDbParameters(1);
            dbParameters[0].Value = CurrentStatusCodeType.Completed.ToString();

            return this.ExecuteSelectSQL(sql, dbParameters);
        }

        /// <summary>
        /// True when no ImportListings entry remains outside Completed. User-created entries count
        /// too, and the result is also true when none were ever queued.
        /// </summary>
        public bool AreAllImportListingsOneTimeEntriesCompleted()
        {
            String sql = "SELECT COUNT(*) FROM " + TableNamesEnum.Queue.ToString() + " WHERE RequestCode = @p1 AND CurrentStatus != @p2";

            DbParameter[] dbParameters = this.GetDbParameters(2);
            dbParameters[0].Value = RequestCodeType.ImportListings.ToString();
            dbParameters[1].Value = CurrentStatusCodeType.Completed.ToString();

            int numRowsRemaining = this.ExecuteCountSQL(sql, dbParameters);

            return (numRowsRemaining == 0);
        }

        /// <summary>
        /// The same check for RefreshFees: zero non-Completed rows, including no rows at all, gives
        /// true.
        /// </summary>
        public bool AreAllRefreshFeesOneTimeEntriesCompleted()
        {
            String sql = "SELECT COUNT(*) FROM " + TableNamesEnum.Queue.ToString() + " WHERE RequestCode = @p1 AND CurrentStatus != @p2";

            DbParameter[] dbParameters = this.GetDbParameters(2);
            dbParameters[0].Value = RequestCodeType.RefreshFees.ToString();
            dbParameters[1].Value = CurrentStatusCodeType.Completed.ToString();

            int numRowsRemaining = this.ExecuteCountSQL(sql, dbParameters);

            return (numRowsRemaining == 0);
        }

        /// <summary>
        /// Returns the distinct request codes whose CompletionStatus equals the given code, Success
        /// by default, as its enum name text.
        /// </summary>
        public DataTable GetAllUniqueQueueRequestsWithCompletionStatus(CompletionStatusCodeType completionStatusCode = CompletionStatusCodeType.Success)
        {
            String sql = "SELECT RequestCode FROM " + TableNamesEnum.Queue.ToString() + " WHERE CompletionStatus = @p1" + " GROUP BY RequestCode";

            DbParameter[] dbParameters = this.GetDbParameters(1);
            dbParameters[0].Value = completionStatusCode.ToString();

            return this.ExecuteSelectSQL(sql, dbParameters);
        }

        #endregion

        #region Site Settings

        /// <summary>
        /// Looks up one setting. With a site code it matches that SiteID as enum-name text; without
        /// one it matches only the global row where SiteID IS NULL, so a site-specific row is never
        /// returned as the global value. Returns the SettingValue of the first matching row, or an
        /// empty string when nothing matches or when the query throws and HandleException returns.
        /// </summary>
        public String GetSettingValue(String settingName, SiteCodeType? siteCode = null)
        {
            MySqlResponseType response = new MySqlResponseType();
            // The response only records the elapsed time of this lookup in finally; the caller
            // receives just the string.
            response.PerformanceDataObject.EntityName = EntityNameEnum.SiteSettings;

            DateTime Start = DateTime.UtcNow;

            String SettingValue = String.Empty;
            try
            {
                String sql;
                DbParameter[] dbParameters;
                if (siteCode != null)
                {
                    sql = "SELECT * FROM " + TableNamesEnum.Settings.ToString() + " WHERE SettingName = @p1 AND SiteID = @p2";

                    dbParameters = this.GetDbParameters(2);
                    dbParameters[0].Value = settingName;
                    dbParameters[1].Value = siteCode.Value.ToString();
                }
                else
                {
                    sql = "SELECT * FROM " + TableNamesEnum.Settings.ToString() + " WHERE SettingName = @p1 AND SiteID IS NULL";

                    dbParameters = this.GetDbParameters(1);
                    dbParameters[0].Value = settingName;
                }

                DataTable dt = this.ExecuteSelectSQL(sql, dbParameters);
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    SettingValue = System.Convert.ToString(dt.Rows[0]["SettingValue"]);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                response.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - Start).TotalMilliseconds;
            }

            return SettingValue;
        }

        /// <summary>
        /// Deletes the setting with given name
        /// </summary>
        public void DeleteSetting(String settingName, SiteCodeType? siteCode = null)
        {
            // Deletes using the same scoping as GetSettingValue: a site code removes only that
            // site's rows, and null removes only global rows. Nothing is reported back, so a
            // missing setting just deletes zero rows, and exceptions go to HandleException.
            MySqlResponseType response = new MySqlResponseType();
            response.PerformanceDataObject.EntityName = EntityNameEnum.DeleteSiteSetting;

            DateTime Start = DateTime.UtcNow;
            try
            {
                String sql;
                DbParameter[] dbParameters;
                if (siteCode != null)
                {
                    sql = "DELETE FROM " + TableNamesEnum.Settings.ToString() + " WHERE SettingName = @p1 AND SiteID = @p2";

                    dbParameters = this.GetDbParameters(2);
                    dbParameters[0].Value = settingName;
                    dbParameters[1].Value = siteCode.Value.ToString();
                }
                else
                {
                    sql = "DELETE FROM " + TableNamesEnum.Settings.ToString() + " WHERE SettingName = @p1 AND SiteID IS NULL";

                    dbParameters = this.GetDbParameters(1);
                    dbParameters[0].Value = settingName;
                }

                this.ExecuteSQL(sql, dbParameters);
                return;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return;
            }
            finally
            {
                response.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - Start).TotalMilliseconds;
            }
        }

        /// <summary>
        /// The stored name is the enum member's name; for example, SettingNameEnum.IsConfigured
        /// looks up "IsConfigured".
        /// </summary>
        public String GetSettingValue(SettingNameEnum settingName, SiteCodeType? siteCode = null)
        {
            return GetSettingValue(settingName.ToString(), siteCode);
        }

        /// <summary>
        /// Returns the global (SiteID IS NULL) value for the name.
        /// </summary>
        public String GetSettingValue(String settingName)
        {
            return GetSettingValue(settingName, null);
        }

        /// <summary>
        /// Any non-blank IsConfigured value counts as configured, because the text is not parsed.
        /// An unset setting or a failed lookup gives false.
        /// </summary>
        public Boolean IsSystemSuccessfullyConfigured()
        {
            return  !String.IsNullOrWhiteSpace(GetSettingValue(SettingNameEnum.IsConfigured));
        }

        /// <summary>
        /// Maps the stored text to the enum by member name; Enum.Parse here is case-sensitive and
        /// also accepts a numeric string. A blank or missing value gives Unknown. An unrecognised
        /// value makes Enum.Parse throw, and this method does not catch it.
        /// </summary>
        public SendErrorReportsToCSEnum GetSendErrorReportsToCSOption()
        {
            SendErrorReportsToCSEnum retVal = SendErrorReportsToCSEnum.Unknown;

            String optionValue = GetSettingValue(SettingNameEnum.SendErrorReportsToCS);
            if (!String.IsNullOrWhiteSpace(optionValue))
            {
                retVal = (SendErrorReportsToCSEnum)System.Enum.Parse(typeof(SendErrorReportsToCSEnum), optionValue);
            }

            return retVal;
        }

        /// <summary>
        /// Saves a global setting. The explicit null sends the call to the three-parameter overload
        /// below.
        /// </summary>
        public MySqlResponseType SaveSettings(String settingName, String settingValue)
        {
            return SaveSettings(settingName, settingValue, null);
        }

        /// <summary>
        /// Upserts one setting: it loads the matching rows, edits the first match or adds a new
        /// row, and writes the table back with SaveChanges. A blank or whitespace siteID is treated
        /// as global. The returned response is the same object whose TotalExecutionTimeInMS is set
        /// in finally, so the caller sees the timing even though it is assigned after the return
        /// statement runs.
        /// </summary>
        public MySqlResponseType SaveSettings(String settingName, String settingValue, String siteID = null)
        {
            MySqlResponseType response = new MySqlResponseType();
            response.PerformanceDataObject.EntityName = EntityNameEnum.SitePreferences;

            DateTime Start = DateTime.UtcNow;
            try
            {
                String sql;
                DbParameter[] dbParameters;
                if (!String.IsNullOrWhiteSpace(siteID))
                {
                    sql = "SELECT * FROM " + TableNamesEnum.Settings.ToString() + " WHERE SettingName = @p1 AND SiteID = @p2";

                    dbParameters = this.GetDbParameters(2);
                    dbParameters[0].Value = settingName;
                    dbParameters[1].Value = siteID;
                }
                else
                {
                    sql = "SELECT * FROM " + TableNamesEnum.Settings.ToString() + " WHERE SettingName = @p1 AND SiteID IS NULL";

                    dbParameters = this.GetDbParameters(1);
                    dbParameters[0].Value = settingName;
                }

                // The query narrows to the matching rows, and the filter below selects the target
                // row from that table again.
                DataTable dt = this.ExecuteSelectSQL(sql, dbParameters);

                DataRow[] drs;
                if (!String.IsNullOrWhiteSpace(siteID))
                {
                    // DataTable.Select filters quote strings with single quotes, so any quote in
                    // the name is doubled. For example, Buyer's Note becomes 'Buyer''s Note'.
                    drs = dt.Select(String.Format("SettingName = '{0}' AND SiteID = '{1}'", settingName.Replace("'", "''"), siteID));
                }
                else
                {
                    drs = dt.Select(String.Format("SettingName = '{0}' AND SiteID IS NULL", settingName.Replace("'", "''")));
                }

                DataRow dr;
                bool isNew = false;
                // When several rows match, only the first is changed.
                if (drs.Length > 0)
                {
                    dr = drs[0];
                }
                else
                {
                    dr = dt.NewRow();
                    isNew = true;
                }

                this.SetFieldValue(dr, "SettingName", settingName);
                this.SetFieldValue(dr, "SettingValue", settingValue);
                if (!String.IsNullOrWhiteSpace(siteID))
                {
                    this.SetFieldValue(dr, "SiteID", siteID);
                }
                else
                {
                    // SetFieldValue writes the empty SiteID of a global setting as NULL, matching
                    // the lookups above that find global rows with SiteID IS NULL.
                    this.SetFieldValue(dr, "SiteID", String.Empty);   
                }

                // Only a row made by NewRow has to be added. An existing row already belongs to
                // the table, so its edits are kept as modifications.
                if (isNew)
                {
                    dt.Rows.Add(dr);
                }

                // Writes the added or modified row back to the Settings table.
                this.SaveChanges(dt,  TableNamesEnum.Settings.ToString() ,"");
     
                return response;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return response;
            }
            finally
            {
                response.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - Start).TotalMilliseconds;
            }
        }

        public MySqlResponseType SaveSettings(SettingsDOType settingsDO)
        {
            // A null SiteID saves a global setting; otherwise the SiteID's text becomes the site
            // value.
            return SaveSettings(settingsDO.SettingName.ToString(), settingsDO.SettingValue, (settingsDO.SiteID != null)?settingsDO.SiteID.ToString():null);

        }
        #endregion

        #endregion
    }
}
