// Part of the plain stand-in for the Unity engine: the base of everything attached to a GameObject.
namespace UnityEngine
{
  public class Component : Object
  {
    internal GameObject _gameObject;
    internal bool _awoken;
    internal bool _enabledCalled;
    internal bool _started;

    public GameObject gameObject
    {
      get { return _gameObject; }
    }

    public Transform transform
    {
      get { return _gameObject.transform; }
    }

    public Collider collider
    {
      get { return GetComponent<Collider>(); }
    }

    public Camera camera
    {
      get { return GetComponent<Camera>(); }
    }

    public override string name
    {
      get { return _gameObject.name; }
      set { _gameObject.name = value; }
    }

    public string tag
    {
      get { return _gameObject.tag; }
    }

    public T GetComponent<T>() where T : Component
    {
      return _gameObject.GetComponent<T>();
    }

    public T[] GetComponents<T>() where T : Component
    {
      return _gameObject.GetComponents<T>();
    }

    public T GetComponentInChildren<T>() where T : Component
    {
      return _gameObject.GetComponentInChildren<T>();
    }

    public T[] GetComponentsInChildren<T>() where T : Component
    {
      return _gameObject.GetComponentsInChildren<T>();
    }

    public void SendMessage(string methodName)
    {
      _gameObject.SendMessage(methodName);
    }

    public void SendMessage(string methodName, SendMessageOptions options)
    {
      _gameObject.SendMessage(methodName, options);
    }
  }
}
