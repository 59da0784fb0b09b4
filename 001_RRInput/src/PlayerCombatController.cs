using UnityEngine;

/// <summary>
/// Base of the combat scripts that sit on a weapon and let a player use it: the references to the player, his input,
/// his rider and bike, the weapon's rounds (shown on the player's HUD) and the weapon's startup and actuation.
/// </summary>
public abstract class PlayerCombatController : MonoBehaviour {

    [Tooltip("Rounds the weapon starts with (before the player's ammo multiplier).")]
    [SerializeField]
    private int startingRounds = 10;
    [Tooltip("Rounds the weapon starts with in online games.")]
    public int startingRoundsOnline = 10;

    private int remainingRounds;

    [System.NonSerialized] public RRPlayer associatedPlayer;
    [System.NonSerialized] public RRActorController actorController;
    [System.NonSerialized] public RiderAnimScript riderAnimScript;
    [System.NonSerialized] public WeaponBase weapon;
    [System.NonSerialized] public DontHurtYourselfScript dontHurtSelfScript;
    [System.NonSerialized] public GeneralCombatController generalCombatController;
    [System.NonSerialized] public MeleeCombatScript meleeCombatScript;

    protected WeaponSelector weaponSelector;
    protected Rigidbody bikeRigidbody;
    /// <summary>Weapons with endless rounds never run empty.</summary>
    protected bool infiniteAmmo;

    // Tethers and launched projectiles
    protected Vector3 tetherStartPointOffsetFromBikeCenter;
    protected Vector3 tetheredPointLocalPosition;
    protected Vector3 pointForMultiplayerTether;
    protected Vector3 grenadePhysProjectileInitForce;

    public int StartingRounds {
        get { return startingRounds; }
        set { startingRounds = value; }
    }

    public int RemainingRounds {
        get { return remainingRounds; }
        protected set {
            remainingRounds = Mathf.Max(0, value);
            UpdateAmmoDisplay();
        }
    }

    public bool IsWeaponStartedUp { get; private set; }
    public bool IsWeaponEmpty { get { return !infiniteAmmo && remainingRounds <= 0; } }
    public bool IsPlayerCombatControllerRRActuated { get; private set; }

    public void RRActuatePlayerCombatController() {
        if (IsPlayerCombatControllerRRActuated) {
            return;
        }
        weapon = GetComponent<WeaponBase>();
        IsPlayerCombatControllerRRActuated = true;
    }

    public virtual void RRDeactuatePlayerCombatController() {
        if (!IsPlayerCombatControllerRRActuated) {
            return;
        }
        StopAllCoroutines();
        enabled = false;
        IsPlayerCombatControllerRRActuated = false;
    }

    /// <summary>
    /// Links the weapon to the player who picked it: his input, rider, bike and combat scripts.
    /// </summary>
    public void SetImportantReferences(RRPlayer player) {
        associatedPlayer = player;
        if (weapon == null) {
            weapon = GetComponent<WeaponBase>();
        }
        if (player == null || player.actor == null) {
            return;
        }
        RRActor actor = player.actor;
        actorController = actor.ActorController;
        riderAnimScript = actor.RiderAnim;
        weaponSelector = actor.UnchangingElements.myWeaponSelectScript;
        dontHurtSelfScript = actor.UnchangingElements.myDontHurtSelfScript;
        generalCombatController = actor.UnchangingElements.myGeneralCombatScript;
        meleeCombatScript = actor.UnchangingElements.myMeleeCombatScript;
        bikeRigidbody = actor.Bike.Rigidbody;
    }

    /// <summary>
    /// Called each time the weapon is drawn. The rounds are set by the subclasses the first time.
    /// </summary>
    public virtual void StartupWeapon() {
        if (weapon == null) {
            weapon = GetComponent<WeaponBase>();
        }
        IsWeaponStartedUp = true;
        UpdateAmmoDisplay();
    }

    /// <summary>
    /// The attack in progress was interrupted (the rider was hit, grabbed or knocked off).
    /// </summary>
    public virtual void CurrentMoveCancelled() {
    }

    public void DecrementRoundsRemaining() {
        if (infiniteAmmo) {
            return;
        }
        RemainingRounds = remainingRounds - 1;
    }

    /// <summary>
    /// Fills the weapon back up to the rounds a fresh one starts with.
    /// </summary>
    public void RefillAmmoToInitAmmo(int initialRounds) {
        float multiplier = associatedPlayer != null && associatedPlayer.stats != null ? associatedPlayer.stats.AmmoMultiplier : 1f;
        RemainingRounds = Mathf.Max(remainingRounds, Mathf.CeilToInt(initialRounds * multiplier));
    }

    /// <summary>
    /// Throws the weapon away when it has no rounds left.
    /// </summary>
    public void DropWeaponIfEmpty() {
        if (IsWeaponEmpty && weaponSelector != null && weaponSelector.currentWeaponSelected == weapon) {
            weaponSelector.DropCurrentlySelectedOutOfAmmoWeaponFromInventory();
        }
    }

    public void ShiftPhysicalWeaponToAppropriateHand(MeleeCombatScript.AttackSide side) {
        if (weaponSelector == null || weaponSelector.currentWeaponSelected == null) {
            return;
        }
        if (side == MeleeCombatScript.AttackSide.LEFT) {
            weaponSelector.PutPhysicalWeaponInLeftHand();
        }
        else {
            weaponSelector.PutPhysicalWeaponInRightHand();
        }
    }

    private void UpdateAmmoDisplay() {
        if (!IsWeaponStartedUp || associatedPlayer == null || associatedPlayer.rrHUD == null || associatedPlayer.actor == null
            || !associatedPlayer.actor.IsPlayerControlled || weaponSelector == null || weaponSelector.currentWeaponSelected != weapon) {
            return;
        }
        associatedPlayer.rrHUD.UpdateAmmoAmount(infiniteAmmo ? "\u221e" : remainingRounds.ToString());
    }
}
