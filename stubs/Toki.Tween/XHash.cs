// Stand-in for the XTween library (Toki.Tween): XHash and XColorHash, the lists of values a tween moves.
// Each value has a target, an optional start (else the value the tween finds) and a relative flag (the
// target is then added to the start).
using System.Collections.Generic;
using UnityEngine;

namespace Toki.Tween
{
    internal enum XKind
    {
        X,
        Y,
        ScaleX,
        ScaleY,
        ScaleZ,
        Width,
        Bottom,
        RotationZ,
        Alpha
    }

    internal class XValue
    {
        public XKind kind;
        public float? from;
        public float to;
        public bool relative;
    }

    public class XHash
    {
        internal readonly List<XValue> values = new List<XValue>();

        public static XHash New
        {
            get { return new XHash(); }
        }

        /// <summary>
        /// localPosition x and y.
        /// </summary>
        public XHash AddPosition(float x, float y)
        {
            return Add(XKind.X, null, x, false).Add(XKind.Y, null, y, false);
        }

        /// <summary>
        /// RectTransform sizeDelta.x from the given width.
        /// </summary>
        public XHash AddWidth(float from, float to, bool relative)
        {
            return Add(XKind.Width, from, to, relative);
        }

        /// <summary>
        /// RectTransform offsetMin.y (the bottom edge; the top edge stays).
        /// </summary>
        public XHash AddBottom(float to, bool relative)
        {
            return Add(XKind.Bottom, null, to, relative);
        }

        /// <summary>
        /// localEulerAngles.z.
        /// </summary>
        public XHash AddRotationZ(float to)
        {
            return Add(XKind.RotationZ, null, to, false);
        }

        public XHash AddScale(Vector3 scale)
        {
            return Add(XKind.ScaleX, null, scale.x, false).Add(XKind.ScaleY, null, scale.y, false).Add(XKind.ScaleZ, null, scale.z, false);
        }

        internal XHash Add(XKind kind, float? from, float to, bool relative)
        {
            values.Add(new XValue { kind = kind, from = from, to = to, relative = relative });
            return this;
        }
    }

    public class XColorHash
    {
        internal readonly List<XValue> values = new List<XValue>();

        public static XColorHash New
        {
            get { return new XColorHash(); }
        }

        public XColorHash AddAlpha(float from, float to)
        {
            values.Add(new XValue { kind = XKind.Alpha, from = from, to = to });
            return this;
        }

        public XColorHash AddAlpha(float to, bool relative)
        {
            values.Add(new XValue { kind = XKind.Alpha, to = to, relative = relative });
            return this;
        }
    }
}
