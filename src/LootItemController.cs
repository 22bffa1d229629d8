using System;

/// <summary>
/// Runs one looted item while it is in play: its owner sets Item, calls Init once, Activate when the
/// item comes into use (the callback tells the owner when the item is spent), Desactivate when it
/// leaves use, and Update every frame of play.
/// </summary>
public abstract class LootItemController
{
  private LootItem _item = null;

  public LootItem Item
  {
    get { return _item; }
    set { _item = value; }
  }

  public abstract void Init();

  public abstract void Activate(Action<LootItemController> itemEvent);

  public abstract void Desactivate();

  public abstract void Update();
}
