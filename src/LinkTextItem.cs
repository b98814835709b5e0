/*
 * Turns its GameObject into a gaze-selectable VR button. When selected, it passes the stored link
 * text to whichever click callback is set.
 */
using UnityEngine;
using VRStandardAssets.Utils;

public class LinkTextItem : MonoBehaviour
{
    public delegate void LinkTextClickDelegate(string text);
    public LinkTextClickDelegate clickLinkTextCallBack;
    private string linkContent;

    public void Init(string linkstr)
    {
        linkContent = linkstr;
        gameObject.AddComponent<VRInteractiveItem>();
        VRBtnSelect btnSelect = gameObject.AddComponent<VRBtnSelect>();
        // The callback is looked up when selection fires, so subscribers added after Init are
        // still called.
        btnSelect.OnSelected += () => {
            if (clickLinkTextCallBack != null)
            {
                Debuger.Log("click LinkTextItem:" + linkstr);
                clickLinkTextCallBack(linkContent);
            }
        };
    }
}
