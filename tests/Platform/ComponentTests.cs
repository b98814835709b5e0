// Jobs 21-25: components that sit in no scene the support builds; each test builds a small scene of its own.
using System;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using Xunit;
using static Build;

public class ComponentTests
{
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
    {
        // Vectors are compared by the length of their difference, so every axis shares the one
        // tolerance (0.05 by default).
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " got " + actual);
    }

    static Transform Eye()
    {
        // The eye is found by the camera object's name, so a camera rig must already exist.
        return GameObject.Find(Constant.CameraName).transform;
    }

    static void LookAtPoint(Vector3 point)
    {
        // The head is turned to face the world point from the eye's position. Gaze then falls on
        // whatever collider lies at that point.
        World.Head(Quaternion.LookRotation(point - Eye().position));
    }

    /// <summary>Builds an object inactive, lets the caller wire it, then activates it (as a scene file loads).</summary>
    static GameObject Make(string name, Action<GameObject> wire)
    {
        GameObject go = new GameObject(name);
        // The object starts inactive so that components added by wire see their fields set before
        // their Awake and OnEnable run, when SetActive(true) is called.
        go.SetActive(false);
        wire(go);
        go.SetActive(true);
        return go;
    }

    static Crosshair MakeCrosshair()
    {
        return Make("Crosshair", go =>
        {
            go.AddComponent<MeshRenderer>();
            // The crosshair takes whichever MITEMEXCameraRig is in the scene as its camera
            // controller.
            go.AddComponent<Crosshair>().cameraController = UnityEngine.Object.FindObjectOfType<MITEMEXCameraRig>();
        }).GetComponent<Crosshair>();
    }

    static UIButton CrosshairButton(Type type, float x = 0, float width = 1)
    {
        // Buttons sit at height 4 and depth 3 on Unity's built-in UI layer (5). Their collider is
        // width units wide and 0.5 high.
        GameObject go = Node(type.Name, null, x, 4, 3);
        go.layer = 5;
        go.AddComponent<BoxCollider>().size = new Vector3(width, 0.5f, 0.1f);
        return (UIButton)go.AddComponent(type);
    }

    [Fact]
    public void CrosshairFollowsTheHeadAndAButtonStaredAtHalfASecondResponds()
    {
        StartAndBridgeTests.Play("m01", 0.5f);
        Crosshair crosshair = MakeCrosshair();
        UIButton pause = CrosshairButton(typeof(PauseButton));
        World.LookAt(pause);
        // After 0.4 s of looking, the crosshair sits 3 units along the eye's forward direction and
        // faces back towards the eye. The button has not fired yet.
        World.Run(0.4f);
        Transform eye = crosshair.cameraController.centerEyeAnchor;
        Near(eye.position + eye.forward * 3f, crosshair.transform.position);
        Near(-eye.forward, crosshair.transform.forward);
        Assert.Equal("Started", World.Host.Player.State);
        // By 0.6 s the pause button has fired, so half a second of stare triggers it. The gazed
        // button is scaled to 1.2 and returns to 1 when the gaze leaves.
        World.Run(0.2f);
        Assert.Equal("Paused", World.Host.Player.State);
        Assert.Equal(1.2f, pause.transform.localScale.x, 3);
        World.LookAway();
        Assert.Equal(1f, pause.transform.localScale.x, 3);
        Assert.Null(EngineHost.LastException);
    }

    [Theory]
    [InlineData(typeof(PlayButton), "Started")]
    [InlineData(typeof(StopButton), "Stopped")]
    [InlineData(typeof(PrepareButton), "Started")] // prepared again, the player plays it
    [InlineData(typeof(Change3DPanoSourceButton), "box_pana3d")]
    [InlineData(typeof(ChangeNormalPanoScreenButton), "pano")]
    [InlineData(typeof(ChangeTBScreenButton), "movie")]
    public void EachCrosshairButtonDoesItsOwnThing(Type type, string expected)
    {
        StartAndBridgeTests.Play("m01", 0.5f);
        // The player is paused first, so PlayButton and PrepareButton show up as a change back to
        // Started.
        World.Host.Player.pause();
        MakeCrosshair();
        World.LookAt(CrosshairButton(type));
        World.Run(1f);
        // The expected text picks what to read. "box_pana3d" is looked for in the source, a value
        // under six characters ("pano", "movie") in the screen mode, and anything else ("Started",
        // "Stopped") in the player state.
        string seen = expected == "box_pana3d" ? World.Host.Player.Source
            : expected.Length < 6 ? (World.Player.Screens.isPano ? "pano" : "movie")
            : World.Host.Player.State;
        Assert.Contains(expected, seen);
    }

    [Fact]
    public void ProgressBarSeeksWhereItWasHitAndShowsIt()
    {
        StartAndBridgeTests.Play("m01", 0.5f);
        MakeCrosshair();
        // The bar's collider is 4 wide, and its Total bar is scaled to 4 on x.
        ProgressBar bar = (ProgressBar)CrosshairButton(typeof(ProgressBar), 0, 4);
        bar.total = Node("Total", null, 0, 4, 3).transform;
        bar.total.localScale = new Vector3(4, 0.2f, 1);
        bar.bufferd = Node("Buffered", null, 0, 4, 3).transform;
        bar.played = Node("Played", null, 0, 4, 3).transform;
        // One run happens before startUpdate is set, so the bar is in place before it starts
        // following the crosshair.
        World.Run(0.1f);
        bar.startUpdate = true;
        LookAtPoint(new Vector3(1, 4, 3)); // a quarter of the bar from its origin end
        World.Run(0.7f);
        // The video is 5,400,000 ms long, and a quarter of it is 1,350,000, which the accepted
        // range brackets. The Played bar then scales to 4 × 0.25 = 1.
        Assert.InRange(World.Host.Player.Position, 1340000, 1385000);
        Assert.Equal(1f, bar.played.localScale.x, 1);
    }

    [Theory]
    [InlineData(1, Crosshair.CrosshairMode.Dynamic, 1f, 1f)]
    [InlineData(2, Crosshair.CrosshairMode.DynamicObjects, 1f, 0f)]
    [InlineData(3, Crosshair.CrosshairMode.FixedDepth, 0f, 0f)]
    public void ShoulderButtonCyclesTheCrosshairMode(int presses, Crosshair.CrosshairMode mode, float red, float green)
    {
        World.Start();
        CameraRig();
        Crosshair crosshair = MakeCrosshair();
        // Each press is followed by its own frame step, so every press is read once. One press
        // gives Dynamic (red 1, green 1), two give DynamicObjects (1, 0) and three give FixedDepth
        // (0, 0).
        for (int i = 0; i < presses; i++)
        {
            EngineHost.PressButton("Right Shoulder");
            EngineHost.Step();
        }
        Assert.Equal(mode, crosshair.mode);
        Color color = crosshair.GetComponent<Renderer>().material.color;
        Assert.Equal(red, color.r);
        Assert.Equal(green, color.g);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CameraSwitchTurnsOnTheSdkRigAndOffGoogleVr(bool util)
    {
        World.Start();
        GameObject rig = CameraRig();
        // The SDK rig's components start disabled, so only the switch component can turn them back
        // on.
        rig.GetComponent<MITEMEXCameraRig>().enabled = false;
        rig.GetComponent<MITEMEXManager>().enabled = false;
        GameObject gvr = new GameObject("GvrViewerMain");
        GvrViewer viewer = gvr.AddComponent<GvrViewer>();
        Make("Switch", go =>
        {
            if (util)
            {
                go.AddComponent<CameraUtil>().Set("mDXVRCameraRig", rig).Set("mGvrViewerMain", gvr);
            }
            else
            {
                CameraManager manager = go.AddComponent<CameraManager>();
                manager.MITEMEXCameraRig = rig;
                manager.GvrViewerMain = gvr;
            }
        });
        // Both switch kinds deactivate the GvrViewerMain object and leave GvrViewer.Instance null.
        // Only CameraUtil also disables the viewer component itself.
        Assert.False(gvr.activeSelf);
        Assert.Null(GvrViewer.Instance);
        Assert.Equal(!util, viewer.enabled);
        // A 30° head yaw reaching the eye shows that the SDK rig now drives the camera.
        World.Head(Quaternion.Euler(0, 30, 0));
        World.Run(0.1f);
        Assert.Equal(30f, Eye().rotation.eulerAngles.y, 1);
    }

    [Theory]
    [InlineData("", "High")]
    [InlineData("SlowPhone", "Low")]
    public void SceneQualityFollowsTheDeviceBlacklist(string model, string level)
    {
        World.Start();
        // The device model is set before the scene object is built. An empty model is not in the
        // blacklist, while "SlowPhone" is.
        MITEMEXModeParms.DeviceModel = model;
        GameObject high = Prefab("Perf/High", root => { });
        GameObject low = Prefab("Perf/Low", root => { });
        GameObject scene = Make("Scene", go =>
        {
            go.AddComponent<MITEMEXModeParms>().blacklist = new[] { "SlowPhone" };
            // The placeholder is the only child at first. Afterwards one child remains, the clone
            // of the chosen prefab.
            Node("Placeholder", go.transform);
            go.AddComponent<PerformanceAdapter>().Set("mScenceObjHigh", high).Set("mScenceObjLow", low);
        });
        World.Run(0.1f);
        Assert.Equal(1, scene.transform.childCount);
        Assert.Equal(level + "(Clone)", scene.transform.GetChild(0).name);
        Assert.Equal(level, scene.GetComponent<PerformanceAdapter>().PerformLevel.ToString());
    }

    [Fact]
    public void UiFollowsTheCameraPositionAndYawOnly()
    {
        World.Start();
        CameraRig().transform.position = new Vector3(1, 2, 3);
        Transform follow = Node("MoveWithCammera", null).AddComponent<MoveWIthCamera>().transform;
        // The head is pitched 20° and turned 40°, and the follower takes the eye's position but
        // only the 40° yaw.
        World.Head(Quaternion.Euler(20, 40, 0));
        World.Run(0.1f);
        Near(Eye().position, follow.position);
        Near(new Vector3(0, 40, 0), follow.rotation.eulerAngles, 0.1f);
    }

    [Fact]
    public void WorldTurnsSlowlyTowardsTheHead()
    {
        World.Start();
        CameraRig();
        Transform world = Make("World", go => go.AddComponent<WorldMovementController>().mCameraName = Constant.CameraName).transform;
        World.Head(Quaternion.Euler(0, 60, 0));
        World.Run(0.5f);
        // After half a second the world has turned part of the way, between 5° and 50°. Ten more
        // seconds bring it to the head's 60°.
        Assert.InRange(world.rotation.eulerAngles.y, 5f, 50f);
        World.Run(10f);
        Assert.Equal(60f, world.rotation.eulerAngles.y, 0);
    }

    [Fact]
    public void ResetButtonsFadeInAndComeInFrontAsTheHeadLooksUp()
    {
        World.Start();
        CameraRig();
        // The reset button is placed at height 5 and is moved by the component once the head looks
        // up.
        GameObject reset = Node("ResetButton", null, 0, 5, 0);
        reset.AddComponent<Image>();
        ResetButton button = reset.AddComponent<ResetButton>();
        MyResetBtn mine = Make("MyResetBtn", go => go.AddComponent<MyResetBtn>().image = go.AddComponent<RawImage>()).GetComponent<MyResetBtn>();
        World.Run(0.1f);
        // With the head level, the button's image is fully transparent.
        Assert.Equal(0f, button.image.color.a);
        // A negative x angle tilts the head up by 20°. Both reset buttons fade to two thirds
        // opacity within 0.1 s.
        World.Head(Quaternion.Euler(-20, 90, 0));
        World.Run(0.1f);
        Assert.Equal(2f / 3f, button.image.color.a, 2);
        Assert.Equal(2f / 3f, mine.image.color.a, 2);
        // The button moves in front along the 90° yaw, onto +x. It lands 260 × cos 20° ≈ 244.3
        // units out at height 5.
        Near(new Vector3(260f * (float)Math.Cos(20 * Math.PI / 180), 5, 0), reset.transform.position, 0.5f);
        World.Head(Quaternion.identity);
        World.Run(0.1f);
        // Looking level again for 0.1 s leaves the opacity where it was.
        Assert.Equal(2f / 3f, button.image.color.a, 2);
    }

    [Fact]
    public void RotateUtilSpinsFiveHundredDegreesASecond()
    {
        World.Start();
        Transform spinner = Node("Loading", null).AddComponent<RotateUtil>().transform;
        // One 0.1 s step at 500° per second turns the spinner 50° about z.
        EngineHost.Step(0.1f);
        Assert.Equal(50f, spinner.rotation.eulerAngles.z, 1);
    }

    [Fact]
    public void LightTakesTheScreensAverageColourEverySecond()
    {
        World.Start();
        Texture2D frame = new Texture2D(600, 600);
        // The frame is set as Texture2D's active source, and the same texture is put on the
        // screen's material.
        Texture2D.ActiveSource = frame;
        // Fill sets only the pixels whose x and y are multiples of 100, 6 × 6 = 36 points. The
        // expected light colour is taken to equal the fill colour.
        Fill(frame, new Color(0.2f, 0.4f, 0.6f));
        GameObject screen = Node("Screen", null);
        screen.AddComponent<MeshRenderer>().material.mainTexture = frame;
        Light light = Node("Light", null).AddComponent<Light>();
        Make("ScreenColor", go =>
        {
            GetScreenColor grab = go.AddComponent<GetScreenColor>();
            grab.mLight = light;
            grab.mRender = screen.GetComponent<MeshRenderer>();
        });
        // After 1.2 s the light has taken the first colour. After the frame is refilled with red,
        // a further second is enough for the light to follow.
        World.Run(1.2f);
        Assert.Equal(0.4f, light.color.g, 2);
        Fill(frame, new Color(1f, 0f, 0f));
        World.Run(1f);
        Assert.Equal(1f, light.color.r, 2);
        Assert.Equal(0f, light.color.g, 2);
    }

    static void Fill(Texture2D texture, Color color)
    {
        for (int x = 0; x < texture.width; x += 100)
        {
            for (int y = 0; y < texture.height; y += 100)
            {
                texture.SetPixel(x, y, color);
            }
        }
    }

    [Fact]
    public void BackgroundGridQuitAndLaunchRunFromTheirStart()
    {
        World.Start();
        GameObject bg = Node("Background", null);
        Image image = Node("Image", bg.transform).AddComponent<Image>();
        bg.AddComponent<UIImgController>();
        GameObject tile = Prefab("Grid/Btn", root => root.AddComponent<BoxCollider>());
        GameObject grid = Make("Grid", go =>
        {
            DynamicGridBtn dynamic = go.AddComponent<DynamicGridBtn>();
            dynamic.mBtnPrefab = tile;
            // mNum of 4 makes the grid build four children from the button prefab.
            dynamic.mNum = 4;
        });
        CameraRig();
        GameObject launch = Make("Launch", go =>
        {
            go.transform.position = new Vector3(0, 0, 5);
            go.AddComponent<BoxCollider>();
            go.AddComponent<VRInteractiveItem>();
            go.AddComponent<LaunchAndroidActivity>().m_slider = go.AddComponent<SelectionSlider>();
        });
        World.Run(0.1f);
        // The background controller sets its image's material texture to the "bg" resource.
        Assert.Same(Resources.Load("bg"), image.material.mainTexture);
        Assert.Equal(4, grid.transform.childCount);
        // The quit flag is checked before QuitOnStart exists, so a later quit request can only
        // come from that component.
        Assert.False(EngineHost.QuitRequested);
        Node("Quit", null).AddComponent<QuitOnStart>();
        // Gazing the launch object for 1.5 s passes the selection slider and calls onLaunchAndroid
        // on the host.
        World.Gaze(launch.GetComponent<BoxCollider>(), 1.5f);
        Assert.True(EngineHost.QuitRequested);
        Assert.Contains("onLaunchAndroid(apkToLaunch, arg2)", World.Host.Calls);
    }

    [Fact]
    public void QuitDialogShowsAndCancelHidesIt()
    {
        World.Start();
        HomeScene home = World.OpenHome();
        World.Gaze(home.ExitBtn, 1.5f);
        Assert.True(home.Dialog.gameObject.activeSelf);
        // Build.Get reads the dialog's mDialogText field, which must hold some text.
        Assert.NotEmpty(((Text)Build.Get(home.Dialog, "mDialogText")).text);
        World.Gaze(home.DialogCancelBtn, 0.5f);
        Assert.False(home.Dialog.gameObject.activeSelf);
    }

    [Fact]
    public void VoiceErrorPageLeavesAfterTwoSeconds()
    {
        World.Start();
        GameObject page = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("VoicePage/NullResultPage"));
        // The page still exists at 1.9 s and is destroyed by 2.1 s. Unity's == null detects the
        // destruction.
        World.Run(1.9f);
        Assert.True(page != null);
        World.Run(0.2f);
        Assert.True(page == null);
    }

    [Fact]
    public void ImageButtonShowsOneImageOfTwo()
    {
        World.Start();
        GameObject on = Node("On", null), off = Node("Off", null);
        ImageButton button = Node("Toggle", null).AddComponent<ImageButton>().Set("mImage1", on).Set("mImage2", off);
        // ChangeState(false) hides the first image and shows the second.
        button.ChangeState(false);
        Assert.False(on.activeSelf);
        Assert.True(off.activeSelf);
    }

    [Fact]
    public void GazedSceneButtonRaisesItsSelection()
    {
        World.Start();
        CameraRig();
        VRButtonSelected button = Make("SceneButton", go =>
        {
            go.transform.position = new Vector3(0, 0, 5);
            go.AddComponent<BoxCollider>();
            go.AddComponent<VRInteractiveItem>();
            go.AddComponent<VRButtonSelected>().mCameraName = Constant.CameraName;
        }).GetComponent<VRButtonSelected>();
        int selected = 0;
        button.OnButtonSelected += b => selected++;
        // Half a second of gaze does not raise the event. One more second raises it exactly once.
        World.Gaze(button, 0.5f);
        Assert.Equal(0, selected);
        World.Run(1f);
        Assert.Equal(1, selected);
    }

    // Nine words fit the box; past the three shown ones the last shown is given, not the hidden fourth.
    [Theory]
    [InlineData(-1.2f, "星际")]
    [InlineData(0f, "科幻")]
    [InlineData(1.2f, "演唱会")]
    public void LinkTextGivesTheWordThatWasGazed(float x, string word)
    {
        World.Start();
        CameraRig();
        VRBtnSelect btn = Btn("Link", null, 0, 0);
        btn.transform.position = new Vector3(0, 0, 5);
        // The collider at depth 5 spans x from -1.5 to 1.5. The gaze points -1.2, 0 and 1.2 fall
        // in its left, middle and right thirds.
        btn.GetComponent<BoxCollider>().size = new Vector3(3, 0.5f, 0.1f);
        LinkText link = btn.gameObject.AddComponent<LinkText>().Set("mContent", Label("Text", btn.transform));
        link.SetData(new[] { "星际", "科幻", "演唱会", "侦探" }, 9);
        string clicked = null;
        link.clickLinkTextCallBack = text => clicked = text;
        LookAtPoint(new Vector3(x, 0, 5));
        World.Run(1.5f);
        Assert.Equal(word, clicked);
        // The shown text joins the first three words with "、". The fourth word is dropped.
        Assert.Equal("星际、科幻、演唱会", ((Text)Build.Get(link, "mContent")).text);
    }

    // With no selection radial on the eye, or no eye at all, a player button still sets up and is disabled without a fault.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void APlayerButtonSetsUpWithoutASelectionRadial(bool eye)
    {
        World.Start();
        if (eye)
        {
            CameraRig();
            // The SelectionRadial is removed from the eye, so the button has no radial to find.
            UnityEngine.Object.DestroyImmediate(GameObject.Find(Constant.CameraName).GetComponent<SelectionRadial>());
        }
        VRSelect button = Select("Button", null, 0, 0);
        // Deactivating the button runs its disable path. Neither setup nor disable may log an
        // exception.
        button.gameObject.SetActive(false);
        Assert.Null(EngineHost.LastException);
    }

    [Fact]
    public void TweenDemosMoveTheirCubesBackAndForth()
    {
        World.Start();
        Transform a = Node("CubeA", null).transform, b = Node("CubeB", null, 5).transform, t = Node("Target", null).transform;
        Make("Basics", go =>
        {
            Basics basics = go.AddComponent<Basics>();
            basics.cubeA = a;
            basics.cubeB = b;
            go.AddComponent<Sequences>().target = t;
        });
        // The cube and target positions are checked at 1 s, 2 s and 4 s against points on their
        // tweens. The target's y rotation and y scale also change along its sequence.
        World.Run(1f);
        Near(new Vector3(-2, 2, 0), a.position, 0.1f);
        Near(new Vector3(3, 2, 0), b.position, 0.1f);
        Near(new Vector3(2, 2, 0), t.position, 0.1f);
        Assert.InRange(t.rotation.eulerAngles.y, 130f, 136f);
        World.Run(1f);
        Near(Vector3.zero, a.position, 0.1f);
        Near(new Vector3(4, 2, 0), t.position, 0.1f);
        Assert.Equal(0.2f, t.localScale.y, 1);
        World.Run(2f);
        Near(Vector3.zero, t.position, 0.1f);
        Assert.Equal(1f, t.localScale.y, 1);
    }
}
