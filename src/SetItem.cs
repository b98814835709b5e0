/*
 * Video card that shows a title, description, update label and thumbnail. Its play button appears
 * while the gaze is over the card or the button. Leaving the card hides the button only when the
 * gaze has not moved onto it. Pressing play passes the index given to SetData, unchanged, to
 * itemClickCallBack if one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using MyJsonClasses;

public class SetItem : TextureItemBase {

	private int mindex = -1;
	private JVideoItem CurData;

	[SerializeField]
	private Text mTitle;
	[SerializeField]
	private Text mUpdateEpisode;
	[SerializeField]
	private Text mDescribe;
	[SerializeField]
	private VRBtnSelect mBtnPlay;

	public SeriesItemClick itemClickCallBack = null;
	public delegate void SeriesItemClick(int index);

	void Start()
	{
		mBtnPlay.gameObject.SetActive(false);
		gameObject.GetComponent<VRInteractiveItem>().OnOver += () =>
		{
			mBtnPlay.gameObject.SetActive(true);
		};

		gameObject.GetComponent<VRInteractiveItem>().OnOut += () =>
		{
			if (!mBtnPlay.gameObject.GetComponent<VRInteractiveItem>().IsOver)
			{
				mBtnPlay.gameObject.SetActive(false);
			}
		};

		mBtnPlay.OnButtonOver += () =>
		{
			mBtnPlay.gameObject.SetActive(true);
		};

		mBtnPlay.OnSelected += () =>
		{
			if (itemClickCallBack != null)
			{
				itemClickCallBack(mindex);
			}
		};
	}

	public void SetData(JVideoItem data, int index, int count)
	{
		mindex = index;
		CurData = data;
		mDescribe.text = data.video.videoDescribe;
		mTitle.text = data.video.videoTitle;
		mUpdateEpisode.text = string.Format("更新至{0}集", count);
		SetTexData(CurData.video.videoThumbnailUrl, "s_small");
	}
}
