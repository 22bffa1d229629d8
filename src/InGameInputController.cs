using UnityEngine;

/// <summary>
/// Reads the touches each frame of play: moves InGameCursor to the touch (the middle of the
/// touches when there are several) and turns two-finger touches into the double-slide gesture's
/// events: begin when two fingers come down, move while they move, end when they lift, cancel when
/// the touch is cancelled or a third finger comes. One finger coming down is a tap: it picks up the
/// lootable item under it, or else fires the selected card's local shot there.
/// </summary>
public class InGameInputController : MonoBehaviour
{
  private GestureEvents _weaponDoubleSlideEvents = new GestureEvents();
  private bool _doubleSlideInProgress = false;

  public GestureEvents weaponDoubleSlideEvents
  {
    get { return _weaponDoubleSlideEvents; }
  }

  private void Awake()
  {
    CavemenSingleton.InGameInputController = this;
    InGameCursor.Instance.MoveTo(Vector2.zero);
  }

  private void OnDestroy()
  {
    if (CavemenSingleton.InGameInputController == this)
    {
      CavemenSingleton.InGameInputController = null;
    }
  }

  private void Update()
  {
    if (!CavemenSingleton.InGameFlow.InGame)
    {
      return;
    }

    int touchCount = Input.touchCount;

    // A gesture in progress ends or is cancelled before the cursor leaves the two fingers.
    if (_doubleSlideInProgress && touchCount != 2)
    {
      _doubleSlideInProgress = false;
      if (touchCount < 2)
      {
        _weaponDoubleSlideEvents.End();
      }
      else
      {
        _weaponDoubleSlideEvents.Cancel();
      }
    }

    if (touchCount > 0)
    {
      InGameCursor.Instance.MoveTo(TouchesMiddle(touchCount));
    }

    if (touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began)
    {
      Tap(Input.GetTouch(0).position);
    }

    if (touchCount == 2)
    {
      UpdateDoubleSlide(Input.GetTouch(0), Input.GetTouch(1));
    }
  }

  /// <summary>
  /// Picks up the lootable item whose collider the ray from the scene camera meets; otherwise starts
  /// the selected card's local shot at the cursor, which its cooldown may refuse.
  /// </summary>
  private void Tap(Vector2 position)
  {
    Ray ray = CavemenSingleton.CameraControllerInstance.gameObject.camera.ScreenPointToRay(position);
    foreach (RaycastHit hit in Physics.RaycastAll(ray, Mathf.Infinity))
    {
      ILootableItemController lootable = hit.collider.GetComponent<ILootableItemController>();
      if (lootable != null)
      {
        lootable.OnItemClicked();
        return;
      }
    }

    PowerController power = CavemenSingleton.DeckManager.GetSelectedPower();
    if (power != null)
    {
      power.Start(PowerController.EPowerType.E_LOCAL, position);
    }
  }

  private void UpdateDoubleSlide(Touch first, Touch second)
  {
    if (!_doubleSlideInProgress)
    {
      if (first.phase == TouchPhase.Began || second.phase == TouchPhase.Began)
      {
        _doubleSlideInProgress = _weaponDoubleSlideEvents.Begin();
      }
      return;
    }

    if (first.phase == TouchPhase.Canceled || second.phase == TouchPhase.Canceled)
    {
      _doubleSlideInProgress = false;
      _weaponDoubleSlideEvents.Cancel();
    }
    else if (first.phase == TouchPhase.Ended || second.phase == TouchPhase.Ended)
    {
      _doubleSlideInProgress = false;
      _weaponDoubleSlideEvents.End();
    }
    else if (first.phase == TouchPhase.Moved || second.phase == TouchPhase.Moved)
    {
      _weaponDoubleSlideEvents.Move();
    }
  }

  private Vector2 TouchesMiddle(int touchCount)
  {
    Vector2 sum = Vector2.zero;
    for (int i = 0; i < touchCount; ++i)
    {
      sum += Input.GetTouch(i).position;
    }
    return sum / (float)touchCount;
  }
}
