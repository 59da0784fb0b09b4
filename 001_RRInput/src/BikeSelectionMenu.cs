/*
 * Runs the bike selection screen by driving an array of per-player join regions. Show opens the
 * popup for system input only and actuates each region with its index and the whole array. Update
 * ticks every enabled region while the menu itself is enabled, and hiding deactuates them all.
 * StartGame asks each region to create its player before hiding. Quit clears the hide callback,
 * hides, then reports the quit to the current game mode.
 */
using System;
using XInputDotNetPure;
using UnityEngine;
using BradaNo.Tools;
using UnityEngine.Audio;


public class BikeSelectionMenu : GUIMenu
{
	public static bool gameIsInFullscreenExclusiveMode = false;

	#region Public Fields

	[SerializeField]
	private GUIPlayerJoinRegion[] playerRegions;

	[SerializeField]
	private GameObject titleLable;
	[SerializeField]
	private GameObject steamDisclaimerLabel;

	#endregion
	#region Mono Messages

	protected override void Update()
	{
		base.Update();

		// Checked after base.Update, so regions are not ticked once the menu is disabled.
		if (!enabled)
			return;

		for (int i = 0; i < playerRegions.Length; i++)
		{
			if (playerRegions[i].enabled)
			{
				playerRegions[i].UpdateState();
			}
		}
	}

	#endregion

	#region Public Methods

	public void Show(Action onHide)
	{
		ShowInternal(onHide, GUIPopup.SystemInputOnly, false);

		// Apply the currently saved bike information to all regions
		for (int i = 0; i < playerRegions.Length; i++)
		{
			playerRegions[i].RRActuatePlayerJoin(i, playerRegions);
		}
	}


	protected override void GUIPopupHideCompleted()
	{
		base.GUIPopupHideCompleted();
		for (int i = 0; i < playerRegions.Length; i++)
		{
			playerRegions[i].RRDeactuatePlayerJoin();
		}
	}

	public void StartGame()
	{
		for (int i = 0; i < playerRegions.Length; i++)
		{
			playerRegions[i].CreatePlayer();
		}

		HideGUIPopup(false);
	}

	public void Quit()
	{
		onHideCallback = null;
		HideGUIPopup(false);
		RRGameMode.Current.PlayerQuit();
	}

	protected override void BackClicked(int playerIndex)
	{
		// Back input from any player is routed to the first region; playerIndex is ignored.
		playerRegions[0].BackClicked();
	}

	public void UpdateAllEndlessLabels()
	{
		// Returns only when a game mode exists and is not Endless; with no current game mode the
		// labels are still updated.
		if (RRGameMode.Current != null && RRGameMode.Current.GameType != RRGameMode.Type.Endless)
			return;

		int labelIndex = 0;
		// Each region gets the count of active regions before it. For states [active, None,
		// active] the indices are 0, 1, 1.
		for (int i = 0; i < playerRegions.Length; i++)
		{
			playerRegions[i].UpdateEndlessLabel(labelIndex);
			playerRegions[i].currentPlayerIndex = labelIndex;
			if (playerRegions[i].state != GUIPlayerJoinRegion.State.None && playerRegions[i].state != GUIPlayerJoinRegion.State.PlayerJoin)
			{
				labelIndex++;
			}
		}
	}

	public void UpdateAllMonitorLabels()
	{
		int active = 0;
		for (int i = 0; i < playerRegions.Length; i++)
		{
			if (playerRegions[i].state != GUIPlayerJoinRegion.State.None && playerRegions[i].state != GUIPlayerJoinRegion.State.PlayerJoin)
			{
				active += 1;
			}
		}

		for (int i = 0; i < playerRegions.Length; i++)
		{
			playerRegions[i].ShowMonitorTextIfNeeded(i, active);
		}

		// In the editor more than one display is always assumed.
		bool moreThanOneDisplay = true;

		if(!Application.isEditor && Display.displays.Length < 2)
		{
			moreThanOneDisplay = false;
		}

		// The disclaimer replaces the title only when more than one player is active, the setting
		// is on, there are several displays and exclusive fullscreen is off.
		if (active > 1 && SavedDataManager.Settings.multipleMonitors && moreThanOneDisplay && !gameIsInFullscreenExclusiveMode)
        {
			titleLable.SetActive(false);
			steamDisclaimerLabel.SetActive(true);
		}
		else
        {
			titleLable.SetActive(true);
			steamDisclaimerLabel.SetActive(false);
		}
	}

	#endregion
}
