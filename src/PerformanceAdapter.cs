/*
 * On Start, removes this object's existing children and instantiates either the low or the high
 * scene prefab under it. The choice depends on whether the required MITEMEXModeParms reports the
 * Android device as blacklisted, and PerformLevel records which prefab was used.
 */
using UnityEngine;

[RequireComponent(typeof(MITEMEXModeParms))]
public class PerformanceAdapter : MonoBase
{
    public enum PerformanceLevel
    {
        High,
        Low
    }

    public PerformanceLevel PerformLevel { set; get; }

    [SerializeField]
    GameObject mScenceObjHigh;
    [SerializeField]
    GameObject mScenceObjLow;
    // Use this for initialization
    void Start()
    {
        DestroyChild();
        SetPerformanceByDevice();
    }
    
    private void DestroyChild()
    {
        // The count is read once before the loop, and Destroy takes effect after the frame, so
        // GetChild(i) still finds every original child.
        int count = cachetransform.childCount;
        for(int i = 0; i < count; ++i)
        {
            GameObject.Destroy(cachetransform.GetChild(i).gameObject);
        }
    }

    private void SetPerformanceByDevice()
    {
        MITEMEXModeParms modeparms = gameObject.GetComponent<MITEMEXModeParms>();
        if (modeparms.IsAndroidDeviceInBlacklist())
        {
            GameObject.Instantiate(mScenceObjLow, transform);
            PerformLevel = PerformanceLevel.Low;
        }
        else
        {
            GameObject.Instantiate(mScenceObjHigh, transform);
            PerformLevel = PerformanceLevel.High;
        }


    }
}
