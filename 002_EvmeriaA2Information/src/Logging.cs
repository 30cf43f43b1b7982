/*
 * Sends messages to two sinks, the Windows event log and a shared text file, each gated by its own
 * severity threshold read from app settings. Every public Log method compares CodeSiteLogLevel
 * with the message level to decide on the event log, and FileLogLevel to decide on the file. It
 * then formats the text and hands it to WriteToEventLog or WriteToLogFile. WriteToLogFile stamps
 * the line and passes it to WriteToFile, which FileDailyLog also calls, so every file write in the
 * process goes through one mutex.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Configuration;
using System.IO;

namespace Evmeria.A2.Information
{
	public class Logging
	{
		/// <summary>
		/// Levels rise with verbosity. A message reaches a sink when that sink's configured level
		/// is at least the message level, so 0 turns the sink off and 2 passes Error and Warning
		/// but not Information.
		/// </summary>
		public enum eLevel
		{
			None = 0,
			Error = 1,
			Warning = 2,
			Information = 3,
			Debug = 4,
		}

		public static string ServiceName = "Evmeria A2 Server";

		public static eLevel EventLogLevel
		{
			get { return (eLevel)Configuration.GetAppSettingAsInt( "EventLogLevel", 1 ) ; }
		}

		/// <summary>
		/// Gates the event log writes in every Log method below. The default of 0 keeps the event
		/// log silent unless the setting is present.
		/// </summary>
		public static eLevel CodeSiteLogLevel
		{
			get { return (eLevel)Configuration.GetAppSettingAsInt( "CodeSiteLogLevel", 0 ); }
		}

		public static string CodeSiteTCPHost
		{
			get { return Configuration.GetAppSettingAsString( "CodeSiteTCPHost", "localhost" ); }
		}

		public static int CodeSiteTCPPort
		{
			get { return Configuration.GetAppSettingAsInt( "CodeSiteTCPPort", 3434 ); }
		}

		/// <summary>
		/// The folder must already exist, because File.AppendText creates a missing file but not
		/// its directory.
		/// </summary>
		public static string FileLogName
		{
			get { return Configuration.GetAppSettingAsString( "LogFolderPath", @"C:\A2\Logs" ) + @"\A2.log"; }
		}
		
		public static eLevel FileLogLevel
		{
			// The default of 0 means nothing is written to the file unless FileLogLevel is set.
			get { return (eLevel)Configuration.GetAppSettingAsInt( "FileLogLevel", 0 ) ; }
		}

		private static bool _initialised = false;
		public static void InitialiseCodeSite()
		{
			if ( !_initialised )
			{
				_initialised = true;
			}
		}

		/// <summary>
		/// Only SecurityException is swallowed here; any other failure from creating the source or
		/// writing the entry reaches the calling Log method.
		/// </summary>
		private static void WriteToEventLog( string msg, EventLogEntryType level, string src )
		{
			const string eventLog = @"Evmeria.A2.Service";
   
			try
			{
				// Create the event log, if it does not already exist
				if( !EventLog.Exists( eventLog ) )
				{
					// Registering src under a log that does not exist also creates that log, so
					// this block runs only on first use.
					EventLog.CreateEventSource( src, eventLog );

					// The new log is found by name among all logs so that its overflow policy can
					// be set to overwrite old entries as needed.
					EventLog[] logs = EventLog.GetEventLogs();
					foreach ( EventLog oLog in logs )
					{
						if ( oLog.Log == eventLog )
						{
							oLog.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded,7);
						}
					}
				}
        
				// Create an EventLog instance and assign its source to our event log.
				using( EventLog evLog = new EventLog( eventLog, ".", src ) )
				{
					evLog.WriteEntry( msg, level );	
				}
			}
				// Security problems may cause this to fail, but not to get a fatal 
				// error, but just use the other form of logging.
				// The create event log source may fail for security issue too, but 
				// it does give an un-handlable error.
			catch( System.Security.SecurityException ) {}
		}

		/// <summary>
		/// Produces lines such as "&lt;current time&gt;,Warning,&lt;msg&gt;". The time text follows
		/// the current culture.
		/// </summary>
		private static void WriteToLogFile( string msg, eLevel level )
		{
			// Write the message on its own line, with a time stamp and the level.
			string logMsg = string.Format( "{0},{1},{2}", DateTime.Now.ToString(), level.ToString(), msg );

			WriteToFile( FileLogName, logMsg );
		}

		/// <summary>
		/// The mutex is unnamed, so it serialises writers within this process only, and every
		/// WriteToFile call for any file waits on this same mutex.
		/// </summary>
		static Mutex mut = new System.Threading.Mutex();

		
		/// <summary>
		/// Blocks until the mutex is free, then appends one line. The writer is always closed and
		/// the mutex always released, even when opening or writing throws. The exception still
		/// reaches the caller.
		/// </summary>
		public static void WriteToFile( string fileName, string msg)
		{
			//lock file
			mut.WaitOne();
			
			try
			{
				// write to file
				TextWriter w = File.AppendText( fileName );

				try
				{
					w.WriteLine( msg );
				}
				finally
				{
					// Ensure we are in a clear state by closing the write. This makes
					// sure that we are in a clear state even if there is an exception.
					w.Close();
				}
			}
			finally
			{
				// Release the mutex, because we have finished with the operation.
				mut.ReleaseMutex();
			}
		}

		/// <summary>
		/// The event log receives the full ex.ToString(). The file instead gets two separate Error
		/// lines, ex.Source and then ex.Message, without the stack trace.
		/// </summary>
		public static void LogError( Exception ex, string source )
		{
			if( CodeSiteLogLevel >= eLevel.Error )
			{
				// Ensure we access the CodeSite object by this routine.
				InitialiseCodeSite();
	
				WriteToEventLog( ex.ToString(), EventLogEntryType.Error, source );
			}

			if( FileLogLevel >= eLevel.Error )
			{
				WriteToLogFile( ex.Source, eLevel.Error );
				WriteToLogFile( ex.Message, eLevel.Error );
			}
		}

		/// <summary>
		/// Reported at Error severity, with a "Security failure" prefix, in both sinks.
		/// </summary>
		public static void LogFailureAudit( string s, string source )
		{
			if( CodeSiteLogLevel >= eLevel.Error )
			{
				// Ensure we access the CodeSite object by this routine.
				InitialiseCodeSite();

				WriteToEventLog( string.Format("Security failure {0}", s), EventLogEntryType.Error, source );
            }

			if( FileLogLevel >= eLevel.Error )
			{
				WriteToLogFile( string.Format("Security failure {0}", s ), eLevel.Error );
            }
		}

		public static void LogInformation( string s, string source )
		{
			if( CodeSiteLogLevel >= eLevel.Information )
			{
				// Ensure we access the CodeSite object by this routine.
				InitialiseCodeSite();

				WriteToEventLog ( s, EventLogEntryType.Information, source );
            }

			if( FileLogLevel >= eLevel.Information )
			{
				WriteToLogFile( s, eLevel.Information );
            }
		}

		/// <summary>
		/// Filtered at Information level but written to the event log as a SuccessAudit entry; the
		/// file line is tagged Information.
		/// </summary>
		public static void LogSuccessAudit( string s, string source )
		{
			if( CodeSiteLogLevel >= eLevel.Information )
			{
				// Ensure we access the CodeSite object by this routine.
				InitialiseCodeSite();

				WriteToEventLog( s, EventLogEntryType.SuccessAudit, source );
            }

			if( FileLogLevel >= eLevel.Information )
			{
				WriteToLogFile( s, eLevel.Information );
            }
		}

		public static void LogWarning( string s, string source )
		{
			if( CodeSiteLogLevel >= eLevel.Warning )
			{
				// Ensure we access the CodeSite object by this routine.
				InitialiseCodeSite();

				WriteToEventLog( s, EventLogEntryType.Warning, source );
            }

			if( FileLogLevel >= eLevel.Warning )
			{
				WriteToLogFile( s, eLevel.Warning );
            }
		}

		public static void LogDebug( string s, string source )
		{
			if( CodeSiteLogLevel >= eLevel.Debug )
			{
				// Ensure we access the CodeSite object by this routine.
				InitialiseCodeSite();

				// The event log has no debug entry type, so debug text is written there as
				// Information, while the file line keeps the Debug tag.
				WriteToEventLog( s, EventLogEntryType.Information, source );
			}

			if( FileLogLevel >= eLevel.Debug )
			{
				WriteToLogFile( s, eLevel.Debug );
            }
		}

		public static void LogEnterMethod( string s, string source )
		{
			if( CodeSiteLogLevel >= eLevel.Debug )
			{
				// Ensure we access the CodeSite object by this routine.
				InitialiseCodeSite();

				WriteToEventLog( s, EventLogEntryType.Information, source );
			}

			if( FileLogLevel >= eLevel.Debug )
			{
				// The "---> " prefix here and "<--- " in LogExitMethod mark method entry and exit
				// in the file; the event log entry carries only the bare text.
				WriteToLogFile( "---> " + s, eLevel.Debug );
            }
		}

		public static void LogExitMethod( string s, string source )
		{
			if( CodeSiteLogLevel >= eLevel.Debug )
			{
				// Ensure we access the CodeSite object by this routine.
				InitialiseCodeSite();

				WriteToEventLog( s, EventLogEntryType.Information, source );
			}

			if( FileLogLevel >= eLevel.Debug )
			{
				WriteToLogFile( "<--- " + s, eLevel.Debug );
			}
		}

		/// <summary>
		/// Both typed overloads convert with Convert.ToString, which formats using the current
		/// culture, and then defer to the string overload.
		/// </summary>
		public static void LogVariable( string variable, DateTime value )
		{
			LogVariable( variable, Convert.ToString( value ) );
		}

		public static void LogVariable( string variable, int value )
		{
			LogVariable( variable, Convert.ToString( value ) );
		}
    
		public static void LogVariable( string variable, string value )
		{
			if( CodeSiteLogLevel >= eLevel.Debug )
			{
				// Ensure we access the CodeSite object by this routine.
				InitialiseCodeSite();
 
				// Uses the fixed source name Evmeria.A2.Service rather than a caller-supplied
				// source.
				WriteToEventLog( string.Format( "Variable: {0}, Value: {1}", variable, value ), EventLogEntryType.Information, "Evmeria.A2.Service" );
			}

			if( FileLogLevel >= eLevel.Debug )
			{
				// In the file the pair appears as "name = value"; for example, count 5 gives
				// "count = 5".
				WriteToLogFile( string.Format( "{0} = {1}", variable, value ), eLevel.Debug );
			}
		}
	}
}
