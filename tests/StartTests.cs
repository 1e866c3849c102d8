/*
 * A fresh start shows the six main menu buttons in order, plays the menu music and fills the ball
 * pool with 100 children.
 */
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheGameOpensOnTheMainMenuWithTheMenuMusic()
    {
        var scene = Scenes.Fresh();

        Assert.Equal(new[] { "Play", "Shop", "Instructions", "Music", "Sounds", "Language" },
            scene.ReachableButtons().Select(b => b.name));
        Assert.Equal("MenuMusic", scene.MusicSource.clip.name);
        Assert.True(scene.MusicSource.isPlaying);
        Assert.Equal(100, scene.BallPool.transform.childCount);
    }
}
