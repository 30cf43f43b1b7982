using System;
using System.Diagnostics;
using System.IO;

namespace Evmeria.Tests
{
    /// <summary>
    /// The SQL Server stand-in (stubs/SqlServer) run as its own process on a free loopback port,
    /// writing the statements it receives to a fresh file; Dispose ends it.
    /// </summary>
    public sealed class SqlServerStandInProcess : IDisposable
    {
        private readonly Process process;

        public SqlServerStandInProcess()
        {
            OutputFile = Path.Combine(TempFolder.Create(), "statements.txt");
            string exe = typeof(SqlServerStandIn.Program).Assembly.Location;
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" 0 \"" + OutputFile + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // The stand-in's first line is "Listening on 127.0.0.1:<port>".
            string line = process.StandardOutput.ReadLine();
            if (line == null)
                throw new InvalidOperationException("The SQL Server stand-in did not start: " + exe);
            ConnectionString = "Data Source=127.0.0.1," + line.Substring(line.LastIndexOf(':') + 1) +
                               ";User ID=a2;Password=a2;Initial Catalog=A2";
        }

        public string OutputFile { get; }
        public string ConnectionString { get; }

        /// <summary>One line per statement received: the SQL text, then a tab and @name=value per parameter.</summary>
        public string[] Statements
        {
            get { return File.Exists(OutputFile) ? File.ReadAllLines(OutputFile) : new string[0]; }
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.Dispose();
        }
    }
}
