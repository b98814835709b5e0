/*
 * Runs one voice-recognition session at a time. The lazily built Instance creates a persistent
 * GameObject with this manager, the DXVoiceSearcher and the CmdExecuter, then subscribes to the
 * recognizer events. StartRecoginize closes any earlier page, starts listening and opens the
 * search or operate page after a short delay unless recording failed to start. Recognizer
 * callbacks go to the open page. When the page reports recognition is done, AffterRecognize
 * searches for or executes the first comma-separated part of the last result and closes the page.
 * The page's exit callback stops listening and resets the session, and MsgManager messages open
 * the result, no-network or null-result pages.
 */
using UnityEngine;
using System.Collections;
using VRDataCenter;
using System.Collections.Generic;

public class VoiceSearchManager : MonoBehaviour, IMsgHandle
{

    /// <summary>
    /// These are static but only set through Init from Instance, so Instance must have been read
    /// before they are used.
    /// </summary>
    static DXVoiceSearcher searcher = null;
    static CmdExecuter cmdExcecuter;

    void Awake()
    {
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.UpdateSearchData, this);
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.MsgWifiChanged, this);
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.SearchVideoNull, this);
    }
    /// <summary>
    /// None marks that no page is active; Clear sets it back.
    /// </summary>
    public enum RecoginizeType
    {
        None,
        Search,
        Oprate,
    }

    VoicePageBase currentPage;
    RecoginizeType currentType = RecoginizeType.None;
    bool isOnRecoginize = false;
    static VoiceSearchManager instance = null;
    public static VoiceSearchManager Instance
    {
        get
        {
            // Components are added first and then wired by Init. DontDestroyOnLoad keeps the
            // recognizer alive across scene loads.
            if (instance == null)
            {
                GameObject manager = new GameObject("DXVoiceSearcher");
                DontDestroyOnLoad(manager);
                instance = manager.AddComponent<VoiceSearchManager>();
                DXVoiceSearcher search = manager.AddComponent<DXVoiceSearcher>();
                CmdExecuter cmd = manager.AddComponent<CmdExecuter>();
                instance.Init(search, cmd);
            }
            return instance;
        }
    }

    public void StartRecoginize(RecoginizeType type, Transform root)
    {
        if (currentPage != null)
        {
            //首先保证上次的已经关闭
            currentPage.Close();
        }

        // Both flags are reset per session. initError decides whether the delayed page opens, and
        // isforce decides whether error -107 shows the null-result page.
        initError = false;
        isforce = false;

        // Listening starts at once, but the page opens 0.6 seconds later. Any error code that sets
        // initError within that time stops the page from opening.
        StartListen();
        StartCoroutine(OpenVoicePageWhenNoError(type, root));
        Singleton<MsgManager>.Instance.SendMsg(MsgID.StartVoiceListen, null);
    }


    private void Init(DXVoiceSearcher search, CmdExecuter cmd)
    {
        Debuger.Log("[VoiceSearchManager] Init ");
        searcher = search;
        searcher.Init();
        cmdExcecuter = cmd;
        cmdExcecuter.InitConfig();
        searcher.OnResultParaseEvent += OnParase;
        searcher.ResultParaseSuccessEvent += ParaseResult;
        searcher.ResultParaseErrorEvent += ParaseError;
        searcher.OnVolumeChangedEvent += VolumeChanged;
    }

    public void HandleMessage(MsgID id, Bundle bundle)
    {
        if (id == MsgID.UpdateSearchData)
        {
            OpenSearchPage();
        }
        else if (id == MsgID.MsgWifiChanged)//无线状态改变
        {
            // Reacts only when the network is lost during an active session; isOnRecoginize is
            // true from StartListen until StopListen.
            if (Application.internetReachability == NetworkReachability.NotReachable && isOnRecoginize)
            {
                //关闭页面
                if (currentPage != null)
                {
                    currentPage.Close();
                }
                //打开无网络页面
                ShowNoNetPage();
            }
        }
        else if (id == MsgID.SearchVideoNull)
        {
            ShowNullResultPage();
        }
    }

    bool initError;//录音初始化出错可能性很小但是出错了可能性时提示不能说话，所以进行了延时
    IEnumerator OpenVoicePageWhenNoError(RecoginizeType type, Transform root)
    {
        yield return new WaitForSeconds(0.6f);
        if (!initError)
        {
            OpenVoicePage(type, root);
        }
    }

    void OpenVoicePage(RecoginizeType type, Transform root)
    {
        GameObject panel = null;
        // Each page type gets its own click handler. Any other type creates nothing and leaves
        // currentPage and currentType unchanged.
        switch (type)
        {
            case RecoginizeType.Search:
                panel = DXUtil.CreateGameObject("VoicePage/VoiceSearchPage", root);
                VoiceSearchPage searchPage = panel.GetComponent<VoiceSearchPage>();
                searchPage.itemClickCallBack = SearchItemClick;
                break;
            case RecoginizeType.Oprate:
                panel = DXUtil.CreateGameObject("VoicePage/VoiceOpratePage", root);
                VoiceOpratePage opratePage = panel.GetComponent<VoiceOpratePage>();
                opratePage.itemClickCallBack = CmdItemClick;
                break;
            default:
                break;
        }

        if (panel != null)
        {
            // currentType later decides whether AffterRecognize searches or executes. The page's
            // exit and after-recognize callbacks tie its lifetime to this manager.
            currentType = type;
            currentPage = panel.GetComponent<VoicePageBase>();
            currentPage.onExitCallBack += OnPageExit;
            currentPage.affterRecognizeCallBack += AffterRecognize;
        }
    }

    void OpenSearchPage()
    {
        // The result page opens only when cached results exist, so it does nothing after
        // ClearSearchData.
        if (CacheVoiceSearchData.Instance.FeedList != null)
        {
            Debuger.LogError("****OpenSearchPage****");
            DXUtil.CreateGameObject("VoicePage/SearchResultPage", MainUIController.Instance.VoiceSearchRoot);
        }
    }

    void OnParase()
    {
        Debuger.Log("[VoiceSearchManager] OnResultParase ");
        if (currentPage != null)
        {
            currentPage.OnParase();
        }
    }
    void ParaseResult(string result)
    {
        if (currentPage != null)
        {
            // Only the text before the first ASCII comma, or else the first full-width comma, is
            // shown; "A,B" shows "A". The full text is still cached for AffterRecognize, which
            // splits it the same way.
            if (result.Contains(","))
            {
                string[] strs = result.Split(',');
                currentPage.ParaseResultSuccess(strs[0]);
            }
            else if (result.Contains("，"))
            {
                string[] strs = result.Split('，');
                currentPage.ParaseResultSuccess(strs[0]);
            }
            else
            {
                currentPage.ParaseResultSuccess(result);
            }
        }
        // Stored even when no page is open.
        CacheVoiceSearchData.Instance.currentResult = result;
    }

    void ParaseError(string errorcode)
    {
        Debuger.Log("[VoiceSearchManager] ResultParaseError " + errorcode);
        bool isaffterparse = false;
        // Codes are grouped by reaction. -101, -102 and -111 show the no-network page and cancel a
        // pending page open. -106 only notifies the page, and -107 also shows the null-result page
        // unless the last exit was forced. -103 and -116 show a recording-permission message and
        // cancel the page open without notifying the page. Other codes are ignored.
        switch (errorcode)
        {
            case "-101":
            case "-102":
            case "-111":
                ShowNoNetPage();
                isaffterparse = true;
                initError = true;
                break;
            case "-106":
                isaffterparse = true;
                break;
            case "-107":
                if (!isforce)
                {
                    ShowNullResultPage();
                }
                isaffterparse = true;
                break;
            case "-103":
            case "-116":
                if (MainUIController.Instance != null)
                {
                    MainUIController.Instance.ShowMsg("录音初始化失败，请检查录音权限。");
                }
                isaffterparse = false;
                initError = true;
                break;
            default:
                break;
        }
        if (isaffterparse && currentPage != null)
        {
            currentPage.ParaseError(errorcode);
        }
    }

    void VolumeChanged(float volume)
    {
        if (currentPage != null)
        {
            currentPage.UpdateVolume(volume);
        }
    }

    void StartListen()
    {
        // The cached auto-stop flag is pushed before every start, so the Java side uses the
        // current mode.
        searcher.SetAutoStopMode(CacheVoiceSearchData.Instance.IsAutoStop);
        searcher.StartListening();
        isOnRecoginize = true;
    }

    void StopListen()
    {
        searcher.StopListening();
        isOnRecoginize = false;
    }

    void AffterRecognize()
    {
        string context = CacheVoiceSearchData.Instance.currentResult;
        Debuger.Log("[VoiceSearchManager] ResultParaseSuccess " + context);
        if (context.Contains(","))
        {
            string[] strs = context.Split(',');
            context = strs[0];
        }
        else if (context.Contains("，"))
        {
            string[] strs = context.Split('，');
            context = strs[0];
        }
        Debuger.Log("[VoiceSearchManager] ResultParaseSuccess after Split " + context);
        // Search hands the text to DataLoader. Oprate lowercases it for phrase matching and passes
        // the original text as the parameter, showing the null-result page when no command
        // matched.
        switch (currentType)
        {
            case RecoginizeType.None:
                break;
            case RecoginizeType.Search:
                InterFaceFactory.Device.LogEvent(new MyJsonClasses.LogData("u3d_open_voicesearch",context));
                DataLoader.Instance.GetSearchJsonData(context);
                break;
            case RecoginizeType.Oprate:
                InterFaceFactory.Device.LogEvent(new MyJsonClasses.LogData("u3d_open_voiceoprate", context));
                bool isExecute = cmdExcecuter.Execut(context.ToLower(), context);//转换为小写
                if (!isExecute)
                {
                    //显示未识别页面
                    DXUtil.CreateGameObject("VoicePage/NullResultPage", MainUIController.Instance.VoiceSearchRoot);
                }
                break;
            default:
                break;
        }
        // The page is closed in every case, including None.
        if (currentPage != null)
        {
            currentPage.Close();
        }
    }

    void ShowNoNetPage()
    {
        DXUtil.CreateGameObject("VoicePage/NetUnavailablePage", MainUIController.Instance.VoiceSearchRoot);
    }

    void ShowNullResultPage()
    {
        DXUtil.CreateGameObject("VoicePage/NullResultPage", MainUIController.Instance.VoiceSearchRoot);
    }

    bool isforce;
    void OnPageExit(bool force)
    {
        // Remembered for the next -107 error and reset by StartRecoginize.
        isforce = force;
        StopListen();
        // Dropping the page reference means later recognizer callbacks no longer reach the closed
        // page.
        Clear();
    }

    void CmdItemClick(CmdItem data)
    {
        // The page is closed from the callback, which Execut runs whether or not the command was
        // recognized.
        cmdExcecuter.Execut(data.cmdtype, data.parms, ()=> {
            if (currentPage != null)
            {
                currentPage.Close();
            }
        });
    }

    void SearchItemClick(string hotwords)
    {
        // Hot-word clicks skip phrase matching and search directly.
        cmdExcecuter.Execut(CmdType.Search, hotwords, () => {
            if (currentPage != null)
            {
                currentPage.Close();
            }
        });
    }

    void Clear()
    {
        currentPage = null;
        currentType = RecoginizeType.None;
    }
}
