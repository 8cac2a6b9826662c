// Stand-in for Unity's Application (stubs/, not Unity's code): the data folders come from settings
// (environment variables), Quit sends OnApplicationQuit and ends the host's loop.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static string Folder(string variable, string fallback)
        {
            string path = Environment.GetEnvironmentVariable(variable);
            if (string.IsNullOrEmpty(path)) path = fallback;
            // Each read creates the folder if it is missing; Unity's properties instead return
            // fixed locations chosen by the platform.
            Directory.CreateDirectory(path);
            return path;
        }

        static string Home(string name)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".blockbuilder", name);
        }

        /// <summary>BLOCKBUILDER_PERSISTENT_DATA (default ~/.blockbuilder/persistent).</summary>
        public static string persistentDataPath { get { return Folder("BLOCKBUILDER_PERSISTENT_DATA", Home("persistent")); } }

        /// <summary>BLOCKBUILDER_DATA (default ~/.blockbuilder/data).</summary>
        public static string dataPath { get { return Folder("BLOCKBUILDER_DATA", Home("data")); } }

        /// <summary>BLOCKBUILDER_STREAMING_ASSETS (default StreamingAssets beside the program).</summary>
        public static string streamingAssetsPath
        {
            get { return Folder("BLOCKBUILDER_STREAMING_ASSETS", Path.Combine(AppContext.BaseDirectory, "StreamingAssets")); }
        }

        public static void Quit()
        {
            foreach (GameObject go in Engine.sceneObjects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour b) Engine.Send(b, "OnApplicationQuit");
                }
            }
            Engine.quitRequested = true;
        }

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
