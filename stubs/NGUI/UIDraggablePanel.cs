// Stand-in for NGUI 2's UIDraggablePanel: a scrolled panel; bounds is the box around its widgets'
// positions in its own space.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
  public Bounds bounds
  {
    get
    {
      UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
      if (widgets.Length == 0)
      {
        return new Bounds(Vector3.zero, Vector3.zero);
      }
      Matrix4x4 toLocal = transform.worldToLocalMatrix;
      Vector3 min = toLocal.MultiplyPoint(widgets[0].transform.position);
      Vector3 max = min;
      foreach (UIWidget widget in widgets)
      {
        Vector3 p = toLocal.MultiplyPoint(widget.transform.position);
        min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
        max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
      }
      return new Bounds((min + max) * 0.5f, max - min);
    }
  }
}
