// Stand-in for Unity's Application and scenes (UnityEngine.SceneManagement.Scene): a Linux player whose data
// folder the host names, scenes built by the host's registered builders. Written from this project's callers.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer in this stub, whatever machine runs it, unlike Unity, which reports
        /// the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string dataPath { get { return Engine.DataPath; } }
        public static int targetFrameRate { get; set; }

        internal static void Reset() { targetFrameRate = -1; }

        /// <summary>
        /// Only reports the URL in this stub, while Unity asks the system to open it.
        /// </summary>
        public static void OpenURL(string url) { Engine.Report("url", url); }

        public static void Quit() { Engine.QuitRequested = true; }

        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name) { Engine.QueueScene("single", name); }

        [Obsolete("Use SceneManager.LoadScene with LoadSceneMode.Additive")]
        public static void LoadLevelAdditive(string name) { Engine.QueueScene("additive", name); }

        [Obsolete("Use SceneManager.UnloadScene")]
        public static bool UnloadLevel(string name) { Engine.QueueScene("unload", name); return true; }

        [Obsolete("Use SceneManager.GetSceneByName")]
        public static bool CanStreamedLevelBeLoaded(string name) { return Engine.HasScene(name); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene : IEquatable<Scene>
    {
        readonly long handle;

        internal Scene(string name, long handle)
        {
            this.name = name;
            this.handle = handle;
        }

        public string name { get; }

        public bool IsValid() { return handle != 0; }

        public bool Equals(Scene other) { return handle == other.handle; }

        public override bool Equals(object o) { return o is Scene s && Equals(s); }

        public override int GetHashCode() { return handle.GetHashCode(); }

        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }

        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
    }
}
