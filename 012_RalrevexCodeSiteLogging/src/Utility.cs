using System;
using Microsoft.Win32;

namespace Ralrevex.CodeSiteLogging
{
    internal class Utility
    {
        private const string CodeSiteRegKey = "Software\\Ralrevex\\CodeSite\\4.0";
        private const string CodeSitePoliciesRegKey = "Software\\Policies\\Ralrevex\\CodeSite\\4.0";
        private const string DispatcherExeName = "CSDispatcher.exe";

        /// <summary>
        /// The dispatcher program named by the "Dispatcher" value of the CodeSite key in
        /// HKEY_LOCAL_MACHINE, else of its policies key; without either it is the bare
        /// CSDispatcher.exe, so the result is never null or empty.
        /// </summary>
        public static string GetDispatcherFileName()
        {
            string result = "";
            RegistryKey key = Registry.LocalMachine.OpenSubKey(CodeSiteRegKey);
            if (key == null)
                key = Registry.LocalMachine.OpenSubKey(CodeSitePoliciesRegKey);
            if (key != null)
            {
                using (key)
                {
                    object value = key.GetValue("Dispatcher");
                    if (value != null)
                        result = value.ToString();
                }
            }
            if (result.Length == 0)
                result = DispatcherExeName;
            return result;
        }

        private Utility() {}
    }
}
