using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.UI;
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

    /// <summary>A touch on the Nth button of that name, which must land, then a second of frames.</summary>
    public static void Click(GameScene scene, string name, int n = 1)
    {
        Assert.True(scene.Click(name, n), scene.Message);
        scene.Run(1);
    }

    /// <summary>The sprite of the image of that name, shown or not.</summary>
    public static string Sprite(string image) => UnityEngine.Object.FindObjectsOfType<Image>(true).First(i => i.name == image).sprite.name;
}
