// Stand-in for UnityEngine.QualitySettings: keeps the level set.
namespace UnityEngine
{
    public static class QualitySettings
    {
        /// <summary>
        /// The level is fixed to start at 2; Unity starts from the project settings.
        /// </summary>
        private static int level = 2;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            level = index;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
        }
    }
}
