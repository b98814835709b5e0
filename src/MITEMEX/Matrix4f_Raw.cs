/*
 * Lays out a 4x4 single-precision matrix as sixteen floats at fixed byte offsets in one 64-byte
 * block.
 */
using System.Runtime.InteropServices;
using Quaternion = UnityEngine.Quaternion;

namespace MITEMEX
{
    [StructLayout(LayoutKind.Explicit, Size = 64)]
    struct Matrix4f_Raw
    {
        /// <summary>
        /// Each offset is the field's index times four, the byte size of a float, so row zero fills
        /// bytes 0 to 15.
        /// </summary>
        [FieldOffset(0 * 4)] public float m00;
        [FieldOffset(1 * 4)] public float m01;
        [FieldOffset(2 * 4)] public float m02;
        [FieldOffset(3 * 4)] public float m03;

        [FieldOffset(4 * 4)] public float m10;
        [FieldOffset(5 * 4)] public float m11;
        [FieldOffset(6 * 4)] public float m12;
        [FieldOffset(7 * 4)] public float m13;

        [FieldOffset(8 * 4)] public float m20;
        [FieldOffset(9 * 4)] public float m21;
        [FieldOffset(10 * 4)] public float m22;
        [FieldOffset(11 * 4)] public float m23;

        /// <summary>
        /// The last row starts at byte 48 and ends at byte 64, matching the declared Size.
        /// </summary>
        [FieldOffset(12 * 4)] public float m30;
        [FieldOffset(13 * 4)] public float m31;
        [FieldOffset(14 * 4)] public float m32;
        [FieldOffset(15 * 4)] public float m33;
    }
}
