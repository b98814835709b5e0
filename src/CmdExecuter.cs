/*
 * Turns a recognized phrase or a command number into an action. Text is mapped to a CmdType
 * through CmdConfig, so InitConfig must run first to load the table. Each case then starts a
 * DataLoader search, posts a MsgManager message (last, next, delete, clear, open a tab) or calls
 * the device interface (recent, quit). A play request searches first and gets the JSON back
 * through the by-name callback PlaySearchResult on this GameObject. Set or series results without
 * their episode list trigger a second request answered by PlayVideoList, and cacheFeedItem carries
 * the item between the two calls.
 */
using System;
using UnityEngine;
using MyJsonClasses;
using VideoPlayerApi;
public class CmdExecuter : MonoBehaviour
{
    /// <summary>
    /// Holds the item waiting for its episode list between PlaySearchResult and PlayVideoList. It
    /// is cleared after a successful play.
    /// </summary>
    JFeedItem cacheFeedItem;
    public CmdConfig cmdConfig = new CmdConfig();
    public void InitConfig()
    {
        cmdConfig.Init();
    }

    public bool Execut(string content, string param = null,Action callback = null)
    {
        // An empty or unmatched phrase makes GetCmdType return None, so this returns false.
        return Execut(cmdConfig.GetCmdType(content), param, callback);
    }

    public bool Execut(int type, string param = null, Action callback = null)
    {
        // The int is cast to CmdType without a range check. Values outside the enum reach the
        // default case and return false.
        return Execut((CmdType)type, param, callback);
    }

    public bool Execut(CmdType type,string param = null, Action callback = null)
    {
        // Returns false only for None or unknown types. Every handled case returns true at once,
        // even though searches finish later. The callback runs in every case, including
        // unrecognized ones.
        Debuger.LogError(string.Format("[CmdExecuter] type:{0} param:{1}", type, param));
        bool res = true;
        switch (type)
        {
            case CmdType.None:
                res = false;
                break;
            case CmdType.play:
                DoPlay(param);
                break;
            case CmdType.Search:
                DoSearch(param);
                break;
            case CmdType.Adjust:
                DoAdjust();
                break;
            case CmdType.Last:
                DoLast();
                break;
            case CmdType.Next:
                DoNext();
                break;
            case CmdType.Delete:
                DoDelete();
                break;
            case CmdType.Clear:
                DoClear();
                break;
            case CmdType.Quit:
                DoQuit();
                break;
            case CmdType.Open:
                DoOpen(param);
                break;
            default:
                res = false;
                break;
        }

        if (callback != null)
        {
            callback();
        }
        return res;
    }

    void DoPlay(string param)
    {
        Debuger.Log("DoPlay:" + param);
        // Every occurrence of the play keyword is removed so only the title is searched, e.g.
        // "播放X" searches "X". param must not be null, since Contains is called on it.
        if (param.Contains("播放"))
        {
            param = param.Replace("播放", string.Empty);
        }
        // Passing this object's name and a method name makes the loader answer through
        // PlaySearchResult.
        DataLoader.Instance.GetSearchJsonData(param, gameObject.name,"PlaySearchResult");
    }

    void DoSearch(string param)
    {
        Debuger.Log("DoSearch :" + param);
        if (param.Contains("搜索"))
        {
            param = param.Replace("搜索", string.Empty);
        }
        DataLoader.Instance.GetSearchJsonData(param);
    }

    void DoAdjust()
    {
        Debuger.Log("DoAdjust");
        InterFaceFactory.Device.Recent();
    }

    void DoLast()
    {
        Debuger.Log("DoLast");
        Singleton<MsgManager>.Instance.SendMsg(MsgID.DoLast,null);
    }

    void DoNext()
    {
        Debuger.Log("DoNext");
        Singleton<MsgManager>.Instance.SendMsg(MsgID.DoNext, null);
    }

    void DoDelete()
    {
        Debuger.LogError("DoDelete");
        Singleton<MsgManager>.Instance.SendMsg(MsgID.DoDelete,null);
    }

    void DoClear()
    {
        Debuger.Log("DoClear");
        Singleton<MsgManager>.Instance.SendMsg(MsgID.DoClear,null);
    }

    void DoQuit()
    {
        Debuger.Log("DoQuit");
        InterFaceFactory.Device.Quit();
    }

    void DoOpen(string parm)
    {
        Debuger.Log("DoOpen");
        Bundle bundle = new Bundle();
        if (parm.Contains("打开"))
        {
            parm = parm.Replace("打开", string.Empty);
        }
        // The text left after removing the open keyword is sent under the "tabname" key with
        // DoOpen.
        bundle.SetValue<string>("tabname",parm);
        Singleton<MsgManager>.Instance.SendMsg(MsgID.DoOpen,bundle);
    }

    public void PlaySearchResult(string json)
    {
        Debuger.Log("[CmdExecuter] PlaySearchResult:" + json);
        JSearchResponseData data = JsonUtility.FromJson<JSearchResponseData>(json);
        // Only the first hit is played. A null response or empty list sends SearchVideoNull, and
        // VoiceSearchManager shows the null-result page for it.
        if (data != null && data.data != null && data.data.videoList != null && data.data.videoList.Length > 0)
        {
            JFeedItem currentFeedItem = data.data.videoList[0];
            // A set or series item needs videoSet.videoList filled before playing; if the list is
            // already there it plays straight away.
            if (currentFeedItem.type == Constant.VIDEOTYPE_SET || currentFeedItem.type == Constant.VIDEOTYPE_SERIES)//专辑
            {
                if (currentFeedItem.videoSet != null && currentFeedItem.videoSet.videoList != null)
                {
                    PlayerApi.StartPlayVideo(currentFeedItem, new LogData("u3d_voicesearch"));
                }
                else
                {
                    // Otherwise the item is cached and its list is requested by
                    // videoSet.videoSet.id, with the answer routed to PlayVideoList.
                    cacheFeedItem = currentFeedItem;
                    DataLoader.Instance.GetVideoList(currentFeedItem.videoSet.videoSet.id, gameObject.name, "PlayVideoList");
                }
            }
            else
            {
                PlayerApi.StartPlayVideo(currentFeedItem, new LogData("u3d_voicesearch"));
            }
        }
        else
        {
            Debuger.LogError("[CmdExecuter] PlaySearchResult search result is null");
            Singleton<MsgManager>.Instance.SendMsg(MsgID.SearchVideoNull, null);
        }
    }

    public void PlayVideoList(string res)
    {
        Debuger.Log("[CmdExecuter] PlayVideoList:" + res);
        JVideoSetResponse jsonObj = JsonUtility.FromJson<JVideoSetResponse>(res);
        // Success requires result_code "0", data and a cached item. The fetched list is attached
        // to the cached item before playing. Any other outcome sends SearchVideoNull.
        if (jsonObj.result_code == "0" && jsonObj.data != null && jsonObj.data.videoSet.videoList != null && cacheFeedItem != null)
        {
            cacheFeedItem.videoSet.videoList = jsonObj.data.videoSet.videoList;
            PlayerApi.StartPlayVideo(cacheFeedItem, new LogData("u3d_voicesearch"));
            cacheFeedItem = null;
        }
        else
        {
            Singleton<MsgManager>.Instance.SendMsg(MsgID.SearchVideoNull, null);
        }
    }
}
