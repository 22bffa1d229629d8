using Valbezo.Game;
using Valbezo.Languages;

/// <summary>
/// The current language (the "Language" user setting, English when none is stored) and its texts.
/// </summary>
public static class ValbezoLocManager
{
  public enum AvailableLanguages
  {
    E_LANG_ENGLISH,
    E_LANG_RUSSIAN
  }

  private static LocTextTable _texts;

  public static AvailableLanguages GetCurrentLanguage()
  {
    string language;
    AvailableLanguages current;
    if (!UserSettings.Instance.GetStoredValue(EEnvDict.General, "Language", out language)
        || !System.Enum.TryParse(language, out current))
    {
      current = AvailableLanguages.E_LANG_ENGLISH;
    }
    return current;
  }

  /// <summary>
  /// The text of the key in the current language, or the key when there is no such text.
  /// </summary>
  public static string GetText(string key)
  {
    string language = GetCurrentLanguage().ToString();
    if (_texts == null || _texts.Language != language)
    {
      _texts = new LocTextTable(language);
    }
    return _texts.GetText(key);
  }
}
