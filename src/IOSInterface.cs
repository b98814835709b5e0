/*
 * Connects Unity to the iOS host through one native entry point, Call, which takes a function name
 * and a JSON string and returns a string. Requests wrap their arguments in small serializable
 * classes converted with JsonUtility, and replies are parsed back the same way. The host drives
 * the app by calling IOSCallback with an event name and payload, which routes to scene loading,
 * video start, a volume update or a delayed quit. The volume read from or pushed by the host is
 * cached in the static Volume property, and the volume popup is shown on each change.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IOSInterface : MonoBehaviour, IDeviceInterface
{
    [Serializable]
    public class EventBackData
    {
        public string eventName;
        public string eventData;
    }

    /// <summary>
    /// "__Internal" binds this to a function linked into the app binary, so it resolves only in iOS
    /// player builds. Every request passes JSON, or string.Empty when it has no arguments.
    /// </summary>
    [DllImport("__Internal")]
    public static extern string Call(string funcName,string json);

    /// <summary>
    /// Runs once each time this component starts, which tells the host that the scene holding it
    /// has loaded.
    /// </summary>
    void Start()
    {
        Debuger.Log("[IOSInterface] afterSceneLoaded");
        Call("afterSceneLoaded", string.Empty);
    }

    /// <summary>
    /// res is JSON with eventName and eventData, and eventData is itself a JSON string that goes
    /// unchanged to the matching handler. Any other event name is only logged.
    /// </summary>
    public void IOSCallback(string res)
    {
        EventBackData eventData = JsonUtility.FromJson<EventBackData>(res);
        Debuger.LogError("eventName:" + eventData.eventName+" eventData:"+eventData.eventData);
        if (eventData.eventName.Equals("loadScene"))
        {
            loadScene(eventData.eventData);
        }else if(eventData.eventName.Equals("loadVideo"))
        {
            loadVideo(eventData.eventData);
        }
        else if (eventData.eventName.Equals("setSystemVolume"))
        {
            setSystemVolume(eventData.eventData);
        }
        else if (eventData.eventName.Equals("exit"))
        {
            Singleton<MsgManager>.Instance.SendMsg(MsgID.MsgExit, null);
            // Quit runs half a second after MsgExit so that listeners get time to react. The
            // coroutine is dropped if this object is destroyed before the delay ends.
            StartCoroutine(DelayCall(0.5f,()=> {
                Debuger.Log("[IOSInterface] start to quit!");
                Quit();
            }));
        }
    }

    /// <summary>
    /// Waits for the given seconds, then invokes callback; a null callback is skipped.
    /// </summary>
    IEnumerator DelayCall(float delay,Action callback)
    {
        yield return new WaitForSeconds(delay);
        if (null != callback)
        {
            callback();
        }
    }

    public string GetSceneFunction()
    {
        string jsonString = Call("getSceneFunction", string.Empty);
        Debuger.Log("[IOSInterface] GetSceneFunction:" + jsonString);
        return jsonString;
    }

    [Serializable]
    public class CheckUrlValidData
    {
        public string videoId;
        public string objName;
        public string callBack;
    }
    /// <summary>
    /// The request names this GameObject and the callback method so the host can reply later; the
    /// reply arrives in checkUrlValidCallBack.
    /// </summary>
    public void CheckUrlValid(string id)
    {
        CheckUrlValidData checkUrlValid = new CheckUrlValidData();
        checkUrlValid.videoId = id;
        checkUrlValid.objName = gameObject.name;
        checkUrlValid.callBack = "checkUrlValidCallBack";
        Debuger.Log("[IOSInterface] CheckUrlValid:" + checkUrlValid.ToString());
        Call("checkUrlValid", JsonUtility.ToJson(checkUrlValid));
    }

    [Serializable]
    public class checkUrlValidCallBackData
    {
        public int status;
    }
    /// <summary>
    /// The host's reply carries only an integer status, which is passed through to PlayerManager
    /// unchanged.
    /// </summary>
    public void checkUrlValidCallBack(string data)
    {
        checkUrlValidCallBackData callbackdata = JsonUtility.FromJson<checkUrlValidCallBackData>(data);
        Debuger.Log("[IOSInterface] checkUrlValidCallBack:" + callbackdata.ToString());

        PlayerManager.Instance.CheckUrlValidResponse(callbackdata.status);
    }
    [Serializable]
    public class UrlCheck
    {
        public string url;
        public string format;
        public bool isLive;
    }
    [Serializable]
    public class RealUrl
    {
        public string url;
    }
    /// <summary>
    /// Sends url, format and the live flag as one JSON object, and returns only the url field of
    /// the reply.
    /// </summary>
    public string ParseVideoUrl(string url, string format, bool isLive)
    {
        UrlCheck urlCheck = new UrlCheck();
        urlCheck.url = url;
        urlCheck.format = format;
        urlCheck.isLive = isLive;
        RealUrl realUrl = JsonUtility.FromJson<RealUrl>(Call("parseVideoUrl", JsonUtility.ToJson(urlCheck)));
        Debuger.Log("[IOSInterface] ParseVideoUrl:" + realUrl.url.ToString());
        return realUrl.url;
    }

    [Serializable]
    public class SystemVolume
    {
        public int volume;
    }
    /// <summary>
    /// This property is written by GetSystemVolume and by host-pushed setSystemVolume, but not by
    /// SetSystemVolume.
    /// </summary>
    public static int Volume { get; set; }
    public int GetSystemVolume()
    {
        string volume = Call("getMediaVolume", string.Empty);
        SystemVolume vol = JsonUtility.FromJson<SystemVolume>(volume);

        Debuger.Log("[IOSInterface] GetSystemVolume:" + vol.ToString());

        Volume = vol.volume;
        return vol.volume;
    }

    /// <summary>
    /// Asks the host to change the volume and shows the popup. Volume stays at its old value until
    /// the host reports back or GetSystemVolume is called.
    /// </summary>
    public void SetSystemVolume(int value)
    {
        SystemVolume vol = new SystemVolume();
        vol.volume = value;
        Debuger.Log("[IOSInterface] SettSystemVolume:" + value);
        Call("adjustMediaVolume", JsonUtility.ToJson(vol));

        VolumeUIForIOS.show();
    }

    public bool PlayOnMobileNet()
    {//不支持流量播放 只支持wifi播放
        return false;
    }

    public bool IsNetAvailable()
    {
        return false;
    }

    [Serializable]
    public class VideoProgressInfo
    {
        public string videoId;
        public float progress;
    }
    /// <summary>
    /// Progress is sent as a fraction of the duration, not as a position: currentpos 30 with
    /// duration 120 sends 0.25. setId is not sent. Float division by a zero duration gives NaN or
    /// infinity rather than throwing an exception.
    /// </summary>
    public void UpdateHistoryProgress(string videoId, string setId, int currentpos, int duration)
    {
        VideoProgressInfo progressInfo = new VideoProgressInfo();
        progressInfo.videoId = videoId;
        progressInfo.progress = (float)currentpos / (float)duration;
        Call("updatePlayedTime", JsonUtility.ToJson(progressInfo));

    }

    [Serializable]
    public class VideoInfo
    {
        public string videoId;
    }
    [Serializable]
    public class VideoHistoryInfo
    {
        public int history;
    }
    /// <summary>
    /// Returns 0 when the reply parses to null, and otherwise the history value exactly as the host
    /// gives it.
    /// </summary>
    public int GetVideoHistory(string videoId)
    {
        VideoInfo info = new VideoInfo();
        info.videoId = videoId;
        VideoHistoryInfo historyInfo = JsonUtility.FromJson<VideoHistoryInfo>(Call("getVideoHistory", JsonUtility.ToJson(info)));
        if (null == historyInfo)
        {
            Debuger.Log("[IOSInterface] GetVideoHistory:can not find the history which id is " + videoId);
            return 0;
        }
        return historyInfo.history;
    }

    public string GetVideoSeriesHistoryId(string setId, string[] videoIds)
    {
        return string.Empty;
    }
    [Serializable]
    public class LogEventData
    {
        public string eventName;
        public string label;
        public string id;
        public long duration;
    }
    /// <summary>
    /// Renames the LogData fields to the keys the host reads (eventName, label, id, duration); null
    /// input sends nothing.
    /// </summary>
    public void LogEvent(MyJsonClasses.LogData logdata)
    {
        if (logdata == null)
            return;
        LogEventData data = new LogEventData();
        data.eventName = logdata.logEvent;
        data.label = logdata.logLabel;
        data.id = logdata.logID;
        data.duration = logdata.logDuration;
        Call("onLogEvent", JsonUtility.ToJson(data));
        Debuger.Log("[IOSInterface] LogEvent");
    }

    public void Quit()
    {
        Debuger.Log("[IOSInterface] Quit");
        Call("quit", string.Empty);
    }
    public void Recent()
    {
        if (GvrViewer.Instance != null)
        {
            GvrViewer.Instance.Recenter();
        }
    }
    [Serializable]
    public class SceneInfo
    {
        public string sceneName;
    }
    /// <summary>
    /// Falls back to the play scene when data parses to null. A request for the active scene is
    /// ignored, and any name other than the play or chooser scene is only logged. For example,
    /// {"sceneName":"MovieUI_DX"} received while in VideoScene loads MovieUI_DX.
    /// </summary>
    public void loadScene(string data)
    {
        Debuger.Log("[IOSInterface] loadScene:" + data);
        SceneInfo scene = JsonUtility.FromJson<SceneInfo>(data);
        string nextScene = Constant.MoviePlaySceneName;
        if (null == scene)
        {
            Debuger.LogError("[IOSInterface] loadScene: the SceneInfo is null");
        }
        else
        {
            nextScene = scene.sceneName;
        }

        string curScene = SceneManager.GetActiveScene().name;
        if (nextScene.Equals(curScene))
        {
            Debuger.Log("the scene is not changed!");
        }
        else if (nextScene.Equals(Constant.MoviePlaySceneName) || nextScene.Equals(Constant.MovieChooseSceneName))
        {
            SceneManager.LoadScene(nextScene);
        }
        else
        {
            Debuger.LogError("the scene is not exist:" + nextScene);
        }
    }
    /// <summary>
    /// The parsed JDefaultSceneInfo fields go straight to VideoPlayerApi.StartPlayVideo; null info
    /// stops here with an error log.
    /// </summary>
    public void loadVideo(string data)
    {
        Debuger.Log("[IOSInterface] loadVideo:" + data);
        MyJsonClasses.JDefaultSceneInfo info = JsonUtility.FromJson<MyJsonClasses.JDefaultSceneInfo>(data);
        if (null == info)
        {
            Debuger.LogError("[IOSInterface] loadVideo: the JDefaultSceneInfo is null");
            return;
        }
        VideoPlayerApi.PlayerApi.StartPlayVideo(info.videoID, info.videoItem, info.label, info.feedType, info.defaultPlayVideoIndex,info.playerOnly);
    }

    /// <summary>
    /// This is a host-initiated change, so it only caches the value and shows the popup. It does
    /// not call adjustMediaVolume back, which would echo the change.
    /// </summary>
    public void setSystemVolume(string data)
    {
        SystemVolume vol = JsonUtility.FromJson<SystemVolume>(data);
        if (null != vol)
        {
            Volume = vol.volume;
            VolumeUIForIOS.show();
            Debuger.Log("[IOSInterface] setSystemVolume:" + Volume);
        }
    }
}
