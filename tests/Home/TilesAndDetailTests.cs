// Jobs 8 to 12: video tiles, detail pages, thumbnails, the home state kept across playback, quit,
// reset and messages.
using System.Linq;
using MyJsonClasses;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static HomeUser;

public class TilesAndDetailTests
{
    static Texture Thumb(Component tile)
    {
        return tile.transform.Find("Image").GetComponent<RawImage>().texture;
    }

    static string Tag(Component tile)
    {
        Transform tag = tile.transform.Find("SeriesTag");
        return tag.gameObject.activeSelf ? tag.Find("SeriesText").GetComponent<Text>().text : null;
    }

    [Fact]
    public void TileShowsTitleThumbnailEpisodeTagAndScrollsALongTitleWhileGazed()
    {
        World.Start();
        World.OpenHome();
        // Tile 0 carries no episode tag, so Tag returns null for it. Tiles 1 and 2 show their
        // episode labels.
        Assert.Equal(new[] { null, "更新至24集", "全6集" }, new[] { Tag(MainTile(0)), Tag(MainTile(1)), Tag(MainTile(2)) });
        Assert.NotNull(Thumb(MainTile(0)));

        // A one-second gaze at tile 3 makes its long title scroll. The label then holds neither
        // the bare title nor the title with its padding, but a window inside the title written
        // twice with full-width spaces between, as a looping marquee would show.
        World.Gaze(Button(MainTile(3), "ImageContainer"), 1f);
        Assert.DoesNotContain(MainTile(3).mText.text, new[] { "星光演唱会直播", "星光演唱会直播　　" });
        Assert.Contains(MainTile(3).mText.text, "星光演唱会直播　　星光演唱会直播　　");
        World.LookAway();
        // Half a second after the gaze leaves, the label is back to the plain title.
        World.Run(0.5f);
        Assert.Equal("星光演唱会直播", MainTile(3).mText.text);

        // A title short enough to fit stays unchanged while gazed.
        World.Gaze(Button(MainTile(0), "ImageContainer"), 1f);
        Assert.Equal("星际远航", MainTile(0).mText.text);
        Assert.Null(EngineHost.LastException);
    }

    [Fact]
    public void InfoOpensTheDetailPageAndPlayFetchesASetsEpisodesFirst()
    {
        World.Start();
        World.OpenHome();
        Gaze(Button(MainTile(0), "InfoBtn"));
        Assert.Equal("星际远航", InfoPage().GetComponent<InfoPageNormal>().mTiteText.text);

        // Play on a set tile first asks the host for the set's episodes with setId s01, then
        // starts the first episode, e01.
        Gaze(Button(MainTile(2), "PlayBtn"));
        World.Run(3f);
        Assert.Contains(World.Host.Calls, c => c.Contains("\"/videoset\"") && c.Contains("\"setId\":\"s01\""));
        Assert.Equal("Started", World.Host.Player.State);
        Assert.Contains("s01e01", World.Host.Player.Source);
        Assert.Null(EngineHost.LastException);
    }

    [Fact]
    public void SeriesPageFetchesItsEpisodesPagesThemAndPlaysTheChosenOne()
    {
        World.Start();
        World.OpenHome();
        Gaze(Button(MainTile(0), "InfoBtn"));
        // Opening a second detail page replaces the first, so the page root holds one child.
        Gaze(Button(MainTile(1), "InfoBtn"));
        Assert.Equal(1, World.Home.InfoPageRoot.childCount);
        InfoPageSeries page = InfoPage().GetComponent<InfoPageSeries>();
        Assert.NotNull(page);
        Assert.Contains(World.Host.Calls, c => c.Contains("\"setId\":\"t01\""));
        Transform items = page.transform.Find("Items");
        // The series page shows 20 items on its first page.
        Assert.Equal(20, page.GetComponentsInChildren<SeriesItem>().Length);

        // One Down press shows the remaining episodes 21 to 24, so the list holds 24 episodes at
        // 20 a page.
        Gaze(page.transform.Find("DownBtn"));
        SeriesItem[] shown = page.GetComponentsInChildren<SeriesItem>();
        Assert.Equal(new[] { "21", "22", "23", "24" }, shown.Select(i => i.transform.Find("Num").GetComponent<Text>().text));
        // The second shown item is episode 22, and it is what plays.
        Gaze(shown[1]);
        World.Run(3f);
        Assert.Contains("t01e22", World.Host.Player.Source);
        Assert.Null(EngineHost.LastException);
    }

    [Theory]
    [InlineData(1, 20, 4)]
    [InlineData(2, 4, 2)]
    public void DetailPagesPageTheirEpisodes(int tile, int perPage, int lastPage)
    {
        World.Start();
        World.OpenHome();
        Gaze(Button(MainTile(tile), "InfoBtn"));
        InfoPageBase page = InfoPage().GetComponent<InfoPageBase>();
        // Items of both kinds are counted, so one lambda serves the series page and the set page.
        System.Func<int> shown = () => page.GetComponentsInChildren<MonoBehaviour>().Count(c => c is SeriesItem || c is SetItem);
        // Tile 1 has 24 episodes: 20 on the first page, 4 on the second. Tile 2 has 6: 4, then 2.
        // In both cases one Down reaches the last page, where Down is disabled, and Up is disabled
        // on the first page.
        Assert.Equal(perPage, shown());
        Assert.False(page.transform.Find("UpBtn").GetComponent<Collider>().enabled);
        Gaze(page.transform.Find("DownBtn"));
        Assert.Equal(lastPage, shown());
        Assert.False(page.transform.Find("DownBtn").GetComponent<Collider>().enabled);
        Gaze(page.transform.Find("UpBtn"));
        Assert.Equal(perPage, shown());
    }

    [Fact]
    public void AFailedEpisodeFetchClosesThePage()
    {
        World.Start();
        World.OpenHome();
        // With the network unreachable before Info is pressed, the episode fetch fails, so no page
        // is left and a message shows.
        Application.internetReachability = NetworkReachability.NotReachable;
        Gaze(Button(MainTile(2), "InfoBtn"));
        Assert.Equal(0, World.Home.InfoPageRoot.childCount);
        Assert.Equal("获取视频列表失败", Message());
        Assert.Null(EngineHost.LastException);
    }

    // The page kind comes from the item type; a set (type 2) needs a set of type 0, a series
    // (type 4) one of type 1; anything else shows nothing, and the page shown before is gone.
    [Theory]
    [InlineData(2, 0, "InfoPageSet")]
    [InlineData(2, 1, null)]
    [InlineData(4, 1, "InfoPageSeries")]
    [InlineData(4, 0, null)]
    [InlineData(5, -1, "InfoPageNormal")]
    [InlineData(3, 0, null)]
    public void DetailPageKindFollowsTheItemType(int type, int setType, string expected)
    {
        World.Start();
        World.OpenHome();
        // A normal page is opened first, so each case also shows whether that earlier page is gone
        // afterwards.
        Gaze(Button(MainTile(0), "InfoBtn"));
        JFeedItem item = new JFeedItem { type = type };
        // A negative setType builds a plain video item with no videoSet, which is the normal-page
        // case.
        if (setType < 0)
        {
            item.video = new JVideoItem { video = new JVideoInfo { id = "x", videoTitle = "X" } };
        }
        else
        {
            item.videoSet = new JVideoSetItem { videoSet = new JVideoSet { id = "x", title = "X", type = setType }, videoList = new JVideoItem[0] };
        }
        Singleton<InfoPageManager>.Instance.Show(new InfoData(item, false));
        World.Run(0.5f);
        // The "(Clone)" suffix is stripped so the instance name compares with the prefab name.
        Assert.Equal(expected, InfoPage() == null ? null : InfoPage().name.Replace("(Clone)", ""));
    }

    [Fact]
    public void ATileShowsItsThumbnailSharedWithOtherTilesAndFreedWhenNoneShowsIt()
    {
        World.Start();
        World.OpenHome();
        Texture tex = Thumb(MainTile(0));
        Assert.NotNull(tex);
        // The tile at tab 1, index 0 shows the same Texture object as main tile 0, and only one
        // loadImage call went out for that image URL, so tiles with the same URL share one
        // download.
        Open(1, 1);
        Assert.Same(tex, Thumb(Tile(1, 0)));
        Assert.Single(World.Host.Calls, c => c.StartsWith("loadImage") && c.Contains("img/m01.jpg"));

        // After switching to another tab, the tile at index 0 shows a different texture, and the
        // tile at index 5 shows HomeScene.DefaultImage.
        Open(1, 0);
        Assert.NotSame(tex, Thumb(Tile(1, 0)));
        Assert.Same(HomeScene.DefaultImage, Thumb(Tile(1, 5)));
        // The comparison uses Unity's overloaded ==, so it tells whether the shared texture has
        // been destroyed. It still lives here and is gone after leaving for playback.
        Assert.True(tex != null);
        Gaze(Button(Tile(1, 0), "PlayBtn"));
        World.Run(1f);
        Assert.True(tex == null);
        Assert.Null(EngineHost.LastException);
    }

    [Fact]
    public void ImageAnswersForAnotherUrlAreIgnored()
    {
        World.Start();
        World.OpenHome();
        Open(1, 1);
        // The answer names tile 00's object but carries m02's URL. Tile 0 keeps the default image,
        // so an answer is applied only when its URL matches the tile's own image.
        World.Host.loadImage("TabImageItem00", "OnLoadImage", "http://media.example/img/m02.jpg", "", false);
        World.Run(0.2f);
        Assert.Same(HomeScene.DefaultImage, Thumb(Tile(0, 0)));
    }

    [Theory]
    [InlineData("exit")]
    [InlineData("reset")]
    public void ComingBackFromAVideoRestoresTheHomeScreenWithoutAskingTheHost(string way)
    {
        World.Start();
        HomeScene home = World.OpenHome();
        Open(1, 1);
        Gaze(home.UpBtn);
        Gaze(Button(Tile(2, 0), "InfoBtn"));
        Gaze(InfoPage().Find("PlayBtn"));
        World.Run(3f);
        Assert.Equal("Started", World.Host.Player.State);
        // Status polls are left out of the count so that requests made on the way back can be
        // compared with those made before.
        int asked = World.Host.Calls.Count(c => c.StartsWith("httpRequest") && !c.Contains("/video/status"));

        if (way == "exit")
        {
            ExitPlayer();
        }
        else
        {
            World.Host.SendAndroidEvent("reset", "");
            World.Run(1.5f);
        }
        // The home scene is a new instance, yet its second-level tabs, the titles shown in tab 1
        // and the open detail page all come back without any new request.
        Assert.NotSame(home, World.Home);
        Assert.Equal(9, Tabs(World.Home.Tabs.mSecondOrderTabContainer).Count);
        Assert.Equal(new[] { "机械之心", "深空信号", "火星农场", "量子迷城", "银河边境", "未来档案" }, Shown(1));
        Assert.Equal("机械之心", InfoPage().GetComponent<InfoPageNormal>().mTiteText.text);
        Assert.Equal(asked, World.Host.Calls.Count(c => c.StartsWith("httpRequest") && !c.Contains("/video/status")));
        Assert.Null(EngineHost.LastException);
    }

    [Fact]
    public void QuitCountsDownFiveSecondsThenQuitsTheDevice()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        Gaze(home.ExitBtn);
        Assert.True(home.Dialog.gameObject.activeSelf);
        // The dialog opens with the five-second text. Two seconds later it reads 3s, and finish()
        // is called only once all five seconds have passed.
        Assert.Equal("5s后退出VR模式，可将手机拿出", home.Dialog.transform.Find("Text").GetComponent<Text>().text);
        World.Run(2f);
        Assert.StartsWith("3s", home.Dialog.transform.Find("Text").GetComponent<Text>().text);
        Assert.DoesNotContain("finish()", World.Host.Calls);
        World.Run(3f);
        Assert.Contains("finish()", World.Host.Calls);
        Assert.False(home.Dialog.gameObject.activeSelf);
    }

    [Fact]
    public void GazingCancelStopsTheQuit()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        Gaze(home.ExitBtn);
        // After Cancel the dialog is hidden, and six seconds, longer than the countdown, pass
        // without finish().
        World.Gaze(home.DialogCancelBtn, 0.2f);
        Assert.False(home.Dialog.gameObject.activeSelf);
        World.Run(6f);
        Assert.DoesNotContain("finish()", World.Host.Calls);
    }

    [Fact]
    public void ResetRecentresTheHeadYaw()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        World.LookAt(home.ResetBtn);
        // The yaw is read while the reset button is merely looked at and before its gaze time has
        // run.
        float before = MITEMEXManager.display.headRotation.eulerAngles.y;
        World.Run(1.5f);
        float after = MITEMEXManager.display.headRotation.eulerAngles.y;
        Assert.InRange(before, 300f, 355f); // the button is to the left
        // Euler yaw wraps into 0 to 360, so "recentred" accepts values within half a degree on
        // either side of zero.
        Assert.True(after < 0.5f || after > 359.5f, "yaw after reset: " + after);
    }

    [Fact]
    public void AMessageShowsForThreeSeconds()
    {
        World.Start();
        World.OpenHome();
        World.Host.SendAndroidEvent("net_Change", "MOBILE");
        // The message is still shown at 2.5 s and gone by 3.2 s, bracketing its three-second life.
        World.Run(2.5f);
        Assert.Equal("当前处于移动网络", Message());
        World.Run(0.7f);
        Assert.Null(Message());
    }
}
