/*
 * Starts, stops and maintains the SQL Server instance named by the main window view model's
 * computer and instance names. StartServer and StopServer find the instance's Windows service
 * through SMO WMI and change its state only when needed. They then poll IsServerRunning for up to
 * about fifteen seconds before reporting the result. ShrinkDatabase and ReIndexAllTables send DBCC
 * commands through ExecuteSQL.
 */
using System;
using System.Windows;
using EtsyAPIManager;

namespace DatabaseManager
{
    public partial class SQLServerDatabaseManagerType : BaseSQLServerDatabaseManagerType
    {
        /// <summary>
        /// Returns true only if IsServerRunning reports the server up after the wait. A service
        /// that is already running is not restarted, so the call then only confirms its state.
        /// </summary>
        public static bool StartServer()
        {
            Microsoft.SqlServer.Management.Smo.Wmi.ManagedComputer server = new Microsoft.SqlServer.Management.Smo.Wmi.ManagedComputer(GlobalData.MainWindowViewModel.ComputerName);
            string serviceName;
            // A blank instance name means the default instance, whose service is MSSQLSERVER. A
            // named instance such as SALES maps to MSSQL$SALES. StopServer builds the name the
            // same way.
            if (string.IsNullOrWhiteSpace(GlobalData.MainWindowViewModel.InstanceName))
            {
                serviceName = "MSSQLSERVER";
            }
            else
            {
                serviceName = "MSSQL$" + GlobalData.MainWindowViewModel.InstanceName;
            }
            Microsoft.SqlServer.Management.Smo.Wmi.Service sqlService = server.Services[serviceName] as Microsoft.SqlServer.Management.Smo.Wmi.Service;
            if (sqlService.ServiceState == Microsoft.SqlServer.Management.Smo.Wmi.ServiceState.Stopped)
            {
                sqlService.Start();
            }
            // Polls once a second for at most 15 rounds. A server that never comes up therefore
            // costs roughly 15 seconds, plus the time of each IsServerRunning call, before false
            // is returned.
            int maxIterationsAllowed = 15;
            int iteration = 0;
            while (!IsServerRunning() && iteration < maxIterationsAllowed)
            {
                sqlService.Refresh();
                iteration++;
                System.Threading.Thread.Sleep(1000);
            }
            return IsServerRunning();
        }

        /// <summary>
        /// Mirrors StartServer. It stops the service only when it is Running, waits up to 15
        /// one-second rounds, and returns true once IsServerRunning reports false.
        /// </summary>
        public static bool StopServer()
        {
            Microsoft.SqlServer.Management.Smo.Wmi.ManagedComputer server = new Microsoft.SqlServer.Management.Smo.Wmi.ManagedComputer(GlobalData.MainWindowViewModel.ComputerName);
            string serviceName;
            if (string.IsNullOrWhiteSpace(GlobalData.MainWindowViewModel.InstanceName))
            {
                serviceName = "MSSQLSERVER";
            }
            else
            {
                serviceName = "MSSQL$" + GlobalData.MainWindowViewModel.InstanceName;
            }
            Microsoft.SqlServer.Management.Smo.Wmi.Service sqlService = server.Services[serviceName] as Microsoft.SqlServer.Management.Smo.Wmi.Service;
            if (sqlService.ServiceState == Microsoft.SqlServer.Management.Smo.Wmi.ServiceState.Running)
            {
                sqlService.Stop();
            }

            int maxIterationsAllowed = 15;
            int iteration = 0;
            while (IsServerRunning() && iteration < maxIterationsAllowed)
            {
                sqlService.Refresh();
                iteration++;
                System.Threading.Thread.Sleep(1000);
            }

            return !IsServerRunning();
        }

        public override void ShrinkDatabase(out string errorMessage)
        {
            errorMessage = null;
            try
            {
                // The name is bracket-quoted with any ] doubled, so a]b becomes [a]]b]. The 10
                // asks DBCC SHRINKDATABASE to leave 10 percent free space.
                string sql = "DBCC SHRINKDATABASE ([" + databaseName?.Replace("]", "]]") + "], 10)";
                ExecuteSQL(sql, null, true, null, -1, null);
            }
            catch (Exception ex)
            {
                // Failures come back through errorMessage instead of being thrown. errorMessage
                // stays null on success.
                errorMessage = "An error occurred while shrinking the database. Error: " + ex.Message;
            }
        }

        public override void ReIndexAllTables()
        {
            // Each member name of Common.TableNamesEnum is used as a table name and reindexed in
            // the order Enum.GetNames returns. There is no catch, so the first failing table stops
            // the loop and the exception reaches the caller.
            foreach (string tableName in Enum.GetNames(typeof(Common.TableNamesEnum)))
            {
                string sql = "DBCC DBREINDEX ('" + tableName + "')";
                ExecuteSQL(sql, null, true, null, -1, null);
            }
        }
    }
}
