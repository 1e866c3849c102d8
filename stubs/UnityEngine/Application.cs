// Stand-in for the Unity engine (plain, lets the game's code run; no rendering): Application, Screen, QualitySettings, Debug and SystemLanguage.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Application
    {
        static SystemLanguage? language;

        /// <summary>From the machine's UI culture unless a test sets it.</summary>
        public static SystemLanguage systemLanguage
        {
            get => language ??= CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
            {
                "es" => SystemLanguage.Spanish,
                "de" => SystemLanguage.German,
                "it" => SystemLanguage.Italian,
                "fr" => SystemLanguage.French,
                "ru" => SystemLanguage.Russian,
                "pt" => SystemLanguage.Portuguese,
                "en" => SystemLanguage.English,
                _ => SystemLanguage.Unknown
            };
            set => language = value;
        }

        /// <summary>Set by Quit; the host decides what to do.</summary>
        public static bool QuitRequested { get; set; }

        public static void Quit() => QuitRequested = true;

        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    /// <summary>Writes to stderr.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Japanese = 22,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Unknown = 42,
    }
}
