/// <summary>
/// How NavigationManager passes from one panel to the next.
/// </summary>
public enum ETransitionType
{
  INSTANT,
  LEFT_TO_RIGHT,
  RIGHT_TO_LEFT
}
