/*
 * Creates the device interface of the running platform on the object named
 * Constant.InterfaceObject, which the hosts reach by name and which is kept across scenes.
 */
using UnityEngine;

public class InterFaceFactory
{
    private static MonoBehaviour mDevice;

    public static IDeviceInterface Device
    {
        get
        {
            if (mDevice == null)
            {
                IniteDevice();
            }
            return mDevice as IDeviceInterface;
        }
    }

    public static void IniteDevice()
    {
        if (mDevice != null)
        {
            return;
        }
        GameObject go = new GameObject(Constant.InterfaceObject);
        Object.DontDestroyOnLoad(go);
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                mDevice = go.AddComponent<AndroidInterface>();
                break;
            case RuntimePlatform.IPhonePlayer:
                mDevice = go.AddComponent<IOSInterface>();
                break;
            default:
                mDevice = go.AddComponent<PCInterface>();
                break;
        }
        Debuger.Log("InterFaceFactory IniteDevice: " + mDevice.GetType().Name);
    }
}
