using System;

/// <summary>
/// The widgets of one weapon slot of the HUD; a slot may leave some of them unset.
/// </summary>
[Serializable]
public class WeaponHUD
{
  public UILabel AmmoCount;
  public UISprite WeaponActive;
  public UISprite WeaponInactive;
  public UIFilledSprite WeaponLoadingBar;
  public UISprite WeaponLoadingBarBackground;
}
