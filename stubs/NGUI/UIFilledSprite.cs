// Stand-in for NGUI 2's UIFilledSprite: a sprite filled to a fraction, 0..1.
using UnityEngine;

public class UIFilledSprite : UISprite
{
  [SerializeField]
  private float _fillAmount = 1f;

  public float fillAmount
  {
    get
    {
      return _fillAmount;
    }
    set
    {
      _fillAmount = Mathf.Clamp01(value);
    }
  }
}
