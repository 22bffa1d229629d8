using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Put on every instance FXManager hands out: AutoDispose deactivates the instance and gives it
/// back to the pool it came from.
/// </summary>
public class AutoDisposablePooledObject : MonoBehaviour
{
  private List<GameObject> _pool;

  public void SetPool(List<GameObject> pool)
  {
    _pool = pool;
  }

  /// <summary>
  /// An instance already back in its pool is left there, so a second call does not hand it out
  /// twice.
  /// </summary>
  public void AutoDispose()
  {
    gameObject.SetActive(false);

    if (_pool != null && !_pool.Contains(gameObject))
    {
      _pool.Add(gameObject);
    }
  }
}
