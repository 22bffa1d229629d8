/*
 * Builds and queries a grid of GridCell children laid out in columns, where odd columns are
 * shifted half a cell height along world z. CreateChilds destroys the existing children and
 * instantiates a cell at each column and row position whose downward raycast hits a recognised
 * ground tag. It stores each cell in a flat array at column * _NBRow + row. Awake refills that
 * array from the existing children, registers the grid in CavemenSingleton and raises
 * OnGridCellListFilled. Lookups turn local or screen positions into cells, grow areas by following
 * neighbour links, and GetMyNeighbors reads the six neighbours from the array according to the
 * column's parity.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.CavemanWars.Scripts.TowerDefence.Player.Grid;

/// <summary>
/// Hexagonal grid of <see cref="GridCell" />
/// </summary>
public class HexagonalGrid : MonoBehaviour
{
    public int _NBColumn = 0;
    public int _NBRow = 0;

    // The height of a cell
    public float _CellHeight = 0.0f;
    // The width of a cell
    public float _CellWidth = 0.0f;

    /// <summary>
    /// Together with _CellWidth, sets the column spacing to (_CellWidth + _InnerRectWidth) / 2,
    /// both when cells are placed and when coordinates are mapped back. For example, a width of 4
    /// and an inner width of 2 put columns 3 units apart.
    /// </summary>
    public float _InnerRectWidth = 0.0f;

    // The X position of the anchor (in world position)
    public float _AnchorPointX = 0.0f;
    // The Y position of the anchor (in world position)
    public float _AnchorPointY = 0.0f;
    // The X position of the anchor (in cell position)
    public float _AnchorCellX = 0.0f;
    // The Y position of the anchor (in cell position)
    public float _AnchorCellY = 0.0f;

    // The asset of the cell
    [SerializeField] private GridCell _Cell;

    // A array of GridCell
    [SerializeField] private GridCell[] oLocalGridCellList = null;


    private int _OldNBRow;
    private int _OldNBColumn;

    public MeshFilter CalibrationMesh { get; set; }
    public List<Vector3> CalibrationPoints { get; set; }

    public bool DisplayGridGizmo;
    public System.Action OnGridCellListFilled;
    /// <summary>
    /// Set after the fill callback, so code that subscribes too late can test this flag instead of
    /// waiting for the event.
    /// </summary>
    public bool CellListAlreadyFilled = false;

    private static Vector3 oBufferedPos;

    void OnDestroy()
    {
        CavemenSingleton.HexagonalGrid = null;
    }

    void Start()
    {
    }

    void Update()
    {
    }

    private void Awake()
    {
        CavemenSingleton.HexagonalGrid = this;

        _OldNBRow = _NBRow;
        _OldNBColumn = _NBColumn;

        // Uses the same column-major layout as CreateChilds, slot _XPos * _NBRow + _YPos.
        // Positions with no child cell stay null, which GetMyNeighbors relies on.
        oLocalGridCellList = new GridCell[_NBRow * _NBColumn];

        foreach (GridCell cell in GetComponentsInChildren<GridCell>())
        {
            oLocalGridCellList[cell._XPos * _NBRow + cell._YPos] = cell;
        }

        // Only handlers attached before this Awake runs are called.
        if (OnGridCellListFilled != null)
        {
            OnGridCellListFilled();
        }

        CellListAlreadyFilled = true;
    }

    /// <summary>
    /// Get the hexagonal coordinates from local coordinates
    /// </summary>
    /// <param name="x">The local X position </param>
    /// <param name="y"> The local Y position </param>
    /// <param name="row">Out Row index in the grid </param>
    /// <param name="column">Out Column index in the grid </param>
    public void LocalToHexgridCoordinate(float x, float y, out int row, out int column)
    {
        // Splits the plane into bands half a cell high and one column step wide. Row counts
        // half-heights at this stage and is halved at the end.
        row = (int)(y / (_CellHeight / 2.0f));
        column = (int)(x / (_CellWidth / 2.0f + _InnerRectWidth / 2.0f));

        float yi = y - row * (_CellHeight / 2.0f);
        float xi = x - column * (_CellWidth / 2.0f + _InnerRectWidth / 2.0f);

        // Cells on neighbouring columns are offset by half a height, so the slanted edge between
        // two columns leans one way or the other depending on parity. Flipping yi lets one test
        // serve both cases.
        if (((row ^ column) & 1) == 0)
        {
            yi = _CellHeight / 2.0f - yi;
        }

        // Moves the point to the next column when it lies beyond the slanted edge. With width 4,
        // inner 2 and height 2, point (2.9, 0.5) starts at column 0 and row 0. yi flips to 0.5,
        // the test reads 0.5 < 1.9, and the column becomes 1.
        column = (yi * (_CellWidth / 2.0f - _InnerRectWidth / 2.0f)) < (_CellHeight / 2.0f * (xi - _InnerRectWidth / 2.0f)) ? column + 1 : column;

        // Converts half-height bands to whole rows, rounding up where column and band parity
        // differ. In the example, the row becomes (0 + 1) / 2 = 0, which gives cell column 1, row
        // 0, centred at (3, 1).
        row = row + ((column ^ row) & 1);
        row = row / 2;
    }

    /// <summary>
    /// Get a cell from local position coordinate
    /// </summary>
    /// <param name="x">The local X poisition</param>
    /// <param name="y">The local Y position</param>
    /// <returns></returns>
    public GridCell GetCellAtCoordinates(float x, float y)
    {
        int _row = 0;
        int _column = 0;

        LocalToHexgridCoordinate(x, y, out _row, out _column);

        // x and y are offsets from the grid's position, with y taken along world z. The children
        // are scanned linearly, and the result is null when no cell sits at the computed column
        // and row, whether outside the grid or skipped by CreateChilds.
        foreach (Transform childTransform in transform)
        {
            GridCell childCell = childTransform.gameObject.GetComponent<GridCell>();

            if (childCell != null
                && childCell._XPos == _column
                && childCell._YPos == _row)
            {
                return childCell;
            }
        }

        return null;
    }

    private void GetCellsFromArea(Vector3 centerPosition, GridCell currentCell, float radius, ref HashSet<GridCell> cells)
    {
        // Flood fill through neighbour links. A neighbour is added, and expanded in turn, only
        // when its centre is within the radius. The set stops any cell from being expanded twice,
        // and cells reachable only through out-of-range cells are not found.
        foreach (GridCell neighbourCell in currentCell.NeighbourCells)
        {
            if (neighbourCell == null
               || cells.Contains(neighbourCell))
            {
                continue;
            }

            float distToCenter = (centerPosition - neighbourCell.transform.position).magnitude;

            if (distToCenter > radius)
            {
                continue;
            }

            cells.Add(neighbourCell);
            GetCellsFromArea(centerPosition, neighbourCell, radius, ref cells);
        }
    }

    public ICollection<GridCell> GetCellsFromArea(GridCell mainCell, float areaRadius)
    {
        var nearCells = new HashSet<GridCell>();
        // The main cell is included whatever the radius, so a radius of zero returns just that
        // cell.
        nearCells.Add(mainCell);

        GetCellsFromArea(mainCell.transform.position, mainCell, areaRadius, ref nearCells);

        return nearCells;
    }

    /// <summary>
    /// Get the grid cell in an area of a point
    /// </summary>
    /// <param name="position">The center </param>
    /// <param name="areaRadius">The radius</param>
    /// <returns>A list of <see cref="GridCell" /></returns>
    [System.Obsolete("Not optimized : use GetCellsFromArea(GridCell, float) instead")]
    public IList<GridCell> GetCellsFromArea(Vector3 position, float areaRadius)
    {
        IList<GridCell> cellList = new List<GridCell>();

        foreach (GridCell cell in GridCells())
        {
            // Unlike the flood fill, this finds every cell in range, connected or not, and it
            // excludes a cell lying exactly at areaRadius.
            if ((position - cell.transform.position).magnitude < areaRadius)
            {
                cellList.Add(cell);
            }
        }

        return cellList;
    }


    /// <summary>
    /// Iterate the list of <see cref="GridCell" />
    /// </summary>
    public IEnumerable<GridCell> GridCells()
    {
        // Lazily yields the children that carry a GridCell, in hierarchy order; other children are
        // skipped.
        foreach (Transform childTransform in transform)
        {
            GridCell childCell = childTransform.gameObject.GetComponent<GridCell>();

            if (childCell != null)
            {
                yield return childCell;
            }
        }
    }

    /// <summary>
    /// Each level recurses into all six neighbours without tracking visited cells, so the work
    /// grows about sixfold per level; the set only removes duplicates from the result. A deep of 0
    /// or 1 gives the direct neighbours only.
    /// </summary>
    public List<GridCell> GetNeighborCells(GridCell cell, int deep)
    {
        HashSet<GridCell> lRes = new HashSet<GridCell>();

        for (int i = 0; i < 6; i++)
        {
            if (cell.NeighbourCells[i] != null)
            {
                lRes.Add(cell.NeighbourCells[i]);
                if (deep > 1)
                {
                    lRes.UnionWith(GetNeighborCells(cell.NeighbourCells[i], deep - 1));
                }
            }
        }

        return new List<GridCell>(lRes);
    }

    #region find cell

    private Vector3? FromScreenToLocalGround(Vector2 position2d)
    {
        Camera camera = CavemenSingleton.CameraControllerInstance.gameObject.camera;
        if (null == camera)
        {
            return null;
        }

        Ray ray2 = camera.ScreenPointToRay(position2d);

        Vector3 o = ray2.origin;
        Vector3 n = new Vector3(0.0f, 1.0f, 0.0f);

        // The ground is the plane y = 0, and the ray meets it at distance -origin.y / direction.y.
        // A direction parallel to the ground never meets it and returns null.
        float vDotN = Vector3.Dot(n, ray2.direction);

        if (vDotN == 0.0f)
        {
            return null;
        }

        Vector3 _pointOnGround = ray2.GetPoint(-o.y / vDotN);

        // Subtracting the grid's position gives the offsets that GetCellAtCoordinates expects.
        _pointOnGround -= transform.position;

        return _pointOnGround;
    }

    public GridCell GetCellFromScreenCoordinates(Vector2 position2d)
    {
        Vector3? nullablePointOnGround = FromScreenToLocalGround(position2d);
        if (!nullablePointOnGround.HasValue)
        {
            return null;
        }

        Vector3 pointOnGround = nullablePointOnGround.GetValueOrDefault();

        // The grid's second axis is world z, so the ground point's z is passed as y.
        GridCell cellPointedAt = GetCellAtCoordinates(pointOnGround.x, pointOnGround.z);
        return cellPointedAt;
    }

    public GridCell GetClosestCellToPoint(Vector3 position)
    {
        IEnumerable<GridCell> cells = GridCells();
        GridCell bestCell = null;
        float bestDist = float.PositiveInfinity;

        foreach (GridCell cell in cells)
        {
            Vector3 interval = position - cell.transform.position;
            // Squared 3D distances keep the nearest cell the same without square roots; the height
            // difference counts too. The result is null when the grid has no cells.
            float sqrDist = interval.sqrMagnitude;

            if (sqrDist < bestDist)
            {
                bestCell = cell;
                bestDist = sqrDist;
            }
        }

        return bestCell;
    }

    public GridCell GetClosestCellToCenterScreen(Vector2 position2d)
    {
        Camera camera = CavemenSingleton.CameraControllerInstance.gameObject.camera;
        if (null == camera)
        {
            return null;
        }

        // position2d is not used here; the ray always goes through the viewport centre.
        Ray ray2 = camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));

        Vector3 o = ray2.origin;
        Vector3 n = new Vector3(0.0f, 1.0f, 0.0f);

        float vDotN = Vector3.Dot(n, ray2.direction);

        if (vDotN == 0.0f)
        {
            return null;
        }

        Vector3 _pointOnGround = ray2.GetPoint(-o.y / vDotN);

        // GetClosestCellToPoint works in world space, so unlike the screen lookup this point is
        // not made grid-local.
        GridCell cellPointedAt = GetClosestCellToPoint(_pointOnGround);
        return cellPointedAt;
    }
    #endregion

    public void RecomputeTerrainType()
    {
        foreach (Transform childTransform in transform)
        {
            GridCell childCell = childTransform.gameObject.GetComponent<GridCell>();

            RaycastHit outHit;
            // The ray starts half a unit above the cell. Ground tagged other than Forest, Plain or
            // Desert, or a miss, leaves the terrain type unchanged.
            if (Physics.Raycast(childTransform.position + new Vector3(0.0f, 0.5f, 0.0f), Vector3.down, out outHit))
            {
                if (outHit.collider.tag == "Forest")
                {
                    childCell.CellTerrainType = TerrainType.eForest;
                }
                else if (outHit.collider.tag == "Plain")
                {
                    childCell.CellTerrainType = TerrainType.ePlain;
                }
                else if (outHit.collider.tag == "Desert")
                {
                    childCell.CellTerrainType = TerrainType.eDesert;
                }
            }
        }
    }


    public void CreateChilds()
    {
        List<GameObject> oChildToDelete = new List<GameObject>();

        // Children are gathered into a list first and destroyed afterwards, so the transform being
        // enumerated is not changed during the loop.
        foreach (Transform oChildTransform in transform)
        {
            oChildToDelete.Add(oChildTransform.gameObject);
        }

        oChildToDelete.ForEach(delegate(GameObject child)
        {
            DestroyImmediate(child);
        }
        );

        oLocalGridCellList = new GridCell[_NBColumn * _NBRow];

        for (int i = 0; i < _NBRow; i++)
        {
            for (int j = 0; j < _NBColumn; j++)
            {
                // Columns are spaced (_CellWidth + _InnerRectWidth) / 2 apart along x, and odd
                // columns are raised half a height along z. With width 4, inner 2 and height 2,
                // column 1, row 0 sits at offset (3, 0, 1). y is fixed at 0, so the ray from 0.5
                // looks down onto ground below that height.
                Vector3 position = new Vector3(transform.position.x + j * ((_CellWidth - _InnerRectWidth) / 2.0f + _InnerRectWidth), 0.0f,
                    transform.position.z + i * _CellHeight + (j % 2) * _CellHeight / 2.0f);

                RaycastHit outHit;
                if (Physics.Raycast(position + new Vector3(0.0f, 0.5f, 0.0f), Vector3.down, out outHit))
                {
                    // A miss or an unrecognised tag leaves no cell and a null array slot. Mountain
                    // ground gets a cell but matches none of the branches below, so it keeps the
                    // Plain type.
                    if (outHit.collider.tag != "Mountain" && outHit.collider.tag != "Forest" && outHit.collider.tag != "Plain" && outHit.collider.tag != "Desert") continue;

                    GridCell newObj = Instantiate(_Cell, position + new Vector3(0.0f, 0.05f, 0.0f), Quaternion.identity) as GridCell;
                    newObj._XPos = j;
                    newObj._YPos = i;
                    newObj.HexGrid = this;
                    newObj.transform.parent = transform;


                    newObj.CellTerrainType = TerrainType.ePlain;
                    newObj._FreezePosition = position + new Vector3(0.0f, 0.05f, 0.0f);


                    if (outHit.collider.tag == "Forest")
                    {
                        newObj.CellTerrainType = TerrainType.eForest;
                    }
                    else if (outHit.collider.tag == "Plain")
                    {
                        newObj.CellTerrainType = TerrainType.ePlain;
                    }
                    else if (outHit.collider.tag == "Desert")
                    {
                        newObj.CellTerrainType = TerrainType.eDesert;
                    }


                    // The same slot formula Awake uses, column * _NBRow + row, so both ways of
                    // filling the array agree.
                    oLocalGridCellList[j * _NBRow + i] = newObj;
                }
            }
        }
    }

    // Give the six closest neighbor of a cell
    // Could they be not exist they are return in a Null form
    public GridCell[] GetMyNeighbors(GridCell cell)
    {
        // Six slots in a fixed order, with null for any neighbour out of bounds or missing from
        // the array. Odd columns sit half a height higher, so their side neighbours are at rows Y
        // and Y+1, while even columns use Y-1 and Y. For column 1, row 2, the slots are (0,3),
        // (1,3), (2,3), (2,2), (1,1) and (0,2).
        GridCell[] oNearestNeighborList = new GridCell[6];

        int XPos = cell._XPos;
        int YPos = cell._YPos;

        if (XPos % 2 == 1)
        {
            if (YPos + 1 < _NBRow && XPos - 1 >= 0) oNearestNeighborList[0] = oLocalGridCellList[(XPos - 1) * _NBRow + (YPos + 1)];
            if (YPos + 1 < _NBRow) oNearestNeighborList[1] = oLocalGridCellList[XPos * _NBRow + (YPos + 1)];
            if (YPos + 1 < _NBRow && XPos + 1 < _NBColumn) oNearestNeighborList[2] = oLocalGridCellList[(XPos + 1) * _NBRow + (YPos + 1)];
            if (XPos + 1 < _NBColumn) oNearestNeighborList[3] = oLocalGridCellList[((XPos + 1) * _NBRow) + YPos];
            if (YPos - 1 >= 0) oNearestNeighborList[4] = oLocalGridCellList[XPos * _NBRow + (YPos - 1)];
            if (XPos - 1 >= 0) oNearestNeighborList[5] = oLocalGridCellList[((XPos - 1) * _NBRow) + YPos];
        }
        else
        {
            if (XPos - 1 >= 0) oNearestNeighborList[0] = oLocalGridCellList[((XPos - 1) * _NBRow) + YPos];
            if (YPos + 1 < _NBRow) oNearestNeighborList[1] = oLocalGridCellList[XPos * _NBRow + (YPos + 1)];
            if (XPos + 1 < _NBColumn) oNearestNeighborList[2] = oLocalGridCellList[((XPos + 1) * _NBRow) + YPos];
            if (XPos + 1 < _NBColumn && YPos - 1 >= 0) oNearestNeighborList[3] = oLocalGridCellList[(XPos + 1) * _NBRow + (YPos - 1)];
            if (YPos - 1 >= 0) oNearestNeighborList[4] = oLocalGridCellList[XPos * _NBRow + (YPos - 1)];
            if (XPos - 1 >= 0 && YPos - 1 >= 0) oNearestNeighborList[5] = oLocalGridCellList[(XPos - 1) * _NBRow + (YPos - 1)];
        }

        return oNearestNeighborList;
    }
}
