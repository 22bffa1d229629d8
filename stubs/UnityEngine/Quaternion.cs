// Part of the plain stand-in for the Unity engine: a rotation quaternion (angles in degrees,
// Euler order z, then x, then y, as the engine applies them).
using System;

namespace UnityEngine
{
  public struct Quaternion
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

    public static Quaternion identity
    {
      get
      {
        return new Quaternion(0f, 0f, 0f, 1f);
      }
    }

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
      Vector3 n = axis.normalized;
      if (n.sqrMagnitude == 0f)
      {
        return identity;
      }
      double half = angle * Math.PI / 360.0;
      float s = (float)Math.Sin(half);
      return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
    }

    public static Quaternion Euler(float x, float y, float z)
    {
      return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    }

    public static Quaternion Euler(Vector3 euler)
    {
      return Euler(euler.x, euler.y, euler.z);
    }

    public static Quaternion LookRotation(Vector3 forward)
    {
      return LookRotation(forward, Vector3.up);
    }

    /// <summary>The rotation whose z axis is forward and whose y axis is as close to up as can be.</summary>
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
      Vector3 f = forward.normalized;
      if (f.sqrMagnitude == 0f)
      {
        return identity;
      }
      Vector3 r = Vector3.Cross(upwards, f);
      if (r.sqrMagnitude < 1e-10f)
      {
        r = Vector3.Cross(Math.Abs(f.x) < 0.9f ? Vector3.right : Vector3.forward, f);
      }
      r.Normalize();
      Vector3 u = Vector3.Cross(f, r);
      return FromAxes(r, u, f);
    }

    /// <summary>The rotation whose matrix columns are the three given orthonormal axes.</summary>
    private static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f)
    {
      float m00 = r.x, m01 = u.x, m02 = f.x;
      float m10 = r.y, m11 = u.y, m12 = f.y;
      float m20 = r.z, m21 = u.z, m22 = f.z;
      float trace = m00 + m11 + m22;
      Quaternion q;
      if (trace > 0f)
      {
        float s = (float)Math.Sqrt(trace + 1f) * 2f;
        q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
      }
      else if (m00 > m11 && m00 > m22)
      {
        float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
        q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
      }
      else if (m11 > m22)
      {
        float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
        q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
      }
      else
      {
        float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
        q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
      }
      return Normalized(q);
    }

    private static Quaternion Normalized(Quaternion q)
    {
      float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
      if (m < 1e-10f)
      {
        return identity;
      }
      return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
    }

    public static Quaternion Inverse(Quaternion q)
    {
      float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
      if (n < 1e-20f)
      {
        return identity;
      }
      return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
    }

    public static float Dot(Quaternion a, Quaternion b)
    {
      return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    }

    /// <summary>Spherical interpolation along the shorter arc, t clamped to [0, 1].</summary>
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
      t = Mathf.Clamp01(t);
      double d = Dot(a, b);
      if (d < 0.0)
      {
        b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
        d = -d;
      }
      double wa;
      double wb;
      if (d > 0.9995)
      {
        wa = 1.0 - t;
        wb = t;
      }
      else
      {
        double theta = Math.Acos(d);
        double sin = Math.Sin(theta);
        wa = Math.Sin((1.0 - t) * theta) / sin;
        wb = Math.Sin(t * theta) / sin;
      }
      return Normalized(new Quaternion((float)(a.x * wa + b.x * wb), (float)(a.y * wa + b.y * wb),
        (float)(a.z * wa + b.z * wb), (float)(a.w * wa + b.w * wb)));
    }

    /// <summary>Euler angles in degrees, each in [0, 360).</summary>
    public Vector3 eulerAngles
    {
      get
      {
        Quaternion q = Normalized(this);
        float m02 = 2f * (q.x * q.z + q.w * q.y);
        float m00 = 1f - 2f * (q.y * q.y + q.z * q.z);
        float m10 = 2f * (q.x * q.y + q.w * q.z);
        float m11 = 1f - 2f * (q.x * q.x + q.z * q.z);
        float m12 = 2f * (q.y * q.z - q.w * q.x);
        float m20 = 2f * (q.x * q.z - q.w * q.y);
        float m22 = 1f - 2f * (q.x * q.x + q.y * q.y);
        double ax = Math.Asin(Math.Max(-1.0, Math.Min(1.0, -m12)));
        double ay;
        double az;
        if (Math.Abs(m12) < 0.9999)
        {
          ay = Math.Atan2(m02, m22);
          az = Math.Atan2(m10, m11);
        }
        else
        {
          ay = Math.Atan2(-m20, m00);
          az = 0.0;
        }
        return new Vector3(Wrap(ax), Wrap(ay), Wrap(az));
      }
      set
      {
        this = Euler(value);
      }
    }

    private static float Wrap(double radians)
    {
      double deg = radians * 180.0 / Math.PI;
      deg = deg % 360.0;
      if (deg < 0.0)
      {
        deg += 360.0;
      }
      if (deg >= 359.99995)
      {
        deg = 0.0;
      }
      return (float)deg;
    }

    public static Quaternion operator *(Quaternion a, Quaternion b)
    {
      return new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
      Vector3 u = new Vector3(q.x, q.y, q.z);
      Vector3 t = 2f * Vector3.Cross(u, v);
      return v + q.w * t + Vector3.Cross(u, t);
    }

    public static bool operator ==(Quaternion a, Quaternion b)
    {
      return Dot(a, b) > 0.999999f;
    }

    public static bool operator !=(Quaternion a, Quaternion b)
    {
      return !(a == b);
    }

    public override bool Equals(object other)
    {
      if (!(other is Quaternion))
      {
        return false;
      }
      Quaternion q = (Quaternion)other;
      return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
    }

    public override int GetHashCode()
    {
      return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
    }
  }
}
