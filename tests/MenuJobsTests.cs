/*
 * Each test starts from Scenes.Fresh, drives the game with clicks, the Escape key and simulated
 * seconds, and tells which screen is up by the names of its first two reachable buttons, such as
 * "Play,Shop" for the main menu and "Back,ScrollUp" for level select. Progress is written straight
 * into PlayerManager.levelStatuses before level select opens. Page turns every level button into
 * text of its sprite names and number, so a page's state can be compared as strings. Nothing
 * carries over between tests.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scenes;

/// <summary>Menu navigation, instructions, level select and level info.</summary>
public class MenuJobsTests
{
    /// <summary>The first two reachable buttons, which tell the screens apart.</summary>
    static string Showing(GameScene scene) => string.Join(",", scene.ReachableButtons().Take(2).Select(b => b.name));

    /// <summary>
    /// Escape, then one simulated second, so the screen change and its fade finish before the
    /// buttons are read again.
    /// </summary>
    static void Back(GameScene scene)
    {
        scene.Key(KeyCode.Escape);
        scene.Run(1);
    }

    /// <summary>A level button's visible sprites, then its number.</summary>
    static string Look(Button b) => string.Join(" ",
        b.GetComponentsInChildren<Image>(false).Where(i => i.sprite != null).Select(i => i.sprite.name)
            .Concat(b.GetComponentsInChildren<TextMeshProUGUI>(false).Select(t => t.text)));

    /// <summary>
    /// Only buttons whose names start with LevelButton are kept, in the order Buttons gives them,
    /// so an array index is a slot on the current page.
    /// </summary>
    static string[] Page(GameScene scene) => scene.Buttons().Where(b => b.name.StartsWith("LevelButton")).Select(Look).ToArray();

    [Fact]
    public void ButtonsAndTheBackKeyMoveBetweenScreensClosingOverlaysFirstAndTheMainMenuQuits()
    {
        var scene = Scenes.Fresh();
        scene.Click("Play");
        scene.Run(0.15f);
        // At 0.15 s the main menu is partway through fading out, its alpha strictly between 0.01
        // and 0.99.
        Assert.InRange(Object.FindObjectsOfType<CanvasGroup>(true).First(c => c.name == "MainMenuScreen").alpha, 0.01f, 0.99f);
        // The back key waits out the fade, as taps do.
        scene.Key(KeyCode.Escape);
        // Escape pressed mid-fade does not quit and, as the check after the run shows, leaves the
        // player on level select.
        Assert.False(Application.QuitRequested);
        scene.Run(1);
        Assert.Equal("Back,ScrollUp", Showing(scene));

        // Level info is an overlay on level select, so Back closes it and leaves level select
        // showing; only the next Back reaches the main menu.
        Click(scene, "LevelButton");
        Assert.Equal("Play,Close", Showing(scene));
        Back(scene);
        Assert.Equal("Back,ScrollUp", Showing(scene));
        Back(scene);
        Assert.Equal("Play,Shop", Showing(scene));

        // The shop opened from level select returns there on Back.
        Click(scene, "Shop");
        Assert.Equal("Back,BuyBomb", Showing(scene));
        Back(scene);
        Assert.Equal("Back,ScrollUp", Showing(scene));
        // Even when the shop is opened from the main menu, its Back button lands on level select,
        // and a further Back is needed to reach the main menu.
        Click(scene, "Back");
        Click(scene, "Shop");
        Click(scene, "Back");
        Assert.Equal("Back,ScrollUp", Showing(scene));
        Click(scene, "Back");
        Assert.Equal("Play,Shop", Showing(scene));

        Click(scene, "Instructions");
        Assert.Equal("CloseInstructions", Showing(scene));
        Back(scene);
        Assert.Equal("Play,Shop", Showing(scene));
        Assert.False(Application.QuitRequested);
        // Back on the main menu is the only step in this test that sets QuitRequested.
        Back(scene);
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void InstructionsShowInTheChosenLanguageAndTheirBackButtonClosesThem()
    {
        var scene = Scenes.Fresh();
        // The language pref is set directly, before the instructions open, so their text is built
        // in French.
        scene.PlayerManager.language.Value = (int)SystemLanguage.French;

        Click(scene, "Instructions");
        Assert.StartsWith("TOUCHEZ POUR TIRER.", scene.Text("InstructionsText").text);
        Click(scene, "CloseInstructions");
        // Once the instructions are closed, Text finds no InstructionsText and the main menu
        // buttons are reachable again.
        Assert.Null(scene.Text("InstructionsText"));
        Assert.Equal("Play,Shop", Showing(scene));
    }

    [Fact]
    public void LevelSelectOpensOnTheNewestLevelWithoutStarsAndShowsEachLevelsStateByPage()
    {
        var scene = Scenes.Fresh();
        var levels = scene.PlayerManager.levelStatuses;
        // Stars are chosen by index modulo 3: index 0 gets stars 0, 1 and 2, index 1 gets star 0,
        // index 2 gets stars 0 and 2, and so on.
        var stars = new[] { new[] { 0, 1, 2 }, new[] { 0 }, new[] { 0, 2 } };
        // Indexes 0 to 42 unlocked, all with stars but 19 (a bonus level) and 42.
        for (int i = 0; i <= 42; i++)
        {
            levels[i].SetUnlocked();
            if (i != 19 && i != 42)
                foreach (var star in stars[i % 3])
                    levels[i].SetStar(star, true);
        }

        Click(scene, "Play");
        // The newest unlocked index, 42, is on the third page of 20, so that page is selected when
        // level select opens; slot 2 shows number 39 with no stars, and slot 3 (index 43) is
        // locked.
        Assert.Equal("PageButtonSelected", Sprite("Page3"));
        Assert.Equal(new[] { "LevelUnlocked 39", "LevelLocked" }, Page(scene).Skip(2).Take(2));

        Click(scene, "Page1");
        var page = Page(scene);
        Assert.Equal("PageButtonSelected", Sprite("Page1"));
        Assert.Equal(20, page.Length);
        // Index 9 is a bonus level with stars, shown completed with an emptied booster, while
        // index 19, without stars, still shows its booster.
        Assert.Equal("LevelUnlocked Star Star Star 1", page[0]);
        Assert.Equal("LevelUnlocked Star 2", page[1]);
        Assert.Equal("BonusLevelCompleted BonusBoosterEmpty_Bomb", page[9]);
        Assert.Equal("BonusLevel BonusBooster_ColorDestroyer", page[19]);

        Click(scene, "ScrollDown");
        Assert.Equal("PageButtonSelected", Sprite("Page2"));
        // Index 20 has 20 % 3 = 2, so it gets stars 0 and 2, and it shows 19 because the bonus
        // indexes 9 and 19 before it carry no number.
        Assert.Equal(new[] { "LevelUnlocked Star Star 19", "LevelUnlocked Star Star Star 20", "LevelUnlocked Star 21" }, Page(scene).Take(3));
        // The second ScrollUp happens on page 1 already and leaves that page selected.
        Click(scene, "ScrollUp");
        Click(scene, "ScrollUp");
        Assert.Equal("PageButtonSelected", Sprite("Page1"));

        Click(scene, "Page4");
        // Page 4 is the last, so ScrollDown stays there, and all its levels are locked.
        Click(scene, "ScrollDown");
        Assert.Equal("PageButtonSelected", Sprite("Page4"));
        Assert.All(Page(scene), look => Assert.Equal("LevelLocked", look));
    }

    [Fact]
    public void LevelInfoShowsGoalsOrRewardAndPlayStartsTheLevelWhileLockedLevelsIgnoreTaps()
    {
        var scene = Scenes.Fresh();
        var levels = scene.PlayerManager.levelStatuses;
        // Index 0 is unlocked on a fresh start; this adds indexes 1 to 6 and 9, leaving 7 and 8
        // locked.
        foreach (var i in new[] { 1, 2, 3, 4, 5, 6, 9 })
            levels[i].SetUnlocked();
        levels[6].SetStar(0, true);
        levels[6].SetStar(2, true);
        Click(scene, "Play");
        // Cleared so that the check after the locked tap sees only the sounds from that tap.
        scene.SoundSource.PlayedOneShots.Clear();

        // Counting from 1, button 8 is index 7, which is still locked: the tap keeps level select
        // showing and plays no sound.
        Click(scene, "LevelButton", 8);
        Assert.Equal("Back,ScrollUp", Showing(scene));
        Assert.Empty(scene.SoundSource.PlayedOneShots);

        // Button 10 is index 9, the first bonus level; its info shows a reward of three bombs
        // instead of a second condition.
        Click(scene, "LevelButton", 10);
        Assert.Equal("BONUS LEVEL 1", scene.Text("LevelInfoTitle").text);
        Assert.Null(scene.Text("Condition2Text"));
        Assert.Equal("3x", scene.Text("RewardBoosterCount").text);
        Assert.Equal("BoosterIcon_Bomb", Sprite("RewardBoosterIcon"));
        Click(scene, "Close");
        Assert.Equal("Back,ScrollUp", Showing(scene));
        Assert.Null(scene.Text("LevelInfoTitle"));

        // Button 7 is index 6, whose stars 0 and 2 show as filled and star 1 as empty.
        Click(scene, "LevelButton", 7);
        Assert.Equal("LEVEL 7", scene.Text("LevelInfoTitle").text);
        Assert.Equal(new[] { "Destroy all jewels in the chain", "At least 1 combo", "Reach combo x2" },
            Enumerable.Range(1, 3).Select(i => scene.Text($"Condition{i}Text").text));
        Assert.Equal(new[] { "Star", "StarEmpty", "Star" }, Enumerable.Range(1, 3).Select(i => Sprite($"Condition{i}Star")));
        // Play hides the menu background and switches to the gameplay music; Back during play
        // opens the pause screen titled with the level.
        Click(scene, "Play");
        scene.Run(1);
        Assert.False(scene.MenuBackground.gameObject.activeSelf);
        Assert.Equal("GameplayMusic", scene.MusicSource.clip.name);
        Assert.True(scene.MusicSource.isPlaying);
        Back(scene);
        Assert.Equal("LEVEL 7", scene.Text("PauseLevel").text);
    }
}
