/*
 * Tests of the gimmicks the player develops and places. Ready writes a save whose NP equals the
 * gimmick's development cost, with earlier types released and nekos near the centre.
 * DevelopAndPlace buys the gimmick through the popups, checks that NP falls to 0, and taps it onto
 * the centre. Each test then waits and checks the gimmick's effect on the nekos or the dog.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BaseObject.eType;
using static BaseGimmick.eGimmickType;

public class GimmickTests
{
    /// A save where the gimmicks before this one are developed, with nekos around the field's centre.
    static SaveDataGlobal Ready(BaseGimmick.eGimmickType type, int nekos = 6)
    {
        // NP set to exactly the development cost is what lets DevelopAndPlace expect 0 NP
        // afterwards.
        var save = Game.PlayedBefore(BaseGimmick.GetCost(type, false));
        save.isFirstAllKill = false;
        // The loop starts at 1, so type 0 is never added; types 1 up to type-1 are.
        for (int i = 1; i < (int)type; i++) save.ListReleaseGimmick.Add(i);
        // Nekos sit on a diagonal 40 px apart, from (440, -1060) to (640, -860) for six, crossing
        // the centre (540, -960).
        for (int i = 0; i < nekos; i++) save.ListBactDatas.Add(Game.Bact(Neko, 0, 440 + i * 40, -1060 + i * 40, 5));
        return save;
    }

    /// Develops the gimmick with the NP the save holds, then places it at the field's centre.
    static BaseGimmick DevelopAndPlace(Game game, BaseGimmick.eGimmickType type)
    {
        // Gimmick buttons count from 1, so type t is button t+1.
        game.Run("click Gimmick", "wait 0.1", "click Gimmick" + ((int)type + 1), "wait 0.1");
        Assert.Contains("を開発しますか？", game.Look());
        game.Run("click YES", "wait 0.1");
        Assert.Equal(0, Game.Current.NekoPoint);
        Assert.Contains((int)type, Game.Current.ListReleaseGimmick);
        // Tapping 540 960 places the gimmick at field (540, -960), the centre.
        game.Run("click OK", "wait 0.1", "click OK", "wait 0.1", "tap 540 960", "wait 0.1");
        var gimmick = Game.Bacts.GetGimmickList().Single();
        Assert.Equal(type, gimmick.GetGimmickType());
        Assert.True(gimmick.Pos == new Vector3(540, -960));
        Assert.Contains("gimmick_" + type + " 1", game.Look());
        return gimmick;
    }

    [Fact]
    public void ANabeCostsNPAndBringsOutANekoEveryFiveSecondsForAMinute()
    {
        // Seed 2; the Nabe costs 30 of the 50 NP and needs no development.
        using (var game = new Game(Game.PlayedBefore(), 2).ToMain())
        {
            game.Run("click Gimmick", "wait 0.1", "click Gimmick1", "wait 0.1", "click YES", "wait 0.1", "tap 540 960", "wait 0.1");
            Assert.Equal(20, Game.Current.NekoPoint);
            long appeared = Game.Current.AppearNekoNum;
            game.Run("wait 5");
            Assert.Contains(Game.Bacts.GetNekoBactList(), n => (n.Pos - new Vector3(540, -960)).magnitude < 20);
            // After 61 s in all the Nabe is gone, and 60 s at one neko per 5 s gives the 12.
            game.Run("wait 56");
            Assert.Equal(0, Game.Bacts.GetGimmickNum());
            Assert.DoesNotContain("gimmick_Nabe", game.Look());
            Assert.True(Game.Current.AppearNekoNum - appeared >= 12, "twelve from the nabe besides the others");
        }
    }

    [Fact]
    public void ASpeedGimmickShootsNekosUp()
    {
        using (var game = new Game(Ready(Speed)).ToMain())
        {
            DevelopAndPlace(game, Speed);
            float highest = -1920;
            // Tracks the highest neko y over 30 s, starting from -1920, the lowest field y.
            for (int i = 0; i < 300; i++)
            {
                game.Run("wait 0.1");
                highest = System.Math.Max(highest, Game.Bacts.GetNekoBactList().Max(n => n.Pos.y));
            }
            Assert.True(highest > -300, "a neko flew far up; highest " + highest);
        }
    }

    [Fact]
    public void ABombSwallowsNekosAndBurstsThemOutAfterThirtySeconds()
    {
        using (var game = new Game(Ready(Bomb)).ToMain())
        {
            DevelopAndPlace(game, Bomb);
            game.Run("wait 10");
            // Fewer than 6 nekos on the field after 10 s means some went in. By 31 s the bomb is
            // gone and a burst neko is marked IsBombed.
            Assert.True(Game.Bacts.GetNekoBactNum() < 6, "nekos went in");
            game.Run("wait 21");
            Assert.Equal(0, Game.Bacts.GetGimmickNum());
            Assert.Contains(Game.Bacts.GetNekoBactList(), n => n.IsBombed);
        }
    }

    [Fact]
    public void AGymTrainsTheNekosThatEnterIt()
    {
        using (var game = new Game(Ready(Gym)).ToMain())
        {
            DevelopAndPlace(game, Gym);
            game.Run("wait 10");
            Assert.Contains(Game.Bacts.GetNekoBactList(), n => n.IsTraining);
        }
    }

    [Fact]
    public void ARocketMiniFiresNekosAtTheDog()
    {
        using (var game = new Game(Ready(RocketMini)).ToMain())
        {
            DevelopAndPlace(game, RocketMini);
            // Single asserts exactly one dog, the one put on a field that has none.
            var dog = Game.Bacts.GetInuBactList().Single();
            game.Run("wait 10");
            Assert.True(dog.HP < 50, "rockets hit the dog");
            // NP was 0 after developing, so any NP now came from rockets.
            Assert.True(Game.Current.NekoPoint > 0, "each rocket pays 1 NP");
        }
    }

    [Fact]
    public void ARocketBigFiresARocketAtTheDogForEveryTenNekosItTakesIn()
    {
        using (var game = new Game(Ready(RocketBig, 12)).ToMain())
        {
            DevelopAndPlace(game, RocketBig);
            var dog = Game.Bacts.GetInuBactList().Single();
            // Twelve nekos allow one batch of ten, and HP of 10 or less means a hit of at least
            // 40.
            game.Run("wait 30");
            Assert.True(dog.HP <= 10, "a rocket hit the dog for 40");
        }
    }

    [Fact]
    public void TappingAPlacedGimmickOffersToRemoveIt()
    {
        var save = Game.PlayedBefore();
        // A Nabe saved with 60 HP stands on the field from the start, and its button is named
        // Nabe.
        save.ListBactDatas.Add(Game.Bact(Gimmick, (int)Nabe, 540, -960, 60));
        using (var game = new Game(save).ToMain())
        {
            game.Run("click Nabe", "wait 0.1", "click NO", "wait 0.1");
            Assert.Equal(1, Game.Bacts.GetGimmickNum());
            game.Run("click Nabe", "wait 0.1", "click YES", "wait 0.1");
            Assert.Equal(0, Game.Bacts.GetGimmickNum());
            Assert.DoesNotContain("gimmick_Nabe", game.Look());
        }
    }
}
