using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Small levels made in code, and the moves that start and arrange them. Board space: the cannon
/// stands at the origin unless given; the default path runs along y = 3 above it from x = -6 to
/// x = 6, then down to (6, -7).
/// </summary>
public static class TinyLevels
{
    public static LevelData Level(int colours, int gems, Vector2[] points = null, float speed = 1)
    {
        var level = ScriptableObject.CreateInstance<LevelData>();
        level.player = new PlayerData();
        level._enabledBallColorsCount = colours;
        points ??= new[] { new Vector2(-6, 3), new(6, 3), new(6, -7) };
        var linePoints = points.Select(p => new LevelLinePointData { position = p }).ToList();
        level.levelPaths = new() { new LevelPathData { numberOfBalls = gems, speedCoefficient = speed, linePoints = linePoints } };
        return level;
    }

    /// <summary>A new game with these levels from index 1 (index 0, the tutorial level, is a filler).</summary>
    public static GameScene Fresh(params LevelData[] levels) =>
        Scenes.Fresh(new[] { Level(3, 10) }.Concat(levels).ToList());

    /// <summary>Starts a level as a player does: unlocked, its page and button, Play.</summary>
    public static void Start(GameScene scene, int index)
    {
        scene.PlayerManager.levelStatuses[index].SetUnlocked();
        // From the main menu, Play opens the level select first.
        if (scene.Click("Play"))
            scene.Run(1);
        scene.Click("Page" + (index / 20 + 1));
        scene.Run(0.6f);
        scene.Click("LevelButton", index % 20 + 1);
        scene.Run(1);
        scene.Click("Play");
        scene.Run(1);
    }

    /// <summary>Loads an unlocked level straight from the main menu, for rule checks.</summary>
    public static void Load(GameScene scene, int index)
    {
        scene.PlayerManager.levelStatuses[index].SetUnlocked();
        scene.NavigationManager.HideMenu();
        scene.GameController.LoadLevel(index, false);
        scene.Run(0.1f);
    }

    /// <summary>From a level-end menu: that button, then Play on the level info.</summary>
    public static void Then(GameScene scene, string button)
    {
        scene.Click(button);
        scene.Run(2.5f);
        scene.Click("Play");
    }

    /// <summary>Runs frames until the condition holds; fails after a minute of game time.</summary>
    public static void RunUntil(GameScene scene, System.Func<bool> condition)
    {
        for (int i = 0; !condition(); i++)
        {
            Xunit.Assert.True(i < 3600, "timed out");
            scene.Frame();
        }
    }

    /// <summary>Runs until every gem of path 1 is made and on the path.</summary>
    public static List<BallDriver> Settle(GameScene scene, int gems)
    {
        RunUntil(scene, () => scene.Paths()[0].Count >= gems && scene.Paths()[0][0].pathPosition >= 0.3f);
        return scene.Paths()[0];
    }

    /// <summary>The index in path 1 of the gem nearest above the cannon.</summary>
    public static int Above(GameScene scene)
    {
        var x = scene.Player.transform.localPosition.x;
        var gems = scene.Paths()[0];
        return gems.IndexOf(gems.OrderBy(g => Mathf.Abs(g.GetPosition().x - x)).First());
    }

    /// <summary>
    /// Colours path 1 from its start, a letter a gem (r g b y p o by name, s the special gem),
    /// with pattern[at] on gem k; the gems around it get o and p in turn (patterns use neither).
    /// </summary>
    public static List<BallDriver> Paint(GameScene scene, string pattern, int at, int k)
    {
        var gems = scene.Paths()[0];
        for (int i = 0; i < gems.Count; i++)
        {
            int j = i - k + at;
            gems[i].Debug_GetBallObj().Init(Colour(j >= 0 && j < pattern.Length ? pattern[j] : "op"[i % 2]));
        }
        return gems.Skip(k - at).Take(pattern.Length).ToList();
    }

    public static BallColor Colour(char c) =>
        c == 's' ? BallColors.i.specialBoosterBallColor : BallColors.i.normalBallColors.First(n => n.name[0] == c);

    public static void FireAt(GameScene scene, BallDriver target)
    {
        var (x, y) = scene.ScreenPoint(target.GetWorldPosition());
        scene.Tap(x, y);
    }

    /// <summary>Fires at a single-colour chain of three gems, which clears it.</summary>
    public static void Shoot(GameScene scene)
    {
        var gems = Settle(scene, 3);
        RunUntil(scene, () => scene.PrimaryBall != null);
        FireAt(scene, gems[2]);
    }

    /// <summary>Shoot, then run until the success menu has counted up; returns the score.</summary>
    public static int Clear(GameScene scene)
    {
        Shoot(scene);
        RunUntil(scene, () => scene.Text("SuccessScore") != null);
        scene.Run(2.5f);
        return Score(scene);
    }

    public static bool Played(GameScene scene, string clip) => scene.SoundSource.PlayedOneShots.Any(c => c.name == clip);

    /// <summary>The floating score, combo and path booster texts shown now.</summary>
    public static List<string> Effects(GameScene scene) =>
        scene.Texts().Where(t => t.name.StartsWith("ScoreEffectText")).Select(t => t.text).ToList();

    public static LevelStarData Star(LevelStarCondition condition, int value = 0) =>
        new LevelStarData { condition = condition, value = value };

    public static int Score(GameScene scene) => int.Parse(scene.Text("BannerScore").text.Replace(" ", ""));
}
