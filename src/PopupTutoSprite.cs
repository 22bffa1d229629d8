using UnityEngine;

/// <summary>
/// An extra picture of a tutorial popup.
/// </summary>
public class PopupTutoSprite
{
  public class SpriteInfo
  {
    public string spriteName;
    public Vector3 position;
  }
}
