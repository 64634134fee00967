// Stand-in for the Unity engine's Debug and Gizmos (UnityEngine), not the engine itself.
using System;

namespace UnityEngine
{
    /// <summary>Writes to standard output; warnings and errors carry a prefix.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);

        public static void LogWarning(object message) => Console.Out.WriteLine("WARNING: " + message);

        public static void LogError(object message) => Console.Out.WriteLine("ERROR: " + message);

        public static void LogError(object message, Object context) => LogError(message);

        public static void LogException(Exception exception) => Console.Out.WriteLine("ERROR: " + exception);
    }

    /// <summary>Editor scene-view drawing: nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
