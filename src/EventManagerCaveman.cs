/*
 * Events go to analyzers by their exact runtime type, so an event whose type is a subclass of a
 * registered payload type reaches no analyzer. Each type keeps its analyzers in registration order
 * and hands every event out in that order. Instance is null before Awake and after this manager is
 * destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game scene's event hub: analyzers register per kind of event (enemy kill, collected card,
/// collected coins, hut hit) and each event received goes to the analyzers of its kind.
/// </summary>
public class EventManagerCaveman : MonoBehaviour
{
  private static EventManagerCaveman _instance;

  /// <summary>
  /// A type's list is created on its first registration and stays in the table even after
  /// Unregister empties it.
  /// </summary>
  private Dictionary<Type, List<IEventAnalyzerCaveman>> _analyzersByEventType = new Dictionary<Type, List<IEventAnalyzerCaveman>>();

  public static EventManagerCaveman Instance
  {
    get
    {
      return _instance;
    }
  }

  private void Awake()
  {
    _instance = this;
  }

  private void OnDestroy()
  {
    // Only this manager's own reference is cleared, so a newer manager that has already woken
    // keeps its place.
    if (_instance == this)
    {
      _instance = null;
    }
  }

  public void ReceiveEventData(EventData data)
  {
    List<IEventAnalyzerCaveman> analyzers;
    // An event of a type that no analyzer ever registered for is dropped.
    if (!_analyzersByEventType.TryGetValue(data.GetType(), out analyzers))
    {
      return;
    }

    // A copy, since an analyzer that is done unregisters while the event is handed on.
    foreach (IEventAnalyzerCaveman analyzer in analyzers.ToArray())
    {
      analyzer.ReceiveEventData(data);
    }
  }

  public void RegisterEnemyKillAnalizer(IEventAnalyzerCaveman analyzer)
  {
    // Enemy kills travel as PowerKillEventData; each pair below maps its kind of event to one
    // payload type in the same way.
    Register(typeof(PowerKillEventData), analyzer);
  }

  public void UnregisterEnemyKillAnalizer(IEventAnalyzerCaveman analyzer)
  {
    Unregister(typeof(PowerKillEventData), analyzer);
  }

  public void RegisterCollectCardAnalizer(IEventAnalyzerCaveman analyzer)
  {
    Register(typeof(CollectCardEventData), analyzer);
  }

  public void UnregisterCollectCardAnalizer(IEventAnalyzerCaveman analyzer)
  {
    Unregister(typeof(CollectCardEventData), analyzer);
  }

  public void RegisterCollectCoinsAnalizer(IEventAnalyzerCaveman analyzer)
  {
    Register(typeof(CollectCoinEventData), analyzer);
  }

  public void UnregisterCollectCoinsAnalizer(IEventAnalyzerCaveman analyzer)
  {
    Unregister(typeof(CollectCoinEventData), analyzer);
  }

  public void RegisterHutHitAnalizer(IEventAnalyzerCaveman analyzer)
  {
    Register(typeof(HutEventData), analyzer);
  }

  public void UnregisterHutHitAnalizer(IEventAnalyzerCaveman analyzer)
  {
    Unregister(typeof(HutEventData), analyzer);
  }

  private void Register(Type eventType, IEventAnalyzerCaveman analyzer)
  {
    List<IEventAnalyzerCaveman> analyzers;
    if (!_analyzersByEventType.TryGetValue(eventType, out analyzers))
    {
      analyzers = new List<IEventAnalyzerCaveman>();
      _analyzersByEventType.Add(eventType, analyzers);
    }

    // A second registration of the same analyzer is ignored, so it gets each event once and a
    // single Unregister removes it.
    if (!analyzers.Contains(analyzer))
    {
      analyzers.Add(analyzer);
    }
  }

  private void Unregister(Type eventType, IEventAnalyzerCaveman analyzer)
  {
    List<IEventAnalyzerCaveman> analyzers;
    if (_analyzersByEventType.TryGetValue(eventType, out analyzers))
    {
      // Removing an analyzer that is not in the list, or from a type that never had a list, does
      // nothing.
      analyzers.Remove(analyzer);
    }
  }
}
