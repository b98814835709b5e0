/*
 * Ids of the messages sent through MsgManager.
 */
public enum MsgID
{
    /// <summary>
    /// MsgManager keys handlers by these values. Adding a member in the middle renumbers the later
    /// ones.
    /// </summary>
    NetUnavailable,
    MsgWifiChanged,
    MsgExit,
    ShowMsg,
    UpdateUIData,
    UpdataCategoryData,
    LoadVideoScene,
    MainUIShow,
    MainUIHide,
    MsgTabClick,
    DoLast,
    DoNext,
    DoOpen,
    DoDelete,
    DoClear,
    SwitchPlayState,
    StartVoiceListen,
    UpdateSearchData,
    UpdateHotWords,
    SearchVideoNull
}
