using System.Collections.Generic;
using System.Collections.ObjectModel;
using BradaNo.Tools;
using BradaNo.Tools.Input;
using UnityEngine;

/// <summary>
/// Routes the input of every device to the GUI. Each device (mouse and keyboard, joysticks 1 to 4) has its own
/// InputData with the GUI actions, updated every frame; the device used last is the current input.
/// Popups push selection layers: the layer on top takes the input, each player (0 to 3, and 4 for the system)
/// with its own selection, moved with Up/Down/Left/Right and pressed with Affirmative.
/// </summary>
public class GUIInputManager : RRSessionManagerBase<GUIInputManager>
{
    #region Nested types

    /// <summary>
    /// One input device with the GUI actions read from it.
    /// </summary>
    public class InputData
    {
        public InputSource source;
        public RRInput.GUIInputActions actions;
        public InputProvider provider;
    }

    /// <summary>
    /// The mouse of a selection: the collider the pressed button went down on.
    /// </summary>
    public class MouseState
    {
        public Collider pressedCollider;
        public GUIInteractable pressedInteractable;
        public Vector3 pressPosition;
        public Vector3 lastPosition;
    }

    /// <summary>
    /// What one player selects and presses in a selection layer.
    /// </summary>
    public class SelectionState
    {
        public readonly int playerIndex;
        public GUIInteractable selected;
        public GUIInteractable lastSelected;
        /// <summary>Whether this player's input goes to the layer now.</summary>
        public bool allowInput;
        public InputData input;
        /// <summary>Set when the input is the mouse and keyboard.</summary>
        public MouseState mouseState;

        /// <summary>Whether the layer was pushed with input for this player.</summary>
        public readonly bool isAllowed;
        private readonly List<GUIInteractable> pressedInteractables = new List<GUIInteractable>();
        private GUIInteractable affirmativeTarget;

        public SelectionState(int playerIndex, bool isAllowed, InputData input)
        {
            this.playerIndex = playerIndex;
            this.isAllowed = isAllowed;
            allowInput = isAllowed;
            SetInput(input);
        }

        public void SetInput(InputData newInput)
        {
            input = newInput;
            bool isMouse = newInput != null && newInput.source == InputSource.MouseAndKeyboard;
            if (isMouse && mouseState == null)
            {
                mouseState = new MouseState { lastPosition = Input.mousePosition };
            }
            else if (!isMouse)
            {
                mouseState = null;
            }
        }

        public void SetSelection(GUIInteractable interactable)
        {
            if (interactable == selected)
            {
                if (interactable != null)
                {
                    interactable.Select(true, playerIndex);
                }
                return;
            }
            if (selected != null)
            {
                selected.Select(false, playerIndex);
                lastSelected = selected;
            }
            selected = interactable;
            if (interactable != null)
            {
                interactable.Select(true, playerIndex);
            }
        }

        /// <summary>
        /// Presses the interactable when the button went down and releases it (clicking it, by default) when the
        /// button came up. A release only counts for a press made through this selection.
        /// </summary>
        public void Press(GUIInteractable interactable, bool pressed, bool released, bool clickOnRelease = true)
        {
            if (interactable == null)
            {
                return;
            }
            if (pressed && !pressedInteractables.Contains(interactable))
            {
                if (interactable.Press(true, playerIndex, clickOnRelease))
                {
                    pressedInteractables.Add(interactable);
                }
            }
            if (released && pressedInteractables.Remove(interactable))
            {
                interactable.Press(false, playerIndex, clickOnRelease);
            }
        }

        /// <summary>
        /// Lets go of everything pressed through this selection, without clicking.
        /// </summary>
        public void ReleaseAll()
        {
            for (int i = 0; i < pressedInteractables.Count; i++)
            {
                if (pressedInteractables[i] != null)
                {
                    pressedInteractables[i].Press(false, playerIndex, false);
                }
            }
            pressedInteractables.Clear();
            affirmativeTarget = null;
            if (mouseState != null)
            {
                mouseState.pressedCollider = null;
                mouseState.pressedInteractable = null;
            }
        }

        /// <summary>
        /// Keeps the selection on something selectable: the current one, else the last one, else the popup's default.
        /// </summary>
        public void Refresh(GUIPopup popup)
        {
            if (selected != null && selected.AllowSelection(playerIndex))
            {
                selected.Select(true, playerIndex);
                return;
            }
            GUIInteractable fallback = lastSelected != null && lastSelected.AllowSelection(playerIndex) ? lastSelected : DefaultSelection(popup);
            if (fallback != null || selected != null)
            {
                SetSelection(fallback);
            }
        }

        private GUIInteractable DefaultSelection(GUIPopup popup)
        {
            if (popup == null)
            {
                return null;
            }
            GUIInteractable[] interactables = popup.Interactables;
            GUIInteractable first = null;
            for (int i = 0; i < interactables.Length; i++)
            {
                if (interactables[i] == null || !interactables[i].AllowSelection(playerIndex))
                {
                    continue;
                }
                if (interactables[i].startsSelected)
                {
                    return interactables[i];
                }
                if (first == null)
                {
                    first = interactables[i];
                }
            }
            return first;
        }

        /// <summary>
        /// Moves the selection and presses it with this player's input.
        /// </summary>
        public void UpdateSelection(GUIPopup popup)
        {
            Refresh(popup);
            UpdateMouse(popup);

            RRInput.GUIInputActions actions = input.actions;
            Navigate(popup, actions.Up, GUIInteractable.Direction.Up, KeyCode.UpArrow);
            Navigate(popup, actions.Down, GUIInteractable.Direction.Down, KeyCode.DownArrow);
            Navigate(popup, actions.Left, GUIInteractable.Direction.Left, KeyCode.LeftArrow);
            Navigate(popup, actions.Right, GUIInteractable.Direction.Right, KeyCode.RightArrow);

            IButton affirmative = actions.Affirmative;
            if (affirmative == null)
            {
                return;
            }
            if (affirmative.Pressed && selected != null)
            {
                affirmativeTarget = selected;
                Press(affirmativeTarget, true, false);
            }
            if (affirmative.Released && affirmativeTarget != null)
            {
                GUIInteractable target = affirmativeTarget;
                affirmativeTarget = null;
                Press(target, false, true);
            }
        }

        private void Navigate(GUIPopup popup, IButton button, GUIInteractable.Direction direction, KeyCode key)
        {
            if (button == null || !button.Pressed || selected == null)
            {
                return;
            }
            // The selected element may use the direction itself (a slider changes its value).
            if (selected.Key(key, playerIndex))
            {
                return;
            }
            GUIInteractable next = FindNeighbour(popup, selected, direction, playerIndex);
            if (next != null)
            {
                SetSelection(next);
            }
        }

        private void UpdateMouse(GUIPopup popup)
        {
            if (mouseState == null || GUIManager.Instance == null || GUIManager.GUICamera == null || GUIManager.GUICamera.Camera == null)
            {
                return;
            }
            Vector3 mousePosition = Input.mousePosition;
            bool moved = mousePosition != mouseState.lastPosition;
            mouseState.lastPosition = mousePosition;
            bool down = Input.GetKeyDown(KeyCode.Mouse0);
            bool up = Input.GetKeyUp(KeyCode.Mouse0);
            if (!moved && !down && !up && mouseState.pressedInteractable == null)
            {
                return;
            }

            Collider hitCollider = null;
            RaycastHit hit;
            if (Physics.Raycast(GUIManager.GUICamera.Camera.ScreenPointToRay(mousePosition), out hit))
            {
                hitCollider = hit.collider;
            }
            GUIInteractable hovered = FindInteractable(popup, hitCollider);
            if ((moved || down) && hovered != null && hovered.AllowSelection(playerIndex))
            {
                SetSelection(hovered);
            }
            if (down && hovered != null)
            {
                mouseState.pressedCollider = hitCollider;
                mouseState.pressedInteractable = hovered;
                mouseState.pressPosition = mousePosition;
                Press(hovered, true, false);
            }
            else if (mouseState.pressedInteractable != null && moved)
            {
                mouseState.pressedInteractable.Drag(mousePosition - mouseState.pressPosition, playerIndex);
            }
            if (up && mouseState.pressedInteractable != null)
            {
                GUIInteractable released = mouseState.pressedInteractable;
                // Letting go off the button doesn't click it.
                Press(released, false, true, hovered == released);
                mouseState.pressedCollider = null;
                mouseState.pressedInteractable = null;
            }
        }

        private static GUIInteractable FindInteractable(GUIPopup popup, Collider collider)
        {
            if (collider == null)
            {
                return null;
            }
            GUIInteractable[] interactables = popup.Interactables;
            for (int i = 0; i < interactables.Length; i++)
            {
                if (interactables[i] != null && interactables[i].selectionCollider == collider)
                {
                    return interactables[i];
                }
            }
            return collider.GetComponentInParent<GUIInteractable>();
        }
    }

    /// <summary>
    /// The input state of one popup: a selection for each player (index 4 is the system).
    /// </summary>
    public class SelectionLayer
    {
        public readonly GUIPopup popup;
        public readonly SelectionState[] playerStates = new SelectionState[SystemPlayerIndex + 1];

        public SelectionLayer(GUIPopup popup, bool[] allowInputForPlayers)
        {
            this.popup = popup;
            for (int i = 0; i < playerStates.Length; i++)
            {
                bool isAllowed = allowInputForPlayers != null && i < allowInputForPlayers.Length && allowInputForPlayers[i];
                InputData input = i == SystemPlayerIndex ? CurrentInput : PlayerInput(i);
                if (input != null)
                {
                    playerStates[i] = new SelectionState(i, isAllowed, input);
                }
            }
        }

        /// <summary>
        /// The system selection follows the device used last, unless a player of this layer holds that device.
        /// </summary>
        public void UpdateSystemInput()
        {
            SelectionState system = playerStates[SystemPlayerIndex];
            if (system == null)
            {
                return;
            }
            system.SetInput(CurrentInput);
            bool heldByPlayer = false;
            for (int i = 0; i < SystemPlayerIndex; i++)
            {
                heldByPlayer |= playerStates[i] != null && playerStates[i].isAllowed && playerStates[i].input == CurrentInput;
            }
            system.allowInput = system.isAllowed && !heldByPlayer;
        }

        public void ReleaseAll()
        {
            for (int i = 0; i < playerStates.Length; i++)
            {
                if (playerStates[i] != null)
                {
                    playerStates[i].ReleaseAll();
                }
            }
        }

        public void Deselect()
        {
            for (int i = 0; i < playerStates.Length; i++)
            {
                if (playerStates[i] != null && playerStates[i].selected != null)
                {
                    playerStates[i].selected.Select(false, i);
                }
            }
        }
    }

    #endregion

    private const int SystemPlayerIndex = 4;

    private static readonly List<InputData> allInput = new List<InputData>();
    private static readonly List<SelectionLayer> selectionLayers = new List<SelectionLayer>();

    /// <summary>
    /// Every input device, the keyboard first.
    /// </summary>
    public static ReadOnlyCollection<InputData> AllInput { get; private set; }

    /// <summary>
    /// The device that was used last.
    /// </summary>
    public static InputData CurrentInput { get; private set; }

    public static InputData KeyboardInput { get; private set; }

    public static SelectionLayer CurrentSelectionLayer
    {
        get { return selectionLayers.Count > 0 ? selectionLayers[selectionLayers.Count - 1] : null; }
    }

    /// <summary>
    /// The system's selection in the current layer.
    /// </summary>
    public static SelectionState SystemSelection
    {
        get { return CurrentSelectionLayer != null ? CurrentSelectionLayer.playerStates[SystemPlayerIndex] : null; }
    }

    public static InputData InputFromSource(InputSource source)
    {
        if (source == InputSource.AllJoysticks)
        {
            source = InputSource.Joystick1;
        }
        for (int i = 0; i < allInput.Count; i++)
        {
            if (allInput[i].source == source)
            {
                return allInput[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Gives all input to the popup, for the players allowed (index 4 is the system), until the layer is popped.
    /// </summary>
    public static void PushSelectionLayer(GUIPopup popup, params bool[] allowInputForPlayers)
    {
        SelectionLayer below = CurrentSelectionLayer;
        if (below != null)
        {
            below.ReleaseAll();
            if (below.popup != null && below.popup != popup)
            {
                below.popup.SetInteractive(false);
            }
        }
        SelectionLayer layer = new SelectionLayer(popup, allowInputForPlayers);
        selectionLayers.Add(layer);
        if (popup != null)
        {
            popup.SetInteractive(true);
        }
        RefreshSelection();
    }

    /// <summary>
    /// Removes the top layer; the input goes back to the popup below.
    /// </summary>
    public static void PopSelectionLayer()
    {
        SelectionLayer top = CurrentSelectionLayer;
        if (top == null)
        {
            PDLogger.LogWarning("There is no selection layer to pop.");
            return;
        }
        top.ReleaseAll();
        top.Deselect();
        selectionLayers.RemoveAt(selectionLayers.Count - 1);

        SelectionLayer below = CurrentSelectionLayer;
        if (top.popup != null && (below == null || below.popup != top.popup))
        {
            top.popup.SetInteractive(false);
        }
        if (below != null && below.popup != null)
        {
            below.popup.SetInteractive(true);
            RefreshSelection();
        }
    }

    /// <summary>
    /// Puts each selection of the current layer back on something selectable, after buttons changed.
    /// </summary>
    public static void RefreshSelection()
    {
        SelectionLayer layer = CurrentSelectionLayer;
        if (layer == null)
        {
            return;
        }
        for (int i = 0; i < layer.playerStates.Length; i++)
        {
            if (layer.playerStates[i] != null && layer.playerStates[i].isAllowed)
            {
                layer.playerStates[i].Refresh(layer.popup);
            }
        }
    }

    protected override bool AttemptToRRInitializeForTheApplication()
    {
        if (!base.AttemptToRRInitializeForTheApplication())
        {
            return false;
        }
        allInput.Clear();
        KeyboardInput = CreateInput(InputSource.MouseAndKeyboard, KeyboardBindings());
        allInput.Add(KeyboardInput);
        InputSource[] joysticks = { InputSource.Joystick1, InputSource.Joystick2, InputSource.Joystick3, InputSource.Joystick4 };
        for (int i = 0; i < joysticks.Length; i++)
        {
            InputData joystick = CreateInput(joysticks[i], RRInput.GUIInputActions.DefaultJoystickBindings(InputUtility.IsThisASonyGamepad(joysticks[i])));
            if (joystick.provider != null)
            {
                allInput.Add(joystick);
            }
        }
        AllInput = allInput.AsReadOnly();
        CurrentInput = KeyboardInput;
        SavedDataManager.PlayerSettings.GUIKeybindings_KeyboardChanged += KeyboardBindingsChanged;
        return true;
    }

    protected override bool AttemptRRTeardownForApplication()
    {
        SavedDataManager.PlayerSettings.GUIKeybindings_KeyboardChanged -= KeyboardBindingsChanged;
        for (int i = 0; i < allInput.Count; i++)
        {
            allInput[i].provider.Teardown();
        }
        selectionLayers.Clear();
        return base.AttemptRRTeardownForApplication();
    }

    private void Update()
    {
        if (!IsRRInitializedForApplication)
        {
            return;
        }
        for (int i = 0; i < allInput.Count; i++)
        {
            if (allInput[i].provider.UpdateInputProvider() && allInput[i].provider.IsConnected)
            {
                CurrentInput = allInput[i];
            }
        }

        SelectionLayer layer = CurrentSelectionLayer;
        if (layer == null || layer.popup == null || !layer.popup.isActiveAndEnabled)
        {
            return;
        }
        layer.UpdateSystemInput();
        for (int i = 0; i < layer.playerStates.Length; i++)
        {
            SelectionState state = layer.playerStates[i];
            if (state != null && state.allowInput && state.input != null)
            {
                state.UpdateSelection(layer.popup);
            }
            // A click may have opened or closed a popup: the rest of the input is for the new layer, next frame.
            if (CurrentSelectionLayer != layer)
            {
                return;
            }
        }
    }

    private static InputData CreateInput(InputSource source, InputBinding[] bindings)
    {
        RRInput.GUIInputActions actions = new RRInput.GUIInputActions();
        return new InputData { source = source, actions = actions, provider = InputUtility.GetProvider(source, bindings, actions) };
    }

    /// <summary>
    /// The keyboard bindings of the current profile (which the rebinding menu changes), else the defaults.
    /// </summary>
    private static InputBinding[] KeyboardBindings()
    {
        SavedDataManager.PlayerSettings settings = SavedDataManager.CurrentProfileSettings;
        InputBinding[] bindings = settings != null ? settings.GUIKeybindings_Keyboard : null;
        return bindings != null && bindings.Length > 0 ? bindings : RRInput.GUIInputActions.DefaultKeyboardBindings();
    }

    private static void KeyboardBindingsChanged(InputBinding[] bindings)
    {
        if (KeyboardInput != null)
        {
            KeyboardInput.provider.Remap(bindings != null && bindings.Length > 0 ? bindings : RRInput.GUIInputActions.DefaultKeyboardBindings());
        }
    }

    /// <summary>
    /// The input of a player of the game mode, if the player is driven by a device; online, that of this computer's player.
    /// </summary>
    private static InputData PlayerInput(int playerIndex)
    {
        if (OnlineMultiplayerController.onlineModeOn)
        {
            return playerIndex == 0 ? InputFromSource(Manager<RROverseer>.Instance.persistentOnlineData.playerInputSource) : null;
        }
        if (RRGameMode.Current == null || playerIndex >= RRGameMode.Current.Players.Count)
        {
            return null;
        }
        RRPlayer player = RRGameMode.Current.Players[playerIndex];
        return player != null ? InputFromSource(player.inputSource) : null;
    }

    /// <summary>
    /// Finds the selectable element nearest in the direction, on the popup's plane.
    /// </summary>
    private static GUIInteractable FindNeighbour(GUIPopup popup, GUIInteractable from, GUIInteractable.Direction direction, int playerIndex)
    {
        if (popup == null)
        {
            return null;
        }
        Transform space = popup.transform;
        Vector3 origin = space.InverseTransformPoint(from.WorldCenter);
        Vector2 axis;
        switch (direction)
        {
            case GUIInteractable.Direction.Up: axis = new Vector2(0f, 1f); break;
            case GUIInteractable.Direction.Down: axis = new Vector2(0f, -1f); break;
            case GUIInteractable.Direction.Left: axis = new Vector2(-1f, 0f); break;
            default: axis = new Vector2(1f, 0f); break;
        }

        GUIInteractable best = null;
        float bestScore = float.MaxValue;
        GUIInteractable[] interactables = popup.Interactables;
        for (int i = 0; i < interactables.Length; i++)
        {
            GUIInteractable candidate = interactables[i];
            if (candidate == null || candidate == from || !candidate.AllowSelection(playerIndex))
            {
                continue;
            }
            Vector3 offset = space.InverseTransformPoint(candidate.WorldCenter) - origin;
            Vector2 delta = new Vector2(offset.x, offset.y);
            float along = delta.x * axis.x + delta.y * axis.y;
            if (along <= 0.0001f)
            {
                continue;
            }
            // Straight ahead beats off to the side.
            float across = Mathf.Abs(delta.x * axis.y - delta.y * axis.x);
            float score = along + 2f * across;
            if (score < bestScore)
            {
                bestScore = score;
                best = candidate;
            }
        }
        return best;
    }
}
