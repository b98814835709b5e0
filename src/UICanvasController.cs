/*
 * Saves the canvas's starting local pose and, in pano mode, moves the canvas in front of the main
 * camera at a set distance while keeping its current height. ResetPosition restores the saved
 * pose.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using VRStandardAssets.Common;

public class UICanvasController : MonoBase
{
    Transform mCameraTransform;
    bool isInit;

    Vector3 mOriginPos;
    Quaternion mOriginQuat;

    [SerializeField]
    float distance = 20;

    void Awake()
    {
        base.Awake ();
        Init();
    }

    void Init()
    {
        // The guard makes the original pose get captured only once.
        if (isInit)
            return;

        if (Camera.main != null)
        {
            mCameraTransform = Camera.main.transform;
        }

        mOriginPos = cachetransform.localPosition;
        mOriginQuat = cachetransform.localRotation;

        isInit = true;
    }

    public void UpdatePositionFromEyeSight()
    {
        if (PlayerManager.Instance.ScreenController.isPano && mCameraTransform != null)
        {
            // E.g. with distance 20 and the camera at the origin facing +z, the canvas goes to (0,
            // its own y, 20).
            Vector3 pos = mCameraTransform.position + mCameraTransform.forward * distance;

            pos.y = cachetransform.position.y;

            cachetransform.position = pos;

            // the UI Canvas should be pevrpendicular with the Camera's Transform.forward Vector 
            // Or else you'll see the canvas deformation
            cachetransform.forward = mCameraTransform.forward;
        }

    }


    public void ResetPosition()
    {
        cachetransform.localPosition = mOriginPos;
        cachetransform.localRotation = mOriginQuat;
    }


}
