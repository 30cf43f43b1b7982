/*
 * Tests for the Config installer. Each test builds an installer whose InstallContext is made from
 * command-line style parameters, then calls Install with an empty state dictionary. With no
 * parameters, the install is expected to write a test entry into the A2 service event log. With a
 * target site but no virtual directory, it must be refused. Both tests create that log first.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.Linq;
using Evmeria.A2.Deployment.Custom.Configuration;
using Xunit;

namespace Evmeria.Tests.Deployment
{
    public class ConfigInstallerTests
    {
        private static Config Installer(params string[] parameters)
        {
            return new Config { Context = new InstallContext(null, parameters) };
        }

        [Fact]
        public void Install_WithoutTargetSite_WritesTestEntryToA2EventLog()
        {
            EventLogStore.CreateLog("Evmeria.A2.Service");
            // Entries older than this are ignored, so entries left in the log by earlier runs
            // cannot satisfy the assertion; the one-second margin is taken below the current time.
            DateTime before = DateTime.Now.AddSeconds(-1);

            Installer().Install(new Hashtable());

            var entries = new EventLog("Evmeria.A2.Service").Entries.Cast<EventLogEntry>();
            Assert.Contains(entries, e => e.Source == "Evmeria.A2.Deployment.Custom.Configuration"
                && e.Message.Trim() == "Testing Creation of eventlog" && e.TimeGenerated >= before);
        }

        [Fact]
        public void Install_WithTargetSiteButNoVirtualDirectory_IsRefused()
        {
            EventLogStore.CreateLog("Evmeria.A2.Service");

            // xUnit's Assert.Throws matches the exact type, so a subclass of Exception would fail
            // this test.
            var ex = Assert.Throws<Exception>(() =>
                Installer("targetsite=/LM/W3SVC/1", "radio=1").Install(new Hashtable()));

            // Only the start of the message is pinned, so text the installer appends after it may
            // change freely.
            Assert.StartsWith("One or more of the required config parameters were empty", ex.Message);
        }
    }
}
