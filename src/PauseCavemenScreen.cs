using System;

/// <summary>
/// The pause screen's choices, announced to whoever follows them (the statistics).
/// </summary>
public class PauseCavemenScreen
{
  public static event Action OnTryAgainClicked;
  public static event Action OnBackToMenuClicked;
}
