/*
 * Instance loads the table on its first read and keeps that object for the rest of the run. A name
 * should be tested with ContainsVariable before it is read, because the indexer reads the
 * dictionary directly.
 */
using System.Collections.Generic;
using System.Text.Json;
using Valbezo;

/// <summary>
/// The settings the build was made with (name to value), read from
/// Resources/BuildConfig/BuildConfigVariables.json.
/// </summary>
public class BuildConfigVariables
{
  private const string DataPath = "BuildConfig/BuildConfigVariables.json";

  private static BuildConfigVariables _instance;

  private Dictionary<string, string> _variables;

  public static BuildConfigVariables Instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = new BuildConfigVariables(DataFile.ReadText(DataPath));
      }
      return _instance;
    }
  }

  private BuildConfigVariables(string data)
  {
    _variables = data == null ? null : JsonSerializer.Deserialize<Dictionary<string, string>>(data);
    // Null data and JSON whose top level is the literal null both end here with an empty table, so
    // every name then misses.
    if (_variables == null)
    {
      _variables = new Dictionary<string, string>();
    }
  }

  public bool ContainsVariable(string name)
  {
    return _variables.ContainsKey(name);
  }

  public string this[string name]
  {
    get
    {
      // A missing name throws KeyNotFoundException.
      return _variables[name];
    }
  }
}
