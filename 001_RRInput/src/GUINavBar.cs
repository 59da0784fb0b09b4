/*
 * Builds and lays out a bar of navigation buttons and input hints for the current screen. Show
 * takes one ButtonData per requested entry and skips hidden ones. For each remaining entry it
 * picks the localized label and the pressable/clickable flags from the NavType, chooses whose
 * input bindings to show, and takes a button from one of two pools (pressable buttons or plain
 * instructions). It then writes the completed entry back into the caller's array.
 * RepositionButtons packs the active buttons from left to right and runs again on each display
 * configuration change until Hide. The pools are created on the first Show, so a Hide before any
 * Show does nothing.
 */
using System;
using System.Collections.Generic;
using BradaNo.Tools.Input;
using BradaNo.Tools;
using UnityEngine;

public class GUINavBar : MonoBehaviour
{
    /// <summary>
    /// The kind sets both the label text and, in Show, the interaction. Back, Continue, Retry,
    /// Done, Resume, RestoreDefaults_Instruction, Skip and Leave_Game are pressable and clickable.
    /// The tab and next/previous instructions are clickable only. The Cancel, Select and Toggle
    /// instructions are neither.
    /// </summary>
    public enum NavType
    {
        Back,
        Continue,
        Retry,
        Done,
        Resume,
        Cancel_Instruction,
        Select_Instruction,
        Toggle_Instruction,
        TabLeft_Instruction,
        TabRight_Instruction,
        RestoreDefaults_Instruction,
        Next_Instruction,
        Previous_Instruction,
        Skip,
        Leave_Game
    }

    /// <summary>
    /// Holds one entry's request and its result for Show. Callers supply navType, inputAction,
    /// onClick and shouldBeVisible. Show overwrites isPressable, isClickable and inputSource, and
    /// the assigned button fills interactable; the caller sees all of these through the
    /// written-back array.
    /// </summary>
    public struct ButtonData
    {
        public NavType navType;
        public string inputAction;
        public InputSource inputSource;
        public bool isPressable;
        public bool isClickable;
        public bool shouldBeVisible;
        public BindingDisplayInfo bindingDisplayInfo;
        public GUIInteractable interactable;
        public Action<int> onClick;

        /// <summary>
        /// Starts an entry as visible, neither pressable nor clickable, with mouse-and-keyboard
        /// bindings and no button. MouseAndKeyboard stays as the source if Show cannot choose one.
        /// </summary>
        public ButtonData( NavType navType, string inputAction, Action<int> onClick )
        {
            this.navType = navType;
            this.inputAction = inputAction;
            this.onClick = onClick;

            inputSource = InputSource.MouseAndKeyboard;
            bindingDisplayInfo = new BindingDisplayInfo();
            isPressable = false;
            isClickable = false;
            shouldBeVisible = true;
            interactable = null;
        }
    }


    [SerializeField]
    private GUIAnimator guiAnimator = null;

    [SerializeField]
    private GUINavButton navButtonTemplate = null;

    [SerializeField]
    private GUINavButton navInstructionTemplate = null;

    /// <summary>
    /// Sets the gap before the first button and between neighbouring buttons, in the content
    /// widget's local units.
    /// </summary>
    [SerializeField]
    private float buttonSpacing = 40;

    [SerializeField]
    private UIStretch uiStretch = null;

    [SerializeField]
    private UIAnchor uiAnchor = null;

    [SerializeField]
    private UIWidget contentWidget = null;


    [SerializeField]
    private LocalizedString backText;

    [SerializeField]
    private LocalizedString continueText;

    [SerializeField]
    private LocalizedString retryText;

    [SerializeField]
    private LocalizedString resumeText;

    [SerializeField]
    private LocalizedString doneText;

    [SerializeField]
    private LocalizedString cancelText;

    [SerializeField]
    private LocalizedString selectText;

    [SerializeField]
    private LocalizedString toggleText;

    [SerializeField]
    private LocalizedString tabLeftText;

    [SerializeField]
    private LocalizedString tabRightText;

    [SerializeField]
    private LocalizedString restoreDefaultsText;

    [SerializeField]
    private LocalizedString nextText;

    [SerializeField]
    private LocalizedString previousText;

    [SerializeField]
    private LocalizedString skipText;

    [SerializeField]
    private LocalizedString leaveGameText;
    

    [NonSerialized]
    private bool isInitialized = false;

    [NonSerialized]
    private GameObjectPool<GUINavButton> navButtonPool;

    [NonSerialized]
    private GameObjectPool<GUINavButton> navInstructionPool;

    /// <summary>
    /// Holds the buttons handed out by the latest Show, in display order; RepositionButtons lays
    /// them out in this order.
    /// </summary>
    [NonSerialized]
    private List<GUINavButton> activeNavButtons = new List<GUINavButton>( 6 );


    public void Show( ButtonData[] navButtons, bool[] allowInputForPlayerIndices )
    {
        // The pools exist only after the first Show, and Hide checks the same flag.
        if ( !isInitialized )
        {
            isInitialized = true;

            navButtonPool = new GameObjectPool<GUINavButton>( navButtonTemplate, 5 );
            navInstructionPool = new GameObjectPool<GUINavButton>( navInstructionTemplate, 5 );
        }

        // Any animator state other than Idle is forced to Show before the buttons are rebuilt.
        if ( guiAnimator.CurrentState != GUIAnimator.State.Idle )
        {
            guiAnimator.GoToState( GUIAnimator.State.Show, true );
        }

        // Every pooled button is returned before rebuilding, so repeated Show calls reuse the same
        // objects instead of adding new ones.
        navButtonPool.RecycleAll();
        navInstructionPool.RecycleAll();
        activeNavButtons.Clear();

        for ( int i = 0; i < navButtons.Length; ++i )
        {
            var navData = navButtons[i];

            if ( !navData.shouldBeVisible )
            {
                continue;
            }

            string buttonText;

            switch ( navData.navType )
            {
                case NavType.Back:
                    buttonText = backText.Value;
                    break;
                case NavType.Continue:
                    buttonText = continueText.Value;
                    break;
                case NavType.Retry:
                    buttonText = retryText.Value;
                    break;
                case NavType.Resume:
                    buttonText = resumeText.Value;
                    break;
                case NavType.Done:
                    buttonText = doneText.Value;
                    break;
                case NavType.Cancel_Instruction:
                    buttonText = cancelText.Value;
                    break;
                case NavType.Select_Instruction:
                    buttonText = selectText.Value;
                    break;
                case NavType.Toggle_Instruction:
                    buttonText = toggleText.Value;
                    break;
                case NavType.TabLeft_Instruction:
                    buttonText = tabLeftText.Value;
                    break;
                case NavType.TabRight_Instruction:
                    buttonText = tabRightText.Value;
                    break;
                case NavType.RestoreDefaults_Instruction:
                    buttonText = restoreDefaultsText.Value;
                    break;
                case NavType.Next_Instruction:
                    buttonText = nextText.Value;
                    break;
                case NavType.Previous_Instruction:
                    buttonText = previousText.Value;
                    break;
                case NavType.Skip:
                    buttonText = skipText.Value;
                    break;
                case NavType.Leave_Game:
                    buttonText = leaveGameText.Value;
                    break;
                default:
                    // An unhandled kind logs an error and uses the error message itself as the
                    // label.
                    string message = string.Format( "Unimplemented {0}: {1}", navData.navType.GetType(), navData.navType );
                    buttonText = message;
                    PDLogger.LogError( this, message );
                    break;
            }

            switch ( navData.navType )
            {
                case NavType.Back:
                case NavType.Continue:
                case NavType.Retry:
                case NavType.Done:
                case NavType.Resume:
                case NavType.RestoreDefaults_Instruction:
                case NavType.Skip:
                case NavType.Leave_Game:
                    navData.isPressable = true;
                    navData.isClickable = true;
                    break;
                case NavType.TabLeft_Instruction:
                case NavType.TabRight_Instruction:
                case NavType.Next_Instruction:
                case NavType.Previous_Instruction:
                    navData.isPressable = false;
                    navData.isClickable = true;
                    break;
                default:
                    navData.isPressable = false;
                    navData.isClickable = false;
                    break;
            }

            // The binding source is chosen in steps, and each step runs only if no earlier step
            // chose a source.
            bool chosenInputsource = false;

            // In online mode the locally stored player input source is used, and the per-player
            // flags play no part in choosing the source.
            if ( OnlineMultiplayerController.onlineModeOn )
            {
                navData.inputSource = Manager<RROverseer>.Instance.persistentOnlineData.playerInputSource;
                chosenInputsource = true;
            }
            else
            {
                // Entries 0 to Length-2 of allowInputForPlayerIndices map to players by index; the
                // last entry is handled separately below. If any allowed player is on mouse and
                // keyboard, the entry shows keyboard bindings.
                for ( int j = 0; j < allowInputForPlayerIndices.Length - 1; ++j )
                {
                    if ( allowInputForPlayerIndices[j] && RRGameMode.Current.Players[j].inputSource == InputSource.MouseAndKeyboard )
                    {
                        navData.inputSource = InputSource.MouseAndKeyboard;
                        chosenInputsource = true;
                    }
                }
            }

            // If the final flag is set, the GUI's current input source is shown.
            if ( !chosenInputsource && allowInputForPlayerIndices.Last() )
            {
                navData.inputSource = GUIInputManager.CurrentInput.source;
                chosenInputsource = true;
            }

            if ( !chosenInputsource )
            {
                // Falls back to an allowed player's own source. The loop does not stop at the
                // first match, so the last allowed player wins: flags [false, true, true, false]
                // keep player 2's source.
                for ( int j = 0; j < allowInputForPlayerIndices.Length - 1; ++j )
                {
                    if ( !allowInputForPlayerIndices[j] )
                    {
                        continue;
                    }

                    RRPlayer player = RRGameMode.Current.Players[j];
                    navData.inputSource = player.inputSource;
                    chosenInputsource = true;
                }
            }

            // When no step chooses a source, the entry keeps the inputSource it already held.
            if ( !chosenInputsource )
            {
                PDLogger.LogError( this, "Unable to choose which bindings to show in the nav bar" );
            }

            // Only mouse-and-keyboard entries stay pressable. With any other source the entry
            // becomes an instruction, even when its kind is pressable.
            navData.isPressable &= (navData.inputSource == InputSource.MouseAndKeyboard);

            GUINavButton newNavButton;

            // Pressable entries use the button template's pool, and all others use the instruction
            // template's pool.
            if ( navData.isPressable )
            {
                newNavButton = navButtonPool.GetFree();
            }
            else
            {
                navData.isPressable = false;
                newNavButton = navInstructionPool.GetFree();
            }

            // The restore-defaults entry is recognized by its localized text and shown with the
            // override flag. The override makes the button display the binding of the
            // SecondaryNegative action instead of navData.inputAction.
            if ( buttonText == restoreDefaultsText.Value )
            {
                newNavButton.Show( buttonText, ref navData, true );
            }
            else
            {
                newNavButton.Show( buttonText, ref navData );
            }

            // ButtonData is a struct, so the resolved flags, the source and the assigned
            // interactable reach the caller only through this write-back.
            navButtons[i] = navData;

            // Each player state on the button copies the flag at the same index, so
            // allowInputForPlayerIndices needs at least as many entries as the button has player
            // states.
            for( int j = 0; j <  newNavButton.playerStates.Length; ++j)
            {
                newNavButton.playerStates[j].isAllowed = allowInputForPlayerIndices[j];
            }

            activeNavButtons.Add( newNavButton );
        }

        RepositionButtons();
        // Removing the handler before adding it keeps exactly one subscription however often Show
        // is called; Hide removes it.
        DisplayUtility.DisplayConfigurationChanged -= RepositionButtons;
        DisplayUtility.DisplayConfigurationChanged += RepositionButtons;
    }

    /// <summary>
    /// Disables the active buttons and plays the hide animation. The buttons stay out of their
    /// pools until the next Show recycles them.
    /// </summary>
    public void Hide()
    {
        if ( !isInitialized )
        {
            return;
        }

        DisplayUtility.DisplayConfigurationChanged -= RepositionButtons;

        for ( int i = 0; i < activeNavButtons.Count; ++i )
        {
            activeNavButtons[i].enabled = false;
        }

        guiAnimator.GoToState( GUIAnimator.State.Hide, true );
    }

    /// <summary>
    /// Places the buttons from left to right inside contentWidget. The cursor starts at the
    /// content's left edge plus buttonSpacing. Each button is shifted so that the bottom-left
    /// corner of its boundsWidget, measured in the button's own local space, lands on the cursor;
    /// the cursor then advances by the bounds width plus the spacing. Example: width 800 and
    /// spacing 40 give a start of -360. A button whose bounds start 60 left of its pivot and are
    /// 120 wide goes to x = -300, and the next one starts at -200.
    /// </summary>
    private void RepositionButtons()
    {
        // Stretching and anchoring are refreshed first so that contentWidget.localSize matches the
        // current display.
        uiStretch.UpdateStretching();
        uiAnchor.UpdateAnchoring();

        Vector2 contentSize = contentWidget.localSize;

        float rightX = -( 0.5f * contentSize.x ) + buttonSpacing;

        for ( int i = 0; i < activeNavButtons.Count; ++i )
        {
            Vector3[] navButtonCorners = activeNavButtons[i].boundsWidget.localCorners;
            Vector3 navButtonWorldPosition = activeNavButtons[i].boundsWidget.transform.TransformPoint( navButtonCorners[0] );
            Vector3 navBarPosition = activeNavButtons[i].transform.InverseTransformPoint( navButtonWorldPosition );

            float dX = rightX - navBarPosition.x;
            rightX += activeNavButtons[i].boundsWidget.width + buttonSpacing;

            // The y and z of each button's local position are set to zero.
            activeNavButtons[i].transform.localPosition = dX * Vector2.right;
        }
    }
}
