/*
 * Loads the scene from the progress file, runs its first half second, then reads commands from
 * standard input one line at a time. Each non-blank line is echoed, split on spaces and handed to
 * Run, which calls the matching GameScene action. A failed action prints the scene's Message, and
 * an unknown or malformed command prints the usage line.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Runs the game on typed commands from standard input, one a line, until the input ends or the
/// game quits. The first argument, if given, is the progress file (default game.prefs).
/// </summary>
public static class Program
{
    const string Usage = "commands: click NAME [N], tap X Y, drag X Y, key NAME, wait SECONDS, leave, return, show";

    public static void Main(string[] args)
    {
        var scene = GameScene.Load(args.Length > 0 ? args[0] : "game.prefs");
        // 0.5 s at 1/60 s per frame rounds to 30 frames.
        scene.Run(0.5f);

        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            Console.WriteLine("> " + line.Trim());
            var message = Run(scene, words);
            if (message != null)
                Console.WriteLine(message);
        }
    }

    /// <summary>Carries out one command; returns what to tell the user, or null.</summary>
    static string Run(GameScene scene, string[] words)
    {
        // Index 0 is the command word and stays 0; a word that does not parse also leaves 0, so
        // "tap a b" taps at 0,0.
        var numbers = new float[words.Length];
        for (int i = 1; i < words.Length; i++)
            float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]);
        // Success prints nothing; a failure prints the reason GameScene stored in Message.
        string Result(bool done) => done ? null : scene.Message;

        switch (words[0])
        {
            // N below 1 falls through to the usage text; a fractional N such as 2.7 is truncated
            // to 2.
            case "click" when words.Length == 2 || words.Length == 3 && numbers[2] >= 1:
                return Result(scene.Click(words[1], words.Length == 3 ? (int)numbers[2] : 1));
            case "tap" when words.Length == 3:
                return Result(scene.Tap(numbers[1], numbers[2]));
            case "drag" when words.Length == 3:
                return Result(scene.Drag(numbers[1], numbers[2]));
            case "key" when words.Length == 2:
                if (!Enum.TryParse(words[1], true, out KeyCode key))
                    return "no such key " + words[1];
                scene.Key(key);
                return null;
            case "wait" when words.Length == 2:
                scene.Run(numbers[1]);
                return null;
            case "leave":
                scene.Leave();
                return null;
            case "return":
                scene.Return();
                return null;
            case "show":
                Console.Write(scene.Show());
                return null;
        }
        // Unknown commands and wrong word counts both end here.
        return Usage;
    }
}
