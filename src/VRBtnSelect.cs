using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using System.Collections;

public class VRBtnSelect : MonoBehaviour
{
    [SerializeField] private bool mRepeatSelect = false;
    public event Action<VRBtnSelect> OnButtonSelected;                   // This event is triggered when the selection of the button has finished.
    [SerializeField] string URL = "default url";
    [SerializeField] private Text mText;
    [SerializeField] private string OnFocusAnim = "Highlighted";
    [SerializeField] private Animator mAnimator;
    [SerializeField] private bool mSelectable = true;
    [SerializeField] private AudioSoundManager.eResType mOnOverSound = AudioSoundManager.eResType.OnOverClip;
    [SerializeField] private AudioSoundManager.eResType mOnFilledSound = AudioSoundManager.eResType.OnFilledClip;
    private SelectionRadial m_SelectionRadial;          // This controls when the selection is complete.
    private VRInteractiveItem m_InteractiveItem;        // The interactive item the user gazes at.
    private bool m_GazeOver;                            // Whether the user is looking at the VRInteractiveItem currently.
    private bool mIsSelected = false;                   // is selected?
    private bool mIsClicked = false;                    // Is Button Clicked?
    private float mRepeatTime = 1.5F;

    public event Action OnButtonOver;
    public event Action OnButtonOut;
    public event Action OnSelected;

    private void Awake()
    {
        if (mAnimator == null)
        {
            mAnimator = transform.GetComponent<Animator>();
        }
        m_GazeOver = false;
    }

    private void OnEnable()
    {
        if (GameObject.Find(Constant.CameraName)!= null)
        {
            m_SelectionRadial = GameObject.Find(Constant.CameraName).GetComponent<SelectionRadial>();
        }
        if (m_SelectionRadial == null)
        {
            Debuger.Log("MenuSelected: sectionRadial ");
            return;
        }
        m_GazeOver = false;
        m_InteractiveItem = GetComponent<VRInteractiveItem>();
        m_InteractiveItem.OnOver += HandleOver;
        m_InteractiveItem.OnOut += HandleOut;
        // Whilst the button is selected, we want to listen for the selection completing.
        m_SelectionRadial.OnSelectionComplete += HandleSelectionComplete;
    }

    private void OnDisable()
    {
        if (m_SelectionRadial == null) return;
        m_InteractiveItem.OnOver -= HandleOver;
        m_InteractiveItem.OnOut -= HandleOut;
        m_SelectionRadial.OnSelectionComplete -= HandleSelectionComplete;
    }


    //Handle the gaze over event
    private void HandleOver()
    {
        AudioSoundManager.Instance.PlaySound(mOnOverSound, 1.0F);

        // If this button should respond to the "gaze" selection, show the selection radial.
        m_SelectionRadial.Show();

        if (mAnimator != null)
        {
            mAnimator.SetBool(OnFocusAnim, true);
        }
        m_GazeOver = true;
        if (mSelectable == true)
        {
            m_SelectionRadial.HandleDown();
        }
        if (OnButtonOver != null)
        {
            OnButtonOver();
        }
    }
    //Handle the gaze out event
    private void HandleOut()
    {
        if (OnButtonOut != null)
        {
            OnButtonOut();
        }
        if (mAnimator != null && !mIsSelected)
        {
            mAnimator.SetBool(OnFocusAnim, false);
        }
        if (mSelectable == true)
        {
            m_SelectionRadial.HandleUp();
        }
        m_GazeOver = false;
        mIsClicked = false;
        StopAllCoroutines();
    }


    private void HandleClick()
    {
    }

    // Handle the selection complete event.
    private void HandleSelectionComplete()
    {
        // Only activate if the user is still looking at the button.
        if (m_GazeOver)
        {
            AudioSoundManager.Instance.PlaySound(mOnFilledSound, 1.0F);
            StartCoroutine(ActivateButton());
        }
    }

    public void SetText(string text)
    {
        if (mText != null)
        {
            mText.text = text;
        }
    }
    public void SetSelected(bool isSelected)
    {
        mIsSelected = isSelected;
        if (mAnimator == null)
        {
            mAnimator = transform.GetComponent<Animator>();
        }
        if (isSelected)
        {
            mAnimator.SetBool(OnFocusAnim, true);
        }
        else
        {
            mAnimator.SetBool(OnFocusAnim, false);
        }
    }

    public void StopSelectionRadial()
    {
        m_SelectionRadial.ResetSelection();
    }

    private IEnumerator ActivateButton()
    {
        //trigger this button
        if (OnButtonSelected != null)
        {
            OnButtonSelected(this);
        }
        if (OnSelected != null)
        {
            OnSelected();
        }
        Debuger.Log("VRBtn clicked: " + URL.ToString());
        if (mRepeatSelect == true)
        {
            yield return new WaitForSeconds(mRepeatTime);
            HandleOver();
        }
        mIsClicked = false;
        yield return true;
    }
}
