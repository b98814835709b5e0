/*
 * Makes this object's rotation follow the named camera's local rotation with damping. Start finds
 * the camera by name and starts a coroutine that, every frame until the object is destroyed, moves
 * the rotation part of the way toward the head rotation.
 */
using System.Collections;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine;

public class WorldMovementController : MonoBehaviour
{
    public string mCameraName = "MainCamera";
    [SerializeField] private float m_DistanceFromCamera = 75f;
    [SerializeField] private float m_Speed = 100f;
    [SerializeField] private float m_Damping = 0.1f;

    private const float k_ExpDampingCoef = -20f;
    private const float k_BankingCoef = 3f;

    private Transform m_Camera;
    private bool m_IsGameRunning;
    private Quaternion m_TargetMarkerStartRot;

    private void Start()
    {
        m_Camera = GameObject.Find(mCameraName).transform;
        StartCoroutine(MoveToCamera());
    }
    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    IEnumerator MoveToCamera()
    {
        while (true)
        {
            Quaternion headRotation = m_Camera.localRotation;
            // With the defaults at 60 fps, deltaTime is about 0.0167, exp(-0.333) is about 0.717,
            // and the factor is about 0.1 × 0.283 = 0.028. Longer frames give larger steps,
            // approaching m_Damping.
            float factor = m_Damping * (1 - Mathf.Exp(k_ExpDampingCoef * Time.deltaTime));
            transform.rotation = Quaternion.Lerp(transform.rotation, headRotation, factor);
            yield return null;
        }
    }
}
