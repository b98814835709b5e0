/*
 * On Awake, switches to the MITEMEX camera rig by enabling its MITEMEXCameraRig and MITEMEXManager, then
 * deactivating the GvrViewer object and its component. Both objects must be assigned in the
 * inspector.
 */
using UnityEngine;

public class CameraUtil : MonoBehaviour
{
    [SerializeField]
    private GameObject mDXVRCameraRig;
    [SerializeField]
    private GameObject mGvrViewerMain;

    private void Awake()
    {
        mDXVRCameraRig.GetComponent<MITEMEXCameraRig>().enabled = true;
        mDXVRCameraRig.GetComponent<MITEMEXManager>().enabled = true;
        mGvrViewerMain.SetActive(false);
        mGvrViewerMain.GetComponent<GvrViewer>().enabled = false;
    }
}
