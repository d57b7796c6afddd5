// Stand-in for UnityEngine.Time (plain: the host's frame clock, 60 frames to a second, scaled by timeScale).
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledTime += seconds;
            // deltaTime here is never capped, whereas Unity caps it at maximumDeltaTime.
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }
    }
}
