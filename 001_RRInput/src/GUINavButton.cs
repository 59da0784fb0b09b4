/*
 * Shows one entry of the nav bar. Show sets the label and stores the action and input source whose
 * binding the entry displays. It copies the pressable/clickable flags and the click callback, and
 * it reports the button back through the ref ButtonData. While shown, the button re-reads its
 * binding whenever the GUI keyboard bindings change. Reset drops that subscription, clears the
 * callback and deactivates the object.
 */
using BradaNo.Tools;
using BradaNo.Tools.Input;
using UnityEngine;

public class GUINavButton : GUIInteractable, IResetable
{
    [SerializeField]
    private GUIAnimator guiAnimator = null;

    public UIWidget boundsWidget;

    [SerializeField]
    private UILabel label = null;

    [SerializeField]
    private UISprite backgroundSprite = null;

    [SerializeField]
    private GUIInputBindingDisplay bindingDisplay = null;

    private string originalName = null;
    private string inputAction;
    private InputSource inputSource;


    public void Show( string text, ref GUINavBar.ButtonData btnData, bool restoreDefaultsOverride = false )
    {
        // The first name is kept so that Reset can rename the object from it.
        if ( originalName == null )
        {
            originalName = name;
        }

        name = (btnData.isPressable ? "Nav Button - " : "Nav Instruction - ") + btnData.navType;
        label.text = text;

        if ( restoreDefaultsOverride )
        {
            inputAction = "SecondaryNegative";
        }
        else
        {
            inputAction = btnData.inputAction;
        }

        inputSource = btnData.inputSource;
        enabled = true;
        IsPressable = btnData.isPressable;
        IsClickable = btnData.isClickable;

        onClick = btnData.onClick;
        btnData.interactable = this;

        // Removing the handler before adding it keeps one subscription across repeated Shows. The
        // immediate call passes null because the handler ignores its argument.
        SavedDataManager.PlayerSettings.GUIKeybindings_KeyboardChanged -= KeybindingsChangedHandler;
        SavedDataManager.PlayerSettings.GUIKeybindings_KeyboardChanged += KeybindingsChangedHandler;
        KeybindingsChangedHandler( null );

        gameObject.SetActive( true );
        // Anchors are forced so that boundsWidget has its current size when the nav bar measures
        // it right after Show.
        backgroundSprite.ForceAnchorUpdate();
        boundsWidget.ForceAnchorUpdate();
        guiAnimator.GoToState( GUIAnimator.State.Show, true );
    }

    public void Hide()
    {
        Reset();
    }

    public void Reset()
    {
        if ( !IsInitialized )
        {
            Initialize();
        }

        SavedDataManager.PlayerSettings.GUIKeybindings_KeyboardChanged -= KeybindingsChangedHandler;

        name = "Inactive " + originalName;
        onClick = null;
        guiAnimator.GoToState( GUIAnimator.State.Hide, true, true );

        gameObject.SetActive( false );
    }

    /// <summary>
    /// Looks up the display info for the stored action from the provider of the stored input
    /// source, not from the passed bindings.
    /// </summary>
    private void KeybindingsChangedHandler( InputBinding[] keybindings )
    {
        InputProvider provider = GUIInputManager.InputFromSource( inputSource ).provider;
        var bindingDisplayInfo = provider.GetDisplayInfo( inputAction );
        bindingDisplay.UpdateDisplay( bindingDisplayInfo );
    }
}
