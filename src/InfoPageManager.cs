/*
 * Keeps at most one detail page under MainUIController's InfoPageRoot. Show first removes whatever
 * is under the root, then maps the data's feed item type to a page kind, loads that kind's prefab
 * from Resources, places it under the root, hands it the data and starts its fade-in. mCurInfoPage
 * holds the page that was shown, so BuildCache can ask it for its data. Hide and every Show
 * destroy all children of the root, not just the tracked page. When MainUIController.Instance is
 * null, Show only clears, and the checks log errors.
 */
using UnityEngine;
using System;
using VRStandardAssets.Utils;

public class InfoPageManager : Singleton<InfoPageManager>
{
    /// <summary>
    /// Set only after a page with InfoPageBase is created, and reset to null by every clear, so a
    /// failed Show leaves it null.
    /// </summary>
    private InfoPageBase mCurInfoPage = null;

    public void Show(InfoData data)
    {
        if (data == null)
        {
            Debuger.LogError("the data is null!");
            return;
        }

        // Clearing comes before validation, so invalid data or a missing prefab still removes the
        // page already shown.
        if (IsInfoPageExist() == true)
        {
            ClearInfoPage();
        }

        if(MainUIController.Instance != null)
        {
            // For example, a feed item of type 2 whose videoSet.videoSet.type is 1 stops here,
            // because type 2 maps to Set, which needs videoSet type 0.
            if (IsInfoDataValid(data) == false)
            {
                Debuger.LogError("the data is not valid");
                return;
            }

            InfoType type = GetInfoType(data);
            UnityEngine.Object prefab = Resources.Load(GetPathByInfoType(type));
            if(prefab == null)
            {
                Debuger.LogError("can not find the resource:" + GetPathByInfoType(type));
                return;
            }

            Transform parent = MainUIController.Instance.InfoPageRoot;
            GameObject page = Instantiate(prefab) as GameObject;
            Transform pageTransform = page.transform;
            // Assigning parent directly keeps the world transform, so local position, scale and
            // rotation are reset right after.
            pageTransform.parent = parent;

            pageTransform.localPosition = Vector3.zero;
            //infopageRes infopage里的ui用的是rectransform和layout，其父节点的缩放会影响内部图片大小，所以，这里需要设置嵌套的infopage的缩放
            //为什么用0.5f呢，实际上不好计算，需要多次试验才得知这个参数合适
            pageTransform.localScale = 0.5f * Vector3.one;
            pageTransform.localRotation = Quaternion.Euler(Vector3.zero);

            InfoPageBase infoPage = page.GetComponent<InfoPageBase>();
            if (infoPage != null)
            {
                infoPage.SetData(data);

                //淡入
                if(page.GetComponent<CanvasGroup>() != null)
                {
                    // Alpha starts at zero so the page is not drawn fully opaque before the fader
                    // runs.
                    page.GetComponent<CanvasGroup>().alpha = 0.0f;
                }

                if(page.GetComponent<UIFader>() != null)
                {
                    page.GetComponent<UIFader>().StartFadeIn();
                }

                mCurInfoPage = infoPage;
            }
            else
            {
                // A prefab without InfoPageBase is destroyed, so no untracked page stays under the
                // root.
                Destroy(page);
                Debuger.LogError("can not find the infopage component!");
            }
        }
    }

    public void Hide()
    {
        ClearInfoPage();
    }

    private void ClearInfoPage()
    {
        // The reference is dropped first, so BuildCache returns null afterwards even when the root
        // cannot be reached.
        mCurInfoPage = null;

        if (MainUIController.Instance == null)
        {
            Debuger.LogError("MainUIController.Instance is null");
            return;
        }

        Transform parent = MainUIController.Instance.InfoPageRoot;

        // Destroy takes effect only at the end of the frame, so the count and indexes stay valid
        // through the loop, and IsInfoPageExist still sees these children until then.
        int childCount = parent.childCount;
        for (int i = 0; i < childCount; ++i)
        {

            Destroy(parent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 构造cache.
    /// </summary>
    /// <returns>The cache.</returns>
    public InfoData BuildCache()
    {
        // With no tracked page there is nothing to cache; otherwise the page builds the data
        // itself.
        if(mCurInfoPage == null)
        {
            return null;
        }
        return mCurInfoPage.BuildCache();
    }

    public bool IsInfoDataValid(InfoData data)
    {
        // Validity depends on the kind from GetInfoType: Normal needs video.video, Set needs
        // videoSet.videoSet with type 0, Series the same with type 1, and None is never valid.
        if (data == null || data.FeedItemData == null)
        {
            return false;
        }

        InfoType type = GetInfoType(data);
        bool isValid = false;
        switch (type)
        {
            case InfoType.None:
                isValid = false;
				break;
			case InfoType.Normal:
                if (data.FeedItemData.video == null || data.FeedItemData.video.video == null)
                {
                    isValid = false;
                }
                else
                {
                    isValid = true;
                }
       
                break;
			case InfoType.Set:
                if (data.FeedItemData.videoSet == null || data.FeedItemData.videoSet.videoSet == null ||
                    data.FeedItemData.videoSet.videoSet.type != 0)
                {
                    isValid = false;
                }
                else
                {
                    isValid = true;
                }
                break;
			case InfoType.Series:
                if (data.FeedItemData.videoSet == null || data.FeedItemData.videoSet.videoSet == null||
                    data.FeedItemData.videoSet.videoSet.type != 1)
                {
                    isValid = false;
                }
                else
                {
                    isValid = true;
                }
                break;
            default:
                break;
        }

        return isValid;
    }

    private InfoType GetInfoType(InfoData data)
    {
        InfoType type ;
        if (data == null || data.FeedItemData == null)
        {
            type = InfoType.None;
        }
        else if(data.FeedItemData.type == Constant.VIDEOTYPE_SINGLE || data.FeedItemData.type == Constant.VIDEOTYPE_LIVE)
        {
            type = InfoType.Normal;
        }
        else if(data.FeedItemData.type == Constant.VIDEOTYPE_SERIES)
        {
            type = InfoType.Series;
        }
        else if(data.FeedItemData.type == Constant.VIDEOTYPE_SET)
        {
            type = InfoType.Set;
        }
        else
        {
            type = InfoType.None;
        }

        return type;
    }

    public bool IsInfoPageExist()
    {
        if (MainUIController.Instance == null)
        {
            Debuger.LogError("MainUIController.Instance is null");
            return false;
        }

        Transform parent = MainUIController.Instance.InfoPageRoot;
        // Any child counts, whether or not it is the tracked page.
        if (parent.childCount == 0)
        {
            return false;
        }

        return true;
    }

    private string GetPathByInfoType(InfoType type)
    {
        // The kind's prefab name is appended to this folder, e.g. Normal gives
        // MovieUI/InfoPage/InfoPageNormal; None adds nothing and yields only the folder path.
        string path = "MovieUI/InfoPage/";

        switch (type)
        {
            case InfoType.Normal:
                path += "InfoPageNormal";
                break;
            case InfoType.Set:
                path += "InfoPageSet";
                break;
            case InfoType.Series:
                path += "InfoPageSeries";
                break;
            default:
                break;
        }

        return path;
    }
}
