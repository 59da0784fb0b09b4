using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIInteractable : MonoBehaviour
{
    #region Enums

    public enum Direction
    {
        Up, Down, Left, Right
    }

    #endregion

    #region Structs

    public struct PlayerState
    {
        public bool isAllowed;
        public bool isSelected;
        public bool isPressed;
        public GUIAnimator selectionHighlight;
    }

    #endregion

    #region Delegates

    #endregion

    #region Variables

    public bool startsSelected;
    public BoxCollider selectionCollider;

    [NonSerialized]
    public PlayerState[] playerStates = new PlayerState[5];

    [SerializeField]
    private GUIAnimator selectionHighlightP0;

    [SerializeField]
    private GUIAnimator selectionHighlightP1;

    [SerializeField]
    private GUIAnimator selectionHighlightP2;

    [SerializeField]
    private GUIAnimator selectionHighlightP3;

    [SerializeField]
    private bool isSelectable = true;

    [SerializeField]
    private bool isPressable = true;

    [SerializeField]
    private bool isClickable = true;

    /// <summary>
    /// Turning off interactive doesn't disable any hover or
    /// highlight states.
    /// </summary>
    private bool isInteractive = true;

    /// <summary>
    /// Note that all events happen only when this object's
    /// gameObject and all of its ancestors are active.
    /// </summary>
    public Action<bool, int> onSelect;

    public Action<bool, int> onPress;

    public Action<int> onClick;

    public Action<GUIInteractable, int> onClickWithReference;

    /// <summary>
    /// All the GUIStateful objects that are a child of this GUIInteractable.
    /// </summary>
    [NonSerialized]
    public IGUIStateful[] guiStatefulObjects;

    /// <summary>
    /// All the ngui buttons that are a child of this GUIInteractable.
    /// </summary>
    [NonSerialized]
    public UIButton[] nguiButtons;

    /// <summary>
    /// All stateful objects that are a child of this gui.  They will get
    /// OnSelect, OnPress, and OnClick messages.  OnSelect is called once per
    /// player, so you need to keep track carefully.
    /// </summary>
    [NonSerialized]
    public List<GameObject> statefulObjects = new List<GameObject>();

    #endregion

    #region Properties

    public Vector3 WorldCenter
    {
        get
        {
            return selectionCollider != null ? selectionCollider.bounds.center : transform.position;
        }
    }

    /// <summary>
    /// This component must have been initialized.
    /// </summary>
    public virtual void Initialize()
    {
        IsInitialized = true;

        playerStates[0].selectionHighlight = selectionHighlightP0 ?? selectionHighlightP0;
        playerStates[1].selectionHighlight = selectionHighlightP1 ?? selectionHighlightP0;
        playerStates[2].selectionHighlight = selectionHighlightP2 ?? selectionHighlightP0;
        playerStates[3].selectionHighlight = selectionHighlightP3 ?? selectionHighlightP0;

        // Incase playerNum is -1.
        playerStates[4].selectionHighlight = selectionHighlightP0 ?? selectionHighlightP0;

        // By default all players are allowed to interact with this GUI.
        for (int i = 0; i < playerStates.Length; i++)
        {
            playerStates[i].isAllowed = true;
        }

        // Do all stateful ngui buttons.
        nguiButtons = GetComponentsInChildren<UIButton>(true);
        for (int i = 0; i < nguiButtons.Length; i++)
        {
            GameObject g = nguiButtons[i].gameObject;
            if (!statefulObjects.Contains(g))
            {
                statefulObjects.Add(g);
            }
        }

        UIButtonScale[] buttonScaleList = GetComponentsInChildren<UIButtonScale>(true);
        for (int i = 0; i < buttonScaleList.Length; i++)
        {
            GameObject g = buttonScaleList[i].gameObject;
            if (!statefulObjects.Contains(g))
            {
                statefulObjects.Add(g);
            }
        }

        guiStatefulObjects = GetComponentsInChildren<IGUIStateful>(true);

        if (isActiveAndEnabled)
        {
            UpdateInteractiveState();
        }
    }

    public bool IsInitialized { get; private set; }

    #endregion

    #region Event functions

    void OnEnable()
    {
        // If this object wasn't initialized yet don't do anything now.
        if (IsInitialized)
        {
            UpdateInteractiveState();
        }
    }

    void OnDisable()
    {
        if (!RROverseer.IsApplicationQuitting)
        {
            UpdateInteractiveState();
        }
    }

    #endregion

    #region Public functions

    public bool AllowSelection(int playerIndex)
    {
        if (this == null)
        {
            return false;
        }
        return AllowInteraction && isSelectable && playerStates[playerIndex].isAllowed;
    }

    /// <summary>
    /// Defaults to true.
    /// </summary>
    public bool IsSelectable
    {
        get
        {
            return isSelectable;
        }

        set
        {
            if (value != isSelectable)
            {
                isSelectable = value;
                UpdateInteractiveState();
            }
        }
    }

    public bool AllowPress(int playerIndex)
    {
        return AllowInteraction && isPressable && playerStates[playerIndex].isAllowed;
    }

    /// <summary>
    /// Defaults to true.
    /// </summary>
    public bool IsPressable
    {
        get
        {
            return isPressable;
        }

        set
        {
            if (isPressable != value)
            {
                isPressable = value;
                UpdateInteractiveState();
            }
        }
    }

    public bool AllowClick(int playerIndex)
    {
        return AllowInteraction && isClickable && playerStates[playerIndex].isAllowed;
    }

    /// <summary>
    /// Defaults to true.
    /// </summary>
    public bool IsClickable
    {
        get
        {
            return isClickable;
        }

        set
        {
            isClickable = value;
            UpdateInteractiveState();
        }
    }

    /// <summary>
    /// Returns true if this gui is active and enabled and isInteractive is
    /// true.
    /// </summary>
    /// <value><c>true</c> if allow interaction; otherwise, <c>false</c>.</value>
    public bool AllowInteraction
    {
        get
        {
            return isInteractive && isActiveAndEnabled;
        }
    }

    /// <summary>
    /// Similar to IsSelectable and similar options, but defaults to true and
    /// turning off interactive doesn't disable any hover or highlight states.
    /// </summary>
    /// <value><c>true</c> if this instance is interactive; otherwise, <c>false</c>.</value>
    public bool IsInteractive
    {
        get
        {
            return isInteractive;
        }
        set
        {
            if (value != isInteractive)
            {
                isInteractive = value;
                UpdateInteractiveState();
            }
        }
    }

    private void UpdateInteractiveState()
    {
        // Initialize applies the current state once it has run.
        if (!IsInitialized)
        {
            return;
        }

        if (OnlineMultiplayerController.onlineModeOn && OnlineMultiplayerController.Instance.thisComputerIsServer && !OnlineMultiplayerController.Instance.serverComputerIsHost)
        {
            return;
        }

        {
            // Make sure all ngui buttons are acting as appropriate.
            for (int i = 0; i < nguiButtons.Length; i++)
            {
                nguiButtons[i].enabled = AllowInteraction;
            }

            // If we aren't pressable but we are pressed, then fix it.
            for (int i = 0; i < playerStates.Length; i++)
            {
                if (playerStates[i].isPressed && !AllowPress(i))
                {
                    Press(false, i, false);
                }
            }

            for (int i = 0; i < playerStates.Length; i++)
            {
                if (playerStates[i].isSelected && !AllowSelection(i))
                {
                    Select(false, i);
                }
            }

            bool forceDisable = !(IsSelectable || IsPressable || IsClickable) || !IsInteractive;

            for (int i = 0; i < guiStatefulObjects.Length; i++)
            {
                guiStatefulObjects[i].GoToState(forceDisable ? GUIState.Disabled : GUIState.Idle);
            }

            UpdateNGUIButtonState();
        }
    }

    public bool Select(bool isSelected, int playerIndex)
    {
        if (!AllowSelection(playerIndex) && isSelected)
        {
            return false;
        }

        if (isSelected == playerStates[playerIndex].isSelected)
        {
            return false;
        }

        playerStates[playerIndex].isSelected = isSelected;

        GUIAnimator selectionHighlight = playerStates[playerIndex].selectionHighlight;
        if (selectionHighlight != null)
        {
            selectionHighlight.GoToState(isSelected ? GUIAnimator.State.Show : GUIAnimator.State.Hide, true, !isActiveAndEnabled, 0f);
        }
        // The if is here to avoid making the call to activedisabled.
        if (onSelect != null && isActiveAndEnabled)
        {
            onSelect(isSelected, playerIndex);
        }

        for (int i = 0; i < statefulObjects.Count; i++)
        {
            statefulObjects[i].SendMessage("OnSelect", isSelected, SendMessageOptions.DontRequireReceiver);
        }
        for (int i = 0; i < guiStatefulObjects.Length; i++)
        {
            guiStatefulObjects[i].GoToState(isSelected ? GUIState.AlternateActive : GUIState.Idle);
        }

        UpdateNGUIButtonState();

        if (isSelected)
        {
            GUIManager.PlayGUISound(GUIManager.OnSelectClip, 1f, 1f);
        }

        return true;
    }

    public bool Press(bool isPressed, int playerIndex, bool doClickOnRelease = true)
    {
        bool pressable = AllowPress(playerIndex) || !isPressed;

        if (!pressable && !AllowClick(playerIndex))
        {
            return false;
        }

        // If we are already in this state, return [for button mashing purposes].
        if (isPressed == playerStates[playerIndex].isPressed)
        {
            return false;
        }

        playerStates[playerIndex].isPressed = isPressed;

        if (pressable)
        {
            OnPress(isPressed, playerIndex);

            if (onPress != null)
            {
                onPress(isPressed, playerIndex);
            }

            for (int i = 0; i < statefulObjects.Count; i++)
            {
                statefulObjects[i].SendMessage("OnPress", isPressed, SendMessageOptions.DontRequireReceiver);
            }

            GUIState newState = isPressed ? GUIState.Pressed : (playerStates[playerIndex].isSelected ? GUIState.AlternateActive : GUIState.Idle);
            for (int i = 0; i < guiStatefulObjects.Length; i++)
            {
                guiStatefulObjects[i].GoToState(newState);
            }

            UpdateNGUIButtonState();
        }
        if (doClickOnRelease && !isPressed)
        {
            Click(playerIndex);
        }
        return true;
    }

    protected virtual void OnPress(bool isPressed, int playerIndex)
    {
        // Override on child classes.
    }

    public bool Click(int playerIndex)
    {
        if (!AllowClick(playerIndex))
        {
            return false;
        }

        if (onClick != null)
        {
            onClick(playerIndex);
        }
        if (onClickWithReference != null)
        {
            onClickWithReference(this, playerIndex);
        }
        for (int i = 0; i < statefulObjects.Count; i++)
        {
            statefulObjects[i].SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        UpdateNGUIButtonState();

        // Play the click if any.
        GUIManager.PlayGUISound(GUIManager.OnClickClip, 1f, 1f);

        return true;
    }

    public bool DragEnter(int playerIndex)
    {
        if (!AllowPress(playerIndex))
        {
            return false;
        }

        for (int i = 0; i < statefulObjects.Count; i++)
        {
            statefulObjects[i].SendMessage("OnDragOver", SendMessageOptions.DontRequireReceiver);
        }

        return true;
    }

    public bool DragOver(Vector2 totalDelta, int playerIndex)
    {
        if (!AllowPress(playerIndex))
        {
            return false;
        }

        for (int i = 0; i < statefulObjects.Count; i++)
        {
            statefulObjects[i].SendMessage("OnDrag", totalDelta, SendMessageOptions.DontRequireReceiver);
        }

        return true;
    }

    public bool Drag(Vector2 totalDelta, int playerIndex)
    {
        if (!AllowPress(playerIndex))
        {
            return false;
        }

        OnDrag(totalDelta, playerIndex);

        return true;
    }

    protected virtual void OnDrag(Vector2 totalDelta, int playerIndex)
    {
        // Override on child classes.
    }

    public bool DragExit(int playerIndex)
    {
        if (!AllowPress(playerIndex))
        {
            return false;
        }

        for (int i = 0; i < statefulObjects.Count; i++)
        {
            statefulObjects[i].SendMessage("OnDragOut", SendMessageOptions.DontRequireReceiver);
        }

        return true;
    }

    public bool Key(KeyCode key, int playerIndex)
    {
        return OnKey(key, playerIndex);
    }

    protected virtual bool OnKey(KeyCode key, int playerIndex)
    {
        // Override on child classes.

        return false;
    }

    #endregion

    #region Internal functions

    /// <summary>
    /// This function keeps the state of NGUI buttons in sync with what we want.
    /// NGUI buttons are a little finicky to deal with at times.
    /// </summary>
    private void UpdateNGUIButtonState()
    {
        // If we aren't enabled make ngui disable.
        if ((!IsPressable && !IsClickable) || !IsInteractive)
        {
            for (int i = 0; i < nguiButtons.Length; i++)
            {
                (nguiButtons[i] as UIButtonColor).SetState(UIButtonColor.State.Disabled, false);
            }
        }
        else
        {
            // Otherwise make sure it is enabled again. Could be either pressed or
            // highlighted, we can't know.
            for (int i = 0; i < nguiButtons.Length; i++)
            {
                (nguiButtons[i] as UIButtonColor).SetState(UIButtonColor.State.Normal, false);
            }
        }
    }

    #endregion
}
