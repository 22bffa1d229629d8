using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Valbezo.Game
{
  /// <summary>
  /// The player's stored values, one table per EEnvDict section. Synchronize writes them all to a
  /// JSON file under Application.persistentDataPath; the instance made for that folder reads it back.
  /// </summary>
  public class UserSettings
  {
    private const string FileName = "UserSettings.json";

    private static UserSettings _instance;

    private string _folder;
    private Dictionary<string, Dictionary<string, string>> _sections;

    /// <summary>
    /// The settings of the current data folder; the first use in a run (or in another folder) reads
    /// what the last Synchronize wrote there.
    /// </summary>
    public static UserSettings Instance
    {
      get
      {
        if (_instance == null || _instance._folder != Application.persistentDataPath)
        {
          _instance = new UserSettings(Application.persistentDataPath);
        }
        return _instance;
      }
    }

    private UserSettings(string folder)
    {
      _folder = folder;
      _sections = null;
      string path = FilePath;
      if (File.Exists(path))
      {
        _sections = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path));
      }
      if (_sections == null)
      {
        _sections = new Dictionary<string, Dictionary<string, string>>();
      }
    }

    private string FilePath
    {
      get
      {
        return Path.Combine(_folder, FileName);
      }
    }

    /// <summary>
    /// False, with the type's default, when the section holds no value under this name.
    /// </summary>
    public bool GetStoredValue<T>(EEnvDict section, string name, out T value)
    {
      Dictionary<string, string> values;
      string text;
      if (!_sections.TryGetValue(section.ToString(), out values) || !values.TryGetValue(name, out text))
      {
        value = default(T);
        return false;
      }
      value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
      return true;
    }

    public void SetStoredValue<T>(EEnvDict section, string name, T value)
    {
      Dictionary<string, string> values;
      if (!_sections.TryGetValue(section.ToString(), out values))
      {
        values = new Dictionary<string, string>();
        _sections[section.ToString()] = values;
      }
      values[name] = Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Writes every section to the settings file.
    /// </summary>
    public void Synchronize()
    {
      Directory.CreateDirectory(_folder);
      JsonSerializerOptions options = new JsonSerializerOptions();
      options.WriteIndented = true;
      File.WriteAllText(FilePath, JsonSerializer.Serialize(_sections, options));
    }
  }
}
