// Stand-in for the game engine's scene loading (UnityEngine.SceneManagement.SceneManager, Scene).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// A name with no host-registered builder still becomes active and empties the scene, where
    /// Unity logs an error for a scene not in the build and loads nothing.
    /// </summary>
    public struct Scene
    {
        internal Scene(string sceneName)
        {
            name = sceneName;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        private static string s_Active = "";
        private static string s_Pending;

        // Takes effect at the end of the current (or next) frame.
        public static void LoadScene(string sceneName)
        {
            s_Pending = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_Active);
        }

        internal static void Clear()
        {
            s_Active = "";
            s_Pending = null;
        }

        // Every root object not kept by DontDestroyOnLoad goes, then the new scene is built.
        internal static void RunPendingLoad()
        {
            if (s_Pending == null)
            {
                return;
            }
            string sceneName = s_Pending;
            s_Pending = null;
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in EngineHost.s_Objects)
            {
                if (!go.m_Destroyed && go.transform.parent is null && !go.m_DontDestroyOnLoad)
                {
                    roots.Add(go);
                }
            }
            foreach (GameObject go in roots)
            {
                Object.DestroyImmediate(go);
            }
            s_Active = sceneName;
            Action build;
            if (EngineHost.s_Scenes.TryGetValue(sceneName, out build))
            {
                try
                {
                    build();
                }
                catch (Exception ex)
                {
                    EngineHost.LogException(ex);
                }
            }
        }
    }
}
