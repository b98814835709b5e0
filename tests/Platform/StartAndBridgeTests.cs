// Jobs 1-4, 19, 20: the start-up routing, the three device bridges, watch history and the volume popup.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartAndBridgeTests
{
    /// <summary>
    /// These are the active-scene names that the routing tests compare against.
    /// </summary>
    const string Home = "MovieUI_DX", Video = "VideoScene";

    internal static string VideoInfo(string id, int playerOnly = 0)
    {
        // The JSON describes a single video whose id also serves as its title and URL stem.
        // defaultPlayVideoIndex is -1, and playerOnly is written as the given integer.
        return "{\"scene\":\"VideoScene\",\"feedType\":0,\"videoID\":\"" + id + "\",\"videoItem\":[{\"video\":{\"id\":\"" + id
            + "\",\"videoUrl\":\"http://media.example/" + id + ".m3u8\",\"videoTitle\":\"" + id + "\",\"vRFormat\":\"r3DLR\"}}],"
            + "\"label\":\"u3d_home_page\",\"defaultPlayVideoIndex\":-1,\"playerOnly\":" + playerOnly + "}";
    }

    static string SetInfo(int index, int playerOnly)
    {
        // The JSON describes set s01 with two episodes, m01 titled "a" and m02 titled "b", in
        // different vRFormats. index picks the episode to start with.
        return "{\"scene\":\"VideoScene\",\"feedType\":2,\"videoID\":\"s01\",\"videoItem\":["
            + "{\"video\":{\"id\":\"m01\",\"videoUrl\":\"http://media.example/m01.m3u8\",\"videoTitle\":\"a\",\"vRFormat\":\"r3DLR\"}},"
            + "{\"video\":{\"id\":\"m02\",\"videoUrl\":\"http://media.example/m02.m3u8\",\"videoTitle\":\"b\",\"vRFormat\":\"LR3D\"}}],"
            + "\"label\":\"l\",\"defaultPlayVideoIndex\":" + index + ",\"playerOnly\":" + playerOnly + "}";
    }

    /// <summary>The first scene's object holding SwitchScene, as the engine creates it, then the frame loop runs.</summary>
    internal static void Boot(string sceneInfo, float seconds = 1.5f)
    {
        World.Host.DefaultSceneInfo = sceneInfo;
        // Adding SwitchScene to a fresh object is what starts the start-up routing. Nothing else
        // needs to call it.
        new GameObject("SwitchScene").AddComponent<SwitchScene>();
        World.Run(seconds);
    }

    /// <summary>Starts a video from the host's default scene info and lets it play for the given time.</summary>
    internal static void Play(string id, float seconds, RuntimePlatform platform = RuntimePlatform.Android)
    {
        World.Start(platform);
        // Four extra seconds let the player reach Started. The caller's seconds are then spent
        // playing.
        Boot(VideoInfo(id), 4f + seconds);
        Assert.Equal("Started", World.Host.Player.State);
    }

    static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    [Fact]
    public void AfterItsWaitTheStartEndsTheSplashAndOpensTheHomeScene()
    {
        World.Start();
        Boot("{\"scene\":\"MovieUI_DX\"}", 0.5f);
        // endSplash() has not been called after 0.5 s. By 1.5 s it is the first host call, and it
        // comes before getDefaultSceneInfo().
        Assert.DoesNotContain("endSplash()", World.Host.Calls);
        World.Run(1f);
        Assert.Equal(new[] { "endSplash()", "getDefaultSceneInfo()" }, World.Host.Calls.Take(2));
        Assert.Equal(Home, Scene());
        Assert.NotNull(World.Home);
        Assert.Null(EngineHost.LastException);
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, Video)]
    [InlineData(RuntimePlatform.IPhonePlayer, Video)]
    [InlineData(RuntimePlatform.LinuxPlayer, Home)] // the desktop reads StreamingAssets/getDefaultSceneInfo.json, which names home
    public void InfoNamingAVideoOpensThePlayerAtOncePerPlatform(RuntimePlatform platform, string expected)
    {
        World.Start(platform);
        Boot(VideoInfo("m01"));
        Assert.Contains("endSplash()", World.Host.Calls);
        Assert.Equal(expected, Scene());
        if (expected == Video)
        {
            World.Run(3f);
            Assert.Equal("Started", World.Host.Player.State);
            Assert.Equal("m01", World.Player.UI.MovieTitleUGUI.text);
        }
        Assert.Null(EngineHost.LastException);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("")]
    [InlineData("{\"scene\":\"Nowhere\"}")]
    [InlineData("{}")]
    public void EmptyOrUnknownSceneInfoFallsBackToHome(string info)
    {
        World.Start();
        Boot(info);
        Assert.Contains("endSplash()", World.Host.Calls);
        Assert.Equal(Home, Scene());
    }

    [Fact]
    public void HostNetChangeIsBroadcastToTheScreen()
    {
        Play("m01", 1f);
        // NETWORK_UNAVAILABLE shows its message in a popup under the camera-following root and
        // disables the play button.
        World.Host.SendAndroidEvent("net_Change", "NETWORK_UNAVAILABLE");
        World.Run(0.1f);
        Transform popup = GameObject.Find("UIRoot/MoveWithCammera").transform.GetChild(0);
        Assert.Equal("当前网络不可用", popup.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.False(World.Player.PlayButton.enabled);
        Assert.Null(EngineHost.LastException);
    }

    [Fact]
    public void HostNetChangeReachesTheHomeScreenToo()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        World.Host.SendAndroidEvent("net_Change", "MOBILE");
        World.Run(0.1f);
        Assert.True(home.MsgContainer.gameObject.activeSelf);
        Assert.Equal("当前处于移动网络", home.MsgText.text);
    }

    [Fact]
    public void HostShowMsgPopsUpUnderTheCameraForThreeSeconds()
    {
        Play("m01", 0.5f);
        World.Host.SendAndroidEvent("show_msg", "下载完成");
        World.Run(0.1f);
        GameObject popup = GameObject.Find("UIRoot/MoveWithCammera/CommonAllert(Clone)");
        Assert.Equal("下载完成", popup.GetComponent<CommonAllert>().GetComponentInChildren<UnityEngine.UI.Text>().text);
        // The popup is destroyed once three seconds have passed.
        World.Run(3f);
        Assert.True(popup == null);
    }

    [Fact]
    public void HostResetGoesHome()
    {
        Play("m01", 0.5f);
        World.Host.SendAndroidEvent("reset", "");
        World.Run(0.5f);
        Assert.Equal(Home, Scene());
    }

    [Fact]
    public void HostExitSavesThePlaceThenFinishes()
    {
        Play("m01", 3f);
        World.Host.SendAndroidEvent("exit", "");
        World.Run(0.1f);
        // The position save must appear in the call log before finish(), and the player ends in
        // the Dead state.
        int saved = World.Host.Calls.FindIndex(c => c.StartsWith("updateHistoryProgress(m01"));
        Assert.True(saved >= 0 && saved < World.Host.Calls.IndexOf("finish()"));
        Assert.Equal("Dead", World.Host.Player.State);
    }

    [Fact]
    public void EveryDeviceRequestOfAPlaybackReachesTheHost()
    {
        World.Start();
        // A history entry at 60 s exists for m02 only. With index -1 the player starts m02 ("b")
        // and resumes between 60,000 and 65,000 ms.
        World.Host.History.Add(new PhoneHost.HistoryEntry { VideoId = "m02", Position = 60000, Duration = 6000000 });
        Boot(SetInfo(-1, 1), 6f);
        Assert.Equal("b", World.Player.UI.MovieTitleUGUI.text);
        Assert.InRange(World.Host.Player.Position, 60000, 65000);
        World.Gaze(World.Player.ExitButton, 2.5f);
        // Each listed call prefix must appear in the call log at least once. Their order is not
        // checked.
        foreach (string call in new[] { "getDefaultSceneInfo(", "getVideoSeriesHistoryId(s01", "httpRequest(InterfaceObject, checkUrlValidCallBack",
            "parseVideoUrl(http://media.example/m02", "getVideoHistory(m02", "onLogEvent(", "updateHistoryProgress(m02", "finish(" })
        {
            Assert.Contains(World.Host.Calls, c => c.StartsWith(call));
        }
    }

    [Fact]
    public void NoNetworkAtStartGivesTheNoNetworkNotice()
    {
        World.Start();
        // Reachability is cut before the boot, so the notice comes from the check made at
        // start-up.
        Application.internetReachability = NetworkReachability.NotReachable;
        Boot("{\"scene\":\"MovieUI_DX\"}", 2f);
        Assert.Equal("当前网络不可用", World.Home.MsgText.text);
        Assert.True(World.Home.MsgContainer.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, false, true)]
    [InlineData(NetworkReachability.ReachableViaCarrierDataNetwork, true, true)]
    [InlineData(NetworkReachability.ReachableViaCarrierDataNetwork, false, false)]
    [InlineData(NetworkReachability.NotReachable, true, false)]
    public void ReplayAfterANetworkErrorDependsOnReachability(NetworkReachability net, bool mobileAllowed, bool replays)
    {
        Play("m01", 1f);
        // Cutting the network during playback brings up the replay panel. The reachability and
        // mobile-data permission are then set before Replay is gazed.
        Application.internetReachability = NetworkReachability.NotReachable;
        // LAN always replays, mobile data replays only when allowed, and no network never replays.
        // A replay is seen as the panel closing.
        World.Run(0.5f);
        Assert.True(World.Player.RePlayePanel.activeSelf);
        Application.internetReachability = net;
        World.Host.PlayOnMobileNet = mobileAllowed;
        World.Gaze(World.Player.RePlayButton, 2f);
        Assert.Equal(!replays, World.Player.RePlayePanel.activeSelf);
    }

    [Fact]
    public void IOSHostEventsLoadScenesVideosVolumeAndExit()
    {
        World.Start(RuntimePlatform.IPhonePlayer);
        Boot("{\"scene\":\"MovieUI_DX\"}");
        // On iOS the host is told afterSceneLoaded() and is asked getSceneFunction() once the home
        // scene loads.
        Assert.Contains("afterSceneLoaded()", World.Host.Calls);
        Assert.Contains("getSceneFunction()", World.Host.Calls);
        World.Host.SendIOSEvent("loadVideo", VideoInfo("m02"));
        World.Run(4f);
        Assert.Equal(Video, Scene());
        Assert.Equal("Started", World.Host.Player.State);
        Assert.Contains(World.Host.Calls, c => c.StartsWith("checkUrlValid(") && c.Contains("m02"));
        World.Host.MediaVolume = 4;
        World.Host.SendIOSEvent("setSystemVolume", "{\"volume\":4}");
        World.Run(0.1f);
        // With volume 4, the popup's texture offset is (15 − 4) / 16 = 11/16.
        Assert.Equal(4, IOSInterface.Volume);
        Assert.Equal(11 / 16f, GameObject.Find("UIRoot/MoveWithCammera/VolumeUIForIOS").GetComponent<Renderer>().material.mainTextureOffset.y, 3);
        World.Host.SendIOSEvent("loadScene", "{\"sceneName\":\"MovieUI_DX\"}");
        World.Run(0.5f);
        Assert.Equal(Home, Scene());
        // The quit on iOS is delayed: quit() is absent at 0.3 s and present by 0.8 s.
        World.Host.SendIOSEvent("exit", "");
        World.Run(0.3f);
        Assert.DoesNotContain("quit()", World.Host.Calls);
        World.Run(0.5f);
        Assert.Contains("quit()", World.Host.Calls);
        Assert.Null(EngineHost.LastException);
    }

    [Theory]
    [InlineData("{\"sceneName\":\"VideoScene\"}", Video)]
    [InlineData("{\"sceneName\":\"Elsewhere\"}", Home)]
    [InlineData("{\"sceneName\":\"MovieUI_DX\"}", Home)]
    public void IOSLoadSceneOnlyLoadsAKnownOtherScene(string data, string expected)
    {
        World.Start(RuntimePlatform.IPhonePlayer);
        Boot("{\"scene\":\"MovieUI_DX\"}");
        World.Host.SendIOSEvent("loadScene", data);
        World.Run(0.5f);
        Assert.Equal(expected, Scene());
    }

    [Fact]
    public void DesktopReadsItsSceneInfoFileKeepsVolumeAndRecentresThroughGvr()
    {
        World.Start(RuntimePlatform.LinuxPlayer);
        Boot(VideoInfo("m01"));
        Assert.Equal(Home, Scene());
        // The desktop never asks the host for scene info, because it reads its own file, which
        // names home.
        Assert.DoesNotContain("getDefaultSceneInfo()", World.Host.Calls);
        IDeviceInterface device = InterFaceFactory.Device;
        Assert.IsType<PCInterface>(device);
        // PCInterface keeps its own volume of 7 and leaves the host's media volume at 8.
        device.SetSystemVolume(7);
        Assert.Equal(7, device.GetSystemVolume());
        Assert.Equal(8, World.Host.MediaVolume);
        GvrViewer gvr = new GameObject("GvrMain").AddComponent<GvrViewer>();
        gvr.SetHeadRotation(Quaternion.Euler(0, 90, 0));
        // Recent() brings the GvrViewer's 90° yaw back to within half a degree of zero.
        device.Recent();
        Assert.InRange(gvr.HeadRotation.eulerAngles.y % 360f, -0.5f, 0.5f);
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, "updateHistoryProgress(m01, null, ")]
    [InlineData(RuntimePlatform.IPhonePlayer, "updatePlayedTime(")]
    public void PauseSavesThePositionAndTheNextStartResumesThere(RuntimePlatform platform, string call)
    {
        Play("m01", 3f, platform);
        EngineHost.Pause(true);
        World.Run(0.1f);
        Assert.Contains(World.Host.Calls, c => c.StartsWith(call));
        PhoneHost.HistoryEntry entry = World.Host.History.Single(h => h.VideoId == "m01");
        // About three seconds were played, so the saved position lies between 2,000 and 7,000 ms.
        Assert.InRange(entry.Position, 2000, 7000);
        EngineHost.Pause(false);
        SceneManager.LoadScene(Home);
        World.Run(1f);
        Boot(VideoInfo("m01"), 4f);
        // After home and a fresh boot of the same video, playback resumes within three seconds
        // after the saved point.
        Assert.InRange(World.Host.Player.Position, entry.Position, entry.Position + 3000);
    }

    [Fact]
    public void ExitSavesTheWatchedPosition()
    {
        Play("m01", 2f);
        World.Gaze(World.Player.ExitButton, 2f);
        PhoneHost.HistoryEntry entry = World.Host.History.Single();
        Assert.Equal("m01", entry.VideoId);
        Assert.InRange(entry.Position, 2000, 7000);
        // The saved duration is the video's length, 5,400,000 ms.
        Assert.Equal(5400000, entry.Duration);
        Assert.Equal(Home, Scene());
    }

    [Fact]
    public void ACompletedVideoIsSavedFinishedAndReadBackFromTheStart()
    {
        World.Start();
        // The history entry starts two seconds before the end, so within 8 s the video completes.
        World.Host.History.Add(new PhoneHost.HistoryEntry { VideoId = "m01", Position = 5400000 - 2000, Duration = 5400000 });
        Boot(VideoInfo("m01"), 8f);
        Assert.Equal("Completed", World.Host.Player.State);
        World.Host.SendAndroidEvent("exit", "");
        World.Run(0.1f);
        // A finished video is saved with int.MaxValue as its position.
        Assert.Equal(int.MaxValue, World.Host.History.Single().Position);
        World.Start();
        World.Host.History.Add(new PhoneHost.HistoryEntry { VideoId = "m01", Position = int.MaxValue, Duration = 5400000 });
        // A position of int.MaxValue is read back as "start over", so playback begins between 0
        // and 3,000 ms.
        Boot(VideoInfo("m01"), 5f);
        Assert.Equal("Started", World.Host.Player.State);
        Assert.InRange(World.Host.Player.Position, 0, 3000);
    }

    [Fact]
    public void ExitBeforeThePlayerKnowsItsPositionSavesNothing()
    {
        World.Start();
        // At 1.3 s the video scene is open but the player has no position yet. Exit still finishes
        // and writes no history.
        Boot(VideoInfo("m01"), 1.3f);
        Assert.Equal(Video, Scene());
        World.Host.SendAndroidEvent("exit", "");
        World.Run(0.1f);
        Assert.Contains("finish()", World.Host.Calls);
        Assert.Empty(World.Host.History);
    }

    [Fact]
    public void SwitchingEpisodeSavesTheOneLeft()
    {
        World.Start();
        // The set starts at index 0, m01. Next moves to "b", and m01's position, between 1 and 6
        // seconds, is saved.
        Boot(SetInfo(0, 0), 6f);
        World.Gaze(World.Player.NextButton, 2f);
        Assert.Equal("b", World.Player.UI.MovieTitleUGUI.text);
        Assert.InRange(World.Host.History.Single(h => h.VideoId == "m01").Position, 1000, 6000);
    }

    [Theory]
    [InlineData(RuntimePlatform.IPhonePlayer, 15, true, 15)]
    [InlineData(RuntimePlatform.IPhonePlayer, 0, false, 0)]
    [InlineData(RuntimePlatform.Android, 14, true, 15)]
    public void VolumeStaysWithinTheHostsLimitsAndIOSShowsItsPopupForASecond(RuntimePlatform platform, int start, bool up, int expected)
    {
        Play("m01", 0.5f, platform);
        World.Host.MediaVolume = start;
        World.Gaze(up ? World.Player.VolumeUpButton : World.Player.VolumeDownButton, 2.5f);
        World.LookAway();
        Assert.Equal(expected, World.Host.MediaVolume);
        GameObject popup = GameObject.Find("UIRoot/MoveWithCammera/VolumeUIForIOS");
        Assert.Equal(platform == RuntimePlatform.IPhonePlayer, popup != null);
        if (popup == null)
        {
            return;
        }
        Assert.True(popup.GetComponent<Renderer>().enabled);
        // The popup's texture offset is (15 − volume) / 16, giving 0 at 15 and 15/16 at 0.
        Assert.Equal((15 - expected) / 16f, popup.GetComponent<Renderer>().material.mainTextureOffset.y, 3);
        // In the popup parent's space, the popup sits two units above the volume-down button.
        Vector3 button = popup.transform.parent.InverseTransformPoint(World.Player.VolumeDownButton.transform.position);
        Assert.Equal(button.y + 2, popup.transform.localPosition.y, 3);
        // The popup is destroyed by 1.1 s after the gaze leaves, so it lasts about a second.
        World.Run(1.1f);
        Assert.True(popup == null);
    }

    [Fact]
    public void Rule_MessageBusDropsADestroyedHandler()
    {
        Play("m01", 0.5f);
        // Once the UI component is destroyed, a later net_Change must not fault or show a popup.
        Object.Destroy(World.Player.UI);
        World.Run(0.1f);
        World.Host.SendAndroidEvent("net_Change", "WIFI");
        World.Run(0.1f);
        Assert.Null(EngineHost.LastException);
        Assert.Null(GameObject.Find("UIRoot/MoveWithCammera/CommonAllert(Clone)"));
    }
}
