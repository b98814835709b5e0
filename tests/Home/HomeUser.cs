// What the user of the home screen does and sees: tabs, tiles, pages and the host's requests.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class HomeUser
{
    public static Transform FirstTab(int i)
    {
        return World.Home.Tabs.mFirstOrderTabContainer.Find("FirstOrderTabItem" + i);
    }

    public static Transform SecondTab(int i)
    {
        return World.Home.Tabs.mSecondOrderTabContainer.Find("SecondOrderTabItem" + i);
    }

    /// <summary>Titles of the tabs shown in a tab row.</summary>
    public static List<string> Tabs(Transform container)
    {
        return Enumerable.Range(0, container.childCount).Select(container.GetChild)
            .Where(t => t.gameObject.activeSelf && t.name.Contains("Item")).Select(t => t.Find("Text").GetComponent<Text>().text).ToList();
    }

    /// <summary>Gazes a first-order tab, then (when given) a second-order one, and waits for the page.</summary>
    public static void Open(int first, int second = -1)
    {
        Gaze(FirstTab(first));
        if (second >= 0)
        {
            Gaze(SecondTab(second));
        }
        World.Run(1f);
    }

    /// <summary>Lays the item's row out (the layout group's part), gazes it, then looks away.</summary>
    public static void Gaze(Component target, float seconds = 1.5f)
    {
        if (target.transform.parent.name.Contains("Tabs") || target.transform.parent.name.StartsWith("Container") || target.transform.parent.name == "Items")
        {
            Build.Layout(target.transform.parent);
        }
        World.Gaze(target, seconds);
        World.LookAway();
    }

    public static TabImageController Tile(int container, int j)
    {
        return World.Home.ImagePage.transform.Find("Container" + container + "/TabImageItem" + container + j).GetComponent<TabImageController>();
    }

    public static TabImageController MainTile(int j)
    {
        return World.Home.MainPage.transform.Find("Tiles/MainTile" + j).GetComponent<TabImageController>();
    }

    /// <summary>The titles of the tiles shown in a category container.</summary>
    public static List<string> Shown(int container)
    {
        return Enumerable.Range(0, 6).Select(j => Tile(container, j)).Where(t => t.GetComponent<CanvasGroup>().alpha == 1f).Select(t => t.mText.text).ToList();
    }

    public static Transform Button(Component tile, string name)
    {
        return tile.transform.Find(name);
    }

    /// <summary>How many requests for that path the host got.</summary>
    public static int Requests(string path)
    {
        return World.Host.Calls.Count(c => c.StartsWith("httpRequest(") && c.Contains("\"" + path + "\""));
    }

    public static Transform InfoPage()
    {
        Transform root = World.Home.InfoPageRoot;
        return root.childCount == 0 ? null : root.GetChild(root.childCount - 1);
    }

    /// <summary>Gazes the player's exit button and waits until the home scene is back.</summary>
    public static HomeScene ExitPlayer()
    {
        // Looking down shows the control panel in front of the eye; then look just below the exit
        // button (nothing there), so that no other button's Out empties the ring, then at it.
        World.Head(Quaternion.Euler(60f, 0f, 0f));
        World.Run(0.3f);
        Transform eye = GameObject.Find(Constant.CameraName).transform;
        World.Head(Quaternion.LookRotation(World.Player.ExitButton.transform.position + new Vector3(0f, -3f, 0f) - eye.position));
        World.Run(0.1f);
        World.Gaze(World.Player.ExitButton, 1.5f);
        World.LookAway();
        World.Run(1.5f);
        return World.Home;
    }

    public static string Message()
    {
        return World.Home.MsgContainer.gameObject.activeSelf ? World.Home.MsgText.text : null;
    }
}
