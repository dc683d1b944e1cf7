// Part of the stand-in for the Unity engine (math types): Rect, holding only members the game's scripts call.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Rect : IEquatable<Rect>
    {
        private float m_x;
        private float m_y;
        private float m_width;
        private float m_height;

        public Rect(float x, float y, float width, float height) { m_x = x; m_y = y; m_width = width; m_height = height; }

        public float x { get => m_x; set => m_x = value; }
        public float y { get => m_y; set => m_y = value; }
        public float width { get => m_width; set => m_width = value; }
        public float height { get => m_height; set => m_height = value; }
        public float xMin => Math.Min(m_x, m_x + m_width);
        public float xMax => Math.Max(m_x, m_x + m_width);
        public float yMin => Math.Min(m_y, m_y + m_height);
        public float yMax => Math.Max(m_y, m_y + m_height);

        // True when the two rectangles' interiors intersect (touching edges do not count).
        public bool Overlaps(Rect other) =>
            other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;

        public static bool operator ==(Rect a, Rect b) => a.m_x == b.m_x && a.m_y == b.m_y && a.m_width == b.m_width && a.m_height == b.m_height;
        public static bool operator !=(Rect a, Rect b) => !(a == b);

        public bool Equals(Rect other) => this == other;
        public override bool Equals(object other) => other is Rect r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(m_x, m_y, m_width, m_height);

        public override string ToString() =>
            "(x:" + m_x.ToString("F2", CultureInfo.InvariantCulture) + ", y:" + m_y.ToString("F2", CultureInfo.InvariantCulture) +
            ", width:" + m_width.ToString("F2", CultureInfo.InvariantCulture) + ", height:" + m_height.ToString("F2", CultureInfo.InvariantCulture) + ")";
    }
}
