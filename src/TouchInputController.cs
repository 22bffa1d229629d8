using UnityEngine;

/// <summary>
/// The player's hold on the in-game camera: a one-finger drag pans it over the ground while camera
/// inputs are enabled, ToggleZoom switches between the normal and the zoomed field of view, GoTo
/// centres the view on a point.
/// </summary>
public class TouchInputController : MonoBehaviour
{
  [SerializeField]
  private float _zoomedFieldOfView = 30.0f;
  [SerializeField]
  private bool _cameraInputsEnabled = true;

  private float _normalFieldOfView;
  private bool _zoomed;
  private Vector2 _lastTouchPosition;

  private void Awake()
  {
    _normalFieldOfView = camera.fieldOfView;
  }

  public void ToggleZoom()
  {
    _zoomed = !_zoomed;
    camera.fieldOfView = _zoomed ? _zoomedFieldOfView : _normalFieldOfView;
  }

  public void GoTo(Vector3 position)
  {
    GetComponent<CameraController>().GoTo(position, null);
  }

  public void EnableCameraInputs(bool enable)
  {
    _cameraInputsEnabled = enable;
  }

  private void Update()
  {
    if (!_cameraInputsEnabled || CavemenSingleton.InGameFlow.InGame == false || Input.touchCount != 1)
    {
      return;
    }

    Touch touch = Input.GetTouch(0);
    if (touch.phase == TouchPhase.Began)
    {
      _lastTouchPosition = touch.position;
    }
    else if (touch.phase == TouchPhase.Moved)
    {
      // The ground under the finger stays under it: the camera moves by the ground distance the
      // finger covered, the other way.
      Vector3 groundDelta = GroundPointAt(_lastTouchPosition) - GroundPointAt(touch.position);
      transform.position += groundDelta;
      _lastTouchPosition = touch.position;
    }
  }

  /// <summary>
  /// The point of the ground (y = 0) under a screen position.
  /// </summary>
  private Vector3 GroundPointAt(Vector2 screenPosition)
  {
    Ray ray = camera.ScreenPointToRay(screenPosition);
    return ray.GetPoint(-ray.origin.y / ray.direction.y);
  }
}
