/*
 * Runs as an installer step during setup. Install first makes sure an event log and its source
 * exist. When a target site is supplied, it reads the site, virtual directory and folder from the
 * installer context parameters, rejects an empty site or directory, and builds a reporting
 * database connection string. ConfigureOuterSite takes that string and the relay flag, finds the
 * IIS site's display name, opens the virtual directory's web configuration, writes the daily log
 * and relay app settings, and saves them. A permissions batch file in the target folder is then
 * started; the first character of the radio parameter picks the logging mode in both the string
 * builder and the configuration writer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.DirectoryServices;
using System.Web.Configuration;
using System.IO;
using System.Web;
using System.Resources;
using System.Windows.Forms;
using System.Diagnostics;



namespace Evmeria.A2.Deployment.Custom.Configuration
{
	/// <summary>
	/// Installer class which generates an A2 installation. This requires the input of the Folder
	/// the A2 web service will live in, Virtual Directory and site name.
	/// </summary>
	[RunInstaller(true)]
	public class Config : Installer
	{
		/// <summary>
		/// When both this and oldDaily are non-empty, ConfigureOuterSite writes them into the daily
		/// log settings instead of choosing by the radio parameter.
		/// </summary>
		private string oldConn = string.Empty;
		private string oldDaily = string.Empty;
       
		
		/// <summary>
		/// Initialize the installer.
		/// </summary>
		public Config() : base()
		{
		}



		/// <summary>
		/// Install
		/// </summary>
		/// <param name="stateSaver"></param>
		public override void Install(IDictionary stateSaver)
		{
			base.Install (stateSaver);

			// Runs before the parameter check, so the event log is set up even when no target site
			// is given.
			CreateEventLog();


            // Without a targetsite parameter, the event log is the only thing Install sets up.
            if (Context.Parameters["targetsite"] != null)
            {
              

                string site = Context.Parameters["targetsite"];
                string vDir = Context.Parameters["targetvdir"];
                string target = Context.Parameters["targetdir"];
              

                //validate the parameters here
                Validate(site, vDir);

                bool relay = false;

                if (Context.Parameters["relay"] == "1")
                {
                    relay = true;
                }


                // Returns an empty string for mode 1 or for incomplete database details, and
                // ConfigureOuterSite then leaves the daily log settings untouched for modes 2 and
                // 3.
                string daily = CreateDailyDBConnectionString();
                

                ConfigureOuterSite(site, vDir, daily, relay);


                // The file name is appended directly to the folder, so target must end with a
                // separator, e.g. "C:\A2\" gives "C:\A2\A2Permissions.bat". Install does not wait
                // for the script to finish.
                System.Diagnostics.Process.Start(string.Format("{0}A2Permissions.bat", target));
            }
		}

        private string CreateDailyDBConnectionString()
        {
           string dailyConnectionString = string.Empty;
            // Only the first character of the radio value is compared; modes 2 and 3 need a
            // database connection, and any other mode returns an empty string.
            if (Context.Parameters["radio"][0].ToString() == "2" || Context.Parameters["radio"][0].ToString() == "3")
            {
                string dbUser = string.Empty;
                string dbPwd = string.Empty;
                string dbData= string.Empty;
                string dbInitialCat =string.Empty;
                
                if (Context.Parameters["dbUser"] != null)
                {
                    dbUser = Context.Parameters["dbUser"];
                }

                if (Context.Parameters["dbPwd"] != null)
                {
                    dbPwd = Context.Parameters["dbPwd"];
                }
        
                if (Context.Parameters["dbDataSource"] != null)
                {
                    dbData= Context.Parameters["dbDataSource"];
                }

                if (Context.Parameters["dbInitialCat"] != null)
                {
                     dbInitialCat = Context.Parameters["dbInitialCat"];
                }

                // Picks a format from which values are present. Server "srv" and catalog "A2" with
                // no user or password give "Data Source=srv;Initial Catalog=A2;Integrated
                // Security=True". A combination matching none of the three branches, such as a
                // user without a password, returns an empty string.
                if (dbUser == string.Empty && dbPwd == string.Empty && dbData != string.Empty && dbInitialCat != string.Empty)
                {
                    dailyConnectionString =  string.Format("Data Source={0};Initial Catalog={1};Integrated Security=True", dbData ,dbInitialCat);
                    
                }
                else if(dbInitialCat == string.Empty  && dbUser != string.Empty && dbPwd != string.Empty && dbData != string.Empty)
                {
                    // Server, user and password with no catalog leave the catalog to the server's
                    // default for that login.
                    return string.Format("Data Source={0};User ID={1}; Password={2}", dbData, dbUser, dbPwd);
                }
                else if (dbUser != string.Empty && dbPwd != string.Empty && dbData != string.Empty && dbInitialCat != string.Empty)
                {
                   dailyConnectionString= string.Format("Data Source={0};Initial Catalog={1};User ID={2}; Password={3}", dbData, dbInitialCat, dbUser, dbPwd);
                }
            }

            return dailyConnectionString;
        }

		
		/// <summary>
		/// Validate. Will through an exception if it's not valid.
		/// </summary>
		/// <param name="site"></param>
		/// <param name="vDir"></param>
		private void Validate(string site, string vDir)
		{
			// The exception leaves Install before any connection string is built or web
			// configuration is opened.
			if (site == null || site == string.Empty || vDir == null || vDir == string.Empty 
				)
			{
				throw new Exception("One or more of the required config parameters were empty. Can not complete the installation.");
			}

	
		}

		
		/// <summary>
		/// Configure/Update the client site.
		/// </summary>
		/// <param name="site"></param>
		/// <param name="virtualDir"></param>
		private void ConfigureOuterSite(string site, string virtualDir, string connectionString, bool enableRelay)
		{		
			
			//now for the website a website to select.
			if (site.StartsWith("/LM"))
			{
				site = site.Remove(0,3);
			}
		

			string iisSite = string.Format("IIS://localhost{0}", site);

			DirectoryEntry siteEntry = new DirectoryEntry(iisSite);
			siteEntry.RefreshCache();
			// ServerComment holds the site's display name, which OpenWebConfiguration needs in
			// order to pick the site.
			string name = siteEntry.Properties["ServerComment"].Value.ToString();
			siteEntry.Dispose();

			// this will open the web config of the virtual directory on the site
			System.Configuration.Configuration config = WebConfigurationManager.OpenWebConfiguration("/"+virtualDir, name);

			// Values in both fields take priority over the radio choice and are written to
			// existing keys.
			if (oldDaily != string.Empty && oldConn != string.Empty)
			{
				config.AppSettings.Settings["UseDailyLog"].Value = "True";
				config.AppSettings.Settings["DailyLogConnectionString"].Value = oldConn;
				config.AppSettings.Settings["DailyLogImplementationClass"].Value = oldDaily;
			}
			else
			{
				//following code we will choose what to install for daily logers

				switch (Context.Parameters["radio"][0].ToString())
				{
					case "1":
						config.AppSettings.Settings["UseDailyLog"].Value = "False";
						break;
					case "2":
						//upgrade to ION
						if (connectionString != string.Empty)
						{
							config.AppSettings.Settings["UseDailyLog"].Value = "True";
							// Mode 2 replaces the class and connection keys (removing any already
							// there), while UseDailyLog is expected to exist already.
							config.AppSettings.Settings.Remove("DailyLogImplementationClass");
							config.AppSettings.Settings.Add("DailyLogImplementationClass", "Evmeria.A2.IonIntegration.UploadLog, Evmeria.A2.IonIntegration");
							config.AppSettings.Settings.Remove("DailyLogConnectionString");
							config.AppSettings.Settings.Add("DailyLogConnectionString", connectionString); 
						}
						break;
					case "3":
						if (connectionString != string.Empty)
						{
							// Mode 3 updates each key if it is present and adds it otherwise, so
							// it works whether or not the web configuration already has the daily
							// log keys.
							if (config.AppSettings.Settings["UseDailyLog"] != null)
							{
								config.AppSettings.Settings["UseDailyLog"].Value = "True";
							}
							else
							{
								config.AppSettings.Settings.Add("UseDailyLog", "True");
							}

							if (config.AppSettings.Settings["DailyLogImplementationClass"] != null)
							{
								config.AppSettings.Settings["DailyLogImplementationClass"].Value = "Evmeria.A2.HIIntegration.UploadLog, Evmeria.A2.HIIntegration";
							}
							else
							{
								config.AppSettings.Settings.Add("DailyLogImplementationClass", "Evmeria.A2.HIIntegration.UploadLog, Evmeria.A2.HIIntegration");
							}

							if (config.AppSettings.Settings["DailyLogConnectionString"] != null)
							{
								config.AppSettings.Settings["DailyLogConnectionString"].Value = connectionString;
							}
							else
							{
								config.AppSettings.Settings.Add("DailyLogConnectionString", connectionString);
							}
						}
						break;
				}
			}


			// Relay forces UseDailyLog on regardless of the mode chosen above, then sets the relay
			// class and a fixed receiver URL, adding each key if it is missing.
			if (enableRelay)
			{
				if (config.AppSettings.Settings["UseDailyLog"] != null)
				{
					config.AppSettings.Settings["UseDailyLog"].Value = "True";
				}
				else
				{
					config.AppSettings.Settings.Add("UseDailyLog", "True");
				}


				if (config.AppSettings.Settings["RelayLogImplementationClass"] != null)
				{
					config.AppSettings.Settings["RelayLogImplementationClass"].Value = "Evmeria.A2.Relay.UploadLog, Evmeria.A2.Relay";
				}
				else
				{
					config.AppSettings.Settings.Add("RelayLogImplementationClass", "Evmeria.A2.Relay.UploadLog, Evmeria.A2.Relay");
				}

				if(config.AppSettings.Settings["ReceiverURL"] != null)
				{
					config.AppSettings.Settings["ReceiverURL"].Value="http://relay.example/a2relay/DownloadLog.asmx";
				}
				else
				{
					config.AppSettings.Settings.Add("ReceiverURL", "http://relay.example/a2relay/DownloadLog.asmx");
				}
				
			}
			else
			{
				// With relay off, an existing ReceiverURL is blanked, but a missing one is not
				// added.
				if (config.AppSettings.Settings["ReceiverURL"] != null)
				{
					config.AppSettings.Settings["ReceiverURL"].Value = string.Empty;
				}
			}



			if (config != null)
			{
				// Nothing changed above reaches the web configuration file until this save.
				config.Save();
			}

		}


		/// <summary>
		/// Create event log
		/// </summary>
		private static void CreateEventLog()
		{
			try
			{
				string sLogName = "Evmeria.A2.Service";

				// The source is registered and the overflow policy set only when the log is first
				// created; a later run reuses the existing log.
				if (!EventLog.Exists(sLogName))
				{
					EventLog.CreateEventSource("Evmeria.A2.Deployment.Custom.Configuration", sLogName);

					foreach (EventLog log in EventLog.GetEventLogs())
					{
						if (log.Log == sLogName)
						{
							// Lets the log overwrite old entries when full instead of refusing new
							// ones.
							log.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded, 7);
						}
					}
				}
				// Writing a test entry confirms that the log and source work. Any failure here or
				// above shows a message and lets the installation continue.
				EventLog myLog = new EventLog(sLogName, ".", "Evmeria.A2.Deployment.Custom.Configuration");
				myLog.WriteEntry("Testing Creation of eventlog", EventLogEntryType.SuccessAudit);
			}
			catch (Exception)
			{
				MessageBox.Show("There was a problem with the creation of the A2 Event Log");
			}
		}

		
      

     
	}
}
