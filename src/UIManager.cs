/*
 * Ties the player UI together. Awake registers for play-state, network and exit messages, and
 * Start binds each button's selection to a handler that turns the click into PlayerManager calls.
 * The selection and screen-change panels exclude each other: opening one hides the other and
 * disables ControlPanelController while it is open. The play button's two child images are kept
 * matched to playback, with child 0 shown while paused and child 1 while playing.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using System.Collections;
using System;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Video;
using VRStandardAssets.Common;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIManager : MonoBehaviour, IMsgHandle
{
    public ControlPanel ControlPanel;
    public ControlPanelController ControlPanelController;
    public UICanvasController UICanvasController;

    public SelectionPanel SelectionPanel;
    public VRSelect SelectionButton;
    public VRSelect PrevButton;
    public VRSelect NextButton;
    public VRSelect PlayButton;
    [SerializeField]
    VRSelect mLockButton;
    [SerializeField]
    VRSelect mRePlayButton;
    [SerializeField]
    VRSelect mExitButton;
    [SerializeField]
    VRSelect mResetButton;

    [SerializeField]
    VRSelect mVoiceUpButton;
    [SerializeField]
    VRSelect mVoiceDownButton;
    [SerializeField]
    GameObject mLoadingImg;

    public TextMesh MovieTitle;
    public Text MovieTitleUGUI;
    public RectTransform LockedButtonRect;

    /// <summary>
    /// Set in Start from the lock button's anchored position, so that unlocking can tween the
    /// button back there.
    /// </summary>
    public Vector3 LockButtonRectPosition { get; private set; }

    public VideoSliderController VideoSlider;

    public GameObject UISelectionBar;

    public GameObject RePlayePanel;

    public VRSelect ScreenChangeButton;

    [SerializeField]
    ScreenChangePanel mScreenChangePanel;

    void Awake()
    {
        // HandleMessage receives only these three IDs.
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.SwitchPlayState, this);
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.MsgWifiChanged, this);
        Singleton<MsgManager>.Instance.RegistMsg(MsgID.MsgExit, this);
    }

    void Start()
    {
        RePlayePanel.SetActive(false);
        // This is read before any lock tween can move the button, so it holds the unlocked
        // position.
        LockButtonRectPosition = mLockButton.GetComponent<RectTransform>().anchoredPosition;

        InitButtonsEvent();
    }

    void InitButtonsEvent()
    {
        PrevButton.OnButtonSelected += OnClickPreBtn;
        NextButton.OnButtonSelected += OnClickNextBtn;
        mLockButton.OnButtonSelected += OnClickLockBtn;
        SelectionButton.OnButtonSelected += OnClickSelectBtn;
        mRePlayButton.OnButtonSelected += OnClickRePlayBtn;
        mResetButton.OnButtonSelected += OnClickResetBtn;
        mExitButton.OnButtonSelected += OnClickExitBtn;

        mVoiceUpButton.OnButtonSelected += OnClickVoiceUpBtn;
        mVoiceDownButton.OnButtonSelected += OnClickVoiceDownBtn;
        ScreenChangeButton.OnButtonSelected += OnClickScreenChangeBtn;

        VideoSlider.GetComponent<VRSelect>().OnButtonSelected += OnClickSliderBtn;

        PlayButton.OnButtonSelected += OnClickPlayBtn;
        // The panel stores the callback, so items that Setup creates later receive it as well.
        SelectionPanel.SetClickCallBack(SelectionItemClick);

        mScreenChangePanel.InitBtnEvent(OnClickScrChangeItemCallBack);
    }

    public void HandleMessage(MsgID id, Bundle bundle)
    {
        if (id == MsgID.SwitchPlayState)
        {
            if (bundle != null && bundle.Contains<bool>("state"))
            {
                bool isPlaying = bundle.GetValue<bool>("state");

                this.PlayButton.transform.GetChild(0).GetComponent<Image>().enabled = !isPlaying;
                this.PlayButton.transform.GetChild(1).GetComponent<Image>().enabled = isPlaying;
            }
        }
        else if (id == MsgID.MsgWifiChanged)
        {
            string state = bundle.GetValue<string>("netstate");
            Debuger.Log("HandleMessage : " + state);
            // An empty state is ignored; an unrecognized state falls through with no change.
            if (string.IsNullOrEmpty(state))
                return;
            if (state.Equals("NETWORK_UNAVAILABLE"))
            {
                CommonAllert.Show("当前网络不可用", null, 3);
                this.PlayButton.Enable = false;
            }
            else if (state.Equals("WIFI"))
            {
                CommonAllert.Show("WIFI已连接", null, 3);
                this.PlayButton.Enable = true;
            }
            else if (state.Equals("MOBILE"))
            {
                CommonAllert.Show("当前处于移动网络", null, 3);
                // On a mobile network the play button is enabled only if the device allows
                // playback over mobile data.
                this.PlayButton.Enable = InterFaceFactory.Device.PlayOnMobileNet();
            }
        }
        else if (id == MsgID.MsgExit)
        {
            Quit();
        }
    }

    private void OnClickPlayBtn()
    {
        if (PlayerManager.Instance.Player.IsPlaying())
        {
            PlayerManager.Instance.Player.Pause();
            
            this.PlayButton.transform.GetChild(0).GetComponent<Image>().enabled = true;
            this.PlayButton.transform.GetChild(1).GetComponent<Image>().enabled = false;
        }
        else
        {
            PlayerState state = PlayerManager.Instance.Player.GetState();
            Debuger.Log("current player type is :" + state);
            // A finished video returns to the play screen and seeks to the start before playing
            // again.
            if (state == PlayerState.Completed)
            {
                PlayerManager.Instance.ScreenController.SwitchToPlayScreen();
                PlayerManager.Instance.Player.SeekTo(0);
            }
            PlayerManager.Instance.PlayCurVideo();

            this.PlayButton.transform.GetChild(0).GetComponent<Image>().enabled = false;
            this.PlayButton.transform.GetChild(1).GetComponent<Image>().enabled = true;
        }
    }

    private void OnClickNextBtn()
    {
        // Range checks on the new index are left to SwitchToVideoIndex.
        PlayerManager.Instance.SwitchToVideoIndex(PlayerManager.Instance.CurrentVideoIndex + 1);
    }

    private void OnClickPreBtn()
    {
        PlayerManager.Instance.SwitchToVideoIndex(PlayerManager.Instance.CurrentVideoIndex - 1);
    }

	private void OnClickVoiceDownBtn()
    {
        StartCoroutine(VolumeLower());
	}

	private void OnClickVoiceUpBtn()
    {
        StartCoroutine(VolumeHigher());
	}

    private void OnClickResetBtn()
    {
        InterFaceFactory.Device.Recent();
    }

    private void OnClickExitBtn()
    {
		// Quit runs first: it scales the canvas to zero, records history and releases the player.
		// If it throws, the quit or scene load below never runs.
		PlayerManager.Instance.LogEvent ();
        Quit();

        // With PlayerOnly equal to 1 the device quits after 0.5 s; otherwise FadePanel fades to
        // opaque over 0.5 s and the movie-choose scene then loads.
        if (MyJsonClasses.CachePlayerData.PlayerOnly == 1)
        {
            StartCoroutine(DelayCall(0.5f, () => {
                Debuger.Log("[UIManager] Quit playeronly:1");
                InterFaceFactory.Device.Quit();
            }));
        }
        else
        {
            GameObject.Find("FadePanel").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(() =>
            {
                Debuger.Log("[UIManager] LoadScene MovieChooseSceneName");
                SceneManager.LoadScene(Constant.MovieChooseSceneName);
            });
        }
    }

    IEnumerator DelayCall(float delay,Action callback)
    {
        yield return new WaitForSeconds(delay);
        if (callback != null)
            callback();
    }

    private void OnClickRePlayBtn()
    {
        // Replay happens only with a network; otherwise the replay panel stays up and an alert is
        // shown.
        if (InterFaceFactory.Device.IsNetAvailable())
        {
            PlayerManager.Instance.PlayCurVideo();
            RePlayePanel.SetActive(false);
        }
        else
            CommonAllert.Show("当前网络不可用", null, 3);
    }

    private void SelectionItemClick(int index)
    {
        Debuger.Log("[VRSelect] SelectionItem number is " + index);
        PlayerManager.Instance.SwitchToVideoIndex(index);

        // Choosing an item closes the panel and gives control back to ControlPanelController.
        SelectionPanel.Hide();
        ControlPanelController.isEnabled = true;
    }

    private void OnClickSelectBtn()
    {
        Debuger.Log(SelectionPanel.IsShowing);
        // IsShowing flips only when a fade finishes, so a click during a fade sees the old state.
        if (SelectionPanel.IsShowing)
        {
            SelectionPanel.Hide();
            ControlPanelController.isEnabled = true;
        }
        else
        {
            SelectionPanel.Show();
            ControlPanelController.isEnabled = false;
        }
        // The screen-change panel is hidden whichever way this toggles, so the two panels are
        // never open together.
        mScreenChangePanel.Hide();
    }

    private void OnClickScrChangeItemCallBack()
    {
        mScreenChangePanel.Hide();
        ControlPanelController.isEnabled = true;
    }

    private void OnClickScreenChangeBtn()
    {
        Debuger.Log(mScreenChangePanel.IsShowing);
        if (mScreenChangePanel.IsShowing)
        {
            mScreenChangePanel.Hide();
            ControlPanelController.isEnabled = true;
        }else
        {
            mScreenChangePanel.Show();
            ControlPanelController.isEnabled = false;
        }
        SelectionPanel.Hide();
    }


    private void OnClickLockBtn()
    {
        // Locking slides the lock button to LockedButtonRect, hides the title and control panel,
        // and turns the button red. Unlocking reverses these.
        if (ControlPanel.IsShowing)
        {
            mLockButton.GetComponent<RectTransform>().DOAnchorPos(LockedButtonRect.anchoredPosition, 0.5f);
            ControlPanel.Locked = true;
            MovieTitle.gameObject.SetActive(false);
            ControlPanel.Hide();
            mLockButton.GetComponent<Image>().color = Color.red;
		} else
		{

			// The controller stays disabled during the show fade. Its earlier value is restored,
			// and Locked is cleared, only when the fade completes.
			bool oldValue = ControlPanelController.isEnabled;
			ControlPanelController.isEnabled = false;
			mLockButton.GetComponent<RectTransform>().DOAnchorPos(LockButtonRectPosition, 0.5f);
			MovieTitle.gameObject.SetActive(true);
			ControlPanel.Show(() => {
				ControlPanelController.isEnabled = oldValue;
				ControlPanel.Locked = false;
			});
			mLockButton.GetComponent<Image>().color = Color.white;
		}

    }

    /// <summary>
    /// if the player state is start or pause or complete ,allow to tap on the friction bar to adjust the progress
    /// </summary>
    private void OnClickSliderBtn()
    {
        PlayerState state = PlayerManager.Instance.Player.GetState();
        // Seeking is allowed only when the player is started, paused or completed.
        if (state != PlayerState.Started && state != PlayerState.Paused && state != PlayerState.Completed)
        {
            return;
        }

        VREyeRaycaster raycaster = GameObject.Find(Constant.CameraName).GetComponent<VREyeRaycaster>();

        float sliderWidth = VideoSlider.GetComponent<BoxCollider>().size.x;
        float halfWidth = sliderWidth / 2;

        if (raycaster != null)
        {
            Vector3 point = raycaster.m_interPoint;
            Vector3 localPos = VideoSlider.transform.InverseTransformPoint(point);
            // The hit point maps to a fraction across the collider: width 10 and local x -2.5 give
            // (-2.5 + 5) / 10 = 0.25.
            float progress = (localPos.x + halfWidth) / sliderWidth;
            if (state == PlayerState.Completed)
            {
                // A completed video is restarted before the seek so the new position plays.
                PlayerManager.Instance.PlayCurVideo();
            }
            PlayerManager.Instance.Player.SeekTo(progress);
        }
    }

    public void SetLoadingImgVisible(bool isvisibal)
    {
        mLoadingImg.gameObject.SetActive(isvisibal);
    }

    IEnumerator VolumeHigher()
    {
        // Volume steps once at once and again while the gaze stays. Waits shrink 0.8, 0.6, 0.4 s
        // and then stay at 0.3 s.
        float interval = 1f;
        float minInterval = 0.3f;
        float fasterSpeed = 0.2f;
        while (mVoiceUpButton.isGazeOver)
        {
            PlayerManager.Instance.SystemVolume++;
            interval -= fasterSpeed;
            yield return new WaitForSeconds(interval < minInterval ? minInterval : interval);
        }
    }

    IEnumerator VolumeLower()
    {
        float interval = 1f;
        float minInterval = 0.3f;
        float fasterSpeed = 0.2f;
        while (mVoiceDownButton.isGazeOver)
        {
            PlayerManager.Instance.SystemVolume--;
            interval -= fasterSpeed;
            yield return new WaitForSeconds(interval < minInterval ? minInterval : interval);
        }
    }

	void Quit()
	{
		Debuger.Log ("player manager Quit");
		// Scaling the canvas to zero hides all UI at once, before the player is released.
		this.UICanvasController.transform.localScale = Vector3.zero;
		if (PlayerManager.Instance != null)
		{
			try
			{
				PlayerManager.Instance.RecordCurVideoHistory();
				PlayerManager.Instance.Player.Release();
			}
			catch (Exception e)
			{
				// The exception is logged and then rethrown, so callers stop here too.
				Debuger.LogError("throw Exception when quit:"+e);
				throw;
			}
		}
	}
}
