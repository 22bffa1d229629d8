/*
 * Recognizes a downward swipe made while a power is selected in the deck. When the swipe
 * qualifies, it starts a global rain of that power centred on the swipe's average position. Start
 * subscribes the four input handlers. Begin resets state and records the first point, each move
 * rejects any upward step and sums positions, and end checks length and direction before
 * averaging. A failure lasts until the next accepted begin, so later moves and the end do nothing.
 */
using UnityEngine;

public class DoubleSlideDownGesture : Gesture
{
	[SerializeField]
	private float GestureLibertyAngleFromYAxis = 45f;

	[SerializeField]
	private float MinimumGestureLength = 50f;

	[SerializeField]
	private float _radius = 20;
	[SerializeField]
	private float _durationRain = 5;
	[SerializeField]
	private int _nbBulletRain = 50;

	private bool _waitForDisapear = false;
	private float _currentTimeBeforeDisapear = 0;
	private float _timeBeforeDisapear = 0.9f;

	private Vector2 _startingPointGesture = Vector2.zero;
	private Vector2 _endPointGesture = Vector2.zero;
	private Vector2 _lastPointGesture = Vector2.zero;
	private Vector2 _midPointGesture = Vector2.zero;
	private int _gestureCount = 0;

	private bool _registeredOnExitScene;

	/// <summary>
	/// Shared by every instance; when false, each gesture fails at begin.
	/// </summary>
	private static bool _doubleSlideDownEnabled = true;
		
	public static bool DoubleSlideDownEnabled
	{
		get { return _doubleSlideDownEnabled; }
		set { _doubleSlideDownEnabled = value; }
	}

	private void Start()
	{
		Init();

		_registeredOnExitScene = true;
		CavemenSingleton.InGameInputController.weaponDoubleSlideEvents.begin += OnGestureBegin;
		CavemenSingleton.InGameInputController.weaponDoubleSlideEvents.move += OnGestureMove;
		CavemenSingleton.InGameInputController.weaponDoubleSlideEvents.cancel += OnGestureCancel;
		CavemenSingleton.InGameInputController.weaponDoubleSlideEvents.end += OnGestureEnd;
	}

	private void OnDestroy()
	{
		if ( _registeredOnExitScene )
		{
			OnStartExitScene();
		}
	}

	private void OnStartExitScene()
	{
		// Cleared first so OnDestroy does not unsubscribe a second time; the null check covers a
		// controller that is already gone at teardown.
		_registeredOnExitScene = false;
		if( CavemenSingleton.InGameInputController != null )
		{
			CavemenSingleton.InGameInputController.weaponDoubleSlideEvents.begin -= OnGestureBegin;
			CavemenSingleton.InGameInputController.weaponDoubleSlideEvents.move -= OnGestureMove;
			CavemenSingleton.InGameInputController.weaponDoubleSlideEvents.cancel -= OnGestureCancel;
			CavemenSingleton.InGameInputController.weaponDoubleSlideEvents.end -= OnGestureEnd;
		}
	}

	private bool OnGestureBegin()
	{
		if( !DoubleSlideDownEnabled || !_deck.IsSomethingSelected() )
		{
			GestureFailure();
			return false;
		}

		Reset();
		
		_startingPointGesture = GetCurrentGesturePosition();
		_lastPointGesture = _startingPointGesture;	

        return true;
	}

	private void OnGestureCancel()
	{
		GestureFailure();
	}

	private void OnGestureMove()
	{
		if( IsGestureFailed )
		{
			return;
		}

		Vector2 currentpos = GetCurrentGesturePosition();
		// Any step where y grows marks the gesture failed; that point is still recorded, but later
		// moves return early.
		if (currentpos.y > _lastPointGesture.y)
		{
			GestureFailure();
		}
		_lastPointGesture = currentpos;
		// Running sum of move positions, divided by _gestureCount in OnGestureEnd to give the rain
		// centre.
		_midPointGesture += _lastPointGesture;

		_gestureCount++;
	}

	private void OnGestureEnd()
	{
		_endPointGesture = GetCurrentGesturePosition();

		// The end-point check runs even without moves; the end point then stands for the mean.
		if (!IsGestureFailed && CheckGesture())
		{
			_midPointGesture = _gestureCount > 0 ? _midPointGesture / _gestureCount : _endPointGesture;
			if( _deck.GetSelectedPower() != null)
			{	
				_deck.GetSelectedPower().StartRain(PowerController.EPowerType.E_GLOBAL, _midPointGesture, _radius, _durationRain, _nbBulletRain);
			}

			Debug.Log("Double slide down gesture");
		}
	}

	protected override void Reset()
	{
		base.Reset();
		_gestureCount = 0;
		_startingPointGesture = Vector2.zero;
		_endPointGesture = Vector2.zero;
		_lastPointGesture = Vector2.zero;
		_midPointGesture = Vector2.zero;
	}
	
	private bool CheckGesture()
	{
		Vector2 gesture = _endPointGesture - _startingPointGesture;
		
		// Rejects swipes shorter than MinimumGestureLength or ending higher than they started.
		if (gesture.magnitude < MinimumGestureLength || _startingPointGesture.y < _endPointGesture.y)
		{
			return false;
		}

		gesture.Normalize();
		
		Vector2 idealGesture = - Vector2.up;

		// Example: start (100,200) and end (130,160) give (30,-40), length 50; normalized
		// (0.6,-0.8), the dot with (0,-1) is 0.8, and acos gives about 36.9 degrees, under 45, so
		// the swipe is accepted.
		float dotProduct = Vector2.Dot(gesture, idealGesture) / ( gesture.magnitude * idealGesture.magnitude );

		float angle = Mathf.Acos(dotProduct) * Mathf.Rad2Deg;

		bool isEnought = (Mathf.Abs(angle) < GestureLibertyAngleFromYAxis);

		return isEnought;
	}
}
