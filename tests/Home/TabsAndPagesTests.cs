// Jobs 5 to 7: category tabs, home page and category pages of the home scene.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static HomeUser;

/// <summary>
/// Each test starts a fresh World and opens the home scene, then drives it only by gazing, by host
/// calls or by messages. Most tests end by checking that no exception reached
/// EngineHost.LastException.
/// </summary>
public class TabsAndPagesTests
{
    [Fact]
    public void TabsLoadHomeFirstAndATabWithSecondaryCategoriesShowsNineAtATime()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        // The seven first-order tabs are compared in order; the second-order row stays empty until
        // a first-order tab is opened.
        Assert.Equal(new[] { "首页", "电影", "剧集", "综艺", "直播", "全景", "离线" }, Tabs(home.Tabs.mFirstOrderTabContainer));
        Assert.Empty(Tabs(home.Tabs.mSecondOrderTabContainer));

        Open(1);
        // Tab 1 has eleven second-order categories, so only the first batch of nine is shown: Next
        // is active and Prev hidden.
        Assert.Equal(new[] { "动作", "科幻", "喜剧", "爱情", "动画", "悬疑", "恐怖", "纪录", "战争" }, Tabs(home.Tabs.mSecondOrderTabContainer));
        Assert.True(home.TabNextBtn.gameObject.activeSelf);
        Assert.False(home.TabPreBtn.gameObject.activeSelf);
        // The tiles are sorted before comparing, so the order in which they were filled does not
        // matter.
        Assert.Equal(new[] { "疾风追击", "城市猎手", "星际救援" }.OrderBy(t => t), Shown(1).OrderBy(t => t));

        Gaze(home.TabNextBtn);
        // Next shows the remaining two of the eleven and swaps which arrow is active. Prev then
        // returns to a full batch of nine.
        Assert.Equal(new[] { "武侠", "家庭" }, Tabs(home.Tabs.mSecondOrderTabContainer));
        Assert.True(home.TabPreBtn.gameObject.activeSelf);
        Assert.False(home.TabNextBtn.gameObject.activeSelf);
        Gaze(home.TabPreBtn);
        Assert.Equal(9, Tabs(home.Tabs.mSecondOrderTabContainer).Count);
        Assert.Null(EngineHost.LastException);
    }

    // Categories the host sends again replace the tabs; none are added twice.
    [Fact]
    public void CategoriesSentAgainReplaceTheTabs()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        // The host answers the category list again; if tabs were appended instead of replaced, the
        // row would hold fourteen titles.
        World.Host.httpRequest("DataLoader", "OnTabJsonData", "{\"request\":\"/category/list\",\"tag\":\"category\"}");
        World.Run(0.5f);
        Assert.Equal(new[] { "首页", "电影", "剧集", "综艺", "直播", "全景", "离线" }, Tabs(home.Tabs.mFirstOrderTabContainer));
        Open(1);
        Assert.Equal(9, Tabs(home.Tabs.mSecondOrderTabContainer).Count);
        Assert.Null(EngineHost.LastException);
    }

    [Fact]
    public void WithNoNetworkOnlyTheOfflineTabOpens()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        // A 3000-byte file in the host's local folder gives the offline list exactly one entry.
        File.WriteAllBytes(Path.Combine(World.Host.LocalFolder, "trip.mp4"), new byte[3000]);
        Application.internetReachability = NetworkReachability.NotReachable;

        // An online tab with no network shows the network message, builds no second-order tabs and
        // sends no page request.
        Open(1);
        Assert.Equal("请检查网络设置", Message());
        Assert.Empty(Tabs(home.Tabs.mSecondOrderTabContainer));
        Assert.Equal(0, Requests("/category/page"));

        // Tab 6 still opens without network, and its first sub-tab lists the file written above.
        Open(6);
        Assert.Equal(new[] { "本地", "下载", "历史" }, Tabs(home.Tabs.mSecondOrderTabContainer));
        Assert.Equal(new[] { "trip.mp4" }, Shown(1));
        Assert.Null(EngineHost.LastException);
    }

    [Fact]
    public void SayingOpenWithATitleOpensThatTab()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        // The voice button is gazed first, and the test expects Say to return true only after
        // that.
        Gaze(home.VoiceBtn);
        Assert.True(World.Host.Say("打开综艺"));
        World.Run(2f);
        Assert.Equal(new[] { "真人秀", "音乐", "脱口秀" }, Tabs(home.Tabs.mSecondOrderTabContainer));
        Assert.Equal(new[] { "欢乐周末" }, Shown(1));
        Assert.Null(EngineHost.LastException);
    }

    // First-order titles match before second-order ones; a second-order tab past the first nine
    // opens its batch (offset 9) with that tab selected.
    [Theory]
    [InlineData("直播体育", "体育,演唱会", "篮球直播,足球联赛直播")]
    [InlineData("家庭", "武侠,家庭", "小熊历险记,开心一家人")]
    [InlineData("动作", "动作,科幻,喜剧,爱情,动画,悬疑,恐怖,纪录,战争", "城市猎手,星际救援,疾风追击")]
    [InlineData("天气", "", "")]
    public void OpenCommandMatchesFirstOrderTitlesThenSecondOrderOnes(string title, string secondTabs, string tiles)
    {
        World.Start();
        HomeScene home = World.OpenHome();
        Bundle bundle = new Bundle();
        bundle.SetValue<string>("tabname", title);
        // This sends DoOpen straight to the message manager with the title under "tabname",
        // skipping the voice path.
        Singleton<MsgManager>.Instance.SendMsg(MsgID.DoOpen, bundle);
        World.Run(1f);
        Assert.Equal(secondTabs, string.Join(",", Tabs(home.Tabs.mSecondOrderTabContainer)));
        // Tiles are read only while the image page is active, so an unmatched title yields "",
        // which pairs with the not-found message.
        Assert.Equal(tiles, string.Join(",", home.ImagePage.gameObject.activeSelf ? Shown(1).OrderBy(t => t) : Enumerable.Empty<string>()));
        Assert.Equal(tiles == "" ? "未找到此栏目" : null, Message());
    }

    [Fact]
    public void HomePageShowsSixFeaturedTilesAndAFailedAnswerSaysSo()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        // Only active main tiles count, in order; six titles prove that six are shown.
        Assert.Equal(new[] { "星际远航", "星际舰队", "欢乐周末", "星光演唱会直播", "雪山日出", "疾风追击" },
            Enumerable.Range(0, 6).Select(j => MainTile(j)).Where(t => t.gameObject.activeSelf).Select(t => t.mText.text));

        Application.internetReachability = NetworkReachability.NotReachable;
        // With no network, the "reset" event reloads the home page. The load fails, so the failure
        // message appears and every main tile is hidden.
        World.Host.SendAndroidEvent("reset", "");
        World.Run(1f);
        Assert.Equal("数据加载失败", Message());
        Assert.DoesNotContain(World.Home.MainPage.GetComponentsInChildren<TabImageController>(), t => t.gameObject.activeSelf);
        Assert.Null(EngineHost.LastException);
    }

    // The next page's items arrive while its tiles are filled (a frame later) or once they are, as the page slides (8 frames).
    [Theory]
    [InlineData(1)]
    [InlineData(8)]
    public void CategoryPagesTurnSixTilesAtATimeAndFetchMoreByOffset(int answerFrames)
    {
        World.Start();
        HomeScene home = World.OpenHome();
        // The first page fills container 1 with six tiles, and Down is disabled because there is
        // no earlier page.
        Open(1, 1);
        Assert.Equal(new[] { "星际远航", "星际迷途", "星际救援", "星际快递员", "月球背面", "时间裂缝" }, Shown(1));
        Assert.False(home.DownBtn.GetComponent<Collider>().enabled);

        // The host holds each answer back for this many frames, so the items arrive either during
        // tile filling or during the slide.
        World.Host.AnswerFrames = answerFrames;
        // The next page goes into container 2. The request with offset 10 counts the items already
        // held: six shown plus four waiting.
        Gaze(home.UpBtn);
        Assert.Equal(new[] { "机械之心", "深空信号", "火星农场", "量子迷城", "银河边境", "未来档案" }, Shown(2));
        Assert.All(Enumerable.Range(0, 6), j => Assert.True(Button(Tile(2, j), "PlayBtn").GetComponent<VRBtnSelect>().enabled));
        Assert.Contains(World.Host.Calls, c => c.Contains("\"pageCategory\":\"movie_scifi\",\"offset\":\"10\""));
        Gaze(home.UpBtn);
        // The pages cycle through containers 1, 2 and 0. Only two items remain, so Up is disabled
        // on this last page.
        Assert.Equal(new[] { "失重花园", "星际尘埃" }, Shown(0));
        Assert.False(home.UpBtn.GetComponent<Collider>().enabled);

        // Going back reuses container 2 with its tiles intact and fully faded in.
        Gaze(home.DownBtn);
        Assert.Equal("机械之心", Tile(2, 0).mText.text);
        Assert.Equal(1f, home.ImagePage.transform.Find("Container2").GetComponent<CanvasGroup>().alpha);
        Assert.Null(EngineHost.LastException);
    }

    // A page the host sends again adds nothing: its items are dropped by filterId, and as nothing
    // was new no more is asked for.
    [Fact]
    public void RepeatedPageItemsAreDroppedByFilterId()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        Open(1, 1);
        // Offset 0 is sent again; every item is a repeat, so nothing is added.
        World.Host.httpRequest("DataLoader", "OnTabPageJsonData", "{\"request\":\"/category/page\",\"tag\":\"catalog_change\",\"param\":{\"pageCategory\":\"movie_scifi\",\"offset\":\"0\"}}");
        World.Run(0.5f);
        int asked = Requests("/category/page");
        Gaze(home.UpBtn);
        // The ten items held fill page two with only four tiles, and since nothing new arrived, no
        // further page is asked for.
        Assert.Equal(new[] { "机械之心", "深空信号", "火星农场", "量子迷城" }, Shown(2));
        Assert.Equal(asked, Requests("/category/page"));
    }

    [Theory]
    [InlineData(0, "getLocalVideoList")]
    [InlineData(1, "getDownloadVideoList")]
    public void OfflineListsLoadOnceFromTheHostFolders(int tab, string call)
    {
        World.Start();
        HomeScene home = World.OpenHome();
        string folder = tab == 0 ? World.Host.LocalFolder : World.Host.DownloadFolder;
        // Eight files give one full page of six and a second page of two.
        for (int i = 0; i < 8; i++)
        {
            File.WriteAllBytes(Path.Combine(folder, "v" + i + ".mp4"), new byte[2000]);
        }
        Open(6, tab);
        Assert.Equal(new[] { "v0.mp4", "v1.mp4", "v2.mp4", "v3.mp4", "v4.mp4", "v5.mp4" }, Shown(1));
        Gaze(home.UpBtn);
        Assert.Equal(new[] { "v6.mp4", "v7.mp4" }, Shown(2));
        Assert.False(home.UpBtn.GetComponent<Collider>().enabled);
        // The host's list call happens once, even though the page was turned, and no network page
        // request is made.
        Assert.Equal(1, World.Host.Calls.Count(c => c.StartsWith(call)));
        Assert.Equal(0, Requests("/category/page"));
        Assert.Null(EngineHost.LastException);
    }

    [Fact]
    public void HistoryListShowsWhatWasPlayed()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        // Playing the first main tile and then exiting should leave its title in the history list
        // (offline sub-tab 2).
        Gaze(Button(MainTile(0), "PlayBtn"));
        World.Run(3f);
        Assert.Equal("Started", World.Host.Player.State);
        ExitPlayer();
        Open(6, 2);
        Assert.Equal(new[] { "星际远航" }, Shown(1));
        Assert.Null(EngineHost.LastException);
    }
}
