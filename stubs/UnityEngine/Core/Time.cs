// Stand-in for UnityEngine.Time: a fixed 1/60 s frame, advanced by UnityLoop
namespace UnityEngine
{
    public static class Time
    {
        public const float FRAME = 1f / 60f;

        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float deltaTime
        {
            // Each frame lasts exactly 1/60 s times timeScale here, however long it took, whereas
            // Unity measures it.
            get { return FRAME * timeScale; }
        }

        public static float unscaledDeltaTime
        {
            get { return FRAME; }
        }

        internal static void advance()
        {
            time += deltaTime;
            unscaledTime += FRAME;
            frameCount++;
        }

        internal static void reset()
        {
            time = 0f;
            unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
