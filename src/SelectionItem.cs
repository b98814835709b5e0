/*
 * Shows one label of a selection list and, when its VRSelect fires, reports its stored zero-based
 * index through itemClick, which is read at click time and can be replaced after Awake.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(VRSelect))]
public class SelectionItem : MonoBehaviour
{
    public SelectionPanel.ItemClickCallBack itemClick;
    [SerializeField]
    private Text mLabel;

    int mIndex;

    void Awake()
    {
        GetComponent<VRSelect>().OnButtonSelected += () => { 
            if (itemClick != null)
                itemClick(mIndex); 
        };
    }

    public void SetData(string str,int index)
    {
        mLabel.text = str;
        mIndex = index;
    }
}
