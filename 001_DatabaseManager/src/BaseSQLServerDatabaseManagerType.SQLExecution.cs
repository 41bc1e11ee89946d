/*
 * Runs SQL against the database through connections, commands and adapters that the class
 * supplies, and turns the results into DataTables, counts, affected-row counts or typed objects.
 * The execute methods build a message with the SQL text and serialized parameters and hold any
 * exception instead of letting it escape the try. In finally they save that message when logging
 * is on or a failure occurred, and then rethrow the held exception. SaveChanges writes DataTable
 * edits back through an adapter and command builder. When an identity column is named, it
 * registers the table in a shared, locked map that OnRowUpdated reads to copy each new identity
 * value into its inserted row. The other members map rows to objects by reflection, manage a
 * temporary IsDeleted marker column, and assemble a sale report from a transaction row plus
 * several lookups.
 */
using Common;
using Common.DataObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Common;
using System.Data;
using System.Reflection;
using DataObject;
using System.Threading.Tasks;
using EtsyAPIManager;
using System.Security.Cryptography;
using System.Security;
using static System.IO.File;
using System.Dynamic;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace DatabaseManager
{
    /// <summary>
    /// Class designed to act as database and Algorithm agnostic manager for handling get operations, save 
    /// operations, exception management and logging etc.
    /// </summary>
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Public entry point that always logs and uses the default catalog: it passes logSQL true
        /// and a null initialCatalog to the protected overload.
        /// </summary>
        public DataTable ExecuteSelectSQL(string sql, DbParameter[] parameters = null)
        {
            return ExecuteSelectSQL(sql, parameters, true, null);
        }

        /// <summary>
        /// Executes the select SQL.
        /// </summary>
        /// <param name="sql">The SQL.</param>
        /// <param name="parameters">The parameters.</param>
        protected DataTable ExecuteSelectSQL(string sql, DbParameter[] parameters = null, bool logSQL = true, string initialCatalog = null)
        {
            // The start time feeds both the record-count message and the performance log entry, so
            // elapsed time includes getting and opening the connection.
            DateTime startTime = DateTime.UtcNow;
            DataSet ds = new DataSet();

            // The message starts as INFO with the SQL and serialized parameters. The finally block
            // turns it into an EXCEPTION record if anything fails, so it has to be built before
            // the try.
            MessageDOType message = new MessageDOType();
            message.MessageType = MessageType.INFO;
            message.MessageText = "SQL: "+sql;
            message.MessageSource = MessageSource.API;
            message.InputData = SerializeDbParameters(parameters);

            // Holds the caught failure so the finally block can log it before rethrowing. Null
            // here means the query succeeded.
            Exception ex = null;
            
            try
            {
                using (DbConnection conn = GetConnection(initialCatalog))
                {
                    
                    // A null connection returns null. The finally block still runs and, with
                    // logging on, saves the INFO message without a record count, but the
                    // performance entry below is skipped.
                    if(conn==null)
                    {
                        return null;
                    }
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                     using (DbCommand cmd = GetDbCommand(sql, conn))
                     {
                         
                        // The select runs with no transaction, whatever GetDbCommand set on the
                        // command.
                        cmd.Transaction = null;
                        // Null and zero-length arrays both skip AddRange, so callers may pass
                        // either for SQL without parameters.
                        if (parameters != null)
                        {
                            if(parameters.Length > 0)
                            { 
                                cmd.Parameters.AddRange(parameters);
                            }
                            
                        }
                        using (DbDataAdapter da = this.GetDbDataAdapter(cmd))
                        {
                            // Fill adds one table per result set. Only the first is returned
                            // later, so further result sets from a multi-statement query are
                            // dropped.
                            da.Fill(ds);                             
                        }
                     }
                    
                }
            }
            catch (Exception exception)
            {
                ex = exception;
            }
            finally
            {
                // A message is saved when logging was requested or whenever an exception was
                // caught, so failures are recorded even with logSQL false.
                if (logSQL || ex!=null)
                {
                    try
                    { 
                    if(ex!=null)
                    {
                        // The technical text is the exception message followed by its stack trace
                        // on a new line.
                        message.MessageType = MessageType.EXCEPTION;
                        message.TechMessage = ex.Message;
                        message.TechMessage += Environment.NewLine + ex.StackTrace;
                    }
                    else
                        if(ds.Tables.Count>0 && ds.Tables[0]!=null)
                        message.TechMessage = "Number of recs retrieved = " + ds.Tables[0].Rows.Count.ToString() + " in " + (DateTime.UtcNow.Subtract(startTime).TotalMilliseconds).ToString()+" ms";
                    
                    // The empty catch swallows any failure in SaveMessage, so a logging problem
                    // neither hides the query result nor replaces the original exception.
                    this.SaveMessage(message);
                    }
                    catch (Exception) { }
                    finally
                    { if (ex != null)
                        {
                            // The rethrow sits in the inner finally, so the caught exception
                            // reaches the caller whether or not saving the message worked. On
                            // failure, control never reaches the return below.
                            throw ex;
                        }
                    }
                }
                
                
            }

            // The first table is taken out before the DataSet is disposed and is handed to the
            // caller.
            if (ds.Tables.Count > 0)
            {
                DataTable dtReturn = ds.Tables[0];
                ds.Dispose();
                 // The logged time covers the whole call, including logging. For example, a start
                 // at 10.000 s and an end at 10.250 s logs 250 ms.
                 LogManagerType.LogPerformance(LogManager, string.Format("SQL Query: {0} took {1} ms", sql, (DateTime.UtcNow - startTime).TotalMilliseconds));
                return dtReturn;
            }


             // Reached only when the query produced no result set. The caller then gets null, not
             // an empty table.
             LogManagerType.LogPerformance(LogManager, string.Format("SQL Query: {0} took {1} ms", sql, (DateTime.UtcNow - startTime).TotalMilliseconds));

            return null;
        }

        /// <summary>
        /// Asynchronous form of the select: only getting the connection is awaited, while opening
        /// it and filling the DataSet run synchronously afterwards. Unlike the synchronous version,
        /// it writes no performance entry.
        /// </summary>
        public async Task<DataTable> ExecuteSelectSQLAsync(string sql, DbParameter[] parameters = null, bool logSQL = true, string initialCatalog = null)
        {
            DateTime startTime = DateTime.UtcNow;
            DataSet ds = new DataSet();

            MessageDOType message = new MessageDOType();
            message.MessageType = MessageType.INFO;
            message.MessageText = "SQL: " + sql;
            message.MessageSource = MessageSource.API;
            message.InputData = SerializeDbParameters(parameters);

            Exception ex = null;
            // Declared outside the try so the finally block can release it on every path.
            DbConnection conn = null;
            try
            {
                // ConfigureAwait(false) lets the rest of the method continue without returning to
                // the caller's synchronization context.
                conn = await GetConnectionAsync(initialCatalog).ConfigureAwait(false);
                if (conn == null)
                {
                    // Returning here still runs the finally block, which saves the INFO message
                    // (with no record count) when logging is on.
                    return null;
                }
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                

                using (DbCommand cmd = GetDbCommand(sql, conn))
                {
                    cmd.Transaction = null;
                    if (parameters != null)
                    {
                        if (parameters.Length > 0)
                        {
                            cmd.Parameters.AddRange(parameters);
                        }

                    }
                    // Fill loads every result set into ds. Only the first is returned below.
                    this.GetDbDataAdapter(cmd).Fill(ds);
                }
            }
            catch (Exception exception)
            {
                ex = exception;
            }
            finally
            {
                // The connection is released before the message is saved, on success and on
                // failure alike.
                if (conn != null)
                {
                    conn.Dispose();
                    conn.Close();
                }

                // Same rule as the synchronous select: log when asked, or whenever a failure was
                // caught.
                if (logSQL || ex != null)
                {
                    try
                    {
                        if (ex != null)
                        {
                            message.MessageType = MessageType.EXCEPTION;
                            message.TechMessage = ex.Message;
                            message.TechMessage += Environment.NewLine + ex.StackTrace;
                        }
                        else
                          if (ds.Tables.Count > 0 && ds.Tables[0] != null)
                            message.TechMessage = "Number of recs retrieved = " + ds.Tables[0].Rows.Count.ToString() + " in " + (DateTime.UtcNow.Subtract(startTime).TotalMilliseconds).ToString() + " ms";

                        this.SaveMessage(message);
                    }
                    catch (Exception) { }
                    finally
                    {
                        if (ex != null)
                        {
                            // Rethrown after the logging attempt, so awaiting callers see the
                            // original exception.
                            throw ex;
                        }
                    }
                }
            }

            // With no result set, the task completes with null.
            if (ds.Tables.Count > 0)
            {

                    return ds.Tables[0];

            }
            return null;
        }


        /// <summary>
        /// Runs the synchronous count on a task started with Task.Factory.StartNew, so the caller
        /// is not blocked while the query ties up the task's thread.
        /// </summary>
        public async Task<int> ExecuteCountSQLAsync(string sql, DbParameter[] parameters = null, bool logSQL = true)
        {
            Task<int> task = Task<int>.Factory.StartNew(() =>
            {
                return this.ExecuteCountSQL(sql, parameters, logSQL);
            });
            // Awaiting the task rethrows any exception from ExecuteCountSQL to the caller.
            return await task.ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the first column of the first row of the first result set as an int. The result
        /// is 0 when that cell is missing or cannot be converted, and int.MinValue when no result
        /// set came back. It always uses the default catalog.
        /// </summary>
        public int ExecuteCountSQL(string sql, DbParameter[] parameters = null, bool logSQL = true)
        {
            DateTime startTime = DateTime.UtcNow;
            DataSet ds = new DataSet();
            DbConnection conn = null;

            MessageDOType message = new MessageDOType();
            message.MessageType = MessageType.INFO;
            message.MessageText = "SQL: " + sql;
            message.MessageSource = MessageSource.API;
            message.InputData = SerializeDbParameters(parameters);

            Exception ex = null;
            
            try
            {
                // The connection is not opened here. DbDataAdapter.Fill opens a closed connection
                // for the duration of the fill and closes it again.
                conn = GetConnection();
                    
                    

                using (DbCommand cmd = this.GetDbCommand(sql, conn))
                {
                        if (parameters != null)
                        {
                            if (parameters.Length > 0)
                            {
                                cmd.Parameters.AddRange(parameters);
                            }

                        }
                        this.GetDbDataAdapter(cmd).Fill(ds);
                    }
                    
                
            }
            catch (Exception exception)
            {
                ex = exception;
            }                                
            finally
            {
                // Released in finally, so the connection is given back after both success and
                // failure.
                if (conn != null)
                {
                    conn.Dispose();
                    conn.Close();
                }
                if (logSQL || ex!=null)
                {
                    try
                    { 
                    if(ex!=null)
                    {
                        message.MessageType = MessageType.EXCEPTION;
                        message.TechMessage = ex.Message;
                        message.TechMessage += Environment.NewLine + ex.StackTrace;
                    }
                    else
                        if(ds.Tables.Count>0 && ds.Tables[0]!=null)
                         message.TechMessage = "Number of recs retrieved = " + ds.Tables[0].Rows.Count.ToString() + " in " + (DateTime.UtcNow.Subtract(startTime).TotalMilliseconds).ToString() + " ms";
                            
                     // The logged record count is the number of rows in the result, not the count
                     // value this method returns.
                     this.SaveMessage(message);
                    }
                    catch (Exception) { }
                    finally
                    { if (ex != null)
                        {
                            throw ex;
                        }
                    }
                }
                
                
            }
            
            // For SELECT COUNT(*) returning one row holding 42, the method returns 42. An empty
            // table (Rows[0] throws) or a DBNull cell (Convert throws) falls into the catch and
            // yields 0.
            if (ds.Tables.Count > 0)
            {
                try
                {
                    return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            // int.MinValue tells "no result set" apart from a genuine count of 0.
            return int.MinValue;
        }

        /// <summary>
        /// Executes the SQL.
        /// </summary>
        /// <param name="sql">The SQL.</param>
        /// <param name="parameters">The parameters.</param>
        public int ExecuteSQL(string sql, DbParameter[] parameters = null, bool logSQL = true, string ignoreExceptionContainingString = null,
            int commandTimeout = -1, string initialCatalog = null)
        {
            // Runs a statement that returns no rows and gives back the number of affected rows.
            // The result stays 0 when the connection is null or when an exception is swallowed by
            // ignoreExceptionContainingString, because rowsAffected keeps its first value.
            DateTime startTime = DateTime.UtcNow;
            
            int rowsAffected = 0;
            DbConnection conn = null;

            MessageDOType message = new MessageDOType();
            message.MessageType = MessageType.INFO;
            message.MessageText = "SQL: " + sql;
            message.MessageSource = MessageSource.API;
            message.InputData = SerializeDbParameters(parameters);

            Exception ex = null;

            try
            {
                // With a null connection, nothing runs and no exception is raised, and the method
                // returns 0.
                conn = GetConnection(initialCatalog);
                if(conn!=null)
                { 
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }

                    using (DbCommand cmd = this.GetDbCommand(sql, conn))
                    {
                        // -1 picks the default timeout, the product of
                        // DEFAULT_COMMAND_TIMEOUT_IN_SECS and MAX_WAIT_FOR_PING_IN_MINS; for
                        // example, constants of 30 and 5 would give 150 seconds. Any other value,
                        // including 0, goes straight to CommandTimeout.
                        if (commandTimeout == -1)
                        {
                            cmd.CommandTimeout = DEFAULT_COMMAND_TIMEOUT_IN_SECS * MAX_WAIT_FOR_PING_IN_MINS;
                        }
                        else
                        {
                            cmd.CommandTimeout = commandTimeout;
                        }
                        if (parameters != null)
                        {
                            if (parameters.Length > 0)
                            {
                                cmd.Parameters.AddRange(parameters);
                            }

                        }
                        // ExecuteNonQuery gives the affected row count. For statements the
                        // provider does not count, such as DDL in SQL Server, it is -1, which is
                        // returned unchanged.
                        rowsAffected = cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception exception)
            {
                // An exception is dropped only when the filter is non-blank and occurs in its
                // message; IndexOf here is case- and culture-sensitive. For example, a filter of
                // "already exists" silences a message containing that text. The method then
                // returns 0 and logs only if logSQL is true.
                if(string.IsNullOrWhiteSpace(ignoreExceptionContainingString) || exception.Message.IndexOf(ignoreExceptionContainingString)<0)
                {
                    ex = exception; 
                }
            }
            finally
            {
                // Released in finally, before the message is saved, whatever happened in the try.
                if (conn != null)
                {
                    conn.Dispose();
                    conn.Close();
                }
                if (logSQL || ex != null)
                {
                    try
                    {
                        if (ex != null)
                        {
                            message.MessageType = MessageType.EXCEPTION;
                            message.TechMessage = ex.Message;
                            message.TechMessage += Environment.NewLine + ex.StackTrace;
                        }
                        else
                            message.TechMessage = "Number of recs updated = " + rowsAffected.ToString() + " in " + (DateTime.UtcNow.Subtract(startTime).TotalMilliseconds).ToString() + " ms";

                            // SaveMessage runs on both branches; only the TechMessage assignment
                            // belongs to the else. On success the text reads like "Number of recs
                            // updated = 3 in 12.5 ms".
                            this.SaveMessage(message);
                    }
                    catch (Exception) { }
                    finally
                    {
                        if (ex != null)
                        {
                            // The caught exception reaches the caller once logging has been
                            // attempted.
                            throw ex;
                        }
                    }
                }
            }


            
            return rowsAffected;
        }
       
        /// <summary>
        /// Serializes the parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        private string SerializeDbParameters(DbParameter[] parameters)
        {
            
            // Null and empty arrays give an empty string, which becomes the message's InputData
            // for statements without parameters.
            if (parameters == null || parameters.Length == 0)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            foreach (DbParameter parameter in parameters)
            {
                try
                {
                    // Each parameter becomes "name = value||", with a null value written as empty.
                    // For example, @id=5 and @name=null give "@id = 5||@name = ||". A parameter
                    // whose formatting throws is skipped by the empty catch.
                    sb.Append(parameter.ParameterName + " = " + (parameter.Value!=null? parameter.Value.ToString() : string.Empty) +"||");
                }
                catch (Exception)
                {
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds a T and copies in each public property and field whose name matches a column of
        /// the row's table. Members with no column, or whose value is DBNull, keep their defaults.
        /// </summary>
        public virtual T CreateDO<T>(DataRow dataRow)
        {
            Type objType = typeof(T);
            // The instance is created by full type name from T's own assembly, which needs a
            // public parameterless constructor on T.
            T t = (T)Assembly.GetAssembly(objType).CreateInstance(objType.FullName);

            //fill out the properties
            PropertyInfo[] properties = t.GetType().GetProperties();
            // Each property is handled in its own try, so a failed conversion or assignment leaves
            // only that property unset and the rest are still filled.
            foreach (PropertyInfo p in properties)
            {
                try
                {
                    //If striped column then ignore it
                    if (!dataRow.Table.Columns.Contains(p.Name))
                        continue;
                    // Column lookup by name in a DataColumnCollection is case-insensitive, so a
                    // property named orderId matches a column OrderID.
                    Object val = dataRow[p.Name];
                    if (val == DBNull.Value) continue;

                    //if the one we're filling is writable
                    if (p.CanWrite)
                    {
                        // When the types differ, an enum property is parsed from the value as a
                        // string; for example, a column holding "Pending" sets the matching enum
                        // member. A non-string value becomes null through "as string", Enum.Parse
                        // throws, and the property stays unset. Other mismatches are assigned as
                        // they are, which works only where the value is assignable, such as an
                        // Int32 into an Int32? property.
                        if (p.PropertyType != val.GetType())
                        {
                            Type enumType = p.PropertyType;
                            if (enumType.IsEnum)
                                p.SetValue(t, Enum.Parse(enumType, val as string), null);
                            else
                                p.SetValue(t, val, null);
                        }
                        else
                            p.SetValue(t, val, null);
                    }
                }
                catch (Exception) { }
            }

            //fill out the fields
            FieldInfo[] fields = t.GetType().GetFields();
            // Public fields follow the same rules as properties, without the writability check.
            foreach (FieldInfo f in fields)
            {
                try
                {
                    //If striped column then ignore it
                    if (!dataRow.Table.Columns.Contains(f.Name))
                        continue;
                    Object val = dataRow[f.Name];
                    if (val == DBNull.Value) { continue; }
                    if (f.FieldType != val.GetType())
                    {
                        Type enumType = f.FieldType;
                        if (enumType.IsEnum)
                            f.SetValue(t, Enum.Parse(enumType, val as string));
                        else
                            f.SetValue(t, val);
                    }
                    else
                        f.SetValue(t, val);
                }
                catch (Exception) { }
            }
            return t;
        }

        /// <summary>
        /// Maps the rows in order through CreateDO, giving one object per row. A table with no rows
        /// gives an empty list.
        /// </summary>
        public virtual List<T> CreateDOsAsList<T>(DataTable dataTable)
        {
            //Creating a generic list of type T
            List<T> dt = new List<T>();
            foreach (DataRow myRow in dataTable.Rows)
            {
                dt.Add(CreateDO<T>(myRow));
            }
            return dt;
        }

        /// <summary>
        /// Saves data changes to the underlying data source.
        /// </summary>
        /// <param name="dataTable">The data table.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>bool indicating whether updates were succcessful saved or not.</returns>
        public bool SaveChanges(DataTable dataTable, string tableName, string identityColumnName = "")
        {
            // Without an identity column name, the save takes the batched path, with no identity
            // retrieval and no use of the shared map.
            if (string.IsNullOrWhiteSpace(identityColumnName))
            {
                return this.SaveChangesNoLock(dataTable, tableName, false);
                
            }

            bool retVal = false;
            try
            {
                // The map entry and the whole save run under one lock, so only one
                // identity-retrieving save runs at a time on this instance. OnRowUpdated, called
                // on the same thread during Update, can take the same lock again because Monitor
                // locks are re-entrant.
                lock (_lockMapOfIdentityColumnNameByDataTable)
                {
                    this.mapOfIdentityColumnNameByDataTable.Add(dataTable, identityColumnName);
                    retVal = this.SaveChangesNoLock(dataTable, tableName, true);
                }
            }
            finally
            {
                // The entry is removed in finally, so the map does not keep the table after a
                // failed save. A new lock is needed because the first was released when the try
                // block ended.
                lock (_lockMapOfIdentityColumnNameByDataTable)
                {
                    this.mapOfIdentityColumnNameByDataTable.Remove(dataTable);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Writes the table's added, modified and deleted rows through an adapter whose commands
        /// are generated from SELECT * FROM the table. Returns true only when no row ended with an
        /// error. Any exception yields false; unique-key violations are ignored and others go to
        /// HandleException.
        /// </summary>
        private bool SaveChangesNoLock(DataTable dataTable, string tableName, bool retrieveIdentityValue)
        {
            bool retVal = false;
            DbDataAdapter dbDataAdapter = null;
            
            bool bIsConnectionLocalToMethod = true;
            DbConnection dbConnnection = null;
            DbTransaction dbExecutionTransaction = null;
            
            try
            {
               

                if (bIsConnectionLocalToMethod)
                {

                    dbConnnection = GetConnection();
                }
                
                if (dbConnnection.State != ConnectionState.Open)
                {
                    try
                    {
                        // If opening fails, a fresh connection replaces it and is left closed. The
                        // adapter's Update then opens and closes that connection itself.
                        dbConnnection.Open();

                    }
                    catch (Exception)
                    {
                        // set the connection again.
                        dbConnnection = GetConnection();
                        bIsConnectionLocalToMethod = true;
                    }
                }

                // Only letters, digits, underscores, dots and square brackets may appear, so
                // dbo.[Orders] passes. A null or empty name, or one with spaces, quotes or
                // semicolons, is refused before it is put into SQL, and the ArgumentException goes
                // to the catch below.
                if (!Regex.IsMatch(tableName ?? string.Empty, @"^[\w\.\[\]]+$"))
                {
                    throw new ArgumentException("Invalid table name.", nameof(tableName));
                }

                // The command builder reads the table's schema from this select to generate
                // insert, update and delete commands. Update and delete commands need a primary
                // key or unique column in that schema.
                string selectQuery = string.Format("SELECT * FROM {0}", tableName);
                using (DbCommand selectCommand = dbConnnection.CreateCommand())
                {
                    selectCommand.CommandTimeout = DEFAULT_COMMAND_TIMEOUT_IN_SECS;
                    
                    selectCommand.CommandText = selectQuery;
                    selectCommand.CommandType = CommandType.Text;
                    selectCommand.Transaction = dbExecutionTransaction;

                    dbDataAdapter = GetDbDataAdapter(selectCommand);
                    if(retrieveIdentityValue)
                    { 
                        // The row-updated handler is attached only when identities must be read
                        // back, and the finally block detaches it under the same condition.
                        SetRowUpdatedEventHandler(dbDataAdapter, OnRowUpdated);  
                    }

                    // With ContinueUpdateOnError, a failing row keeps its error on the row instead
                    // of stopping the update, which is why GetErrors is checked afterwards.
                    dbDataAdapter.ContinueUpdateOnError = true;
                    if (retrieveIdentityValue)
                    {
                        // A batch size of 1 sends each row on its own, so OnRowUpdated can read
                        // the identity right after each insert. Other saves use the larger batch
                        // constant.
                        dbDataAdapter.UpdateBatchSize = 1;
                    }
                    else
                    {
                        dbDataAdapter.UpdateBatchSize = BATCH_SIZE_FOR_UPDATES_NOT_NEEDING_IDENTITY_RETRIEVAL;
                    }
                    //Initializing builder class instance, creates an insert command based on your table
                    DbCommandBuilder sqlCommandBuilder = GetCommandBuilder(dbDataAdapter);

                    // The builder created just above is tied to the adapter and supplies the
                    // generated commands while Update runs.
                    dataTable.TableName = tableName;
                    // Update picks insert, update or delete for each row from its RowState.
                    // Unchanged rows are not sent.
                    dbDataAdapter.Update(dataTable);

                    if (bIsConnectionLocalToMethod && dbExecutionTransaction != null)
                    {
                        DbConnection tempVariable = dbExecutionTransaction.Connection;
                    }
                    // Errors are collected before AcceptChanges. AcceptChanges commits every row,
                    // failed ones included, so after a false result those rows are no longer
                    // pending and a second save will not send them again.
                    DataRow[] errors = dataTable.GetErrors();
                    dataTable.AcceptChanges();
                    if (errors == null || errors.Length == 0)
                    {
                        retVal = true;
                    }
                    else
                    {
                        retVal = false;
                    }

                }

            }
            catch (Exception ex)
            {
                // Messages containing this unique-key violation text are dropped silently, and
                // everything else goes to HandleException. In both cases retVal is still false.
                if (!ex.Message.Contains("Violation of UNIQUE KEY constraint"))
                {
                    this.HandleException(ex);
                }
            }
            finally
            {
                if (dbDataAdapter != null)
                {
                    if (retrieveIdentityValue)
                    { 
                        // Detaching the handler stops the adapter from calling OnRowUpdated after
                        // this save.
                        RemoveRowUpdatedEventHandler(dbDataAdapter, OnRowUpdated);  
                    }
                }

                // The connection is released whether the save succeeded, failed or was refused by
                // the name check.
                if (bIsConnectionLocalToMethod)
                {
                    if (dbConnnection != null)
                    {
                        dbConnnection.Dispose();
                        dbConnnection.Close();
                    }
                }
            }
            return retVal;
        }
        private void OnRowUpdated(object sender, RowUpdatedEventArgs e)
        {
            lock (this._lockMapOfIdentityColumnNameByDataTable)
            {
                // Updates, deletes and rows whose status is not Continue (errored or skipped rows)
                // are ignored, as are tables without a non-blank identity column name in the map.
                if (e.StatementType == StatementType.Insert && e.Status == UpdateStatus.Continue
                    && this.mapOfIdentityColumnNameByDataTable.ContainsKey(e.Row.Table)
                    && !string.IsNullOrWhiteSpace(this.mapOfIdentityColumnNameByDataTable[e.Row.Table]))
                {
                    string strSql = "SELECT @@IDENTITY";
                    using (IDbCommand cmd = e.Command.Connection.CreateCommand())
                    {
                        cmd.CommandText = strSql;
                        cmd.CommandType = CommandType.Text;
                        cmd.Transaction = e.Command.Transaction;

                        // The scalar is turned into text and then parsed as Int64. For example, a
                        // numeric 1057 becomes "1057" and then 1057L.
                        string id = Convert.ToString(cmd.ExecuteScalar());

                        // A null or empty result leaves the row's identity column unchanged.
                        if (!string.IsNullOrWhiteSpace(id))
                        {
                            Int64 lngId = Convert.ToInt64(id);
                            // Each assigned identity is also written to the console with its table
                            // and column name.
                            Console.WriteLine("Table name: " + e.Row.Table.TableName + ", ID Column name: " + mapOfIdentityColumnNameByDataTable[e.Row.Table] + ", ID Column Value: " + lngId.ToString());
                            e.Row[mapOfIdentityColumnNameByDataTable[e.Row.Table]] = lngId;
                        }
                        	
                    }
                    
                }

                
            }
        }

        /// <summary>
        /// Saves an exception as an EXCEPTION message. The source is exception.Source when it
        /// parses as a MessageSource name, and API otherwise; the technical text is the stack trace
        /// only.
        /// </summary>
        public void SaveException(Exception exception, DbConnection dbConnection = null, DbTransaction dbTransaction = null)
        {
            MessageDOType message = new MessageDOType();
            message.MessageType = MessageType.EXCEPTION;
            message.MessageText = exception.Message;
            if (string.IsNullOrWhiteSpace(exception.Source))
            {
                message.MessageSource = MessageSource.API;
            }
            else
            {
                MessageSource? msgSource = null;
                try
                {
                    // Enum.Parse throws for text that is not a member, and the empty catch turns
                    // that into the API fallback. It is case-sensitive and also accepts numeric
                    // strings, so "5" becomes (MessageSource)5.
                    msgSource = Enum.Parse(typeof(MessageSource), exception.Source) as MessageSource?;
                }
                catch (Exception) { }
                if (!msgSource.HasValue)
                {
                    message.MessageSource = MessageSource.API;
                }
                else
                {
                    message.MessageSource = msgSource.Value;
                }
            }
            // Only the stack trace goes to TechMessage, so inner exceptions are not recorded.
            message.TechMessage = exception.StackTrace;
            SaveMessage(message);

        }

        /// <summary>
        /// Returns a table with the target's columns and no rows, or null when the select gives no
        /// result. The enum member's name becomes the table name, so a member Orders with a clause
        /// "1=0" gives SELECT * FROM Orders WHERE 1=0.
        /// </summary>
        public DataTable GetEmptyDataTable(TableNamesEnum tableName, string dummyWhereClause)
        {
            string query = @"SELECT * FROM {0} WHERE {1}";

            query = string.Format(query, tableName, dummyWhereClause);

            var resultTable = ExecuteSelectSQL(query, null);
            if (resultTable != null && resultTable.Rows.Count > 0)
            {
                // Any rows the clause did match are cleared outright, not marked deleted, and
                // AcceptChanges leaves the table with no pending changes.
                resultTable.Rows.Clear();
                resultTable.AcceptChanges();
            }
            return resultTable;
        }

        /// <summary>
        /// Adds a boolean IsDeleted column and sets it to true on every existing row. Rows a caller
        /// later sets back to false are kept, while RemoveDeletedColumnFromTable deletes rows still
        /// marked true. Adding fails if the table already has an IsDeleted column.
        /// </summary>
        public static DataColumn AddDeletedColumnToTable(DataTable dataTable)
        {
            DataColumn dcIsDeleted = new DataColumn("IsDeleted");
            dcIsDeleted.DataType = typeof(bool);

            dataTable.Columns.Add(dcIsDeleted);
            foreach (DataRow row in dataTable.Rows)
            {
                row[dcIsDeleted] = true;
            }
            // AcceptChanges makes the new flags count as original values rather than edits. It
            // also commits any changes the table held before this call.
            dataTable.AcceptChanges();
            return dcIsDeleted;
        }
        /// <summary>
        /// Deletes each row whose flag is true, then drops the column. Rows added later hold DBNull
        /// in the flag and are kept.
        /// </summary>
        public static void RemoveDeletedColumnFromTable(DataTable dataTable, DataColumn dcIsDeleted)
        {
            foreach (DataRow row in dataTable.Rows)
            {
                if (row[dcIsDeleted] != System.DBNull.Value && Convert.ToBoolean(row[dcIsDeleted]))
                {
                    // Delete on an Unchanged row marks it Deleted and keeps it in the collection,
                    // so a later save sends a DELETE for it.
                    row.Delete();
                }
            }
            // After the flagged rows are handled, the marker column is taken off again.
            dataTable.Columns.Remove(dcIsDeleted);
        }


        /// <summary>
        /// Builds one sale report item from a transaction row plus lookups of its listing, order,
        /// consignor, shipping address, product and seller account. The order lookup must return a
        /// row and the listing lookup a non-null table, since both are read without checks.
        /// </summary>
        public SaleReportItemDO GetSalesReport(DataRow drTransaction)
        {

            DataTable listingDT = GetListingByeBayItemID(drTransaction["ItemID"] as string);
            DataTable orderDT = GetOrderByID(drTransaction["OrderID"] as string);

            DataObject.SaleReportItemDO saleReportItem = new DataObject.SaleReportItemDO();
            saleReportItem.SellerUserID = orderDT.Rows[0]["SellerUserID"] as string;
            saleReportItem.BuyerUserID = orderDT.Rows[0]["BuyerUserID"] as string;
            saleReportItem.OrderLineItemID = drTransaction["OrderLineItemID"] as string;
            saleReportItem.ItemID = drTransaction["ItemID"] as string;
            saleReportItem.TransactionID = drTransaction["TransactionID"] as string;
            saleReportItem.OrderID = drTransaction["OrderID"] as string;
            saleReportItem.SaleDate = Convert.ToDateTime(drTransaction["CreatedDate"]);
            saleReportItem.ListingSiteID = drTransaction["ListingSiteID"] as string;
            saleReportItem.TransactionCurrency = orderDT.Rows[0]["Currency"] as string;
            saleReportItem.Quantity = Convert.ToInt32(drTransaction["QuantityPurchased"]);
            // The subtotal is unit price times quantity; for example, 12.50 × 3 gives 37.50.
            saleReportItem.OrderSubTotal = Convert.ToDouble(drTransaction["TransactionPrice"]) * Convert.ToInt32(drTransaction["QuantityPurchased"]);
            saleReportItem.ItemCost = Convert.ToDouble(drTransaction["ItemCost"]);
            // Each Original value starts equal to its loaded counterpart: item cost here, handling
            // and shipping cost below, and the consignor ID and paid flag in the consignor branch.
            saleReportItem.OriginalItemCost = saleReportItem.ItemCost;
            // These cost and fee columns are converted without DBNull checks, so a null in any of
            // them throws InvalidCastException.
            saleReportItem.CMP_ShippingServiceCost = Convert.ToDouble(drTransaction["CMP_ShippingServiceCost"]);
            saleReportItem.CMP_SalesTaxAmount = Convert.ToDouble(drTransaction["CMP_SalesTaxAmount"]);
            saleReportItem.CMP_AdjustmentAmount = Convert.ToDouble(drTransaction["CMP_AdjustmentAmount"]);

            saleReportItem.CMP_TotaleBayFees = Convert.ToDouble(drTransaction["CMP_TotaleBayFees"]);
            saleReportItem.CMP_PayPalFees = Convert.ToDouble(drTransaction["CMP_PayPalFees"]);
            saleReportItem.CMP_FinalValueFee = Convert.ToDouble(drTransaction["CMP_FinalValueFee"]);
            saleReportItem.CMP_HandlingCostToSeller = Convert.ToDouble(drTransaction["CMP_HandlingCostToSeller"]);
            saleReportItem.Original_CMP_HandlingCostToSeller = saleReportItem.CMP_HandlingCostToSeller;
            saleReportItem.CMP_ShippingCostToSeller = Convert.ToDouble(drTransaction["CMP_ShippingCostToSeller"]);
            saleReportItem.Original_CMP_ShippingCostToSeller = saleReportItem.CMP_ShippingCostToSeller;

            // A non-null ConsignorID marks a consignor sale even when no consignor row is found.
            // The consignor ID and name are set only when that lookup returns a row.
            if (drTransaction["ConsignorID"] != System.DBNull.Value)
            {
                saleReportItem.IsConsignorSale = true;
                long lConsignorID = Convert.ToInt64(drTransaction["ConsignorID"]);

                DataTable consignorDT = GetConsignorByID(lConsignorID);
                if (consignorDT != null && consignorDT.Rows.Count > 0)
                {
                    saleReportItem.ConsignorID = lConsignorID;
                    saleReportItem.OriginalConsignorID = lConsignorID;

                    saleReportItem.ConsignorName = consignorDT.Rows[0]["ConsignorName"] as string;
                }

                if (drTransaction["ConsignorPolicyID"] != System.DBNull.Value)
                {
                    // Commission is worked out into the item only when a policy ID is present.
                    CalculateConsignorCommission(Convert.ToInt64(drTransaction["ConsignorPolicyID"]), saleReportItem);
                }

                if (drTransaction["IsConsignorPaid"] != DBNull.Value)
                {
                    saleReportItem.IsConsignorPaid = Convert.ToBoolean(drTransaction["IsConsignorPaid"]);
                    saleReportItem.OriginalIsConsignorPaid = saleReportItem.IsConsignorPaid;
                }
            }
            else
            {
                saleReportItem.IsConsignorSale = false;
            }


            saleReportItem.CheckoutStatus_Status = orderDT.Rows[0]["CheckoutStatus_Status"] as string;
            // A null shipping address ID leaves this at 0, which skips the address lookup and
            // leaves the name and address fields null.
            Int64 lAddressID = 0;
            if (orderDT.Rows[0]["ShippingAddressID"] != System.DBNull.Value)
            {
                lAddressID = Convert.ToInt64(orderDT.Rows[0]["ShippingAddressID"]);
            }

            if (lAddressID > 0)
            {
                DataTable addressDT = GetAddressByAddressID(lAddressID);
                if (addressDT != null && addressDT.Rows.Count > 0)
                {
                    saleReportItem.Name = addressDT.Rows[0]["Name"] as string;
                    saleReportItem.Street = addressDT.Rows[0]["Street"] as string;
                    saleReportItem.Street1 = addressDT.Rows[0]["Street1"] as string;
                    saleReportItem.Street2 = addressDT.Rows[0]["Street2"] as string;
                    saleReportItem.CityName = addressDT.Rows[0]["CityName"] as string;
                    saleReportItem.StateOrProvince = addressDT.Rows[0]["StateOrProvince"] as string;
                    saleReportItem.CountryName = addressDT.Rows[0]["CountryName"] as string;
                    saleReportItem.PostalCode = addressDT.Rows[0]["PostalCode"] as string;
                    saleReportItem.Phone = addressDT.Rows[0]["Phone"] as string;
                }
            }

            //Reading from the transaction table -- This could be vital as for different orders would be using sent to
            //for different delivery addresses due to eBay "Program for Delivery". In order words seller could decide
            //to ship the items to a convenient seller store as per programme for delivery, 
            //while buyer explicitly specified a shipping to address for an order
            saleReportItem.BuyerEmailAddress = drTransaction["BuyerEmailAddress"] as string;

            // Title and SKU come from the first listing row. Its ProductID must be non-null, or
            // Convert.ToInt64 throws.
            if (listingDT.Rows.Count > 0)
            {
                saleReportItem.ItemTitle = Convert.ToString(listingDT.Rows[0]["Title"]);

                DataTable productDT = GetProductById(Convert.ToInt64(listingDT.Rows[0]["ProductID"]));
                if (productDT != null && productDT.Rows.Count > 0)
                {
                    saleReportItem.SKU = Convert.ToString(productDT.Rows[0]["SKU"]);
                }
            }

            // The seller's email is looked up only for a non-blank seller user ID on the order.
            if (!string.IsNullOrWhiteSpace(orderDT.Rows[0]["SellerUserID"] as string))
            {
                DataTable sellerAccountDT = GetSellerAccountByeBayUserID(orderDT.Rows[0]["SellerUserID"] as string);
                if (sellerAccountDT != null && sellerAccountDT.Rows.Count > 0)
                {
                    saleReportItem.SellerEmailAddress = Convert.ToString(sellerAccountDT.Rows[0]["Email"]);
                }
            }

            // Cleared after every assignment, so the returned item starts as not dirty whatever
            // the setters above did.
            saleReportItem.IsDirty = false;
            return saleReportItem;
        }
    }
}
