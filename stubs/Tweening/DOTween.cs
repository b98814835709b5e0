// Stand-in for the DOTween tweening library (DG.Tweening): linear tweens advanced by the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast,           // each Euler angle takes the shorter way round
        FastBeyond360   // each Euler angle goes straight to the value given
    }

    public enum LogBehaviour
    {
        Default,
        Verbose,
        ErrorsOnly
    }

    /// <summary>
    /// A tween: plays for Duration() per loop, loops times (-1 = forever), then completes once.
    /// </summary>
    public abstract class Tween
    {
        internal const float Epsilon = 1e-4f;

        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool relative;
        internal TweenCallback onComplete;
        internal Sequence parent;
        internal bool started;
        internal bool completed;
        internal bool killed;
        private float mElapsed;

        /// <summary>Length of one loop.</summary>
        public abstract float Duration();

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : Duration() * loops; }
        }

        /// <summary>Reads the start values; runs when the tween first plays.</summary>
        internal abstract void Begin();

        /// <summary>Puts the target where it is at time t inside the given loop.</summary>
        internal abstract void Apply(float t, int loop);

        /// <summary>Advances by dt of game time; a tween owned by the manager plays from here.</summary>
        internal void Advance(float dt)
        {
            GoTo(mElapsed + dt);
        }

        /// <summary>Moves to the given time since the start, counting every loop.</summary>
        internal void GoTo(float elapsed)
        {
            // A tween inside a sequence may be wound back after its end; one on its own may not.
            if (killed || (completed && parent == null))
            {
                return;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            mElapsed = elapsed;
            float duration = Duration();
            bool atEnd = loops >= 0 && elapsed >= FullDuration - Epsilon;
            int loop;
            float t;
            if (atEnd)
            {
                loop = Math.Max(loops, 1) - 1;
                t = duration;
            }
            else if (duration <= 0f)
            {
                loop = 0;
                t = 0f;
            }
            else
            {
                loop = (int)(elapsed / duration);
                t = elapsed - loop * duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = duration - t;
            }
            Apply(t, loop);
            if (atEnd && !killed && !completed)
            {
                completed = true;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }
    }

    /// <summary>
    /// A tween of one value between its start (read when it starts) and its end.
    /// Every value is carried as a Vector3; unused components stay 0.
    /// </summary>
    public class Tweener : Tween
    {
        private readonly UnityEngine.Object mTarget;
        private readonly Func<Vector3> mGetter;
        private readonly Action<Vector3> mSetter;
        private readonly float mDuration;
        private readonly Func<Vector3, Vector3, Vector3> mAdjustEnd;
        private Vector3 mEndValue;
        private Vector3 mStart;
        private Vector3 mEnd;

        internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue,
            float duration, Func<Vector3, Vector3, Vector3> adjustEnd = null)
        {
            mTarget = target;
            mGetter = getter;
            mSetter = setter;
            mEndValue = endValue;
            mDuration = duration;
            mAdjustEnd = adjustEnd;
            TweenManager.Add(this);
        }

        /// <summary>
        /// This stub's Duration() gives the length of a single loop. DOTween's own Duration()
        /// counts every loop by default and gives one loop only when includeLoops is false.
        /// </summary>
        public override float Duration()
        {
            return mDuration;
        }

        private bool TargetDestroyed()
        {
            return !ReferenceEquals(mTarget, null) && mTarget == null;
        }

        internal override void Begin()
        {
            if (TargetDestroyed())
            {
                killed = true;
                return;
            }
            mStart = mGetter();
            mEnd = relative ? mStart + mEndValue : mEndValue;
            if (!relative && mAdjustEnd != null)
            {
                mEnd = mAdjustEnd(mStart, mEnd);
            }
        }

        internal override void Apply(float t, int loop)
        {
            if (killed)
            {
                return;
            }
            if (TargetDestroyed())
            {
                killed = true;
                return;
            }
            // Progress here is linear in time. DOTween itself applies OutQuad easing unless
            // SetEase or the default ease type is changed.
            float p = mDuration <= 0f ? 1f : Math.Clamp(t / mDuration, 0f, 1f);
            mSetter(mStart + (mEnd - mStart) * p);
        }
    }

    /// <summary>
    /// Tweens placed on a time line; the sequence plays them as one tween.
    /// </summary>
    public class Sequence : Tween
    {
        private readonly List<float> mStarts = new List<float>();
        private readonly List<Tween> mChildren = new List<Tween>();
        private float mLastStart;

        internal Sequence()
        {
            TweenManager.Add(this);
        }

        public override float Duration()
        {
            float duration = 0f;
            for (int i = 0; i < mChildren.Count; i++)
            {
                duration = Math.Max(duration, mStarts[i] + mChildren[i].FullDuration);
            }
            return duration;
        }

        /// <summary>Adds the tween at the end of the sequence.</summary>
        public Sequence Append(Tween t)
        {
            return Insert(Duration(), t);
        }

        /// <summary>Adds the tween at the start of the tween added last.</summary>
        public Sequence Join(Tween t)
        {
            return Insert(mLastStart, t);
        }

        /// <summary>Adds the tween at the given time of the sequence.</summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            TweenManager.Remove(t);
            t.parent = this;
            mStarts.Add(atPosition);
            mChildren.Add(t);
            mLastStart = atPosition;
            return this;
        }

        internal override void Begin()
        {
        }

        internal override void Apply(float t, int loop)
        {
            for (int i = 0; i < mChildren.Count; i++)
            {
                Tween child = mChildren[i];
                float local = t - mStarts[i];
                if (!child.started && local < 0f)
                {
                    continue;
                }
                child.GoTo(Math.Clamp(local, 0f, child.FullDuration));
            }
        }
    }

    public static class DOTween
    {
        /// <summary>Makes sure the tween driver exists. The options change nothing here: tweens are
        /// never recycled, and a tween whose target is gone is always killed quietly.</summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            TweenManager.EnsureDriver();
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return new Tweener(null, getter, setter, endValue, duration);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.position.x, 0f, 0f),
                v =>
                {
                    Vector3 p = target.position;
                    target.position = new Vector3(v.x, p.y, p.z);
                },
                new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.position.y, 0f, 0f),
                v =>
                {
                    Vector3 p = target.position;
                    target.position = new Vector3(p.x, v.x, p.z);
                },
                new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast)
        {
            Func<Vector3, Vector3, Vector3> adjust = null;
            if (mode == RotateMode.Fast)
            {
                adjust = (start, end) => new Vector3(start.x + ShortAngle(start.x, end.x),
                    start.y + ShortAngle(start.y, end.y), start.z + ShortAngle(start.z, end.z));
            }
            return new Tweener(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration,
                adjust);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.localScale.y, 0f, 0f),
                v =>
                {
                    Vector3 s = target.localScale;
                    target.localScale = new Vector3(s.x, v.x, s.z);
                },
                new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.alpha, 0f, 0f), v => target.alpha = v.x,
                new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.color.a, 0f, 0f),
                v =>
                {
                    Color c = target.color;
                    target.color = new Color(c.r, c.g, c.b, v.x);
                },
                new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target,
                () => new Vector3(target.anchoredPosition.x, target.anchoredPosition.y, 0f),
                v => target.anchoredPosition = new Vector2(v.x, v.y),
                new Vector3(endValue.x, endValue.y, 0f), duration);
        }

        /// <summary>The signed turn of at most half a circle from one angle to another.</summary>
        private static float ShortAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }
    }

    /// <summary>
    /// Keeps the playing tweens and advances them every frame by game time, through a hidden
    /// component on an object kept across scenes.
    /// </summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> sTweens = new List<Tween>();
        private static DOTweenDriver sDriver;

        static TweenManager()
        {
            EngineHost.Resetting += Clear;
        }

        internal static void Add(Tween t)
        {
            EnsureDriver();
            sTweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            sTweens.Remove(t);
        }

        internal static void EnsureDriver()
        {
            if (sDriver == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                sDriver = go.AddComponent<DOTweenDriver>();
            }
        }

        internal static void Update(float dt)
        {
            Tween[] playing = sTweens.ToArray();
            foreach (Tween t in playing)
            {
                if (!t.killed && !t.completed)
                {
                    try
                    {
                        t.Advance(dt);
                    }
                    finally
                    {
                        if (t.killed || t.completed)
                        {
                            sTweens.Remove(t);
                        }
                    }
                }
                else
                {
                    sTweens.Remove(t);
                }
            }
        }

        private static void Clear()
        {
            sTweens.Clear();
            sDriver = null;
        }
    }

    internal sealed class DOTweenDriver : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }
    }
}
