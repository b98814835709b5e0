/*
 * Declares a rectangle with position at byte zero and size at byte eight, plus eye indices.
 */
using System.Runtime.InteropServices;

namespace MITEMEX
{
    [StructLayout(LayoutKind.Explicit)]
    public struct Recti
    {
        [FieldOffset(0)] public Vector2i Pos;
        [FieldOffset(8)] public Sizei Size;
    }

    public enum Eye
    {
        Left = 0,
        Right = 1,
        Count = 2
    }
}
