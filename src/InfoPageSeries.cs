/*
 * Info page for an episodic series, showing numbered episode buttons twenty per page with up and
 * down paging. SetData calls Init at once when the feed item already carries its episode list.
 * Otherwise it requests the list and lets AfterGetVideoList run Init or destroy the page. Init
 * computes the page count, fills the header texts, clones the item template twenty times, shows
 * page one and wires the paging buttons. Each clone reports a zero-based episode index to
 * PlayVideoByIndex, which starts playback there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyJsonClasses;
using VideoPlayerApi;
using System;
using VRStandardAssets.Utils;

public class InfoPageSeries : InfoPageBase {
	[SerializeField]
	private Text mTiteText;
	[SerializeField]
	private Text mUpdateEpisode;
	[SerializeField]
	private Text mBodyText;
	[SerializeField]
	private Transform mItemRoot;
	[SerializeField]
	private SeriesItem mItem;
	[SerializeField]
	private VRBtnSelect mUpBtn;
	[SerializeField]
	private VRBtnSelect mDownBtn;
	//相关图片路径
	private string mImagePath;

	private int TotalNum;
	private const int PersitItemNum = 20;

	private int TotalPage;
	private int CurPage = 1;


	private List<SeriesItem> ItemList = new List<SeriesItem>();

	public override void SetData (InfoData data)
	{
		base.SetData (data);
		if (InfoData.FeedItemData.videoSet.videoList != null)
		{
			Init();
		}
		else
		{
			GetVideoList(InfoData.FeedItemData.videoSet.videoSet.id);
		}
	}

	void Init()
	{
		TotalNum = InfoData.FeedItemData.videoSet.videoList.Length;
		// Ceiling division: 45 episodes give 45 / 20 = 2.25, so 3 pages; 0 episodes give 0 pages,
		// and UpdateData then returns without showing anything.
		TotalPage = (int)Math.Ceiling(1.0f * TotalNum / PersitItemNum);
		mTiteText.text = InfoData.FeedItemData.videoSet.videoSet.title;
		mBodyText.text = InfoData.FeedItemData.videoSet.videoSet.describe;
		mUpdateEpisode.text = string.Format("更新至{0}集", InfoData.FeedItemData.videoSet.videoSet.count);
		CreateItemList();
		UpdateData();

		mUpBtn.OnSelected += MoveLastPage;
		mDownBtn.OnSelected += MoveNextPage;

		SetTexData(InfoData.FeedItemData.videoSet.videoSet.thumbnailUrl, "s_small");

		StartCoroutine(FixBodyText());
	}

	public override void AfterGetVideoList(bool success)
	{
		Debuger.Log("InfoPageSeries AfterGetVideoList:" + success);
		if (success)
		{
			Init();
		}
		else
		{
			Destroy(gameObject);
		}
	}
		


	/// <summary>
	/// The template is hidden and only cloned; the pool is fixed at PersitItemNum items and reused
	/// on every page, so an ItemList index is a position within the page.
	/// </summary>
	private void CreateItemList()
	{
		mItem.gameObject.SetActive(false);
		for (int i = 0; i < PersitItemNum; ++i)
		{
			GameObject go = Instantiate(mItem.gameObject, mItemRoot);
			go.SetActive(true);
			go.name = "SeriesItem" + i;
			SeriesItem item = go.GetComponent<SeriesItem>();
			ItemList.Add(item);
			item.itemClickCallBack =PlayVideoByIndex;
		}

	}

	private void UpdateData()
	{
		if (CurPage < 1 || CurPage > TotalPage)
		{
			return;
		}

		// Episode i goes to slot i - startitemindex; page 3 covers episodes 40..59 in slots 0..19,
		// labelled 41..60.
		int startitemindex = (CurPage - 1) * PersitItemNum;
		for (int i = (CurPage - 1) * PersitItemNum; i < TotalNum && i < CurPage * PersitItemNum; ++i)
		{
			ItemList[i - startitemindex].cachegameobject.SetActive(true);
			ItemList[i - startitemindex].SetData(i + 1);
		}

		// On a partial last page the slots past TotalNum are hidden: with 45 episodes, page 3
		// turns off slots 5..19 (i = 45..59).
		if (CurPage * PersitItemNum > TotalNum)
		{
			for (int i = TotalNum; i < CurPage * PersitItemNum; ++i)
			{
				ItemList[i - startitemindex].cachegameobject.SetActive(false);
			}
		}

		// Down is dimmed and made unclickable on the last page, and up on the first; a single page
		// disables both.
		if (CurPage == TotalPage)
		{
			DisableDownBtn();
		}
		else
		{
			EnableDownBtn();
		}

		if (CurPage == 1)
		{
			DisableUpBtn();
		}
		else
		{
			EnableUpBtn();
		}
	}

	private void MoveNextPage()
	{
		int nextpage = CurPage + 1;
		// A move past either end is ignored and CurPage is left unchanged.
		if (nextpage < 1 || nextpage > TotalPage)
		{
			return;
		}
		CurPage += 1;
		UpdateData();
	}

	private void MoveLastPage()
	{
		int prevPage = CurPage - 1;
		if (prevPage < 1 || prevPage > TotalPage)
		{
			return;
		}

		CurPage -= 1;
		UpdateData();
	}


	/// <summary>
	/// The index arrives already zero-based from SeriesItem and is passed on as the starting
	/// episode.
	/// </summary>
	public void PlayVideoByIndex(int index)
	{
		Debug.LogError("PlayVideoByIndex" + index);
		LogData logdata = new MyJsonClasses.LogData("u3d_info_page", "online set-video",
			InfoData.FeedItemData.videoSet.videoSet.id, 0);
		PlayerApi.StartPlayVideo(InfoData.FeedItemData, logdata, index);
	}


	private void EnableDownBtn()
	{
		mDownBtn.GetComponent<CanvasGroup>().alpha = 1.0f;
		mDownBtn.GetComponent<SphereCollider>().enabled = true;
	}

	private void DisableDownBtn()
	{
		mDownBtn.GetComponent<CanvasGroup>().alpha = 0.2f;
		mDownBtn.GetComponent<SphereCollider>().enabled = false;
	}

	private void EnableUpBtn()
	{
		mUpBtn.GetComponent<CanvasGroup>().alpha = 1.0f;
		mUpBtn.GetComponent<SphereCollider>().enabled = true;
	}

	private void DisableUpBtn()
	{
		mUpBtn.GetComponent<CanvasGroup>().alpha = 0.2f;
		mUpBtn.GetComponent<SphereCollider>().enabled = false;
	}

	private float mBodyTextOriginPosy = 2;
	/// <summary>
	/// Three end-of-frame waits let layout measure the body text before its height is read.
	/// </summary>
	private IEnumerator FixBodyText() {
		RectTransform rtran = mBodyText.GetComponent<RectTransform>();

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Vector3 pos = rtran.anchoredPosition3D;
		ContentSizeFitter filter = mBodyText.GetComponent<ContentSizeFitter>();
		if (rtran.rect.height > 9.2f) {
			if (filter != null) {
				filter.enabled = false;
			}
			rtran.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 9.2f);
		} else {
			if (filter != null) {
				filter.enabled = true;
			}
		}
		float offset = (rtran.rect.height - mBodyTextOriginPosy) * 0.1f;
		rtran.anchoredPosition3D = new Vector3(pos.x, pos.y + offset, pos.z);
	}
}
