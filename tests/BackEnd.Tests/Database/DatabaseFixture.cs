using System;
using System.Data.SqlClient;
using System.IO;
using Common;
using DatabaseManager;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Starts the SQL Server stand-in in a new folder and runs the DB part's start on a new
    /// database, as the desktop program does; the tests of the "Database" collection share it.
    /// </summary>
    public sealed class DatabaseFixture : IDisposable
    {
        public const string DatabaseName = "BackEndTests";

        public SqlServer.SqlServerStandIn Server { get; }

        public string Folder { get; }

        public SQLServerDatabaseManagerType Db { get; }

        public DatabaseFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "backend-db-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Server = new SqlServer.SqlServerStandIn(Folder, 0);
            Server.Start();
            GlobalData.MainWindowViewModel.ComputerName = Server.DataSource;
            GlobalData.MainWindowViewModel.InstanceName = "";
            Db = Start(DatabaseName);
        }

        /// <summary>
        /// The desktop program's start of the DB part, on the stand-in.
        /// </summary>
        public SQLServerDatabaseManagerType Start(string databaseName)
        {
            var logManager = new LogManagerType(new LogConfigType { LogFileName = Path.Combine(Folder, "log.txt") });
            var db = new SQLServerDatabaseManagerType(logManager, Server.DataSource, "", databaseName, false, "sa", "test");
            if (!db.DoesDatabaseExist(databaseName))
            {
                Assert.True(db.CreateDatabase(databaseName, out string error), error);
            }
            db.SwitchDatabase(databaseName);
            db.CreateAllTables();
            db.InsertDefaultViews();
            db.InsertDefaultAdTemplateTags();
            db.InsertDefaultInvoiceTemplates();
            db.InsertDefaultInvoiceTemplateTags();
            db.SetDefaultInvoiceTemplateIfNoneExists();
            db.SaveComputerSession("session-1", true);
            db.PromoteMeAsQueueProcessor("session-1");
            db.InsertSystemTasksInQueue();
            return db;
        }

        public void Dispose()
        {
            SqlConnection.ClearAllPools();
            Server.Stop();
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
