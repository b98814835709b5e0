/*
 * Connects Unity to the Android host activity. Every outgoing request goes through the static Call
 * helpers, which look up UnityPlayer.currentActivity and invoke a Java method by name. The host
 * calls AndroidCallback with a JSON event to report a network change, show a toast, reset to the
 * chooser scene or exit. The video status check is asynchronous: the host is given this
 * GameObject's name and a callback method name, and answers later through checkUrlValidCallBack,
 * which passes the status on to PlayerManager.
 */
using System;
using UnityEngine;

public class AndroidInterface : MonoBehaviour, IDeviceInterface
{
    /// <summary>
    /// Only the "no network" state is reported at startup; every later change arrives through
    /// AndroidCallback.
    /// </summary>
    void Start()
    {
        Debuger.Log("Application.internetReachability : " + Application.internetReachability);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Singleton<MsgManager>.Instance.SendMsg(MsgID.NetUnavailable, null);
        }
        Debuger.Log("Unity Log: AnfroidInterface Start:" + name);
    }

    /// <summary>
    /// The host reaches this by GameObject name. param is JSON parsed into JEventJson:
    /// android_event selects the branch and data carries the payload, such as the network state for
    /// net_Change or the toast text for show_msg. An unrecognised event falls through every branch
    /// and does nothing.
    /// </summary>
    public void AndroidCallback(string param)
    {
        Debuger.Log("[AndroidInterface.AndroidCallback()] : " + param);
        MyJsonClasses.JEventJson json = JsonUtility.FromJson<MyJsonClasses.JEventJson>(param);
        if (json.android_event == Constant.EVENT_NET_CHANGE)
        {//网络状态修改消息
            Bundle bundle = new Bundle();
            bundle.SetValue<String>("netstate", json.data);
            Singleton<MsgManager>.Instance.SendMsg(MsgID.MsgWifiChanged,bundle);
        }else if(json.android_event == Constant.EVENT_SHOW_MSG)
        {//弱提示信息
            CommonAllert.Show(json.data);
        }
        else if (json.android_event == Constant.EVENT_RESET)
        {//重置信息
            UnityEngine.SceneManagement.SceneManager.LoadScene(Constant.MovieChooseSceneName);
        }
        else if (json.android_event == Constant.EVENT_EXIT)
        {//退出信息
            // MsgExit is sent before the activity finishes, so its listeners run while Unity is
            // still alive.
            Singleton<MsgManager>.Instance.SendMsg(MsgID.MsgExit, null);
            Call("finish");
        }
    }

    public string GetSceneFunction()
    {
        return Call<String>("getDefaultSceneInfo");
    }

    public void CheckUrlValid(string videoId)
    {
        MyJsonClasses.JVideoStatusRequestJson json = new MyJsonClasses.JVideoStatusRequestJson();
        json.request = "/video/status";
        json.videoId = videoId;
        // The host replies asynchronously by calling checkUrlValidCallBack on the object with this
        // name, so the GameObject must keep its name and still exist when the reply arrives.
        Call("httpRequest", new object[] { gameObject.name, "checkUrlValidCallBack", JsonUtility.ToJson(json) });
    }

    public void checkUrlValidCallBack(string data)
    {
        MyJsonClasses.JVideoStatusResponseJson json = JsonUtility.FromJson<MyJsonClasses.JVideoStatusResponseJson>(data);
        PlayerManager.Instance.CheckUrlValidResponse(json.status);
    }

    public string ParseVideoUrl(string url, string format, bool isLive)
    {
        return Call<String>("parseVideoUrl",url, format,isLive);
    }

    public int GetSystemVolume()
    {
        return Call<int>("getMediaVolume");
    }

    public void SetSystemVolume(int value)
    {
        Call("adjustMediaVolume", value);
    }

    public bool PlayOnMobileNet()
    {//非流量缓存播放
        return Call<Boolean>("playOnMobileNet");
    }

    /// <summary>
    /// Wi-Fi or LAN counts as available. On carrier data, the result is whatever the host's
    /// playOnMobileNet returns. Any other reachability value leaves ret false.
    /// </summary>
    public bool IsNetAvailable()
    {
        bool ret = false;
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                ret = false;
                break;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                ret = PlayOnMobileNet();
                break;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                ret = true;
                break;
            default:
                break;
        }
        return ret;
    }

    public void UpdateHistoryProgress(string videoId,string setId,int progress,int duration)
    {
        // progress and duration reach Java unchanged, with no conversion on this side.
        Call("updateHistoryProgress", videoId, setId,progress, duration);
    }

    public int GetVideoHistory(string videoId)
    {
        return Call<int>("getVideoHistory", videoId);
    }

    public string GetVideoSeriesHistoryId(string setId,string[] videoIds)
    {
        return Call<String>("getVideoSeriesHistoryId", setId,videoIds);
    }

    public void Quit()
    {
        Call("finish");
    }

    public void LogEvent(MyJsonClasses.LogData data)
    {
        if (data == null)
            return;
        Call("onLogEvent", data.logEvent, data.logLabel, data.logID, data.logDuration);
    }

    /// <summary>
    /// Recentres only the yaw through MITEMEXManager.display and then sets CachePlayerData.IsReseted.
    /// With no display present, neither step happens.
    /// </summary>
    public void Recent()
    {
        if (MITEMEXManager.display != null)
        {
            MITEMEXManager.display.RecenterPoseYaw();
            MyJsonClasses.CachePlayerData.IsReseted = true;
        }
    }

    /// <summary>
    /// Because a string[] converts to object[], each string in param becomes its own Java argument
    /// rather than one array argument.
    /// </summary>
    public static void CallAndroidFunction(string funcName, string[] param)
    {
        Debuger.Log("Unity CallAndroidFunction");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call(funcName, param);
    }

    /// <summary>
    /// A fresh AndroidJavaClass and activity lookup are made on every call. T must be a type that
    /// AndroidJavaObject.Call can return, such as string, int or bool.
    /// </summary>
    public static T Call<T>(string funcName, params object[] param)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        return jo.Call<T>(funcName, param);
    }

    public static void Call(string funcName, params object[] param)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call(funcName, param);
    }
}
