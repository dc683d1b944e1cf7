// Stand-in (working replacement) for DOTween: the path a path tween follows, holding only members the game's scripts call (none; the namespace is imported).
using System;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>Waypoints joined by straight lines or a Catmull-Rom curve, walked at even speed per segment length.</summary>
    public sealed class Path
    {
        readonly Vector3[] points;
        readonly float[] cumulative;   // length up to each point along the straight segments
        readonly PathType type;

        internal Path(PathType type, Vector3[] points)
        {
            this.type = type;
            this.points = points;
            cumulative = new float[points.Length];
            for (int i = 1; i < points.Length; i++)
                cumulative[i] = cumulative[i - 1] + Distance(points[i - 1], points[i]);
        }

        static float Distance(Vector3 a, Vector3 b)
        {
            float dx = b.x - a.x, dy = b.y - a.y, dz = b.z - a.z;
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>The point at fraction f (0..1) of the way along.</summary>
        internal Vector3 PointAt(float f)
        {
            int n = points.Length;
            if (n == 0) return new Vector3(0, 0, 0);
            if (n == 1) return points[0];
            f = Math.Max(0f, Math.Min(1f, f));
            float total = cumulative[n - 1];
            int seg;
            float u;
            if (total <= 0)
            {
                float s = f * (n - 1);
                seg = Math.Min(n - 2, (int)s);
                u = s - seg;
            }
            else
            {
                float d = f * total;
                seg = 0;
                while (seg < n - 2 && cumulative[seg + 1] < d) seg++;
                float len = cumulative[seg + 1] - cumulative[seg];
                u = len > 0 ? (d - cumulative[seg]) / len : 1f;
            }
            Vector3 p1 = points[seg], p2 = points[seg + 1];
            if (type == PathType.Linear)
                return new Vector3(p1.x + (p2.x - p1.x) * u, p1.y + (p2.y - p1.y) * u, p1.z + (p2.z - p1.z) * u);
            Vector3 p0 = seg > 0 ? points[seg - 1] : p1;
            Vector3 p3 = seg + 2 < n ? points[seg + 2] : p2;
            return new Vector3(CatmullRom(p0.x, p1.x, p2.x, p3.x, u), CatmullRom(p0.y, p1.y, p2.y, p3.y, u), CatmullRom(p0.z, p1.z, p2.z, p3.z, u));
        }

        static float CatmullRom(float p0, float p1, float p2, float p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }
    }
}
