using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays a character's hit feedbacks by power effect: the fire, ice or piercing feedback and the
/// colour flashes set for that effect, found on the character and its children when it is made.
/// </summary>
public class HitFeedbackManager
{
  private Dictionary<PowerCard.EEffectType, List<AbstractCharacterHitFeedback>> _effectFeedbacks = new Dictionary<PowerCard.EEffectType, List<AbstractCharacterHitFeedback>>();
  private Dictionary<PowerCard.EEffectType, List<CharacterHitFeedback>> _colorFeedbacks = new Dictionary<PowerCard.EEffectType, List<CharacterHitFeedback>>();

  public HitFeedbackManager(GameObject character)
  {
    foreach (PowerCard.EEffectType effectType in System.Enum.GetValues(typeof(PowerCard.EEffectType)))
    {
      _effectFeedbacks.Add(effectType, new List<AbstractCharacterHitFeedback>());
      _colorFeedbacks.Add(effectType, new List<CharacterHitFeedback>());
    }

    foreach (AbstractCharacterHitFeedback feedback in character.GetComponentsInChildren<AbstractCharacterHitFeedback>())
    {
      if (feedback is CharacterFireHitFeedback)
      {
        _effectFeedbacks[PowerCard.EEffectType.FIRE].Add(feedback);
      }
      else if (feedback is CharacterIceHitFeedback)
      {
        _effectFeedbacks[PowerCard.EEffectType.ICE].Add(feedback);
      }
      else if (feedback is CharacterPiercingHitFeedback)
      {
        _effectFeedbacks[PowerCard.EEffectType.PIERCING].Add(feedback);
      }
    }

    foreach (CharacterHitFeedback feedback in character.GetComponentsInChildren<CharacterHitFeedback>())
    {
      _colorFeedbacks[feedback.PowerType].Add(feedback);
    }
  }

  public void PlayHitFeedback(PowerCard.EEffectType effectType)
  {
    foreach (AbstractCharacterHitFeedback feedback in _effectFeedbacks[effectType])
    {
      feedback.Hit();
    }
    foreach (CharacterHitFeedback feedback in _colorFeedbacks[effectType])
    {
      feedback.Hit();
    }
  }

  /// <summary>
  /// Stops every feedback, for a character coming back from its pool.
  /// </summary>
  public void Reset()
  {
    foreach (List<AbstractCharacterHitFeedback> feedbacks in _effectFeedbacks.Values)
    {
      foreach (AbstractCharacterHitFeedback feedback in feedbacks)
      {
        feedback.Stop();
      }
    }
    foreach (List<CharacterHitFeedback> feedbacks in _colorFeedbacks.Values)
    {
      foreach (CharacterHitFeedback feedback in feedbacks)
      {
        feedback.Stop();
      }
    }
  }
}
