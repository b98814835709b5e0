/*
 * Turns gaze into selection. While enabled, it subscribes to its VRInteractiveItem's over and out
 * events and to the completion event of a SelectionRadial on the named camera. Gazing plays a
 * hover sound and starts the radial; looking away stops and hides it. Every enabled VRSelect hears
 * the same completion event, so only a button with the gaze currently over it plays the fill
 * sound, resets the radial and invokes OnButtonSelected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

[RequireComponent(typeof(VRInteractiveItem))]
public class VRSelect : MonoBehaviour
{
    public bool isGazeOver { get { return m_GazeOver; } }
    public Action OnButtonSelected = null;

    [SerializeField]
    AudioSoundManager.eResType mOnOverSound=AudioSoundManager.eResType.OnOverClip;
    [SerializeField]
    AudioSoundManager.eResType mOnFilledSound = AudioSoundManager.eResType.OnFilledClip;

    private SelectionRadial m_SelectionRadial;
    private VRInteractiveItem m_InteractiveItem;
    private bool m_GazeOver;
    private bool handled = false;
    private bool enable = false;

    /// <summary>
    /// Setting this also sets the MonoBehaviour's enabled flag, so disabling runs OnDisable and
    /// drops the subscriptions. With an Image present, it needs a SphereCollider, toggles it, and
    /// sets alpha to 1 or 0.4.
    /// </summary>
    public bool Enable
    {
        get { return enable; }
        set {
            enable = value;
            enabled = value;
            Image image = GetComponent<Image>();
            if (image != null)
            {
                var color = image.color;
                if (enabled)
                {
                    GetComponent<SphereCollider>().enabled = true;
                    GetComponent<Image>().color = new Color(color.r, color.g, color.b, 1.0f);
                }
                else
                {
                    GetComponent<SphereCollider>().enabled = false;
                    GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0.4f);
                }
                
            }
        }

        
    }


    private void OnEnable()
    {
        // Gaze state is cleared on every enable, so a button re-enabled under the gaze waits for a
        // new over event.
        m_GazeOver = false;
        handled = false;
        // The radial is looked up on each enable. Without it, gaze still sets the state but
        // selection never fires.
        GameObject cameraObj = GameObject.Find(Constant.CameraName);
        if (cameraObj != null)
        {
            m_SelectionRadial = cameraObj.GetComponent<SelectionRadial>();
        }
        if (m_SelectionRadial == null)
        {
            Debuger.Log("MenuSelected: sectionRadial is null");
        }
        m_InteractiveItem = GetComponent<VRInteractiveItem>();
        m_InteractiveItem.OnOver += HandleOver;
        m_InteractiveItem.OnOut += HandleOut;
        if (m_SelectionRadial != null)
            m_SelectionRadial.OnSelectionComplete += HandleSelectionComplete;
    }


    private void OnDisable()
    {
        // These unsubscriptions mirror OnEnable and use the radial found at the last enable.
        m_InteractiveItem.OnOver -= HandleOver;
        m_InteractiveItem.OnOut -= HandleOut;
        if (m_SelectionRadial != null)
            m_SelectionRadial.OnSelectionComplete -= HandleSelectionComplete;
    }

    private void HandleOver()
    {
        AudioSoundManager.Instance.PlaySound(mOnOverSound, 1f);
        // Show the selection visual.

        if(m_SelectionRadial != null)
            m_SelectionRadial.Show();

        m_GazeOver = true;
        handled = true;

        if (m_SelectionRadial != null)
            m_SelectionRadial.HandleDown();
    }


    private void HandleOut()
    {
        // Hide the selection visual.
        if (m_SelectionRadial != null)
            m_SelectionRadial.HandleUp();

        m_GazeOver = false;
        handled = false;

        if (m_SelectionRadial != null)
            m_SelectionRadial.Hide();
    }


    private void Handeled()
    {
        if (m_SelectionRadial != null)
            m_SelectionRadial.HandleUp();

        handled = false;

        if (m_SelectionRadial != null)
            m_SelectionRadial.Hide();

    }


    private void HandleSelectionComplete()
    {
        // This filter keeps one radial completion from selecting every enabled button.
        if (m_GazeOver)
        {
            AudioSoundManager.Instance.PlaySound(mOnFilledSound, 1f);
            Handeled();
            if(OnButtonSelected!=null)
            OnButtonSelected.Invoke();
        }
    }
}
