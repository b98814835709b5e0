/*
 * Shows voice-search results as pages of six tiles, using three tile containers that rotate like a
 * carousel. Start builds the tiles, writes a heading from the cached query with any alternative
 * queries as links, and loads page 0 into the current container. The paging buttons first load the
 * next or previous page into a neighbouring container. A coroutine then slides and fades both
 * containers and makes the neighbour current, while mAnimationLock blocks a second flip mid-slide.
 * Closing, whether by button, message or link click, restores the main UI, clears the cached
 * search and destroys the page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class SearchResultPage : MonoBehaviour, IMsgHandle
{
    private const int mImageContainerNum = 3;
    private const int mTabImageNum = 6;

    [SerializeField]
    private Transform mUpBtn;
    [SerializeField]
    private Transform mDownBtn;
    [SerializeField]
    private Transform mCloseBtn;
    [SerializeField]
    private LinkTextSpecial mLinkText;
    [SerializeField]
    private GameObject mTabImagePrefab;
    [SerializeField]
    private Transform[] mTabImageContainer;

    private Vector3 mUpPosition;
    private Vector3 mCurPosition;
    private Vector3 mDownPosition;

    private string mPageCategory = string.Empty;
    private int mCurrentPageNum = -1;

    private string mVRFormat;
    private string mPageOffset;

    //page
    private int mCurrentImageContainer = 1;
    /// <summary>
    /// Indexed as [container, slot]. Each container owns its own six tiles, so one page can be
    /// filled while another is on screen.
    /// </summary>
    private TabImageController[,] mTabImageVec;
    private int mCurrentPageIndex = 0;
    private bool mNoMoreData;

    private MyJsonClasses.JFeedItem[] mDataList;

    /// <summary>
    /// The containers form a ring of three. With current 1, previous is 0 and next is 2; with
    /// current 0, previous is (0 - 1 + 3) % 3 = 2.
    /// </summary>
    public int PreImageContainer { get { return (mCurrentImageContainer - 1 + mImageContainerNum) % mImageContainerNum; } }
    public int NextImageContainer { get { return (mCurrentImageContainer + 1) % mImageContainerNum; } }

    private bool mAnimationLock;
    private int mMaxReclaimWords = 3;

    void Awake()
    {
        // The up button pages forward and the down button pages back.
        mUpBtn.GetComponent<VRBtnSelect>().OnSelected += NextPage;
        mDownBtn.GetComponent<VRBtnSelect>().OnSelected += PrePage;

        mCloseBtn.GetComponent<VRBtnSelect>().OnSelected += ClosePage;
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.StartVoiceListen, this);
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.MsgTabClick, this);

    }
    void Start()
    {
        InitTabImage();
        SetPageData();
        Singleton<MsgManager>.Instance.SendMsg(MsgID.MainUIHide, null);
    }

    public void HandleMessage(MsgID id, Bundle bundle)
    {
        switch (id)
        {
            case MsgID.StartVoiceListen:
                ClosePage();
                break;
            case MsgID.MsgTabClick:
                ClosePage();
                break;
        }
    }

    private void InitTabImage()
    {
        mTabImageVec = new TabImageController[mImageContainerNum, mTabImageNum];

        for (int i = 0; i < mImageContainerNum; i++)
        {
            for (int j = 0; j < mTabImageNum; j++)
            {
                GameObject item = Instantiate(mTabImagePrefab, mTabImageContainer[i]);
                item.gameObject.SetActive(true);
                item.name = "VoSTabImageItem" + i.ToString() + j.ToString();
                Transform itemTransform = item.transform;
                itemTransform.localPosition = Vector3.zero;
                itemTransform.localScale = 0.13f * Vector3.one;
                mTabImageVec[i, j] = item.GetComponent<TabImageController>();
            }
        }

        // The three screen positions are captured once from the initial layout. Containers are
        // later moved between these positions.
        mUpPosition = mTabImageContainer[PreImageContainer].position;
        mCurPosition = mTabImageContainer[mCurrentImageContainer].position;
        mDownPosition = mTabImageContainer[NextImageContainer].position;

        ShowContainer(mCurrentImageContainer);
        HideContainer(PreImageContainer);
        HideContainer(NextImageContainer);
    }

    public void SetPageData()
    {
        Debuger.Log("AddTabPageData");
        if (Singleton<CacheVoiceSearchData>.Instance.FeedList == null || Singleton<CacheVoiceSearchData>.Instance.FeedList.videoList == null)
        {
            Debuger.LogError("SetPageData data is null!");
            return;
        }
        string content = Singleton<CacheVoiceSearchData>.Instance.currentResult;
        Debuger.LogError("the content is:" + content);
        content = NormalizeElement(content);
        Debuger.LogError("NormalizeElement content is:" + content);
        string[] words = null;
        // After normalisation every comma is a full-width semicolon. The first part is the
        // recognised query and any further parts become alternative links.
        if(content.Contains("；"))
            words = content.Split('；');
        if (words != null && words.Length >1)
        {
            string heading = string.Format("搜索：{0}　　　或者您要搜索的是　", words[0]);
            mLinkText.gameObject.SetActive(true);
            string links = string.Empty;
            // Takes at most mMaxReclaimWords alternatives, joined by the full-width comma that
            // LinkTextSpecial splits on. For example, six parts give words 1, 2 and 3, with commas
            // after the first two only.
            for (int i = 1; i < words.Length && i <= mMaxReclaimWords; i++)
            {
                links += words[i];
                if (i != words.Length - 1 && i < mMaxReclaimWords)
                    links += '，';
            }
            mLinkText.SetData(heading, links, 68, 5.3f, 34,2);
            mLinkText.clickLinkTextCallBack += OnClickLinkText;
        } 
        else
            mLinkText.SetData(content, null, 0, 0, 0, 0);
        mDataList = Singleton<CacheVoiceSearchData>.Instance.FeedList.videoList;
        LoadPageData(mCurrentImageContainer);
    }

    /// <summary>
    /// Strips every occurrence of the search keyword when the text begins with it, removes ASCII
    /// spaces, and turns both comma forms into full-width semicolons. Trailing semicolons are then
    /// trimmed, so "A,B，" becomes "A；B".
    /// </summary>
    private string NormalizeElement(string content)
    {
        string c = content;
        if (c.StartsWith("搜索"))
        {
            c = c.Replace("搜索", string.Empty);
        }
        c = c.Replace(" ", string.Empty);
        c = c.Replace(",", "；");
        c = c.Replace("，", "；");
        c = c.TrimEnd('；');
        return c;
    }

    /// <summary>
    /// Returns true for a null array or when any element is null or empty.
    /// </summary>
    private bool IsStringListHasNull(string[] param)
    {
        if (param != null)
        {
            for (int i = 0; i < param.Length; i++)
            {
                Debuger.LogError("IsStringListHasNull:" + param[i]);
                if (string.IsNullOrEmpty(param[i]))
                    return true;
            }
            return false;
        }
        return true;
    }

    private void OnClickLinkText(string text)
    {
        //reset data
        Singleton<CacheVoiceSearchData>.Instance.currentResult = text;
        // The new query is stored and requested before ClosePage clears the cached search data and
        // destroys this page.
        DataLoader.Instance.GetSearchJsonData(text);
        ClosePage();
        Debuger.LogError("**OnClickLinkText**" + text);
    }
    ///<summary>
    ///加载一页的数据
    ///</summary>
    private void LoadPageData(int containerIndex)
    {
        // Sets button states for the page index already chosen. Back is off on page 0, and forward
        // is off once this page reaches the end of the data.
        if (mCurrentPageIndex == 0)
        {
            DisablePreBtn();
        }
        else
        {
            EnablePreBtn();
        }

        // Example with 14 items: pages 0 and 1 keep forward on, since 6 and 12 are below 14. Page
        // 2 gives 18 >= 14 and turns it off.
        if ((mCurrentPageIndex + 1) * mTabImageNum >= mDataList.Length)
        {
            DisableNextBtn();
        }
        else
        {
            EnableNextBtn();
        }

        int itemOffset = mCurrentPageIndex * mTabImageNum;
        int leftNum = mDataList.Length - itemOffset;
        // On a short last page, the leftover slots become transparent and unclickable. With 14
        // items, page 2 fills slots 0 and 1 and hides slots 2 to 5.
        if (leftNum < mTabImageNum)
        {
            for (int i = 0; i < leftNum; i++)
            {
                mTabImageVec[containerIndex, i].SetFeedItem(mDataList[itemOffset + i]);
                mTabImageVec[containerIndex, i].gameObject.GetComponent<CanvasGroup>().alpha = 1;
                mTabImageVec[containerIndex, i].SwitchBtnAvailable(true);
            }
            for (int i = leftNum; i < mTabImageNum; i++)
            {
                mTabImageVec[containerIndex, i].gameObject.GetComponent<CanvasGroup>().alpha = 0;
                mTabImageVec[containerIndex, i].SwitchBtnAvailable(false);
            }
        }
        else
        {
            for (int i = 0; i < mTabImageNum; i++)
            {
                mTabImageVec[containerIndex, i].SetFeedItem(mDataList[itemOffset + i]);
                mTabImageVec[containerIndex, i].gameObject.GetComponent<CanvasGroup>().alpha = 1;
                mTabImageVec[containerIndex, i].SwitchBtnAvailable(true);
            }
        }

    }

    //add new data
    private void AddPageData()
    {
        // Forward stays on at the end of the data unless mNoMoreData is set. Only slots that are
        // still transparent receive items from the current page offset.
        if ((mCurrentPageIndex + 1) * mTabImageNum >= mDataList.Length && mNoMoreData)
        {
            DisableNextBtn();
        }
        else
        {
            EnableNextBtn();
        }

        int itemOffset = mCurrentPageIndex * mTabImageNum;
        Debuger.Log("AddPageData: mCurrentPageIndex " + mCurrentPageIndex + " ;mVideoItemList.Count " + mDataList.Length + " ;CurrentImageContainer " + mCurrentImageContainer);
        for (int i = 0; i < mTabImageNum; i++)
        {
            if (mTabImageVec[mCurrentImageContainer, i].gameObject.GetComponent<CanvasGroup>().alpha == 0)
            {
                mTabImageVec[mCurrentImageContainer, i].SetFeedItem(mDataList[itemOffset + i]);
                mTabImageVec[mCurrentImageContainer, i].gameObject.GetComponent<CanvasGroup>().alpha = 1;
            }

        }
    }

    private bool LoadPrePageData()
    {
        Debuger.Log("load pre page");
        // On page 0 nothing changes and false is returned, so PrePage starts no slide.
        if (mCurrentPageIndex > 0)
        {
            mCurrentPageIndex--;
            LoadPageData(PreImageContainer);
            return true;
        }
        else
        {
            Debuger.Log("no pre page data");
            return false;
        }
    }

    /// <summary>
    /// No upper bound is checked here. LoadPageData disables the forward button's collider on the
    /// last page.
    /// </summary>
    private void LoadNextPageData()
    {
        mCurrentPageIndex++;
        LoadPageData(NextImageContainer);
    }

    /// <summary>
    /// A disabled collider stops raycasts from hitting the button, and alpha 0.2 greys it out.
    /// </summary>
    private void EnablePreBtn()
    {
        mDownBtn.GetComponent<CanvasGroup>().alpha = 1;
        mDownBtn.GetComponent<BoxCollider>().enabled = true;
    }
    private void DisablePreBtn()
    {
        mDownBtn.GetComponent<CanvasGroup>().alpha = 0.2f;
        mDownBtn.GetComponent<BoxCollider>().enabled = false;
    }

    private void EnableNextBtn()
    {
        mUpBtn.GetComponent<CanvasGroup>().alpha = 1;
        mUpBtn.GetComponent<BoxCollider>().enabled = true;
    }

    private void DisableNextBtn()
    {
        mUpBtn.GetComponent<CanvasGroup>().alpha = 0.2f;
        mUpBtn.GetComponent<BoxCollider>().enabled = false;
    }

    private void ShowContainer(int index)
    {
        Debuger.Assert(index >= 0 && index < mTabImageContainer.Length);
        mTabImageContainer[index].GetComponent<CanvasGroup>().alpha = 1;
        for (int j = 0; j < mTabImageVec.GetLongLength(1); j++)
        {
            // Showing a container only turns on tile animators. LoadPageData enables tile buttons
            // slot by slot.
            mTabImageVec[index, j].GetComponent<Animator>().enabled = true;
        }
    }

    private void HideContainer(int index)
    {
        mTabImageContainer[index].GetComponent<CanvasGroup>().alpha = 0;
        for (int j = 0; j < mTabImageVec.GetLongLength(1); j++)
        {
            mTabImageVec[index, j].GetComponent<Animator>().enabled = false;
            // Hidden tiles also lose their buttons, so an invisible container cannot be clicked.
            mTabImageVec[index, j].SwitchBtnAvailable(false);
        }
    }

    private void NextPage()
    {
        if (mAnimationLock)
            return;

        // Data goes into the next container before the slide, so it fades in already filled.
        LoadNextPageData();
        StartCoroutine(NextPageCoroutine());
    }

    private void PrePage()
    {
        if (mAnimationLock)
            return;
        if (LoadPrePageData())
        {
            StartCoroutine(PrePageCoroutine());
        }
    }

    IEnumerator NextPageCoroutine()
    {
        mAnimationLock = true;
        // The unused previous container is parked at the lower position, ready to come in on the
        // following forward flip.
        mTabImageContainer[PreImageContainer].position = mDownPosition;
        ShowContainer(NextImageContainer);
        int n = 10;
        float step = 1.0f / n;
        // Runs ten steps of at least 0.02 s each. At step i both containers sit at fraction i/10
        // of their paths, so the outgoing one ends at the top fully transparent and the incoming
        // one ends at the centre fully opaque.
        for (int i = 1; i <= n; i++)
        {
            mTabImageContainer[mCurrentImageContainer].position = Vector3.Lerp(mCurPosition, mUpPosition, i * step);
            mTabImageContainer[mCurrentImageContainer].GetComponent<CanvasGroup>().alpha = 1 - i * step;
            mTabImageContainer[NextImageContainer].position = Vector3.Lerp(mDownPosition, mCurPosition, i * step);
            mTabImageContainer[NextImageContainer].GetComponent<CanvasGroup>().alpha = i * step;
            yield return new WaitForSeconds(0.02f);
        }
        HideContainer(mCurrentImageContainer);
        // The index changes only after the slide, so PreImageContainer and NextImageContainer
        // refer to the same containers throughout the loop.
        mCurrentImageContainer = NextImageContainer;
        mAnimationLock = false;
    }

    IEnumerator PrePageCoroutine()
    {
        mAnimationLock = true;
        // Mirrors the forward flip: the unused next container is parked above, and the current one
        // slides down.
        mTabImageContainer[NextImageContainer].position = mUpPosition;
        ShowContainer(PreImageContainer);
        int n = 10;
        float step = 1.0f / n;
        for (int i = 1; i <= n; i++)
        {
            mTabImageContainer[mCurrentImageContainer].position = Vector3.Lerp(mCurPosition, mDownPosition, i * step);
            mTabImageContainer[mCurrentImageContainer].GetComponent<CanvasGroup>().alpha = 1 - i * step;
            mTabImageContainer[PreImageContainer].position = Vector3.Lerp(mUpPosition, mCurPosition, i * step);
            mTabImageContainer[PreImageContainer].GetComponent<CanvasGroup>().alpha = i * step;
            yield return new WaitForSeconds(0.02f);
        }
        HideContainer(mCurrentImageContainer);
        mCurrentImageContainer = PreImageContainer;
        mAnimationLock = false;
    }

    private void ClosePage()
    {
        // Shows the main UI again, which Start had hidden.
        Singleton<MsgManager>.Instance.SendMsg(MsgID.MainUIShow, null);
        Singleton<CacheVoiceSearchData>.Instance.ClearSearchData();
        Destroy(gameObject);
    }
}
