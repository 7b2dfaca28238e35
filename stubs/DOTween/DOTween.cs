// Stand-in for DOTween (DG.Tweening): tweens that move values over game time, advanced each frame by Host.Tick;
// a tween whose target object was destroyed stops without callbacks.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>OutQuad is DOTween's default ease.</summary>
    public enum Ease
    {
        /// <summary>
        /// Only these two eases exist in this stub; DOTween itself offers many more (InSine,
        /// OutBounce, InOutQuad and others), so SetEase here can choose only between linear and
        /// OutQuad.
        /// </summary>
        Linear,
        OutQuad,
    }

    public enum LoopType
    {
        /// <summary>
        /// Yoyo is the only loop type here, so SetLoops always either plays forward each cycle
        /// (yoyo false is never reachable by a LoopType) or alternates direction; DOTween also has
        /// Restart and Incremental, where Restart jumps back to the start each cycle.
        /// </summary>
        Yoyo,
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal bool yoyo;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool complete;
        internal float elapsedDelay;
        internal float position;

        /// <summary>Reads the start values (on the tween's first update, after its delay).</summary>
        internal virtual void Startup()
        {
        }

        /// <summary>Sets the target to the eased fraction t of the way from start to end.</summary>
        internal abstract void Apply(float t);

        internal virtual bool TargetDestroyed()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        internal float FullDuration()
        {
            return loops < 0 ? float.PositiveInfinity : duration * loops;
        }

        /// <summary>Moves to the given time (delay excluded) and applies the value; true once it reached its end.</summary>
        internal bool Goto(float time)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            position = time;
            if (time >= FullDuration())
            {
                Apply(Eased(yoyo && loops % 2 == 0 ? 0f : 1f));
                return true;
            }
            if (duration <= 0f)
            {
                Apply(Eased(1f));
                return false;
            }
            int cycle = (int)(time / duration);
            float fraction = (time - cycle * duration) / duration;
            Apply(Eased(yoyo && cycle % 2 == 1 ? 1f - fraction : fraction));
            return false;
        }

        private float Eased(float t)
        {
            if (ease == Ease.OutQuad)
                return -t * (t - 2f);
            return t;
        }

        /// <summary>Stops the tween; with complete, it first jumps to its end and calls OnComplete.</summary>
        internal void DoKill(bool completeFirst)
        {
            if (!active)
                return;
            if (completeFirst && loops >= 0)
            {
                Goto(FullDuration());
                Finish();
                return;
            }
            active = false;
            TweenManager.tweens.Remove(this);
        }

        internal void Finish()
        {
            complete = true;
            active = false;
            TweenManager.tweens.Remove(this);
            if (onComplete != null)
                onComplete();
        }
    }

    public class Tweener : Tween
    {
        private readonly Action startup;
        private readonly Action<float> apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            TweenManager.tweens.Add(this);
        }

        internal override void Startup()
        {
            startup();
        }

        internal override void Apply(float t)
        {
            apply(t);
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenManager.tweens.Add(this);
        }

        internal void Add(Tween t)
        {
            TweenManager.tweens.Remove(t);
            if (t.loops < 0)
                t.loops = 1;
            float start = duration + t.delay;
            t.delay = 0f;
            items.Add(new KeyValuePair<float, Tween>(start, t));
            duration = start + t.FullDuration();
        }

        /// <summary>A Sequence stops once the target of any tween in it was destroyed.</summary>
        internal override bool TargetDestroyed()
        {
            return items.Exists(item => item.Value.TargetDestroyed());
        }

        internal override void Apply(float t)
        {
            float time = t * duration;
            foreach (var item in items)
            {
                Tween nested = item.Value;
                if (time < item.Key)
                    continue;
                float local = Math.Min(time - item.Key, nested.FullDuration());
                if (nested.Goto(local) && !nested.complete)
                {
                    nested.complete = true;
                    if (nested.onComplete != null)
                        nested.onComplete();
                }
            }
        }
    }

    /// <summary>Advances the running tweens by the frame's scaled deltaTime.</summary>
    internal static class TweenManager
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Host.Tick += Update;
        }

        private static void Update(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || !t.playing)
                    continue;
                if (t.TargetDestroyed())
                {
                    t.DoKill(false);
                    continue;
                }
                float dt = deltaTime;
                if (t.elapsedDelay < t.delay)
                {
                    t.elapsedDelay += dt;
                    if (t.elapsedDelay < t.delay)
                        continue;
                    dt = t.elapsedDelay - t.delay;
                }
                try
                {
                    if (t.Goto(t.position + dt))
                        t.Finish();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    /// <summary>Waits while its tween is alive and not complete.</summary>
    internal class WaitForTweenCompletion : CustomYieldInstruction
    {
        private readonly Tween tween;

        internal WaitForTweenCompletion(Tween tween)
        {
            this.tween = tween;
        }

        public override bool keepWaiting
        {
            get { return tween.active && !tween.complete; }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(null, duration, () => start = getter(), t => setter(start + (endValue - start) * t));
        }

        public static Tweener To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration)
        {
            double start = 0d;
            return new Tweener(null, duration, () => start = getter(), t => setter(t >= 1f ? endValue : start + (endValue - start) * t));
        }
    }

    public static class ShortcutExtensions
    {
        private static readonly System.Random shakeRandom = new System.Random();

        private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, () => start = target.localScale, t => target.localScale = Lerp(start, endValue, t));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.localPosition.x, t =>
            {
                Vector3 p = target.localPosition;
                p.x = Snap(start + (endValue - start) * t, snapping);
                target.localPosition = p;
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.localPosition.y, t =>
            {
                Vector3 p = target.localPosition;
                p.y = Snap(start + (endValue - start) * t, snapping);
                target.localPosition = p;
            });
        }

        /// <summary>Turns the Euler angles the short way round to endValue.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            Vector3 change = Vector3.zero;
            return new Tweener(target, duration, () =>
            {
                start = target.eulerAngles;
                change = new Vector3(ShortAngle(endValue.x - start.x), ShortAngle(endValue.y - start.y), ShortAngle(endValue.z - start.z));
            }, t => target.eulerAngles = t >= 1f ? endValue : start + change * t);
        }

        /// <summary>
        /// Shakes the local position through about vibrato points a second, each a random offset within strength that
        /// fades out, and ends where it began. Shakes are linear.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false)
        {
            // The randomness argument is never read in this stub: each point's offset on each axis
            // is an independent uniform value within plus or minus that axis's strength. In
            // DOTween, randomness is an angle (0 to 180 degrees) that sets how far each shake's
            // direction may turn from the previous one.
            Vector3 start = Vector3.zero;
            Vector3[] points = null;
            Tweener tweener = new Tweener(target, duration, () =>
            {
                start = target.localPosition;
                int count = Math.Max(1, (int)Math.Round(vibrato * duration));
                points = new Vector3[count + 2];
                for (int i = 1; i <= count; i++)
                {
                    float fade = 1f - (i - 1f) / count;
                    points[i] = new Vector3(Shake(strength.x), Shake(strength.y), Shake(strength.z)) * fade;
                }
            }, t =>
            {
                float at = t * (points.Length - 1);
                int i = Math.Min((int)at, points.Length - 2);
                Vector3 p = start + Lerp(points[i], points[i + 1], at - i);
                target.localPosition = new Vector3(Snap(p.x, snapping), Snap(p.y, snapping), Snap(p.z, snapping));
            });
            tweener.ease = Ease.Linear;
            return tweener;
        }

        /// <summary>Kills the tweens running on this target (not those inside a Sequence); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            int killed = 0;
            foreach (Tween t in TweenManager.tweens.ToArray())
            {
                if (t.active && ReferenceEquals(t.target, target))
                {
                    t.DoKill(complete);
                    killed++;
                }
            }
            return killed;
        }

        private static float Shake(float strength)
        {
            return (float)(shakeRandom.NextDouble() * 2.0 - 1.0) * strength;
        }

        private static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }

        private static float ShortAngle(float a)
        {
            a %= 360f;
            if (a > 180f)
                return a - 360f;
            if (a < -180f)
                return a + 360f;
            return a;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>loops -1 repeats for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.yoyo = loopType == LoopType.Yoyo;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            t.DoKill(complete);
        }

        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitForTweenCompletion(t);
        }
    }
}
