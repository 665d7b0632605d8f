// Stand-in for UnityEngine.Application; systemLanguage follows the LANG environment variable (English otherwise).
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Application values with no device behind them: platform always reports LinuxPlayer, where
    /// Unity reports the platform really running, and Quit only writes a log line, where Unity
    /// closes the player; targetFrameRate is stored but paces nothing.
    /// </summary>
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum RuntimePlatform
    {
        LinuxPlayer = 13,
        Android = 11,
        IPhonePlayer = 8
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        [Obsolete("Use SceneManager.GetActiveScene")]
        public static string loadedLevelName
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = (Environment.GetEnvironmentVariable("LANG") ?? "").ToLowerInvariant();
                if (lang.StartsWith("zh"))
                {
                    return lang.Contains("tw") || lang.Contains("hk") || lang.Contains("hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                }
                string[] codes = { "de", "fr", "it", "es", "pt", "tr", "ru", "ko", "ja" };
                SystemLanguage[] languages =
                {
                    SystemLanguage.German, SystemLanguage.French, SystemLanguage.Italian, SystemLanguage.Spanish,
                    SystemLanguage.Portuguese, SystemLanguage.Turkish, SystemLanguage.Russian, SystemLanguage.Korean,
                    SystemLanguage.Japanese
                };
                for (int i = 0; i < codes.Length; i++)
                {
                    if (lang.StartsWith(codes[i]))
                    {
                        return languages[i];
                    }
                }
                return SystemLanguage.English;
            }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }
    }
}
