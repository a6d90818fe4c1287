/*
 * Tests of the game's rules: what the food and gimmick lists offer for the NP held, the limits on
 * placed foods, gimmicks and dogs, and how foods shift mutation. They also cover the helpers for
 * rectangle hits, time strings and drawn numbers. The list tests read each entry's cost text and
 * whether its button shows; clicking a button that shows prints nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static BaseObject.eType;

public class RuleTests
{
    [Fact]
    public void TheFoodListShowsReleaseStatesAndCostsAndOnlyWhatNPCovers()
    {
        // 120 NP with Food2 released. Food2's entry shows only a cost. Food3 is developable (開発可能)
        // but costs 150, more than 120, so its button hides. Food4 is marked not developable
        // (開発不可).
        var save = Game.PlayedBefore(120);
        save.ListReleaseFood.Add(1);
        using (var game = new Game(save).ToMain())
        {
            game.Run("click Food", "wait 0.1");
            var screen = game.Look();
            Assert.Contains("text Np2: 20 NP", screen);
            Assert.Contains("text Np3: 150 NP\ntext NoReleased3: 開発可能", screen);
            Assert.Contains("text Np4: 540 NP\ntext NoReleased4: 開発不可", screen);
            Assert.DoesNotContain("NoReleased2", screen);
            Assert.Equal("no button Food3 shows", game.Run("click Food3"));
            Assert.Equal("no button Food4 shows", game.Run("click Food4"));
            Assert.Equal("", game.Run("click Food2"));
        }
    }

    [Fact]
    public void TheGimmickListShowsReleaseStatesAndCostsAndLocksTheBossDuringItsFight()
    {
        var save = Game.PlayedBefore(20000);
        save.ListReleaseGimmick.AddRange(new[] { 1, 2, 3, 4, 5 });
        using (var game = new Game(save).ToMain())
        {
            game.Run("click Gimmick", "wait 0.1");
            var screen = game.Look();
            Assert.Contains("text Np1: 30 NP", screen);
            Assert.Contains("text Np6: 2000 NP", screen);
            Assert.Contains("text Np7: 40000 NP\ntext NoReleased7: 開発可能", screen);
            Assert.Equal("no button Gimmick7 shows", game.Run("click Gimmick7"));
            // Setting NP straight on the live save and waiting 0.1 s lets the list refresh and
            // show the 40000 NP button.
            Game.Current.NekoPoint = 40000;
            game.Run("wait 0.1");
            Assert.Equal("", game.Run("click Gimmick7"));
            game.Run("click NO", "wait 0.1");
            // Phase 2 is the boss fight, during which the seventh gimmick's button hides again.
            Game.Current.TimeAttackCurrentPhase = 2;
            game.Run("wait 0.1");
            Assert.Equal("no button Gimmick7 shows", game.Run("click Gimmick7"));
        }
    }

    [Fact]
    public void AtMostThreeFoodsAndThreeOfOneGimmickStandOnTheField()
    {
        var save = Game.PlayedBefore(1000);
        save.ListReleaseGimmick.Add(1);
        // Three foods along the bottom and three Nabes near the top, both at x 200, 500 and 800.
        for (int i = 0; i < 3; i++)
        {
            save.ListBactDatas.Add(Game.Bact(Food, 0, 200 + i * 300, -1700, 180));
            save.ListBactDatas.Add(Game.Bact(Gimmick, (int)BaseGimmick.eGimmickType.Nabe, 200 + i * 300, -300, 60));
        }
        using (var game = new Game(save).ToMain())
        {
            game.Run("click Food", "wait 0.1", "click Food1", "wait 0.1");
            Assert.Contains("text Text: エサは3つまで設置可能です。", game.Look());
            game.Run("click OK", "wait 0.1", "click OK", "wait 0.1", "click Gimmick", "wait 0.1", "click Gimmick1", "wait 0.1");
            Assert.Contains("text Text: 同じギミックは3つまで設置可能です。", game.Look());
            // The limit is per kind: with three Nabes out, Gimmick2 still opens.
            game.Run("click OK", "wait 0.1", "click Gimmick2", "wait 0.1");
            Assert.Contains("text GimmickName: ねこ細菌加速装置", game.Look());
        }
    }

    [Theory]
    [InlineData(0, 0, 1)]
    [InlineData(300, 0, 1)]
    [InlineData(300, 3, 4)]
    [InlineData(5000, 8, 10)]
    [InlineData(5000, 9, 12)]
    public void TheDogLimitGrowsWithTheNekosHPUpToWhatTheFoodLevelAllows(int nekoHp, int foodLevel, int limit)
    {
        var save = Game.PlayedBefore();
        // foodLevel releases foods 1 to foodLevel, and nekoHp is one neko's HP. From the rows, 300
        // HP gives 1 with no foods but 4 with three, and 5000 HP gives 10 with eight but 12 with
        // nine, so the food level bounds the limit.
        save.ListReleaseFood.AddRange(Enumerable.Range(1, foodLevel));
        if (nekoHp > 0) save.ListBactDatas.Add(Game.Bact(Neko, 0, 100, -1800, nekoHp));
        using (var game = new Game(save).ToMain())
        {
            Assert.Equal(limit, GameManager.GetInuAppearMAX());
        }
    }

    [Fact]
    public void ADogComesEveryTwoMinutesWhileBelowTheLimit()
    {
        var save = Game.PlayedBefore();
        save.ListReleaseFood.Add(1);
        // A 120 HP neko with food 1 released gives a limit of 2, one dog more than the dog present
        // on load.
        save.ListBactDatas.Add(Game.Bact(Neko, 0, 1080, -1920, 120));
        save.ListBactDatas.Add(Game.Bact(Food, 0, 1000, -1850, 180));
        using (var game = new Game(save).ToMain())
        {
            // The second dog arrives between 11.8 and 12.1 s after the key. 12.5 s later the count
            // holds at the limit of 2.
            game.Run("key LeftShift", "wait 11.8");
            Assert.Equal(1, Game.Bacts.GetInuBactNum());
            game.Run("wait 0.3");
            Assert.Equal(2, Game.Bacts.GetInuBactNum());
            Assert.Equal(2, GameManager.GetInuAppearMAX());
            game.Run("wait 12.5");
            Assert.Equal(2, Game.Bacts.GetInuBactNum());
        }
    }

    [Fact]
    public void RicherFoodsMutateMoreOftenAndIntoRarerKinds()
    {
        using (var game = new Game(Game.PlayedBefore()).ToMain())
        {
            game.Run("wait 3");
            var neko = Game.Bacts.GetNekoBactList()[0];
            // Calls the private GetBactTypeFromFood by reflection 20000 times per food and keeps
            // the draws with a rare point above 1.
            var draw = typeof(NekoBact).GetMethod("GetBactTypeFromFood", BindingFlags.Instance | BindingFlags.NonPublic);
            List<int> Rarities(NekoFood.eFoodType food) => Enumerable.Range(0, 20000)
                .Select(i => NekoBact.GetRarePoint((NekoBact.eBactType)draw.Invoke(neko, new object[] { food }))).Where(r => r > 1).ToList();
            var plain = Rarities(NekoFood.eFoodType.Lv1);
            var best = Rarities(NekoFood.eFoodType.Lv10);
            // Lv1 gives 60 to 140 such draws (0.3% to 0.7%) and Lv10 gives 380 to 580 (1.9% to
            // 2.9%). Lv1 stays at rare point 4 or below, while Lv10 reaches 8.
            Assert.InRange(plain.Count, 60, 140);
            Assert.InRange(best.Count, 380, 580);
            Assert.True(plain.Max() <= 4);
            Assert.Contains(8, best);
        }
    }

    [Fact]
    public void RectanglesThatOnlyTouchDoNotOverlap()
    {
        // The arguments read as the first rectangle's x range and y range, then the second's.
        // Shared edges (x 10, or y 0 here) are no hit, while the overlap from x 9 to 10 is.
        Assert.False(Common.IsHitRect(0, 10, 0, 10, 10, 20, 0, 10));
        Assert.True(Common.IsHitRect(0, 10, 0, 10, 9, 20, 0, 10));
        Assert.False(Common.IsHitRect(0, 10, 0, 10, 0, 10, -10, 0));
        Assert.True(Common.IsHitRect(0, 10, 0, 10, 2, 4, 2, 4));
    }

    [Fact]
    public void TimesReadAsMinutesSecondsAndMilliseconds()
    {
        Assert.Equal("01:15.500", Common.GetTimeStringMin(75.5f));
        Assert.Equal("00:00.050", Common.GetTimeStringMin(0.05f));
        // 59940 s is 999 minutes, and minutes are not cut to two digits.
        Assert.Equal("999:00.000", Common.GetTimeStringMin(59940f));
    }

    [Fact]
    public void NumbersArePaddedWithZerosAndSigned()
    {
        using (var game = new Game(Game.PlayedBefore()).ToMain())
        {
            var number = GameObject.Find("NekoMaxNum").GetComponent<DrawNumber>();
            // The last argument is the fewest digits shown: 7 with 3 gives 007, while 1234 with 2
            // keeps all four digits.
            number.SetNumber(7, DrawNumber.AnimationType.None, 0f, DrawNumber.SignType.None, DrawNumber.Justification.Right, 3);
            Assert.Contains("number NekoMaxNum: 007", game.Look());
            number.SetNumber(-25, DrawNumber.AnimationType.None, 0f, DrawNumber.SignType.Minus, DrawNumber.Justification.Right);
            Assert.Contains("number NekoMaxNum: -25", game.Look());
            number.SetNumber(1234, DrawNumber.AnimationType.None, 0f, DrawNumber.SignType.None, DrawNumber.Justification.Right, 2);
            Assert.Contains("number NekoMaxNum: 1234", game.Look());
        }
    }

    [Fact]
    public void PopupButtonsActOnlyOnceThePopupIsOpen()
    {
        using (var game = new Game(Game.PlayedBefore()).ToMain())
        {
            // Save is clicked in the same step as Option, before the popup has opened, and does
            // nothing. After the wait it works.
            game.Run("click Option", "click Save", "wait 0.1");
            Assert.DoesNotContain("セーブしました", game.Look());
            game.Run("click Save", "wait 0.1");
            Assert.Contains("セーブしました", game.Look());
        }
    }

    [Fact]
    public void TheFirstExtinctionOfTheDogsIsToldOnce()
    {
        var save = Game.PlayedBefore();
        // PlayedBefore leaves isFirstAllKill at its default. Killing the last dog then shows the
        // message once and saves the flag as false.
        var dog = Game.Bact(Inu, 0, 540, -960, 1);
        dog.MaxHp = 50;
        save.ListBactDatas.Add(dog);
        for (int i = 0; i < 6; i++) save.ListBactDatas.Add(Game.Bact(Neko, 0, 520 + i * 10, -960, 5));
        using (var game = new Game(save).ToMain())
        {
            game.Run("wait 6");
            Assert.Contains("text Text: いぬ細菌を全滅させました！", game.Look());
            Assert.False(game.Saved().isFirstAllKill);
            // After OK, 2 s pass with no dog put back and the message gone.
            game.Run("click OK", "wait 2");
            Assert.Equal(0, Game.Bacts.GetInuBactNum());
            Assert.DoesNotContain("全滅", game.Look());
        }
    }
}
