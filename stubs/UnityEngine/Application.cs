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

        public static bool isPlaying => true;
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
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42,
    }
}
