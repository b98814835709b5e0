/**
 * @file JsonStruct.cs
 * @brief 搜索功能中与LSP数据交互的Json信息
 * @date 2017/09/15
 * @version V1.0.0
 */
using System;

namespace MyJsonClasses
{
    // 搜索Json数据
    [Serializable]
    public class JSearchRequest
    {
        /// <summary>
        /// A search request nests keyWords and filterUserId under param.
        /// </summary>
        public string request;
        public JSearchRequestParams param;
    }

    [Serializable]
    public class JSearchRequestParams
    {
        public string keyWords;
        public string filterUserId;
    }

    /// <summary>
    /// Search results wrap feed items in data.videoList, so each hit has the same type, video and
    /// videoSet fields as a feed entry.
    /// </summary>
    [Serializable]
    public class JSearchResponseData
    {
        public JSearchData data;
    }

    [Serializable]
    public class JSearchData
    {
        public MyJsonClasses.JFeedItem[] videoList;
    }
    //--------------------------------------------------------------

    // 获取热词Json数据
    [Serializable]
    public class JGetHotWordsRequest
    {
        public string request;
    }

    /// <summary>
    /// The hot-word reply carries result_code and error_msg beside data, which the search reply
    /// does not.
    /// </summary>
    [Serializable]
    public class JHotWordsData
    {
        public string result_code;
        public string error_msg;
        public JKeyWordsData data;
    }

    [Serializable]
    public class JKeyWordsData
    {
        public string[] hotKeywords;
    }
}
