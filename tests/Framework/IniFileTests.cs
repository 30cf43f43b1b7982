/*
 * Checks that RedirectableIniFile follows a key in the first file to another INI file for both
 * reads and writes, and keeps the first file when that key is absent.
 */
using System.IO;
using Evmeria.Framework.Configuration;
using Evmeria.Tests;
using Xunit;

namespace Evmeria.Tests.Framework
{
    public class IniFileTests
    {
        [Fact]
        public void RedirectableIniFile_ReadsAndWritesTheRedirectTarget()
        {
            string folder = TempFolder.Create();
            string first = Path.Combine(folder, "first.ini");
            string target = Path.Combine(folder, "target.ini");
            // The Location value uses backslashes throughout, and the assertions below expect the
            // target to be found from that path.
            File.WriteAllText(first, "[Redirect]\r\nLocation=" + folder.Replace('/', '\\') + "\\target.ini\r\n");
            File.WriteAllText(target, "[rePPapfEncryption]\r\nmapFileBaseDir = D:\\Maps\r\n");

            IniFile ini = new RedirectableIniFile(first, "Redirect", "Location");
            ini.IniWriteValue("rePPapfEncryption", "configPath", @"D:\cfg.xml");

            Assert.Equal(@"D:\Maps", ini.IniReadValue("rePPapfEncryption", "mapFileBaseDir", "none"));
            Assert.Equal("none", ini.IniReadValue("rePPapfEncryption", "missing", "none"));
            // Reading the target through a plain IniFile confirms the write landed there, and the
            // next assertion shows the first file was left untouched.
            Assert.Equal(@"D:\cfg.xml", new IniFile(target).IniReadValue("rePPapfEncryption", "configPath", "none"));
            Assert.DoesNotContain("configPath", File.ReadAllText(first));
        }

        [Fact]
        public void RedirectableIniFile_WithoutRedirectKey_KeepsFirstFile()
        {
            string first = Path.Combine(TempFolder.Create(), "first.ini");
            File.WriteAllText(first, "[Logging]\r\nsecondaryLoggingLevel=4\r\n");

            IniFile ini = new RedirectableIniFile(first, "Redirect", "Location");

            Assert.Equal("4", ini.IniReadValue("Logging", "secondaryLoggingLevel", "0"));
        }
    }
}
