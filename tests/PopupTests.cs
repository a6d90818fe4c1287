using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static BaseObject.eType;

public class PopupTests
{
    [Fact]
    public void TheZukanShowsReleasedAndNewRareNekosPageByPageWithTheirDescription()
    {
        var save = Game.PlayedBefore();
        save.ListReleaseRareNeko.Add((int)NekoBact.eBactType.Kitty);
        save.ListIsNewRareNeko.Add((int)NekoBact.eBactType.Kitty);
        using (var game = new Game(save).ToMain())
        {
            game.Run("click Zukan", "wait 0.1");
            var screen = game.Look();
            // Pauge is the page counter, and the book has seven pages. Neko2 is the released
            // Kitty, while Neko3's image has black after it.
            Assert.Contains("text Pauge: 1/7", screen);
            Assert.Contains("image Neko2: neko_Kitty\nimage Neko3: neko_Cha black", screen);
            Assert.Contains("image New2: new", screen);
            Assert.DoesNotContain("New3", screen);
            // Clicking a button that is not on screen prints "no button … shows".
            Assert.Equal("no button Neko3 shows", game.Run("click Neko3"));
            game.Run("click Neko2", "wait 0.1");
            screen = game.Look();
            Assert.Contains("text NekoName: キューティねこ細菌", screen);
            Assert.Contains("text Star: レア度　★★", screen);
            Assert.DoesNotContain((int)NekoBact.eBactType.Kitty, Game.Current.ListIsNewRareNeko);
            // Left from page 1 wraps to the last page, 7.
            game.Run("click OK", "wait 0.1", "click Left", "wait 0.1");
            Assert.Contains("text Pauge: 7/7", game.Look());
            Assert.Equal("no button Neko1 shows", game.Run("click Neko1"));
        }
    }

    [Fact]
    public void ANewRareNekoIsReleasedSharedWithItsCardAndThenThirtyNekosAreSummoned()
    {
        var save = Game.PlayedBefore();
        save.ListBactDatas.Add(Game.Bact(Food, (int)NekoFood.eFoodType.Lv10, 540, -960, 240));
        // Forty nekos stand in a grid 7 wide and 10 px apart around a Lv10 food: columns x 510 to
        // 570, six rows from y -990.
        for (int i = 0; i < 40; i++) save.ListBactDatas.Add(Game.Bact(Neko, 0, 510 + i % 7 * 10, -990 + i / 7 * 10, 5));
        using (var game = new Game(save, 10).ToMain())
        {
            // Seed 10; polls each second for up to 30 s until the release popup exists.
            for (int i = 0; i < 30 && !Object.FindObjectOfType<PopupZukanDescriptionRelease>(); i++) game.Run("wait 1");
            int rare = Game.Current.ListReleaseRareNeko.Last();
            var name = NekoBact.GetNekoNameText((NekoBact.eBactType)rare);
            Assert.Contains(rare, game.Saved().ListReleaseRareNeko);
            game.Run("wait 0.1");
            Assert.Contains("が出現しました", game.Look());
            game.Run("click OK", "wait 0.1");
            Assert.Contains("text NekoName: " + name, game.Look());
            game.Run("click YES", "wait 0.1");
            // The share card is written to the data folder as post_rare_temp plus the neko's
            // number, e.g. post_rare_temp5.png.
            string card = Path.Combine(game.Dir, "post_rare_temp" + rare + ".png");
            Assert.True(File.Exists(card));
            Assert.Contains("「" + name + "」", game.Output);
            Assert.Contains("image: " + card, game.Output);
            int nekos = Game.Bacts.GetNekoBactNum();
            game.Run("click NO", "wait 0.1");
            Assert.Equal(nekos + 30, Game.Bacts.GetNekoBactNum());
        }
    }

    [Fact]
    public void TheDataPopupShowsTheBestTimeAndTotalNekosSavesLinksTeachesAndRanks()
    {
        var save = Game.PlayedBefore();
        save.TimeAttackBestTime = 75.5f;
        save.AppearNekoNum = 123;
        using (var game = new Game(save).ToMain())
        {
            game.Run("click Option", "wait 0.1");
            var screen = game.Look();
            Assert.Contains("text BossText: ボス討伐ベストタイム01:15.500", screen);
            Assert.Contains("text NekoText: 累計ねこ細菌生産数 123", screen);
            // The main file is deleted first, so its return shows that Save wrote it.
            File.Delete(game.MainFile);
            game.Run("click Save", "wait 0.1");
            Assert.Contains("text Text: セーブしました！", game.Look());
            Assert.True(File.Exists(game.MainFile));
            game.Run("click OK", "wait 0.1", "click App", "click Ranking", "click HowToPlay", "wait 0.1");
            Assert.Contains("OpenURL: " + PostManager.t_AppAddress, game.Output);
            // This save reported no score, so the leaderboard prints no scores.
            Assert.Contains("Leaderboard: no scores", game.Output);
            Assert.Contains("text Pauge: 1/6", game.Look());
        }
    }

    [Fact]
    public void HowToPlayTurnsItsPagesAndClosesFromTheLast()
    {
        // With no save written, how-to-play is open at start, and OK turns it to page 2.
        using (var game = new Game().ToMain())
        {
            game.Run("click OK", "wait 0.1");
            var screen = game.Look();
            Assert.Contains("text Pauge: 2/6", screen);
            Assert.Contains("text Setumei: では、早速説明を。", screen);
            // Left from page 2 goes to 1 and then wraps to 6. There the button reads とじる (close),
            // and OK closes the popup.
            game.Run("click Left", "click Left", "wait 0.1");
            screen = game.Look();
            Assert.Contains("text Pauge: 6/6", screen);
            Assert.Contains("text Label: とじる", screen);
            game.Run("click OK", "wait 0.1");
            Assert.DoesNotContain("Pauge", game.Look());
        }
    }

    [Theory]
    [InlineData("Review", false)]
    [InlineData("NotNow", true)]
    [InlineData("Never", false)]
    public void TheReviewPromptOpensTheReviewPageOrAsksAgainLaterOrNever(string button, bool askAgain)
    {
        var save = Game.PlayedBefore();
        save.showReviewPop = true;
        // Seed 35 makes the one-in-fifty draw come up, as the assertion message states.
        using (var game = new Game(save, 35).ToMain())
        {
            Assert.True(Object.FindObjectOfType<ReviewPopup>(), "one start in fifty prompts");
            game.Run("click " + button, "wait 0.1");
            Assert.False(Object.FindObjectOfType<ReviewPopup>());
            Assert.Equal(button == "Review", game.Output.Contains("OpenURL: http://games.example/app/review.html"));
            // Only NotNow leaves showReviewPop true, both live and in the saved file, and only
            // Review opens the review page.
            Assert.Equal(askAgain, Game.Current.showReviewPop);
            Assert.Equal(askAgain, game.Saved().showReviewPop);
        }
    }

    [Fact]
    public void SharingTheScreenPostsOnceTheScreenshotIsWrittenAndIgnoresPressesMeanwhile()
    {
        using (var game = new Game(Game.PlayedBefore()).ToMain())
        {
            // The second press lands while the screenshot is being written and is ignored, so
            // exactly one post line appears. That line names the png file written in the temp
            // folder.
            game.Run("click Share", "click Share", "wait 0.1");
            var shot = Directory.GetFiles(Path.Combine(game.Dir, "temp"), "*.png").Single();
            Assert.Single(game.Output.Split('\n'), line => line.StartsWith("PostTwitter:") && line.EndsWith("image: " + shot));
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(shot).Take(4));
        }
    }
}
