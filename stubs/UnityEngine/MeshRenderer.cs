// Part of the plain stand-in for the Unity engine: the renderer of a mesh (nothing is drawn).
namespace UnityEngine
{
  public class MeshRenderer : Renderer
  {
  }
}
