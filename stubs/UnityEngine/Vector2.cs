// Part of the plain stand-in for the Unity engine: a 2D vector.
using System;

namespace UnityEngine
{
  public struct Vector2
  {
    public float x;
    public float y;

    public Vector2(float x, float y)
    {
      this.x = x;
      this.y = y;
    }

    public static Vector2 zero
    {
      get
      {
        return new Vector2(0f, 0f);
      }
    }

    public static Vector2 one
    {
      get
      {
        return new Vector2(1f, 1f);
      }
    }

    public static Vector2 up
    {
      get
      {
        return new Vector2(0f, 1f);
      }
    }

    public float magnitude
    {
      get
      {
        return (float)Math.Sqrt(x * x + y * y);
      }
    }

    public void Normalize()
    {
      float m = magnitude;
      if (m > 1e-5f)
      {
        x /= m;
        y /= m;
      }
      else
      {
        x = 0f;
        y = 0f;
      }
    }

    public static float Dot(Vector2 a, Vector2 b)
    {
      return a.x * b.x + a.y * b.y;
    }

    public static Vector2 operator +(Vector2 a, Vector2 b)
    {
      return new Vector2(a.x + b.x, a.y + b.y);
    }

    public static Vector2 operator -(Vector2 a, Vector2 b)
    {
      return new Vector2(a.x - b.x, a.y - b.y);
    }

    public static Vector2 operator -(Vector2 a)
    {
      return new Vector2(-a.x, -a.y);
    }

    public static Vector2 operator /(Vector2 a, float d)
    {
      return new Vector2(a.x / d, a.y / d);
    }
  }
}
