/*
 * Wraps a Java player object taken from the current Unity activity and hands it an Android Surface
 * built from either the flat or the panoramic texture, so decoded frames are drawn into a Unity
 * texture. Awake reads both textures' native pointers. Init schedules the Java setup one second
 * later. That setup creates the surface, calls init and setSurface, then registers this
 * GameObject's callback methods by name. Load, playback, seek, volume and status calls are then
 * forwarded to the Java object, and the Java side reports state, buffering, completion, seek and
 * error events back through the named methods, which raise the base class events.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DXPlayer : VideoPlayerBase
{
    /// <summary>
    /// Native handles of the two textures, read once in Awake; the one matching the screen mode at
    /// setup time becomes the player's output surface.
    /// </summary>
    private IntPtr nativeMovieTexturePtr;
    private IntPtr nativePanoTexturePtr;
    private bool isInitializedInAndroid;
    private AndroidJavaObject dxplayer = null;
    private AndroidJavaObject videoSurface = null;
    private PlayerState state = PlayerState.Initialized;
    public Texture movieTexture;
    public Texture panoTexture;

    /// <summary>
    /// Native plugin call that takes a texture id and size and returns a raw object reference,
    /// which is later passed to the Java setSurface(Surface) method.
    /// </summary>
    [DllImport("Integration", EntryPoint = "MITEMEX_Media_Surface")]
    static extern IntPtr MITEMEX_Media_Surface(IntPtr surfaceTexId, int surfaceWidth, int surfaceHeight);

    public DXPlayer() : base() { }

    private void Awake()
    {
        isInitialized = false;
        try
        {
            state = PlayerState.Initialized;
            isInitializedInAndroid = false;
            // Both textures must be assigned before Awake runs, since reading the pointer of a
            // missing texture throws and Awake fails.
            nativeMovieTexturePtr = movieTexture.GetNativeTexturePtr();
            nativePanoTexturePtr = panoTexture.GetNativeTexturePtr();
            Debuger.Log("[DXPlayer] : Get TextureID for DXPlayer to use. (" + nativeMovieTexturePtr + ")");
        }
        catch(Exception e)
        {
            throw e;
        }
    }

    private void InitializePlayerInAndroid()
    {
        Debuger.Log("[DXPlayer] : Start initializePlayerInAndroid.");

        IntPtr androidSurface;
        // The screen mode is read only here, so the surface stays bound to this one texture for
        // the player's lifetime; nothing in this class rebinds it later.
        if (PlayerManager.Instance.ScreenController.isPano)
        {
            androidSurface = MITEMEX_Media_Surface(nativePanoTexturePtr, panoTexture.width, panoTexture.height);
        }
        else
        {
            androidSurface = MITEMEX_Media_Surface(nativeMovieTexturePtr, movieTexture.width, movieTexture.height);
        }

        Debuger.Log("[DXPlayer] : Get androidSurface successfully.");

        // The player comes from the activity's getPlayer method; if that returns null, setup stops
        // with isInitialized still false, so Load ignores every request.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        dxplayer = jo.Call<AndroidJavaObject>("getPlayer");

        if (dxplayer == null)
        {
            Debuger.LogError("dxplayer is null ! init error!!!");
            return;
        }

        Debuger.Log("[DXPlayer] : Get player successfully.");

        Debuger.Log("[DXPlayer] : Start to initialize DXPlayer in Android.");
        // The order is init, then setSurface, then event registration, and both initialized flags
        // are set only after all three have run.
        dxplayer.Call("init");

        // setSurface goes through raw JNI because the surface is only a bare native reference, not
        // an AndroidJavaObject, so it cannot be passed through the Call helper.
        IntPtr setSurfaceMethod = AndroidJNI.GetMethodID(dxplayer.GetRawClass(), "setSurface", "(Landroid/view/Surface;)V");
        jvalue[] args = new jvalue[1];
        args[0].l = androidSurface; AndroidJNI.CallVoidMethod(dxplayer.GetRawObject(), setSurfaceMethod, args);
        
        InitPlayerEventsInAndroid();

        isInitializedInAndroid = true;

        Debuger.Log("[DXPlayer] : Initialized successfuly.");

        isInitialized = true;
        if (OnInitializeFinish != null)
        {
            OnInitializeFinish();
        }
    }

    private void InitPlayerEventsInAndroid()
    {
        // Each event is bound by GameObject name and method name strings, so renaming this
        // GameObject or any of these callback methods stops that event from arriving.
        dxplayer.Call<AndroidJavaObject>("getStateChangedUnityEvent").Call("addMethod", this.gameObject.name, "OnStateChangedAndroidCallBack");
        dxplayer.Call<AndroidJavaObject>("getPlayCompletedUnitEvent").Call("addMethod", this.gameObject.name, "OnPlayCompletedAndroidCallBack");
        dxplayer.Call<AndroidJavaObject>("getPrepareFinishUnityEvent").Call("addMethod", this.gameObject.name, "OnPrepareFinishAndroidCallBack");
        dxplayer.Call<AndroidJavaObject>("getSeekCompleteUnityEvent").Call("addMethod", this.gameObject.name, "OnSeekCompleteAndroidCallBack");
        dxplayer.Call<AndroidJavaObject>("getBufferStateChangedUnityEvent").Call("addMethod", this.gameObject.name, "OnBufferStateChangedAndroidCallBack");
        dxplayer.Call<AndroidJavaObject>("getErrorUnityEvent").Call("addMethod", this.gameObject.name, "OnErrorAndroidCallBack");
    }

    public override void Init()
    {
        // Setup is deferred by one second through Invoke; until it has run, Load does nothing
        // because isInitialized is still false.
        Invoke("InitializePlayerInAndroid", 1.0f);
    }

    public override void Load(string uri)
    {
        if (isInitialized)
        {
            this.SetDataSource(uri);
            this.Prepare();
        }
    }

    public void SetDataSource(string uri)
    {
        // A null or empty uri is rejected before OnSetSource fires, so listeners only hear about
        // sources that are actually sent to the player.
        if (String.IsNullOrEmpty(uri))
        {
            Debuger.LogError("the uri is null!");
            return;
        }

        if (OnSetSource != null)
        {
            OnSetSource();
        }

        dxplayer.Call("setDataSource", uri);
    }

    public override void Prepare()
    {
        if (dxplayer != null)
        {
            dxplayer.Call("prepare");
        }
    }

    public override void Play()
    {
        if (dxplayer != null)
        {
            dxplayer.Call("play");
        }
    }

    public override void Pause()
    {
        dxplayer.Call("pause");
    }

    public override void Stop()
    {
        dxplayer.Call("stop");
    }

    public override PlayerState GetState()
    {
        // Until the Java setup finishes, and for any string not listed below, the reported state
        // is Initialized.
        if (!isInitializedInAndroid)
        {
            return PlayerState.Initialized;
        }

        switch (dxplayer.Call<String>("getStateToString"))
        {
            case "Initialized":
                return PlayerState.Initialized;

            case "Preparing":
                return PlayerState.Preparing;

            case "Prepared":
                return PlayerState.Prepared;

            case "Started":
                return PlayerState.Started;

            case "Paused":
                return PlayerState.Paused;

            case "Stopped":
                return PlayerState.Stopped;

            case "Completed":
                return PlayerState.Completed;

            case "Dead":
                return PlayerState.Dead;
            default:
                return PlayerState.Initialized;
        }
    }

    public override void SeekTo(long positionMs)
    {
        dxplayer.Call("seekTo", positionMs);
    }

    public override void SeekTo(float positionPercentage)
    {
        // Converts a fraction into a position in the duration's units; for example, 0.25 of a
        // 240000 ms video seeks to 60000 ms, so the fraction is expected to lie between 0 and 1.
        dxplayer.Call("seekTo", (long)(GetDuration() * positionPercentage));
    }

    public override void SetVolume(float volume)
    {
        dxplayer.Call("volume", volume);
    }


    public override long GetDuration() 
    {
        try
        {
            return dxplayer.Call<long>("getDuration");
        }
        catch (Exception)
        {
            // A negative result means the duration could not be read from the Java player.
            return -Int32.MaxValue;
        }
    }
    public override long GetCurrentPosition()
    {
        // Without a player, the position getter returns -Int32.MaxValue and the remaining getters
        // below return -1.
        if (dxplayer != null)
        {
            return dxplayer.Call<long>("getCurrentPosition");
        }
        return -Int32.MaxValue;
    }
    public override float GetCurrentPercentage()
    {
        if (dxplayer != null)
        {
            return dxplayer.Call<float>("getCurrentPercentage");
        }
        return -1;
    }
    public override long GetBufferedPosition()
    {
        if (dxplayer != null)
        {
            return dxplayer.Call<long>("getBufferedPosition");
        }
        return -1;
    }
    public override float GetBufferedPercentage()
    {
        if (dxplayer != null)
        {
            return dxplayer.Call<float>("getBufferedPercentage");
        }
        return -1;
    }
    public override int GetVideoWidth()
    {
        if (dxplayer != null)
        {
            return dxplayer.Call<int>("getVideoWidth");
        }
        return -1;
    }
    public override int GetVideoHeight()
    {
        if (dxplayer != null)
        {
            return dxplayer.Call<int>("getVideoHeight");
        }
        return -1;
    }

    public override bool IsPlaying()
    {
        return dxplayer.Call<bool>("isPlaying");
    }

    public override void Release()
    {
        // Release is sent only when a player exists and the Java side does not already report
        // Dead.
        if (dxplayer != null && GetState() != PlayerState.Dead)
        {
            dxplayer.Call("release");
        }
    }

    private void OnInitializeFinishAndroidCallBack(string msg)
    {
        isInitialized = true;
        if (OnInitializeFinish != null)
        {
            OnInitializeFinish();
        }
    }

    private void OnStateChangedAndroidCallBack(string state)
    {
        if (OnStateChanged != null)
        {
            OnStateChanged(state);
        }
    }

    private void OnPlayCompletedAndroidCallBack(string msg)
    {
        if (OnPlayCompleted != null)
        {
            OnPlayCompleted();
        }
    }

    /// <summary>
    /// A finished prepare is also treated as the first frame being ready, so both events fire
    /// together, with prepare first.
    /// </summary>
    private void OnPrepareFinishAndroidCallBack(string msg)
    {
        if (OnPrepareFinish != null)
        {
            OnPrepareFinish();
        }
        if (OnFirstFrameReady != null)
        {
            OnFirstFrameReady();
        }
    }

    private void OnSeekCompleteAndroidCallBack()
    {
        if (OnSeekComplete != null)
        {
            OnSeekComplete();
        }
    }

    /// <summary>
    /// The buffering flag arrives from Java as a string and is passed on without parsing.
    /// </summary>
    private void OnBufferStateChangedAndroidCallBack(string isbuffer)
    {
        if (OnBufferStateChanged != null)
        {
            OnBufferStateChanged(isbuffer);
        }
    }

    /// <summary>
    /// The error code is forwarded as the raw string the Java side sent.
    /// </summary>
    private void OnErrorAndroidCallBack(string errorCode)
    {
        if (OnError != null)
        {
            OnError(errorCode);
        }
    }
}
