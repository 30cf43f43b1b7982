/*
 * Stand-in for the report host that hands a report's output file to its preprocessor plug-in.
 * As the host does, it creates the plug-in by its class name and calls
 * IReportEventPreprocessor.ProcessFile; it does nothing else.
 * Usage: mono ReportHost.exe <inputFile> <outputFile> <reportGuid>
 */
using System;
using SQLSuiteEventLib;

namespace ReportHost
{
    public static class Program
    {
        /// <summary>The plug-in class the host is set up to call.</summary>
        private const string PreprocessorClass =
            "Evmeria.Framework.Encryption.A2Preprocessor.rePPapfEncryption, Evmeria.Framework.Encryption.A2Preprocessor";

        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: ReportHost.exe <inputFile> <outputFile> <reportGuid>");
                return 2;
            }

            IReportEventPreprocessor preprocessor =
                (IReportEventPreprocessor)Activator.CreateInstance(Type.GetType(PreprocessorClass, true));
            preprocessor.ProcessFile(args[0], args[1], args[2]);
            return 0;
        }
    }
}
