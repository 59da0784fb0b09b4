/*
 * A stepped slider whose integer Value stays in [0, numberOfSteps - 1]. Arrow buttons, left/right
 * keys, or pressing and dragging on the track change it, and the thumb moves to match. Initialize
 * wires the arrows to step Value by one. InitializeGarage instead limits the slider and its arrows
 * to one player, plus system input in slot 4 if allowed, swaps the arrow handlers for given
 * callbacks, and turns off key handling. Pointer input raycasts the mouse onto the track's plane
 * and rounds the hit's relative position to the nearest step.
 */
using System;
using BradaNo.Tools;
using UnityEngine;

public class GUISlider : GUIInteractable
{
    #region Inspector Members

    [SerializeField]
    private BoxCollider sliderBackgroundCollider;
    [SerializeField]
    private UISprite sliderBackgroundSprite;
    [SerializeField]
    private BoxCollider sliderThumbCollider;
    [SerializeField]
    private UISprite sliderThumbSprite;
    [SerializeField]
    private GUIInteractable leftArrowButton;
    [SerializeField]
    private GUIInteractable rightArrowButton;
    [SerializeField]
    private UIWidget contentWidget;

    #endregion // Inspector nembers

    [NonSerialized]
    public int numberOfSteps;
    private bool isGarage;

    /// <summary>
    /// Starting at -1 makes the first assignment, even of 0, count as a change, so the thumb is
    /// placed and onValueChange fires.
    /// </summary>
    private int _value = -1;

    public GUIInteractable LeftButton { get { return leftArrowButton; } }
    public GUIInteractable RightButton { get { return rightArrowButton; } }
    /// <summary>
    /// The index of a discrete interval within [0, numberOfSteps-1]
    /// </summary>
    public int Value
    {
        get { return _value; }
        set
        {
            // Example with 5 steps: setting 7 stores 4; decrementing from 0 clamps back to 0, so
            // nothing updates and no callback fires.
            int clamped = Mathf.Clamp(value, 0, numberOfSteps - 1);
            if (_value != clamped)
            {
                _value = clamped;
                UpdateThumbPosition();
                if (onValueChange != null)
                {
                    onValueChange(_value);
                }
            }
        }
    }

    public Action<int> onValueChange;

    /// <summary>
    /// Initializes the GUI slider and hooks up the arrow buttons.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        leftArrowButton.onClick += LeftArrowClick;
        rightArrowButton.onClick += RightArrowClick;

        // Allow input for main menus
        isGarage = false;
    }

    public void InitializeGarage(int numSteps, int currentIndex, int playerIndex, bool allowSystemInput, Action<int> onChange, Action<int> leftClick, Action<int> rightClick)
    {
        if (!IsInitialized)
        {
            // Unlike Initialize, this path does not subscribe LeftArrowClick and RightArrowClick.
            base.Initialize();
        }
        numberOfSteps = numSteps;

        for (int i = 0; i < leftArrowButton.playerStates.Length; ++i)
        {
            // The loops allow only playerIndex on each arrow and on the slider; slot 4 is then
            // overwritten with allowSystemInput, matching the system slot in
            // GUIPopup.SystemInputOnly.
            leftArrowButton.playerStates[i].isAllowed = (i == playerIndex);
        }
        for (int i = 0; i < rightArrowButton.playerStates.Length; ++i)
        {
            rightArrowButton.playerStates[i].isAllowed = (i == playerIndex);
        }
        for (int i = 0; i < playerStates.Length; ++i)
        {
            playerStates[i].isAllowed = (i == playerIndex);
        }
        playerStates[4].isAllowed = allowSystemInput;

        // Assignment replaces any earlier handlers, so arrow clicks only run the given callbacks
        // and no longer step Value by themselves.
        leftArrowButton.onClick = leftClick;
        rightArrowButton.onClick = rightClick;
        onValueChange = onChange;
        leftArrowButton.playerStates[4].isAllowed = allowSystemInput;
        rightArrowButton.playerStates[4].isAllowed = allowSystemInput;
        // onValueChange is already the new callback here, so onChange fires whenever the clamped
        // currentIndex differs from the stored value.
        Value = currentIndex;
        isGarage = true;
    }

    public void SetInteractive(bool isInteractive)
    {
        contentWidget.alpha = isInteractive ? 1 : 0.2f;
        enabled = isInteractive;
        leftArrowButton.IsInteractive = isInteractive;
        rightArrowButton.IsInteractive = isInteractive;
    }

    private void LeftArrowClick(int playerIndex)
    {
        Value--;
    }

    private void RightArrowClick(int playerIndex)
    {
        Value++;
    }

    /// <summary>
    /// Keyboard input for this GUI slider. Allows left and right keys to move the value down and up.
    /// </summary>
    /// <param name="key">The key input.</param>
    protected override bool OnKey(KeyCode key, int playerIndex)
    {
        // In garage mode keys are left unhandled (false), so they are not consumed here.
        if (isGarage)
        {
            return false;
        }
        switch (key)
        {
            case KeyCode.LeftArrow:
                Value--;
                return true;
            case KeyCode.RightArrow:
                Value++;
                return true;
        }
        return false;
    }

    protected override void OnPress(bool isPressed, int playerIndex)
    {
        if (isPressed)
        {
            // A press counts as a zero-length drag, so clicking the track jumps straight to that
            // step.
            OnDrag(Vector2.zero, playerIndex);
        }
    }

    protected override void OnDrag(Vector2 totalDelta, int playerIndex)
    {
        GUIInputManager.SelectionLayer selectionLayer = GUIInputManager.CurrentSelectionLayer;
        GUIInputManager.SelectionState selectionState = selectionLayer.playerStates[playerIndex];
        // Only mouse-driven states can position the slider; other input leaves Value unchanged.
        if (selectionState.mouseState == null)
        {
            return;
        }

        if (selectionState.mouseState.pressedCollider == sliderBackgroundCollider
            || selectionState.mouseState.pressedCollider == sliderThumbCollider)
        {
            // Store world mouse position at drag beginning, normalize to widget bounds
            Transform transf = sliderBackgroundCollider.transform;
            Vector3 hitWorldPosition = Vector3.zero;
            if (GetMouseHitPosition(transf, out hitWorldPosition))
            {
                // Track width in world units comes from the collider's x size passed through the
                // track transform's scale.
                float width = transf.TransformVector(new Vector3(sliderBackgroundCollider.size.x, 0, 0)).magnitude;
                float relativePosition = Vector3.Dot(hitWorldPosition - transf.position, transf.right);
                // Distance from track center along its right axis plus half the width maps the
                // left edge to 0 and the right edge to width; e.g. width 200, hit 50 right of
                // center gives 150, and 150 / 200 * 4 rounds to 3 with 5 steps.
                float value = relativePosition + 0.5f * width;
                Value = Mathf.RoundToInt(value / width * (numberOfSteps - 1));
            }
            else
            {
                PDLogger.LogErrorFormat(this, "Raycast didn't find the slider being pressed or dragged.\nSlider: '{0}'", name);
            }
        }
    }

    private bool GetMouseHitPosition(Transform transform, out Vector3 hitWorldPosition)
    {
        Camera cam = GUIManager.GUICamera.Camera;
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        // The plane passes through the track with normal -forward; Raycast returns false when the
        // ray is parallel or hits behind its origin.
        var plane = new Plane(-transform.forward, transform.position);
        var hitDist = 0.0f;
        if (plane.Raycast(ray, out hitDist))
        {
            hitWorldPosition = ray.GetPoint(hitDist);
            return true;
        }
        else
        {
            hitWorldPosition = Vector3.zero;
            return false;
        }
    }

    /// <summary>
    /// Update the position of the thumb based on the value.
    /// </summary>
    private void UpdateThumbPosition()
    {
        // With one step the divisor numberOfSteps - 1 below would be zero.
        if (numberOfSteps == 1)
        {
            return;
        }

        Transform backgroundTransf = sliderBackgroundCollider.transform;
        float backgroundWidth = backgroundTransf.TransformVector(new Vector3(sliderBackgroundCollider.size.x, 0, 0)).magnitude;
        Vector3[] thumbCorners = sliderThumbSprite.worldCorners;
        // NGUI's worldCorners are ordered bottom-left, top-left, top-right, bottom-right, so
        // corners 0 to 3 span the bottom edge, the thumb's width.
        float thumbWidth = (thumbCorners[3] - thumbCorners[0]).magnitude;
        float thumbTravelWidth = backgroundWidth - thumbWidth;
        float lerpValue = (float)Value / (float)(numberOfSteps - 1);
        // Example: track 200, thumb 40 gives 160 of travel; Value 3 of 5 steps gives 0.75, so
        // (0.75 - 0.5) * 160 = 40 to the right of center.
        float thumbRelativeOffset = (lerpValue - 0.5f) * thumbTravelWidth;
        // For some reason doing a direction in X here is causing the Z value to adjust as well.
        Transform thumbTransform = sliderThumbCollider.transform;
        // The world-space offset is scaled by the length of the world right axis in the thumb's
        // own local space before being written as its local X.
        float offsetRelative = thumbTransform.InverseTransformVector(thumbTransform.right).magnitude;
        thumbTransform.SetLocalX(thumbRelativeOffset * offsetRelative);
    }
}
