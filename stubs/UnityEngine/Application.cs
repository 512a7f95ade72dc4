// Stand-in for UnityEngine's Application, Screen and SleepTimeout (Unity can't run here): a 1080x1920 portrait
// phone screen; the save folder is env PERSISTENT_DATA_PATH, else ./save.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string dataPath;

        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Unity's default bundle identifier (the project's own is not known).</summary>
        public static string identifier { get { return "com.DefaultCompany.Game"; } }

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                    dataPath = Path.GetFullPath(string.IsNullOrEmpty(env) ? "save" : env);
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
