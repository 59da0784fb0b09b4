/*
 * Runs the online lobby menu. A join view waits for any button on any input device, records that
 * device as the player's input source, and switches to a selection view with bike, rider and team
 * sliders. Each slider change refreshes the displayed stats, lock state and starting weapons. Play
 * checks locks and team capacity, sends the loadout to the server, stores the choices in
 * persistent online data so the next Show restores them, and switches to gameplay. Update also
 * shows the server-synced race timer, and a coroutine disconnects a player who has not pressed
 * Play within 300 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using I2.Loc;
using BradaNo.Tools;
using UnityEngine;

public class MultiplayerJoinMenu : GUIMenu
{
	[SerializeField]
	private MultiplayerJoinTeamList teamList;

	[SerializeField]
	private LocalizedString quitConfirmationText;

	[SerializeField]
	private LocalizedString teamFullText;

	[SerializeField]
	private GUIInteractable playButton;

	[SerializeField]
	private GUIInteractable inviteFriendsButton;

	[SerializeField]
	private GUIInteractable chooseWeaponsButton;

	[SerializeField]
	private GameObject joinViewObject;

	[SerializeField]
	private GameObject selectionOptionsObject;

	[SerializeField]
	private GUISlider bikeSelectionSlider;

	[SerializeField]
	private GUISlider riderSelectionSlider;

	[SerializeField]
	private GUISlider teamSelectionSlider;

	[SerializeField]
	private GUIBikeInfoPanel bikeInfoPanel;

	[SerializeField]
	private UISprite bikeSprite;

	[SerializeField]
	private UISprite riderSprite;

	[SerializeField]
	private UILabel riderInfo;

	[SerializeField]
	private UILabel bikeNameLabel;

	[SerializeField]
	private UILabel riderNameLabel;

	[SerializeField]
	private UILabel teamNameLabel;

	[SerializeField]
	private LocalizedString blueTeamText;

	[SerializeField]
	private LocalizedString redTeamText;

	[SerializeField]
	private UILabel timerText;

	[SerializeField]
	private UILabel playerLevelLabel;

	[SerializeField]
	private UIProgressBar playerExperienceProgressBar;

	[SerializeField]
	private UILabel playerExperienceLabel;

	[SerializeField]
	private GameObject riderLock;

	[SerializeField]
	private UILabel riderLockLabel;

	[SerializeField]
	private GameObject bikeLock;

	[SerializeField]
	private UILabel bikeLockLabel;

	[SerializeField]
	private LocalizedString cannotUseLockedItems;

	[SerializeField]
	private UISprite[] startingWeapons;

	[SerializeField]
	private UILabel healthBonus;

	[SerializeField]
	private UILabel healthGainBonus;

	[SerializeField]
	private UILabel nitroBonus;

	[SerializeField]
	private UILabel nitroGainBonus;

	[SerializeField]
	private UILabel meleeBonus;

	[SerializeField]
	private UILabel gunBonus;

	[SerializeField]
	private UILabel ammoBonus;

	[SerializeField]
	private UILabel helmet;

	[SerializeField]
	private Color goodBonus;

	[SerializeField]
	private Color badBonus;

	[SerializeField]
	private Color neutralBonus;

	/// <summary>
	/// Cleared by Show and set by a successful Play. The idle coroutine reads it after its wait to
	/// decide whether to disconnect.
	/// </summary>
	private bool playerPickedLoadoutChoices;

	/// <summary>
	/// Set by a team change so the rider refresh it triggers keeps the current weapon choices
	/// instead of resetting them.
	/// </summary>
	private bool teamWasChanged;

	private bool IsOnJoinView
	{
		get
		{
			return this.joinViewObject.activeInHierarchy;
		}
	}

	private bool IsBlueTeam
	{
		get
		{
			// A team slider value of 1 means blue; any other value, in practice 0, means red.
			return (this.teamSelectionSlider.Value != 1) ? false : true;
		}
	}

	protected override void Update()
	{
		base.Update();
		ReadOnlyCollection<GUIInputManager.InputData> allInput = GUIInputManager.AllInput;
		if (this.IsOnJoinView)
		{
			for (int i = 0; i < allInput.Count; i++)
			{
				// Any button counts except the Negative action, whether just pressed or held. That
				// keeps a back press from picking an input source. The loop does not stop at the
				// first match, so if several devices press in the same frame, the last one in list
				// order is the source stored.
				if (allInput[i].provider.CheckForAnyButtonIncludingUnbound() && !allInput[i].actions.Negative.Pressed && !allInput[i].actions.Negative.IsDown)
				{
					Manager<RROverseer>.Instance.persistentOnlineData.playerInputSource = allInput[i].source;
					Manager<RROverseer>.Instance.persistentOnlineData.playerChoseInputSource = true;
					this.GoToSelectionView();
				}
			}
		}
		if (OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript != null)
		{
			// A timer of 0 clears the label whatever the mode. Otherwise the text depends on
			// whether the controller is in the get-ready phase or mid-race.
			if (OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.syncServerTimer != 0)
			{
				if (OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.GET_READY)
				{
					string raceStartingMessage = string.Format(ScriptLocalization.Online.RaceStartingMessage, OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.syncServerTimer.ToString());
					this.timerText.text = raceStartingMessage;
				}
				else if (OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.DURING_RACE)
				{
					this.timerText.text = ScriptLocalization.Online.RaceEndsIn + " " + OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.syncServerTimer.ToString();
				}
				else
				{
					this.timerText.text = string.Empty;
				}
			}
			else
			{
				this.timerText.text = string.Empty;
			}
		}
	}

	protected override void AttemptInitializeGUIPopup()
	{
		base.AttemptInitializeGUIPopup();
		// Both views are set here with the join view showing. Later Shows only return to it when
		// no input source has been recorded.
		this.teamList.Initialize();
		this.playButton.onClick = new Action<int>(this.PlayButtonClicked);
		this.inviteFriendsButton.onClick = new Action<int>(this.InviteFriendsButtonClicked);
		this.chooseWeaponsButton.onClick = new Action<int>(this.ChooseWeaponsButtonClicked);
		this.selectionOptionsObject.SetActive(false);
		this.joinViewObject.SetActive(true);
	}

	public void Show()
	{
		// The popup's hide callback is this class's Hide, which just closes the popup.
		base.ShowInternal(new Action(this.Hide), GUIPopup.SystemInputOnly, false);
		// When an input source is already recorded, the views are left as they were, so a
		// returning player skips the join prompt.
		if (!Manager<RROverseer>.Instance.persistentOnlineData.playerChoseInputSource)
		{
			this.GoToJoinView();
		}
		this.teamList.StartRefreshing();
		GUIInputManager.PushSelectionLayer(this, GUIPopup.SystemInputOnly);
		// The progress bar is the plain ratio of current experience to the next level's
		// requirement, e.g. 150 of 600 fills a quarter.
		int experienceForNextLevel = OnlineMultiplayerController.Instance.myOnlineExperienceGainScript.ExperienceToGainPerLevel(SavedDataManager.CurrentProfileSettings.onlinePlayerLevel);
		int currentExperience = SavedDataManager.CurrentProfileSettings.onlinePlayerExperience;
		this.playerExperienceLabel.text = currentExperience.ToString() + "/" + experienceForNextLevel.ToString();
		this.playerExperienceProgressBar.value = (float)currentExperience / (float)experienceForNextLevel;
		this.playerLevelLabel.text = SavedDataManager.CurrentProfileSettings.onlinePlayerLevel.ToString();
		// The chosen weapon list is read before the sliders are set up and written back below.
		List<WeaponBase> chosenWeapons = Manager<RROverseer>.Instance.persistentOnlineData.chosenWeapons;
		// Removing before adding keeps one subscription per handler across repeated Shows.
		this.bikeSelectionSlider.onValueChange -= this.BikeSelectionChanged;
		this.bikeSelectionSlider.onValueChange += this.BikeSelectionChanged;
		this.bikeSelectionSlider.numberOfSteps = Manager<RROverseer>.Instance.GarageData.MultiplayerBikes.Count;
		// -1 marks that no bike was chosen yet, so the slider starts at the first entry. The rider
		// index below uses the same convention.
		if (Manager<RROverseer>.Instance.persistentOnlineData.chosenBikeIndex != -1)
		{
			this.bikeSelectionSlider.Value = Manager<RROverseer>.Instance.persistentOnlineData.chosenBikeIndex;
		}
		else
		{
			this.bikeSelectionSlider.Value = 0;
		}
		this.riderSelectionSlider.onValueChange -= this.RiderSelectionChanged;
		this.riderSelectionSlider.onValueChange += this.RiderSelectionChanged;
		this.riderSelectionSlider.numberOfSteps = Manager<RROverseer>.Instance.GarageData.MultiplayerRiders.Count;
		if (Manager<RROverseer>.Instance.persistentOnlineData.chosenRiderIndex != -1)
		{
			this.riderSelectionSlider.Value = Manager<RROverseer>.Instance.persistentOnlineData.chosenRiderIndex;
		}
		else
		{
			this.riderSelectionSlider.Value = 0;
		}
		this.teamSelectionSlider.onValueChange -= this.TeamSelectionChanged;
		this.teamSelectionSlider.onValueChange += this.TeamSelectionChanged;
		// Two steps: 0 for red and 1 for blue, matching IsBlueTeam and the team value sent to the
		// server.
		this.teamSelectionSlider.numberOfSteps = 2;
		if (Manager<RROverseer>.Instance.persistentOnlineData.isBlueTeam)
		{
			this.teamSelectionSlider.Value = 1;
		}
		else
		{
			this.teamSelectionSlider.Value = 0;
		}
		// A missing shotgun or rifle choice falls back to the first weapon in the matching group
		// in general data.
		if (Manager<RROverseer>.Instance.persistentOnlineData.chosenShotgun == null)
		{
			OnlineMultiplayerController.Instance.shotgunPickupWeapon = Manager<RROverseer>.Instance.GeneralData.shotgunWeaponGroup.weaponsInGroup[0];
		}
		if (Manager<RROverseer>.Instance.persistentOnlineData.chosenRifle == null)
		{
			OnlineMultiplayerController.Instance.automaticGunPickupWeapon = Manager<RROverseer>.Instance.GeneralData.rifleWeaponGroup.weaponsInGroup[0];
		}
		// Each Show starts a new 300-second idle check. The flag cleared at the end of this method
		// is what that check reads.
		base.StartCoroutine(this.DisconnectPlayerIfTheyTakeTooLongToJoinGame_client());
		// A non-empty earlier selection is put back as the chosen list. With none, the rider
		// refresh runs to fill in the rider's default weapons.
		if (chosenWeapons.Count != 0)
		{
			Manager<RROverseer>.Instance.persistentOnlineData.chosenWeapons = chosenWeapons;
		}
		else
		{
			this.RiderSelectionChanged(0);
		}
		this.playerPickedLoadoutChoices = false;
	}

	private IEnumerator DisconnectPlayerIfTheyTakeTooLongToJoinGame_client()
	{
		// 300 seconds in scaled time, since WaitForSeconds follows Time.timeScale.
		int timeToAllowPlayerToPickStuffBeforeGettingKicked = 300;
		yield return new WaitForSeconds((float)timeToAllowPlayerToPickStuffBeforeGettingKicked);
		if (!this.playerPickedLoadoutChoices)
		{
			OnlineMultiplayerController.playerWasDisconnectedIntentionally = true;
			OnlineMultiplayerController.justIdledOutOfOnlineGame = true;
			// With the weapon menu open, the disconnect is handed to that menu through its flag
			// and happens when it hides. Otherwise it happens here.
			if (GUIManager.OnlineWeaponSelectMenu.isShowing)
			{
				GUIManager.OnlineWeaponSelectMenu.disconnectAfterHiding = true;
				GUIManager.OnlineWeaponSelectMenu.Hide();
			}
			else
			{
				Debug.Log("idling out because you took too long to join game");
				OnlineMultiplayerController.Instance.DisconnectFromServer();
			}
		}
		yield break;
	}

	private void Hide()
	{
		base.HideGUIPopup(false);
	}

	private void PlayButtonClicked(int playerIndex)
	{
		// Without a local networked actor there is nothing to send the loadout through, so the
		// click is ignored.
		if (OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript == null)
		{
			return;
		}
		if (Manager<RROverseer>.Instance.GarageData.MultiplayerRiders[this.riderSelectionSlider.Value].BlueRider.LockCondition.IsLocked || Manager<RROverseer>.Instance.GarageData.MultiplayerBikes[this.bikeSelectionSlider.Value].LockCondition.IsLocked)
		{
			GUIManager.ConfirmationDialog.Show(MessageBoxButton.Ok, this.cannotUseLockedItems.Value, null, null, null);
			return;
		}
		// A team counts as full at or above the per-team limit. For example, with 4 per team and 4
		// already on blue, a blue player is refused.
		if ((this.IsBlueTeam && this.teamList.BlueTeamCount >= OnlineMultiplayerController.Instance.numberOfPlayersPerTeam) || (!this.IsBlueTeam && this.teamList.RedTeamCount >= OnlineMultiplayerController.Instance.numberOfPlayersPerTeam))
		{
			GUIManager.ConfirmationDialog.Show(MessageBoxButton.Ok, this.teamFullText.Value, null, null, null);
			return;
		}
		this.Hide();
		GUIManager.NavBar.Hide();
		// Team is sent as the slider value (0 red, 1 blue). The rider is sent one above the slider
		// position, so slider 0 sends 1. The bike is sent as the slider position.
		OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.CallCmdSendServerMyLoadoutChoices(this.teamSelectionSlider.Value, this.riderSelectionSlider.Value + 1, this.bikeSelectionSlider.Value, OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.syncSteamUsername);
		this.playerPickedLoadoutChoices = true;
		// Saving the slider positions lets the next Show start from this loadout instead of the
		// first entries.
		Manager<RROverseer>.Instance.persistentOnlineData.chosenRiderIndex = this.riderSelectionSlider.Value;
		Manager<RROverseer>.Instance.persistentOnlineData.chosenBikeIndex = this.bikeSelectionSlider.Value;
		Manager<RROverseer>.Instance.persistentOnlineData.isBlueTeam = this.IsBlueTeam;
		Manager<RROverseer>.Instance.SwitchFromGUIModeToGameplayMode();
	}

	private void InviteFriendsButtonClicked(int playerIndex)
	{
		MultiplayerInviteManager.ShowInviteMenu();
	}

	private void ChooseWeaponsButtonClicked(int playerIndex)
	{
		// Each multiplayer rider entry has a red and a blue variant. The one matching the chosen
		// team is passed to the weapon menu.
		OnlineRider currentRider = Manager<RROverseer>.Instance.GarageData.MultiplayerRiders[this.riderSelectionSlider.Value].RedRider;
		if (this.IsBlueTeam)
		{
			currentRider = Manager<RROverseer>.Instance.GarageData.MultiplayerRiders[this.riderSelectionSlider.Value].BlueRider;
		}
		GUIManager.OnlineWeaponSelectMenu.Show(currentRider);
	}

	/// <summary>
	/// The argument is ignored. Rider, bike and team all come from the current slider values, so
	/// this can be called directly, as Show does with 0.
	/// </summary>
	private void RiderSelectionChanged(int playerIndex)
	{
		OnlineRider onlineRider = Manager<RROverseer>.Instance.GarageData.MultiplayerRiders[this.riderSelectionSlider.Value].RedRider;
		if (this.IsBlueTeam)
		{
			onlineRider = Manager<RROverseer>.Instance.GarageData.MultiplayerRiders[this.riderSelectionSlider.Value].BlueRider;
		}
		GUIManager.OnlineWeaponSelectMenu.currentRider = onlineRider;
		this.riderNameLabel.text = onlineRider.ItemName;
		this.riderSprite.spriteName = onlineRider.Sprite.name;
		this.riderSprite.atlas = onlineRider.Sprite.atlas;
		this.riderInfo.text = onlineRider.RiderDescrption.Value;
		// When LockCondition tests false, the rider is shown as unlocked.
		if (onlineRider.LockCondition)
		{
			if (onlineRider.LockCondition.IsLocked)
			{
				this.riderLock.gameObject.SetActive(true);
				this.riderLockLabel.text = onlineRider.LockCondition.UnlockHint;
			}
			else
			{
				this.riderLock.gameObject.SetActive(false);
			}
		}
		else
		{
			this.riderLock.gameObject.SetActive(false);
		}
		// All weapon slots are hidden first. Icons then fill slots in a fixed order: axe, long
		// axe, blunt, long blunt, sharp, long sharp, pistol. With 3 slots and a rider starting
		// with blunt, sharp and pistol, those fill slots 0, 1 and 2. Extra weapons past the slot
		// count are not shown.
		int weaponSlotCount = this.startingWeapons.Length;
		for (int i = 0; i < this.startingWeapons.Length; i++)
		{
			this.startingWeapons[i].gameObject.SetActive(false);
		}
		int shownWeaponCount = 0;
		if (onlineRider.RiderPrefab.onlineStartingWeapons.axe && shownWeaponCount < weaponSlotCount)
		{
			this.startingWeapons[shownWeaponCount].gameObject.SetActive(true);
			this.startingWeapons[shownWeaponCount].spriteName = "HUD_WeaponInventory_Icon_TacticalAxe_Selected";
			shownWeaponCount++;
		}
		if (onlineRider.RiderPrefab.onlineStartingWeapons.longAxe && shownWeaponCount < weaponSlotCount)
		{
			this.startingWeapons[shownWeaponCount].gameObject.SetActive(true);
			this.startingWeapons[shownWeaponCount].spriteName = "HUD_WeaponInventory_Icon_BattleAxe_Selected";
			shownWeaponCount++;
		}
		if (onlineRider.RiderPrefab.onlineStartingWeapons.blunt && shownWeaponCount < weaponSlotCount)
		{
			this.startingWeapons[shownWeaponCount].gameObject.SetActive(true);
			this.startingWeapons[shownWeaponCount].spriteName = "HUD_WeaponInventory_Icon_Pipe_Selected";
			shownWeaponCount++;
		}
		if (onlineRider.RiderPrefab.onlineStartingWeapons.longBlunt && shownWeaponCount < weaponSlotCount)
		{
			this.startingWeapons[shownWeaponCount].gameObject.SetActive(true);
			this.startingWeapons[shownWeaponCount].spriteName = "HUD_WeaponInventory_Icon_Stick_Selected";
			shownWeaponCount++;
		}
		if (onlineRider.RiderPrefab.onlineStartingWeapons.sharp && shownWeaponCount < weaponSlotCount)
		{
			this.startingWeapons[shownWeaponCount].gameObject.SetActive(true);
			this.startingWeapons[shownWeaponCount].spriteName = "HUD_WeaponInventory_Icon_Machette_Selected";
			shownWeaponCount++;
		}
		if (onlineRider.RiderPrefab.onlineStartingWeapons.longSharp && shownWeaponCount < weaponSlotCount)
		{
			this.startingWeapons[shownWeaponCount].gameObject.SetActive(true);
			this.startingWeapons[shownWeaponCount].spriteName = "HUD_WeaponInventory_Icon_Polearm_Selected";
			shownWeaponCount++;
		}
		if (onlineRider.RiderPrefab.onlineStartingWeapons.pistol && shownWeaponCount < weaponSlotCount)
		{
			this.startingWeapons[shownWeaponCount].gameObject.SetActive(true);
			this.startingWeapons[shownWeaponCount].spriteName = "HUD_WeaponInventory_Icon_9mm_Selected";
			shownWeaponCount++;
		}
		// Each class bonus is a multiplier shown as a percentage with no decimals, e.g. 1.25 reads
		// as 125 percent. Values above 1 get the good colour, values below 1 the bad colour, and
		// exactly 1 the neutral colour.
		float classBonus = 1f;
		classBonus = onlineRider.RiderPrefab.onlineClassBonuses.health;
		this.healthBonus.text = classBonus.ToString("P0");
		if (classBonus > 1f)
		{
			this.healthBonus.color = this.goodBonus;
		}
		else if (classBonus < 1f)
		{
			this.healthBonus.color = this.badBonus;
		}
		else
		{
			this.healthBonus.color = this.neutralBonus;
		}
		classBonus = onlineRider.RiderPrefab.onlineClassBonuses.healthGain;
		this.healthGainBonus.text = classBonus.ToString("P0");
		if (classBonus > 1f)
		{
			this.healthGainBonus.color = this.goodBonus;
		}
		else if (classBonus < 1f)
		{
			this.healthGainBonus.color = this.badBonus;
		}
		else
		{
			this.healthGainBonus.color = this.neutralBonus;
		}
		// The nitro values are cast to float before the same format and comparison.
		classBonus = (float)onlineRider.RiderPrefab.onlineClassBonuses.maxNitro;
		this.nitroBonus.text = classBonus.ToString("P0");
		if (classBonus > 1f)
		{
			this.nitroBonus.color = this.goodBonus;
		}
		else if (classBonus < 1f)
		{
			this.nitroBonus.color = this.badBonus;
		}
		else
		{
			this.nitroBonus.color = this.neutralBonus;
		}
		classBonus = (float)onlineRider.RiderPrefab.onlineClassBonuses.nitroGain;
		this.nitroGainBonus.text = classBonus.ToString("P0");
		if (classBonus > 1f)
		{
			this.nitroGainBonus.color = this.goodBonus;
		}
		else if (classBonus < 1f)
		{
			this.nitroGainBonus.color = this.badBonus;
		}
		else
		{
			this.nitroGainBonus.color = this.neutralBonus;
		}
		classBonus = onlineRider.RiderPrefab.onlineClassBonuses.meleeDamage;
		this.meleeBonus.text = classBonus.ToString("P0");
		if (classBonus > 1f)
		{
			this.meleeBonus.color = this.goodBonus;
		}
		else if (classBonus < 1f)
		{
			this.meleeBonus.color = this.badBonus;
		}
		else
		{
			this.meleeBonus.color = this.neutralBonus;
		}
		classBonus = onlineRider.RiderPrefab.onlineClassBonuses.gunDamage;
		this.gunBonus.text = classBonus.ToString("P0");
		if (classBonus > 1f)
		{
			this.gunBonus.color = this.goodBonus;
		}
		else if (classBonus < 1f)
		{
			this.gunBonus.color = this.badBonus;
		}
		else
		{
			this.gunBonus.color = this.neutralBonus;
		}
		classBonus = onlineRider.RiderPrefab.onlineClassBonuses.ammo;
		this.ammoBonus.text = classBonus.ToString("P0");
		if (classBonus > 1f)
		{
			this.ammoBonus.color = this.goodBonus;
		}
		else if (classBonus < 1f)
		{
			this.ammoBonus.color = this.badBonus;
		}
		else
		{
			this.ammoBonus.color = this.neutralBonus;
		}
		// The helmet is a yes/no flag, coloured good when present and bad when absent.
		this.helmet.text = ((!onlineRider.RiderPrefab.onlineClassBonuses.helmet) ? ScriptLocalization.GUI_Button.No : ScriptLocalization.GUI_Button.Yes);
		this.helmet.color = ((!onlineRider.RiderPrefab.onlineClassBonuses.helmet) ? this.badBonus : this.goodBonus);
		// The weapon menu is reset to this rider's defaults only when the rider itself changed,
		// not on a team switch. The flag is cleared afterwards so the next rider change resets
		// weapons again.
		if (!this.teamWasChanged)
		{
			GUIManager.OnlineWeaponSelectMenu.RiderChanged();
			GUIManager.OnlineWeaponSelectMenu.SetDefaultWeapons(onlineRider);
		}
		this.teamWasChanged = false;
	}

	private void BikeSelectionChanged(int playerIndex)
	{
		OnlineBike onlineBike = Manager<RROverseer>.Instance.GarageData.MultiplayerBikes[this.bikeSelectionSlider.Value];
		this.bikeNameLabel.text = onlineBike.ItemName;
		this.bikeInfoPanel.SetDisplayedBike(onlineBike.BikePrefab);
		this.bikeSprite.spriteName = onlineBike.Sprite.name;
		this.bikeSprite.atlas = onlineBike.Sprite.atlas;
		// Unlike the rider, the bike's lock condition is read without a check first.
		if (onlineBike.LockCondition.IsLocked)
		{
			this.bikeLock.gameObject.SetActive(true);
			this.bikeLockLabel.text = onlineBike.LockCondition.UnlockHint;
		}
		else
		{
			this.bikeLock.gameObject.SetActive(false);
		}
	}

	private void TeamSelectionChanged(int playerIndex)
	{
		this.teamNameLabel.text = ((!this.IsBlueTeam) ? this.redTeamText.Value : this.blueTeamText.Value);
		// The flag must be set before the rider refresh so that refresh keeps the current weapons
		// while it swaps to the other team's rider variant.
		this.teamWasChanged = true;
		this.RiderSelectionChanged(playerIndex);
	}

	protected override void BackClicked(int playerIndex)
	{
		// Back from the selection view returns to the join prompt. On the join view it asks for
		// confirmation, then closes the menu and disconnects, marked as intentional.
		if (!this.IsOnJoinView)
		{
			this.GoToJoinView();
		}
		else
		{
			GUIManager.ConfirmationDialog.ShowWithChoice(playerIndex, this.quitConfirmationText.Value, null, null, null, delegate(ConfirmationDialog.Response response)
			{
				if (response == ConfirmationDialog.Response.Affirmative)
				{
					this.HideGUIPopup(false);
					OnlineMultiplayerController.playerWasDisconnectedIntentionally = true;
					OnlineMultiplayerController.Instance.DisconnectFromServer();
				}
			});
		}
	}

	private void GoToJoinView()
	{
		this.selectionOptionsObject.SetActive(false);
		this.joinViewObject.SetActive(true);
		// Clearing the flag makes the next Show open on the join view again.
		Manager<RROverseer>.Instance.persistentOnlineData.playerChoseInputSource = false;
	}

	private void GoToSelectionView()
	{
		// The nav bar is refreshed through the global menu instance held by GUIManager.
		GUIManager.MultiplayerJoinMenu.RefreshNavBar(GUIPopup.SystemInputOnly);
		this.selectionOptionsObject.SetActive(true);
		this.joinViewObject.SetActive(false);
	}
}
