/*
 * Pages a feed of items six at a time through three tile containers used as a ring of previous,
 * current and next slots. Callers run InitTabImage, then ClearPage (or updateTabPageData from a
 * cache), before AddTabPageData appends deduplicated JSON items. The first batch fills the current
 * container and later batches fill empty tiles. NextPage and PrePage load the target container,
 * then slide and fade it into the centre while the current one leaves. NextPage also requests more
 * data from DataLoader when fewer than two pages remain ahead.
 */
using System;
using UnityEngine;
using System.Collections;

using MyJsonClasses;


public class TabImagePageController : MonoBehaviour
{
	[SerializeField] private Transform mUpBtn;
	[SerializeField] private Transform mDownBtn;
	[SerializeField] private GameObject mTabImagePrefab;
    [SerializeField] private Transform[] mTabImageContainer;
	/// <summary>
	/// Three containers of six tiles each; page N shows items 6N to 6N+5.
	/// </summary>
	private const int mImageContainerNum = 3;
	private const int mTabImageNum = 6;


	/// <summary>
	/// mCurrentImageContainer is the centred container. mLoadingImageContainer is the one most
	/// recently filled, which AddPageData tops up.
	/// </summary>
	private int mCurrentImageContainer = 1;
	private int mLoadingImageContainer = 1;
	/// <summary>
	/// Ring neighbours: with current 1, previous is 0 and next is 2; with current 0, previous wraps
	/// to 2.
	/// </summary>
	public int PreImageContainer
	{
		get
		{
			return (mCurrentImageContainer - 1 + mImageContainerNum) % mImageContainerNum;
		}
	}
	public int NextImageContainer
	{
		get
		{
			return (mCurrentImageContainer + 1) % mImageContainerNum;
		}
	}
	/// <summary>
	/// Slot positions captured from the containers' starting layout; the slide animations move
	/// containers between them.
	/// </summary>
	private Vector3 mUpPosition;
	private Vector3 mCurPosition;
	private Vector3 mDownPosition;

    public string PageCategory { get; set;}
    public string PageOffset { get; set; }
	private string mVRFormat;
	private TabImageController[,] mTabImageVec;

    /// <summary>
    /// Zero-based page shown in the current container.
    /// </summary>
    private int currentPageIndex;

    public void InitTabImage()
    {
        mTabImageVec = new TabImageController[mImageContainerNum, mTabImageNum];

        for (int i = 0; i < mImageContainerNum; i++)
        {
            for (int j = 0; j < mTabImageNum; j++)
            {
                // Builds 18 tiles named "TabImageItem" plus the container and slot digits, for
                // example "TabImageItem12". DataLoader replies reach each tile through these
                // names.
                GameObject tabImage = Instantiate(mTabImagePrefab, mTabImageContainer[i]);
                tabImage.gameObject.SetActive(true);
                tabImage.name = "TabImageItem" + i.ToString() + j.ToString();
                Transform tabImageTrans = tabImage.transform;
                tabImageTrans.localPosition = Vector3.zero;
                tabImageTrans.localScale = 0.3f * Vector3.one;
                mTabImageVec[i, j] = tabImage.GetComponent<TabImageController>();
            }
        }

	    // Positions are read here, before any animation has moved the containers.
	    mUpPosition = mTabImageContainer[PreImageContainer].position;
	    mCurPosition = mTabImageContainer[mCurrentImageContainer].position;
	    mDownPosition = mTabImageContainer[NextImageContainer].position;

		ShowContainer(mCurrentImageContainer);
        HideContainer(PreImageContainer);
        HideContainer(NextImageContainer);
	}

	/// <summary>
	/// currentPageNum is only reset, cached and restored. mNeedLoad means the next batch must draw
	/// the current container rather than top it up, and mNoMoreData stops further fetches.
	/// </summary>
	private int currentPageNum = -1;
	private bool mNoMoreData = false;
    private bool mNeedLoad = true;
    /// <summary>
    /// Flat list of JFeedItem objects in arrival order. The hash set holds their filterId values so
    /// that duplicates are dropped across batches.
    /// </summary>
    private ArrayList mVideoItemList;
	private System.Collections.Generic.HashSet<string> mFilterIDHashSet;

	/// <summary>
	/// Resets paging and creates the list and set if they are absent; AddTabPageData relies on both
	/// existing.
	/// </summary>
	public void ClearPage()
	{
		Debuger.Log("clear page");
		if (mVideoItemList != null)
		{
			mVideoItemList.Clear();
		}
		else 
		{
			mVideoItemList = new ArrayList();
		}
		if (mFilterIDHashSet != null) 
		{
			mFilterIDHashSet.Clear();
		}
		else 
		{
			mFilterIDHashSet = new System.Collections.Generic.HashSet<string>();
		}

		currentPageNum = -1;
		currentPageIndex = 0;
		mNeedLoad = true;
		mNoMoreData = false;
	}

	public void AddTabPageData(string jsonData, bool isLoadOnce = false)
	{
		Debuger.Log ("AddTabPageData");
		JTabPage tabPage = JsonUtility.FromJson<JTabPage>(jsonData);
        if (tabPage != null && tabPage.result_code == "0"  && tabPage.data != null && tabPage.data.feedStream != null)
        {
			PageOffset = tabPage.data.offset;
			int feedStreamCount = tabPage.data.feedStream.Length;
			// A batch shorter than perpage, or one whose items were all seen before, marks the end
			// of data. For example, perpage 18 with 12 items returned sets mNoMoreData.
			if (!isLoadOnce)
			{
				if (feedStreamCount < tabPage.data.perpage)
				{
					mNoMoreData = true;
				}
				int itemCount = 0;
		        for (int i = 0; i < feedStreamCount; i++)
				{	
					string itemId = tabPage.data.feedStream[i].filterId;
					if (!mFilterIDHashSet.Contains(itemId))
					{
						mFilterIDHashSet.Add(itemId);
						mVideoItemList.Add(tabPage.data.feedStream[i]);
						itemCount ++;
					}
		        }
				if (itemCount == 0)
				{
					mNoMoreData = true;
				}

				// The first batch after a reset draws the current page. Later batches only fill
				// tiles left blank at the end of the page last drawn.
				if (mNeedLoad)
				{
					mNeedLoad = false;
					Debuger.Log ("AddTabPageData: CurrentImageContainer" + mCurrentImageContainer);
					LoadPageData(mCurrentImageContainer);
				}
				else 
				{
					AddPageData();
				}
			}
			else
			{
				// Load-once mode takes the whole batch without deduplication, ends paging and
				// redraws the current page.
				mNoMoreData = true;
				for (int i = 0; i < feedStreamCount; i++)
				{	
					mVideoItemList.Add(tabPage.data.feedStream[i]);
				}
				LoadPageData(mCurrentImageContainer);
			}
        }
        else
        {
			Debuger.LogError(tabPage == null ? "tabpage data is null!" : tabPage.error_msg);
			if (MainUIController.Instance != null)
			{
				MainUIController.Instance.ShowMsg("数据加载失败");
			}
        }

    }

	/// <summary>
	/// Restores state from a cache snapshot and redraws the current container from it. The list and
	/// set objects are taken over, not copied.
	/// </summary>
	public void updateTabPageData(InstanceCache.HomeTabPageData tabPageCache)
	{
		this.PageCategory = tabPageCache.PageCategory;
		this.mVRFormat = tabPageCache.VRFormat;
		this.PageOffset = tabPageCache.PageOffset;
		this.currentPageNum = tabPageCache.CurrentPageNum;
		this.currentPageIndex = tabPageCache.CurrentPageIndex;
		this.mNeedLoad = tabPageCache.NeedLoad;
		this.mNoMoreData = tabPageCache.NoMoreData;
		this.mVideoItemList = tabPageCache.VideoItemList;
		this.mFilterIDHashSet = tabPageCache.FilterIDHashSet;
		this.LoadPageData(mCurrentImageContainer);
	}

	/// <summary>
	/// The snapshot shares the live list and hash set, so items added later also appear in it.
	/// </summary>
	public InstanceCache.HomeTabPageData buildCache()
	{
		return new InstanceCache.HomeTabPageData {
			PageCategory = this.PageCategory,
			VRFormat = this.mVRFormat,
			PageOffset = this.PageOffset,
			CurrentPageNum = this.currentPageNum,
			CurrentPageIndex = this.currentPageIndex,
			NeedLoad = this.mNeedLoad,
			NoMoreData = this.mNoMoreData,
			VideoItemList = this.mVideoItemList,
			FilterIDHashSet = this.mFilterIDHashSet
		};
	}

    public void LoadPageData()
    {
        LoadPageData(mCurrentImageContainer);
    }

	void LoadPageData(int containerIndex)
	{
		mLoadingImageContainer = containerIndex;
        StartCoroutine(LoadPageDataCoroutine(containerIndex));
	}

    /// <summary>
    /// Draws the page at currentPageIndex into the given container, one tile per frame.
    /// </summary>
    IEnumerator LoadPageDataCoroutine(int containerIndex)
    {
        Debuger.Log("LoadPageData totalCount:" + mVideoItemList.Count+"; page:"+currentPageIndex+" ; viewIndex"+ containerIndex);
        // Previous is greyed on page 0. Next is greyed once no items follow this page: with 14
        // items, page 1 shows items 6–11 and (1+1)*6 = 12 < 14 keeps next on, while page 2 gives
        // 18 ≥ 14 and turns it off.
        if (currentPageIndex == 0)
        {
            DisablePreBtn();
        }
        else
        {
            EnablePreBtn();
        }
        if ((currentPageIndex + 1) * mTabImageNum >= mVideoItemList.Count)
        {
            DisableNextBtn();
        }
        else
        {
            EnableNextBtn();
        }

        int itemOffset = currentPageIndex * mTabImageNum;
        int itemCount = mVideoItemList.Count - itemOffset;
        // Partial page: with 14 items on page 2, offset 12 fills 2 tiles and makes tiles 2–5
        // transparent and inert. The count is reread after each frame because AddTabPageData may
        // append items meanwhile, and the blanking loop starts from that new count.
        if (itemCount < mTabImageNum)
        {
            for (int i = 0; i < Math.Min(itemCount, mTabImageNum); i++)
            {
                mTabImageVec[containerIndex, i].SetFeedItem((JFeedItem)mVideoItemList[itemOffset + i]);
                mTabImageVec[containerIndex, i].gameObject.GetComponent<CanvasGroup>().alpha = 1f;
                mTabImageVec[containerIndex, i].SwitchBtnAvailable(true);
                yield return new WaitForEndOfFrame();
                itemCount = mVideoItemList.Count - itemOffset;
            }

            for (int i = itemCount; i < mTabImageNum; i++)
            {
                mTabImageVec[containerIndex, i].gameObject.GetComponent<CanvasGroup>().alpha = 0f;
                mTabImageVec[containerIndex, i].SwitchBtnAvailable(false);
            }
        }
        else
        {
            for (int i = 0; i < mTabImageNum; i++)
            {
                mTabImageVec[containerIndex, i].SetFeedItem((JFeedItem)mVideoItemList[itemOffset + i]);
                mTabImageVec[containerIndex, i].gameObject.GetComponent<CanvasGroup>().alpha = 1f;
                mTabImageVec[containerIndex, i].SwitchBtnAvailable(true);
                yield return new WaitForEndOfFrame();
            }
        }
    }

	/// <summary>
	/// Tops up the last loaded container after a new batch. Only tiles with alpha 0 that fall
	/// within the list are filled, so visible tiles are not redrawn. Next stays enabled while more
	/// data may still come, even if no item follows this page yet.
	/// </summary>
	void AddPageData()
	{
		if ((currentPageIndex + 1) * mTabImageNum >= mVideoItemList.Count && mNoMoreData)
        {
            DisableNextBtn();
        }
        else
        {
            EnableNextBtn();
        }
        
		int itemOffset = currentPageIndex * mTabImageNum;
		Debuger.Log ("AddPageData: mCurrentPageIndex "+currentPageIndex+" ;mVideoItemList.Count "+mVideoItemList.Count+" ;CurrentImageContainer "+mCurrentImageContainer);
        for (int i = 0; i < mTabImageNum; i++)
        {
			if (itemOffset + i < mVideoItemList.Count
				&& mTabImageVec[mLoadingImageContainer, i].gameObject.GetComponent<CanvasGroup>().alpha == 0f)
			{
				mTabImageVec[mLoadingImageContainer, i].SetFeedItem((JFeedItem)mVideoItemList[itemOffset + i]);
				mTabImageVec[mLoadingImageContainer, i].gameObject.GetComponent<CanvasGroup>().alpha = 1f;
				mTabImageVec[mLoadingImageContainer, i].SwitchBtnAvailable(true);
			}
        }
	}

	/// <summary>
	/// Steps back a page and draws it into the previous container. Returns false on page 0, so
	/// PrePage skips the animation.
	/// </summary>
	public bool LoadPrePageData()
	{
		Debuger.Log ("load pre page");
		if (currentPageIndex > 0)
		{
			currentPageIndex--;

			//载入PreImageContainer中的内容
			LoadPageData(PreImageContainer);
			return true;
		}
		Debuger.Log ("no pre page data");
		return false;
	}

	/// <summary>
	/// Draws the next page into the next container, then asks DataLoader for more from PageOffset
	/// when fewer than two full pages lie beyond the new page. With 18 items, moving to page 2
	/// gives (2+2)*6 = 24 &gt; 18 and triggers a fetch; moving to page 1 gives 18 &gt; 18, which
	/// does not.
	/// </summary>
	public void LoadNextPageData()
	{
        Debuger.Log("load next page count:" + mVideoItemList.Count);

        currentPageIndex++;

        LoadPageData(NextImageContainer);
        Debuger.Log ("LoadNextPageData: mCurrentPageIndex "+currentPageIndex+" ;mVideoItemList.Count "+mVideoItemList.Count+" ;mNoMoreData "+mNoMoreData);
        if ((this.currentPageIndex + 2)*mTabImageNum > mVideoItemList.Count && !mNoMoreData)
		{
			DataLoader.Instance.GetTabPageJsonData(this.PageCategory, this.PageOffset);
		}
	}

	/// <summary>
	/// The previous-page control is mDownBtn and the next-page control is mUpBtn. Disabling dims a
	/// control to 0.2 alpha and turns off its collider so it cannot be selected.
	/// </summary>
	void EnablePreBtn()
	{
		mDownBtn.GetComponent<CanvasGroup>().alpha = 1f;
		mDownBtn.GetComponent<SphereCollider>().enabled = true;
	}
	void DisablePreBtn()
	{
		mDownBtn.GetComponent<CanvasGroup>().alpha = 0.2f;
		mDownBtn.GetComponent<SphereCollider>().enabled = false;
	}

	void EnableNextBtn()
	{
		mUpBtn.GetComponent<CanvasGroup>().alpha = 1f;
		mUpBtn.GetComponent<SphereCollider>().enabled = true;
	}
	void DisableNextBtn()
	{
		mUpBtn.GetComponent<CanvasGroup>().alpha = 0.2f;
		mUpBtn.GetComponent<SphereCollider>().enabled = false;
	}

	/// <summary>
	/// Showing enables the tile animators. Hiding disables them and the tile buttons so that hidden
	/// tiles ignore input.
	/// </summary>
	void ShowContainer(int index)
	{
		Debuger.Assert(index >= 0 && index < mTabImageContainer.Length);
		mTabImageContainer[index].GetComponent<CanvasGroup>().alpha = 1f;
		for (int i = 0; i < mTabImageVec.GetLongLength(1); i++)
		{
			mTabImageVec[index, i].GetComponent<Animator>().enabled = true;
		}
	}
	void HideContainer(int index)
	{
		mTabImageContainer[index].GetComponent<CanvasGroup>().alpha = 0f;
		for (int i = 0; i < mTabImageVec.GetLongLength(1); i++)
		{
			mTabImageVec[index, i].GetComponent<Animator>().enabled = false;
            mTabImageVec[index, i].SwitchBtnAvailable(false);
		}
	}

	/// <summary>
	/// Resets every tile in all three containers to the default image and empty text; paging state
	/// is untouched.
	/// </summary>
	public void ClearContainer()
	{
		for (int i = 0; i < mImageContainerNum; i++)
		{
			for (int j = 0; j < mTabImageNum; j++)
			{
				mTabImageVec[i, j].SetDefaultImg();
				mTabImageVec[i, j].SetText(string.Empty);
			}
		}
	}

	/// <summary>
	/// Held by the slide coroutines so that a second page turn during an animation is ignored.
	/// </summary>
	bool _animaLock = false;
	public void NextPage()
	{
		if (_animaLock)
		{
			return;
		}
		// Data is loaded before the animation starts, so the coroutine slides in the container
		// that LoadNextPageData has just filled.
		LoadNextPageData();
		StartCoroutine(NextPageCoroutine());
	}

	public void PrePage()
	{
		if (_animaLock)
		{
			return;
		}
		if (LoadPrePageData())
		{
			StartCoroutine(PrePageCoroutine());
		}
	}

	/// <summary>
	/// First parks the old previous container in the bottom slot, since it becomes the new next.
	/// Over 10 steps of 0.02 s, the current container rises and fades out while next rises from
	/// below and fades in. Then the current index advances, for example from 1 to 2, and the old
	/// current becomes the previous at the top slot.
	/// </summary>
	IEnumerator NextPageCoroutine()
	{
		_animaLock = true;

        mTabImageContainer[PreImageContainer].position = mDownPosition;

		ShowContainer(NextImageContainer);
		const int T = 10;
		const float STEP = 1f / T;
		for (int i = 1; i <= T; i++)
		{
			float offset = i * STEP;
			mTabImageContainer[mCurrentImageContainer].position = Vector3.Lerp(mCurPosition, mUpPosition, offset);
			mTabImageContainer[mCurrentImageContainer].GetComponent<CanvasGroup>().alpha = 1f - offset;
			mTabImageContainer[NextImageContainer].position = Vector3.Lerp(mDownPosition, mCurPosition, offset);
			mTabImageContainer[NextImageContainer].GetComponent<CanvasGroup>().alpha = offset;
			yield return new WaitForSeconds(0.02f);
		}
		HideContainer(mCurrentImageContainer);
		mCurrentImageContainer = NextImageContainer;

		_animaLock = false;
	}

	/// <summary>
	/// Mirrors NextPageCoroutine: the old next container is parked at the top, the current one
	/// sinks and fades, and previous comes down into the centre.
	/// </summary>
	IEnumerator PrePageCoroutine()
	{
		_animaLock = true;

        mTabImageContainer[NextImageContainer].position = mUpPosition;

		ShowContainer(PreImageContainer);
		const int T = 10;
		const float STEP = 1f / T;
		for (int i = 1; i <= T; i++)
		{
			float offset = i * STEP;
			mTabImageContainer[mCurrentImageContainer].position = Vector3.Lerp(mCurPosition, mDownPosition, offset);
			mTabImageContainer[mCurrentImageContainer].GetComponent<CanvasGroup>().alpha = 1f - offset;
			mTabImageContainer[PreImageContainer].position = Vector3.Lerp(mUpPosition, mCurPosition, offset);
			mTabImageContainer[PreImageContainer].GetComponent<CanvasGroup>().alpha = offset;
			yield return new WaitForSeconds(0.02f);
		}
		HideContainer(mCurrentImageContainer);
		mCurrentImageContainer = PreImageContainer;

		_animaLock = false;
	}
}
