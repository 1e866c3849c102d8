/*
 * Plays whole game flows through button clicks, key presses and timed runs of frames, then checks
 * what is shown on screen and what the player has saved. It covers clearing a level, failing one,
 * pausing, and the tutorial. The end screens count their numbers up, so each test waits until a
 * screen appears and then waits longer before reading it. Most flows end by following a button
 * onward, such as Next, Restart, Shop or Menu, and check where the player lands.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TinyLevels;

/// <summary>Level cleared, level failed, pause and the tutorial.</summary>
public class LevelEndJobsTests
{
    /// <summary>
    /// Trims '+' only from the ends and removes spaces, so "+1 250" reads as 1250.
    /// </summary>
    static int Number(GameScene scene, string text) => int.Parse(scene.Text(text).text.Trim('+').Replace(" ", ""));

    [Fact]
    public void ClearingALevelScoresTheRestOfThePathSavesStarsUnlocksPaysAndOffersNextReplayAndMenu()
    {
        var scene = Fresh(Level(1, 3), Level(1, 3));
        Start(scene, 1);
        Shoot(scene);
        scene.Run(1);
        // The single shot alone already scores more than 40.
        Assert.True(Score(scene) > 40);
        RunUntil(scene, () => scene.Text("SuccessScore") != null);
        // The success score shows 0 when it first appears and counts up, so it is read again after
        // 2.5 seconds.
        Assert.Equal(0, Number(scene, "SuccessScore"));
        scene.Run(2.5f);
        int score = Number(scene, "SuccessScore");
        Assert.Equal(Score(scene), score);
        // Coins are the score divided by 100, rounded down, both as shown and as paid to the
        // player.
        Assert.Equal(score / 100, Number(scene, "SuccessCoins"));
        Assert.Equal(score / 100, scene.PlayerManager.coins.Value);
        Assert.Equal(3, scene.PlayerManager.levelStatuses[1].GetStarCount());
        Assert.Equal(3, scene.PlayerManager.starsCount.Value);
        Assert.True(scene.PlayerManager.levelStatuses[2].GetIsUnlocked());

        // Next: the next level's goals, then play.
        scene.Click("Next");
        scene.Run(2.5f);
        // The title shows one more than the level index: index 2 is titled LEVEL 3, just as index
        // 1 is titled LEVEL 2 in the pause test.
        Assert.Equal("LEVEL 3", scene.Text("LevelInfoTitle").text);
        scene.Click("Play");
        Clear(scene);
        // Replay: the same level again.
        scene.Click("Restart");
        scene.Run(2.5f);
        Assert.Equal("LEVEL 3", scene.Text("LevelInfoTitle").text);
        // Restart sets the score back to 0 before Play is pressed.
        Assert.Equal(0, Score(scene));
        scene.Click("Play");
        Clear(scene);
        scene.Click("Menu");
        scene.Run(1.5f);
        Assert.Contains("LevelButton", scene.ReachableButtons().Select(b => b.name));
    }

    [Fact]
    public void AChainReachingTheEndFailsTheLevelPaysItsCoinsAndOffersReplayShopAndMenu()
    {
        var scene = Fresh(Level(1, 40, speed: 3));
        Start(scene, 1);
        scene.Run(1);
        FireAt(scene, scene.Paths()[0][Above(scene)]);
        void Fail()
        {
            RunUntil(scene, () => scene.Text("FailedScore") != null);
            // The extra 2 seconds let the failed score finish counting up before it is read.
            scene.Run(2);
        }
        Fail();
        int score = Number(scene, "FailedScore");
        // A score of at least 100 means the coin checks below expect at least one coin.
        Assert.True(score >= 100);
        Assert.Equal(score / 100, Number(scene, "FailedCoins"));
        Assert.Equal(score / 100, scene.PlayerManager.coins.Value);

        scene.Click("Restart");
        scene.Run(1.5f);
        // Restart removes the cover over the game area.
        Assert.Null(scene.GameAreaCover);
        Assert.Equal(0, Score(scene));
        Fail();
        scene.Click("Shop");
        scene.Run(1.5f);
        Assert.Contains("BuyBomb", scene.ReachableButtons().Select(b => b.name));

        scene.Click("Back");
        scene.Run(1);
        Start(scene, 1);
        Fail();
        scene.Click("Menu");
        scene.Run(1.5f);
        Assert.Contains("LevelButton", scene.ReachableButtons().Select(b => b.name));
    }

    [Fact]
    public void PauseButtonBackKeyAndLeavingPauseAndTheMenuResumesRestartsOrLeaves()
    {
        var scene = Fresh(Level(3, 15), Level(1, 3));
        Start(scene, 1);
        var front = scene.Paths()[0].Last();
        // How far the chain's last gem moves along the path in the given time; 0 means the chain
        // is held still.
        float Moved(float seconds)
        {
            float before = front.pathPosition;
            scene.Run(seconds);
            return front.pathPosition - before;
        }

        scene.Click("Pause");
        Assert.Equal(0, Moved(1));
        Assert.Equal("LEVEL 2", scene.Text("PauseLevel").text);
        scene.Click("Resume");
        scene.Run(1);
        Assert.True(Moved(0.5f) > 0);
        // Escape pauses the game as the Pause button does, and a second Escape resumes it.
        scene.Key(KeyCode.Escape);
        Assert.Equal(0, Moved(1));
        scene.Key(KeyCode.Escape);
        scene.Run(1);
        Assert.True(Moved(0.5f) > 0);
        // Leaving the app and coming back pauses the game, and it stays paused with Resume on
        // offer.
        scene.Leave();
        scene.Return();
        Assert.Equal(0, Moved(1));
        Assert.Contains("Resume", scene.ReachableButtons().Select(b => b.name));

        scene.Click("Restart");
        scene.Run(2);
        // Restart builds a new chain: the old last gem is gone and the new chain is already
        // moving.
        Assert.DoesNotContain(front, scene.Paths()[0]);
        Assert.True(scene.Paths()[0].Last().pathPosition > 0);
        scene.Click("Pause");
        scene.Run(1);
        scene.Click("Menu");
        scene.Run(1.5f);
        Assert.Contains("LevelButton", scene.ReachableButtons().Select(b => b.name));

        // During the level's end there is no pausing.
        Start(scene, 2);
        Shoot(scene);
        // Once the game area is covered the level is ending, so Escape and leaving do nothing and
        // the Pause button cannot be clicked.
        RunUntil(scene, () => scene.GameAreaCover != null);
        scene.Key(KeyCode.Escape);
        scene.Leave();
        Assert.False(scene.Click("Pause"));
        scene.Run(2);
        Assert.Null(scene.Text("PauseLevel"));
        Assert.NotNull(scene.Text("SuccessScore"));
    }

    [Fact]
    public void TheFirstLevelFromItsButtonTeachesFourStepsThenPlayGoesOn()
    {
        var scene = Scenes.Fresh();
        Start(scene, 0);
        scene.Run(0.8f);
        Assert.Equal("TAP TO MATCH", scene.Text("Step1Text").text);
        var front = scene.Paths()[0].Last();
        // The chain stays held for the whole tutorial, which is checked at step 4.
        float held = front.pathPosition;

        scene.Click("TutorialGap");
        scene.Run(0.6f);
        Assert.Equal("WELL DONE!", scene.Text("Step2Text").text);
        scene.Run(1);
        for (int i = 1; i <= 3; i++)
        {
            // Step 3 shows its progress before each swap: 0/3, then 1/3, then 2/3.
            Assert.EndsWith($"{i - 1}/3", scene.Text("Step3Text").text);
            scene.Click("TutorialSwap");
            scene.Run(0.4f);
        }
        scene.Run(0.6f);
        Assert.Equal("TAP TO USE", scene.Text("Step4Text").text);
        Assert.Equal(held, front.pathPosition);

        scene.Click("TutorialBooster");
        scene.Run(0.5f);
        Assert.Null(scene.Text("Step4Text"));
        Assert.Null(scene.GameAreaCover);
        // After the last step a Bomb is loaded as the primary ball, its count reads x1, and the
        // chain moves again.
        Assert.Equal("Bomb", scene.PrimaryBall.ballColor.name);
        Assert.Equal("x1", scene.Text("BombCount").text);
        Assert.True(front.pathPosition > held);
    }
}
