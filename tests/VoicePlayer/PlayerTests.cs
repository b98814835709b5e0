// Jobs 15 to 18: playing a video, playback controls, episodes and screen layouts in the player scene.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Steps;

/// <summary>
/// Drives the player scene as a user would and checks the results on the phone host and in the
/// scene. Every test begins with World.Start, which resets the engine and host, then reaches
/// playback through Steps.Play (open home, listen on the command page, say the play word with a
/// title, wait six seconds), through Steps.PlayLocal, or through host events and scene info. Gaze,
/// LookAway and Head press buttons and tilt the view, and World.Run advances game time between
/// steps. Assertions then read the host's recorded calls, player state, source, volume and history
/// next to the scene's objects. All tests share static state in World and Steps, so they rely on
/// the disabled test parallelization declared in World.cs.
/// </summary>
public class PlayerTests
{
    /// <summary>
    /// Each row gives a title said after the play word, the id the host is expected to check and
    /// parse, and whether the item is live; the live row is the one whose slider must stay hidden.
    /// </summary>
    [Theory]
    [InlineData("星际远航", "m01", false)]
    [InlineData("欢乐周末", "s01e01", false)]
    [InlineData("星际舰队", "t01e01", false)]
    [InlineData("足球联赛直播", "l01", true)]
    public void EachKindOfItemIsCheckedParsedAndPlayed(string title, string id, bool live)
    {
        World.Start();
        PlayerScene p = Play(title);
        // The id is matched together with its quotes, so it must appear as a whole JSON string
        // value in the check request, not as part of a longer id.
        Assert.Contains(World.Host.Calls, c => c.StartsWith("httpRequest(InterfaceObject, checkUrlValidCallBack") && c.Contains("\"" + id + "\""));
        // A bool concatenates as True or False, so the last parseVideoUrl argument is compared in
        // that form: the live row must end with True).
        Assert.Contains(World.Host.Calls, c => c.StartsWith("parseVideoUrl(http://media.example/" + id + ".m3u8,") && c.EndsWith(live + ")"));
        Assert.Equal("Started", World.Host.Player.State);
        // The player's source is the parsed URL with a token query appended, so only the part up
        // to ?token= is fixed.
        Assert.StartsWith("http://media.example/" + id + ".m3u8?token=", Source());
        Assert.Equal(!live, p.Slider.gameObject.activeSelf);
        HomeUser.ExitPlayer();
        // Leaving the player must have logged an onLogEvent call whose arguments include the id
        // between commas.
        Assert.Contains(World.Host.Calls, c => c.StartsWith("onLogEvent(") && c.Contains(", " + id + ", "));
        Assert.Null(EngineHost.LastException);
    }

    // VRFormat -> screen: pano or movie screen, and the texture half each eye shows.
    [Theory]
    [InlineData("星际远航", true, 1f, 1f, 0f, 0f, 0f)]
    [InlineData("月球背面", true, 0.5f, 1f, 0f, 0f, 0.5f)]
    [InlineData("时间裂缝", true, 1f, 0.5f, 0f, 0.5f, 0f)]
    [InlineData("星际迷途", false, 0.5f, 1f, 0f, 0f, 0.5f)]
    [InlineData("星际救援", false, 1f, 0.5f, 0f, 0.5f, 0f)]
    [InlineData("星际快递员", false, 1f, 1f, 0f, 0f, 0f)]
    public void TheVideoFormatChoosesTheScreenAndEachEyesHalf(string title, bool pano, float sx, float sy, float lx, float ly, float rx)
    {
        World.Start();
        PlayerScene p = Play(title);
        // The ready screen must be hidden once playback has begun, whatever the format.
        Assert.False(p.ReadyScreen.activeSelf);
        Assert.Equal(pano, p.PanoScreen.activeSelf);
        Assert.Equal(!pano, p.MovieScreen.activeSelf);
        // Worked rows: scale (0.5, 1) shows half the texture width, left eye at x 0 and right at x
        // 0.5, so side by side; scale (1, 0.5) shows half the height, left eye at y 0.5 and right
        // at y 0, so top and bottom; (1, 1) with zero offsets gives both eyes the whole frame.
        Renderer left = pano ? p.PanoLeft : p.MovieLeft, right = pano ? p.PanoRight : p.MovieRight;
        Assert.Equal(new Vector2(sx, sy), left.material.mainTextureScale);
        Assert.Equal(new Vector2(sx, sy), right.material.mainTextureScale);
        Assert.Equal(new Vector2(lx, ly), left.material.mainTextureOffset);
        // The right eye's y offset is 0 in every row, so only its x offset is a parameter.
        Assert.Equal(new Vector2(rx, 0), right.material.mainTextureOffset);
    }

    // History: a position resumes there; int.MaxValue (finished) starts from 0. Then it plays on at game speed.
    [Theory]
    [InlineData(600000, 600000)]
    [InlineData(int.MaxValue, 0)]
    public void PlaybackResumesFromHistory(int saved, int start)
    {
        World.Start();
        // Positions and durations are milliseconds, as the 2 s run moving the position by about
        // 2000 shows: 600000 is ten minutes into a 5400000 ms video.
        World.Host.History.Add(new PhoneHost.HistoryEntry { VideoId = "m01", Position = saved, Duration = 5400000 });
        Play("星际远航");
        // Up to 5000 ms beyond the expected start is allowed for play between the seek and this
        // check.
        Assert.InRange(World.Host.Player.Position, start, start + 5000);
        long at = World.Host.Player.Position;
        World.Run(2f);
        // Two seconds of World.Run must move the position by 2000 ms within 10 ms, so the host
        // player advances with game time.
        Assert.InRange(World.Host.Player.Position - at, 1990, 2010);
    }

    [Fact]
    public void GazingPlayPausesAndGazingAgainResumes()
    {
        World.Start();
        PlayerScene p = Play("星际快递员");
        // The gaze holds for the default 1.5 s and LookAway then ends it, so the button acts once
        // before the state is read.
        World.Gaze(p.PlayButton);
        World.LookAway();
        Assert.Equal("Paused", World.Host.Player.State);
        // The button's first child image is enabled while paused and disabled again once playing.
        Assert.True(p.PlayButton.transform.GetChild(0).GetComponent<Image>().enabled);
        World.Gaze(p.PlayButton);
        World.LookAway();
        Assert.Equal("Started", World.Host.Player.State);
        Assert.False(p.PlayButton.transform.GetChild(0).GetComponent<Image>().enabled);
        Assert.Null(EngineHost.LastException);
    }

    [Fact]
    public void GazingTheSliderSeeksToTheHitFractionAndShowsTheTimes()
    {
        World.Start();
        PlayerScene p = Play("星际快递员");
        p.Slider.transform.localPosition = new Vector3(0, -1, 0); // below the eye, where the panel shows
        LookAtPoint(p.Slider.transform, new Vector3(2f, 0f, -0.05f)); // (2 + 4) / 8 of the collider
        // Holding the gaze on that point for 1.2 s triggers the seek.
        World.Run(1.2f);
        World.LookAway();
        // The asserted values fit a 4800000 ms length: six eighths of it is 3600000 ms, shown as
        // 1:00:0x, leaving about 1200000 ms, which shows as 19:5x once playback has moved on
        // slightly.
        Assert.InRange(World.Host.Player.Position, 3600000, 3602000);
        Assert.StartsWith("1:00:0", p.Slider.mCurrentTimeText.text);
        Assert.StartsWith("19:5", p.Slider.mRemainingTimeText.text);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheVolumeChangesWhileItsButtonIsGazed(bool up)
    {
        World.Start();
        PlayerScene p = Play("星际快递员");
        // A 2 s gaze ends with the volume at 10 going up or 6 going down.
        World.Gaze(up ? p.VolumeUpButton : p.VolumeDownButton, 2f);
        World.LookAway();
        Assert.Equal(up ? 10 : 6, World.Host.MediaVolume);
        // Another 2 s without gaze leaves the volume unchanged, so it only changes while the
        // button is gazed.
        World.Run(2f);
        Assert.Equal(up ? 10 : 6, World.Host.MediaVolume);
    }

    [Fact]
    public void LockKeepsThePanelHiddenUntilUnlocked()
    {
        World.Start();
        PlayerScene p = Play("星际快递员");
        // The lock button is moved below and left of the eye, like the slider in the seek test, so
        // that gazing it needs a head pose that can reach it.
        p.LockButton.transform.localPosition = new Vector3(-4, -1, 0);
        World.Gaze(p.LockButton);
        // A 20° downward pitch is beyond the 16° that shows the panel in
        // ThePanelShowsAsTheHeadTiltsDown, so the panel staying hidden shows the lock holds.
        World.Head(Quaternion.Euler(20, 0, 0));
        World.Run(0.5f);
        Assert.False(p.ControlPanel.gameObject.activeSelf);
        Assert.Equal(0f, p.LockButton.GetComponent<Image>().color.g); // red
        // A second gaze unlocks: the same tilt now shows the panel, Locked is false and the
        // button's green channel is back at 1.
        World.Gaze(p.LockButton);
        World.Head(Quaternion.Euler(20, 0, 0));
        World.Run(0.5f);
        Assert.True(p.ControlPanel.gameObject.activeSelf);
        Assert.False(p.ControlPanel.Locked);
        Assert.Equal(1f, p.LockButton.GetComponent<Image>().color.g); // white
    }

    [Fact]
    public void ThePanelShowsAsTheHeadTiltsDown()
    {
        World.Start();
        PlayerScene p = Play("星际快递员");
        // With the head level the panel stays hidden; at a 16° pitch it shows with alpha 0.4 to
        // two decimal places.
        World.Head(Quaternion.identity);
        World.Run(0.1f);
        Assert.False(p.ControlPanel.gameObject.activeSelf);
        World.Head(Quaternion.Euler(16, 0, 0));
        World.Run(0.1f);
        Assert.True(p.ControlPanel.gameObject.activeSelf);
        Assert.Equal(0.4f, p.ControlPanel.canvasGroup.alpha, 2);
    }

    [Fact]
    public void ResetRecentresTheView()
    {
        World.Start();
        PlayerScene p = Play("星际快递员");
        // A 1.05 s gaze presses the reset button.
        World.Gaze(p.ResetButton, 1.05f);
        // Adding 1 and taking the remainder by 360 maps any yaw within one degree of zero into
        // 0..2 across the wrap: 359.5 becomes 0.5 and 0.5 becomes 1.5.
        Assert.InRange((MITEMEXManager.display.headRotation.eulerAngles.y + 1f) % 360f, 0f, 2f);
    }

    [Fact]
    public void ANetworkErrorOffersReplayWhichPlaysAgain()
    {
        World.Start();
        PlayerScene p = Play("星际快递员");
        // With reachability off, within 0.5 s the replay panel shows and the play button's
        // collider is disabled, so it can't be gazed.
        Application.internetReachability = NetworkReachability.NotReachable;
        World.Run(0.5f);
        Assert.True(p.RePlayePanel.activeSelf);
        Assert.False(p.PlayButton.GetComponent<SphereCollider>().enabled);
        // Reachability is restored before the replay button is gazed; 2 s later the panel is gone
        // and the player has started again.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        World.Gaze(p.RePlayButton);
        World.LookAway();
        World.Run(2f);
        Assert.False(p.RePlayePanel.activeSelf);
        Assert.Equal("Started", World.Host.Player.State);
    }

    [Fact]
    public void AnErrorOfALocalVideoOffersNoReplay()
    {
        World.Start();
        string path;
        PlayerScene p = PlayLocal(600000, out path);
        // Deleting the file under a playing local video stops the host player within 3 s, and a
        // local source gets no replay panel.
        File.Delete(path);
        World.Run(3f);
        Assert.Equal("Stopped", World.Host.Player.State);
        Assert.False(p.RePlayePanel.activeSelf);
    }

    [Fact]
    public void ExitSavesHistoryReleasesThePlayerAndGoesHome()
    {
        World.Start();
        PlayerScene p = Play("星际快递员");
        // Exit leaves exactly one history entry, for m04, and the host player Dead; the 1000..6000
        // ms range allows for the seconds played before the exit gaze.
        World.Gaze(p.ExitButton, 1.05f);
        Assert.Equal("Dead", World.Host.Player.State);
        PhoneHost.HistoryEntry saved = World.Host.History.Single();
        Assert.Equal("m04", saved.VideoId);
        Assert.InRange(saved.Position, 1000, 6000);
        // One more second lets the home scene load.
        World.Run(1f);
        Assert.Equal(Constant.MovieChooseSceneName, SceneManager.GetActiveScene().name);
        Assert.Null(EngineHost.LastException);
    }

    [Fact]
    public void ExitQuitsTheAppWhenPlayerOnly()
    {
        World.Start();
        // The default scene info names the play scene directly with playerOnly set and a single
        // video item; the SwitchScene object is created after it, and 5 s pass before the exit
        // button is gazed.
        World.Host.DefaultSceneInfo = "{\"scene\":\"" + Constant.MoviePlaySceneName + "\",\"feedType\":0,\"videoID\":\"m04\",\"playerOnly\":1,"
            + "\"videoItem\":[{\"video\":{\"id\":\"m04\",\"videoUrl\":\"http://media.example/m04.m3u8\",\"vRFormat\":\"r3DLR\",\"isLocal\":0}}]}";
        new GameObject("SwitchScene").AddComponent<SwitchScene>();
        World.Run(5f);
        World.Gaze(World.Player.ExitButton, 1.05f);
        World.Run(1f);
        // With playerOnly, exit calls finish() on the host and the active scene stays the play
        // scene instead of going home.
        Assert.Contains("finish()", World.Host.Calls);
        Assert.Equal(Constant.MoviePlaySceneName, SceneManager.GetActiveScene().name);
    }

    // UIManager.Start hands the click callback over before PlayerManager.Start has made the items;
    // SelectionPanel.Setup gives it to them.
    [Fact]
    public void GazingAnEpisodeNumberPlaysThatEpisode()
    {
        World.Start();
        PlayerScene p = Play("欢乐周末");
        // Inactive items are included, since the selection is only asserted as showing after its
        // button is gazed.
        SelectionItem[] items = p.Selection.GetComponentsInChildren<SelectionItem>(true);
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, items.Select(i => i.transform.Find("Label").GetComponent<Text>().text));
        World.Gaze(p.SelectionButton);
        World.LookAway();
        Assert.True(p.Selection.IsShowing);
        // The selection is laid out after it shows and before items[2], labelled 3, is gazed; that
        // plays s01e03 and the title gains 第3集.
        Build.Layout(p.Selection.transform);
        World.Gaze(items[2]);
        World.LookAway();
        World.Run(2f);
        Assert.StartsWith("http://media.example/s01e03.m3u8", Source());
        Assert.Equal("欢乐周末 第3集", p.UI.MovieTitle.text);
    }

    /// <summary>The iOS host loads set s02 with its first episodes, from the first.</summary>
    static void HostLoadsSet(int episodes)
    {
        // Ids and URLs are s02e0 followed by the 1-based index, so three episodes give s02e01 to
        // s02e03, all r3DLR; defaultPlayVideoIndex 0 starts at the first.
        string videos = string.Join(",", Enumerable.Range(1, episodes).Select(i => "{\"video\":{\"id\":\"s02e0" + i
            + "\",\"videoUrl\":\"http://media.example/s02e0" + i + ".m3u8\",\"videoTitle\":\"e" + i + "\",\"vRFormat\":\"r3DLR\"}}"));
        // The set reaches the game as the loadVideo iOS event, which is why its callers start
        // World on IPhonePlayer.
        World.Host.SendIOSEvent("loadVideo", "{\"feedType\":2,\"videoID\":\"s02\",\"videoItem\":[" + videos + "],\"defaultPlayVideoIndex\":0}");
    }

    [Fact]
    public void ASetTheHostLoadsDuringPlaybackGetsOnlyItsOwnRespondingEpisodes()
    {
        World.Start(RuntimePlatform.IPhonePlayer);
        PlayerScene p = Play("欢乐周末");
        HostLoadsSet(3);
        World.Run(2f);
        SelectionItem[] items = p.Selection.GetComponentsInChildren<SelectionItem>(true);
        // After the set of three arrives the selection holds exactly three children labelled 1 to
        // 3, with none left from the six episodes of the set first played.
        Assert.Equal(new[] { "1", "2", "3" }, items.Select(i => i.transform.Find("Label").GetComponent<Text>().text));
        Assert.Equal(3, p.Selection.transform.childCount);
        World.Gaze(p.SelectionButton);
        World.LookAway();
        Build.Layout(p.Selection.transform);
        // items[1] is the second episode, so s02e02 must play.
        World.Gaze(items[1]);
        World.LookAway();
        World.Run(2f);
        Assert.StartsWith("http://media.example/s02e02.m3u8", Source());
    }

    [Fact]
    public void NextAndPreviousSwitchEpisodes()
    {
        World.Start();
        PlayerScene p = Play("欢乐周末");
        // On the first episode the previous button's collider is off, so it can't be gazed until
        // next has been used.
        Assert.False(p.PrevButton.GetComponent<SphereCollider>().enabled);
        World.Gaze(p.NextButton);
        World.LookAway();
        World.Run(2f);
        Assert.StartsWith("http://media.example/s01e02.m3u8", Source());
        World.Gaze(p.PrevButton);
        World.LookAway();
        World.Run(2f);
        Assert.StartsWith("http://media.example/s01e01.m3u8", Source());
        Assert.Equal("Started", World.Host.Player.State);
    }

    // A set of one episode: neither previous nor next, also once it has completed and starts again; exit goes home.
    [Fact]
    public void ASetOfOneEpisodeHasNoPreviousOrNextAndExitsHome()
    {
        World.Start(RuntimePlatform.IPhonePlayer);
        // The history puts s02e01 5000 ms before its 2400000 ms end, so the 3 s wait and the 10 s
        // run carry it past completion.
        World.Host.History.Add(new PhoneHost.HistoryEntry { VideoId = "s02e01", Position = 2395000, Duration = 2400000 });
        World.OpenHome();
        HostLoadsSet(1);
        World.Run(3f);
        PlayerScene p = World.Player;
        // With a single episode next is off before completion, and both buttons stay off after it.
        Assert.False(p.NextButton.GetComponent<SphereCollider>().enabled);
        World.Run(10f);
        // Completion stores int.MaxValue as the position, the value PlaybackResumesFromHistory
        // treats as finished and restarts from 0.
        Assert.Equal(int.MaxValue, World.Host.History.Single(h => h.VideoId == "s02e01").Position);
        Assert.False(p.PrevButton.GetComponent<SphereCollider>().enabled);
        Assert.False(p.NextButton.GetComponent<SphereCollider>().enabled);
        HomeUser.ExitPlayer();
        Assert.Equal(Constant.MovieChooseSceneName, SceneManager.GetActiveScene().name);
        Assert.Null(EngineHost.LastException);
    }

    // The set starts at the episode last watched; after it completes the next plays, the first after the last.
    [Theory]
    [InlineData("s01e02", "s01e03")]
    [InlineData("s01e06", "s01e01")]
    public void AfterAnEpisodeCompletesTheNextPlays(string watched, string next)
    {
        World.Start();
        // 1790000 of 1800000 ms leaves 10 s, which the 10 s run uses up; in the second row s01e06
        // is the last of six, so the next wraps to s01e01.
        World.Host.History.Add(new PhoneHost.HistoryEntry { VideoId = watched, Position = 1790000, Duration = 1800000 });
        Play("欢乐周末");
        Assert.StartsWith("http://media.example/" + watched + ".m3u8", Source());
        World.Run(10f);
        Assert.StartsWith("http://media.example/" + next + ".m3u8", Source());
        Assert.Equal("Started", World.Host.Player.State);
        Assert.Equal(int.MaxValue, World.Host.History.Single(h => h.VideoId == watched).Position);
    }

    [Fact]
    public void ALayoutChosenForALocalVideoChangesTheScreenAndReloads()
    {
        World.Start();
        string path;
        // PlayLocal creates a.mp4 of 600000 bytes and plays it from the offline tab; after 2 s the
        // source is the file URL and the movie screen shows.
        PlayerScene p = PlayLocal(600000, out path);
        World.Run(2f);
        Assert.Equal("file://" + path, Source());
        Assert.True(p.MovieScreen.activeSelf);
        World.Gaze(p.ScreenChangeButton);
        World.LookAway();
        // LayoutButtons[2] picks the layout the host then parses as VR with live False, which
        // switches to the pano screen and restarts playback within 3 s.
        World.Gaze(p.LayoutButtons[2]);
        World.LookAway();
        World.Run(3f);
        Assert.Contains("parseVideoUrl(" + path + ", VR, False)", World.Host.Calls);
        Assert.True(p.PanoScreen.activeSelf);
        Assert.Equal("Started", World.Host.Player.State);
        Assert.Null(EngineHost.LastException);
    }
}
