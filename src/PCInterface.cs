/*
 * Desktop implementation of IDeviceInterface. The default scene info comes from a local
 * getDefaultSceneInfo.json through DataLoader, and volume lives only in curVolume. Most other
 * calls do nothing or return false, 0 or an empty string, while Recent recentres through GvrViewer
 * when it exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PCInterface : MonoBase, IDeviceInterface
{
    private int curVolume = 0;

    public string GetSceneFunction()
    {
        return DataLoader.LoadJsonStrFromFile("getDefaultSceneInfo.json");
    }

    public void CheckUrlValid(string videoId)
    {
    }

    public void checkUrlValidCallBack(string data)
    {

    }

    public string ParseVideoUrl(string url, string format, bool isLive)
    {
        return string.Empty;
    }

    public int GetSystemVolume()
    {
        Debuger.Log("GetSystemVolume:" + curVolume);
        return curVolume;
    }

    /// <summary>
    /// Only stores the value and shows the popup, so GetSystemVolume returns the last value set,
    /// starting from 0.
    /// </summary>
    public void SetSystemVolume(int value)
    {
        Debuger.Log("SetSystemVolume:" + value);
        curVolume = value;
        VolumeUIForIOS.show();
    }

    public bool PlayOnMobileNet()
    {
        return false;
    }

    public bool IsNetAvailable()
    {
        return false;
    }

    public void UpdateHistoryProgress(string videoId, string setId, int progress, int duration)
    {
        //nothing
    }

    public int GetVideoHistory(string videoId)
    {
        return 0;
    }

    public string GetVideoSeriesHistoryId(string setId, string[] videoIds)
    {
        return string.Empty;
    }

    public void Quit()
    {
    }

    public void LogEvent(MyJsonClasses.LogData data)
    {
    }

    public void Recent()
    {
        if (GvrViewer.Instance != null)
        {
            GvrViewer.Instance.Recenter();
        }
    }
}
