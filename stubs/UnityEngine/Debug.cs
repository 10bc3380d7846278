// Stand-in for Unity's Debug: a log line is recorded as a happening. Written from this project's callers.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Engine.Report("log", message == null ? "Null" : message.ToString()); }
    }
}
