/*
 * Implements IUploadLogger by appending one line per upload to a file named after the current day
 * in the configured folder. Each line reads "timestamp,fileName,length bytes, practiceCode" and is
 * written through the mutex-guarded Logging.WriteToFile.
 */
using System;
using System.Configuration;
namespace Evmeria.A2.Information
{
	public class FileDailyLog:IUploadLogger
	{
	
		#region IUploadLogger Members

		public void LogUpload(string fileName, long fileLength, string practiceCode)
		{
			Logging.WriteToFile( DailyLogFileName, string.Format( "{0},{1},{2} bytes, {3}", DateTime.Now.ToString(), fileName, fileLength, practiceCode) );
		}
		private string DailyLogFileName
		{
			get
			{
				DateTime dt = DateTime.Now;
					int intYear=0;
					int intMonth=0;
					int intDay=0;
					string strYear = "";
					string strMonth = "";
					string strDay = "";
					string strLogPath = "";
				
					intYear = dt.Year;
					strYear = intYear.ToString();
				
					intMonth = dt.Month;
					strMonth = intMonth.ToString();
				
					intDay = dt.Day;
					strDay = intDay.ToString();
				
					strLogPath = Configuration.GetAppSettingAsString( "LogFolderPath" , @"C:\A2\Logs" );

					// Month and day are not zero-padded, so names look like ..._3_7.log. The date
					// is read on every call, so an upload logged after midnight goes into the next
					// day's file.
					return string.Format( "{0}\\{1}_{2}_{3}.log", strLogPath, strYear, strMonth, strDay );
			}
		}
		#endregion
	}
}
