/*
 * Shows a greeting and up to four trending search terms on the voice-search page, and passes a
 * tapped term to whoever set itemClickCallBack. Start builds four item copies from a template and
 * registers for the UpdateHotWords message. It then either asks the loader for hot words or fills
 * the items straight from the cache. When the update message arrives, HandleMessage refills the
 * items from the cache. The copies must exist before any fill, because the fill code indexes
 * mHotWordsList directly up to four.
 */
using Google.ProtocolBuffers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VoiceSearchPage : VoicePageBase, IMsgHandle
{
    public delegate void ItemClickDelegate(string data);
    /// <summary>
    /// Set by the owner of this page; a tapped term is dropped while it is null.
    /// </summary>
    public ItemClickDelegate itemClickCallBack;

    /// <summary>
    /// Number of slots that are built and filled; both fill loops assume the list holds exactly
    /// this many items.
    /// </summary>
    private const int mHotWordsNum = 4;
    [SerializeField]
    private HotWordsItem mHotWordsItemOrigin;
    [SerializeField]
    private Transform mItemRoot;
    private List<HotWordsItem> mHotWordsList = new List<HotWordsItem>();

    private void Start()
    {
        mTop.gameObject.SetActive(true);
        mTopWait.gameObject.SetActive(false);
        mTop.text = "你好";
        mTips.text = "听说这些都很好看:";
        CreateRecommendItem();
        // Registering before the load request lets an update message sent by the loader reach this
        // page.
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.UpdateHotWords, this);
        if (Singleton<CacheVoiceSearchData>.Instance.HotWords == null || Singleton<CacheVoiceSearchData>.Instance.HotWords.hotKeywords == null)
        {
            Debuger.Log("load hotwords!");
            DataLoader.Instance.GetHotWordsJsonData();
        }
        else UpdateRecommendItemData();
    }

    public void HandleMessage(MsgID id, Bundle bundle)
    {
        if (id == MsgID.UpdateHotWords)
        {
            UpdateRecommendItemData();
        }
    }

    public void CreateRecommendItem()
    {
        // Builds the slots only once; later calls find the list already filled and do nothing.
        if(mHotWordsList == null || mHotWordsList.Count < 1)
        {
            // The template is switched on so its copies start active, and it is hidden again after
            // the loop so only the copies show.
            mHotWordsItemOrigin.gameObject.SetActive(true);
            for (int i = 0; i < mHotWordsNum; i++)
            {
                GameObject item = GameObject.Instantiate(mHotWordsItemOrigin.gameObject);
                Transform t = item.transform;
                t.SetParent(mItemRoot);
                // After reparenting, the local transform is reset so each copy sits at the root's
                // origin with unit scale and no rotation.
                t.localPosition = Vector3.zero;
                t.localScale = Vector3.one;
                t.localRotation = Quaternion.Euler(Vector3.zero);
                mHotWordsList.Add(item.GetComponent<HotWordsItem>());
            }
            mHotWordsItemOrigin.gameObject.SetActive(false);
        }
    }

    public void UpdateRecommendItemData()
    {
        Debuger.Log("UpdateRecommendItemData");
        if (Singleton<CacheVoiceSearchData>.Instance.HotWords != null && Singleton<CacheVoiceSearchData>.Instance.HotWords.hotKeywords != null)
        {
            string[] datas = Singleton<CacheVoiceSearchData>.Instance.HotWords.hotKeywords;
            Debuger.Log("hotwords length:" + datas.Length);
            // With four terms or fewer, they are shown in order and the leftover slots are hidden;
            // for example, 2 terms fill slots 0 and 1 and hide slots 2 and 3.
            if (datas.Length <= mHotWordsNum)
            {
                for (int i = 0; i < mHotWordsNum; i++)
                {
                    if (i < datas.Length)
                    {
                        mHotWordsList[i].gameObject.SetActive(true);
                        mHotWordsList[i].SetData(datas[i]);
                        // Assigning the callback replaces the previous one, so repeated updates do
                        // not stack handlers.
                        mHotWordsList[i].itemClickCallBack = ItemClickCallBack;
                    }
                    else
                    {
                        mHotWordsList[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // With more than four terms, four distinct indices in [0, Length) are drawn; for
                // example, 10 terms might give 7, 2, 9, 0.
                int[] rands = GetRandomNum(0, datas.Length, mHotWordsNum);
                for (int i = 0; i < mHotWordsNum; i++)
                {
                    mHotWordsList[i].gameObject.SetActive(true);
                    mHotWordsList[i].SetData(datas[rands[i]]);
                    mHotWordsList[i].itemClickCallBack = ItemClickCallBack;
                }
            }
        }
    }

    private void ItemClickCallBack(string words)
    {
        if(itemClickCallBack != null)
            itemClickCallBack(words);
    }

    /// <summary>
    /// Draws integers with Random.Range from min (inclusive) to max (exclusive) until num distinct
    /// keys are collected. The caller passes max - min greater than num.
    /// </summary>
    private int[] GetRandomNum(int min,int max,int num)
    {
        int[] randoms = new int[num];
        Dictionary<int, int> picked = new Dictionary<int, int>();
        while (picked.Count != num)
        {
            var candidate = Random.Range(min, max);
            if (!picked.ContainsKey(candidate))
            {
                picked.Add(candidate, candidate);
            }
        }
        int index = 0;
        foreach (var r in picked)
        {
            randoms[index] = r.Value;
            index++;
        }
        return randoms;
    }
}
