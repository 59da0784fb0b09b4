/*
 * Coordinates a fixed set of managers and the current game mode through nested lifecycle layers:
 * application, playthrough, scene, gameplay and actuation. Each layer initializes the managers in
 * one order and tears them down in the reverse order, raising its static events last on the way up
 * and first on the way down. Scene changes are queued as TransitionInfo entries in a static queue.
 * The entry at the head runs as a coroutine that shows the loading screen, tears down the running
 * layers, loads the scene and reinitializes, then dequeues itself and starts the next entry. The
 * class also keeps the gameplay and GUI modes exclusive and ramps Time.timeScale for pause. Online
 * scene swaps have their own entry points, and a per-frame debug key handler runs in editor, debug
 * or trailer builds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using BradaNo.Tools;
using BradaNo.Tools.Input;
using BradaNo.Tools.NGUI;
using BradaNo.Tools.Presentation;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using XInputDotNetPure;
using Debug = UnityEngine.Debug;

// NOTE! An Overseer takes control of a range of existing managers and components. Adding a new one to the scene
// will usually have no effect unless a ruleset is applied afterwards.
public class RROverseer : RRSessionManagerBase<RROverseer>
{
    /// <summary>
    /// Only takes effect outside the editor. Awake then sets the HUD-hiding, starting-weapon, crit,
    /// ammo and never-die debug flags, and DEBUG_CheckForInputs accepts its keys even in a release
    /// build.
    /// </summary>
    [PDHeader("Trailer Setting")]
    [Tooltip("Set this to true if we're making a build for the purpose of shooting a trailer.  Stuff like the HUD will be disabled")]
    public bool isTrailerBuild = false;

    #region Audio References
    [PDHeader("Audio")]
    public AudioSource missionWinSound;
    public AudioSource missionWinSound2;
    public AudioSource missionFailSound1;
    public AudioSource healthPickupAudio;
    public AudioSource nitroPickupAudio;
    public AudioSource moneyPickupAudio;
    #endregion

    #region Overseer Class
    /// <summary>
    /// Per-session choices for online play, held by the overseer so they outlive scene loads.
    /// </summary>
    public class PersistentOnlineData
    {
        public List<WeaponBase> chosenWeapons = new List<WeaponBase>();
        /// <summary>
        /// -1 marks that no rider or bike has been picked yet; Clear puts both indices back to -1.
        /// </summary>
        public int chosenRiderIndex = -1;
        public int chosenBikeIndex = -1;
        public WeaponBase chosenShotgun = null;
        public WeaponBase chosenRifle = null;
        public bool isBlueTeam = false;
        public bool playerChoseInputSource = false;
        public InputSource playerInputSource = InputSource.Joystick1;
        /// <summary>
        /// Resets every choice except playerInputSource, which keeps its last value while
        /// playerChoseInputSource goes back to false.
        /// </summary>
        public void Clear()
        {
            chosenShotgun = null;
            chosenRifle = null;
            chosenRiderIndex = -1;
            chosenBikeIndex = -1;
            chosenWeapons.Clear();
            isBlueTeam = false;
            playerChoseInputSource = false;
        }

    }

    /// <summary>
    /// One queued scene change; LoadNextTransition reads these fields from the head of loadingQueue
    /// to start the matching coroutine.
    /// </summary>
    public class TransitionInfo
    {
        public string sceneName = string.Empty;
        public LoadingScreen.HintType hintType = LoadingScreen.HintType.Random;
        public bool doGameplayInit;
        public Action onSceneLoaded;
        /// <summary>
        /// The constructor does not set this, so it defaults to false (async); only GoToSceneSync
        /// switches it to true.
        /// </summary>
        public bool isSync;

        public TransitionInfo(string _sceneName, LoadingScreen.HintType _hintType, bool _doGameplayInit, Action _onSceneLoaded)
        {
            sceneName = _sceneName;
            hintType = _hintType;
            doGameplayInit = _doGameplayInit;
            onSceneLoaded = _onSceneLoaded;
        }
    }

    /// <summary>
    /// Single instance that lives as long as the overseer, so it carries across every scene
    /// transition.
    /// </summary>
    public PersistentOnlineData persistentOnlineData = new PersistentOnlineData();
    public MultiplayerGUI myMultiplayerGUI;
    /// <summary>
    /// The same loader that AttemptRRInitializeForGameplay uses to preload prefabs.
    /// </summary>
    public AssetGPULoader assetGPULoader_public //Other code needs a reference to the assetGPULoader, and this is the way.
    {
        get
        {
            return assetGpuLoader;
        }
    }
    #endregion

    /// <summary>
    /// InitializeGUIRoot may swap this for a GUI-tagged object found in the main menu scene, and it
    /// throws if the reference ends up null.
    /// </summary>
    [PDHeader("References")]
    [SerializeField]
    private GameObject guiRoot = null;
    [SerializeField]
    private InstantUseStoreGenerator instantUseItemStoreGenerator = null;
    [SerializeField]
    private EnhancementStoreGenerator enhancementStoreGenerator = null;
    [SerializeField]
    private CrashReportUploader crashReportUploader = null;
    [SerializeField]
    private RiderNames riderNames = null;
    [SerializeField]
    private QualitySettingsManager qualitySettingsManager = null;
    [SerializeField]
    private RiderSkinnedMeshDecapitation riderDecapitation = null;
    /// <summary>
    /// Called in AttemptRRInitializeForGameplay without a null check, so gameplay init depends on
    /// it being assigned.
    /// </summary>
    [SerializeField]
    private AssetGPULoader assetGpuLoader = null;
    
    /// <summary>
    /// ValidateObjectReferences requires generalData, gameModeData, skillTreeData and garageData
    /// during application init; the rest are only handed out through the accessors.
    /// </summary>
    [SerializeField]
    [PDHeader("Game Data")]
    private StoryDataContainer storyData = null;
    [SerializeField]
    private TauntDataContainer tauntData = null;
    [SerializeField]
    private TextStylesContainer textStyleData = null;
    [SerializeField]
    private GeneralDataContainer generalData = null;
    [SerializeField]
    private GameModeDataContainer gameModeData = null;
    [SerializeField]
    private SkillTreeDataContainer skillTreeData = null;
    [SerializeField]
    private AIDataContainer aiData = null;
    [SerializeField]
    private WeaponDropDataContainer weaponDropData = null;
    [SerializeField]
    private GarageDataContainer garageData = null;
    /// <summary>
    /// Static, so its value is shared by every overseer instance and survives duplicates being
    /// destroyed in Awake.
    /// </summary>
    public static bool hasInitializedLanguage = false;

    public const string GameDataDirectory = "Release/Game Data/";
    public const string IntermediateDirectory = "Intermediate/";
    public const string DrateVelEmail = "pr@publisher.example";

    #region requires_cleanup
    /// <summary>
    /// The pause ramp that is currently running, kept so a new pause request can stop it before it
    /// starts its own ramp.
    /// </summary>
    private Coroutine currentPauseCoroutine;
    /// <summary>
    /// True only between SceneManager.LoadScene and the next frame of the sync transition;
    /// IsSceneEnding reads it.
    /// </summary>
    private static bool isLoadingScene;
    /// <summary>
    /// Counts transition coroutines that have started their loading screen and not finished. A
    /// coroutine hides the loading screen only when it is the sole one, so an overlapping load
    /// keeps the screen up.
    /// </summary>
    private int numSceneLoadCoroutines;

    /// <summary>
    /// Set by StartAsyncLoadOperation and cleared once the async transition finishes waiting on it;
    /// IsSceneEnding checks it.
    /// </summary>
    private static AsyncOperation currentAsyncOp;

    /// <summary>
    /// Static FIFO of pending scene changes. The head stays in the queue while its coroutine runs,
    /// so a new request only starts a transition when the count reaches 1; any other request waits
    /// until the running one dequeues.
    /// </summary>
    private static Queue<TransitionInfo> loadingQueue = new Queue<TransitionInfo>();

    public static int DEBUG_editor_MonitorsToSimulate = 2;

    // DEBUG VALUES
    private bool DEBUG_IsBulletTimeOn;
    private bool DEBUG_IsCurrentlyRagdolling;



    /// <summary>
    /// Created in AttemptToRRInitializeForTheApplication, so it is null until application init has
    /// run.
    /// </summary>
    public UnlockablesTracker UnlockablesTracker
    {
        get;
        private set;
    }

    // This will be false by default if we are in the main menu, even if there is a separate gamemode initialized.
    public bool HasAMissionBeenLoadedInThisScene
    {
        // Set true only at the end of a successful AttemptRRActuateForGameplay; each transition
        // and TeardownOnlineScene sets it back to false after tearing down.
        get;
        private set;
    }

    /// <summary>
    /// Emergency exit used by the catch blocks of the lifecycle steps: stops all work in flight,
    /// unwinds every layer below the application and sends the player to the main menu.
    /// </summary>
    public void AbortPlaythrough()
    {
        Debug.LogWarning("ABORTING PLAYTHROUGH!");

        // Stops any running transition or pause-ramp coroutine, so none of them can dequeue or
        // change the time scale after the abort.
        StopAllCoroutines();
        loadingQueue.Clear();
        // The stopped coroutines never reach their own decrement, so the counter is zeroed here to
        // keep the loading-screen hide checks working.
        numSceneLoadCoroutines = 0;

        // Same inner-to-outer order as the other teardowns: actuation, gameplay, scene, then
        // playthrough.
        RRDeactuateForGameplay();
        RRTeardownForGameplay();
        RRTeardownForScene();
        RRTeardownForPlaythrough();

        SwitchFromGameplayModeToGuiMode();

        // The queue was just cleared, so this entry becomes the only one and starts at once.
        GoToSceneSync(RRScene.MainMenu);
    }

    /// <summary>
    /// Raised from the mode-change helpers below only on a real change, because each helper returns
    /// early when the mode is already in the requested state.
    /// </summary>
    public static event Action GUIModeStartingAction;
    public static event Action GUIModeEndingAction;
    public static event Action GameplayModeStartingAction;
    public static event Action GameplayModeEndingAction;

    /// <summary>
    /// The two mode flags are driven together by the Switch methods and the pause coroutine, so in
    /// normal flow exactly one of them is true.
    /// </summary>
    public static bool IsGameplayModeActive
    {
        get;
        private set;
    }

    public static bool IsGUIModeActive
    {
        get;
        private set;
    }

    public static bool IsGamePaused
    {
        get;
        private set;
    }

    /// <summary>
    /// Ends the old mode before starting the new one, so listeners get the ending event before the
    /// starting event.
    /// </summary>
    public void SwitchFromGameplayModeToGuiMode()
    {
        Debug.Log("Switching from Gameplay mode to GUI Mode");
        GameplayModeEnding();
        GUIModeStarting();
    }

    public void SwitchFromGUIModeToGameplayMode()
    {
        Debug.Log("Switching from GUI Mode to gameplay mode");
        GUIModeEnding();
        GameplayModeStarting();
    }

    /// <summary>
    /// Returns early when already active, so the cursor, nav bar and event run once per real
    /// change.
    /// </summary>
    private static void GameplayModeStarting()
    {
        if (IsGameplayModeActive)
        {
            return;
        }

        IsGameplayModeActive = true;
        if (!OnlineMultiplayerController.onlineModeOn) //Remove the nav bar only if online mode is not on. Otherwise it gets removed elsewhere later.
        {
            CursorUtility.SetVisibility(false);
            GUIManager.NavBar.Hide();
        }
        else
        {
            // Online mode still hides the cursor here but leaves the nav bar alone.
            CursorUtility.SetVisibility(false);
        }

        if (GameplayModeStartingAction != null)
        {
            GameplayModeStartingAction();
        }
    }

    /// <summary>
    /// Guarded the same way, so calling it twice raises GameplayModeEndingAction once.
    /// </summary>
    private static void GameplayModeEnding()
    {
        if (!IsGameplayModeActive)
        {
            return;
        }

        IsGameplayModeActive = false;

        if (GameplayModeEndingAction != null)
        {
            GameplayModeEndingAction();
        }
    }

    /// <summary>
    /// Blurs the game view behind the GUI everywhere except the main menu; the state check avoids
    /// restarting a blur that is already in place.
    /// </summary>
    private static void GUIModeStarting()
    {
        if (IsGUIModeActive)
        {
            return;
        }

        IsGUIModeActive = true;

        if (!IsCurrent(RRScene.MainMenu))
        {
            if (GUIManager.GUICamera.CurrentState != GUICamera.State.Blurred)
            {
                GUIManager.GUICamera.StartBlurringGameView();
            }
        }

        if (GUIModeStartingAction != null)
        {
            GUIModeStartingAction();
        }
    }

    /// <summary>
    /// Always removes the blur if the camera is not already unblurred, including in the main menu.
    /// </summary>
    private static void GUIModeEnding()
    {
        if (!IsGUIModeActive)
        {
            return;
        }

        IsGUIModeActive = false;

        if (GUIManager.GUICamera.CurrentState != GUICamera.State.Unblurred)
        {
            GUIManager.GUICamera.StopBlurringGameView();
        }

        if (GUIModeEndingAction != null)
        {
            GUIModeEndingAction();
        }
    }

    /// <summary>
    /// Set when a pause starts and cleared after an unpause finishes its ramp; null while unpaused.
    /// </summary>
    public RRPlayer PlayerWhoPaused { get; private set; }

    /// <summary>
    /// Starts the ramp coroutine and keeps its handle. The coroutine's first frame runs inside
    /// StartCoroutine, before this assignment, so while it runs currentPauseCoroutine still refers
    /// to the previous ramp, which is the one it stops.
    /// </summary>
    public void SetPauseState(bool isPaused, RRPlayer playerWhoPaused = null, float pauseTransitionTime = 0.25f)
    {
        Coroutine coroutine = StartCoroutine(ChangePauseStateCoroutine(isPaused, playerWhoPaused, pauseTransitionTime));
        if (coroutine != null)
        {
            currentPauseCoroutine = coroutine;
        }
    }

    /// <summary>
    /// Ramps Time.timeScale toward 0 (pause) or 1 (unpause) over about pauseTransitionTime seconds
    /// of real time, and switches the gameplay and GUI modes around the ramp.
    /// </summary>
    private IEnumerator ChangePauseStateCoroutine(bool isPaused, RRPlayer playerWhoPaused, float pauseTransitionTime = 0.25f)
    {
        // Requesting the state the game is already in does nothing, so repeated pause presses do
        // not restart the ramp.
        if (isPaused == IsGamePaused)
        {
            yield break;
        }

        Debug.Log("Changing paused state to: " + isPaused);

        // Stops the earlier ramp so two coroutines never move Time.timeScale in opposite
        // directions.
        if (currentPauseCoroutine != null)
        {
            StopCoroutine(currentPauseCoroutine);
        }

        // IsGamePaused flips at once, before the ramp, so the flag reflects the request even while
        // the time scale is still moving.
        IsGamePaused = isPaused;
        if (IsGamePaused)
        {
            PlayerWhoPaused = playerWhoPaused;

            if (GUIManager.GUICamera.CurrentState != GUICamera.State.Blurred)
            {
                GUIManager.GUICamera.StartBlurringGameView(pauseTransitionTime);
            }

            // Pausing switches to GUI mode right away, before the slow-down; unpausing switches
            // back only after the ramp reaches 1.
            Debug.Log("Switching from Gameplay mode to GUI Mode");
            GameplayModeEnding();
            GUIModeStarting();

            // Worked example with pauseTransitionTime 0.25 and frames of 0.016 s unscaled: each
            // step is 0.064, so the scale goes 1, 0.936, 0.872 and so on, reaching 0 after 16
            // frames (about 0.25 s).
            while (Time.timeScale != 0f)
            {
                yield return null;

                float rawDelta = (float)Time.unscaledDeltaTime / pauseTransitionTime;
                // The lower bound of 0.008 keeps the ramp moving on very short frames. The upper
                // bound of the current scale stops it from undershooting, so the step from 0.03 is
                // exactly 0.03.
                float delta = Mathf.Clamp(rawDelta, 0.008f, Time.timeScale);
                float newTimeScale = Time.timeScale - delta;
                if (newTimeScale < 0f)
                {
                    newTimeScale = 0f;
                }
                // In online mode the computed value is not written back to Time.timeScale.
                if (!OnlineMultiplayerController.onlineModeOn)
                {
                    Time.timeScale = newTimeScale;
                }
            }
        }
        else
        {
            if (GUIManager.GUICamera.CurrentState != GUICamera.State.Unblurred)
            {
                GUIManager.GUICamera.StopBlurringGameView(pauseTransitionTime);
            }

            // Mirror of the pause ramp. With the same 0.25 s and 0.016 s frames the scale climbs
            // by 0.064 per frame from 0 to 1.
            while (Time.timeScale != 1f)
            {
                yield return null;

                float rawDelta = (float)Time.unscaledDeltaTime / pauseTransitionTime;

                // The upper bound of 1 - timeScale makes the final step land on 1, and the check
                // below clamps any float overshoot.
                float delta = Mathf.Clamp(rawDelta, 0.008f, 1f - Time.timeScale);

                Time.timeScale += delta;

                if (Time.timeScale > 1f)
                {
                    Time.timeScale = 1f;
                }
            }

            // Gameplay mode resumes only once time runs at full speed.
            Debug.Log("Switching from GUI Mode to gameplay mode");
			GUIModeEnding();
			GameplayModeStarting();

            PlayerWhoPaused = null;
		}

		// Reached only when the ramp finishes; a ramp stopped by a newer request leaves the field
		// to that request.
		currentPauseCoroutine = null;
	}

    /// <summary>
    /// Starts the coroutine for the head of the queue without dequeuing it. The coroutine dequeues
    /// itself when it ends and then calls back here for the next entry.
    /// </summary>
    public void LoadNextTransition()
    {
        try
        {
            // Peek on an empty Queue throws InvalidOperationException, which the catch below turns
            // into a log line.
            TransitionInfo ti = loadingQueue.Peek();
            if (!ti.isSync)
            {
                StartCoroutine(TransitionToSceneAsyncCoroutine(ti.sceneName, ti.hintType, ti.doGameplayInit, ti.onSceneLoaded));
            }
            else
            {
                StartCoroutine(TransitionToSceneSyncCoroutine(ti.sceneName, ti.hintType, ti.doGameplayInit, ti.onSceneLoaded));
            }
		}
		catch
        {
            // Catches any exception from the try block, not only the empty-queue case.
            PDLogger.LogAlways("Loading Queue is empty, but LoadNextTransition was called!");
        }
    }

    /// <summary>
    /// Clean-up for a transition whose scene or gameplay init returned false. It mirrors the normal
    /// ending: it decrements the counter, dequeues and starts the next entry.
    /// </summary>
    private void EndFailedTransition(TransitionInfo current)
    {
        // If the failure already ran AbortPlaythrough, the queue was cleared and refilled with the
        // main-menu entry, so the head no longer matches and nothing is dequeued twice.
        if (loadingQueue.Count > 0 && loadingQueue.Peek() == current)
        {
            numSceneLoadCoroutines--;
            loadingQueue.Dequeue();
            if (loadingQueue.Count >= 1)
                LoadNextTransition();
        }
    }

    /// <summary>
    /// Resolves the enum to its scene name and queues a blocking load.
    /// </summary>
    public void GoToSceneSync(RRScene scene, LoadingScreen.HintType hintType = LoadingScreen.HintType.Random, bool doGameplayInit = false, Action onSceneLoaded = null)
    {
        string sceneName = scene.GetName();
        GoToSceneSync(sceneName, hintType, doGameplayInit, onSceneLoaded);
    }

    public void GoToSceneSync(string sceneName, LoadingScreen.HintType hintType = LoadingScreen.HintType.Random, bool doGameplayInit = false, Action onSceneLoaded = null)
    {
        TransitionInfo ti = new TransitionInfo(sceneName, hintType, doGameplayInit, onSceneLoaded);
        ti.isSync = true;
        loadingQueue.Enqueue(ti);

        // Starts immediately only when this is the sole entry; otherwise the running transition
        // picks it up when it finishes.
        if (loadingQueue.Count == 1)
        {
            LoadNextTransition();
        }
    }

    public void GoToSceneAsync(RRScene scene, LoadingScreen.HintType hintType = LoadingScreen.HintType.Random, bool doGameplayInit = false, Action onSceneLoaded = null)
    {
        string sceneName = scene.GetName();
        GoToSceneAsync(sceneName, hintType, doGameplayInit, onSceneLoaded);
    }

    /// <summary>
    /// Queues a background load. In the editor it falls back to a sync load for the reason noted
    /// below.
    /// </summary>
    public void GoToSceneAsync(string sceneName, LoadingScreen.HintType hintType = LoadingScreen.HintType.Random, bool doGameplayInit = false, Action onSceneLoaded = null)
    {
        if (Application.isEditor)
        {
            // For some reason async loading goes super fast in editor, so we have to use sync...
            GoToSceneSync(sceneName, hintType, doGameplayInit, onSceneLoaded);
            return;
        }

        PDLogger.LogAlways("Attempting to start async load of scene " + sceneName);

        TransitionInfo ti = new TransitionInfo(sceneName, hintType, doGameplayInit, onSceneLoaded);
        // isSync stays false, so LoadNextTransition chooses TransitionToSceneAsyncCoroutine.
        loadingQueue.Enqueue(ti);

        if(loadingQueue.Count == 1)
        {
            LoadNextTransition();
        }
    }

    public void GoToSceneAsync(AsyncOperation loadOperation, LoadingScreen.HintType hintType = LoadingScreen.HintType.Random, bool doGameplayInit = false, Action onSceneLoaded = null)
    {
    }

    /// <summary>
    /// Blocking transition: fades in the loading screen, tears down the current layers, loads the
    /// scene in a single frame, reinitializes, waits for the scene to settle, then fades out and
    /// hands over to the next queued entry.
    /// </summary>
    private IEnumerator TransitionToSceneSyncCoroutine(string sceneName, LoadingScreen.HintType hintType, bool doGameplayInit, Action onSceneLoaded = null)
    {
        PDLogger.LogAlways("Preparing sync load for scene: " + sceneName);
        // The head of the queue is this transition's own entry, kept so EndFailedTransition can
        // tell whether an abort has already replaced it.
        TransitionInfo current = loadingQueue.Peek();

        // Incremented before anything can fail, and matched by the decrement at the end or in
        // EndFailedTransition.
        numSceneLoadCoroutines++;

        float fadeTime = 1.0f;
        // The full one-second wait below still happens when there is no loading screen.
        if (hintType != LoadingScreen.HintType.NoLoadingScreen)
            GUIManager.LoadingScreen.Show(hintType, fadeTime);

        // Gives the loading screen its one-second fade before any teardown makes the game view
        // change.
        float timer = fadeTime;
        while (timer > 0f)
        {
            yield return null;
            timer -= RealTime.deltaTime;
        }

        // Wait until mission stats screen is done before the loading actually happens
        if (hintType == LoadingScreen.HintType.MissionStats)
        {
            // Caps the wait at 6 seconds in case the stats screen never reports that it is done.
            float failsafeTimerInCaseLoadingTakesForever = 6.0f;
            while (GUIManager.LoadingScreen.isLoading && failsafeTimerInCaseLoadingTakesForever > 0)
            {
                yield return null;
                failsafeTimerInCaseLoadingTakesForever -= RealTime.deltaTime;
            }
        }

        // Holds the last blurred frame on screen while the scene under it is torn down and
        // replaced.
        GUIManager.GUICamera.FreezeBlurredImage();

        // Unwinds from the innermost layer outward; the playthrough layer is kept across the scene
        // change.
        RRDeactuateForGameplay();
        RRTeardownForGameplay();
        RRTeardownForScene();

        // Reset here so the new scene reports no mission until gameplay is actuated again.
        HasAMissionBeenLoadedInThisScene = false;

        PDLogger.LogAlways("Starting sync load for scene: " + sceneName);

        // LoadScene finishes on the next frame, so the flag covers the window in which
        // IsSceneEnding must report true.
        isLoadingScene = true;
        SceneManager.LoadScene(sceneName);

        // Waits one frame so the new scene's objects exist before scene init looks them up.
        yield return null;
        isLoadingScene = false;

        // On failure the coroutine ends without hiding the loading screen or calling
        // onSceneLoaded.
        if (!RRInitializeForScene())
        {
            EndFailedTransition(current);
            yield break;
        }

        // Wait until mission dialogue is done before we activate gameplay
        while (StoryMissionDialogueManager.ActiveStoryDialogueManager != null && StoryMissionDialogueManager.ActiveStoryDialogueManager.IsDialgouePlaying && RRGameMode.Current != null && (RRGameMode.Current.CurrentLevelIndex == Manager<RROverseer>.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed || RRGameMode.Current.CurrentLevelIndex == Manager<RROverseer>.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed + 1))
        {
            // Holds only while a story dialogue is playing and the current level is the repeated
            // assassin mission or the one right after it; every other level goes straight on to
            // gameplay init.
            yield return null;
        }

        // Callers ask for gameplay init only when the new scene should start straight into
        // gameplay; actuation is not done here.
        if (doGameplayInit)
        {
            if (!RRInitializeForGameplay())
            {
                EndFailedTransition(current);
                yield break;
            }
        }

        // Waits for DestroyedMeshCreator to finish its work, when one exists, before revealing the
        // scene.
        while (DestroyedMeshCreator.Instance != null && !DestroyedMeshCreator.Instance.IsCuttingComplete)
        {
            yield return null;
        }

        // WaitForSeconds counts scaled time and would never finish at a time scale of 0, so the
        // scale is forced to 1 for the 0.2 s and then restored.
        float timeScale = Time.timeScale;
        Time.timeScale = 1f;
        yield return new WaitForSeconds(0.2f);
        Time.timeScale = timeScale;

        // Two more frames let the new scene render before the loading screen fades.
        for (int i = 0; i < 2; i++)
        {
            yield return null;
        }

        // Only the last remaining transition hides the screen, so a queued follow-up load does not
        // flash the scene in between.
        if (numSceneLoadCoroutines == 1)
            if (hintType != LoadingScreen.HintType.NoLoadingScreen)
                GUIManager.LoadingScreen.Hide(fadeTime);

        // The loading screen can hold until the player confirms; nothing else happens until then.
        while (GUIManager.LoadingScreen.IsWaitingForUserInput)
        {
            yield return null;
        }

        // A fade-to-black transition keeps the frozen image.
        if (hintType != LoadingScreen.HintType.FadeToBlack)
        {
            GUIManager.GUICamera.UnfreezeBlurredImage(0.7f);
        }

        // The main menu shows its scene unblurred, so the blur is removed there.
        if (IsCurrent(RRScene.MainMenu))
        {
            GUIManager.GUICamera.StopBlurringGameView(0.55f);
        }

        // The callback runs after the scene is visible and before the queue moves on.
        if (onSceneLoaded != null)
        {
            onSceneLoaded();
        }

        // Decrement, dequeue and next load happen together so the counter and the queue stay in
        // step.
        numSceneLoadCoroutines--;

        loadingQueue.Dequeue();
        if (loadingQueue.Count >= 1)
            LoadNextTransition();
    }

    /// <summary>
    /// First half of an online scene swap: shows the multiplayer loading screen, passes it the
    /// caller's callback and tears down right away without a fade wait.
    /// SetupGUIAfterOnlineSceneChangeCoroutine finishes the swap.
    /// </summary>
    public void PrepareForOnlineSceneChange(Action loadingScreenLoaded)
    {
        float fadeTime = 1.0f;

        GUIManager.LoadingScreen.Show(LoadingScreen.HintType.Multiplayer, fadeTime, loadingScreenLoaded);

        GUIManager.GUICamera.FreezeBlurredImage();
        RRDeactuateForGameplay();
        RRTeardownForGameplay();
        RRTeardownForScene();

    }

    /// <summary>
    /// Public wrapper so other code can start the private coroutine on this component.
    /// </summary>
    public void StartSetupGUIAfterOnlineSceneChangeCoroutine()
    {
        StartCoroutine(SetupGUIAfterOnlineSceneChangeCoroutine());
    }

    /// <summary>
    /// Second half of an online scene swap. It repeats the settle steps of the normal transitions,
    /// then drops into GUI mode, runs the multiplayer scene init and opens the join menu.
    /// </summary>
    private IEnumerator SetupGUIAfterOnlineSceneChangeCoroutine()
    {
        while (DestroyedMeshCreator.Instance != null && !DestroyedMeshCreator.Instance.IsCuttingComplete)
        {
            yield return null;
        }

        float timeScale = Time.timeScale;
        Time.timeScale = 1f;
        yield return new WaitForSeconds(0.2f);
        Time.timeScale = timeScale;

        for (int i = 0; i < 2; i++)
        {
            yield return null;
        }

        // Hides only when no queued transition is in flight, because those hide the screen
        // themselves.
        if (numSceneLoadCoroutines == 0)
        {
            GUIManager.LoadingScreen.Hide(1, null);
        }

        while (GUIManager.LoadingScreen.IsWaitingForUserInput)
        {
            yield return null;
        }

        GUIManager.GUICamera.UnfreezeBlurredImage(0.7f);

        GUIManager.GUICamera.StopBlurringGameView(0.55f);

        // Ends in GUI mode because the join menu is shown next.
        SwitchFromGameplayModeToGuiMode();
        Manager<RROverseer>.Instance.AttemptToRRInitializeForTheSceneMultiplayer();
        
        // Skips Show when the join menu is already the current menu.
        if (GUIManager.Instance != null && GUIMenu.CurrentMenu != GUIManager.MultiplayerJoinMenu)
            GUIManager.MultiplayerJoinMenu.Show();
        
    }

    /// <summary>
    /// Background transition: the scene loads while the loading screen is up but is not activated
    /// until the old scene's layers have been torn down.
    /// </summary>
    private IEnumerator TransitionToSceneAsyncCoroutine(string sceneName, LoadingScreen.HintType hintType, bool doGameplayInit, Action onSceneLoaded = null)
    {
        TransitionInfo current = loadingQueue.Peek();
        AsyncOperation asyncOp = null;
        // For mission stats the load starts only after the stats screen, so the scene is not
        // activated while the stats are still shown.
        if (hintType != LoadingScreen.HintType.MissionStats)
        {
            asyncOp = StartAsyncLoadOperation(sceneName);
            if (asyncOp == null)
            {
                // A scene missing from the build settings gives a null operation. The entry is
                // dropped before the counter or loading screen were touched, so only the queue
                // needs advancing.
                loadingQueue.Dequeue();
                if (loadingQueue.Count >= 1)
                    LoadNextTransition();

                yield break;
            }
        }

        // Counted only after the load has started, matching the early exit above.
        numSceneLoadCoroutines++;

        PDLogger.LogAlways("Opening Loading Screen");

        float fadeTime = 1.0f;
        GUIManager.LoadingScreen.Show(hintType, fadeTime);

        // Wait until mission stats screen is done before the loading actually happens (But still have started a coroutine to load
        if (hintType == LoadingScreen.HintType.MissionStats)
        {
            PDLogger.LogAlways("Mission stats displaying");

            // Shorter cap than the sync path: 4 seconds.
            float failSafeTimerInCaseLoadingTakesForever = 4.0f;
            while (GUIManager.LoadingScreen.isLoading && failSafeTimerInCaseLoadingTakesForever > 0)
            {
                failSafeTimerInCaseLoadingTakesForever -= RealTime.deltaTime;
                yield return null;
            }

            PDLogger.LogAlways("Mission stats complete displaying or timer ran down");

            // Same null check as above. This time the counter was raised and the screen shown, so
            // both are undone.
            asyncOp = StartAsyncLoadOperation(sceneName);
            if (asyncOp == null)
            {
                loadingQueue.Dequeue();
                if (loadingQueue.Count >= 1)
                    LoadNextTransition();

                numSceneLoadCoroutines--;
                GUIManager.LoadingScreen.Hide(0f);
                yield break;
            }
        }

        // From here on it is the same freeze, teardown and reset as the sync transition.
        GUIManager.GUICamera.FreezeBlurredImage();

        RRDeactuateForGameplay();
        RRTeardownForGameplay();
        RRTeardownForScene();

        HasAMissionBeenLoadedInThisScene = false;

        // Set only after teardown so the new scene cannot activate on top of managers still bound
        // to the old one.
        asyncOp.allowSceneActivation = true;
        yield return asyncOp;

        // Cleared once the load is done, so IsSceneEnding falls back to false.
        currentAsyncOp = null;

        PDLogger.LogAlways("Async load operation complete");

        // One frame so the activated scene's objects are available to scene init.
        yield return null;

        if (!RRInitializeForScene())
        {
            EndFailedTransition(current);
            yield break;
        }

        // Wait until mission dialogue is done before we activate gameplay
        while (StoryMissionDialogueManager.ActiveStoryDialogueManager != null && StoryMissionDialogueManager.ActiveStoryDialogueManager.IsDialgouePlaying && RRGameMode.Current != null && (RRGameMode.Current.CurrentLevelIndex == Manager<RROverseer>.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed || RRGameMode.Current.CurrentLevelIndex == Manager<RROverseer>.Instance.GameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed + 1))
        {
            yield return null;
        }

        if (doGameplayInit)
        {
            if (!RRInitializeForGameplay())
            {
                EndFailedTransition(current);
                yield break;
            }
        }

        // Unlike the sync path, the 0.2 s real-time wait and two frames come before the
        // DestroyedMeshCreator wait here.
        float timeScale = Time.timeScale;
        Time.timeScale = 1f;
        yield return new WaitForSeconds(0.2f);
        Time.timeScale = timeScale;

        for (int i = 0; i < 2; i++)
        {
            yield return null;
        }

        while (DestroyedMeshCreator.Instance != null && !DestroyedMeshCreator.Instance.IsCuttingComplete)
        {
            yield return null;
        }

        // The hide is not gated by the hint type here, unlike the sync path.
        if (numSceneLoadCoroutines == 1)
            GUIManager.LoadingScreen.Hide(fadeTime);

        while (GUIManager.LoadingScreen.IsWaitingForUserInput)
        {
            yield return null;
        }

        if (hintType != LoadingScreen.HintType.FadeToBlack)
        {
            GUIManager.GUICamera.UnfreezeBlurredImage(0.7f);
        }

        if (IsCurrent(RRScene.MainMenu))
        {
            // Main-menu unblur uses 1 s here against 0.55 s in the sync path.
            GUIManager.GUICamera.StopBlurringGameView(1f);
        }

        if (onSceneLoaded != null)
        {
            onSceneLoaded();
        }

        numSceneLoadCoroutines--;

        loadingQueue.Dequeue();
        if (loadingQueue.Count >= 1)
            LoadNextTransition();
    }

    /// <summary>
    /// Convenience overload that resolves the enum to its scene name.
    /// </summary>
    public AsyncOperation StartAsyncLoadOperation(RRScene scene)
    {
        string sceneName = scene.GetName();
        return StartAsyncLoadOperation(sceneName);
    }

    /// <summary>
    /// Starts a background load held at activation; callers must set allowSceneActivation to true
    /// before the operation can complete.
    /// </summary>
    public AsyncOperation StartAsyncLoadOperation(string sceneName)
    {
        PDLogger.LogAlways("Initiating new loading op for scene: " + sceneName);

        AsyncOperation asyncOp = SceneManager.LoadSceneAsync(sceneName);
        if (asyncOp != null)
        {
            // Holding activation lets the transition coroutine decide when the old scene is
            // replaced.
            asyncOp.allowSceneActivation = false;
        }
        else
        {
            PDLogger.LogWarning("Setup-Unable to load scene '" + sceneName + "' because it is not present in the build settings.");
        }

        // Stored even when null, which replaces any earlier operation IsSceneEnding was watching.
        currentAsyncOp = asyncOp;
        return asyncOp;
    }

    /// <summary>
    /// Online counterpart of the front half of a transition: waits one second of RealTime and then
    /// unwinds actuation, gameplay and scene without loading anything.
    /// </summary>
    public IEnumerator TeardownOnlineScene()
    {
        float fadeTime = 1.0f;

        float timer = fadeTime;
        while (timer > 0f)
        {
            yield return null;
            timer -= RealTime.deltaTime;
        }

        GUIManager.GUICamera.FreezeBlurredImage();

        RRDeactuateForGameplay();
        RRTeardownForGameplay();
        RRTeardownForScene();

        HasAMissionBeenLoadedInThisScene = false;
    }

    /// <summary>
    /// Online counterpart of the back half. It runs scene and gameplay init without checking their
    /// results, and the loading screen is hidden only when exactly one transition coroutine is
    /// counted.
    /// </summary>
    public IEnumerator StartupNewOnlineScene()
    {
        RRInitializeForScene();
        RRInitializeForGameplay();
        float fadeTime = 1.0f;
        for (int i = 0; i < 2; i++)
        {
            yield return null;
        }

        if (numSceneLoadCoroutines == 1)
            GUIManager.LoadingScreen.Hide(fadeTime);

        while (GUIManager.LoadingScreen.IsWaitingForUserInput)
        {
            yield return null;
        }

        GUIManager.GUICamera.UnfreezeBlurredImage(0.7f);
    }

        #endregion

        #region Invoker_Singleton_Methods

        /// <summary>
        /// Falls back to the placeholder's OverseerPrefab reference when no overseer has registered
        /// yet, and returns null if neither exists.
        /// </summary>
        public static RROverseer GetInstance()
        {
            RROverseer instance = Manager<RROverseer>.Instance;
            if (instance == null)
            {
                if (RROverseerPlaceholder.Instance != null) //grab from placeholder instead!!
                    instance = RROverseerPlaceholder.Instance.OverseerPrefab;
            }

            return instance;
        }

        #endregion

        #region Initialization_Region
        /// <summary>
        /// Enforces a single overseer. A second one copies its local position and rotation onto the
        /// survivor and destroys itself, so a scene can ship its own overseer without replacing the
        /// persistent one.
        /// </summary>
        protected override bool Awake()
        {
            // Caps rendering at 150 frames per second for the whole application.
            Application.targetFrameRate = 150;
            
            // Any GUI-tagged object is destroyed whenever an overseer already exists, even when
            // that overseer is this one. The persistent GUI root is untagged in
            // InitializeGUIRoot's main-menu path, so this search does not find it.
            if (Manager<RROverseer>.Instance != null)
            {
                Debug.Log("FINDING REDUNDANT GUI OBJECT IN SCENE WITH SLOW ASS FUNCTION.");
                GameObject g = GameObject.FindGameObjectWithTag("GUI");
                if (g != null)
                {
                    DestroyImmediate(g);
                }

                // Returning false tells the base class to stop its own Awake work for this
                // duplicate.
                if (Manager<RROverseer>.Instance != this)
                {
                    // There should only be one instance of this object, hence this code
                    Manager<RROverseer>.Instance.transform.localPosition = this.transform.localPosition;
                    Manager<RROverseer>.Instance.transform.localRotation = this.transform.localRotation;
                    DestroyImmediate(this.gameObject);
                    return false;
                }
            }

            if(!Application.isEditor && isTrailerBuild)
            {
                RRDebug.DisableHUDElements = true;
                RRDebug.IgnoreGameModeStartingWeapons = true;
                RRDebug.InfiniteCrit = true;
                RRDebug.InfiniteAmmo = true;
                RRDebug.NeverDie = true;
            }
            
            // Registration happens only after the duplicate check, so Instance always points to
            // the first surviving overseer.
            Manager<RROverseer>.Instance = this;

            // LocalizeEventHandler unsubscribes itself the first time it runs.
            LocalizationManager.OnLocalizeEvent += LocalizeEventHandler;

            if (!RRDebug.Debug_DisableRiderNamesFromServer)
            {
                // Starts the server request for rider names as soon as the overseer exists, unless
                // the debug flag turns it off.
                StartCoroutine(riderNames.AttemptToPullRiderNamesOffOfServer());
            }


            return true;
        }

        private static void LocalizeEventHandler()
        {
            // Removes itself first, so it handles only the first localize event after Awake.
            LocalizationManager.OnLocalizeEvent -= LocalizeEventHandler;
            if (!hasInitializedLanguage && !OnlineMultiplayerController.onlineModeOn)
            {
            }
        }

        /// <summary>
        /// Runs the startup as a coroutine because the saved-data loads take several frames.
        /// </summary>
        private void Start()
        {
            Debug.Log("Starting up Overseer Startup Sequence");
            StartCoroutine(OverseerStartupSequence());
        }

        private IEnumerator OverseerStartupSequence()
        {
            // One frame of delay lets the other objects in the scene finish Awake before the
            // settings are loaded.
            yield return null;

            // Settings load before player data; each yield waits for the whole load, so
            // application init sees both.
            yield return StartCoroutine(SavedDataManager.LoadSettings());
            yield return StartCoroutine(SavedDataManager.LoadPlayerData());

            LogActivationMethods = true;

            // A dedicated server with graphics disabled stops here, so it never runs application
            // or scene init.
            if (OnlineMultiplayerController.onlineModeOn)
            {
                if (OnlineMultiplayerController.Instance.thisComputerIsServer && OnlineMultiplayerController.disableGraphicsForServer)
                {
                    yield break;
                }
            }

            // The opening splash gets application init only; its scene init happens through a
            // later transition.
            if (RRInitializeForApplication())
            {
                if (!IsCurrent(RRScene.OpeningSplash))
                {
                    RRInitializeForScene();
                }
            }
            else
            {
                RRDebug.Crash(RRDebug.CrashType.Crash);
            }

            if (SavedDataManager.Settings.multipleMonitors)
            {
                Debug.Log("Saved multiple Monitors is being triggered");
            }
        }

        #endregion

        #region Updating

        /// <summary>
        /// Tears down all five layers, innermost first, when the registered overseer is destroyed
        /// while the application keeps running. During quit and for destroyed duplicates only the
        /// base clean-up runs.
        /// </summary>
        protected override void OnDestroy()
        {
            if (Manager<RROverseer>.Instance == this && !IsApplicationQuitting)
            {
                RRDeactuateForGameplay();
                RRTeardownForGameplay();
                RRTeardownForScene();
                RRTeardownForPlaythrough();
                RRTeardownForApplication();
            }

            base.OnDestroy();
        }

        /// <summary>
        /// The only per-frame work is the debug key handler.
        /// </summary>
        private void Update()
        {
            DEBUG_CheckForInputs();
        }

        /// <summary>
        /// Set by OnApplicationQuit; both IsSceneEnding and OnDestroy read it.
        /// </summary>
        public static bool IsApplicationQuitting
        {
            get;
            private set;
        }

        private void OnApplicationQuit()
        {
            IsApplicationQuitting = true;
        }

        private void EditorUpdate()
        {
            IsApplicationQuitting = false;
        }

        #endregion

        #region Accessors
        /// <summary>
        /// Read-only accessors for the inspector references and data containers; each returns the
        /// serialized field as is, including null.
        /// </summary>
        public InstantUseStoreGenerator InstantUseItemStoreGenerator
        {
            get
            {
                return instantUseItemStoreGenerator;
            }
        }
        public EnhancementStoreGenerator EnhancementStoreGenerator
        {
            get
            {
                return enhancementStoreGenerator;
            }
        }
        public StoryDataContainer StoryData
        {
            get
            {
                return storyData;
            }
        }
        public GeneralDataContainer GeneralData
        {
            get
            {
                return generalData;
            }
        }
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is quitting, or a sync load in flight, or an
        /// async load that exists and is not done. Example: with currentAsyncOp null and no sync
        /// load, it is false unless quitting.
        /// </summary>
        public static bool IsSceneEnding
        {
            get
            {
                return IsApplicationQuitting || isLoadingScene || currentAsyncOp != null && !currentAsyncOp.isDone;
            }
        }
        public GameModeDataContainer GameModeData
        {
            get
            {
                return gameModeData;
            }
        }
        public AIDataContainer AIData
        {
            get
            {
                return aiData;
            }
        }
        public WeaponDropDataContainer WeaponDropData
        {
            get
            {
                return weaponDropData;
            }
        }
        public SkillTreeDataContainer SkillTreeData
        {
            get
            {
                return skillTreeData;
            }
        }
        public GarageDataContainer GarageData
        {
            get
            {
                return garageData;
            }
        }
        public TauntDataContainer TauntData
        {
            get
            {
                return tauntData;
            }
        }
        public TextStylesContainer TextStyleData
        {
            get
            {
                return textStyleData;
            }
        }
        public CrashReportUploader CrashReportUploader
        {
            get
            {
                return crashReportUploader;
            }
        }
        public RiderNames RiderNames
        {
            get
            {
                return riderNames;
            }
        }
        public QualitySettingsManager QualitySettingsManager
        {
            get
            {
                return qualitySettingsManager;
            }
        }
        public RiderSkinnedMeshDecapitation RiderDecapitation
        {
            get
            {
                return riderDecapitation;
            }
        }

        #endregion

        #region Initialization_Steps

        /// <summary>
        /// Application layer, run once per overseer. The base step must succeed first, the required
        /// data and GUI root are validated before anything depends on them, and then the GUI is
        /// styled and localized, the core managers are initialized and the game starts in GUI mode.
        /// </summary>
        protected override bool AttemptToRRInitializeForTheApplication()
        {
            if (!base.AttemptToRRInitializeForTheApplication())
            {
                return false;
            }

            try
            {
                // Created here so it exists before the playthrough init calls
                // ClearRecentlyUnlocked.
                UnlockablesTracker = new UnlockablesTracker();

                // Runs before the GUI root is used so a missing container fails with a clear
                // ActivationException.
                ValidateObjectReferences();
                InitializeGUIRoot();

                // Localization
                SavedDataManager.InitializeLocalization();

                // Remove & save references
                DontDestroyOnLoad(this);

                // The true argument includes inactive children, so hidden menus get their normal
                // style and localized text before they are first shown.
                foreach (var textState in guiRoot.GetComponentsInChildren<GUITextState>(true))
                {
                    textState.ApplyStyle(textState.normalStyle.value);
                }

                Localize[] localizers = guiRoot.GetComponentsInChildren<Localize>(true);
                for (int i = 0; i < localizers.Length; ++i)
                {
                    localizers[i].OnLocalize(true);
                }

                // Make sure the rest of the managers in the scene get set up correctly
                if (AudioManager.Instance != null)
                    AudioManager.Instance.RRInitializeForApplication();
                if (QualitySettingsManager.Instance != null)
                    QualitySettingsManager.Instance.RRInitializeForApplication();
                if (GUIInputManager.Instance != null)
                    GUIInputManager.Instance.RRInitializeForApplication();
                if (GUIManager.Instance != null)
                    GUIManager.Instance.RRInitializeForApplication();

                // RR-Specific
                enhancementStoreGenerator.Initialize();
                // The game starts in GUI mode. The order of these calls matters because the nav
                // bar and cursor calls assume the managers above are ready.
                SwitchFromGameplayModeToGuiMode();
                CursorUtility.Initialize();
                MultiplayerInviteManager.Initialize();

                // The opening splash is started here, and OverseerStartupSequence skips scene init
                // for that scene.
                if (IsCurrent(RRScene.OpeningSplash))
                {
                    GUIManager.SplashScreenControl.DisplayOpeningSplash();
                }

            }
            catch (ActivationException e)
            {
                // In a release build a failed application init ends in a crash report; in editor
                // or debug builds it only logs and pauses.
                PDLogger.LogException(this, e);
                RRUtility.ErrorPause();

                if (!RRDebug.IsEditorOrDebugBuild)
                {
                    RRDebug.Crash(RRDebug.CrashType.Crash);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Application-level teardown of the four core managers in the reverse of their init order.
        /// </summary>
        protected override bool AttemptRRTeardownForApplication()
        {
            try
            {
                if (GUIManager.Instance != null)
                    GUIManager.Instance.RRTeardownForApplication();
                if (GUIInputManager.Instance != null)
                    GUIInputManager.Instance.RRTeardownForApplication();
                if (QualitySettingsManager.Instance != null)
                    QualitySettingsManager.Instance.RRTeardownForApplication();
                if (AudioManager.Instance != null)
                    AudioManager.Instance.RRTeardownForApplication();
            }
            catch (ActivationException e)
            {
                PDLogger.LogException(this, e);
                RRUtility.ErrorPause();

                // The crash here is gated on IsEditorOrDebugBuild being true, the opposite of the
                // test in application init.
                if (RRDebug.IsEditorOrDebugBuild)
                {
                    RRDebug.Crash(RRDebug.CrashType.Crash);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Each check throws ActivationException, which AttemptToRRInitializeForTheApplication
        /// turns into a logged failure.
        /// </summary>
        private void ValidateObjectReferences()
        {
            // The null guard lets a missing gameModeData fall through to its own message below
            // instead of throwing a null reference here.
            if(gameModeData != null && gameModeData.CampaignNormalData.levelSequence.Length == 0)
            {
                throw new ActivationException("RROverseer - The level sequence empty");
            }

            if (generalData == null)
            {
                throw new ActivationException("RROverseer - The General Data ScriptableObject reference is missing");
            }

            if (gameModeData == null)
            {
                throw new ActivationException("RROverseer - The GameMode Data ScriptableObject reference is missing");
            }

            if (skillTreeData == null)
            {
                throw new ActivationException("RROverseer - The Skill Tree Data ScriptableObject reference is missing");
            }

            if (garageData == null)
            {
                throw new ActivationException("RROverseer - The Garage Data ScriptableObject reference is missing");
            }
        }

        /// <summary>
        /// Picks the GUI object this overseer keeps. In the main menu an existing GUI-tagged object
        /// in the scene wins over the one prefabbed under the overseer, and both end up untagged.
        /// </summary>
        private void InitializeGUIRoot()
        {
            if (IsCurrent(RRScene.MainMenu))
            {
                // Untagged first so the tag search below cannot return the overseer's own GUI.
                if (guiRoot != null)
                    guiRoot.tag = "Untagged";

                Debug.Log("FINDING REDUNDANT GUI OBJECT IN SCENE WITH SLOW ASS FUNCTION.");
                GameObject existingGui = GameObject.FindGameObjectWithTag("GUI");
				if(existingGui != null)
                {
                    Debug.Log("Found an existing GUI object. This will be used instead of the one prefabbed under the RROverseer", existingGui);
                    // The scene's GUI takes the prefab GUI's place in the hierarchy, or sits under
                    // the overseer when there was none, before the prefab copy is destroyed.
                    existingGui.transform.SetParent(guiRoot != null ? guiRoot.transform.parent : transform);
                    Destroy(guiRoot);
                    guiRoot = existingGui;
                    guiRoot.tag = "Untagged";
				}
			}

            // Outside the main menu the serialized reference is used as is, so it must be assigned
            // in the inspector.
            if (guiRoot == null)
            {
                throw new ActivationException("Setup-Overseer failed to find a valid GUI object.");
            }

            // The root may be saved inactive; it is switched on only once a valid one is known.
            guiRoot.SetActive(true);
        }

        #endregion

        #region Playthrough_Steps

        /// <summary>
        /// Playthrough layer: clears the recent unlocks and readies the managers and game mode for
        /// a new run. Any ActivationException aborts back to the main menu.
        /// </summary>
        protected override bool AttemptToRRInitializeForPlaythrough()
        {
            if (!base.AttemptToRRInitializeForPlaythrough())
            {
                return false;
            }

            try
            {
                // Relies on application init having created the tracker.
                UnlockablesTracker.ClearRecentlyUnlocked();

                // Make sure the playthrough is set up correctly for the managers
                if (AudioManager.Instance != null)
                    AudioManager.Instance.RRInitializeForPlaythrough();
                if (QualitySettingsManager.Instance != null)
                    QualitySettingsManager.Instance.RRInitializeForPlaythrough();
                if (GUIInputManager.Instance != null)
                    GUIInputManager.Instance.RRInitializeForPlaythrough();
                if (GUIManager.Instance != null)
                    GUIManager.Instance.RRInitializeForPlaythrough();
                if (RRSpawnPool.Instance != null)
                    RRSpawnPool.Instance.RRInitializeForPlaythrough();

                if (RRGameMode.Current != null)
                {
                    RRGameMode.Current.RRInitializeForPlaythrough_GameMode();
                }
            }
            catch (ActivationException e)
            {
                PDLogger.LogException(this, e);
                RRUtility.ErrorPause();
                AbortPlaythrough();
                return false;
            }

            // Holding Left Arrow, Right Arrow and L at the moment a playthrough starts enables
            // never-die mode in any build.
            if (Input.GetKey(KeyCode.LeftArrow) && Input.GetKey(KeyCode.RightArrow) && Input.GetKey(KeyCode.L))
            {
                RRDebug.NeverDie = true;
                Debug.LogWarning("SECRET NEVER DIE MODE ENABLED!!!");
            }

            return true;
        }

        /// <summary>
        /// Playthrough teardown, ending in GUI mode so whatever screen follows gets the cursor and
        /// the blur.
        /// </summary>
        protected override bool AttemptRRTeardownForPlaythrough()
        {
            try
            {
                if (RRGameMode.Current != null)
                {
                    RRGameMode.Current.RRTeardownForPlaythrough_GameMode();
                }

                // Manager teardowns
                // teardown happens in reverse order of setup!
                if (RRSpawnPool.Instance != null)
                    RRSpawnPool.Instance.RRTeardownForPlaythrough();
                if (GUIManager.Instance != null)
                    GUIManager.Instance.RRTeardownForPlaythrough();
                if (GUIInputManager.Instance != null)
                    GUIInputManager.Instance.RRTeardownForPlaythrough();
                if (QualitySettingsManager.Instance != null)
                    QualitySettingsManager.Instance.RRTeardownForPlaythrough();
                if (AudioManager.Instance != null)
                    AudioManager.Instance.RRTeardownForPlaythrough();

                // Switches modes the same way as SwitchFromGameplayModeToGuiMode, without calling
                // it.
                Debug.Log("Switching from Gameplay mode to GUI Mode");
                GameplayModeEnding();
                GUIModeStarting();
            }
            catch (ActivationException e)
            {
                PDLogger.LogException(this, e);
                RRUtility.ErrorPause();
                AbortPlaythrough();
                return false;
            }

            return true;
        }

        #endregion

        #region SceneSetupSteps

        /// <summary>
        /// Scene-level hooks for other systems; InitializingScene fires after every manager, and
        /// TearingDownScene fires before any of them.
        /// </summary>
        public static event Action InitializingScene;
        public static event Action TearingDownScene;

        /// <summary>
        /// Scene layer. The base step must pass, and an online server stops there; otherwise the
        /// game mode is checked or created, then the managers, the game mode and traffic are
        /// initialized in order.
        /// </summary>
        protected override bool AttemptToRRInitializeForTheScene()
        {
            if (!base.AttemptToRRInitializeForTheScene())
            {
                return false;
            }

            //Hold off on this for server
            if(OnlineMultiplayerController.onlineModeOn)
            {
                // The server skips all scene init yet reports success, so callers continue as
                // normal.
                if (OnlineMultiplayerController.Instance.thisComputerIsServer)
                {
                    return true;
                }
            }

            try
            {
                // Outside the main menu with no game mode, this builds a debug game mode and runs
                // the nested layers itself. False here ends scene init without touching the
                // managers.
                if (!ValidateCurrentGameMode())
                {
                    return false;
                }

                if (AudioManager.Instance != null)
                    AudioManager.Instance.RRInitializeForScene();
                if (QualitySettingsManager.Instance != null)
                    QualitySettingsManager.Instance.RRInitializeForScene();
                if (GUIInputManager.Instance != null)
                    GUIInputManager.Instance.RRInitializeForScene();
                if (GUIManager.Instance != null)
                    GUIManager.Instance.RRInitializeForScene();
                if (RRSpawnPool.Instance != null)
                    RRSpawnPool.Instance.RRInitializeForScene();
                if (RRSceneManager.Instance != null)
                    RRSceneManager.Instance.RRInitializeForScene();

                // The game mode initializes after the scene manager, and traffic after the game
                // mode.
                if (RRGameMode.Current != null)
                {
                    RRGameMode.Current.RRInitializeForScene_GameMode();
                }

                if (RRTrafficManager.Instance != null)
                    RRTrafficManager.Instance.RRInitializeForScene();

                if (InitializingScene != null)
                {
                    InitializingScene();
                }
            }
            catch (ActivationException e)
            {
                // Every manager failure in this layer aborts the whole playthrough, not just the
                // scene.
                PDLogger.LogException(this, e);
                RRUtility.ErrorPause();
                AbortPlaythrough();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reduced scene init used after an online scene swap. It skips the base step, the server
        /// check, the game mode validation, the scene manager, the game mode and traffic, but still
        /// raises InitializingScene.
        /// </summary>
        public bool AttemptToRRInitializeForTheSceneMultiplayer()
        {
            try
            {
                if (AudioManager.Instance != null)
                    AudioManager.Instance.RRInitializeForScene();
                if (QualitySettingsManager.Instance != null)
                    QualitySettingsManager.Instance.RRInitializeForScene();
                if (GUIInputManager.Instance != null)
                    GUIInputManager.Instance.RRInitializeForScene();
                if (GUIManager.Instance != null)
                    GUIManager.Instance.RRInitializeForScene();
                if (RRSpawnPool.Instance != null)
                    RRSpawnPool.Instance.RRInitializeForScene();

                if (InitializingScene != null)
                {
                    InitializingScene();
                }
            }
            catch (ActivationException e)
            {
                PDLogger.LogException(this, e);
                RRUtility.ErrorPause();
                AbortPlaythrough();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Scene teardown: the event fires first so listeners can still reach live managers, then
        /// traffic, the game mode and the managers unwind in reverse init order.
        /// </summary>
        protected override bool AttemptRRTeardownForScene()
        {
            try
            {
                if (TearingDownScene != null)
                {
                    TearingDownScene();
                }

                if (RRTrafficManager.Instance != null)
                    RRTrafficManager.Instance.RRTeardownForScene();

                if (RRGameMode.Current != null)
                {
                    RRGameMode.Current.RRTeardownForScene_GameMode();
                }

                // Manager teardowns
                // teardown happens in reverse order of setup!
                if (RRSceneManager.Instance != null)
                    RRSceneManager.Instance.RRTeardownForScene();
                if (RRSpawnPool.Instance != null)
                    RRSpawnPool.Instance.RRTeardownForScene();
                if (GUIManager.Instance != null)
                    GUIManager.Instance.RRTeardownForScene();
                if (GUIInputManager.Instance != null)
                    GUIInputManager.Instance.RRTeardownForScene();
                if (QualitySettingsManager.Instance != null)
                    QualitySettingsManager.Instance.RRTeardownForScene();
                if (AudioManager.Instance != null)
                    AudioManager.Instance.RRTeardownForScene();
            }
            catch (ActivationException e)
            {
                PDLogger.LogException(this, e);
                RRUtility.ErrorPause();
                AbortPlaythrough();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Online teardown that matches AttemptToRRInitializeForTheSceneMultiplayer, covering the
        /// same managers in reverse.
        /// </summary>
        public bool AttemptRRTeardownForSceneMultiplayer()
        {
            try
            {
                if (TearingDownScene != null)
                {
                    TearingDownScene();
                }
                
                // Manager teardowns
                // teardown happens in reverse order of setup!
                if (RRSpawnPool.Instance != null)
                    RRSpawnPool.Instance.RRTeardownForScene();
                if (GUIManager.Instance != null)
                    GUIManager.Instance.RRTeardownForScene();
                if (GUIInputManager.Instance != null)
                    GUIInputManager.Instance.RRTeardownForScene();
                if (QualitySettingsManager.Instance != null)
                    QualitySettingsManager.Instance.RRTeardownForScene();
                if (AudioManager.Instance != null)
                    AudioManager.Instance.RRTeardownForScene();
            }
            catch (ActivationException e)
            {
                PDLogger.LogException(this, e);
                RRUtility.ErrorPause();
                AbortPlaythrough();
                return false;
            }

            return true;
        }

        #endregion

        #region EditorHelpers

        /// <summary>
        /// Lets a level be played directly from its own scene. If it is not the main menu and no
        /// game mode exists, the debug default mode is created and playthrough and scene init are
        /// run. Gameplay init follows only when the mode reports IsPlayingFromRandomScene.
        /// </summary>
        private bool ValidateCurrentGameMode()
        {
            if (!IsCurrent(RRScene.MainMenu) && RRGameMode.Current == null)
            {
                if (LogActivationMethods)
                {
                    Debug.Log("RROverseer is initializing the playthrough with default game mode for debug purposes.");
                }

                // A false result from SetCurrentGameMode throws; a failure further down only
                // returns false.
                if (RRGameMode.SetCurrentGameMode(RRDebug.DefaultGameType))
                {
                    if (RRInitializeForPlaythrough())
                    {
                        bool startInGameplay = RRGameMode.Current.IsPlayingFromRandomScene;

                        // The nested scene init passes this check on re-entry, because a game mode
                        // now exists.
                        if (RRInitializeForScene())
                        {
                            // Example: with startInGameplay false this returns true without
                            // gameplay init; with it true the result is whatever
                            // RRInitializeForGameplay returns.
                            return !startInGameplay || RRInitializeForGameplay();
                        }
                    }
                }
                else
                {
                    throw new ActivationException("RROverseer.ValidateCurrentGameMode - Unable to create a game mode.");
                }

                return false;
            }

            return true;
        }

        #endregion

        #region GameplaySetupSteps

        /// <summary>
        /// Gameplay-level hooks: the init event fires after the managers and the prefab preload,
        /// and the teardown event fires before any manager.
        /// </summary>
        public static event Action InitializingGameplayAction;
        public static event Action TearingDownGameplayAction;

        /// <summary>
        /// Gameplay layer: prepares every manager and the game mode for play without turning them
        /// on; actuation is a separate step. There is no base call here, unlike the other Attempt
        /// methods.
        /// </summary>
        protected override bool AttemptRRInitializeForGameplay()
        {
            try
            {
                // Make sure the scene is prepped correctly
                if (AudioManager.Instance != null)
                    AudioManager.Instance.RRInitializeForGameplay();
                if (QualitySettingsManager.Instance != null)
                    QualitySettingsManager.Instance.RRInitializeForGameplay();
                if (GUIInputManager.Instance != null)
                    GUIInputManager.Instance.RRInitializeForGameplay();
                if (GUIManager.Instance != null)
                    GUIManager.Instance.RRInitializeForGameplay();
                if (RRSpawnPool.Instance != null)
                    RRSpawnPool.Instance.RRInitializeForGameplay();
                if (RRSceneManager.Instance != null)
                    RRSceneManager.Instance.RRInitializeForGameplay();
                // The game mode is readied after the scene manager and before traffic, the same
                // order as scene init.
                if (RRGameMode.Current != null)
                    RRGameMode.Current.RRInitializeGameModeForGameplay();
                if (RRTrafficManager.Instance != null)
                    RRTrafficManager.Instance.RRInitializeForGameplay();

                // Start loading async assets, check out this function to see what stuff is preloaded!
                assetGpuLoader.PreloadAllPrefabs();


                // Listeners run after the asset preload has been started.
                if (InitializingGameplayAction != null)
                {
                    InitializingGameplayAction();
                }
            }
            catch (ActivationException e)
            {
                PDLogger.LogException(this, e);
                RRUtility.ErrorPause();
                AbortPlaythrough();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gameplay teardown in the reverse of its init, logging on success as well as on failure.
        /// </summary>
        protected override bool AttemptRRTeardownForGameplay()
        {
            try
            {
                if (TearingDownGameplayAction != null)
                {
                    TearingDownGameplayAction();
                }

                if (RRTrafficManager.Instance != null)
                    RRTrafficManager.Instance.RRTeardownForGameplay();

                if (RRGameMode.Current != null)
                    RRGameMode.Current.RRTeardownGameModeForGameplay();

                // teardown happens in reverse order of setup!
                if (RRSceneManager.Instance != null)
                    RRSceneManager.Instance.RRTeardownForGameplay();
                if (RRSpawnPool.Instance != null)
                    RRSpawnPool.Instance.RRTeardownForGameplay();
                if (GUIManager.Instance != null)
                    GUIManager.Instance.RRTeardownForGameplay();
                if (GUIInputManager.Instance != null)
                    GUIInputManager.Instance.RRTeardownForGameplay();
                if (QualitySettingsManager.Instance != null)
                    QualitySettingsManager.Instance.RRTeardownForGameplay();
                if (AudioManager.Instance != null)
                    AudioManager.Instance.RRTeardownForGameplay();
            }
            catch (ActivationException e)
            {
                PDLogger.LogException(this, e);
                Debug.LogWarning("failed to Tear Down Overseer for Gameplay.");
                RRUtility.ErrorPause();
                AbortPlaythrough();
                return false;
            }

            Debug.Log("successfully Tore Down Overseer for Gameplay.");
            return true;
        }
        #endregion

        #region GameplayActualizationSteps

        public static event Action RRActuatingGameplayAction;
        public static event Action RRDeactuatingGameplayAction;

        /// <summary>
        /// Actuation turns the prepared managers on. The mission flag is set last, so it stays
        /// false if any manager throws.
        /// </summary>
        protected override bool AttemptRRActuateForGameplay()
        {
            try
            {
                // Turn the managers on, let them control what happens
                if (AudioManager.Instance != null)
                    AudioManager.Instance.RRActuateForGameplay();
                if (QualitySettingsManager.Instance != null)
                    QualitySettingsManager.Instance.RRActuateForGameplay();
                if (GUIInputManager.Instance != null)
                    GUIInputManager.Instance.RRActuateForGameplay();
                if (GUIManager.Instance != null)
                    GUIManager.Instance.RRActuateForGameplay();
                if (RRSpawnPool.Instance != null)
                    RRSpawnPool.Instance.RRActuateForGameplay();
                if (RRSceneManager.Instance != null)
                    RRSceneManager.Instance.RRActuateForGameplay();
                if (RRGameMode.Current != null)
                    RRGameMode.Current.RRActuateGameModeForGameplay();
                if (RRTrafficManager.Instance != null)
                    RRTrafficManager.Instance.RRActuateForGameplay();

                if (RRActuatingGameplayAction != null)
                {
                    RRActuatingGameplayAction();
                }

                // Transitions read this indirectly: they reset it to false after teardown, and it
                // becomes true again only here.
                HasAMissionBeenLoadedInThisScene = true;
            }
            catch (ActivationException e)
            {
                PDLogger.LogException(this, e);
                RRUtility.ErrorPause();
                Debug.LogWarning("failed to Actuate RROverseer for Gameplay.");
                AbortPlaythrough();
                return false;
            }


            return true;
        }

        /// <summary>
        /// Reverse of actuation, with the event first so listeners still see running managers.
        /// </summary>
        protected override bool AttemptRRDeactuateForGameplay()
        {
            try
            {
                if (RRDeactuatingGameplayAction != null)
                {
                    RRDeactuatingGameplayAction();
                }

                // Control what happens back to normal
                if (RRTrafficManager.Instance != null)
                    RRTrafficManager.Instance.RRDeactuateForGameplay();
                if (RRGameMode.Current != null)
                    RRGameMode.Current.RRDeactuateGameModeForGameplay();
                if (RRSceneManager.Instance != null)
                    RRSceneManager.Instance.RRDeactuateForGameplay();
                if (RRSpawnPool.Instance != null)
                    RRSpawnPool.Instance.RRDeactuateForGameplay();
                if (GUIManager.Instance != null)
                    GUIManager.Instance.RRDeactuateForGameplay();
                if (GUIInputManager.Instance != null)
                    GUIInputManager.Instance.RRDeactuateForGameplay();
                if (QualitySettingsManager.Instance != null)
                    QualitySettingsManager.Instance.RRDeactuateForGameplay();
                if (AudioManager.Instance != null)
                    AudioManager.Instance.RRDeactuateForGameplay();
            }
            catch (ActivationException e)
            {
                PDLogger.LogException(this, e);
                RRUtility.ErrorPause();
                Debug.LogWarning("failed to Deactuate RROverseer for Gameplay.");
                AbortPlaythrough();
                return false;
            }

            return true;
        }

        #endregion

        #region DEBUG METHODS

/// <summary>
/// Debug key handler, called from Update every frame. Most keys apply only offline, and the player
/// keys repeat for every player in the current game mode.
/// </summary>
private void DEBUG_CheckForInputs()
        {

            // Release builds ignore every key unless this is a trailer build.
            if (!RRDebug.IsEditorOrDebugBuild && !isTrailerBuild) //only allow this stuff in debug builds or if this is a trailer build
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.T) )
            {
                // In online mode this returns from the whole method, so no key after it is checked
                // in that frame; the bullet-time keys below do the same.
                if (OnlineMultiplayerController.onlineModeOn)
                {
                    return;
                }
                CursorUtility.SetVisibility(!Cursor.visible, true);
                PDLogger.Log("Debug-Toggling cursor: " + Cursor.visible);
            }

            // Keys 0, 9 and minus set time scales of 0.1, 0.25 and 0.001. Pressing any of them
            // while bullet time is on resets the scale to 1, whichever key started it.
            if (Input.GetKeyDown(KeyCode.Alpha0))
            {
                if (OnlineMultiplayerController.onlineModeOn)
                {
                    return;
                }
                if (!DEBUG_IsBulletTimeOn)
                {
                    DEBUG_ActivateBulletTime(0.1f);

                }
                else
                {
                    DEBUG_DeactivateBulletTime();

                }
            }
            if (Input.GetKeyDown(KeyCode.Alpha9))
            {
                if (OnlineMultiplayerController.onlineModeOn)
                {
                    return;
                }
                if (!DEBUG_IsBulletTimeOn)
                {
                    DEBUG_ActivateBulletTime(0.25f);

                }
                else
                {
                    DEBUG_DeactivateBulletTime();

                }

            }

            if (Input.GetKeyDown(KeyCode.Minus))
            {
                if (OnlineMultiplayerController.onlineModeOn)
                {
                    return;
                }
                if (!DEBUG_IsBulletTimeOn)
                {
                    DEBUG_ActivateBulletTime(0.001f);

                }
                else
                {
                    DEBUG_DeactivateBulletTime();

                }

            }

            if (RRGameMode.Current != null)
            {
                var players = RRGameMode.Current.Players;
                for (int i = 0; i < players.Count; i++)
                {
                    RRPlayer thisPlayer = players[i];

                    // Crashes each player's bike as if it hit an obstacle at its current forward
                    // speed.
                    if (Input.GetKeyDown(KeyCode.Backspace))
                    {
                        PDLogger.Log("Debug-Autocrashed player bike at coordinates " + thisPlayer.actor.Bike.bikeTransform.position);
                        thisPlayer.actor.Bike.RayTraceCrashIntoObstacle(thisPlayer.actor.Bike.ForwardSpeed, false);
                    }

                    // One shared flag toggles the ragdoll; when it turns on, the ragdoll is
                    // animated with a forward spin until it settles.
                    if (Input.GetKeyDown(KeyCode.Alpha8))
                    {
                        DEBUG_IsCurrentlyRagdolling = !DEBUG_IsCurrentlyRagdolling;
                        RagdollController ragdoll = thisPlayer.actor.GetRagdoll(true);

                        ragdoll.ToggleRagdoll(DEBUG_IsCurrentlyRagdolling);

                        if (DEBUG_IsCurrentlyRagdolling)
                        {
                            ragdoll.AnimateRagdollUntilSettled(RagdollController.SpinDirection.Forward);
                        }
                    }


                    // Keys 6 and 7 heal each player by 31 and damage them by 51, with the overseer
                    // passed as the source of the damage.
                    if (Input.GetKeyDown(KeyCode.Alpha6))
                    {
                        PDLogger.Log(thisPlayer.actor, "Debug-Adding 31 to HP to player!");
                        thisPlayer.health.AddToCurrentHealth(31);
                    }

                    if (Input.GetKeyDown(KeyCode.Alpha7))
                    {
                        PDLogger.Log(thisPlayer.actor, "Debug-Removing 51 from player HP!");
                        thisPlayer.health.DamageDealtAttempt(51, gameObject, GetComponent<Collider>());
                    }

                    // Adds 5000 nitro to every player, which the log message calls filling the
                    // meter.
                    if (Input.GetKeyDown(KeyCode.Equals))
                    {
                        PDLogger.Log("Debug-Filling nitro meter for all players");
                        thisPlayer.stats.AddToNitro(5000);
                    }

                    // Only dead players are resurrected; living ones are skipped.
                    if (Input.GetKeyDown(KeyCode.Alpha5))
                    {
                        PDLogger.Log(thisPlayer.actor, "Debug-Resurrecting Dead Players");
                        if (!thisPlayer.health.isAlive)
                        {
                            thisPlayer.Resurrect();
                        }
                    }

                    // Despite the log text, this gives each player the first ten entries of
                    // AllWeapons, in order.
                    if (Input.GetKeyDown(KeyCode.I))
                    {
                        PDLogger.Log(thisPlayer.actor, "Debug-Awarding Random Weapon");

                        for (int j = 0; j < 10; j++)
                        {
                            thisPlayer.actor.UnchangingElements.myWeaponSelectScript.AttemptToAcquireNewWeapon(Manager<RROverseer>.Instance.GeneralData.AllWeapons[j], true);
                        }
                    }



                    // Sets player one to 1 HP; it sits inside the player loop, so it runs once per
                    // player.
                    if (Input.GetKeyDown(KeyCode.B) && players.Count > 0)
                    {
                        players[0].health.SetCurrentHealth(1);
                    }


                    // Also inside the player loop: with two players, one press adds 99999 XP to
                    // player one twice, 199998 in all.
                    if (Input.GetKeyDown(KeyCode.K) && players.Count > 0)
                    {
                        players[0].stats.currentXP += 99999;
                    }
                }
            }
            
            GamePadState state = GamePad.GetState(PlayerIndex.One, GamePadDeadZone.None);

            // In the editor online, the camera call targets the local actor's player. Offline it
            // targets player one, and builds outside the editor also toggle the time scale between
            // 0 and 1.
            if (Input.GetKeyDown(KeyCode.Z))
            {
                if(Application.isEditor && OnlineMultiplayerController.onlineModeOn)
                {
                    DEBUG_PauseAndSetPositionOfSceneViewCamera(OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer);
                    Debug.Log("Pausing the editor because the Z button was presed");
                }
                else if (!OnlineMultiplayerController.onlineModeOn && RRGameMode.Current.Players.Count > 0)
                {
                    DEBUG_PauseAndSetPositionOfSceneViewCamera(RRGameMode.Current.Players[0]);

                    if (!Application.isEditor)
                    {

                        if (Time.timeScale == 0)
                        {
                            Debug.Log("Debug-Unfreezing game");
                            Time.timeScale = 1;
                        }
                        else //otherwise keep going.
                        {
                            Debug.Log("Debug-Freezing game");
                            Time.timeScale = 0;
                        }
                    }
                }
            }
            // The mission keys below work only while a mission is active.
            if (RRGameMode.Current != null && RRGameMode.Current.CurrentMission != null)
            {
                if (Input.GetKeyDown(KeyCode.F2))
                {
                    Debug.LogError("Warping player 1 back to start of mission because F2 was pressed!");
                    // The F2 warp always moves player one.
                    RRPlayer thisPlayer = RRGameMode.Current.Players[0];
               
                    if (thisPlayer.actor.UnchangingElements != null && RRGameMode.Current.CurrentMission)
                    {
                        thisPlayer.actor.UnchangingElements.transform.position = RRGameMode.Current.CurrentMission.startPoint.worldPlacement.position;
                        thisPlayer.actor.UnchangingElements.transform.rotation = RRGameMode.Current.CurrentMission.startPoint.worldPlacement.rotation;
                        // Velocity and angular velocity are zeroed so the bike does not keep its
                        // old momentum at the start point.
                        thisPlayer.actor.UnchangingElements.GetComponent<Rigidbody>().velocity = Vector3.zero;
                        thisPlayer.actor.UnchangingElements.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                    }
                }
                // X restarts the mission, N forces a win and comma forces a fail through the
                // mission's debug hooks.
                if (Input.GetKeyDown(KeyCode.X))
                {
                    PDLogger.Log("Debug-Restarting current mission.");
                    RRGameMode.Current.RestartMission();
                }
                if (Input.GetKeyDown(KeyCode.N))
                {
                    RRGameMode.Current.CurrentMission.DEBUG_ForceMissionWin();
                }
                if (Input.GetKeyDown(KeyCode.Comma))
                {
                    RRGameMode.Current.CurrentMission.DEBUG_ForceMissionFail();
                }

                // Removes 10 from the clock, and only offline in timed missions.
                if (Input.GetKeyDown(KeyCode.L) && OnlineMultiplayerController.onlineModeOn == false)
                {
                    var timedMission = RRGameMode.Current.CurrentMission as TimedMission;
                    if(timedMission != null)
                    {
                        timedMission.DEBUG_RemoveTimeFromClock(10);
                    }
                }
            }
        }

        /// <summary>
        /// For two seconds of scaled game time it switches the ragdoll off every frame, overriding
        /// anything that turns it back on in that window.
        /// </summary>
        private IEnumerator DEBUG_RepeatedlyDisableRagdoll(RRActor playerActor)
        {
            float momentCoroutineStarted = Time.time;
            while (Time.time < momentCoroutineStarted + 2)
            {
                playerActor.RiderAttributes.GetComponent<RagdollController>().ToggleRagdoll(false);
                yield return null;
            }
            yield break;
        }

        public void DEBUG_PauseAndSetPositionOfSceneViewCamera(RRPlayer playerWhoPaused)
        {

        }

        /// <summary>
        /// Sets the time scale directly, with no ramp; the flag lets the same key turn it off
        /// again.
        /// </summary>
        private void DEBUG_ActivateBulletTime(float newTimeScale)
        {
            DEBUG_IsBulletTimeOn = true;
            Time.timeScale = newTimeScale;
        }

        /// <summary>
        /// Always returns to a scale of 1, even if the game was at another scale before bullet
        /// time.
        /// </summary>
        private void DEBUG_DeactivateBulletTime()
        {
            DEBUG_IsBulletTimeOn = false;
            Time.timeScale = 1;
        }

        /// <summary>
        /// Starts the reset coroutine for the current profile; the log line is written at once,
        /// before that coroutine has finished.
        /// </summary>
        public void DEBUG_ResetPlayerProfileSaveData()
        {
            StartCoroutine(SavedDataManager.ResetProfileSaves(SavedDataManager.CurrentProfileIndex));
            Debug.Log("Debug-Player profile with index " + SavedDataManager.CurrentProfileIndex + " has been reset. This data is in /Documents/Road Redemption/Saves");
        }

#endregion
    }
