// Test harness: drives the player as a user does, on a fresh temporary data folder, with a fixed
// random draw, the console captured, and the save file written beforehand where a test needs it.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "neko-test-" + Guid.NewGuid().ToString("N"));
    readonly Player _player = new Player();
    readonly StringWriter _console = new StringWriter();
    readonly TextWriter _stdout = Console.Out;

    public Game(SaveDataGlobal save = null, int seed = 1)
    {
        Directory.CreateDirectory(Dir);
        if (save != null) WriteSave(MainFile, save);
        Console.SetOut(_console);
        UnityEngine.Random.InitState(seed);
        _player.Boot(Dir);
    }

    /// Quits and starts the game again on the same data folder.
    public Game Restart()
    {
        _player.Boot(Dir);
        return this;
    }

    public string MainFile => Path.Combine(Dir, "nekobaku.nyan");

    /// What the stand-ins and the game wrote to the console so far.
    public string Output => _console.ToString();

    /// Runs the player's commands; returns what they printed.
    public string Run(params string[] commands) => string.Join("\n", commands.Select(_player.Run).Where(o => o.Length > 0));

    public string Look() => _player.Run("look");

    /// Past the splash into the main scene.
    public Game ToMain()
    {
        Run("wait 4");
        Assert.Contains("scene: main", Look());
        return this;
    }

    public static SaveDataGlobal PlayedBefore(long np = 50)
    {
        return new SaveDataGlobal { isFirstStartUp = false, showReviewPop = false, NekoPoint = np };
    }

    public static SaveDataGlobal.BactData Bact(BaseObject.eType kind, int type, float x, float y, float hp, float onaka = 0.5f)
    {
        return new SaveDataGlobal.BactData { ObjectType = (int)kind, Type = type, Pos = new Vector2(x, y), Hp = hp, MaxHp = hp, Onaka = onaka };
    }

    public static void WriteSave(string path, SaveDataGlobal save)
    {
        using (var writer = new BinaryWriter(File.Create(path)))
        {
            writer.Write(JsonUtility.ToJson(save));
        }
    }

    /// The save data as the main file holds it.
    public SaveDataGlobal Saved()
    {
        using (var reader = new BinaryReader(File.OpenRead(MainFile)))
        {
            return JsonUtility.FromJson<SaveDataGlobal>(reader.ReadString());
        }
    }

    public static SaveDataGlobal Current => SaveDataManager.GetCurrentSaveData();

    public static BactManager Bacts => SingletonMonoBehaviour<BactManager>.Instance;

    public void Dispose()
    {
        Console.SetOut(_stdout);
        Directory.Delete(Dir, true);
        Assert.DoesNotContain("Exception", Output);
    }
}
