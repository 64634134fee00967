// Stand-in for the Unity engine's Application (UnityEngine), not the engine itself.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string _persistentDataPath;

        /// <summary>$HOME/.local/share/cardgame unless set; the folder is created when asked for.</summary>
        public static string persistentDataPath
        {
            get
            {
                _persistentDataPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "cardgame");
                Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
            set => _persistentDataPath = value;
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(Path.GetTempPath(), "cardgame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Set by Quit; the host ends the program when it sees it.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void Quit() => QuitRequested = true;
    }
}
