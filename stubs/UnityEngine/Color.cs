// Part of the plain stand-in for the Unity engine: an RGBA colour with components in [0, 1].
namespace UnityEngine
{
  public struct Color
  {
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a)
    {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = a;
    }

    public Color(float r, float g, float b)
    {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = 1f;
    }

    public static Color white
    {
      get
      {
        return new Color(1f, 1f, 1f, 1f);
      }
    }

    public static Color black
    {
      get
      {
        return new Color(0f, 0f, 0f, 1f);
      }
    }

    public static Color red
    {
      get
      {
        return new Color(1f, 0f, 0f, 1f);
      }
    }

    public static Color blue
    {
      get
      {
        return new Color(0f, 0f, 1f, 1f);
      }
    }

    public static Color magenta
    {
      get
      {
        return new Color(1f, 0f, 1f, 1f);
      }
    }

    public static Color clear
    {
      get
      {
        return new Color(0f, 0f, 0f, 0f);
      }
    }

    /// <summary>Interpolates each component with t clamped to [0, 1].</summary>
    public static Color Lerp(Color from, Color to, float t)
    {
      t = Mathf.Clamp01(t);
      return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t,
        from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }
  }
}
