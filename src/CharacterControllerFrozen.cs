/*
 * Freezes a character for FreezeTime seconds, one by default. While enabled it can swap a
 * renderer's material, show an ice block and play a looping freeze effect. Only unpaused frames
 * advance the timer; when it runs out, the freeze effect stops, the end effect plays and control
 * goes back to TypeOfPreviousController. OnDisable restores the material and hides the ice block,
 * so how visuals are cleaned up depends on when this component is disabled.
 */
using UnityEngine;
using System;

public class CharacterControllerFrozen : AbstractCharacterController
{
	void OnEnable()
	{
		_currentFrozenTime = 0f;

		if (_frozenReplacementMaterial != null && _rendererToReplaceMaterial != null)
		{
			// The old material is kept only when both fields are set; otherwise _oldMaterial is
			// nulled so OnDisable restores nothing.
			_oldMaterial = _rendererToReplaceMaterial.material;
			_rendererToReplaceMaterial.material = _frozenReplacementMaterial;
		}
		else
		{
			_oldMaterial = null;
		}

		if (_iceblockObject != null)
			_iceblockObject.SetActive(true);

		if( _duringFreezeFx != null)
		{
			_duringFreezeFx.gameObject.SetActive(true);
			// Each effect hides its own GameObject through the completion callback when it
			// finishes.
			_duringFreezeFx.StartFx(delegate(GameObject _fx){
				_fx.gameObject.SetActive(false);
			});
		}
	}

	void Update()
	{
		if(InGameScene.Paused)
		{
			return;
		}

		_currentFrozenTime += Time.deltaTime;

		if (_currentFrozenTime >= _freezeTime)
		{
			if( _duringFreezeFx != null && _duringFreezeFx.Playing)
			{
				_duringFreezeFx.StopFx();
			}

			if ( _endFreezeFx != null)
			{
				_endFreezeFx.gameObject.SetActive(true);
				_endFreezeFx.StartFx(delegate(GameObject _fx){
					_fx.gameObject.SetActive(false);
				});
			}
			Character.controller.SetNextController( TypeOfPreviousController);
		}
	}

	void OnDisable()
	{
		if (_oldMaterial != null)
			_rendererToReplaceMaterial.material = _oldMaterial;

		if (_iceblockObject != null)
			_iceblockObject.SetActive(false);
	}
	
	[SerializeField]
	Material _frozenReplacementMaterial;
	[SerializeField]
	Renderer _rendererToReplaceMaterial;
	Material _oldMaterial;
	[SerializeField]
	GameObject _iceblockObject;
	
	[SerializeField]
	SimpleFx _duringFreezeFx;
	[SerializeField]
	SimpleFx _endFreezeFx;

	private System.Type _typeOfPreviousController;
	
	private float _currentFrozenTime;

	private float _freezeTime = 1f;
	
	public System.Type TypeOfPreviousController
	{
		get{return _typeOfPreviousController;}
		set{_typeOfPreviousController = value;}
	}
	
	public float FreezeTime
	{
		get{return _freezeTime;}
		set{_freezeTime = value;}
	}

	public override void SpecificOnPause()
	{
		
	}
	public override void SpecificOnResume()
	{
		
	}
}
