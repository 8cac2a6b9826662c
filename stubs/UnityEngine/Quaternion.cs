// Stand-in for Unity's Quaternion (stubs/, not Unity's code): a rotation as x, y, z, w, written from how the
// scripts and the Transform stand-in use it. Euler angles are in degrees and follow Unity's order: the rotation
// about z is applied first, then about x, then about y (q = qY * qX * qZ).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            if (n.sqrMagnitude == 0f)
                return identity;
            double half = angle * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * Math.PI / 360.0, hy = y * Math.PI / 360.0, hz = z * Math.PI / 360.0;
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);
            // qY * qX * qZ, multiplied out.
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        // Degrees in 0..360, in the same order as Euler, so Euler(q.eulerAngles) turns as q does.
        public Vector3 eulerAngles
        {
            get
            {
                double n = (double)x * x + (double)y * y + (double)z * z + (double)w * w;
                if (n == 0.0)
                    return Vector3.zero;
                double s = 2.0 / n;
                // The rotation matrix entries that the angles are read from (matrix = Ry * Rx * Rz).
                double m00 = 1.0 - s * ((double)y * y + (double)z * z);
                double m02 = s * ((double)x * z + (double)w * y);
                double m10 = s * ((double)x * y + (double)w * z);
                double m11 = 1.0 - s * ((double)x * x + (double)z * z);
                double m12 = s * ((double)y * z - (double)w * x);
                double m20 = s * ((double)x * z - (double)w * y);
                double m22 = 1.0 - s * ((double)x * x + (double)y * y);

                double cosX = Math.Sqrt(m02 * m02 + m22 * m22);
                double ax = Math.Atan2(-m12, cosX);
                double ay;
                if (cosX > 1e-6)
                    ay = Math.Atan2(m02, m22);
                else
                    // Gimbal lock (x at +-90): y and z turn about the same axis; y takes it all.
                    ay = Math.Atan2(-m20, m00);
                // z from what remains after undoing y and x (Rz = Rx^-1 * Ry^-1 * R), so the three angles
                // give back this rotation even where y and z are hard to tell apart.
                double sx = Math.Sin(ax), cx = Math.Cos(ax), sy = Math.Sin(ay), cy = Math.Cos(ay);
                double az = Math.Atan2(cx * m10 + sx * (sy * m00 + cy * m20), cy * m00 - sy * m20);
                return new Vector3(Degrees0To360(ax), Degrees0To360(ay), Degrees0To360(az));
            }
        }

        private static float Degrees0To360(double radians)
        {
            double d = (radians * 180.0 / Math.PI) % 360.0 + 0.0; // + 0.0 turns -0 into 0
            if (d < 0.0)
                d += 360.0;
            float f = (float)d;
            return f >= 360f ? 0f : f;
        }

        public static float Dot(Quaternion a, Quaternion b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n == 0f)
                return q;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        private static Quaternion Normalize(Quaternion q)
        {
            float m = (float)Math.Sqrt(Dot(q, q));
            if (m < 1e-12f)
                return identity;
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        // Along the shorter way, t clamped to 0..1, result normalised.
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            if (Dot(a, b) < 0f)
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
        }

        // Spherical: constant angular speed along the shorter way, t clamped to 0..1.
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            a = Normalize(a);
            b = Normalize(b);
            double dot = Dot(a, b);
            if (dot < 0.0)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            if (dot > 0.9995)
                return Lerp(a, b, t);
            double theta = Math.Acos(Math.Min(dot, 1.0));
            double sin = Math.Sin(theta);
            float wa = (float)(Math.Sin((1.0 - t) * theta) / sin);
            float wb = (float)(Math.Sin(t * theta) / sin);
            return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
        }

        // a * b turns by b first, then by a.
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v + w * t + (q.xyz x t), with t = 2 * (q.xyz x v).
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        // Approximate, as in Unity: the same rotation when the dot product is all but 1.
        public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
        public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

        public bool Equals(Quaternion other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        }

        public override bool Equals(object other)
        {
            return other is Quaternion && Equals((Quaternion)other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z, w);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
        }
    }
}
