// Part of the plain stand-in for the Unity engine: the base of the game's scripts, whose messages
// (Awake, Start, Update...) the host finds by name.
namespace UnityEngine
{
  public class MonoBehaviour : Behaviour
  {
  }
}
