/*
 * Death by piercing: enabling it fires DIED and then REALLY_DIED immediately, and Update only
 * checks whether the game flow is in progress.
 */
using UnityEngine;

public class CharacterControllerPiercingDeath : AbstractCharacterController 
{
	void OnEnable()
	{
		Character.FireCharacterEvent(Character.ECharacterEventType.E_CHARACTER_EVENT_DIED);
		Character.FireCharacterEvent(Character.ECharacterEventType.E_CHARACTER_EVENT_REALLY_DIED);
	}

	void Update()
	{
		if(!CavemenSingleton.InGameFlow.InGame)
		{
			return;
		}
	}
	
	protected override void SpecificAwake()
	{
	}

	public void StopFx()
	{
		
	}

	public override void SpecificOnPause()
	{
		
	}
	public override void SpecificOnResume()
	{
		
	}
}
