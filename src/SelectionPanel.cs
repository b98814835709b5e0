/*
 * Builds a list of numbered items from a resource prefab, keeps one highlighted, and routes their
 * clicks to one shared callback. Setup destroys the old items, instantiates new ones under this
 * panel, hands each the stored callback and highlights the first. SetClickCallBack both stores the
 * callback and pushes it to the existing items, so it takes effect whether it runs before or after
 * Setup.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;

public class SelectionPanel : VRPanel
{

    public delegate void ItemClickCallBack(int index);

    List<SelectionItem> mItemList = new List<SelectionItem>();
    GameObject mCurItem;
    ItemClickCallBack mClickCallBack;

    public Color normalButtonColor = new Color(118 / 255f, 158 / 255f, 236 / 255f, 1f);
    public Color selectedButtonColor = new Color(0, 138 / 255f, 255 / 255f, 1f);

    void Start()
    {
        base.Start();
    }

    public void Setup(int count)
    {
        Debuger.Log("[SelectionPanel.Setup] : setup the SelectionPanel and count is " + count);
        Clear();
        GameObject prefab = (GameObject)Resources.Load("VideoScene/SelectionItem");
        if (prefab == null)
        {
            Debuger.LogError("SelectionButton Prefab is null");
            return;
        }
        // Labels start at 1 and indices at 0: count 3 gives labels "1", "2", "3" with indices 0,
        // 1, 2.
        for (int i = 1; i <= count; i++)
        {
            GameObject item = GameObject.Instantiate(prefab);
            RectTransform rect = item.GetComponent<RectTransform>();
            SelectionItem script = item.GetComponent<SelectionItem>();
            rect.SetParent(this.rectTransform);
            rect.localScale = Vector3.one;
            rect.anchoredPosition3D = new Vector3(1, 1, 0);
            item.name = "SelectionItem_"+i;
            script.SetData(i.ToString(), i-1);
            script.itemClick = mClickCallBack;
            mItemList.Add(script);
        }

        // With count 0 the list is empty, so index 0 fails the range check and only an error is
        // logged.
        SetCurrentSelectionItem(0);
        Debuger.Log("[SelectionPanel.Setup] : SelectionPanel setup successfully. ");
    }

    public void SetCurrentSelectionItem(int index)
    {
        if (index >= mItemList.Count)
        {
            Debuger.LogError("[SelectionPanel.SetCurrentSelectionItem]: videoIndex to play is out of range!");
            return;
        }

        // The previously highlighted item goes back to the normal color before the new one is
        // marked.
        if (mCurItem != null)
        {
            mCurItem.GetComponent<Image>().color = normalButtonColor;
        }
        mCurItem = mItemList[index].gameObject;
        mCurItem.GetComponent<Image>().color = selectedButtonColor;
    }

    public void SetClickCallBack(ItemClickCallBack callback)
    {
        mClickCallBack = callback;
        for (int i = 0; i < mItemList.Count; i++)
        {
            mItemList[i].itemClick = callback;
        }

    }
    public bool HasNext(int index)
    {
        Debuger.Log("HasNext? mItemList.Count:" + mItemList.Count + " index:" + index);
        // Only the last index returns false, e.g. Count 5 and index 4; any other value returns
        // true.
        if (index == mItemList.Count - 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void Clear()
    {
        // Destroy takes effect later in the frame, but the list is emptied now, so new items never
        // mix with the old ones.
        foreach (var item in mItemList)
        {
            Destroy(item.gameObject);
        }
        mItemList.Clear();
    }
}
