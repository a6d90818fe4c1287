/*
 * Tests of the boss time attack. FinalPhase writes a save resumed in the third phase with a Black
 * dog as boss. Each test then reads the screen text, the console output and the save file through
 * the Game harness. The first test instead starts the attack from the gimmick list and follows it
 * into the second phase.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BaseObject.eType;

public class BossTests
{
    /// <summary>
    /// 65 s into phase 3 is where the timer resumes, so it reads minute 01. isFirstAllKill false
    /// keeps the one-time extinction message from showing. Setting MaxHp to 5000 after Bact, which
    /// sets MaxHp equal to hp, makes the boss's HP ratio bossHp/5000.
    /// </summary>
    static SaveDataGlobal FinalPhase(float bossHp, int nekos)
    {
        var save = Game.PlayedBefore();
        save.isFirstAllKill = false;
        save.TimeAttackCurrentPhase = 3;
        save.TimeAttackCurrentTime = 65f;
        var boss = Game.Bact(Inu, (int)InuBact.eInuType.Black, 540, -960, bossHp);
        boss.MaxHp = 5000;
        save.ListBactDatas.Add(boss);
        for (int i = 0; i < nekos; i++) save.ListBactDatas.Add(Game.Bact(Neko, 0, 500 + i * 20, -960, 5));
        return save;
    }

    [Fact]
    public void TheTimeAttackGimmickClearsTheFieldThenTheTimedBossFightBegins()
    {
        var save = Game.PlayedBefore(10000);
        save.isFirstAllKill = false;
        save.ListReleaseGimmick.AddRange(new[] { 1, 2, 3, 4, 5, 6 });
        using (var game = new Game(save).ToMain())
        {
            // With gimmicks 1 to 6 released and 10000 NP, the seventh gimmick can be chosen and
            // confirmed at once.
            game.Run("click Gimmick", "wait 0.1", "click Gimmick7", "wait 0.1", "click YES", "wait 0.1", "tap 540 960", "wait 7");
            Assert.Equal(0, Game.Bacts.GetInuBactNum());
            var screen = game.Look();
            Assert.Contains("text ReadyText: READY", screen);
            Assert.Contains("number Min: 00", screen);
            Assert.Equal(1, Game.Current.TimeAttackCurrentPhase);
            // In phase 1, the READY count, clicking Food brings up no CurrentNP.
            game.Run("click Food", "wait 0.1");
            Assert.DoesNotContain("CurrentNP", game.Look());
            game.Run("wait 4");
            screen = game.Look();
            Assert.Contains("inu_Green 5, inu_White 1", screen);
            Assert.Contains("sound: Boss 1", screen);
            Assert.Equal(2, game.Saved().TimeAttackCurrentPhase);
            Assert.True(Game.Bacts.GetNekoBactNum() >= 200);
        }
    }

    [Fact]
    public void AResumedFinalFightEndsWithTheClearTimeTheBestTimeAndTheLeaderboard()
    {
        using (var game = new Game(FinalPhase(2, 6)).ToMain())
        {
            var screen = game.Look();
            Assert.Contains("number Min: 01", screen);
            Assert.Contains("sound: LastBoss 1", screen);
            Assert.Contains("text GaugeText: ", screen);
            // At 2 of 5000 HP the boss dies within 15 s. Phase 0 means the attack is over, and
            // 11050 is the starting 50 NP plus 11000.
            game.Run("wait 15");
            Assert.Equal(0, Game.Current.TimeAttackCurrentPhase);
            float best = Game.Current.TimeAttackBestTime;
            Assert.InRange(best, 65f, 80f);
            Assert.Equal(11050, Game.Current.NekoPoint);
            // The score is the time in hundredths cut to a whole number: 70.256 s reports 7025.
            Assert.Contains("Social.ReportScore: " + (long)(best * 100f) + " to " + GPGSIds.leaderboard, game.Output);
            Assert.Contains("討伐タイム " + Common.GetTimeStringMin(best), game.Look());
            game.Run("click OK", "wait 0.1", "click Option", "wait 0.1", "click Ranking");
            Assert.Contains("text BossText: ボス討伐ベストタイム" + Common.GetTimeStringMin(best), game.Look());
            Assert.Contains("Leaderboard " + GPGSIds.leaderboard + ": " + (long)(best * 100f), game.Output);
        }
    }

    [Fact]
    public void BelowAQuarterOfItsHPTheBossFiresRocketsAndLasers()
    {
        using (var game = new Game(FinalPhase(1000, 0)).ToMain())
        {
            bool rocket = false, laser = false;
            // 1000 of 5000 HP is 20%, under a quarter. The loop polls every 0.1 s for up to 30 s
            // and stops once both kinds have been seen.
            for (int i = 0; i < 300 && !(rocket && laser); i++)
            {
                game.Run("wait 0.1");
                rocket |= Object.FindObjectOfType<GimmickRocketInu>();
                laser |= Object.FindObjectOfType<GimmickLaserInu>();
            }
            Assert.True(rocket && laser);
        }
    }
}
