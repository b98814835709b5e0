/*
 * Runs a panel of buttons, each tied to a screen type, and keeps exactly one of them highlighted
 * as the current choice once Start has run with a non-empty list. Start makes the last entry
 * current and paints the others in the normal color. InitBtnEvent wires each button's gaze
 * selection and hover events. Choosing a different button switches the player's screen type,
 * reloads the cached video for that type, moves the panel to the pano or normal height, and then
 * runs the callback given to InitBtnEvent.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class ScreenChangePanel : VRPanel
{
    [Serializable]
    public class ButtonData
    {
        public ScreenController.ScreenType ScreenType;
        public VRSelect SwitchButton;
    }

    [SerializeField]
    private ButtonData[] mButtonList;
    [SerializeField]
    private Color mNormalColor;
    [SerializeField]
    private Color mSelectColor;
    
    private Action itemClickCallBack;

    private ButtonData mCurBtn;

    private Vector3 mPanoPos =new Vector3(0, 238, 0);
    private Vector3 mNormalPos = new Vector3(0, 138, 0);

    /// <summary>
    /// The setter repaints the previous button in the normal color and the new one in the select
    /// color; the new value is dereferenced, so it must not be null.
    /// </summary>
    private ButtonData CurButton
    {
        get
        {
            return mCurBtn;
        }
        set
        {
            if (mCurBtn != null)
            {
                 mCurBtn.SwitchButton.GetComponentInChildren<Image>().color = mNormalColor;
            }

            mCurBtn = value;
            mCurBtn.SwitchButton.GetComponentInChildren<Image>().color = mSelectColor;
        }
    }

    void Start()
    {
        // The base Start shows or hides the panel at once according to ShowOnStart.
        base.Start();
        int length = mButtonList.Length;
        if (length > 0)
        {
            // The last entry becomes current by default, e.g. with three entries index 2 is
            // highlighted.
            CurButton = mButtonList[length-1];
        }

        for (int i = 0; i < length; i++)
        {
            Image image = mButtonList[i].SwitchButton.GetComponentInChildren<Image>();
            // The current button is skipped because the CurButton setter already gave it the
            // select color.
            if (mButtonList[i] != CurButton)
                image.color = mNormalColor;
        }
    }

    public void InitBtnEvent(Action callback)
    {
        itemClickCallBack = callback;
        for (int i = 0; i < mButtonList.Length; i++)
        {
            var buttonData = mButtonList[i];
            VRSelect script = buttonData.SwitchButton;
            var item = script.GetComponent<VRInteractiveItem>();
            // buttonData is declared inside the loop body, so each lambda captures its own entry
            // rather than the last one.
            script.OnButtonSelected = () => { OnClickButton(buttonData); };
            item.OnOver += () => {
                script.gameObject.GetComponentInChildren<Image>().color = mSelectColor;
            };
            item.OnOut+=()=>
            {
                // On gaze out the current button keeps its select color; only the others fall back
                // to normal.
                if(buttonData!=mCurBtn)
                script.gameObject.GetComponentInChildren<Image>().color = mNormalColor;
            };
        }

    }

    private void OnClickButton(ButtonData data)
    {
        Debuger.Log ("Unity ScreenChange switch btn:" + data.ScreenType);
        // Reselecting the current button changes nothing and skips both the reload and the
        // callback.
        if (data == mCurBtn)
            return;
        CurButton = data;
        PlayerManager.Instance.ScreenController.ChangeScreenType(data.ScreenType);
        Debuger.Log ("Unity ScreenChange switch btn before reload");
        PlayerManager.Instance.ReLoadCacheVideo(data.ScreenType);
        // isPano is read after ChangeScreenType, so the height reflects the new type: y 238 in
        // pano, 138 otherwise.
        if (PlayerManager.Instance.ScreenController.isPano)
        {    
            GetComponent<RectTransform>().anchoredPosition3D = mPanoPos;
        }
        else
        {
            GetComponent<RectTransform>().anchoredPosition3D = mNormalPos;
        }

        if (itemClickCallBack != null)
            itemClickCallBack();
    }
}
