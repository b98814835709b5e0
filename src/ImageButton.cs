/*
 * Two-image toggle: ChangeState shows the first image for true and the second for false, never
 * both together.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageButton : MonoBehaviour
{

    [SerializeField]
    GameObject mImage1;
    [SerializeField]
    GameObject mImage2;
    public void ChangeState(bool ison)
    {
        mImage1.SetActive(ison);
        mImage2.SetActive(!ison);
    }
}
