// Stand-in for the game engine's transform hierarchy (UnityEngine.Transform, RectTransform, Space).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Local position, rotation and scale are stored, and world values are derived through the
    /// parent chain. RectTransform models no anchors or pivot, unlike Unity's. Its anchoredPosition
    /// simply reads and writes localPosition, and SetSizeWithCurrentAnchors writes sizeDelta
    /// directly.
    /// </summary>
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        // Hierarchy links belong to this object alone; a clone gets its own (see Object.Instantiate).
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Transform mParent;
        Vector3 mLocalPosition = Vector3.zero;
        Quaternion mLocalRotation = Quaternion.identity;
        Vector3 mLocalScale = Vector3.one;

        /// <summary>
        /// This constructor is public, while Unity's Transform constructor is protected, so there a
        /// Transform comes only with a GameObject and never from new.
        /// </summary>
        public Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return mLocalPosition; }
            set { mLocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 position
        {
            get { return mParent is null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = mParent is null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent is null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = mParent is null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        // Scale in world space as the product of the local scales up the hierarchy.
        internal Vector3 lossyScale
        {
            get { return mParent is null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.mParent is not null)
                {
                    t = t.mParent;
                }
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, mParent))
            {
                return;
            }
            for (Transform t = p; t is not null; t = t.mParent)
            {
                if (ReferenceEquals(t, this))
                {
                    return; // would make a cycle: the engine refuses it
                }
            }
            bool wasActive = gameObject is not null && gameObject.activeInHierarchy;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            mParent?.children.Remove(this);
            mParent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                mLocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            if (gameObject is not null)
            {
                gameObject.OnTransformParentChanged(wasActive);
            }
        }

        static float Div(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        // Child by name, or by a path of names "a/b/c", inactive children included.
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.gameObject is not null && child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next is null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
            {
                mLocalRotation = mLocalRotation * Quaternion.Euler(eulers);
            }
            else
            {
                rotation = Quaternion.Euler(eulers) * rotation;
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, p);
            return mParent is null ? inParent : mParent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = mParent is null ? p : mParent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(mLocalRotation) * (inParent - mLocalPosition);
            return new Vector3(Div(v.x, mLocalScale.x), Div(v.y, mLocalScale.y), Div(v.z, mLocalScale.z));
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        // The core calls this when AddComponent<RectTransform>() replaces a plain Transform.
        internal void MoveTo(Transform replacement)
        {
            replacement.mParent = mParent;
            if (mParent is not null)
            {
                int index = mParent.children.IndexOf(this);
                mParent.children[index] = replacement;
            }
            foreach (Transform child in children)
            {
                child.mParent = replacement;
                replacement.children.Add(child);
            }
            children.Clear();
            mParent = null;
            replacement.mLocalPosition = mLocalPosition;
            replacement.mLocalRotation = mLocalRotation;
            replacement.mLocalScale = mLocalScale;
        }

        // The core calls this when the object is really destroyed.
        internal void DetachForDestroy()
        {
            mParent?.children.Remove(this);
            mParent = null;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        Vector2 mSizeDelta = new Vector2(100, 100);

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return mSizeDelta; }
            set { mSizeDelta = value; }
        }

        // Centred pivot: the rectangle spans -size/2 .. size/2 around the position.
        public Rect rect
        {
            get { return new Rect(-mSizeDelta.x * 0.5f, -mSizeDelta.y * 0.5f, mSizeDelta.x, mSizeDelta.y); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
            {
                mSizeDelta.x = size;
            }
            else
            {
                mSizeDelta.y = size;
            }
        }
    }
}
