using UnityEngine;

/// <summary>
/// The previous/next buttons of a sliding panel of offers, one offer a page: Refresh goes back to the
/// first page and shows the buttons that lead somewhere; the buttons slide the panel a page.
/// </summary>
public class SlidingPanelPagedButtons : MonoBehaviour
{
  [SerializeField]
  private UIDraggablePanel _slidingPanel;
  [SerializeField]
  private GameObject _previousButton;
  [SerializeField]
  private GameObject _nextButton;
  [SerializeField]
  private float _pageLength = 1300f;

  private int _page;
  private int _pageCount;

  public void Refresh()
  {
    _pageCount = _slidingPanel.GetComponentsInChildren<PromoItem>().Length;
    _page = 0;
    ShowPage();
  }

  private void ShowPage()
  {
    _slidingPanel.transform.localPosition = new Vector3(-_page * _pageLength, _slidingPanel.transform.localPosition.y, _slidingPanel.transform.localPosition.z);
    _previousButton.SetActive(_page > 0);
    _nextButton.SetActive(_page < _pageCount - 1);
  }

  private void OnNextPage()
  {
    if (_page < _pageCount - 1)
    {
      _page++;
      ShowPage();
    }
  }

  private void OnPreviousPage()
  {
    if (_page > 0)
    {
      _page--;
      ShowPage();
    }
  }
}
