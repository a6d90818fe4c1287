/*
 * Tests saving and loading game state through a Game harness. Each test builds a save, starts into
 * the main scene, runs scripted commands such as waits and restarts, then checks either the file
 * the autosave wrote or the state rebuilt after a restart. The saves start from Game.PlayedBefore
 * and add unlocked items or objects on the field. Together they cover the save interval, how
 * loading treats the starting lists, falling back to the backup file, and dogs arriving while the
 * game was closed or paused.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static BaseObject.eType;

public class SaveTests
{
    [Fact]
    public void TheGameSavesEveryTenSecondsAndTheNextStartRestoresTheField()
    {
        var save = Game.PlayedBefore();
        save.ListReleaseRareNeko.Add((int)NekoBact.eBactType.Gold);
        save.ListBactDatas.Add(Game.Bact(Neko, (int)NekoBact.eBactType.Gold, 100, -1500, 5));
        save.ListBactDatas.Add(Game.Bact(Food, (int)NekoFood.eFoodType.Lv3, 800, -1700, 300));
        save.ListBactDatas.Add(Game.Bact(Gimmick, (int)BaseGimmick.eGimmickType.Nabe, 900, -300, 60));
        using (var game = new Game(save).ToMain())
        {
            // The main file is deleted first, so its absence after nine seconds shows that no save
            // has happened yet. The save appears only once the ten-second mark is passed by the
            // "wait 1.1".
            File.Delete(game.MainFile);
            game.Run("wait 9");
            Assert.False(File.Exists(game.MainFile));
            game.Run("wait 1.1");
            var nekos = game.Saved().ListBactDatas.Where(b => b.ObjectType == (int)Neko).ToList();
            Assert.Contains(nekos, b => b.Type == (int)NekoBact.eBactType.Gold);

            game.Restart().ToMain();
            // Only the first nekos.Count cats are compared, so the list may hold more cats than
            // the save did. Types must match in order, and each position must lie within 30 units
            // of its saved one.
            var restored = Game.Bacts.GetNekoBactList().Take(nekos.Count).ToList();
            Assert.Equal(nekos.Select(b => b.Type), restored.Select(n => (int)n.GetNekoType()));
            Assert.All(nekos.Zip(restored), p => Assert.True((p.First.Pos - (Vector2)p.Second.Pos).magnitude < 30));
            Assert.Equal(NekoFood.eFoodType.Lv3, Game.Bacts.GetFoodList().Single().GetFoodType());
            Assert.Equal(BaseGimmick.eGimmickType.Nabe, Game.Bacts.GetGimmickList().Single().GetGimmickType());
            // The save holds no dog, yet one is present after the restart.
            Assert.Equal(1, Game.Bacts.GetInuBactNum());
            Assert.Contains("neko_Gold 1", game.Look());
        }
    }

    [Fact]
    public void LoadingReplacesTheListsThatNewDataStartsWith()
    {
        var save = Game.PlayedBefore();
        save.ListReleaseFood.Add(1);
        save.ListReleaseGimmick.Add(1);
        using (var game = new Game(save).ToMain())
        {
            // The lists read back as the saved 0 plus the added 1, with no entry doubled. The
            // rare-cat list, which was left alone, stays at 0.
            Assert.Equal(new[] { 0, 1 }, Game.Current.ListReleaseFood);
            Assert.Equal(new[] { 0, 1 }, Game.Current.ListReleaseGimmick);
            Assert.Equal(new[] { 0 }, Game.Current.ListReleaseRareNeko);
            game.Run("wait 10");
            Assert.Equal(new[] { 0, 1 }, game.Saved().ListReleaseFood);
        }
    }

    [Fact]
    public void TheBackupStandsInForABadMainFileAndBothBadStartAfresh()
    {
        using (var game = new Game())
        {
            // A backup worth 777 points sits beside a main file cut down to one zero byte, so the
            // restart must load the backup and must not show the how-to-play page.
            Game.WriteSave(game.MainFile + "_backup", Game.PlayedBefore(777));
            File.WriteAllBytes(game.MainFile, new byte[] { 0 });
            game.Restart().ToMain();
            Assert.Equal(777, Game.Current.NekoPoint);
            Assert.DoesNotContain("Pauge", game.Look());

            Game.WriteSave(game.MainFile, Game.PlayedBefore(555));
            // Keeping only the first 20 bytes breaks a valid save worth 555 points. It counts as
            // bad, so the backup's 777 is loaded again.
            File.WriteAllBytes(game.MainFile, File.ReadAllBytes(game.MainFile)[..20]);
            game.Restart().ToMain();
            Assert.Equal(777, Game.Current.NekoPoint);

            // With both files unreadable, the game starts afresh with 50 points and the first
            // how-to-play page.
            File.WriteAllBytes(game.MainFile, new byte[] { 0 });
            File.WriteAllBytes(game.MainFile + "_backup", new byte[] { 0 });
            game.Restart().ToMain();
            Assert.Equal(50, Game.Current.NekoPoint);
            Assert.Contains("text Pauge: 1/6", game.Look());
        }
    }

    [Fact]
    public void DogsCameWhileTheGameWasClosedOrPaused()
    {
        var save = Game.PlayedBefore();
        // A last save twelve minutes ago, with three cats placed and three foods unlocked, gives a
        // maximum of four dogs, two of which are present at start.
        save.LastSaveTime = DateTime.Now.AddMinutes(-12).ToString();
        save.ListReleaseFood.AddRange(new[] { 1, 2, 3 });
        for (int i = 0; i < 3; i++) save.ListBactDatas.Add(Game.Bact(Neko, 0, 100 + i * 100, -1800, 100));
        using (var game = new Game(save).ToMain())
        {
            Assert.Equal(4, GameManager.GetInuAppearMAX());
            Assert.Equal(2, Game.Bacts.GetInuBactNum());
            // One pause and resume brings the dog count up to the maximum of four. A second pause
            // and resume adds none.
            game.Run("pause", "resume", "wait 0.1");
            Assert.Equal(4, Game.Bacts.GetInuBactNum());
            game.Run("pause", "resume", "wait 0.1");
            Assert.Equal(4, Game.Bacts.GetInuBactNum());
        }
    }
}
