/**
 * @file MoveWIthCamera.cs
 * @brief 让一个物体跟着Camera移动的脚本
 * @date 2017/01/22
 * @version V1.0.0
 */
using UnityEngine;

/// <summary>
/// Each LateUpdate moves this object to the camera's position and turns it to match only the
/// camera's yaw, so the object stays upright.
/// </summary>
public class MoveWIthCamera : MonoBase
{
    Transform mCamera;
    Vector3 position;
    Vector3 camEuler;
    Quaternion rotation;

    void Start()
    {
        //获得相机
        mCamera = GameObject.Find(Constant.CameraName).transform;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (mCamera != null)
        {
            position = mCamera.position;
            camEuler = mCamera.rotation.eulerAngles;
            // For example, a camera at euler (30, 90, 5) yields (0, 90, 0).
            camEuler.x = 0;
            camEuler.z = 0;
            rotation = Quaternion.Euler(camEuler);

            cachetransform.position = position;
            cachetransform.rotation = rotation;
        }
    }
}
