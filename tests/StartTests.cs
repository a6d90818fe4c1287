using Xunit;

public class StartTests
{
    [Fact]
    public void BootShowsTheSplashWhichAPressAfterHalfASecondSkipsThenTheFirstStartShowsHowToPlay()
    {
        using (var game = new Game())
        {
            game.Run("wait 0.3", "tap 540 960", "wait 1");
            Assert.Contains("scene: splash", game.Look());
            game.Run("tap 540 960", "wait 0.6");
            var screen = game.Look();
            Assert.Contains("scene: main", screen);
            Assert.Contains("text Pauge: 1/6", screen);
            Assert.False(game.Saved().isFirstStartUp);
        }
    }
}
