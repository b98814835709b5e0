/*
 * Drives one thumbnail tile in a VR video grid. SetFeedItem reads a feed item into title,
 * thumbnail, URL and series-tag state and loads the image, and the info and play buttons then act
 * on that state. For a video set that has no episode list yet, play first asks DataLoader for the
 * list; the reply lands in OnGetVideoList2, which stores the list and calls OnPlayBtn again, and
 * OnGetVideoList1 does the same for the info button. Hovering the tile starts ScrollText when the
 * title is too wide, and the scrolling continues while the pointer stays on the tile or on either
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using MyJsonClasses;
using MyUtil;

public class TabImageController : TextureItemBase
{
    /// <summary>
    /// Holds the item last passed to SetFeedItem. Play and info act on it, and a fetched episode
    /// list is written back into it.
    /// </summary>
    private JFeedItem mFeedItem;
    private string mVideoId = string.Empty;
    private string mThumbnailUrl = string.Empty;
    private string mVideoUrl = string.Empty;
    private string mVerticalThumb = string.Empty;
    private string mImagePath = string.Empty;
    private string mVideoTitle = string.Empty;
	private string mVideoDescribe = string.Empty;
    /// <summary>
    /// When true, SetFeedItem loads the vertical thumbnail with suffix "s_svertical" instead of the
    /// regular thumbnail with "s_small". Local videos ignore this flag.
    /// </summary>
    public bool mIsVertical = false;
 
    [SerializeField] private VRBtnSelect mBackBtn;
    [SerializeField] private VRBtnSelect mInfoBtn;
    [SerializeField] private VRBtnSelect mPlayBtn;
    /// <summary>
    /// Holds the episode list used for play. It is a one-element array for single and live items,
    /// and null for sets and series until a DataLoader reply fills it.
    /// </summary>
    private JVideoItem[] mVideoList;
    private Transform mSeriesTag;
    public Text mSeriesText;

    /// <summary>
    /// TabMainPageController sets this before calling SetFeedItem. When true, the info button
    /// layout is left untouched and play logs under "u3d_home_page".
    /// </summary>
    public bool mIsMainPageItem = false;

    /// <summary>
    /// Selectors passed to GetVideoList that pick which reply handler resumes the button press: 1
    /// for info, 2 for play.
    /// </summary>
    private const int mInfoBtnCallback = 1;
    private const int mVideoBtnCallback = 2;

    public Text mText;
    /// <summary>
    /// Width limit for the title before hover scrolling starts, measured in units where a non-ASCII
    /// character counts 1 and an ASCII character counts 0.5.
    /// </summary>
    public int mMaxTextNum = 5;
    /// <summary>
    /// isOver tracks hover on the tile background and isBtnOver tracks hover on the info and play
    /// buttons; ScrollText keeps running while either is set. isScrolling stops a second scroll
    /// from starting.
    /// </summary>
    private bool isOver = false;
    private bool isBtnOver = false;
    private bool isScrolling = false;

    void Awake()
    {
        // Falls back to the VRBtnSelect on the ImageContainer child when none is assigned. The
        // series tag is looked up by child name and may stay null, which SetFeedItem checks.
        if (mBackBtn == null)
        {
            Transform imageContainer = transform.FindChild("ImageContainer");
            if (imageContainer != null)
            {
                mBackBtn = imageContainer.GetComponent<VRBtnSelect>();
            }
        }
        mSeriesTag = transform.FindChild("SeriesTag");
        if (mSeriesTag != null)
        {
            Transform seriesText = mSeriesTag.FindChild("SeriesText");
            if (seriesText != null)
            {
                mSeriesText = seriesText.GetComponent<Text>();
            }
        }
    }

    void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so each enable cycle holds one handler
        // per event.
        mInfoBtn.OnSelected += OnInfoBtn;
        mPlayBtn.OnSelected += OnPlayBtn;
        mInfoBtn.OnButtonOver += OnHandleBtnOver;
        mInfoBtn.OnButtonOut += OnHandleBtnOut;
        mPlayBtn.OnButtonOver += OnHandleBtnOver;
        mPlayBtn.OnButtonOut += OnHandleBtnOut;
		mBackBtn.OnButtonOver += OnHandleOver;
		mBackBtn.OnButtonOut += OnHandleOut;
    }

    void OnDisable()
    {
        mInfoBtn.OnSelected -= OnInfoBtn;
        mPlayBtn.OnSelected -= OnPlayBtn;
        mInfoBtn.OnButtonOver -= OnHandleBtnOver;
        mInfoBtn.OnButtonOut -= OnHandleBtnOut;
        mPlayBtn.OnButtonOver -= OnHandleBtnOver;
        mPlayBtn.OnButtonOut -= OnHandleBtnOut;
		mBackBtn.OnButtonOver -= OnHandleOver;
		mBackBtn.OnButtonOut -= OnHandleOut;
        // Clears the scroll state and restores the full title so that a later hover can start a
        // fresh scroll. If isScrolling stayed true, OnHandleOver would never start another scroll.
        if (isScrolling)
        {
            isScrolling = false;
            SetText(mVideoTitle);
        }
    }

    public void SetFeedItem(JFeedItem feedItem)
    {
		mFeedItem = feedItem;
        // Local single video (isLocal == 1). It has no online id or description, the info button
        // is hidden on category pages, and the play list is just this item.
        if (mFeedItem.type == Constant.VIDEOTYPE_SINGLE && mFeedItem.video.video.isLocal == 1)		    // 本地视频
        {
            if (!mIsMainPageItem)
            {
                SwitchShowInfoBtn(false);
            }

            mVideoId = string.Empty;
            mVideoTitle = mFeedItem.video.video.videoTitle;
            mThumbnailUrl = mFeedItem.video.video.videoThumbnailUrl;
            mVideoUrl = mFeedItem.video.video.videoUrl;
			mVideoDescribe = string.Empty;

            if (mSeriesTag != null)
            {
                mSeriesTag.gameObject.SetActive(false);
            }
            mVideoList = new JVideoItem[1];
            mVideoList[0] = feedItem.video;
        }
        else if (mFeedItem.type == Constant.VIDEOTYPE_SINGLE || mFeedItem.type == Constant.VIDEOTYPE_LIVE)	                // 网络单个短视频 or 直播 type = 5
        {
            if (!mIsMainPageItem)
            {
                SwitchShowInfoBtn(true);
            }

            mVideoId = feedItem.video.video.id;
            mVideoTitle = mFeedItem.video.video.videoTitle;
            mThumbnailUrl = mFeedItem.video.video.videoThumbnailUrl;
            mVideoUrl = mFeedItem.video.video.videoUrl;
            mVerticalThumb = mFeedItem.video.video.verticalThumb;
			mVideoDescribe = mFeedItem.video.video.videoDescribe;

            if (mSeriesTag != null)
            {
                mSeriesTag.gameObject.SetActive(false);
            }
            mVideoList = new JVideoItem[1];
            mVideoList[0] = feedItem.video;
        }
        else if (mFeedItem.type == Constant.VIDEOTYPE_SET || mFeedItem.type == Constant.VIDEOTYPE_SERIES)                    // 电视剧 or 电影
        {
            if (!mIsMainPageItem)
            {
                SwitchShowInfoBtn(true);
            }

            // Sets and series use the set's id and title. The playable list is not known yet, so
            // mVideoList is cleared and play fetches it through GetVideoList.
            mVideoId = feedItem.videoSet.videoSet.id;
            mVideoTitle = mFeedItem.videoSet.videoSet.title;
            int episodeIndex = feedItem.seriesVideoIndex;
            // seriesVideoIndex is zero-based, so an index of 2 appends "第3集". A negative index
            // leaves the title unchanged.
            if (episodeIndex >= 0)
            {
                episodeIndex += 1;
                mVideoTitle += string.Format("　第{0}集", episodeIndex.ToString());
            }
            mThumbnailUrl = mFeedItem.videoSet.videoSet.thumbnailUrl;
            mVideoUrl = string.Empty;
            mVerticalThumb = mFeedItem.videoSet.videoSet.verticalThumb;
			mVideoDescribe = mFeedItem.videoSet.videoSet.describe;

            int onlineCount = mFeedItem.videoSet.videoSet.count;
            int allCount = mFeedItem.videoSet.videoSet.totalEpisode;
			// Tag text compares online and total episode counts: count 8 with totalEpisode 20
			// gives "更新至8集", and 20 of 20 gives "全20集". A negative count or a missing text object
			// hides the tag.
			if (onlineCount >= 0 && allCount >= 0 
				&& mSeriesTag != null 
				&& mSeriesText != null)
            {
                string text = string.Empty;
                if (onlineCount < allCount)
                {
                    text = string.Format("更新至{0}集", onlineCount.ToString());
                }
                else if (onlineCount >= allCount)
                {
                    text = string.Format("全{0}集", onlineCount.ToString());
                }
                mSeriesText.text = text;
                mSeriesTag.gameObject.SetActive(true);
            }
			else if (mSeriesTag != null)
			{
				mSeriesTag.gameObject.SetActive(false);
			}

            mVideoList = null;

        }
		else 
		{
			// An unknown type only logs. The title, URLs and list keep whatever the previous call
			// set, and the text and texture below are still applied from them.
			Debuger.LogError("Unity TabImageController:  imvalid mFeedItem.type");
		}

		if (mVideoTitle != null)
		{
			mVideoTitle = UtilFunction.ReplaceStrSpace(mVideoTitle);
		}
		
		if (mVideoDescribe != null)
		{
			mVideoDescribe = UtilFunction.ReplaceStrSpace(mVideoDescribe);
		}

        SetText(mVideoTitle);
        
        // Local videos pass the video URL and true to SetTexData. Online items pass the chosen
        // thumbnail URL with a size suffix and false.
        if (mFeedItem.type == Constant.VIDEOTYPE_SINGLE && mFeedItem.video.video.isLocal > 0)
        {
            SetTexData(mThumbnailUrl, mVideoUrl, true);
        }
        else
        {
            string url;
            string suffix;
            if (mIsVertical)
            {
                url = mVerticalThumb;
                suffix = "s_svertical";
            }
            else
            {
                url = mThumbnailUrl;
                suffix = "s_small";
            }
            SetTexData(url, suffix, false);
        }
    }

    public void HideText()
    {
        mText.gameObject.SetActive(false);
    }

    public void ShowText()
    {
        mText.gameObject.SetActive(true);
    }

    public void SetText(string text)
    {
        mText.text = text;
    }

    /// <summary>
    /// Maps the selector to the reply handler's name and passes it to DataLoader together with this
    /// GameObject's name, so the reply is routed back by name. TabImagePageController gives each
    /// tile a distinct name, "TabImageItem" plus two digits.
    /// </summary>
    public void GetVideoList(string videosetId, int callBackIndex)
    {
        Debuger.Assert(callBackIndex == mInfoBtnCallback || callBackIndex == mVideoBtnCallback);
        string callBackFunc = string.Empty;
        if (callBackIndex == mInfoBtnCallback)
        {
            callBackFunc = "OnGetVideoList1";
        }
        else if (callBackIndex == mVideoBtnCallback)
        {
            callBackFunc = "OnGetVideoList2";
        }
        DataLoader.Instance.GetVideoList(videosetId, gameObject.name, callBackFunc);
    }

    /// <summary>
    /// Reply for the info path. On result_code "0" with a list, the list is stored here and on the
    /// feed item, then the info page opens; a null list only logs, and a failing code shows an
    /// on-screen message.
    /// </summary>
    public void OnGetVideoList1(string res)
    {
        Debuger.Log("Unity OnGetVideoList1:" + res);
        JVideoSetResponse videoSetResponse = JsonUtility.FromJson<JVideoSetResponse>(res);
        if (videoSetResponse.result_code == "0")
        {
            if (videoSetResponse.data.videoSet.videoList != null)
            {
                JVideoItem[] videoList = videoSetResponse.data.videoSet.videoList;
                int length = videoList.Length;
                Debuger.Log("Unity OnGetVideoList1: videoList.length = " + length);
                mVideoList = videoList;
                mFeedItem.videoSet.videoList = mVideoList;
                OnInfoBtn();
            }
            else
            {
                Debuger.Log("UnityEditor OnGetVideoList videoList is null");
            }
        } 
        else
        {
            Debuger.Log("Unity OnGetVideoList error!");
            if (MainUIController.Instance != null)
            {
                MainUIController.Instance.ShowMsg("获取视频列表失败");
            }
        }
    }

    /// <summary>
    /// Works like OnGetVideoList1 but resumes play. Because mVideoList is now set, OnPlayBtn takes
    /// the direct play branch instead of fetching again.
    /// </summary>
    public void OnGetVideoList2(string res)
    {
        Debuger.Log("Unity OnGetVideoList2:" + res);
        JVideoSetResponse videoSetResponse = JsonUtility.FromJson<JVideoSetResponse>(res);
        if (videoSetResponse.result_code == "0")
        {
            if (videoSetResponse.data.videoSet.videoList != null)
            {
                JVideoItem[] videoList = videoSetResponse.data.videoSet.videoList;
                int length = videoList.Length;
                Debuger.Log("Unity OnGetVideoList2: videoList.length = " + length);
                mVideoList = videoList;
                mFeedItem.videoSet.videoList = mVideoList;
                OnPlayBtn();
            }
            else
            {
                Debuger.Log("UnityEditor OnGetVideoList videoList is null");
            }
        } 
        else
        {
            Debuger.Log("Unity OnGetVideoList error!");
            if (MainUIController.Instance != null)
            {
                MainUIController.Instance.ShowMsg("获取视频列表失败");
            }
        }
    }

    public void OnInfoBtn()
    {
        Debuger.Log("Unity TabImageController OnInfoBtn");
        // Opens the info page with the current item and a flag saying whether it came from the
        // home page.
        InfoData info = new InfoData(mFeedItem, mIsMainPageItem);
        Singleton<InfoPageManager>.Instance.Show(info);
    }

    public void OnPlayBtn()
    {
        Debuger.Log("Unity TabImageController OnPlayBtn");
        if (mFeedItem == null)
        {
            Debuger.LogError("current feeditem is null!");
            return;
        }
        string page = mIsMainPageItem ? "u3d_home_page" : "u3d_category";
        // Branches mirror SetFeedItem. The set branch plays only once an episode list is held;
        // otherwise it fetches one, and OnGetVideoList2 calls back into this method.
        if (mFeedItem.type == Constant.VIDEOTYPE_SINGLE && mFeedItem.video.video.isLocal > 0)
        {
            // 本地视频
            Debuger.Log("Unity TabImageController paly local video");
            VideoPlayerApi.PlayerApi.StartPlayVideo(mFeedItem, new LogData(page, "local video", mVideoId, 0L), -1, 0);
        }
        else if (mFeedItem.type == Constant.VIDEOTYPE_SINGLE || mFeedItem.type == Constant.VIDEOTYPE_LIVE) 
        {
            // 网络播放一个短视频
			VideoPlayerApi.PlayerApi.StartPlayVideo(mFeedItem, new LogData(page, "online index or live video", mVideoId, 0L), -1, 0);
        }
        else if (mFeedItem.type == Constant.VIDEOTYPE_SET || mFeedItem.type == Constant.VIDEOTYPE_SERIES)
        {
            // 播放电视剧
            if (mVideoList != null)
            {
                Debuger.Log("Unity OnInfoBtn call StartPlayVideo: videolist.length = " + mVideoList.Length);
				VideoPlayerApi.PlayerApi.StartPlayVideo(mFeedItem, new LogData(page, "online set-video", mVideoId, 0L), -1, 0);
            }
            else
            {
				Debuger.Log("Unity OnPlayBtn call getVideoList");
				GetVideoList(mVideoId, mVideoBtnCallback);
            }
        }
    }

    public void OnHandleOver()
    {
        isOver = true;
		// Estimates display width: non-ASCII characters count 1 and ASCII characters count 0.5.
		// For "Hello世界", 7 characters with 5 ASCII give 7 - 2.5 = 4.5, which is under the default
		// limit of 5, so no scroll starts.
		float textLength = mVideoTitle.Length;    // 一个汉字的字符串长度为1，一个英文字母的字符串长度为1
		for (int i = 0; i < mVideoTitle.Length; i++) 
		{
			int code = mVideoTitle[i];
			if (code < 128)
			{
				textLength -= 0.5f;
			}
		}
		if (textLength > mMaxTextNum && !isScrolling)
        {
            StartCoroutine(ScrollText());
        }
    }

    public void OnHandleOut()
    {
        isOver = false;
    }

    public void OnHandleBtnOver()
    {
        isBtnOver = true;
    }

    public void OnHandleBtnOut()
    {
        isBtnOver = false;
    }

    public IEnumerator ScrollText()
    {
        isScrolling = true;

        int offset = 0;
		string title = mVideoTitle + "　　";
        while (true)
        {       
            int str1Len = title.Length - offset;
            int str2Len = offset;
            string showText = title.Substring(offset, str1Len) + title.Substring(0, str2Len);
            SetText(showText);
            offset = (offset + 1) % title.Length;

            if (!isOver && !isBtnOver)
            {
                SetText(mVideoTitle);
                isScrolling = false;
                break;
            }
            yield return new WaitForSeconds(0.4f);
        }
    }

    /// <summary>
    /// Toggles the info and play button components. The page controller turns them off for empty
    /// slots and hidden containers.
    /// </summary>
    public void SwitchBtnAvailable(bool isAvailable)
    {
        mInfoBtn.enabled = isAvailable;
        mPlayBtn.enabled = isAvailable;
    }

    /// <summary>
    /// Hiding the info button hides its icon and collider and moves the play button to x 0, y -9.6.
    /// Showing it moves play to x 5.1, y -10.
    /// </summary>
    public void SwitchShowInfoBtn(bool isShow)
    {
        mInfoBtn.transform.FindChild("RawImage").gameObject.SetActive(isShow);
        mInfoBtn.transform.GetComponent<BoxCollider>().enabled = isShow;

        Vector3 position = mPlayBtn.transform.GetComponent<RectTransform>().anchoredPosition3D;
        if (isShow)
        {
            position.x = 5.1f;
            position.y = -10f;
        }
        else
        {
            position.x = 0;
            position.y = -9.6f;
        }
        mPlayBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = position;
    }
}
