using System;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program afresh, as the start does: a fresh engine, a fresh save folder, Random seeded,
// the Title scene built by the example's own scene code.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Text the host prints, such as the output of "show".
    /// </summary>
    protected readonly StringWriter output = new StringWriter();
    protected readonly Host host;
    /// <summary>
    /// Each test gets its own save folder, shared across its Restart calls and deleted in Dispose.
    /// </summary>
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "BrickBreakerTests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        host = new Host(output);
        Restart();
    }

    // A fresh start of the program on the same save folder; `before` runs once the engine is reset.
    protected void Restart(Action before = null)
    {
        // The engine is reset before persistentDataPath is set, so the reset cannot clear the
        // folder.
        EngineHost.Reset();
        Application.persistentDataPath = folder;
        before?.Invoke();
        // The seed is fixed so a new game lays out the same bricks each time.
        UnityEngine.Random.InitState(1);
        Scenes.Install();
        SceneManager.LoadScene("Title");
        host.Frames(1);
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(folder, true);
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands) host.Run(command);
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    protected static string TextOf(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    protected static Button ButtonOf(string name)
    {
        return GameObject.Find(name).GetComponent<Button>();
    }

    protected static string SpriteOf(string name)
    {
        return GameObject.Find(name).GetComponent<Image>().sprite.name;
    }

    protected static Brick[] Bricks()
    {
        return UnityEngine.Object.FindObjectsOfType<Brick>();
    }

    // What `action` writes to the console.
    protected static string Printed(Action action)
    {
        TextWriter old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        // Console.Out is restored even if the action throws.
        try { action(); } finally { Console.SetOut(old); }
        return writer.ToString();
    }

    protected string Shown()
    {
        // The buffer is cleared so only this "show" is returned.
        output.GetStringBuilder().Clear();
        host.Run("show");
        return output.ToString();
    }

    // Opens the Game scene from the title, as the player does.
    protected void Play()
    {
        Run("click Play", "wait 1");
    }

    // Aims straight up from the cannon and waits until the turn is over and the next shot is allowed.
    protected void ShootUp(float seconds = 12)
    {
        // This drags from (360, 400) to (360, 900), which aims straight up.
        Run("drag 360 400 360 900", "wait " + seconds);
    }

    // Moves the mouse to (x, y) with the left button down or up, for one frame.
    protected void Pointer(float x, float y, bool down)
    {
        EngineHost.SetMouse(new Vector2(x, y));
        EngineHost.SetMouseButton(0, down);
        host.Frames(1);
    }

    protected string BackupFile => Path.Combine(folder, "Backup.dat");

    protected static BrickInfo Piece(int type, int hp, float x, float y, int etc = 0)
    {
        // The position is "x,y" with x and y formatted in the current culture.
        return new BrickInfo { type = type, hp = hp, position = x + "," + y, etc = etc };
    }

    // Writes the saved game the Game scene restores, as StageManager writes it.
    protected void SaveGame(BackupData data)
    {
        Directory.CreateDirectory(folder);
        // The file is UTF-16 (Encoding.Unicode) JSON, the same encoding that SavedGame reads back.
        File.WriteAllBytes(BackupFile, Encoding.Unicode.GetBytes(JsonMapper.ToJson(data)));
    }

    protected void SaveGame(int rows, BrickInfo[] bricks = null, int balls = 1, bool over = false, int revives = 0, bool ads = false)
    {
        SaveGame(new BackupData { ballCount = balls, isGameOver = over, reviveCount = revives, isReviveAds = ads,
            brickData = new BrickData { rowCount = rows, bricks = bricks ?? new BrickInfo[0] } });
    }

    protected BackupData SavedGame()
    {
        return JsonMapper.ToObject<BackupData>(Encoding.Unicode.GetString(File.ReadAllBytes(BackupFile)));
    }
}
