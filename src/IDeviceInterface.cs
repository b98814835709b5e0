/*
 * What the scripts ask of the device they run on; AndroidInterface, IOSInterface and PCInterface
 * implement it, and InterFaceFactory.Device hands out the one of the running platform.
 */
public interface IDeviceInterface
{
    string GetSceneFunction();
    void CheckUrlValid(string videoId);
    string ParseVideoUrl(string url, string format, bool isLive);
    int GetSystemVolume();
    void SetSystemVolume(int value);
    bool PlayOnMobileNet();
    bool IsNetAvailable();
    void UpdateHistoryProgress(string videoId, string setId, int progress, int duration);
    int GetVideoHistory(string videoId);
    string GetVideoSeriesHistoryId(string setId, string[] videoIds);
    void Quit();
    void LogEvent(MyJsonClasses.LogData data);
    void Recent();
}
