using UnityEngine;

/// <summary>
/// Localises the UILabel beside it: the label shows the current language's text of KeyLoc.
/// </summary>
public class UILabelValbezo : MonoBehaviour
{
  [SerializeField]
  private string _keyLoc = string.Empty;

  public string KeyLoc
  {
    get
    {
      return _keyLoc;
    }
    set
    {
      _keyLoc = value;
      Apply();
    }
  }

  private void Awake()
  {
    // A key set in the scene is shown as soon as the label exists.
    if (!string.IsNullOrEmpty(_keyLoc))
    {
      Apply();
    }
  }

  private void Apply()
  {
    UILabel label = GetComponent<UILabel>();
    if (label != null)
    {
      label.text = ValbezoLocManager.GetText(_keyLoc);
    }
  }
}
