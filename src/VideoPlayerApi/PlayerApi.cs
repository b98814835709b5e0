#if UNITY_EDITOR
using LitJson;
#endif
using MyJsonClasses;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace VideoPlayerApi
{
    public class PlayerApi
    {
        public static void StartPlayVideo(JFeedItem data, LogData logdata, int defaultPlayVideoIndex = -1, int playerOnly = 0)
        {
            
            InterFaceFactory.Device.LogEvent(logdata);
            int result = CheckFeedItem(data);

            if (result == 0)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Singleton<MsgManager>.Instance.SendMsg(MsgID.NetUnavailable, null);
                    return;
                }
            }
            else if (result == -1)
            {
                return;
            }

            string event_label = (logdata == null) ? "u3d_home_page" : logdata.logEvent;
            if (CachePlayerData.BuildCacheData(data, event_label, defaultPlayVideoIndex, playerOnly))
            {
                Singleton<MsgManager>.Instance.SendMsg(MsgID.LoadVideoScene, null);
                SceneManager.LoadScene(Constant.MoviePlaySceneName);
            }
            else
            {
                Debuger.LogError("[VideoPlayerApi] StartPlayVideo error");
            }

        }
        public static void StartPlayVideo(string videoid, JVideoItem[] videoitem, string logevent, int videotype, int defaultvideoindex = -1, int playeronly = 0)
        {
            
            Debuger.Assert(videoitem != null && videoitem[0].video.videoUrl != null && videoitem[0].video.videoUrl != string.Empty);
            Debuger.Log("Unity MainUIController StartPlayVideo :" + videoitem.Length + " " + videoitem[0].video.videoUrl);

            String curScence = SceneManager.GetActiveScene().name;

            if (curScence.Equals(Constant.MoviePlaySceneName))
            {
                if (videoid.Equals(CachePlayerData.VideoID))
                {
                    if (videoitem.Length == 1 || CachePlayerData.PlayVideoIndex == defaultvideoindex)
                    {
                        PlayerManager.Instance.ReLoadCacheVideo();
                        return;
                    }
                }

            }
            //cache data
            CachePlayerData.VideoNum = videoitem.Length;
            CachePlayerData.VideoType = videotype;
            CachePlayerData.VideoID = videoid;
            CachePlayerData.VideoList = videoitem;
            CachePlayerData.EventLabel = logevent;
            CachePlayerData.PlayVideoIndex = defaultvideoindex;
            CachePlayerData.PlayerOnly = playeronly;
            CachePlayerData.IsLocalVideo = videoitem[0].video.isLocal;


            if (curScence.Equals(Constant.MoviePlaySceneName))
            {
                PlayerManager.Instance.ReLoadCacheVideo();
            }
            else
            {
                SceneManager.LoadScene(Constant.MoviePlaySceneName);
            }

        }
        //-1 error 0 http 1 localfile
        public static int CheckFeedItem(JFeedItem data)
        {
            if (data == null || data.video == null || data.video.video == null)
            {
                return -1;
            }

            return data.video.video.isLocal;
        }
        


    }
}
