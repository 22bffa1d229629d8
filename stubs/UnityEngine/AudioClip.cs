// Part of the plain stand-in for the Unity engine: a sound asset (nothing is played).
namespace UnityEngine
{
  public sealed class AudioClip : Object
  {
  }
}
