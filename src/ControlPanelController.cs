/*
 * Shows a control panel as the head pitches down. Each frame it reads the camera's x Euler angle,
 * fades the panel and lock button in while that angle is between enterAngle and showAllAngle, and
 * hides them once the angle leaves the band. Unless the player reports a video error, it also
 * shows or hides the UI selection bar based on pitch and on whether the screen is panoramic.
 * ResetPosition recentres the canvas and copies the pano or movie thresholds into enterAngle and
 * showAllAngle, which Update then uses.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ControlPanelController : MonoBehaviour
{
    [SerializeField]
    private UIManager mUIManager;

    public ControlPanel controlPanel;
    public bool isEnabled = true;

    [Range(-90, 90)]
    public float enterAngle = 10;
    [Range(-90, 90)]
    public float showAllAngle = 25;
    public float outAngle = 330;
    [Range(-90, 90)]
    public float panoEnterAngle = 17;
    [Range(-90, 90)]
    public float panoShowAllAngle = 25;
    [Range(-90, 90)]
    public float movieEnterAngle = 10;
    [Range(-90, 90)]
    public float movieShowAllAngle = 25;

    public Image lockButtonImage;

    public bool panoMode = false;

    bool entered = false;
    Transform mCameraTransform;

    float angle;
    // Use this for initialization
    void Start()
    {
        if (Camera.main != null)
        {
            mCameraTransform = Camera.main.transform;
            lockButtonImage.color = new Color(lockButtonImage.color.r, lockButtonImage.color.g, lockButtonImage.color.b, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!isEnabled || mCameraTransform == null)
            return;

        // Unity reports eulerAngles.x in the range 0 to 360, with positive values pitching down,
        // so looking 10 degrees up reads 350.
        angle = mCameraTransform.rotation.eulerAngles.x;

        // The upper bound of 90 keeps upward pitches, which read near 360, out of the band.
        if (angle > enterAngle && angle < 90)
        {
            // The canvas is re-centred on the gaze only on the first frame of entering the band,
            // not every frame.
            if (!entered)
            {
                mUIManager.UICanvasController.UpdatePositionFromEyeSight();
            }

            entered = true;

            // With enterAngle 10 and showAllAngle 25, a pitch of 17.5 gives 7.5/15 = 0.5; past 25
            // the value exceeds 1. The two thresholds must differ, or this divides by zero.
            float alpha = (mCameraTransform.rotation.eulerAngles.x - enterAngle) * (1 / (showAllAngle - enterAngle));
            // A locked panel keeps its current state, but the lock button still fades so it can be
            // reached.
            if (!controlPanel.Locked)
            {
                if (!controlPanel.IsShowing)
                {
                    controlPanel.ShowWithoutAnimation();
                }
                controlPanel.canvasGroup.alpha = alpha;
            }
            lockButtonImage.color = new Color(lockButtonImage.color.r,
                                        lockButtonImage.color.g, 
                                                lockButtonImage.color.b, alpha);
        }
        else
        {
            // The lock button is cleared only on the frame the gaze leaves the band.
            if (entered)
            {
                lockButtonImage.color = new Color(lockButtonImage.color.r,
                                        lockButtonImage.color.g, 
                                                lockButtonImage.color.b, 0);
            }

            entered = false;
            if (controlPanel.IsShowing)
            {
                controlPanel.HideWithoutAnimation();
            }

        }

        if (!PlayerManager.Instance.IsVideoError)
        {
            if (PlayerManager.Instance.ScreenController.isPano)
            {
                // On a pano screen with outAngle 330, the bar is hidden when the pitch is within
                // 30 degrees of horizontal (for example 350 or 20) and shown otherwise.
                if ((angle < 30 && angle > 0) || (angle < 360 && angle > outAngle))
                {
                    mUIManager.UISelectionBar.SetActive(false);
                }
                else
                {
                    mUIManager.UISelectionBar.SetActive(true);
                }
            }
            else
            {
                // On a flat screen the bar is hidden only while looking up past outAngle, for
                // example 340 against the default 330.
                if (angle < outAngle)
                {
                    mUIManager.UISelectionBar.SetActive(true);
                }
                else
                    mUIManager.UISelectionBar.SetActive(false);
            }
        }


    }

    public void ResetPosition()
    {
        mUIManager.UICanvasController.ResetPosition();

        if (PlayerManager.Instance.ScreenController.isPano)
        {
            mUIManager.MovieTitle.gameObject.SetActive(false);
            mUIManager.MovieTitleUGUI.gameObject.SetActive(true);
            Transform objTransform = mUIManager.UICanvasController.cachetransform;
            // After the reset, the pano canvas is lowered by 16 world units.
            objTransform.position = new Vector3(objTransform.position.x, objTransform.position.y - 16, objTransform.position.z);

            enterAngle = panoEnterAngle;
            showAllAngle = panoShowAllAngle;
        }
        else
        {
            mUIManager.MovieTitle.gameObject.SetActive(true);
            mUIManager.MovieTitleUGUI.gameObject.SetActive(false);


            enterAngle = movieEnterAngle;
            showAllAngle = movieShowAllAngle;
        }
    }

}
