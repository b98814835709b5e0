/*
 * Shows several short links in one Text, separated by "、", and works out which one the gaze hit
 * from where the eye raycast struck the BoxCollider. SetData builds the text, cutting each entry
 * to five characters plus "..", and stores the raw entries. On selection, the hit's horizontal
 * position becomes a fraction of the collider width. GetClickText maps that fraction onto a
 * character count and walks the entries to find the one covering it.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
[RequireComponent(typeof(VRInteractiveItem))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(VRBtnSelect))]

public class LinkText : MonoBehaviour
{

    public delegate void LinkTextClickDelegate(string text);
    public LinkTextClickDelegate clickLinkTextCallBack;

    [SerializeField]
    Text mContent;
    int maxItemNum = 3;
    int maxPerWordLength = 5;
    /// <summary>
    /// The caller's total character width for the line. GetClickText scales the click fraction by
    /// it, so it must fit the shown text for clicks to land on the right entry.
    /// </summary>
    int maxWordsNum;
    string[] linkData;
    void Awake()
    {
        this.gameObject.GetComponent<VRBtnSelect>().OnSelected += LinkText_OnSelected;
    }

    void LinkText_OnSelected()
    {
        VREyeRaycaster eyeRay = GameObject.Find(Constant.CameraName).GetComponent<VREyeRaycaster>();
        float boxwidth = this.gameObject.GetComponent<BoxCollider>().size.x;
        float offect = boxwidth / 2;
        if (eyeRay != null)
        {
            Vector3 hit = eyeRay.m_interPoint;
            Vector3 localPoint = this.transform.InverseTransformPoint(hit);
            Debuger.LogError("localPoint:" + localPoint.ToString());
            // The collider is taken as centred on the transform, so adding half its width maps the
            // left edge to 0 and the right edge to 1. For example, width 10 and local x -2.5 give
            // 0.25.
            float percent = (localPoint.x + offect) / boxwidth;
            string str = GetClickText(percent);
            Debug.LogError("clickLinkTextCallBack:" + str);
            if (!string.IsNullOrEmpty(str) && clickLinkTextCallBack != null)
            {
                clickLinkTextCallBack(str);
            }
        }
    }

    public void SetData(string[] data, int max_words_num, int max_item_num = 3)
    {
        linkData = data;
        string rContent = string.Empty;
        for (int i = 0; i < data.Length && i < max_item_num; i++)
        {
            rContent += GetSubStrByNum(data[i], maxPerWordLength);
            // No separator follows the last shown entry, whether it ends data or is the
            // max_item_num-th one.
            if (i != data.Length - 1 && i != max_item_num - 1)
            {
                rContent += "、";
            }
        }
        mContent.text = rContent;
        mContent.color = new Color(198.0f / 255, 255.0f / 255, 156.0f / 255,1f);
        maxItemNum = max_item_num;
        maxWordsNum = max_words_num;
    }

    string GetClickText(float percent)
    {
        if (linkData == null || linkData.Length < 1)
            return string.Empty;
        // Separators are not counted in the running total. For example, maxWordsNum 12 and percent
        // 0.5 give clickpoint 6. With entries of lengths 3 and 8, the totals are 3 and then 8, so
        // the second entry is returned.
        float clickPosition = maxWordsNum * percent;
        int clickpoint = (int)(clickPosition);
        int i = 0;
        int temppoint = 0;
        for (; i < linkData.Length; i++)
        {
            if (i == maxItemNum)
            {
                // A click past all visible entries returns the last visible one. If the list is
                // shorter than maxItemNum and nothing matched, an empty string is returned and no
                // callback fires.
                return linkData[maxItemNum - 1];
            }
            else
            {
                temppoint += linkData[i].Length > maxPerWordLength ? maxPerWordLength : linkData[i].Length;
                if (clickpoint <= temppoint)
                {
                    return linkData[i];
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Text at or under length is returned unchanged, and longer text is cut and marked with "..".
    /// Null or empty input comes back as is.
    /// </summary>
    public static string GetSubStrByNum(string origin, int length)
    {
        //no need cut
        if (!string.IsNullOrEmpty(origin))
        {
            if (origin.Length <= length)
                return origin;
            return origin.Substring(0, length) + "..";
        }
        return origin;
    }
}
