/**
 * @file LaunchAndroidActivity.cs
 * @brief 用于启动另外一个Android Activity的实例
 * @date 2017/01/22
 * @version V1.0.0
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

/// <summary>
/// Filling the gaze slider asks the current Android activity, through Unity's Java bridge, to run
/// its onLaunchAndroid method with two fixed string arguments.
/// </summary>
public class LaunchAndroidActivity : MonoBehaviour
{
    // Slider 组件用于通过目光凝视确认选择
    public SelectionSlider m_slider;
    public Text m_text; // 指示文字
    // 首先需要说明的是，Android中的Activity类似于Windows中的窗口
    public string activityNameFrom = "com.unity3d.player.vrstandardassets.UnityPlayActivity"; // 从这个UnityActivity
    public string activityNameTo = "com.unity3d.player.vrstandardassets.MainActivity"; // 切换到这个JavaActivity
    public string staticFuncName = "Call"; // JavaActivity中用于调用的静态函数名, 必须是静态函数

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the handler attached only while the
    /// object is enabled, so repeated enable cycles never stack duplicate handlers.
    /// </summary>
    private void OnEnable()
    {
        m_slider.OnBarFilled += OnLaunch;
    }

    private void OnDisable()
    {
        m_slider.OnBarFilled -= OnLaunch;
    }

    // 用于响应OnBarFill函数
    private void OnLaunch()
    {
        Debuger.Log("From:" + activityNameFrom + " to:" + activityNameTo);
        /* 首先要实例化一个远端的UnityPlayer类, 并获得其currentActivity指定的
         * AndroidJavaObject实例, 之后再调用AndroidJavaObject所实例化的JavaObject的成员
         */
        AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        // 获得currentActivity组件, 这是一个ActivityObject的实例
        AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");

        // 调用主Activity的onLaunchAndroid函数
        activity.Call("onLaunchAndroid", new object[] {
            "apkToLaunch", "arg2"
        });
    }
}
