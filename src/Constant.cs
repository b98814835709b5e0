/// <summary>
/// Holds shared constants: event names and network states exchanged with the Android host,
/// user-facing Chinese messages, special tab names and category types, VR video format codes, log
/// event names, player error codes, video type numbers, and scene and object names. The Android and
/// iOS bridges compare incoming event names with these values and load scenes by the scene-name
/// fields. A value here must therefore match exactly what the native side sends, or the name of a
/// scene in the build, or that branch or scene load silently does nothing.
/// </summary>
public class Constant
{
    //A获取网络状态变化回调
    public const string EVENT_NET_CHANGE = "net_Change";
    //移动网络回调处理
    public const string NET_STATE_MOBILE = "MOBILE";
    //wifi网络回调处理
    public const string NET_STATE_WIFI = "WIFI";
    //网络不可用回调处理
    public const string NET_STATE_UNAVAILABLE = "NETWORK_UNAVAILABLE";
    //Android弱提示回调处理
    public const string EVENT_SHOW_MSG = "show_msg";
    //Android重置回调处理
    public const string EVENT_RESET = "reset";
    //Android退出回调处理
    public const string EVENT_EXIT = "exit";
    //Android当前网络为移动数据网络
    public const string NET_MSG_MOBILE = "当前处于移动网络";
    //Android当前网络不可用
    public const string NET_MSG_UNAVAILABLE = "当前网络不可用";
    //Android当前网络为wifi已连接
    public const string NET_MSG_WIFI = "WIFI已连接";
    //数据加载失败
    public const string DATA_LOAD_ERROR = "数据加载失败";
    //没有发现视频时弹框提示信息
    public const string NOTVIDEOFILE = "未发现视频文件，请退出播放器";
    //没有发现栏目
    public const string NOTABPAGE = "未找到此栏目";
    //播放失败
    public const string PLAYER_ERROR = "播放失败";
    //Tab特殊名称
    public const string TAB_HISTORY_NAME = "历史";
    /// <summary>
    /// These are display texts, in the same style as TAB_HISTORY_NAME above.
    /// </summary>
    public const string TAB_MAIN_NAME = "首页";
    public const string TAB_OFFLINE_NAME = "离线";
    public const string TAB_LOCAL_NAME = "本地";
    public const string TAB_DOWNLOAD_NAME = "下载";

    //Tab特殊type前缀
    public const string TAB_PAGECATEGORY_PREFIX = "MYPREFIX_";

    //Tab特殊类型
    public const string TAB_PAGECATEGORY_LOCAL = TAB_PAGECATEGORY_PREFIX+"LOCAL";
    /// <summary>
    /// Each special category type is the shared prefix plus a suffix, so this one is
    /// "MYPREFIX_DOWNLOAD"; changing the prefix changes all three values at once.
    /// </summary>
    public const string TAB_PAGECATEGORY_DOWNLOAD = TAB_PAGECATEGORY_PREFIX+"DOWNLOAD";
    public const string TAB_PAGECATEGORY_HISTORY = TAB_PAGECATEGORY_PREFIX+ "HISTORY";
    //Tab获取列表失败
    public const string GET_VIDEOLIST_ERROR = "获取视频列表失败";
    //缩略图后缀
    public const string Suffix = "s_small";
    //竖图后缀
    public const string VerticalSuffix = "s_svertical";

    //全景VR不同格式
    public const string VR_FORMAT_PANO_NORMAL = "VR";
    /// <summary>
    /// Both values name a stereo panorama layout: "VRUD" stacks the two eyes top and bottom (the
    /// constant name says TD), and "VRLR" places them left and right.
    /// </summary>
    public const string VR_FORMAT_PANO_3D_TD = "VRUD";
    public const string VR_FORMAT_PANO_3D_LR = "VRLR";
    //普通视频VR不同格式
    public const string VR_FORMAT_NORMAL = "r3DLR";
    /// <summary>
    /// These are the non-panoramic counterparts of the panorama codes above; the left-right and
    /// up-down pair again differ only in the stacking direction.
    /// </summary>
    public const string VR_FORMAT_3D_LR = "LR3D";
    public const string VR_FORMAT_3D_TD = "UD3D";

    //日志打点：首页
    public const string Log_Event_Home = "u3d_home_page";
    //日志打点：分类
    public const string Log_Event_Category = "u3d_category";
    //日志打点：信息详情
    public const string Log_Event_InfoPage = "u3d_info_page";
    //日志打点：语音搜索
    public const string Log_Event_VoiceSearch = "u3d_voicesearch";
    //日志打点：打开分类
    public const string Log_Event_Open_Category = "u3d_open_category";
    //日志打点：打开语音搜索
    public const string Log_Event_Open_VoiceSearch = "u3d_open_voicesearch";
    //日志打点：打开语音操控界面
    public const string Log_Event_Open_VoiceOprate = "u3d_open_voiceoprate";

    //云端栏目修改推送消息
    public const string TAB_PAGE_HTTPTAG = "catalog_change";

    //视频播放错误类型
    // An error in the data source.
    public const string ERROR_HttpDataSource = "0";
    // Thrown if the media's content type was not recognized as DASH, HLS or SmoothStreaming and if the extension did not match a progressive media container.
    public const string ERROR_InvalidContentType = "1";
    // Thrown when a a response with an invalid HTTP response code is received.
    public const string ERROR_InvalidResponseCode = "2";
    // An error occurred while rendering media.
    public const string ERROR_RENDER = "3";
    // Other unexpected errors.
    public const string ERROR_UNEXPECTED = "4";


    //视频类型区分
    //单片
    public const int VIDEOTYPE_SINGLE = 0;
    //剧集
    public const int VIDEOTYPE_SET = 2;
    //综艺
    public const int VIDEOTYPE_SERIES = 4;
    //直播
    public const int VIDEOTYPE_LIVE = 5;

    // 退出后提示
    public const string QUIT_DIALOG_MSG = "s后退出VR模式，可将手机拿出";

    //检查网络提示
    public const string ERROR_MSG = "请检查网络设置";

    //剧集的更新数量格式
    public const string UPDATE_NUMBER = "更新至{0}集";

    //Gear vr support open or close
    public const bool IS_GEARVR = false;
    /// <summary>
    /// Unlike the const fields, these are mutable static strings, so any code may reassign them at
    /// runtime and every later reader sees the new value.
    /// </summary>
    public static string InterfaceObject = "InterfaceObject";
    /// <summary>
    /// AndroidInterface loads the chooser scene on a reset event. IOSInterface.loadScene accepts
    /// only this chooser scene and the play scene below, so a renamed scene must be renamed here
    /// too.
    /// </summary>
    public static string MovieChooseSceneName = "MovieUI_DX";
    public static string MoviePlaySceneName = "VideoScene";
    public static string EmptyQuitSceneName = "emptyQuitScene";
    /// <summary>
    /// This is a plain object name string; the code in this class does not define what looks it up.
    /// </summary>
    public static string CameraName = "LeftEyeAnchor";
    /// <summary>
    /// Both prefixes are meant to be prepended to an id, giving for example "HISTORY_VIDEO_ID_"
    /// followed by a video id.
    /// </summary>
    public const string VIDEO_ID_PREFIX = "HISTORY_VIDEO_ID_";
    public const string SETSERIES_ID_PREFIX = "HISTORY_SETSERIES_ID_";

    //Voice
    public const string VoiceEnginInitError = "录音初始化失败，请检查录音权限。";
    /// <summary>
    /// This is the tip text shown while speech is being recognised.
    /// </summary>
    public const string VoiceOnParasTip = "正在识别...";
    //语音操作界面
    public const string VoiceOparatePageDefaultTop = "你好";
    /// <summary>
    /// These are the default greeting and suggestion headings for the voice operation and voice
    /// search pages.
    /// </summary>
    public const string VoiceOparatePageDefaultTip = "你可以让我做:";
    public const string VoiceSearchPageDefaultTip = "听说这些都很好看:";
}
