/*
 * Shows a prompt asking the local player to vote on kicking a teammate, and sends that vote to the
 * server. Show must run first: it loads the shared vote info from OnlineMultiplayerController,
 * which Update then reads every frame. Show also picks keyboard key art or gamepad icons based on
 * the saved input source. Each frame, Update checks for a yes or no press, sends the vote and
 * hides the popup, and updates the remaining-votes label.
 */
using BradaNo.Tools;
using BradaNo.Tools.Input;
using UnityEngine;
using UnityEngine.UI;

public class KickPlayerVotePopup : MonoBehaviour
{
	[SerializeField]
	LocalizedString kickPlayerTitleText;
	[SerializeField]
	LocalizedString votesNeededDisplayText;

	[SerializeField]
	GameObject gamepadIconsParent;
	[SerializeField]
	GameObject keyboardIconsParent;
	[SerializeField]
	Image keyboardYesKeyImageBackground;
	[SerializeField]
	Image keyboardNoKeyImageBackground;
	[SerializeField]
	Image keyboardYesKeyImageOverlay;
	[SerializeField]
	Image keyboardNoKeyImageOverlay;
	[SerializeField]
	Text keyboardYesText;
	[SerializeField]
	Text keyboardNoText;
	[SerializeField]
	Text kickPlayerTitleTextLabel;
	[SerializeField]
	Text votesNeededDisplayTextLabel;

	/// <summary>
	/// Set in Show and read every frame by Update and CheckForKickVoteInput. It is null until Show
	/// has run.
	/// </summary>
	OnlineMultiplayerController.KickPlayerVoteInfo myKickPlayerVoteInfo;

	public void Show()
	{
		// Hide clears enabled, so it is set again here. The component must be enabled and its
		// object active for Unity to call Update.
		enabled = true;
		gameObject.SetActive(true);

		myKickPlayerVoteInfo = OnlineMultiplayerController.Instance.MyTeamKickPlayerVoteInfo;
		UpdateButtonDisplay();
		// The localized title template gets the kicked player's synced Steam username as its first
		// format argument.
		kickPlayerTitleTextLabel.text = string.Format(kickPlayerTitleText.Value, myKickPlayerVoteInfo.playerToBeKicked.syncSteamUsername);
	}

	void UpdateButtonDisplay()
	{
		// Only the MouseAndKeyboard source shows keyboard key art. Any other input source falls
		// through to the gamepad icons.
		bool keyboardIconsNeedToBeShown = (Manager<RROverseer>.Instance.persistentOnlineData.playerInputSource == InputSource.MouseAndKeyboard);
		if (keyboardIconsNeedToBeShown)
		{
			keyboardIconsParent.SetActive(true);
			gamepadIconsParent.SetActive(false);

			// Get the local actor's input provider to look up the current bindings.
			RRActor localActorOnThisComputer = OnlineMultiplayerController.Instance.localActorOnThisComputer;
			RRActorController rractorController = localActorOnThisComputer.ActorController;
			InputProvider inputProviderOnThisComputer = rractorController.InputProvider;

			// Keyboard Yes Button
			BindingDisplayInfo yesButtonInfo = inputProviderOnThisComputer.GetDisplayInfo("KickPlayerVoteYes");
			keyboardYesKeyImageBackground.sprite.name = yesButtonInfo.backgroundSpriteName;
			// If the binding has an overlay sprite, the overlay image is shown and the text label
			// is hidden. Otherwise overlayText is shown on the key instead. The No key below
			// follows the same rule.
			if (yesButtonInfo.overlaySpriteName != null)
			{
				keyboardYesKeyImageOverlay.gameObject.SetActive(true);
				keyboardYesKeyImageOverlay.sprite.name = yesButtonInfo.overlaySpriteName;
				keyboardYesText.gameObject.SetActive(false);
			}
			else
			{
				keyboardYesKeyImageOverlay.gameObject.SetActive(false);
				keyboardYesText.text = yesButtonInfo.overlayText;
				keyboardYesText.gameObject.SetActive(true);
			}
		
			// Keyboard No Button
			BindingDisplayInfo noButtonInfo = inputProviderOnThisComputer.GetDisplayInfo("KickPlayerVoteNo");
			keyboardNoKeyImageBackground.sprite.name = noButtonInfo.backgroundSpriteName;
			if (noButtonInfo.overlaySpriteName != null)
			{
				keyboardNoKeyImageOverlay.gameObject.SetActive(true);
				keyboardNoKeyImageOverlay.sprite.name = noButtonInfo.overlaySpriteName;
				keyboardNoText.gameObject.SetActive(false);
			}
			else
			{
				keyboardNoKeyImageOverlay.gameObject.SetActive(false);
				keyboardNoText.text = noButtonInfo.overlayText;
				keyboardNoText.gameObject.SetActive(true);
			}
		}
		else
		{
			keyboardIconsParent.SetActive(false);
			gamepadIconsParent.SetActive(true);
		}
	}

	public void Hide()
	{
		enabled = false;
		gameObject.SetActive(false);
	}

	public void Update()
	{
		CheckForKickVoteInput();

		// The label shows the votes still missing: with votesNeededToBeKicked 3 and
		// numberOfYesVotes 1, the template gets 2.
		votesNeededDisplayTextLabel.text = string.Format(votesNeededDisplayText.Value, myKickPlayerVoteInfo.votesNeededToBeKicked - myKickPlayerVoteInfo.numberOfYesVotes);
	}

	void CheckForKickVoteInput()
	{
		// First off: Confirm the player has connected to the server before processing input.
		RRActor localActorOnThisComputer = OnlineMultiplayerController.Instance.localActorOnThisComputer;
		// This stays null until the local actor exists, and any input before then is ignored.
		if (null != localActorOnThisComputer)
		{
			RRActorController rractorController = localActorOnThisComputer.ActorController;

			if (null != myKickPlayerVoteInfo)
			{
				// Gameplay key presses...
				if (rractorController.KickPlayerVoteYes.Pressed)
				{
					// The vote goes to the server through the local actor's multiplayer controller
					// script, with true for yes. Hide then turns off Update.
					OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.CallCmdTellServerMyVote(true);
					Hide();
				}

				if (rractorController.KickPlayerVoteNo.Pressed)
				{
					// False sends a no vote. Both keys are checked in the same frame.
					OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.CallCmdTellServerMyVote(false);
					Hide();
				}
			}
		}
	}
}
