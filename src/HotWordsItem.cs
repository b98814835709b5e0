/*
 * Button showing one hot-word string. Selecting it through VRBtnSelect passes the displayed text
 * to itemClickCallBack, which is whatever SetData last set.
 */
using UnityEngine;
using UnityEngine.UI;
public class HotWordsItem : MonoBase
{
    public delegate void ItemClickDelegate(string words);
    public ItemClickDelegate itemClickCallBack;

    [SerializeField]
    Text mContent;

    void Start()
    {
        cachegameobject.GetComponent<VRBtnSelect>().OnSelected += () =>
        {
            if (itemClickCallBack != null)
            {
                itemClickCallBack(mContent.text);
            }
        };
    }

    public void SetData(string content)
    {
        mContent.text = content;
    }
}
