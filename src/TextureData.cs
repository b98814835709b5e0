/*
 * Holds a texture together with a use counter starting at zero.
 */
using UnityEngine;

public class TextureData
{
    public Texture tex;
    public int usedTimes = 0;
}
