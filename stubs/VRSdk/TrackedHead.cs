// Stand-in for the head tracking inside the VR SDKs: the head rotation the host sets, with yaw recentring.
using UnityEngine;

/// <summary>
/// The head rotation as the sensors report it (set by the host) and the yaw taken as straight ahead.
/// </summary>
internal sealed class TrackedHead
{
    private Quaternion mRaw = Quaternion.identity;
    private float mZeroYaw;

    internal void SetRaw(Quaternion rotation)
    {
        mRaw = rotation;
    }

    /// <summary>The head rotation with the recentred yaw as zero.</summary>
    internal Quaternion Recentred
    {
        get { return Quaternion.Euler(0f, -mZeroYaw, 0f) * mRaw; }
    }

    /// <summary>Makes the current head yaw the new straight ahead; pitch and roll stay.</summary>
    internal void RecenterYaw()
    {
        mZeroYaw = mRaw.eulerAngles.y;
    }
}
