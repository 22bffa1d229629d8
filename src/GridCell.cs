using UnityEngine;
using System.Collections.Generic;
using Assets.CavemanWars.Scripts.TowerDefence.Player.Grid;

/// <summary>
/// One hexagon of the HexagonalGrid, made by HexagonalGrid.CreateChilds: its column (_XPos) and row
/// (_YPos), its terrain and the character standing on it.
/// </summary>
public class GridCell : MonoBehaviour
{
  public int _XPos;
  public int _YPos;
  public Vector3 _FreezePosition;

  [SerializeField]
  private HexagonalGrid _hexGrid;
  [SerializeField]
  private TerrainType _cellTerrainType = TerrainType.ePlain;

  private Character _currentCharacter;
  private List<GridCell> _neighbourCells;

  public HexagonalGrid HexGrid
  {
    get { return _hexGrid; }
    set
    {
      _hexGrid = value;
      _neighbourCells = null;
    }
  }

  public TerrainType CellTerrainType
  {
    get { return _cellTerrainType; }
    set { _cellTerrainType = value; }
  }

  /// <summary>
  /// The character holding this cell, or null when it is free. Character.CurrentGridCell keeps it.
  /// </summary>
  public Character CurrentCharacter
  {
    get { return _currentCharacter; }
    set { _currentCharacter = value; }
  }

  /// <summary>
  /// The six neighbours in HexagonalGrid.GetMyNeighbors' slot order, null where the grid has no
  /// cell. Read from the grid on first use, once the grid has indexed its cells.
  /// </summary>
  public List<GridCell> NeighbourCells
  {
    get
    {
      if (_neighbourCells == null)
      {
        _neighbourCells = new List<GridCell>(_hexGrid.GetMyNeighbors(this));
      }
      return _neighbourCells;
    }
  }
}
