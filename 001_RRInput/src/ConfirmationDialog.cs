/*
 * Queues confirmation prompts and shows them one at a time in a popup that only one player can
 * answer. ShowWithChoice and Show add a request and call ProcessQueue, which fills the labels from
 * the head of the queue without removing it and shows the popup for that player. A button click
 * hides the popup, removes the head and runs its callback. When the hide finishes,
 * GUIPopupHideCompleted calls ProcessQueue again, so the next waiting request appears. While
 * anything is queued, Update routes the head player's Negative input to a button every frame.
 */
using System.Collections.Generic;
using BradaNo.Tools;
using BradaNo.Tools.Input;
using UnityEngine;

public class ConfirmationDialog : GUIPopup
{
    public enum Response
    {
        Affirmative,
        Negative,
    }
    
    /// <summary>
    /// One queued request. Which constructor is used decides the callback: the first sets only
    /// onResponse, the second only onFinished.
    /// </summary>
    private struct Data
    {
        public readonly int playerIndex;
        public readonly string promptText;
        public readonly string headerText;
        public readonly string affirmativeText;
        public readonly string negativeText;
        public readonly System.Action<Response> onResponse;
        public readonly System.Action onFinished;

        public Data(int playerIndex, string promptText, string headerText, string affirmativeText, string negativeText, System.Action<Response> onResponse)
        {
            this.playerIndex = playerIndex;
            this.promptText = promptText;
            this.affirmativeText = affirmativeText;
            this.negativeText = negativeText;
            this.onResponse = onResponse;
            this.headerText = headerText;
            onFinished = null;
        }

        public Data(int playerIndex, string promptText, string headerText, string affirmativeText, string negativeText, System.Action onFinished)
        {
            this.playerIndex = playerIndex;
            this.promptText = promptText;
            this.affirmativeText = affirmativeText;
            this.negativeText = negativeText;
            this.onFinished = onFinished;
            this.headerText = headerText;
            onResponse = null;
        }
    }

    [SerializeField]
    private LocalizedString yesText;
    [SerializeField]
    private LocalizedString noText;
    [SerializeField]
    private LocalizedString okText;
    [SerializeField]
    private Transform root;
    [SerializeField]
    private UILabel headerLabel;
    [SerializeField]
    private UISprite backgroundSprite;
    [SerializeField]
    private UILabel promptLabel;
    [SerializeField]
    private GUIInteractable affirmativeButton;
    [SerializeField]
    private UILabel affirmativeButtonLabel;
    [SerializeField]
    private GUIInteractable negativeButton;
    [SerializeField]
    private UILabel negativeButtonLabel;
    [SerializeField]
    private UIGrid buttonGrid;

    /// <summary>
    /// The head entry is the dialog on screen. It stays there until a click or Dismiss removes it.
    /// </summary>
    private Queue<Data> confirmationDataQueue = new Queue<Data>();

    public void Update()
    {        
        if (confirmationDataQueue.Count == 0)
        {
            return;
        }

        // With the negative button hidden, the single OK button takes the Negative input, so
        // backing out of a one-button notice confirms it.
        GUIInteractable genericButton = negativeButton.gameObject.activeInHierarchy ? negativeButton : affirmativeButton;
        int firstPendingPlayerIndex = confirmationDataQueue.Peek().playerIndex;

        GUIInputManager.SelectionLayer topSelectionLayer = GUIInputManager.CurrentSelectionLayer;

		// The player index must be valid for the top selection layer's playerStates.
		GUIInputManager.SelectionState currentState = topSelectionLayer.playerStates[firstPendingPlayerIndex];
 
		IButton negativeInputActions = currentState.input.actions.Negative;
		// Feeds this player's Negative pressed and released state into the chosen button each
		// frame, so that input can click it.
		currentState.Press(genericButton, negativeInputActions.Pressed, negativeInputActions.Released);
	}

    protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();
        // Both handlers receive the clicking player's index but do not use it.
        affirmativeButton.onClick = AffirmativeButtonClicked;
        negativeButton.onClick = NegativeButtonClicked;
    }

    public void ShowWithChoice(int playerIndex, string promptText, string headerText = null, string affirmativeText = null, string negativeText = null,
            System.Action<Response> onResponse = null)
    {
        // Null button texts fall back to the localized yes and no strings, so a choice dialog
        // always gets a negative label.
        confirmationDataQueue.Enqueue(new Data(playerIndex, promptText, headerText, affirmativeText ?? yesText.Value, negativeText ?? noText.Value, onResponse));
        ProcessQueue();
    }

    public void Show(int playerIndex, string promptText, string headerText = null, string affirmativeText = null, System.Action onFinished = null)
    {
        // A null negative text makes ProcessQueue hide the negative button, leaving one button.
        confirmationDataQueue.Enqueue(new Data(playerIndex, promptText, headerText, affirmativeText ?? okText.Value, null, onFinished));
        ProcessQueue();
    }

    protected override void ShowInternal(System.Action onHide, bool[] allowInputForPlayerIndices, bool fast = false)
    {
        root.gameObject.SetActive(true);
        base.ShowInternal(onHide, allowInputForPlayerIndices, fast);
    }

    protected override void GUIPopupHideCompleted()
    {
        base.GUIPopupHideCompleted();
        root.gameObject.SetActive(false);
        // Shows the next waiting request, if any, only after the previous one has finished hiding.
        ProcessQueue();
    }

    public void Dismiss()
    {
        HideGUIPopup(false);
        // Removes the shown request without calling its onResponse or onFinished.
        confirmationDataQueue.Dequeue();
    }

    private void ProcessQueue()
    {
        if (confirmationDataQueue.Count == 0)
        {
            return;
        }
        
        Data confirmationDialogData = confirmationDataQueue.Peek();
        
        promptLabel.text = confirmationDialogData.promptText;
        headerLabel.text = confirmationDialogData.headerText;
        affirmativeButtonLabel.text = confirmationDialogData.affirmativeText;
        negativeButtonLabel.text = confirmationDialogData.negativeText;

        // More than three font-size heights counts as multi-line. For example, a height of 100
        // with font size 24 gives 4, so the text is justified instead of centered.
        bool hasMultipleLinesOfText = promptLabel.height / promptLabel.fontSize > 3;
        promptLabel.alignment = hasMultipleLinesOfText ? NGUIText.Alignment.Justified : NGUIText.Alignment.Center;

        backgroundSprite.UpdateAnchors();

        // The background is re-anchored to the new text first, then root moves by minus half its
        // local y. A background at y 40 puts root at y -20.
        root.SetLocalY(-0.5f * backgroundSprite.transform.localPosition.y);

        bool hasNegativeOption = !string.IsNullOrEmpty(confirmationDialogData.negativeText);
        
        negativeButton.gameObject.SetActive(hasNegativeOption);

        // Starts the selection on the negative button when it exists, otherwise on the single
        // affirmative button.
        negativeButton.startsSelected = hasNegativeOption;
        affirmativeButton.startsSelected = !hasNegativeOption;
        // Five player slots; playerIndex outside 0 to 4 throws here.
        bool[] showForPlayerIndices = new bool[5];
        showForPlayerIndices[confirmationDialogData.playerIndex] = true;
        ShowInternal(null, showForPlayerIndices);
        
        // Repositioned after showing so the grid lays out only the buttons that are active.
        buttonGrid.Reposition();
    }

    private void AffirmativeButtonClicked(int playerIndex)
    {
        HideGUIPopup(false);
        // The entry leaves the queue before its callback runs, so a dialog shown from the callback
        // queues behind any requests still waiting.
        Data data = confirmationDataQueue.Dequeue();
        if (data.onResponse != null) data.onResponse(Response.Affirmative);
        if (data.onFinished != null) data.onFinished();
    }

    private void NegativeButtonClicked(int playerIndex)
    {
        HideGUIPopup(false);
        Data data = confirmationDataQueue.Dequeue();
        if (data.onResponse != null) data.onResponse(Response.Negative);
        if (data.onFinished != null) data.onFinished();
    }
}
