/*
 * Info page for a video set, listing its videos four per page as cards with title, description and
 * thumbnail. It follows the same load path as the series page: it uses the feed item's video list
 * if present, or else fetches it and lets AfterGetVideoList run Init or destroy the page. Init
 * sizes the pages, builds a pool of four cards from the template and shows page one. The up and
 * down buttons step CurPage and refill the cards, and a card's play button passes its index to
 * PlayVideoByIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyJsonClasses;
using VideoPlayerApi;
using System;
using VRStandardAssets.Utils;

public class InfoPageSet : InfoPageBase
{
	[SerializeField]
	private Text mTiteText;
	[SerializeField]
	private Transform mItemRoot;
	[SerializeField]
	private SetItem mItem;
	[SerializeField]
	private VRBtnSelect mUpBtn;
	[SerializeField]
	private VRBtnSelect mDownBtn;

	private int TotalNum;
	private const int PersitItemNum = 4;

	private int TotalPage;
	private int CurPage = 1;

	private List<SetItem> ItemList = new List<SetItem>();

	public override void SetData(InfoData data)
	{
		base.SetData(data);
		if(InfoData.FeedItemData.videoSet.videoList == null)
		{
			GetVideoList(InfoData.FeedItemData.videoSet.videoSet.id);
		}
		else
		{
			Init();
		}

	}

	public override void AfterGetVideoList(bool success)
	{
		Debuger.Log("InfoPageSet AfterGetVideoList:" + success);
		if (success)
		{
			Init();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void Init()
	{
		mTiteText.text = InfoData.FeedItemData.videoSet.videoSet.title;
		TotalNum = InfoData.FeedItemData.videoSet.videoList.Length;
		// For example, 10 videos give ceiling(10 / 4) = 3 pages, and the last page holds two
		// cards.
		TotalPage = (int)Math.Ceiling(1.0f * TotalNum / PersitItemNum);
		CreateItemList();
		UpdateData();
		mUpBtn.OnSelected += MoveLastPage;
		mDownBtn.OnSelected += MoveNextPage;
	}

	private void CreateItemList()
	{
		mItem.gameObject.SetActive(false);
		for (int i = 0; i < PersitItemNum; ++i)
		{
			GameObject go = Instantiate(mItem.gameObject, mItemRoot);
			go.SetActive(true);
			go.name = "SetItem" + i;
			SetItem item = go.GetComponent<SetItem>();
			ItemList.Add(item);
			item.itemClickCallBack = PlayVideoByIndex;
		}
	}

	private void UpdateData()
	{
		if (CurPage < 1 || CurPage > TotalPage)
		{
			return;
		}
		int startitemindex = (CurPage - 1) * PersitItemNum;
		// Every card gets the set's count for its update label, not the list length.
		int totalbyUpdateNum = InfoData.FeedItemData.videoSet.videoSet.count;
		for (int i = (CurPage - 1) * PersitItemNum; i < TotalNum && i < CurPage * PersitItemNum; ++i)
		{
			ItemList[i - startitemindex].gameObject.SetActive(true);
			// Cards receive the absolute list index i, so slot 0 on page 2 plays index 4.
			ItemList[i - startitemindex].SetData(InfoData.FeedItemData.videoSet.videoList[i], i, totalbyUpdateNum);
		}

		// With 10 videos, page 3 runs i over 10..11 and hides slots 2 and 3.
		if (CurPage * PersitItemNum > TotalNum)
		{
			for (int i = TotalNum; i < CurPage * PersitItemNum; ++i)
			{
				ItemList[i - startitemindex].gameObject.SetActive(false);
			}
		}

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

	/// <summary>
	/// Starts playback of the whole feed item at the given list index.
	/// </summary>
	public void PlayVideoByIndex(int index)
	{
		Debug.LogError("PlayVideoByIndex" + index);
		LogData logdata = new MyJsonClasses.LogData("u3d_info_page", "online set-video",
			InfoData.FeedItemData.videoSet.videoSet.id, 0);
		PlayerApi.StartPlayVideo(InfoData.FeedItemData, logdata, index);
	}


}
