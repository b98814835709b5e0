/*
 * Small shared helpers: time text for the player and creating pages from Resources prefabs.
 */
using UnityEngine;

public class DXUtil
{
    /// <summary>
    /// 毫秒转为 mm:ss，超过一小时为 h:mm:ss
    /// </summary>
    public static string Millisecond2TimeString(long millisecond)
    {
        // Zero or negative input gives "00:00", and integer division drops leftover milliseconds.
        long seconds = millisecond > 0 ? millisecond / 1000 : 0;
        long hours = seconds / 3600;
        long minutes = seconds % 3600 / 60;
        seconds = seconds % 60;
        // Example: 3,725,000 ms gives 3725 s, which is 1 h, 2 min and 5 s, so "1:02:05". 65,000 ms
        // has no hours and gives "01:05".
        if (hours > 0)
        {
            return string.Format("{0}:{1:00}:{2:00}", hours, minutes, seconds);
        }
        return string.Format("{0:00}:{1:00}", minutes, seconds);
    }

    /// <summary>
    /// 从Resources加载预制并实例化到parent下
    /// </summary>
    public static GameObject CreateGameObject(string path, Transform parent)
    {
        GameObject prefab = Resources.Load(path) as GameObject;
        if (prefab == null)
        {
            Debuger.LogError("can not find the resource:" + path);
            // The caller gets null and must check it before using the result.
            return null;
        }
        GameObject go = Object.Instantiate(prefab, parent);
        // The local transform is reset, so the copy sits at the parent's origin with unit scale
        // and no rotation, whatever the prefab holds.
        Transform t = go.transform;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
        t.localRotation = Quaternion.Euler(Vector3.zero);
        return go;
    }
}
