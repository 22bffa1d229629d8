// Stand-in for NGUI 2's UIWidget: the base of labels and sprites, holding a colour (and its alpha).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
  [SerializeField]
  private Color _color = Color.white;

  public Color color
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

  public float alpha
  {
    get
    {
      return _color.a;
    }
    set
    {
      Color c = _color;
      c.a = value;
      _color = c;
    }
  }

  public Transform cachedTransform
  {
    get
    {
      return transform;
    }
  }
}
