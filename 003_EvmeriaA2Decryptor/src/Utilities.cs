/*
 * Supplies the key file path and builds store file names for uploads. GetStoreFileName fills the
 * configured format with folder, practice code and file name, then GetUniqueFileName adds a
 * counter until the name is free on disk.
 */
using System;
using System.IO;
using Evmeria.A2.Information;

namespace Evmeria.A2.Decryptor
{
	public class Utilities
    {
        public string PrivateKey
        {
            get
            {
                string keyFileName = Configuration.GetAppSettingAsString("PrivateKey", string.Empty);
                // Returns a path under the application's App_Data folder, not the key text itself.
                return Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "App_Data\\" + keyFileName);
            }
        }

        private string StoreFileNameFormat
        {
            get
            {
                return Configuration.GetAppSettingAsString("StoreFileNameFormat", "{0}\\{1}_{2}");
            }
        }

        public string GetStoreFileName(string folder, string practiceCode, string fileName)
        {
            return GetUniqueFileName(string.Format(StoreFileNameFormat, folder, practiceCode, fileName));
        }

        private string GetUniqueFileName(string fileName)
        {
            int count = 1;
            FileInfo fi = new FileInfo(fileName);
            // Example: D:\Store\P01_up.enc gives base D:\Store\P01_up and tries
            // D:\Store\P01_up_1.enc, then _2 and so on; a counter is always added, even when the
            // unnumbered name is free.
            string baseName = fi.FullName.Substring(0, fi.FullName.Length - fi.Extension.Length);
            string strCheckName;
            FileInfo fiCheck;
            do
            {
                strCheckName = string.Format("{0}_{1}{2}", baseName, count, fi.Extension);
                fiCheck = new FileInfo(strCheckName);
                count++;
            }
            while (fiCheck.Exists);

            return strCheckName;
        }
    }
}
