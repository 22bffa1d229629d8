// Stand-in for NGUI 2's UIButtonMessage: on a click, sends its function name to its target
// (or to its own object when no target is set), with the clicked object as argument.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
  public GameObject target;
  public string functionName;

  private void OnClick()
  {
    UIButton button = GetComponent<UIButton>();
    if (!enabled || (button != null && !button.isEnabled) || string.IsNullOrEmpty(functionName))
    {
      return;
    }
    GameObject receiver = target != null ? target : gameObject;
    receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
  }
}
