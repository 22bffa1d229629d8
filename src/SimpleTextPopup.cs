/*
 * Message popup that takes a title key and a description key. Opening it pauses an in-progress
 * game; OK or back closes it and resumes only if the game was not paused beforehand.
 */
using UnityEngine;

public class SimpleTextPopup : AbstractValbezoPopup {

	public UILabel titleLabel;
	public UILabel descLabel;

	bool _wasPausedBeforeShowPopup;

	private void OnClickOK() {
		OnFinish();
		if (InGameScene.IsInGame && !_wasPausedBeforeShowPopup) InGameScene.Resume();
	}

	public override void ShowPopup(params object[] args) {
		if (args == null) {
			return;
		}
		// With the wrong argument count it only logs; nothing is paused, and OK then relies on the
		// previous paused flag.
		if (args.Length != 2) {
			Debug.Log("I need a title and desc key loc");
		}
		else {

			titleLabel.GetComponent<UILabelValbezo>().KeyLoc = args[0] as string;
			descLabel.GetComponent<UILabelValbezo>().KeyLoc = args[1] as string;

			_wasPausedBeforeShowPopup = InGameScene.IsInGame && InGameScene.Paused;
			if (InGameScene.IsInGame) InGameScene.Pause();  
		}
	}

	public override void OnBackActionCalled() {
		OnClickOK();
	}
}
