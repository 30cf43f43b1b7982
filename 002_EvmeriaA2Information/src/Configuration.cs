/*
 * Reads appSettings values by key and converts them to bool, string or int. The caller's default
 * is returned when the key is missing, cannot be parsed, or the configuration cannot be loaded.
 * Only the string reader reports a load failure, through Logging.LogWarning.
 */
using System;
using System.Configuration;

namespace Evmeria.A2.Information
{
	public class Configuration
	{
		public static bool GetAppSettingAsBool( string key, bool dflt )
		{
			try
			{
				string value = ConfigurationManager.AppSettings[key];

				if( value != null )
				{
					try
					{
						// Convert.ToBoolean accepts only "true" or "false" in any case, so a value
						// such as "1" or "yes" falls through to dflt.
						return Convert.ToBoolean( value );
					}
					catch( FormatException ) {}
				}
            
				return dflt;
			}
			catch( ConfigurationErrorsException ) 
			{
				return dflt;
			}
		}

		public static string GetAppSettingAsString(string key, string dflt)
		{
   			try
			{
				string value = ConfigurationManager.AppSettings[key];

				if( value != null )
				{
					return value;
				}
            
				return dflt;
			}
			catch( ConfigurationErrorsException ex ) 
			{
				Logging.LogWarning( ex.ToString(), "Evmeria.A2.Information.Configuration - GetAppSettingAsString" );

				return dflt;
			}
		}

		public static int GetAppSettingAsInt(string key, int dflt)
		{
			try
			{
				string value = ConfigurationManager.AppSettings[key];

				if( value != null )
				{
					try
					{
						// Both "12abc" (format error) and "99999999999" (overflow) end up
						// returning dflt.
						return Convert.ToInt32( value );
					}
					catch( OverflowException ) 
					{
						return dflt;
					}
					catch( FormatException )	{}
				}
            
				return dflt;
			}
			catch( ConfigurationErrorsException ) 
			{
				return dflt;
			}
		}
	}
}
