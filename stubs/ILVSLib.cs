// Stand-in for ILVSLib, the host program's library, which can't be had here: only the members
// that Extensions.cs uses. MsgBox writes to the console where the host shows a message box.
using System;
using System.Configuration;

namespace ILVSLib
{
    public enum extCall
    {
        GeneralOp,
        InitExtensions,
        UserLogin,
        GetDBSpec,
        SelectProjectDB,
        SetAppFlags,
        LoadAppSettings,
        SaveAppSettings
    }

    public class ExtensionOpResult
    {
        public bool Res { get; set; }
        public object Value { get; set; }
    }

    public interface IExtensionServices
    {
        bool ExtEnabled(string extCode, string extId);
        ExtensionOpResult Call(extCall callSpec, object flags = null);
    }

    public class HostServices
    {
        public class DatastoreSpec
        {
        }
    }

    public static class ilLIB
    {
        /// <summary>
        /// Value of an appSettings key in the running program's App.config, read anew on every call
        /// </summary>
        public static string ConfigAppSetting(string key)
        {
            ConfigurationManager.RefreshSection("appSettings");
            return ConfigurationManager.AppSettings[key];
        }

        public static void MsgBox(string text)
        {
            Console.WriteLine(text);
        }
    }
}
