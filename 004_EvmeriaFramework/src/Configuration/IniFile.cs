/*
 * Reads and writes INI values through the Windows profile-string functions in kernel32, keeping
 * only the file path as state. The public constructor requires the file to exist.
 * RedirectableIniFile applies that check to a first file and reads a redirect key from it. All
 * later reads and writes then use the path found there, or the first file when the key is absent.
 */
using System.Configuration;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Evmeria.Framework.Configuration
{
	public class IniFile
    {
        /// <summary>
        /// Set by each constructor; the protected parameterless constructor leaves it null for a
        /// subclass to fill.
        /// </summary>
        protected string mPath;

		//WritePrivateProfileString: http://msdn.microsoft.com/library/default.asp?url=/library/en-us/sysinfo/base/writeprivateprofilestring.asp
		[DllImport("kernel32")]
		// BOOL WritePrivateProfileString(LPCTSTR lpAppName,LPCTSTR lpKeyName,LPCTSTR lpString,LPCTSTR lpFileName);
		 private static extern long WritePrivateProfileString(string section ,
			string key,
			string val,
			string filePath);
		//GetPrivateProfileString: http://msdn.microsoft.com/library/default.asp?url=/library/en-us/sysinfo/base/getprivateprofilestring.asp
		[DllImport("kernel32")]
		// DWORD GetPrivateProfileString(LPCTSTR lpAppName,LPCTSTR lpKeyName,LPCTSTR lpDefault,		LPTSTR lpReturnedString,	DWORD nSize,LPCTSTR lpFileName);
		 private static extern int GetPrivateProfileString(string section,
			string key,
			string def,
			StringBuilder retVal,
			int size,
			string filePath);

        /// <summary>
        /// Construct IniFile. 
        /// </summary>
        /// <param name="iniPath">Path to INI file. A FileNotFoundException is thrown if it does not exist.</param>
		public IniFile(string iniPath)
		{
            // The full path, so that the profile functions read the file checked here: they look
            // for a relative name in the Windows folder, not the current one.
            mPath = Path.GetFullPath(iniPath);
            if (!File.Exists(mPath))
                throw new FileNotFoundException(mPath);
		}

        protected IniFile()
        {
        }

        public void IniWriteValue(string section, string key, string value)
        {
			// Under the Win32 rules, a null key removes the whole section and a null value removes
			// the key.
			WritePrivateProfileString(section,key, value, mPath);
        }
        public string IniReadValue(string section, string key, string defaultValue)
        {
			// The buffer holds 255 characters, so longer values come back truncated.
			StringBuilder retVal=new StringBuilder(255);
			// When the section or key is missing, the function copies defaultValue into the
			// buffer, which is how the default reaches the caller.
			GetPrivateProfileString(section,key,defaultValue,retVal,255,mPath);
            return retVal.ToString();
        }
    }

    public class RedirectableIniFile : IniFile
    {
        /// <summary>
        /// This allows an inifile to be re-written or over-ridden if a redirect section & key is specified
        /// defined.  e.g. if your org defines where particular ini files should be stropred on the system
        /// you would specify the orgs prefered location in a directive in your own ini file.
        /// source file gets
        /// [redirect]
        /// xyz=c:\org\common\our.ini
        /// </summary>
        /// <param name="iniPath"></param>
        /// <param name="redirectSection"></param>
        /// <param name="redirectKey"></param>
        public RedirectableIniFile(string iniPath, string redirectSection, string redirectKey)
        {
            IniFile redirecter = new IniFile(iniPath);
            // Using the original file's full path as the default means that, with no redirect
            // entry, the object keeps using that file. A redirect target is not checked for
            // existence.
            mPath = redirecter.IniReadValue(redirectSection, redirectKey, Path.GetFullPath(iniPath));
        }
    }

}
