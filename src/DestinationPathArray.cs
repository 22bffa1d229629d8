using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The end points of a HexagonalPath, in the path's local space: one per spot of its destination
/// zone. HexagonalPath.RebuildSpline makes one spline from the last path cell to each of them.
/// </summary>
public class DestinationPathArray : MonoBehaviour
{
  public List<Vector3> points = new List<Vector3>();
}
