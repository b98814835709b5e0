/*
 * Button for one predefined command. SetData shows the item's description, and selecting the
 * button through VRBtnSelect passes the stored CmdItem to itemClickCallBack.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommondItem : MonoBase
{
    public delegate void ItemClickDelegate(CmdItem data);
    public ItemClickDelegate itemClickCallBack;

    [SerializeField]
    Text mContent;
    CmdItem mData;

    void Start()
    {
        // The handler reads mData when the selection happens, so SetData may run before or after
        // Start.
        cachegameobject.GetComponent<VRBtnSelect>().OnSelected += () =>
        {
            if (itemClickCallBack != null)
            {
                itemClickCallBack(mData);
            }
        };
    }

    public void SetData(CmdItem data)
    {
        mData = data;
        mContent.text = data.descripe;
    }
}
