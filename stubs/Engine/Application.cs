// Stand-in for the game engine's application, time and input state (UnityEngine.Application, Time, Input).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        // Both are set by the host (EngineHost.Reset puts back Android and the local network).
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }
    }

    // Game time, advanced only by EngineHost.Step.
    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        // True during the frame after EngineHost.PressButton(buttonName).
        public static bool GetButtonDown(string buttonName)
        {
            return EngineHost.s_Pressed.Contains(buttonName);
        }
    }
}
