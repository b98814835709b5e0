/*
 * Both components fade an image in as the main camera pitches upward; ResetButton also moves its
 * image in front of the camera. Unity reports an upward pitch as eulerAngles.x between 270 and
 * 360. Alpha rises linearly from enterAngle to showAllAngle.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MyResetBtn : MonoBehaviour
{
    private Transform mCameraTransform;
    public RawImage image;

    [Range( 0, 90 )]
    public float enterAngle = 10;
    [Range( 0, 90 )]
    public float showAllAngle = 25;

    // Use this for initialization
    void Start()
    {
        if ( Camera.main != null )
        {
            mCameraTransform = Camera.main.transform;
            image.color = new Color( image.color.r, image.color.g, image.color.b, 0 );
        }
    }

    // Update is called once per frame
    void Update()
    {
        // MyResetBtn does nothing without a main camera, and both components skip level and
        // downward views, where x is below 270.
        if ( mCameraTransform == null || mCameraTransform.rotation.eulerAngles.x < 270 )
            return;
        // x = 340 means 20 degrees up; with enterAngle 10 and showAllAngle 25, the alpha is (20 -
        // 10) / 15 ≈ 0.67 and reaches 1 at 25 degrees.
        float xAngle = 360 - mCameraTransform.rotation.eulerAngles.x;
        if ( xAngle > enterAngle )
        {
            image.color = new Color( image.color.r, image.color.g, image.color.b, ( xAngle - enterAngle ) * ( 1 / ( showAllAngle - enterAngle ) ) );
        }
    }
}

public class ResetButton : MonoBehaviour
{
    private Transform mCameraTransform;
    private Transform thisTransform;
    private Vector3 newPosition;
    public Image image;
    public int distance = 260;

    [Range( 0, 90 )]
    public float enterAngle = 10;
    [Range( 0, 90 )]
    public float showAllAngle = 25;
    // Use this for initialization
    void Start()
    {
        mCameraTransform = Camera.main.transform;
        thisTransform = transform;
        newPosition = Vector3.zero;
        // An Image on this object replaces the inspector-assigned image field.
        if ( GetComponent<Image>() != null )
        {
            image = GetComponent<Image>();
        }
        image.color = new Color( image.color.r, image.color.g, image.color.b, 0 );
    }

    // Update is called once per frame
    void Update()
    {
        if ( mCameraTransform.rotation.eulerAngles.x < 270 )
            return;
        float xAngle = 360 - mCameraTransform.rotation.eulerAngles.x;
        if ( xAngle > enterAngle )
        {
            image.color = new Color( image.color.r, image.color.g, image.color.b, ( xAngle - enterAngle ) * ( 1 / ( showAllAngle - enterAngle ) ) );
            // The button is placed distance units along the camera's forward direction but keeps
            // its own height, and it faces the same way as the camera.
            newPosition = mCameraTransform.position + mCameraTransform.forward * distance;
            newPosition.y = thisTransform.position.y;
            thisTransform.position = newPosition;
            thisTransform.forward = mCameraTransform.forward;
        }
    }
}
