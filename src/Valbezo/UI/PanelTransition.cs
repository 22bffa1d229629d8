using UnityEngine;

namespace Valbezo.UI
{
  /// <summary>
  /// A sliding passage between two panels over a duration: the panel left slides out during the first
  /// half, the panel entered slides in from the other side during the second. Each panel ends back at
  /// its own position.
  /// </summary>
  public class PanelTransition
  {
    private UIPanel _from;
    private UIPanel _to;
    private float _direction;
    private float _duration;
    private float _distance;
    private float _elapsed;
    private Vector3 _fromPosition;
    private Vector3 _toPosition;

    public PanelTransition(UIPanel from, UIPanel to, ETransitionType type, float duration, float distance)
    {
      _from = from;
      _to = to;
      _direction = type == ETransitionType.LEFT_TO_RIGHT ? 1f : -1f;
      _duration = duration;
      _distance = distance;
      _elapsed = 0f;
      if (_from != null) _fromPosition = _from.transform.localPosition;
      if (_to != null) _toPosition = _to.transform.localPosition;
    }

    public UIPanel From
    {
      get
      {
        return _from;
      }
    }

    public UIPanel To
    {
      get
      {
        return _to;
      }
    }

    public bool PastMiddle
    {
      get
      {
        return _elapsed >= _duration * 0.5f;
      }
    }

    public bool Finished
    {
      get
      {
        return _elapsed >= _duration;
      }
    }

    /// <summary>
    /// Moves the panels on by the time passed.
    /// </summary>
    public void Advance(float deltaTime)
    {
      _elapsed = Mathf.Min(_elapsed + deltaTime, _duration);
      float half = _duration * 0.5f;
      if (!PastMiddle)
      {
        if (_from != null) _from.transform.localPosition = _fromPosition + new Vector3(_direction * _distance * (_elapsed / half), 0f, 0f);
      }
      else if (_to != null)
      {
        float left = 1f - (_elapsed - half) / half;
        _to.transform.localPosition = _toPosition - new Vector3(_direction * _distance * left, 0f, 0f);
      }
    }

    /// <summary>
    /// Puts both panels back at their own positions.
    /// </summary>
    public void Settle()
    {
      if (_from != null) _from.transform.localPosition = _fromPosition;
      if (_to != null) _to.transform.localPosition = _toPosition;
    }
  }
}
