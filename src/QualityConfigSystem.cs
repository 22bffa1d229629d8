using UnityEngine;
using Valbezo.Game;

/// <summary>
/// The graphics quality chosen by the player, stored as "QualityLevel"; the build decides whether the
/// options screen offers it.
/// </summary>
public class QualityConfigSystem : MonoBehaviour
{
  private static QualityConfigSystem _instance;

  [SerializeField]
  private bool _showInSettings = true;
  [SerializeField]
  private QualityConfig _defaultConfig = QualityConfig.E_QUALITY_HIGH;

  public static QualityConfigSystem Instance
  {
    get
    {
      return _instance;
    }
  }

  public bool ShowInSettings
  {
    get
    {
      return _showInSettings;
    }
  }

  public QualityConfig CurrentConfig
  {
    get
    {
      int level;
      if (!UserSettings.Instance.GetStoredValue(EEnvDict.Runtime, "QualityLevel", out level))
      {
        return _defaultConfig;
      }
      return (QualityConfig)level;
    }
    set
    {
      UserSettings.Instance.SetStoredValue(EEnvDict.Runtime, "QualityLevel", (int)value);
    }
  }

  private void Awake()
  {
    _instance = this;
  }

  private void OnDestroy()
  {
    if (_instance == this) _instance = null;
  }
}
