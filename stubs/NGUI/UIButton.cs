// Stand-in for NGUI 2's UIButton: a button that can be disabled; a disabled button takes no click
// (UIButtonMessage on the same object ignores OnClick, as NGUI's disabled collider would).
using UnityEngine;

public class UIButton : MonoBehaviour
{
  [SerializeField]
  private bool _isEnabled = true;

  public bool isEnabled
  {
    get
    {
      return _isEnabled;
    }
    set
    {
      _isEnabled = value;
    }
  }
}
