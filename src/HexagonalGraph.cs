/*
 * Serves four path-marker prefabs, set in the inspector, read-only through a static instance that
 * an awake HexagonalGraph registers.
 */
using UnityEngine;

/// <summary>
/// The marker prefabs a HexagonalPath lays out along its cells to draw itself
/// (HexagonalPath.CreateGraphicRepresentation).
/// </summary>
public class HexagonalGraph : MonoBehaviour
{
  /// <summary>
  /// Null until some HexagonalGraph wakes; with several, the last one to wake is kept.
  /// </summary>
  private static HexagonalGraph _instance;
  public static HexagonalGraph Instance
  {
    get { return _instance; }
  }

  [SerializeField]
  private GameObject _pathStartPointPrefab;
  [SerializeField]
  private GameObject _pathBigPointPrefab;
  [SerializeField]
  private GameObject _pathSmallPointPrefab;
  [SerializeField]
  private GameObject _pathEndPointPrefab;

  public GameObject PathStartPointPrefab
  {
    get { return _pathStartPointPrefab; }
  }

  public GameObject PathBigPointPrefab
  {
    get { return _pathBigPointPrefab; }
  }

  public GameObject PathSmallPointPrefab
  {
    get { return _pathSmallPointPrefab; }
  }

  public GameObject PathEndPointPrefab
  {
    get { return _pathEndPointPrefab; }
  }

  private void Awake()
  {
    _instance = this;
  }

  private void OnDestroy()
  {
    // Clears only its own registration, so destroying a replaced instance leaves the newer one in
    // place.
    if (_instance == this)
    {
      _instance = null;
    }
  }
}
