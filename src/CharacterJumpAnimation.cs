/*
 * Scales a jump animation's playback speed so that its landing moment matches the time the
 * character needs to cover a jump curve at its current speed.
 */
using UnityEngine;

public class CharacterJumpAnimation : MonoBehaviour
{
	[SerializeField]
	private Animation _jumpAnimation;

	private float _baseAnimationDuration;

    private Character _character;

    [SerializeField]
    private float _landRatioInAnim   = 0.81f; 


	/// <summary>
	/// Landing sits at _landRatioInAnim of the clip. With a 1 s clip and a ratio of 0.81, landing
	/// comes at 0.81 s; a 10-unit curve at speed 20 takes 0.5 s, so every state plays at 1.62. A
	/// speed of 0 makes the duration infinite and the rate 0.
	/// </summary>
	public void SetCurveLength( float curveLength)
	{
		// _character is set in Start, so calls made before then do nothing.
		if( _jumpAnimation == null || _character == null ) {return;}
		float speed		           			= _character.speedProperties.Speed;
		float wantedDuration	   		    = curveLength / speed;
        float wantedLandingAnimationDuration= _baseAnimationDuration * _landRatioInAnim;

		float ratio				   		    = wantedLandingAnimationDuration / wantedDuration;

		foreach( AnimationState animationState in _jumpAnimation )
		{
			animationState.speed	        = ratio;
		}
	}

	public void Play()
	{
		if( _jumpAnimation != null )
		{
			_jumpAnimation.Stop();
			_jumpAnimation.Play();
		}
	}

	public void Stop()
	{
		if( _jumpAnimation != null )
		{
			_jumpAnimation.Rewind();
			_jumpAnimation.Stop(); 
		}
	}

	public void Reset()
	{
		if( _jumpAnimation != null )
		{
			foreach( AnimationState animationState in _jumpAnimation )
			{
				animationState.enabled		= true;
				animationState.time			= 0;
				animationState.weight		= 1;
				// Sampling at time 0 with full weight poses the model on the first frame, and
				// disabling the state afterwards keeps it from playing.
				_jumpAnimation.Sample();
				animationState.enabled		= false;
			}
		}
	}

	// Use this for initialization
	void Start ()
    {
		_character		= GetComponent< Character>();

		if( _jumpAnimation != null )
		{
			_baseAnimationDuration			= _jumpAnimation.clip.length;
		}
	}
}
