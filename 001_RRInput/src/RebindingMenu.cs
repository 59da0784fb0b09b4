/*
 * Builds a two-tab list of input rebinding rows, one tab for gameplay and one for menus, where
 * each row pairs an action's keyboard binding with its default gamepad binding. Keyboard bindings
 * are loaded from the current profile settings into per-action dictionaries. When a row reports a
 * new binding, that dictionary is edited in place, written back to the profile and reloaded from
 * it. Gamepad bindings are rebuilt from the joystick defaults each time the menu is shown and are
 * only displayed. Rows come from a pool: ShowBindingList creates them and UpdateDisplay refreshes
 * them, and both must walk a dictionary in the same order and skip the same entries.
 */
using BradaNo.Tools;
using BradaNo.Tools.Input;
using System.Collections.Generic;
using UnityEngine;

public class RebindingMenu : GUIMenu
{
	[SerializeField] GUIInteractable gameplayTabInteractable;
	[SerializeField] GUIInteractable menusTabInteractable;
	[SerializeField] GUIRebindingListItem listItemTemplate;
	[SerializeField] GUIScrollView scrollView;

	/// <summary>
	/// The pool is sized for 27 rows, and all of them are recycled together whenever the displayed
	/// set changes.
	/// </summary>
	GameObjectPool<GUIRebindingListItem> listItemPool;
	/// <summary>
	/// Holds whichever of gameplayBindingSet or guiBindingSet is on screen, compared by reference
	/// to pick the matching gamepad set and provider. It is null until a tab is first shown, and
	/// Show uses that to open the gameplay tab.
	/// </summary>
	Dictionary<string, BindingData> displayedBindingSet;

	/// <summary>
	/// Rows in display order. UpdateDisplay indexes this list with the same counter ShowBindingList
	/// used, so an action with a negative binding takes two consecutive entries.
	/// </summary>
	List<GUIRebindingListItem> activeListItems;

	/// <summary>
	/// Keyboard bindings are keyed by each action description's save key. The constructor arguments
	/// are only initial capacities.
	/// </summary>
	Dictionary<string, BindingData> gameplayBindingSet = new Dictionary<string, BindingData>(24);
	Dictionary<string, BindingData> guiBindingSet = new Dictionary<string, BindingData>(8);
	/// <summary>
	/// Gamepad counterparts use the same save keys and are looked up by key while rows are built,
	/// so every key in a keyboard set must also exist here.
	/// </summary>
	Dictionary<string, BindingData> joystickGameplayBindingSet = new Dictionary<string, BindingData>(24);
	Dictionary<string, BindingData> joystickGUIBindingSet = new Dictionary<string, BindingData>(8);

	/// <summary>
	/// Per-action binding state. The first valid binding becomes the base, further bindings for the
	/// same action collect in secondaryBindings, and negativeBinding is set only for steering,
	/// split off from its saved two-direction binding.
	/// </summary>
	private class BindingData
	{
		public InputActionDescription description;
		public InputBinding binding;
		public InputBinding? negativeBinding;

		/// <summary>
		/// False for Axis2D actions, which get no rows in either pass.
		/// </summary>
		public bool allowRebinding = true;

		public List<InputBinding> secondaryBindings = new List<InputBinding>(3);

		public BindingData(InputActionDescription description)
		{
			this.description = description;
		}
	}
	/// <summary>
	/// Wires the tab clicks and creates the pool and row list, which must exist before Show can
	/// build any rows.
	/// </summary>
	protected override void AttemptInitializeGUIPopup()
	{
		base.AttemptInitializeGUIPopup();

		gameplayTabInteractable.onClick = GameplayTabClicked;
		menusTabInteractable.onClick = MenusTabClicked;

		listItemPool = new GameObjectPool<GUIRebindingListItem>(listItemTemplate, 27, 27);
		activeListItems = new List<GUIRebindingListItem>(27);

		ButtonLayoutChanged();
	}

	public void Show()
	{
		// Input slot used when no pausing player is found. Slot 4 is also always enabled below.
		int defaultPlayerIndex = 4;

		RRPlayer playerWhoPaused = Manager<RROverseer>.Instance.PlayerWhoPaused;
		if (playerWhoPaused != null && RRGameMode.Current != null)
		{
			// IndexOf gives -1 when the pausing player is not in the current mode, which keeps the
			// fallback slot.
			int index = RRGameMode.Current.Players.IndexOf(playerWhoPaused);
			if (index != -1)
				defaultPlayerIndex = index;
		}

		for (int i = 0; i < navButtonData.Length; i++)
		{
			switch (navButtonData[i].navType)
			{
				case GUINavBar.NavType.Resume:
					navButtonData[i].shouldBeVisible = GUIManager.CurrentGUIMode == GUIManager.GUIMode.Gameplay;
					break;
				// The select hint shows only when the chosen player's input source is mouse and
				// keyboard.
				case GUINavBar.NavType.Select_Instruction:
					var playerStates = GUIInputManager.CurrentSelectionLayer.playerStates;
					var source = playerStates[defaultPlayerIndex].input.source;
					bool shouldBeVisible = source == (InputSource)InputSource.MouseAndKeyboard;
					navButtonData[i].shouldBeVisible = shouldBeVisible;
					break;
				default:
					navButtonData[i].shouldBeVisible = true;
					break;
			}
		}

		// Both sets are rebuilt on every Show, so profile changes or a change of gamepad type
		// since the last visit appear in the list.
		GetDictionariesFromSave();
		GetJoystickBindings();

		// On the first show no set is displayed yet, so the gameplay tab opens. Later shows keep
		// the last tab. The dictionaries are cleared and refilled rather than replaced, so
		// displayedBindingSet still points at the same object, ShowBindingList skips rebuilding,
		// and UpdateDisplay refreshes the existing rows.
		if (displayedBindingSet == null)
			GameplayTabClicked(defaultPlayerIndex);
		else
		{
			ShowBindingList(displayedBindingSet);
			UpdateDisplay();
		}

		// Enables slot 4 and the chosen player. When the fallback is used, both are the same slot.
		bool[] playerInputs = new bool[5];
		playerInputs[4] = true;
		playerInputs[defaultPlayerIndex] = true;
		ShowInternal(null, playerInputs, false);
	}

	/// <summary>
	/// Rebuilds the rows only when a different dictionary is requested. Every call reinitializes
	/// the scroll view and clears any player selection that lies inside it.
	/// </summary>
	private void ShowBindingList(Dictionary<string, BindingData> bindingSet)
	{
		if (displayedBindingSet != bindingSet)
		{
			displayedBindingSet = bindingSet;

			//Prep
			activeListItems.Clear();
			listItemPool.RecycleAll();

			//Add List Items
			int itemCount = 0;
			InputProvider providerKeyboard = GUIInputManager.KeyboardInput.provider;

			InputProvider providerGamepad;
			Dictionary<string, BindingData> gamepadBindingSet;
			if (displayedBindingSet == guiBindingSet)
			{
				// Gamepad icons use the current input source, or Joystick1 when that source is
				// mouse and keyboard, with the default joystick bindings for the Sony or non-Sony
				// layout.
				providerGamepad = InputUtility.GetProvider((GUIInputManager.CurrentInput.source == (InputSource)InputSource.MouseAndKeyboard) ? (InputSource)InputSource.Joystick1 : GUIInputManager.CurrentInput.source, RRInput.GUIInputActions.DefaultJoystickBindings(InputUtility.IsThisASonyGamepad(GUIInputManager.CurrentInput.source)), new RRInput.GUIInputActions());
				gamepadBindingSet = joystickGUIBindingSet;
			}
			else
			{
				providerGamepad = InputUtility.GetProvider((GUIInputManager.CurrentInput.source == (InputSource)InputSource.MouseAndKeyboard) ? (InputSource)InputSource.Joystick1 : GUIInputManager.CurrentInput.source, RRInput.GameplayInputActions.DefaultJoystickBindings(InputUtility.IsThisASonyGamepad(GUIInputManager.CurrentInput.source)), new RRInput.GameplayInputActions());
				gamepadBindingSet = joystickGameplayBindingSet;
			}

			foreach (var binding in bindingSet)
			{
				BindingData keyBindingData = binding.Value;
				// The indexer throws if an action is missing from the gamepad set.
				BindingData joyBindingData = gamepadBindingSet[binding.Key];

				// Skipped entries produce no row, and UpdateDisplay must skip exactly the same
				// ones to stay aligned.
				if (!keyBindingData.allowRebinding)
					continue;
				
				bool isFirst = itemCount == 0;
				// Both favor flags are true on the gameplay tab and false on the menus tab.
				bool favorGamepadIcon = !(displayedBindingSet == guiBindingSet);
				bool favorGamepadIconQuads = !(displayedBindingSet == guiBindingSet);
				string displayName = keyBindingData.description.displayName;

				// A negative binding splits the action into two rows; an action shown as
				// "Steering" becomes "Steering +" and "Steering -".
				if (keyBindingData.negativeBinding != null)
					displayName += " +";

				var keyDisplayInfo = providerKeyboard.GetDisplayInfo(keyBindingData.binding);
				var joyDisplayInfo = providerGamepad.GetDisplayInfo(joyBindingData.binding);

				// Captured by both row callbacks, so a rebind is routed back to this action in
				// this dictionary.
				var action = binding.Key;

				GUIRebindingListItem item = listItemPool.GetFree();
				// The object name carries a two-digit index, for example "03 - Fire" for the
				// fourth row.
				item.name = $"{itemCount:D2} - {displayName}";
				item.Initialize(displayName, keyDisplayInfo, joyDisplayInfo, false, isFirst, favorGamepadIcon, favorGamepadIconQuads, (newBinding) => UpdateBinding(action, newBinding, false, bindingSet));
				itemCount++;
				activeListItems.Add(item);

				if (keyBindingData.negativeBinding != null)
				{
					displayName = keyBindingData.description.displayName + " -";
					keyDisplayInfo = providerKeyboard.GetDisplayInfo(keyBindingData.negativeBinding.Value);

					item = listItemPool.GetFree();
					item.name = $"{itemCount:D2} - {displayName}";
					// The minus row reuses the plus row's gamepad info and passes isNegative as
					// true, so a rebind there writes negativeBinding.
					item.Initialize(displayName, keyDisplayInfo, joyDisplayInfo, false, false, favorGamepadIcon, favorGamepadIconQuads, (newBinding) => UpdateBinding(action, newBinding, true, bindingSet));
					itemCount++;
					activeListItems.Add(item);
				}
			}
		}

		//Initialize the scroll view
		scrollView.Initialize();

		//Update Selection
		GUIInputManager.SelectionLayer layer = GUIInputManager.CurrentSelectionLayer;
		// For each player, clear the current and last selection if it lies under the scroll view,
		// then let the selection manager pick again.
		for (int i = 0; i < layer.playerStates.Length; i++)
		{
			var state = layer.playerStates[i];
			if (state == null)
				continue;

			if (state.selected != null && state.selected.transform.IsChildOf(scrollView.transform))
				state.selected = null;
			if (state.lastSelected != null && state.lastSelected.transform.IsChildOf(scrollView.transform))
				state.lastSelected = null;
		}

		GUIInputManager.RefreshSelection();
	}

	/// <summary>
	/// Refreshes existing rows in place without creating any. It walks displayedBindingSet with the
	/// same skips as ShowBindingList, so itemCount lands on the matching row; a steering entry
	/// advances it by two.
	/// </summary>
	private void UpdateDisplay()
	{
		int itemCount = 0;

		InputProvider providerKeyboard = GUIInputManager.KeyboardInput.provider;

		InputProvider providerGamepad;
		Dictionary<string, BindingData> gamepadBindingSet;
		if (displayedBindingSet == guiBindingSet)
		{
			// The provider choice must match ShowBindingList so the gamepad icons agree.
			providerGamepad = InputUtility.GetProvider((GUIInputManager.CurrentInput.source == (InputSource)InputSource.MouseAndKeyboard) ? (InputSource)InputSource.Joystick1 : GUIInputManager.CurrentInput.source, RRInput.GUIInputActions.DefaultJoystickBindings(InputUtility.IsThisASonyGamepad(GUIInputManager.CurrentInput.source)), new RRInput.GUIInputActions());
			gamepadBindingSet = joystickGUIBindingSet;
		}
		else
		{
			providerGamepad = InputUtility.GetProvider((GUIInputManager.CurrentInput.source == (InputSource)InputSource.MouseAndKeyboard) ? (InputSource)InputSource.Joystick1 : GUIInputManager.CurrentInput.source, RRInput.GameplayInputActions.DefaultJoystickBindings(InputUtility.IsThisASonyGamepad(GUIInputManager.CurrentInput.source)), new RRInput.GameplayInputActions());
			gamepadBindingSet = joystickGameplayBindingSet;
		}

		foreach (var binding in displayedBindingSet)
		{
			BindingData keyBindingData = binding.Value;
			BindingData joyBindingData = gamepadBindingSet[binding.Key];

			if (!keyBindingData.allowRebinding)
				continue;

			var keyDisplayInfo = providerKeyboard.GetDisplayInfo(keyBindingData.binding);
			var joyDisplayInfo = providerGamepad.GetDisplayInfo(joyBindingData.binding);

			activeListItems[itemCount].UpdateDisplay(keyDisplayInfo, joyDisplayInfo);
			itemCount++;

			if (keyBindingData.negativeBinding != null)
			{
				keyDisplayInfo = providerKeyboard.GetDisplayInfo(keyBindingData.negativeBinding.Value);
				activeListItems[itemCount].UpdateDisplay(keyDisplayInfo, joyDisplayInfo);
				itemCount++;
			}
		}
	}

	/// <summary>
	/// Applies a new keyboard binding to one action. The input is first stripped from other
	/// bindings in the same dictionary that use it, then stored as the action's base or negative
	/// binding. Finally everything is saved to the profile, reloaded, and the rows are refreshed.
	/// </summary>
	private void UpdateBinding(string modifiedAction, InputBinding newBinding, bool isNegative, Dictionary<string, BindingData> bindingDict)
	{
		//Some keys can't be bound to more than one action
		string[] exceptionActions = { RRInput.GameplayInputActions.AttackLeftDesc.saveKey, RRInput.GameplayInputActions.FireDesc.saveKey };

		// Stamps the action so the binding is saved and reloaded under it.
		newBinding.action = modifiedAction;

		//Find any exceptions
		var allActions = new List<string>(bindingDict.Keys);

		// Only bindingDict is searched, so a key used on both tabs stays on both.
		for (int i = 0; i < allActions.Count; i++)
		{
			// Removal is skipped when both the edited action and this one are in the exception
			// list; binding a key to AttackLeft leaves it on Fire. This includes the edited action
			// itself, so its own secondary entries keep that input.
			string action = allActions[i];

			//Is this a exception conflict?
			bool exceptionConflict = exceptionActions.Contains(modifiedAction) && exceptionActions.Contains(action);

			//If not an exception, remove input
			if (!exceptionConflict)
			{
				// Conflicts are cleared by resetting to a default InputBinding rather than
				// removing the entry. The edited action's own base is left alone when the base is
				// being replaced, since it is overwritten below, but it is cleared when the new
				// input goes to the negative.
				BindingData data = bindingDict[action];

				//Remove from Secondary
				for (int index = data.secondaryBindings.Count - 1; index >= 0; index--)
					if (data.secondaryBindings[index].IsSameInput(newBinding))
						data.secondaryBindings.RemoveAt(index);

				//Remove from Negative
				if (data.negativeBinding != null && data.negativeBinding.Value.IsSameInput(newBinding))
					data.negativeBinding = new InputBinding();

				//Remove from Base
				if ((action != modifiedAction || isNegative) && data.binding.IsSameInput(newBinding))
					data.binding = new InputBinding();
			}
		}

		//Add new binding
		if (isNegative)
			bindingDict[modifiedAction].negativeBinding = newBinding;
		else
			bindingDict[modifiedAction].binding = newBinding;

		// Saving then reloading replaces the BindingData objects inside the same dictionaries, so
		// displayedBindingSet and the row callbacks still refer to live sets.
		SetSaveFromDictionaries();
		GetDictionariesFromSave();

		UpdateDisplay();
	}

	/// <summary>
	/// Fills both gamepad sets from the default joystick bindings for the current gamepad type, in
	/// the same shape as the keyboard sets: one entry per description, the first valid binding as
	/// the base and later ones as secondaries.
	/// </summary>
	private void GetJoystickBindings()
	{
		//Gameplay
		joystickGameplayBindingSet.Clear();

		//Add Joystick bindings
		var descriptions = RRInput.GameplayInputActions.descriptions;
		for (int i = 0; i < descriptions.Count; i++)
		{
			var bindingData = new BindingData(descriptions[i]);
			bindingData.allowRebinding = descriptions[i].inputType != typeof(Axis2D);
			joystickGameplayBindingSet[descriptions[i].saveKey] = bindingData;
		}

		//Add Joystick bindings
		var joyBindings = RRInput.GameplayInputActions.DefaultJoystickBindings(InputUtility.IsThisASonyGamepad(GUIInputManager.CurrentInput.source));
		for (int i = 0; i < joyBindings.Length; i++)
		{
			string action = joyBindings[i].action;
			// Bindings with no action, or with an action that has no description, are ignored.
			if (!string.IsNullOrEmpty(action) && joystickGameplayBindingSet.ContainsKey(action))
			{
				BindingData bindingData = joystickGameplayBindingSet[action];
				if (!bindingData.binding.IsValid)
					joystickGameplayBindingSet[action].binding = joyBindings[i];
				else
					joystickGameplayBindingSet[action].secondaryBindings.Add(joyBindings[i]);
			}
		}

		// Steering is stored as one binding that carries both directions. It is split here into a
		// base holding input and invert and a negative holding negativeInput and negativeInvert,
		// with the other arguments cleared.
		string steeringAction = RRInput.GameplayInputActions.SteeringDesc.saveKey;
		if (joystickGameplayBindingSet.ContainsKey(steeringAction))
		{
			var steeringData = joystickGameplayBindingSet[steeringAction];
			InputBinding steeringBinding = steeringData.binding;

			steeringData.negativeBinding = new InputBinding(steeringBinding.action, steeringBinding.negativeInput, null, steeringBinding.negativeInvert, false, false);
			steeringData.binding = new InputBinding(steeringBinding.action, steeringBinding.input, null, steeringBinding.invert, false, false);
		}

		//GUI
		joystickGUIBindingSet.Clear();

		//Add Joystick bindings
		var descriptionsGUI = RRInput.GUIInputActions.descriptions;
		for (int i = 0; i < descriptionsGUI.Count; i++)
			joystickGUIBindingSet[descriptionsGUI[i].saveKey] = new BindingData(descriptionsGUI[i]);

		//Add Joystick bindings
		var joyBindingsGUI = RRInput.GUIInputActions.DefaultJoystickBindings(InputUtility.IsThisASonyGamepad(GUIInputManager.CurrentInput.source));
		for (int i = 0; i < joyBindingsGUI.Length; i++)
		{
			string action = joyBindingsGUI[i].action;
			if (!string.IsNullOrEmpty(action) && joystickGUIBindingSet.ContainsKey(action))
			{
				if (!joystickGUIBindingSet[action].binding.IsValid)
					joystickGUIBindingSet[action].binding = joyBindingsGUI[i];
				else
					joystickGUIBindingSet[action].secondaryBindings.Add(joyBindingsGUI[i]);
			}
		}
	}

	/// <summary>
	/// Clears the saved keyboard bindings only for the tab on screen, then reloads both
	/// dictionaries and refreshes the rows. Nothing is saved to disk until BackClicked.
	/// </summary>
	private void ResetDefaults(int playerIndex)
	{
		//Save
		if (displayedBindingSet == gameplayBindingSet)
			SavedDataManager.CurrentProfileSettings.GameplayKeybindings_Keyboard = null;
		else
			SavedDataManager.CurrentProfileSettings.GUIKeybindings_Keyboard = null;

		//Update
		GetDictionariesFromSave();
		UpdateDisplay();
	}
	
	/// <summary>
	/// Rebuilds both keyboard sets from the profile, clearing and refilling them so that references
	/// held elsewhere stay valid. Every description gets an entry first, so an action with no saved
	/// binding still appears with a default base binding.
	/// </summary>
	private void GetDictionariesFromSave()
	{
		//Gameplay
		gameplayBindingSet.Clear();

		//Add Keyboard Bindings
		var descriptions = RRInput.GameplayInputActions.descriptions;
		for (int i = 0; i < descriptions.Count; i++)
		{
			var bindingData = new BindingData(descriptions[i]);
			bindingData.allowRebinding = descriptions[i].inputType != typeof(Axis2D);
			gameplayBindingSet[descriptions[i].saveKey] = bindingData;
		}

		var bindings = SavedDataManager.CurrentProfileSettings.GameplayKeybindings_Keyboard;
		for (int i = 0; i < bindings.Length; i++)
		{
			string action = bindings[i].action;
			if (!string.IsNullOrEmpty(action) && gameplayBindingSet.ContainsKey(action))
			{
				BindingData bindingData = gameplayBindingSet[action];
				// Saved bindings fill the base first and then the secondaries, in array order;
				// saved [Fire:A, Fire:B] gives base A with B as a secondary.
				if (!bindingData.binding.IsValid)
					gameplayBindingSet[action].binding = bindings[i];
				else
					gameplayBindingSet[action].secondaryBindings.Add(bindings[i]);
			}
		}

		// Same steering split as for the gamepad set, so the keyboard steering entry shows as two
		// rows.
		string steeringAction = RRInput.GameplayInputActions.SteeringDesc.saveKey;
		if (gameplayBindingSet.ContainsKey(steeringAction))
		{
			var steeringData = gameplayBindingSet[steeringAction];
			InputBinding steeringBinding = steeringData.binding;

			steeringData.negativeBinding = new InputBinding(steeringBinding.action, steeringBinding.negativeInput, null, steeringBinding.negativeInvert, false, false);
			steeringData.binding = new InputBinding(steeringBinding.action, steeringBinding.input, null, steeringBinding.invert, false, false);
		}

		//GUI
		guiBindingSet.Clear();

		//Add Keyboard Bindings
		var descriptionsGUI = RRInput.GUIInputActions.descriptions;
		// Menu entries keep allowRebinding true, so every menu action gets a row.
		for (int i = 0; i < descriptionsGUI.Count; i++)
			guiBindingSet[descriptionsGUI[i].saveKey] = new BindingData(descriptionsGUI[i]);

		//Overwrite with the save file bindings
		var bindingsGUI = SavedDataManager.CurrentProfileSettings.GUIKeybindings_Keyboard;
		for (int i = 0; i < bindingsGUI.Length; i++)
		{
			string action = bindingsGUI[i].action;
			if (!string.IsNullOrEmpty(action) && guiBindingSet.ContainsKey(action))
			{
				if (!guiBindingSet[action].binding.IsValid)
					guiBindingSet[action].binding = bindingsGUI[i];
				else
					guiBindingSet[action].secondaryBindings.Add(bindingsGUI[i]);
			}
		}
	}

	/// <summary>
	/// Flattens both keyboard sets onto the profile settings, with each action contributing its
	/// base and then its secondaries, in dictionary order. Steering is first merged back into one
	/// binding from the base's input and invert plus the negative's, leaving negativeBinding null;
	/// a missing negative contributes a default binding's fields. This mutates gameplayBindingSet,
	/// so UpdateBinding reloads afterwards and Show reloads before displaying.
	/// </summary>
	private void SetSaveFromDictionaries()
	{
		string steeringAction = RRInput.GameplayInputActions.SteeringDesc.saveKey;
		if (gameplayBindingSet.ContainsKey(steeringAction))
		{
			var steeringData = gameplayBindingSet[steeringAction];
			InputBinding steeringBinding = new InputBinding();
			if (steeringData.negativeBinding != null)
				steeringBinding = steeringData.negativeBinding.Value;

			InputBinding baseBinding = steeringData.binding;
			steeringData.binding = new InputBinding(steeringAction, baseBinding.input, steeringBinding.input, baseBinding.invert, steeringBinding.invert, false);
			steeringData.negativeBinding = null;

			gameplayBindingSet[steeringAction] = steeringData;
		}

		// The capacity is only an estimate of two bindings per action.
		List<InputBinding> newGameplayBindings = new List<InputBinding>(gameplayBindingSet.Count * 2);
		foreach (var kvp in gameplayBindingSet)
		{
			newGameplayBindings.Add(kvp.Value.binding);
			newGameplayBindings.AddRange(kvp.Value.secondaryBindings);
		}

		SavedDataManager.CurrentProfileSettings.GameplayKeybindings_Keyboard = newGameplayBindings.ToArray();

		List<InputBinding> newGUIBindings = new List<InputBinding>(guiBindingSet.Count * 2);
		foreach (var kvp in guiBindingSet)
		{
			newGUIBindings.Add(kvp.Value.binding);
			newGUIBindings.AddRange(kvp.Value.secondaryBindings);
		}

		SavedDataManager.CurrentProfileSettings.GUIKeybindings_Keyboard = newGUIBindings.ToArray();
	}

	/// <summary>
	/// Commits the dictionaries to the profile, starts an asynchronous save, and returns to the
	/// input options menu.
	/// </summary>
	protected override void BackClicked(int playerIndex)
	{
		//Should commit these
		SetSaveFromDictionaries();
		SavedDataManager.SaveCurrentProfileSettingsAsync();

		GUIManager.InputOptionsMenu.Show();
	}

	/// <summary>
	/// The done button asks for confirmation, and only an affirmative answer resets the displayed
	/// tab.
	/// </summary>
	protected override void DoneClicked(int playerIndex)
	{
		GUIManager.ConfirmationDialog.ShowWithChoice(playerIndex, I2.Loc.ScriptLocalization.GUI.RebindingResetDefaultsPrompt, I2.Loc.ScriptLocalization.Input_GUI.RestoreDefaults, null, null,
			(response) =>
			{
				if (response == ConfirmationDialog.Response.Affirmative)
				{
					ResetDefaults(playerIndex);
				}
			});
	}

	/// <summary>
	/// Flipping both tabs relies on their being in opposite states, as the tab click handlers leave
	/// them. The list switches to the menus set from gameplay and to the gameplay set from anything
	/// else.
	/// </summary>
	protected override void LeftTabClicked(int playerIndex)
	{
		gameplayTabInteractable.IsInteractive = !gameplayTabInteractable.IsInteractive;
		menusTabInteractable.IsInteractive = !menusTabInteractable.IsInteractive;

		ShowBindingList((displayedBindingSet == gameplayBindingSet) ? guiBindingSet : gameplayBindingSet);
	}

	/// <summary>
	/// With only two tabs, right does the same as left.
	/// </summary>
	protected override void RightTabClicked(int playerIndex)
	{
		LeftTabClicked(playerIndex);
	}

	/// <summary>
	/// The non-interactive tab marks the one on screen.
	/// </summary>
	private void GameplayTabClicked(int playerIndex)
	{
		gameplayTabInteractable.IsInteractive = false;
		menusTabInteractable.IsInteractive = true;

		ShowBindingList(gameplayBindingSet);
	}

	private void MenusTabClicked(int playerIndex)
	{
		gameplayTabInteractable.IsInteractive = true;
		menusTabInteractable.IsInteractive = false;

		ShowBindingList(guiBindingSet);
	}
}
