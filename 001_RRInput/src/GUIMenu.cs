/*
 * GUIMenu is a popup of which at most one is tracked as the static CurrentMenu: showing a menu
 * hides the previous one, makes itself current and hands its nav button data to the shared nav
 * bar. AttemptInitializeGUIPopup must run first, because it builds navButtonData from the
 * configured nav types, giving each an input action name and one of the virtual click handlers
 * that subclasses override. Each frame Update feeds every allowed player's press and release of
 * the matching GUI input action into that player's selection state. Hiding clears CurrentMenu, and
 * when the hide completes the transform captured at initialization is restored.
 */
using System;
using BradaNo.Tools;
using BradaNo.Tools.Input;
using UnityEngine;

public class GUIMenu : GUIPopup
{	

	[SerializeField]
	protected GUINavBar.NavType[] navBarButtons;
	protected GUINavBar.ButtonData[] navButtonData;
	private Vector3 initialPosition;
	private Quaternion initialRotation;

	
	
	
	/// <summary>
	/// The UI that is currently shown (or task-switched to).
	/// </summary>
	public static GUIMenu CurrentMenu { get; protected set; }


	
	protected virtual void Update()
	{
		// A null layer means no selection is active, so there is no input to route this frame.
		GUIInputManager.SelectionLayer selectionLayer = GUIInputManager.CurrentSelectionLayer;
		if (selectionLayer == null)
		{
			return;
		}

		for (int a = 0; a < selectionLayer.playerStates.Length; a++)
		{
			GUIInputManager.SelectionState selectionState = selectionLayer.playerStates[a];
			if (selectionState == null)
			{
				continue;
			}
			if (!selectionState.allowInput)
			{
				continue;
			}

			RRInput.GUIInputActions guiInputActions = selectionState.input.actions;
			// Entries line up with navBarButtons; for example [Back, Continue] reads the Negative
			// button for entry 0 and the Affirmative button for entry 1.
			for (int b = 0; b < navButtonData.Length; b++)
			{
				// Buttons hidden on the nav bar take no input.
				if (!navButtonData[b].shouldBeVisible)
				{
					continue;
				}
				GUINavBar.NavType navType = navButtonData[b].navType;
				IButton button;
				switch (navType)
				{
					case GUINavBar.NavType.Back:
					case GUINavBar.NavType.Resume:
					case GUINavBar.NavType.Cancel_Instruction:
					case GUINavBar.NavType.Leave_Game:
					{
						button = guiInputActions.Negative;
						break;
					}
					case GUINavBar.NavType.Continue:
					case GUINavBar.NavType.Select_Instruction:
					case GUINavBar.NavType.Toggle_Instruction:
					{
						button = guiInputActions.Affirmative;
						break;
					}
					case GUINavBar.NavType.Retry:
					case GUINavBar.NavType.RestoreDefaults_Instruction:
					{
						button = guiInputActions.SecondaryNegative;
						break;
					}
					case GUINavBar.NavType.Done:
					case GUINavBar.NavType.Skip:
					{
						button = guiInputActions.SecondaryAffirmative;
						break;
					}
					case GUINavBar.NavType.TabLeft_Instruction:
					case GUINavBar.NavType.Previous_Instruction:
					{
						button = guiInputActions.LeftTab;
						break;
					}
					case GUINavBar.NavType.TabRight_Instruction:
					case GUINavBar.NavType.Next_Instruction:
					{
						button = guiInputActions.RightTab;
						break;
					}
					default:
					{
						PDLogger.LogErrorFormat(this, "Unimplemented {0}: {1}", navType.GetType(), navType);
						continue;
					}
				}
				// The button's pressed and released state for this frame is passed along with the
				// nav bar entry's interactable.
				selectionState.Press(navButtonData[b].interactable, button.Pressed, button.Released, true);
				// A press may run a handler that disables this menu; returning here stops input
				// from reaching any further buttons or players of a menu that is no longer active.
				if (!enabled)
				{
					return;
				}
			}
		}

		// While the unlock report is showing in online mode, the server timer is copied into the
		// match results countdown label on every frame.
		if (GUIManager.UnlockReportMenu.isActiveAndEnabled && OnlineMultiplayerController.onlineModeOn == true)
		{
			GUIManager.MultiplayerMatchResultsMenu.SetCountdownLabelText(OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.syncServerTimer.ToString());
		}
		
		
	}
	protected override void ShowInternal(Action onHide, bool[] allowInputForPlayerIndices, bool fast = false)
	{

		// Showing the menu that is already current does nothing, so its onHide is not replaced and
		// the nav bar is not shown again.
		if (CurrentMenu == this)
		{
			return;
		}
		// The previous menu is hidden while it is still CurrentMenu, so its own HideGUIPopup can
		// clear the reference before this menu takes over.
		if (CurrentMenu != null)
		{
			CurrentMenu.HideGUIPopup(false);
		}
		CurrentMenu = this;
		base.ShowInternal(onHide, allowInputForPlayerIndices, fast);

		if (navButtonData.Length > 0)
		{
			GUIManager.NavBar.Show(navButtonData, allowInputForPlayerIndices);
		}
		else
		{
			GUIManager.NavBar.Hide();
		}
	}
	/// <summary>
	/// With closePreviousMenu false, the previous menu stays visible but is no longer CurrentMenu,
	/// so hiding it later leaves CurrentMenu unchanged.
	/// </summary>
	protected void ShowInternalWithOption(Action onHide, bool[] allowInputForPlayerIndices, bool fast = false, bool closePreviousMenu = true)
	{

		if (CurrentMenu == this)
		{
			return;
		}
		if (CurrentMenu != null && closePreviousMenu)
		{
			CurrentMenu.HideGUIPopup(false);
		}
		CurrentMenu = this;
		base.ShowInternal(onHide, allowInputForPlayerIndices, fast);

		if (navButtonData.Length > 0)
		{
			GUIManager.NavBar.Show(navButtonData, allowInputForPlayerIndices);
		}
		else
		{
			GUIManager.NavBar.Hide();
		}
	}

	/// <summary>
	/// Sends this menu's nav buttons to the nav bar again, for example after the set of players
	/// allowed to give input changes; with no buttons the nav bar is hidden.
	/// </summary>
	public void RefreshNavBar(bool[] allowInputForPlayerIndices)
    {
		if (navButtonData.Length > 0)
		{
			GUIManager.NavBar.Show(navButtonData, allowInputForPlayerIndices);
		}
		else
		{
			GUIManager.NavBar.Hide();
		}
	}

	public override void HideGUIPopup(bool fast = false)
	{
		if (CurrentMenu == this)
		{
			CurrentMenu = null;
		}
		base.HideGUIPopup(fast);
	}

	protected override void GUIPopupHideCompleted()
	{
		base.GUIPopupHideCompleted();
		transform.localPosition = initialPosition;
		transform.localRotation = initialRotation;
	}

	protected override void AttemptInitializeGUIPopup()
	{
		navButtonData = new GUINavBar.ButtonData[navBarButtons.Length];
		for (int a = 0; a < navBarButtons.Length; a++)
		{
			GUINavBar.NavType navType = navBarButtons[a];
			// The nav type is stored before the switch, so an unmapped type keeps its nav type and
			// default values for the other fields.
			navButtonData[a].navType = navType;
		
			switch (navType)
			{
				case GUINavBar.NavType.Back:
				case GUINavBar.NavType.Resume:
				case GUINavBar.NavType.Cancel_Instruction:
				case GUINavBar.NavType.Leave_Game:
				{
					navButtonData[a] = new GUINavBar.ButtonData(navType, "Negative", BackClicked);
					break;
				}
				case GUINavBar.NavType.Continue:
				case GUINavBar.NavType.Select_Instruction:
				case GUINavBar.NavType.Toggle_Instruction:
				{
					navButtonData[a] = new GUINavBar.ButtonData(navType, "Affirmative", ContinueClicked);
					break;
				}
				case GUINavBar.NavType.Retry:
				{
					

					navButtonData[a] = new GUINavBar.ButtonData(navType, "SecondaryNegative", RetryClicked);
					break;
				}
				case GUINavBar.NavType.Done:
				case GUINavBar.NavType.RestoreDefaults_Instruction:
				case GUINavBar.NavType.Skip:
				{				
					navButtonData[a] = new GUINavBar.ButtonData(navType, "SecondaryAffirmative", DoneClicked);
					break;
				}
				case GUINavBar.NavType.TabLeft_Instruction:
				case GUINavBar.NavType.Previous_Instruction:
				{
					navButtonData[a] = new GUINavBar.ButtonData(navType, "LeftTab", LeftTabClicked);
					break;
				}
				case GUINavBar.NavType.TabRight_Instruction:
				case GUINavBar.NavType.Next_Instruction:
				{
					navButtonData[a] = new GUINavBar.ButtonData(navType, "RightTab", RightTabClicked);
					break;
				}				
				default:
				{
					PDLogger.LogErrorFormat(this, "Unimplemented {0}: {1}", navType.GetType(), navType);
					break;
				}
			}
		}
		// Captured here and put back in GUIPopupHideCompleted, so any movement of the menu while
		// it is shown is undone once it hides.
		initialPosition = transform.localPosition;
		initialRotation = transform.localRotation;
		base.AttemptInitializeGUIPopup();
	}

	public override void SetInteractive(bool isInteractable)
	{
		base.SetInteractive(isInteractable);
		for (int a = 0; a < navButtonData.Length; a++)
		{
			// Entries without an interactable are skipped; the others follow the menu's
			// interactive state.
			if (navButtonData[a].interactable)
			{
				navButtonData[a].interactable.enabled = isInteractable;
			}
		}
	}


	protected virtual void BackClicked(int playerIndex)
	{}
	
	protected virtual void ContinueClicked(int playerIndex)
	{}
	
	protected virtual void RetryClicked(int playerIndex)
	{}
	
	protected virtual void DoneClicked(int playerIndex)
	{}
	
	protected virtual void LeftTabClicked(int playerIndex)
	{}
	
	protected virtual void RightTabClicked(int playerIndex)
	{}

	protected virtual void NextClicked(int playerindex)
    {
	}

	protected virtual void PreviousClicked(int playerindex)
	{
	}
}
