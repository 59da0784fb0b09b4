/*
 * Lists the other players in an online session so one can be chosen for a kick vote. Initialize
 * must receive the candidate actors before Show runs, because Show sizes the button list from
 * them. Show fills one button per candidate, hides the unused buttons and opens the menu for
 * system input only. Choosing a button asks for confirmation, and an affirmative answer leads to a
 * notice dialog. After that dialog the pause menu is shown and a kick-vote command is sent with
 * the network ids of the chosen actor and of this computer's actor.
 */
using UnityEngine;
using UnityEngine.Networking;
using I2.Loc;
using System;
using System.Collections.Generic;

public class KickPlayersMenu : GUIMenu
{
    [SerializeField]
    private LocalizedString kickPlayerConfirmationText;

    [SerializeField]
    private List<GUIInteractable> playerButtons;

    [SerializeField]
    private UILabel[] playerNames;

    [SerializeField]
    private UISprite[] playerImages;
    
    /// <summary>
    /// Candidates indexed in step with playerButtons and playerNames, so button i stands for
    /// possiblePlayersToKick[i].
    /// </summary>
    private RRActor[] possiblePlayersToKick;

    #region initialization
		protected override void AttemptInitializeGUIPopup ()
		{
			base.AttemptInitializeGUIPopup ();
		}
	#endregion

    #region public functions
		public void Show()
		{
			//go through all the locations, activate as needed, and write the name
			for(int i = 0; i < playerButtons.Count; i++)
			{
				// The button's position is looked up with IndexOf when clicked rather than
				// captured from the loop, so the handler always maps to the candidate at that
				// button's index.
				playerButtons[i].onClickWithReference = delegate(GUIInteractable button, int playerIndex)
				{
					ShowKickPlayerConfirmation(playerButtons.IndexOf(button), playerIndex);
				};
				
				// With three candidates and five buttons, for example, buttons 0 to 2 show the
				// synced Steam usernames and buttons 3 and 4 are hidden.
				if(possiblePlayersToKick.Length > i)
				{
					playerButtons[i].gameObject.SetActive(true);
					playerNames[i].text = possiblePlayersToKick[i].myMultiplayerActorControllerScript.syncSteamUsername;
				}
				else
				{
					playerButtons[i].gameObject.SetActive(false);
				}
			}

		    ShowInternal(null, GUIPopup.SystemInputOnly);
		}
		
		
	#endregion
	
	#region local nodes
		#region backClicked
			protected override void BackClicked (int playerIndex)
			{
				GUIManager.PauseMenu.Show();
			}
		#endregion
	#endregion
	
	//do the "Are you sure?" confirmation.  if yes, return to the pause menu and start the kick vote
	private void ShowKickPlayerConfirmation(int playerIndexToKick, int playerIndexPressingButton)
	{
		// The same index maps back into the candidate array, so the target is the name shown on
		// the clicked button.
		RRActor playerToKick = possiblePlayersToKick[playerIndexToKick];

		// The prompt is a localized format string whose {0} is replaced with the target's synced
		// username. Only an affirmative response does anything; any other response leaves the menu
		// as it is.
		GUIManager.ConfirmationDialog.ShowWithChoice(playerIndexPressingButton,
			promptText: string.Format(kickPlayerConfirmationText.Value, playerToKick.myMultiplayerActorControllerScript.syncSteamUsername),
			affirmativeText: null,
			negativeText: null,
			onResponse: delegate(ConfirmationDialog.Response response)
			{
			
				if(response == ConfirmationDialog.Response.Affirmative)
                {
                    // This notice goes to the system input slot, not the player who confirmed. The
                    // vote starts only in onFinished, after the notice closes.
                    GUIManager.ConfirmationDialog.Show(playerIndex: 4,
                        promptText: "Your team will now vote to kick this player.",
                        onFinished: () =>
                        {
                            GUIManager.PauseMenu.Show();


                            // Both actors are identified by their NetworkIdentity netId. The
                            // command is sent through this computer's own actor script, with the
                            // target first and the requester second.
                            NetworkInstanceId ActorThatWantsToKick = OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.gameObject.GetComponent<NetworkIdentity>().netId;
                            NetworkInstanceId ActorToGetKicked = playerToKick.gameObject.GetComponent<NetworkIdentity>().netId;
                            OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.CallCmdStartKickPlayerVote(ActorToGetKicked, ActorThatWantsToKick);
                        });
				}
            
			}
	
		);

	}
	
	//pass on up the players who are in the room
	public void Initialize(RRActor[] possiblePlayersToKick)
	{
		this.possiblePlayersToKick = possiblePlayersToKick;
	}

}
