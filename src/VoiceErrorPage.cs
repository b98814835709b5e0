/*
 * Destroys its own GameObject two seconds after it starts, using a coroutine begun in Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class VoiceErrorPage:MonoBehaviour
{
    void Start()
    {
        StartCoroutine(AutoHide());
    }

    private IEnumerator AutoHide()
    {
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);
    }
}
