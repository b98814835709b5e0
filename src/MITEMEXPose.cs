using System.Runtime.InteropServices;
using UnityEngine;

[StructLayout(LayoutKind.Sequential)]
public struct MITEMEXPose
{
    /// <summary>
    /// The 3D position.
    /// </summary>
    public Vector3 position;

    /// <summary>
    /// The quaternion orientation.
    /// </summary>
    public Quaternion orientation;
}
