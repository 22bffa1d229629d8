// Part of the plain stand-in for the Unity engine: a component that another needs; AddComponent adds it first.
using System;

namespace UnityEngine
{
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class RequireComponent : Attribute
  {
    private Type _requiredType;

    public RequireComponent(Type requiredComponent)
    {
      _requiredType = requiredComponent;
    }

    internal Type RequiredType
    {
      get { return _requiredType; }
    }
  }
}
