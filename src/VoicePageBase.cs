/*
 * Base page for a voice-recognition prompt that tracks a VoiceState for the listening session.
 * Awake marks the session Started and runs two timers: after 5 s still Started it shows an
 * animated waiting prompt, and after 10 s it closes the page. A recognition result is shown and,
 * 1.5 s later, reported through affterRecognizeCallBack. Errors, the exit button and the timeout
 * all go through Close, which stops every coroutine, reports whether the close was forced and
 * destroys the page.
 */
using BaiduVoice;
using DG.Tweening;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class VoicePageBase : MonoBehaviour
{
    public delegate void VoicePageCloseDelegate(bool force);
    public VoicePageCloseDelegate onExitCallBack;

    public delegate void VoicePageDelegate();
    public VoicePageDelegate affterRecognizeCallBack;

    public enum VoiceState
    {
        UnStarted,
        Started,
        OnParas,
        Success,
        Error
    }
    const float maxWaitTime = 10;

    public Text mTop;
    public Text mTopWait;
    public Text mTips;
    public VRBtnSelect mExitBtn;
    public Transform mVolumeShowBar;

    private VoiceState state;
    private bool isOnAnim;
    private IEnumerator mParaseCoroutine;


    void Awake()
    {
        mExitBtn.OnSelected += ClickExitBtn;
        ChangeVoiceState(VoiceState.Started);
        StartCoroutine(CheckVoice());
        StartCoroutine(TimeOut());
    }

    public void OnParase()
    {
        ChangeVoiceState(VoiceState.OnParas);
    }

    //超过5秒没有说话
    IEnumerator CheckVoice()
    {
        yield return new WaitForSeconds(5.0f);
        if (state == VoiceState.Started)
        {
            mTop.gameObject.SetActive(false);
            mTopWait.gameObject.SetActive(true);
            mTopWait.text = "小象在等你说话...";
            StartCoroutine(PlayTextWaitAnim());
        }
    }

    IEnumerator TimeOut()
    {    
        yield return new WaitForSeconds(maxWaitTime);
        // Close stops all coroutines, so this timer never fires after an earlier close.
        if (gameObject!= null && this != null)
        {
            Close();
        }
    }

    IEnumerator PlayTextWaitAnim()
    {
        int point = 1;
        mTop.gameObject.SetActive(false);
        mTopWait.gameObject.SetActive(true);
        mTopWait.text = "小象在等你说话.";
        // Cycles the prompt through one to three dots, one step per second, while the state stays
        // Started. Any other state ends the loop at its next tick.
        while (state == VoiceState.Started)
        {
            yield return new WaitForSeconds(1.0f);
            point++;
            if (mTop == null || state!=VoiceState.Started)
                break;
            if (point == 2)
            {
                mTopWait.text = "小象在等你说话..";
            }
            else if (point == 3)
            {
                mTopWait.text = "小象在等你说话...";
            }
            else if (point == 4)
            {
                point = 1;
                mTopWait.text = "小象在等你说话.";
            }
        }
    }

    public void ParaseResultSuccess(string result)
    {
        mTopWait.gameObject.SetActive(false);
        mTop.gameObject.SetActive(true);
        mTop.text = result;
        ChangeVoiceState(VoiceState.Success);
        // A newer result restarts the 1.5 s delay, so the callback fires once, for the latest
        // result.
        if (mParaseCoroutine != null)
        {
            StopCoroutine(mParaseCoroutine);
        }
        mParaseCoroutine = StartParaseResult();
        StartCoroutine(mParaseCoroutine);
    }

    public void ParaseError(string errorcode)
    {
        ChangeVoiceState(VoiceState.Error);
        // Errors close without force, unlike the exit button.
        Close(false);
    }

    //等一会显示结果
    IEnumerator StartParaseResult()
    {
        yield return new WaitForSeconds(1.5f);
        if (affterRecognizeCallBack != null)
        {
            affterRecognizeCallBack();
        }
    }


    public void UpdateVolume(float volume)
    {
        // Only one bar animation runs at a time, about 0.5 s long; updates during it skip the
        // animation. Bar height is 0.3 + 0.7 × volume, so 0.5 gives 0.65 before it eases back to
        // 0.3.
        if (!isOnAnim)
        {
            StartCoroutine(PlayVOlumeChangeAnimation(volume));
        }

        // Input loud enough replaces the waiting prompt with the recognising message.
        if (volume > 0.5f)
        {
            mTop.gameObject.SetActive(true);
            mTopWait.gameObject.SetActive(false);
            mTop.text = "正在识别...";
        }
    }

    private void ChangeVoiceState(VoiceState voicestate)
    {
        state = voicestate;
    }

    public IEnumerator PlayVOlumeChangeAnimation(float volume)
    {
        isOnAnim = true;
        mVolumeShowBar.DOScale(new Vector3(1, 0.3f + volume * 0.7f, 1), 0.25f);
        yield return new WaitForSeconds(0.3f);
        mVolumeShowBar.DOScale(new Vector3(1, 0.3f, 1), 0.15f);
        yield return new WaitForSeconds(0.2f);
        isOnAnim = false;
    }

    private void ClickExitBtn()
    {
        Close(true);
    }

    public void Close(bool isforce = false)
    {
        StopAllCoroutines();
        if (onExitCallBack != null)
        {
            onExitCallBack(isforce);
        }
        Destroy(gameObject);
    }
}
