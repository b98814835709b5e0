/*
 * Static wrappers that pass playback-history reads and writes to the device interface, with video
 * items reduced to arrays of their ids.
 */
using UnityEngine;
using System;
using MyJsonClasses;

class HistoryHelper
{
    public static void SetVideoHistory(string id, string setId, long positionMs, long durationMs)
    {
        // A position or duration equal to -int.MaxValue skips the write; all other values are cast
        // down to int for the device call.
        if (positionMs == -int.MaxValue || durationMs == -int.MaxValue)
        {
            return;
        }
        InterFaceFactory.Device.UpdateHistoryProgress(id, setId, (int)positionMs, (int)durationMs);
    }

    public static long GetVideoHistory(string id)
    {
        return InterFaceFactory.Device.GetVideoHistory(id);
    }

    public static string GetLastPlayedVideoIdInSetSeries(string setId, JVideoItem[] videos)
    {
        int arrLength = videos.Length;

        // Ids keep list order, and a null item or video in the array throws here.
        string[] videoIds = new string[arrLength];
        for (int i = 0; i < arrLength; i++)
        {
            videoIds[i] = videos[i].video.id;
        }

        return InterFaceFactory.Device.GetVideoSeriesHistoryId(setId, videoIds);
    }
}

[Serializable]
public class VideoSetProgress
{
    public string videoId;
    public int progress;
}
