/*
 * Base of the items that show a thumbnail. The image is asked of the host by url and size suffix
 * (or by the local video's path) and shown on mRawImage; until it arrives, or when it can't be
 * had, the default texture shows. One texture is shared by every item that shows the same image
 * and freed when none does.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using MyJsonClasses;

public class TextureItemBase : MonoBehaviour
{
    [SerializeField]
    protected RawImage mRawImage;
    [SerializeField]
    protected Texture mDefaultTexture;

    private static Dictionary<string, TextureData> mTextureCache = new Dictionary<string, TextureData>();

    private string mUrl = string.Empty;
    private string mSuffix = string.Empty;
    // 当前占用的缓存纹理
    private string mTexKey;

    /// <summary>
    /// 设置图片：网络图片为 url + 尺寸后缀；本地视频为缩略图url + 视频路径
    /// </summary>
    public void SetTexData(string url, string suffix, bool isLocal = false)
    {
        url = url ?? string.Empty;
        suffix = suffix ?? string.Empty;
        if (url == mUrl && suffix == mSuffix)
        {
            return;
        }
        SetDefaultImg();
        if (string.IsNullOrEmpty(url) && !isLocal)
        {
            return;
        }
        mUrl = url;
        mSuffix = suffix;
        if (!UseCachedTexture(url + "|" + suffix))
        {
            AndroidInterface.Call("loadImage", new object[] { gameObject.name, "OnLoadImage", url, suffix, isLocal });
        }
    }

    public void SetDefaultImg()
    {
        ReleaseTexture();
        mUrl = string.Empty;
        mSuffix = string.Empty;
        if (mRawImage != null)
        {
            mRawImage.texture = mDefaultTexture;
        }
    }

    private void OnLoadImage(string json)
    {
        JImageResponseJson response = JsonUtility.FromJson<JImageResponseJson>(json);
        if (response == null || response.url != mUrl || response.suffix != mSuffix || mTexKey != null)
        {
            return;
        }
        string key = mUrl + "|" + mSuffix;
        if (UseCachedTexture(key))
        {
            return;
        }
        if (string.IsNullOrEmpty(response.uri) || !File.Exists(response.uri))
        {
            Debuger.LogError("load image failed:" + mUrl);
            return;
        }
        Texture2D tex = new Texture2D(2, 2);
        if (!tex.LoadImage(File.ReadAllBytes(response.uri)))
        {
            Debuger.LogError("image data error:" + response.uri);
            Destroy(tex);
            return;
        }
        TextureData data = new TextureData();
        data.tex = tex;
        mTextureCache[key] = data;
        UseCachedTexture(key);
    }

    private bool UseCachedTexture(string key)
    {
        TextureData data;
        if (!mTextureCache.TryGetValue(key, out data) || data.tex == null)
        {
            mTextureCache.Remove(key);
            return false;
        }
        data.usedTimes++;
        mTexKey = key;
        if (mRawImage != null)
        {
            mRawImage.texture = data.tex;
        }
        return true;
    }

    private void ReleaseTexture()
    {
        TextureData data;
        if (mTexKey != null && mTextureCache.TryGetValue(mTexKey, out data) && --data.usedTimes <= 0)
        {
            mTextureCache.Remove(mTexKey);
            Destroy(data.tex);
        }
        mTexKey = null;
    }

    protected void OnDestroy()
    {
        ReleaseTexture();
    }
}
