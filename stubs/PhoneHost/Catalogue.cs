// Stand-in for the phone app's content service: categories, pages, video sets, search, hot words and video status over catalogue.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class PhoneHost
{
    /// <summary>
    /// LoadCatalogue has to run before the methods that read the catalogue. It fills the lookup
    /// tables and expands each set or series (type 2 or 4) into count numbered episodes. The
    /// episodes share the set's format, length and block flag, so they resolve by id and by
    /// playable URL just as single videos do. Answer sends each request path to an answer built
    /// from those tables. Only /video/status is answered while offline, and an unknown path gets a
    /// 404 failure.
    /// </summary>
    const int PerPage = 10;
    const string Media = "http://media.example/";

    class Category
    {
        public string id, title, page, format;
        public Category[] secondary = new Category[0];
    }

    class Item
    {
        public string id, title, format, describe = "";
        public int type, sec, count = -1, total = -1;
        public bool blocked;
        public string[] cats = new string[0];
        [JsonIgnore] public Item Parent;
        [JsonIgnore] public int Index;
        [JsonIgnore] public List<Item> Episodes = new List<Item>();
    }

    class CatalogueFile
    {
        public Category[] categories;
        public string[] hotWords, home;
        public Item[] items;
    }

    CatalogueFile catalogue;
    readonly Dictionary<string, Item> videos = new Dictionary<string, Item>(); // singles, live and episodes
    readonly Dictionary<string, Item> sets = new Dictionary<string, Item>();
    readonly Dictionary<string, Item> playable = new Dictionary<string, Item>(); // playable URL -> video

    void LoadCatalogue()
    {
        string dir = Path.GetDirectoryName(typeof(PhoneHost).Assembly.Location);
        string path = Path.Combine(dir, "PhoneHost", "catalogue.json");
        catalogue = JsonConvert.DeserializeObject<CatalogueFile>(File.ReadAllText(File.Exists(path) ? path : Path.Combine(AppContext.BaseDirectory, "PhoneHost", "catalogue.json")));
        foreach (Item item in catalogue.items)
        {
            if (item.type == 2 || item.type == 4)
            {
                sets[item.id] = item;
                for (int i = 0; i < item.count; i++)
                {
                    item.Episodes.Add(new Item { id = item.id + "e" + (i + 1).ToString("00"), title = item.title + " 第" + (i + 1) + "集", format = item.format, sec = item.sec, blocked = item.blocked, Parent = item, Index = i });
                }
            }
            foreach (Item video in item.Episodes.Count > 0 ? item.Episodes : new List<Item> { item })
            {
                videos[video.id] = video;
                playable[Playable(video.id)] = video;
            }
        }
    }

    static string Url(string id)
    {
        return Media + id + ".m3u8";
    }

    /// <summary>What parseVideoUrl gives for a catalogue URL: the URL with a token computed from the id.</summary>
    static string Playable(string id)
    {
        return Url(id) + "?token=" + Token(id);
    }

    static string Token(string text)
    {
        uint hash = 2166136261;
        foreach (char c in text)
        {
            hash = (hash ^ c) * 16777619;
        }
        return hash.ToString("x8");
    }

    static string Thumb(string id, bool vertical = false)
    {
        return Media + "img/" + id + (vertical ? "_v" : "") + ".jpg";
    }

    bool IsCatalogueImage(string url)
    {
        if (string.IsNullOrEmpty(url) || !url.StartsWith(Media + "img/", StringComparison.Ordinal))
        {
            return false;
        }
        string id = Path.GetFileNameWithoutExtension(url);
        id = id.EndsWith("_v") ? id.Substring(0, id.Length - 2) : id;
        return catalogue.items.Any(i => i.id == id) || catalogue.categories.Any(c => c.id == id || c.secondary.Any(s => s.id == id));
    }

    string PlayableUrl(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return "";
        }
        Item video = videos.Values.FirstOrDefault(v => Url(v.id) == url);
        return video != null ? Playable(video.id) : url;
    }

    /// <summary>The catalogue video a playable URL opens, or null.</summary>
    Item PlayableVideo(string url)
    {
        Item video;
        return url != null && playable.TryGetValue(url, out video) ? video : null;
    }

    int VideoStatus(string videoId)
    {
        Item video;
        return videoId == null || !videos.TryGetValue(videoId, out video) ? 2 : video.blocked ? 1 : 0;
    }

    static (int, int) Size(string format)
    {
        switch (format)
        {
            case "VR": return (3840, 1920);
            case "VRUD": return (3840, 3840);
            case "VRLR": return (7680, 1920);
            case "LR3D": return (3840, 1080);
            case "UD3D": return (1920, 2160);
            default: return (1920, 1080);
        }
    }

    static object VideoItem(Item v)
    {
        (int w, int h) = Size(v.format);
        return new
        {
            filterId = v.id,
            status = v.blocked ? 1 : 0,
            video = new
            {
                id = v.id, videoUrl = Url(v.id), videoDuration = v.sec * 1000L, videoThumbnailUrl = Thumb(v.id), verticalThumb = Thumb(v.id, true),
                videoTitle = v.title, videoDescribe = v.describe, videoWidth = w, videoHeight = h, vRFormat = v.format, isLocal = 0
            }
        };
    }

    /// <summary>A feed item; a set or series carries its episode list only when asked (the /videoset answer).</summary>
    static JObject Feed(Item item, bool withEpisodes)
    {
        object feed;
        if (item.type == 2 || item.type == 4)
        {
            feed = new
            {
                filterId = item.id,
                type = item.type,
                videoSet = new
                {
                    filterId = item.id,
                    status = item.blocked ? 1 : 0,
                    videoSet = new
                    {
                        id = item.id, title = item.title, describe = item.describe, thumbnailUrl = Thumb(item.id), verticalThumb = Thumb(item.id, true),
                        count = item.count, totalEpisode = item.total, vRFormat = item.format, type = item.type == 4 ? 1 : 0
                    },
                    videoList = withEpisodes ? item.Episodes.Select(VideoItem).ToArray() : null
                }
            };
        }
        else
        {
            feed = new { filterId = item.id, type = item.type, video = VideoItem(item) };
        }
        return JObject.FromObject(feed, JsonSerializer.Create(JsonSettings));
    }

    static object Cat(Category c)
    {
        return new { id = c.id, homePageLeftTopic = c.title, pageCategory = c.page, thumbnailUrl = Thumb(c.id) };
    }

    /// <summary>The items of a page category (a first-order category holds those of its secondaries), or null when unknown.</summary>
    List<Item> PageItems(string page)
    {
        Category first = catalogue.categories.FirstOrDefault(c => c.page == page);
        if (first == null && !catalogue.categories.Any(c => c.secondary.Any(s => s.page == page)))
        {
            return null;
        }
        HashSet<string> pages = new HashSet<string> { page };
        if (first != null)
        {
            pages.UnionWith(first.secondary.Select(s => s.page));
        }
        return catalogue.items.Where(i => i.cats.Any(pages.Contains)).ToList();
    }

    static object Failure(string code, string message)
    {
        return new { result_code = code, error_msg = message };
    }

    /// <summary>Computes the answer of an httpRequest from the catalogue.</summary>
    object Answer(JObject request)
    {
        string path = (string)request["request"];
        JToken param = request["param"];
        if (path == "/video/status")
        {
            return new { status = VideoStatus((string)request["videoId"]) };
        }
        if (!Online)
        {
            return Failure("-1", "网络不可用");
        }
        switch (path)
        {
            case "/category/list":
                return new
                {
                    result_code = "0", error_msg = "",
                    data = new { categoryList = catalogue.categories.Select(c => new { category = Cat(c), title = c.title, secondary = c.secondary.Select(Cat), vRFormat = c.format }) }
                };
            case "/home/page":
                return new { result_code = "0", error_msg = "", data = new { feedStream = catalogue.home.Select(id => Feed(catalogue.items.First(i => i.id == id), false)) } };
            case "/category/page":
            {
                List<Item> items = PageItems((string)param?["pageCategory"]);
                int offset;
                if (items == null || !int.TryParse((string)param["offset"], out offset) || offset < 0)
                {
                    return Failure("1", "unknown page category or offset");
                }
                List<JObject> page = items.Skip(offset).Take(PerPage).Select(i => Feed(i, false)).ToList();
                return new { result_code = "0", error_msg = "", param = param, data = new { offset = (offset + page.Count).ToString(), perpage = PerPage, feedStream = page } };
            }
            case "/videoset":
            {
                Item set;
                if (!sets.TryGetValue((string)param?["setId"] ?? "", out set))
                {
                    return Failure("1", "unknown video set");
                }
                return new { result_code = "0", error_msg = "", data = Feed(set, true) };
            }
            case "/search":
            {
                string[] words = ((string)param?["keyWords"] ?? "").Split(new[] { ' ', ',', '，' }, StringSplitOptions.RemoveEmptyEntries);
                IEnumerable<Item> found = words.Length == 0 ? Enumerable.Empty<Item>() : catalogue.items.Where(i => words.All(i.title.Contains));
                return new { result_code = "0", error_msg = "", data = new { videoList = found.Select(i => Feed(i, false)) } };
            }
            case "/search/hotwords":
                return new { result_code = "0", error_msg = "", data = new { hotKeywords = catalogue.hotWords } };
        }
        return Failure("404", "unknown request " + path);
    }
}
