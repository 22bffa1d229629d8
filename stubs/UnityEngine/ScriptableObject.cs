// Part of the plain stand-in for the Unity engine: the base of data assets (loaded by Resources.Load or
// made by CreateInstance).
using System;

namespace UnityEngine
{
  public class ScriptableObject : Object
  {
    public static T CreateInstance<T>() where T : ScriptableObject
    {
      return (T)CreateInstance(typeof(T));
    }

    public static ScriptableObject CreateInstance(Type type)
    {
      return (ScriptableObject)Cloner.NewInstance(type);
    }
  }
}
