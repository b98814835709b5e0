/**
 * @file JsonInfo.cs
 * @brief 与LSP数据交互的Json信息
 * @date 2017/05/30
 * @version V1.0.0
 */
using System;

namespace MyJsonClasses
{
    // 视频列表数据
    [Serializable]
    public class JTabPage
    {
        public string result_code; // 返回码
        public string error_msg; // 错误信息
        public JPageRequestParams param;
        public JTabPageData data;
    }

    [Serializable]
    public class JTabPageData
    {
        public string offset;
        public int perpage;
        public JFeedItem[] feedStream; // 视频列表
    }

    // 主页展示数据
    [Serializable]
    public class JMainPage
    {
        public string result_code; // 返回码
        public string error_msg; // 错误信息
        public JMainPageData data;
    }

    [Serializable]
    public class JMainPageData
    {
        public JFeedItem[] feedStream; // 视频列表
    }

    // JVideoItem和JVideoSetItem的辅助类
    [Serializable]
    public class JFeedItem
    {
        public string filterId; // 过滤器Id
        public int type; // 视频类型 0:普通视频 1:单视频合集 2:剧集视频合集 3:剧集下独立视频 4:直播单视频合集 5:直播视频
        public JVideoItem video; // 单视频时使用
        public JVideoSetItem videoSet; // 视频集合时使用
        public string progress; // 观看历史进度
        public int seriesVideoIndex = -1; // 系列视频集中的序号
    }

    // 单视频
    [Serializable]
    public class JVideoItem
    {
        public JVideoInfo video;
        public JUserInfo user;
        public string filterId; // 过滤器Id
        public int status; // 0：解禁 1：屏蔽
        public int isCollected; // 是否收藏 0：未收藏 1：收藏
        public int isLiked; // 是否点赞 0：未点赞 1：点赞
    }

    // 视频合集
    [Serializable]
    public class JVideoSetItem
    {
        public JVideoSet videoSet;
        public JUserInfo user;
        public string filterId; // 过滤器Id
        public int status; // 0：解禁 1：屏蔽
        public int isCollected; // 是否收藏 0：未收藏 1：收藏
        public int isLiked; // 是否点赞 0：未点赞 1：点赞
        public JVideoItem[] videoList; // 单集列表
    }

    /**
     * JVideoSet type:
     * 0: 单视频 1:单视频合集 2:系列剧 3:视频下一个单视频 4:直播视频合集 5:直播视频
    */
    [Serializable]
    public class JVideoSet
    {
        public string id;
        public string thumbnailUrl; // 视频合集缩略图URL
        public string verticalThumb; // 视频合集竖版缩略图URL
        public string authorId;
        public string authorName;
        public string title; // 视频合集标题
        public string describe;
        public int count = -1;
        public string vRFormat; // VR格式 '2d'：普通视频 '3dh'：立体（水平）视频 '3dv'：立体（垂直）视频
        public int type;
        public int totalEpisode = -1; //剧集集数
    }

    // 视频信息Json数据
    [Serializable]
    public class JVideoInfo
    {
        public string id;
        public string videoUrl; // 视频URL
        public long videoDuration; // 视频时长
        public long videoUploadTime; // 视频上传时间
        public string videoThumbnailUrl; // 视频默认封面URL
        public string verticalThumb; // 视频竖版封面URL
        public int videoPlayCount; // 视频播放量
        public long videoSize; // 视频大小
        public string videoTitle = string.Empty; // 视频标题
        public string videoDescribe = string.Empty; // 视频介绍
        public int videoHeight;
        public int videoWidth;
        public string vRFormat; // VR格式 '2d'：普通视频 '3dh'：立体（水平）视频 '3dv'：立体（垂直）视频
        public string adsPosterUrl; // 广告封面URL
        public string adsPosterDescribe; // 广告封面描述
        public string videoType; // 视频类型
        public string videoTag;
        public string authorId; // 视频作者ID
        public string videoCategoryId; // 视频栏目ID
        public string originalVideo;
        public int likeCount; // 视频被点赞数
        public int collectCount; // 视频被收藏数
        public string downloadUrl; // 视频下载URL
        public string summary; // 视频摘要
        public int isLocal; // 是否存储到本地
    }

    // 用户信息Json数据
    [Serializable]
    public class JUserInfo
    {
        public string id;
        public string name;
        public string email;
        public string phone;
        public string sex;
        public string avatarUrl;
        public string timeStamp;
        public string introduce;
        public string birthday;
    }

    // 标签类型Json数据
    [Serializable]
    public class JTabRequest
    {
        public string request; // 请求为获取某一个tab列表
        public string tag; // 消息的Tag
    }

    // 翻页日志的请求Json
    [Serializable]
    public class JPageRequest
    {
        public string request; // 请求为
        public string tag; // 消息的Tag
        public JPageRequestParams param;
    }

    [Serializable]
    public class JPageRequestParams
    {
        public string pageCategory;
        public string offset;
    }

    // 兼容老版本的翻页请求方法
    [Serializable]
    public class JMainPageRequest
    {
        public string request;
        public string tag;
    }

    // GetVideoSet 请求参数
    [Serializable]
    public class JVideoSetRequest
    {
        public string request;
        public string tag;
        public JVideoSetParam param;
    }

    // GetVideoSet 请求参数param项
    [Serializable]
    public class JVideoSetParam
    {
        public string setId; // 获取视频合集的ID
    }

    [Serializable]
    public class JVideoSetResponse
    {
        public string result_code; // 返回的出错码，如果一切正常则返回为0
        public string error_msg;
        public JFeedItem data;
    }

    [Serializable]
    public class JImageResponseJson
    {
        public string url;
        public string suffix; // enaming that the picture path: xxx/abc.jpg or xxx/abc.png
        public string uri;
    }

    /**
     * @brief 我们与安卓主工程沟通的协议json数据，其中android_event
     *        是具体的事件，data为JSON数据，有关事件的具体说明参考：
     *        《app端安卓主工程协议》.doc
    */
    [Serializable]
    public class JEventJson
    {
        public string android_event;
        public string data;
    }

    // 视频状态请求Json
    [Serializable]
    public class JVideoStatusRequestJson
    {
        public string request;
        public string videoId;
    }

    // 视频状态返回Json
    [Serializable]
    public class JVideoStatusResponseJson
    {
        public int status;
    }
}
