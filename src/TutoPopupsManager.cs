using System;

/// <summary>
/// Announces the end of a tutorial, by its name, to whoever follows it (the statistics).
/// </summary>
public class TutoPopupsManager
{
  public static event Action<string> OnFinishTuto;

  public static void FinishTuto(string tutoName)
  {
    if (OnFinishTuto != null)
    {
      OnFinishTuto(tutoName);
    }
  }
}
