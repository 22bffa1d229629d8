using System;
using System.IO;

namespace Valbezo
{
  /// <summary>
  /// Reads the framework's data files (catalogue, texts, build settings), shipped as text under the
  /// Resources folder next to the program.
  /// </summary>
  public static class DataFile
  {
    /// <summary>
    /// The text of the file at this path under Resources, or null when there is none.
    /// </summary>
    public static string ReadText(string path)
    {
      string fullPath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
      if (!File.Exists(fullPath))
      {
        return null;
      }
      return File.ReadAllText(fullPath);
    }
  }
}
