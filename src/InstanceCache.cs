/*
 * Keeps the home screen's state while a video plays (tabs, page, tiles and the open detail page)
 * so that coming back restores it without asking the host again, and builds the category list
 * with the home tab first and the offline tab last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyJsonClasses;

namespace VRDataCenter
{
    /// <summary>
    /// The namespace of the cached data; InstanceCache itself stays global.
    /// </summary>
    internal static class VRDataCenterNamespace
    {
    }
}

/// <summary>
/// A plain class rather than a behaviour, created on first access. It lives as long as the process,
/// so scene loads don't clear it.
/// </summary>
public class InstanceCache
{
    private static InstanceCache mDataCenter;

    public static InstanceCache DataCenter
    {
        get
        {
            if (mDataCenter == null)
            {
                mDataCenter = new InstanceCache();
            }
            return mDataCenter;
        }
    }

    public HomeData HomeCache = new HomeData();

    public class HomeData
    {
        public JCategoryList CategoryList;
        public JMainPageData MainPageData;
        public HomeTabPageData TabPageCache;
        public InfoData InfoPageCache;
        /// <summary>
        /// Tab 0 is the home tab once InitCategory has put it first. A second-order value of -1
        /// means no second tab is selected.
        /// </summary>
        public int firstOrderTabSelect = 0;
        public int secondOrderTabSelected = -1;
        public int secondOrdetTabOffset = 0;

        public void InitCategory(string json)
        {
            JTab tab = JsonUtility.FromJson<JTab>(json);
            // A failed parse, a result_code other than "0" or a missing list leaves the earlier
            // CategoryList in place and sends no message.
            if (tab == null || tab.result_code != "0" || tab.data.categoryList == null)
            {
                Debuger.LogError(tab == null ? "category data is null!" : tab.error_msg);
                return;
            }
            // This placeholder home tab is used when the host's list has no item titled as the
            // home tab.
            JCategoryItem home = NewCategoryItem(Constant.TAB_MAIN_NAME, string.Empty);
            List<JCategoryItem> list = new List<JCategoryItem>();
            foreach (JCategoryItem item in tab.data.categoryList)
            {
                if (item.secondary == null)
                {
                    // A null secondary list becomes empty, so code that reads the list can loop
                    // over it without a null check.
                    item.secondary = new JCategory[0];
                }
                // An item titled as the home tab replaces the placeholder, and a later duplicate
                // wins. Any host item titled as the offline tab is dropped, since that tab is
                // built here.
                if (item.category.homePageLeftTopic == Constant.TAB_MAIN_NAME)
                {
                    home = item;
                }
                else if (item.category.homePageLeftTopic != Constant.TAB_OFFLINE_NAME)
                {
                    list.Add(item);
                }
            }
            // Example: a host list of Home, Movies, Offline and Games becomes Home, Movies, Games,
            // followed by the offline tab built below.
            list.Insert(0, home);
            // The offline tab's own pageCategory is the local one, the same as its first
            // second-order tab.
            JCategoryItem offline = NewCategoryItem(Constant.TAB_OFFLINE_NAME, Constant.TAB_PAGECATEGORY_LOCAL);
            offline.secondary = new JCategory[] {
                NewCategory(Constant.TAB_LOCAL_NAME, Constant.TAB_PAGECATEGORY_LOCAL),
                NewCategory(Constant.TAB_DOWNLOAD_NAME, Constant.TAB_PAGECATEGORY_DOWNLOAD),
                NewCategory(Constant.TAB_HISTORY_NAME, Constant.TAB_PAGECATEGORY_HISTORY)
            };
            list.Add(offline);
            CategoryList = new JCategoryList();
            CategoryList.categoryList = list.ToArray();
            // No bundle is sent, so listeners read CategoryList from this cache.
            Singleton<MsgManager>.Instance.SendMsg(MsgID.UpdataCategoryData, null);
        }

        private static JCategory NewCategory(string title, string pageCategory)
        {
            JCategory category = new JCategory();
            category.homePageLeftTopic = title;
            category.pageCategory = pageCategory;
            return category;
        }

        private static JCategoryItem NewCategoryItem(string title, string pageCategory)
        {
            JCategoryItem item = new JCategoryItem();
            item.category = NewCategory(title, pageCategory);
            item.title = title;
            item.secondary = new JCategory[0];
            return item;
        }
    }

    public class HomeTabPageData
    {
        public string PageCategory;
        public string VRFormat;
        public string PageOffset;
        public int CurrentPageNum;
        public int CurrentPageIndex;
        public bool NeedLoad;
        public bool NoMoreData;
        /// <summary>
        /// This is a non-generic ArrayList, so items must be cast when read.
        /// </summary>
        public ArrayList VideoItemList;
        public HashSet<string> FilterIDHashSet;
    }
}
