/*
 * Marks the character as dying, disables its collider and plays a death animation. Once the
 * animation stops, it fires the DIED and then the REALLY_DIED event on every Update for as long as
 * this controller stays enabled.
 */
using UnityEngine;

public class CharacterControllerDiedAndContinue : AbstractCharacterController 
{
	void OnEnable()
	{
		Character.CharacterState = Character.ECharacterState.E_CHARACTER_STATE_DYING;

		collider.enabled = false;

        _anim.Play();
	}

    [SerializeField] private Animation _anim;

	// Update is called once per frame
	private void Update () 
	{
		if (!_anim.isPlaying)
		{
			Character.FireCharacterEvent(Character.ECharacterEventType.E_CHARACTER_EVENT_DIED);
			Character.FireCharacterEvent(Character.ECharacterEventType.E_CHARACTER_EVENT_REALLY_DIED);
		}
	}

	public override void SpecificOnPause()
	{

	}
	public override void SpecificOnResume()
	{

	}
}
