// Part of the plain stand-in for the Unity engine: a perspective camera looking along its
// transform's forward axis (nothing is rendered), on a 1024 x 768 screen.
using System;

namespace UnityEngine
{
  public sealed class Camera : Behaviour
  {
    [SerializeField]
    private float _fieldOfView = 60f;
    [SerializeField]
    private float _nearClipPlane = 0.3f;
    [SerializeField]
    private int _pixelWidth = 1024;
    [SerializeField]
    private int _pixelHeight = 768;

    /// <summary>Vertical field of view in degrees.</summary>
    public float fieldOfView
    {
      get
      {
        return _fieldOfView;
      }
      set
      {
        _fieldOfView = value;
      }
    }

    public int pixelWidth
    {
      get
      {
        return _pixelWidth;
      }
    }

    public int pixelHeight
    {
      get
      {
        return _pixelHeight;
      }
    }

    public float aspect
    {
      get
      {
        return (float)_pixelWidth / _pixelHeight;
      }
    }

    /// <summary>A ray from the near plane through the viewport point (x, y in 0..1).</summary>
    public Ray ViewportPointToRay(Vector3 position)
    {
      Vector3 dir = transform.rotation * LocalDirection(position.x, position.y);
      return new Ray(transform.position + dir * _nearClipPlane, dir);
    }

    public Ray ScreenPointToRay(Vector3 position)
    {
      return ViewportPointToRay(ScreenToViewport(position));
    }

    /// <summary>Viewport x, y (0..1) and z, the depth along the camera's forward axis.</summary>
    public Vector3 WorldToViewportPoint(Vector3 position)
    {
      Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
      float tanHalf = TanHalfFov();
      float x = (local.x / (local.z * tanHalf * aspect) + 1f) * 0.5f;
      float y = (local.y / (local.z * tanHalf) + 1f) * 0.5f;
      return new Vector3(x, y, local.z);
    }

    /// <summary>The point at viewport x, y (0..1) and depth z along the camera's forward axis.</summary>
    public Vector3 ViewportToWorldPoint(Vector3 position)
    {
      return transform.position + transform.rotation * (LocalDirection(position.x, position.y) * position.z);
    }

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
      Vector3 v = WorldToViewportPoint(position);
      return new Vector3(v.x * _pixelWidth, v.y * _pixelHeight, v.z);
    }

    private Vector3 ScreenToViewport(Vector3 position)
    {
      return new Vector3(position.x / _pixelWidth, position.y / _pixelHeight, position.z);
    }

    /// <summary>The camera-space direction through a viewport point, with z = 1.</summary>
    private Vector3 LocalDirection(float x, float y)
    {
      float tanHalf = TanHalfFov();
      return new Vector3((2f * x - 1f) * tanHalf * aspect, (2f * y - 1f) * tanHalf, 1f);
    }

    private float TanHalfFov()
    {
      return (float)Math.Tan(_fieldOfView * 0.5 * Math.PI / 180.0);
    }
  }
}
