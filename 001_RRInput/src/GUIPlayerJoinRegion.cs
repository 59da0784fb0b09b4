/*
 * Runs one player's slot on the bike-selection screen as a state machine that moves from
 * PlayerJoin through BikeSelect and RiderSelect to Ready, while back input steps the slot toward
 * PlayerJoin. Outside code calls UpdateState, which passes control to the handler for the current
 * state. GoToState runs the old state's exit handler, then the new state's enter handler, then
 * refreshes the menu's monitor and endless labels. All regions share one allRegions array, so each
 * slot's join, leave and start checks read the other slots' states and claimed inputs. The static
 * negativePressConsumed flag stops a back press already used by one slot from being read again as
 * a quit request.
 */
using System;
using UnityEngine;
using BradaNo.Tools;

public class GUIPlayerJoinRegion : MonoBehaviour
{
	/// <summary>
	/// Crown objects are shown during rider selection outside Endless mode, as one won/faded pair
	/// per campaign kind. RefreshRiderDisplay keeps one object of each pair active. Entering
	/// PlayerJoin hides all four, and so does leaving RiderSelect for any state other than Ready.
	/// </summary>
	[SerializeField]
	GameObject wonCampaignWithThisRiderCrown;
	[SerializeField]
	GameObject wonCampaignPlusWithThisRiderCrown;
	[SerializeField]
	GameObject hasNotWonCampaignWithThisRiderFadedCrown;
	[SerializeField]
	GameObject hasNotWonCampaignPlusWithThisRiderFadedCrown;
	
	/// <summary>
	/// UpdateEndlessLabel fills endlessModeProgress, and ShowMonitorTextIfNeeded fills
	/// monitorLabel.
	/// </summary>
	[SerializeField]
	UILabel endlessModeProgress;
	[SerializeField]
	UILabel monitorLabel;

	#region Classes
	/// <summary>
	/// References used by every state handler. The serialized fields are assigned in the inspector.
	/// RRActuatePlayerJoin sets playerIndex and allRegions at runtime, and input is set when the
	/// player joins.
	/// </summary>
	[Serializable]
	public class SharedState
	{
		public GUIPlayerJoinRegion region;
		public RRBikeSelectionWheel selectionWheel;
		public GUIPagination guiPagination;
		public GUIAnimator unlockHintAnimator;
		public UILabel unlockHintLabel;
		public UILabel instructionLabel;
		public UITexture selectionCameraDisplay;
		public GUISlider slider;

		[NonSerialized]
		public int playerIndex;
		/// <summary>
		/// OnEnterPlayerJoin resets input to default, and it takes the joining device's value when
		/// a button press joins. Other regions compare against this value so that no device is
		/// claimed twice.
		/// </summary>
		[NonSerialized]
		public GUIInputManager.InputData input;
		/// <summary>
		/// BackClicked sets this flag and the current state's update reads it. UpdateState clears
		/// it at the end of every call, so a click is acted on at most once.
		/// </summary>
		[NonSerialized]
		public bool backNavButtonClicked;
		[NonSerialized]
		public GUIPlayerJoinRegion[] allRegions;
	}

	[Serializable]
	public class PlayerJoinState
	{
		public GUIAnimator connectPromptAnimator;
		public GUIAnimator joinPromptAnimator;
		public LocalizedString leaveText;
		public LocalizedString instructionText;
		
		/// <summary>
		/// Other regions read hasJoined when they count free devices and when they work out their
		/// own position among the slots that have not joined.
		/// </summary>
		[NonSerialized]
		public bool hasJoined;
		/// <summary>
		/// Records that the join prompt is already showing, so RefreshDisplay does not restart its
		/// show animation on every change.
		/// </summary>
		[NonSerialized]
		public bool wasInJoinState;
		[NonSerialized]
		public bool isDevicePresent;
		/// <summary>
		/// Starts true so that the first RefreshDisplay call sets up the prompts. It is set again
		/// whenever device presence or the joined flag changes.
		/// </summary>
		[NonSerialized]
		public bool isChanged = true;
		[NonSerialized]
		public uint lastPacketNumber = uint.MaxValue;
	}

	[Serializable]
	public class BikeSelectState
	{
		public GUIBikeInfoPanel bikeInfoPanel;
		public LocalizedString bikeSelectBackText;
		public LocalizedString bikeSelectContinueText;
		public LocalizedString instructionText;
	}

	[Serializable]
	public class RiderSelectState
	{
		public GUIRiderInfoPanel riderInfoPanel;
		public LocalizedString riderSelectBackText;
		public LocalizedString riderSelectContinueText;
		public LocalizedString instructionText;
	}

	[Serializable]
	public class ReadyState
	{
		public GUIAnimator readyAnimator;
	}

	public enum State
	{
		None,
		PlayerJoin,
		BikeSelect,
		RiderSelect,
		Ready
	}
	#endregion

	[SerializeField]
	PlayerJoinState playerJoinState = new PlayerJoinState();
	[SerializeField]
	BikeSelectState bikeSelectState = new BikeSelectState();
	[SerializeField]
	RiderSelectState riderSelectState = new RiderSelectState();
	[SerializeField]
	ReadyState readyState = new ReadyState();
	[SerializeField]
	SharedState sharedState = new SharedState();

	/// <summary>
	/// RefreshRiderDisplay passes this value to UpdateEndlessLabel, which treats 0 as the scoring
	/// player. It is assigned outside this class and is separate from sharedState.playerIndex.
	/// </summary>
	public int currentPlayerIndex;
	public State state;

	/// <summary>
	/// Shared by all regions. OnUpdateBikeSelect sets it when a back release sends its slot to
	/// PlayerJoin, and LateUpdate clears it.
	/// </summary>
	static bool negativePressConsumed;

	#region State Flow
	/// <summary>
	/// Asking for the current state does nothing, so enter handlers never run twice. this.state is
	/// assigned only after both handlers, so each handler sees the other end of the transition.
	/// OnExitRiderSelect uses this to keep the panel up when the next state is Ready.
	/// OnEnterBikeSelect uses it to show its panel differently when coming back from RiderSelect.
	/// </summary>
	void GoToState(State newState)
	{
		if (newState == this.state)
		{
			return;
		}

		ExitState(this.state, newState);
		EnterState(newState, this.state);
		this.state = newState;

		// The labels are updated after the assignment so that they read the new state.
		GUIManager.BikeSelectionMenu.UpdateAllMonitorLabels();
		GUIManager.BikeSelectionMenu.UpdateAllEndlessLabels();
	}

	void ExitState(State oldState, State newState)
	{
		switch (oldState)
		{
			case State.None:
				break;
			case State.PlayerJoin:
				OnExitPlayerJoin(playerJoinState, sharedState, newState);
				break;
			case State.BikeSelect:
				OnExitBikeSelect(bikeSelectState, sharedState, newState);
				break;
			case State.RiderSelect:
				OnExitRiderSelect(riderSelectState, sharedState, newState);
				break;
			case State.Ready:
				OnExitReady(readyState, sharedState, newState);
				break;
			default:
				PDLogger.LogErrorFormat(this, "Unimplemented {0}: {1}", oldState.GetType(), oldState);
				break;
		}
	}

	void EnterState(State newState, State oldState)
	{
		switch (newState)
		{
			case State.None:
				break;
			case State.PlayerJoin:
				OnEnterPlayerJoin(playerJoinState, sharedState, oldState);
				break;
			case State.BikeSelect:
				OnEnterBikeSelect(bikeSelectState, sharedState, oldState);
				break;
			case State.RiderSelect:
				OnEnterRiderSelect(riderSelectState, sharedState, oldState);
				break;
			case State.Ready:
				OnEnterReady(readyState, sharedState, oldState);
				break;
			default:
				PDLogger.LogErrorFormat(this, "Unimplemented {0}: {1}", state.GetType(), state);
				break;
		}
	}

	/// <summary>
	/// Runs only the handler for the current state. Clearing the back flag afterwards drops any
	/// click that the handler did not use.
	/// </summary>
	public void UpdateState()
	{
		switch (state)
		{
			case State.None:
				break;
			case State.PlayerJoin:
				OnUpdatePlayerJoin(playerJoinState, sharedState);
				break;
			case State.BikeSelect:
				OnUpdateBikeSelect(bikeSelectState, sharedState);
				break;
			case State.RiderSelect:
				OnUpdateRiderSelect(riderSelectState, sharedState);
				break;
			case State.Ready:
				OnUpdateReady(readyState, sharedState);
				break;
			default:
				PDLogger.LogErrorFormat(this, "Unimplemented {0}: {1}", state.GetType(), state);
				break;
		}

		sharedState.backNavButtonClicked = false;
	}

    /// <summary>
    /// Unity calls LateUpdate after the frame's Update calls, so a consumed back press stays marked
    /// for the rest of that frame. Every enabled region clears the same static flag.
    /// </summary>
    void LateUpdate()
    {
		negativePressConsumed = false;
    }
    #endregion

    #region Public Methods
	/// <summary>
	/// Guards actuation and deactuation, so repeated calls to either one do nothing.
	/// </summary>
	public bool IsPlayerJoinRRActuated { get; private set; }

	/// <summary>
	/// The first call runs every exit handler once with None as the destination. This hides
	/// prompts, panels and the slider before any state is entered. playerIndex and allRegions must
	/// be set before GoToState, because OnEnterPlayerJoin at once runs OnUpdatePlayerJoin, which
	/// indexes allRegions from 0 up to playerIndex.
	/// </summary>
	public void RRActuatePlayerJoin(int playerIndex, GUIPlayerJoinRegion[] allPlayerRegions)
	{
		if (IsPlayerJoinRRActuated)
		{
			return;
		}
		if (!this.isInitialized)
		{
			this.isInitialized = true;	
			foreach (var state in (State[])Enum.GetValues(typeof(State)))
			{
				ExitState(state, State.None);
			}
		}
		sharedState.playerIndex = playerIndex;
		sharedState.allRegions = allPlayerRegions;

		this.sharedState.selectionWheel.RRActuate(playerIndex);
		GoToState(State.PlayerJoin);
		SetInteractive(true);

		IsPlayerJoinRRActuated = true;
	}

	/// <summary>
	/// Passing None as the destination makes OnExitReady and OnExitRiderSelect do their full
	/// teardown of panel, slider and camera display.
	/// </summary>
	public void RRDeactuatePlayerJoin()
	{
		if (!IsPlayerJoinRRActuated)
		{
			return;
		}

		GoToState(State.None);
		SetInteractive(false);

		sharedState.selectionWheel.RRDeactuate();

		IsPlayerJoinRRActuated = false;
	}

	/// <summary>
	/// Sends a back-navigation click to one region. First choice is the region whose claimed input
	/// is the current input. Otherwise, if the current input is the keyboard, the click goes to the
	/// first region still in PlayerJoin, where OnUpdatePlayerJoin treats it as a leave request. The
	/// method reads this region's allRegions, so it needs a prior RRActuatePlayerJoin.
	/// </summary>
	public void BackClicked()
	{
		for (int i = 0; i < sharedState.allRegions.Length; i++)
		{
			var region = sharedState.allRegions[i];
			if (GUIInputManager.CurrentInput == region.sharedState.input)
			{
				region.sharedState.backNavButtonClicked = true;

				return;
			}
		}

		for (int i = 0; i < sharedState.allRegions.Length; i++)
		{
			var region = sharedState.allRegions[i];

			if (GUIInputManager.CurrentInput == GUIInputManager.KeyboardInput && region.state == State.PlayerJoin)
			{
				region.sharedState.backNavButtonClicked = true;

				return;
			}
		}
	}

	/// <summary>
	/// Setting enabled also stops Unity callbacks such as LateUpdate while the region is not
	/// interactive.
	/// </summary>
	public void SetInteractive(bool isInteractive)
	{
		enabled = isInteractive;
		sharedState.slider.SetInteractive(isInteractive);
	}

	/// <summary>
	/// Disables every actuated region but adds a player only for one in Ready. The bike and rider
	/// come from the wheel's selected indices into its available lists, and the input source comes
	/// from the device claimed at join.
	/// </summary>
	public void CreatePlayer()
	{
		if (!IsPlayerJoinRRActuated)
		{
			return;
		}
		enabled = false;
		if (state != State.Ready)
		{
			return;
		}
		RRPlayer rrPlayer = new RRPlayer();
		rrPlayer.SetInputSource(sharedState.input.source);
		var rrBikeWheel = sharedState.selectionWheel;
		rrPlayer.bikePrefab = rrBikeWheel.AvailableBikes[rrBikeWheel.SelectedBikeIndex].BikePrefab;

		var rider = rrBikeWheel.AvailableRiders[rrBikeWheel.SelectedRiderIndex];
		rrPlayer.riderPrefab = rider.RiderPrefab;
		rrPlayer.helmetPrefab = rider.HelmetPrefab;

		RRGameMode.Current.AddPlayer(rrPlayer);
	}
    #endregion

    #region State Implementations - Player Join
    /// <summary>
    /// Resets the join flags and releases the claimed device so another slot can take it. It then
    /// runs the update at once, so the prompts match the current device count from the first frame.
    /// </summary>
    void OnEnterPlayerJoin(PlayerJoinState s, SharedState shared, State oldState)
	{
		s.hasJoined = false;
		s.wasInJoinState = false;
		s.isChanged = true;

		// After this reset, no device in GUIInputManager.AllInput compares equal to this region's
		// input in the claim checks.
		shared.input = default(GUIInputManager.InputData);

		shared.instructionLabel.text = s.instructionText.Value;

		OnUpdatePlayerJoin(s, shared);
		this.hasNotWonCampaignWithThisRiderFadedCrown.SetActive(false);
		this.hasNotWonCampaignPlusWithThisRiderFadedCrown.SetActive(false);
		this.wonCampaignWithThisRiderCrown.SetActive(false);
		this.wonCampaignPlusWithThisRiderCrown.SetActive(false);
		
		this.endlessModeProgress.gameObject.SetActive(false);	
	}

	/// <summary>
	/// Each frame this handler decides whether this slot shows a connect or a join prompt. It also
	/// claims a device on any button press, or asks to quit the menu on back input from a device
	/// that has no slot.
	/// </summary>
	static void OnUpdatePlayerJoin(PlayerJoinState s, SharedState shared)
	{
		var allInput = GUIInputManager.AllInput;

		// Free devices are the connected devices minus the regions that have already joined.
		int devicesPresent = 0;
		for (int i = 0; i < allInput.Count; ++i)
		{
			if (allInput[i].provider.IsConnected)
			{
				devicesPresent++;
			}
		}
		// Account for including devices
		for (int i = 0; i < shared.allRegions.Length; ++i)
		{
			if (shared.allRegions[i].playerJoinState.hasJoined)
			{
				devicesPresent--;
			}
		}

		// myIndex is this slot's rank among the slots that have not joined, up to and including
		// itself. Example: four slots with slot 0 joined and two devices connected gives one free
		// device. Slot 1 has myIndex 0 and shows the join prompt. Slot 2 has myIndex 1, which is
		// not below 1, so it shows the connect prompt.
		int myIndex = -1;
		for (int i = 0; i <= shared.playerIndex; ++i)
		{
			if (!shared.allRegions[i].playerJoinState.hasJoined)
			{
				myIndex++;
			}
		}

		var newDevicePresent = myIndex != -1 && myIndex < devicesPresent;
		if (s.isDevicePresent != newDevicePresent)
		{
			s.isDevicePresent = newDevicePresent;
			s.isChanged = true;
		}

		// The first device that presses any button, even an unbound one, claims this slot, as long
		// as Negative is not held and no region already holds that device.
		if (!s.hasJoined)
		{
			for (int i = 0; i < allInput.Count; ++i)
			{
				if (allInput[i].provider.CheckForAnyButtonIncludingUnbound())
				{
					// If the input isn't negative
					if (!allInput[i].actions.Negative.IsDown)
					{
						bool isAlreadyIncluded = false;
						for (int j = 0; j < shared.allRegions.Length; ++j)
						{
							isAlreadyIncluded |= shared.allRegions[j].sharedState.input == allInput[i];
						}
						// and hasn't already been used by another player
						if (!isAlreadyIncluded)
						{
							s.hasJoined = true;
							s.isChanged = true;
							shared.input = allInput[i];
							break;
						}
					}
				}
			}
		}

		// See if we leave this menu
		bool isLeave = false;
		// A leave is considered only when nothing joined this frame, and only if no back press was
		// consumed this frame. A region sent back from BikeSelect has just released its device, so
		// without the flag that same Negative release would count as coming from an unclaimed
		// device and quit the menu.
		if (!s.hasJoined)
		{
			for (int i = 0; i < allInput.Count; ++i)
			{
				// If negative was released, and wasn't consumed by an item taggin on top
				if (allInput[i].actions.Negative.Released && !negativePressConsumed)
				{
					bool isAlreadyIncluded = false;
					for (int j = 0; j < shared.allRegions.Length; ++j)
					{
						isAlreadyIncluded |= shared.allRegions[j].sharedState.input == allInput[i];
					}
					// and hasn't already been used by another player
					if (!isAlreadyIncluded)
					{
						isLeave = true;
					}
				}
			}

			if (shared.backNavButtonClicked && !negativePressConsumed)
			{
				isLeave = true;
			}
		}

		// Joining moves to BikeSelect with a click sound. Leaving disables every region before
		// quitting the menu. Otherwise only the prompts are refreshed.
		if (s.hasJoined)
		{
			shared.region.GoToState(State.BikeSelect);
			GUIManager.PlayGUISound(GUIManager.OnClickClip, 1f, 1f);
		}
		else if (isLeave)
		{
			for (int i = 0; i < shared.allRegions.Length; ++i)
			{
				shared.allRegions[i].enabled = false;
			}

			GUIManager.BikeSelectionMenu.Quit();
		}
		else
		{
			RefreshDisplay(s, shared);
		}

	}

	/// <summary>
	/// Both prompts are hidden immediately, whatever the next state is.
	/// </summary>
	static void OnExitPlayerJoin(PlayerJoinState s, SharedState shared, State newState)
	{
		s.connectPromptAnimator.GoToState(GUIAnimator.State.Hide, immediate: true);
		s.joinPromptAnimator.GoToState(GUIAnimator.State.Hide, immediate: true);
	}

	/// <summary>
	/// Works only when something has changed. When it switches from one prompt to the other, the
	/// outgoing prompt hides while the incoming one shows after a 0.2 second delay. If the outgoing
	/// prompt is already hidden, the incoming one shows at once.
	/// </summary>
	static void RefreshDisplay(PlayerJoinState s, SharedState shared)
	{
		if (!s.isChanged)
		{
			return;
		}
		s.isChanged = false;

		if (s.hasJoined)
		{
			s.wasInJoinState = false;
		}
		else if (!s.isDevicePresent)
		{
			s.wasInJoinState = false;

			if (s.joinPromptAnimator.CurrentState == GUIAnimator.State.Hide)
			{
				s.connectPromptAnimator.GoToState(GUIAnimator.State.Show);
			}
			else
			{
				s.connectPromptAnimator.GoToState(GUIAnimator.State.Show, delay: 0.2f);
				s.joinPromptAnimator.GoToState(GUIAnimator.State.Hide);
			}
		}
		else
		{
			if (!s.wasInJoinState)
			{
				if (s.connectPromptAnimator.CurrentState == GUIAnimator.State.Hide)
				{
					s.joinPromptAnimator.GoToState(GUIAnimator.State.Show);
				}
				else
				{
					s.connectPromptAnimator.GoToState(GUIAnimator.State.Hide);
					s.joinPromptAnimator.GoToState(GUIAnimator.State.Show, delay: 0.2f);
				}
			}
			s.wasInJoinState = true;
		}
	}
	#endregion

	#region State Implementations - Bike Select
	/// <summary>
	/// Switches the shared wheel to bikes and shows the bike panel. The second argument depends on
	/// whether the slot came back from RiderSelect. The slider is set up with the bike count, the
	/// current bike, this player, and whether the input is mouse and keyboard.
	/// </summary>
	static void OnEnterBikeSelect(BikeSelectState s, SharedState shared, State oldState)
	{
		shared.selectionCameraDisplay.enabled = true;

		shared.instructionLabel.text = s.instructionText.Value;

		// Switch to bike selection
		shared.selectionWheel.SwitchToBikeSelection();

		bool instant = oldState == State.RiderSelect;
		s.bikeInfoPanel.GUIAnimator.GoToState(GUIAnimator.State.Show, !instant);

		int currentIndex = shared.selectionWheel.SelectedBikeIndex;
		var bikeList = shared.selectionWheel.AvailableBikes;
		shared.slider.gameObject.SetActive(true);
		// The three callbacks handle a direct pick, previous and next. Each one moves the wheel
		// and then refreshes the panel, slider and unlock hint.
		shared.slider.InitializeGarage(bikeList.Count, currentIndex, shared.playerIndex, shared.input.source == BradaNo.Tools.Input.InputSource.MouseAndKeyboard, (int index) =>
		{
			shared.selectionWheel.SelectBikeOrRider(index);
			RefreshBikeDisplay(s, shared);
		}, (int playerIndex) =>
		{
			shared.selectionWheel.SelectPreviousBikeOrRider();
			RefreshBikeDisplay(s, shared);
		}, (int playerIndex) =>
		{
			shared.selectionWheel.SelectNextBikeOrRider();
			RefreshBikeDisplay(s, shared);
		});

		RefreshBikeDisplay(s, shared);
	}

	/// <summary>
	/// Left and Right press and release events are passed to the slider's on-screen buttons, so
	/// held input behaves like holding those buttons. A disconnect is checked first, then back
	/// input, then Affirmative.
	/// </summary>
	static void OnUpdateBikeSelect(BikeSelectState s, SharedState shared)
	{
		var actions = shared.input.actions;
		var ui = shared.slider;
		if (actions.Left.Pressed)
		{
			ui.LeftButton.Press(true, shared.playerIndex, true);
		}
		if (actions.Left.Released)
		{
			ui.LeftButton.Press(false, shared.playerIndex, true);
		}
		if (actions.Right.Pressed)
		{
			ui.RightButton.Press(true, shared.playerIndex, true);
		}
		if (actions.Right.Released)
		{
			ui.RightButton.Press(false, shared.playerIndex, true);
		}

		if (!shared.input.provider.IsConnected)
		{
			shared.region.GoToState(State.PlayerJoin);
		}
		else if (actions.Negative.Released || shared.backNavButtonClicked)
		{
			// Other Ready slots are sent back to RiderSelect. Otherwise one of them would find
			// every other slot Ready or in PlayerJoin and start the game without this player.
			negativePressConsumed = true;
			shared.region.GoToState(State.PlayerJoin);
			for (int i=0; i < shared.allRegions.Length; i++)
			{
				if (shared.allRegions[i].state == State.Ready)
					shared.allRegions[i].GoToState(State.RiderSelect);
			}
		}
		else if (actions.Affirmative.Pressed)
		{
			int index = shared.selectionWheel.SelectedBikeIndex;
			var bike = shared.selectionWheel.AvailableBikes[index];
			var lockCondition = bike.LockCondition;
			// A locked bike ignores Affirmative. A bike with no lock condition counts as unlocked.
			if (lockCondition == null || !lockCondition.IsLocked)
			{
				shared.region.GoToState(State.RiderSelect);
				GUIManager.PlayGUISound(GUIManager.OnClickClip, 1f, 1f);
			}
		}
	}

	/// <summary>
	/// Hides everything the bike state showed, immediately, so the next state starts from a clean
	/// screen.
	/// </summary>
	static void OnExitBikeSelect(BikeSelectState s, SharedState shared, State newState)
	{
		s.bikeInfoPanel.GUIAnimator.GoToState(GUIAnimator.State.Hide, immediate: true);

		shared.slider.gameObject.SetActive(false);
		shared.unlockHintAnimator.GoToState(GUIAnimator.State.Hide, immediate: true);

		shared.selectionCameraDisplay.enabled = false;
	}

	/// <summary>
	/// The slider value and info panel follow the wheel's selected bike. The hint text is set
	/// whenever a lock condition exists, even when the animator hides it because the bike is
	/// unlocked.
	/// </summary>
	static void RefreshBikeDisplay(BikeSelectState s, SharedState shared)
	{
		int currentIndex = shared.selectionWheel.SelectedBikeIndex;
		var bike = shared.selectionWheel.AvailableBikes[currentIndex];
		s.bikeInfoPanel.SetDisplayedBike(bike.BikePrefab);
		shared.slider.Value = currentIndex;

		var lockCondition = bike.LockCondition;
		if (lockCondition == null)
		{
			shared.unlockHintAnimator.GoToState(GUIAnimator.State.Hide);
		}
		else
		{
			// Show lock hint
			if (lockCondition.IsLocked)
			{
				shared.unlockHintAnimator.GoToState(GUIAnimator.State.Show);
			}
			else
			{
				shared.unlockHintAnimator.GoToState(GUIAnimator.State.Hide);
			}
			shared.unlockHintLabel.text = lockCondition.UnlockHint;
		}
	}
	#endregion

	#region State Implementations - Rider Select
	/// <summary>
	/// Skips the panel's show animation when coming from Ready, because OnExitRiderSelect left the
	/// panel visible when the slot moved to Ready.
	/// </summary>
	void OnEnterRiderSelect(RiderSelectState s, SharedState shared, State oldState)
	{
		shared.selectionCameraDisplay.enabled = true;

		shared.instructionLabel.text = s.instructionText.Value;

		// Switch to rider selection
		shared.selectionWheel.SwitchToRiderSelection();
		if (oldState != State.Ready)
		{
			s.riderInfoPanel.GUIAnimator.GoToState(GUIAnimator.State.Show);
		}

		int currentIndex = shared.selectionWheel.SelectedRiderIndex;
		var riderList = shared.selectionWheel.AvailableRiders;
		shared.slider.gameObject.SetActive(true);
		shared.slider.InitializeGarage(riderList.Count, currentIndex, shared.playerIndex, shared.input.source == BradaNo.Tools.Input.InputSource.MouseAndKeyboard, (int index) =>
		{
			shared.selectionWheel.SelectBikeOrRider(index);
			RefreshRiderDisplay(s, shared);
		}, (int playerIndex) =>
		{
			shared.selectionWheel.SelectPreviousBikeOrRider();
			RefreshRiderDisplay(s, shared);
		}, (int playerIndex) =>
		{
			shared.selectionWheel.SelectNextBikeOrRider();
			RefreshRiderDisplay(s, shared);
		});

		RefreshRiderDisplay(s, shared);
	}

	/// <summary>
	/// Uses the same input forwarding and priority order as bike selection. Here back returns to
	/// BikeSelect. Affirmative on a locked DLC rider opens the store instead of advancing.
	/// </summary>
	static void OnUpdateRiderSelect(RiderSelectState s, SharedState shared)
	{
		var actions = shared.input.actions;
		var ui = shared.slider;
		if (actions.Left.Pressed)
		{
			ui.LeftButton.Press(true, shared.playerIndex, true);
		}
		if (actions.Left.Released)
		{
			ui.LeftButton.Press(false, shared.playerIndex, true);
		}
		if (actions.Right.Pressed)
		{
			ui.RightButton.Press(true, shared.playerIndex, true);
		}
		if (actions.Right.Released)
		{
			ui.RightButton.Press(false, shared.playerIndex, true);
		}

		if (!shared.input.provider.IsConnected)
		{
			shared.region.GoToState(State.PlayerJoin);
		}
		else if (actions.Negative.Released || shared.backNavButtonClicked)
		{
			shared.region.GoToState(State.BikeSelect);
		}
		else if (actions.Affirmative.Pressed)
		{
			int index = shared.selectionWheel.SelectedRiderIndex;
			var rider = shared.selectionWheel.AvailableRiders[index];
			var lockCondition = rider.LockCondition;
			if (lockCondition == null || !lockCondition.IsLocked)
			{
				shared.region.GoToState(State.Ready);
				GUIManager.PlayGUISound(GUIManager.OnClickClip, 1f, 1f);
			}
			else if (lockCondition is LockDLC)
			{
				BringMeToSteamStoreToPurchaseDLCButtonPressed();
			}
		}
	}
	/// <summary>
	/// Does nothing in the editor. Otherwise it opens the Steam overlay on the expansion pack's
	/// store page with the add-to-cart flag.
	/// </summary>
	public static void BringMeToSteamStoreToPurchaseDLCButtonPressed()
	{
		if (Application.isEditor)
		{
			return;
		}
		Steamworks.SteamFriends.ActivateGameOverlayToStore((Steamworks.AppId_t)BradaNo.Tools.Manager<SteamManager>.Instance.GetAppIdForDLC(SteamManager.DLCs.ExpansionPack), Steamworks.EOverlayToStoreFlag.k_EOverlayToStoreFlag_AddToCartAndShow);
	}

	/// <summary>
	/// Leaving for Ready keeps the panel, slider, camera display and crowns on screen, so the Ready
	/// overlay appears over the chosen rider.
	/// </summary>
	void OnExitRiderSelect(RiderSelectState s, SharedState shared, State newState)
	{
		if (newState != State.Ready)
		{
			s.riderInfoPanel.GUIAnimator.GoToState(GUIAnimator.State.Hide, immediate: true);

			shared.slider.gameObject.SetActive(false);
			shared.unlockHintAnimator.GoToState(GUIAnimator.State.Hide, immediate: true);

			shared.selectionCameraDisplay.enabled = false;
			this.hasNotWonCampaignWithThisRiderFadedCrown.SetActive(false);
			this.hasNotWonCampaignPlusWithThisRiderFadedCrown.SetActive(false);
			this.wonCampaignWithThisRiderCrown.SetActive(false);
			this.wonCampaignPlusWithThisRiderCrown.SetActive(false);
			
			this.endlessModeProgress.gameObject.SetActive(false);			
		}
	}

	/// <summary>
	/// The slider is written only when its value differs from the selection, because changing it
	/// may fire the slider's own callbacks. The crowns depend on whether the rider's GUID appears
	/// in the profile's lists of riders that beat each campaign kind. Trailer builds never show the
	/// unlock hint.
	/// </summary>
	void RefreshRiderDisplay(RiderSelectState s, SharedState shared)
	{
		int currentIndex = shared.selectionWheel.SelectedRiderIndex;
		var rider = shared.selectionWheel.AvailableRiders[currentIndex];
		s.riderInfoPanel.SetDisplayedRider(rider.RiderPrefab);
		if (shared.slider.Value != currentIndex)
		{
			shared.slider.Value = currentIndex;
		}

		string riderTypeGuid = rider.RiderPrefab.GUID;
		SavedDataManager.PlayerSave gameSettings = SavedDataManager.CurrentProfileSave;

		if (RRGameMode.Current.GameType == RRGameMode.Type.Endless)
		{
			UpdateEndlessLabel(this.currentPlayerIndex);
		}
		else
		{
			if (gameSettings.ridersUsedToBeatCampaignPlus.Contains(riderTypeGuid))
			{
				this.wonCampaignPlusWithThisRiderCrown.SetActive(true);
				hasNotWonCampaignPlusWithThisRiderFadedCrown.SetActive(false);
			}
			else
			{
				this.wonCampaignPlusWithThisRiderCrown.SetActive(false);
				hasNotWonCampaignPlusWithThisRiderFadedCrown.SetActive(true);
			}
			if (gameSettings.ridersUsedToBeatCampaign.Contains(riderTypeGuid))
			{
				this.wonCampaignWithThisRiderCrown.SetActive(true);
				hasNotWonCampaignWithThisRiderFadedCrown.SetActive(false);
			}
			else
			{
				this.wonCampaignWithThisRiderCrown.SetActive(false);
				hasNotWonCampaignWithThisRiderFadedCrown.SetActive(true);
			}

		}

		var lockCondition = rider.LockCondition;
		if (rider.LockCondition == null)
		{
			shared.unlockHintAnimator.GoToState(GUIAnimator.State.Hide);
		}
		else
		{
			// Show lock hint
			if (!Manager<RROverseer>.Instance.isTrailerBuild && lockCondition.IsLocked)
			{
				shared.unlockHintAnimator.GoToState(GUIAnimator.State.Show);
			}
			else
			{
				shared.unlockHintAnimator.GoToState(GUIAnimator.State.Hide);
			}
			shared.unlockHintLabel.text = lockCondition.UnlockHint;
		}
	}
	#endregion

	#region State Implementations - Ready
	/// <summary>
	/// Player 0 sees a high score only in RiderSelect. Other players see a fixed notice in every
	/// state past PlayerJoin. Both branches cast the current mode to RRGameMode_Endless, so call
	/// this method only in Endless mode, as RefreshRiderDisplay does.
	/// </summary>
	public void UpdateEndlessLabel(int playerIndex)
	{
		if (playerIndex == 0)
		{
			if (this.state != State.RiderSelect)
			{
				this.endlessModeProgress.gameObject.SetActive(false);
				return;
			}
			int currentIndex = sharedState.selectionWheel.SelectedRiderIndex;
			var rider = sharedState.selectionWheel.AvailableRiders[currentIndex];
			string typeGuid = rider.RiderPrefab.GUID;
			int score = (RRGameMode.Current as RRGameMode_Endless).GetEndlessHighscoreForRider(typeGuid);
			this.endlessModeProgress.text = "Highest score: " + score.ToString();
			this.endlessModeProgress.color = (RRGameMode.Current as RRGameMode_Endless).GetColorForEndlessProgress(score);
		}
		else
		{
			if (this.state == State.None || this.state == State.PlayerJoin)
			{
				this.endlessModeProgress.gameObject.SetActive(false);
				return;
			}

			this.endlessModeProgress.text = "Only player 1 counts towards Endless score";
			this.endlessModeProgress.color = Color.white;
		}
		this.endlessModeProgress.gameObject.SetActive(true);
	}
	/// <summary>
	/// Dims the instruction label and locks the slider. OnExitReady restores both.
	/// </summary>
	static void OnEnterReady(ReadyState s, SharedState shared, State oldState)
	{
		s.readyAnimator.GoToState(GUIAnimator.State.Show);

		shared.slider.SetInteractive(false);
		shared.instructionLabel.alpha = 0.2f;
	}

	/// <summary>
	/// Disconnecting returns to PlayerJoin and back input returns to RiderSelect. Otherwise the
	/// game starts once every slot is Ready, in PlayerJoin, or is this slot. Example: slots Ready,
	/// PlayerJoin and RiderSelect do not start. They start once the third slot reaches Ready.
	/// </summary>
	static void OnUpdateReady(ReadyState s, SharedState shared)
	{
		if (!shared.input.provider.IsConnected)
		{
			shared.region.GoToState(State.PlayerJoin);
		}
		else if (shared.input.actions.Negative.Released || shared.backNavButtonClicked)
		{
			shared.region.GoToState(State.RiderSelect);
		}
		else
		{
			bool letsGo = true;
			foreach (var region in shared.allRegions)
			{
				letsGo &= region.state == State.Ready || region.state == State.PlayerJoin || region == shared.region;

			}

			if (letsGo)
			{

				// Making every region and the menu non-interactive before the 0.5 second delayed
				// StartGame stops further input from changing the selections.
				foreach (var region in shared.allRegions)
				{
					region.SetInteractive(false);
				}

				GUIManager.BikeSelectionMenu.SetInteractive(false);
				MonoBehaviourProxy.ExecuteAfterDelay(0.5f, GUIManager.BikeSelectionMenu.StartGame);
			}
		}
	}

	/// <summary>
	/// A full teardown happens only when going to None. Any other destination just animates the
	/// Ready overlay away.
	/// </summary>
	static void OnExitReady(ReadyState s, SharedState shared, State newState)
	{
		if (newState == State.None)
		{
			s.readyAnimator.GoToState(GUIAnimator.State.Hide, immediate: true);

			var riderInfoPanelState = shared.region.riderSelectState;

			riderInfoPanelState.riderInfoPanel.GUIAnimator.GoToState(GUIAnimator.State.Hide, immediate: true);

			shared.slider.gameObject.SetActive(false);
			shared.selectionCameraDisplay.enabled = false;
		}
		else
		{
			s.readyAnimator.GoToState(GUIAnimator.State.Hide);
		}

		shared.instructionLabel.alpha = 1f;

		shared.slider.SetInteractive(true);
	}
	#endregion

	/// <summary>
	/// Set on the first RRActuatePlayerJoin, so the exit-all pass in that method runs only once per
	/// region.
	/// </summary>
	bool isInitialized;

	/// <summary>
	/// The label is hidden when the multiple-monitor setting is off, when there is one player, when
	/// the slot has not passed PlayerJoin, or when the game is outside the editor with a single
	/// display. In the editor, RROverseer.DEBUG_editor_MonitorsToSimulate stands in for the display
	/// count.
	/// </summary>
	public void ShowMonitorTextIfNeeded(int playerIndex, int playerCount)
	{
		if (!SavedDataManager.Settings.multipleMonitors || playerCount == 1 || this.state == State.None || this.state == State.PlayerJoin)
		{
			this.monitorLabel.gameObject.SetActive(false);
			return;
		}

		bool isEditor = Application.isEditor;
		if (!isEditor && Display.displays.Length == 1)
		{
			this.monitorLabel.gameObject.SetActive(false);
			return;
		}
		this.monitorLabel.gameObject.SetActive(true);
		this.monitorLabel.enabled = true;

		string monitorText = string.Empty;
		// With two monitors, four players split as indices 0 and 1 on Monitor 1 and indices 2 and
		// 3 on Monitor 2. Three players put index 0 alone on Monitor 1.
		if ((!isEditor && Display.displays.Length == 2) || (isEditor && RROverseer.DEBUG_editor_MonitorsToSimulate == 2))
		{
			switch (playerCount)
			{
				case 1:
					monitorText = "Monitor 1";
					break;
				case 2:
					if (playerIndex == 0)
					{
						monitorText = "Monitor 1";
					}
					else if (playerIndex == 1)
					{
						monitorText = "Monitor 2";
					}
					break;
				case 3:
					if (playerIndex == 0)
					{
						monitorText = "Monitor 1";
					}
					else
					{
						monitorText = "Monitor 2";
					}
					break;
				case 4:
					if (playerIndex == 0 || playerIndex == 1)
					{
						monitorText = "Monitor 1";
					}
					else
					{
						monitorText = "Monitor 2";
					}
					break;
			}
		}
		else if ((!isEditor && Display.displays.Length >= 3) || (isEditor && RROverseer.DEBUG_editor_MonitorsToSimulate >= 3))
		{
			switch (playerCount)
			{
				case 1:
					monitorText = "Monitor 1";
					break;
				case 2:
					if (playerIndex == 0)
					{
						monitorText = "Monitor 1";
					}
					else if (playerIndex == 1)
					{
						monitorText = "Monitor 2";
					}
					break;
				case 3:
					if (playerIndex == 0)
					{
						monitorText = "Monitor 1";
					}
					else if (playerIndex == 1)
					{
						monitorText = "Monitor 2";
					}
					else if (playerIndex == 2)
					{
						monitorText = "Monitor 3";
					}
					break;
				case 4:
					if (playerIndex == 0)
					{
						monitorText = "Monitor 1";
					}
					else if (playerIndex == 1)
					{
						monitorText = "Monitor 2";
					}
					else if (playerIndex == 2 || playerIndex == 3)
					{
						monitorText = "Monitor 3";
					}
					break;
			}
		}
		// The text stays empty when neither monitor-count branch matches, such as an editor
		// simulation value below 2.
		this.monitorLabel.text = monitorText;
	}
}
