// Stand-in for the phone app that hosts the engine: its Android activity, folders, history store and message delivery.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The host model. Its public lower-case methods are the activity methods the scripts reach through
/// the Android bridge (UnityPlayer.currentActivity); the PascalCase members are for tests and the example.
/// </summary>
public partial class PhoneHost
{
    public class HistoryEntry
    {
        public string VideoId;
        public string SetId;
        public int Position; // ms; int.MaxValue when finished
        public int Duration;
    }

    class Message
    {
        public int Due;
        public string Tag, Target, Method, Arg;
    }

    class Runner : MonoBehaviour
    {
        internal PhoneHost Host;

        void Update()
        {
            Host.Tick();
        }
    }

    static bool hooked;
    static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
    const string UnityPlayerClass = "com.unity3d.player.UnityPlayer";
    const string VoiceSearcherClass = "com.belrefen.vr.daxiang.video.sogovoice.DXVoiceSearcher";

    readonly List<Message> pending = new List<Message>();
    readonly bool ownsRoot;
    Runner runner;

    public static PhoneHost Current { get; private set; }
    public string DefaultSceneInfo;
    public string Root { get; private set; }
    public string LocalFolder { get { return Path.Combine(Root, "local"); } }
    public string DownloadFolder { get { return Path.Combine(Root, "download"); } }
    public string ThumbFolder { get { return Path.Combine(Root, "thumbs"); } }
    public int MediaVolume = 8;
    public bool PlayOnMobileNet;
    public int AnswerFrames = 1; // frames an HTTP answer takes to reach the scripts (a slow network takes more)
    public readonly List<string> Calls = new List<string>();
    public readonly List<HistoryEntry> History = new List<HistoryEntry>(); // most recently updated last
    public MediaPlayer Player { get; private set; }
    public VoiceSearcher Recogniser { get; private set; }

    PhoneHost(string defaultSceneInfo, string root)
    {
        DefaultSceneInfo = defaultSceneInfo;
        ownsRoot = root == null;
        Root = root ?? Path.Combine(Path.GetTempPath(), "phonehost-" + Guid.NewGuid().ToString("N"));
        foreach (string folder in new[] { LocalFolder, DownloadFolder, ThumbFolder })
        {
            Directory.CreateDirectory(folder);
        }
        LoadCatalogue();
    }

    public static PhoneHost Install(string defaultSceneInfo = null, string root = null)
    {
        if (!hooked)
        {
            EngineHost.Resetting += Drop;
            hooked = true;
        }
        Drop();
        PhoneHost host = new PhoneHost(defaultSceneInfo, root);
        AndroidBridge.SetStatic(UnityPlayerClass, "currentActivity", host);
        AndroidBridge.RegisterClass(VoiceSearcherClass, args => host.Recogniser = new VoiceSearcher(host));
        RegisterNativeCall();
        Current = host;
        return host;
    }

    static void Drop()
    {
        PhoneHost host = Current;
        Current = null;
        if (host == null)
        {
            return;
        }
        host.pending.Clear();
        if (host.runner != null)
        {
            UnityEngine.Object.Destroy(host.runner.gameObject);
        }
        if (host.ownsRoot)
        {
            try
            {
                Directory.Delete(host.Root, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>The host sends an event to AndroidInterface.AndroidCallback (one frame later).</summary>
    public void SendAndroidEvent(string androidEvent, string data)
    {
        Post("InterfaceObject", "AndroidCallback", Json(new { android_event = androidEvent, data = data }));
    }

    /// <summary>The host sends an event to IOSInterface.IOSCallback (one frame later).</summary>
    public void SendIOSEvent(string eventName, string eventData)
    {
        Post("InterfaceObject", "IOSCallback", Json(new { eventName = eventName, eventData = eventData }));
    }

    /// <summary>The user speaks; false when the recogniser is not listening.</summary>
    public bool Say(string words)
    {
        return Recogniser != null && Recogniser.Hear(words);
    }

    public void RecogniserError(string code)
    {
        if (Recogniser != null)
        {
            Recogniser.Fail(code);
        }
    }

    // ---- Message delivery: replies reach the scripts by SendMessage a frame later, as UnitySendMessage does.

    internal void Post(string target, string method, string arg, string tag = null, int frames = 1)
    {
        pending.Add(new Message { Due = Time.frameCount + frames, Tag = tag, Target = target, Method = method, Arg = arg });
        EnsureRunner();
    }

    internal void EnsureRunner()
    {
        if (runner == null)
        {
            GameObject go = new GameObject("[PhoneHost]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
            runner.Host = this;
        }
    }

    void Tick()
    {
        List<Message> due = pending.FindAll(m => m.Due <= Time.frameCount);
        pending.RemoveAll(due.Contains);
        foreach (Message m in due)
        {
            GameObject target = GameObject.Find(m.Target);
            if (target != null)
            {
                target.SendMessage(m.Method, m.Arg);
            }
        }
        if (Player != null)
        {
            Player.Advance(Time.deltaTime);
        }
    }

    internal void Note(string method, params object[] args)
    {
        Calls.Add(method + "(" + string.Join(", ", args.Select(a => a is string[] list ? "[" + string.Join(", ", list) + "]" : a == null ? "null" : a.ToString())) + ")");
    }

    static string Json(object value)
    {
        return JsonConvert.SerializeObject(value, JsonSettings);
    }

    static bool Online
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    // ---- Activity methods (names and arguments as the scripts call them).

    public string getDefaultSceneInfo()
    {
        Note(nameof(getDefaultSceneInfo));
        return DefaultSceneInfo;
    }

    public void endSplash()
    {
        Note(nameof(endSplash));
    }

    public void httpRequest(string objectName, string callbackName, string requestJson)
    {
        Note(nameof(httpRequest), objectName, callbackName, requestJson);
        JObject request = JObject.Parse(requestJson);
        Post(objectName, callbackName, Json(Answer(request)), (string)request["tag"], AnswerFrames);
    }

    public void cancelHttpRequest(string tag)
    {
        Note(nameof(cancelHttpRequest), tag);
        pending.RemoveAll(m => m.Tag != null && m.Tag == tag);
    }

    public string parseVideoUrl(string url, string format, bool isLive)
    {
        Note(nameof(parseVideoUrl), url, format, isLive);
        return PlayableUrl(url);
    }

    public int getMediaVolume()
    {
        Note(nameof(getMediaVolume));
        return MediaVolume;
    }

    public void adjustMediaVolume(int value)
    {
        Note(nameof(adjustMediaVolume), value);
        MediaVolume = Math.Clamp(value, 0, 15);
    }

    public bool playOnMobileNet()
    {
        Note(nameof(playOnMobileNet));
        return PlayOnMobileNet;
    }

    public void updateHistoryProgress(string videoId, string setId, int progress, int duration)
    {
        Note(nameof(updateHistoryProgress), videoId, setId, progress, duration);
        SaveHistory(videoId, setId, progress, duration);
    }

    public int getVideoHistory(string videoId)
    {
        Note(nameof(getVideoHistory), videoId);
        return HistoryOf(videoId);
    }

    /// <summary>The last watched episode among videoIds, or null when none was watched.</summary>
    public string getVideoSeriesHistoryId(string setId, string[] videoIds)
    {
        Note(nameof(getVideoSeriesHistoryId), setId, videoIds);
        HistoryEntry last = History.LastOrDefault(h => videoIds != null && videoIds.Contains(h.VideoId));
        return last == null ? null : last.VideoId;
    }

    public string getHistoryVideoList()
    {
        Note(nameof(getHistoryVideoList));
        List<JObject> feed = new List<JObject>();
        HashSet<string> seen = new HashSet<string>();
        foreach (HistoryEntry entry in Enumerable.Reverse(History))
        {
            Item video;
            if (!videos.TryGetValue(entry.VideoId, out video) || !seen.Add(video.Parent != null ? video.Parent.id : video.id))
            {
                continue;
            }
            JObject item = Feed(video.Parent ?? video, false);
            if (video.Parent != null)
            {
                item["seriesVideoIndex"] = video.Index;
            }
            item["progress"] = entry.Position == int.MaxValue || entry.Duration <= 0 ? "100" : (100L * entry.Position / entry.Duration).ToString();
            feed.Add(item);
        }
        return PageOnce(feed);
    }

    public string getLocalVideoList()
    {
        Note(nameof(getLocalVideoList));
        return PageOnce(FileFeed(LocalFolder));
    }

    public string getDownloadVideoList()
    {
        Note(nameof(getDownloadVideoList));
        return PageOnce(FileFeed(DownloadFolder));
    }

    public void loadImage(string objectName, string callbackName, string url, string suffixOrVideoPath, bool isLocal)
    {
        Note(nameof(loadImage), objectName, callbackName, url, suffixOrVideoPath, isLocal);
        string uri = "";
        if (isLocal)
        {
            string path = LocalPath(suffixOrVideoPath);
            if (path != null && File.Exists(path))
            {
                uri = WriteThumb("local-" + Token(path));
            }
        }
        else if (IsCatalogueImage(url))
        {
            uri = WriteThumb(Path.GetFileNameWithoutExtension(url) + "-" + suffixOrVideoPath);
        }
        Post(objectName, callbackName, Json(new { url = url, suffix = suffixOrVideoPath, uri = uri }));
    }

    public void onLogEvent(string logEvent, string label, string id, long duration)
    {
        Note(nameof(onLogEvent), logEvent, label, id, duration);
    }

    public void finish()
    {
        Note(nameof(finish));
    }

    public MediaPlayer getPlayer()
    {
        Note(nameof(getPlayer));
        if (Player == null || Player.State == "Dead")
        {
            Player = new MediaPlayer(this);
        }
        return Player;
    }

    public void onLaunchAndroid(string apkToLaunch, string arg)
    {
        Note(nameof(onLaunchAndroid), apkToLaunch, arg);
    }

    // ---- Stores and folders.

    void SaveHistory(string videoId, string setId, int position, int duration)
    {
        if (string.IsNullOrEmpty(videoId))
        {
            return;
        }
        History.RemoveAll(h => h.VideoId == videoId);
        History.Add(new HistoryEntry { VideoId = videoId, SetId = setId, Position = position, Duration = duration });
    }

    int HistoryOf(string videoId)
    {
        HistoryEntry entry = History.Find(h => h.VideoId == videoId);
        return entry == null ? 0 : entry.Position;
    }

    static string PageOnce(List<JObject> feed)
    {
        return Json(new { result_code = "0", error_msg = "", data = new { offset = feed.Count.ToString(), perpage = feed.Count, feedStream = feed } });
    }

    List<JObject> FileFeed(string folder)
    {
        return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).Select(path => JObject.FromObject(new
        {
            filterId = path,
            type = 0,
            video = new
            {
                filterId = path,
                video = new { id = path, videoUrl = path, videoTitle = Path.GetFileName(path), videoThumbnailUrl = path, vRFormat = "r3DLR", videoDuration = LocalDuration(path), isLocal = 1 }
            }
        })).ToList();
    }

    /// <summary>A local file plays for one millisecond per byte, at least a second.</summary>
    internal static long LocalDuration(string path)
    {
        return Math.Max(1000L, new FileInfo(path).Length);
    }

    /// <summary>The file path of a local source ("file://" stripped), or null for a remote URL.</summary>
    internal static string LocalPath(string uri)
    {
        if (string.IsNullOrEmpty(uri))
        {
            return null;
        }
        if (uri.StartsWith("file://", StringComparison.Ordinal))
        {
            return uri.Substring("file://".Length);
        }
        return uri.Contains("://") ? null : uri;
    }

    // A blank 4x4 grey PNG serves as every thumbnail.
    static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAADklEQVR42mNoQAIMxHEAcFIYAZ6uvm8AAAAASUVORK5CYII=");

    string WriteThumb(string name)
    {
        string path = Path.Combine(ThumbFolder, name + ".png");
        if (!File.Exists(path))
        {
            File.WriteAllBytes(path, BlankPng);
        }
        return path;
    }
}
