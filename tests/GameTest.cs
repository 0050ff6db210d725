using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program afresh, as the start does: a fresh engine, a fresh save folder, Random seeded,
// the Title scene built by the example's own scene code.
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    protected readonly Host host;
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "BrickBreakerTests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EngineHost.Reset();
        Application.persistentDataPath = folder;
        UnityEngine.Random.InitState(1);
        Scenes.Install();
        host = new Host(output);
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

    protected string Shown()
    {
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
        Run("drag 360 400 360 900", "wait " + seconds);
    }
}
