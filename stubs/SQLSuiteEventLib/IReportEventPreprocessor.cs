/*
 * Stand-in for the report host's type library SQLSuiteEventLib: the interface a report
 * preprocessor plug-in implements, with the one method the host calls on it. The host hands it
 * the report's output file and the name the processed file is to have.
 */
namespace SQLSuiteEventLib
{
    public interface IReportEventPreprocessor
    {
        void ProcessFile(string inputFileName, string outputFileName, string reportGuid);
    }
}
