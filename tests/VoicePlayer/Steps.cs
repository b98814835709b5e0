// Steps shared by the voice and player tests: listening on a voice page, saying words, playing by voice.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public static class Steps
{
    /// <summary>Gazes the voice (commands) or search button; the page opens 0.6 s after the gaze completes.</summary>
    public static void Listen(HomeScene home, bool search)
    {
        World.Gaze(search ? home.SearchBtn : home.VoiceBtn, 1.1f);
        World.LookAway();
        World.Run(0.6f);
    }

    public static void Say(string words, float seconds = 2.5f)
    {
        Assert.True(World.Host.Say(words));
        World.Run(seconds);
    }

    /// <summary>Opens the home screen, says "播放" + title on the command page and waits for playback.</summary>
    public static PlayerScene Play(string title)
    {
        HomeScene home = World.OpenHome();
        Listen(home, false);
        Say("播放" + title, 6f);
        Assert.Equal(Constant.MoviePlaySceneName, SceneManager.GetActiveScene().name);
        return World.Player;
    }

    /// <summary>A local video file of the given length, played from the offline tab ("打开离线").</summary>
    public static PlayerScene PlayLocal(long ms, out string path)
    {
        path = Path.Combine(World.Host.LocalFolder, "a.mp4");
        using (FileStream f = File.Create(path))
        {
            f.SetLength(ms);
        }
        HomeScene home = World.OpenHome();
        Listen(home, false);
        Say("打开离线");
        World.Gaze(home.ImagePage.transform.Find("Container1/TabImageItem10/PlayBtn"), 1.1f);
        World.LookAway();
        World.Run(0.5f);
        return World.Player;
    }

    public static Transform Page(HomeScene home, string prefab)
    {
        return home.VoiceSearchRoot.Find(prefab + "(Clone)");
    }

    /// <summary>Titles of the visible tiles on the visible container of a results or category page.</summary>
    public static string[] Shown(Component page)
    {
        Transform container = page.GetComponentsInChildren<CanvasGroup>().First(g => g.name.StartsWith("Container") && g.alpha == 1).transform;
        return container.GetComponentsInChildren<TabImageController>().Where(t => t.GetComponent<CanvasGroup>().alpha == 1).Select(t => t.mText.text).ToArray();
    }

    /// <summary>Turns the head to a point given in the target's own space.</summary>
    public static void LookAtPoint(Transform target, Vector3 local)
    {
        Transform eye = GameObject.Find(Constant.CameraName).transform;
        World.Head(Quaternion.LookRotation(target.TransformPoint(local) - eye.position));
    }

    public static string Source()
    {
        return World.Host.Player.Source;
    }
}
