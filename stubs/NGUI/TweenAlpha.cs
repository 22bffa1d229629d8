// Stand-in for NGUI 2's TweenAlpha: tweens the alpha of the object's widget from "from" to "to".
using UnityEngine;

public class TweenAlpha : UITweener
{
  public float from = 1f;
  public float to = 1f;

  protected override void Sample(float factor)
  {
    UIWidget widget = GetComponent<UIWidget>();
    if (widget != null)
    {
      widget.alpha = Mathf.Lerp(from, to, factor);
    }
  }
}
