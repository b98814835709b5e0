/*
 * On Awake, enables the MITEMEXManager and MITEMEXCameraRig components on the rig object and
 * deactivates the GvrViewerMain object.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public GameObject MITEMEXCameraRig;
    public GameObject GvrViewerMain;

    void Awake()
    {
        MITEMEXCameraRig.GetComponent<MITEMEXManager>().enabled = true;
        MITEMEXCameraRig.GetComponent<MITEMEXCameraRig>().enabled = true;
        GvrViewerMain.SetActive(false);
    }
}
