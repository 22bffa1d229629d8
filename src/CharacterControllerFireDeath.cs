/*
 * Immediate death: as soon as it is enabled it fires DIED and then REALLY_DIED for its character,
 * without waiting for an animation.
 */
using UnityEngine;

public class CharacterControllerFireDeath : AbstractCharacterController 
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
	public void StopFx()
	{
		
	}

	protected override void SpecificAwake()
	{
	}

	public override void SpecificOnPause()
	{
		
	}
	public override void SpecificOnResume()
	{
		
	}
}
