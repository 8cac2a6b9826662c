// Stand-in for Unity's Debug (stubs/, not Unity's code): messages go to standard output and to
// Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write(message, "", LogType.Log); }

        public static void LogError(object message) { Write(message, Environment.StackTrace, LogType.Error); }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        /// <summary>
        /// Both DrawRay overloads draw nothing here; Unity draws the ray in the editor's Scene
        /// view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        public static void DrawRay(Vector3 start, Vector3 dir) { }

        static void Write(object message, string stackTrace, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text + (type == LogType.Exception ? "\n" + stackTrace : ""));
            Application.Report(text, stackTrace, type);
        }
    }
}
