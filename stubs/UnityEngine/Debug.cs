// Stand-in for UnityEngine.Debug: the console log, written to standard output and error; its
// debug lines draw nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);

        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);

        /// <summary>A line in the scene view; nothing is drawn.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default) { }
    }
}
