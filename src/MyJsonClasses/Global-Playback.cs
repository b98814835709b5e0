/**
 * @file Global-Playback.cs
 * @brief 视频播放状态缓存数据
 * @date 2017/09/02
 * @version V1.0.0
 */
using System;
using MyJsonClasses;

namespace MyJsonClasses
{
    // 默认场景时放起视频所需的数据(从安卓主工程获得)
    [Serializable]
    public class JDefaultSceneInfo
    {
        public string scene;
        public int feedType; // 0: 普通视频 2: 剧集视频
        public string videoID; // 视频(合集) ID
        public JVideoItem[] videoItem; // 视频列表
        public string label; // 统计需要的标签
        public int defaultPlayVideoIndex; // 从第几集开始观看
        public int playerOnly; // 是否直接显示播放器（跳过InfoPage）
    }

    /** @brief 全局播放状态类，用于记录一些播放、暂停的视频状态
     *  等全局信息。目前主要应用于，切换到视频主页面后非能恢复到之前播放的状态
    */
    public class CachePlayerData
    {
        /* 这是否重置过了 */
        public static bool IsReseted = false;

        /* 当前播出视频索引 */
        public static int PlayVideoIndex = -1;
        /* 当前播出视频总数 */
        public static int VideoNum;
        /* 视频(合集) ID */
        public static string VideoID;
        /* 视频(合集)类型 */
        public static int VideoType;
        /* 事件跟时间标签 */
        public static string EventLabel;
        /** @brief 视频列表 */
        public static JVideoItem[] VideoList;
        /** @brief 是否直接显示播放器（跳过InfoPage）*/
        public static int PlayerOnly;
        //是否本地视频
        public static int IsLocalVideo;

        /* 构建一个缓存的数据[数据一定要完整] */
        public static bool BuildCacheData(JFeedItem data, string logevent, int defaultPlayVideoIndex = -1, int playerOnly = 0)
        {
            // Every early return comes before any static field is written, so a failed call leaves
            // the previous cache intact.
            if (data == null) {
                Debuger.LogError("[CachePlayerData] BuildCacheData data is null");
                return false;
            }
            int videonum = 0;
            string videoID = string.Empty;
            JVideoItem[] videoList = null;
            // Single and live feeds become a one-entry list wrapping data.video, while set and
            // series feeds reuse the set's own list and id.
            if (data.type == Constant.VIDEOTYPE_SINGLE || data.type == Constant.VIDEOTYPE_LIVE) {   // single video
                if (data.video == null || data.video.video == null) {
                    Debuger.LogError("[CachePlayerData] BuildCacheData data.video is null");
                    return false;
                }
                videonum = 1;
                videoID = data.video.video.id;
                videoList = new JVideoItem[1];
                videoList[0] = data.video;
            } else if (data.type == Constant.VIDEOTYPE_SET || data.type == Constant.VIDEOTYPE_SERIES) { // set or series
                // A set whose videoList is still null is rejected, so callers must fetch the list
                // first.
                if (data.videoSet == null || data.videoSet.videoList == null) {
                    Debuger.LogError("[CachePlayerData] BuildCacheData data.videoSet is null");
                    return false;
                }
                videonum = data.videoSet.videoList.Length;
                videoID = data.videoSet.videoSet.id;
                videoList = data.videoSet.videoList;
            }
            // Any other type arrives here with videonum 0, an empty id and a null list. Each
            // successful call overwrites every shared static except IsReseted.
            VideoNum = videonum;
            VideoType = data.type;
            VideoID = videoID;
            VideoList = videoList;
            EventLabel = logevent;
            // The caller's index is stored unchanged, -1 by default.
            PlayVideoIndex = defaultPlayVideoIndex;
            PlayerOnly = playerOnly;
            // This is read from data.video for every type, so set and series feeds must also carry
            // a video with its info.
            IsLocalVideo = data.video.video.isLocal;
            return true;
        }
    }
}
