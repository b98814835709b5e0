/*
 * Base for info pages: it keeps the InfoData passed to SetData and fetches a video set's episode
 * list on demand. GetVideoList passes this object's name and the callback's name to DataLoader.
 * GetVideoListCallBack parses the reply and copies the episodes into the stored feed item. It then
 * calls the overridable AfterGetVideoList with true, or with false on a nonzero result code or a
 * null list.
 */
using UnityEngine;
using MyJsonClasses;

public class InfoPageBase : TextureItemBase
{

	public InfoType infoType { get ; set ; }

	public InfoData InfoData { get ; set ; }

	public virtual void SetData(InfoData data)
	{
		InfoData = data;
	}

	public InfoData BuildCache()
	{
		// Returns the data only while the page is active and not fully transparent, so the object
		// needs a CanvasGroup component.
		if (InfoData != null && gameObject.activeSelf && gameObject.GetComponent<CanvasGroup>().alpha != 0)
		{
			return InfoData;

		}

		return null;
	}

	public void GetVideoList(string videosetId)
	{
		DataLoader.Instance.GetVideoList(videosetId, gameObject.name, "GetVideoListCallBack");
	}

	void GetVideoListCallBack(string res)
	{
		
		Debuger.Log("Unity OnGetVideoList1:" + res);
		JVideoSetResponse response = JsonUtility.FromJson<JVideoSetResponse>(res);
		if ( response.result_code == "0")
		{
			if(response.data.videoSet.videoList != null)
			{
				
				JVideoItem[] videoListTemp = response.data.videoSet.videoList;
				int num = videoListTemp.Length;
				Debuger.Log("Unity OnGetVideoList1: videoList.length = " + num);
				InfoData.FeedItemData.videoSet.videoList = new JVideoItem[num];
				for (int i = 0; i < num; ++i)
				{
					InfoData.FeedItemData.videoSet.videoList[i] = videoListTemp[i];
				}
				AfterGetVideoList(true);
			}
			else
			{
				AfterGetVideoList(false);
				Debuger.Log("UnityEditor OnGetVideoList videoList is null");
			}
		}
		else
		{
			AfterGetVideoList(false);
			Debuger.Log("Unity OnGetVideoList error!");
			if(MainUIController.Instance != null)
			{
				MainUIController.Instance.ShowMsg("获取视频列表失败");
			}
		}
	}

	public virtual void AfterGetVideoList(bool success)
	{

	}
		
}
