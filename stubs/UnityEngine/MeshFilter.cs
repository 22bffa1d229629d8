// Part of the plain stand-in for the Unity engine: the component that would hold an object's mesh
// (there are no meshes; only its presence counts).
namespace UnityEngine
{
  public sealed class MeshFilter : Component
  {
  }
}
