// Stand-in for NGUI 2's UISlider: holds a value 0..1 (snapped to numberOfSteps when above 1) and
// sends functionName with the new value to eventReceiver (or its own object) when the value changes.
using UnityEngine;

public class UISlider : MonoBehaviour
{
  public GameObject eventReceiver;
  public string functionName = "OnSliderChange";
  public int numberOfSteps = 0;

  [SerializeField]
  private float _rawValue = 1f;

  public float sliderValue
  {
    get
    {
      float val = _rawValue;
      if (numberOfSteps > 1)
      {
        val = (float)Mathf.RoundToInt(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
      }
      return val;
    }
    set
    {
      float val = Mathf.Clamp01(value);
      if (val < 0.001f)
      {
        val = 0f;
      }
      float previous = sliderValue;
      _rawValue = val;
      float next = sliderValue;
      if (previous != next && !string.IsNullOrEmpty(functionName))
      {
        GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
        receiver.SendMessage(functionName, next, SendMessageOptions.DontRequireReceiver);
      }
    }
  }
}
