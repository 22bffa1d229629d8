using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools of effect instances, one pool per prefab. An instance is handed out active; it goes back
/// to its pool through its AutoDisposablePooledObject.AutoDispose.
/// </summary>
public class FXManager : MonoBehaviour
{
  private Dictionary<GameObject, List<GameObject>> _freeInstances = new Dictionary<GameObject, List<GameObject>>();

  private void Awake()
  {
    CavemenSingleton.FXManagerInstance = this;
  }

  private void OnDestroy()
  {
    if (CavemenSingleton.FXManagerInstance == this)
    {
      CavemenSingleton.FXManagerInstance = null;
    }
  }

  /// <summary>
  /// A free instance of the prefab, or a new one when its pool is empty; null for no prefab.
  /// </summary>
  public GameObject GetInstanceByPrefab(GameObject prefab)
  {
    if (prefab == null)
    {
      return null;
    }

    List<GameObject> pool;
    if (!_freeInstances.TryGetValue(prefab, out pool))
    {
      pool = new List<GameObject>();
      _freeInstances.Add(prefab, pool);
    }

    GameObject instance;
    if (pool.Count > 0)
    {
      instance = pool[pool.Count - 1];
      pool.RemoveAt(pool.Count - 1);
    }
    else
    {
      instance = Instantiate(prefab) as GameObject;
      instance.name = prefab.name;
      instance.transform.parent = transform;

      AutoDisposablePooledObject pooledObject = instance.GetComponent<AutoDisposablePooledObject>();
      if (pooledObject == null)
      {
        pooledObject = instance.AddComponent<AutoDisposablePooledObject>();
      }
      pooledObject.SetPool(pool);
    }

    instance.SetActive(true);
    return instance;
  }
}
