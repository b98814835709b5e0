/*
 * Fills the home page's tile grid from a main-page JSON reply, showing up to six
 * TabImageControllers flagged as home-page items and hiding the rest.
 */
using UnityEngine;

using MyJsonClasses;

public class TabMainPageController : MonoBehaviour
{
    public JMainPageData mainPageData { get; set; }
	[SerializeField] private Transform tabImageContainer;
	private TabImageController[] tabImageVec;

	public void InitMainPage()
    {
		// GetComponentsInChildren skips inactive objects by default, so this must run while the
		// tiles are active; it then deactivates all of them.
		tabImageVec = tabImageContainer.GetComponentsInChildren<TabImageController>();
		//关闭所有的tabImage节点
		for (int i = 0; i < tabImageVec.Length; i++)
		{
			tabImageVec[i].gameObject.SetActive(false);
		}
	}

    public void SetMainPageData(string jsonStr)
    {
        JMainPage mainPage = JsonUtility.FromJson<JMainPage>(jsonStr);
        if (mainPage != null && mainPage.result_code == "0")
        {
            UpdateMainPageData(mainPage.data);
        }
        else 
        {
            Debuger.LogError(mainPage == null ? "page is null!!!" : mainPage.error_msg);
			if (MainUIController.Instance != null)
			{
				MainUIController.Instance.ShowMsg("数据加载失败");
			}
        }
    }

	public void UpdateMainPageData(JMainPageData data)
	{
		mainPageData = data;
		if (mainPageData != null)
		{
			int itemCount = mainPageData.feedStream.Length;
			// At most six feed items are shown, and tiles beyond the count stay inactive.
			if (itemCount > 6)
			{
				itemCount = 6;
			}
			for (int i = 0; i < itemCount; i++)
			{
				tabImageVec[i].gameObject.SetActive(true);
				// The flag is set before SetFeedItem so that the info button layout is left alone
				// and play logs as a home-page item.
				tabImageVec[i].mIsMainPageItem = true;
				tabImageVec[i].SetFeedItem(mainPageData.feedStream[i]);
			}
			for (int i = itemCount; i < tabImageVec.Length; i++)
			{
				tabImageVec[i].gameObject.SetActive(false);
			}
		}
	}

}
