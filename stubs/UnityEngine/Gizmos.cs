// Part of the plain stand-in for the Unity engine: editor gizmos, which are never drawn here.
namespace UnityEngine
{
  public static class Gizmos
  {
    private static Color _color = Color.white;

    public static Color color
    {
      get
      {
        return _color;
      }
      set
      {
        _color = value;
      }
    }

    public static void DrawLine(Vector3 from, Vector3 to)
    {
      // Gizmos are drawn only in the editor; there is none.
    }

    public static void DrawWireSphere(Vector3 center, float radius)
    {
      // Gizmos are drawn only in the editor; there is none.
    }

    public static void DrawIcon(Vector3 center, string name, bool allowScaling)
    {
      // Gizmos are drawn only in the editor; there is none.
    }
  }
}
