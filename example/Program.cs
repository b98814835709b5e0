// The start: does the engine host's part and no more. It picks the platform, brings up the
// phone-host stand-in, creates the first scene's object holding SwitchScene, runs the frame loop
// for a few seconds of game time, and prints the log and the scene that is active at the end.
// Usage: dotnet run --project example -- [android|ios|pc] [scene-info.json]
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string platform = args.Length > 0 ? args[0].ToLowerInvariant() : "android";
        switch (platform)
        {
            case "android": Application.platform = RuntimePlatform.Android; break;
            case "ios": Application.platform = RuntimePlatform.IPhonePlayer; break;
            case "pc": Application.platform = RuntimePlatform.LinuxPlayer; break;
            default:
                Console.Error.WriteLine("platform must be android, ios or pc");
                return 2;
        }
        string sceneInfo = args.Length > 1 ? File.ReadAllText(args[1]) : "{\"scene\":\"" + Constant.MovieChooseSceneName + "\"}";
        EngineHost.Echo = true;
        PhoneHost.Install(sceneInfo);
        new GameObject("SwitchScene").AddComponent<SwitchScene>();
        EngineHost.Run(3f);
        Console.WriteLine("host calls: " + string.Join(", ", PhoneHost.Current.Calls));
        Console.WriteLine("active scene: " + SceneManager.GetActiveScene().name);
        return 0;
    }
}
