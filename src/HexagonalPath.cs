/*
 * Holds a path as an ordered list of grid cells plus a list of destination cells. From it, it
 * builds three-point splines that arch between consecutive cells and from the last cell to each
 * destination point. RebuildSpline reads the destination points from a DestinationPathArray on the
 * same object and resolves each one to a grid cell. CreateGraphicRepresentation then places start,
 * big, small and end marker prefabs from HexagonalGraph.Instance under the selected level,
 * recording them so that DestroyGraphicRepresentation can remove them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Generate and manage a path (Contaning <see cref="GridCell" /> and <see cref="UniSpline" />)
/// </summary>
public class HexagonalPath : MonoBehaviour
{
    public List<GridCell> oCellsPath;
    public List<GridCell> oDestCellsPath;
    public List<UniSpline> oInterCellsSpline;
    public List<UniSpline> oDestinationCellsSpline;
    public float HeightFactor = 1.0f;

    private List<GameObject> _pathPointsInstance = new List<GameObject>();

    /// <summary>
    /// Read through HexagonalGraph.Instance on every use, so the prefabs are fetched when markers
    /// are placed, not cached.
    /// </summary>
    GameObject _pathStartPointPrefab { get { return HexagonalGraph.Instance.PathStartPointPrefab; } }
    GameObject _pathBigPointPrefab { get { return HexagonalGraph.Instance.PathBigPointPrefab; } }
    GameObject _pathSmallPointPrefab { get { return HexagonalGraph.Instance.PathSmallPointPrefab; } }
    GameObject _pathEndPointPrefab { get { return HexagonalGraph.Instance.PathEndPointPrefab; } }
    GameObject _graphParent { get { return CavemenSingleton.LevelManager.LevelSelected; } }

    void InstantiatePrefab(GameObject prefab, Vector3 position)
    {
        // A missing prefab simply leaves out that kind of marker instead of failing.
        if (prefab == null)
            return;

        GameObject gameObject = Instantiate(prefab) as GameObject;
        _pathPointsInstance.Add(gameObject);
        gameObject.transform.position = position;
        gameObject.transform.parent = _graphParent.transform;
    }

    public void CreateGraphicRepresentation()
    {
        // With an empty path no markers are made, not even for destinations. Otherwise the first
        // cell gets the start marker.
        if (oCellsPath.Count == 0)
            return;

        int pointIndex = 0;
        Vector3 previousPointPosition = oCellsPath[pointIndex].transform.position;
        InstantiatePrefab(_pathStartPointPrefab, previousPointPosition);

        pointIndex++;
        for (; pointIndex < oCellsPath.Count; ++pointIndex)
        {
            Vector3 currentPointPosition = oCellsPath[pointIndex].transform.position;
            // Each step gets a small marker halfway between cells and a big marker on every cell
            // after the first, including the last.
            Vector3 pointBetweenPositions = (previousPointPosition + currentPointPosition) / 2.0f;
            InstantiatePrefab(_pathSmallPointPrefab, pointBetweenPositions);

            InstantiatePrefab(_pathBigPointPrefab, currentPointPosition);

            previousPointPosition = currentPointPosition;
        }

        // Each destination hangs off the last path cell, with a small marker halfway to it and an
        // end marker on it.
        Vector3 pathExtremityPosition = oCellsPath[oCellsPath.Count - 1].transform.position;
        foreach (var destCell in oDestCellsPath)
        {
            // A destination outside the grid has no cell, and no marker.
            if (destCell == null)
                continue;
            Vector3 cellPosition = destCell.transform.position;
            Vector3 pointBetweenPositions = (pathExtremityPosition + cellPosition) / 2.0f;
            InstantiatePrefab(_pathSmallPointPrefab, pointBetweenPositions);
            InstantiatePrefab(_pathEndPointPrefab, cellPosition);
        }
    }

    public void DestroyGraphicRepresentation()
    {
        foreach (var pointInstance in _pathPointsInstance)
        {
            Destroy(pointInstance);
        }
        // Clearing the list means a second call destroys nothing twice.
        _pathPointsInstance.Clear();
    }

    public void RebuildSpline()
    {
        // Each spline is built in this object's local space, from the previous cell, to the
        // midpoint raised by HeightFactor, to the next cell. Cells at local (0,0,0) and (3,0,1)
        // with HeightFactor 1 give the middle point (1.5, 1, 0.5).
        oInterCellsSpline = new List<UniSpline>();
        GridCell oPrevCell = null;

        foreach (GridCell oCell in oCellsPath)
        {
            if (oPrevCell != null)
            {
                UniSpline oNewSpline = new UniSpline();

                oNewSpline.AppendPoint(transform.worldToLocalMatrix.MultiplyPoint(oPrevCell.transform.position));
                oNewSpline.AppendPoint(
                    transform.worldToLocalMatrix.MultiplyPoint(oPrevCell.transform.position)
                    + (transform.worldToLocalMatrix.MultiplyPoint(oCell.transform.position) - transform.worldToLocalMatrix.MultiplyPoint(oPrevCell.transform.position)) / 2.0f // Get the middle of the two points and add an elevation
                    + new Vector3(0.0f, HeightFactor, 0.0f));
                oNewSpline.AppendPoint(transform.worldToLocalMatrix.MultiplyPoint(oCell.transform.position));

                oNewSpline.Build();

                oInterCellsSpline.Add(oNewSpline);
            }

            oPrevCell = oCell;
        }

        DestinationPathArray oDestinationPathArray = GetComponent<DestinationPathArray>();
        oDestCellsPath = new List<GridCell>();
        oDestinationCellsSpline = new List<UniSpline>();

        // Assumes the path has at least one cell; the last cell is where every destination spline
        // begins.
        GridCell oFromCell = oCellsPath[oCellsPath.Count - 1];
        HexagonalGrid oHexGrid = FindObjectOfType(typeof(HexagonalGrid)) as HexagonalGrid;

        // Destination points are already local, so they are added to the splines unconverted.
        // localToWorldMatrix turns them back to world space only for the cell lookup.
        foreach (Vector3 oPoint in oDestinationPathArray.points)
        {
            UniSpline oNewSpline = new UniSpline();

            oNewSpline.AppendPoint(transform.worldToLocalMatrix.MultiplyPoint(oFromCell.transform.position));
            oNewSpline.AppendPoint(
                transform.worldToLocalMatrix.MultiplyPoint(oFromCell.transform.position)
                + (oPoint - transform.worldToLocalMatrix.MultiplyPoint(oFromCell.transform.position)) / 2.0f // Get the middle of the two points and add an elevation
                + new Vector3(0.0f, HeightFactor, 0.0f));
            oNewSpline.AppendPoint(oPoint);

            oNewSpline.Build();

            oDestinationCellsSpline.Add(oNewSpline);

            Vector3 oDestPosition = transform.localToWorldMatrix.MultiplyPoint(oPoint);
            // Grid coordinates are the offsets from the grid's position along x and z. A point
            // outside any cell adds null, keeping this list aligned one to one with
            // oDestinationCellsSpline.
            oDestCellsPath.Add(oHexGrid.GetCellAtCoordinates(oDestPosition.x - oHexGrid.transform.position.x, oDestPosition.z - oHexGrid.transform.position.z));
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
