using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Floating texts over the battlefield (damage numbers, loot earned, mission progress): each one is
/// a label taken from the FXManager pool, placed over its target, rising and fading until it goes
/// back to the pool. The animation name tells the kind of text (critical hit, loot...); TextWritten
/// tells each text with it as it appears.
/// </summary>
public class AnimatedTextManager : MonoBehaviour
{
  /// <summary>
  /// The text, the name of its animation and the transform it was written over.
  /// </summary>
  public event Action<string, string, Transform> TextWritten;

  [SerializeField]
  private GameObject _textPrefab;
  [SerializeField]
  private float _textDuration = 1.0f;
  [SerializeField]
  private float _riseSpeed = 1.0f;

  private class FloatingText
  {
    public UILabel Label;
    public float Time;
  }

  private List<FloatingText> _floatingTexts = new List<FloatingText>();

  private void Awake()
  {
    CavemenSingleton.AnimatedTextManager = this;
  }

  private void OnDestroy()
  {
    if (CavemenSingleton.AnimatedTextManager == this)
    {
      CavemenSingleton.AnimatedTextManager = null;
    }
  }

  public void WriteText(string text, string animationName, Transform target)
  {
    WriteText(text, animationName, target, Vector3.zero);
  }

  /// <summary>
  /// Writes the localised text of locKey followed by text.
  /// </summary>
  public void WriteText(string locKey, string text, string animationName, Transform target)
  {
    WriteText(ValbezoLocManager.GetText(locKey) + text, animationName, target, Vector3.zero);
  }

  public void WriteText(string text, string animationName, Transform target, Vector3 offset)
  {
    GameObject textObject = CavemenSingleton.FXManagerInstance.GetInstanceByPrefab(_textPrefab);
    if (textObject != null)
    {
      textObject.transform.position = target.position + offset;

      FloatingText floatingText = new FloatingText();
      floatingText.Label = textObject.GetComponent<UILabel>();
      floatingText.Label.text = text;
      floatingText.Label.alpha = 1.0f;
      floatingText.Time = 0.0f;
      _floatingTexts.Add(floatingText);
    }

    if (TextWritten != null)
    {
      TextWritten(text, animationName, target);
    }
  }

  private void Update()
  {
    for (int i = _floatingTexts.Count - 1; i >= 0; i--)
    {
      FloatingText floatingText = _floatingTexts[i];
      floatingText.Time += Time.deltaTime;
      floatingText.Label.transform.position += Vector3.up * _riseSpeed * Time.deltaTime;
      floatingText.Label.alpha = 1.0f - Mathf.Clamp01(floatingText.Time / _textDuration);

      if (floatingText.Time >= _textDuration)
      {
        _floatingTexts.RemoveAt(i);
        floatingText.Label.GetComponent<AutoDisposablePooledObject>().AutoDispose();
      }
    }
  }
}
