// Stand-in for the XTween library (Toki.Tween): XTween.To and ToColor (also as extension methods), ToScale2D,
// ToRotation2D and ParallelTweens. A tween moves the real values of its target over the engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Toki.Tween
{
    public static class XTween
    {
        public static IXTween To(this GameObject target, XHash hash, float duration, IEasing easing)
        {
            return new XTweener(hash.values.Select(v => Bind(target, v)), duration, easing);
        }

        public static IXTween ToColor(this Image target, XColorHash hash, float duration, IEasing easing)
        {
            return new XTweener(hash.values.Select(v => Bind(target, v)), duration, easing);
        }

        public static IXTween ToScale2D(this GameObject target, float x, float y, float duration, IEasing easing)
        {
            return To(target, XHash.New.Add(XKind.ScaleX, null, x, false).Add(XKind.ScaleY, null, y, false), duration, easing);
        }

        public static IXTween ToRotation2D(this GameObject target, float z, float duration, bool relative, IEasing easing)
        {
            return To(target, XHash.New.Add(XKind.RotationZ, null, z, relative), duration, easing);
        }

        /// <summary>
        /// Groups tweens that run side by side. The scripts pass tweens they have already played, so the
        /// group adds nothing here.
        /// </summary>
        public static void ParallelTweens(bool autoDispose, params IXTween[] tweens)
        {
        }

        private static XTrack Bind(GameObject target, XValue value)
        {
            Transform t = target.transform;
            switch (value.kind)
            {
                case XKind.X:
                    return new XTrack(value, () => t.localPosition.x, v => { Vector3 p = t.localPosition; p.x = v; t.localPosition = p; });
                case XKind.Y:
                    return new XTrack(value, () => t.localPosition.y, v => { Vector3 p = t.localPosition; p.y = v; t.localPosition = p; });
                case XKind.ScaleX:
                    return new XTrack(value, () => t.localScale.x, v => { Vector3 s = t.localScale; s.x = v; t.localScale = s; });
                case XKind.ScaleY:
                    return new XTrack(value, () => t.localScale.y, v => { Vector3 s = t.localScale; s.y = v; t.localScale = s; });
                case XKind.ScaleZ:
                    return new XTrack(value, () => t.localScale.z, v => { Vector3 s = t.localScale; s.z = v; t.localScale = s; });
                case XKind.RotationZ:
                    return new XTrack(value, () => t.localEulerAngles.z, v => { Vector3 e = t.localEulerAngles; e.z = v; t.localEulerAngles = e; });
                case XKind.Width:
                    RectTransform w = (RectTransform)t;
                    return new XTrack(value, () => w.sizeDelta.x, v => w.sizeDelta = new Vector2(v, w.sizeDelta.y));
                default:
                    RectTransform b = (RectTransform)t;
                    return new XTrack(value, () => b.offsetMin.y, v => b.offsetMin = new Vector2(b.offsetMin.x, v));
            }
        }

        private static XTrack Bind(Image target, XValue value)
        {
            return new XTrack(value, () => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; });
        }
    }

    /// <summary>
    /// One value a tween moves: how to read and write it, and its start and end for the forward run.
    /// </summary>
    internal class XTrack
    {
        public readonly XValue value;
        public readonly Func<float> get;
        public readonly Action<float> set;
        public float start;
        public float end;

        public XTrack(XValue value, Func<float> get, Action<float> set)
        {
            this.value = value;
            this.get = get;
            this.set = set;
        }

        /// <summary>
        /// Takes the start from the hash, else from the target as it is now.
        /// </summary>
        public void Capture()
        {
            start = value.from ?? get();
            end = value.relative ? start + value.to : value.to;
        }
    }

    /// <summary>
    /// A tween. Start values are taken when it is made and again whenever a forward run starts at
    /// position 0, so each forward run starts where the values are. A forward run moves start -> end; a
    /// reversed run (after an odd number of SetReverse calls) plays that curve backwards, end -> start, and
    /// its Position counts the reversed run's own progress from 0 to 1: reversed at Position p, the values
    /// are those of the forward run at 1 - p. So a tween stopped at p and flipped continues from the same
    /// place when played from 1 - p.
    /// </summary>
    internal class XTweener : IXTween
    {
        private readonly List<XTrack> _tracks;
        private readonly float _duration;
        private readonly IEasing _easing;
        private bool _reversed;
        private float _delay;
        private float _endDelay;
        private int _run;
        private Action _onUpdate;
        private Action _onComplete;

        public float Position { get; private set; }
        public bool IsPlaying { get; private set; }
        public bool IsLaunched { get; private set; }

        public XTweener(IEnumerable<XTrack> tracks, float duration, IEasing easing)
        {
            _tracks = tracks.ToList();
            _duration = duration;
            _easing = easing;
            Capture();
        }

        public IXTween Play()
        {
            return Play(0f);
        }

        public IXTween Play(float position)
        {
            if (position == 0f && !_reversed)
            {
                Capture();
            }
            Position = position;
            IsPlaying = true;
            Engine.Run(Run(++_run));
            return this;
        }

        public void Stop()
        {
            IsPlaying = false;
        }

        public IXTween SetLock()
        {
            return this;
        }

        public IXTween SetReverse()
        {
            _reversed = !_reversed;
            return this;
        }

        public IXTween SetDelay(float delay, float endDelay)
        {
            _delay = delay;
            _endDelay = endDelay;
            return this;
        }

        public IXTween SetLaunched(bool launched)
        {
            IsLaunched = launched;
            return this;
        }

        public IXTween AddOnUpdate(Action action)
        {
            _onUpdate += action;
            return this;
        }

        public IXTween AddOnComplete(Action action)
        {
            _onComplete += action;
            return this;
        }

        private void Capture()
        {
            foreach (XTrack track in _tracks)
            {
                track.Capture();
            }
        }

        /// <summary>
        /// One step a frame until the run ends; a Stop or a newer Play ends this run.
        /// </summary>
        private IEnumerator Run(int run)
        {
            float delay = _delay;
            float endDelay = _endDelay;
            bool ended = false;
            while (run == _run && IsPlaying)
            {
                if (delay > 0f)
                {
                    delay -= Time.deltaTime;
                }
                else if (!ended)
                {
                    Position = Mathf.Min(1f, Position + Time.deltaTime / _duration);
                    Apply();
                    _onUpdate?.Invoke();
                    ended = Position >= 1f;
                }
                else
                {
                    endDelay -= Time.deltaTime;
                }
                if (ended && endDelay <= 0f)
                {
                    IsPlaying = false;
                    _onComplete?.Invoke();
                    yield break;
                }
                yield return null;
            }
        }

        private void Apply()
        {
            float t = _reversed ? 1f - Position : Position;
            float eased = _easing.Calculate(t, 0f, 1f, 1f);
            foreach (XTrack track in _tracks)
            {
                track.set(track.start + (track.end - track.start) * eased);
            }
        }
    }
}
