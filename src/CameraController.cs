using UnityEngine;
using System;

/// <summary>
/// The in-game camera (the Camera on the same object). GoTo slides it, keeping its height and
/// angle, until it looks at a point of the ground, then calls back.
/// </summary>
public class CameraController : MonoBehaviour
{
  [SerializeField]
  private float _travelDuration = 1.0f;

  private Vector3 _travelFrom;
  private Vector3 _travelTo;
  private float _travelTime;
  private bool _travelling;
  private Action _onArrived;

  private void Awake()
  {
    CavemenSingleton.CameraControllerInstance = this;
  }

  private void OnDestroy()
  {
    if (CavemenSingleton.CameraControllerInstance == this)
    {
      CavemenSingleton.CameraControllerInstance = null;
    }
  }

  public void GoToHut(Action onArrived)
  {
    GoTo(CavemenSingleton.Hut.transform.position, onArrived);
  }

  /// <summary>
  /// Moves the camera over _travelDuration so that the centre of the view is on the given point;
  /// onArrived (may be null) is called when it is there.
  /// </summary>
  public void GoTo(Vector3 lookAtPoint, Action onArrived)
  {
    Vector3 offsetFromGround = transform.position - GetGroundPointInView();

    _travelFrom = transform.position;
    _travelTo = lookAtPoint + offsetFromGround;
    _travelTime = 0.0f;
    _travelling = true;
    _onArrived = onArrived;
  }

  /// <summary>
  /// The point of the ground (y = 0) at the centre of the view.
  /// </summary>
  public Vector3 GetGroundPointInView()
  {
    Ray ray = camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
    return ray.GetPoint(-ray.origin.y / ray.direction.y);
  }

  private void Update()
  {
    if (!_travelling)
    {
      return;
    }

    _travelTime += Time.deltaTime;
    float ratio = Mathf.Clamp01(_travelTime / _travelDuration);
    transform.position = Vector3.Lerp(_travelFrom, _travelTo, ratio);

    if (ratio >= 1.0f)
    {
      _travelling = false;
      Action onArrived = _onArrived;
      _onArrived = null;
      if (onArrived != null)
      {
        onArrived();
      }
    }
  }
}
