// Part of the plain stand-in for the Unity engine: marks a private field that scenes and prefabs store.
using System;

namespace UnityEngine
{
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class SerializeField : Attribute
  {
  }
}
