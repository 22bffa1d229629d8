using UnityEngine;

/// <summary>
/// A character's feedback for one power effect (fire, ice or piercing): Hit starts it, Stop ends it
/// at once and puts the character back as it was.
/// </summary>
public abstract class AbstractCharacterHitFeedback : MonoBehaviour
{
  public abstract void Hit();

  public abstract void Stop();
}
