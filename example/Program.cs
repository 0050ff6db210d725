using UnityEngine;
using UnityEngine.SceneManagement;

// The start: `dotnet run --project example [seed]` builds the Title scene and plays the commands read from
// standard input until its end or until the game quits (see Host for the commands).
public static class Program
{
    public static void Main(string[] args)
    {
        Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 1);
        Scenes.Install();
        SceneManager.LoadScene("Title");
        Host host = new Host(System.Console.Out);
        host.Frames(1);   // Awake and Start have run before the first command
        host.RunAll(System.Console.In);
    }
}
