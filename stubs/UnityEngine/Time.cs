// Stand-in for UnityEngine.Time: follows the frames the host steps (no real-time waiting).
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's clock, realtimeSinceStartup here only sums the deltas the host steps, and the
    /// internal SetDelta changes deltaTime alone without moving time.
    /// </summary>
    public static class Time
    {
        private static float scale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;

        public static float timeScale
        {
            get { return scale; }
            set { scale = Mathf.Clamp(value, 0f, 100f); }
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            realtimeSinceStartup = 0f;
            fixedDeltaTime = 0.02f;
        }

        internal static void Advance(float realDelta)
        {
            unscaledDeltaTime = realDelta;
            deltaTime = Mathf.Min(realDelta, maximumDeltaTime) * scale;
            time += deltaTime;
            realtimeSinceStartup += realDelta;
        }

        internal static void SetDelta(float value)
        {
            deltaTime = value;
        }
    }
}
