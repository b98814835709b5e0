/*
 * Episode number button: SetData(n) shows n and stores n - 1. Selecting the button passes that
 * zero-based index to itemClickCallBack if one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class SeriesItem : MonoBase {

	private int mindex = -1;

	[SerializeField]
	private Text mNum;

	public SeriesItemClick itemClickCallBack = null;
	public delegate void SeriesItemClick(int index);

	void Start()
	{
		cachegameobject.GetComponent<VRBtnSelect>().OnSelected += () =>
		{
			if (itemClickCallBack != null)
			{
				itemClickCallBack(mindex);
			}
		};
	}

	public void SetData(int num)
	{
		mindex = num - 1;
		mNum.text = num.ToString();
	}
}
