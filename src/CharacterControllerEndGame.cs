/*
 * End-of-mission controller, activated by Character with the victory flag and the type of the
 * controller that was running before. While its delay flag is set and the game is not paused, it
 * counts frame time and, once the delay is reached, switches the character back to that previous
 * controller. OnEnable clears the flag and the timer, and the continue events are subscribed only
 * while this controller is enabled.
 */
using UnityEngine;
using System;

public class CharacterControllerEndGame : AbstractCharacterController
{
	void OnEnable()
	{
		WaveManager.ContinueHasBeenUsedEvent += ContinueHasBeenUsed;
		WaveManager.ContinueHasBeenUsedAndFreezeDelayHavePassedEvent += ContinueHasBeenUsedAndFreezeDelayHavePassedEvent;
		
		_inRandomDelay = false;
		_randomDelayTimeAccu = 0f;
	}
	
	void OnDisable()
	{
		WaveManager.ContinueHasBeenUsedEvent -= ContinueHasBeenUsed;
		WaveManager.ContinueHasBeenUsedAndFreezeDelayHavePassedEvent -= ContinueHasBeenUsedAndFreezeDelayHavePassedEvent;
	}

	private System.Type _typeOfPreviousController;
	public bool victory;
	
	public System.Type TypeOfPreviousController
	{
		get{return _typeOfPreviousController;}
		set{_typeOfPreviousController = value;}
	}
	
	string _currentAnimationName = string.Empty;

	bool _inRandomDelay;
	float _randomDelayTimeAccu;

	/// <summary>
	/// Delay in seconds; at 60 frames per second, the check that uses &gt;= is met after about 300
	/// unpaused frames.
	/// </summary>
	float _randomDelayTime = 5f;
	
	void Update()
	{
		if(InGameScene.Paused)
		{
			return;
		}
		if (_inRandomDelay)
		{
			_randomDelayTimeAccu += Time.deltaTime;

			if (_randomDelayTimeAccu >= _randomDelayTime)
			{
				_inRandomDelay = false;
				_randomDelayTimeAccu = 0f;
				Character.controller.SetNextController(TypeOfPreviousController);
			}
		}
	}
	
	void ContinueHasBeenUsed()
	{
	}
	
	void ContinueHasBeenUsedAndFreezeDelayHavePassedEvent()
	{
	}

	public override void SpecificOnPause()
	{
		
	}
	public override void SpecificOnResume()
	{
		
	}
}
