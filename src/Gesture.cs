/*
 * Base for swipe gestures, holding the deck reference set by Init, a failure flag that Reset
 * clears, and the cursor's screen position; GestureFailure sets the flag and raises the static
 * OnGestureFailure shared by all gestures.
 */
using UnityEngine;

public abstract class Gesture : MonoBehaviour
{	
	[SerializeField]
	protected PowerController.EPowerType LinkedPowerType;

	protected DeckManager _deck;

	public static System.Action OnGestureFailure;

	protected bool IsGestureFailed
	{
		get;
		private set; 
	}

	private InGameCursor _cursor = InGameCursor.Instance;

	protected void Init()
	{
		_deck = CavemenSingleton.DeckManager;
	}

	protected void GestureFailure()
	{
		IsGestureFailed = true;
		if (OnGestureFailure != null)
		{
			OnGestureFailure();
		}
	}

	protected virtual void Reset()
	{
		IsGestureFailed = false;
	}

	protected Vector2 GetCurrentGesturePosition()
	{
		return _cursor.ScreenSpacePosition;
	}
}
