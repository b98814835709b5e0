/*
 * Each frame, while the player is started, paused or completed, copies position and duration from
 * the player into the elapsed and remaining labels and into the played and buffered sliders. In
 * any other state the last values stay. CurrentPosition and Duration expose the cached millisecond
 * values.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoSliderController : MonoBehaviour {

	public Slider mPlaySlider;
	public Slider mBufferSlider;

	public Text mCurrentTimeText;
	public Text mRemainingTimeText;

    long mCurrentPosition;
    long mDuration;


    void Update()
    {
        if (PlayerManager.Instance.Player != null)
        {
            if(PlayerManager.Instance.Player.GetState() == PlayerState.Started ||
                PlayerManager.Instance.Player.GetState() == PlayerState.Paused ||
                PlayerManager.Instance.Player.GetState() == PlayerState.Completed)
            {
                mCurrentPosition = PlayerManager.Instance.Player.GetCurrentPosition();
                mDuration = PlayerManager.Instance.Player.GetDuration();

                mCurrentTimeText.text = DXUtil.Millisecond2TimeString(mCurrentPosition);
                // Remaining time is duration minus position, e.g. 90000 − 30000 = 60000 ms.
                mRemainingTimeText.text = DXUtil.Millisecond2TimeString(mDuration - mCurrentPosition);

                mBufferSlider.value = PlayerManager.Instance.Player.GetBufferedPercentage();
                mPlaySlider.value = PlayerManager.Instance.Player.GetCurrentPercentage();
            }
        }
    }


    public long CurrentPosition { get { return mCurrentPosition; } }
    public long Duration { get { return mDuration; } }
}
