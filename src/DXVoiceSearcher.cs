/*
 * Unity-side wrapper around an Android Java speech recognizer. Init creates the Java object with
 * the current activity and registers this GameObject's name plus callback method names on four
 * Java-side events. Results then arrive as Unity messages to the private CallBack methods, which
 * forward them to the public delegates. Init must run before SetAutoStopMode, StartListening or
 * StopListening, which call straight into the Java object.
 */
using UnityEngine;

public class DXVoiceSearcher : MonoBehaviour
{
    public delegate void OnResultParaseHandler();
    public delegate void ResultParaseSuccessHandler(string result);
    public delegate void ResultParaseErrorHandler(string errorcode);
    public delegate void OnVolumeChangedHandler(float volume);

    public OnResultParaseHandler OnResultParaseEvent = null;
    public ResultParaseSuccessHandler ResultParaseSuccessEvent = null;
    public ResultParaseErrorHandler ResultParaseErrorEvent = null;
    public OnVolumeChangedHandler OnVolumeChangedEvent = null;

    private AndroidJavaObject voiceResearcher;
    /// <summary>
    /// Keeps the Java object from being created and registered twice.
    /// </summary>
    private bool isInit = false;


    public void Init()
    {
        if (isInit)
            return;
        voiceResearcher = new AndroidJavaObject("com.belrefen.vr.daxiang.video.sogovoice.DXVoiceSearcher");
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        voiceResearcher.Call("init", new object[] { activity });
        InitResearcherEvent();

        isInit = true;
    }

    private void InitResearcherEvent()
    {
        // Each line looks up a named Java event and adds this GameObject's name and a method name
        // as its target. Renaming the GameObject or these methods stops delivery.
        voiceResearcher.Call<AndroidJavaObject>("getDXVoiceSearcherEvent", new object[] { "ResultParaseSuccessEvent" }).Call("addMethod", new object[] { gameObject.name, "ResultParaseSuccessCallBack" });
        voiceResearcher.Call<AndroidJavaObject>("getDXVoiceSearcherEvent", new object[] { "OnResultParaseEvent" }).Call("addMethod", new object[] { gameObject.name, "OnResultParaseCallBack" });
        voiceResearcher.Call<AndroidJavaObject>("getDXVoiceSearcherEvent", new object[] { "ResultParaseErrorEvent" }).Call("addMethod", new object[] { gameObject.name, "ResultParaseErrorCallBack" });
        voiceResearcher.Call<AndroidJavaObject>("getDXVoiceSearcherEvent", new object[] { "OnVoiceChangedEvent" }).Call("addMethod", new object[] { gameObject.name, "OnVoiceChangedCallBack" });
    }

    public void SetAutoStopMode(bool isautostop)
    {
        Debuger.Log("SetAutoStopMode");
        // The flag is sent as text; bool.ToString gives "True" or "False".
        voiceResearcher.Call("isAutoStopListen", new object[] { isautostop.ToString() });
    }

    public void StartListening()
    {
        Debuger.Log("startListening");
        voiceResearcher.Call("startListening", new object[] { });
    }

    public void StopListening()
    {
        Debuger.Log("stopListening");
        voiceResearcher.Call("stopListening", new object[] { });
    }

    /// <summary>
    /// Called by name from the Java side. A delegate is null when nothing has subscribed to it.
    /// </summary>
    void ResultParaseSuccessCallBack(string result)
    {
        Debuger.Log("result:" + result);
        if (ResultParaseSuccessEvent != null)
        {
            ResultParaseSuccessEvent(result);
        }
    }

    void OnResultParaseCallBack()
    {
        Debuger.Log("onresult");
        if (OnResultParaseEvent != null)
        {
            OnResultParaseEvent();
        }
    }

    void ResultParaseErrorCallBack(string msg)
    {
        Debuger.Log("onresulterror:" + msg);
        if (ResultParaseErrorEvent != null)
        {
            ResultParaseErrorEvent(msg);
        }
    }

    void OnVoiceChangedCallBack(string volume)
    {
        // float.Parse uses the current culture and throws on non-numeric text. The value is
        // divided by 100, so "45" becomes 0.45.
        float volumef = float.Parse(volume);
        volumef = volumef / 100f;
        if (OnVolumeChangedEvent != null)
        {
            OnVolumeChangedEvent(volumef);
        }
    }
}
