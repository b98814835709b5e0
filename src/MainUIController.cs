/*
 * Drives the main VR menu: it builds the home content from cached or freshly requested category
 * data, answers broadcast messages, and routes tab choices between the tab container, the main
 * page and the image page. Start runs the page setup and Init, which either restores a cached home
 * state or asks DataLoader for tab data; the reply comes back as an UpdateUIData message, and the
 * first category tab is then chosen. Before a video scene loads, the current selection, offsets
 * and page data are written into HomeCache, so a later Init can rebuild the same view with
 * refreshData false. The class also runs the transient message banner, the five-second quit
 * countdown and view recentering once the display is ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.Networking;

/// <summary>
/// 控制 主界面的各种元素，UI的绝大部分逻辑在此
/// </summary>
public class MainUIController : MonoBehaviour, IMsgHandle
{
    /// <summary>
    /// 消息展示时间
    /// </summary>
    private const float MsgWaitTime = 3f;

    [SerializeField]
    private TabMainPageController mTabMainPageController;
    [SerializeField]
    private TabImagePageController mTabImagePageController;
    [SerializeField]
    private TabContainerController mTabContainerController;

    [SerializeField]
    private Transform mMsgContainer;
    public Transform InfoPageRoot;

    [SerializeField]
    private VRBtnSelect mUpBtn;
    [SerializeField]
    private VRBtnSelect mDownBtn;
    [SerializeField]
    private VRBtnSelect mVoiceBtn;
    [SerializeField]
    private VRBtnSelect mSearchBtn;
    public Transform VoiceSearchRoot;
    [SerializeField]
    private DialogController mDialogCancelController;
    [SerializeField]
    private VRBtnSelect mDialogCancelBtn;

    [SerializeField]
    private VRBtnSelect mResetBtn;

    [SerializeField]
    private VRBtnSelect mExitBtn;

    /// <summary>
    /// Tracks the first-order tab last chosen here; -1 means none, so the first
    /// HandleChooseTabFirst call with any index of 0 or more goes through.
    /// </summary>
    private int mFirstOrderTabSelect = -1;
    private int mSecondOrderTabSelected = -1;

    /// <summary>
    /// Holds the running countdown so that CancelQuitCoroutine can stop that same enumerator.
    /// </summary>
    private IEnumerator mQuitCoroutine = null;
    /// <summary>
    /// Holds the running banner coroutine so that a new message can stop it before its timer hides
    /// the banner.
    /// </summary>
    private IEnumerator mMsgCoroutine = null;
    private bool mIsDialogShowing = false;
    /// <summary>
    /// Set only once category data exists or a fetch has started; the offline branch leaves it
    /// false so that a later Init call can try again.
    /// </summary>
    private bool isInit = false;

    private static MainUIController instance = null;
    /// <summary>
    /// Logs when no controller exists but still returns null, so callers such as
    /// TabContainerController must have an instance alive.
    /// </summary>
    public static MainUIController Instance
    {
        get
        {
            if (instance == null)
            {
                Debuger.Log("no MainUIController exist!");
            }
            return instance;
        }
    }

    private void Awake()
    {
        // The first controller to wake keeps the static slot; later ones do not replace it, but
        // they still register for messages below.
        if (instance == null)
        {
            instance = this;
        }
        // Each id registered here reaches HandleMessage; UpdateUIData carries the replies to the
        // DataLoader requests made by this class.
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.NetUnavailable, this);
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.MsgWifiChanged, this);
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.LoadVideoScene, this);
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.MainUIShow, this);
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.MainUIHide, this);
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.DoLast, this);
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.DoNext, this);
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.UpdateUIData, this);
    }

    void Start()
    {
        // The image page is set up and then hidden, and Init turns all three containers back on;
        // Init's offline branch is what leaves them hidden.
        InitMainPage();
        InitTabImagePage();
        HideTabImagePage();
        Init();
        // Runs as a coroutine because the display may not exist yet when Start runs.
        StartCoroutine(Recenter());
    }

    private void Init()
    {
        // Guards against running the setup twice when Start and a WIFI change both call Init.
        if (isInit)
        {
            return;
        }
        mTabContainerController.gameObject.SetActive(true);
        mTabMainPageController.gameObject.SetActive(true);
        mTabImagePageController.gameObject.SetActive(true);
        bool isNetReachable = Application.internetReachability != NetworkReachability.NotReachable;

        if (InstanceCache.DataCenter.HomeCache.CategoryList == null)
        {
            // With no cached categories the tabs are requested from DataLoader; the reply arrives
            // later as an UpdateUIData message of type "tabjsondata", which builds the tabs.
            if (isNetReachable)
            {
                isInit = true;
                DataLoader.Instance.GetTabJsonData();
            }
            else
            {
                mTabContainerController.gameObject.SetActive(false);
                mTabMainPageController.gameObject.SetActive(false);
                mTabImagePageController.gameObject.SetActive(false);
                ShowMsg("当前网络不可用");
            }
        }
        else
        {
            // Cached categories exist, typically after CacheHomeInstance ran, so the tabs are
            // redrawn now and the saved selection is restored without fetching data again.
            isInit = true;
            mTabContainerController.UpdateTab();
            ResetInstanceChooseTab();
             
        }
        // Restores the info page captured by CacheHomeInstance, or hides it when nothing was
        // saved.
        if(InstanceCache.DataCenter.HomeCache.InfoPageCache != null)
        {
            Singleton<InfoPageManager>.Instance.Show(InstanceCache.DataCenter.HomeCache.InfoPageCache);
        }
        else
        {
            Singleton<InfoPageManager>.Instance.Hide();
        }
    }

    private void OnEnable()
    {
        mUpBtn.OnSelected += NextPage;
        mDownBtn.OnSelected += PrePage;
        mResetBtn.OnSelected += ResetPosition;
        mExitBtn.OnSelected += QuitApplication;
        mDialogCancelBtn.OnButtonOver += CancelQuitCoroutine;
        mVoiceBtn.OnSelected += StartOprateRecoginize;
        mSearchBtn.OnSelected += StartSearchRecoginize;

        // When voice search is off, both voice buttons are hidden; nothing here shows them again
        // if it is switched on later.
        if(!Singleton<CacheVoiceSearchData>.Instance.IsOpen)
        {
            mVoiceBtn.gameObject.SetActive(false);
            mSearchBtn.gameObject.SetActive(false);
        }

    }

    private void OnDisable()
    {
        mUpBtn.OnSelected -= NextPage;
        mDownBtn.OnSelected -= PrePage;
        mResetBtn.OnSelected -= ResetPosition;
        mExitBtn.OnSelected -= QuitApplication;
        mDialogCancelBtn.OnButtonOver -= CancelQuitCoroutine;
        mVoiceBtn.OnSelected -= StartOprateRecoginize;
        mSearchBtn.OnSelected -= StartSearchRecoginize;
    }

    private void StartOprateRecoginize()
    {
        VoiceSearchManager.Instance.StartRecoginize(VoiceSearchManager.RecoginizeType.Oprate, VoiceSearchRoot);
    }

    private void StartSearchRecoginize()
    {
        VoiceSearchManager.Instance.StartRecoginize(VoiceSearchManager.RecoginizeType.Search, VoiceSearchRoot);
    }

    /// <summary>
    /// 收消息
    /// </summary>
    /// <param name="id"></param>
    /// <param name="bundle"></param>
    public void HandleMessage(MsgID id, Bundle bundle)
    {
        // Each case reads its bundle only after a null check and a key check, so a malformed
        // message is ignored instead of throwing.
        switch(id)
        {
            case MsgID.ShowMsg:
            {
                if(bundle!=null && bundle.Contains<string>("message"))
                {
                    ShowMsg(bundle.GetValue<string>("message"));
                }
                break;
            }
            case MsgID.UpdateUIData:
            {
                // Both "type" and "jsondata" must be present; a bundle that has only one of them
                // does nothing.
                if(bundle!=null && bundle.Contains<string>("type"))
                {
                    if(bundle.Contains<string>("jsondata"))
                    {
                        OprateUpdateUIData(bundle.GetValue<string>("type"), bundle.GetValue<string>("jsondata"));
                    }
                }
                break;
            }
            case MsgID.MsgWifiChanged:
            {
                if(bundle!=null && bundle.Contains<string>("netstate"))
                {
                    OprateNetChanged(bundle.GetValue<string>("netstate"));
                }
                break;
            }
            case MsgID.NetUnavailable:
            {
                ShowMsg("当前网络不可用");
                break;
            }

            case MsgID.LoadVideoScene:
            {
                CacheHomeInstance();
                break;
            }
            // Show and hide act on one page: the main page when it is active, otherwise the image
            // page. They change scale and leave active state alone, so layout and data stay in
            // place.
            case MsgID.MainUIShow:
            case MsgID.MsgTabClick:
            {
                //显示
                if(mTabMainPageController.gameObject.activeInHierarchy)
                {
                    mTabMainPageController.transform.localScale = Vector3.one;
                }else if(mTabImagePageController.gameObject.activeInHierarchy)
                {
                    mTabImagePageController.transform.localScale = Vector3.one;
                }
                break;
            }
            case MsgID.MainUIHide:
            {
                //隐藏
                if(mTabMainPageController.gameObject.activeInHierarchy)
                {
                    mTabMainPageController.transform.localScale = Vector3.zero;
                }else if(mTabImagePageController.gameObject.activeInHierarchy)
                {
                    mTabImagePageController.transform.localScale = Vector3.zero;
                }
                break;
            }
            case MsgID.DoNext:
            {
                NextPage();
                break;
            }
            case MsgID.DoLast:
            {
                PrePage();
                break;
            }
            default:
            {
                break;
            }
        }
    }

    private void OprateUpdateUIData(string type, string data)
    {
        // New category data rebuilds the cache, recenters, and selects the first tab. With
        // mFirstOrderTabSelect at its initial -1, index 0 passes the change check in
        // HandleChooseTabFirst.
        if(type.Equals("tabjsondata"))
        {
            InstanceCache.DataCenter.HomeCache.InitCategory(data);
            ResetPosition();
            HandleChooseTabFirst(0);
        }else if(type.Equals("mainpage"))
        {
            mTabMainPageController.SetMainPageData(data);
        }else if(type.Equals("tabpage"))//非最后一帧
        {
            // False marks a page batch that has more after it; the "tabpageonce" branch below
            // passes true for the final batch.
            mTabImagePageController.AddTabPageData(data, false);
        }else if(type.Equals("tabpageonce"))//最后一屏图文数据
        {
            mTabImagePageController.AddTabPageData(data, true);
        }
    }

    private void OprateNetChanged(string data)
    {
        if(data.Equals("MOBILE"))
        {
            ShowMsg("当前处于移动网络");
        }else if(data.Equals("NETWORK_UNAVAILABLE"))
        {
            ShowMsg("当前网络不可用");
        }else if(data.Equals("WIFI"))
        {
            ShowMsg("WIFI已连接");
            // A return to WIFI retries setup, which does something only if an earlier offline Init
            // left isInit false.
            Init();
        }
    }

    public void ShowMainPage(bool refreshData)
    {
        Debuger.Log("Unity MainUIController ShowMainPage ");
        mTabMainPageController.gameObject.SetActive(true);
        // Cached main page data is reused only when no refresh is asked for; otherwise a fresh
        // request is sent and its result comes back as a "mainpage" update.
        if(!refreshData && InstanceCache.DataCenter.HomeCache.MainPageData != null)
        {
            mTabMainPageController.UpdateMainPageData(InstanceCache.DataCenter.HomeCache.MainPageData);
        }
        else
        {
            DataLoader.Instance.GetMainPageJsonData();
        }
    }

    public void InitMainPage()
    {
        Debuger.Log("Unity MainUIController InitMainPage ");
        mTabMainPageController.InitMainPage();
    }

    public void InitTabImagePage()
    {
        Debuger.Log("Unity MainUIController InitTabImagePage ");
        mTabImagePageController.gameObject.SetActive(true);
        mTabImagePageController.InitTabImage();
    }
    public void HideMainPage()
    {
        mTabMainPageController.gameObject.SetActive(false);
    }

    public void HideTabImagePage()
    {
        mTabImagePageController.gameObject.SetActive(false);
    }

    public void ClearImagePage()
    {
        mTabImagePageController.ClearPage();
    }

    public void ShowImagePage(string pageCategory, bool refreshData)
    {
        Debuger.Log("Unity MainUIController ShowImagePage PageCategory: " + pageCategory);
        mTabImagePageController.PageCategory = pageCategory; 
        mTabImagePageController.gameObject.SetActive(true);
        // Cancels the in-flight catalog request on the Android side before a new category is
        // loaded, so an older reply does not arrive on the wrong page.
        AndroidInterface.Call("cancelHttpRequest", new object[] { "catalog_change" });
        // Without a saved TabPageCache even a non-refresh call must fetch. Offset "0" and the
        // cleared page and container make the reply start from the first batch.
        if (refreshData || InstanceCache.DataCenter.HomeCache.TabPageCache == null)
        {
            mTabImagePageController.PageOffset = "0";
            mTabImagePageController.ClearPage();
            mTabImagePageController.ClearContainer();
            // These three category ids use their own loaders; every other category is fetched by
            // name starting at offset "0".
            if (pageCategory == "MYPREFIX_HISTORY")
            {
                Debuger.Log("Unity MainUIController SHOW HISTORY");
                DataLoader.Instance.GetTabHistoryJsonData();
            }
            else if (pageCategory == "MYPREFIX_LOCAL")
            {
                Debuger.Log("Unity MainUIController SHOW LOCAL");
                DataLoader.Instance.GetTabLocalJsonData();
            }
            else if (pageCategory == "MYPREFIX_DOWNLOAD")
            {
                Debuger.Log("Unity MainUIController SHOW DOWNLOAD");
                DataLoader.Instance.GetTabDownloadJsonData();
            }
            else
            {
                DataLoader.Instance.GetTabPageJsonData(pageCategory, "0");
            }
        }
        else
        {
            // Restores the image page snapshot that buildCache produced in CacheHomeInstance.
            mTabImagePageController.updateTabPageData(InstanceCache.DataCenter.HomeCache.TabPageCache);
        }
    }

    private void CacheHomeInstance()
    {
        // Runs when a video scene is about to load. Init, ResetInstanceChooseTab, ShowMainPage and
        // ShowImagePage read these values back to rebuild the same view.
        InstanceCache.DataCenter.HomeCache.MainPageData = mTabMainPageController.mainPageData;

        InstanceCache.DataCenter.HomeCache.firstOrderTabSelect = mTabContainerController.firstOrderTabSelect;

        InstanceCache.DataCenter.HomeCache.secondOrderTabSelected = mTabContainerController.secondOrderTabSelected;

        InstanceCache.DataCenter.HomeCache.secondOrdetTabOffset = mTabContainerController.secondOrderTabOffset;

        InstanceCache.DataCenter.HomeCache.TabPageCache = mTabImagePageController.buildCache();

        InstanceCache.DataCenter.HomeCache.InfoPageCache = Singleton<InfoPageManager>.Instance.BuildCache();
    }

    public void HandleChooseTabFirst(int index)
    {
        Singleton<MsgManager>.Instance.SendMsg(MsgID.MsgTabClick, null);
        Debuger.Log("Unity HandleChooseTab1 enter mFirstOrderTabSelect:" + mFirstOrderTabSelect + ",index: " + index);
        Debuger.Log("Application.internetReachability : " + Application.internetReachability);
        // The request is blocked only when the tab is not the offline one and the device has no
        // network, so offline content stays reachable with no connection.
        if (!mTabContainerController.CheckItemOffLineByIndex(index) && Application.internetReachability == NetworkReachability.NotReachable)
        {
            ShowMsg("请检查网络设置");
        }
        else
        {
            // Choosing the tab that is already selected, or a negative index, does nothing.
            if (mFirstOrderTabSelect != index && index >= 0)
            {
                Debuger.Log("Unity HandleChooseTab1 choose");
                mFirstOrderTabSelect = index;
                mSecondOrderTabSelected = -1;
                Singleton<InfoPageManager>.Instance.Hide();
                mTabContainerController.HandleChooseTab1(index, 0, true);
            }
        }
    }

    public void ResetInstanceChooseTab()
    {
        Debuger.Log("RestInstanceChooseTab:" + InstanceCache.DataCenter.HomeCache.firstOrderTabSelect + ";"
            + InstanceCache.DataCenter.HomeCache.secondOrderTabSelected);
        // Uses refreshData false so that the main or image page is filled from HomeCache and not
        // fetched again, at the saved second-order index and window offset.
        mTabContainerController.HandleChooseTab1(InstanceCache.DataCenter.HomeCache.firstOrderTabSelect, 
            InstanceCache.DataCenter.HomeCache.secondOrderTabSelected,
            false,
            InstanceCache.DataCenter.HomeCache.secondOrdetTabOffset);
    }

    public void HandleChooseTabSecond(int index, bool refreshData)
    {
        Singleton<MsgManager>.Instance.SendMsg(MsgID.MsgTabClick, null);
        Debuger.Log("Unity MainUIController HandleChooseTab enter index:" + index);
        // Re-reads the container's first-order choice, since HandleChooseTab1 may have been called
        // directly and bypassed HandleChooseTabFirst.
        mFirstOrderTabSelect = mTabContainerController.firstOrderTabSelect;
        if (refreshData && !mTabContainerController.CheckItemOffLineByIndex(mFirstOrderTabSelect) && Application.internetReachability == NetworkReachability.NotReachable)
        {
            ShowMsg("请检查网络设置");
        }
        else
        {
            // Passes only when the index differs from the container's; HandleChooseTab1 sets that
            // value to -1 just before calling here, so a first-order switch always reloads.
            if (mTabContainerController.secondOrderTabSelected != index)
            {
                Singleton<InfoPageManager>.Instance.Hide();
                mTabContainerController.HandleChooseTab2(index, refreshData);
            }
        }
    }
    /// <summary>
    /// 等待 SDK初始化
    /// </summary>
    /// <returns></returns>
    private IEnumerator Recenter()
    {
        // Waits frame by frame until the display exists, then three more frames before
        // recentering.
        while(MITEMEXManager.display == null)
        {
            yield return new WaitForEndOfFrame();
        }
        if (MITEMEXManager.display != null)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            ResetPosition();
        }
    }

    /// <summary>
    /// 复位
    /// </summary>
    public void ResetPosition()
    {
        Debuger.Log("Unity reset position is called");
        // Used by the reset button, by Recenter, and after new tab data arrives.
        InterFaceFactory.Device.Recent();
    }

    /// <summary>
    /// 下一页
    /// </summary>
    public void NextPage()
    {
        mTabImagePageController.NextPage();
    }

    /// <summary>
    /// 上一页
    /// </summary>
    public void PrePage()
    {
        mTabImagePageController.PrePage();
    }

    /// <summary>
    /// 退出
    /// </summary>
    public void QuitApplication()
    {
        Debuger.Log("quit application");
        // A second press while the countdown runs is ignored, so only one countdown is ever
        // active.
        if (!mIsDialogShowing)
        {
            mQuitCoroutine = QuitCoroutine();
            mIsDialogShowing = true;
            StartCoroutine(mQuitCoroutine);
        }
    }

    /// <summary>
    /// 取消退出
    /// </summary>
    public void CancelQuitCoroutine()
    {
        // Hover on the cancel button stops the countdown and hides the dialog. It does nothing if
        // no countdown was ever started.
        if (mQuitCoroutine != null)
        {
            mIsDialogShowing = false;
            StopCoroutine(mQuitCoroutine);
            mDialogCancelController.HideDialog();
            mDialogCancelBtn.StopSelectionRadial();
        }
    }

    /// <summary>
    /// 退出倒计时
    /// </summary>
    /// <returns></returns>
    private IEnumerator QuitCoroutine()
    {
        // Shows 5, 4, 3, 2, 1 for one second each, about five seconds in all, then hides the
        // dialog and asks the device to quit.
        int time = 5;
        mDialogCancelController.ShowDialog(string.Empty);
        while (time > 0)
        {
            mDialogCancelController.SetDialogText(time.ToString() + "s后退出VR模式，可将手机拿出");
            yield return new WaitForSeconds(1.0f);
            time--;
        }
        mDialogCancelController.HideDialog();
        Debuger.Log("Unity QuitCoroutine: Exit");
        mIsDialogShowing = false;
        InterFaceFactory.Device.Quit();
    }

    /// <summary>
    /// 展示消息
    /// </summary>
    /// <param name="data"></param>
    public void ShowMsg(string data)
    {
        Debuger.Log("Unity showinfoMSG : " + data);
        if (mMsgContainer != null)
        {
            // Stopping the previous coroutine makes the new text replace the old one and restart
            // the three-second timer; otherwise the old timer would hide the new message early.
            if (mMsgCoroutine != null)
            {
                StopCoroutine(mMsgCoroutine);
            }
            mMsgCoroutine = ShowInfoCoroutine(data);
            StartCoroutine(mMsgCoroutine);
        }
        else
        {
            Debuger.Log("mMsgContainer is null  ");
        }
    }

    public static void ShowMainUIMsg(string data)
    {
        // Static entry for other classes; it does nothing when no controller exists.
        if(instance!=null)
        {
            instance.ShowMsg(data);
        }
    }

    /// <summary>
    /// 显示Msg
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private IEnumerator ShowInfoCoroutine(string data)
    {
        Debuger.Log("Unity ShowInfoCoroutine  ");
        mMsgContainer.gameObject.SetActive(true);
        // Expects the container's second child to carry the Text component.
        mMsgContainer.GetChild(1).GetComponent<Text>().text = data;
        yield return new WaitForSeconds(MsgWaitTime);
        mMsgContainer.gameObject.SetActive(false);
        yield return true;
    }

    private void OnDestroy()
    {
        // Clears the static slot so that Instance and ShowMainUIMsg see no controller after this
        // one is destroyed.
        instance = null;
    }
}
