// Stand-in for the game engine's asset loading (UnityEngine.Resources, TextAsset, AudioClip).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Files are typed by extension, with .json and .txt tried before images and .wav, and cached
    /// by path. Load&lt;T&gt; casts the first asset found, so a same-named asset of another type
    /// gives null, where Unity returns the asset of type T.
    /// </summary>
    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text ?? "";
        }

        public string text
        {
            get { return m_Text; }
        }

        public override string ToString()
        {
            return m_Text;
        }
    }

    public sealed class AudioClip : Object
    {
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        internal static void Clear()
        {
            s_Loaded.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        // A prefab the host registered, else a file under the Resources folder beside the binaries.
        public static Object Load(string path)
        {
            GameObject prefab;
            if (EngineHost.s_Prefabs.TryGetValue(path, out prefab) && prefab != null)
            {
                return prefab;
            }
            Object asset;
            if (s_Loaded.TryGetValue(path, out asset) && asset != null)
            {
                return asset;
            }
            asset = LoadFile(path);
            if (asset != null)
            {
                s_Loaded[path] = asset;
            }
            return asset;
        }

        private static Object LoadFile(string path)
        {
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string assetName = Path.GetFileName(path);
            foreach (string ext in new[] { ".json", ".txt" })
            {
                if (File.Exists(basePath + ext))
                {
                    return new TextAsset(File.ReadAllText(basePath + ext, Encoding.UTF8)) { name = assetName };
                }
            }
            foreach (string ext in new[] { ".png", ".jpg" })
            {
                if (File.Exists(basePath + ext))
                {
                    Texture2D tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(basePath + ext));
                    tex.name = assetName;
                    return tex;
                }
            }
            if (File.Exists(basePath + ".wav"))
            {
                return new AudioClip { name = assetName };
            }
            return null;
        }
    }
}
