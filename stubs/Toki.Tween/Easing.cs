// Stand-in for the XTween library (Toki.Tween): the easings the scripts use, on the project's IEasing
// (t: time so far, b: start, c: change, d: duration).
using System;

namespace Toki.Tween
{
    public class SineEaseOut : IEasing
    {
        public float Calculate(float t, float b, float c, float d)
        {
            return c * MathF.Sin(t / d * (MathF.PI / 2f)) + b;
        }
    }

    public class SineEaseInOut : IEasing
    {
        public float Calculate(float t, float b, float c, float d)
        {
            return -c / 2f * (MathF.Cos(MathF.PI * t / d) - 1f) + b;
        }
    }

    public class ExponentialEaseOut : IEasing
    {
        public float Calculate(float t, float b, float c, float d)
        {
            return t == d ? b + c : c * (1f - MathF.Pow(2f, -10f * t / d)) + b;
        }
    }
}
