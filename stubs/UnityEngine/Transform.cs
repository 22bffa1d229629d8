// Part of the plain stand-in for the Unity engine: position, rotation and scale of a GameObject, and its
// place in the parent/children hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  public class Transform : Component, IEnumerable
  {
    internal Vector3 _localPosition = Vector3.zero;
    internal Quaternion _localRotation = Quaternion.identity;
    internal Vector3 _localScale = Vector3.one;
    internal Transform _parent;
    internal List<Transform> _children = new List<Transform>();

    /// <summary>Setting the parent keeps the world position, rotation and scale, as the engine does.</summary>
    public Transform parent
    {
      get { return _parent; }
      set
      {
        if (ReferenceEquals(value, _parent))
        {
          return;
        }
        Vector3 worldPosition = position;
        Quaternion worldRotation = rotation;
        Vector3 worldScale = lossyScale;
        SetParentKeepingLocal(value);
        position = worldPosition;
        rotation = worldRotation;
        Vector3 parentScale = ReferenceEquals(_parent, null) ? Vector3.one : _parent.lossyScale;
        _localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
        Host.SyncHierarchy(gameObject);
      }
    }

    internal void SetParentKeepingLocal(Transform newParent)
    {
      if (!ReferenceEquals(_parent, null))
      {
        _parent._children.Remove(this);
      }
      _parent = newParent;
      if (!ReferenceEquals(newParent, null))
      {
        newParent._children.Add(this);
      }
    }

    private static float Divide(float a, float b)
    {
      return b == 0f ? a : a / b;
    }

    /// <summary>
    /// This is internal here, while Unity's Transform.root is public.
    /// </summary>
    internal Transform root
    {
      get
      {
        Transform t = this;
        while (!ReferenceEquals(t._parent, null))
        {
          t = t._parent;
        }
        return t;
      }
    }

    public Vector3 localPosition
    {
      get { return _localPosition; }
      set { _localPosition = value; }
    }

    public Quaternion localRotation
    {
      get { return _localRotation; }
      set { _localRotation = value; }
    }

    public Vector3 localScale
    {
      get { return _localScale; }
      set { _localScale = value; }
    }

    public Vector3 position
    {
      get { return ReferenceEquals(_parent, null) ? _localPosition : _parent.localToWorldMatrix.MultiplyPoint(_localPosition); }
      set { _localPosition = ReferenceEquals(_parent, null) ? value : _parent.worldToLocalMatrix.MultiplyPoint(value); }
    }

    public Quaternion rotation
    {
      get { return ReferenceEquals(_parent, null) ? _localRotation : _parent.rotation * _localRotation; }
      set { _localRotation = ReferenceEquals(_parent, null) ? value : Quaternion.Inverse(_parent.rotation) * value; }
    }

    /// <summary>
    /// This is internal here, though it is public in Unity. It multiplies the parents' scales axis
    /// by axis and ignores rotation, while Unity derives the scale from the world matrix, so the
    /// two can differ under a rotated parent with a non-uniform scale.
    /// </summary>
    internal Vector3 lossyScale
    {
      get { return ReferenceEquals(_parent, null) ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
    }

    /// <summary>The world y axis of the object; setting it turns the object from the world up to it.</summary>
    public Vector3 up
    {
      get { return rotation * Vector3.up; }
      set
      {
        Vector3 to = value.normalized;
        Vector3 axis = Vector3.Cross(Vector3.up, to);
        float dot = Vector3.Dot(Vector3.up, to);
        if (axis.sqrMagnitude < 1e-12f)
        {
          rotation = dot >= 0f ? Quaternion.identity : Quaternion.AngleAxis(180f, Vector3.right);
        }
        else
        {
          rotation = Quaternion.AngleAxis(Mathf.Acos(Mathf.Clamp(dot, -1f, 1f)) * Mathf.Rad2Deg, axis);
        }
      }
    }

    public Vector3 right
    {
      get { return rotation * Vector3.right; }
    }

    public Matrix4x4 localToWorldMatrix
    {
      get
      {
        Matrix4x4 local = Matrix4x4.TRS(_localPosition, _localRotation, _localScale);
        return ReferenceEquals(_parent, null) ? local : _parent.localToWorldMatrix * local;
      }
    }

    public Matrix4x4 worldToLocalMatrix
    {
      get { return localToWorldMatrix.inverse; }
    }

    public int childCount
    {
      get { return _children.Count; }
    }

    public int GetChildCount()
    {
      return _children.Count;
    }

    public Transform GetChild(int index)
    {
      return _children[index];
    }

    /// <summary>The child with that name, or a descendant for a path "a/b".</summary>
    public Transform Find(string name)
    {
      Transform current = this;
      foreach (string part in name.Split('/'))
      {
        Transform next = null;
        foreach (Transform child in current._children)
        {
          if (child.name == part)
          {
            next = child;
            break;
          }
        }
        if (next == null)
        {
          return null;
        }
        current = next;
      }
      return current;
    }

    public IEnumerator GetEnumerator()
    {
      return new List<Transform>(_children).GetEnumerator();
    }
  }
}
