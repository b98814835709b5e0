/*
 * Shows a dialog by setting its Text and activating this object, and hides it by deactivating;
 * ShowDialog without an argument leaves the text empty.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using UnityEngine.UI;
using DG.Tweening;


public class DialogController : MonoBehaviour
{

    [SerializeField]
    private Text mDialogText;

    public void ShowDialog(string text = "")
    {
        mDialogText.text = text;
        gameObject.SetActive(true);
    }

    public void SetDialogText(string text)
    {
        mDialogText.text = text;
    }

    public void HideDialog()
    {
        gameObject.SetActive(false);
    }


}
