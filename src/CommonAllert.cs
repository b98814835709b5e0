/*
 * Shows a short-lived text popup. Show instantiates the CommonAllert prefab from Resources under a
 * parent, and SetData fills in its text and lifetime. The coroutine started in Start then destroys
 * the popup once that lifetime has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CommonAllert : MonoBehaviour
{

    // 内容
    [SerializeField]
    Text mContent;

    //持续时间
    private float mPersistTime = 3f;

    private void Start()
    {
        StartCoroutine(AutoDisapperare());
    }

    //展现
    public static void Show(string text, Transform root = null, float time = 3.0f)
    {
        if (root == null)
        {
            // With no root given, the popup attaches to the UIRoot/MoveWithCammera object; if that
            // object is missing, nothing is shown.
            GameObject go = GameObject.Find("UIRoot/MoveWithCammera");
            if (go == null)
                return;
            root = go.transform;
        }   
        GameObject temp = Instantiate(Resources.Load("Common/CommonAllert"), root) as GameObject;
        CommonAllert allert = temp.GetComponent<CommonAllert>();
        // This runs in the same call as Instantiate, before Start, so the coroutine waits for the
        // passed time rather than the 3-second default.
        allert.SetData(text, time);
    }

    //设置数值
    public void SetData(string text, float time)
    {
        mContent.text = text;
        mPersistTime = time;
    }

    //弱提示自动消失
    private IEnumerator AutoDisapperare()
    {
        yield return new WaitForSeconds(mPersistTime);
        Destroy(gameObject);
    }
}
