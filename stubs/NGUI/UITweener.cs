// Stand-in for NGUI 2's UITweener: plays once from 0 to 1 (or back) over duration seconds of game
// time; when it ends it disables itself and sends callWhenFinished to eventReceiver with itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
  public float duration = 1f;
  public GameObject eventReceiver;
  public string callWhenFinished;

  private float _factor = 0f;
  private bool _forward = true;

  /// <summary>Back to the start of the current direction, applied at once.</summary>
  public void Reset()
  {
    _factor = _forward ? 0f : 1f;
    Sample(_factor);
  }

  /// <summary>Plays towards "to" (forward) or back towards "from", from where the tween is.</summary>
  public void Play(bool forward)
  {
    _forward = forward;
    enabled = true;
    Sample(_factor);
  }

  private void Update()
  {
    float step = duration > 0f ? Time.deltaTime / duration : 1f;
    _factor = Mathf.Clamp01(_factor + (_forward ? step : -step));
    Sample(_factor);
    if ((_forward && _factor >= 1f) || (!_forward && _factor <= 0f))
    {
      // Disabled before the call, so the receiver may play it again.
      enabled = false;
      if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
      {
        eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
      }
    }
  }

  /// <summary>Applies the tweened value at this factor, 0 = from, 1 = to.</summary>
  protected abstract void Sample(float factor);
}
