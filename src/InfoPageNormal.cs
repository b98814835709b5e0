/*
 * Info page for a single video. SetData fills the title and body from the feed item's video, loads
 * the thumbnail, hooks the play button and starts FixBodyText. Pressing play logs the page event
 * with the video id and starts playback of the feed item. FixBodyText waits three end-of-frame
 * points so layout has sized the body, caps its height at 9.2, then shifts it by a tenth of its
 * height above 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyJsonClasses;
using VideoPlayerApi;

public class InfoPageNormal : InfoPageBase {

	public Text mTiteText;
	public Text mBodyText;
	public VRBtnSelect mPlayBtn;

	/** @brief 播放时需求的视频列表 */
	public string[] mVideoURLVec;
	//相关图片路径
	private string mImagePath;

	public override void SetData (InfoData data)
	{
		base.SetData (data);
		mTiteText.text = InfoData.FeedItemData.video.video.videoTitle;
		mBodyText.text = InfoData.FeedItemData.video.video.videoDescribe;
		// 这里相关设置
		if (InfoData.FeedItemData.video.video.isLocal > 0)
		{
			SetTexData(InfoData.FeedItemData.video.video.videoThumbnailUrl, InfoData.FeedItemData.video.video.videoUrl, true);
		}
		else
		{
			SetTexData(InfoData.FeedItemData.video.video.videoThumbnailUrl, "s_small");
		}
		mPlayBtn.OnSelected += OnPlayBtn;

		StartCoroutine(FixBodyText());
	}

	/// <summary>
	/// 播放按钮的回调
	/// </summary>
	public void OnPlayBtn()
	{
		Debuger.Log("Unity InfoPageController " + mVideoURLVec.ToString());
		LogData logdata = new MyJsonClasses.LogData("u3d_info_page", "online index or live video",
			InfoData.FeedItemData.video.video.id, 0);
		PlayerApi.StartPlayVideo(InfoData.FeedItemData, logdata);
	}



	private float mBodyTextOriginPosy = 2;
	private IEnumerator FixBodyText() {
		RectTransform rtran = mBodyText.GetComponent<RectTransform>();

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Vector3 pos = rtran.anchoredPosition3D;
		ContentSizeFitter fitter = mBodyText.GetComponent<ContentSizeFitter>();
		if (rtran.rect.height > 9.2f) {
			if (fitter != null) {
				fitter.enabled = false;
			}
			rtran.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 9.2f);
		} else {
			if (fitter != null) {
				fitter.enabled = true;
			}
		}
		// Example: a body 15 high is capped to 9.2, giving offset (9.2 - 2) * 0.1 = 0.72; a body 6
		// high keeps its size and moves by 0.4.
		float offset = (rtran.rect.height - mBodyTextOriginPosy) * 0.1f;
		rtran.anchoredPosition3D = new Vector3(pos.x, pos.y + offset, pos.z);
	}
}
