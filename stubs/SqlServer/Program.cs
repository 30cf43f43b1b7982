/*
 * SQL Server stand-in. No SQL Server can run here, so this console program listens on a loopback
 * port and speaks as much of the TDS protocol (7.2 and later) as System.Data.SqlClient needs:
 * PRELOGIN without encryption, LOGIN7 with any user and password, SQL batches, and RPC requests
 * (sp_executesql with the statement text and its parameters, or a procedure called by name).
 * It runs no SQL. For each statement it receives it appends ONE line to the output file: the SQL
 * text, then a tab and @name=value for each parameter (NULL for a null value; tab, CR, LF and
 * backslash written as \t, \r, \n and \\). Each statement is answered as one row affected.
 *
 * Usage: mono SqlServerStandIn.exe <port> <output file>
 * Port 0 takes a free port. The first line written to standard output is
 * "Listening on 127.0.0.1:<port>".
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: SqlServerStandIn <port> <output file>");
                return 2;
            }
            StatementLog log = new StatementLog(Path.GetFullPath(args[1]));
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("Listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            Console.Out.Flush();
            int spid = 51;
            while (true)
            {
                TdsSession session = new TdsSession(listener.AcceptTcpClient(), log, spid++);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>The output file: one line per statement, written before the statement is answered.</summary>
    public class StatementLog
    {
        private readonly string path;
        private readonly object gate = new object();

        public StatementLog(string path)
        {
            this.path = path;
        }

        public void Append(string line)
        {
            lock (gate)
            {
                File.AppendAllText(path, line + "\n");
            }
        }
    }
}
