#if UNITY_EDITOR
using UnityEditor.UI;
#endif
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using BradaNo.Tools;
using BradaNo.Tools.Input;
using BradaNo.Tools.Presentation;
using UnityEngine;

public partial class GUIManager : RRSessionManagerBase<GUIManager>
{
	
	public enum GUIMode
	{
		None
		, MainMenu
		, Gameplay
		, Disabled
	}

	
	[SerializeField, PDHeader("References")]
	private GUICamera guiCamera;
	public AudioListener guiAudioListener;
	[SerializeField] private AudioSource guiAudioSource;
	[SerializeField] private GUINavBar navBar;
	[SerializeField] private GUITooltip tooltipTemplate;
	[SerializeField] private UIPanel obfuscator;
	[SerializeField] private UILabel subtitleLabel;
	[SerializeField, PDHeader("Menus")] private MainMenu mainMenu;
	[SerializeField] private MainOptionsMenu mainOptionsMenu;
	[SerializeField] private VideoOptionsMenu videoOptionsMenu;
	[SerializeField] private SoundOptionsMenu soundOptionsMenu;
	[SerializeField] private InputOptionsMenu inputOptionsMenu;
	[SerializeField] private RebindingMenu rebindingMenu;
	[SerializeField] private BikeSelectionMenu bikeSelectionMenu;
	[SerializeField] private QuickRaceLevelSelectMenu quickRaceLevelSelectMenu;
	[SerializeField] private MultiplayerJoinMenu multiplayerJoinMenu;
	[SerializeField] private StoryMenu storyMenu;
	[SerializeField] private MissionDetailsMenu missionDetailsMenu;
	[SerializeField] private StoreMenu storeMenu;
	[SerializeField] private EndlessModeMenu endlessModeMenu;
	[SerializeField] private MissionCountdownOverlay missionCountdownOverlay;	
	[SerializeField] private PauseMenu pauseMenu;
	[SerializeField] private KickPlayersMenu kickPlayersMenu;
	[SerializeField] private UnlockReportMenu unlockReportMenu;
	[SerializeField] private QuickRaceResultsMenu quickRaceResultsMenu;
	[SerializeField] private PlaythroughResultsMenu playthroughResultsMenu;
	[SerializeField] private UpgradesMenu upgradesMenu;
	[SerializeField] private ToBeContinuedMenu toBeContinuedMenu;
	[SerializeField] private ConfirmationDialog confirmationDialog;
	[SerializeField] private LoadingScreen loadingScreen;
	[SerializeField] private CreditsMenu creditsMenu;

	[SerializeField] private OpeningCutscene openingCutsceneMenu;
	[SerializeField] private OnlineWeaponSelectMenu onlineWeaponSelectMenu;
	[SerializeField] private GUIMultiplayerStats multiplayerStatsMenu;
	[SerializeField] private MultiplayerMatchResultsMenu multiplayerMatchResultsMenu;
	[SerializeField] private LeaderboardFunctions leaderboards;
	
	
	/// <summary>
	/// All of the popups, including menus and overlays.
	/// </summary>
	[SerializeField]
	private GUIPopup[] allPopups;

	/// <summary>
	/// All of the overlays, excluding menus.
	/// </summary>
	[SerializeField]
	private GUIOverlay[] allOverlays;

	[SerializeField, PDHeader("Assets")]	
	private AudioClip onSelectClip;
	[SerializeField] private AudioClip onClickClip;

	[SerializeField] private SplashScreenControl splashScreenControl;
	private bool splashScreensSeen;
	
	
	public static GUIMode CurrentGUIMode
	{
		get;
		private set;
	}

	public static bool IsMainMenuTransitionPending { get; private set; }
	
	public static GUICamera GUICamera { get { return Instance.guiCamera; } }

	public static GUINavBar NavBar { get { return Instance.navBar; } }

	public static GameObjectPool<GUITooltip> TooltipPool { get; private set; }
	
	public static UIPanel Obfuscator { get { return Instance.obfuscator; } }
	public static UILabel SubtitleLabel { get { return Instance.subtitleLabel; } }

	public static MainMenu MainMenu { get { return Instance.mainMenu; } }

	public static MainOptionsMenu MainOptionsMenu { get { return Instance.mainOptionsMenu; } }
	
	public static VideoOptionsMenu VideoOptionsMenu { get { return Instance.videoOptionsMenu; } }

	public static SoundOptionsMenu SoundOptionsMenu { get { return Instance.soundOptionsMenu; } }

	public static InputOptionsMenu InputOptionsMenu { get { return Instance.inputOptionsMenu; } }
	
	public static RebindingMenu RebindingMenu { get { return Instance.rebindingMenu; } }

	public static BikeSelectionMenu BikeSelectionMenu { get { return Instance.bikeSelectionMenu; } }

	public static QuickRaceLevelSelectMenu QuickRaceLevelSelectMenu { get { return Instance.quickRaceLevelSelectMenu; } }
	
	public static MultiplayerJoinMenu MultiplayerJoinMenu { get { return Instance.multiplayerJoinMenu; } }

	public static StoryMenu StoryMenu { get { return Instance.storyMenu; } }

	public static MissionDetailsMenu MissionDetailsMenu { get { return Instance.missionDetailsMenu; } }

	public static StoreMenu StoreMenu { get { return Instance.storeMenu; } }

	public static MissionCountdownOverlay MissionCountdownOverlay { get { return Instance.missionCountdownOverlay; } }

	public static PauseMenu PauseMenu { get { return Instance.pauseMenu; } }

	public static KickPlayersMenu KickPlayersMenu { get { return Instance.kickPlayersMenu; } }

	public static UnlockReportMenu UnlockReportMenu { get { return Instance.unlockReportMenu; } }

	public static QuickRaceResultsMenu QuickRaceResultsMenu { get { return Instance.quickRaceResultsMenu; } }

	public static PlaythroughResultsMenu PlaythroughResultsMenu { get { return Instance.playthroughResultsMenu; } }

	public static UpgradesMenu UpgradesMenu { get { return Instance.upgradesMenu; } }

	public static ToBeContinuedMenu ToBeContinuedMenu { get { return Instance.toBeContinuedMenu; } }

	public static ConfirmationDialog ConfirmationDialog { get { return Instance.confirmationDialog; } }
	
	public static LoadingScreen LoadingScreen { get { return Instance.loadingScreen; } }
	
	public static CreditsMenu CreditsMenu { get { return Instance.creditsMenu; } }
	
	public static LeaderboardFunctions leaderboardsPanel { get { return Instance.leaderboards; } }
	
	
	
	public static OpeningCutscene OpeningCutscene { get { return Instance.openingCutsceneMenu; } }

	public static AudioClip OnSelectClip { get { return Instance.onSelectClip; } }

	public static AudioClip OnClickClip { get { return Instance.onClickClip; } }

	public static SplashScreenControl SplashScreenControl { get { return Instance.splashScreenControl; } }

	public static OnlineWeaponSelectMenu OnlineWeaponSelectMenu { get { return Instance.onlineWeaponSelectMenu; } }

	public static GUIMultiplayerStats MultiplayerStatsMenu { get { return Instance.multiplayerStatsMenu; } }

	public static MultiplayerMatchResultsMenu MultiplayerMatchResultsMenu { get { return Instance.multiplayerMatchResultsMenu; } }
	
	
	
	private AnimatedFloat obfuscatorAlpha;
		

	
	private void Start()
	{
		guiAudioListener.enabled = true;
		if (Manager<RRCameraManager>.Instance && RRCameraManager.CurrentCamera)
		{
			RRCameraManager.CurrentCamera.transform.position = GUICamera.transform.position;
			RRCameraManager.CurrentCamera.transform.rotation = GUICamera.transform.rotation;
		}
		if(RRScene.OpeningSplash.IsCurrent())
		{
			SplashScreenControl.gameObject.SetActive(true);
		}
	}



	private void LateUpdate()
	{
		// Match the Camera (needs to be done in LateUpdate or else it looks jerky)
		if (CurrentGUIMode == GUIMode.MainMenu)
		{
			if (!Manager<RRCameraManager>.Instance)
			{
				enabled = false;
				PDLogger.LogErrorFormat(this, "Cannot find {0}. Either this scene isn't setup properly, or something broke while entering the Garage.", typeof(RRCameraManager));
				RRUtility.ErrorPause();
			}
			else if (RRCameraManager.CurrentCamera)
			{
				RRCameraManager.CurrentCamera.transform.position = GUICamera.transform.position;
				RRCameraManager.CurrentCamera.transform.rotation = GUICamera.transform.rotation;
			}
		}
	}

	protected override bool AttemptToRRInitializeForTheApplication()
	{
		if (!base.AttemptToRRInitializeForTheApplication())
		{
			return false;
		}
		RROverseer.GUIModeStartingAction += UpdateGUIMode;
		RROverseer.GUIModeEndingAction += UpdateGUIMode;
		mainMenuInitialCameraPosition = GUICamera.transform.localPosition;
		mainMenuInitialCameraRotation = GUICamera.transform.localRotation;
		TooltipPool = new GameObjectPool<GUITooltip>(tooltipTemplate, 4, 4);

		CurrentGUIMode = DetermineCurrentGUIMode();
		for (int a = 0; a < allPopups.Length; a++)
		{
			allPopups[a].InitializeGUIPopup();
		}

		splashScreenControl.Initialize();
		splashScreensSeen = false;

		obfuscatorAlpha = new AnimatedFloat(0.0f, delegate(float newAlpha) { obfuscator.alpha = newAlpha; }, 0.5f);
		if (!SplashScreenControl.gameObject.activeInHierarchy)
		{
			obfuscator.alpha = 0.0f;
		}

		GUICamera.RRInitialize();
		ApplyGUIMode(CurrentGUIMode);
		return true;
	}

	protected override bool AttemptRRTeardownForApplication()
	{
		GUICamera.RRTeardown();
		RROverseer.GUIModeStartingAction -= UpdateGUIMode;
		RROverseer.GUIModeEndingAction -= UpdateGUIMode;
		return true;
	}

	protected override bool AttemptToRRInitializeForPlaythrough()
	{
		if (!base.AttemptToRRInitializeForPlaythrough())
		{
			return false;
		}
		UpdateGUIMode();
		return true;
	}

	protected override bool AttemptToRRInitializeForTheScene()
	{
		if (!base.AttemptToRRInitializeForTheScene())
		{
			return false;
		}
		if (RRScene.MainMenu.IsCurrent())
		{
			GUICamera.transform.localPosition = mainMenuInitialCameraPosition;
			GUICamera.transform.localRotation = mainMenuInitialCameraRotation;
			if (RRCameraManager.CurrentCamera)
			{
				RRCameraManager.CurrentCamera.transform.position = GUICamera.transform.position;
				RRCameraManager.CurrentCamera.transform.rotation = GUICamera.transform.rotation;
			}

			StopAllCoroutines();
			if (splashScreensSeen || !SplashScreenControl.gameObject.activeInHierarchy)
			{
				splashScreenControl.gameObject.SetActive(false);
				StartCoroutine(ShowMainMenuWithDelay());
			}
			else
			{
				splashScreensSeen = true;
				FadeOut(0.5f, () => SplashScreenControl.BeginSplashDisplayMainMenu());
			}
		}

		UpdateGUIMode();
		return true;
	}

	protected override bool AttemptRRTeardownForScene()
	{
		return true;
	}

	
	public static void PlayGUISound(AudioClip clip, float volume = 1.0f, float pitch = 1.0f)
	{
		Instance.guiAudioSource.pitch = pitch;
		Instance.guiAudioSource.PlayOneShot(clip, volume * SavedDataManager.Settings.sfxVolume * SavedDataManager.Settings.masterVolume);
	}

	public static void FadeOut(float fadeDuration = 0.5f, Action onFadeOutComplete = null)
	{
		Instance.StartCoroutine(Instance.FadeCoroutine(false, fadeDuration, onFadeOutComplete));
	}

	public static void FadeIn(float fadeDuration = 0.5f, Action onFadeInComplete = null)
	{
		Instance.StartCoroutine(Instance.FadeCoroutine(true, fadeDuration, onFadeInComplete));
	}
	
	private System.Collections.IEnumerator FadeCoroutine(bool fadeIn, float fadeDuration = 0.5f, Action onFadeComplete = null)
	{
		if (fadeIn)
		{
			obfuscatorAlpha.Target = 0.0f;
		}
		else
		{
			obfuscatorAlpha.Target = 1.0f;
		}
		obfuscatorAlpha.Duration = fadeDuration;
		float timer = 0.0f;
		while (timer <= fadeDuration)
		{
			timer += RealTime.deltaTime;
			yield return null;
		}
		onFadeComplete?.Invoke();
	}

	private static GUIMode DetermineCurrentGUIMode()
	{
		if (RRScene.MainMenu.IsCurrent())
		{
			return GUIMode.MainMenu;
		}
		if (RROverseer.IsGameplayModeActive)
		{
			return GUIMode.Disabled;
		}
		if (RROverseer.IsGUIModeActive)
		{
			return GUIMode.Gameplay;
		}
		return GUIMode.Disabled;
	}

	private static void ApplyGUIMode(GUIMode guiMode)
	{
		for (int a = 0; a < Instance.allPopups.Length; a++)
		{
			Instance.allPopups[a].SetGUIMode(guiMode);
		}
		for (int b = 0; b < Instance.allOverlays.Length; b++)
		{
			Instance.allOverlays[b].Disable();
		}

		switch (guiMode)
		{
			case GUIMode.None:
			{
				break;
			}
			case GUIMode.MainMenu:
			{
				Instance.guiAudioListener.enabled = true;
				break;
			}
			case GUIMode.Gameplay:
			{
				Instance.guiAudioListener.enabled = true;

				if (OnlineMultiplayerController.onlineModeOn == true)
				{
					AudioListener mainUIAudioListener;	// get audiolistener specifically for main UI
					mainUIAudioListener = OnlineMultiplayerController.Instance.GetComponent<AudioListener>();
					if (mainUIAudioListener.enabled == true)
					{
						Debug.Log("Permanently disabling audio listener on our online multiplayer controller");
						mainUIAudioListener.enabled = false;
					}

					if (OnlineMultiplayerController.Instance.localActorOnThisComputer != null)
					{
						if (OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer != null)
						{
							OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.audioListener.enabled = false;
							Debug.Log("Disabling audio listener on player actor because pause menu displaying");

							OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.actor.ActorController.enabled = false;
							Debug.Log("Disabling ActorController on player actor because pause menu displaying");
						}
					}
				}

				if (Instance.enabled)
				{
					GUICamera.transform.localPosition = UnityEngine.Vector3.zero;
					GUICamera.transform.localRotation = UnityEngine.Quaternion.identity;
				}
				break;
			}
			case GUIMode.Disabled:
			{
				Instance.guiAudioListener.enabled = false;
				if (OnlineMultiplayerController.onlineModeOn == true)
				{
					if (OnlineMultiplayerController.Instance.localActorOnThisComputer != null)
					{
						if (OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer != null)
						{
							OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.audioListener.enabled = true;
							Debug.Log("Enabling audio listener on player actor because pause menu is no longer displaying");

							OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.actor.ActorController.enabled = true;
							Debug.Log("Enabling ActorController on player actor because pause menu displaying");
						}
					}
					else
					{
						Instance.guiAudioListener.enabled = true;
					}

				}
				break;
			}
			default:
			{
				PDLogger.LogErrorFormat(Instance, "Unimplemented {0}: {1}", guiMode.GetType(), guiMode);
				break;
			}
		}
	}
	
	private static void UpdateGUIMode()
	{
		GUIMode newNavMode = DetermineCurrentGUIMode();
		if (newNavMode != CurrentGUIMode)
		{
			CurrentGUIMode = newNavMode;
			ApplyGUIMode(CurrentGUIMode);
		}
	}

	private System.Collections.IEnumerator ShowMainMenuWithDelay()
	{
		IsMainMenuTransitionPending = true;
		yield return new WaitForEndOfFrame();
		for (int i = 0; i < 3; i++)
		{
			yield return null;
		}

		while (GUIMenu.CurrentMenu == LoadingScreen)
		{
			yield return null;
		}
		
		MainMenu.Show(false);
		IsMainMenuTransitionPending = false;
	}

	
}
