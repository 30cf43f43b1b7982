/*
 * Reads appSettings and connection strings from the application configuration, each with a
 * caller-supplied default. Each getter returns the default both when the key is absent and when
 * reading or converting throws, so callers never receive a configuration or format exception.
 * ConfigSection alone passes the raw GetSection result and any exception through.
 */
using System;
using System.Configuration;

namespace Evmeria.Framework.Configuration
{
    public class ConfigurationManager
    {
        public static string AppSettings(string name, string dflt)
        {
            try
            {
                string value = System.Configuration.ConfigurationManager.AppSettings.Get(name);
                return value == null ? dflt : value;
            }
            catch
            {
                return dflt;
            }
        }

        public static Int32 AppSettingsAsInt32(string name, Int32 dflt)
        {
            try
            {
                string value = System.Configuration.ConfigurationManager.AppSettings.Get(name);
                // Text such as "abc" or "3000000000" makes Convert.ToInt32 throw a format or
                // overflow exception, which the catch turns into dflt.
                return value == null ? dflt : System.Convert.ToInt32(value);
            }
            catch
            {
                return dflt;
            }
        }

        public static Boolean AppSettingsAsBoolean(string name, Boolean dflt)
        {
            try
            {
                string value = System.Configuration.ConfigurationManager.AppSettings.Get(name);
                // Convert.ToBoolean accepts only "True" or "False", ignoring case and surrounding
                // whitespace, so "1" or "yes" returns dflt.
                return value == null ? dflt : System.Convert.ToBoolean(value);
            }
            catch
            {
                return dflt;
            }
        }

        public static DateTime AppSettingsAsDate(string name, DateTime dflt)
        {
            try
            {
                string value = System.Configuration.ConfigurationManager.AppSettings.Get(name);
                // Parsed with the current culture, so the same text can give different dates, or
                // the default, under different regional settings.
                return value == null ? dflt : System.Convert.ToDateTime(value);
            }
            catch
            {
                return dflt;
            }
        }

        public static string ConnectionStrings(string name, string dflt)
        {
            try
            {
                // A missing name makes the indexer return null, and the exception from ToString is
                // what returns dflt.
                string value = System.Configuration.ConfigurationManager.ConnectionStrings[name].ToString();
                return value == null ? dflt : value;
            }
            catch
            {
                return dflt;
            }
        }

        public static string ConnectionProviderName(string name, string dflt)
        {
            try
            {
                ConnectionStringSettings value = System.Configuration.ConfigurationManager.ConnectionStrings[name];
                // Returns dflt when the entry is missing or has no provider name.
                return ((value != null) && (value.ProviderName != null)) ? value.ProviderName : dflt;
            }
            catch
            {
                return dflt;
            }
        }
        public static object ConfigSection(string name)
        {
            // No default and no catch: an undeclared section gives null, and configuration errors
            // reach the caller.
            return System.Configuration.ConfigurationManager.GetSection(name);
        }
    }
}
