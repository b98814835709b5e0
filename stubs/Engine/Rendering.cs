// Stand-in for the game engine's rendering objects (UnityEngine.Texture2D, Material, Renderer, Camera, Light, Animator, AudioSource...); nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        static long sNextHandle = 0x1000;
        /// <summary>
        /// The value only counts up from 0x1000 and points at nothing, unlike the driver handle
        /// Unity returns, so it must not be handed to native code.
        /// </summary>
        readonly IntPtr mNativePtr = new IntPtr(Interlocked.Increment(ref sNextHandle));

        public int width { get; protected set; }
        public int height { get; protected set; }

        protected Texture()
        {
        }

        // A handle of its own for every texture, as the graphics driver would give.
        public IntPtr GetNativeTexturePtr()
        {
            return mNativePtr;
        }
    }

    public class Texture2D : Texture
    {
        // What ReadPixels reads from; the host sets it (there is no render target here).
        public static Texture2D ActiveSource;

        Color[] mPixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            // The format and mipChain arguments are ignored and pixels stay full floats, so
            // GetPixel returns exactly what SetPixel stored. Unity rounds to the format's 8-bit
            // channels.
            this.width = width;
            this.height = height;
            mPixels = new Color[width * height];
        }

        // (0, 0) is the bottom-left pixel; coordinates outside are clamped.
        public Color GetPixel(int x, int y)
        {
            if (mPixels.Length == 0)
            {
                return new Color();
            }
            // Coordinates are always clamped here. Unity clamps or repeats them according to the
            // texture's wrap mode.
            x = Math.Clamp(x, 0, width - 1);
            y = Math.Clamp(y, 0, height - 1);
            return mPixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                mPixels[y * width + x] = color;
            }
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            Texture2D src = ActiveSource;
            if (src is null)
            {
                return;
            }
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y;
                    if (sx >= 0 && sy >= 0 && sx < src.width && sy < src.height)
                    {
                        SetPixel(destX + x, destY + y, src.mPixels[sy * src.width + sx]);
                    }
                }
            }
        }

        static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        // Decodes a PNG (8-bit, not interlaced, grey, grey+alpha, RGB or RGBA); false for anything else.
        public bool LoadImage(byte[] data)
        {
            // Only PNG is decoded here. Unity's LoadImage also takes JPG, and PNGs with palettes,
            // other bit depths or interlacing.
            if (data == null || data.Length < 8 || !data.AsSpan(0, 8).SequenceEqual(PngSignature))
            {
                return false;
            }
            int w = 0, h = 0, channels = 0;
            var idat = new MemoryStream();
            int pos = 8;
            while (pos + 8 <= data.Length)
            {
                int length = ReadInt(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (length < 0 || start + length > data.Length)
                {
                    return false;
                }
                if (type == "IHDR")
                {
                    w = ReadInt(data, start);
                    h = ReadInt(data, start + 4);
                    byte bitDepth = data[start + 8], colorType = data[start + 9], interlace = data[start + 12];
                    channels = colorType switch { 0 => 1, 2 => 3, 4 => 2, 6 => 4, _ => 0 };
                    if (bitDepth != 8 || interlace != 0 || channels == 0 || w <= 0 || h <= 0)
                    {
                        return false;
                    }
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, start, length);
                }
                else if (type == "IEND")
                {
                    break;
                }
                pos = start + length + 4;
            }
            if (channels == 0)
            {
                return false;
            }
            int stride = w * channels;
            var raw = new byte[h * (stride + 1)];
            try
            {
                idat.Position = 0;
                using var z = new ZLibStream(idat, CompressionMode.Decompress);
                int read = 0, n;
                while (read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0)
                {
                    read += n;
                }
                if (read < raw.Length)
                {
                    return false;
                }
            }
            catch (InvalidDataException)
            {
                return false;
            }
            var pixels = new Color[w * h];
            var prev = new byte[stride];
            var line = new byte[stride];
            for (int row = 0; row < h; row++)
            {
                int filter = raw[row * (stride + 1)];
                Array.Copy(raw, row * (stride + 1) + 1, line, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int left = i >= channels ? line[i - channels] : 0;
                    int up = prev[i];
                    int upLeft = i >= channels ? prev[i - channels] : 0;
                    int add = filter switch
                    {
                        1 => left,
                        2 => up,
                        3 => (left + up) / 2,
                        4 => Paeth(left, up, upLeft),
                        _ => 0
                    };
                    line[i] = (byte)(line[i] + add);
                }
                int y = h - 1 - row;
                for (int x = 0; x < w; x++)
                {
                    int p = x * channels;
                    float r, g, b, a = 1f;
                    if (channels <= 2)
                    {
                        r = g = b = line[p] / 255f;
                        if (channels == 2)
                        {
                            a = line[p + 1] / 255f;
                        }
                    }
                    else
                    {
                        r = line[p] / 255f;
                        g = line[p + 1] / 255f;
                        b = line[p + 2] / 255f;
                        if (channels == 4)
                        {
                            a = line[p + 3] / 255f;
                        }
                    }
                    pixels[y * w + x] = new Color(r, g, b, a);
                }
                (prev, line) = (line, prev);
            }
            width = w;
            height = h;
            mPixels = pixels;
            return true;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        static int ReadInt(byte[] d, int i)
        {
            return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
        }

        // An 8-bit RGBA PNG of the pixels, top row first.
        public byte[] EncodeToPNG()
        {
            // The output is RGBA whatever format the texture was made with. Unity's output follows
            // the texture's format.
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = mPixels[y * width + x];
                    raw.WriteByte(ToByte(c.r));
                    raw.WriteByte(ToByte(c.g));
                    raw.WriteByte(ToByte(c.b));
                    raw.WriteByte(ToByte(c.a));
                }
            }
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(z);
            }
            var ihdr = new byte[13];
            WriteInt(ihdr, 0, width);
            WriteInt(ihdr, 4, height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            var png = new MemoryStream();
            png.Write(PngSignature);
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte ToByte(float f)
        {
            return (byte)Math.Round(Mathf.Clamp01(f) * 255f);
        }

        static void WriteInt(byte[] d, int i, int v)
        {
            d[i] = (byte)(v >> 24);
            d[i + 1] = (byte)(v >> 16);
            d[i + 2] = (byte)(v >> 8);
            d[i + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteInt(head, 0, data.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc32(head, 4, 4, 0xFFFFFFFFu);
            crc = Crc32(data, 0, data.Length, crc) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            WriteInt(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        static uint[] sCrcTable;

        static uint Crc32(byte[] data, int offset, int count, uint crc)
        {
            if (sCrcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                sCrcTable = table;
            }
            for (int i = offset; i < offset + count; i++)
            {
                crc = sCrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset = Vector2.zero;
        public Vector2 mainTextureScale = Vector2.one;

        /// <summary>
        /// Unity's Material has no parameterless constructor and needs a shader or another
        /// material. This one gives a white material with no texture.
        /// </summary>
        public Material()
        {
        }
    }

    public class Renderer : Component
    {
        Material mMaterial;

        public bool enabled { get; set; } = true;

        // This renderer's own material, made on first use.
        public Material material
        {
            get
            {
                // Unity's getter copies the renderer's shared material on first use. Here a blank
                // Material is made when none was set, and an assigned one is returned as it is.
                if (mMaterial is null)
                {
                    mMaterial = new Material();
                }
                return mMaterial;
            }
            set { mMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in EngineHost.ActiveComponents<Camera>())
                {
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, bool> mBools;

        public void SetBool(string name, bool value)
        {
            // Any name is stored, and an unknown name reads as false. Unity warns about parameters
            // that the controller does not define.
            mBools ??= new Dictionary<string, bool>();
            mBools[name] = value;
        }

        public bool GetBool(string name)
        {
            return mBools != null && mBools.TryGetValue(name, out bool value) && value;
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        // What was played last and how many plays there were, for the host to see.
        public AudioClip lastPlayedClip { get; private set; }
        public int playCount { get; private set; }

        public void Play()
        {
            lastPlayedClip = clip;
            playCount++;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            // volumeScale is ignored here, while Unity scales the one-shot's loudness by it.
            lastPlayedClip = clip;
            playCount++;
        }
    }
}
