using System.Collections.Generic;
using System.IO;
using Xunit;

// The engine stand-in, the managers and DOTween are static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Fresh scenes for the tests, each with its own progress file, through the example's scene.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// A new game with no progress, started and on the main menu; levels default to Levels.json.
    /// </summary>
    public static GameScene Fresh(List<LevelData> levels = null)
    {
        var scene = GameScene.Load(Path.GetTempFileName(), levels);
        scene.Run(1f);
        return scene;
    }

    /// <summary>
    /// The same game started again from its saved progress, as after quitting the app.
    /// </summary>
    public static GameScene Restart(string prefsPath, List<LevelData> levels = null)
    {
        var scene = GameScene.Load(prefsPath, levels);
        scene.Run(1f);
        return scene;
    }
}
