/*
 * Tests the framework configuration layer. ConfigSectionHandler must turn a section whose type
 * attribute names a class into an instance filled from its child elements. ConfigurationManager
 * getters must return the caller's default when a key is missing or its value cannot be converted.
 * Values are set through AppSettings.Set and cleared in finally.
 */
using System;
using System.Xml;
using Evmeria.Framework.Configuration;
using Evmeria.Tests;
using Xunit;
using ConfigurationManager = Evmeria.Framework.Configuration.ConfigurationManager;

namespace Evmeria.Tests.Framework
{
    /// <summary>
    /// The type attribute at 362 names this class with assembly Evmeria.Tests, so renaming the
    /// class or namespace breaks the section test.
    /// </summary>
    public class MailSettings
    {
        public string Host;
        public int Port;
    }

    [Collection("AppSettings")]
    public class ConfigurationTests
    {
        [Fact]
        public void ConfigSectionHandler_TurnsSectionIntoTypedObject()
        {
            // Called as the config system calls it for a section it declares. (Under Mono a second
            // domain with its own config file would stop RefreshSection working in this one.)
            XmlDocument config = new XmlDocument();
            config.LoadXml("<configuration><MailSettings type=\"Evmeria.Tests.Framework.MailSettings, Evmeria.Tests\">"
                + "<Host>localhost</Host><Port>2525</Port></MailSettings></configuration>");

            // Create is called with null parent and context, and the MailSettings element as the
            // section node.
            MailSettings settings = (MailSettings)new ConfigSectionHandler().Create(null, null, config.DocumentElement.FirstChild);

            Assert.Equal("localhost", settings.Host);
            Assert.Equal(2525, settings.Port);
        }

        [Fact]
        public void AppSettingsGetters_GiveDefaultWhenMissingOrNotConvertible()
        {
            // 3000000000 exceeds Int32.MaxValue (2147483647), so the Int32 getter must give the
            // default 7 while the string getter returns the raw text. " TRUE ", with padding and
            // upper case, must read as true.
            AppSettings.Set("test.Number", "3000000000");
            AppSettings.Set("test.Flag", " TRUE ");
            try
            {
                Assert.Equal(7, ConfigurationManager.AppSettingsAsInt32("test.Number", 7));
                Assert.True(ConfigurationManager.AppSettingsAsBoolean("test.Flag", false));
                Assert.Equal("3000000000", ConfigurationManager.AppSettings("test.Number", "d"));
                Assert.Equal("d", ConfigurationManager.AppSettings("test.Missing", "d"));
                Assert.Equal("d", ConfigurationManager.ConnectionStrings("test.Missing", "d"));
            }
            finally
            {
                // Both keys are set back to null so other tests in the AppSettings collection do
                // not see them.
                AppSettings.Set("test.Number", null);
                AppSettings.Set("test.Flag", null);
            }
        }
    }
}
