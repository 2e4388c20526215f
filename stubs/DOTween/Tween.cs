// Stand-in for DOTween (DG.Tweening): the runner, tweens, sequences and their chainable settings.
// Every running tween moves on by Time.deltaTime in the engine's Updated hook and takes its start
// values at its first update.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public static class DOTween
    {
        private static readonly List<Tween> Running = new List<Tween>();
        private static bool _hooked;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Float(null, getter, setter, endValue, duration);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static Tweener Float(UnityEngine.Object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var start = getter();
                return t => setter(start * (1 - t) + endValue * t);
            });
        }

        internal static Tweener Vector(UnityEngine.Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var start = getter();
                return t => setter(start * (1 - t) + endValue * t);
            });
        }

        internal static void Add(Tween tween)
        {
            if (!_hooked)
            {
                _hooked = true;
                Engine.Updated += Update;
            }
            Running.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            Running.Remove(tween);
        }

        /// <summary>Kills every running tween on the target, completing each first if asked.</summary>
        internal static void Kill(UnityEngine.Object target, bool complete)
        {
            foreach (var tween in Running.Where(t => ReferenceEquals(t.Target, target)).ToList())
            {
                if (complete)
                {
                    tween.Complete();
                }
                tween.Kill();
            }
        }

        /// <summary>Tweens made during this update, or taken into a sequence, wait for their next turn.</summary>
        private static void Update()
        {
            foreach (var tween in Running.ToList())
            {
                if (Running.Contains(tween))
                {
                    tween.MoveTo(tween.Position + Time.deltaTime);
                }
            }
        }
    }

    public abstract class Tween
    {
        /// <summary>Frame steps are floats, so a duration of whole frames must still end on its last frame.</summary>
        private const float Epsilon = 0.0001f;

        internal readonly UnityEngine.Object Target;
        internal float Duration;
        internal Ease Ease;
        internal int Loops = 1;
        internal TweenCallback Completed;
        internal float Position;
        private bool _started;
        private bool _stopped;

        internal Tween(UnityEngine.Object target, float duration)
        {
            Target = target;
            Duration = duration;
            DOTween.Add(this);
        }

        /// <summary>Stops without running OnComplete.</summary>
        public virtual void Kill()
        {
            Stop();
        }

        /// <summary>Jumps to the end values, runs OnComplete and stops.</summary>
        public void Complete()
        {
            MoveTo(Duration, true);
        }

        /// <summary>Takes the start values on the first call, then shows the given time since the start.</summary>
        internal void MoveTo(float position, bool complete = false)
        {
            if (_stopped)
            {
                return;
            }
            if (Target is not null && Target == null)
            {
                Kill();
                return;
            }
            if (!_started)
            {
                _started = true;
                Begin();
            }
            Position = position;
            var done = complete || Loops >= 0 && position + Epsilon >= Duration * Loops;
            Render(done || Duration <= 0 ? Duration : position % Duration);
            if (done)
            {
                Stop();
                Completed?.Invoke();
            }
        }

        internal virtual void Begin()
        {
        }

        /// <summary>Shows the given time within one loop, from 0 to Duration.</summary>
        internal abstract void Render(float time);

        private void Stop()
        {
            _stopped = true;
            DOTween.Remove(this);
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly Func<Action<float>> _begin;
        private Action<float> _apply;

        /// <summary>begin reads the start values and returns what sets the values at an eased progress.</summary>
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin) : base(target, duration)
        {
            _begin = begin;
        }

        internal override void Begin()
        {
            _apply = _begin();
        }

        internal override void Render(float time)
        {
            _apply(Easing.Evaluate(Ease, Duration > 0 ? time / Duration : 1));
        }
    }

    /// <summary>Plays the tweens put into it on its own timeline; they no longer run on their own.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<(float At, Tween Tween)> _children = new List<(float At, Tween Tween)>();

        internal Sequence() : base(null, 0)
        {
        }

        public Sequence Append(Tween tween)
        {
            return Insert(Duration, tween);
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            DOTween.Remove(tween);
            _children.Add((atPosition, tween));
            Duration = Mathf.Max(Duration, atPosition + tween.Duration);
            return this;
        }

        public override void Kill()
        {
            base.Kill();
            foreach (var child in _children)
            {
                child.Tween.Kill();
            }
        }

        internal override void Render(float time)
        {
            foreach (var child in _children.ToList())
            {
                if (time >= child.At)
                {
                    child.Tween.MoveTo(time - child.At);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.Ease = ease;
            return tween;
        }

        /// <summary>-1 repeats forever, restarting from the start values, and never completes.</summary>
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.Loops = loops;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.Completed = action;
            return tween;
        }
    }
}
