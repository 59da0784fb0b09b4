using BradaNo.Tools;
using System;
using UnityEngine;

/// <summary>
/// Controls a popup. Has a transition in, out, and can be put into interactive mode on the transition completion.
/// GUI popup's should centralize all the functionality that was being done in GUIManager.
/// </summary>
[RequireComponent(typeof(TransitionIntoView))]
[RequireComponent(typeof(TweenAlpha))]
public class GUIPopup : MonoBehaviour
{
    #region Inspector Members

    //Components
    [SerializeField]
    protected TransitionIntoView transitionScript;
    [SerializeField]
    protected UIPanel panel;

    #endregion // Inspector Members

    private GUIInteractable[] interactables;
    public GUIInteractable[] Interactables { get { if (interactables == null) { interactables = GetComponentsInChildren<GUIInteractable>(true); } return interactables; } }
    public static readonly bool[] SystemInputOnly = { false, false, false, false, true };
    public static readonly bool[] NoInput = { false, false, false, false, false };
    public static readonly bool[] AllInput = { true, true, true, true, true };

    /// <summary>
    /// Called by the button that shows this popup.
    /// </summary>
    protected Action onHideCallback;
    public static GUIPopup CurrentPopup { get; protected set; }
    /// <summary>
    /// Animates the alpha of the panel.
    /// </summary>
    protected AnimatedFloat panelAlpha;
    private Coroutine transitionCompleteCoroutine = null;
    private bool isInitialized = false;

    /// <summary>
    /// Called by Unity
    /// </summary>
    private void OnValidate()
    {
        PDValidate.IsNotNull(transitionScript, "TransitionScript is missing", this);
        PDValidate.IsNotNull(panel, "UIPanel is missing", this);
        enabled = false;
    }

    /// <summary>
    /// Called by Unity
    /// </summary>
    private void Reset()
    {
        OnValidate();
    }

    /// <summary>
    /// Shows the popup with an optional animation duration 
    /// </summary>
    protected virtual void ShowInternal(Action onHide, bool[] allowInputForPlayerIndices, bool fast = false)
    {
        // If we are already current, don't show. We don't want to animate the timer on top of an animating timer!
        if (CurrentPopup == this)
        {
            return;
        }

        onHideCallback = onHide;

        if (!(this is GUIMenu))
        {
            CurrentPopup = this;
        }

        // Push ourselves onto the input queue. All input will go to us.
        GUIInputManager.PushSelectionLayer(this, allowInputForPlayerIndices);
        gameObject.SetActive(true);

        if (Time.unscaledDeltaTime >= 0.5f)
        {
            PDLogger.LogWarning(this, "Starting tweening when Time.unscaledDeltaTime is very large. This will cause tweening to hiccup.");
        }

        if (transitionCompleteCoroutine != null)
        {
            MonoBehaviourProxy.HaltCoroutine(transitionCompleteCoroutine);
            transitionCompleteCoroutine = null;
        }

        float duration = fast ? 0.3f : 0.5f;
        // ignore fast setting for loading screen 
        if (this is LoadingScreen)
        {
            duration = this.panelAlpha.Duration;
        }

        panelAlpha.Duration = duration;
        panelAlpha.Target = 1;
        transitionScript.CancelCurrentTransition();
        transitionScript.Transition(duration);

        DisplayUtility.DisplayConfigurationChanged += DisplayConfigurationChangedHandler;
    }

    /// <summary>
    /// Hides the popup with an optional animation duration 
    /// </summary>
    public virtual void HideGUIPopup(bool fast = false)
    {
        if (CurrentPopup == this)
        {
            CurrentPopup = null;
        }

        GUIInputManager.SelectionLayer selectionLayer = GUIInputManager.CurrentSelectionLayer;
        if (selectionLayer == null || selectionLayer.popup != this)
        {
            PDLogger.LogWarningFormat(this, "'{0}' is trying to pop the selection layer, but it is not the current popup. Bug?", name);
        }
        GUIInputManager.PopSelectionLayer();

        DisplayUtility.DisplayConfigurationChanged -= DisplayConfigurationChangedHandler;

        if (onHideCallback != null)
        {
            Action hide = onHideCallback;
            onHideCallback = null;
            hide();
        }

        if (transitionCompleteCoroutine != null)
        {
            MonoBehaviourProxy.HaltCoroutine(transitionCompleteCoroutine);
            transitionCompleteCoroutine = null;
        }

        float duration = fast ? 0.3f : 0.5f;
        // ignore fast setting for loading screen 
        if (this is LoadingScreen)
        {
            duration = this.panelAlpha.Duration;
        }

        panelAlpha.Duration = duration;
        panelAlpha.Target = 0;
    }

    /// <summary>
    /// Called when the popup show transition is complete.
    /// </summary>
    protected virtual void GUIPopupShowCompleted() { }

    protected virtual void GUIPopupHideCompleted()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by Initializable. 
    /// </summary>
    public void InitializeGUIPopup()
    {
        if (isInitialized)
        {
            return;
        }
        AttemptInitializeGUIPopup();
        isInitialized = true;
    }

    /// <summary>
    /// Called by inheritors so that they can gaurentee all of their collider, widget, etc. references are loaded before their InitializeGUIPopup is called.
    /// </summary>
    protected virtual void AttemptInitializeGUIPopup()
    {
        panelAlpha = new AnimatedFloat(panel.alpha, alpha =>
        {
            panel.alpha = alpha;

            if (isInitialized && panelAlpha.Value == panelAlpha.Target)
            {
                if (transitionCompleteCoroutine != null)
                {
                    MonoBehaviourProxy.HaltCoroutine(transitionCompleteCoroutine);
                    transitionCompleteCoroutine = null;
                }

                // They may have 'changed their mind' since this has been called (and the alpha value fully animated), so let's not trigger pop/show if they did.
                if (panelAlpha.Target == 0)
                {
                    transitionCompleteCoroutine = MonoBehaviourProxy.ExecuteAfterFrames(1, GUIPopupHideCompleted);
                }
                else if (panelAlpha.Target == 1)
                {
                    transitionCompleteCoroutine = MonoBehaviourProxy.ExecuteAfterFrames(1, GUIPopupShowCompleted);
                }
            }
        }, 0.5f);


        for (int i = 0; i < Interactables.Length; i++)
        {
            Interactables[i].Initialize();
        }
        SetInteractive(false);
        panelAlpha.Value = 0;
        GUIPopupHideCompleted();
    }

    /// <summary>
    /// The main GUI manager has changed the GUI mode.
    /// </summary>
    public virtual void SetGUIMode(GUIManager.GUIMode guiMode)
    {
        // If online multiplayer is on, don't allow any gui changes like main menus or gameplay. Keep it always on
        if (OnlineMultiplayerController.onlineModeOn)
        {
            return;
        }

        switch (guiMode)
        {
            case GUIManager.GUIMode.None:
                break;
            case GUIManager.GUIMode.MainMenu:
                if (!(this is LoadingScreen))
                {
                    gameObject.SetActive(false);
                }
                break;
            case GUIManager.GUIMode.Gameplay:
            case GUIManager.GUIMode.Disabled:
                if (CurrentPopup != this && GUIMenu.CurrentMenu != this && !panelAlpha.IsAnimating)
                {
                    gameObject.SetActive(false);
                }
                break;
            default:
                PDLogger.LogErrorFormat(this, "Unimplemented {0}: {1}", guiMode.GetType(), guiMode);
                break;
        }
    }

    /// <summary>
    /// Sets the popup's interactive status.
    /// </summary>
    public virtual void SetInteractive(bool isInteractive)
    {
        //Disable us.
        enabled = isInteractive;

        if (Interactables == null || Interactables.Length == 0)
        {
            return;
        }

        //Disable all buttons.
        for (int i = 0; i < Interactables.Length; i++)
        {
            Interactables[i].enabled = isInteractive;
        }
    }

    protected void ButtonLayoutChanged()
    {
        interactables = null;
    }

    protected void DisplayConfigurationChangedHandler()
    {
        //If we have a TransitionIntoView, update its target.
        transitionScript.Transition(0.5f, true);
    }
}
