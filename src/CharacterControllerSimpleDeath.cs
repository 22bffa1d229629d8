/*
 * Plays a character's simple death. Enabling sets the dying state and turns off its collider,
 * Update waits for the animation time and then runs EndTimer once. EndTimer reports death at once
 * and sinks the body four units, and reports the final death when the SimpleMover finishes.
 */
using UnityEngine;
using Assets.CavemenWars.Scripts.Events;

public class CharacterControllerSimpleDeath : AbstractCharacterController
{
    public string   animationName;
    private SimpleMover _simpleMover;

    /// <summary>
    /// Speed handed to SimpleMover for the sinking move.
    /// </summary>
    public float    disapearingSpeed = 2.0f;

    private bool    _hasEnded        = false;
    private bool    _animating       = false;
    private float   _animTime        = 0.0f;
    private float _currentAnimTime = 0.0f;

    void Start()
    {
        _simpleMover = GetComponent<SimpleMover>();
    }

    void OnEnable()
    {
        _currentAnimTime = 0.0f;
        _animating       = true;
        
        Character.CharacterState = Character.ECharacterState.E_CHARACTER_STATE_DYING;
        // Disables collisions so a dying character can no longer be hit or block others.
        gameObject.collider.enabled = false;
        _hasEnded = false;
    }

    void Update()
    {
        if (CavemenSingleton.InGameFlow.InGame == false)
            return;

        if(_animating)
        {
            _currentAnimTime += Time.deltaTime;
            if(_currentAnimTime >= _animTime)
                _animating = false;
        }

        // _hasEnded guards EndTimer so the sinking move and DIED event happen once per activation.
        if (_animating == false && _hasEnded == false)
        {
            _hasEnded = true;
            EndTimer();
        }
    }

    private void EndTimer()
    {
        // Fetched again in case Start has not run yet on this object.
        _simpleMover                     = GetComponent<SimpleMover>();

        Vector3 position                 = new Vector3(transform.position.x, transform.position.y - 4, transform.position.z);
        _simpleMover.MoveTo(position, disapearingSpeed);
        // Subscribed after MoveTo, and removed in disapear, so reuse of the object does not stack
        // handlers.
        _simpleMover.hasFinishedEvent   += disapear;

        // DIED fires at the start of the sink; REALLY_DIED only follows once the move completes.
        Character.FireCharacterEvent(global::Character.ECharacterEventType.E_CHARACTER_EVENT_DIED);
    }

    private void disapear(GameObject sender)
    {
        _simpleMover.hasFinishedEvent -= disapear;

        Character.FireCharacterEvent(global::Character.ECharacterEventType.E_CHARACTER_EVENT_REALLY_DIED);
    }

    public override void SpecificOnPause()
    {
        
    }
    
    public override void SpecificOnResume()
    {

    }
}
