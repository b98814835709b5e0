/*
 * Base behaviour that caches its own transform and game object in Awake.
 */
using UnityEngine;

/// <summary>
/// A subclass that declares its own Awake is called by the engine instead of this one. The getters
/// below still fill the cache lazily then.
/// </summary>
public class MonoBase : MonoBehaviour
{
    private Transform mCacheTransform;
    private GameObject mCacheGameObject;

    public Transform cachetransform
    {
        get
        {
            // The engine's null comparison also treats a destroyed transform as null, so the
            // getter refetches it.
            if (mCacheTransform == null)
            {
                mCacheTransform = transform;
            }
            return mCacheTransform;
        }
    }

    public GameObject cachegameobject
    {
        get
        {
            if (mCacheGameObject == null)
            {
                mCacheGameObject = gameObject;
            }
            return mCacheGameObject;
        }
    }

    protected void Awake()
    {
        mCacheTransform = transform;
        mCacheGameObject = gameObject;
    }
}
