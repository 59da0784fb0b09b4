/*
 * Options menu that binds nine GUISlider controls to the current profile's input settings. Four
 * sliders are for the mouse and five for the controller; two per device set sensitivity and the
 * rest are on/off switches. AttemptInitializeGUIPopup subscribes each slider's change handler and
 * fixes its step count. Show then copies the saved settings into the sliders and labels before
 * opening the menu. Each slider is wrapped by a private property that converts between the
 * slider's integer step and the setting's float or bool value. Moving a slider writes the
 * converted value straight into SavedDataManager.CurrentProfileSettings. BackClicked saves the
 * profile, refreshes the camera pivots that read these settings, and returns to the pause menu or
 * the main options menu.
 */
using UnityEngine;
using System;
using System.Collections.ObjectModel;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;

public class InputOptionsMenu : GUIMenu
{
	#region members
		#region GUI nodes
			[SerializeField, PDHeader("Mouse Sensitivity")]
			private GUISlider mouseXSensitivitySlider;
			[SerializeField]
			private UILabel mouseXSensitivitySliderLabel;
			[SerializeField]
			private GUISlider mouseYSensitivitySlider;
			[SerializeField]
			private UILabel mouseYSensitivitySliderLabel;
			
			[SerializeField, PDHeader("Mouse Invert")]
			private GUISlider mouseInvertYAxisSlider;
			[SerializeField]
			private UILabel mouseInvertYAxisSliderLabel;
			
			[SerializeField, PDHeader("Mouse Auto-Center")]
			private GUISlider mouseAutoCenterSlider;
			[SerializeField]
			private UILabel mouseAutoCenterSliderLabel;
			
			[SerializeField, PDHeader("Controller Sensitivity")]
			private GUISlider controllerXSensitivitySlider;
			[SerializeField]
			private UILabel controllerXSensitivitySliderLabel;
			[SerializeField]
			private GUISlider controllerYSensitivitySlider;
			[SerializeField]
			private UILabel controllerYSensitivitySliderLabel;
			
			[SerializeField, PDHeader("Controller Invert")]
			private GUISlider controllerInvertYAxisSlider;
			[SerializeField]
			private UILabel controllerInvertYAxisSliderLabel;
			
			[SerializeField, PDHeader("Controller Auto-Center")]
			private GUISlider controllerAutoCenterSlider;
			[SerializeField]
			private UILabel controllerAutoCenterSliderLabel;
			
			[SerializeField, PDHeader("Controller Rumble")]
			private GUISlider controllerRumbleSlider;
			[SerializeField]
			private UILabel controllerRumbleSliderLabel;
			
			[SerializeField, PDHeader("Misc")]
			private GUIInteractable rebindingMenuButton;
		#endregion
		
		/// <summary>
		/// Standard numeric format with one decimal place, so a sensitivity of 2.5 shows as "2.5".
		/// </summary>
		private const string sensitivityLabelFormat = "N1";
		/// <summary>
		/// Sensitivity is stored as sensitivityMin plus a whole number of sensitivityStepSize
		/// steps. Slider step 0 therefore means 0.1, and each further step adds 0.1.
		/// </summary>
		private const float sensitivityMin = 0.1f;
		private const float sensitivityMax = 10.0f;
		private const float sensitivityRange = 9.9f;
		private const float sensitivityStepSize = 0.1f;
		private const int sensitivityStepCount = 100;
	#endregion
	
	/// <summary>
	/// Handlers are attached here, once the popup initializes, so the change callbacks are already
	/// wired before Show pushes the saved values into the sliders.
	/// </summary>
	protected override void AttemptInitializeGUIPopup ()
	{
		base.AttemptInitializeGUIPopup ();
		
		// Mouse X Sensitivity
		
		mouseXSensitivitySlider.onValueChange += MouseXSensitivitySliderChanged;
		// One hundred discrete steps at 0.1 each, matching sensitivityStepCount.
		mouseXSensitivitySlider.numberOfSteps = sensitivityStepCount;
		
		// Mouse Y Sensitivity
		
		mouseYSensitivitySlider.onValueChange += MouseYSensitivitySliderChanged;
		mouseYSensitivitySlider.numberOfSteps = sensitivityStepCount;
		
		// Mouse Invert
		
		mouseInvertYAxisSlider.onValueChange += MouseInvertYAxisSliderChanged;
		// Two steps turn the slider into an on/off switch. Value 0 means off and 1 means on, as
		// read by MouseInvertYControlValue.
		mouseInvertYAxisSlider.numberOfSteps = 2;
		
		// Mouse AutoCenter
		
		mouseAutoCenterSlider.onValueChange += MouseAutoCenterSliderChanged;
		mouseAutoCenterSlider.numberOfSteps = 2;
		
		// Controller X Sensitivty
		
		controllerXSensitivitySlider.onValueChange += ControllerXSensitivitySliderChanged;
		controllerXSensitivitySlider.numberOfSteps = sensitivityStepCount;
		
		// Controller Y Sensitivty
		
		controllerYSensitivitySlider.onValueChange += ControllerYSensitivitySliderChanged;
		controllerYSensitivitySlider.numberOfSteps = sensitivityStepCount;
	
		// Controller Invert
		
		controllerInvertYAxisSlider.onValueChange += ControllerInvertYAxisSliderChanged;
		controllerInvertYAxisSlider.numberOfSteps = 2;
		
		// Controller AutoCenter
		
		controllerAutoCenterSlider.onValueChange += ControllerAutoCenterSliderChanged;
		controllerAutoCenterSlider.numberOfSteps = 2;
		
		// Controller Rumble
		
		controllerRumbleSlider.onValueChange += ControllerRumbleSliderChanged;
		controllerRumbleSlider.numberOfSteps = 2;
		
		// Misc
		
		rebindingMenuButton.gameObject.SetActive(Application.platform.SupportsKeyboard());
		rebindingMenuButton.onClick = KeybindingsButtonClicked;
	}
	
	#region public functions
	
		/// <summary>
		/// Refreshes every slider and label from the saved profile before the menu becomes visible.
		/// It then opens the menu for system input plus the player who paused, if that player can
		/// be found.
		/// </summary>
		public void Show()
		{
			UpdateMouseXSensitivitySlider();
			UpdateMouseYSensitivitySlider();
			UpdateMouseInvertYAxisSlider();
			UpdateMouseAutoCenterSlider();
			
			UpdateControllerXSensitivitySlider();
			UpdateControllerYSensitivitySlider();
			UpdateControllerInvertYAxisSlider();
			UpdateControllerAutoCenterSlider();
			UpdateControllerRumbleSlider();
			
			// NOTE: Intended for local multiplayer input control
			int playerIndex = 4; // 4 is system
			RRPlayer playerWhoPaused = Manager<RROverseer>.Instance.PlayerWhoPaused;
			if (playerWhoPaused != null && RRGameMode.Current != null)
			{
				// IndexOf returns -1 when the pausing player is not in the current game mode's
				// list; playerIndex then stays on the system slot.
				int playerIndexOfPausingPlayer = RRGameMode.Current.Players.IndexOf(playerWhoPaused);
				if (playerIndexOfPausingPlayer != -1)
				{
					playerIndex = playerIndexOfPausingPlayer;
				}
			}
			
			// Slot 4 is always enabled, and the pausing player's slot is enabled on top of it. For
			// example, pausing player index 1 gives {false, true, false, false, true}; with no
			// pausing player, only slot 4 is true.
			bool[] runsInPlayerInput = new bool[5] { false, false, false, false, true };
			runsInPlayerInput[playerIndex] = true;
			ShowInternal (null, runsInPlayerInput);
		}
	#endregion
	
	#region local nodes
		#region mouse
			#region x sensitiviy
				/// <summary>
				/// Converts the slider step into a sensitivity value. Step 24 gives 0.1 + 24 × 0.1
				/// = 2.5.
				/// </summary>
				private float MouseXSensitivtyControlValue
				{
					get { return sensitivityMin + mouseXSensitivitySlider.Value * sensitivityStepSize; }
					// The inverse of the getter. A saved value of 2.5 gives (2.5 − 0.1) / 0.1 ≈
					// 24, and RoundToInt absorbs float error such as 23.9999 so the slider lands
					// on step 24.
					set { mouseXSensitivitySlider.Value = Mathf.RoundToInt((value - sensitivityMin) / sensitivityStepSize); }
				}
				
				/// <summary>
				/// The step index passed in is not used. The value is re-read through the property
				/// so that the same step-to-sensitivity mapping is applied, and it is written to
				/// the profile immediately.
				/// </summary>
				private void MouseXSensitivitySliderChanged(int value)
				{
					SavedDataManager.CurrentProfileSettings.mouseXSensitivity = MouseXSensitivtyControlValue;
					UpdateMouseXSensitivitySliderLabel();
				}
				
				/// <summary>
				/// Copies the saved profile value into the slider and then refreshes the label.
				/// Show calls it so the menu opens showing stored settings.
				/// </summary>
				private void UpdateMouseXSensitivitySlider()
				{
					MouseXSensitivtyControlValue = SavedDataManager.CurrentProfileSettings.mouseXSensitivity;
					UpdateMouseXSensitivitySliderLabel();
				}
				
				/// <summary>
				/// The label is built from the property rather than the saved setting, so it shows
				/// the value the slider step actually represents.
				/// </summary>
				private void UpdateMouseXSensitivitySliderLabel()
				{
					mouseXSensitivitySliderLabel.text = MouseXSensitivtyControlValue.ToString(sensitivityLabelFormat);
				}
			#endregion
			
			#region y sensitiviy
				/// <summary>
				/// Same mapping as the X axis, from 0.1 in steps of 0.1, applied to the Y slider.
				/// </summary>
				private float MouseYSensitivtyControlValue
				{
					get { return sensitivityMin + mouseYSensitivitySlider.Value * sensitivityStepSize; }
					set { mouseYSensitivitySlider.Value = Mathf.RoundToInt((value - sensitivityMin) / sensitivityStepSize); }
				}
				
				private void MouseYSensitivitySliderChanged(int value)
				{
					SavedDataManager.CurrentProfileSettings.mouseYSensitivity = MouseYSensitivtyControlValue;
					UpdateMouseYSensitivitySliderLabel();
				}
				
				private void UpdateMouseYSensitivitySlider()
				{
					MouseYSensitivtyControlValue = SavedDataManager.CurrentProfileSettings.mouseYSensitivity;
					UpdateMouseYSensitivitySliderLabel();
				}
				
				private void UpdateMouseYSensitivitySliderLabel()
				{
					mouseYSensitivitySliderLabel.text = MouseYSensitivtyControlValue.ToString(sensitivityLabelFormat);
				}
			#endregion
			
			#region invert y
				/// <summary>
				/// Maps the two-step slider to a bool: step 1 is true, and any other step value
				/// reads as false.
				/// </summary>
				private bool MouseInvertYControlValue
				{
					get { return mouseInvertYAxisSlider.Value == 1; }
					set { mouseInvertYAxisSlider.Value = value ? 1 : 0; }
				}
				
				private void MouseInvertYAxisSliderChanged(int value)
				{
					SavedDataManager.CurrentProfileSettings.mouseInvertYAxis = MouseInvertYControlValue;
					UpdateMouseInvertYAxisSliderLabel();
				}
				
				private void UpdateMouseInvertYAxisSlider()
				{
					MouseInvertYControlValue = SavedDataManager.CurrentProfileSettings.mouseInvertYAxis;
					UpdateMouseInvertYAxisSliderLabel();
				}
				
				private void UpdateMouseInvertYAxisSliderLabel()
				{
					// Shows the localized On or Off string rather than the raw step number.
					mouseInvertYAxisSliderLabel.text = MouseInvertYControlValue ? I2.Loc.ScriptLocalization.GUI.On : I2.Loc.ScriptLocalization.GUI.Off;
				}
			#endregion
			
			#region auto center
				private bool MouseAutoCenterControlValue
				{
					get { return mouseAutoCenterSlider.Value == 1; }
					set { mouseAutoCenterSlider.Value = value ? 1 : 0; }
				}
				
				private void MouseAutoCenterSliderChanged(int value)
				{
					SavedDataManager.CurrentProfileSettings.mouseAutoCenterCamera = MouseAutoCenterControlValue;
					UpdateMouseAutoCenterSliderLabel();
				}
				
				private void UpdateMouseAutoCenterSlider()
				{
					MouseAutoCenterControlValue = SavedDataManager.CurrentProfileSettings.mouseAutoCenterCamera;
					UpdateMouseAutoCenterSliderLabel();
				}
				
				private void UpdateMouseAutoCenterSliderLabel()
				{
					mouseAutoCenterSliderLabel.text = MouseAutoCenterControlValue ? I2.Loc.ScriptLocalization.GUI.On : I2.Loc.ScriptLocalization.GUI.Off;
				}
			#endregion
		#endregion
		#region controller
			#region x sensitiviy
				/// <summary>
				/// Controller X sensitivity uses the same min-plus-steps mapping as the mouse. Step
				/// 9, for example, reads as 1.0.
				/// </summary>
				private float ControllerXSensitivtyControlValue
				{
					get { return sensitivityMin + controllerXSensitivitySlider.Value * sensitivityStepSize; }
					set { controllerXSensitivitySlider.Value = Mathf.RoundToInt((value - sensitivityMin) / sensitivityStepSize); }
				}
				
				private void ControllerXSensitivitySliderChanged(int value)
				{
					SavedDataManager.CurrentProfileSettings.controllerXSensitivity = ControllerXSensitivtyControlValue;
					UpdateControllerXSensitivitySliderLabel();
				}
				
				private void UpdateControllerXSensitivitySlider()
				{
					ControllerXSensitivtyControlValue = SavedDataManager.CurrentProfileSettings.controllerXSensitivity;
					UpdateControllerXSensitivitySliderLabel();
				}
				
				private void UpdateControllerXSensitivitySliderLabel()
				{
					controllerXSensitivitySliderLabel.text = ControllerXSensitivtyControlValue.ToString(sensitivityLabelFormat);
				}
			#endregion
			
			#region y sensitiviy
				/// <summary>
				/// Controller Y sensitivity uses the same mapping as controller X, on its own
				/// slider.
				/// </summary>
				private float ControllerYSensitivtyControlValue
				{
					get { return sensitivityMin + controllerYSensitivitySlider.Value * sensitivityStepSize; }
					set { controllerYSensitivitySlider.Value = Mathf.RoundToInt((value - sensitivityMin) / sensitivityStepSize); }
				}
				
				private void ControllerYSensitivitySliderChanged(int value)
				{
					SavedDataManager.CurrentProfileSettings.controllerYSensitivity = ControllerYSensitivtyControlValue;
					UpdateControllerYSensitivitySliderLabel();
				}
				
				private void UpdateControllerYSensitivitySlider()
				{
					ControllerYSensitivtyControlValue = SavedDataManager.CurrentProfileSettings.controllerYSensitivity;
					UpdateControllerYSensitivitySliderLabel();
				}
				
				private void UpdateControllerYSensitivitySliderLabel()
				{
					controllerYSensitivitySliderLabel.text = ControllerYSensitivtyControlValue.ToString(sensitivityLabelFormat);
				}
			#endregion
			
			#region invert y
				/// <summary>
				/// Same step-1-is-true mapping as the mouse invert switch.
				/// </summary>
				private bool ControllerInvertYControlValue
				{
					get { return controllerInvertYAxisSlider.Value == 1; }
					set { controllerInvertYAxisSlider.Value = value ? 1 : 0; }
				}
				
				private void ControllerInvertYAxisSliderChanged(int value)
				{
					SavedDataManager.CurrentProfileSettings.controllerInvertYAxis = ControllerInvertYControlValue;
					UpdateControllerInvertYAxisSliderLabel();
				}
				
				private void UpdateControllerInvertYAxisSlider()
				{
					ControllerInvertYControlValue = SavedDataManager.CurrentProfileSettings.controllerInvertYAxis;
					UpdateControllerInvertYAxisSliderLabel();
				}
				
				private void UpdateControllerInvertYAxisSliderLabel()
				{
					controllerInvertYAxisSliderLabel.text = ControllerInvertYControlValue ? I2.Loc.ScriptLocalization.GUI.On : I2.Loc.ScriptLocalization.GUI.Off;
				}
			#endregion
			
			#region auto center
				private bool ControllerAutoCenterControlValue
				{
					get { return controllerAutoCenterSlider.Value == 1; }
					set { controllerAutoCenterSlider.Value = value ? 1 : 0; }
				}
				
				private void ControllerAutoCenterSliderChanged(int value)
				{
					SavedDataManager.CurrentProfileSettings.controllerAutoCenterCamera = ControllerAutoCenterControlValue;
					UpdateControllerAutoCenterSliderLabel();
				}
				
				private void UpdateControllerAutoCenterSlider()
				{
					ControllerAutoCenterControlValue = SavedDataManager.CurrentProfileSettings.controllerAutoCenterCamera;
					UpdateControllerAutoCenterSliderLabel();
				}
				
				private void UpdateControllerAutoCenterSliderLabel()
				{
					controllerAutoCenterSliderLabel.text = ControllerAutoCenterControlValue ? I2.Loc.ScriptLocalization.GUI.On : I2.Loc.ScriptLocalization.GUI.Off;
				}
			#endregion
			
			#region rumble
				/// <summary>
				/// Rumble is an on/off switch stored in the profile's controllerRumble flag. It
				/// follows the same step-1-is-true rule as the other switches.
				/// </summary>
				private bool ControllerRumbleControlValue
				{
					get { return controllerRumbleSlider.Value == 1; }
					set { controllerRumbleSlider.Value = value ? 1 : 0; }
				}
				
				private void ControllerRumbleSliderChanged(int value)
				{
					SavedDataManager.CurrentProfileSettings.controllerRumble = ControllerRumbleControlValue;
					UpdateControllerRumbleSliderLabel();
				}
				
				private void UpdateControllerRumbleSlider()
				{
					ControllerRumbleControlValue = SavedDataManager.CurrentProfileSettings.controllerRumble;
					UpdateControllerRumbleSliderLabel();
				}
				
				private void UpdateControllerRumbleSliderLabel()
				{
					controllerRumbleSliderLabel.text = ControllerRumbleControlValue ? I2.Loc.ScriptLocalization.GUI.On : I2.Loc.ScriptLocalization.GUI.Off;
				}
			#endregion
		#endregion
		#region backClicked
			/// <summary>
			/// The slider handlers have already written changes into the profile, so leaving the
			/// menu only needs to save it. Save is started asynchronously before any menu switch.
			/// The next menu depends on context: an active game mode or online mode returns to the
			/// pause menu, and otherwise the main options menu is shown.
			/// </summary>
			protected override void BackClicked (int playerIndex)
			{
				// Save Settings
				
				SavedDataManager.SaveCurrentProfileSettingsAsync();
				
				// Refresh GUI
				
				if (RRGameMode.Current != null)
				{
					// Each local player's camera pivot is told to re-read input settings, so new
					// sensitivity and invert values take effect without restarting. Players whose
					// cameraPivot is null are skipped.
					ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
					for (int iteratePlayer = 0; iteratePlayer < players.Count; ++iteratePlayer)
					{
						PlayerCameraPivot playerCameraPivot = players[iteratePlayer].cameraPivot;
						if (playerCameraPivot != null)
						{
							playerCameraPivot.RefreshInputSettings();
						}
					}
					
					GUIManager.PauseMenu.Show();
				}
				else if (OnlineMultiplayerController.onlineModeOn)
				{
					// In online mode only this computer's actor is refreshed, and only once its
					// local player has been set up.
					if (OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp)
					{
						PlayerCameraPivot cameraPivot = OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.cameraPivot;
						if (cameraPivot != null)
						{
							cameraPivot.RefreshInputSettings();
						}
					}
					
					GUIManager.PauseMenu.Show();
				}
				else
				{
					// No game mode and no online session, so the menu was opened from outside
					// gameplay.
					GUIManager.MainOptionsMenu.Show();
				}
			}
		#endregion
    #endregion
	
	#region misc
		#region keybindings
			/// <summary>
			/// The button's player index is not used; the rebinding menu is opened directly.
			/// </summary>
			private void KeybindingsButtonClicked(int playerIndex)
			{
				GUIManager.RebindingMenu.Show();
			}
		#endregion
    #endregion
}
