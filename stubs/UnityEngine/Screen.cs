// Stand-in for UnityEngine.Screen: a fixed size (landscape phone).
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed here; Unity reports the current window's size in pixels.
        /// </summary>
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
    }
}
