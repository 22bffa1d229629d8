// Part of the plain stand-in for the Unity engine: a component that can be enabled and disabled.
namespace UnityEngine
{
  public class Behaviour : Component
  {
    internal bool _enabled = true;

    /// <summary>Enabling calls OnEnable and disabling OnDisable when the object is active; disabled
    /// behaviours get no Update.</summary>
    public bool enabled
    {
      get { return _enabled; }
      set
      {
        if (_enabled == value)
        {
          return;
        }
        _enabled = value;
        Host.Sync(this);
      }
    }
  }
}
