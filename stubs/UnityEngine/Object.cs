// Part of the plain stand-in for the Unity engine: the base of every engine object (name, lifetime,
// null tests that treat a destroyed object as null, Instantiate, Destroy, FindObjectOfType).
using System;

namespace UnityEngine
{
  public class Object
  {
    private string _name = "";
    internal bool _destroyed;

    public virtual string name
    {
      // A destroyed object still gives its name here, while Unity throws
      // MissingReferenceException.
      get { return _name; }
      set { _name = value; }
    }

    public static implicit operator bool(Object obj)
    {
      return !IsNull(obj);
    }

    public static bool operator ==(Object a, Object b)
    {
      bool aNull = IsNull(a);
      bool bNull = IsNull(b);
      if (aNull || bNull)
      {
        return aNull && bNull;
      }
      return ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b)
    {
      return !(a == b);
    }

    public override bool Equals(object other)
    {
      if (other != null && !(other is Object))
      {
        return false;
      }
      return this == (Object)other;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    public override string ToString()
    {
      return name + " (" + GetType().FullName + ")";
    }

    private static bool IsNull(Object obj)
    {
      return ReferenceEquals(obj, null) || obj._destroyed;
    }

    public static Object Instantiate(Object original)
    {
      return Cloner.Instantiate(original);
    }

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
      Object clone = Cloner.Instantiate(original);
      GameObject go = clone as GameObject;
      if (go == null && clone is Component)
      {
        go = ((Component)clone).gameObject;
      }
      if (go != null)
      {
        go.transform.position = position;
        go.transform.rotation = rotation;
      }
      return clone;
    }

    /// <summary>Destroys the object at the end of the current frame (OnDisable, OnDestroy, children too).</summary>
    public static void Destroy(Object obj)
    {
      Host.ScheduleDestroy(obj);
    }

    public static void DestroyImmediate(Object obj)
    {
      Host.DestroyNow(obj);
    }

    public static Object FindObjectOfType(Type type)
    {
      foreach (GameObject go in Host.LiveObjects)
      {
        foreach (Component component in go._components)
        {
          if (type.IsInstanceOfType(component) && !component._destroyed)
          {
            return component;
          }
        }
      }
      return null;
    }

    public static T FindObjectOfType<T>() where T : Object
    {
      return FindObjectOfType(typeof(T)) as T;
    }
  }
}
