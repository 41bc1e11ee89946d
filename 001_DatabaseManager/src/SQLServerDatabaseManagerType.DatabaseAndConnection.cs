/*
 * Manages a SQL Server database: it builds connection strings from the server, instance, database
 * and credentials given to the constructor, opens connections with retries, and runs
 * administrative statements such as create or attach, drop, back up and restore. Most work goes
 * through GetConnection or the inherited ExecuteSQL and ExecuteSelectSQL, and statements that act
 * on a whole database connect to Master instead of the current database. The databaseName and
 * connectionString fields are shared state: the constructor and SwitchDatabase set them, and every
 * later GetConnection call without a database name uses them. The constructor also registers with
 * the default weak-reference messenger, so settings saves and access-token updates published
 * elsewhere are handled here. Database names, file names and other values are spliced into SQL
 * text through the two escaping helpers at the end.
 */
namespace DatabaseManager
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Data.SqlTypes;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using Common;
    using Common.MessageTypes;
    using CommunityToolkit.Mvvm.Messaging;
    using DatabaseManager.CosmosDb;
    using DataObject;
    using eBayAPIManager.ebaySvc;
    using GlobalData;
    using Microsoft.SqlServer.Management.Smo.Wmi;
    using static Common.LogManagerType;

    /// <summary>
    /// This is the class that interfaces with the WonderLister Database - it implements methods to MANIPULATE data such as Insert/Update/Delete as well as methods to RETIEVE data.
    /// </summary>
    public partial class SQLServerDatabaseManagerType : BaseSQLServerDatabaseManagerType
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SQLServerDatabaseManagerType" /> class.
        /// </summary>
        /// <param name="logManager">The log manager.</param>
        /// <param name="serverName">Name of the server.</param>
        /// <param name="instanceName">Name of the instance.</param>
        /// <param name="isNtAuthentication">if set to <c>true</c> [is nt authentication].</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="databaseName">Database name to connect to.</param>
        public SQLServerDatabaseManagerType(LogManagerType logManager, string serverName, string instanceName, string databaseName = null, bool isNtAuthentication = true, string userName = null, string password = null)
        {
            this.serverName = serverName;
            this.instanceName = instanceName;
            this.databaseName = databaseName;
            this.isNtAuthentication = isNtAuthentication;
            this.userName = userName;
            this.password = password;
            // BuildConnectionString reads the server, instance and credential fields rather than
            // the parameters, so this call must stay after the assignments above it.
            this.connectionString = this.BuildConnectionString(this.databaseName);

            // The log manager stored here is the one passed to every LogDebug and LogException
            // call in this class.
            LogManager = logManager;

            // WeakReferenceMessenger holds this instance weakly, so the two handlers stop
            // receiving messages once the instance is collected, without an explicit unregister.
            WeakReferenceMessenger.Default.Register<SaveSettingsMessage>(this, this.OnSaveSettingsMessage);
            WeakReferenceMessenger.Default.Register<AccessTokenUpdatedMessage>(this, this.OnAccessTokenUpdated);
        }

        /// <summary>
        /// Called when [access token updated].
        /// </summary>
        /// <param name="recipient">The recipient.</param>
        /// <param name="message">The message.</param>
        private void OnAccessTokenUpdated(object recipient, AccessTokenUpdatedMessage message)
        {
            // The refreshed token is stored for the seller account first; then an API-call log
            // entry is built from the current customer id and that account and saved.
            this.UpdateAccessTokenForSellerAccount(message.eBaySellerAccount);

            // add an API Calls Log
            RefreshAccessTokenApiCallsLog refreshAccessTokenApiCallsLog = new RefreshAccessTokenApiCallsLog(
                GlobalData.MainWindowViewModel.CustomerId.ToString(), message.eBaySellerAccount);
            refreshAccessTokenApiCallsLog.Save();
        }

        /// <summary>
        /// Called when [save settings message].
        /// </summary>
        /// <param name="recipient">The recipient.</param>
        /// <param name="message">The message.</param>
        private void OnSaveSettingsMessage(object recipient, SaveSettingsMessage message)
        {
            // The setting name and value from the message are passed straight to SaveSettings.
            this.SaveSettings(message.SettingName, message.SettingValue);
        }

        /// <summary>
        /// Builds the connection string.
        /// </summary>
        /// <param name="dbName">Name of the database.</param>
        /// <returns></returns>
        private string BuildConnectionString(string dbName = null)
        {
            // A non-blank instance name gives a data source of the form server\instance, with the
            // instance name trimmed; a null or whitespace instance keeps the bare server name. For
            // example, server PC1 with instance " INST " gives PC1\INST.
            string dataSource = this.serverName;
            if (!string.IsNullOrWhiteSpace(this.instanceName))
            {
                dataSource = this.serverName + @"\" + this.instanceName.Trim();
            }

            // IntegratedSecurity follows isNtAuthentication, and the user id and password are
            // added only when it is false, so a string built for Windows authentication carries no
            // credentials.
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = dataSource,
                InitialCatalog = dbName,
                IntegratedSecurity = this.isNtAuthentication
            };
            if (!this.isNtAuthentication)
            {
                builder.UserID = this.userName;
                builder.Password = this.password;
            }

            return builder.ConnectionString;
        }

        /// <summary>
        /// Creates the database.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        /// <exception cref="Exception">Unknown database creation failure.</exception>
        public override bool CreateDatabase(string databaseName, out string errorMessage)
        {
            // Returns true when the plain CREATE DATABASE or the fallback attach succeeds. A
            // permission error returns false with errorMessage set, a failed attach returns false
            // with errorMessage left null, and any other SqlException is rethrown.
            bool success = false;
            errorMessage = null;

            // The name goes inside square brackets with any ] doubled, so the server reads it as
            // one identifier.
            string dbCreateStmt = $"CREATE DATABASE [{EscapeSqlIdentifier(databaseName)}]";

            // To create a database, you need to be either the SA user or an account that has the right to create a database.
            // Create SqlConnection to the master database
            using (SqlConnection conn = (SqlConnection)this.GetConnection(Master))
            {
                using (SqlCommand cmd = new SqlCommand(dbCreateStmt, conn))
                {
                    try
                    {
                        cmd.ExecuteNonQuery();
                        success = true;
                    }
                    catch (SqlException ex)
                    {
                        LogDebug(LogManager, "Create database caused exception: " + ex.Message);

                        // The cause of the failure is chosen by searching the text of the
                        // SqlException message.
                        if (ex.Message.Contains("permission denied"))
                        {
                            if (this.isNtAuthentication)
                            {
                                // The advice given depends on the login mode, since Windows and
                                // SQL Server logins are granted rights in different ways.
                                errorMessage = "Current Windows account does not have permission to CREATE Database. Either GRANT PERMISSION to the account or use SQL Server Authentication with an account that has permission to CREATE DATABASE.";
                            }
                            else
                            {
                                errorMessage = "The SQL Server account '" + this.userName + "' does not have permission to CREATE DATABASE. Either GRANT PERMISSION to the account or use a different account.";
                            }
                        }
                        else if (ex.Message.Contains("already exists"))
                        {
                            // this means that the mdf and ldf files are there, but no data file link might have been created
                            // so, try to attach with the physical paths
                            string dbRootPath = this.GetDefaultDatabasePath();
                            string logRootPath = this.GetDefaultLogPath();

                            // Both folders come from SERVERPROPERTY queries against master; a
                            // trailing backslash is added when missing so the file names can be
                            // appended directly.
                            if (!dbRootPath.EndsWith(@"\", StringComparison.InvariantCultureIgnoreCase))
                            {
                                dbRootPath += @"\";
                            }

                            if (!logRootPath.EndsWith(@"\", StringComparison.InvariantCultureIgnoreCase))
                            {
                                logRootPath += @"\";
                            }

                            // The attach looks for fixed data and log file names in those folders;
                            // these names do not depend on databaseName.
                            string dbFilePath = dbRootPath + "WonderLister.mdf";
                            string logFilePath = logRootPath + "WonderLister_Log.ldf";

                            // Appending ON (FILENAME = ...), (FILENAME = ...) FOR ATTACH turns the
                            // original CREATE statement into an attach of those two files, which
                            // then runs on the same open master connection.
                            dbCreateStmt += @" ON (FILENAME = N'" + dbFilePath + @"'),  (FILENAME = N'" + logFilePath + @"') FOR ATTACH";
                            try
                            {
                                LogDebug(LogManager, "Trying attach database command: " + dbCreateStmt);
                                using (SqlCommand cmd1 = new SqlCommand(dbCreateStmt, conn))
                                {
                                    cmd1.ExecuteNonQuery();
                                    success = true;
                                }
                            }
                            catch (Exception ex1)
                            {
                                // A failed attach is only logged: success stays false and
                                // errorMessage stays null.
                                LogDebug(LogManager, "Attach database caused exception: " + ex1.Message);
                            }
                        }
                        else
                        {
                            // Any SQL error other than the two recognised messages reaches the
                            // caller unchanged.
                            throw;
                        }
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Gets the default database path.
        /// </summary>
        /// <returns></returns>
        private string GetDefaultDatabasePath()
        {
            // Returns the instance's default data folder as reported by SERVERPROPERTY, or null
            // when the query raises a SqlException.
            string path = null;
            string sql = "SELECT [Default Data Path] = SERVERPROPERTY('InstanceDefaultDataPath')";
            using (SqlConnection conn = (SqlConnection)this.GetConnection(Master))
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                try
                {
                    path = (string)cmd.ExecuteScalar();
                }
                catch (SqlException)
                {
                }
            }

            return path;
        }

        /// <summary>
        /// Gets the default log path.
        /// </summary>
        /// <returns></returns>
        private string GetDefaultLogPath()
        {
            // Same approach as GetDefaultDatabasePath, but for the instance's default
            // transaction-log folder.
            string path = null;
            string sql = "SELECT [Default Log Path] = SERVERPROPERTY('InstanceDefaultLogPath')";
            using (SqlConnection conn = (SqlConnection)this.GetConnection(Master))
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                try
                {
                    path = (string)cmd.ExecuteScalar();
                }
                catch (SqlException)
                {
                }
            }

            return path;
        }

        /// <summary>
        /// Drops the specified database.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns></returns>
        public bool DropDatabase(string databaseName)
        {
            // The statement runs on a master connection, because a session cannot drop the
            // database it is using.
            string dbDropStmt = "DROP DATABASE [" + EscapeSqlIdentifier(databaseName) + "]";

            // Create SqlConnection to the master database
            using (SqlConnection conn = (SqlConnection)this.GetConnection(Master))
            {
                SqlCommand cmd = new SqlCommand(dbDropStmt, conn);
                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (SqlException ex)
                {
                    // A SqlException is swallowed only when its message contains this text; the
                    // method then returns true, as it does after a successful drop, and every
                    // other SQL error is rethrown.
                    if (!ex.Message.Contains("already exists"))
                    {
                        throw;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the list of database names.
        /// </summary>
        /// <returns></returns>
        public string[] GetListOfDatabaseNames()
        {
            // GetSchema("Databases") on a master connection returns one row per database on the
            // server, and the name is read from its database_name column.
            List<string> dbNames = new List<string>();
            DataTable dbTable = null;
            using (SqlConnection conn = (SqlConnection)this.GetConnection(Master))
            {
                dbTable = conn.GetSchema("Databases");
            }

            if (dbTable != null && dbTable.Rows.Count > 0)
            {
                foreach (DataRow row in dbTable.Rows)
                {
                    string dbName = (string)row["database_name"];
                    // Each name is lower-cased before it is compared with Master and the three
                    // other fixed system names, so these are filtered out whatever their case.
                    if (!dbName.ToLowerInvariant().Equals(Master) && !dbName.ToLowerInvariant().Equals("tempdb") && !dbName.ToLowerInvariant().Equals("msdb") && !dbName.ToLowerInvariant().Equals("model"))
                    {
                        dbNames.Add(dbName);
                    }
                }
            }

            // An empty array, not null, is returned when no user databases are found.
            return dbNames.ToArray();
        }

        /// <summary>
        /// Gets the list of table names.
        /// </summary>
        /// <returns></returns>
        public string[] GetListOfTableNames()
        {
            // Returns null both when no connection could be opened and when no tables are found,
            // never an empty array.
            string[] names = null;
            DataTable tableTable = null;
            using (SqlConnection conn = (SqlConnection)this.GetConnection())
            {
                if (conn == null)
                {
                    return null;
                }

                // The restriction array limits the schema query to the catalog databaseName and
                // the owner dbo, and leaves the table name and table type open.
                tableTable = conn.GetSchema("Tables", new[] { this.databaseName, "dbo", null, null });
            }

            if (tableTable != null && tableTable.Rows.Count > 0)
            {
                int ndx = 0;
                names = new string[tableTable.Rows.Count];
                foreach (DataRow row in tableTable.Rows)
                {
                    names[ndx++] = (string)row["TABLE_NAME"];
                }
            }

            return names;
        }

        /// <summary>
        /// Checks if the database exist.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns></returns>
        public override bool DoesDatabaseExist(string databaseName)
        {
            // When the computer name contains "windows.net" the method returns true without
            // querying the server. Otherwise the name is compared, ignoring case under the current
            // culture, with each name from GetListOfDatabaseNames, so the system databases it
            // filters out never match.
            var isExist = false;
            if (GlobalData.MainWindowViewModel.ComputerName.Contains("windows.net"))
            {
                isExist = true;
            }
            else
            {
                foreach (string dbName in this.GetListOfDatabaseNames())
                {
                    if (databaseName.Equals(dbName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        isExist = true;
                        break;
                    }
                }
            }

            return isExist;
        }

        /// <summary>
        /// Check from supplied list of tables if a given table exists.
        /// </summary>
        /// <param name="tableName">The table name.</param>
        /// <param name="tableNames">The table names.</param>
        /// <returns></returns>
        public override bool DoesTableExist(string tableName, string[] tableNames)
        {
            // Only the caller's list is searched and the server is not queried; a null or empty
            // list, such as GetListOfTableNames returns when nothing is found, gives false.
            var isExist = false;
            if (tableNames != null && tableNames.Length > 0)
            {
                foreach (var tblName in tableNames)
                {
                    if (tableName.Equals(tblName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        isExist = true;
                        break;
                    }
                }
            }

            return isExist;
        }

        /// <summary>
        /// Switches the database.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns></returns>
        public override bool SwitchDatabase(string databaseName)
        {
            // Only the stored name and connection string change; nothing is opened or tested here,
            // so the method always returns true and a bad name shows up only at the next
            // GetConnection.
            this.databaseName = databaseName;
            this.connectionString = this.BuildConnectionString(databaseName);
            string loggedConnectionString = this.connectionString;
            if (!this.isNtAuthentication)
            {
                // For SQL Server logins the copy written to the log has its password replaced with
                // asterisks; the stored connection string keeps the real one.
                loggedConnectionString = new SqlConnectionStringBuilder(this.connectionString) { Password = "*****" }.ConnectionString;
            }

            LogDebug(LogManager, "Switching database to: " + databaseName + ", Conn string: " + loggedConnectionString);
            return true;
        }

        /// <summary>
        /// Truncates the table.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <returns></returns>
        public override int TruncateTable(string tableName)
        {
            //// In T-SQL, you use the TRUNCATE TABLE statement to delete all data of a large table without logging the deletion of each row.
            //// TRUNCATE TABLE removes data by deallocating the data pages used to store the table's data and records only the page deallocations in the transaction log.
            //// TRUNCATE TABLE reduces log space usage and the number of locks needed compared to DELETE FROM TABLE NAME statement, which deletes rows one at a time and records an entry in the transaction log for each deleted row.
            string truncateSql = "TRUNCATE TABLE " + tableName;

            // The statement goes to the inherited ExecuteSQL, whose integer result is returned as
            // is.
            return this.ExecuteSQL(truncateSql, null, true, null, -1, null);
        }

        /// <summary>
        /// Updates the using data table.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="dataTable">The data table.</param>
        /// <returns></returns>
        public int UpdateUsingDataTable(string tableName, DataTable dataTable)
        {
            int rowsAffected = 0;
            // The SELECT gives the adapter the table's columns, from which the command builder
            // below derives its insert, update and delete statements.
            string sql = "SELECT * FROM " + tableName;
            using (SqlConnection conn = (SqlConnection)this.GetConnection())
            {
                SqlDataAdapter adapter = new SqlDataAdapter(sql, conn);
                // The builder gives the adapter its insert, update and delete commands, worked
                // out from the SELECT's table and its key.
                DbCommandBuilder commandBuilder = GetCommandBuilder(adapter);
                // Update sends the DataTable's pending row changes and returns the number of rows
                // affected.
                rowsAffected = adapter.Update(dataTable);
            }

            return rowsAffected;
        }

        /// <summary>
        /// Gets the connection.
        /// </summary>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        /// <returns></returns>
        public override DbConnection GetConnection(bool retry = true)
        {
            // Passing a null database name makes the overload below use the stored connection
            // string.
            return this.GetConnection(databaseName: null, retry);
        }

        /// <inheritdoc/>
        public override DbConnection GetConnection(string databaseName, bool retry = true)
        {
            // A blank databaseName uses the stored connection string; any other name builds a
            // separate string for that database without changing the stored one.
            string connectionStringToUse = string.IsNullOrWhiteSpace(databaseName) ? this.connectionString : this.BuildConnectionString(databaseName);
            // With retry on, the loop runs while retryCnt <= 3, which gives up to four attempts;
            // with retry off maxRetryCnt is 0, which gives one. Each failure is followed by a
            // 2-second sleep, so four failures block the caller for about 8 seconds before null is
            // returned.
            int maxRetryCnt = 3;
            int retryCnt = 0;
            if (!retry)
            {
                maxRetryCnt = 0;
            }

            SqlConnection conn = null;
            while (retryCnt <= maxRetryCnt && conn == null)
            {
                retryCnt++;
                try
                {
                    conn = new SqlConnection(connectionStringToUse);
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                }
                catch (Exception ex)
                {
                    _ = GlobalData.MainWindowViewModel.IsDbInCloud;
                    // Setting conn back to null marks the attempt as failed, which keeps the loop
                    // going.
                    conn = null;

                    // Failures are logged unless the application is in first-time setup mode.
                    if (!GlobalData.MainWindowViewModel.IsInFirstTimeSetupMode)
                    {
                        LogException(LogManager, ex);
                    }

                    Thread.Sleep(2000);
                }
            }

            // The caller receives an open connection and must dispose of it; null means every
            // attempt failed.
            return conn;
        }

        /// <summary>
        /// Tries to start SQL service.
        /// </summary>
        private void TryToStartSQLService()
        {
            try
            {
                // SMO's WMI ManagedComputer lists the services on serverName; each service whose
                // executable path contains sqlservr.exe or sqlbrowser.exe is started if it is not
                // already running.
                var mcomputer = new ManagedComputer(this.serverName);

                Service service = null;
                Service browser = null;
                foreach (Service srvc in mcomputer.Services)
                {
                    // The path is lower-cased before the search, so the executable names match
                    // whatever their case.
                    if (srvc.PathName.ToLowerInvariant().Contains("sqlservr.exe".ToLowerInvariant()) || srvc.PathName.ToLowerInvariant().Contains("sqlbrowser.exe".ToLowerInvariant()))
                    {
                        if (srvc.PathName.ToLowerInvariant().Contains("sqlbrowser.exe".ToLowerInvariant()))
                        {
                            // If several services match, the last engine and the last browser
                            // found are the ones polled below.
                            browser = srvc;
                        }
                        else
                        {
                            service = srvc;
                        }

                        if (srvc.ServiceState != ServiceState.Running)
                        {
                            // Start only sends the request; Refresh reloads the state, which may
                            // still not be Running, hence the polling below.
                            srvc.Start();
                            srvc.Refresh();
                            Console.WriteLine("Attemp to start service is {0}", srvc.Name);
                        }
                        else
                        {
                            Console.WriteLine("{0} is running.", srvc.Name);
                        }
                    }
                }

                if (service != null)
                {
                    if (service.ServiceState != ServiceState.Running)
                    {
                        // Polls at most 5 times, one second apart, refreshing the state each time,
                        // so this waits about 5 seconds at most and then moves on without
                        // reporting a failure.
                        short maxWaitTime = 5;
                        short waitSoFar = 0;
                        while (service.ServiceState != ServiceState.Running && waitSoFar < maxWaitTime)
                        {
                            Console.WriteLine("{0} service is {1}", service.Name, service.ServiceState);
                            System.Threading.Thread.Sleep(1000);
                            waitSoFar++;
                            service.Refresh();
                        }

                        Console.WriteLine("{0} service is {1}", service.Name, service.ServiceState);
                    }
                }

                if (browser != null)
                {
                    if (browser.ServiceState != ServiceState.Running)
                    {
                        // The browser service gets the same wait of up to 5 one-second polls as
                        // the engine above.
                        short maxWaitTime = 5;
                        short waitSoFar = 0;
                        while (browser.ServiceState != ServiceState.Running && waitSoFar < maxWaitTime)
                        {
                            Console.WriteLine("{0} service is {1}", browser.Name, browser.ServiceState);
                            System.Threading.Thread.Sleep(1000);
                            waitSoFar++;
                            browser.Refresh();
                        }

                        Console.WriteLine("{0} service is {1}", browser.Name, browser.ServiceState);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while listing, starting or polling services is logged and
                // not rethrown.
                LogException(LogManager, ex);
            }
        }

        /// <inheritdoc/>
        public override async Task<DbConnection> GetConnectionAsync(string databaseName, bool retry = true)
        {
            // Picks the connection string and counts attempts in the same way as the synchronous
            // overload, but opens with OpenAsync; ConfigureAwait(false) lets the method resume on
            // a thread-pool thread instead of the caller's context.
            string connectionStringToUse = string.IsNullOrWhiteSpace(databaseName) ? this.connectionString : this.BuildConnectionString(databaseName);
            int maxRetryCnt = 3;
            int retryCnt = 0;
            if (!retry)
            {
                maxRetryCnt = 0;
            }

            SqlConnection conn = null;
            while (retryCnt <= maxRetryCnt && conn == null)
            {
                retryCnt++;
                try
                {
                    conn = new SqlConnection(connectionStringToUse);
                    if (conn.State != ConnectionState.Open)
                    {
                        await conn.OpenAsync().ConfigureAwait(false);
                    }
                }
                catch (Exception ex)
                {
                    conn = null;
                    if (!GlobalData.MainWindowViewModel.IsInFirstTimeSetupMode)
                    {
                        LogException(LogManager, ex);
                    }

                    Thread.Sleep(2000);
                }
            }

            return conn;
        }

        /// <inheritdoc/>
        public override DbCommand GetDbCommand(string sql, DbConnection conn)
        {
            // The 300-second command timeout is ten times ADO.NET's default of 30 seconds, which
            // leaves room for long statements.
            return new SqlCommand(sql, (SqlConnection)conn)
            {
                CommandTimeout = 300
            };
        }

        /// <inheritdoc/>
        public override DbDataAdapter GetDbDataAdapter(DbCommand cmd)
        {
            // The cast requires a SqlCommand, such as GetDbCommand returns; a command from another
            // provider raises InvalidCastException.
            return new SqlDataAdapter((SqlCommand)cmd);
        }

        /// <inheritdoc/>
        public override DbCommandBuilder GetCommandBuilder(DbDataAdapter adapter)
        {
            // The SqlCommandBuilder attaches itself to the adapter, which then gets generated
            // insert, update and delete commands.
            return new SqlCommandBuilder((SqlDataAdapter)adapter);
        }

        /// <inheritdoc/>
        public override void SetRowUpdatedEventHandler(DbDataAdapter adapter, Action<object, RowUpdatedEventArgs> OnRowUpdated)
        {
            (adapter as SqlDataAdapter).RowUpdated += new SqlRowUpdatedEventHandler(OnRowUpdated);
        }

        /// <inheritdoc/>
        public override void RemoveRowUpdatedEventHandler(DbDataAdapter adapter, Action<object, RowUpdatedEventArgs> OnRowUpdated)
        {
            (adapter as SqlDataAdapter).RowUpdated -= new SqlRowUpdatedEventHandler(OnRowUpdated);
        }

        /// <inheritdoc/>
        public override DbParameter[] GetDbParameters(int numParameters)
        {
            // Parameters are named @p1 to @pN to match positional placeholders, and each starts as
            // DBNull so an unset parameter sends SQL NULL. For numParameters 3 the names are @p1,
            // @p2 and @p3; 0 gives an empty array, and a negative count throws when the array is
            // created.
            SqlParameter[] parameters = new SqlParameter[numParameters];
            for (int i = 0; i < numParameters; i++)
            {
                parameters[i] = new SqlParameter
                {
                    ParameterName = "@p" + (i + 1),
                    IsNullable = true,
                    Value = DBNull.Value
                };
            }

            return parameters;
        }

        /// <inheritdoc/>
        public override void DropTable(string tableName)
        {
            // An error whose message contains "does not exist" is ignored, so dropping a missing
            // table does nothing; any other error is rethrown.
            string dropTableSql = "DROP TABLE " + tableName;
            try
            {
                this.ExecuteSQL(dropTableSql, null, true, null, -1, null);
            }
            catch (Exception ex)
            {
                if (!ex.Message.Contains("does not exist"))
                {
                    throw;
                }
            }
        }

        /// <inheritdoc/>
        public override long GetIdentityValue()
        {
            // @@IDENTITY is the last identity value generated in the current session, in any
            // scope; the first cell of the inherited ExecuteSelectSQL result is converted to long.
            string sql = "SELECT @@IDENTITY";
            return Convert.ToInt64(base.ExecuteSelectSQL(sql, null).Rows[0][0]);
        }

        /// <inheritdoc/>
        public override void BackupDatabase(string backupFileFullPath, out string errorMessage, out string actualBackupFileFullPath)
        {
            // Both outputs start empty. A failure sets errorMessage to the exception's message and
            // throws nothing; actualBackupFileFullPath keeps the path that was tried if the
            // failure came after it was set.
            errorMessage = string.Empty;
            actualBackupFileFullPath = string.Empty;
            try
            {
                //// You can only use the Backup Database Command if the database server is running on the .NET MAchine where you plan to backup the database.
                if (string.IsNullOrWhiteSpace(backupFileFullPath))
                {
                    // With no path given, the folder comes from the DatabaseBackupsFolderPath
                    // setting, with a fixed folder as the fallback, and is created on this machine
                    // if it is missing.
                    string backupFileDefaultFolder = this.GetSettingValue(SettingNameEnum.DatabaseBackupsFolderPath, null);
                    if (string.IsNullOrWhiteSpace(backupFileDefaultFolder))
                    {
                        backupFileDefaultFolder = @"C:\WonderLister\DbBackups\";
                    }

                    if (!Directory.Exists(backupFileDefaultFolder))
                    {
                        Directory.CreateDirectory(backupFileDefaultFolder);
                    }

                    // The file name is the customer email address, "_backup_", the local time as
                    // year_month_day_hour_minute_second, then .bak, so each call at least one
                    // second apart gets its own file.
                    string backupFileName = GlobalData.MainWindowViewModel.CustomerEmailAddress + "_backup_" + string.Format("{0:yyyy_MM_dd_HH_mm_ss}", DateTime.Now) + ".bak";
                    backupFileFullPath = Path.Combine(backupFileDefaultFolder, backupFileName);
                }

                // The trimmed path is the one written into the statement and reported back to the
                // caller.
                actualBackupFileFullPath = backupFileFullPath.Trim();

                // You need to make sure that the SQL Server service account Windows User Account has the right to write to your target directory.
                string backupStatement = "BACKUP DATABASE [" + EscapeSqlIdentifier(this.databaseName) + "] TO DISK='" + EscapeSqlLiteral(actualBackupFileFullPath) + "' WITH FORMAT";

                // WITH FORMAT writes a new media header, so any backup sets already in the target
                // file are overwritten, not appended to.
                this.ExecuteSQL(backupStatement, null, true, null, 0, null);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
        }

        /// <inheritdoc/>
        public override bool RestoreDatabase(string backupFileName, IProgressMessageHandler owner = null)
        {
            // Restores databaseName from a backup file. The steps are: force single-user mode,
            // find the newest backup set in the file, give each file in that set a physical path,
            // run RESTORE ... WITH REPLACE from master while a background thread reports progress,
            // and finally switch back to multi-user mode. Returns true only when the restore
            // succeeds; any error is caught, reported through owner and gives false.
            if (owner != null)
            {
                owner.ShowProgressMessage(new InfoMessageType("Preparing to restoring database. Please stand by..."));
                Common.UtilsType.DoEvents(false);
            }

            // dbName is escaped for use inside quotes, dbName2 is the bracketed identifier, and
            // dbName3 is Master, so none of these statements run while connected to the database
            // being replaced.
            string dbName = EscapeSqlLiteral(this.databaseName);
            string dbName2 = "[" + EscapeSqlIdentifier(this.databaseName) + "]";
            string dbName3 = Master;
            Exception exceptionWhenRestoring = null;

            try
            {
                try
                {
                    // Put the db in single user mode to close any connections - it could throw error if already in single user mode
                    if (owner != null)
                    {
                        owner.ShowProgressMessage(new InfoMessageType("Putting database in Single User mode. Please stand by..."));
                        Common.UtilsType.DoEvents(false);
                    }

                    // ROLLBACK IMMEDIATE rolls back and disconnects the other sessions so the
                    // restore can get exclusive access.
                    string sql = "ALTER DATABASE " + dbName2 + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE;";
                    this.ExecuteSQL(sql, null, true, null, -1, dbName3);
                }
                catch (Exception)
                {
                }

                if (owner != null)
                {
                    owner.ShowProgressMessage(new InfoMessageType("Restoring headers from backup file. Please stand by..."));
                    Common.UtilsType.DoEvents(false);
                }

                // 1. Obtaining the position of the database backup that you want to restore
                string sql1 = "RESTORE HEADERONLY FROM DISK = '" + EscapeSqlLiteral(backupFileName) + "'";
                DataTable results;
                results = this.ExecuteSelectSQL(sql1, null, true, dbName3);
                // RESTORE HEADERONLY returns one row per backup set, and the highest Position is
                // kept; for a file holding sets 1, 2 and 3, set 3 is restored. With no rows the
                // value stays 1.
                int maxPos = 1;
                foreach (DataRow row in results.Rows)
                {
                    int pos = Convert.ToInt32(row["Position"]);
                    if (pos > maxPos)
                    {
                        maxPos = pos;
                    }
                }

                if (owner != null)
                {
                    owner.ShowProgressMessage(new InfoMessageType("Retrieving file list from backup file. Please stand by..."));
                    Common.UtilsType.DoEvents(false);
                }

                // 2. Obtaining the logical and physical file names from the backup
                sql1 = "RESTORE FILELISTONLY FROM DISK = '" + EscapeSqlLiteral(backupFileName) + "' WITH FILE = " + maxPos;
                // FILELISTONLY for that set lists each database file; they are keyed by UniqueId,
                // and a repeated UniqueId would make Dictionary.Add throw.
                results = this.ExecuteSelectSQL(sql1, null, true, dbName3);
                Dictionary<string, DataRow> dataToRestore = new Dictionary<string, DataRow>();
                foreach (DataRow row in results.Rows)
                {
                    dataToRestore.Add(Convert.ToString(row["UniqueId"]), row);
                }

                string sql2 = string.Empty;
                // WITH REPLACE lets the restore overwrite an existing database; MOVE clauses for
                // every file are appended after it.
                string sql3 = "RESTORE DATABASE " + dbName2 + " FROM DISK='" + EscapeSqlLiteral(backupFileName) + "' WITH REPLACE, ";
                // fileIndex tells the first MOVE, written without a leading comma, apart from the
                // later ones.
                int fileIndex = 0;
                string dataDirectory = string.Empty;

                if (owner != null)
                {
                    owner.ShowProgressMessage(new InfoMessageType("Determining physical file names to restore from backup file. Please stand by..."));
                    Common.UtilsType.DoEvents(false);
                }

                foreach (string uniqueId in dataToRestore.Keys)
                {
                    DataRow dr = dataToRestore[uniqueId];
                    string logicalName = Convert.ToString(dr["LogicalName"]);
                    string backupType = Convert.ToString(dr["Type"]);
                    // First choice: a file of the target database already on the server with the
                    // same file GUID keeps its current physical path.
                    sql2 = "SELECT NAME, PHYSICAL_NAME FROM sys.master_files where database_id = db_id('" + dbName + "') and file_guid = '" + EscapeSqlLiteral(uniqueId) + "'";
                    results = this.ExecuteSelectSQL(sql2, null, true, dbName3);
                    if (results.Rows.Count > 0)
                    {
                        if (fileIndex == 0)
                        {
                            sql3 += "MOVE ";
                        }
                        else
                        {
                            sql3 += ", MOVE ";
                        }

                        sql3 = sql3 + "'" + EscapeSqlLiteral(logicalName) + "' TO '" + EscapeSqlLiteral(results.Rows[0]["PHYSICAL_NAME"]?.ToString()) + "'";
                    }
                    else
                    {
                        // data source doesn't exist, so define the destination
                        string type_desc = string.Empty;
                        // Otherwise the Type code from FILELISTONLY is mapped to sys.master_files
                        // type_desc: D to ROWS, L to LOG and F to FULLTEXT. Any other code leaves
                        // it empty, so the lookup by type finds no rows.
                        if (backupType == "D")
                        {
                            type_desc = "ROWS";
                        }
                        else if (backupType == "L")
                        {
                            type_desc = "LOG";
                        }
                        else if (backupType == "F")
                        {
                            type_desc = "FULLTEXT";
                        }

                        // dataDirectory is worked out once per restore: the folder of the target
                        // database's ROWS file, or of master's when the target does not exist yet.
                        if (string.IsNullOrEmpty(dataDirectory))
                        {
                            // get the directory of the existing rows/log file and then use that default
                            // folder
                            sql2 = "SELECT NAME, PHYSICAL_NAME FROM sys.master_files where database_id = db_id('" + dbName + "') and type_desc = 'ROWS'";
                            results = this.ExecuteSelectSQL(sql2, null, true, dbName3);
                            // A database that does not exist yet has no files: the folder of
                            // Master's ROWS file is taken instead.
                            if (results.Rows.Count == 0)
                            {
                                sql2 = "SELECT NAME, PHYSICAL_NAME FROM sys.master_files where database_id = db_id('master') and type_desc = 'ROWS'";
                                results = this.ExecuteSelectSQL(sql2, null, true, dbName3);
                            }
                            dataDirectory = Path.GetDirectoryName(Convert.ToString(results.Rows[0]["PHYSICAL_NAME"]));
                        }

                        // Second choice: the first existing file of the same type in the target
                        // database supplies the path, so, for example, the backup's log file is
                        // moved onto the current log file's location.
                        sql2 = "SELECT NAME, PHYSICAL_NAME FROM sys.master_files where database_id = db_id('" + dbName + "') and type_desc = '" + type_desc + "'";
                        results = this.ExecuteSelectSQL(sql2, null, true, dbName3);
                        if (results.Rows.Count > 0)
                        {
                            if (fileIndex == 0)
                            {
                                sql3 += "MOVE ";
                            }
                            else
                            {
                                sql3 += ", MOVE ";
                            }

                            sql3 = sql3 + "'" + EscapeSqlLiteral(logicalName) + "' TO '" + EscapeSqlLiteral(results.Rows[0]["PHYSICAL_NAME"]?.ToString()) + "'";
                            if (string.IsNullOrEmpty(dataDirectory))
                            {
                                dataDirectory = Path.GetDirectoryName(Convert.ToString(results.Rows[0]["PHYSICAL_NAME"]));
                            }
                        }
                        else
                        {
                            // Last choice: the file is placed in dataDirectory under its logical
                            // name with no extension, so logical name Sales_Data in folder F
                            // becomes F\Sales_Data.
                            if (fileIndex == 0)
                            {
                                sql3 += "MOVE ";
                            }
                            else
                            {
                                sql3 += ", MOVE ";
                            }

                            sql3 = sql3 + "'" + EscapeSqlLiteral(logicalName) + "' TO '" + EscapeSqlLiteral(Path.Combine(dataDirectory, logicalName)) + "'";
                        }
                    }

                    // Every branch appends one MOVE, and the index advances for each file, so each
                    // file in the set gets exactly one MOVE clause.
                    fileIndex++;
                }

                // 3. Actual SQL restore method
                SQLStatementType sqlState = new SQLStatementType(sql3)
                {
                    Owner = owner
                };
                // GetProgress runs on its own STA thread, started before the restore; it waits
                // while SessionId is -1 and then watches that session.
                Thread workerThread = new Thread(this.GetProgress);
                workerThread.SetApartmentState(ApartmentState.STA);
                workerThread.Start(sqlState);

                if (owner != null)
                {
                    owner.ShowProgressMessage(new InfoMessageType("Restoring database. Please stand by..."));
                    Common.UtilsType.DoEvents(false);
                }

                using (DbConnection conn = this.GetConnection(dbName3))
                {
                    // Setting SessionId releases the waiting progress thread, which starts polling
                    // sys.dm_exec_requests for this session id.
                    sqlState.SessionId = this.GetSessionId(conn);
                    this.ExecuteSQL(sqlState.Sql, null, true, null, 0, dbName3);
                }

                // successfully restored
                return true;
            }
            catch (Exception ex)
            {
                // The exception is kept, not rethrown, so the finally block can report it and the
                // method goes on to return false.
                exceptionWhenRestoring = ex;
            }
            finally
            {
                if (owner != null)
                {
                    owner.ShowProgressMessage(new InfoMessageType("Setting database in Multi User mode. Please stand by..."));
                    Common.UtilsType.DoEvents(false);
                }

                // Multi-user mode is set on master after both success and failure, undoing the
                // earlier SINGLE_USER change.
                string sql = "ALTER DATABASE " + dbName2 + " SET MULTI_USER;";
                this.ExecuteSQL(sql, null, true, null, 0, dbName3);

                if (owner != null)
                {
                    if (exceptionWhenRestoring == null)
                    {
                        owner.ShowProgressMessage(new InfoMessageType("Database restore completed successfully."));
                    }
                    else
                    {
                        // The failure text shown to the owner is the caught exception's message.
                        owner.ShowProgressMessage(new ErrorMessageType("Database restore failed, Error message: " + exceptionWhenRestoring.Message));
                    }

                    Common.UtilsType.DoEvents(false);
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the session id.
        /// </summary>
        /// <param name="conn">The conn.</param>
        /// <returns></returns>
        private long GetSessionId(DbConnection conn)
        {
            // Reads @@SPID, the session id of conn; -1 is returned only when no row comes back.
            // The command timeout of 0 means no limit, and the reader is loaded into a DataTable
            // and closed before the value is read.
            long result = -1;
            string sql = "SELECT @@SPID";
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandTimeout = 0;
            cmd.CommandText = sql;
            cmd.CommandType = CommandType.Text;

            DbDataReader rdr = cmd.ExecuteReader();

            DataTable dt = new DataTable();

            dt.BeginLoadData();
            dt.Load(rdr);
            dt.EndLoadData();
            rdr.Close();
            if (dt != null && dt.Rows.Count > 0)
            {
                result = Convert.ToInt64(dt.Rows[0].ItemArray[0]);
            }

            return result;
        }

        /// <summary>
        /// Gets the progress.
        /// </summary>
        /// <param name="objSqlStatementToReportProgressOn">The object SQL statement to report progress on.</param>
        private void GetProgress(object objSqlStatementToReportProgressOn)
        {
            // Runs on the worker thread started by RestoreDatabase, with the shared
            // SQLStatementType as its only link to that method.
            SQLStatementType tmpPar = (SQLStatementType)objSqlStatementToReportProgressOn;

            // Checks once a second until RestoreDatabase sets the session id.
            while (tmpPar.SessionId == -1)
            {
                Common.UtilsType.DoEvents(false);
                Thread.Sleep(1000);
            }

            // sys.dm_exec_requests has a row for the session only while a request is running in
            // it, and PERCENT_COMPLETE gives that request's progress.
            string progressSql = "SELECT * FROM sys.dm_exec_requests WHERE session_id = " + tmpPar.SessionId;
            string progressMessage = "Restoring database. {0}% completed: ";

            while (true)
            {
                Common.UtilsType.DoEvents(false);
                Thread.Sleep(1000);

                DataTable results = this.ExecuteSelectSQL(progressSql, null, true, Master);
                if (results == null || results.Rows.Count == 0)
                {
                    // No row means the session has no running request, as after the restore ends
                    // or fails, so polling stops.
                    return;
                }

                tmpPar.PercentCompleted = Convert.ToDouble(results.Rows[0]["PERCENT_COMPLETE"]);
                if (tmpPar.PercentCompleted >= 100.0)
                {
                    // At 100 percent the loop ends without sending a final message; the completion
                    // message comes from RestoreDatabase.
                    break;
                }

                if (tmpPar.Owner != null)
                {
                    // The percentage is rounded to a whole number for display, so 42.7 is shown as
                    // 43.
                    tmpPar.Owner.ShowProgressMessage(new InfoMessageType(string.Format(progressMessage, Convert.ToInt64(tmpPar.PercentCompleted))));
                }
            }
        }

        /// <summary>
        /// Does the at least one seller account exist.
        /// </summary>
        /// <returns></returns>
        public bool DoesAtLeastOneSellerAccountExist()
        {
            int count = 0;
            // The table name is the text of the enum member, and any positive row count means at
            // least one account exists.
            string sql = $"SELECT COUNT(*) FROM {TableNamesEnum.eBaySellerAccounts.ToString()}";
            using (DbConnection conn = this.GetConnection())
            {
                DbCommand cmd = this.GetDbCommand(sql, conn);
                cmd.CommandType = CommandType.Text;
                count = Convert.ToInt32(cmd.ExecuteScalar());
            }

            return count > 0;
        }

        /// <inheritdoc/>
        public override void DropAllConstraintsOfColumn(TableNamesEnum tableNamesEnum, string columnName)
        {
            // Only default constraints are looked up, not check or foreign-key ones. The column's
            // default is found through sys.columns.default_object_id, and a column has at most one
            // default, so at most one name comes back.
            string sql = "SELECT Name FROM sys.default_constraints WHERE parent_object_id = OBJECT_ID('" + tableNamesEnum.ToString() + "') AND object_id = (SELECT default_object_id from sys.columns WHERE name = '" + EscapeSqlLiteral(columnName) + "' AND object_id = OBJECT_ID('" + tableNamesEnum.ToString() + "'))";
            DataTable tableConstraints = base.ExecuteSelectSQL(sql, null);
            if (tableConstraints == null)
            {
                return;
            }

            foreach (DataRow row in tableConstraints.Rows)
            {
                // Each constraint name found is dropped with ALTER TABLE ... DROP CONSTRAINT, run
                // through the same inherited ExecuteSelectSQL.
                sql = "ALTER TABLE " + tableNamesEnum.ToString() + " DROP CONSTRAINT " + row["Name"]?.ToString();
                base.ExecuteSelectSQL(sql, null);
            }
        }

        /// <summary>
        /// Gets the database connection string.
        /// </summary>
        /// <returns></returns>
        public override string GetConnectionString()
        {
            // Returns the stored string as it is, including the password for SQL Server logins,
            // unlike the masked copy SwitchDatabase logs.
            return this.connectionString;
        }

        /// <summary>
        /// Gets the server property value.
        /// </summary>
        /// <param name="propertyName">Name of the property http://msdn.microsoft.com/en-us/library/ms174396(v=sql.110).aspx.</param>
        /// <returns>Property value or null</returns>
        public override string GetServerProperty(string propertyName)
        {
            // The property name is written into the query as an escaped literal. Null is returned
            // only when no row comes back; a NULL from SERVERPROPERTY becomes an empty string
            // through Convert.ToString.
            var sql = $"SELECT SERVERPROPERTY('{EscapeSqlLiteral(propertyName)}')";
            var results = this.ExecuteSelectSQL(sql);
            if (results == null || results.Rows.Count == 0)
            {
                return null;
            }

            return Convert.ToString(results.Rows[0][0]);
        }

        /// <summary>
        /// Determines whether [is server running].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is server running]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsServerRunning()
        {
            // This method is static, so it reads the computer and instance names from
            // MainWindowViewModel rather than from this instance's fields.
            var mcomputer = new ManagedComputer(MainWindowViewModel.ComputerName);
            string serviceName;
            // The default instance runs as service MSSQLSERVER and a named one as MSSQL$ followed
            // by the name, so instance INST maps to MSSQL$INST.
            if (string.IsNullOrWhiteSpace(MainWindowViewModel.InstanceName))
            {
                serviceName = "MSSQLSERVER";
            }
            else
            {
                serviceName = $"MSSQL${MainWindowViewModel.InstanceName}";
            }

            return mcomputer.Services[serviceName].ServiceState == ServiceState.Running;
        }

        /// <summary>
        /// Escapes a name for use inside square brackets.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        private static string EscapeSqlIdentifier(string name)
        {
            // Doubling ] keeps a name inside brackets from ending the identifier early: a]b
            // becomes a]]b and is written [a]]b]. Null stays null.
            return name?.Replace("]", "]]");
        }

        /// <summary>
        /// Escapes a value for use inside a single-quoted string literal.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubling single quotes keeps the value inside one string literal: it's becomes
            // it''s. Null stays null.
            return value?.Replace("'", "''");
        }
    }
}
