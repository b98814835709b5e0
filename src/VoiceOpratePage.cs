/*
 * Greeting page of the voice UI that offers up to four suggested commands. Start shows fixed
 * greeting texts, clones four items from a template and fills them from the cached command list.
 * When there are more than four commands, it picks four distinct entries at random. Item clicks
 * reach itemClickCallBack through ItemClickCallBack.
 */
using UnityEngine;
using System.Collections.Generic;

public class VoiceOpratePage : VoicePageBase
{
    public delegate void ItemClickDelegate(CmdItem data);
    public ItemClickDelegate itemClickCallBack;

    private const int mHotWordsNum = 4;

    [SerializeField]
    private CommondItem mCmdItemOrigin;
    [SerializeField]
    private Transform mItemRoot;
    private List<CommondItem> mCmdItemList = new List<CommondItem>();

    void Start()
    {
        mTop.gameObject.SetActive(true);
        mTopWait.gameObject.SetActive(false);
        mTop.text = "你好";
        mTips.text = "你可以让我做:";
        CreateRecommendItem();
        SetRecommendItemData();
    }

    public void CreateRecommendItem()
    {
        // Runs only while no items exist, so repeated calls reuse the four clones. The template is
        // switched on during cloning so the clones start active, then switched off.
        if (mCmdItemList == null || mCmdItemList.Count < 1)
        {

            mCmdItemOrigin.gameObject.SetActive(true);
            for (int i = 0; i < mHotWordsNum; i++)
            {
                GameObject go = GameObject.Instantiate(mCmdItemOrigin.gameObject);
                Transform itemTransform = go.transform;
                itemTransform.SetParent(mItemRoot);
                itemTransform.localPosition = Vector3.zero;
                itemTransform.localScale = Vector3.one;
                itemTransform.localRotation = Quaternion.Euler(Vector3.zero);
                mCmdItemList.Add(go.GetComponent<CommondItem>());
            }
            mCmdItemOrigin.gameObject.SetActive(false);
        }
    }

    public void SetRecommendItemData()
    {
        List<CmdItem> list = Singleton<CacheVoiceSearchData>.Instance.CmdItems;
        if (list != null)
        {
            // With four or fewer commands, each is shown in order and the surplus items are
            // hidden. A null list leaves the items unchanged.
            if (list.Count <= mHotWordsNum)
            {
                for (int i = 0; i < mHotWordsNum; i++)
                {
                    if (i < list.Count)
                    {
                        mCmdItemList[i].gameObject.SetActive(true);
                        mCmdItemList[i].SetData(list[i]);
                        mCmdItemList[i].itemClickCallBack = ItemClickCallBack;
                    }
                    else
                    {
                        mCmdItemList[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // With more than four commands, four distinct indexes below list.Count are drawn;
                // for example, four of 0 to 9 for ten commands.
                int[] resultArry = GetRandomNum(0, list.Count, mHotWordsNum);
                for (int i = 0; i < mHotWordsNum; i++)
                {
                    mCmdItemList[i].gameObject.SetActive(true);
                    mCmdItemList[i].SetData(list[resultArry[i]]);
                    mCmdItemList[i].itemClickCallBack = ItemClickCallBack;
                }

            }

        }
    }

    private void ItemClickCallBack(CmdItem data)
    {
        if (itemClickCallBack != null)
        {
            itemClickCallBack(data);
        }
    }

    //在指定范围内产生不重复的随机数
    private int[] GetRandomNum(int min, int max, int num)
    {
        int[] result = new int[num];
        Dictionary<int, int> dic = new Dictionary<int, int>();
        while (dic.Count != num)
        {
            int randomNum = UnityEngine.Random.Range(min, max);
            if (!dic.ContainsKey(randomNum))
                dic.Add(randomNum, randomNum);
        }
        int i = 0;
        foreach (KeyValuePair<int, int> pair in dic)
        {
            result[i] = pair.Value;
            i++;
        }
        return result;
    }
}
