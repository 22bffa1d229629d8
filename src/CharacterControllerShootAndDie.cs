/*
 * Makes a character fly into the hut. On enable it sets the shooting state, faces the hut and
 * clears _hasShot. The first in-game FixedUpdate then builds a three-point spline from the current
 * position to the hut, and each step advances the cursor by speed times frame time. When the
 * cursor reaches the spline's length, the character enters the IN_THE_HUT state, fires the arrival
 * event, notifies OnAttackHutAction and hits the hut with its shoot damage. An explosion then
 * plays at a random point on the hut.
 */
using UnityEngine;
using System;

public class CharacterControllerShootAndDie : AbstractCharacterController 
{
	bool _hasShot;

	protected override void SpecificAwake()
	{
	}
	
	void OnEnable()
	{
		Character.CharacterState = Character.ECharacterState.E_CHARACTER_STATE_SHOOTING;

		// Cleared on every enable so each activation rebuilds the curve from wherever the
		// character is then.
		_hasShot = false;

		GetComponent<CharacterOrientation>().SetOrientationFromPosition( transform.position, CavemenSingleton.Hut.transform.position);
	}
	
	void InitCurve()
	{
		m_CursorOnSpline = 0;

		Hut hut = CavemenSingleton.Hut;
		
		Vector3 destPoint = hut.transform.position;
		
		oDestSpline = new UniSpline();
		oDestSpline.AppendPoint(Character.transform.position);
		// The middle point is halfway to the hut and raised one unit, which gives an arc; for
		// example, from (0,0,0) to a hut at (10,0,0) it is (5,1,0).
		oDestSpline.AppendPoint(Character.transform.position + (destPoint - Character.transform.position)/2f + new Vector3(0f, 1f,0f));
		oDestSpline.AppendPoint(destPoint);
		oDestSpline.Build();
		
		_hasShot = true;

	    float test = oDestSpline.Length;
	}
	
	private UniSpline oDestSpline;
	private float m_CursorOnSpline;

	[SerializeField]
	float _curveLenthRatio = 0.65f;
	
	void FixedUpdate ()
	{
		if(!CavemenSingleton.InGameFlow.InGame)
		{
			return;
		}
		if (!_hasShot)
		{
			InitCurve();
		}

		// Inside FixedUpdate, Unity returns the fixed timestep from Time.deltaTime, so the speed
		// is in distance per second along the spline.
		m_CursorOnSpline += Character.speedProperties.Speed * Time.deltaTime;
		BaseSpline.SplineIterator oIterator = oDestSpline.GetIterator();
		oIterator.SetOffset(m_CursorOnSpline);
		Vector3 vPosition = oIterator.GetPosition();
		Character.transform.position = vPosition;
			
		
		if (m_CursorOnSpline >= oDestSpline.Length)
		{
					
			Character.CharacterState = Character.ECharacterState.E_CHARACTER_STATE_IN_THE_HUT;
			Character.FireCharacterEvent(Character.ECharacterEventType.E_CHARACTER_EVENT_HAS_ARRIVED_END);

			if(OnAttackHutAction != null)
				OnAttackHutAction(Character.characterType);

			CavemenSingleton.Hut.Hit(Character.ShootProperties.DamageProperties);

			Vector3 randomHitPosition = CavemenSingleton.Hut.GetRandomHitPosition();
			// Moves the explosion 0.5 along z from the chosen hut position.
			randomHitPosition.z += 0.5f;
			PlayExplosionFX(randomHitPosition);
		}
	}

    /// <summary>
    /// Plays only when a prefab is set and the pooled instance has a SimpleFx; on completion the
    /// instance is handed back through AutoDispose, so it also needs an AutoDisposablePooledObject.
    /// </summary>
    void PlayExplosionFX(Vector3 position)
    {
        if (_shootExplosionPrefab == null)
            return;

        var shootExplosionInstance = CavemenSingleton.FXManagerInstance.GetInstanceByPrefab(_shootExplosionPrefab.gameObject);

        if (shootExplosionInstance != null && shootExplosionInstance.GetComponent<SimpleFx>())
        {
            var shootExplosion = shootExplosionInstance.GetComponent<SimpleFx>();
            shootExplosion.transform.position = position;

            shootExplosion.StartFx(delegate(GameObject f)
            {
                f.GetComponent<AutoDisposablePooledObject>().AutoDispose();
            });
        }
    }

	[SerializeField]
	SimpleFx _shootExplosionPrefab;
	
	/// <summary>
	/// Static, so one subscriber hears every character that reaches the hut, receiving its
	/// character type.
	/// </summary>
	public static Action<Character.ECharacterType> OnAttackHutAction;

	public override void SpecificOnPause()
	{
		
	}
	public override void SpecificOnResume()
	{
		
	}
}
