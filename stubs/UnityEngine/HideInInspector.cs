// Part of the plain stand-in for the Unity engine: hides a stored field from the editor (no effect here).
using System;

namespace UnityEngine
{
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class HideInInspector : Attribute
  {
  }
}
