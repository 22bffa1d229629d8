using System;

/// <summary>
/// The HUD's score widgets: points, money and the combo multiplier.
/// </summary>
[Serializable]
public class ScoreHUD
{
  public UILabel scorePoint;
  public UILabel dollarAmount;
  public UILabel multiplierCombo;
  public UISprite multiplier2;
  public UISprite multiplier3;
  public UISprite multiplier4;
  public UISprite multiplier5;
}
