/*
 * Encrypts a report's output file when the reporting host calls ProcessFile through COM.
 * ProcessFile logs its inputs, then builds the encryption settings from an XML string held in a
 * resource assembly. Each map file name in those settings is rewritten to sit under a base
 * directory read from an INI file. The settings and an optional config path from the same INI file
 * are passed to Encrypt.File. Each property re-reads its source on every access, so nothing is
 * kept between calls.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using Evmeria.Framework.Configuration;
using Evmeria.Framework.Encryption.Interop;
using Evmeria.Framework.Diagnostics;
using Evmeria.Framework.Messaging;
using SQLSuiteEventLib;
namespace Evmeria.Framework.Encryption.A2Preprocessor
{
	[ComVisible(true)]
	public class rePPapfEncryption : IrePPapfEncryption, IReportEventPreprocessor
	{
		public rePPapfEncryption()
		{ }

		///
		/// IReportEventPreprocessor.ProcessFile()
		///
		public void ProcessFile(string inputFileName, string outputFileName, string reportGuid)
		{
			Logging.InitialiseForExe();
			Logging.LogEnterMethod(this, "rePPapfEncryption.ProcessFile");
			try
			{
				Logging.LogVariable(this, "inputFileName", inputFileName);
				Logging.LogVariable(this, "outputFileName", outputFileName);
				Logging.LogVariable(this, "reportGuid", reportGuid);
				Logging.LogVariable(this, "ConfigFileName", ConfigFileName);
				Logging.LogVariable(this, "MapFileBase", MapFileBaseDirectory);
				try
				{
					Encrypt encrypt = new Encrypt();
					Logging.LogInformation(this, string.Format("Encrypting {0} as {1}", inputFileName, outputFileName));
					// Both properties are evaluated again here, so the INI file and the resource
					// are read afresh rather than reusing the values logged above.
					encrypt.File(inputFileName, outputFileName, ResourceConfig, ConfigFileName);
					Logging.LogInformation(this, string.Format("Encrypted {0} as {1}", inputFileName, outputFileName));
				}
				catch (ArgumentNullException)
				{
					// An ArgumentNullException from building the settings or encrypting is logged
					// as a warning and passed on, so the host sees that nothing was encrypted.
					Logging.LogWarning(this, "Resource File not found, or failed to load.");
					throw;
				}
				catch (System.Exception ex)
				{
					Logging.LogException(this, ex);
					throw ex;
				}
			}
			finally
			{
				Logging.LogExitMethod(this, "rePPapfEncryption.ProcessFile");
			}
		}

		///
		/// Get the Base Directory for the Map Files
		///
		private string MapFileBaseDirectory
		{
			get
			{
				string iniFileName = "C:\\Program Files\\SelvoTo\\SQLSuite\\PreProcessor.ini";
				IniFile config = new RedirectableIniFile(iniFileName, @"Redirect", @"Location");

				string mapFileDir = config.IniReadValue(@"rePPapfEncryption", @"mapFileBaseDir", @"C:\Program Files\SelvoTo\DataExtracts\MapFiles");
				// Trailing backslashes are removed so that callers append exactly one separator;
				// for example "D:\Maps\" becomes "D:\Maps".
				return mapFileDir.TrimEnd('\\');
			}
		}

		///
		/// Get the configuration data for preprocessor from resource file 
		///
		private apfEncryption ResourceConfig
		{
			get
			{
				System.Reflection.Assembly resourceAssembly = System.Reflection.Assembly.Load("Evmeria.Framework.Encryption.Resource");
				System.Resources.ResourceManager rm = new System.Resources.ResourceManager("Evmeria.Framework.Encryption.Resource.ResourceEnc", resourceAssembly);
				string configXml = rm.GetString("repPapfEncryption");

				apfEncryption config = XmlSerializer.Deserialize(configXml, typeof(apfEncryption)) as apfEncryption;
				// Each non-empty map file name is joined to the base directory after its leading
				// backslashes are dropped, so base "D:\Maps" with "\k.map" gives "D:\Maps\k.map";
				// the INI file is read again for every such item.
				for (int ndx = 0; ndx < config.Items.Count; ndx++)
				{
					// Prefix Map Filenames.
					// - Specifying an Explicit Disk Path at this point is likely to cause problems, so we append the Disk path for 'Resource for everything'...
					if (config.Items[ndx].MapFilename != string.Empty){
						config.Items[ndx].MapFilename = string.Format(@"{0}\{1}", MapFileBaseDirectory, config.Items[ndx].MapFilename.TrimStart('\\'));
					}
				}
				return config;
			}
		}

		///
		/// Get the Configuration path and filename for the config.xml when a configPath is not specified.
		///
		private string ConfigFileName
		{
			get
			{
				string iniFileName = "C:\\Program Files\\SelvoTo\\SQLSuite\\PreProcessor.ini";
				IniFile config = new RedirectableIniFile(iniFileName, @"Redirect", @"Location");
				// Returns an empty string when the key is absent, and that value is passed to
				// Encrypt.File unchanged.
				return config.IniReadValue(@"rePPapfEncryption", @"configPath", string.Empty);
			}
		}
	}
}
