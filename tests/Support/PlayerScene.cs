// The player scene (VideoScene) and its prefabs, built as the scene files hold them.
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds the video-player scene in memory for tests: a screen rig with movie and panorama eye
/// renderers, a UI tree with control panel, video slider, selection and layout-change panels, and a
/// player manager. Parts are linked through public fields, and through private fields named as
/// strings in Set chains. The three roots (Screens, UIRoot, PlayerManager) are created inactive and
/// switched on only at the end of Create, once every reference is in place. The returned instance
/// keeps handles to each built part so tests can gaze at buttons or read state directly.
/// </summary>
public class PlayerScene
{
    public PlayerManager Manager;
    public UIManager UI;
    public DXPlayer Player;
    public ScreenController Screens;
    public GameObject ReadyScreen, MovieScreen, PanoScreen, LoadingImg, RePlayePanel, SelectionBar;
    public Renderer MovieLeft, MovieRight, PanoLeft, PanoRight;
    public ControlPanel ControlPanel;
    public ControlPanelController PanelController;
    public SelectionPanel Selection;
    public ScreenChangePanel ScreenChange;
    public VRSelect SelectionButton, PrevButton, NextButton, PlayButton, LockButton, RePlayButton, ExitButton, ResetButton;
    public VRSelect VolumeUpButton, VolumeDownButton, ScreenChangeButton;
    public VideoSliderController Slider;
    /// <summary>
    /// Parallel to Layouts: LayoutButtons[i] is the button that switches to Layouts[i].
    /// </summary>
    public VRSelect[] LayoutButtons;
    public Image FadePanel;

    /// <summary>
    /// The order here fixes both the layout button order and names, e.g. index 2 gives button
    /// "Layout2" for PanoNormal.
    /// </summary>
    public static readonly ScreenController.ScreenType[] Layouts = {
        ScreenController.ScreenType.MovieNormal, ScreenController.ScreenType.MovieLeftRight3D,
        ScreenController.ScreenType.PanoNormal, ScreenController.ScreenType.PanoTopDown3D };

    /// <summary>
    /// Registers the two prefabs by path; World.Start calls this before the scene factory is
    /// registered, so the prefabs exist before scene code asks for them.
    /// </summary>
    public static void RegisterPrefabs()
    {
        Prefab("VideoScene/SelectionItem", root =>
        {
            root.AddComponent<RectTransform>();
            // Gives each selection item a collider; World.LookAt aims at the sphere's centre, so
            // gaze tests can target the item.
            root.AddComponent<SphereCollider>().radius = 0.2f;
            root.AddComponent<Image>();
            root.AddComponent<VRSelect>();
            root.AddComponent<SelectionItem>().Set("mLabel", Label("Label", root.transform));
        });
        Prefab("VideoScene/VolumeUIForIOS", root =>
        {
            root.AddComponent<MeshRenderer>();
            root.AddComponent<VolumeUIForIOS>();
        });
    }

    public static PlayerScene Create()
    {
        PlayerScene s = new PlayerScene();
        Build.CameraRig();
        GameObject fade = new GameObject("FadePanel");
        s.FadePanel = fade.AddComponent<Image>();
        // Black with zero alpha, so the fade panel starts fully transparent.
        s.FadePanel.color = new Color(0, 0, 0, 0);

        GameObject screens = new GameObject("Screens");
        // Kept inactive so the components added below do not run Awake or OnEnable before their
        // references are assigned; activated at the end of Create.
        screens.SetActive(false);
        s.ReadyScreen = Node("ReadyScreen", screens.transform);
        s.MovieScreen = Node("MovieScreen", screens.transform);
        s.PanoScreen = Node("PanoScreen", screens.transform);
        // Movie and panorama screens each get children named "Left" and "Right", so lookups by
        // name alone cannot tell them apart; the fields hold the exact renderers.
        s.MovieLeft = Node("Left", s.MovieScreen.transform).AddComponent<MeshRenderer>();
        s.MovieRight = Node("Right", s.MovieScreen.transform).AddComponent<MeshRenderer>();
        s.PanoLeft = Node("Left", s.PanoScreen.transform).AddComponent<MeshRenderer>();
        s.PanoRight = Node("Right", s.PanoScreen.transform).AddComponent<MeshRenderer>();
        s.Screens = screens.AddComponent<ScreenController>();
        s.Screens.Set("mReadyScreen", s.ReadyScreen).Set("mMovieScreen", s.MovieScreen).Set("mPanoScreen", s.PanoScreen)
            .Set("mMovieLeftEye", s.MovieLeft).Set("mMovieRightEye", s.MovieRight)
            .Set("mPanoLeftEye", s.PanoLeft).Set("mPanoRightEye", s.PanoRight);

        GameObject ui = new GameObject("UIRoot");
        ui.SetActive(false);
        Node("MoveWithCammera", ui.transform).AddComponent<MoveWIthCamera>();
        Transform fixedRoot = Node("FixedRoot", ui.transform).transform;
        GameObject canvas = Node("UICanvas", fixedRoot, 0, -2, 10);
        UICanvasController canvasController = canvas.AddComponent<UICanvasController>();
        GameObject panel = Node("ControlPanel", canvas.transform);
        panel.AddComponent<RectTransform>();
        panel.AddComponent<CanvasGroup>();
        s.ControlPanel = panel.AddComponent<ControlPanel>();
        Transform btns = Node("btnsroot", panel.transform).transform;
        s.PlayButton = Select("PlayButton", btns, 0, 0);
        // The play button holds both a play and a pause icon child.
        Node("PlayIcon", s.PlayButton.transform).AddComponent<Image>();
        Node("PauseIcon", s.PlayButton.transform).AddComponent<Image>();
        s.PrevButton = Select("PrevButton", btns, -1, 0);
        s.NextButton = Select("NextButton", btns, 1, 0);
        s.SelectionButton = Select("SelectionButton", btns, 2, 0);
        s.ScreenChangeButton = Select("ScreenChangeButton", btns, 3, 0);
        s.VolumeDownButton = Select("VolumeLowerButton", btns, -2, 0);
        s.VolumeUpButton = Select("VolumeHigherButton", btns, -3, 0);
        s.ResetButton = Select("ResetButton", btns, 4, 0);
        s.ExitButton = Select("ExitButton", btns, 5, 0);
        s.LockButton = Select("LockButton", canvas.transform, -4, 1);
        s.LockButton.gameObject.AddComponent<RectTransform>();
        GameObject lockedRect = Node("LockedRect", canvas.transform, -4, 3);
        lockedRect.AddComponent<RectTransform>();

        GameObject slider = Node("VideoSlider", panel.transform, 0, 1);
        // A wide, thin box collider, 8 by 0.3 by 0.1; World.LookAt aims at its centre when a test
        // gazes at the slider.
        slider.AddComponent<BoxCollider>().size = new Vector3(8, 0.3f, 0.1f);
        slider.AddComponent<VRSelect>();
        s.Slider = slider.AddComponent<VideoSliderController>();
        s.Slider.mPlaySlider = Node("Play", slider.transform).AddComponent<Slider>();
        s.Slider.mBufferSlider = Node("Buffer", slider.transform).AddComponent<Slider>();
        s.Slider.mCurrentTimeText = Label("Current", slider.transform);
        s.Slider.mRemainingTimeText = Label("Remaining", slider.transform);

        GameObject selection = Node("SelectionPanel", canvas.transform, 0, 3);
        selection.AddComponent<RectTransform>();
        // ShowOnStart is false, so the selection panel is not shown at start.
        s.Selection = selection.AddComponent<SelectionPanel>().Set("ShowOnStart", false);
        GameObject change = Node("ScreenChangePanel", canvas.transform, 0, 4);
        change.AddComponent<RectTransform>();
        s.LayoutButtons = new VRSelect[Layouts.Length];
        ScreenChangePanel.ButtonData[] list = new ScreenChangePanel.ButtonData[Layouts.Length];
        // For each layout, builds a button and a ButtonData pairing that button with its screen
        // type, e.g. i = 0 yields "Layout0" bound to MovieNormal.
        for (int i = 0; i < Layouts.Length; i++)
        {
            s.LayoutButtons[i] = Select("Layout" + i, change.transform, i - 2, 0);
            list[i] = new ScreenChangePanel.ButtonData();
            list[i].ScreenType = Layouts[i];
            list[i].SwitchButton = s.LayoutButtons[i];
        }
        // The panel component is added only after the list is complete, and receives it with the
        // two button colours through Set.
        s.ScreenChange = change.AddComponent<ScreenChangePanel>();
        s.ScreenChange.Set("mButtonList", list).Set("mNormalColor", Color.white).Set("mSelectColor", Color.blue);

        // Hidden after its buttons exist; the screen-change button is what shows it later.
        change.SetActive(false);
        s.RePlayePanel = Node("RePlayePanel", canvas.transform, 0, 0, -1);
        s.RePlayButton = Select("RePlayButton", s.RePlayePanel.transform, 0, 0);
        s.LoadingImg = Node("LoadingImg", canvas.transform);
        s.SelectionBar = Node("UISelectionBar", canvas.transform);

        GameObject controller = Node("ControlPanelController", ui.transform);
        s.PanelController = controller.AddComponent<ControlPanelController>();
        s.PanelController.controlPanel = s.ControlPanel;
        s.PanelController.lockButtonImage = s.LockButton.GetComponent<Image>();

        GameObject uiManager = Node("UIManager", ui.transform);
        s.UI = uiManager.AddComponent<UIManager>();
        s.UI.ControlPanel = s.ControlPanel;
        s.UI.ControlPanelController = s.PanelController;
        s.UI.UICanvasController = canvasController;
        s.UI.SelectionPanel = s.Selection;
        s.UI.SelectionButton = s.SelectionButton;
        s.UI.PrevButton = s.PrevButton;
        s.UI.NextButton = s.NextButton;
        s.UI.PlayButton = s.PlayButton;
        s.UI.MovieTitle = Node("MovieTitle", canvas.transform).AddComponent<TextMesh>();
        s.UI.MovieTitleUGUI = Label("MovieTitleUGUI", canvas.transform);
        s.UI.LockedButtonRect = lockedRect.GetComponent<RectTransform>();
        s.UI.VideoSlider = s.Slider;
        s.UI.UISelectionBar = s.SelectionBar;
        s.UI.RePlayePanel = s.RePlayePanel;
        s.UI.ScreenChangeButton = s.ScreenChangeButton;
        // The private field names are used as they stand: the volume buttons go into
        // mVoiceUpButton and mVoiceDownButton.
        s.UI.Set("mLockButton", s.LockButton).Set("mRePlayButton", s.RePlayButton).Set("mExitButton", s.ExitButton)
            .Set("mResetButton", s.ResetButton).Set("mVoiceUpButton", s.VolumeUpButton).Set("mVoiceDownButton", s.VolumeDownButton)
            .Set("mLoadingImg", s.LoadingImg).Set("mScreenChangePanel", s.ScreenChange);
        // The panel controller and UI manager refer to each other, so this back-reference can only
        // be set once the UI manager exists.
        s.PanelController.Set("mUIManager", s.UI);

        GameObject manager = new GameObject("PlayerManager");
        // Inactive for the same reason as the screens root: the manager's components must not
        // start before ScreenController and mUIManager are set.
        manager.SetActive(false);
        s.Player = Node("DXPlayer", manager.transform).AddComponent<DXPlayer>();
        // Both player textures are small 64 by 32 placeholders created in memory.
        s.Player.movieTexture = new Texture2D(64, 32);
        s.Player.panoTexture = new Texture2D(64, 32);
        s.Manager = manager.AddComponent<PlayerManager>();
        s.Manager.ScreenController = s.Screens;
        s.Manager.Set("mUIManager", s.UI);

        // Activation order is screens, then player manager, then UI, so the manager's components
        // wake before those under UIRoot.
        screens.SetActive(true);
        manager.SetActive(true);
        ui.SetActive(true);
        return s;
    }
}
