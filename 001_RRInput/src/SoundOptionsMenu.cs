/*
 * Lets players set four volume levels on sliders that run from 0 to 100. Each change is written to
 * the settings and applied at once, and the settings are saved when backing out. Slider positions
 * convert to and from stored values through one property per slider: music, SFX and voice over are
 * linear, while master uses a fourth-power curve. Show loads the stored values into the sliders
 * before opening the menu for the pausing player.
 */
using BradaNo.Tools;
using UnityEngine;

public class SoundOptionsMenu : GUIMenu
{
	[SerializeField] private GUISlider masterVolumeSlider;					//The master volume slider
	[SerializeField] private UILabel masterVolumeSliderLabel;				//The master volume slider label

	[SerializeField] private GUISlider musicVolumeSlider;					//The music volume slider
	[SerializeField] private UILabel musicVolumeSliderLabel;				//The music volume slider label

	[SerializeField] private GUISlider sfxVolumeSlider;						//The SFX volume slider
	[SerializeField] private UILabel sfxVolumeSliderLabel;					//The SFX volume slider label

	[SerializeField] private GUISlider voiceOverVolumeSlider;				//The voice over volume slider
	[SerializeField] private UILabel voiceOverVolumeSliderLabel;			//The voice over volume slider label

	/// <summary>
	/// Master slider position p maps to (p/100)^4, so 50 gives 0.0625 and the lower half of the
	/// slider covers the quietest sixteenth of the range.
	/// </summary>
	private const float volumeAttenutationExponent = 4f;

	private const int maxVolume = 100;

	protected override void AttemptInitializeGUIPopup()
	{
		base.AttemptInitializeGUIPopup();
		masterVolumeSlider.onValueChange += MasterVolumeSliderChanged;
		// maxVolume + 1 steps give one step per integer value from 0 to 100.
		masterVolumeSlider.numberOfSteps = maxVolume + 1;

		musicVolumeSlider.onValueChange += MusicVolumeSliderChanged;
		musicVolumeSlider.numberOfSteps = maxVolume + 1;

		sfxVolumeSlider.onValueChange += SFXVolumeSliderChanged;
		sfxVolumeSlider.numberOfSteps = maxVolume + 1;

		voiceOverVolumeSlider.onValueChange += VoiceOverVolumeSliderChanged;
		voiceOverVolumeSlider.numberOfSteps = maxVolume + 1;
	}

	public void Show()
	{
		UpdateMasterVolumeSlider();
		UpdateMusicVolumeSlider();
		UpdateSFXVolumeSlider();
		UpdateVoiceOverVolumeSlider();

		// Uses slot 4 unless the pausing player is found in the current mode; slot 4 is always
		// enabled as well.
		int defaultPlayerIndex = 4;

		RRPlayer playerWhoPaused = Manager<RROverseer>.Instance.PlayerWhoPaused;
		if (playerWhoPaused != null && RRGameMode.Current != null)
		{
			int index = RRGameMode.Current.Players.IndexOf(playerWhoPaused);
			if (index != -1)
				defaultPlayerIndex = index;
		}

		bool[] playerInputs = new bool[5];
		playerInputs[4] = true;
		playerInputs[defaultPlayerIndex] = true;
		ShowInternal(null, playerInputs, false);
	}

	private float MasterVolumeControlValue
	{
		get
		{
			return Mathf.Pow((float)masterVolumeSlider.Value / maxVolume, volumeAttenutationExponent);
		}
		set
		{
			// Inverse of the getter: a stored 0.0625 has a fourth root of 0.5, giving 50. Rounding
			// to whole steps means a stored value can come back slightly different.
			masterVolumeSlider.Value = Mathf.RoundToInt(maxVolume * Mathf.Pow(value, 1f / volumeAttenutationExponent));
		}
	}

	/// <summary>
	/// The event's value is ignored and re-read through the property. The change is applied now but
	/// saved only in BackClicked.
	/// </summary>
	private void MasterVolumeSliderChanged(int value)
	{
		float val = MasterVolumeControlValue;
		UpdateMasterVolumeSliderLabel();
		SavedDataManager.Settings.masterVolume = val;
		QualitySettingsManager.ApplySoundSettings();
	}

	private void UpdateMasterVolumeSlider()
	{
		MasterVolumeControlValue = SavedDataManager.Settings.masterVolume;
		UpdateMasterVolumeSliderLabel();
	}

	private void UpdateMasterVolumeSliderLabel()
	{
		masterVolumeSliderLabel.text = masterVolumeSlider.Value.ToString();
	}

	private float MusicVolumeControlValue
	{
		get
		{
			// Linear mapping: slider 75 gives 0.75, and setting 0.75 gives 75.
			return (float)musicVolumeSlider.Value / maxVolume;
		}
		set
		{
			musicVolumeSlider.Value = Mathf.RoundToInt(value * maxVolume);
		}
	}

	private void MusicVolumeSliderChanged(int value)
	{
		float val = MusicVolumeControlValue;
		UpdateMusicVolumeSliderLabel();
		SavedDataManager.Settings.musicVolume = val;
		QualitySettingsManager.ApplySoundSettings();
	}

	private void UpdateMusicVolumeSlider()
	{
		MusicVolumeControlValue = SavedDataManager.Settings.musicVolume;
		UpdateMusicVolumeSliderLabel();
	}

	private void UpdateMusicVolumeSliderLabel()
	{
		musicVolumeSliderLabel.text = musicVolumeSlider.Value.ToString();
	}

	private float SFXVolumeControlValue
	{
		get
		{
			return (float)sfxVolumeSlider.Value / maxVolume;
		}
		set
		{
			sfxVolumeSlider.Value = Mathf.RoundToInt(value * maxVolume);
		}
	}

	private void SFXVolumeSliderChanged(int value)
	{
		float val = SFXVolumeControlValue;
		UpdateSFXVolumeSliderLabel();
		SavedDataManager.Settings.sfxVolume = val;
		QualitySettingsManager.ApplySoundSettings();
	}

	private void UpdateSFXVolumeSlider()
	{
		SFXVolumeControlValue = SavedDataManager.Settings.sfxVolume;
		UpdateSFXVolumeSliderLabel();
	}

	private void UpdateSFXVolumeSliderLabel()
	{
		sfxVolumeSliderLabel.text = sfxVolumeSlider.Value.ToString();
	}

	private float VoiceOverVolumeControlValue
	{
		get
		{
			return (float)voiceOverVolumeSlider.Value / maxVolume;
		}
		set
		{
			voiceOverVolumeSlider.Value = Mathf.RoundToInt(value * maxVolume);
		}
	}

	private void VoiceOverVolumeSliderChanged(int value)
	{
		float val = VoiceOverVolumeControlValue;
		UpdateVoiceOverVolumeSliderLabel();
		SavedDataManager.Settings.voiceOverVolume = val;
		QualitySettingsManager.ApplySoundSettings();
	}

	private void UpdateVoiceOverVolumeSlider()
	{
		VoiceOverVolumeControlValue = SavedDataManager.Settings.voiceOverVolume;
		UpdateVoiceOverVolumeSliderLabel();
	}

	private void UpdateVoiceOverVolumeSliderLabel()
	{
		voiceOverVolumeSliderLabel.text = voiceOverVolumeSlider.Value.ToString();
	}

	/// <summary>
	/// Saves and reapplies the settings. It then returns to the pause menu when a game mode is
	/// running or online mode is on, and to the main options menu otherwise.
	/// </summary>
	protected override void BackClicked(int playerIndex)
	{
		SavedDataManager.SaveSettingsAsync();
		QualitySettingsManager.ApplySoundSettings();
		if (RRGameMode.Current != null)
		{
			GUIManager.PauseMenu.Show();
		}
		else if (OnlineMultiplayerController.onlineModeOn)
		{
			GUIManager.PauseMenu.Show();
		}
		else
		{
			GUIManager.MainOptionsMenu.Show();
		}
	}
}
