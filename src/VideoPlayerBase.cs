/*
 * The player that PlayerManager drives: the events a player raises, and the calls it answers.
 * DXPlayer is the implementation over the host's player.
 */
using System;
using UnityEngine;

public abstract class VideoPlayerBase : MonoBehaviour
{
    /// <summary>
    /// These events are plain delegate fields, so assigning with = replaces earlier subscribers. An
    /// event with no subscriber is null, so invoking it needs a null check.
    /// </summary>
    public Action OnInitializeFinish;
    public Action OnSetSource;
    public Action<string> OnStateChanged;
    public Action OnPrepareFinish;
    public Action OnFirstFrameReady;
    public Action OnPlayCompleted;
    public Action OnSeekComplete;
    public Action<string> OnBufferStateChanged;
    public Action<string> OnError;

    /// <summary>
    /// Only a subclass can set this flag.
    /// </summary>
    public bool isInitialized { get; protected set; }

    public abstract void Init();
    public abstract void Load(string uri);
    public abstract void Prepare();
    public abstract void Play();
    public abstract void Pause();
    public abstract void Stop();
    public abstract PlayerState GetState();
    /// <summary>
    /// This overload takes milliseconds and the float overload below takes a fraction. An int
    /// argument such as SeekTo(5) binds to this long overload, because int to long is the better
    /// conversion.
    /// </summary>
    public abstract void SeekTo(long positionMs);
    public abstract void SeekTo(float positionPercentage);
    public abstract void SetVolume(float volume);
    public abstract long GetDuration();
    public abstract long GetCurrentPosition();
    public abstract float GetCurrentPercentage();
    public abstract long GetBufferedPosition();
    public abstract float GetBufferedPercentage();
    public abstract int GetVideoWidth();
    public abstract int GetVideoHeight();
    public abstract bool IsPlaying();
    public abstract void Release();
}
