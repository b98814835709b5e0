// Starts each test from a clean engine with the phone-host stand-in, the scenes and prefabs
// registered, and acts as the user: gaze, speech, head pose.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    public static PhoneHost Host;
    public static HomeScene Home;
    public static PlayerScene Player;

    /// <summary>A fresh engine on the given platform, the host installed, scenes and prefabs registered.</summary>
    public static PhoneHost Start(RuntimePlatform platform = RuntimePlatform.Android)
    {
        EngineHost.Reset();
        typeof(InstanceCache).GetField("mDataCenter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ((System.Collections.IDictionary)typeof(TextureItemBase).GetField("mTextureCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        foreach (FieldInfo field in typeof(MyJsonClasses.CachePlayerData).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            field.SetValue(null, field.FieldType.IsValueType ? System.Activator.CreateInstance(field.FieldType) : null);
        }
        MyJsonClasses.CachePlayerData.PlayVideoIndex = -1;
        Application.platform = platform;
        Home = null;
        Player = null;
        Host = PhoneHost.Install("{\"scene\":\"" + Constant.MovieChooseSceneName + "\"}");
        HomeScene.RegisterPrefabs();
        PlayerScene.RegisterPrefabs();
        EngineHost.RegisterScene(Constant.MovieChooseSceneName, () => Home = HomeScene.Create());
        EngineHost.RegisterScene(Constant.MoviePlaySceneName, () => Player = PlayerScene.Create());
        return Host;
    }

    /// <summary>Loads the home scene and waits until its tabs and home page have come from the host.</summary>
    public static HomeScene OpenHome()
    {
        SceneManager.LoadScene(Constant.MovieChooseSceneName);
        Run(1f);
        return Home;
    }

    public static void Run(float seconds)
    {
        EngineHost.Run(seconds);
    }

    /// <summary>Turns the head so that the eye looks at the target's collider, then waits.</summary>
    public static void Gaze(Component target, float seconds = 1.5f)
    {
        LookAt(target);
        Run(seconds);
    }

    public static void LookAt(Component target)
    {
        Transform eye = GameObject.Find(Constant.CameraName).transform;
        Collider collider = target.GetComponent<Collider>();
        Vector3 center = target.transform.position;
        if (collider is BoxCollider)
        {
            center = target.transform.TransformPoint(((BoxCollider)collider).center);
        }
        else if (collider is SphereCollider)
        {
            center = target.transform.TransformPoint(((SphereCollider)collider).center);
        }
        Head(Quaternion.LookRotation(center - eye.position));
    }

    /// <summary>Looks away from every object (straight up).</summary>
    public static void LookAway()
    {
        Head(Quaternion.Euler(-89f, 0f, 0f));
        Run(0.1f);
    }

    /// <summary>Sets the head pose so that the recentred head rotation is the given one.</summary>
    public static void Head(Quaternion wanted)
    {
        MITEMEXDisplay display = MITEMEXManager.display;
        display.SetHeadRotation(Quaternion.identity);
        Quaternion offset = display.headRotation;
        display.SetHeadRotation(Quaternion.Inverse(offset) * wanted);
    }

    /// <summary>What the user would see of the log: the lines that contain the text.</summary>
    public static List<string> Logged(string text)
    {
        return EngineHost.Log.Where(line => line.Contains(text)).ToList();
    }

    public static T Find<T>(string name) where T : Component
    {
        GameObject go = GameObject.Find(name);
        return go == null ? null : go.GetComponent<T>();
    }
}
