/*
 * Checks the rules the screens depend on: PlayerPref storage and change events, LevelStatus stars
 * and unlocking, digit grouping by Formatted, localization defaults and fallback, the language
 * button's cycle, and the shop's price and star checks. Most tests work directly on a fresh
 * scene's PlayerManager and LocalizationManager. The test that changes Application.systemLanguage
 * puts it back in a finally block.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

/// <summary>The rules that the menus, shop, settings and progress rest on.</summary>
public class ProgressAndTextRulesTests
{
    [Fact]
    public void PlayerPrefReadsItsDefaultUntilSetAndSavesEachSetAtOnce()
    {
        // A new temporary file, so the pref starts unset and reads its default of true.
        PlayerPrefs.FilePath = Path.GetTempFileName();
        var pref = new PlayerPref<bool>("musicOn", true);
        int changes = 0;
        pref.OnChanged += () => changes++;
        Assert.True(pref.Value);

        pref.Value = false;
        // After EngineLoop.Reset, a new PlayerPref on the same key reads false, showing the set
        // reached storage at once; changes is 1 because reading the default raised no event.
        EngineLoop.Reset();
        Assert.False(new PlayerPref<bool>("musicOn", true).Value);
        Assert.Equal(1, changes);
    }

    [Fact]
    public void LevelStatusKeepsStarBitsOnlyWhenUnlockedKeepsThemOnUnlockAndCountsEachStarOnce()
    {
        var scene = Scenes.Fresh();
        var first = scene.PlayerManager.levelStatuses[0];
        var locked = scene.PlayerManager.levelStatuses[5];
        Assert.True(first.GetIsUnlocked());
        Assert.False(locked.GetIsUnlocked());

        // A star set on a locked level is dropped.
        locked.SetStar(1, true);
        Assert.False(locked.GetStar(1));
        Assert.Equal(0, locked.GetStarCount());

        first.SetStar(2, true);
        // Setting star 2 a second time changes nothing, so the player's starsCount rises by only
        // one.
        first.SetStar(2, true);
        first.SetStar(0, false);
        Assert.Equal(new[] { true, false, true }, Enumerable.Range(0, 3).Select(first.GetStar));
        Assert.Equal(2, first.GetStarCount());
        Assert.Equal(1, scene.PlayerManager.starsCount.Value);

        first.SetUnlocked();
        Assert.Equal(2, first.GetStarCount());
        // Unlocking the locked level gives it no stars, because the earlier SetStar never took.
        locked.SetUnlocked();
        Assert.True(locked.GetIsUnlocked());
        Assert.Equal(0, locked.GetStarCount());
    }

    [Fact]
    public void FormattedGroupsDigitsInThreesFromTheRight()
    {
        // Digits are grouped in threes from the right with a space: 1234567 becomes 1 234 567,
        // while 999 has no separator.
        Assert.Equal(new[] { "0", "999", "1 000", "12 345", "123 456", "1 234 567" },
            new[] { 0, 999, 1000, 12345, 123456, 1234567 }.Select(n => n.Formatted()));
    }

    [Fact]
    public void LocalizationDefaultsToTheDeviceLanguageIfTranslatedAndFallsBackToEnglish()
    {
        var scene = Scenes.Fresh();
        var localization = scene.LocalizationManager;
        var device = Application.systemLanguage;
        try
        {
            Application.systemLanguage = SystemLanguage.Russian;
            // Russian is translated, so it becomes the default; Japanese is not, so English is
            // used instead.
            Assert.Equal((int)SystemLanguage.Russian, localization.GetDefaultLanguage());
            Application.systemLanguage = SystemLanguage.Japanese;
            Assert.Equal((int)SystemLanguage.English, localization.GetDefaultLanguage());
        }
        finally
        {
            Application.systemLanguage = device;
        }

        // Off the main menu, so the language button does not show the unlisted language.
        Click(scene, "Play");
        // Japanese is not listed, so after ResetLanguage the texts are in English.
        scene.PlayerManager.language.Value = (int)SystemLanguage.Japanese;
        localization.ResetLanguage();
        Assert.Equal("LEVEL", localization.GetLEVEL());
        // Changing the pref alone leaves the texts as they were; they follow it only after
        // ResetLanguage.
        scene.PlayerManager.language.Value = (int)SystemLanguage.Portuguese;
        Assert.Equal("LEVEL", localization.GetLEVEL());
        localization.ResetLanguage();
        Assert.Equal("NÍVEL", localization.GetLEVEL());
        Assert.Equal("USE", localization.GetUSE());
        // A condition value with no text gives an empty string.
        Assert.Equal("", localization.GetLevelStarCondition(new LevelStarData { condition = (LevelStarCondition)9 }));
    }

    [Fact]
    public void LanguageButtonWrapsFromTheLastLanguageToTheFirstAndLeavesAnUnlistedOne()
    {
        var scene = Scenes.Fresh();
        var language = scene.PlayerManager.language;
        language.Value = (int)SystemLanguage.Portuguese;
        // Portuguese is the last language, so the next click wraps to English.
        Click(scene, "Language");
        Assert.Equal((int)SystemLanguage.English, language.Value);

        var button = Object.FindObjectsOfType<LanguageButton>(true).Single();
        Click(scene, "Play");
        // With an unlisted language set, HandleClick leaves the value unchanged.
        language.Value = (int)SystemLanguage.Japanese;
        button.HandleClick();
        Assert.Equal((int)SystemLanguage.Japanese, language.Value);
    }

    [Fact]
    public void PurchaseButtonBuysAtExactlyThePriceOrWith135StarsWhichAreNotSpent()
    {
        var scene = Scenes.Fresh();
        var player = scene.PlayerManager;
        player.coins.Value = 100;
        player.starsCount.Value = 134;
        Click(scene, "Shop");

        // 100 coins buy a bomb and leave 0, so the second purchase fails for lack of coins.
        Click(scene, "BuyBomb");
        Assert.Equal(0, player.coins.Value);
        Click(scene, "BuyBomb");
        Assert.Equal(0, player.coins.Value);
        Assert.Equal(4, player.boosterCounts[BoosterType.Bomb].Value);

        // Skin 3 needs 135 stars: 134 is one short, and buying at 135 leaves the count at 135.
        Click(scene, "BuySkin3");
        Assert.False(player.purchasedSkins[3].Value);
        player.starsCount.Value = 135;
        Click(scene, "BuySkin3");
        Assert.True(player.purchasedSkins[3].Value);
        Assert.Equal(135, player.starsCount.Value);
    }
}
