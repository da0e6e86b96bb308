// Replacement for the DOTween tweening library (DG.Tweening): float and int tweens, scale and
// punch tweens, loops, callbacks. Tweens advance in a MonoBehaviour of their own by game time, or
// by unscaled time after SetUpdate(true).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo, Incremental }

    public class Tween
    {
        internal float duration;
        internal float elapsed;
        internal int loops = 1;
        internal int loopsDone;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool killed;
        internal bool independentUpdate;
        internal Action<float> apply;

        public void Kill() => killed = true;

        public bool IsPlaying() => !killed;

        /// <summary>Advances by dt; returns false once the tween is over.</summary>
        internal bool Step(float dt)
        {
            if (killed)
            {
                return false;
            }
            elapsed += dt;
            while (elapsed >= duration)
            {
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops)
                {
                    apply(loopType == LoopType.Yoyo && loopsDone % 2 == 0 ? 0 : 1);
                    killed = true;
                    onComplete?.Invoke();
                    return false;
                }
                elapsed -= Math.Max(duration, 1e-6f);
            }
            float t = duration <= 0 ? 1 : elapsed / duration;
            apply(loopType == LoopType.Yoyo && loopsDone % 2 == 1 ? 1 - t : t);
            return true;
        }
    }

    public class Tweener : Tween
    {
        internal Func<object> current;
        internal Action<object, object> retarget;

        /// <summary>Runs to newEndValue over duration; with snapStartValue it starts from the value now.</summary>
        public Tweener ChangeEndValue(object newEndValue, float duration, bool snapStartValue)
        {
            retarget(snapStartValue ? current() : null, newEndValue);
            this.duration = duration;
            elapsed = 0;
            return this;
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = getter(), to = endValue;
            var t = new Tweener { duration = duration, current = () => getter() };
            t.apply = p => setter(from + (to - from) * p);
            t.retarget = (start, end) =>
            {
                from = start == null ? from : Convert.ToSingle(start);
                to = Convert.ToSingle(end);
            };
            return TweenRunner.Add(t);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int from = getter(), to = endValue;
            var t = new Tweener { duration = duration, current = () => getter() };
            t.apply = p => setter((int)Math.Round(from + (to - from) * p));
            t.retarget = (start, end) =>
            {
                from = start == null ? from : Convert.ToInt32(start);
                to = Convert.ToInt32(end);
            };
            return TweenRunner.Add(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>With isIndependentUpdate the tween ignores Time.timeScale.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.localScale, to = Vector3.one * endValue;
            var t = new Tweener { duration = duration, current = () => target.localScale };
            t.apply = p =>
            {
                if (target != null)
                {
                    target.localScale = from + (to - from) * p;
                }
            };
            return TweenRunner.Add(t);
        }

        /// <summary>Swings the scale by punch and back to where it was.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 from = target.localScale;
            var t = new Tweener { duration = duration, current = () => target.localScale };
            t.apply = p =>
            {
                if (target != null)
                {
                    target.localScale = from + punch * (Mathf.Sin(p * Mathf.PI * vibrato * 0.5f) * (1 - p));
                }
            };
            return TweenRunner.Add(t);
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner instance;
        private readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(Tweener t)
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            instance.tweens.Add(t);
            return t;
        }

        private void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                try
                {
                    if (!t.Step(t.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime))
                    {
                        tweens.Remove(t);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    tweens.Remove(t);
                }
            }
        }
    }
}
