/*
 * Shows a forest or desert icon over a character for the terrain of its current grid cell, and
 * raises the static OnCharacterChangeTerrain event whenever the printed terrain changes.
 * PrintTerrainFeedback acts only when the cell's terrain differs from the last one printed, which
 * is held in _prevTerrainType. While the turn manager locks the turn, the desert icon is shown
 * whatever the terrain. Unlocking restores the terrain icons, and the character's real death hides
 * both icons and resets the remembered terrain.
 */
using UnityEngine;
using Assets.CavemanWars.Scripts.TowerDefence.Player.Grid;

public class CharacterIconsFeedback : MonoBehaviour
{
    public static event CharacterChangeTerrain OnCharacterChangeTerrain;
    public delegate void CharacterChangeTerrain( TerrainType terrainType, Character ch);

    [SerializeField]
    private GameObject _forestIcone;
    [SerializeField]
    private GameObject _desertIcone;

    private Character _character;
    public Character Character
    {
        get { return _character; }
    }

    private TerrainType _prevTerrainType;

    void Awake()
    {
        // Must come before the subscription below, which goes through the Character property.
        _character   = GetComponent< Character>();
        
        Character.SomethingHappenToThisCharacter    += ResetIcones;

        CavemenSingleton.TurnManager.OnTurnLocked   += ActivateSlowFeedback;
        CavemenSingleton.TurnManager.OnTurnUnlocked += DeactivateSlowFeedback;
    }

    public void PrintTerrainFeedback()
    {
        // A cell whose terrain equals the last one printed changes nothing, so repeated calls are
        // cheap and the event fires once per change.
        if( ( Character.CurrentGridCell != null ) && ( Character.CurrentGridCell.CellTerrainType != _prevTerrainType ) )
        {
            switch( Character.CurrentGridCell.CellTerrainType )
            {
                case  TerrainType.eForest:
                {
                    _forestIcone.SetActive( true);
                    _desertIcone.SetActive( false);
                    break;
                }
                case  TerrainType.eDesert:
                {
                    _forestIcone.SetActive( false);
                    _desertIcone.SetActive( true);
                    break;
                }
                // Plain and any other terrain show no icon.
                default:
                {
                    _forestIcone.SetActive( false);
                    _desertIcone.SetActive( false);
                    break;
                }
            }
            _prevTerrainType = Character.CurrentGridCell.CellTerrainType;
            if( OnCharacterChangeTerrain != null )
            {
                OnCharacterChangeTerrain( Character.CurrentGridCell.CellTerrainType, Character);
            }
        }
        else if( Character.CurrentGridCell == null )
        {
            // Without a cell both icons go off, but the remembered terrain is kept.
            _forestIcone.gameObject.SetActive( false);
            _desertIcone.gameObject.SetActive( false);
        }
    }

    /// <summary>
    /// Forces the desert icon while the turn is locked, whatever the cell.
    /// </summary>
    public void ActivateSlowFeedback()
    {
        _forestIcone.SetActive( false);
        _desertIcone.SetActive( true);
    }

    public void DeactivateSlowFeedback()
    {
        // Puts back the icon of the terrain last printed, then prints the terrain anew if it has
        // changed since.
        _forestIcone.SetActive( _prevTerrainType == TerrainType.eForest);
        _desertIcone.SetActive( _prevTerrainType == TerrainType.eDesert);
        PrintTerrainFeedback();
    }

    void ResetIcones( GameObject character, Character.ECharacterEventType eEventType)
    {
        if( eEventType == Character.ECharacterEventType.E_CHARACTER_EVENT_REALLY_DIED )
        {
            _forestIcone.SetActive( false);
            _desertIcone.SetActive( false);
            // Resetting to plain makes the next print on a forest or desert cell count as a change
            // and raise the event again.
            _prevTerrainType = TerrainType.ePlain;
        }
    }
}
