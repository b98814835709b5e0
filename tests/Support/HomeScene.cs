// The home scene (MovieUI_DX) and the prefabs it loads, built as the scene files hold them.
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using static Build;

public class HomeScene
{
    public MainUIController Main;
    public TabContainerController Tabs;
    public TabMainPageController MainPage;
    public TabImagePageController ImagePage;
    public Transform MsgContainer;
    public Text MsgText;
    public Transform InfoPageRoot;
    public Transform VoiceSearchRoot;
    public DialogController Dialog;
    public VRBtnSelect UpBtn, DownBtn, VoiceBtn, SearchBtn, DialogCancelBtn, ResetBtn, ExitBtn;
    public VRBtnSelect TabPreBtn, TabNextBtn;

    /// <summary>Registers the prefabs of the home screen and the voice pages, and the popup both scenes use.</summary>
    public static void RegisterPrefabs()
    {
        Prefab("MovieUI/InfoPage/InfoPageNormal", root =>
        {
            InfoPageNormal page = InfoPage<InfoPageNormal>(root);
            page.mTiteText = Label("Title", root.transform);
            page.mBodyText = Label("Body", root.transform);
            page.mPlayBtn = Btn("PlayBtn", root.transform, 0, -2);
            page.mVideoURLVec = new string[0];
        });
        Prefab("MovieUI/InfoPage/InfoPageSet", root =>
        {
            InfoPageSet page = InfoPage<InfoPageSet>(root);
            Transform items = Node("Items", root.transform, 0, -1).transform;
            GameObject item = Node("SetItem", items);
            item.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 0.1f);
            item.AddComponent<VRInteractiveItem>();
            SetItem setItem = item.AddComponent<SetItem>();
            setItem.Set("mTitle", Label("Title", item.transform)).Set("mUpdateEpisode", Label("Update", item.transform))
                .Set("mDescribe", Label("Describe", item.transform)).Set("mBtnPlay", Btn("Play", item.transform, 0, 0, false))
                .Set("mRawImage", Node("Image", item.transform).AddComponent<RawImage>());
            page.Set("mTiteText", Label("Title", root.transform)).Set("mItemRoot", items).Set("mItem", setItem)
                .Set("mUpBtn", Btn("UpBtn", root.transform, -3, 0, true)).Set("mDownBtn", Btn("DownBtn", root.transform, 3, 0, true));
        });
        Prefab("MovieUI/InfoPage/InfoPageSeries", root =>
        {
            InfoPageSeries page = InfoPage<InfoPageSeries>(root);
            Transform items = Node("Items", root.transform, 0, -1).transform;
            VRBtnSelect itemBtn = Btn("SeriesItem", items, 0, 0);
            SeriesItem item = itemBtn.gameObject.AddComponent<SeriesItem>();
            item.Set("mNum", Label("Num", item.transform));
            page.Set("mTiteText", Label("Title", root.transform)).Set("mUpdateEpisode", Label("Update", root.transform))
                .Set("mBodyText", Label("Body", root.transform)).Set("mItemRoot", items).Set("mItem", item)
                .Set("mUpBtn", Btn("UpBtn", root.transform, -3, 0, true)).Set("mDownBtn", Btn("DownBtn", root.transform, 3, 0, true));
        });
        Prefab("VoicePage/VoiceSearchPage", root =>
        {
            VoiceSearchPage page = VoicePage<VoiceSearchPage>(root);
            Transform items = Node("Items", root.transform, 0, -1).transform;
            VRBtnSelect itemBtn = Btn("HotWordsItem", items, 0, 0);
            HotWordsItem item = itemBtn.gameObject.AddComponent<HotWordsItem>();
            item.Set("mContent", Label("Content", item.transform));
            page.Set("mHotWordsItemOrigin", item).Set("mItemRoot", items);
        });
        Prefab("VoicePage/VoiceOpratePage", root =>
        {
            VoiceOpratePage page = VoicePage<VoiceOpratePage>(root);
            Transform items = Node("Items", root.transform, 0, -1).transform;
            VRBtnSelect itemBtn = Btn("CommondItem", items, 0, 0);
            CommondItem item = itemBtn.gameObject.AddComponent<CommondItem>();
            item.Set("mContent", Label("Content", item.transform));
            page.Set("mCmdItemOrigin", item).Set("mItemRoot", items);
        });
        Prefab("VoicePage/SearchResultPage", root =>
        {
            Transform[] containers = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                containers[i] = Node("Container" + i, root.transform, 0, 2 - 2 * i).transform;
                containers[i].gameObject.AddComponent<CanvasGroup>();
            }
            GameObject tile = Node("TilePrefab", root.transform);
            tile.SetActive(false);
            Tile(tile);
            GameObject link = Node("LinkText", root.transform, 0, 3);
            link.AddComponent<Text>();
            SearchResultPage page = root.AddComponent<SearchResultPage>();
            page.Set("mUpBtn", Btn("UpBtn", root.transform, 4, 1).transform).Set("mDownBtn", Btn("DownBtn", root.transform, 4, -1).transform)
                .Set("mCloseBtn", Btn("CloseBtn", root.transform, 4, 3).transform).Set("mLinkText", link.AddComponent<LinkTextSpecial>())
                .Set("mTabImagePrefab", tile).Set("mTabImageContainer", containers);
        });
        Prefab("VoicePage/NullResultPage", root => root.AddComponent<VoiceErrorPage>());
        Prefab("VoicePage/NetUnavailablePage", root => root.AddComponent<VoiceErrorPage>());
        Prefab("Common/CommonAllert", root => root.AddComponent<CommonAllert>().Set("mContent", Label("Content", root.transform)));
    }

    static T InfoPage<T>(GameObject root) where T : InfoPageBase
    {
        root.AddComponent<CanvasGroup>();
        root.AddComponent<UIFader>();
        T page = root.AddComponent<T>();
        page.Set("mRawImage", Node("Image", root.transform).AddComponent<RawImage>());
        return page;
    }

    static T VoicePage<T>(GameObject root) where T : VoicePageBase
    {
        T page = root.AddComponent<T>();
        page.mTop = Label("Top", root.transform);
        page.mTopWait = Label("TopWait", root.transform);
        page.mTips = Label("Tips", root.transform);
        page.mExitBtn = Btn("ExitBtn", root.transform, 3, 2);
        page.mVolumeShowBar = Node("VolumeBar", root.transform).transform;
        return page;
    }

    /// <summary>The tiles' default image, as the prefab would hold it.</summary>
    public static Texture2D DefaultImage
    {
        get
        {
            if (defaultImage == null)
            {
                defaultImage = new Texture2D(4, 4);
            }
            return defaultImage;
        }
    }
    static Texture2D defaultImage;

    /// <summary>A video tile: thumbnail, title, episode tag, info and play buttons.</summary>
    public static TabImageController Tile(GameObject tile)
    {
        tile.AddComponent<CanvasGroup>();
        tile.AddComponent<Animator>();
        VRBtnSelect back = Btn("ImageContainer", tile.transform, 0, 0);
        back.GetComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 0.1f);
        back.transform.localPosition = new Vector3(0, 0, 0.2f);
        GameObject tag = Node("SeriesTag", tile.transform);
        Label("SeriesText", tag.transform);
        VRBtnSelect info = Btn("InfoBtn", tile.transform, -0.2f, -0.2f);
        info.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.1f);
        Node("RawImage", info.transform);
        VRBtnSelect play = Btn("PlayBtn", tile.transform, 0.2f, -0.2f);
        play.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.1f);
        play.gameObject.AddComponent<RectTransform>();
        TabImageController controller = tile.AddComponent<TabImageController>();
        controller.mText = Label("Title", tile.transform);
        controller.Set("mInfoBtn", info).Set("mPlayBtn", play).Set("mBackBtn", back)
            .Set("mRawImage", Node("Image", tile.transform).AddComponent<RawImage>())
            .Set("mDefaultTexture", DefaultImage);
        controller.GetComponentInChildren<RawImage>(true).texture = DefaultImage;
        return controller;
    }

    /// <summary>Builds the home scene's objects under an inactive root, wires them, then activates it.</summary>
    public static HomeScene Create()
    {
        HomeScene s = new HomeScene();
        Build.CameraRig();
        GameObject root = new GameObject("MainUI");
        root.SetActive(false);
        root.transform.position = new Vector3(0, 0, 10);
        Transform t = root.transform;

        GameObject tabs = Node("TabContainer", t, 0, 4);
        tabs.AddComponent<Animator>();
        Transform first = Node("FirstOrderTabs", tabs.transform, -4, 1).transform;
        Transform second = Node("SecondOrderTabs", tabs.transform, -4, 0).transform;
        s.Tabs = tabs.AddComponent<TabContainerController>();
        s.Tabs.mFirstOrderTabPrefab = TabPrefab("FirstOrderTabPrefab", first);
        s.Tabs.mFirstOrderTabContainer = first;
        s.Tabs.mSecondOrderTabPrefab = TabPrefab("SecondOrderTabPrefab", second);
        s.Tabs.mSecondOrderTabContainer = second;
        s.TabPreBtn = Btn("TabPreBtn", tabs.transform, -5, 0);
        s.TabNextBtn = Btn("TabNextBtn", tabs.transform, 6, 0);
        s.Tabs.mTabPreBtn = s.TabPreBtn.transform;
        s.Tabs.mTabNextBtn = s.TabNextBtn.transform;

        GameObject mainPage = Node("MainPage", t, 0, 0);
        Transform mainTiles = Node("Tiles", mainPage.transform).transform;
        for (int i = 0; i < 6; i++)
        {
            Tile(Node("MainTile" + i, mainTiles, -2.5f + i, 0));
        }
        s.MainPage = mainPage.AddComponent<TabMainPageController>();
        s.MainPage.Set("tabImageContainer", mainTiles);

        GameObject imagePage = Node("ImagePage", t, 0, 0);
        Transform[] containers = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            containers[i] = Node("Container" + i, imagePage.transform, 0, 2 - 2 * i).transform;
            containers[i].gameObject.AddComponent<CanvasGroup>();
        }
        GameObject tilePrefab = Node("TilePrefab", imagePage.transform);
        tilePrefab.SetActive(false);
        Tile(tilePrefab);
        s.UpBtn = Btn("UpBtn", t, 4, 1, true);
        s.DownBtn = Btn("DownBtn", t, 4, -1, true);
        s.ImagePage = imagePage.AddComponent<TabImagePageController>();
        s.ImagePage.Set("mUpBtn", s.UpBtn.transform).Set("mDownBtn", s.DownBtn.transform)
            .Set("mTabImagePrefab", tilePrefab).Set("mTabImageContainer", containers);

        s.MsgContainer = Node("MsgContainer", t, 0, -3).transform;
        Node("MsgBg", s.MsgContainer);
        s.MsgText = Label("MsgText", s.MsgContainer);
        s.MsgContainer.gameObject.SetActive(false);
        s.InfoPageRoot = Node("InfoPageRoot", t, 0, 0, -1).transform;
        s.VoiceSearchRoot = Node("VoiceSearchRoot", t, 0, 0, -2).transform;
        GameObject dialog = Node("Dialog", t, 0, 0, -3);
        s.Dialog = dialog.AddComponent<DialogController>().Set("mDialogText", Label("Text", dialog.transform));
        s.DialogCancelBtn = Btn("CancelBtn", dialog.transform, 0, -1);
        dialog.SetActive(false);
        s.VoiceBtn = Btn("VoiceBtn", t, -4, -4);
        s.SearchBtn = Btn("SearchBtn", t, -3, -4);
        s.ResetBtn = Btn("ResetBtn", t, -2, -4);
        s.ExitBtn = Btn("ExitBtn", t, -1, -4);

        s.Main = root.AddComponent<MainUIController>();
        s.Main.InfoPageRoot = s.InfoPageRoot;
        s.Main.VoiceSearchRoot = s.VoiceSearchRoot;
        s.Main.Set("mTabMainPageController", s.MainPage).Set("mTabImagePageController", s.ImagePage)
            .Set("mTabContainerController", s.Tabs).Set("mMsgContainer", s.MsgContainer)
            .Set("mUpBtn", s.UpBtn).Set("mDownBtn", s.DownBtn).Set("mVoiceBtn", s.VoiceBtn).Set("mSearchBtn", s.SearchBtn)
            .Set("mDialogCancelController", s.Dialog).Set("mDialogCancelBtn", s.DialogCancelBtn)
            .Set("mResetBtn", s.ResetBtn).Set("mExitBtn", s.ExitBtn);
        root.SetActive(true);
        return s;
    }

    static GameObject TabPrefab(string name, Transform container)
    {
        VRBtnSelect btn = Btn(name, container, 0, 0);
        TabController tab = btn.gameObject.AddComponent<TabController>();
        tab.Set("mText", Label("Text", btn.transform)).Set("mBtnSelect", btn);
        btn.gameObject.SetActive(false);
        return btn.gameObject;
    }
}
