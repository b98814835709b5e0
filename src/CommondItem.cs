using UnityEngine;
using UnityEngine.UI;

public class CommondItem : MonoBase
{
    public delegate void ItemClickDelegate(CmdItem data);
    public ItemClickDelegate itemClickCallBack;

    [SerializeField]
    Text mContent;
    public void SetData(CmdItem data)
    {
        mContent.text = data.descripe;
    }
}
