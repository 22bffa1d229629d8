using System;
using UnityEngine;

namespace Valbezo
{
  /// <summary>
  /// The "more games" button: a click opens the publisher's page and tells the listeners.
  /// </summary>
  public class GetMoreGames : MonoBehaviour
  {
    public static event Action OnGetMoreGamesClicked;

    [SerializeField]
    private string _url = "http://publisher.example/games";

    private void OnClick()
    {
      Application.OpenURL(_url);
      if (OnGetMoreGamesClicked != null)
      {
        OnGetMoreGamesClicked();
      }
    }
  }
}
