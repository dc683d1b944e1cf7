// Part of the stand-in for the Unity engine (math types): Quaternion, holding only members the game's scripts call
// (plus identity, eulerAngles, Inverse, FromToRotation and Quaternion * Quaternion, which the stand-in's Transform uses).
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        /// <summary>
        /// The constructor is private in this stub, unlike Unity's public Quaternion(x, y, z, w),
        /// so values only come from identity, Euler, FromToRotation, Inverse or a product.
        /// </summary>
        private Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        // Rotation from Euler angles in degrees: about z first, then x, then y (q = qy * qx * qz).
        public static Quaternion Euler(float x, float y, float z)
        {
            double d2r = Math.PI / 180.0;
            double hx = x * d2r * 0.5, hy = y * d2r * 0.5, hz = z * d2r * 0.5;
            Quaternion qx = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
            Quaternion qy = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
            Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
            return qy * qx * qz;
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        // Euler angles in degrees (each in [0, 360)) such that Euler(eulerAngles) gives this rotation back.
        // Reads them off the rotation matrix R = Ry * Rx * Rz.
        public Vector3 eulerAngles
        {
            get
            {
                double n = Math.Sqrt((double)x * x + (double)y * y + (double)z * z + (double)w * w);
                if (n < 1e-12) return new Vector3(0f, 0f, 0f);
                double qx = x / n, qy = y / n, qz = z / n, qw = w / n;
                double r12 = 2 * (qy * qz - qw * qx);
                double ex, ey, ez;
                if (r12 < -0.999999 || r12 > 0.999999)
                {
                    // Looking straight up or down: only y + z (or y - z) is defined, so put it all in y.
                    ex = r12 < 0 ? Math.PI / 2 : -Math.PI / 2;
                    double r00 = 1 - 2 * (qy * qy + qz * qz);
                    double r20 = 2 * (qx * qz - qw * qy);
                    ey = Math.Atan2(-r20, r00);
                    ez = 0;
                }
                else
                {
                    ex = Math.Asin(-r12);
                    ey = Math.Atan2(2 * (qx * qz + qw * qy), 1 - 2 * (qx * qx + qy * qy));
                    ez = Math.Atan2(2 * (qx * qy + qw * qz), 1 - 2 * (qx * qx + qz * qz));
                }
                return new Vector3(ToDegrees360(ex), ToDegrees360(ey), ToDegrees360(ez));
            }
        }

        private static float ToDegrees360(double radians)
        {
            double d = radians * 180.0 / Math.PI;
            d %= 360.0;
            if (d < 0) d += 360.0;
            if (d >= 359.99995 || d == 0) d = 0; // also turns -0 into 0
            return (float)d;
        }

        // The opposite rotation (conjugate divided by the squared length).
        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n < 1e-20f) return identity;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        // Shortest rotation that turns direction 'from' into direction 'to'.
        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 a = Vector3.Normalize(from), b = Vector3.Normalize(to);
            if (a.magnitude == 0f || b.magnitude == 0f) return identity;
            float dot = a.x * b.x + a.y * b.y + a.z * b.z;
            if (dot < -0.999999f)
            {
                // Opposite directions: turn 180 degrees about any axis perpendicular to 'from'.
                Vector3 axis = Vector3.Cross(new Vector3(1f, 0f, 0f), a);
                if (axis.magnitude < 1e-6f) axis = Vector3.Cross(new Vector3(0f, 1f, 0f), a);
                axis = Vector3.Normalize(axis);
                return new Quaternion(axis.x, axis.y, axis.z, 0f);
            }
            Vector3 c = Vector3.Cross(a, b);
            float qw = 1f + dot;
            float len = (float)Math.Sqrt(c.x * c.x + c.y * c.y + c.z * c.z + qw * qw);
            return new Quaternion(c.x / len, c.y / len, c.z / len, qw / len);
        }

        // Hamilton product: rotating by the result equals rotating by b, then by a.
        public static Quaternion operator *(Quaternion a, Quaternion b) =>
            new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        // Rotates a vector: v' = q * v * conjugate(q), expanded for a unit quaternion.
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }
    }
}
