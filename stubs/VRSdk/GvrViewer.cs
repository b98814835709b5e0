// Stand-in for Google VR's viewer component (GvrViewer): head tracking that drives the main camera.
using UnityEngine;

/// <summary>
/// While enabled it is the Instance and turns the main camera with the head rotation the host sets;
/// Recenter makes the current head yaw straight ahead.
/// </summary>
public class GvrViewer : MonoBehaviour
{
    public static GvrViewer Instance { get; private set; }

    private readonly TrackedHead mHead = new TrackedHead();

    static GvrViewer()
    {
        EngineHost.Resetting += () => Instance = null;
    }

    /// <summary>The head rotation after recentring, as the main camera gets it.</summary>
    public Quaternion HeadRotation
    {
        get { return mHead.Recentred; }
    }

    /// <summary>Sets the head rotation the phone's sensors report (called by the host).</summary>
    public void SetHeadRotation(Quaternion rotation)
    {
        mHead.SetRaw(rotation);
    }

    public void Recenter()
    {
        mHead.RecenterYaw();
        UpdateHead();
    }

    private void OnEnable()
    {
        Instance = this;
    }

    private void OnDisable()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Update()
    {
        UpdateHead();
    }

    private void UpdateHead()
    {
        Camera head = Camera.main;
        if (head != null)
        {
            head.transform.localRotation = HeadRotation;
        }
    }
}
