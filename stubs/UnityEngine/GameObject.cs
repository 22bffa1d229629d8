// Part of the plain stand-in for the Unity engine: a scene object holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public sealed class GameObject : Object
  {
    private Transform _transform;
    private string _tag = "Untagged";
    private bool _isStatic;
    internal bool _activeSelf = true;
    internal bool _prefab;
    internal List<Component> _components = new List<Component>();

    public GameObject() : this("New Game Object")
    {
    }

    public GameObject(string name)
    {
      this.name = name;
      _transform = new Transform();
      Attach(_transform);
      Host.Register(this);
    }

    public Transform transform
    {
      get { return _transform; }
    }

    public GameObject gameObject
    {
      get { return this; }
    }

    public Camera camera
    {
      get { return GetComponent<Camera>(); }
    }

    public Collider collider
    {
      get { return GetComponent<Collider>(); }
    }

    public string tag
    {
      get { return _tag; }
      set { _tag = value; }
    }

    public bool isStatic
    {
      get { return _isStatic; }
      set { _isStatic = value; }
    }

    public bool activeSelf
    {
      get { return _activeSelf; }
    }

    /// <summary>True when this object and all its parents are active.</summary>
    public bool activeInHierarchy
    {
      get
      {
        for (Transform t = _transform; !ReferenceEquals(t, null); t = t._parent)
        {
          if (!t.gameObject._activeSelf)
          {
            return false;
          }
        }
        return true;
      }
    }

    /// <summary>Active in the scene: not destroyed, active in hierarchy and not part of a prefab asset.</summary>
    internal bool IsLive
    {
      get { return !_destroyed && activeInHierarchy && !_transform.root.gameObject._prefab; }
    }

    public void SetActive(bool value)
    {
      if (_activeSelf == value)
      {
        return;
      }
      _activeSelf = value;
      Host.SyncHierarchy(this);
    }

    internal void Attach(Component component)
    {
      component._gameObject = this;
      _components.Add(component);
      Host.Register(component);
    }

    public T AddComponent<T>() where T : Component
    {
      return (T)AddComponent(typeof(T));
    }

    /// <summary>Adds the component (after the ones its RequireComponent attributes name); Awake and
    /// OnEnable run at once when the object is active.</summary>
    public Component AddComponent(Type componentType)
    {
      foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
      {
        if (GetComponent(require.RequiredType) == null)
        {
          AddComponent(require.RequiredType);
        }
      }
      Component component = (Component)Activator.CreateInstance(componentType, true);
      Attach(component);
      Host.Activate(new List<Component> { component });
      return component;
    }

    public T GetComponent<T>() where T : Component
    {
      return GetComponent(typeof(T)) as T;
    }

    public Component GetComponent(Type type)
    {
      foreach (Component component in _components)
      {
        if (type.IsInstanceOfType(component))
        {
          return component;
        }
      }
      return null;
    }

    public T[] GetComponents<T>() where T : Component
    {
      List<T> result = new List<T>();
      foreach (Component component in _components)
      {
        if (component is T)
        {
          result.Add((T)component);
        }
      }
      return result.ToArray();
    }

    public T GetComponentInChildren<T>() where T : Component
    {
      T[] found = GetComponentsInChildren<T>();
      return found.Length > 0 ? found[0] : null;
    }

    public T[] GetComponentsInChildren<T>() where T : Component
    {
      return GetComponentsInChildren<T>(false);
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
    {
      List<Component> found = new List<Component>();
      CollectInChildren(typeof(T), includeInactive, found);
      T[] result = new T[found.Count];
      for (int i = 0; i < found.Count; i++)
      {
        result[i] = (T)found[i];
      }
      return result;
    }

    public Component[] GetComponentsInChildren(Type type, bool includeInactive)
    {
      List<Component> found = new List<Component>();
      CollectInChildren(type, includeInactive, found);
      return found.ToArray();
    }

    private void CollectInChildren(Type type, bool includeInactive, List<Component> found)
    {
      if (!includeInactive && !activeInHierarchy)
      {
        return;
      }
      foreach (Component component in _components)
      {
        if (type.IsInstanceOfType(component))
        {
          found.Add(component);
        }
      }
      foreach (Transform child in _transform._children)
      {
        child.gameObject.CollectInChildren(type, includeInactive, found);
      }
    }

    public void SendMessage(string methodName)
    {
      SendMessage(methodName, null, SendMessageOptions.RequireReceiver, false);
    }

    public void SendMessage(string methodName, object value)
    {
      SendMessage(methodName, value, SendMessageOptions.RequireReceiver, true);
    }

    public void SendMessage(string methodName, SendMessageOptions options)
    {
      SendMessage(methodName, null, options, false);
    }

    public void SendMessage(string methodName, object value, SendMessageOptions options)
    {
      SendMessage(methodName, value, options, true);
    }

    /// <summary>Calls the named method (private ones included) on every component of this active object.</summary>
    private void SendMessage(string methodName, object value, SendMessageOptions options, bool hasValue)
    {
      bool received = false;
      if (!_destroyed && activeInHierarchy)
      {
        foreach (Component component in _components.ToArray())
        {
          if (Messages.Send(component, methodName, value, hasValue))
          {
            received = true;
          }
        }
      }
      if (!received && options == SendMessageOptions.RequireReceiver)
      {
        Debug.LogError("SendMessage " + methodName + " has no receiver!");
      }
    }

    /// <summary>The first live object with that name.</summary>
    public static GameObject Find(string name)
    {
      foreach (GameObject go in Host.LiveObjects)
      {
        if (go.name == name)
        {
          return go;
        }
      }
      return null;
    }
  }
}
