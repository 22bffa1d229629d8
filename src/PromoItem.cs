using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One offer of the menus: its title, subtitle and description (localised keys, with a font size
/// when one is given), its place among the offers, its extra pictures and how many the player owns.
/// </summary>
public class PromoItem : MonoBehaviour
{
  public class LabelInfo
  {
    public string keyLoc;
    public float fontSize;

    /// <summary>
    /// A font size below zero keeps the label's own size.
    /// </summary>
    public LabelInfo(string keyLoc, float fontSize)
    {
      this.keyLoc = keyLoc;
      this.fontSize = fontSize;
    }
  }

  public class SpriteInfo
  {
    public string spriteName;
    public Vector3 position;

    /// <summary>
    /// Reads a tag value "spriteName,x,y"; null when it is not of that form.
    /// </summary>
    public static SpriteInfo FromTag(string tagValue)
    {
      if (tagValue == null)
      {
        return null;
      }
      string[] parts = tagValue.Split(',');
      float x;
      float y;
      if (parts.Length != 3 || parts[0].Trim().Length == 0
          || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
          || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
      {
        return null;
      }
      SpriteInfo info = new SpriteInfo();
      info.spriteName = parts[0].Trim();
      info.position = new Vector3(x, y, 0f);
      return info;
    }
  }

  public class PromoInfo
  {
    public string shopEntryName;
    public LabelInfo title;
    public LabelInfo subtitle;
    public LabelInfo description;
    public List<SpriteInfo> additionalSprites = new List<SpriteInfo>();
  }

  [SerializeField]
  private UILabel _title;
  [SerializeField]
  private UILabel _subtitle;
  [SerializeField]
  private UILabel _description;
  [SerializeField]
  private UILabel _indexLabel;
  [SerializeField]
  private UILabel _ownedLabel;
  [SerializeField]
  private UISprite _spritePrefab;

  private List<GameObject> _additionalSprites = new List<GameObject>();

  /// <summary>
  /// Shows the offer, the index-th of count.
  /// </summary>
  public void Init(int index, int count, PromoInfo info)
  {
    // The item is named after its entry, as the menu lists it.
    gameObject.name = "PromoItem_" + info.shopEntryName;
    SetLabel(_title, info.title);
    SetLabel(_subtitle, info.subtitle);
    SetLabel(_description, info.description);
    _indexLabel.text = index + "/" + count;

    foreach (GameObject sprite in _additionalSprites)
    {
      NGUITools.Destroy(sprite);
    }
    _additionalSprites.Clear();
    foreach (SpriteInfo spriteInfo in info.additionalSprites)
    {
      UISprite sprite = NGUITools.AddChild(gameObject, _spritePrefab.gameObject).GetComponent<UISprite>();
      sprite.spriteName = spriteInfo.spriteName;
      sprite.transform.localPosition = spriteInfo.position;
      _additionalSprites.Add(sprite.gameObject);
    }
  }

  /// <summary>
  /// Shows how many the player owns.
  /// </summary>
  public void ShowAvailability(int ownedCount)
  {
    _ownedLabel.text = "x" + ownedCount;
  }

  private static void SetLabel(UILabel label, LabelInfo info)
  {
    label.GetComponent<UILabelValbezo>().KeyLoc = info.keyLoc;
    // NGUI 2 sizes a label's font by its scale.
    if (info.fontSize >= 0f)
    {
      label.transform.localScale = new Vector3(info.fontSize, info.fontSize, 1f);
    }
  }
}
