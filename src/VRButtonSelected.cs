using UnityEngine;
using System;
using System.Collections;
using VRStandardAssets.Utils;
using UnityEngine.SceneManagement;

public class VRButtonSelected : MonoBehaviour
{
    public event Action<VRButtonSelected> OnButtonSelected;                   // This event is triggered when the selection of the button has finished.
	public string m_SceneToLoad;                      // Which level to load upon selection.
	public string mIntroSceneToLoad;                  // for intro
	public string mIntroSceneToReturn;                // for intro
	public string mIntroImageStr;                     // for intro
	public string mIntroTitle;                        // for intro
	public string mIntroBody;                         // for intro

    public string mCameraName = "MainCamera";
    public float m_FadeDuration = 1.0f;                 // How long it takes for the camera to fade when a level is loaded.

    private SelectionRadial m_SelectionRadial;          // This controls when the selection is complete.
    private VRInteractiveItem m_InteractiveItem;        // The interactive item the user gazes at.
    private bool m_GazeOver;                            // Whether the user is looking at the VRInteractiveItem currently.


    private void OnEnable()
    {
        GameObject cameraObj = GameObject.Find(mCameraName);
        if (cameraObj != null)
        {
            m_SelectionRadial = cameraObj.GetComponent<SelectionRadial>();
        }
        if (m_SelectionRadial == null)
        {
            Debuger.Log("MenuSelected: sectionRadial ");
            return;
        }
        m_InteractiveItem = GetComponent<VRInteractiveItem>();
        m_InteractiveItem.OnOver += HandleOver;
        m_InteractiveItem.OnOut += HandleOut;
        // Whilst the button is selected, we want to listen for the selection completing.
        m_SelectionRadial.OnSelectionComplete += HandleSelectionComplete;
    }

    private void OnDisable()
    {
        if (m_SelectionRadial == null || m_InteractiveItem == null) return;
        m_InteractiveItem.OnOver -= HandleOver;
        m_InteractiveItem.OnOut -= HandleOut;
        m_SelectionRadial.OnSelectionComplete -= HandleSelectionComplete;
    }


    //Handle the gaze over event
    private void HandleOver()
    {
        // If this button should respond to the "gaze" selection, show the selection radial.
        m_SelectionRadial.Show();

        m_GazeOver = true;
        m_SelectionRadial.HandleDown();
    }
    //Handle the gaze out event
    private void HandleOut()
    {

        m_GazeOver = false;
        m_SelectionRadial.HandleUp();
    }


    // Handle the selection complete event.
    private void HandleSelectionComplete()
    {
        // Only activate if the user is still looking at the button.
        if (m_GazeOver)
        {
            StartCoroutine(ActivateButton());
        }
    }


    private IEnumerator ActivateButton()
    {
        //trigger this button
        if (OnButtonSelected != null)
            OnButtonSelected(this);

        yield return null;
    }

}
