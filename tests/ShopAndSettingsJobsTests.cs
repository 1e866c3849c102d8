/*
 * Drives the shop, the music, sounds and language buttons, a restart on the same prefs file, and
 * the D key, then checks the cannon's skin sprite, on-screen texts and the sounds played. Sounds
 * returns the names of the one-shot clips played since the last call and clears the list, so each
 * check sees only what its own clicks caused. Restart reuses the prefs file path of the first
 * scene, so whatever was bought or set there must show again.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

/// <summary>Shop, settings, progress across a restart and the D key.</summary>
public class ShopAndSettingsJobsTests
{
    /// <summary>
    /// The sprite name on the cannon's PlayerSprite, such as Skin1.
    /// </summary>
    static string CannonSkin(GameScene scene) => scene.Player.GetComponentInChildren<PlayerSprite>().GetComponent<SpriteRenderer>().sprite.name;

    static string[] Sounds(GameScene scene)
    {
        var sounds = scene.SoundSource.PlayedOneShots.Select(c => c.name).ToArray();
        scene.SoundSource.PlayedOneShots.Clear();
        return sounds;
    }

    [Fact]
    public void ShopBuysBoostersAndSkinsTheCannonShowsTheChosenSkinAndShortFundsShakeThePrice()
    {
        var scene = Scenes.Fresh();
        var player = scene.PlayerManager;
        player.coins.Value = 700;
        player.starsCount.Value = 42;
        Click(scene, "Shop");
        // The counter shows the stars held against the 135 that skin 3 needs.
        Assert.Equal("42/135", scene.Text("StarsCounter").text);
        // Drains the sounds from opening the shop.
        Sounds(scene);

        Click(scene, "BuyBomb");
        Assert.Equal("4x", scene.Text("BombOwned").text);
        Click(scene, "BuySkin1");
        // 700 minus a 100-coin bomb and skin 1 leaves 100, so skin 1 costs 500.
        Assert.Equal(100, player.coins.Value);
        // Buying skin 1 selects it: its text reads USING and skin 0's reads USE.
        Assert.Equal("USE", scene.Text("UseSkin0Text").text);
        Assert.Equal("USING", scene.Text("UseSkin1Text").text);
        Assert.Equal("Skin1", CannonSkin(scene));

        // A fixed seed for the price shake on the failed purchase.
        Random.InitState(3);
        var price = (RectTransform)scene.Text("BuySkin2Price").transform.parent;
        scene.Click("BuySkin2");
        scene.Frame();
        // The price panel is off-centre one frame after the failed purchase and back at zero a
        // second later, with the price text still shown.
        Assert.NotEqual(0f, price.anchoredPosition.x);
        scene.Run(1);
        Assert.Equal(Vector2.zero, price.anchoredPosition);
        Assert.NotNull(scene.Text("BuySkin2Price"));
        // With 42 stars, skin 3 is not bought, so it has no USE text.
        Click(scene, "BuySkin3");
        Assert.Null(scene.Text("UseSkin3Text"));
        // Both failed purchases play NotEnoughMoney.
        Assert.Equal(new[] { "PurchaseBooster", "PurchaseSkin", "NotEnoughMoney", "NotEnoughMoney" }, Sounds(scene));

        player.starsCount.Value = 140;
        // Stars above 135 show as 135/135.
        Assert.Equal("135/135", scene.Text("StarsCounter").text);
        Click(scene, "BuySkin3");
        Assert.Equal("Skin3", CannonSkin(scene));
        // Choosing an owned skin switches the cannon at once.
        Click(scene, "UseSkin0");
        Assert.Equal("Skin0", CannonSkin(scene));
        Assert.Equal("USING", scene.Text("UseSkin0Text").text);
    }

    [Fact]
    public void MusicAndSoundsToggleAndTheLanguageButtonCyclesLanguagesWithEveryTextFollowing()
    {
        var scene = Scenes.Fresh();
        Click(scene, "Music");
        Assert.False(scene.MusicSource.isPlaying);
        Assert.Equal("MusicOff", Sprite("Music"));
        Click(scene, "Music");
        Assert.True(scene.MusicSource.isPlaying);

        Click(scene, "Sounds");
        // With sounds off, opening and closing the instructions plays nothing; turning sounds back
        // on plays the Button sound for that click.
        Sounds(scene);
        Click(scene, "Instructions");
        Click(scene, "CloseInstructions");
        Assert.Empty(Sounds(scene));
        Click(scene, "Sounds");
        Assert.Equal(new[] { "Button" }, Sounds(scene));

        // Each Language click moves to the next language, starting after English; the flag sprite
        // and the first word of the instructions follow it.
        var words = new[] { "Spanish", "German", "Italian", "French", "Russian", "Portuguese" }.Select(language =>
        {
            Click(scene, "Language");
            Assert.Equal("Flag_" + language, Sprite("Language"));
            Click(scene, "Instructions");
            var word = scene.Text("InstructionsText").text.Split(' ')[0];
            Click(scene, "CloseInstructions");
            return word;
        }).ToArray();
        Assert.Equal(new[] { "TOCA", "TIPPE", "TOCCA", "TOUCHEZ", "НАЖМИТЕ,", "TOQUE" }, words);

        // The last click leaves Portuguese selected, which the shop and level info texts also use.
        Click(scene, "Shop");
        Assert.Equal("USANDO", scene.Text("UseSkin0Text").text);
        Click(scene, "Back");
        Click(scene, "LevelButton");
        Assert.Equal("NÍVEL 1", scene.Text("LevelInfoTitle").text);
        Assert.Equal("Destrua todas as gemas da corrente", scene.Text("Condition1Text").text);
    }

    [Fact]
    public void CoinsStarsLevelsBoostersSkinsAndSettingsSurviveARestart()
    {
        var scene = Scenes.Fresh();
        // Keeps the prefs file path for Restart.
        var prefs = PlayerPrefs.FilePath;
        var levels = scene.PlayerManager.levelStatuses;
        levels[0].SetStar(0, true);
        levels[1].SetUnlocked();
        levels[1].SetStar(2, true);
        scene.PlayerManager.coins.Value = 700;
        // One Language click from English selects Spanish, which gives EN USO after the restart.
        Click(scene, "Language");
        Click(scene, "Shop");
        Click(scene, "BuyBomb");
        Click(scene, "BuySkin1");
        Click(scene, "Back");
        Click(scene, "Back");
        Click(scene, "Music");
        // Music and sounds are both off before the restart.
        Click(scene, "Sounds");

        scene = Scenes.Restart(prefs);
        levels = scene.PlayerManager.levelStatuses;
        Assert.False(scene.MusicSource.isPlaying);
        // 700 minus the bomb and skin 1 leaves 100 after the restart.
        Assert.Equal(100, scene.PlayerManager.coins.Value);
        Assert.True(levels[0].GetStar(0));
        Assert.True(levels[1].GetIsUnlocked() && levels[1].GetStar(2) && !levels[1].GetStar(0));
        Assert.False(levels[2].GetIsUnlocked());
        Assert.Equal("Skin1", CannonSkin(scene));
        Click(scene, "Shop");
        Assert.Empty(Sounds(scene));
        // Star 0 of level 0 plus star 2 of level 1 make 2.
        Assert.Equal("2/135", scene.Text("StarsCounter").text);
        Assert.Equal("4x", scene.Text("BombOwned").text);
        Assert.Equal("EN USO", scene.Text("UseSkin1Text").text);
    }

    [Fact]
    public void TheDKeyAddsTenCoinsEachPress()
    {
        var scene = Scenes.Fresh();
        // Each D press adds 10 coins, on the main menu and in the shop alike.
        scene.Key(KeyCode.D);
        Assert.Equal(10, scene.PlayerManager.coins.Value);
        Click(scene, "Shop");
        scene.Key(KeyCode.D);
        scene.Key(KeyCode.D);
        Assert.Equal(30, scene.PlayerManager.coins.Value);
    }
}
