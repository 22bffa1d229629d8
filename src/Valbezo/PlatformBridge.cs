namespace Valbezo
{
  /// <summary>
  /// The framework's access to the platform; here, to the build settings.
  /// </summary>
  public class PlatformBridge
  {
    private static PlatformBridge _instance;

    public static PlatformBridge Instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = new PlatformBridge();
        }
        return _instance;
      }
    }

    /// <summary>
    /// The build setting's value, or an empty string when the build has no such setting.
    /// </summary>
    public string GetBuildConfigVariable(string name)
    {
      if (!BuildConfigVariables.Instance.ContainsVariable(name))
      {
        return string.Empty;
      }
      return BuildConfigVariables.Instance[name];
    }
  }
}
