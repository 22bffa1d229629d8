/*
 * Keeps a character idle for a number of game turns, then picks its next controller. OnEnable
 * subscribes to the TurnManager's new-turn event and sets the wait from the character's state;
 * OnDisable unsubscribes, so only the active controller counts turns. Each new turn lowers the
 * count, and at zero a walking character moves on, a character heading to its shoot zone keeps
 * walking, and a shooting one either shoots or shoots and dies.
 */
using UnityEngine;
using Assets.CavemanWars.Scripts.TowerDefence.Player.Grid;

public class CharacterControllerWaitNextTurn : AbstractCharacterController
{
    public int TurnToWait;

    /// <summary>
    /// Extra turns added when the character waits on a desert cell.
    /// </summary>
    [SerializeField] private int _desertTurnMalus;

    public override void SpecificOnPause()
    {
        
    }
    
    public override void SpecificOnResume()
    {

    }

    void Start()
    {

	}

    void Update()
    {

    }

    void OnEnable()
    {
        TurnManager om = CavemenSingleton.TurnManager;
        if (om != null)
        {
            om.OnNewTurn += OnNewTurn;
        }

        if (Character.CharacterState == Character.ECharacterState.E_CHARACTER_STATE_WALKING || 
            Character.CharacterState == Character.ECharacterState.E_CHARACTER_STATE_WALKING_TOSHOOTZONE)
        {
            // A walker waits one turn plus its own delay: with a delay of 1 and a desert malus of
            // 2, it waits 4 turns on desert and 2 elsewhere; states other than walking and
            // shooting keep the previous value.
            TurnToWait = 1 + Character.TurnToWaitBetweenMove;
            if(Character.CurrentGridCell != null 
                && Character.CurrentGridCell.CellTerrainType == TerrainType.eDesert)
                TurnToWait += _desertTurnMalus;
        }
        else if (Character.CharacterState == Character.ECharacterState.E_CHARACTER_STATE_SHOOTING)
            TurnToWait = 1;
    }

    void OnNewTurn()
    {
        TurnToWait--;
        if (TurnToWait <= 0)
        {
            if (Character.CharacterState == global::Character.ECharacterState.E_CHARACTER_STATE_WALKING)
            {
                // When the next cell is occupied the controller stays; the count is already at or
                // below zero, so the move is tried again on every later turn.
                if (GetComponent<CharacterControllerWalking>().CanMove())
                    Character.controller.SetNextController<CharacterControllerWalking>();
            }
            else if (Character.CharacterState == global::Character.ECharacterState.E_CHARACTER_STATE_WALKING_TOSHOOTZONE)
            {
                Character.controller.SetNextController<CharacterControllerWalking>();
            }

            // Checked separately from the walking branches because the state does not change
            // within this method.
            if (Character.CharacterState == Character.ECharacterState.E_CHARACTER_STATE_SHOOTING)
            {
                if (Character.DieWhenShooting)
                {
                    Character.controller.SetNextController<CharacterControllerShootAndDie>();
                }
                else
                {
                    // Faces the hut before the shooting controller starts.
                    GetComponent<CharacterOrientation>().SetOrientationFromPosition(transform.position, CavemenSingleton.Hut.transform.position);
                    Character.controller.SetNextController<CharacterControllerShooting>();
                }
            }
        }
    }

    void OnDisable()
    {
        TurnManager om = CavemenSingleton.TurnManager;
        if (om != null)
        {
            // Matches the subscription in OnEnable so a disabled controller does not react to
            // turns.
            om.OnNewTurn -= OnNewTurn;
        }
    }
}
