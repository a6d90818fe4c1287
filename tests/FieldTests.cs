/*
 * Tests of the field: neko spawning, pushing nekos by touch, placing and developing food, eating,
 * splitting and starving, and nekos killing a dog. Each test builds a save with Game.PlayedBefore
 * and Game.Bact and boots into the main scene. It then steps time with wait commands and checks
 * live objects, the screen text and the saved file.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BaseObject.eType;

public class FieldTests
{
    [Fact]
    public void NekosAppearEveryThreeSecondsUpToTenAndADogIsPutOnAFieldWithNone()
    {
        using (var game = new Game(Game.PlayedBefore()).ToMain())
        {
            // PlayedBefore puts no bacts in the save, so the one normal dog is added on load.
            Assert.Contains("field: inu_Normal 1\n", game.Look());
            game.Run("wait 10");
            // One neko per 3 s gives 3 in 10 s. Uncapped, 40 s would give 13, so seeing 10 shows
            // the cap.
            Assert.Equal(3, Game.Bacts.GetNekoBactNum());
            game.Run("wait 30");
            Assert.Equal(10, Game.Bacts.GetNekoBactNum());
            Assert.Contains("number NekoMaxNum: 10", game.Look());
        }
    }

    [Fact]
    public void TappingOrDraggingTheFieldPushesNekosAway()
    {
        var save = Game.PlayedBefore();
        save.ListBactDatas.Add(Game.Bact(Neko, 0, 540, -960, 5));
        using (var game = new Game(save).ToMain())
        {
            var neko = Game.Bacts.GetNekoBactList()[0];
            float y = neko.Pos.y;
            // Screen y is field y plus 1920 (tap y 1500 lands at field y -420), so this taps 50 px
            // above the neko.
            game.Run($"tap {neko.Pos.x} {1920 + y + 50}", "wait 0.5");
            Assert.True(neko.Pos.y < y - 100, "a tap 50 px above pushes the neko down");
            y = neko.Pos.y;
            game.Run($"drag {neko.Pos.x} {1920 + y - 40}", "wait 0.5");
            Assert.True(neko.Pos.y > y + 40, "a drag 40 px below pushes it up");
        }
    }

    [Fact]
    public void ABoughtFoodIsPlacedWhereThePlayerTaps()
    {
        using (var game = new Game(Game.PlayedBefore()).ToMain())
        {
            game.Run("click Food", "wait 0.1", "click Food1", "wait 0.1", "click YES", "wait 0.1");
            Assert.Contains("text SetText: エサを置く位置を", game.Look());
            game.Run("tap 300 1500", "wait 0.1");
            // The food lands at the tap's x and at its y less 1920, so 1500 becomes -420. Buying
            // costs 10 of the 50 NP, and the save file already holds the food.
            Assert.True(Game.Bacts.GetFoodList().Single().Pos == new Vector3(300, -420));
            var saved = game.Saved();
            Assert.Equal(40, saved.NekoPoint);
            Assert.Contains(saved.ListBactDatas, b => b.ObjectType == (int)Food && b.Pos == new Vector2(300, -420));
            Assert.Contains("field: food_Lv1 1", game.Look());
        }
    }

    [Fact]
    public void NekosEatAndSplitForNPAndAHungryNekoStarves()
    {
        var save = Game.PlayedBefore();
        save.ListBactDatas.Add(Game.Bact(Food, (int)NekoFood.eFoodType.Lv1, 540, -1200, 180));
        for (int i = 0; i < 3; i++) save.ListBactDatas.Add(Game.Bact(Neko, 0, 540, -1200, 5));
        // Onaka 0 and a DeadTimer of 89.5 make this neko starve within the first second, while the
        // other three stand on the food.
        var hungry = Game.Bact(Neko, 0, 100, -1800, 5, 0f);
        hungry.DeadTimer = 89.5f;
        save.ListBactDatas.Add(hungry);
        using (var game = new Game(save).ToMain())
        {
            game.Run("wait 1");
            Assert.Contains("neko_Dead 1", game.Look());
            Assert.Equal(51, Game.Current.NekoPoint);
            game.Run("wait 40");
            Assert.True(Game.Bacts.GetFoodList().Single().HP < 180 - 40, "the nekos ate");
            // This counts nekos with SplitCount above 0, not the number of splits, so the NP check
            // is only a lower bound.
            int split = Game.Bacts.GetNekoBactList().Count(n => n.SplitCount > 0);
            Assert.True(split >= 2, "full nekos split");
            Assert.True(Game.Current.NekoPoint >= 51 + split, "each split pays 1 NP");
        }
    }

    [Fact]
    public void DevelopingTheNextFoodLevelCostsNPAndThenPlacesIt()
    {
        using (var game = new Game(Game.PlayedBefore(500)).ToMain())
        {
            game.Run("click Food", "wait 0.1", "click Food2", "wait 0.1");
            // The doubled backslash matches a literal backslash-n in the shown text, not a line
            // break.
            Assert.Contains("text Text: 「ねこ細菌用エサ２」\\nを開発しますか？", game.Look());
            game.Run("click YES", "wait 0.1");
            // Developing Food2 costs 100 of the 500 NP and adds index 1 to ListReleaseFood.
            // Placing it right after is free, so the saved NP stays at 400.
            Assert.Equal(400, Game.Current.NekoPoint);
            Assert.Contains(1, Game.Current.ListReleaseFood);
            Assert.Contains("text FoodName: ねこ細菌用エサ２", game.Look());
            game.Run("click OK", "wait 0.1", "click OK", "wait 0.1", "tap 540 960", "wait 0.1");
            Assert.Equal(NekoFood.eFoodType.Lv2, Game.Bacts.GetFoodList().Single().GetFoodType());
            Assert.Equal(400, game.Saved().NekoPoint);
        }
    }

    [Fact]
    public void NekosBiteADogToDeathWhichPaysNPShowsItsNumberAndShakesTheField()
    {
        var save = Game.PlayedBefore();
        save.isFirstAllKill = false;
        var dog = Game.Bact(Inu, (int)InuBact.eInuType.Normal, 540, -960, 2);
        dog.MaxHp = 50;
        save.ListBactDatas.Add(dog);
        for (int i = 0; i < 6; i++) save.ListBactDatas.Add(Game.Bact(Neko, 0, 540 + i * 10, -960, 5));
        using (var game = new Game(save).ToMain())
        {
            var field = SingletonMonoBehaviour<GameField>.Instance.GetFieldTransform();
            // Polls every 0.05 s for up to 10 s and stops once the dog is dead.
            for (int i = 0; i < 200 && Game.Bacts.GetInuBactNum() > 0; i++) game.Run("wait 0.05");
            Assert.Equal(0, Game.Bacts.GetInuBactNum());
            // Vector3 != compares within a tiny distance, so any real shake offset counts.
            Assert.True(field.localPosition != Vector3.zero, "the field shakes");
            // 150 is 50 plus the 100 the kill pays, shown as +100. Within 5 s the number is gone
            // and the field is back at zero.
            Assert.Equal(150, Game.Current.NekoPoint);
            Assert.Contains("number MoneyNum(Clone): +100", game.Look());
            game.Run("wait 5");
            Assert.DoesNotContain("MoneyNum", game.Look());
            Assert.True(field.localPosition == Vector3.zero);
        }
    }
}
