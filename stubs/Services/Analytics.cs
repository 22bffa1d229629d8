// Stand-in for the analytics service: keeps each logged event with its values and prints it.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Analytics
{
  private static Analytics _instance;

  /// <summary>Every event logged so far: its name and a copy of its values.</summary>
  public readonly List<KeyValuePair<string, Dictionary<string, string>>> LoggedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

  public static Analytics instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = new Analytics();
      }
      return _instance;
    }
  }

  public void LogEvent(string eventName, Dictionary<string, string> values)
  {
    Dictionary<string, string> copy = values == null ? new Dictionary<string, string>() : new Dictionary<string, string>(values);
    LoggedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, copy));
    StringBuilder text = new StringBuilder("[Analytics] " + eventName);
    foreach (KeyValuePair<string, string> pair in copy)
    {
      text.Append(" " + pair.Key + "=" + pair.Value);
    }
    Debug.Log(text.ToString());
  }
}
