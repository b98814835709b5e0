// Jobs 13 and 14: voice search and voice commands on the home screen.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using Xunit;
using static Steps;

/// <summary>
/// Checks voice search and voice commands on the home scene: each test starts World, opens home,
/// gazes the voice or search button through Steps.Listen, then feeds recogniser text with Say or an
/// error code with RecogniserError. Results are read back through the names of VoiceSearchRoot's
/// children, Page for a page by prefab name, Shown for the visible tiles and Texts for item labels.
/// Some tests first replace hot words or command items in Singleton&lt;CacheVoiceSearchData&gt;
/// after OpenHome and before Listen, so the page built next uses them. Several tests gaze items
/// only after Build.Layout has run on their container.
/// </summary>
public class VoiceTests
{
    /// <summary>
    /// For each component of type T under the page, reads the text of the first Text found on it or
    /// below it, in child order.
    /// </summary>
    static string[] Texts<T>(Transform page) where T : Component
    {
        return page.GetComponentsInChildren<T>().Select(i => i.GetComponentInChildren<Text>().text).ToArray();
    }

    [Fact]
    public void SaidWordsAreSearchedAndShownSixAPageWithNextAndPrevious()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        // After the 1.1 s gaze no page exists yet; it appears after a further 0.6 s.
        World.Gaze(home.SearchBtn, 1.1f);
        World.LookAway();
        Assert.Null(Page(home, "VoicePage/VoiceSearchPage"));
        World.Run(0.6f);
        // Four distinct hot words show, each one of the six expected words.
        string[] hot = Texts<HotWordsItem>(Page(home, "VoiceSearchPage"));
        Assert.Equal(4, hot.Distinct().Count());
        Assert.All(hot, w => Assert.Contains(w, new[] { "星际", "科幻", "演唱会", "侦探", "全景", "江湖" }));

        // Saying a single character replaces the search page with results, six titles on the first
        // page.
        Say("星");
        SearchResultPage results = home.VoiceSearchRoot.GetComponentInChildren<SearchResultPage>();
        Assert.Null(Page(home, "VoiceSearchPage"));
        Assert.Equal(new[] { "星际远航", "星际迷途", "星际救援", "星际快递员", "火星农场", "星际尘埃" }, Shown(results));
        // Here UpBtn moves on to the page with the three remaining titles and, on that last page,
        // has its collider disabled; DownBtn goes back to the first page.
        World.Gaze(results.transform.Find("UpBtn"));
        World.LookAway();
        Assert.Equal(new[] { "星际舰队", "星光演唱会直播", "草原星空" }, Shown(results));
        Assert.False(results.transform.Find("UpBtn").GetComponent<BoxCollider>().enabled);
        World.Gaze(results.transform.Find("DownBtn"));
        World.LookAway();
        Assert.Equal("星际远航", Shown(results)[0]);
        Assert.Null(EngineHost.LastException);
    }

    [Theory]
    [InlineData(2)]
    [InlineData(6)]
    public void HotWordsShowUpToFourInOrderOrFourDistinctOfMore(int count)
    {
        World.Start();
        HomeScene home = World.OpenHome();
        string[] words = { "月球", "鲸歌", "雪山", "海底", "古城", "长安" };
        // With two words both show in the given order; with six, four distinct ones drawn from
        // them show, in no order the test fixes.
        Singleton<CacheVoiceSearchData>.Instance.HotWords = new MyJsonClasses.JKeyWordsData { hotKeywords = words.Take(count).ToArray() };
        Listen(home, true);
        string[] shown = Texts<HotWordsItem>(Page(home, "VoiceSearchPage"));
        if (count <= 4)
        {
            Assert.Equal(words.Take(count), shown);
        }
        else
        {
            Assert.Equal(4, shown.Distinct().Count());
            Assert.Subset(words.ToHashSet(), shown.ToHashSet());
        }
    }

    [Fact]
    public void GazingAHotWordSearchesIt()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        // A single hot word gives one item; once laid out, gazing it searches that word and shows
        // its single result.
        Singleton<CacheVoiceSearchData>.Instance.HotWords = new MyJsonClasses.JKeyWordsData { hotKeywords = new[] { "月球" } };
        Listen(home, true);
        Transform items = Page(home, "VoiceSearchPage").Find("Items");
        Build.Layout(items);
        World.Gaze(items.GetComponentInChildren<HotWordsItem>());
        World.LookAway();
        Assert.Equal(new[] { "月球背面" }, Shown(home.VoiceSearchRoot.GetComponentInChildren<SearchResultPage>()));
    }

    [Fact]
    public void TheSecondOfTwoSaidWordsIsALinkThatSearchesAgain()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        Listen(home, true);
        // The full-width comma splits the said text: the first word is searched, the second
        // becomes a LinkTextItem that, when gazed, runs its own search.
        Say("星际，星光");
        SearchResultPage results = home.VoiceSearchRoot.GetComponentInChildren<SearchResultPage>();
        Assert.Equal("星际远航", Shown(results)[0]);
        World.Gaze(results.GetComponentInChildren<LinkTextItem>());
        World.LookAway();
        Assert.Equal(new[] { "星光演唱会直播" }, Shown(home.VoiceSearchRoot.GetComponentInChildren<SearchResultPage>()));
        Assert.Null(EngineHost.LastException);
    }

    // The heading given new text keeps only the new link's click areas.
    [Fact]
    public void AHeadingSetAgainOffersOnlyItsNewLink()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        Listen(home, true);
        Say("星际，星光");
        LinkTextSpecial heading = home.VoiceSearchRoot.GetComponentInChildren<LinkTextSpecial>();
        // SetData replaces the heading's text and link word; after 0.1 s the first LinkTextItem
        // found searches the new word, so no click area of the old link is left first.
        heading.SetData("搜索：星际　　　或者您要搜索的是　", "月球", 68, 5.3f, 34, 2);
        World.Run(0.1f);
        World.Gaze(heading.GetComponentInChildren<LinkTextItem>());
        World.LookAway();
        Assert.Equal(new[] { "月球背面" }, Shown(home.VoiceSearchRoot.GetComponentInChildren<SearchResultPage>()));
    }

    // NormalizeElement: a "搜索" prefix goes, commas split link words, at most three of them.
    [Theory]
    [InlineData(false, "搜索星际", "星际", 0)]
    [InlineData(true, "星际，", "星际", 0)]
    [InlineData(true, "星际,星光,月球,机械,深空", "搜索：星际　　　或者您要搜索的是　<color=#C6FF9CFF>星光，月球，机械</color>", 3)]
    public void TheResultsHeadingStripsSearchAndOffersAtMostThreeLinks(bool search, string said, string heading, int links)
    {
        World.Start();
        HomeScene home = World.OpenHome();
        // Rows: on the command page 搜索星际 loses its prefix; a trailing comma leaves no link; five
        // comma-separated words keep the first as the search and the next three as links joined by
        // full-width commas inside a color tag, the fifth dropped.
        Listen(home, search);
        Say(said);
        SearchResultPage results = home.VoiceSearchRoot.GetComponentInChildren<SearchResultPage>();
        Assert.Equal(heading, results.GetComponentInChildren<LinkTextSpecial>().GetComponent<Text>().text);
        Assert.Equal(links, results.GetComponentsInChildren<LinkTextItem>().Length);
    }

    [Fact]
    public void ASearchWithoutResultsSaysSo()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        Listen(home, true);
        // A phrase with no match shows the message container with its text and builds no results
        // page.
        Say("没有这部片");
        Assert.True(home.MsgContainer.gameObject.activeSelf);
        Assert.Equal("搜索不到您要的结果", home.MsgText.text);
        Assert.Null(home.VoiceSearchRoot.GetComponentInChildren<SearchResultPage>());
    }

    [Fact]
    public void TheCommandPageSuggestsFourCommandsAndPlayPlaysTheFirstHit()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        Listen(home, false);
        // Four distinct suggestions are drawn from the seven commands listed.
        string[] offered = Texts<CommondItem>(Page(home, "VoiceOpratePage"));
        Assert.Equal(4, offered.Distinct().Count());
        Assert.Subset(new[] { "下一页", "上一页", "复位", "打开电影", "搜索星际", "播放星际", "退出" }.ToHashSet(), offered.ToHashSet());
        // Saying the play word with a title moves to the play scene within 5 s and starts m05.
        Say("播放月球背面", 5f);
        Assert.Equal(Constant.MoviePlaySceneName, SceneManager.GetActiveScene().name);
        Assert.Equal("Started", World.Host.Player.State);
        Assert.StartsWith("http://media.example/m05.m3u8", Source());
        Assert.Null(EngineHost.LastException);
    }

    // Said words are matched against cmdconfig; the rest of the command is the parameter.
    [Theory]
    [InlineData("搜索星际", "SearchResultPage(Clone)")]
    [InlineData("删除", null)]
    [InlineData("清空", null)]
    [InlineData("随便说说", "NullResultPage(Clone)")]
    public void SaidCommandsRunAndUnknownWordsShowTheNullResultPage(string said, string page)
    {
        World.Start();
        HomeScene home = World.OpenHome();
        Listen(home, false);
        // After each command VoiceSearchRoot holds exactly the listed page, or no child at all for
        // 删除 and 清空.
        Say(said);
        Assert.Equal(page == null ? new string[0] : new[] { page },
            Enumerable.Range(0, home.VoiceSearchRoot.childCount).Select(i => home.VoiceSearchRoot.GetChild(i).name).ToArray());
    }

    [Fact]
    public void OpenNextAndLastPageAdjustAndQuitByVoice()
    {
        World.Start();
        for (int i = 1; i <= 7; i++)
        {
            // Seven 10-byte files fill the offline tab: six on the first page and the seventh
            // alone on the next.
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(World.Host.LocalFolder, i + ".mp4"), new byte[10]);
        }
        HomeScene home = World.OpenHome();
        Listen(home, false);
        Say("打开离线");
        string[] first = Shown(home.ImagePage);
        Assert.Equal(new[] { "1.mp4", "2.mp4", "3.mp4", "4.mp4", "5.mp4", "6.mp4" }, first);
        // Listen is repeated before each command because the command page closes once a command
        // has run.
        Listen(home, false);
        Say("下一页");
        Assert.Equal(new[] { "7.mp4" }, Shown(home.ImagePage));
        Listen(home, false);
        Say("上一页");
        Assert.Equal(first, Shown(home.ImagePage));

        Listen(home, false);
        // The head is turned 40° before 复位, which must bring the yaw back within a degree of zero,
        // checked with the same wrap as in the player tests.
        World.Head(Quaternion.Euler(0, 40, 0));
        Say("复位", 1.8f);
        Assert.InRange((MITEMEXManager.display.headRotation.eulerAngles.y + 1f) % 360f, 0f, 2f);
        World.LookAway();
        Listen(home, false);
        Say("退出");
        Assert.Contains("finish()", World.Host.Calls);
        Assert.Null(EngineHost.LastException);
    }

    [Fact]
    public void GazingASuggestedCommandRunsIt()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        // All command items except 搜索星际 are removed before the page is built, so the one gazed
        // item runs that search.
        Singleton<CacheVoiceSearchData>.Instance.CmdItems.RemoveAll(c => c.descripe != "搜索星际");
        Listen(home, false);
        Transform items = Page(home, "VoiceOpratePage").Find("Items");
        Build.Layout(items);
        World.Gaze(items.GetComponentInChildren<CommondItem>());
        World.LookAway();
        Assert.Null(Page(home, "VoiceOpratePage"));
        Assert.Equal("星际远航", Shown(home.VoiceSearchRoot.GetComponentInChildren<SearchResultPage>())[0]);
    }

    [Theory]
    [InlineData("-101", "NetUnavailablePage(Clone)", null)]
    [InlineData("-102", "NetUnavailablePage(Clone)", null)]
    [InlineData("-111", "NetUnavailablePage(Clone)", null)]
    [InlineData("-107", "NullResultPage(Clone)", null)]
    [InlineData("-103", "VoiceOpratePage(Clone)", "录音初始化失败，请检查录音权限。")]
    [InlineData("-116", "VoiceOpratePage(Clone)", "录音初始化失败，请检查录音权限。")]
    public void RecogniserErrorsShowTheirPageOrMessage(string code, string page, string message)
    {
        World.Start();
        HomeScene home = World.OpenHome();
        Listen(home, false);
        // Each code yields exactly one page under VoiceSearchRoot; only the two codes with a
        // message also show the message container, while the command page stays.
        World.Host.RecogniserError(code);
        World.Run(0.5f);
        Assert.Equal(new[] { page }, Enumerable.Range(0, home.VoiceSearchRoot.childCount).Select(i => home.VoiceSearchRoot.GetChild(i).name).ToArray());
        Assert.Equal(message != null, home.MsgContainer.gameObject.activeSelf);
        if (message != null)
        {
            Assert.Equal(message, home.MsgText.text);
        }
    }

    [Fact]
    public void ARecogniserTimeoutAfterTheExitButtonShowsNoPage()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        Listen(home, false);
        // The exit button closes the command page, and a later -107, which otherwise shows
        // NullResultPage, then adds no page.
        World.Gaze(Page(home, "VoiceOpratePage").Find("ExitBtn"), 1.1f);
        World.LookAway();
        Assert.Null(Page(home, "VoiceOpratePage"));
        World.Host.RecogniserError("-107");
        World.Run(0.5f);
        Assert.Equal(0, home.VoiceSearchRoot.childCount);
    }

    [Fact]
    public void TheCommandPageClosesAfterTenSeconds()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        Listen(home, false);
        // Listen already waited 0.6 s after the gaze, so the page is still open 10.1 s after it
        // and gone by 10.7 s, with the recogniser no longer listening.
        World.Run(9.5f);
        Assert.NotNull(Page(home, "VoiceOpratePage"));
        World.Run(0.6f);
        Assert.Null(Page(home, "VoiceOpratePage"));
        Assert.False(World.Host.Recogniser.Listening);
    }
}
