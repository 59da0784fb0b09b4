/*
 * Fills the mission briefing popup from the current game mode's mission: title, long and short
 * descriptions, and cash reward. In endless mode it hides the world map, moves the title,
 * description and grid to fixed heights, and shows rider and mission-number labels. The original
 * positions saved in Show are put back in GUIPopupHideCompleted. After the popup opens, a received
 * invite closes it at once. With multiple monitors, more than one player and more than one
 * display, it briefly flips the antialiasing setting and restores it.
 */
using System;
using System.Collections;
using I2.Loc;
using UnityEngine;

public partial class MissionDetailsMenu : GUIMenu
{
	[SerializeField]
	private GUIWorldMap worldMap;

	[SerializeField]
	private UILabel menuTitleLabel;

	[SerializeField]
	private UILabel descriptionLabel;

	[SerializeField]
	private UILabel objectiveLabel;

	[SerializeField]
	private UILabel keyEnemiesLabel;

	[SerializeField]
	private UILabel keyWeaponsLabel;

	[SerializeField]
	private UILabel missionRewardLabel;

	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private UILabel endlessTitle;

	[SerializeField]
	private UILabel endlessRider;

	[SerializeField]
	private UILabel endlessMissionNumber;

	/// <summary>
	/// Set once Show has filled and opened the popup, and cleared when the hide completes.
	/// </summary>
	public bool isShowing;

	public void Show(Action onHide)
	{
		// With the debug skip on, the hide callback runs straight away and the popup never opens.
		if (RRDebug.SkipMissionDetails)
		{
			Debug.LogWarning("Skipping Mission Details due to RRDebug setting.");
			onHide();
			return;
		}
		if (RRGameMode.Current.GameType == RRGameMode.Type.Endless)
		{
			this.worldMap.gameObject.SetActive(false);
			// These positions are captured before the labels move, so GUIPopupHideCompleted can
			// restore the layout. They are captured only on the endless path, which is also the
			// only path that restores them.
			this.originalDescriptionPosition = this.descriptionLabel.transform.localPosition;
			this.originalGridPosition = this.grid.transform.localPosition;
			this.originalTitlePosition = this.menuTitleLabel.transform.localPosition;
			this.menuTitleLabel.transform.localPosition = new Vector3(this.menuTitleLabel.transform.localPosition.x, 144.5f, this.menuTitleLabel.transform.localPosition.z);
			this.descriptionLabel.transform.localPosition = new Vector3(this.descriptionLabel.transform.localPosition.x, 59.5f, this.descriptionLabel.transform.localPosition.z);
			this.grid.transform.localPosition = new Vector3(this.grid.transform.localPosition.x, -132f, this.grid.transform.localPosition.z);
			this.endlessTitle.gameObject.SetActive(true);
			this.endlessTitle.fontSize = 61;
			this.endlessRider.gameObject.SetActive(true);
			this.endlessMissionNumber.gameObject.SetActive(true);
			// Reads the first player only, so at least one player must exist in endless mode.
			this.endlessRider.text = "Rider: " + RRGameMode.Current.Players[0].actor.RiderAttributes.Name;
			this.endlessMissionNumber.gameObject.SetActive(true);
			// The cast assumes an endless game type always comes with the endless mode class. The
			// number shown is that class's running level count.
			int numberOfLevelsReachedInCurrentEndlessModePlaythrough = (RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough;
			this.endlessMissionNumber.text = "Mission " + numberOfLevelsReachedInCurrentEndlessModePlaythrough.ToString();
		}
		else
		{
			this.endlessTitle.gameObject.SetActive(false);
			this.endlessRider.gameObject.SetActive(false);
			this.endlessMissionNumber.gameObject.SetActive(false);
			this.worldMap.RefreshDisplay();
		}
		RRMission currentMission = RRGameMode.Current.CurrentMission;
		this.menuTitleLabel.text = RRMission.GetLocalizedTypeName(currentMission.MissionType);
		this.descriptionLabel.text = currentMission.DescriptionLong.Value;
		this.objectiveLabel.text = currentMission.DescriptionShort.Value;
		this.keyEnemiesLabel.text = "NOT YET IMPLEMENTED";
		this.keyWeaponsLabel.text = "NOT YET IMPLEMENTED";
		// The format string gets the mission's money reward as its single argument.
		this.missionRewardLabel.text = string.Format(ScriptLocalization.Misc.CashAmountFormat, currentMission.MoneyReward);
		this.ShowInternal(onHide, GUIPopup.SystemInputOnly, false);
		this.isShowing = true;
	}

	protected override void GUIPopupShowCompleted()
	{
		// An invite received while the briefing opens closes it at once. The hide callback then
		// quits the current game.
		if (MainMenuFindServerPopup.recievedSteamInvite)
		{
			this.HideGUIPopup(false);
		}
		if (SavedDataManager.Settings.multipleMonitors && RRGameMode.Current.Players.Count > 1 && Display.displays.Length > 1)
		{
			StartCoroutine(this.ResetVideoQualitySettingsToForceFocusOntoMonitorForRemotePlay());
		}
	}

	/// <summary>
	/// Sets antialiasing to a value it is guaranteed not to have (0 becomes 1, anything else
	/// becomes 0), applies it, waits a frame and about 0.3 real-time seconds, then restores and
	/// reapplies the saved value. Settings end unchanged but are applied twice. Real-time waiting
	/// keeps the delay independent of time scale.
	/// </summary>
	private IEnumerator ResetVideoQualitySettingsToForceFocusOntoMonitorForRemotePlay()
	{
		int savedAntiSetting = SavedDataManager.Settings.antialiasing;
		if (SavedDataManager.Settings.antialiasing == 0)
		{
			SavedDataManager.Settings.antialiasing = 1;
		}
		else
		{
			SavedDataManager.Settings.antialiasing = 0;
		}
		// Global settings are applied, and a frame passes before the per-player settings follow.
		// The same order is repeated for the restore.
		QualitySettingsManager.ApplyGlobalSettings(true);
		yield return null;
		QualitySettingsManager.ApplyPlayerSettings(null);
		yield return new WaitForSecondsRealtime(0.3f);
		Debug.Log("now doing the thing agin");
		SavedDataManager.Settings.antialiasing = savedAntiSetting;
		QualitySettingsManager.ApplyGlobalSettings(true);
		yield return null;
		QualitySettingsManager.ApplyPlayerSettings(null);
		yield break;
	}

	protected override void GUIPopupHideCompleted()
	{
		base.GUIPopupHideCompleted();
		this.isShowing = false;
		// The quit runs after isShowing is cleared and before the endless layout is restored.
		if (MainMenuFindServerPopup.recievedSteamInvite)
		{
			RRGameMode.Current.PlayerQuit();
		}
		// Current is checked for null here, unlike in Show, before its type is read.
		if (RRGameMode.Current != null && RRGameMode.Current.GameType == RRGameMode.Type.Endless)
		{
			this.worldMap.gameObject.SetActive(true);
			this.descriptionLabel.transform.localPosition = this.originalDescriptionPosition;
			this.grid.transform.localPosition = this.originalGridPosition;
			this.menuTitleLabel.transform.localPosition = this.originalTitlePosition;
		}
	}

	protected override void ContinueClicked(int playerIndex)
	{
		this.HideGUIPopup(false);
	}
}
