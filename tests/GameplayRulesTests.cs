/*
 * Checks the game's core rules on small scenes built in code, by setting up a known state and then
 * triggering one rule directly or through a shot. Most tests load a level, let the chain settle,
 * then Paint colours onto its gems by letter, so which gems match is fixed before anything
 * explodes. Assertions then read exploding flags, score, shown effects and the player's saved
 * progress. Chain and Fire are the shared setup for the booster test. Chain gives a fresh painted
 * chain and the index of the gem above the cannon. Fire arms a booster by its button name, shoots
 * that gem and runs frames until something explodes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TinyLevels;

/// <summary>The rules that play and the level end rest on.</summary>
public class GameplayRulesTests
{
    [Fact]
    public void PrecomputeGivesPathPositionsTheLogListAndToothPairs()
    {
        // pointAfterIndex i puts the obstacle on the segment that ends at point i, and localT 0.5
        // puts it halfway along that segment.
        PathObstacleData Obstacle(PathObstacleType type, int after) =>
            new PathObstacleData { type = type, pointAfterIndex = after, localT = 0.5f };
        var obstacles = new List<PathObstacleData>
        {
            Obstacle(PathObstacleType.Teeth, 1), Obstacle(PathObstacleType.Log, 2),
            Obstacle(PathObstacleType.Teeth, 3), Obstacle(PathObstacleType.Teeth, 4),
        };
        // The segment lengths are 5 (a 3-4-5 triangle), then 6, 2 and 2, so the cumulative path
        // positions come out as 0, 5, 11, 13 and 15.
        var path = new LevelPathData
        {
            linePoints = new[] { new Vector2(0, 0), new Vector2(3, 4), new Vector2(3, 10), new Vector2(3, 12), new Vector2(3, 14) }
                .Select(p => new LevelLinePointData { position = p }).ToList(),
            pathObstacles = obstacles,
        };
        path.PrecomputeData(2);

        Assert.Equal(new[] { 0f, 5, 11, 13, 15 }, path.linePoints.Select(p => p.pathPosition));
        Assert.Equal(15, path.Length);
        // Each obstacle sits halfway along its segment: after point 1 it lies between 0 and 5 at
        // 2.5, after point 2 between 5 and 11 at 8, then at 12 and at 14.
        Assert.Equal(new[] { 2.5f, 8, 12, 14 }, obstacles.Select(o => o.pathPosition));
        // Only the Log obstacle lands in logObstacles; the Teeth obstacles never do.
        Assert.Equal(new[] { obstacles[1] }, path.logObstacles);
        // Tooth edges pair up in order; the odd last one is dropped.
        Assert.Equal(new[] { (obstacles[0], obstacles[2]) }, path.teethObstacleEdgePairs);
    }

    [Fact]
    public void AStadiumSweepHitsAnEdgeFlatOrAtItsEndAndMissesAlongIt()
    {
        var scene = Scenes.Fresh();
        var edge = new GameObject("Edge");
        edge.transform.SetParent(scene.GameScaler, false);
        var collider = edge.AddComponent<CustomPolygonCollider>();
        // A horizontal edge from x -1 to x 1 at y 2, in the collider's local space.
        collider.SetPoints(new List<Vector2> { new Vector2(-1, 2), new Vector2(1, 2) });

        // The 0.8 is the stadium's full width, so its radius is 0.4. Sweeping up from the origin,
        // the flat front touches y 2 when the centre has moved 1.6, and scalarPos reports that
        // distance.
        Assert.True(collider.CollidesWithStadium(Vector2.zero, Vector2.up, 5, 0.8f, out var flat));
        Assert.Equal(1.6f, flat.scalarPos, 4);
        // At x 1.2 the sweep passes 0.2 outside the edge's end at (1, 2). It therefore hits that
        // end point with its rounded side when 0.2² + (2 − y)² = 0.4², which gives y = 2 − √0.12,
        // about 1.65.
        Assert.True(collider.CollidesWithStadium(new Vector2(1.2f, 0), Vector2.up, 5, 0.8f, out var cap));
        Assert.Equal(2 - Mathf.Sqrt(0.12f), cap.scalarPos, 4);
        // A sweep running parallel to the edge 0.5 above it stays farther than the 0.4 radius, so
        // it never hits.
        Assert.False(collider.CollidesWithStadium(new Vector2(-3, 2.5f), Vector2.right, 10, 0.8f, out _));
        // Placed off its parent's origin, the edge moves by that offset once.
        edge.transform.localPosition = new Vector3(0, 1, 0);
        Assert.True(collider.CollidesWithStadium(Vector2.zero, Vector2.up, 5, 0.8f, out var moved));
        // The edge now lies at y 3, so the flat hit moves from 1.6 to 2.6; applying the offset
        // twice would give 3.6.
        Assert.Equal(2.6f, moved.scalarPos, 4);
    }

    [Fact]
    public void ThreeInARowExplodeAndTheSpecialGemExplodesTheRunsBesideIt()
    {
        var scene = Fresh(Level(3, 15));
        Load(scene, 1);
        Settle(scene, 15);
        // Letter i of the string colours gems[i], and 's' marks the special gem at index 11.
        var gems = Paint(scene, "grrrbgbbyrrsyyg", 0, 0);
        bool[] Exploding() => gems.Select(g => g.IsExploding).ToArray();

        // Gem 6 is blue with blue only at 7, a run of two, so nothing explodes and the call
        // returns false.
        Assert.False(gems[6].ExplodeIntervalIfColorMatches());
        // Gem 2 lies in the red run 1 to 3, and exactly those three start exploding.
        Assert.True(gems[2].ExplodeIntervalIfColorMatches());
        Assert.Equal(new[] { 1, 2, 3 }, Enumerable.Range(0, 15).Where(i => Exploding()[i]));
        // The special gem at 11 explodes itself and the whole runs on each side, red 9 to 10 and
        // yellow 12 to 13, although each is only two long. Gem 8 stays even though it is yellow,
        // because red separates it from 12.
        gems[11].HandleColorAbilityBall();
        Assert.Equal(new[] { 1, 2, 3, 9, 10, 11, 12, 13 }, Enumerable.Range(0, 15).Where(i => Exploding()[i]));
    }

    [Fact]
    public void GapsCloseAndAGapWithMatchingEndsPullsBackIntoCombosScoredAtRisingMultipliers()
    {
        var scene = Fresh(Level(3, 15));
        Load(scene, 1);
        Settle(scene, 15);

        // Unlike ends: the rear pushes on and the gap closes.
        var gems = Paint(scene, "ybrrrgy", 0, 0);
        // Exploding the red run 2 to 4 scores 3 × 10 = 30. It leaves blue at 1 facing green at 5,
        // which do not match, so the rear of the chain simply closes the gap.
        gems[3].ExplodeIntervalIfColorMatches();
        var effects = new HashSet<string>();
        for (int i = 0; i < 240; i++)
        {
            scene.Frame();
            effects.UnionWith(Effects(scene));
        }
        Assert.Equal(30, Score(scene));
        // Once the gap is closed, gems 1 and 5 sit one gem spacing apart, 0.8 along the path.
        Assert.Equal(0.8f, gems[5].pathPosition - gems[1].pathPosition, 2);
        Assert.DoesNotContain(effects, e => e.StartsWith("COMBO"));

        // Like ends pull back: b b b at 1.5 times (combo 2), then g g g at twice (combo 3).
        gems = Paint(scene, "gbbrrrbgg", 0, 0);
        // Red 3 to 5 scores 30. Then blue 1 to 2 meets blue 6 for three at 30 × 1.5 = 45, and
        // green 0 meets green 7 to 8 for 30 × 2 = 60.
        gems[4].ExplodeIntervalIfColorMatches();
        for (int i = 0; i < 180; i++)
        {
            scene.Frame();
            effects.UnionWith(Effects(scene));
        }
        Assert.Equal(30 + 30 + 45 + 60, Score(scene));
        Assert.Contains("COMBO x2", effects);
        Assert.Contains("COMBO x3", effects);
        // Of the 15 gems, 3 went in the first part and 9 in the second, leaving 3.
        Assert.Equal(3, scene.Paths()[0].Count);
    }

    [Fact]
    public void StarsFollowTheirConditionsWhenTheLevelIsCleared()
    {
        var shot = Level(1, 3);
        shot.stars = new() { Star(LevelStarCondition.CompleteLevel), Star(LevelStarCondition.Score, 40), Star(LevelStarCondition.LongestCombo, 2) };
        var combos = Level(3, 9);
        combos.stars = new() { Star(LevelStarCondition.LongestCombo, 3), Star(LevelStarCondition.NumberOfCombos, 1), Star(LevelStarCondition.NumberOfCombos, 2) };
        var scene = Fresh(shot, combos);
        Load(scene, 1);
        Clear(scene);
        bool[] Stars(int level) => Enumerable.Range(0, 3).Select(scene.PlayerManager.levelStatuses[level].GetStar).ToArray();
        // Clearing with a single shot earns the complete star and the score-40 star, but not a
        // longest combo of 2.
        Assert.Equal(new[] { true, true, false }, Stars(1));

        Then(scene, "Next");
        var gems = Settle(scene, 9);
        Paint(scene, "gbbrrrbgg", 0, 0);
        gems[4].ExplodeIntervalIfColorMatches();
        RunUntil(scene, () => scene.Text("SuccessScore") != null);
        // The same pull-back as in the combo test reaches combo 3 and earns the first two stars.
        // The third star, which needs two combos, stays unearned, so the whole run of pull-backs
        // counts as one combo.
        Assert.Equal(new[] { true, true, false }, Stars(2));
    }

    [Fact]
    public void ClearsPayScoreOver100UnlockTheNextAndPastABonusWhichRewardsOnlyItsFirstClear()
    {
        var bonus = Level(1, 3);
        bonus.isBonusLevel = true;
        bonus.bonusLevelReward = new BonusLevelReward { booster = BoosterType.Destroyer, quantity = 2 };
        var scene = Fresh(Level(1, 3), bonus, Level(1, 3), Level(1, 3));
        var player = scene.PlayerManager;
        Load(scene, 1);
        int score = Clear(scene);
        // Coins are the score divided by 100 with the remainder dropped; for example, a score of
        // 250 pays 2.
        Assert.Equal(score / 100, player.coins.Value);
        // Clearing the level before a bonus level unlocks both the bonus and the level after it,
        // but nothing beyond.
        Assert.True(player.levelStatuses[2].GetIsUnlocked() && player.levelStatuses[3].GetIsUnlocked());
        Assert.False(player.levelStatuses[4].GetIsUnlocked());

        Then(scene, "Next");
        int coins = player.coins.Value;
        score = Clear(scene);
        Assert.Equal(coins + score / 100, player.coins.Value);
        Assert.Equal(3, player.boosterCounts[BoosterType.Destroyer].Value);
        Assert.Equal(3, player.starsCount.Value);

        Then(scene, "Restart");
        Clear(scene);
        // A second clear of the bonus level adds no more Destroyers.
        Assert.Equal(3, player.boosterCounts[BoosterType.Destroyer].Value);
    }

    /// <summary>A fresh chain of 15, and the index of the gem above the cannon.</summary>
    static (GameScene scene, List<BallDriver> gems, int k) Chain()
    {
        var scene = Fresh(Level(3, 15));
        Load(scene, 1);
        var gems = Settle(scene, 15);
        int k = Above(scene);
        // The repeating g, b, y pattern never puts two like colours side by side, so only the
        // booster can make gems explode.
        Paint(scene, "gbygbygbygbygby", k, k);
        return (scene, gems, k);
    }

    /// <summary>Arms the booster, fires it at gem k and runs until gems explode.</summary>
    static void Fire(GameScene scene, string booster, List<BallDriver> gems, int k)
    {
        scene.Click(booster);
        scene.Frame();
        FireAt(scene, gems[k]);
        // Stops at the first explosion, so the checks see which gems the booster itself set
        // exploding.
        RunUntil(scene, () => gems.Any(g => g.IsExploding));
    }

    [Fact]
    public void TheBombClearsARadiusTheColourDestroyerAColourAndTheLaserALine()
    {
        // Bomb: every gem within 4 of the one hit.
        var (scene, gems, k) = Chain();
        Fire(scene, "Bomb", gems, k);
        var hit = gems[k].GetPosition();
        foreach (var g in gems)
        {
            float d = Vector2.Distance(g.GetPosition(), hit);
            // A band from 3.9 to 4.1 is left unchecked. Outside that band, a gem must explode
            // exactly when it lies closer than 4 to the hit gem.
            if (d < 3.9f || d > 4.1f)
                Assert.Equal(d < 4, g.IsExploding);
        }

        // Colour destroyer: every gem of the hit gem's colour.
        (scene, gems, k) = Chain();
        // The pattern has no red, so these three become the only red gems; k must lie between 5
        // and 10 for all three indices to exist.
        foreach (int i in new[] { k - 5, k, k + 4 })
            gems[i].Debug_GetBallObj().Init(Colour('r'));
        Fire(scene, "ColorDestroyer", gems, k);
        Assert.Equal(new[] { k - 5, k, k + 4 }, Enumerable.Range(0, 15).Where(i => gems[i].IsExploding));

        // Lightning laser: the gems within 0.9 of the line the cannon points along.
        (scene, gems, k) = Chain();
        scene.Click("LightningBolt");
        scene.Frame();
        var cannon = scene.ScreenPoint(scene.Player.transform.position);
        // The tap lands 600 pixels straight above the cannon, aiming the laser upward; the check
        // below takes that line to be x = 0.
        scene.Tap(cannon.x, cannon.y + 600);
        Assert.Equal(gems.Where(g => Mathf.Abs(g.GetPosition().x) < 0.9f), gems.Where(g => g.IsExploding));
        // This check also rules out an empty match: at least two gems must lie on the line.
        Assert.InRange(gems.Count(g => g.IsExploding), 2, 3);

        // A reset while the beam still shows leaves the cannon loading afresh.
        scene.LevelController.ResetLevel(false);
        // Two seconds after a reset made while the beam still shows, both the primary and the
        // secondary ball are loaded again.
        scene.Run(2);
        Assert.NotNull(scene.PrimaryBall);
        Assert.NotNull(scene.SecondaryBall);
    }
}
