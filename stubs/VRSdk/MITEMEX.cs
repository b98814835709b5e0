// Stand-in for the MITEMEX VR SDK: its manager and display, camera rig, device parameters and native structs.
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace MITEMEX
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector2i
    {
        public int x;
        public int y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Sizei
    {
        public int w;
        public int h;
    }
}

/// <summary>
/// The head-mounted display as the SDK reports it. The host plays the head: SetHeadRotation.
/// </summary>
public class MITEMEXDisplay
{
    private readonly TrackedHead mHead = new TrackedHead();

    public bool isPresent
    {
        get { return true; }
    }

    /// <summary>The head rotation after recentring (yaw 0 = where the head looked at the last recentre).</summary>
    public Quaternion headRotation
    {
        get { return mHead.Recentred; }
    }

    /// <summary>Sets the head rotation the sensors report (called by the host).</summary>
    public void SetHeadRotation(Quaternion rotation)
    {
        mHead.SetRaw(rotation);
    }

    /// <summary>Makes the current head yaw the new straight ahead.</summary>
    public void RecenterPoseYaw()
    {
        mHead.RecenterYaw();
    }
}

/// <summary>
/// On the camera rig: brings up the SDK; its display exists from the first time a manager is enabled.
/// </summary>
public class MITEMEXManager : MonoBehaviour
{
    public static MITEMEXDisplay display { get; private set; }

    static MITEMEXManager()
    {
        EngineHost.Resetting += () => display = null;
    }

    private void OnEnable()
    {
        if (display == null)
        {
            display = new MITEMEXDisplay();
        }
    }
}

/// <summary>
/// The camera rig: its CenterEyeAnchor and LeftEyeAnchor follow the display's recentred head rotation.
/// </summary>
public class MITEMEXCameraRig : MonoBehaviour
{
    public Transform centerEyeAnchor;
    public Transform leftEyeAnchor;

    private void Awake()
    {
        centerEyeAnchor = FindOrCreate("CenterEyeAnchor");
        leftEyeAnchor = FindOrCreate("LeftEyeAnchor");
    }

    private void Update()
    {
        MITEMEXDisplay display = MITEMEXManager.display;
        if (display == null)
        {
            return;
        }
        Quaternion head = transform.rotation * display.headRotation;
        if (centerEyeAnchor != null)
        {
            centerEyeAnchor.rotation = head;
        }
        if (leftEyeAnchor != null)
        {
            leftEyeAnchor.rotation = head;
        }
    }

    private Transform FindOrCreate(string anchorName)
    {
        Transform found = FindDescendant(transform, anchorName);
        if (found != null)
        {
            return found;
        }
        GameObject go = new GameObject(anchorName);
        go.transform.SetParent(transform, false);
        return go.transform;
    }

    private static Transform FindDescendant(Transform parent, string childName)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == childName)
            {
                return child;
            }
            Transform deeper = FindDescendant(child, childName);
            if (deeper != null)
            {
                return deeper;
            }
        }
        return null;
    }
}

/// <summary>
/// Device parameters: whether this device is one of the models listed as too weak.
/// </summary>
public class MITEMEXModeParms : MonoBehaviour
{
    /// <summary>The model name the device reports (set by the host; empty by default).</summary>
    public static string DeviceModel = string.Empty;

    /// <summary>Device models that get the low-quality scene.</summary>
    public string[] blacklist = new string[0];

    static MITEMEXModeParms()
    {
        EngineHost.Resetting += () => DeviceModel = string.Empty;
    }

    public bool IsAndroidDeviceInBlacklist()
    {
        if (blacklist == null || string.IsNullOrEmpty(DeviceModel))
        {
            return false;
        }
        return Array.IndexOf(blacklist, DeviceModel) >= 0;
    }
}
