using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests keep their settings and statistics in a folder of their own, not in the player's.
/// </summary>
internal static class TestSupport
{
  [ModuleInitializer]
  internal static void UseOwnDataFolder()
  {
    UseNewDataFolder();
  }

  /// <summary>
  /// Points the settings at a new, empty folder, for a test that starts from no stored value.
  /// </summary>
  internal static string UseNewDataFolder()
  {
    string folder = Path.Combine(Path.GetTempPath(), "tests-persistent-data-" + System.Guid.NewGuid().ToString("N"));
    Application.persistentDataPath = folder;
    return folder;
  }
}
