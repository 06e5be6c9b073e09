using System;
using System.Configuration;
using System.IO;
using ILVSLib;
using Xunit;

namespace Extensions.Tests
{
    // One class: the tests share Extensions.Ext, the console and the test host's config file.
    public class ExtensionsTests
    {
        private const string ExtId = "NU_9B4194A9-1632-48A6-B434-D422DBA81CC9";
        private const string SettingsFile = "elktrExt.settings";
        private readonly StringWriter m_Console = new StringWriter();

        public ExtensionsTests()
        {
            // Capturing the console lets tests compare the lines the stub prints and the messages
            // MsgBox writes.
            Console.SetOut(m_Console);
            File.Delete(SettingsFile);
            // Lower case checks that calls still reach the add-on when the stored id differs in
            // case from ExtId.
            SetExtId(ExtId.ToLowerInvariant());
        }

        private static void SetExtId(string extId)
        {
            // Writes the test host's own config file; ilLIB.ConfigAppSetting refreshes appSettings
            // on every read, so later calls see the change.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove("NU_elktrExtId");
            // A null id leaves the key absent.
            if (extId != null)
            {
                config.AppSettings.Settings.Add("NU_elktrExtId", extId);
            }
            config.Save();
        }

        [Theory]
        [InlineData(extCall.GeneralOp, "Recalc", "elktrExt.GeneralOp Recalc")]
        [InlineData(extCall.InitExtensions, null, "elktrExt.InitExtension")]
        [InlineData(extCall.UserLogin, null, "elktrExt.UserLogin")]
        [InlineData(extCall.SetAppFlags, null, "elktrExt.SetAppFlags")]
        public void CallReachesTheAddOn(extCall call, string flags, string line)
        {
            ExtensionOpResult result = Extensions.Ext.Call(call, flags);

            Assert.True(result.Res);
            Assert.Equal(line + Environment.NewLine, m_Console.ToString());
        }

        [Theory]
        [InlineData(extCall.GetDBSpec)]
        [InlineData(extCall.SelectProjectDB)]
        public void DBSpecCallsReturnTheAddOnsSpec(extCall call)
        {
            ExtensionOpResult result = Extensions.Ext.Call(call);

            Assert.True(result.Res);
            Assert.IsType<HostServices.DatastoreSpec>(result.Value);
        }

        [Fact]
        public void LoadedSettingsAreSavedWithWhatTheHostWrote()
        {
            File.WriteAllText(SettingsFile, "units=mm\n");

            // The test relies on receiving the very stream the stub keeps, so edits made here are
            // what SaveAppSettings writes.
            MemoryStream settings = Assert.IsType<MemoryStream>(Extensions.Ext.Call(extCall.LoadAppSettings).Value);
            Assert.Equal("units=mm\n", new StreamReader(settings).ReadToEnd());
            // After ReadToEnd the position is 9; SetLength(0) pulls it back to 0, so the 11 new
            // bytes replace the old content from the start.
            settings.SetLength(0);
            settings.Write(System.Text.Encoding.UTF8.GetBytes("units=inch\n"));

            Assert.True(Extensions.Ext.Call(extCall.SaveAppSettings).Res);
            Assert.Equal("units=inch\n", File.ReadAllText(SettingsFile));
        }

        [Fact]
        public void AddOnExceptionIsShownAndFails()
        {
            // With no settings file, File.OpenRead in the stub throws FileNotFoundException, whose
            // message holds the file name.
            ExtensionOpResult result = Extensions.Ext.Call(extCall.LoadAppSettings);

            Assert.False(result.Res);
            Assert.Null(result.Value);
            Assert.Contains(SettingsFile, m_Console.ToString());
        }

        [Theory]
        [InlineData(null)]
        [InlineData("NU_00000000-0000-0000-0000-000000000000")]
        public void WithoutTheAddOnNothingReachesIt(string extId)
        {
            SetExtId(extId);
            File.WriteAllText(SettingsFile, "units=mm\n");

            // ExtId stays upper case here, yet the check must report the add-on as off both for a
            // missing key and for a different id.
            Assert.False(Extensions.Ext.ExtEnabled("NU_elktrExtId", ExtId));
            Assert.True(Extensions.Ext.Call(extCall.InitExtensions).Res);
            ExtensionOpResult spec = Extensions.Ext.Call(extCall.GetDBSpec);
            ExtensionOpResult settings = Extensions.Ext.Call(extCall.LoadAppSettings);

            // An empty console shows that none of the three calls reached the stub, even though
            // each still reports success.
            Assert.Equal("", m_Console.ToString());
            Assert.True(spec.Res);
            Assert.Null(spec.Value);
            Assert.True(settings.Res);
            Assert.Null(settings.Value);
        }

        [Fact]
        public void UnlistedCallSucceedsWithoutValue()
        {
            // 99 matches no named extCall member.
            ExtensionOpResult result = Extensions.Ext.Call((extCall)99);

            Assert.True(result.Res);
            Assert.Null(result.Value);
        }
    }
}
