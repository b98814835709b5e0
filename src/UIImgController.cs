/*
 * On Start, sets the material texture of the first child's Image to the Resources texture "bg".
 */
using UnityEngine;
using UnityEngine.UI;

public class UIImgController : MonoBehaviour {
    public Image mImage;
    // Use this for initialization
    void Start () {
        mImage = transform.GetChild(0).GetComponent<Image> ();
        mImage.material.mainTexture = (Texture2D)Resources.Load("bg");

    }
}
