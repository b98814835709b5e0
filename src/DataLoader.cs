/*
 * Asks the phone host for the data of the home screen and the voice pages. Requests go through
 * the host's httpRequest and the answers come back by name to this object (or to the object the
 * caller names); the home-screen answers are passed on as UpdateUIData messages, the voice
 * answers into CacheVoiceSearchData.
 */
using System.IO;
using UnityEngine;
using MyJsonClasses;

/// <summary>
/// Each Get method only hands the host a JSON request, with the name of the object and method to
/// answer. The answer arrives later on that method, so these callbacks are reached by name and
/// renaming one breaks its request.
/// </summary>
public class DataLoader : Singleton<DataLoader>
{
    public void GetTabJsonData()
    {
        JTabRequest request = new JTabRequest();
        request.request = "/category/list";
        request.tag = "category";
        // The host answers to the object of this name at call time, here into OnTabJsonData.
        HttpRequest(gameObject.name, "OnTabJsonData", JsonUtility.ToJson(request));
    }

    public void GetMainPageJsonData()
    {
        JMainPageRequest request = new JMainPageRequest();
        request.request = "/home/page";
        request.tag = "mainpage";
        HttpRequest(gameObject.name, "OnMainPageJsonData", JsonUtility.ToJson(request));
    }

    public void GetTabPageJsonData(string pageCategory, string offset)
    {
        JPageRequest request = new JPageRequest();
        request.request = "/category/page";
        // The paging request takes its tag from Constant, while the other requests use literals.
        request.tag = Constant.TAB_PAGE_HTTPTAG;
        request.param = new JPageRequestParams();
        request.param.pageCategory = pageCategory;
        request.param.offset = offset;
        HttpRequest(gameObject.name, "OnTabPageJsonData", JsonUtility.ToJson(request));
    }

    public void GetTabHistoryJsonData()
    {
        // History, local and download lists come back from the host call at once. They are sent as
        // "tabpageonce" right away, with no callback.
        SendUIData("tabpageonce", AndroidInterface.Call<string>("getHistoryVideoList"));
    }

    public void GetTabLocalJsonData()
    {
        SendUIData("tabpageonce", AndroidInterface.Call<string>("getLocalVideoList"));
    }

    public void GetTabDownloadJsonData()
    {
        SendUIData("tabpageonce", AndroidInterface.Call<string>("getDownloadVideoList"));
    }

    /// <summary>
    /// The caller names the object and method that receive the video set. Nothing in this class
    /// handles that answer.
    /// </summary>
    public void GetVideoList(string setId, string objectName, string callback)
    {
        JVideoSetRequest request = new JVideoSetRequest();
        request.request = "/videoset";
        request.tag = "videoset";
        request.param = new JVideoSetParam();
        request.param.setId = setId;
        HttpRequest(objectName, callback, JsonUtility.ToJson(request));
    }

    /// <summary>
    /// This overload sends the answer to OnSearchJsonData, which fills CacheVoiceSearchData.
    /// </summary>
    public void GetSearchJsonData(string keyWords)
    {
        GetSearchJsonData(keyWords, gameObject.name, "OnSearchJsonData");
    }

    public void GetSearchJsonData(string keyWords, string objectName, string callback)
    {
        JSearchRequest request = new JSearchRequest();
        // The search and hot-word requests set no tag, unlike the category, page and video-set
        // requests.
        request.request = "/search";
        request.param = new JSearchRequestParams();
        request.param.keyWords = keyWords;
        HttpRequest(objectName, callback, JsonUtility.ToJson(request));
    }

    public void GetHotWordsJsonData()
    {
        JGetHotWordsRequest request = new JGetHotWordsRequest();
        request.request = "/search/hotwords";
        HttpRequest(gameObject.name, "OnHotWordsJsonData", JsonUtility.ToJson(request));
    }

    /// <summary>
    /// 读取StreamingAssets下的文件，不存在时为空串
    /// </summary>
    public static string LoadJsonStrFromFile(string fileName)
    {
        string path = Path.Combine(Application.streamingAssetsPath, fileName);
        if (!File.Exists(path))
        {
            Debuger.LogError("can not find the file:" + path);
            return string.Empty;
        }
        return File.ReadAllText(path);
    }

    private void HttpRequest(string objectName, string callback, string requestJson)
    {
        Debuger.Log("[DataLoader] httpRequest:" + requestJson);
        // The three arguments go in this order: the object name, the callback method name and the
        // request JSON.
        AndroidInterface.Call("httpRequest", new object[] { objectName, callback, requestJson });
    }

    private void SendUIData(string type, string json)
    {
        // Listeners of UpdateUIData tell the data apart by "type". "jsondata" carries the host's
        // JSON unparsed.
        Bundle bundle = new Bundle();
        bundle.SetValue<string>("type", type);
        bundle.SetValue<string>("jsondata", json);
        Singleton<MsgManager>.Instance.SendMsg(MsgID.UpdateUIData, bundle);
    }

    private void OnTabJsonData(string json)
    {
        SendUIData("tabjsondata", json);
    }

    private void OnMainPageJsonData(string json)
    {
        SendUIData("mainpage", json);
    }

    private void OnTabPageJsonData(string json)
    {
        SendUIData("tabpage", json);
    }

    private void OnSearchJsonData(string json)
    {
        JSearchResponseData response = JsonUtility.FromJson<JSearchResponseData>(json);
        // A parse that gives null sets the cached list to null instead of keeping the earlier one.
        Singleton<CacheVoiceSearchData>.Instance.FeedList = response == null ? null : response.data;
    }

    private void OnHotWordsJsonData(string json)
    {
        JHotWordsData response = JsonUtility.FromJson<JHotWordsData>(json);
        // A null parse likewise clears the cached hot words.
        Singleton<CacheVoiceSearchData>.Instance.HotWords = response == null ? null : response.data;
    }
}
