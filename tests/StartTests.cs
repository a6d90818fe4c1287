/*
 * Tests startup and main-scene behaviour through the Game harness: the splash and first-start
 * help, the banner ad log, music and button sounds, the limit of one start per sound-effect type
 * per frame, and the debug overlay with its speed toggle. Each test runs scripted taps, clicks,
 * keys and waits, then reads the screen text from Look or the log from Output.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootShowsTheSplashWhichAPressAfterHalfASecondSkipsThenTheFirstStartShowsHowToPlay()
    {
        using (var game = new Game())
        {
            // A tap at 0.3 seconds comes before the half-second mark, so the splash remains even a
            // second later.
            game.Run("wait 0.3", "tap 540 960", "wait 1");
            Assert.Contains("scene: splash", game.Look());
            // A tap after the half second skips the splash. A fresh start then opens the first
            // how-to-play page, and the saved first-start flag is cleared.
            game.Run("tap 540 960", "wait 0.6");
            var screen = game.Look();
            Assert.Contains("scene: main", screen);
            Assert.Contains("text Pauge: 1/6", screen);
            Assert.False(game.Saved().isFirstStartUp);
        }
    }

    [Fact]
    public void TheMainSceneShowsTheBannerAd()
    {
        using (var game = new Game(Game.PlayedBefore()).ToMain())
        {
            Assert.Contains("Banner loaded: YOUR_BANNER_AD_UNIT_ID\nBanner shown: YOUR_BANNER_AD_UNIT_ID", game.Output.Replace("\r", ""));
        }
    }

    [Fact]
    public void MusicPlaysAndButtonsSound()
    {
        using (var game = new Game(Game.PlayedBefore()).ToMain())
        {
            Assert.Contains("sound: Main 1", game.Look());
            // Clicking the food button adds the Select effect to the listed sounds.
            game.Run("click Food");
            Assert.Contains("sound: Main 1, Select 1", game.Look());
        }
    }

    [Fact]
    public void OneSoundEffectOfAKindStartsPerFrame()
    {
        using (var game = new Game(Game.PlayedBefore()).ToMain())
        {
            var sound = SingletonMonoBehaviour<SoundManager>.Instance;
            // PlaySE returns -1 when it refuses. A second NekoBomb in the same frame is refused,
            // while a different type still starts.
            Assert.NotEqual(-1, sound.PlaySE(SoundManager.SE_Type.NekoBomb));
            Assert.Equal(-1, sound.PlaySE(SoundManager.SE_Type.NekoBomb));
            Assert.NotEqual(-1, sound.PlaySE(SoundManager.SE_Type.NekoDead));
            Assert.Equal(-1, sound.PlaySE(SoundManager.SE_Type.NekoDead, 0f, 0f, false));
            game.Run("wait 0.1");
            // With false as the last argument the call still returns -1 after a 0.1-second wait,
            // while the default call starts the effect again.
            Assert.Equal(-1, sound.PlaySE(SoundManager.SE_Type.NekoBomb, 0f, 0f, false));
            Assert.NotEqual(-1, sound.PlaySE(SoundManager.SE_Type.NekoBomb));
        }
    }

    [Fact]
    public void TheDebugOverlayShowsTheLinesAddedSinceItsLastDrawAndLeftShiftRunsTenTimesAsFast()
    {
        using (var game = new Game(Game.PlayedBefore()).ToMain())
        {
            DebugManager.AddDebugString("one");
            DebugManager.AddDebugString("two");
            game.Run("wait 0.1");
            // The overlay joins the lines added since its last draw with an escaped newline. Once
            // drawn, those lines are dropped, so only "three" shows next.
            Assert.Contains("gui: one\\ntwo", game.Look());
            DebugManager.AddDebugString("three");
            game.Run("wait 0.1");
            Assert.Contains("gui: three\\n", game.Look());
            Assert.DoesNotContain("one", game.Look());

            // Left shift sets the time scale to 10, and after one second the field holds three
            // cats. Pressing it again returns the scale to 1.
            game.Run("key LeftShift", "wait 1");
            Assert.Equal(10f, Time.timeScale);
            Assert.Equal(3, Game.Bacts.GetNekoBactNum());
            game.Run("key LeftShift", "wait 0.1");
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
