/*
 * Shows a short-lived volume popup. show finds or creates the popup under the camera-following
 * root. UpdateVolume picks the frame for the current system volume from a vertical texture strip,
 * places the popup above the volume-down button and resets the one-second lifetime. A coroutine
 * started in Awake counts that lifetime down each frame and destroys the popup when it runs out,
 * so repeated volume changes keep it visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// I don't know why the volume's been set won't effect the system's view.
/// We set a custom one to control the volume.
/// </summary>
public class VolumeUIForIOS : MonoBehaviour
{
    private const int maxVolume = 15;
    private const int numVolumeImages = 16;
    private float showPopupTime = 1f;

    void Awake()
    {
        // Starts hidden; UpdateVolume enables the renderer after setting the frame.
        GetComponent<Renderer>().enabled = false;
        StartCoroutine(AutoDisapperare());
    }

    public void UpdateVolume()
    {
        showPopupTime = 1f;

        GetComponent<Renderer>().enabled = true;
        // The strip is split into 16 frames. Volume 15 gives offset 0, the first frame, and volume
        // 0 gives 15/16; volume 10 gives 5/16.
        GetComponent<Renderer>().material.mainTextureOffset =
            new Vector2(0, (maxVolume - InterFaceFactory.Device.GetSystemVolume()) / (float)numVolumeImages);

        var buttonView = GameObject.Find("UIRoot/FixedRoot/UICanvas/ControlPanel/btnsroot/VolumeLowerButton");
        if (buttonView==null)
        {
            Debuger.LogError("can not find the VolumeLowerButton!");
        }
        else
        {
            var localPos = transform.parent.InverseTransformPoint(buttonView.transform.position);
            // Placed 2 units above the button in the parent's local space. The rotation is then
            // reset to match the parent.
            transform.localPosition = new Vector3(localPos.x, localPos.y+2, localPos.z);
        }
        transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    public static void show()
    {
        GameObject moveCamera = GameObject.Find("UIRoot/MoveWithCammera");
        // Without the camera-following root nothing is shown.
        if (moveCamera==null)
            return;
        GameObject go = GameObject.Find("UIRoot/MoveWithCammera/VolumeUIForIOS");
        if (go == null)
        {
            go = Instantiate(UnityEngine.Resources.Load("VideoScene/VolumeUIForIOS"),
                            moveCamera.transform) as GameObject;
            go.name = "VolumeUIForIOS";
        }
        go.GetComponent<VolumeUIForIOS>().UpdateVolume();
    }

    IEnumerator AutoDisapperare()
    {
        while (true)
        {
            showPopupTime -= Time.deltaTime;
            if (showPopupTime < 0)
            {
                // Destroying the object also ends this coroutine, so the next show call creates a
                // new popup.
                Destroy(gameObject);
                break;
            }

            yield return null;
        }
    }
}
