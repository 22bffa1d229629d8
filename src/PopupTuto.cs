/*
 * Fills a tutorial popup's texts from an IPopupTuto and shows its button only for blocking
 * tutorials; OnClickOK then notifies the tutorial popup manager, runs the subclass hook, and
 * finally the callback stored by InitPopup.
 */
using UnityEngine;

public class PopupTuto : MonoBehaviour
{
	#region Serializable fields

	#region Texts
	[SerializeField]
	private UILabelValbezo _title;

	[SerializeField]
	private UILabelValbezo _desc;
	#endregion Texts

	#region Display
	[SerializeField]
	private UISprite _background;

	[SerializeField]
	private UIButton _button;
	#endregion Display

	#endregion Serializable fields


	#region Private fields
	private System.Action _callback;
	#endregion Private fields


	#region Property

	public UISprite Background { get { return _background; } }

	#endregion Property

	public void InitPopup(IPopupTuto tuto, System.Action callback)
	{
		_title.KeyLoc = tuto.KeyLocTitle;

		// The mouse variant needs both the tutorial flag and PC input, e.g. key "X" becomes
		// "X_Mouse".
		if (tuto.IsMouse && InputStateMachine.CurrentInputType == InputStateMachine.InputType.PC)
		{
			_desc.KeyLoc = tuto.KeyLocDesc+"_Mouse"; 
		}
		else{
			_desc.KeyLoc = tuto.KeyLocDesc; 
		}
	
		_callback = callback;

		// A popup without a button skips this.
		if(_button != null)
		{
			if(!tuto.Block)
			{
				_button.gameObject.SetActive(false);
			}
			else 
			{
				_button.gameObject.SetActive(true);
			}
		}

		ExtraInitPopup(tuto);
	}

	protected virtual void ExtraInitPopup(IPopupTuto tuto){}

	private void OnClickOK()
	{
		CavemenSingleton.TutorielPopupManager.PopupHasBeenDisplayed();

		ExtraOnFinish();

		// The callback may be null.
		if (_callback != null)
		{
			_callback();
		}
	}

	protected virtual void ExtraOnFinish(){}
}
