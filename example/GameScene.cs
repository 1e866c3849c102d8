using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The engine's part: loads the scene (built in GameScene.Build.cs) and the levels, runs frames of
/// 1/60 s, and turns clicks, taps, drags and keys into what Unity would deliver. No game logic.
/// </summary>
public partial class GameScene
{
    public const float FrameTime = 1f / 60f;

    public GameObject Root { get; private set; }
    public Camera Camera { get; private set; }
    public List<LevelData> Levels { get; private set; }
    public PlayerManager PlayerManager { get; private set; }
    public LevelDataManager LevelDataManager { get; private set; }
    public NavigationManager NavigationManager { get; private set; }
    public SoundManager SoundManager { get; private set; }
    public MusicManager MusicManager { get; private set; }
    public LocalizationManager LocalizationManager { get; private set; }
    /// <summary>The sound effects' source (PlayOneShot), the ending-stars source and the music's.</summary>
    public AudioSource SoundSource { get; private set; }
    public AudioSource EndingStarsSource { get; private set; }
    public AudioSource MusicSource { get; private set; }
    public GameController GameController { get; private set; }
    public Transform GameScaler { get; private set; }
    public GameBoard GameBoard { get; private set; }
    /// <summary>Where the board's portals, exits and obstacles are placed.</summary>
    public Transform ElementsParent { get; private set; }
    public BallPool BallPool { get; private set; }
    public BallColors BallColors { get; private set; }
    public Player Player { get; private set; }
    public LevelController LevelController { get; private set; }
    public GameOverlay GameOverlay { get; private set; }
    public MenuBackground MenuBackground { get; private set; }

    /// <summary>Why the last Click, Tap or Drag did nothing; null when it went through.</summary>
    public string Message { get; private set; }

    bool endingStarsPlayed, endingStarsWasPlaying;

    /// <summary>
    /// A fresh scene: clears the engine, points PlayerPrefs at prefsPath, sets the 1080x1920
    /// screen, builds the scene under an inactive root with the levels (Levels.json unless given)
    /// and activates it once, as Unity's scene load does. Runs no frame.
    /// </summary>
    public static GameScene Load(string prefsPath, List<LevelData> levels = null)
    {
        EngineLoop.Reset();
        PlayerPrefs.FilePath = prefsPath;
        Screen.SetResolution(1080, 1920, false);
        var scene = new GameScene();
        scene.Levels = levels ?? LevelsJson.Load();
        scene.Build(scene.Levels);
        scene.Root.SetActive(true);
        return scene;
    }

    public void Frame()
    {
        EngineLoop.RunFrame(FrameTime);
        // The ending-stars clip is played with Play, not PlayOneShot: note when it starts.
        if (EndingStarsSource.isPlaying && !endingStarsWasPlaying)
            endingStarsPlayed = true;
        endingStarsWasPlaying = EndingStarsSource.isPlaying;
    }

    /// <summary>Runs frames for the given game time; stops once the game has quit.</summary>
    public void Run(float seconds)
    {
        int frames = Mathf.RoundToInt(seconds / FrameTime);
        for (int i = 0; i < frames && !Application.QuitRequested; i++)
            Frame();
    }

    /// <summary>A key held for one frame (Escape is also Android's back button).</summary>
    public void Key(KeyCode key)
    {
        Input.PressKey(key);
        Frame();
    }

    /// <summary>The app sent to the background.</summary>
    public void Leave() => EngineLoop.SendApplicationPause(true);

    /// <summary>The app brought back.</summary>
    public void Return() => EngineLoop.SendApplicationPause(false);

    /// <summary>
    /// A touch on the Nth (1-based) active, interactable button of that name; false when there is
    /// none or something drawn over it catches the touch.
    /// </summary>
    public bool Click(string name, int n = 1)
    {
        var button = Buttons().Where(b => Name(b.gameObject) == name).Skip(n - 1).FirstOrDefault();
        if (button == null)
            return Fail(n > 1 ? $"no active button {name} {n}" : $"no active button {name}");
        var cover = CoveredBy(button.gameObject);
        if (cover != null)
            return Fail($"{name} is covered by {cover}");
        Message = null;
        button.onClick.Invoke();
        return true;
    }

    /// <summary>A touch at screen pixel (x, y), origin bottom left; false when the game area is covered.</summary>
    public bool Tap(float x, float y) => Touch(x, y, Player.HandlePointerDown);

    /// <summary>A finger moved to screen pixel (x, y); false when the game area is covered.</summary>
    public bool Drag(float x, float y) => Touch(x, y, Player.HandleDrag);

    bool Touch(float x, float y, Action<BaseEventData> handler)
    {
        var cover = CoveredBy(gameInput);
        if (cover != null)
            return Fail("blocked by " + cover);
        Message = null;
        handler(new PointerEventData(null) { position = new Vector2(x, y) });
        return true;
    }

    bool Fail(string message)
    {
        Message = message;
        return false;
    }

    /// <summary>What covers the game area now (a menu, an overlay or a raycast block), or null.</summary>
    public string GameAreaCover => CoveredBy(gameInput);

    /// <summary>The active text of that name (the first), or null.</summary>
    public TextMeshProUGUI Text(string name) => Texts().FirstOrDefault(t => Name(t.gameObject) == name);

    /// <summary>Active, interactable buttons in creation order.</summary>
    public IEnumerable<Button> Buttons() =>
        UnityEngine.Object.FindObjectsOfType<Button>(true).Where(b => b.gameObject.activeInHierarchy && b.interactable);

    /// <summary>Buttons a touch can reach now (active, interactable, not covered).</summary>
    public IEnumerable<Button> ReachableButtons() => Buttons().Where(b => CoveredBy(b.gameObject) == null);

    public IEnumerable<TextMeshProUGUI> Texts() =>
        UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>(true).Where(t => t.gameObject.activeInHierarchy);

    /// <summary>
    /// The gems of each path of the level being played, from the path's start to its end; null
    /// when no level is loaded.
    /// </summary>
    public List<List<BallDriver>> Paths()
    {
        var driver = Field(LevelController, "levelDriver");
        if (driver == null)
            return null;
        return ((IEnumerable)Field(driver, "levelPaths"))
            .Cast<LevelPathDriver>().Select(p => p.GetAllBalls().ToList()).ToList();
    }

    /// <summary>The cannon's gem ready to fire and the one behind it (null while reloading).</summary>
    public Ball PrimaryBall => (Ball)Field(Player, "primaryBall");
    public Ball SecondaryBall => (Ball)Field(Player, "secondaryBall");

    /// <summary>A world point in screen pixels, rounded.</summary>
    public (int x, int y) ScreenPoint(Vector3 world)
    {
        var p = Camera.WorldToScreenPoint(world);
        return (Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y));
    }

    /// <summary>
    /// What the screen shows: texts, reachable buttons, music, sounds since the last Show, and
    /// during play the gems, the cannon and the obstacles in screen pixels.
    /// </summary>
    public string Show()
    {
        var sb = new StringBuilder();
        var texts = Texts().Where(t => !string.IsNullOrEmpty(t.text) && CoveredBy(t.gameObject, true) == null)
            .GroupBy(t => Name(t.gameObject))
            .Select(g => $"{g.Key}: {string.Join(", ", g.Select(t => t.text.Replace("\n", " / ")))}");
        sb.AppendLine("texts: " + string.Join(" | ", texts));
        var buttons = ReachableButtons().GroupBy(b => Name(b.gameObject))
            .Select(g => g.Count() > 1 ? $"{g.Key} x{g.Count()}" : g.Key);
        sb.AppendLine("buttons: " + string.Join(", ", buttons));
        sb.AppendLine($"music: {(MusicSource.clip == null ? "none" : MusicSource.clip.name)} {(MusicSource.isPlaying ? "playing" : "stopped")}");
        var sounds = SoundSource.PlayedOneShots.Select(c => c.name).ToList();
        if (endingStarsPlayed)
            sounds.Add("EndingStars");
        sb.AppendLine("sounds: " + (sounds.Count > 0 ? string.Join(", ", sounds) : "-"));
        SoundSource.PlayedOneShots.Clear();
        endingStarsPlayed = false;

        var paths = Paths();
        if (paths != null)
        {
            for (int i = 0; i < paths.Count; i++)
                sb.AppendLine($"path {i + 1}: " + (paths[i].Count > 0 ? string.Join(" ", paths[i].Select(Gem)) : "-"));
            var cannon = ScreenPoint(Player.transform.position);
            sb.AppendLine($"cannon {cannon.x},{cannon.y}: {ColorName(PrimaryBall)}, next {ColorName(SecondaryBall)}");
            var obstacles = ElementsParent.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy)
                .Select(Obstacle).Where(s => s != null).ToList();
            if (obstacles.Count > 0)
                sb.AppendLine("obstacles: " + string.Join(" ", obstacles));
            sb.AppendLine("touch: " + (GameAreaCover == null ? "game area" : "blocked by " + GameAreaCover));
        }
        return sb.ToString();
    }

    /// <summary>
    /// colour@x,y, then (Slow), (Pause) or (Reverse) for a path booster; [..] when hidden (underground
    /// or not yet on the path), * when exploding.
    /// </summary>
    string Gem(BallDriver ball)
    {
        var p = ScreenPoint(ball.GetWorldPosition());
        var booster = ball.pathBooster is { } b ? $"({b})" : "";
        var text = $"{ball.GetColor().name}@{p.x},{p.y}{booster}{(ball.IsExploding ? "*" : "")}";
        return ball.GetIsUnderground() || !ball.Debug_GetBallObj().IsVisible ? $"[{text}]" : text;
    }

    static string ColorName(Ball ball) => ball == null ? "-" : ball.ballColor.name;

    string Obstacle(Transform t)
    {
        var name = Name(t.gameObject);
        if (name == "StartPortal" || name == "EndPortal" || name == "UnderpassExit")
            return null;
        if (name == "Laser")
        {
            var a = ScreenPoint(Child(t, "CrabStart").position);
            var b = ScreenPoint(Child(t, "CrabEnd").position);
            return $"Laser@{a.x},{a.y}-{b.x},{b.y}({(Child(t, "Beam").gameObject.activeSelf ? "on" : "off")})";
        }
        var p = ScreenPoint(t.position);
        if (name == "Seashell")
            return $"Seashell@{p.x},{p.y}({(Child(t, "SeashellBooster").gameObject.activeSelf ? "open" : "closed")})";
        return $"{name}@{p.x},{p.y}";
    }

    static Transform Child(Transform t, string name) => t.Cast<Transform>().First(c => c.name == name);

    /// <summary>A clone's name without Unity's "(Clone)".</summary>
    static string Name(GameObject obj) => obj.name.Replace("(Clone)", "").Trim();

    /// <summary>
    /// The topmost active blocker (a full-screen image that catches touches; only opaque ones if
    /// asked) drawn over the target, in the canvas's drawing order (hierarchy order, later on top),
    /// or null.
    /// </summary>
    string CoveredBy(GameObject target, bool opaqueOnly = false)
    {
        var order = new Dictionary<Transform, int>();
        Walk(Root.transform, order);
        if (!order.TryGetValue(target.transform, out int targetOrder))
            return null;
        string cover = null;
        int top = targetOrder;
        foreach (var (obj, label, opaque) in blockers)
        {
            if (obj.activeInHierarchy && (opaque || !opaqueOnly) && order[obj.transform] > top && !IsUnder(target.transform, obj.transform))
            {
                top = order[obj.transform];
                cover = label;
            }
        }
        return cover;
    }

    static void Walk(Transform t, Dictionary<Transform, int> order)
    {
        order[t] = order.Count;
        foreach (Transform child in t)
            Walk(child, order);
    }

    static bool IsUnder(Transform t, Transform ancestor)
    {
        for (; t != null; t = t.parent)
            if (t == ancestor)
                return true;
        return false;
    }

    /// <summary>Reads a private field to show the game's state; never writes.</summary>
    static object Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
}
