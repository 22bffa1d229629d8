/*
 * On enable, fires DIED and then REALLY_DIED for its character at once; Update does nothing beyond
 * returning when the game is not in progress.
 */
using UnityEngine;

public class CharacterControllerIceDeath : AbstractCharacterController 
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
