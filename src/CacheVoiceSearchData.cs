/*
 * Singleton cache shared by the voice-search flow. It holds the last recognized text, the latest
 * search results (trimmed to at most 30 items), the hot-word list and the auto-stop flag, and it
 * loads the command item list lazily. Setting FeedList or HotWords also sends a MsgManager message
 * so listeners can react. A null result, or one with no videoList, only shows a "no results"
 * message and keeps the previous list.
 */
using UnityEngine;
using Belrefen.VRPlayer;
public class CacheVoiceSearchData : Singleton<CacheVoiceSearchData>
{
    public string currentResult = string.Empty;
    MyJsonClasses.JSearchData mFeedList;
    MyJsonClasses.JKeyWordsData mHotWords;
    bool isopen = true;

    /// <summary>
    /// Read by VoiceSearchManager before each listening session and passed to the recognizer's
    /// auto-stop setting.
    /// </summary>
    bool isAutoStop = false;              //是否会自动等待结果 true:手动控制 false:自动结束

    public bool IsOpen
    {
        get
        {
            return isopen;
        }
    }

    int MaxFeedListNum = 30;
    public MyJsonClasses.JSearchData FeedList
    {
        set
        {
            if (value != null && value.videoList != null)
            {
                // Longer lists are copied into a new JSearchData holding only the first
                // MaxFeedListNum items, so 45 results keep indexes 0 to 29. No other field of the
                // incoming value is carried over in that case.
                if (value.videoList.Length <= MaxFeedListNum)
                {
                    mFeedList = value;
                }
                else//判断长度，控制数据量
                {
                    mFeedList = new MyJsonClasses.JSearchData();
                    mFeedList.videoList = new MyJsonClasses.JFeedItem[MaxFeedListNum];
                    for (int i = 0; i < MaxFeedListNum; i++)
                    {
                        mFeedList.videoList[i] = value.videoList[i];
                    }
                }

                // An empty videoList is still stored, but it is reported as no results instead of
                // sending UpdateSearchData.
                if(mFeedList.videoList.Length>0)
                    Singleton<MsgManager>.Instance.SendMsg(MsgID.UpdateSearchData, null);
                else
                {
                    MainUIController.Instance.ShowMsg("搜索不到您要的结果");
                }
            }
            else
            {
                MainUIController.Instance.ShowMsg("搜索不到您要的结果");
            }
        }
        get
        {
            return mFeedList;
        }
    }

    public MyJsonClasses.JKeyWordsData HotWords
    {
        set
        {
            mHotWords = value;
            Singleton<MsgManager>.Instance.SendMsg(MsgID.UpdateHotWords, null);
        }
        get
        {
            return mHotWords;
        }
    }

    public bool IsAutoStop
    {
        set
        {
            isAutoStop = value;
        }
        get
        {
            return isAutoStop;
        }
    }

    /// <summary>
    /// Once the list is dropped, VoiceSearchManager.OpenSearchPage does nothing until new data is
    /// set.
    /// </summary>
    public void ClearSearchData()
    {
        mFeedList = null;
    }

    System.Collections.Generic.List<CmdItem> mCmdItems;
    public System.Collections.Generic.List<CmdItem> CmdItems
    {
        get
        {
            // The config is read from resources on first access and then reused. A missing or
            // broken config leaves an empty list here, not null.
            if (mCmdItems == null)
            {
                CmdItemConfig config = new CmdItemConfig();
                config.Init();
                mCmdItems = config.GetItemList();
            }
            return mCmdItems;
        }
    }
}
