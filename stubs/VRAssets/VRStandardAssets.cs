// Stand-in for the engine maker's VR sample assets (VRStandardAssets.Utils): gaze raycaster, gazeable items, selection radial and slider, fader.
using System;
using System.Collections;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    /// <summary>
    /// Something the user can gaze at; the eye raycaster calls Over and Out.
    /// </summary>
    public class VRInteractiveItem : MonoBehaviour
    {
        public event Action OnOver;
        public event Action OnOut;

        public bool IsOver { get; private set; }

        public void Over()
        {
            IsOver = true;
            if (OnOver != null)
            {
                OnOver();
            }
        }

        public void Out()
        {
            IsOver = false;
            if (OnOut != null)
            {
                OnOut();
            }
        }
    }

    /// <summary>
    /// On the camera object: each frame casts a ray along the camera's forward and tells the
    /// VRInteractiveItem it hits that the gaze is over it, and the one gazed before that it is out.
    /// </summary>
    public class VREyeRaycaster : MonoBehaviour
    {
        /// <summary>Where the last ray hit a collider.</summary>
        public Vector3 m_interPoint;

        private VRInteractiveItem mCurrent;

        private void Update()
        {
            Ray ray = new Ray(transform.position, transform.forward);
            RaycastHit hit;
            VRInteractiveItem item = null;
            if (Physics.Raycast(ray, out hit))
            {
                m_interPoint = hit.point;
                item = hit.collider.GetComponent<VRInteractiveItem>();
                if (item != null && (!item.enabled || !item.gameObject.activeInHierarchy))
                {
                    item = null;
                }
            }
            if (item == mCurrent && item != null)
            {
                return;
            }
            VRInteractiveItem previous = mCurrent;
            mCurrent = item;
            // The new item hears Over before the old one hears Out, so an Out handler can ask
            // whether the gaze has moved onto a related item.
            if (item != null)
            {
                item.Over();
            }
            if (previous != null)
            {
                previous.Out();
            }
        }
    }

    /// <summary>
    /// What the ring and the bar share: a fill over a duration of game time that ends in Filled().
    /// </summary>
    public abstract class GazeFill : MonoBehaviour
    {
        /// <summary>How full it is, 0..1.</summary>
        public float FillAmount { get; private set; }

        private Coroutine mFilling;

        protected abstract float Duration { get; }

        protected abstract void Filled();

        protected void StartFill()
        {
            StopFill();
            mFilling = StartCoroutine(Fill());
        }

        protected void StopFill()
        {
            if (mFilling != null)
            {
                StopCoroutine(mFilling);
                mFilling = null;
            }
            FillAmount = 0f;
        }

        private IEnumerator Fill()
        {
            float elapsed = 0f;
            while (elapsed < Duration - 1e-4f)
            {
                yield return null;
                elapsed += Time.deltaTime;
                FillAmount = Math.Min(elapsed / Duration, 1f);
            }
            FillAmount = 1f;
            mFilling = null;
            Filled();
        }
    }

    /// <summary>
    /// The ring that fills while the user gazes at a button; raises OnSelectionComplete when full.
    /// </summary>
    public class SelectionRadial : GazeFill
    {
        public event Action OnSelectionComplete;

        /// <summary>Seconds of game time the ring takes to fill.</summary>
        public float m_SelectionDuration = 1f;

        /// <summary>Whether the ring is shown.</summary>
        public bool IsShown { get; private set; }

        protected override float Duration
        {
            get { return m_SelectionDuration; }
        }

        public void Show()
        {
            IsShown = true;
        }

        public void Hide()
        {
            IsShown = false;
        }

        /// <summary>Starts filling from empty.</summary>
        public void HandleDown()
        {
            StartFill();
        }

        /// <summary>Stops filling and empties the ring.</summary>
        public void HandleUp()
        {
            StopFill();
        }

        public void ResetSelection()
        {
            StopFill();
        }

        protected override void Filled()
        {
            if (OnSelectionComplete != null)
            {
                OnSelectionComplete();
            }
        }
    }

    /// <summary>
    /// A bar that fills while the VRInteractiveItem on its object is gazed at; raises OnBarFilled when full.
    /// </summary>
    [RequireComponent(typeof(VRInteractiveItem))]
    public class SelectionSlider : GazeFill
    {
        public event Action OnBarFilled;

        /// <summary>Seconds of game time the bar takes to fill.</summary>
        public float m_Duration = 1f;

        private VRInteractiveItem mItem;

        protected override float Duration
        {
            get { return m_Duration; }
        }

        private void OnEnable()
        {
            mItem = GetComponent<VRInteractiveItem>();
            mItem.OnOver += StartFill;
            mItem.OnOut += StopFill;
        }

        private void OnDisable()
        {
            mItem.OnOver -= StartFill;
            mItem.OnOut -= StopFill;
            StopFill();
        }

        protected override void Filled()
        {
            if (OnBarFilled != null)
            {
                OnBarFilled();
            }
        }
    }

    /// <summary>
    /// Fades its object's CanvasGroup in.
    /// </summary>
    public class UIFader : MonoBehaviour
    {
        /// <summary>Seconds of game time a fade from transparent takes.</summary>
        public float m_FadeDuration = 0.5f;

        private Coroutine mFading;

        public void StartFadeIn()
        {
            CanvasGroup group = GetComponent<CanvasGroup>();
            if (group == null)
            {
                return;
            }
            if (mFading != null)
            {
                StopCoroutine(mFading);
            }
            mFading = StartCoroutine(FadeIn(group));
        }

        private IEnumerator FadeIn(CanvasGroup group)
        {
            while (group != null && group.alpha < 1f)
            {
                yield return null;
                if (group == null)
                {
                    break;
                }
                float step = m_FadeDuration <= 0f ? 1f : Time.deltaTime / m_FadeDuration;
                group.alpha = Math.Min(group.alpha + step, 1f);
            }
            mFading = null;
        }
    }
}
