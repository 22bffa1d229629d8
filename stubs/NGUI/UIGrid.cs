// Stand-in for NGUI 2's UIGrid (horizontal arrangement): Reposition lays the active children out in
// cells of cellWidth x cellHeight, maxPerLine to a row (0 = one row), sorted by name when sorted is set.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
  public float cellWidth = 200f;
  public float cellHeight = 200f;
  public int maxPerLine = 0;
  public bool sorted = false;

  public void Reposition()
  {
    List<Transform> children = new List<Transform>();
    for (int i = 0; i < transform.GetChildCount(); i++)
    {
      Transform child = transform.GetChild(i);
      if (child.gameObject.activeSelf)
      {
        children.Add(child);
      }
    }
    if (sorted)
    {
      children.Sort(delegate(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });
    }
    int x = 0;
    int y = 0;
    foreach (Transform child in children)
    {
      child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, child.localPosition.z);
      x++;
      if (maxPerLine > 0 && x >= maxPerLine)
      {
        x = 0;
        y++;
      }
    }
  }
}
