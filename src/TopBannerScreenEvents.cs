using UnityEngine;

/// <summary>
/// The banner at the top of the menus: it hides its offers button inside the offers menu, and its
/// money button asks for the dollar popup under the popup anchor.
/// </summary>
public class TopBannerScreenEvents : MonoBehaviour
{
  private static TopBannerScreenEvents _instance;

  public UIAnchor refAnchorForPopup;

  [SerializeField]
  private GameObject _offersButton;
  [SerializeField]
  private AbstractValbezoPopup _popupDollar;

  public static TopBannerScreenEvents Instance
  {
    get
    {
      return _instance;
    }
  }

  public void SetInPromoMenu(bool inPromoMenu)
  {
    if (_offersButton != null) _offersButton.SetActive(!inPromoMenu);
  }

  private void Awake()
  {
    _instance = this;
  }

  private void OnDestroy()
  {
    if (_instance == this) _instance = null;
  }

  private void OnMoneyClick()
  {
    NotificationsManager.AskForPopup(_popupDollar, refAnchorForPopup.transform);
  }
}
