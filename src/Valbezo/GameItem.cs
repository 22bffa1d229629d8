using System;
using Valbezo.Game;

namespace Valbezo
{
  /// <summary>
  /// Something the player owns a count of (the money, a token); the count starts from the catalogue
  /// and is kept in the user settings (UserProfile section).
  /// </summary>
  public class GameItem
  {
    private string _name;
    private int _initialCount;

    public event Action<GameItem, int, int> OwnedCountHasChanged;

    public GameItem(string name, int initialCount)
    {
      _name = name;
      _initialCount = initialCount;
    }

    public string Name
    {
      get
      {
        return _name;
      }
    }

    public int OwnedCount
    {
      get
      {
        int count;
        if (!UserSettings.Instance.GetStoredValue(EEnvDict.UserProfile, "OwnedCount_" + _name, out count))
        {
          count = _initialCount;
        }
        return count;
      }
    }

    public bool IsOwned
    {
      get
      {
        return OwnedCount > 0;
      }
    }

    /// <summary>
    /// Adds to the owned count and tells the listeners the old and new counts.
    /// </summary>
    public void Give(int count)
    {
      int oldCount = OwnedCount;
      int newCount = oldCount + count;
      UserSettings.Instance.SetStoredValue(EEnvDict.UserProfile, "OwnedCount_" + _name, newCount);
      if (OwnedCountHasChanged != null)
      {
        OwnedCountHasChanged(this, oldCount, newCount);
      }
    }
  }
}
