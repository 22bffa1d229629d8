using UnityEngine;

/// <summary>
/// NGUI 2 does not clip a panel by the panel it sits in: this keeps the panel beside it (inside an
/// offer) shown only while it lies within the view of its sliding panel.
/// </summary>
public class UIPanelWithinSlidingPanelClippingController : MonoBehaviour
{
  [SerializeField]
  private float _viewWidth = 1300f;

  private UIPanel _slidingPanel;

  public UIPanel SlidingPanel
  {
    get
    {
      return _slidingPanel;
    }
    set
    {
      _slidingPanel = value;
    }
  }

  private void LateUpdate()
  {
    UIPanel panel = GetComponent<UIPanel>();
    // The view is centred on the sliding panel's parent, which stays put while the panel scrolls.
    Transform view = _slidingPanel.transform.parent;
    float offset = view.worldToLocalMatrix.MultiplyPoint(transform.position).x;
    panel.enabled = Mathf.Abs(offset) < _viewWidth * 0.5f;
  }
}
