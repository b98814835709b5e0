/*
 * Appends a coloured run of comma-separated links to a UI Text and gives each link an invisible
 * clickable box. Box positions come from character counts, not from the rendered text: every
 * character is treated as one equal slot in a grid with a fixed number of characters per line and
 * a fixed number of lines. SetData resets the text and old boxes, and InitLinkData turns each link
 * into a rectangle measured from the top-left. CreateALinkTextItem then splits rectangles that
 * wrap and adds a LinkTextItem whose clicks are forwarded to clickLinkTextCallBack.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// 按字数计算各个link文本的位置，并为其创建点击区域
/// </summary>
[RequireComponent(typeof(Text))]
public class LinkTextSpecial : MonoBehaviour
{
    public delegate void LinkTextClickDelegate(string text);
    public LinkTextClickDelegate clickLinkTextCallBack;
    private Text mContent;
    private float _width;
    private float _height;
    private int _maxWordsPerLine;
    private int _totalLines;

    public void SetData(string content, string linktext, float w, float h, int maxwordsperline, int totallines)
    {
        _width = w;
        _height = h;
        _totalLines = totallines;
        _maxWordsPerLine = maxwordsperline;
        mContent = gameObject.GetComponent<Text>();
        // Old link boxes are removed first so repeated calls do not stack colliders. Unity's
        // Destroy takes effect at the end of the frame.
        foreach (LinkTextItem item in GetComponentsInChildren<LinkTextItem>())
        {
            Destroy(item.gameObject);
        }
        // Links appear only when all visible characters fit the grid; for example, 34 per line and
        // 2 lines allow 68. A null or empty link string takes this branch before any division by
        // sizes that may be zero.
        if (string.IsNullOrEmpty(linktext) || (content + linktext).Length>maxwordsperline*totallines )
        {
            mContent.text = content;
        }
        else
        {
            mContent.text = content + string.Format("<color=#C6FF9CFF>{0}</color>", linktext);
            InitLinkData(content, linktext);
        }
    }

    private struct LinkData
    {
        public string linkContext;
        public Vector2 lowerLeftCorner; //左下角像素位置
        public Vector2 upperRightCorner; //右上角像素位置
    }

    private void InitLinkData(string content, string linktext)
    {
        int n = content.Length;
        float lineHeight = _height / _totalLines;
        string[] linktextList = null;
        if (linktext == null)
        {
            mContent.text = content;
            return;
        }
        else
        {
            // Each piece split on the full-width comma becomes one link, and the comma after it is
            // counted inside that link's box.
            linktextList = linktext.Split('，');
            int textIndex = n;
            for (int i = 0; i < linktextList.Length; i++)
            {
                //通过计算得到当前链接文本的位置
                LinkData linkData = new LinkData();
                linkData.linkContext = linktextList[i];
                int nowLine = textIndex / _maxWordsPerLine;
                float xleft = (textIndex % _maxWordsPerLine) * _width / _maxWordsPerLine;
                float yleft = (nowLine + 1) * lineHeight;
                textIndex += linkData.linkContext.Length;
                if (i != linktextList.Length - 1)
                {
                    textIndex += 1;  //加上中间的符号
                }
                nowLine = textIndex / _maxWordsPerLine;
                float xright = (textIndex % _maxWordsPerLine) * _width / _maxWordsPerLine;
                float yright = nowLine * lineHeight;
                linkData.lowerLeftCorner = new Vector2(xleft, yleft);
                linkData.upperRightCorner = new Vector2(xright, yright);
                CreateALinkTextItem(linkData);
            }
        }
    }

    //如果超出范围,做分隔处理
    private void CreateALinkTextItem(LinkData data)
    {
        if (data.lowerLeftCorner.x > data.upperRightCorner.x)
        {
            //两行的处理, 在右边添上一行
            LinkData ldata1 = new LinkData();
            ldata1.linkContext = data.linkContext;
            ldata1.lowerLeftCorner = data.lowerLeftCorner;
            ldata1.upperRightCorner = new Vector2(_width, ldata1.lowerLeftCorner.y - _height / _totalLines);
            CreateALinkTextItem(ldata1);

            //在左边添上一行
            LinkData ldata2 = new LinkData();
            ldata2.linkContext = data.linkContext;
            ldata2.upperRightCorner = data.upperRightCorner;
            ldata2.lowerLeftCorner = new Vector2(0, ldata2.upperRightCorner.y + _height / _totalLines);
            CreateALinkTextItem(ldata2);
        }
        else
        {
            GameObject go = new GameObject("LinkTextItem");
            Transform itemTransform = go.transform;
            itemTransform.parent = transform;
            itemTransform.localPosition = Vector3.zero;
            itemTransform.localScale = Vector3.one;
            BoxCollider bbox = go.AddComponent<BoxCollider>();
            LinkTextItem lt = go.AddComponent<LinkTextItem>();
            lt.Init(data.linkContext);
            lt.clickLinkTextCallBack += (content) =>
            {
                if (clickLinkTextCallBack != null)
                {
                    clickLinkTextCallBack(content);
                }
            };
            float xsize = data.upperRightCorner.x - data.lowerLeftCorner.x;
            float ysize = data.lowerLeftCorner.y - data.upperRightCorner.y;
            bbox.size = new Vector3(xsize, ysize, 0);
            float xpos = (data.upperRightCorner.x + data.lowerLeftCorner.x) / 2;
            float ypos = (data.lowerLeftCorner.y + data.upperRightCorner.y) / 2;
            // Converts top-left coordinates with y pointing down into offsets from the object's
            // local origin with y pointing up. The first example's centre (44, 1.325) becomes (10,
            // 1.325).
            bbox.center = new Vector3(xpos - _width / 2, -ypos + _height / 2);
        }
    }
}
