/*
 * Plays the interface sounds (gaze over, selection filled) through one AudioSource; the clips
 * come from Resources/Sound/ and are named after eResType.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One object holds both this component and the AudioSource it plays through, so every interface
/// sound shares that source.
/// </summary>
public class AudioSoundManager : MonoBehaviour
{
    public enum eResType
    {
        OnOverClip,
        OnFilledClip
    }

    private static AudioSoundManager instance;
    private AudioSource mAudioSource;
    /// <summary>
    /// A clip that can't be found is stored as null, so Resources.Load runs once per type and later
    /// calls only log the error again.
    /// </summary>
    private Dictionary<eResType, AudioClip> mClips = new Dictionary<eResType, AudioClip>();

    /// <summary>
    /// On first use this creates a persistent object holding the manager and its AudioSource, and
    /// sets mAudioSource only here.
    /// </summary>
    public static AudioSoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("AudioSoundManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AudioSoundManager>();
                instance.mAudioSource = go.AddComponent<AudioSource>();
            }
            return instance;
        }
    }

    public void PlaySound(eResType type, float volume)
    {
        AudioClip clip;
        if (!mClips.TryGetValue(type, out clip))
        {
            // The enum value turns into its name, so eResType.OnOverClip loads "Sound/OnOverClip".
            clip = Resources.Load("Sound/" + type) as AudioClip;
            mClips[type] = clip;
        }
        if (clip == null)
        {
            Debuger.LogError("can not find the sound:" + type);
            return;
        }
        // PlayOneShot lets a new sound overlap one still playing on the same source, with volume
        // scaling this clip only.
        mAudioSource.PlayOneShot(clip, volume);
    }
}
