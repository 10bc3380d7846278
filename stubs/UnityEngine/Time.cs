// Stand-in for Unity's Time: a fixed frame step that the host sets. Written from this project's callers.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; set; } = 1f / 30f;
        public static float time { get; private set; }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        internal static void Reset() { time = 0f; deltaTime = 1f / 30f; maximumDeltaTime = 0.3333333f; }

        internal static void Advance() { time += deltaTime; }
    }
}
