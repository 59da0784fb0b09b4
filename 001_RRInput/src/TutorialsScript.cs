/*
 * Shows timed popup hints on each player's HUD during a mission, and stores a per-profile "viewed
 * enough" flag for each hint in SavedDataManager.CurrentProfileSave. When a mission starts, one
 * polling coroutine is launched for each coroutine-driven tutorial whose flag is still false. Each
 * coroutine loops until its flag is set, waiting for the mission-start delay, gameplay mode and
 * usually a gap since the last hint before it displays and counts. Other hints are triggered from
 * outside through the public Display methods. Every display goes through an
 * AddATutorialMessageToTheGUI overload, which starts TutorialIsShowingCountdown to maintain the
 * shared aTutorialIsCurrentlyShowing and momentOfMostRecentTutorial that space hints apart. Ending
 * a mission or game mode stops every coroutine and clears the showing flag.
 */
using UnityEngine;
using System.Collections;
using System;
using BradaNo.Tools;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using I2.Loc;
using BradaNo.Tools.Input;
using System.Linq;

/// <summary>
/// Inherits from the <see cref="Manager{T}"/> class representing the overseer of the tutorials displaying during a mission
/// Should only display tutorials after a the mission has actually started
/// </summary>
public class TutorialsScript : Manager<TutorialsScript>
{
	//Serialized Variables
	[Header("GENERIC TUTORIALS")]
	[Tooltip("The tutorial that informs the player that swords are weak on helmets")]
	[SerializeField] LocalizedString tutorialSwordOnHelmet;
	[Tooltip("The tutorial that informs the player that swords are strong on powershielded enemies")]
	[SerializeField] LocalizedString tutorialSwordOnPowershield;
	[Tooltip("The tutorial that informs the player what button on the gamepad to press to deflect")]
	[SerializeField] LocalizedString tutorialDeflect;
	/// <summary>
	/// Localized nitro text. It is passed through string.Format with the key bound to the "Nitro"
	/// action, so it may hold a {0} placeholder for that key.
	/// </summary>
	[SerializeField] LocalizedString tutorialNitro;
	/// <summary>
	/// Localized handbrake text, formatted with the key bound to the "Brake" action as {0}.
	/// </summary>
	[SerializeField] LocalizedString tutorialHandBrake;
	/// <summary>
	/// Text fallback for mouse and keyboard weapon selection. It is formatted with the
	/// SelectWeaponLeft, Up, Right and Down keys as {0} to {3}.
	/// </summary>
	[SerializeField] LocalizedString tutorialWeaponSelect;
	/// <summary>
	/// Text fallback for gamepad weapon selection. It is formatted with the localized D-pad name as
	/// {0}.
	/// </summary>
	[SerializeField] LocalizedString tutorialWeaponSelectController;
	/// <summary>
	/// Jump jets text, formatted with the "JumpJets" key. It is only shown through
	/// DisplayJumpJetsTutorial.
	/// </summary>
	[SerializeField] LocalizedString tutorialJumpJets;
	/// <summary>
	/// Gun text, formatted with the "Fire" key. The formatting overload gives it to gamepad players
	/// only.
	/// </summary>
	[SerializeField] LocalizedString tutorialGunShoot;
	/// <summary>
	/// Grab text, formatted with the "Grab" key. It is shown only in missions of type
	/// KillEnemiesWithEnvironmentBeforeTimeMission.
	/// </summary>
	[SerializeField] LocalizedString tutorialGrab;

	[Header("SPECIAL TUTORIALS - gamepad")]
	[Tooltip("A special image-based tutorial for the deflect move.  Will only appear if the user's current lanuage is English")]
	[SerializeField] Sprite tutorialDeflectGamepadSprite_English;
	[Tooltip("A special image-based tutorial for the deflect move.  Will only appear if the user's current lanuage is Spanish.")]
	[SerializeField] Sprite tutorialDeflectGamepadSprite_Spanish;
	[Tooltip("A special image-based tutorial for the deflect move.  Will only appear if the user's current lanuage is French.")]
	[SerializeField] Sprite tutorialDeflectGamepadSprite_French;
	[Tooltip("A special image-based tutorial for the deflect move.  Will only appear if the user's current lanuage is Portuguese.")]
	[SerializeField] Sprite tutorialDeflectGamepadSprite_Portuguese;

	/// <summary>
	/// Picked by language in the gamepad branch of WeaponSelectTutorialCoroutine.
	/// </summary>
	[SerializeField] Sprite tutorialWeaponSelectGamepadSprite_English;
	[SerializeField] Sprite tutorialWeaponSelectGamepadSprite_Spanish;
	[SerializeField] Sprite tutorialWeaponSelectGamepadSprite_French;
	[SerializeField] Sprite tutorialWeaponSelectGamepadSprite_Portuguese;

	/// <summary>
	/// Shown instead of the deflect sprite on the gamepad deflect presses where Random.Range(0, 2)
	/// returns 1, when IsThisASonyGamepad is false.
	/// </summary>
	[SerializeField] Sprite tutorialAttackLeftRightGamepadSprite_English;
	[SerializeField] Sprite tutorialAttackLeftRightGamepadSprite_Spanish;
	[SerializeField] Sprite tutorialAttackLeftRightGamepadSprite_French;
	[SerializeField] Sprite tutorialAttackLeftRightGamepadSprite_Portuguese;

	[Header("SPECIAL TUTORIALS - PS4 gamepad")]
	[Tooltip("A special image-based tutorial for the deflect move.  Will only appear if the user's current lanuage is English")]
	[SerializeField] Sprite tutorialDeflectPS4Sprite_English;
	[Tooltip("A special image-based tutorial for the deflect move.  Will only appear if the user's current lanuage is Spanish.")]
	[SerializeField] Sprite tutorialDeflectPS4Sprite_Spanish;
	[Tooltip("A special image-based tutorial for the deflect move.  Will only appear if the user's current lanuage is French.")]
	[SerializeField] Sprite tutorialDeflectPS4Sprite_French;
	[Tooltip("A special image-based tutorial for the deflect move.  Will only appear if the user's current lanuage is Portuguese.")]
	[SerializeField] Sprite tutorialDeflectPS4Sprite_Portuguese;

	[SerializeField] Sprite tutorialWeaponSelectPS4Sprite_English;
	[SerializeField] Sprite tutorialWeaponSelectPS4Sprite_Spanish;
	[SerializeField] Sprite tutorialWeaponSelectPS4Sprite_French;
	[SerializeField] Sprite tutorialWeaponSelectPS4Sprite_Portuguese;

	/// <summary>
	/// Counterpart of the attack-left/right gamepad sprites, chosen when IsThisASonyGamepad is
	/// true.
	/// </summary>
	[SerializeField] Sprite tutorialAttackLeftRightPS4Sprite_English;
	[SerializeField] Sprite tutorialAttackLeftRightPS4Sprite_Spanish;
	[SerializeField] Sprite tutorialAttackLeftRightPS4Sprite_French;
	[SerializeField] Sprite tutorialAttackLeftRightPS4Sprite_Portuguese;

	#region ...for mouse and keyboard...
	[Header("SPECIAL TUTORIALS - mouse and keyboard")]
	[SerializeField] Sprite tutorialWeaponSelectMandKSprite_English;
	[SerializeField] Sprite tutorialWeaponSelectMandKSprite_Spanish;
	[SerializeField] Sprite tutorialWeaponSelectMandKSprite_French;
	[SerializeField] Sprite tutorialWeaponSelectMandKSprite_Portuguese;

	/// <summary>
	/// Used only when the keyboard "Deflect" binding parses to KeyCode.LeftShift. Any other binding
	/// falls back to the text with the real key.
	/// </summary>
	[SerializeField] Sprite tutorialDeflectMandKSprite_English;
	[SerializeField] Sprite tutorialDeflectMandKSprite_Spanish;
	[SerializeField] Sprite tutorialDeflectMandKSprite_French;
	[SerializeField] Sprite tutorialDeflectMandKSprite_Portuguese;
	#endregion

	/// <summary>
	/// Compared with == against LocalizationManager.CurrentLanguage, so only an exact name matches.
	/// Any other language gets the localized string with a substituted key instead of a sprite.
	/// </summary>
	const string Language_English = "English";
	const string Language_Spanish = "Spanish";
	const string Language_French = "French (France)"; //Note: French was not chosen because I want to make sure that we do not support the french-canadian, which I think is what it would default to
	const string Language_Portuguese = "Portuguese (Brazil)"; //Note: Portuguese was not chosen to make sure that we do not support Portuguese in Portugal, which I think is what it would default to


	//Private Variables
	bool aTutorialIsCurrentlyShowing = false;
	/// <summary>
	/// Time.time at which the latest popup window began, set only in TutorialIsShowingCountdown.
	/// Because it starts at 0, the first gap-checked hint can appear once Time.time exceeds 9.
	/// </summary>
	float momentOfMostRecentTutorial = 0;
	/// <summary>
	/// Spacing for gap-checked hints. A hint started at Time.time 20 blocks them until Time.time is
	/// past 29.
	/// </summary>
	const float MinWaitTimeAfterMostRecentTutorial = 9f;
	/// <summary>
	/// How long aTutorialIsCurrentlyShowing stays true after a popup window starts.
	/// </summary>
	const float TutorialDisplayTime = 4f;

	#region Boolean utilities to keep track of how many times a tutorial popup has been seen
	//Handbrake
	int numberOfTimesHandbrakeTutorialViewed = 0;
	/// <summary>
	/// The counters live only in this instance and start at 0, while the flags live in the profile
	/// save. Counts therefore accumulate across missions while this object exists, and a tutorial
	/// that has not reached its threshold begins counting again from 0 in a new instance.
	/// </summary>
	const int RequiredNumberOfTimesHandbrakeTutorialViewedToSetViewedBool = 6;
	//Nitro
	int numberOfTimesNitroTutorialViewed = 0;
	const int RequiredNumberOfTimesNitroTutorialViewedToSetViewedBool = 7;
	//Deflect
	int numberOfTimesDeflectTutorialViewed = 0;
	const int RequiredNumberOfTimesDeflectTutorialViewedToSetViewedBool = 6;
	//Shoot Gun 
	int numberOfTimesShootGunGamepadTutorialViewed = 0;
	const int RequiredNumberOfTimesShootGunGamepadTutorialViewedToSetViewedBool = 3;
	//Weapon Select
	int numberOfTimesWeaponSelectTutorialViewed = 0;
	/// <summary>
	/// One counter serves both input branches of WeaponSelectTutorialCoroutine. Gamepad displays
	/// need 6 and keyboard displays need 15, and each branch compares the shared count with its own
	/// threshold.
	/// </summary>
	const int RequiredNumberOfTimesWeaponSelectTutorialViewedToSetViewedBool_Gamepad = 6;
	const int RequiredNumberOfTimesWeaponSelectTutorialViewedToSetViewedBool_MouseAndKeyboard = 15;
	//Grab
	int numberOfTimesGrabTutorialViewed = 0;
	const int RequiredNumberOfTimesGrabTutorialViewedToSetViewedBool = 3;
	//Sword on Helmet
	int numberOfTimesSwordOnHelmetTutorialViewed = 0;
	const int RequiredNumberOfTimesSwordOnHelmetTutorialViewedToSetViewedBool = 7;
	//Blunt on PowerShield
	int numberOfTimesBluntOnPowershieldTutorialViewed = 0;
	const int RequiredNumberOfTimesBluntOnPowershieldTutorialViewedToSetViewedBool = 7;
	//JumpJets
	int numberOfTimesJumpJetsTutorialViewed = 0;
	const int RequiredNumberOfTimesJumpJetsTutorialViewedToSetViewedBool = 3;
	/// <summary>
	/// Threshold for the shield-throw hint. Its counter is declared just below.
	/// </summary>
	const int RequiredNumberOfTimesCaptainAmericaTutorialViewedToSetViewedBool = 5;

	int numberOfTimesCaptainAmericaTutorialViewed = 0;
	#endregion

	/// <summary>
	/// Delay in seconds added to the mission's StartTime before any tutorial may show. See
	/// SufficientTimeHasPassedSinceMissionStarted.
	/// </summary>
	const float TimeAfterMissionStartsToAllowTutorialDisplay = 4f;

	#region Setup For Tutorial Boolean Values
	/// <summary>
	/// Each flag property reads and writes straight through to the current profile save. Setting
	/// one true ends the matching coroutine at its next loop check and blocks the matching public
	/// Display method.
	/// </summary>
	bool TutorialDeflectSufficientlyViewed
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.tutorialDeflectViewed;
		}
		set
		{
			SavedDataManager.CurrentProfileSave.tutorialDeflectViewed = value;
		}
	}
	bool TutorialNitroSufficientlyViewed
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.tutorialNitroViewed;
		}
		set
		{
			SavedDataManager.CurrentProfileSave.tutorialNitroViewed = value;
		}
	}
	bool TutorialWeaponSelectSufficientlyViewed
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.tutorialWeaponSelectViewed;
		}
		set
		{
			SavedDataManager.CurrentProfileSave.tutorialWeaponSelectViewed = value;
		}
	}
	bool TutorialHandbrakeSufficientlyViewed
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.tutorialHandbrakeViewed;
		}
		set
		{
			SavedDataManager.CurrentProfileSave.tutorialHandbrakeViewed = value;
		}
	}
	bool TutorialGrabSufficientlyViewed
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.tutorialGrabViewed;
		}
		set
		{
			SavedDataManager.CurrentProfileSave.tutorialGrabViewed = value;
		}
	}
	bool TutorialSwordOnHelmetSufficientlyViewed
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.tutorialSwordOnHelmetViewed;
		}
		set
		{
			SavedDataManager.CurrentProfileSave.tutorialSwordOnHelmetViewed = value;
		}
	}
	bool TutorialBluntOnPowershieldSufficientlyViewed
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.tutorialBluntOnPowershieldViewed;
		}
		set
		{
			SavedDataManager.CurrentProfileSave.tutorialBluntOnPowershieldViewed = value;
		}
	}
	bool TutorialShootGunSufficientlyViewed
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.tutorialShootGunViewed;
		}
		set
		{
			SavedDataManager.CurrentProfileSave.tutorialShootGunViewed = value;
		}
	}
	/// <summary>
	/// This flag has no counter. GrapplingHookTutorialCoroutine sets it once inventory slot 3 is
	/// filled, without displaying anything.
	/// </summary>
	bool TutorialGrapplingHookSufficientlyViewed
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.tutorialGrapplingHookViewed;
		}
		set
		{
			SavedDataManager.CurrentProfileSave.tutorialGrapplingHookViewed = value;
		}
	}
	bool TutorialJumpJetsSufficientlyViewed
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.tutorialJumpJetsViewed;
		}
		set
		{
			SavedDataManager.CurrentProfileSave.tutorialJumpJetsViewed = value;
		}
	}

	bool TutorialCaptainAmericaSufficientlyViewed
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.tutorialCaptainAmericaViewed;
		}
		set
		{
			SavedDataManager.CurrentProfileSave.tutorialCaptainAmericaViewed = value;
		}
	}
	#endregion

	/// <summary>
	/// Awake this instance
	/// </summary>
	protected override bool Awake()
	{
		// If the Manager base setup returns false, this returns before subscribing, so this
		// instance receives no mission events.
		if (!base.Awake())
		{
			return false;
		}

		// The handlers are attached to static events, so the removals in OnDestroy are needed to
		// stop a destroyed instance from still being called.
		RRMission.MissionStartingAction += MissionStartingHandler;
		RRMission.MissionEndingAction += MissionEndingHandler;
		RRGameMode.GameModeEndingAction += GameModeEndingHandler;

		return true;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		RRMission.MissionStartingAction -= MissionStartingHandler;
		RRMission.MissionEndingAction -= MissionEndingHandler;
		RRGameMode.GameModeEndingAction -= GameModeEndingHandler;
	}

	#region Different Event handlers for Missions and GameModes
	void MissionStartingHandler()
	{
		// Start of the coroutine path. Sword-on-helmet, blunt-on-powershield and jump jets hints
		// have no coroutine and come only from the public methods.
		TutorialCoroutineLauncher();
	}

	void MissionEndingHandler(bool didWin)
	{
		// This also stops any running TutorialIsShowingCountdown before it clears the flag.
		// Without the reset on the next line, aTutorialIsCurrentlyShowing could stay true and
		// block hints in the next mission.
		StopAllCoroutines();
		aTutorialIsCurrentlyShowing = false;
	}

	void GameModeEndingHandler()
	{
		// The end of a game mode is handled exactly like losing the mission.
		MissionEndingHandler(false);
	}
	#endregion

	void TutorialCoroutineLauncher()
	{
		// The flags only gate the launch here. Each coroutine rechecks its own flag on every loop
		// pass.
		if (!TutorialDeflectSufficientlyViewed)
		{
			StartCoroutine(DeflectTutorialOnGamepadButtonPressCoroutine());
		}
		if (!TutorialHandbrakeSufficientlyViewed)
		{
			StartCoroutine(HandBrakeTutorialCoroutine());
		}
		if (!TutorialNitroSufficientlyViewed)
		{
			StartCoroutine(NitroTutorialCoroutine());
		}
		if (!TutorialWeaponSelectSufficientlyViewed)
		{
			StartCoroutine(WeaponSelectTutorialCoroutine());
		}
		if (!TutorialGrapplingHookSufficientlyViewed)
		{
			StartCoroutine(GrapplingHookTutorialCoroutine());
		}
		if (!TutorialGrabSufficientlyViewed)
		{
			StartCoroutine(GrabTutorialCoroutine());
		}
		if (!TutorialShootGunSufficientlyViewed)
		{
			StartCoroutine(ShootingGunTutorialCoroutine());
		}
		if (!TutorialCaptainAmericaSufficientlyViewed)
		{
			StartCoroutine(CaptainAmericaShieldTutorialCoroutine());
		}
	}

	#region Tutorials that are Handled Strictly in Coroutines Here
	IEnumerator HandBrakeTutorialCoroutine()
	{
		// Polls every 3 seconds. A display needs gameplay mode, the 9-second gap since the last
		// hint, and 4 seconds past mission start.
		while (!TutorialHandbrakeSufficientlyViewed)
		{
			if (RROverseer.IsGameplayModeActive &&
				SufficientTimePassedSinceMostRecentTutorial() &&
				SufficientTimeHasPassedSinceMissionStarted())
			{
				AddATutorialMessageToTheGUI(tutorialHandBrake.Value, "Brake");
				numberOfTimesHandbrakeTutorialViewed++;

				// After the sixth display the flag is saved and the coroutine ends.
				if (numberOfTimesHandbrakeTutorialViewed >= RequiredNumberOfTimesHandbrakeTutorialViewedToSetViewedBool)
				{
					TutorialHandbrakeSufficientlyViewed = true;
					yield break;
				}
				else
				{
					// Together with the 3-second wait below, this spaces handbrake hints at least
					// 48 seconds apart.
					yield return new WaitForSeconds(45f);
				}
			}
			yield return new WaitForSeconds(3f);
		}
	}
	IEnumerator NitroTutorialCoroutine()
	{
		while (!TutorialNitroSufficientlyViewed)
		{
			// Until the mission-start delay passes, only the 2.5-second wait at the loop end runs.
			if (SufficientTimeHasPassedSinceMissionStarted())
			{
				if (RROverseer.IsGameplayModeActive && SufficientTimePassedSinceMostRecentTutorial())
				{
					//As soon as the handbrake tutorial is viewed once OR its been watched strictly at the start of the level, 
					//it can move on and start showing the nitro tutorials
					if (numberOfTimesHandbrakeTutorialViewed > 0 || TutorialHandbrakeSufficientlyViewed)
					{
						// The handbrake counter checked above only rises while the handbrake
						// coroutine runs in this instance. If the handbrake flag was already
						// saved, the second operand lets nitro start at once.
						AddATutorialMessageToTheGUI(tutorialNitro.Value, "Nitro");
						numberOfTimesNitroTutorialViewed++;
						
						if (numberOfTimesNitroTutorialViewed >= RequiredNumberOfTimesNitroTutorialViewedToSetViewedBool)
						{
							TutorialNitroSufficientlyViewed = true;
							yield break;
						}
						else
						{
							yield return new WaitForSeconds(45f);
						}
					}
					else
					{
						// Handbrake not yet shown, so the next check comes after 50 + 2.5 seconds.
						yield return new WaitForSeconds(50f);
					}
				}
				else
				{
					// Gameplay inactive or too soon after the last hint, so the next check comes
					// after 10 + 2.5 seconds.
					yield return new WaitForSeconds(10f);
				}
			}
			yield return new WaitForSeconds(2.5f);
		}
	}
	IEnumerator DeflectTutorialOnGamepadButtonPressCoroutine()
	{
		// The loop ends with yield return null, so it runs every frame and can catch a Deflect
		// press that lasts one frame.
		while (!TutorialDeflectSufficientlyViewed)
		{
			// Unlike most checks, this skips the 9-second gap and only requires that no hint is in
			// its 4-second showing window.
			if (SufficientTimeHasPassedSinceMissionStarted() &&
				RROverseer.IsGameplayModeActive &&
				!aTutorialIsCurrentlyShowing)
			{
				// Only player one's gamepad presses trigger this. Mouse-and-keyboard deflect hints
				// come only from DisplayDeflectTutorialBecauseAttacked.
				RRPlayer playerOne = RRGameMode.Current.Players[0];
				if (((playerOne.inputSource != InputSource.MouseAndKeyboard) &&
					playerOne.actor.ActorController.Deflect.Pressed))
				{
					// Counted before display, even when the chosen sprite is null and only a
					// warning is logged.
					numberOfTimesDeflectTutorialViewed++;

					// The integer Random.Range excludes its maximum, so the result is 0 or 1. Each
					// press therefore shows either the deflect sprite or the attack-left/right
					// sprite with equal odds, and both count toward the deflect total of 6.
					if (UnityEngine.Random.Range(0, 2) == 0)
					{
						if (LocalizationManager.CurrentLanguage == Language_English)
						{
							AddATutorialMessageToTheGUI(BradaNo.Tools.Input.InputUtility.IsThisASonyGamepad(playerOne.inputSource) ? tutorialDeflectPS4Sprite_English : tutorialDeflectGamepadSprite_English);
						}
						else if (LocalizationManager.CurrentLanguage == Language_Spanish)
						{
							AddATutorialMessageToTheGUI(BradaNo.Tools.Input.InputUtility.IsThisASonyGamepad(playerOne.inputSource) ? tutorialDeflectPS4Sprite_Spanish : tutorialDeflectGamepadSprite_Spanish);
						}
						else if (LocalizationManager.CurrentLanguage == Language_French)
						{
							AddATutorialMessageToTheGUI(BradaNo.Tools.Input.InputUtility.IsThisASonyGamepad(playerOne.inputSource) ? tutorialDeflectPS4Sprite_French : tutorialDeflectGamepadSprite_French);
						}
						else if (LocalizationManager.CurrentLanguage == Language_Portuguese)
						{
							AddATutorialMessageToTheGUI(BradaNo.Tools.Input.InputUtility.IsThisASonyGamepad(playerOne.inputSource) ? tutorialDeflectPS4Sprite_Portuguese : tutorialDeflectGamepadSprite_Portuguese);
						}
						else
						{
							// Languages outside the four named ones get the localized deflect text
							// with the "Deflect" key.
							AddATutorialMessageToTheGUI(tutorialDeflect.Value, "Deflect");
						}
					}
					else
					{
						if (LocalizationManager.CurrentLanguage == Language_English)
						{
							AddATutorialMessageToTheGUI(BradaNo.Tools.Input.InputUtility.IsThisASonyGamepad(playerOne.inputSource) ? tutorialAttackLeftRightPS4Sprite_English : tutorialAttackLeftRightGamepadSprite_English);
						}
						else if (LocalizationManager.CurrentLanguage == Language_Spanish)
						{
							AddATutorialMessageToTheGUI(BradaNo.Tools.Input.InputUtility.IsThisASonyGamepad(playerOne.inputSource) ? tutorialAttackLeftRightPS4Sprite_Spanish : tutorialAttackLeftRightGamepadSprite_Spanish);
						}
						else if (LocalizationManager.CurrentLanguage == Language_French)
						{
							AddATutorialMessageToTheGUI(BradaNo.Tools.Input.InputUtility.IsThisASonyGamepad(playerOne.inputSource) ? tutorialAttackLeftRightPS4Sprite_French : tutorialAttackLeftRightGamepadSprite_French);
						}
						else if (LocalizationManager.CurrentLanguage == Language_Portuguese)
						{
							AddATutorialMessageToTheGUI(BradaNo.Tools.Input.InputUtility.IsThisASonyGamepad(playerOne.inputSource) ? tutorialAttackLeftRightPS4Sprite_Portuguese : tutorialAttackLeftRightGamepadSprite_Portuguese);
						}
						else
						{
							// The fallback in the attack-left/right branch shows the deflect text
							// as well.
							AddATutorialMessageToTheGUI(tutorialDeflect.Value, "Deflect");
						}
					}

					if (numberOfTimesDeflectTutorialViewed >= RequiredNumberOfTimesDeflectTutorialViewedToSetViewedBool)
					{
						TutorialDeflectSufficientlyViewed = true;
						yield break;
					}
					else
					{
						// After a display the coroutine pauses 10 seconds, then resumes checking
						// presses every frame.
						yield return new WaitForSeconds(10f);
					}
				}
			}
			yield return null;
		}
	}
	IEnumerator ShootingGunTutorialCoroutine()
	{
		// Only player one on a gamepad gets this hint. The "Fire" formatting path skips
		// mouse-and-keyboard players as well.
		while (!TutorialShootGunSufficientlyViewed)
		{
			if (SufficientTimeHasPassedSinceMissionStarted())
			{
				if (RROverseer.IsGameplayModeActive &&
					RRGameMode.Current.Players[0].inputSource != InputSource.MouseAndKeyboard)
				{
					if (!aTutorialIsCurrentlyShowing)
					{
						// Shown only while the currently selected weapon is a
						// ProjectileWeaponBase. Otherwise the next check comes after 2 + 4
						// seconds.
						if (RRGameMode.Current.Players[0].actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected is ProjectileWeaponBase)
						{
							AddATutorialMessageToTheGUI(tutorialGunShoot.Value, "Fire");
							numberOfTimesShootGunGamepadTutorialViewed++;

							if (numberOfTimesShootGunGamepadTutorialViewed >= RequiredNumberOfTimesShootGunGamepadTutorialViewedToSetViewedBool)
							{
								TutorialShootGunSufficientlyViewed = true;
								yield break;
							}
							else
							{
								// Together with the 4-second loop wait, shoot hints are at least
								// 44 seconds apart.
								yield return new WaitForSeconds(40f);
							}
						}
						else
						{
							yield return new WaitForSeconds(2f);
						}
					}
					else
					{
						// A hint is showing, so the next check comes after 11 + 4 seconds.
						yield return new WaitForSeconds(11f);
					}
				}
				else
				{
					// For mouse and keyboard, or outside gameplay mode, the coroutine backs off
					// 300 + 4 seconds.
					yield return new WaitForSeconds(300f);
				}
			}
			
			yield return new WaitForSeconds(4f);
		}
	}
	IEnumerator GrapplingHookTutorialCoroutine()
	{
		while (!TutorialGrapplingHookSufficientlyViewed)
		{
			if (SufficientTimeHasPassedSinceMissionStarted())
			{
				if (RROverseer.IsGameplayModeActive &&
					!aTutorialIsCurrentlyShowing &&
					SufficientTimePassedSinceMostRecentTutorial())
				{
					// Nothing is displayed here. A weapon in slot 3 alone marks this tutorial as
					// viewed.
					WeaponBase[] currentPlayerOneWeaponInventory = RRGameMode.Current.Players[0].actor.UnchangingElements.myWeaponSelectScript.allWeaponsInInventory;

					if (currentPlayerOneWeaponInventory[3] != null)
					{
						TutorialGrapplingHookSufficientlyViewed = true;
						yield break;
					}
					else
					{
						// Slot 3 is empty, so the next check comes after 160 + 4 seconds.
						yield return new WaitForSeconds(160f);
					}
				}
				else
				{
					yield return new WaitForSeconds(45f);
				}
			}
			yield return new WaitForSeconds(4f);
		}
	}
	IEnumerator CaptainAmericaShieldTutorialCoroutine()
	{
		while (!TutorialCaptainAmericaSufficientlyViewed)
		{
			if (SufficientTimeHasPassedSinceMissionStarted())
			{
				if (RROverseer.IsGameplayModeActive &&
					!aTutorialIsCurrentlyShowing &&
					SufficientTimePassedSinceMostRecentTutorial())
				{
					// Runs only when player one's rider profile equals the enum value tested here.
					// Other profiles re-check every 164 seconds.
					if (RRGameMode.Current.Players[0].actor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA)
					{
						// The message is a fixed string picked by input source, not localized
						// text. It has no {0}, so the "Grab" key passed to string.Format is
						// ignored.
						string tutorialMessage = string.Empty;
						if (RRGameMode.Current.Players[0].inputSource == InputSource.MouseAndKeyboard)
						{
							tutorialMessage = "Press Q to throw your shield!";
						}
						else
						{
							tutorialMessage = "Press the right shoulder button to throw your shield!";
						}
						AddATutorialMessageToTheGUI(tutorialMessage, "Grab");
						numberOfTimesCaptainAmericaTutorialViewed++;

						// Below 5 displays there is no extra wait, only the 4 seconds at the loop
						// end. The next pass then fails the 9-second gap and takes the 45-second
						// branch, so the next display comes about 53 seconds after the previous
						// one.
						if (numberOfTimesCaptainAmericaTutorialViewed >= RequiredNumberOfTimesCaptainAmericaTutorialViewedToSetViewedBool)
						{
							TutorialCaptainAmericaSufficientlyViewed = true;
							yield break;
						}
					}
					else
					{
						yield return new WaitForSeconds(160f);
					}
				}
				else
				{
					yield return new WaitForSeconds(45f);
				}
			}
			yield return new WaitForSeconds(4f);
		}
	}
	IEnumerator WeaponSelectTutorialCoroutine()
	{
		// The loop ends with yield return null, so the mouse-and-keyboard branch tests previous
		// and next weapon presses every frame.
		while (!TutorialWeaponSelectSufficientlyViewed)
		{
			if (SufficientTimeHasPassedSinceMissionStarted())
			{
				if (RROverseer.IsGameplayModeActive && !aTutorialIsCurrentlyShowing)
				{
					// Two branches. Keyboard players see the hint when they cycle weapons, while
					// gamepad players get it on a timer.
					if (RRGameMode.Current.Players[0].inputSource == InputSource.MouseAndKeyboard)
					{
						RRActorController rrActorController = RRGameMode.Current.Players[0].actor.ActorController;

						// There is no gap check here, only the showing flag. Cycling presses more
						// than 4 seconds apart can each show and count, up to 15.
						if (rrActorController.SelectWeaponPrevious.Pressed || rrActorController.SelectWeaponNext.Pressed)
						{
							if (LocalizationManager.CurrentLanguage == Language_English)
							{
								AddATutorialMessageToTheGUI(tutorialWeaponSelectMandKSprite_English);
							}
							else if (LocalizationManager.CurrentLanguage == Language_Spanish)
							{
								AddATutorialMessageToTheGUI(tutorialWeaponSelectMandKSprite_Spanish);
							}
							else if (LocalizationManager.CurrentLanguage == Language_French)
							{
								AddATutorialMessageToTheGUI(tutorialWeaponSelectMandKSprite_French);
							}
							else if (LocalizationManager.CurrentLanguage == Language_Portuguese)
							{
								AddATutorialMessageToTheGUI(tutorialWeaponSelectMandKSprite_Portuguese);
							}
							else
							{
								AddATutorialMessageToTheGUI(tutorialWeaponSelect.Value, "SelectWeapons");
							}
							numberOfTimesWeaponSelectTutorialViewed++;

							if (numberOfTimesWeaponSelectTutorialViewed >= RequiredNumberOfTimesWeaponSelectTutorialViewedToSetViewedBool_MouseAndKeyboard)
							{
								TutorialWeaponSelectSufficientlyViewed = true;
								yield break;
							}
						}
					}
					else
					{
						WeaponBase[] currentPlayerOneWeaponInventory = RRGameMode.Current.Players[0].actor.UnchangingElements.myWeaponSelectScript.allWeaponsInInventory;

						// The gamepad hint needs the 9-second gap, handbrake and nitro each shown
						// at least once in this instance, and inventory slots 0 and 1 both filled.
						if (SufficientTimePassedSinceMostRecentTutorial() &&
							numberOfTimesHandbrakeTutorialViewed > 0 &&
							numberOfTimesNitroTutorialViewed > 0 &&
							currentPlayerOneWeaponInventory[0] != null &&
							currentPlayerOneWeaponInventory[1] != null)
						{
							if (LocalizationManager.CurrentLanguage == Language_English)
							{
								AddATutorialMessageToTheGUI(tutorialWeaponSelectGamepadSprite_English);
							}
							else if (LocalizationManager.CurrentLanguage == Language_Spanish)
							{
								AddATutorialMessageToTheGUI(tutorialWeaponSelectGamepadSprite_Spanish);
							}
							else if (LocalizationManager.CurrentLanguage == Language_French)
							{
								AddATutorialMessageToTheGUI(tutorialWeaponSelectGamepadSprite_French);
							}
							else if (LocalizationManager.CurrentLanguage == Language_Portuguese)
							{
								AddATutorialMessageToTheGUI(tutorialWeaponSelectGamepadSprite_Portuguese);
							}
							else
							{
								AddATutorialMessageToTheGUI(tutorialWeaponSelectController.Value, "SelectWeapons");
							}
							numberOfTimesWeaponSelectTutorialViewed++;

							if (numberOfTimesWeaponSelectTutorialViewed >= RequiredNumberOfTimesWeaponSelectTutorialViewedToSetViewedBool_Gamepad)
							{
								TutorialWeaponSelectSufficientlyViewed = true;
								yield break;
							}
						}
						// This runs whether or not a hint was shown, so gamepad checks come every
						// 15 seconds plus a frame.
						yield return new WaitForSeconds(15f);
					}
				}
				else
				{
					// Blocked by gameplay mode or a showing hint, so the next check comes after 10
					// seconds.
					yield return new WaitForSeconds(10f);
				}
			}
			yield return null;
		}
	}
	IEnumerator GrabTutorialCoroutine()
	{
		while (!TutorialGrabSufficientlyViewed)
		{
			if (SufficientTimeHasPassedSinceMissionStarted())
			{
				if (RROverseer.IsGameplayModeActive && !aTutorialIsCurrentlyShowing &&
					SufficientTimePassedSinceMostRecentTutorial())
				{

					// The grab hint appears only during a
					// KillEnemiesWithEnvironmentBeforeTimeMission.
					if (RRGameMode.Current.CurrentMission is KillEnemiesWithEnvironmentBeforeTimeMission)
					{
						AddATutorialMessageToTheGUI(tutorialGrab.Value, "Grab");

						numberOfTimesGrabTutorialViewed++;

						if (numberOfTimesGrabTutorialViewed >= RequiredNumberOfTimesGrabTutorialViewedToSetViewedBool)
						{
							TutorialGrabSufficientlyViewed = true;
							yield break;
						}
						else
						{
							yield return new WaitForSeconds(45f);
						}
					}
					else
					{
						// Any other mission type re-checks after 50 + 4 seconds.
						yield return new WaitForSeconds(50f);
					}
				}
				else
				{
					// Blocked, so the next check comes after 5 + 4 seconds.
					yield return new WaitForSeconds(5f);
				}
			}
			yield return new WaitForSeconds(4f);
		}
	}
	#endregion

	#region Public Functions Callable From Outside this Class
	/// <summary>
	/// Displays the tutorial informing the player that swords are weak on helmets, 
	/// as long as it has not been viewed often enough yet
	/// </summary>
	public void DisplaySwordOnHelmetTutorial()
	{
		// The public Display methods do not poll. Each call shows the hint at most once, and only
		// if the flag is unset, the mission is 4 seconds old, nothing is showing and the 9-second
		// gap has passed.
		if (!TutorialSwordOnHelmetSufficientlyViewed && 
			SufficientTimeHasPassedSinceMissionStarted() &&
			SufficientTimeHasPassedSinceMissionStarted() &&
			!aTutorialIsCurrentlyShowing &&
			SufficientTimePassedSinceMostRecentTutorial())
		{
			// Counted before display. The seventh accepted call sets the saved flag.
			numberOfTimesSwordOnHelmetTutorialViewed++;

			// An empty action makes the formatting overload show the text as-is, with no key
			// substitution.
			AddATutorialMessageToTheGUI(tutorialSwordOnHelmet.Value, string.Empty);

			if (numberOfTimesSwordOnHelmetTutorialViewed >= RequiredNumberOfTimesSwordOnHelmetTutorialViewedToSetViewedBool)
			{
				TutorialSwordOnHelmetSufficientlyViewed = true;
			}
		}
	}
	/// <summary>
	/// Displays the tutorial about attacking powershielded enemies, 
	/// as long as it has not been viewed often enough yet
	/// </summary>
	public void DisplayBluntOnPowershieldTutorial()
	{
		if (!TutorialBluntOnPowershieldSufficientlyViewed &&
			SufficientTimeHasPassedSinceMissionStarted() &&
			SufficientTimeHasPassedSinceMissionStarted() &&
			!aTutorialIsCurrentlyShowing &&
			SufficientTimePassedSinceMostRecentTutorial())
		{
			numberOfTimesBluntOnPowershieldTutorialViewed++;

			// Shows the powershield text from tutorialSwordOnPowershield. The seventh accepted
			// call sets the flag.
			AddATutorialMessageToTheGUI(tutorialSwordOnPowershield.Value, string.Empty);

			if (numberOfTimesBluntOnPowershieldTutorialViewed >= RequiredNumberOfTimesBluntOnPowershieldTutorialViewedToSetViewedBool)
			{
				TutorialBluntOnPowershieldSufficientlyViewed = true;
			}
		}
	}
	/// <summary>
	/// Displays the jump jets tutorial, as long as it has not been viewed often enough yet
	/// </summary>

	public void DisplayJumpJetsTutorial()
	{
		// There is no mission-start delay or 9-second gap here, only the showing flag and gameplay
		// mode. The third display sets the flag.
		if (!TutorialJumpJetsSufficientlyViewed && !aTutorialIsCurrentlyShowing)
		{
			if (RROverseer.IsGameplayModeActive)
			{
				AddATutorialMessageToTheGUI(tutorialJumpJets.Value, "JumpJets");

				numberOfTimesJumpJetsTutorialViewed++;

				if (numberOfTimesJumpJetsTutorialViewed >= RequiredNumberOfTimesJumpJetsTutorialViewedToSetViewedBool)
				{
					TutorialJumpJetsSufficientlyViewed = true;
				}
			}
		}
	}

	public void DisplayDeflectTutorialBecauseAttacked(RRPlayer playerWhoWasAttacked)
	{
		// This shares numberOfTimesDeflectTutorialViewed and the saved flag with the gamepad
		// deflect coroutine, so displays from either source count toward the same 6.
		if (!TutorialDeflectSufficientlyViewed && 
			!aTutorialIsCurrentlyShowing)
		{
			if (RROverseer.IsGameplayModeActive)
			{
				//display the deflect tutorial based on the player's input and language
				if (playerWhoWasAttacked.inputSource == InputSource.MouseAndKeyboard)
				{
					// Requires a keyboard binding whose action is "Deflect". Enumerable.First
					// throws InvalidOperationException if none exists.
					InputBinding deflectBinding = SavedDataManager.CurrentProfileSettings.GameplayKeybindings_Keyboard.First(inputBinding => inputBinding.action == "Deflect");
					KeyCode keyCode = default(KeyCode);
					// keyCode starts at default(KeyCode), which is KeyCode.None. If the parse
					// leaves it unchanged, the LeftShift branch is not taken.
					EnumParseUtils<Enum>.TryParse<KeyCode>(deflectBinding.input, ref keyCode);

					// The keyboard sprites only depict a LeftShift deflect. Any other bound key
					// gets the text with that key's name.
					if (keyCode == KeyCode.LeftShift)
					{
						if (LocalizationManager.CurrentLanguage == Language_English)
						{
							AddATutorialMessageToTheGUI(tutorialDeflectMandKSprite_English, playerWhoWasAttacked);
						}
						else if (LocalizationManager.CurrentLanguage == Language_Spanish)
						{
							AddATutorialMessageToTheGUI(tutorialDeflectMandKSprite_Spanish, playerWhoWasAttacked);
						}
						else if (LocalizationManager.CurrentLanguage == Language_French)
						{
							AddATutorialMessageToTheGUI(tutorialDeflectMandKSprite_French, playerWhoWasAttacked);
						}
						else if (LocalizationManager.CurrentLanguage == Language_Portuguese)
						{
							AddATutorialMessageToTheGUI(tutorialDeflectMandKSprite_Portuguese, playerWhoWasAttacked);
						}
						else
						{
							// The text overload shows the hint to every player in the game mode,
							// not only the attacked one.
							AddATutorialMessageToTheGUI(tutorialDeflect.Value, "Deflect");
						}
					}
					else
					{
						AddATutorialMessageToTheGUI(tutorialDeflect.Value, "Deflect");
					}
				}
				else
				{
					if (LocalizationManager.CurrentLanguage == Language_English)
					{
						AddATutorialMessageToTheGUI(BradaNo.Tools.Input.InputUtility.IsThisASonyGamepad(playerWhoWasAttacked.inputSource) ? tutorialDeflectPS4Sprite_English : tutorialDeflectGamepadSprite_English, playerWhoWasAttacked);
					}
					else if (LocalizationManager.CurrentLanguage == Language_Spanish)
					{
						AddATutorialMessageToTheGUI(BradaNo.Tools.Input.InputUtility.IsThisASonyGamepad(playerWhoWasAttacked.inputSource) ? tutorialDeflectPS4Sprite_Spanish : tutorialDeflectGamepadSprite_Spanish, playerWhoWasAttacked);
					}
					else if (LocalizationManager.CurrentLanguage == Language_French)
					{
						AddATutorialMessageToTheGUI(BradaNo.Tools.Input.InputUtility.IsThisASonyGamepad(playerWhoWasAttacked.inputSource) ? tutorialDeflectPS4Sprite_French : tutorialDeflectGamepadSprite_French, playerWhoWasAttacked);
					}
					else if (LocalizationManager.CurrentLanguage == Language_Portuguese)
					{
						AddATutorialMessageToTheGUI(BradaNo.Tools.Input.InputUtility.IsThisASonyGamepad(playerWhoWasAttacked.inputSource) ? tutorialDeflectPS4Sprite_Portuguese : tutorialDeflectGamepadSprite_Portuguese, playerWhoWasAttacked);
					}
					else
					{
						AddATutorialMessageToTheGUI(tutorialDeflect.Value, "Deflect");
					}
				}

				// Counted after display, including when a null sprite only logged a warning.
				numberOfTimesDeflectTutorialViewed++;
				if (numberOfTimesDeflectTutorialViewed >= RequiredNumberOfTimesDeflectTutorialViewedToSetViewedBool)
				{
					TutorialDeflectSufficientlyViewed = true;
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Adds the sprite to the GUI texture tutorial text.
	/// </summary>
	void AddATutorialMessageToTheGUI(Sprite tutorialSpriteForGamepad, Sprite tutorialSpriteForMouseAndKeyboard)
	{
		//Add one instance of this tutorial per player in the game mode (there should only be one player)
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		// Picks each player's sprite by input source. A null sprite logs a warning and shows
		// nothing to that player.
		for (int i = 0; i < players.Count; i++)
		{
			RRPlayer player = players[i];
			if (player.inputSource == InputSource.MouseAndKeyboard)
			{
				if (tutorialSpriteForMouseAndKeyboard != null)
				{
					player.rrHUD.DisplayNewTutorialBlinkingPopup(tutorialSpriteForMouseAndKeyboard);
				}
				else
				{
					PDLogger.LogWarning(this, "A mouse and keyboard tutorial sprite is missing from our tutorials script on the overseer");
				}
			}
			else
			{
				if (tutorialSpriteForGamepad != null)
				{
					player.rrHUD.DisplayNewTutorialBlinkingPopup(tutorialSpriteForGamepad);
				}
				else
				{
					PDLogger.LogWarning(this, "A gamepad tutorial sprite is missing from our tutorials script on the overseer");
				}
			}
		}

		// The countdown starts even if nothing was shown. If one is already running, the new call
		// does nothing, so the 4-second window keeps its original start.
		StartCoroutine(TutorialIsShowingCountdown());
	}

	/// <summary>
	/// Adds the tutorial message to the GUI.
	/// </summary>
	/// <param name="tutorialMessage">The message to display, presumably containing {0} if there is an <paramref name="action"/> associated with it</param>
	/// <param name="action">The action to look up the key of in the <see cref="SavedDataManager.CurrentProfileSettings.GameplayKeybindings_Gamepad"/> or the <see cref="SavedDataManager.CurrentProfileSettings.GameplayKeybindings_Keyboard"/>.
	/// The string containing the input is used in string.Format against the <paramref name="tutorialMessage"/></param>
	void AddATutorialMessageToTheGUI(string tutorialMessage, string action)
	{
		//Add one instance of this tutorial per player in the game mode (there should only be one player)
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		// Each player gets text formatted with their own bindings, by index i into Players.
		for (int i = 0; i < players.Count; i++)
		{
			RRPlayer player = players[i];
			// A null or empty action means the message is displayed unformatted.
			if (!string.IsNullOrEmpty(action))
			{
				// "SelectWeapons" keyboard text is formatted with four keys as {0} to {3}. Gamepad
				// text gets the localized D-pad name as {0}.
				if (action == "SelectWeapons")
				{
					if (player.inputSource == InputSource.MouseAndKeyboard)
					{
						player.rrHUD.DisplayNewTutorialBlinkingPopup(string.Format(tutorialMessage, GetAssignedKey(i, "SelectWeaponLeft"), GetAssignedKey(i, "SelectWeaponUp"), GetAssignedKey(i, "SelectWeaponRight"), GetAssignedKey(i, "SelectWeaponDown")));
					}
					else
					{
						player.rrHUD.DisplayNewTutorialBlinkingPopup(string.Format(tutorialMessage, ScriptLocalization.HUD.DPadLocalization));
					}
				}
				else if (action == "Fire")
				{
					// "Fire" hints reach only players not on mouse and keyboard. Others are
					// skipped silently.
					if (player.inputSource != InputSource.MouseAndKeyboard)
					{
						player.rrHUD.DisplayNewTutorialBlinkingPopup(string.Format(tutorialMessage, GetAssignedKey(i, action)));
					}
				}
				else
				{
					// Every other action supplies one key as {0}. A placeholder such as {1} in the
					// text would make string.Format throw FormatException.
					player.rrHUD.DisplayNewTutorialBlinkingPopup(string.Format(tutorialMessage, GetAssignedKey(i, action)));
				}
			}
			else
			{
				player.rrHUD.DisplayNewTutorialBlinkingPopup(tutorialMessage);
			}
		}

		StartCoroutine(TutorialIsShowingCountdown());
	}

	/// <summary>
	/// Adds the tutorial message to the GUI.
	/// </summary>
	/// <param name="tutorialSprite">The <see cref="Sprite"/> to show in the <see cref="RRHUD.tutorialPopup_Standard"/>, which is also played 
	/// with the animation given by the <see cref="RRHUD.tutorialPopup_Standard"/> and shown for a total of <see cref="TutorialDisplayTime"/> seconds</param>
	void AddATutorialMessageToTheGUI(Sprite tutorialSprite)
	{
		//Add one instance of this tutorial per player in the game mode (there should only be one player)
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		// A null sprite logs one warning per player.
		for (int i = 0; i < players.Count; i++)
		{
			RRPlayer player = players[i];
			if (tutorialSprite != null)
			{
				player.rrHUD.DisplayNewTutorialBlinkingPopup(tutorialSprite);
			}
			else
			{
				PDLogger.LogWarning(this, "A tutorial gui element is missing from our tutorials script on the overseer");
			}
		}

		StartCoroutine(TutorialIsShowingCountdown());
	}

	/// <summary>
	/// Adds the tutorial message to the GUI.
	/// </summary>
	/// <param name="tutorialSprite">The <see cref="Sprite"/> to show in the <see cref="RRHUD.tutorialPopup_Standard"/>, which is also played 
	/// with the animation given by the <see cref="RRHUD.tutorialPopup_Standard"/> and shown for a total of <see cref="TutorialDisplayTime"/> seconds
	/// and <paramref name="playerToDisplayTutorialFor"/> dictates which <see cref="RRPlayer"/> gets the tutorial tooled in their HUD</param>
	void AddATutorialMessageToTheGUI(Sprite tutorialSprite, RRPlayer playerToDisplayTutorialFor)
	{
		// Only the given player's HUD gets the sprite, but the showing window it starts still
		// blocks hints for all players.
		if (tutorialSprite != null)
		{
			playerToDisplayTutorialFor.rrHUD.DisplayNewTutorialBlinkingPopup(tutorialSprite);
		}
		else
		{
			PDLogger.LogWarning(this, "A tutorial gui element is missing from our tutorials script on the overseer");
		}

		StartCoroutine(TutorialIsShowingCountdown());
	}

	/// <summary>
	/// Maintains the shared showing window read by every gated display path.
	/// </summary>
	IEnumerator TutorialIsShowingCountdown()
	{
		// Only a call made while nothing is showing records the time and sets the flag.
		// Overlapping calls fall through immediately.
		if (!aTutorialIsCurrentlyShowing)
		{
			momentOfMostRecentTutorial = Time.time;
			aTutorialIsCurrentlyShowing = true;
			// WaitForSeconds runs on scaled time, so with Time.timeScale at 0 the flag stays set
			// until time resumes.
			yield return new WaitForSeconds(TutorialDisplayTime);
			aTutorialIsCurrentlyShowing = false;
		}
		yield return null;
	}

	bool SufficientTimePassedSinceMostRecentTutorial()
	{
		// The comparison is strict. With the last hint at 20, this becomes true only once
		// Time.time exceeds 29.
		return (Time.time > (momentOfMostRecentTutorial + MinWaitTimeAfterMostRecentTutorial));
	}

	bool SufficientTimeHasPassedSinceMissionStarted()
	{
		// With no game mode or no current mission this returns false, so every tutorial that
		// checks it stays blocked.
		RRGameMode currentGameMode = RRGameMode.Current;

		//Note, we immediately return this because there is no requirement to be within the Mission stuff
		if (currentGameMode == null || currentGameMode.CurrentMission == null)
		{
			return false;
		}

		// The sum is compared with Time.realtimeSinceStartup, unscaled seconds since launch. This
		// differs from the Time.time clock used for the gap. A StartTime of 100 allows hints once
		// realtime exceeds 104, and only while RRMission.IsMissionActuated is true.
		float missionStart = currentGameMode.CurrentMission.StartTime + TimeAfterMissionStartsToAllowTutorialDisplay;
		return (RRMission.IsMissionActuated && (Time.realtimeSinceStartup > missionStart));
	}

	/// <summary>
	/// Gets the assigned <see cref="InputBinding.input"/> that correlates to the given <paramref name="action"/> as declared in 
	/// <see cref="SavedDataManager.CurrentProfileSettings.GameplayKeybindings_Gamepad"/> or <see cref="SavedDataManager.CurrentProfileSettings.GameplayKeybindings_Keyboard"/>.
	/// </summary>
	/// <returns>A human-readable name for the input key.</returns>
	/// <param name="playerNum">Player number for the current player numver whose action and input bindings will be returned for .</param>
	/// <param name="action">Action to search the list of action-input bindings for.</param>
	string GetAssignedKey(int playerNum, string action)
	{
		// playerNum is a direct index into RRGameMode.Current.Players.
		RRPlayer player = RRGameMode.Current.Players[playerNum];

		// The binding starts out empty so that an unmatched action leads to the empty-input
		// warning below.
		InputBinding playerInputActionBinding = new InputBinding();
		// Keyboard players use the profile's keyboard bindings. Gamepads use the default joystick
		// bindings for their pad type, not the profile's gamepad bindings.
		InputBinding[] playerInputActionBindings = player.inputSource == InputSource.MouseAndKeyboard ? SavedDataManager.CurrentProfileSettings.GameplayKeybindings_Keyboard : RRInput.GameplayInputActions.DefaultJoystickBindings(BradaNo.Tools.Input.InputUtility.IsThisASonyGamepad(player.inputSource));
		for (int i = 0; i < playerInputActionBindings.Length; i++)
		{
			// The loop does not break, so when several bindings share the action, the last one
			// wins.
			if (action == playerInputActionBindings[i].action)
			{
				playerInputActionBinding = playerInputActionBindings[i];
			}
		}

		// With no match, or a match with no input, the result is empty, so the formatted text
		// shows nothing where the key name belongs.
		if (string.IsNullOrEmpty(playerInputActionBinding.input))
		{
			PDLogger.LogWarningFormat("Could not find key binding for provided action {0}. Returning empty string.", action);
			return string.Empty;
		}

		//Do string manipulations to make the bindings readable

		//KeyCode.Alpha2 -> Alpha2
		string output = playerInputActionBinding.input.Replace("Alpha", string.Empty);

		//Alpha2 -> Alpha 2
		output = AddSpacesToCamelCase(output);

		//JoystickButton1 ->X
		return RenameControlIfNeeded(output, BradaNo.Tools.Input.InputUtility.IsThisASonyGamepad(player.inputSource));
	}

	/// <summary>
	/// Boilerplate for string manipulation.  Add spaces to <paramref name="targetString"/> before every capital letter
	/// </summary>
	/// <returns>The spaces to camel case.</returns>
	/// <param name="targetString">Target string.</param>
	string AddSpacesToCamelCase(string targetString)
	{
		// \B[A-Z] matches capitals that are not at a word boundary, so the first letter is kept.
		// For example "JoystickButton1" becomes "Joystick Button1" and "LeftShift" becomes "Left
		// Shift".
		return System.Text.RegularExpressions.Regex.Replace(targetString, @"(\B[A-Z])", " $1");
	}

	/// <summary>
	/// Boilerplate for string manipulation.  Makes the pulled back bindings more readable and conventional.
	/// </summary>
	/// <returns>The converted string</returns>
	/// <param name="targetString">Target string.</param>
	/// <param name="usingPS4">If set to <c>true</c> using ps4.  This is because we want to display the PlayStation button names for PS4 gamepads not xbox</param>
	string RenameControlIfNeeded(string targetString, bool usingPS4)
	{
		// The IsThisASonyGamepad table is tried before any platform check, so it applies on every
		// platform.
		if (usingPS4)
		{
			// Lowercasing and removing spaces undoes AddSpacesToCamelCase, so "Joystick Button1"
			// matches "joystickbutton1".
			switch (targetString.ToLower().Replace(" ", string.Empty))
			{
				case "joystickbutton1":
					return ScriptLocalization.Input_Button_Displays.Cross;
				case "joystickbutton2":
					return ScriptLocalization.Input_Button_Displays.Circle;
				case "joystickbutton0":
					return ScriptLocalization.Input_Button_Displays.Square;
				case "joystickbutton3":
					return ScriptLocalization.Input_Button_Displays.Triangle;
				case "joystickbutton4":
					return "L1";
				case "joystickbutton5":
					return "R1";
				case "axis6":
					return "R2";
				case "axis5":
					return "L2";
				case "joystickbutton10":
					return "L3";
				case "joystickbutton11":
					return "R3";
				case "joystickbutton8":
					return ScriptLocalization.Input_Button_Displays.Back;
				case "joystickbutton9":
					return ScriptLocalization.Input_Button_Displays.Start;
			}
		}
		else if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			// The macOS player gets its own numbering table, separate from the Linux ones.
			switch (targetString.ToLower().Replace(" ", string.Empty))
			{
				case "joystickbutton16":
					return ScriptLocalization.Input_Button_Displays.A;
				case "joystickbutton17":
					return ScriptLocalization.Input_Button_Displays.B;
				case "joystickbutton18":
					return ScriptLocalization.Input_Button_Displays.X;
				case "joystickbutton19":
					return ScriptLocalization.Input_Button_Displays.Y;
				case "joystickbutton13":
					return ScriptLocalization.Input_Button_Displays.LeftBumper;
				case "joystickbutton14":
					return ScriptLocalization.Input_Button_Displays.RightBumper;
				case "axis6":
					return ScriptLocalization.Input_Button_Displays.RightTrigger;
				case "axis5":
					return ScriptLocalization.Input_Button_Displays.LeftTrigger;
				case "joystickbutton11":
					return ScriptLocalization.Input_Button_Displays.LeftStickClick;
				case "joystickbutton12":
					return ScriptLocalization.Input_Button_Displays.RightStickClick;
				case "joystickbutton10":
					return ScriptLocalization.Input_Button_Displays.Back;
				case "joystickbutton9":
					return ScriptLocalization.Input_Button_Displays.Start;
				case "joystickbutton7":
					return ScriptLocalization.Input_Button_Displays.DPadLeft;
				case "joystickbutton8":
					return ScriptLocalization.Input_Button_Displays.DPadRight;
				case "joystickbutton5":
					return ScriptLocalization.Input_Button_Displays.DPadUp;
				case "joystickbutton6":
					return ScriptLocalization.Input_Button_Displays.DPadDown;
			}
		}
		else if (Application.platform == RuntimePlatform.LinuxPlayer)
		{
			// On Linux, SavedDataManager.Settings.useSecondaryLinuxGamepadMapping selects between
			// two button tables.
			if (SavedDataManager.Settings.useSecondaryLinuxGamepadMapping)
			{
				switch (targetString.ToLower().Replace(" ", string.Empty))
				{
					case "joystickbutton0":
						return ScriptLocalization.Input_Button_Displays.A;
					case "joystickbutton1":
						return ScriptLocalization.Input_Button_Displays.B;
					case "joystickbutton2":
						return ScriptLocalization.Input_Button_Displays.X;
					case "joystickbutton3":
						return ScriptLocalization.Input_Button_Displays.Y;
					case "joystickbutton4":
						return ScriptLocalization.Input_Button_Displays.LeftBumper;
					case "joystickbutton5":
						return ScriptLocalization.Input_Button_Displays.RightBumper;
					case "joystickbutton6":
						return ScriptLocalization.Input_Button_Displays.RightTrigger;
					case "joystickbutton7":
						return ScriptLocalization.Input_Button_Displays.LeftTrigger;
					case "joystickbutton11":
						return ScriptLocalization.Input_Button_Displays.LeftStickClick;
					case "joystickbutton12":
						return ScriptLocalization.Input_Button_Displays.RightStickClick;
					case "joystickbutton8":
						return ScriptLocalization.Input_Button_Displays.Back;
					case "joystickbutton9":
						return ScriptLocalization.Input_Button_Displays.Start;
					case "joystickbutton13":
						return ScriptLocalization.Input_Button_Displays.DPadLeft;
					case "joystickbutton14":
						return ScriptLocalization.Input_Button_Displays.DPadRight;
					case "joystickbutton15":
						return ScriptLocalization.Input_Button_Displays.DPadUp;
					case "joystickbutton16":
						return ScriptLocalization.Input_Button_Displays.DPadDown;
				}
			}
			else
			{
				switch (targetString.ToLower().Replace(" ", string.Empty))
				{
					case "joystickbutton0":
						return ScriptLocalization.Input_Button_Displays.A;
					case "joystickbutton1":
						return ScriptLocalization.Input_Button_Displays.B;
					case "joystickbutton2":
						return ScriptLocalization.Input_Button_Displays.X;
					case "joystickbutton3":
						return ScriptLocalization.Input_Button_Displays.Y;
					case "joystickbutton4":
						return ScriptLocalization.Input_Button_Displays.LeftBumper;
					case "joystickbutton5":
						return ScriptLocalization.Input_Button_Displays.RightBumper;
					case "joystickbutton6":
						return ScriptLocalization.Input_Button_Displays.Back;
					case "joystickbutton7":
						return ScriptLocalization.Input_Button_Displays.Start;
					case "joystickbutton9":
						return ScriptLocalization.Input_Button_Displays.LeftStickClick;
					case "joystickbutton10":
						return ScriptLocalization.Input_Button_Displays.RightStickClick;
					case "axis6":
						return ScriptLocalization.Input_Button_Displays.RightTrigger;
					case "axis3":
						return ScriptLocalization.Input_Button_Displays.LeftTrigger;
				}
			}
		}

		// Names that match no case, including every keyboard key, come back as spaced by
		// AddSpacesToCamelCase, such as "Left Shift".
		return targetString;
	}
}
