// Stand-in for the elktrExt add-on, which can't be had here: only the members that Extensions.cs
// calls. Sign-in and the other operations are not rebuilt; each writes its name to the console.
// The app settings are kept in the file elktrExt.settings in the current directory.
using System;
using System.IO;
using ILVSLib;

namespace elktrExt
{
    public static class elktrExt
    {
        private const string SettingsFile = "elktrExt.settings";
        private static MemoryStream m_Settings;

        public static void GeneralOp(object flags)
        {
            Console.WriteLine("elktrExt.GeneralOp " + flags);
        }

        public static void InitExtension()
        {
            Console.WriteLine("elktrExt.InitExtension");
        }

        public static void UserLogin()
        {
            Console.WriteLine("elktrExt.UserLogin");
        }

        public static void SetAppFlags()
        {
            Console.WriteLine("elktrExt.SetAppFlags");
        }

        public static HostServices.DatastoreSpec GetDBSpec()
        {
            return new HostServices.DatastoreSpec();
        }

        public static HostServices.DatastoreSpec SelectProjectDB()
        {
            return new HostServices.DatastoreSpec();
        }

        public static MemoryStream LoadAppSettings()
        {
            m_Settings = null;
            using (FileStream file = File.OpenRead(SettingsFile))
            {
                MemoryStream settings = new MemoryStream();
                file.CopyTo(settings);
                settings.Position = 0;
                m_Settings = settings;
            }
            return m_Settings;
        }

        public static bool SaveAppSettings()
        {
            if (m_Settings == null)
            {
                return false;
            }
            File.WriteAllBytes(SettingsFile, m_Settings.ToArray());
            return true;
        }
    }
}
