/*
 * Each test builds a small level with TinyLevels, starts a fresh scene on it and drives frames,
 * taps and drags, then checks gem positions on scene.Paths, the score, sounds and effect texts.
 * Gems are placed and coloured with Paint, so a shot's target and its outcome are known in
 * advance. A fixed random seed keeps timed choices the same on every run. Stops tells whether a
 * shot hit an obstacle from the ObstacleHit sound, and Part and Active reach into board elements
 * and UI images by name, inactive ones included.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TinyLevels;

/// <summary>Play, path boosters, boosters, obstacles and the moving tooth.</summary>
public class PlayJobsTests
{
    /// <summary>
    /// Searches inactive images too, so a banner star that is switched off is still found and
    /// reported as not active in the hierarchy.
    /// </summary>
    static bool Active(string name) =>
        Object.FindObjectsOfType<Image>(true).First(i => i.name == name).gameObject.activeInHierarchy;

    [Fact]
    public void TheChainRollsInAndShotsAimSwapInsertMatchAndPullBackIntoCombos()
    {
        var level = Level(3, 15);
        // Three star conditions: a score of 50, a longest combo of 2, and finishing the level.
        level.stars = new() { Star(LevelStarCondition.Score, 50), Star(LevelStarCondition.LongestCombo, 2), Star(LevelStarCondition.CompleteLevel) };
        var scene = Fresh(level);
        Start(scene, 1);

        // Fast from the start portal, then slowing down.
        var front = scene.Paths()[0].Last();
        // The front gem's movement in one frame just after the start must be more than five times
        // its movement in one frame once the chain has settled.
        float before = front.pathPosition;
        scene.Frame();
        float early = front.pathPosition - before;
        Settle(scene, 15);
        before = front.pathPosition;
        scene.Frame();
        Assert.True(early > 5 * (front.pathPosition - before));

        var cannon = scene.ScreenPoint(scene.Player.transform.position);
        // Dragging 400 pixels to the right of the cannon aims right, so the loaded ball shifts
        // more than 0.5 world units to the right of the cannon.
        scene.Drag(cannon.x + 400, cannon.y);
        Assert.True(scene.PrimaryBall.WorldPosition.x > scene.Player.transform.position.x + 0.5f);

        // Tapping the cannon swaps; a shot while the swap runs is ignored.
        var (primary, secondary) = (scene.PrimaryBall, scene.SecondaryBall);
        scene.SoundSource.PlayedOneShots.Clear();
        scene.Tap(cannon.x, cannon.y);
        // The second tap lands 500 pixels above the cannon while the swap is still running.
        scene.Tap(cannon.x, cannon.y + 500);
        scene.Run(0.35f);
        Assert.Same(secondary, scene.PrimaryBall);
        Assert.Same(primary, scene.SecondaryBall);
        Assert.False(Played(scene, "Fire"));

        // "gbbrrbg" has r at 3 and 4, so a red fired at run[3] makes three reds; they pop and
        // leave b b b touching, which gives the combo.
        var run = Paint(scene, "gbbrrbg", 3, Above(scene));
        scene.PrimaryBall.Init(Colour('r'));
        FireAt(scene, run[3]);
        scene.Run(0.2f);
        // Fifteen gems plus the inserted red make 16 before anything pops.
        Assert.Equal(16, scene.Paths()[0].Count);

        bool combo = false, shaken = false;
        // The combo text and the camera shake may show only briefly, so each of 120 frames is
        // checked and the flags accumulate.
        for (int i = 0; i < 120; i++)
        {
            scene.Frame();
            combo |= Effects(scene).Contains("COMBO x2");
            shaken |= scene.Camera.transform.position != new Vector3(0, 0, -10);
        }
        Assert.True(combo && shaken);
        // r r r, then b b b at 1.5 times; the g g left behind have closed up.
        Assert.Equal(75, Score(scene));
        // 16 minus three reds and three blues leaves 10.
        Assert.Equal(10, scene.Paths()[0].Count);
        Assert.Equal(0.8f, run[6].pathPosition - run[0].pathPosition, 2);
        // A score of 75 passes 50 and combo x2 meets 2, so the first two banner stars are on; the
        // level is not finished, so the third is off.
        Assert.True(Active("BannerStar1") && Active("BannerStar2") && !Active("BannerStar3"));
    }

    [Fact]
    public void EveryFifteenSecondsAGemCarriesAPathBoosterThatActsForFourSecondsWhenItExplodes()
    {
        // A fixed seed makes the carrier gem and the booster type the same on each run.
        Random.InitState(7);
        var scene = Fresh(Level(3, 15));
        Start(scene, 1);
        // The fifteen seconds are counted from 0.6 s before Start returns, so 14.9 s after that
        // point no gem carries a booster yet, and 0.3 s later exactly one does.
        float loaded = Time.time - 0.6f;
        var gems = Settle(scene, 15);
        Paint(scene, "gbyrgbyrgbyrgby", 0, 0);
        RunUntil(scene, () => Time.time >= loaded + 14.9f);
        Assert.True(gems.All(g => g.pathBooster == null));
        scene.Run(0.3f);
        var carrier = gems.Single(g => g.pathBooster != null);
        var booster = carrier.pathBooster.Value;

        // A colour destroyer fired at a gem of the carrier's colour explodes the carrier too.
        var target = gems[Above(scene)];
        // If the target is not the carrier, it is recoloured to the carrier's colour so that the
        // colour destroyer reaches both.
        if (target != carrier)
            target.Debug_GetBallObj().Init(carrier.GetColor());
        scene.Click("ColorDestroyer");
        scene.Frame();
        // Cleared after the booster click, so the PathBooster sound found later comes from the
        // explosion.
        scene.SoundSource.PlayedOneShots.Clear();
        FireAt(scene, target);
        scene.Run(0.6f);
        Assert.Contains(scene.LocalizationManager.GetPathBooster(booster), Effects(scene));
        Assert.True(Played(scene, "PathBooster" + booster));

        // The rear segment's speed: a quarter, none or backwards for 4 s, then normal again.
        float Moved()
        {
            var rear = scene.Paths()[0][0];
            float start = rear.pathPosition;
            scene.Run(1);
            return rear.pathPosition - start;
        }
        // Normal speed is 0.8 per second, as the last check shows, so Slow gives 0.2, Pause gives
        // 0 and any other type gives -0.8, each checked to one decimal place.
        Assert.Equal(booster == PathBoosterType.Slow ? 0.2f : booster == PathBoosterType.Pause ? 0 : -0.8f, Moved(), 1);
        // The measured second plus 2.8 s brings the four seconds to their end, so the next
        // measured second runs at normal speed.
        scene.Run(2.8f);
        Assert.Equal(0.8f, Moved(), 1);
    }

    [Fact]
    public void BoosterButtonsArmASpentBoosterThatBlinksUntilUsedAndSkin3DealsTheSpecialGem()
    {
        var level = Level(3, 15);
        level.player.position = new Vector2(3, 0);
        var scene = Fresh(level);
        // Skin 3 is the skin that deals the special gem.
        scene.PlayerManager.activeSkinId.Value = 3;
        Start(scene, 1);
        Settle(scene, 15);

        // Gems dealt: two at the start, one after each shot; the 20th is the special gem.
        var cannon = scene.ScreenPoint(scene.Player.transform.position);
        void Shot()
        {
            scene.Tap(cannon.x, 0);
            scene.Run(0.35f);
        }
        int shots = 0;
        // Shots continue until the secondary slot holds the special gem: 2 gems at the start plus
        // 18 dealt after shots make it the 20th.
        for (; scene.SecondaryBall.ballColor.type != BallType.SpecialBooster; shots++)
            Shot();
        Assert.Equal(18, shots);
        // This shot moves the special gem into the primary slot, ready for FireAt.
        Shot();
        var run = Paint(scene, "ybbrrgy", 3, Above(scene));
        FireAt(scene, run[3]);
        scene.Run(0.5f);
        // The special gem explodes the gem it hits but not run[0] or run[6], three places to
        // either side.
        Assert.True(run[3].IsExploding && !run[0].IsExploding && !run[6].IsExploding);

        var button = scene.Buttons().First(b => b.name == "Bomb").GetComponent<CanvasGroup>();
        Assert.Equal("x1", scene.Text("BombCount").text);
        scene.Click("Bomb");
        scene.Run(0.3f);
        // Pressing spends one bomb at once and loads it; the button's alpha drops below 1 while
        // the bomb waits to be fired.
        Assert.Equal("x0", scene.Text("BombCount").text);
        Assert.Equal("Bomb", scene.PrimaryBall.ballColor.name);
        Assert.True(button.alpha < 1);

        FireAt(scene, scene.Paths()[0].Last());
        scene.Run(1);
        // After the bomb is fired and a second has passed, the button is back at full alpha.
        Assert.Equal(1, button.alpha);
        // With none left the button does nothing.
        scene.SoundSource.PlayedOneShots.Clear();
        // Click reports success, with scene.Message shown on failure, so the missing UseBooster
        // sound and bomb below come from the empty count and not from a missed click.
        Assert.True(scene.Click("Bomb"), scene.Message);
        scene.Run(0.3f);
        Assert.False(Played(scene, "UseBooster"));
        Assert.NotEqual("Bomb", scene.PrimaryBall.ballColor.name);
        Assert.Equal("x0", scene.Text("BombCount").text);
    }

    /// <summary>A child of the board element whose name starts so.</summary>
    static GameObject Part(GameScene scene, string element, string child) => scene.ElementsParent.Cast<Transform>()
        .First(t => t.name.StartsWith(element)).Cast<Transform>().First(c => c.name == child).gameObject;

    /// <summary>Fires at a board point and tells whether the gem stopped there (the hit sound).</summary>
    static bool Stops(GameScene scene, Vector2 board)
    {
        scene.SoundSource.PlayedOneShots.Clear();
        // The board point goes through GameScaler into world space, then to the screen point that
        // is tapped.
        var (x, y) = scene.ScreenPoint(scene.GameScaler.TransformPoint(board));
        scene.Tap(x, y);
        scene.Run(0.45f);
        // 0.45 s lets the shot reach its point; ObstacleHit among the sounds is taken as the shot
        // having stopped.
        return Played(scene, "ObstacleHit");
    }

    [Fact]
    public void ObstaclesStopShotsWhileCloudsAndUnderpassesHideAndOpenSeashellsGiveTheirBooster()
    {
        // An underpass from (-1, 3) to (1, 3) above the cannon, a log at (6, -2).
        var level = Level(3, 15, new[] { new Vector2(-6, 3), new(-1, 3), new(1, 3), new(6, 3), new(6, -7) });
        var path = level.levelPaths[0];
        path.linePoints[1].isUnderpass = path.linePoints[2].isUnderpass = true;
        // pointAfterIndex 4 with localT 0.5 puts the log halfway from (6, 3) to (6, -7), at (6,
        // -2).
        path.pathObstacles.Add(new PathObstacleData { type = PathObstacleType.Log, pointAfterIndex = 4, localT = 0.5f });
        level.solidObstacles.Add(new SolidObstacleData { type = SolidObstacleType.SOLID_OBSTACLE_TYPE_STONE, id = 1, position = new(0, -3) });
        level.laserObstacles.Add(new LaserObstacleData { startPosition = new(-4, -3), endPosition = new(-2, -3) });
        // The shell stays closed for its first 3 s, so the first shot at (3, -3) passes through
        // it; once open, it stays open for 30 s.
        level.seashells.Add(new SeashellData { booster = BoosterType.ColorDestroyer, position = new(3, -3), timeClosed = 3, timeOpened = 30 });
        level.cloudsObstacles.Add(new CloudsObstacleData { y = 5 });
        var scene = Fresh(level);
        Start(scene, 1);
        scene.Run(0.4f);

        var beam = Part(scene, "Laser", "Beam");
        // The laser beam is on at first and blocks (-3, -3); after it switches off, the same point
        // lets shots through.
        Assert.True(beam.activeSelf && Stops(scene, new Vector2(-3, -3)));
        Assert.False(Stops(scene, new Vector2(3, -3)));
        RunUntil(scene, () => !beam.activeSelf);
        Assert.False(Stops(scene, new Vector2(-3, -3)));
        Assert.True(Stops(scene, new Vector2(0, -3)) && Stops(scene, new Vector2(6, -2)));
        var clouds = scene.ElementsParent.Cast<Transform>().Single(t => t.name.StartsWith("Clouds"));
        // The clouds sit at the y given in their data.
        Assert.Equal(5, clouds.localPosition.y);

        // Gems in the underpass are hidden and let shots through.
        var gems = Settle(scene, 15);
        var hidden = gems[Above(scene)];
        // The gem above the cannon sits in the underpass between points 1 and 2, hidden with its
        // sprite renderer off.
        Assert.True(hidden.GetIsUnderground() && !hidden.Debug_GetBallObj().GetComponent<SpriteRenderer>().enabled);
        Assert.False(Stops(scene, hidden.GetPosition()));
        // Still 15 gems: the shot passed the hidden gem without joining the chain.
        Assert.Equal(15, scene.Paths()[0].Count);

        // The shell has opened: a hit closes it and loads its booster, none spent.
        Assert.True(Stops(scene, new Vector2(3, -3)));
        scene.Run(0.3f);
        Assert.Equal("ColorDestroyer", scene.PrimaryBall.ballColor.name);
        Assert.Equal("x1", scene.Text("ColorDestroyerCount").text);
        // After the hit, the shell's booster display is switched off.
        Assert.False(Part(scene, "Seashell", "SeashellBooster").activeSelf);
    }

    [Fact]
    public void AToothMovesToAndFroBetweenItsPairsPathPositionsAndStopsShots()
    {
        var level = Level(3, 15);
        // Teeth after points 1 and 2, each halfway along its segment, give one tooth that moves
        // between the two positions.
        foreach (int after in new[] { 1, 2 })
            level.levelPaths[0].pathObstacles.Add(new PathObstacleData { type = PathObstacleType.Teeth, pointAfterIndex = after, localT = 0.5f, teethSpeed = 2 });
        var scene = Fresh(level);
        Load(scene, 1);
        var tooth = scene.ElementsParent.Cast<Transform>().Single(t => t.name.StartsWith("Tooth"));

        // From (0, 3) along the path to the corner (6, 3), down to (6, -2) and back.
        var along = new List<float>();
        for (int i = 0; i < 600; i++)
        {
            scene.Frame();
            var p = tooth.localPosition;
            Assert.True(p.y == 3 && p.x >= 0 && p.x <= 6 || p.x == 6 && p.y <= 3 && p.y >= -2);
            // Distance along the path from (0, 3): x along the top row, then 6 plus the drop below
            // y = 3 down the side, so (6, -2) gives 6 + 3 + 2 = 11.
            along.Add(p.x + 3 - p.y);
        }
        Assert.Equal(0, along.Min(), 1);
        Assert.Equal(11, along.Max(), 1);
        // A last value under 9 shows the tooth away from the far end after 600 frames.
        Assert.True(along.Last() < 9);

        Assert.True(Stops(scene, tooth.localPosition));
        // The stopped shot added no gem to the chain.
        Assert.Equal(15, scene.Paths()[0].Count);
    }
}
