/*
 * Plays the video list that CachePlayerData hands over. On start it reads the list, picks the
 * starting index, sets the screen type and UI buttons, then creates a player through
 * VideoPlayerFactory and attaches its events. Playback then runs as a chain of callbacks:
 * initialization finishes, the current URL is checked or loaded, the player prepares,
 * PlayerPrepareFinish starts play, and the first frame seeks to the saved position.
 * CurrentVideoIndex, videoListType and mIsCompleted are shared by these handlers, the switching
 * methods and RecordCurVideoHistory, which saves progress through HistoryHelper before a switch,
 * reload or pause.
 */
using UnityEngine;
using System.Collections;
using UE = UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour
{
    [SerializeField]
    private UIManager mUIManager;
    public ScreenController ScreenController;
    [HideInInspector]
    public VideoPlayerBase Player;
    /// <summary>
    /// Both are filled from CachePlayerData in InitVideoScene; the prev/next logic compares against
    /// mVideoListCount, while CurrentVideo checks the array length.
    /// </summary>
    private MyJsonClasses.JVideoItem[] videoList;
    private int mVideoListCount;

    /// <summary>
    /// Set by the first instance in Awake; any later instance disables itself and is destroyed, so
    /// Instance keeps the first.
    /// </summary>
    public static PlayerManager Instance { get; private set; }

    /// <summary>
    /// Nothing is cached: every get and set goes straight to the device interface.
    /// </summary>
    public int SystemVolume
    {
        set
        {

            InterFaceFactory.Device.SetSystemVolume(value);
        }
        get
        {
            return InterFaceFactory.Device.GetSystemVolume();
        }
    }

    public VideoListType videoListType { get; private set; }

    public int CurrentVideoIndex { get; private set; }

    public bool IsVideoError { get; set; }

    /// <summary>
    /// Returns null with an error log when the list is missing or the index is at or past its end;
    /// code that reads fields through it without a check relies on a non-empty list and a valid
    /// index.
    /// </summary>
    public MyJsonClasses.JVideoInfo CurrentVideo
    {
        get
        {
            if ( videoList == null || videoList.Length <= CurrentVideoIndex )
            {
                Debuger.LogError( "CurrentVideo is null! current index is :" + CurrentVideoIndex );
                return null;
            }
            return videoList[ CurrentVideoIndex ].video;
        }
    }

    private float sceneStartTime;
    private string mSetOrSeriesId;

    private void Awake()
    {
        if ( Instance != null )
        {
            enabled = false;
            // DestroyImmediate on this removes only the component, not its GameObject.
            GameObject.DestroyImmediate( this );
        }
        else
        {
            Instance = this;
        }
    }

    // Use this for initialization
    private void Start()
    {
        Init();
        // The camera recenter only runs while CachePlayerData.IsReseted is false.
        if ( !MyJsonClasses.CachePlayerData.IsReseted )
        {
            StartCoroutine( Recenter() );
        }
    }

    /// <summary>
    /// List and UI setup come before the player exists, and events are attached before Player.Init
    /// so that a callback raised during Init is not missed; a null player leaves the scene on the
    /// ready screen.
    /// </summary>
    private void Init()
    {
        IsVideoError = false;
        sceneStartTime = Time.time;
        InitVideoScene();
        ScreenController.SwitchToReadyScreen();
        Player = VideoPlayerFactory.Create();
        if ( Player != null )
        {
            InitPlayerEvent();
            Player.Init();
        }
    }

    private void InitPlayerEvent()
    {
        // After initialization, the current video goes into CheckUrlValid, which either loads it
        // or asks the device to validate it first.
        Player.OnInitializeFinish += delegate ()
        {
            Debuger.Log( "***OnInitializeFinish***" );
            if ( CurrentVideo != null )
            {
                CheckUrlValid( CurrentVideo );
            }
        };

        Player.OnSetSource += delegate ()
        {
            Debuger.Log( "***OnSetSource***" );
            // The play button stays disabled from the moment a source is set until
            // PlayerPrepareFinish enables it again.
            mUIManager.PlayButton.Enable = false;
        };

        Player.OnStateChanged += delegate ( string state )
        {
            Debuger.Log( "StateChanged:" + state );
        };

        Player.OnPrepareFinish += ( PlayerPrepareFinish );

        Player.OnFirstFrameReady += delegate ()
        {
            Debuger.LogError( "***OnFirstFrameReady***" );

            mUIManager.SetLoadingImgVisible( false );
            ScreenController.SwitchToPlayScreen();
            // Live streams and local videos start where they are; other videos seek to their
            // stored position.
            if ( videoListType != VideoListType.Live && MyJsonClasses.CachePlayerData.IsLocalVideo == 0 )
            {
                long history = HistoryHelper.GetVideoHistory( CurrentVideo.id );
                Debuger.Log( "[PlayerManager.GetVideoHistroy():] " + history );
                // int.MaxValue is what RecordCurVideoHistory stores for a finished video, so a
                // video watched to the end restarts from 0 instead of seeking to that value.
                if ( history == int.MaxValue )
                {
                    history = 0;
                }
                Player.SeekTo( history );
            }
        };

        Player.OnPlayCompleted += ( PlayerOnCompleted );
        Player.OnSeekComplete += ( PlayerOnSeekComplete );
        Player.OnBufferStateChanged += ( PlayerOnBufferStateChanged );
        Player.OnError += ( Player_OnError );
    }

    private void InitVideoScene()
    {
        // Resetting the index here means ReLoadCacheVideo also works out the index again from
        // CachePlayerData through InitData.
        CurrentVideoIndex = 0;
        mVideoListCount = MyJsonClasses.CachePlayerData.VideoNum;
        videoList = MyJsonClasses.CachePlayerData.VideoList;
        Debuger.Log( "[PlayerManager] InitVideoPlayer : mVideoList.length is " + mVideoListCount );
        Debuger.Log( "[PlayerManager] InitVideoPlayer : mSetType is " + MyJsonClasses.CachePlayerData.VideoType );

        // An empty list shows an alert and skips InitData, so CurrentVideo is null and the screen
        // falls back to left-right 3D below.
        if ( mVideoListCount == 0 )
        {
            Debuger.LogError( "the video list is null,can not player video" );
            CommonAllert.Show( "未发现视频文件，请退出播放器", null, 3f );
        }
        else
        {
            InitData();
        }

        if ( CurrentVideo == null )
        {
            ScreenController.ChangeScreenType( ScreenController.ScreenType.MovieLeftRight3D );
        }
        else
        {
            ScreenController.ChangeScreenType( VRFormat2ScreenType( CurrentVideo.vRFormat ) );
        }
        mUIManager.SetLoadingImgVisible( true );

        mUIManager.ControlPanelController.ResetPosition();
    }

    /// <summary>
    /// Fills a fixed three-item list, title and selection panel without reading CachePlayerData;
    /// the local flag on the first item disables prev/next while the index is 0.
    /// </summary>
    private void InitDataForTest()
    {
        videoListType = VideoListType.Single;
        videoList = new MyJsonClasses.JVideoItem[3];
        videoList[ 0 ] = new MyJsonClasses.JVideoItem();
        videoList[ 0 ].video = new MyJsonClasses.JVideoInfo();
        videoList[ 0 ].video.id = "test_id1";
        videoList[ 0 ].video.videoUrl = "http://media.example/1470375110.m3u8";
        videoList[ 0 ].video.vRFormat = "r3DLR";
        videoList[ 0 ].video.isLocal = 1;

        videoList[ 1 ] = new MyJsonClasses.JVideoItem();
        videoList[ 1 ].video = new MyJsonClasses.JVideoInfo();
        videoList[ 1 ].video.id = "test_id2";
        videoList[ 1 ].video.videoUrl = "http://html5demos.com/assets/dizzy.mp4";
        videoList[ 1 ].video.vRFormat = "VR";

        videoList[ 2 ] = new MyJsonClasses.JVideoItem();
        videoList[ 2 ].video = new MyJsonClasses.JVideoInfo();
        videoList[ 2 ].video.id = "test_id3";
        videoList[ 2 ].video.videoUrl = "http://media.example/1470375110.m3u8";
        videoList[ 2 ].video.vRFormat = "r3DLR";

        Debuger.LogError( "[PlayerManager.InitVideoPlayer] : mVideoList is empty." );
        mUIManager.MovieTitle.text = "测试视频";
        mUIManager.MovieTitleUGUI.text = "测试视频";
        ScreenController.ChangeScreenType( VRFormat2ScreenType( videoList[ 0 ].video.vRFormat ) );
        mUIManager.SelectionPanel.Setup( 3 );

        if ( CurrentVideo.isLocal == 1 )
        {
            mUIManager.PrevButton.Enable = false;
            mUIManager.NextButton.Enable = false;
            mUIManager.ScreenChangeButton.Enable = true;
        }
        else
        {
            mUIManager.ScreenChangeButton.Enable = false;
        }
    }


    private void InitData()
    {
        // A VideoType that matches none of the four constants leaves videoListType at its default,
        // Single, and leaves the navigation buttons as they were.
        if ( MyJsonClasses.CachePlayerData.VideoType == Constant.VIDEOTYPE_SINGLE || MyJsonClasses.CachePlayerData.VideoType == Constant.VIDEOTYPE_LIVE )
        {
            if ( MyJsonClasses.CachePlayerData.VideoType == Constant.VIDEOTYPE_LIVE )
            {
                videoListType = VideoListType.Live;
                // Live hides the progress slider; single and live videos both disable selection,
                // prev and next because there is only one item.
                mUIManager.VideoSlider.gameObject.SetActive( false );
            }
            else
            {
                videoListType = VideoListType.Single;
            }

            mUIManager.SelectionButton.Enable = false;
            mUIManager.PrevButton.Enable = false;
            mUIManager.NextButton.Enable = false;
        }
        else if ( MyJsonClasses.CachePlayerData.VideoType == Constant.VIDEOTYPE_SET || MyJsonClasses.CachePlayerData.VideoType == Constant.VIDEOTYPE_SERIES )
        {
            if ( MyJsonClasses.CachePlayerData.VideoType == Constant.VIDEOTYPE_SERIES )
            {
                videoListType = VideoListType.Series;
            }
            else
            {
                videoListType = VideoListType.Set;
            }

            // For sets and series, VideoID is treated as the set or series id; it is used for the
            // last-played lookup and passed with series history writes.
            mSetOrSeriesId = MyJsonClasses.CachePlayerData.VideoID;

            mUIManager.SelectionPanel.Setup(mVideoListCount);
            Debuger.Log( "InitData mPlayVideoIndex :" + MyJsonClasses.CachePlayerData.PlayVideoIndex );

            // A non-negative PlayVideoIndex is used as given, with no range check; otherwise the
            // device's last-played id is looked up, and an id not found in the list maps to index
            // 0.
            if ( MyJsonClasses.CachePlayerData.PlayVideoIndex >= 0 )
            {
                CurrentVideoIndex = MyJsonClasses.CachePlayerData.PlayVideoIndex;
            }
            else
            {
                string lastPlayedVideoId = HistoryHelper.GetLastPlayedVideoIdInSetSeries( mSetOrSeriesId, videoList );
                if ( lastPlayedVideoId != null )
                {
                    CurrentVideoIndex = GetVideoIndexInListById( lastPlayedVideoId );
                }
                else
                {
                    CurrentVideoIndex = 0;
                }
            }
            mUIManager.SelectionPanel.SetCurrentSelectionItem( CurrentVideoIndex );
            // With 5 videos, index 0 gives prev off and next on, index 4 gives prev on and next
            // off, and index 2 gives both on; a one-item list at index 0 has both off.
            if ( CurrentVideoIndex == 0 )
            {
                mUIManager.PrevButton.Enable = false;
                mUIManager.NextButton.Enable = mVideoListCount > 1;
            }
            else if ( CurrentVideoIndex == mVideoListCount - 1 )
            {
                mUIManager.PrevButton.Enable = true;
                mUIManager.NextButton.Enable = false;
            }
            else
            {
                mUIManager.PrevButton.Enable = true;
                mUIManager.NextButton.Enable = true;
            }
        }

        // Local videos override the navigation state: prev and next are turned off, and the
        // screen-type button is enabled only in this case.
        if ( CurrentVideo.isLocal == 1 )
        {
            mUIManager.PrevButton.Enable = false;
            mUIManager.NextButton.Enable = false;
            mUIManager.ScreenChangeButton.Enable = true;
        }
        else
        {
            mUIManager.ScreenChangeButton.Enable = false;
        }

        mUIManager.MovieTitle.text = CurrentVideo.videoTitle;
        mUIManager.MovieTitleUGUI.text = CurrentVideo.videoTitle;
    }

    /**事件**/

    private void PlayerPrepareFinish()
    {
        Debuger.Log( "***OnPrepareFinish***" );
        // A new prepare clears both flags, so later history writes and error handling treat the
        // source as neither finished nor failed.
        mIsCompleted = false;
        IsVideoError = false;//赋值false;用于判断是否网络重连

        Debuger.Log( "[PlayerManager.CurrentVideoId] : " + CurrentVideo.id );

        Player.Play();

        // Child 0 and child 1 of the play button are toggled as a pair: child 1 shows while
        // playing and child 0 after completion.
        mUIManager.PlayButton.transform.GetChild( 0 ).GetComponent<Image>().enabled = false;
        mUIManager.PlayButton.transform.GetChild( 1 ).GetComponent<Image>().enabled = true;
        mUIManager.PlayButton.Enable = true;
        // The slider is only made selectable if it carries a VRSelect component.
        VRSelect vs = mUIManager.VideoSlider.gameObject.GetComponent<VRSelect>();
        if ( vs != null )
        {
            vs.Enable = true;
        }
    }

    private bool mIsCompleted;
    private void PlayerOnCompleted()
    {
        Debuger.Log( "***OnPlayCompleted***" );
        // While this flag is set, RecordCurVideoHistory stores int.MaxValue instead of the
        // position.
        mIsCompleted = true;//记录是否播完

        ScreenController.SwitchToReadyScreen();

        // Sets and series move to the next item and wrap to index 0 after the last. Because
        // SwitchToVideoIndex saves history first while mIsCompleted is still true, the finished
        // video is stored as completed. Single and live videos stay on the ready screen.
        if ( videoListType == VideoListType.Set || videoListType == VideoListType.Series )
        {
            if ( mUIManager.SelectionPanel.HasNext( CurrentVideoIndex ) )
            {
                SwitchToVideoIndex( CurrentVideoIndex + 1 );
            }
            else
            {
                SwitchToVideoIndex( 0 );
            }
        }

        mUIManager.PlayButton.transform.GetChild( 0 ).GetComponent<Image>().enabled = true;
        mUIManager.PlayButton.transform.GetChild( 1 ).GetComponent<Image>().enabled = false;
    }

    void PlayerOnSeekComplete()
    {
    }
    
    void PlayerOnBufferStateChanged( string isbuffer )
    {
        Debug.LogError( "PlayerOnBufferStateChanged:"+isbuffer );
        // bool.Parse accepts only true or false (case-insensitive, surrounding whitespace
        // allowed); any other string from the player throws here.
        bool buffering = bool.Parse( isbuffer );
        mUIManager.SetLoadingImgVisible( buffering );
    }

    void Player_OnError( string errorCode )
    {
        Debuger.Log( "***OnError errrorcode is :" + errorCode );

        // Only code "0" is handled. For online videos it also disables play and the slider and
        // shows the replay panel; for local videos only the flag is set.
        if ( errorCode.Equals( "0" ) )
        {
            IsVideoError = true;//赋值true;用于判断是否网络重连

            if ( CurrentVideo.isLocal == 0 )
            {
                mUIManager.PlayButton.Enable = false;
                mUIManager.VideoSlider.GetComponent<VRSelect>().Enable = false;
                mUIManager.RePlayePanel.SetActive(true);
            }
        }
    }

    public void PlayCurVideo()
    {
        if ( Player != null )
        {

            // Active states simply resume. Completed also restores the play screen and button
            // icons. Initialized, Stopped and Dead save history and restart the load chain through
            // CheckUrlValid. Any other state is ignored.
            var state = Player.GetState();
            Debuger.LogError("DXPlayer state:" + state.ToString());
            switch ( state )
            {
                case PlayerState.Preparing:
                case PlayerState.Prepared:
                case PlayerState.Started:
                case PlayerState.Paused:
                    Player.Play();
                    break;
                case PlayerState.Completed:
                    // Clearing the flag keeps a replayed video from being saved as finished.
                    mIsCompleted = false;
                    Player.Play();
                    ScreenController.SwitchToPlayScreen();
                    mUIManager.PlayButton.transform.GetChild( 0 ).GetComponent<Image>().enabled = false;
                    mUIManager.PlayButton.transform.GetChild( 1 ).GetComponent<Image>().enabled = true;
                    mUIManager.PlayButton.Enable = true;
                    break;
                case PlayerState.Initialized:
                case PlayerState.Stopped:
                case PlayerState.Dead:
                    Debuger.Log("player dead, reprepare curvideo");
                    RecordCurVideoHistory();
                    CheckUrlValid( CurrentVideo );
                    break;
                default:
                    break;
            }
        }
    }

    public void ReLoadCacheVideo( ScreenController.ScreenType type )
    {
        // The screen type is turned back into a format string; if it equals the current vRFormat,
        // nothing is reloaded.
        string curvr = ScreenType2VRFormat(type);
        Debuger.Log("Unity PlayerManager ReLoadCacheVideo(type)" + curvr);
        if ( CurrentVideo == null )
        {
            Debuger.Log("Unity PlayerManager ReLoadCacheVideo(type) currentVideo is null");
            return;
        }
        else if ( CurrentVideo.vRFormat == null )
        {
            Debuger.Log("Unity PlayerManager ReLoadCacheVideo(type) currentVideo.vrformat is null");
        }
        if ( CurrentVideo != null && CurrentVideo.vRFormat != null && CurrentVideo.vRFormat.Equals(curvr) )
        {
            Debuger.Log("[PlayerManager] ReLoadCacheVideo: the format does not change! format:" + curvr);
            return;
        }
        // The new format is written into the current video's info before the reload, so the screen
        // type and URL parsing that follow use it.
        CurrentVideo.vRFormat = curvr;
        ReLoadCacheVideo();
    }

    public void ReLoadCacheVideo()
    {
        // Release, rebuild from CachePlayerData, then Init on the same player object; its attached
        // events stay in place, so OnInitializeFinish starts loading again.
        Player.Release();
        InitVideoScene();
        ScreenController.SwitchToReadyScreen();
        Player.Init();
    }

    /**私有**/
    private int GetVideoIndexInListById( string id )
    {
        // Linear search by id; an unknown id returns 0, the same result as a match on the first
        // item.
        int arrlen = videoList.Length;

        for ( int i = 0; i < arrlen; i++ )
        {
            if ( videoList[ i ].video.id == id )
            {
                return i;
            }
        }
        return 0;
    }

    private void CheckUrlValid(MyJsonClasses.JVideoInfo video)
    {
        Debuger.Log("video.videoUrl:" + video.videoUrl);
        Debuger.Log("islocal:" + MyJsonClasses.CachePlayerData.IsLocalVideo);
        if (MyJsonClasses.CachePlayerData.IsLocalVideo == 0)
        {
            InterFaceFactory.Device.CheckUrlValid( video.id );
        }
        else
        {
            string path = GetTruthVideoUrl(video);
            if (MyJsonClasses.CachePlayerData.IsLocalVideo == 1 && !path.StartsWith("file://"))
            {
                path = "file://" + path;
            }
            Debuger.Log("path:" + path);
            Player.Load(path);
        }
    }

    /// <summary>
    /// Status 0 loads the parsed URL of whatever video is current when the response arrives; every
    /// other status leaves the player unloaded.
    /// </summary>
    public void CheckUrlValidResponse(int status)
    {
        Debuger.Log("[PlayerManager.checkUrlValidResponse()] : " + status);
        switch (status)
        {
            case 0:
                Debuger.Log("[PlayerManager.checkUrlValidResponse() case 0, CurrentVideoIndex] : " + CurrentVideoIndex);
                Player.Load(GetTruthVideoUrl(CurrentVideo));
                break;
            case 1:
                break;
            case 2:
                break;
        }
    }

    /// <summary>
    /// History is written while CurrentVideoIndex still points at the old video; then the index,
    /// title, buttons and screen type switch before the new load starts and the event is logged.
    /// </summary>
    public void SwitchToVideoIndex(int indexToPlay)
    {
        Debuger.Log("SwitchToVideoIndex() : " + indexToPlay);
        Debuger.Log("before CurrentVideoIndex = indexToPlay , CurrentVideoIndex : " + CurrentVideoIndex);
        //记录上次播放的视频数据
        RecordCurVideoHistory();
        mUIManager.SelectionPanel.SetCurrentSelectionItem(indexToPlay);
        CurrentVideoIndex = indexToPlay;
        Debuger.Log("after CurrentVideoIndex = indexToPlay , CurrentVideoIndex : " + CurrentVideoIndex);

        mUIManager.MovieTitle.text = CurrentVideo.videoTitle;
        mUIManager.MovieTitleUGUI.text = CurrentVideo.videoTitle;

        if (CurrentVideoIndex == 0)
        {
            mUIManager.PrevButton.Enable = false;
            mUIManager.NextButton.Enable = mVideoListCount > 1;
        }
        else if (CurrentVideoIndex == mVideoListCount - 1)
        {
            mUIManager.PrevButton.Enable = true;
            mUIManager.NextButton.Enable = false;
        }
        else
        {
            mUIManager.PrevButton.Enable = true;
            mUIManager.NextButton.Enable = true;
        }
        ScreenController.ChangeScreenType(VRFormat2ScreenType(CurrentVideo.vRFormat));
        ScreenController.SwitchToReadyScreen();
        mUIManager.ControlPanelController.ResetPosition();
        CheckUrlValid(CurrentVideo);
        LogEvent();
    }

    /// <summary>
    /// The live flag passed to the device parser depends only on CachePlayerData.VideoType; a null
    /// info gives an empty string.
    /// </summary>
    private string GetTruthVideoUrl(MyJsonClasses.JVideoInfo videoInfo)
    {
        if (videoInfo == null)
        {
            Debuger.LogError("[PlayerManager] GetTruthVideoUrl videoinfo is null");
            return string.Empty;
        }

        if ( MyJsonClasses.CachePlayerData.VideoType == Constant.VIDEOTYPE_LIVE )
        {
            return InterFaceFactory.Device.ParseVideoUrl(videoInfo.videoUrl, videoInfo.vRFormat, true);
        }
        else
        {
            return InterFaceFactory.Device.ParseVideoUrl( videoInfo.videoUrl, videoInfo.vRFormat, false );
        }
    }

    /// <summary>
    /// A null or unknown format logs an error and falls back to MovieNormal, the same type that
    /// r3DLR maps to.
    /// </summary>
    ScreenController.ScreenType VRFormat2ScreenType(string vrformat)
    {
        switch (vrformat)
        {
            case "VR": return ScreenController.ScreenType.PanoNormal;
            case "VRUD": return ScreenController.ScreenType.PanoTopDown3D;
            case "VRLR": return ScreenController.ScreenType.PanoLeftRight3D;
            case "LR3D": return ScreenController.ScreenType.MovieLeftRight3D;
            case "UD3D": return ScreenController.ScreenType.MovieTopDown3D;
            case "r3DLR": return ScreenController.ScreenType.MovieNormal;
        }
        Debuger.LogError("[PlayerManager.VRFormat2ScreenType] Unsupported VRFormat: " + vrformat);
        return ScreenController.ScreenType.MovieNormal;
    }

    /// <summary>
    /// Inverse of VRFormat2ScreenType for the six listed types; any other type yields an empty
    /// string, which VRFormat2ScreenType would later turn into MovieNormal.
    /// </summary>
    string ScreenType2VRFormat(ScreenController.ScreenType type)
    {
        string format = string.Empty;
        switch (type)
        {
            case ScreenController.ScreenType.MovieLeftRight3D: format = "LR3D"; break;
            case ScreenController.ScreenType.MovieTopDown3D: format = "UD3D"; break;
            case ScreenController.ScreenType.MovieNormal: format = "r3DLR"; break;
            case ScreenController.ScreenType.PanoNormal: format = "VR"; break;
            case ScreenController.ScreenType.PanoTopDown3D: format = "VRUD"; break;
            case ScreenController.ScreenType.PanoLeftRight3D: format = "VRLR"; break;
        }
        return format;
    }

    private IEnumerator Recenter()
    {
        //必须等到这里获取到，才能开始，否则设置无效
        while (MITEMEXManager.display == null)
        {
            // Polls once per frame, then waits three more end-of-frame points before asking the
            // device to recenter.
            yield return new WaitForEndOfFrame();
        }
        if ( MITEMEXManager.display != null)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            Debuger.Log("******recent the camara******");
            InterFaceFactory.Device.Recent();

        }
    }

    private void OnApplicationPause(bool isPause)
    {
        // Only pausing is handled: progress is saved before the player pauses, then a
        // SwitchPlayState message with state false is sent; resuming does nothing here.
        if (isPause)
        {
            RecordCurVideoHistory();
            if ( Player != null )
            {
                Player.Pause();
            }
            Bundle bundle = new Bundle();
            bundle.SetValue<bool>( "state", false );
            Singleton<MsgManager>.Instance.SendMsg( MsgID.SwitchPlayState, bundle );
        }
    }

    /// <summary>
    /// 记录当前视频播放的最新历史记录数据
    /// </summary>
    public void RecordCurVideoHistory()
    {
        // Nothing is written for local videos, meaning IsLocalVideo above 0.
        if (CurrentVideo == null || Player == null || MyJsonClasses.CachePlayerData.IsLocalVideo > 0)
        {
            Debuger.Log("the current video is null!");
            return;
        }

        PlayerState state = Player.GetState();
        long position = 0, duration = 0;
        // The player is asked for position and duration only in Completed, Paused or Started; in
        // other states the slider's last values are used.
        if (state == PlayerState.Completed || state == PlayerState.Paused || state == PlayerState.Started)
        {
            position = Player.GetCurrentPosition();
            duration = Player.GetDuration();
        }
        else
        {
            position = mUIManager.VideoSlider.CurrentPosition;
            duration = mUIManager.VideoSlider.Duration;
        }

        Debuger.LogError( string.Format( "RecordCurVideoHistory cur:{0} dur:{1}", position, duration ) );

        // Nothing is written when either value is 0. Single videos and sets pass no set id, series
        // pass mSetOrSeriesId, and live writes nothing. A finished video at 5400000 of 5400000 ms
        // is stored as int.MaxValue.
        if ( duration > 0 && position > 0 )
        {
            switch ( videoListType )
            {
                case VideoListType.Single:
                case VideoListType.Set:
                    HistoryHelper.SetVideoHistory( CurrentVideo.id, null, mIsCompleted ? int.MaxValue : position, duration );
                    break;
                case VideoListType.Series:
                    HistoryHelper.SetVideoHistory( CurrentVideo.id, mSetOrSeriesId, mIsCompleted ? int.MaxValue : position, duration );
                    break;
            }
        }
    }

    /// <summary>
    /// Chosen in InitData from CachePlayerData.VideoType; Live also hides the slider and skips both
    /// history seeks and history writes.
    /// </summary>
    public enum VideoListType
    {
        Single,
        Set,
        Series,
        Live
    }

    /// <summary>
    /// Unknown video types are reported as video. The elapsed time is milliseconds since Init: 12.5
    /// s after scene start gives 12500.
    /// </summary>
    public void LogEvent()
    {
        string videotype;
        switch (MyJsonClasses.CachePlayerData.VideoType)
        {
            case Constant.VIDEOTYPE_SINGLE: videotype = "video"; break;
            case Constant.VIDEOTYPE_SET: videotype = "videoSet"; break;
            case Constant.VIDEOTYPE_SERIES: videotype = "videoSeries"; break;
            case Constant.VIDEOTYPE_LIVE: videotype = "live"; break;
            default: videotype = "video"; break;
        }

        var log = new MyJsonClasses.LogData(MyJsonClasses.CachePlayerData.EventLabel, videotype,
            CurrentVideo.id, (long)((Time.time - sceneStartTime) * 1000));

        Debuger.LogFormat(log.ToString());
        InterFaceFactory.Device.LogEvent(log);
    }
}
