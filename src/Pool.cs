using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A fixed set of instances of one prefab, made once by Start and handed out and taken back
/// without being destroyed. The three functions given to Start run on each instance when it is
/// made, when it is handed out and when it comes back. A growable pool makes a new instance when
/// none is free; otherwise GetInstance returns null.
/// </summary>
[Serializable]
public class Pool
{
  public delegate void Initializer(GameObject go);
  public delegate void DisposeCallback(GameObject go);

  [SerializeField]
  private GameObject _prefab;
  [SerializeField]
  private int _poolSize = 10;
  [SerializeField]
  private bool _autoGrowablePool;

  private GameObject _parent;
  private Initializer _initializer;
  private Initializer _getter;
  private Initializer _disposer;
  private List<GameObject> _freeInstances = new List<GameObject>();
  private List<GameObject> _activeInstances = new List<GameObject>();

  public int PoolSize
  {
    get { return _poolSize; }
    set { _poolSize = value; }
  }

  public bool AutoGrowablePool
  {
    get { return _autoGrowablePool; }
    set { _autoGrowablePool = value; }
  }

  public GameObject Prefab
  {
    get { return _prefab; }
    set { _prefab = value; }
  }

  public List<GameObject> ActiveInstances
  {
    get { return _activeInstances; }
  }

  public void Start(GameObject parent, Initializer initializer, Initializer getter, Initializer disposer)
  {
    _parent = parent;
    _initializer = initializer;
    _getter = getter;
    _disposer = disposer;

    for (int i = 0; i < _poolSize; i++)
    {
      _freeInstances.Add(CreateInstance());
    }
  }

  public GameObject GetInstance()
  {
    GameObject instance = null;
    if (_freeInstances.Count > 0)
    {
      instance = _freeInstances[_freeInstances.Count - 1];
      _freeInstances.RemoveAt(_freeInstances.Count - 1);
    }
    else if (_autoGrowablePool && _prefab != null)
    {
      instance = CreateInstance();
    }

    if (instance == null) return null;

    _activeInstances.Add(instance);
    if (_getter != null) _getter(instance);
    return instance;
  }

  /// <summary>
  /// Takes back an instance handed out by this pool; anything else is ignored.
  /// </summary>
  public void DisposeInstance(GameObject go)
  {
    if (!_activeInstances.Remove(go)) return;

    if (_disposer != null) _disposer(go);
    _freeInstances.Add(go);
  }

  public static void ActivateBasicFunction(GameObject go)
  {
    go.SetActive(true);
  }

  public static void DeactivateBasicFunction(GameObject go)
  {
    go.SetActive(false);
  }

  private GameObject CreateInstance()
  {
    GameObject instance = (GameObject)UnityEngine.Object.Instantiate(_prefab);
    if (_parent != null) instance.transform.parent = _parent.transform;
    if (_initializer != null) _initializer(instance);
    return instance;
  }
}
