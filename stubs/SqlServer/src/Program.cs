// Stand-in for SQL Server run as a console program: mono SqlServer.exe PORT FOLDER
using System;
using System.Threading;

namespace SqlServer
{
    internal static class Program
    {
        /// <summary>
        /// Serves 127.0.0.1,PORT (0 picks a free port) with the databases in FOLDER until killed.
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length != 2 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: mono SqlServer.exe PORT FOLDER");
                return 2;
            }

            var server = new SqlServerStandIn(args[1], port);
            server.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + server.Port + ", databases in " + server.Folder);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
