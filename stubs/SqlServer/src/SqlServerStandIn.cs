// Stand-in for SQL Server, which can't be had here: a TDS listener on 127.0.0.1 for the
// framework's own System.Data.SqlClient (SQL logins, any user and password), handing the work
// to SQLite with one database file per database in a folder. Tests and the example start it
// in-process; Program runs it as a console program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServer
{
    /// <summary>
    /// The stand-in server: <c>var server = new SqlServerStandIn(folder, 0); server.Start();</c>,
    /// then connect with <c>Server=127.0.0.1,{server.Port};User ID=sa;Password=x</c>.
    /// </summary>
    public sealed class SqlServerStandIn : IDisposable
    {
        private readonly int requestedPort;
        private readonly List<Session> sessions = new List<Session>();
        private TcpListener listener;
        private Thread acceptThread;
        private int lastSpid = 50;

        /// <summary>
        /// A server keeping its databases as files in folder (created when missing), listening
        /// on port, or on a free port when port is 0.
        /// </summary>
        public SqlServerStandIn(string folder, int port = 0)
        {
            this.Folder = Path.GetFullPath(folder);
            this.requestedPort = port;
        }

        /// <summary>The folder holding one file per database (name.db).</summary>
        public string Folder { get; }

        /// <summary>The port listened on, known once started.</summary>
        public int Port { get; private set; }

        /// <summary>The DataSource for a connection string: "127.0.0.1,port".</summary>
        public string DataSource => "127.0.0.1," + this.Port;

        /// <summary>
        /// Starts listening; connections are served each on its own thread.
        /// </summary>
        public void Start()
        {
            Directory.CreateDirectory(this.Folder);
            this.listener = new TcpListener(IPAddress.Loopback, this.requestedPort);
            this.listener.Start();
            this.Port = ((IPEndPoint)this.listener.LocalEndpoint).Port;
            this.acceptThread = new Thread(this.Accept) { IsBackground = true, Name = "SqlServerStandIn" };
            this.acceptThread.Start();
        }

        /// <summary>
        /// Stops listening and closes every connection.
        /// </summary>
        public void Stop()
        {
            this.listener?.Stop();
            lock (this.sessions)
            {
                foreach (Session session in this.sessions.ToArray())
                {
                    session.Close();
                }
            }
        }

        public void Dispose()
        {
            this.Stop();
        }

        /// <summary>The file of a database: name.db in the folder.</summary>
        internal string DatabaseFile(string name) => Path.Combine(this.Folder, name + ".db");

        /// <summary>
        /// The databases, the system ones first: master, tempdb, model, msdb, then a name per
        /// file in the folder.
        /// </summary>
        internal List<string> DatabaseNames()
        {
            var names = new List<string> { "master", "tempdb", "model", "msdb" };
            var files = new List<string>();
            foreach (string file in Directory.GetFiles(this.Folder, "*.db"))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                if (!names.Contains(name, StringComparer.OrdinalIgnoreCase))
                {
                    files.Add(name);
                }
            }

            files.Sort(StringComparer.OrdinalIgnoreCase);
            names.AddRange(files);
            return names;
        }

        /// <summary>Calls action for each open session that matches.</summary>
        internal void ForEachSession(Func<Session, bool> match, Action<Session> action)
        {
            lock (this.sessions)
            {
                foreach (Session session in this.sessions.ToArray())
                {
                    if (match(session))
                    {
                        action(session);
                    }
                }
            }
        }

        internal void Closed(Session session)
        {
            lock (this.sessions)
            {
                this.sessions.Remove(session);
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = this.listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                var session = new Session(this, client, Interlocked.Increment(ref this.lastSpid));
                lock (this.sessions)
                {
                    this.sessions.Add(session);
                }

                new Thread(session.Run) { IsBackground = true, Name = "SqlServerStandIn session " + session.Spid }.Start();
            }
        }
    }
}
