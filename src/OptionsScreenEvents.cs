/*
 * Drives the options menu. It covers music and sound volume (slider, on/off and plus/minus
 * buttons), a quality slider, the HUD side toggle and navigation to help, credits and the main
 * menu. The value properties treat volumes as 0..1 ratios and map them onto the slider range
 * _slidersMin.._slidersMax. Slider callbacks convert back and apply the volume unless a navigation
 * switch is in progress. onSwitchMiddle loads stored values with defaults, Refresh syncs the
 * buttons and the quality slider, and OnDisable synchronizes the settings.
 */
using Valbezo;
using Valbezo.Game;
using UnityEngine;


public class OptionsScreenEvents : MonoBehaviour {
 
  [SerializeField]
  private UIPanel _panelHelp;
  [SerializeField]
  private UIPanel _mainMenu;
  [SerializeField]
  private UIPanel _creditsMenu;
  [SerializeField]
  private UIPanel _optionsMenu;
  
  [SerializeField]
  private UISlider MusicSlide;
  [SerializeField]
  private UISlider SoundSlide;
  [SerializeField]
  private UISlider _QualitySlide;
  [SerializeField]
  private Color disabledColor;
  [SerializeField]
  private UILabel HUDOrientControlText;
  [SerializeField]
  private UILabel _QualityText;
  [SerializeField]
  private GameObject _sliderContainerQuality;
  [SerializeField]
  private UISprite _musicOffSprite;
  [SerializeField]
  private UISprite _soundOffSprite;
  [SerializeField]
  private GameObject _musicOnButton;
  [SerializeField]
  private GameObject _musicOffButton;
  [SerializeField]
  private GameObject _soundOnButton;
  [SerializeField]
  private GameObject _soundOffButton;
  [SerializeField]
  private float _slidersMin;
  /// <summary>
  /// This step is measured in ratio units, not raw slider units.
  /// </summary>
  [SerializeField]
  private float _plusMinusDelta = 0.05f;
  [SerializeField]
  private float _slidersMax = 1f;
  
  
  private float MusicSliderValue {
    get {
      return GetSliderValue(MusicSlide);
    }
    set {
      SetSliderValue(MusicSlide, value);
    }
  }
  private float SoundSliderValue {
    get {
      return GetSliderValue(SoundSlide);
    }
    set {
      SetSliderValue(SoundSlide, value);
    }
  }
  private float QualitySliderValue {
    get {
      return GetSliderValue(_QualitySlide);
    }
    set {
      SetSliderValue(_QualitySlide, value);
    }
  }
	
	void Start()
	{
		Refresh();
	}
	
	bool ToggleSound(UISlider slider) {
    bool wasActivated = false;
    // Any nonzero ratio counts as on. Muting sets 0, and unmuting always restores 0.5 rather than
    // the earlier level. The method returns true when the sound was switched on.
    if(GetSliderValue(slider).Equals(0f)) {
      SetSliderValue(slider, 0.5f);
      wasActivated = true;
    }else{
      SetSliderValue(slider, 0f);
    }
    Refresh();
    return wasActivated;
  }

  private void SetSliderValue(UISlider slider, float value) {
    // Mathf.Lerp clamps the ratio to 0..1, so plus/minus presses past either end stop at the
    // bounds. With a range of 0.2..1, a ratio of 0.5 gives a slider value of 0.6.
    var bumped = Mathf.Lerp(_slidersMin, _slidersMax, value);
    slider.sliderValue = bumped;
  }

  private float GetSliderValue(UISlider slider) {
    // This is the inverse of SetSliderValue: a slider value of 0.6 with a range of 0.2..1 gives
    // 0.4 / 0.8 = 0.5.
    return (slider.sliderValue - _slidersMin) / (_slidersMax - _slidersMin);
  }

	/// <summary>
	/// Uses the same mapping as GetSliderValue, but on the raw value that the slider callbacks pass
	/// in.
	/// </summary>
	private float ConvertSliderValueToRatio(float sliderValue) {
		return (sliderValue - _slidersMin) / (_slidersMax - _slidersMin);
  }

  private void OnMusicOffClick() {
    ToggleSound(MusicSlide);
	}

  private void OnMusicMinusClick() {
    MusicSliderValue -= _plusMinusDelta;
    Refresh();
	}

  private void OnMusicPlusClick() {
    MusicSliderValue += _plusMinusDelta;
    Refresh();
	}

  private void OnSoundOffClick() {
    ToggleSound(SoundSlide);
  }
  private void OnSoundPlusClick() {
    SoundSliderValue += _plusMinusDelta;
    Refresh();
  }
  private void OnSoundMinusClick() {
    SoundSliderValue -= _plusMinusDelta;
    Refresh();
  }

  private void OnQualityPlusClick() {
    int numVals = System.Enum.GetValues(typeof(QualityConfig)).Length;
    // One press moves the slider by one QualityConfig step, which is 1 / number of enum values.
    QualitySliderValue += 1f/numVals;
  }
  private void OnQualityMinusClick() {
    int numVals = System.Enum.GetValues(typeof(QualityConfig)).Length;
    QualitySliderValue -= 1f / numVals;
  }


	
	private void OnSliderSoundChange(float newval) {
    // While a navigation switch is in progress, slider changes only refresh the buttons and are
    // not applied as volume.
    if(!NavigationManager.IsSwitching)  {
		  AudioManager.SetVolume(ConvertSliderValueToRatio(newval));
    }
		Refresh();
	}
	
	private void OnSliderMusicChange(float newval) {
    if(!NavigationManager.IsSwitching) {
		  MusicManager.Instance.SetVolume(ConvertSliderValueToRatio(newval));
    }
		Refresh();
	}

  private void OnSliderQualityChange(float newval) {
    // The ratio times the step count gives the level. Subtracting 0.0001 maps a ratio of exactly 1
    // to the last index: with 4 values, 0.9999 × 4 truncates to 3. A ratio of 0 truncates to 0.
    int realQualityLevel = (int)((ConvertSliderValueToRatio(newval)-0.0001)*_QualitySlide.numberOfSteps);
    var qConf = (QualityConfig)System.Enum.GetValues(typeof(QualityConfig)).GetValue(realQualityLevel);
    QualityConfigSystem.Instance.CurrentConfig = qConf;
    // Label keys are 1-based, so level 0 uses OptionsMenu_Quality_1.
    _QualityText.GetComponent<UILabelValbezo>().KeyLoc = "OptionsMenu_Quality_" + ((int)realQualityLevel + 1);
  }

  private void OnBack() {
    NavigationManager.LaunchSwitchStatic(_optionsMenu, _mainMenu, ETransitionType.LEFT_TO_RIGHT);
  }
  private void OnCredits() {
    NavigationManager.LaunchSwitchStatic(_optionsMenu, _creditsMenu, ETransitionType.LEFT_TO_RIGHT);
  }
  private void OnHelp() {
    NavigationManager.LaunchSwitchStatic(_optionsMenu, _panelHelp, ETransitionType.RIGHT_TO_LEFT);
  }
	
	void onSwitchMiddle() {
		UserSettings us = UserSettings.Instance;
		float soundVolumeRatio;
		// A missing volume falls back to 0.5 without being stored, whereas a missing ScreenControl
		// value below is written back as "Left".
		bool hasSoundVolume = us.GetStoredValue(EEnvDict.Runtime, "SoundVolume", out soundVolumeRatio);
		if ( hasSoundVolume==false ) {
			soundVolumeRatio = 0.5f;
		}
		SoundSliderValue = soundVolumeRatio;
		// Only the sound ratio is also applied to NGUI's own UI sound volume.
		NGUITools.soundVolume = soundVolumeRatio;
		
		float musicVolumeRatio;
		hasSoundVolume = us.GetStoredValue(EEnvDict.Runtime, "MusicVolume", out musicVolumeRatio);
		if ( hasSoundVolume==false ) {
			musicVolumeRatio = 0.5f;
		}
		MusicSliderValue = musicVolumeRatio;

    string orientation;
    bool available = us.GetStoredValue(EEnvDict.Runtime, "ScreenControl", out orientation);
    if (!available) {
      orientation = "Left";
      us.SetStoredValue(EEnvDict.Runtime, "ScreenControl", orientation);
    }
    UpdateScreenControlsprite(orientation);
    
    Refresh();
	}

  private void SetMusicButtonState(bool on) {
    if(_musicOnButton != null) _musicOnButton.SetActive(on);
    if(_musicOffButton != null) _musicOffButton.SetActive(!on);
  }

  private void SetSoundButtonState(bool on) {
    if (_soundOnButton != null) _soundOnButton.SetActive(on);
    if (_soundOffButton != null) _soundOffButton.SetActive(!on);
  }
	
	void Refresh() {

    SetSoundButtonState(!SoundSliderValue.Equals(0f));
    SetMusicButtonState(!MusicSliderValue.Equals(0f));

	  int  numVals = System.Enum.GetValues(typeof(QualityConfig)).Length;
    _QualitySlide.numberOfSteps = numVals;
    if(QualityConfigSystem.Instance.ShowInSettings) {
      // Adding 0.49 places the slider inside its step's band. For config 2 of 4, 2.49 / 4 =
      // 0.6225, which OnSliderQualityChange maps back to level 2.
      double val = 0.49 + (int)QualityConfigSystem.Instance.CurrentConfig;
      QualitySliderValue = (float)(val / numVals);
    }else{
      // When quality is not shown in settings, the slider is hidden and never positioned.
      _sliderContainerQuality.SetActive(false);
    }

	}
  
  void onSwitchFinished () {

  }
	
	void OnDisable () {
		// Persists any changed settings whenever the screen is disabled.
		UserSettings.Instance.Synchronize();
	}
	
	void onClickHudControl(){
		string value;
    
    var us = UserSettings.Instance;

    // A stored "Left" switches to "Right"; any other stored value, or no stored value, switches to
    // "Left".
    if (us.GetStoredValue(EEnvDict.Runtime, "ScreenControl", out value)) {
      if (value == "Left") {
        us.SetStoredValue(EEnvDict.Runtime, "ScreenControl", "Right");
        UpdateScreenControlsprite("Right");
			} else {
        us.SetStoredValue(EEnvDict.Runtime, "ScreenControl", "Left");
        UpdateScreenControlsprite("Left");
			}
		} else {
      us.SetStoredValue(EEnvDict.Runtime, "ScreenControl", "Left");
      UpdateScreenControlsprite("Left");
		}
	}
	
	void UpdateScreenControlsprite(string newvalue){
		if(HUDOrientControlText!=null){
			// Only the exact value "Right" selects the right-side label; anything else shows the
			// left one.
			if(newvalue=="Right"){
 				HUDOrientControlText.GetComponent<UILabelValbezo>().KeyLoc="OptionsMenu_InterfacePosition_Right";
			}else{
				HUDOrientControlText.GetComponent<UILabelValbezo>().KeyLoc="OptionsMenu_InterfacePosition_Left";
			}
		}
	}
  private void OnSupportAMAClick() {
    Application.OpenURL("mailto:support@publisher.example?subject=Caveman%20Wars%20Android");
  }
}
