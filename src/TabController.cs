using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 控制 Tab的各种表现
/// </summary>
public class TabController : MonoBehaviour
{
    //是否选中
    private bool mIsSelect;

    // tab的index
    [HideInInspector]
    public int tabIndex = -1;
    // tab 名称
    [SerializeField]
    private Text mText;
    //此菜单级别
    private int mTabHierarchy = 1;

    [SerializeField]
    private VRBtnSelect mBtnSelect;

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="index"></param>
    /// <param name="tabhierarchy"></param>
    public void Init(int index, int tabhierarchy, string title)
    {
        tabIndex = index;
        mTabHierarchy = tabhierarchy;
        SetText(title);
    }

    private void OnEnable()
    {
        mBtnSelect.OnButtonSelected += HandleTabSelect;
    }

    private void OnDisable()
    {
        mBtnSelect.OnButtonSelected -= HandleTabSelect;
    }

    /// <summary>
    /// 点击响应 选中状态，则通知容器更新UI
    /// </summary>
    /// <param name="btn"></param>
    private void HandleTabSelect(VRBtnSelect btn)
    {
        //通知Content 显示/隐藏  二级菜单
        if (mTabHierarchy == 1)//一级菜单
        {
            MainUIController.Instance.HandleChooseTabFirst(tabIndex);
        }
        else//二级菜单
        {
            MainUIController.Instance.HandleChooseTabSecond(tabIndex,true);
        }
    }

    /// <summary>
    /// 设置选中状态
    /// </summary>
    /// <param name="isSelect">是否选中</param>
    public void SetSelected(bool isSelect)
    {
        mIsSelect = isSelect;
        mBtnSelect.SetSelected(isSelect);
        if (isSelect)
        {
            InterFaceFactory.Device.LogEvent(new MyJsonClasses.LogData("u3d_open_category", mText.text, string.Empty, 0L));
        }
    }

    /// <summary>
    /// 设置文本
    /// </summary>
    /// <param name="text"></param>
    public void SetText(string text)
    {
        mText.text = text;
    }

    public void SetTabIndex(int index)
    {
        tabIndex = index;
    }
}
