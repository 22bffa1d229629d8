// Part of the plain stand-in for the Unity engine: the application. Quit prints; OpenURL prints and records
// the address; levels are scenes the host registers by name and LoadLevel builds with Host.LoadScene.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
  public static class Application
  {
    private static Dictionary<string, Action> _levels = new Dictionary<string, Action>();
    private static string _pendingLevel;
    private static string _loadedLevelName = "";
    private static string _persistentDataPath = Path.Combine(Path.GetTempPath(), "persistent-data");
    private static List<string> _openedUrls = new List<string>();

    public static List<string> OpenedUrls
    {
      get { return _openedUrls; }
    }

    public static string loadedLevelName
    {
      get { return _loadedLevelName; }
    }

    /// <summary>A folder for saved data (created when read); the host or a test may set another.</summary>
    public static string persistentDataPath
    {
      get
      {
        Directory.CreateDirectory(_persistentDataPath);
        return _persistentDataPath;
      }
      set { _persistentDataPath = value; }
    }

    public static void Quit()
    {
      Console.WriteLine("Application.Quit");
    }

    public static void OpenURL(string url)
    {
      Console.WriteLine("Application.OpenURL " + url);
      _openedUrls.Add(url);
    }

    public static void RegisterLevel(string name, Action build)
    {
      _levels[name] = build;
    }

    /// <summary>Destroys the scene and builds the named level; called during a frame, it happens at the end
    /// of that frame.</summary>
    public static void LoadLevel(string name)
    {
      if (!_levels.ContainsKey(name))
      {
        Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
        return;
      }
      if (Host.InFrame)
      {
        _pendingLevel = name;
        return;
      }
      Host.ClearScene();
      _loadedLevelName = name;
      Host.LoadScene(_levels[name]);
    }

    internal static void LoadPendingLevel()
    {
      if (_pendingLevel != null)
      {
        string name = _pendingLevel;
        _pendingLevel = null;
        LoadLevel(name);
      }
    }

    internal static void Reset()
    {
      _pendingLevel = null;
      _loadedLevelName = "";
      _openedUrls.Clear();
    }
  }
}
