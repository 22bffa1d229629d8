// Part of the plain stand-in for the Unity engine: how an animation treats time past its end.
namespace UnityEngine
{
  public enum WrapMode
  {
    Default = 0,
    Once = 1,
    Loop = 2,
    PingPong = 4,
    ClampForever = 8
  }
}
