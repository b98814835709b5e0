/*
 * The screens of the player scene: a waiting screen shown while no frame plays, and a movie
 * screen and a panorama screen for the video. Each eye has its own material on the screen, which
 * shows its half of the frame for the stereo layouts and the whole frame for the flat ones.
 */
using UnityEngine;

public class ScreenController : MonoBehaviour
{
    public enum ScreenType
    {
        MovieNormal,
        MovieLeftRight3D,
        MovieTopDown3D,
        PanoNormal,
        PanoLeftRight3D,
        PanoTopDown3D,
        PanoDownTop3D
    }

    [SerializeField]
    private GameObject mReadyScreen;
    [SerializeField]
    private GameObject mMovieScreen;
    [SerializeField]
    private GameObject mPanoScreen;
    [SerializeField]
    private Renderer mMovieLeftEye;
    [SerializeField]
    private Renderer mMovieRightEye;
    [SerializeField]
    private Renderer mPanoLeftEye;
    [SerializeField]
    private Renderer mPanoRightEye;

    private ScreenType mScreenType = ScreenType.MovieNormal;
    private bool mIsPlayScreen = false;

    public bool isPano
    {
        get { return mScreenType >= ScreenType.PanoNormal; }
    }

    public void ChangeScreenType(ScreenType type)
    {
        Debuger.Log("[ScreenController] ChangeScreenType:" + type);
        mScreenType = type;
        Vector2 scale = Vector2.one;
        Vector2 leftOffset = Vector2.zero;
        Vector2 rightOffset = Vector2.zero;
        switch (type)
        {
            case ScreenType.MovieLeftRight3D:
            case ScreenType.PanoLeftRight3D:
                scale = new Vector2(0.5f, 1f);
                rightOffset = new Vector2(0.5f, 0f);
                break;
            case ScreenType.MovieTopDown3D:
            case ScreenType.PanoTopDown3D:
                scale = new Vector2(1f, 0.5f);
                leftOffset = new Vector2(0f, 0.5f);
                break;
            case ScreenType.PanoDownTop3D:
                scale = new Vector2(1f, 0.5f);
                rightOffset = new Vector2(0f, 0.5f);
                break;
        }
        SetEye(isPano ? mPanoLeftEye : mMovieLeftEye, scale, leftOffset);
        SetEye(isPano ? mPanoRightEye : mMovieRightEye, scale, rightOffset);
        if (mIsPlayScreen)
        {
            SwitchToPlayScreen();
        }
    }

    public void SwitchToReadyScreen()
    {
        mIsPlayScreen = false;
        mReadyScreen.SetActive(true);
        mMovieScreen.SetActive(false);
        mPanoScreen.SetActive(false);
    }

    public void SwitchToPlayScreen()
    {
        mIsPlayScreen = true;
        mReadyScreen.SetActive(false);
        mMovieScreen.SetActive(!isPano);
        mPanoScreen.SetActive(isPano);
    }

    private void SetEye(Renderer eye, Vector2 scale, Vector2 offset)
    {
        if (eye != null)
        {
            eye.material.mainTextureScale = scale;
            eye.material.mainTextureOffset = offset;
        }
    }
}
