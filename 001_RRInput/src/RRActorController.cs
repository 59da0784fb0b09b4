using BradaNo.Tools;
using BradaNo.Tools.Input;
using RRInput;
using UnityEngine;

/// <summary>
/// The input layer of one actor. A player's device (keyboard and mouse or a gamepad) or, for AI and autopilot riders,
/// a writable provider that the AI writes into, feeds the gameplay actions that the bike and the combat controllers
/// read here. The pause key of a player opens the pause menu.
/// </summary>
public class RRActorController : MonoBehaviour {

    [Tooltip("The rigidbody moved when the actor's velocity is set directly (the bike's, when left empty).")]
    public Rigidbody sphere;

    private GameplayInputActions actions;
    private InputSource inputSource = InputSource.Writeable;
    private float rumbleEndTime;
    private float currentRumbleStrength;

    // Stand in for actions that the current provider doesn't bind: never pressed, always zero.
    private readonly IButton unboundButton = new ButtonWritable();
    private readonly IAxis unboundAxis = new AxisWritable(1f);
    private Axis2D unboundAxis2D;

    public RRActor AssociatedActor { get; private set; }
    /// <summary>While false, every action reads as released and zero.</summary>
    public bool AllowInput { get; set; }
    public InputProvider InputProvider { get; private set; }
    /// <summary>The provider AI and scripted driving write into; the actor reads it when its input source is writable.</summary>
    public GameplayWritableProvider AIInputWriter { get; private set; }

    public bool IsControllerRRInitialized { get; private set; }
    public bool IsControllerRRActuated { get; private set; }

    #region Actions

    public Axis2D  Camera               { get { return actions != null && actions.Camera != null ? actions.Camera : UnboundAxis2D; } }
    public IAxis   Steering             { get { return Axis(actions == null ? null : actions.Steering); } }
    public IAxis   Gas                  { get { return Axis(actions == null ? null : actions.Gas); } }
    public IAxis   Reverse              { get { return Axis(actions == null ? null : actions.Reverse); } }
    public IAxis   Brake                { get { return Axis(actions == null ? null : actions.Brake); } }
    public IButton Nitro                { get { return Button(actions == null ? null : actions.Nitro); } }
    public IButton Fire                 { get { return Button(actions == null ? null : actions.Fire); } }
    public IButton AttackLeft           { get { return Button(actions == null ? null : actions.AttackLeft); } }
    public IButton AttackRight          { get { return Button(actions == null ? null : actions.AttackRight); } }
    public IButton Kick                 { get { return Button(actions == null ? null : actions.Kick); } }
    public IButton Deflect              { get { return Button(actions == null ? null : actions.Deflect); } }
    public IButton Grab                 { get { return Button(actions == null ? null : actions.Grab); } }
    public IButton RecenterCamera       { get { return Button(actions == null ? null : actions.RecenterCamera); } }
    public IButton Lookback             { get { return Button(actions == null ? null : actions.Lookback); } }
    public IButton JumpJets             { get { return Button(actions == null ? null : actions.JumpJets); } }
    public IButton Pause                { get { return Button(actions == null ? null : actions.Pause); } }
    public IButton SelectWeaponLeft     { get { return Button(actions == null ? null : actions.SelectWeaponLeft); } }
    public IButton SelectWeaponUp       { get { return Button(actions == null ? null : actions.SelectWeaponUp); } }
    public IButton SelectWeaponRight    { get { return Button(actions == null ? null : actions.SelectWeaponRight); } }
    public IButton SelectWeaponDown     { get { return Button(actions == null ? null : actions.SelectWeaponDown); } }
    public IButton SelectWeaponNext     { get { return Button(actions == null ? null : actions.SelectWeaponNext); } }
    public IButton SelectWeaponPrevious { get { return Button(actions == null ? null : actions.SelectWeaponPrevious); } }
    public IButton SelectWeaponInGroup  { get { return Button(actions == null ? null : actions.SelectWeaponInGroup); } }
    public IButton KickPlayerVoteYes    { get { return Button(actions == null ? null : actions.KickPlayerVoteYes); } }
    public IButton KickPlayerVoteNo     { get { return Button(actions == null ? null : actions.KickPlayerVoteNo); } }
    public IButton OpenScoreMenu        { get { return Button(actions == null ? null : actions.OpenScoreMenu); } }

    private Axis2D UnboundAxis2D {
        get {
            if (unboundAxis2D == null) {
                unboundAxis2D = new Axis2D(new AxisWritable(1f), new AxisWritable(1f));
            }
            return unboundAxis2D;
        }
    }

    private IButton Button(IButton button) {
        return button ?? unboundButton;
    }

    private IAxis Axis(IAxis axis) {
        return axis ?? unboundAxis;
    }

    #endregion

    #region Life cycle

    public bool RRInitializeController(RRActor actor) {
        if (IsControllerRRInitialized) {
            return true;
        }
        AssociatedActor = actor;
        if (InputProvider == null) {
            SetInputSource(actor.IsPlayerControlled ? inputSource : InputSource.Writeable);
        }
        IsControllerRRInitialized = true;
        return true;
    }

    public void RRTeardownController() {
        if (!IsControllerRRInitialized) {
            return;
        }
        RRDeactuateController();
        SavedDataManager.PlayerSettings.GameplayKeybindings_KeyboardChanged -= KeyboardBindingsChanged;
        if (InputProvider != null) {
            InputProvider.DisableRumble();
            InputProvider.Teardown();
        }
        IsControllerRRInitialized = false;
    }

    public void RRActuateController() {
        if (IsControllerRRActuated) {
            return;
        }
        if (sphere == null && AssociatedActor != null && AssociatedActor.Bike != null) {
            sphere = AssociatedActor.Bike.Rigidbody;
        }
        AllowInput = true;
        enabled = true;
        IsControllerRRActuated = true;
    }

    public void RRDeactuateController() {
        if (!IsControllerRRActuated) {
            return;
        }
        AllowInput = false;
        if (InputProvider != null) {
            InputProvider.Reset();
            InputProvider.DisableRumble();
        }
        IsControllerRRActuated = false;
    }

    #endregion

    /// <summary>
    /// Reads the actor's input from this source from now on: the keyboard with the profile's bindings, a gamepad with
    /// the default pad bindings, or (Writeable) the AI writer.
    /// </summary>
    public virtual void SetInputSource(InputSource source) {
        if (InputProvider != null) {
            InputProvider.DisableRumble();
            InputProvider.Teardown();
        }
        SavedDataManager.PlayerSettings.GameplayKeybindings_KeyboardChanged -= KeyboardBindingsChanged;

        inputSource = source;
        actions = new GameplayInputActions();
        InputProvider = InputUtility.GetProvider(source, BindingsFor(source), actions);
        if (InputProvider == null) {
            if (source != InputSource.Writeable) {
                PDLogger.LogWarningFormat(this, "No input provider for {0}; the actor is driven by its writable input.", source);
            }
            inputSource = InputSource.Writeable;
            AIInputWriter = new GameplayWritableProvider(actions);
            InputProvider = AIInputWriter;
        }
        else {
            AIInputWriter = new GameplayWritableProvider(new GameplayInputActions());
            if (source == InputSource.MouseAndKeyboard) {
                SavedDataManager.PlayerSettings.GameplayKeybindings_KeyboardChanged += KeyboardBindingsChanged;
            }
        }
    }

    private static InputBinding[] BindingsFor(InputSource source) {
        if (source == InputSource.Writeable) {
            return new InputBinding[0];
        }
        if (source == InputSource.MouseAndKeyboard) {
            SavedDataManager.PlayerSettings settings = SavedDataManager.CurrentProfileSettings;
            if (settings != null && settings.GameplayKeybindings_Keyboard != null) {
                return settings.GameplayKeybindings_Keyboard;
            }
            return GameplayInputActions.DefaultKeyboardBindings();
        }
        return GameplayInputActions.DefaultJoystickBindings(InputUtility.IsThisASonyGamepad(source));
    }

    private void KeyboardBindingsChanged(InputBinding[] bindings) {
        if (InputProvider != null && inputSource == InputSource.MouseAndKeyboard) {
            InputProvider.Remap(bindings);
        }
    }

    /// <summary>
    /// Shakes the player's gamepad for this long; strengths of overlapping rumbles add up.
    /// </summary>
    public void SetRumble(float duration, float strength) {
        if (InputProvider == null || AssociatedActor == null || !AssociatedActor.IsPlayerControlled) {
            return;
        }
        SavedDataManager.PlayerSettings settings = SavedDataManager.CurrentProfileSettings;
        if (settings != null && !settings.controllerRumble) {
            return;
        }
        float now = Time.unscaledTime;
        currentRumbleStrength = Mathf.Clamp01((now < rumbleEndTime ? currentRumbleStrength : 0f) + strength);
        rumbleEndTime = Mathf.Max(rumbleEndTime, now + duration);
        InputProvider.EnableRumble(currentRumbleStrength, rumbleEndTime - now);
    }

    /// <summary>
    /// Sets the velocity of the body that carries the actor.
    /// </summary>
    public virtual void SetVelocity(Vector3 velocity) {
        if (sphere == null && AssociatedActor != null && AssociatedActor.Bike != null) {
            sphere = AssociatedActor.Bike.Rigidbody;
        }
        if (sphere != null) {
            sphere.velocity = velocity;
        }
    }

    protected virtual void Update() {
        if (InputProvider == null) {
            return;
        }

        if (currentRumbleStrength > 0f && Time.unscaledTime >= rumbleEndTime) {
            currentRumbleStrength = 0f;
            InputProvider.DisableRumble();
        }

        bool isWritable = InputProvider == AIInputWriter;
        if (!AllowInput || (!isWritable && (!RROverseer.IsGameplayModeActive || RROverseer.IsGamePaused))) {
            InputProvider.Reset();
            return;
        }

        InputProvider.UpdateInputProvider();

        if (!isWritable && Pause.Pressed) {
            PauseGame();
        }
    }

    private void PauseGame() {
        if (AssociatedActor == null || !AssociatedActor.IsPlayer || RROverseer.Instance == null) {
            return;
        }
        InputProvider.Reset();
        RROverseer.Instance.SetPauseState(true, AssociatedActor.AssociatedPlayer, 0.25f);
        if (GUIManager.PauseMenu != null) {
            GUIManager.PauseMenu.Show();
        }
    }

    protected virtual void OnDestroy() {
        SavedDataManager.PlayerSettings.GameplayKeybindings_KeyboardChanged -= KeyboardBindingsChanged;
    }
}
