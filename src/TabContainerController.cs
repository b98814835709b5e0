/*
 * Builds and drives the two rows of category tabs from HomeCache.CategoryList: one first-order tab
 * per category, plus a fixed pool of nine second-order tabs that is reused as the shown window
 * scrolls. secondOrderTabOffset marks the start of that window, and secondOrderTabSelected holds
 * an index into the whole secondary list, not a slot number. A tab press goes through
 * MainUIController to HandleChooseTab1 or HandleChooseTab2 here, which in turn tells
 * MainUIController to show the main page, for first-order index 0, or an image page for the chosen
 * pageCategory. It also rebuilds on UpdataCategoryData and opens a tab by title on DoOpen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 控制 上层的Tab容器
/// </summary>
public class TabContainerController : MonoBehaviour, IMsgHandle
{
    //每屏最多可以展示的Tab数
    private const int MAXSECONDTAB = 9;

    /// <summary>
    /// 缓存 首页列表数据
    /// </summary>
    [HideInInspector]
    public MyJsonClasses.JCategoryList mCategoryList;

    public GameObject mFirstOrderTabPrefab;
    public Transform mFirstOrderTabContainer;

    public GameObject mSecondOrderTabPrefab;
    public Transform mSecondOrderTabContainer;

    /// <summary>
    /// Drives the "IsShrink" bool, which is true whenever no second-order tab is shown.
    /// </summary>
    private Animator mTabAnimator;

    //最大 1级菜单 个数
    private int mFirstOrderTabNum = 1;
    //最大 2级菜单 个数
    private int mSecondOrderTabNum;
    //2级菜单 已偏移个数, 表示 偏移过个菜单
    [HideInInspector]
    public int secondOrderTabOffset = 0;

    //被选中的 一级菜单 Index，从0开始
    [HideInInspector]
    public int firstOrderTabSelect = -1;
    //被选中的 二级菜单 缓存Index，从0开始，对应l两级菜单本身自由 Index
    [HideInInspector]
    public int secondOrderTabSelected = -1;

    /// <summary>
    /// Always nine pooled second-order tabs once built; slot i shows secondary entry
    /// secondOrderTabOffset + i.
    /// </summary>
    private TabController[] mTabVec2;
    private TabController[] mTabVec1;

    public Transform mTabPreBtn;
    public Transform mTabNextBtn;

    private void Awake()
    {
        mTabAnimator = GetComponent<Animator>();
        // Registration is what lets HandleMessage receive category refreshes and open-by-title
        // requests.
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.UpdataCategoryData, this);
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.DoOpen, this);
    }

    public void HandleMessage(MsgID id, Bundle bundle)
    {
        if (id==MsgID.UpdataCategoryData)
        {
            UpdateTab();
        }else if(id == MsgID.DoOpen)
        {
            if(bundle!=null && bundle.Contains<string>("tabname"))
            {
                OpenTabaPageByTitle(bundle.GetValue<string>("tabname"));
            }
        }
    }

    private void OnEnable()
    {
        mTabPreBtn.GetComponent<VRBtnSelect>().OnSelected += PreSecondTab;
        mTabNextBtn.GetComponent<VRBtnSelect>().OnSelected += NextSecondTab;
    }

    private void OnDisable()
    {
        mTabPreBtn.GetComponent<VRBtnSelect>().OnSelected -= PreSecondTab;
        mTabNextBtn.GetComponent<VRBtnSelect>().OnSelected -= NextSecondTab;
    }

    /// <summary>
    /// 重绘Tab
    /// </summary>
    public void UpdateTab()
    {
        // Needs HomeCache.CategoryList to be set; its length decides how many first-order tabs are
        // built.
        mCategoryList = InstanceCache.DataCenter.HomeCache.CategoryList;
        // Destroys the earlier tab objects so that a repeat call does not stack duplicate tabs.
        if (mTabVec1 != null)
        {
            foreach (TabController tab in mTabVec1)
            {
                Destroy(tab.gameObject);
            }
        }
        if (mTabVec2 != null)
        {
            foreach (TabController tab in mTabVec2)
            {
                Destroy(tab.gameObject);
            }
        }
        // The window offset returns to 0; firstOrderTabSelect is left as it was for the caller to
        // set.
        mFirstOrderTabNum = mCategoryList.categoryList.Length;
        mSecondOrderTabNum = MAXSECONDTAB;
        secondOrderTabOffset = 0;
        mTabVec1 = new TabController[mFirstOrderTabNum];
        // Activates the prefab so that the clones start active, then deactivates it so the
        // template itself stays hidden.
        mFirstOrderTabPrefab.gameObject.SetActive(true);
        for (int i = 0; i < mFirstOrderTabNum; i++)
        {
            GameObject tabItem = Instantiate(mFirstOrderTabPrefab, mFirstOrderTabContainer);
            tabItem.name = "FirstOrderTabItem" + i;
            Transform tabTransform = tabItem.transform;
            tabTransform.localPosition = Vector3.zero;
            tabTransform.localScale = Vector3.one * 0.3f;
            tabTransform.localRotation = Quaternion.Euler(Vector3.zero);
            mTabVec1[i] = tabItem.GetComponent<TabController>();
            string title = mCategoryList.categoryList[i].category.homePageLeftTopic;
            mTabVec1[i].Init(i, 1, title);
        }
        mFirstOrderTabPrefab.gameObject.SetActive(false);
        // The second-order pool is made once per rebuild and filled later by ShowSecondTabs.
        AddSecondOrderTabs(mSecondOrderTabNum);
    }


    /// <summary>
    /// 增加二级TAB
    /// </summary>
    /// <param name="num"></param>
    private void AddSecondOrderTabs(int num)
    {
        Debuger.Log("add second tabs");
        // The pool size is fixed by the caller; only the first num entries of a category can be
        // shown at once, the rest through paging.
        mSecondOrderTabNum = num;
        mTabVec2 = new TabController[mSecondOrderTabNum];

        for (int i = 0; i < mSecondOrderTabNum; i++)
        {

            GameObject tabItem = Instantiate(mSecondOrderTabPrefab, mSecondOrderTabContainer);
            tabItem.name = "SecondOrderTabItem" + i;
            Transform tabTransform = tabItem.transform;
            tabTransform.localPosition = Vector3.zero;
            tabTransform.localScale = Vector3.one * 0.3f;
            tabTransform.localRotation = Quaternion.Euler(Vector3.zero);
            mTabVec2[i] = tabItem.GetComponent<TabController>();
            //关联事件
            mTabVec2[i].Init(i, 2, string.Empty);
            //隐藏
            mTabVec2[i].gameObject.SetActive(false);
        }
        // Every pooled tab is hidden; ShowSecondTabs turns on only the slots it fills.
        mSecondOrderTabPrefab.gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置二级菜单全部隐藏
    /// </summary>
    private void HideSecondTabs()
    {
        // Clears the selection and both paging buttons. This path is used for first-order index 0,
        // which has no second row.
        secondOrderTabSelected = -1;
        mTabPreBtn.gameObject.SetActive(false);
        mTabNextBtn.gameObject.SetActive(false);
        if (mTabVec2 == null) return;
        int num = mTabVec2.Length;
        for (int i = 0; i < num; i++)
        {
            mTabVec2[i].gameObject.SetActive(false);
        }

        // Shrinks the tab area once the second row is empty.
        mTabAnimator.SetBool("IsShrink",true);
    }

    /// <summary>
    /// 显示第一菜单的二级菜单内容
    /// </summary>
    /// <param name="firstOrderIndex"></param>
    private void ShowSecondTabs(int firstOrderIndex, int secondOrderIndex = 0)
    {
        // Visible count = entries left after the offset, capped at nine. With 20 entries and
        // offset 9, 11 are left, so 9 show and the next button stays on; at offset 18 only 2 show
        // and the next button hides.
        int num = mCategoryList.categoryList[firstOrderIndex].secondary.Length;
        //减去已偏移过个数
        num = num - secondOrderTabOffset;
        if (num < 0)
        {
            Debug.Log("Unity TabContainerController ShowSecondTabs num < 0");
            num = 0;
        }
        else
        {
            Debug.Log("Unity TabContainerController ShowSecondTabs  num:" + num + ", offset: " + secondOrderTabOffset);
        }
        //左右Tab按钮是否关闭
        if (secondOrderTabOffset == 0)
        {
            mTabPreBtn.gameObject.SetActive(false);
        }
        else
        {
            mTabPreBtn.gameObject.SetActive(true);
        }

        // The next button shows only when more entries remain beyond this window.
        if (num > MAXSECONDTAB)
        {
            //大于单屏Tab个数，Tab限制在单屏数量以内
            num = MAXSECONDTAB;
            mTabNextBtn.gameObject.SetActive(true);
        }
        else
        {
            mTabNextBtn.gameObject.SetActive(false);
        }
        // Each shown slot gets the absolute secondary index, so a press reports the real entry and
        // not its slot.
        for (int i = 0; i < num; i++)
        {
            mTabVec2[i].gameObject.SetActive(true);
            string title = mCategoryList.categoryList[firstOrderIndex].secondary[secondOrderTabOffset + i].homePageLeftTopic;
            mTabVec2[i].SetText(title);
            mTabVec2[i].tabIndex = secondOrderTabOffset + i;
        }
        if (num < mSecondOrderTabNum)
        {
            for (int i = num; i < mSecondOrderTabNum; i++)
            {
                mTabVec2[i].gameObject.SetActive(false);
            }
        }
        // The tab area expands only when at least one second-order tab is visible.
        if (num > 0)
        {
            mTabAnimator.SetBool("IsShrink",false);
        }else
        {
            mTabAnimator.SetBool("IsShrink",true);
        }
    }

    /// <summary>
    /// 通过名称
    /// </summary>
    /// <param name="title"></param>
    private void OpenTabaPageByTitle(string title)
    {
        // The result is either "i" for a first-order match or "i-j" for a second-order one; empty
        // means no match, and a message is shown.
        string index = GetTabIndexByTitle(title);
        if (string.IsNullOrEmpty(index))
        {
            MainUIController.ShowMainUIMsg("未找到此栏目");
        }
        else
        {
            Debuger.LogError("GetTabIndexByTitle:" + index);
            int firstorderindex;
            if (index.Contains("-"))
            {
                string[] indexes = index.Split('-');
                int secondorderindex;
                if (indexes.Length == 2
                    && int.TryParse(indexes[0], out firstorderindex)
                    && int.TryParse(indexes[1], out secondorderindex))
                {
                    // Rounds the secondary index down to the start of its nine-wide window. Index
                    // 8 gives 9 % 9 = 0, then 9 / 9 - 1 = 0, so offset 0; index 9 gives 10 / 9 =
                    // 1, so offset 9; index 17 gives 18 / 9 - 1 = 1, so offset 9.
                    int secondOffset = (secondorderindex + 1) % MAXSECONDTAB;
                    if (secondOffset == 0)
                    {
                        secondOffset = (secondorderindex + 1) / MAXSECONDTAB - 1;
                    }
                    else
                    {
                        secondOffset = (secondorderindex + 1) / MAXSECONDTAB;
                    }

                    secondOffset *= MAXSECONDTAB;
                    HandleChooseTab1(firstorderindex, secondorderindex, true, secondOffset);
                }
            }
            else
            {
                if (int.TryParse(index, out firstorderindex))
                {
                    //一级菜单
                    HandleChooseTab1(firstorderindex, 0, true);
                }
            }
        }
    }

    /// <summary>
    /// 模糊匹配 title
    /// </summary>
    /// <param name="title"></param>
    /// <returns></returns>
    private string GetTabIndexByTitle(string title)
    {
        string firstOrderTab = string.Empty;
        for (int i = 0; i < mCategoryList.categoryList.Length; i++)
        {
            firstOrderTab = mCategoryList.categoryList[i].category.homePageLeftTopic;
            // Matches when either string contains the other, so partial spoken titles still hit.
            // First-order titles are all checked before any second-order one, and the first match
            // wins.
            if (firstOrderTab.Contains(title) || title.Contains(firstOrderTab))
            {
                return i.ToString();
            }
        }

        string secondOrderTab = string.Empty;
        MyJsonClasses.JCategory[] secondTabs = null;
        // Categories with a null secondary list are skipped.
        for (int i = 0; i < mCategoryList.categoryList.Length; i++)
        {
            secondTabs = mCategoryList.categoryList[i].secondary;
            if (secondTabs != null)
            {
                for (int j = 0; j < secondTabs.Length; j++)
                {
                    secondOrderTab = secondTabs[j].homePageLeftTopic;

                    if (secondOrderTab.Contains(title) || title.Contains(secondOrderTab))
                    {
                        return i + "-" + j;
                    }
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 选中一级菜单 各种操作
    /// </summary>
    /// <param name="firstOrderIndex">一级菜单 index，范围从0开始。</param>
    public void HandleChooseTab1(int firstOrderIndex, int secondOrderIndex, bool refreshData, int secondOffset = 0)
    {
        // Returns early before UpdateTab has built any tabs.
        if (mTabVec1 == null || mTabVec1.Length == 0)
        {
            Debuger.LogError("the tab list is null!");
            return;
        }
        Debuger.Log("Unity TabContainerController HandleChooseTab1 firstOrderIndex: " + firstOrderIndex + ", secondOrderIndex:" + secondOrderIndex + ",offset:" + secondOffset);

        // The offset is stored before ShowSecondTabs runs, because that method reads it to pick
        // the window.
        firstOrderTabSelect = firstOrderIndex;
        secondOrderTabOffset = secondOffset;

        for (int i = 0; i < mFirstOrderTabNum; i++)
        {
            if (i != firstOrderIndex)
            {
                mTabVec1[i].SetSelected(false);
                continue;
            }
            else
            {
                if (i >= 0 && i < mFirstOrderTabNum)
                {
                    mTabVec1[i].SetSelected(true);
                    if (i >= 1)
                    {
                        // Only first-order index 1 or higher shows a second row; index 0 goes to
                        // the main page below.
                        ShowSecondTabs(i, secondOrderIndex >= 0 ? secondOrderIndex : 0);
                        // Clears the selection so that the check in HandleChooseTabSecond sees a
                        // change and loads the page.
                        secondOrderTabSelected = -1;
                        MainUIController.Instance.HandleChooseTabSecond(secondOrderIndex >= 0 ? secondOrderIndex : 0, refreshData);

                    }
                    else
                    {
                        // First-order tab 0 hides the second row and image page and shows the main
                        // page, which is fetched again only when refreshData is true.
                        HideSecondTabs();
                        MainUIController.Instance.HideTabImagePage();
                        MainUIController.Instance.ShowMainPage(refreshData);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 选中二级菜单 各种操作
    /// </summary>
    public void HandleChooseTab2(int index, bool refreshData)
    {
        Debuger.Log("Unity TabContainerController HandleChooseTab index: " + index + ", offset" + secondOrderTabOffset);
        bool isNewOne = true;
        // The same absolute index counts as no change: the highlight is redrawn but the page is
        // not reloaded.
        if (secondOrderTabSelected == index)
        {
            isNewOne = false;
        }
        secondOrderTabSelected = index;

        for (int i = 0; i < mSecondOrderTabNum; i++)
        {
            // Converts the absolute index to a slot; index 11 with offset 9 selects slot 2. If the
            // index lies outside the window, every slot is deselected.
            if (i != (index - secondOrderTabOffset))
            {
                mTabVec2[i].SetSelected(false);
            }
            else
            {
                if (i >= 0 && i < mSecondOrderTabNum)
                {
                    mTabVec2[i].SetSelected(true);
                }
            }
        }

        // Returning here keeps a paging action from reloading the page that is already shown.
        if (!isNewOne)
        {
            //如果是同一Tab，则不需要更新pageCategory
            return;
        }

        MainUIController.Instance.HideMainPage();

        string pageCategory = string.Empty;
        // A category with secondary entries uses the entry's pageCategory; one with none uses the
        // category's own.
        if(mCategoryList.categoryList[firstOrderTabSelect].secondary.Length > 0)
        {
            pageCategory = mCategoryList.categoryList[firstOrderTabSelect].secondary[index].pageCategory;
        }else
        {
            pageCategory = mCategoryList.categoryList[firstOrderTabSelect].category.pageCategory;
        }
        MainUIController.Instance.ShowImagePage(pageCategory, refreshData);
    }

    /// <summary>
    /// 下一批 二级菜单
    /// </summary>
    public void NextSecondTab()
    {
        Debug.Log("Unity TabContainerController NextSecondTab ");
        // Moves the window forward by nine and redraws it. Passing the current absolute selection
        // only re-highlights it, since HandleChooseTab2 sees no change.
        secondOrderTabOffset += MAXSECONDTAB;
        ShowSecondTabs(firstOrderTabSelect, 0);
        HandleChooseTab2(secondOrderTabSelected, true);
    }

    /// <summary>
    /// 上一批 二级菜单
    /// </summary>
    public void PreSecondTab()
    {
        Debug.Log("Unity TabContainerController PreSecondTab ");
        // The previous button appears only when the offset is non-zero, so a press from that
        // button keeps the offset at 0 or above.
        secondOrderTabOffset -= MAXSECONDTAB;
        ShowSecondTabs(firstOrderTabSelect, 0);
        HandleChooseTab2(secondOrderTabSelected, true);
    }

    public bool CheckItemOffLineByIndex(int index)
    {
        // True only when categories are loaded, the index is within range, and that category's
        // title equals the fixed offline label. Callers use this to allow that tab without a
        // network.
        if (mCategoryList != null && mCategoryList.categoryList.Length > index && mCategoryList.categoryList[index].category.homePageLeftTopic.Equals("离线"))
        {
            Debuger.Log("is offline");
            return true;
        }
        Debuger.Log("not offline");
        return false;
    }
}
