// Stand-in for NGUI 2's UISprite: a widget holding the name of its sprite (nothing is drawn).
public class UISprite : UIWidget
{
  public string spriteName;
}
