using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A detection area: the SphereCollider on the same object. StartTrigger arms it; on the next
/// physics step of play it calls back, once when singleDetection is set, else every physics step
/// until StopTrigger. In the callback, Detect gives the Hittables whose colliders touch the sphere.
/// </summary>
[RequireComponent(typeof(SphereCollider))]
public class TriggersAreaDetection : MonoBehaviour
{
  private Action<TriggersAreaDetection> _detectionDone = null;
  private bool _singleDetection = true;
  private bool _triggering = false;

  public void StartTrigger(Action<TriggersAreaDetection> detectionDone, bool singleDetection)
  {
    _detectionDone = detectionDone;
    _singleDetection = singleDetection;
    _triggering = true;
  }

  public void StopTrigger()
  {
    _triggering = false;
    _detectionDone = null;
  }

  private void FixedUpdate()
  {
    if (!_triggering || !CavemenSingleton.InGameFlow.InGame)
    {
      return;
    }

    Action<TriggersAreaDetection> detectionDone = _detectionDone;
    if (_singleDetection)
    {
      StopTrigger();
    }
    if (detectionDone != null)
    {
      detectionDone(this);
    }
  }

  public List<Hittable> Detect()
  {
    List<Hittable> detected = new List<Hittable>();
    SphereCollider area = GetComponent<SphereCollider>();
    Bounds areaBounds = area.bounds;

    foreach (Collider collider in Physics.OverlapSphere(areaBounds.center, areaBounds.extents.x))
    {
      if (collider == area)
      {
        continue;
      }
      Hittable hittable = collider.GetComponent<Hittable>();
      if (hittable != null && !detected.Contains(hittable))
      {
        detected.Add(hittable);
      }
    }
    return detected;
  }
}
