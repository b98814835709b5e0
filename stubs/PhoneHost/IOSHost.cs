// Stand-in for the iOS app side that answers IOSInterface's native Call (through the native plug-in's SetManagedCall).
using System;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
using UnityEngine;

public partial class PhoneHost
{
    delegate IntPtr NativeCall(IntPtr funcName, IntPtr json);

    [DllImport("__Internal")]
    static extern void SetManagedCall(IntPtr handler);

    static NativeCall nativeCall; // kept alive: the native library holds its function pointer
    static IntPtr lastAnswer;     // the native side copies it before the next call frees it

    static void RegisterNativeCall()
    {
        if (nativeCall == null)
        {
            nativeCall = OnNativeCall;
            SetManagedCall(Marshal.GetFunctionPointerForDelegate(nativeCall));
        }
    }

    static IntPtr OnNativeCall(IntPtr funcName, IntPtr json)
    {
        string answer = "";
        try
        {
            if (Current != null)
            {
                answer = Current.IOSCall(Marshal.PtrToStringUTF8(funcName), Marshal.PtrToStringUTF8(json)) ?? "";
            }
        }
        catch (Exception e)
        {
            // An exception must not cross the native frame; the script gets an empty answer.
            Debug.LogError("[PhoneHost] iOS Call failed: " + e.Message);
        }
        Marshal.FreeCoTaskMem(lastAnswer);
        lastAnswer = Marshal.StringToCoTaskMemUTF8(answer);
        return lastAnswer;
    }

    string IOSCall(string func, string json)
    {
        Note(func, json);
        JObject args = string.IsNullOrEmpty(json) ? new JObject() : JObject.Parse(json);
        string videoId = (string)args["videoId"];
        switch (func)
        {
            case "getSceneFunction":
                return DefaultSceneInfo;
            case "checkUrlValid":
                Post((string)args["objName"], (string)args["callBack"], Json(new { status = VideoStatus(videoId) }));
                break;
            case "parseVideoUrl":
                return Json(new { url = PlayableUrl((string)args["url"]) });
            case "getMediaVolume":
                return Json(new { volume = MediaVolume });
            case "adjustMediaVolume":
                MediaVolume = Math.Clamp((int)args["volume"], 0, 15);
                break;
            case "updatePlayedTime":
            {
                float progress = (float)args["progress"];
                Item video;
                if (!float.IsNaN(progress) && videoId != null && videos.TryGetValue(videoId, out video))
                {
                    int duration = video.sec * 1000;
                    SaveHistory(videoId, null, progress >= 1f ? int.MaxValue : (int)(Math.Max(0f, progress) * duration), duration);
                }
                break;
            }
            case "getVideoHistory":
                return Json(new { history = HistoryOf(videoId) });
        }
        return "";
    }
}
