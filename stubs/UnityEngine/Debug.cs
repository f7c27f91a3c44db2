// Stand-in for UnityEngine (Unity engine): Debug, writing every message to standard output.
using System;
using System.Reflection;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public static class Debug
    {
        internal static int breakCount;

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context argument is ignored here, while in Unity it links the message to that object
        /// in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            // Unwraps reflection wrappers to the inner exception, which Unity's LogException does
            // not do.
            while (exception is TargetInvocationException && exception.InnerException != null)
            {
                exception = exception.InnerException;
            }
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message + "\n" + exception.StackTrace);
        }

        /// <summary>Pauses the editor in Unity; headless there is no editor, so it is only counted.</summary>
        public static void Break() { breakCount++; }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : "[Error] ";
            Console.Out.WriteLine(prefix + text);
            Application.RaiseLog(text, type == LogType.Exception ? text : "", type);
        }
    }
}
