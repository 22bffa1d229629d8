using System.Collections.Generic;
using System.Text.Json;

namespace Valbezo.Languages
{
  /// <summary>
  /// The texts of one language, read from Resources/Languages/&lt;language&gt;.json (key to text).
  /// </summary>
  public class LocTextTable
  {
    private string _language;
    private Dictionary<string, string> _texts;

    public LocTextTable(string language)
    {
      _language = language;
      string data = DataFile.ReadText("Languages/" + language + ".json");
      _texts = data == null ? null : JsonSerializer.Deserialize<Dictionary<string, string>>(data);
      if (_texts == null)
      {
        _texts = new Dictionary<string, string>();
      }
    }

    public string Language
    {
      get
      {
        return _language;
      }
    }

    /// <summary>
    /// The text of the key; a key the language lacks is shown as the key itself.
    /// </summary>
    public string GetText(string key)
    {
      string text;
      if (key == null || !_texts.TryGetValue(key, out text))
      {
        return key;
      }
      return text;
    }
  }
}
