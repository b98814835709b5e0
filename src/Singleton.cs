/*
 * Scene-independent singleton behaviour: Instance finds the one object of T, or creates an object
 * named after T holding it, and keeps it across scene loads.
 */
using UnityEngine;

namespace Belrefen.VRPlayer
{
    /// <summary>
    /// The namespace of the player's shared services; Singleton itself stays global so that
    /// every script can reach it.
    /// </summary>
    internal static class VRPlayerNamespace
    {
    }
}

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}
