/*
 * Manages one actor's weapon inventory. It acquires pooled weapon instances, sorts them into four
 * HUD slot lists, chooses the active weapon, places each weapon's physical model on the rider's
 * body or hand, and drops or destroys weapons. A caller runs RRInitializeWeaponSelector with an
 * actor before RRActuateWeaponSelector, which enables per-frame input polling for players and
 * picks the starting weapon; RRDeactuateWeaponSelector stops it again. Pickups enter through
 * AttemptToAcquireNewWeapon, which adds to a slot list and rebuilds the flat allWeaponsInInventory
 * array from the lists, while input handlers and AttemptWeaponSelectionChange route weapon
 * switches into ChangeCurrentWeaponSelected. That method sets up HUD, camera, animation and combat
 * controllers differently for local humans, network-controlled actors and AI, and online it
 * reports choices to the server as indexes into the overseer's AllWeapons list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using BradaNo.Tools;

public class WeaponSelector : MonoBehaviour {

    /// <summary>
    /// Set by RRInitializeWeaponSelector and cleared by RRTeardownWeaponSelector. Most methods read
    /// it directly, so they need initialization to have run first; HolsterPhysicalWeaponObject and
    /// the drop code are among the few that check it for null.
    /// </summary>
    private RRActor associatedActor;
    /// <summary>
    /// Makes SelectWeaponToStartMissionWith use SelectInitialWeapon only on its first call; later
    /// calls reselect from the current slot list instead.
    /// </summary>
    private bool selectedInitialWeaponOnFirstSceneStartup = false;
    /// <summary>
    /// In the AI branch of ChangeCurrentWeaponSelected, this zone's GameObject and component are
    /// switched on only when the chosen weapon is a ProjectileWeaponBase. RRDeactuateWeaponSelector
    /// disables the component.
    /// </summary>
    [Tooltip("The triggerzone used for AI's with guns to detect targets that are within its weapon range.")]
    public AIProjectileTargetFinderZone DetectZoneForAIProjectileWeapons;
    [Tooltip("When weapons are instantiated, they'll be here. Their child trigger boxes will therefore be in the correct location for doing melee attacks.")]
    [SerializeField] private Transform weaponStandardTransform;

    /// <summary>
    /// The four HUD slot lists, addressed as slot ids 0 to 3. Each holds spawned instances, capped
    /// at MaxWeaponsInAnyOneHUDPosition where the cap check applies, and element 0 of a list is the
    /// weapon that selecting the list picks. For players, RRInitializeWeaponSelector replaces them
    /// with new empty lists.
    /// </summary>
    public List<WeaponBase> slotZeroWeaponsList;
    public List<WeaponBase> slotOneWeaponsList;
    public List<WeaponBase> slotTwoWeaponsList;
    public List<WeaponBase> slotThreeWeaponsList;
    /// <summary>
    /// Id of the slot list the current weapon was chosen from. AttemptWeaponSelectionChange
    /// compares it with the pressed slot to decide whether a press rotates that list.
    /// </summary>
    public int IDofWeaponListCurrentlySelected { get; private set; }
    /// <summary>
    /// Separate from associatedActor.RiderAttributes. Parts of the holster and hand placement code
    /// read attach points from this field, so it has to be assigned before weapons are holstered or
    /// drawn.
    /// </summary>
    [System.NonSerialized] public RRRiderAttributes riderAttributes;

    /// <summary>
    /// Four slot lists of MaxWeaponsInAnyOneHUDPosition each give 4 × 4 = 16, so the rebuild in
    /// AcquireNewWeapon fits the array whenever the per-slot cap holds.
    /// </summary>
    public const int MaxWeaponCount = 16;
    /// <summary>
    /// Flat inventory of spawned weapons. AcquireNewWeapon refills it from slot zero's list, then
    /// one, two and three, packed from index 0. Drops null entries in place without repacking, so
    /// holes can appear until the next acquisition.
    /// </summary>
    public WeaponBase[] allWeaponsInInventory = new WeaponBase[MaxWeaponCount];
    private const int MaxWeaponsInAnyOneHUDPosition = 4;

    /// <summary>
    /// Used when RiderAttributes.DEBUG_IsOptimized is false: the weapon is parented to each
    /// transform's parent and given its world pose. MakePhysicalWeaponKinematicAndPutInRightHand
    /// compares against these parents to tell whether the weapon is already in a hand.
    /// </summary>
    [System.NonSerialized] public Transform leftHandWeaponTransform;
    [System.NonSerialized] public Transform rightHandWeaponTransform;
    [System.NonSerialized] public RiderAnimScript riderAnimationScript;
    /// <summary>
    /// The weapon in use. It is null before the first selection, after Disarmed, and after
    /// ShutdownWeaponUnifiedBehavior shuts it down while a GeneralCombatController exists.
    /// </summary>
    [System.NonSerialized] public WeaponBase currentWeaponSelected;
    [System.NonSerialized] public bool useHandsAsWeapon;

    #region UnityCalls

    /// <summary>
    /// IsWeaponSelectorRRActuated is false unless actuation already ran, so the component starts
    /// disabled and Update does nothing. RRActuateWeaponSelector sets enabled back to true only for
    /// players, which keeps per-frame input polling off for AI actors.
    /// </summary>
    void Awake() {
        enabled &= IsWeaponSelectorRRActuated;
    }

    void Update() {
        // Input is ignored while the actor has no bike and while it is knocked off it. The three
        // handlers run in this order each frame, so a slot button, a scroll and a group press in
        // the same frame can each trigger a switch.
        if(associatedActor.Bike == null) {
            return;
        }
        if(!associatedActor.Bike.IsKnockedOffBike) {
            GetButtonPressWeaponChangeInputs();
            GetScrollWheelWeaponChangeInputs();
            GetSelectWeaponInGroupChangeInputs();
        }
    }

    #endregion

    #region PD_LIFECYCLE
    /// <summary>
    /// True from RRInitializeWeaponSelector until RRTeardownWeaponSelector.
    /// </summary>
    public bool IsWeaponSelectorRRInitialized { get; private set; }
    /// <summary>
    ///     Initialize variables, cache components, and do things which only require an actor. 
    /// </summary>
    public bool RRInitializeWeaponSelector(RRActor actor){
        // Repeat calls return true without touching state. The loop hands the actor to weapons
        // already in the array when initialization runs, before any are acquired.
        if(IsWeaponSelectorRRInitialized) { return true; }
        associatedActor = actor;
        for(int i = 0; i < allWeaponsInInventory.Length; i++) {
            if(allWeaponsInInventory[i] != null) {
                allWeaponsInInventory[i].associatedActor = actor;
            }
        }
        // Only players get fresh lists, so any slot list contents on a player's component are
        // discarded here; AI actors keep whatever their lists hold.
        if(associatedActor.IsPlayer) {
            slotZeroWeaponsList = new List<WeaponBase>();
            slotOneWeaponsList = new List<WeaponBase>();
            slotTwoWeaponsList = new List<WeaponBase>();
            slotThreeWeaponsList = new List<WeaponBase>();
        }
        IsWeaponSelectorRRInitialized = true;
        return true;
    }
    /// <summary>
    ///     Revert changes from RRInitialize.
    /// </summary>
    public bool RRTeardownWeaponSelector(){
        // Only clears the actor reference and the flag; weapons, slot lists and the current
        // selection stay as they are.
        if(!IsWeaponSelectorRRInitialized) { return true; }
        associatedActor = null;
        IsWeaponSelectorRRInitialized = false;
        return true;
    }

    /// <summary>
    /// True from RRActuateWeaponSelector until RRDeactuateWeaponSelector; Awake also reads it to
    /// decide whether the component starts enabled.
    /// </summary>
    public bool IsWeaponSelectorRRActuated { get; private set; }
    /// <summary>
    ///     This function should activate this this component's actuated state and actually *do* things
    ///     after RRInitialize. Turning off 'per tick' calls is a good start. This should also be the
    ///     first thing called in play, calling pre-init functions such as caching references.
    ///     Idempotent.
    /// </summary>
    public bool RRActuateWeaponSelector(){
        // Needs RRInitializeWeaponSelector first, since associatedActor is read at once. For
        // players it re-enables the component switched off in Awake. It applies the quick race
        // weapon level before picking a starting weapon, so the selection sees the swapped
        // weapons, then calls SelectWeaponToStartMissionWith.
        if(IsWeaponSelectorRRActuated) { return true; }

        if(associatedActor.IsPlayer) {
            enabled = true;

            if(RRGameMode.Current is RRGameMode_QuickRace) {
                RRGameMode_QuickRace currentQuickRaceData = (RRGameMode.Current as RRGameMode_QuickRace);
                ChangeAllWeaponLevels(currentQuickRaceData.CurrentMissionReference.QuickRaceWaaponLevel);
            }
            SelectWeaponToStartMissionWith();
        }


        // Every non-null inventory weapon is actuated, for players and AI alike, after the
        // player-only starting selection.
        for(int i = 0; i < allWeaponsInInventory.Length; i++) {
            if(allWeaponsInInventory[i] == null) {
                continue;
            }
                allWeaponsInInventory[i].RRActuateWeapon();
        }


        IsWeaponSelectorRRActuated = true;
        return true;
    }
    
    /// <summary>
    /// Levels are 1-based: a level maps to index level − 1 within a weapon group. A level of zero
    /// or below leaves the inventory unchanged.
    /// </summary>
    public void ChangeAllWeaponLevels(int newLevel) {
        if(newLevel <= 0) {
            return;
        }
        List<WeaponBase> weaponsToChangeTo = new List<WeaponBase>();
        List<WeaponBase> weaponsThatWillBeRemoved = new List<WeaponBase>();
        // Each inventory weapon is checked against the groups in order, and only the first group
        // containing it counts. Example: in a group of three, a weapon at index 0 with newLevel 2
        // is queued for removal and group entry 1 is queued to replace it. With newLevel 5 the
        // index is capped at 2, so even a weapon already at index 2 is removed and the same prefab
        // re-acquired.
        for(int i = 0; i < allWeaponsInInventory.Length; i++) {
            if(allWeaponsInInventory[i] == null) {
                continue;
            }
            for(int j = 0; j < Manager<RROverseer>.Instance.GeneralData.WeaponGroups.Count; j++) {
                WeaponGroup weaponGroup = Manager<RROverseer>.Instance.GeneralData.WeaponGroups[j];
                if(weaponGroup.IsWeaponInThisGroup(allWeaponsInInventory[i]) && weaponGroup.weaponsInGroup.IndexOf(allWeaponsInInventory[i]) != newLevel - 1) {
                    weaponsThatWillBeRemoved.Add(allWeaponsInInventory[i]);
                    weaponsToChangeTo.Add(weaponGroup.weaponsInGroup[Mathf.Min(weaponGroup.weaponsInGroup.Length - 1, newLevel - 1)]);
                    break;
                }
            }
        }
        // All removals run before any acquisition, so the freed array entries and slot-list places
        // are available when the replacements come in. The replacements go through the normal
        // pickup path with its GUI message.
        foreach(WeaponBase weap in weaponsThatWillBeRemoved) {
                DropAWeaponFromInventory(allWeaponsInInventory.IndexOf(weap));
        }
        foreach(WeaponBase weap in weaponsToChangeTo) {
                AttemptToAcquireNewWeapon(weap, true);
        }
    }
    /// <summary>
    ///     This function should deactivate this this component's actuated state and stop doing things
    ///     after RRActuate. Turning off 'per tick' calls is a good start. This should also be the
    ///     first thing called in play, calling pre-init functions such as caching references.
    ///     Idempotent.
    /// </summary>
    public bool RRDeactuateWeaponSelector(){
        if(!IsWeaponSelectorRRActuated) { return true; }

        StopAllCoroutines();
        enabled = false;
        if(DetectZoneForAIProjectileWeapons != null) { 
            DetectZoneForAIProjectileWeapons.enabled = false;
        }
        for(int i = 0; i < allWeaponsInInventory.Length; i++) {
            if(allWeaponsInInventory[i] == null) {
                continue;
            }
            allWeaponsInInventory[i].RRDeactuateWeapon();
        }
        IsWeaponSelectorRRActuated = false;
        return true;
    }

    #endregion

    /// <summary>
    ///     Entry function for accepting new weapons. Attempts to acquire a new, specific weapon.
    /// </summary>
    /// <param name="newWeaponPrefabAcquired"> The prefab of the weapon to select. </param>
    /// <param name="guiMessage"> Whether or not a message will display in the gui. </param>
    public void AttemptToAcquireNewWeapon(WeaponBase newWeaponPrefabAcquired, bool guiMessage = true) {
        // Callers pass prefabs; AcquireNewWeapon spawns the instance that is actually stored.
        if(newWeaponPrefabAcquired == null) {
            Debug.LogWarning("Attempting to acquire a null weapon. Ignoring.", gameObject);
            return;
        }
        // The inventory counts as full only when none of the 16 entries is null. A single hole,
        // even one left by a drop, lets the weapon through to AcquireNewWeapon.
        bool weaponInventoryIsFull = true;
        for(int i = 0; i < allWeaponsInInventory.Length; i++) {
            if(allWeaponsInInventory[i] == null) {
                weaponInventoryIsFull = false;
            }
        }
        //---Will attempt to refill ammo for owned weapons if weapon inventory is full------------------------------------------------------
        if(weaponInventoryIsFull) {
            // On a full inventory only players gain anything, and only when a weapon with the same
            // WeaponName is already owned: its ammo is topped up. Otherwise the pickup is ignored
            // without a message.
            if(associatedActor.IsPlayer) {
                if(IsWeaponInInventory(newWeaponPrefabAcquired)) {
                    AttemptToRefillAmmoOfWeaponInInventory(newWeaponPrefabAcquired);
                }
            }
        }
        //----------------------------------------------------------------------------------------------------------------------------------
        else {
            AcquireNewWeapon(newWeaponPrefabAcquired, guiMessage);
        }
    }

    /// <summary>
    /// Matches by WeaponName rather than by reference, because the inventory holds spawned
    /// instances while callers pass prefabs. The refill amount is the incoming weapon's
    /// StartingRounds when it has a PlayerCombatController, else the owned weapon's own
    /// StartingRounds. Owned weapons without the controller are skipped.
    /// </summary>
    private void AttemptToRefillAmmoOfWeaponInInventory(WeaponBase weaponTypeToRefill) {
        for(int i = 0; i < allWeaponsInInventory.Length; i++) {
            if(allWeaponsInInventory[i] == null) {
                continue;
            }
            if(allWeaponsInInventory[i].WeaponName == weaponTypeToRefill.WeaponName) {
                PlayerCombatController weaponInventoryPCC = allWeaponsInInventory[i].GetComponent<PlayerCombatController>();
                if(weaponInventoryPCC != null) {
                    int startingRounds = weaponInventoryPCC.StartingRounds;
                    PlayerCombatController incopingWeaponPCC = weaponTypeToRefill.GetComponent<PlayerCombatController>();
                    if(incopingWeaponPCC != null) {
                        startingRounds = incopingWeaponPCC.StartingRounds;
                    }
                    weaponInventoryPCC.RefillAmmoToInitAmmo(startingRounds);
                }
            }
        }
    }

    /// <summary>
    /// An already-owned weapon (same WeaponName) only gets an ammo refill. A new one is spawned
    /// from the pool and added to the slot list named by its hudInventoryLocation. It is then
    /// actuated, holstered and parented under this object, and the flat array is rebuilt from the
    /// four lists.
    /// </summary>
    public void AcquireNewWeapon(WeaponBase newWeaponPrefabAcquired, bool guiMessage) {
        if(!IsWeaponInInventory(newWeaponPrefabAcquired)) {
            WeaponBase weaponGotten;
            List<WeaponBase> weaponListWereSwitchingTo;


            // The default case yields no list, so hudInventoryLocation has to be one of the four
            // slot values for the steps below.
            switch (newWeaponPrefabAcquired.hudInventoryLocation){
                case WeaponBase.WeaponHUDInventoryLocation.SLOT_ZERO:
                    weaponListWereSwitchingTo = slotZeroWeaponsList;
                    break;
                case WeaponBase.WeaponHUDInventoryLocation.SLOT_ONE:
                    weaponListWereSwitchingTo = slotOneWeaponsList;
                    break;
                case WeaponBase.WeaponHUDInventoryLocation.SLOT_TWO:
                    weaponListWereSwitchingTo = slotTwoWeaponsList;
                    break;
                case WeaponBase.WeaponHUDInventoryLocation.SLOT_THREE:
                    weaponListWereSwitchingTo = slotThreeWeaponsList;
                    break;
                default:
                    weaponListWereSwitchingTo = null;
                    break;
            }
            // The per-slot cap of four applies to every actor offline. Online it applies only to
            // actors controlled by this computer; network-controlled actors accept the weapon
            // whatever the slot count.
            if(!OnlineMultiplayerController.onlineModeOn) {
                if(weaponListWereSwitchingTo.Count >= MaxWeaponsInAnyOneHUDPosition) { //Cannot add any more weapons to the HUD inventory, because one of the lists has become maxed out.
                    Debug.Log("Weapon could not be added to inventory because appropriate slot on our HUD is full!");
                    return;
                }
            }else if(OnlineMultiplayerController.onlineModeOn) {
                if(associatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER) {
                    if(weaponListWereSwitchingTo.Count >= MaxWeaponsInAnyOneHUDPosition) { //Cannot add any more weapons to the HUD inventory, because one of the lists has become maxed out.
                        Debug.Log("Weapon could not be added to inventory because appropriate slot on our HUD is full!");
                        return;
                    }
                }
            }
            // The pooled instance is what gets stored and set up; the prefab is used afterwards
            // only for its HUD icon.
            weaponGotten = Manager<RRSpawnPool>.Instance.Spawn(newWeaponPrefabAcquired, true) as WeaponBase;
            weaponListWereSwitchingTo.Add(weaponGotten); //Adding weapon to our HUD inventory
            // The pickup message goes only to a local human, and only when guiMessage is true.
            // Online that means a locally controlled non-AI actor; offline it means any player.
            if(OnlineMultiplayerController.onlineModeOn) {
                if(associatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER && !associatedActor.IsOnlineAI) {
                    if(guiMessage) {
                        associatedActor.AssociatedPlayer.rrHUD.DisplayNewGotWeaponAcquiredMessage(newWeaponPrefabAcquired.HUDIconSelected);
                    }
                }
            }
            else if(associatedActor.IsPlayer) {
                if(guiMessage) {
                    associatedActor.AssociatedPlayer.rrHUD.DisplayNewGotWeaponAcquiredMessage(newWeaponPrefabAcquired.HUDIconSelected);
                }
            }

            weaponGotten.associatedActor = associatedActor; //assigning it our associated actor...in case it wasn't in our inventory and assigned already

            // Holstering right after actuation puts the physical model on its stow spot. Every
            // weapon except ON_HAND ones is then deactivated, so only ON_HAND weapons stay visible
            // while not selected.
            weaponGotten.RRActuateWeapon();
            HolsterPhysicalWeaponObject(weaponGotten);
            if(weaponGotten.weaponStowSpot != WeaponBase.WeaponStowSpots.ON_HAND) { 
                weaponGotten.gameObject.SetActive(false);  //~~~~~~~~~~~ Spawn system will handle turning ON the weapon ~~~~~~~~~~~~~~~
            }

            // Clearing and refilling keeps array order equal to slot order. Example: slot zero
            // holds [A], slot one [B, C] and slot three [D], so the array becomes A, B, C, D
            // followed by twelve nulls. Anything that was in the array but in none of the lists is
            // no longer referenced by it.
            int weaponPrefabPosition = 0;

            for(int i = 0; i < allWeaponsInInventory.Length; i++) {
                allWeaponsInInventory[i] = null;
            }
            //Need to update our entire complete inventory data with this new one
            //We add them back into compile list in a specific order. This way we maintain consistent order when we choose new inventory weapons.
            for(int i = 0; i < slotZeroWeaponsList.Count; i++) {
                allWeaponsInInventory[weaponPrefabPosition] = slotZeroWeaponsList[i];
                weaponPrefabPosition++;
            }
            for(int i = 0; i < slotOneWeaponsList.Count; i++) {
                allWeaponsInInventory[weaponPrefabPosition] = slotOneWeaponsList[i];
                weaponPrefabPosition++;
            }
            for(int i = 0; i < slotTwoWeaponsList.Count; i++) {
                allWeaponsInInventory[weaponPrefabPosition] = slotTwoWeaponsList[i];
                weaponPrefabPosition++;
            }
            for(int i = 0; i < slotThreeWeaponsList.Count; i++) {
                allWeaponsInInventory[weaponPrefabPosition] = slotThreeWeaponsList[i];
                weaponPrefabPosition++;
            }

            // The weapon root, not its physical model, is moved here and parented to this
            // transform, so its child trigger boxes follow the actor. A missing standard transform
            // only logs a warning and leaves the weapon where the pool put it.
            if(weaponStandardTransform != null) { //Have weapon moved to the proper place for melee attacks
                weaponGotten.transform.position = weaponStandardTransform.position;
                weaponGotten.transform.rotation = weaponStandardTransform.rotation;
            } else {
                PDLogger.LogWarning(this, "Weapon standard transform not found for actor " + associatedActor.name + "! You need to set this up in the weapon selection script!");
            }
            weaponGotten.transform.parent = transform;

            // HUD refresh and the acquired-weapon notification happen in the same local-human
            // cases as the pickup message, whatever guiMessage is. The icon blink happens for
            // offline players only.
            if(OnlineMultiplayerController.onlineModeOn) {
                if(associatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER && !associatedActor.IsOnlineAI) {
                    associatedActor.AssociatedPlayer.rrHUD.UpdateWeaponsInventoryDisplay(IDofWeaponListCurrentlySelected);
                    associatedActor.AssociatedPlayer.NotifyPlayerWeaponWasAcquired(weaponGotten);
                }
            }
            else if(associatedActor.IsPlayer) {
                associatedActor.AssociatedPlayer.rrHUD.UpdateWeaponsInventoryDisplay(IDofWeaponListCurrentlySelected); //refresh our visible actor weapons

                associatedActor.AssociatedPlayer.NotifyPlayerWeaponWasAcquired(weaponGotten); //tell the player game session script that we got new weapons in case we need to activate certain pipebombs

                //This makes the actual weapon icon blink blue when you get a new weapon prefab that you didn't have already.
                associatedActor.AssociatedPlayer.rrHUD.MakeWeaponIconBlink(weaponGotten);
            }
        } else {
            AttemptToRefillAmmoOfWeaponInInventory(newWeaponPrefabAcquired);
        }
    }

    /// <summary>
    /// Compares WeaponName, so any instance or prefab with the same name counts as owned. For an
    /// online local player, a match also copies startingRoundsOnline from the passed weapon's
    /// PlayerCombatController onto the owned one, so both need that component in that case.
    /// </summary>
    public bool IsWeaponInInventory(WeaponBase weapon) {
        for(int i = 0; i < allWeaponsInInventory.Length; i++) {
            if(allWeaponsInInventory[i] != null) {
                if(allWeaponsInInventory[i].WeaponName == weapon.WeaponName) {
                    if((OnlineMultiplayerController.onlineModeOn) && associatedActor.myMultiplayerActorControllerScript.isLocalPlayer) {
                        (allWeaponsInInventory[i].GetComponent<PlayerCombatController>()).startingRoundsOnline = (weapon.GetComponent<PlayerCombatController>()).startingRoundsOnline;
                    }
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Players with the CAPTAIN_AMERICA profile select the inventory weapon whose name matches
    /// their shield script; if none matches, nothing is selected. Other players try slots in the
    /// order one, zero, two, three and take the first non-empty list. AI actors take the first
    /// non-null array entry, passing its index as the list id, or log a warning when the array is
    /// empty.
    /// </summary>
    public void SelectInitialWeapon() {
        if(associatedActor.IsPlayer) {
            if(associatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA) {
                for(int i = 0; i < allWeaponsInInventory.Length; i++) {
                    if(allWeaponsInInventory[i] == null) {
                        continue;
                    }
                    if(associatedActor.RiderAttributes.captainAmericaShieldWeaponScript.WeaponName == allWeaponsInInventory[i].WeaponName) {
                        ChangeCurrentWeaponSelected(i, allWeaponsInInventory[i]);
                        break;
                    }
                }
            }else { 
                // If slot one is also the currently selected list, AttemptWeaponSelectionChange
                // rotates it before selecting, so its second weapon comes to the front.
                if(slotOneWeaponsList.Count > 0)
                    AttemptWeaponSelectionChange(1);
                else if(slotZeroWeaponsList.Count > 0)
                    AttemptWeaponSelectionChange(0);
                else if(slotTwoWeaponsList.Count > 0)
                    AttemptWeaponSelectionChange(2);
                else if(slotThreeWeaponsList.Count > 0)
                    AttemptWeaponSelectionChange(3);
            }
        } else { //if we're an AI character
            for(int i = 0; i < allWeaponsInInventory.Length; i++) {
                WeaponBase weapon = allWeaponsInInventory[i];
                if(weapon != null) {
                    ChangeCurrentWeaponSelected(i, weapon);
                    return;
                }
            }
            PDLogger.LogWarning(this, "Could not select an initial weapon for our actor, because there's nothing in his weapon inventory.");
        }
    }

    /// <summary>
    /// The first call per component goes to SelectInitialWeapon. Later calls reselect element 0 of
    /// the slot list last used, keeping its id, so later mission starts bring back that list's
    /// front weapon; an empty list leaves the selection alone. The CAPTAIN_AMERICA shield setup
    /// runs only on these later calls.
    /// </summary>
    public void SelectWeaponToStartMissionWith() {
        if(!selectedInitialWeaponOnFirstSceneStartup) {
            SelectInitialWeapon();
            selectedInitialWeaponOnFirstSceneStartup = true;
        } else {
            List<WeaponBase> weaponListSelected;
            switch(IDofWeaponListCurrentlySelected) {
                case 0:
                    weaponListSelected = slotZeroWeaponsList;
                    break;
                case 1:
                    weaponListSelected = slotOneWeaponsList;
                    break;
                case 2:
                    weaponListSelected = slotTwoWeaponsList;
                    break;
                case 3:
                    weaponListSelected = slotThreeWeaponsList;
                    break;
                default:
                    weaponListSelected = slotZeroWeaponsList;
                    break;
            }

            if(weaponListSelected.Count > 0) {
                ChangeCurrentWeaponSelected(IDofWeaponListCurrentlySelected, weaponListSelected[0]);
            }

            if(associatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA) {
                associatedActor.RiderAttributes.captainAmericaShieldWeaponScript.SetupForMissionStart();
            }
        }
    }

    /// <summary>
    /// The else-if chain handles at most one slot button per frame, checking left (0), up (1),
    /// right (2) and down (3) in that order of priority.
    /// </summary>
    private void GetButtonPressWeaponChangeInputs() {
        //---Different weapon inventory, organized by button input location--------------
        RRActorController aCont = associatedActor.ActorController;
        if(aCont.SelectWeaponLeft.Pressed){
            AttemptWeaponSelectionChange(0);
        } else if(aCont.SelectWeaponUp.Pressed) {
            AttemptWeaponSelectionChange(1);
        } else if(aCont.SelectWeaponRight.Pressed) {
            AttemptWeaponSelectionChange(2);
        } else if(aCont.SelectWeaponDown.Pressed){
            AttemptWeaponSelectionChange(3);
        }
        //-------------------------------------------------------------------------------
    }

    /// <summary>
    /// Unknown values fall back to slot zero's list, like the default branches of the other slot
    /// switches in this class.
    /// </summary>
    private List<WeaponBase> getListFromHudNumber(WeaponBase.WeaponHUDInventoryLocation number) {
        switch (number) {
            case WeaponBase.WeaponHUDInventoryLocation.SLOT_ZERO:
                return slotZeroWeaponsList;
            case WeaponBase.WeaponHUDInventoryLocation.SLOT_ONE:
                return slotOneWeaponsList;
            case WeaponBase.WeaponHUDInventoryLocation.SLOT_TWO:
                return slotTwoWeaponsList;
            case WeaponBase.WeaponHUDInventoryLocation.SLOT_THREE:
                return slotThreeWeaponsList;
            default:
                return slotZeroWeaponsList;
        }
    }

    /// <summary>
    /// Pressing the group button re-requests the current weapon's own slot, which
    /// AttemptWeaponSelectionChange treats as a rotation when that slot is the selected list. The
    /// enum is cast to int, so SLOT_ZERO to SLOT_THREE are taken as 0 to 3, as in the scroll code
    /// and DropAWeaponFromInventory.
    /// </summary>
    private void GetSelectWeaponInGroupChangeInputs() {
        if(associatedActor.ActorController.SelectWeaponInGroup != null) {
            if(associatedActor.ActorController.SelectWeaponInGroup.Pressed && currentWeaponSelected != null) {
                AttemptWeaponSelectionChange((int)currentWeaponSelected.hudInventoryLocation);
            }
        }
    }

    /// <summary>
    /// True when scrolling could not reach another slot: either there is no current weapon, or
    /// every entry up to the first null shares the current weapon's slot. Stopping at the first
    /// null relies on the array being packed from the front; entries after a hole are not examined.
    /// </summary>
    bool areAllWeaponsInThisHudLocation() {
        if(currentWeaponSelected == null) { return true; }
        WeaponBase.WeaponHUDInventoryLocation hud = currentWeaponSelected.hudInventoryLocation;
        for(int i = 0; i < allWeaponsInInventory.Length; i++) {
            if(allWeaponsInInventory[i] == null) {
                return true;
            }
            if(allWeaponsInInventory[i].hudInventoryLocation != hud) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Only player-controlled actors scroll. Next and previous step through slot ids with
    /// wraparound (3 to 0, 0 to 3), skipping empty lists. Example: current slot 1, slots 2 and 3
    /// empty, slot 0 filled; scrolling next visits 2, 3, then 0 and selects slot 0's front weapon.
    /// </summary>
    private void GetScrollWheelWeaponChangeInputs() {
        if(!associatedActor.IsPlayerControlled) {
            return;
        }
        bool scrollPrev = associatedActor.ActorController.SelectWeaponPrevious.Pressed;
        bool scrollNext = associatedActor.ActorController.SelectWeaponNext.Pressed;

        // Returning when all weapons share one slot avoids the empty-list search below. It also
        // covers a null currentWeaponSelected, whose slot the code below reads.
        if (scrollNext || scrollPrev) {
            if(areAllWeaponsInThisHudLocation()) {
                return;
            }
        }
        if(scrollNext) {
            int hudSlot = (int)currentWeaponSelected.hudInventoryLocation;
            hudSlot++;
            if(hudSlot == 4){
                hudSlot = 0;
            }
            // count caps the empty-list search at ten steps. With all four lists empty the loop
            // ends and the last visited slot is requested; AttemptWeaponSelectionChange then finds
            // that list empty and changes nothing.
            int count = 0;
            while (getListFromHudNumber((WeaponBase.WeaponHUDInventoryLocation)hudSlot).Count == 0){
                count++;
                hudSlot++;
                if(hudSlot == 4) {
                    hudSlot = 0;
                }
                if(count == 10) {
                    break;
                }
            }
            AttemptWeaponSelectionChange(hudSlot);
        } else if(scrollPrev) {
            int hudSlot = (int)currentWeaponSelected.hudInventoryLocation;
            hudSlot--;
            if(hudSlot == -1) {
                hudSlot = 4 -1;
            }
            // The same search in reverse: start from the current slot − 1, wrap −1 to 3, skip
            // empty lists, and give up after ten steps.
            int count = 0;
            while (getListFromHudNumber((WeaponBase.WeaponHUDInventoryLocation)hudSlot).Count == 0){
                count++;
                hudSlot--;
                if(hudSlot == -1) {
                    hudSlot = 4 - 1;
                }
                if(count == 10) {
                    break;
                }
            }
            AttemptWeaponSelectionChange(hudSlot);
        }
    }

    /// <summary>
    /// Prefers the first array entry that is a SwingableMeleeWeapon or carries a
    /// PlayerC4CombatController, selecting it with its array index passed as the list id.
    /// </summary>
    public void AutoSelectNewWeapon() {
        for(int i = 0; i < allWeaponsInInventory.Length; i++) {
            if(allWeaponsInInventory[i] != null && 
                ((allWeaponsInInventory[i] is SwingableMeleeWeapon) || allWeaponsInInventory[i].GetComponent<PlayerC4CombatController>())) {
                ChangeCurrentWeaponSelected(i, allWeaponsInInventory[i]);
                return;
            }
        }
        // If no such weapon is owned but the overseer defines a default weapon and an entry is
        // free, the default weapon is acquired without a message and the search repeats over the
        // updated array. With no free entry, the weapon at index 0 is selected under list id 0. A
        // missing default weapon logs a warning and calls RRUtility.ErrorPause.
        if(Manager<RROverseer>.Instance.GeneralData.DefaultPlayerWeapon != null) {
            if(DoesEmptyWeaponSlotExist) {
                AttemptToAcquireNewWeapon(Manager<RROverseer>.Instance.GeneralData.DefaultPlayerWeapon, false);
                AutoSelectNewWeapon();
            }else {
                ChangeCurrentWeaponSelected(0, allWeaponsInInventory[0]);
            }
        }else {
            PDLogger.LogWarning(this, "No default weapon has been defined in the overseer.");
            RRUtility.ErrorPause();
        }
    }


    /// <summary>
    /// Rotates the list one place toward the front: [A, B, C] ends as [B, C, A]. The loop writes B,
    /// C, C, then the last line puts A at the end. Needs a non-empty list, since the last element
    /// is read first.
    /// </summary>
    void cycleWeaponGroupBackwardOne(List<WeaponBase> weaponListToDrawFrom) {
        WeaponBase savedWeapon = weaponListToDrawFrom[weaponListToDrawFrom.Count - 1];
        for(int i = weaponListToDrawFrom.Count; i > 0; i--) {
            WeaponBase temp = weaponListToDrawFrom[i - 1];
            weaponListToDrawFrom[i-1] = savedWeapon;
            savedWeapon = temp;
        }
        weaponListToDrawFrom[weaponListToDrawFrom.Count -1] = savedWeapon;
    }

    /// <summary>
    /// Shifts every element one place toward index 0 and moves the old front to the end: [A, B, C]
    /// becomes [B, C, A], and a one-element list is unchanged. Needs a non-empty list, since
    /// element 0 is read first.
    /// </summary>
    void cycleWeaponGroupForwardOne(List<WeaponBase> weaponListToDrawFrom) {
        WeaponBase savedWeapon = weaponListToDrawFrom[0];
        for(int i = 0; i < weaponListToDrawFrom.Count; i++) {
            if(weaponListToDrawFrom.Count > i + 1) { //Make sure we don't hit an index out of bounds exception by doing this
                weaponListToDrawFrom[i] = weaponListToDrawFrom[i + 1];
            }
        }
        weaponListToDrawFrom[weaponListToDrawFrom.Count - 1] = savedWeapon;
    }

    /// <summary>
    /// Returns false for network-controlled actors online and for AI; AI selection in this class
    /// calls ChangeCurrentWeaponSelected directly. Returns true for players even when nothing
    /// changes. Unknown ids fall back to slot zero's list, but the unknown id itself is still
    /// stored as the list id.
    /// </summary>
    public bool AttemptWeaponSelectionChange(int weaponListButtonPressed) {

        if(OnlineMultiplayerController.onlineModeOn) {
            if(associatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK) {
                return false;
            }
        }

        if(associatedActor.IsPlayer) {
            List<WeaponBase> weaponListSelected;
            switch(weaponListButtonPressed) {
                case 0:
                    weaponListSelected = slotZeroWeaponsList;
                    break;
                case 1:
                    weaponListSelected = slotOneWeaponsList;
                    break;
                case 2:
                    weaponListSelected = slotTwoWeaponsList;
                    break;
                case 3:
                    weaponListSelected = slotThreeWeaponsList;
                    break;
                default:
                    weaponListSelected = slotZeroWeaponsList;
                    break;
            }
            // Pressing the slot that is already selected rotates that list by one before choosing
            // its front. With [A, B, C] showing A, the press selects B and leaves [B, C, A].
            // Pressing a different slot selects that list's front without rotating.
            if(IDofWeaponListCurrentlySelected == weaponListButtonPressed && weaponListSelected.Count > 0) { //We're not switching between categories of weapons, just cycling through a group's weapons
                WeaponBase savedWeapon = weaponListSelected[0];
                for(int i = 0; i < weaponListSelected.Count; i++) {
                    if(weaponListSelected.Count > i + 1) { //Make sure we don't hit an index out of bounds exception by doing this
                        weaponListSelected[i] = weaponListSelected[i + 1];
                    }
                }
                weaponListSelected[weaponListSelected.Count - 1] = savedWeapon;
            }
            if(weaponListSelected.Count > 0) {
                ChangeCurrentWeaponSelected(weaponListButtonPressed, weaponListSelected[0]);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs on machines receiving a remote weapon change. weaponIndex indexes the overseer's
    /// AllWeapons, so that list has to be in the same order on every machine. AcquireNewWeapon is
    /// called directly, bypassing the full-inventory check, and only refills ammo if the weapon is
    /// already owned. The entry with the same name is then selected, with its array index passed as
    /// the list id.
    /// </summary>
    public void MultiplayerChangeWeaponOnClientComputers(int weaponIndex) {
        WeaponBase weaponToSelect = Manager<RROverseer>.Instance.GeneralData.AllWeapons[weaponIndex];
        AcquireNewWeapon(weaponToSelect, false);
        for(int i = 0; i < allWeaponsInInventory.Length; i++) {
            if(allWeaponsInInventory[i] == null) {
                continue;
            }
            if(weaponToSelect.WeaponName == allWeaponsInInventory[i].WeaponName) {
                ChangeCurrentWeaponSelected(i, allWeaponsInInventory[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Linear search by WeaponName through AllWeapons, where the last match wins. A duplicate name
    /// or a miss logs and calls RRUtility.ErrorPause. A miss returns 0, which
    /// MultiplayerChangeWeaponOnClientComputers would read as the first weapon in AllWeapons.
    /// </summary>
    public ObscuredInt GetIndexOfWeaponForOnline(WeaponBase newWeapon) {
        ObscuredInt returnValue = 0;
        ObscuredBool foundWeapon = false;
        for(int i = 0; i < Manager<RROverseer>.Instance.GeneralData.AllWeapons.Count; i++) {
            WeaponBase weap = Manager<RROverseer>.Instance.GeneralData.AllWeapons[i];
            if(newWeapon.WeaponName == weap.WeaponName) {
                if(foundWeapon) {
                    Debug.Log("Found duplicate weapons. Two weapons in the rroverseer AllWeapons array have the same name: " + newWeapon.WeaponName);
                    RRUtility.ErrorPause();
                }
                returnValue = i;
                foundWeapon = true;
            }
        }
        if(!foundWeapon) {
            Debug.Log("couldn't find multiplayer weapon: " + newWeapon.WeaponName);
            RRUtility.ErrorPause();
        }
        return returnValue;
    }

    /// <summary>
    /// Order matters here: the outgoing weapon is holstered, its combat action cancelled and its
    /// controllers shut down before the new weapon is stored, activated and wired to HUD, camera,
    /// animation and combat scripts. listOfWeaponWereSwitchingTo is stored as given; callers pass
    /// slot ids 0 to 3 or, in the AI and online paths, array indexes.
    /// </summary>
    public void ChangeCurrentWeaponSelected(int listOfWeaponWereSwitchingTo, WeaponBase weaponWereSwitchingTo) {
        // A locally controlled human online sends the choice to the server as an AllWeapons index;
        // this call comes before the two lock checks below.
        if(OnlineMultiplayerController.onlineModeOn) {
            if(associatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER && !associatedActor.IsOnlineAI) {
                ObscuredInt indexInAllWeapons = GetIndexOfWeaponForOnline(weaponWereSwitchingTo);
                associatedActor.myMultiplayerActorControllerScript.myMACAllCostDeliveryScript.CallCmdTellServerToChangeMyWeaponOnClientComputers(indexInAllWeapons);
            }
        }
        //---Can't switch out of Thanos Gauntlet while holding Snap long button for a snap--------------------------------------
        if(associatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS) {
            // Only a present gauntlet controller in the SNAPPING state blocks the switch; a THANOS
            // rider without that controller switches normally.
            if(associatedActor.RiderAttributes.thanosGauntletCombatController) {
                if(associatedActor.RiderAttributes.thanosGauntletCombatController.currentGauntletState == ThanosSnapCombatController.GauntletState.SNAPPING) {
                    return;
                }
            }
        }
        //----------------------------------------------------------------------------------------------------------------------

        //---Can't switch out of Cap America weapon while the shield is flying in the air------------------------------------
        if(associatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA) {
            if(associatedActor.RiderAttributes.captainAmericaShieldWeaponScript.IsFlyingThroughAir()) {
                return;
            }
        } 
        //----------------------------------------------------------------------------------------------------------------------
        if(currentWeaponSelected != null) {
            //This makes the weapon model visibly holstered to our character model
            if(currentWeaponSelected.PhysicalWeapon != null) {
                // Holstering is skipped when the outgoing weapon has no physical model, but the
                // combat cancel and shutdown still run. ShutdownWeaponUnifiedBehavior itself
                // clears currentWeaponSelected when it finds a GeneralCombatController.
                HolsterPhysicalWeaponObject(currentWeaponSelected);
            }
            GetComponent<GeneralCombatController>().CancelCurrentCombatAction();
            ShutDownCurrentlySelectedWeapon_Temporarily();
        }

        // The old id and weapon are overwritten only after shutdown, so
        // ShutdownWeaponUnifiedBehavior still sees the outgoing weapon as the current one.
        IDofWeaponListCurrentlySelected = listOfWeaponWereSwitchingTo;
        currentWeaponSelected = weaponWereSwitchingTo;

        // Activating the weapon object is needed because AcquireNewWeapon deactivated every
        // non-ON_HAND weapon after holstering. Attack, deflect and ground colliders are switched
        // off before the weapon is used.
        currentWeaponSelected.gameObject.SetActive(true);
        currentWeaponSelected.enabled = true;
        
        currentWeaponSelected.DisableAttackAndDeflectWeaponColliders();
        if(currentWeaponSelected.PhysicalWeaponDroppedOnGroundCollider != null) {
            currentWeaponSelected.PhysicalWeaponDroppedOnGroundCollider.enabled = false;
        }
        currentWeaponSelected.associatedActor = associatedActor;

        if(currentWeaponSelected.PhysicalWeapon != null) { 
            CosmeticRigidbodyColliderScript cosmeticWeaponCollider = currentWeaponSelected.PhysicalWeapon.GetComponent<CosmeticRigidbodyColliderScript>();
            if(cosmeticWeaponCollider != null) {
                cosmeticWeaponCollider.associatedRigidbody = associatedActor.Bike.Rigidbody; //For if the weapon gets knocked off rider's hands, it can knock bike
            }else {
                PDLogger.LogWarning(currentWeaponSelected, "The weapon " + currentWeaponSelected.name + " is missing its CosmeticRigidbodyColliderScript on its physical object");
                RRUtility.ErrorPause();
            }
            //Make visible in rider's hand
            UnholsterWeaponAnimation();
        }
        else {
            // A weapon without a physical model is reported, triggers RRUtility.ErrorPause and is
            // dropped. The drop path calls SelectInitialWeapon, which re-enters this method to
            // pick another weapon.
            PDLogger.LogError(currentWeaponSelected, "The weapon, " + currentWeaponSelected.name + ", doesn't have a physical object.");
            RRUtility.ErrorPause();
            DropCurrentlySelectedOutOfAmmoWeaponFromInventory();
        }

        //---Setting up components depending on our type of weapon selected----------------------
        MeleeWeaponBase meleeWeaponSelected = currentWeaponSelected as MeleeWeaponBase;
        // Melee weapons are handed to the actor's melee combat script, and a WeaponTrailController
        // on the weapon is told to follow the bike rigidbody's transform.
        if(meleeWeaponSelected != null) {
            associatedActor.UnchangingElements.myMeleeCombatScript.AssignCurrentMeleeWeapon(meleeWeaponSelected);
            WeaponTrailController meleeTrailController = currentWeaponSelected.GetComponent<WeaponTrailController>();
            if(meleeTrailController != null) {
                meleeTrailController.SetActorToFollow(associatedActor.Bike.Rigidbody.transform);
            }
        }
        //----------------------------------------------------------------------------------------------------------


        if(associatedActor.IsPlayer && !OnlineMultiplayerController.onlineModeOn || (OnlineMultiplayerController.onlineModeOn && associatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER && !associatedActor.IsOnlineAI)) {
            var aiScript = currentWeaponSelected.GetComponent<AICombatControllerBase>();
            if(aiScript != null) {
                aiScript.enabled = false;
            }
            if(!OnlineMultiplayerController.onlineModeOn || (OnlineMultiplayerController.onlineModeOn && !associatedActor.IsOnlineAI)) {
                associatedActor.AssociatedPlayer.rrHUD.UpdateWeaponsInventoryDisplay(IDofWeaponListCurrentlySelected);
                associatedActor.AssociatedPlayer.rrHUD.ToggleWeaponCrosshair(currentWeaponSelected);
                associatedActor.AssociatedPlayer.LastWeaponInventoryIndex = listOfWeaponWereSwitchingTo;
            }

            // A weapon whose player controller has started up before gets DropWeaponIfEmpty before
            // StartupWeapon runs again. Weapons without the controller hide the ammo display for
            // non-AI actors.
            var playerScript = currentWeaponSelected.GetComponent<PlayerCombatController>();
            if(playerScript != null) {
                if(playerScript.IsWeaponStartedUp) {
                    playerScript.DropWeaponIfEmpty();
                }
                playerScript.enabled = true;
                playerScript.SetImportantReferences(associatedActor.AssociatedPlayer);
                playerScript.StartupWeapon();
            }else {
                if(!associatedActor.IsOnlineAI) {
                    associatedActor.AssociatedPlayer.rrHUD.HideAmmoDisplay();
                }
            }

            // Both camera branches work on the associated player's camera pivot. Gun-mode settings
            // here match SetThrowingWeaponCameraState, and the melee settings differ from
            // SetMeleeWeaponCameraStateForCaptainAmericaShield only in allowing auto-recentering.
            var camScript = associatedActor.AssociatedPlayer.cameraPivot;
            //---Gun weapon---------------------
            if(currentWeaponSelected is ProjectileWeaponBase) { 
                //Makes our left arm stretch out and be prepared for shooting
                riderAnimationScript.SetAimingGunToggle(true);

                //This sets a boolean to false in our camera pivot script
                camScript.CurrentWeaponAllowsAutoRecenter = false;
                camScript.currentWeaponAllowsForDynamicZoom = false;

                //This sets our swivel delay on the camera a little longer, which reduces tumbling motion
                camScript.ChangePositionDelayToGunMode();
            }else { //---Melee weapon---------------
                //Makes our left arm go back to normal while walking / on bike
                riderAnimationScript.SetAimingGunToggle(false);

                //This sets a boolean to true in our camera pivot script
                camScript.CurrentWeaponAllowsAutoRecenter = true;
                camScript.currentWeaponAllowsForDynamicZoom = true;

                //This sets our swivel delay back to normal
                camScript.ChangePositionDelayToNonGunMode();
            }

            // After the camera and combat setup, a ThanosSnapCombatController on the new weapon
            // gets its own switch-in call.
            var thanosScript = currentWeaponSelected.GetComponent<ThanosSnapCombatController>();
            if(thanosScript) {
                thanosScript.StuffToDoWhenSwitchingToThanosGauntlet();
            }

           
        //Online player on server (no graphic changes happen)
        }else if(OnlineMultiplayerController.onlineModeOn && associatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK) {
            // Network-controlled copies get the same controller swap and arm pose as a local
            // human, but none of the HUD, crosshair or camera updates.
            var aiScript = currentWeaponSelected.GetComponent<AICombatControllerBase>();
            if(aiScript != null) {
                aiScript.enabled = false;
            }

            var playerScript = currentWeaponSelected.GetComponent<PlayerCombatController>();
            if(playerScript != null) {
                playerScript.enabled = true;
                playerScript.SetImportantReferences(associatedActor.AssociatedPlayer);
                playerScript.StartupWeapon();
            }
           
            if(currentWeaponSelected is ProjectileWeaponBase) { 
                //Makes our left arm stretch out and be prepared for shooting
                riderAnimationScript.SetAimingGunToggle(true);
            }else { //---Melee weapon---------------
                //Makes our left arm go back to normal while walking / on bike
                riderAnimationScript.SetAimingGunToggle(false);
            }

        }
        else { //Is AI
            // AI keeps the player controller off and runs the weapon's AICombatControllerBase with
            // this actor. DetectZoneForAIProjectileWeapons has to be assigned for actors that
            // reach this branch, since it is toggled directly.
            var playerScript = currentWeaponSelected.GetComponent<PlayerCombatController>();
            if(playerScript != null) {
                playerScript.enabled = false;
            }

            bool currentWeaponIsProjectile = currentWeaponSelected is ProjectileWeaponBase;
            DetectZoneForAIProjectileWeapons.gameObject.SetActive(currentWeaponIsProjectile);
            DetectZoneForAIProjectileWeapons.enabled = currentWeaponIsProjectile;

            var aiScript = currentWeaponSelected.GetComponent<AICombatControllerBase>();
            if(aiScript != null) {
                aiScript.enabled = true;
                aiScript.SetImportantReferences(associatedActor);
                aiScript.StartupAIWeapon();
            }
        }
    }

    /// <summary>
    /// Applies gun-mode camera settings on demand, without a selection change, through the
    /// associated player's camera pivot.
    /// </summary>
    public void SetThrowingWeaponCameraState() {
        var camScript = associatedActor.AssociatedPlayer.cameraPivot;
        camScript.CurrentWeaponAllowsAutoRecenter = false;
        camScript.currentWeaponAllowsForDynamicZoom = false;
        camScript.ChangePositionDelayToGunMode();
    }
    /// <summary>
    /// Differs from the melee settings in ChangeCurrentWeaponSelected only in keeping
    /// auto-recentering off; dynamic zoom and the non-gun delay match melee.
    /// </summary>
    public void SetMeleeWeaponCameraStateForCaptainAmericaShield() {
        var camScript = associatedActor.AssociatedPlayer.cameraPivot;
        camScript.CurrentWeaponAllowsAutoRecenter = false;
        camScript.currentWeaponAllowsForDynamicZoom = true;
        camScript.ChangePositionDelayToNonGunMode();
    }

    /// <summary>
    /// Puts a weapon's physical model at its stow spot. The rigidbody is made kinematic without
    /// interpolation and the ground collider is turned off, so the model follows its new parent. If
    /// the rider lacks the attach point, or the spot is ON_BIKE or NONE, the model is parented back
    /// under the weapon root and hidden; trailer builds always hide it.
    /// </summary>
    public void HolsterPhysicalWeaponObject(WeaponBase weaponToHolster) {
        if(associatedActor != null) { //Snap gauntlet doesn't have an actor, as it's in the player select scene, not the skills scene
            RRRiderAttributes attributes = associatedActor.RiderAttributes;

            // A weapon without a physical model only logs. Otherwise the physical model's
            // Rigidbody is fetched and used directly, so the model needs one.
            if(weaponToHolster.PhysicalWeapon == null) { Debug.Log("Physical weapon is null!!!");return; }

            Rigidbody weaponToHolsterRigidbody = weaponToHolster.PhysicalWeapon.GetComponent<Rigidbody>();
            weaponToHolsterRigidbody.isKinematic = true; //freezes the weapon's position
            if(weaponToHolster.PhysicalWeaponDroppedOnGroundCollider) { //disabled collider so that when weapon is sheathed, it doesn't bump into our bike wheels etc
                weaponToHolster.PhysicalWeaponDroppedOnGroundCollider.enabled = false;
            }else { 
                PDLogger.LogWarning(weaponToHolster, "Weapon " + weaponToHolster.name + " does not have its physical weapon drop collider setup properly.");
            }
            weaponToHolsterRigidbody.interpolation = RigidbodyInterpolation.None;

            Transform weaponTransform = weaponToHolster.PhysicalWeapon.transform;

            
            if(BradaNo.Tools.Manager<RROverseer>.Instance.isTrailerBuild) {
                weaponTransform.parent = weaponToHolster.transform;
                weaponToHolster.PhysicalWeapon.SetActive(false);
                return;
            }
            //if our rider doesn't have a spineWeaponAttach
            switch (weaponToHolster.weaponStowSpot){
                case WeaponBase.WeaponStowSpots.BACK:
                    if(attributes.SpineWeaponAttach != null) {
                        // Spine placement copies the attach point's rotation and position as local
                        // values. The CAPTAIN_AMERICA_SHIELD throwable instead gets a fixed
                        // rotation and zero local x and y, keeping only the attach point's z
                        // offset.
                        Quaternion queue = riderAttributes.WeaponAttachSpine.rotation;
                        Vector3 posque = riderAttributes.WeaponAttachSpine.position;

                        if(weaponToHolster is ThrowableMeleeWeapon) {
                            ThrowableMeleeWeapon throwable = weaponToHolster as ThrowableMeleeWeapon;
                            if(throwable.throwableWeaponType == ThrowableMeleeWeapon.ThrowableWeaponType.CAPTAIN_AMERICA_SHIELD) {
                                queue = Quaternion.Euler(42, -4.25f, -167f);
                                posque.x = 0;
                                posque.y = 0;
                            }
                        }

                        weaponTransform.parent = riderAttributes.WeaponAttachSpine.locationParent;
                        weaponTransform.localRotation = queue;
                        weaponTransform.localPosition = posque;
                    }else { 
                        weaponTransform.parent = weaponToHolster.transform;
                        weaponToHolster.PhysicalWeapon.SetActive(false);
                    }
                    break;
                case WeaponBase.WeaponStowSpots.RIGHT_HIP:
                    if(attributes.RightHipWeaponAttach) {
                        weaponTransform.parent = attributes.WeaponAttachHipR.locationParent;
                        weaponTransform.localRotation = attributes.WeaponAttachHipR.rotation;
                        weaponTransform.localPosition = attributes.WeaponAttachHipR.position;
                    }else { 
                        weaponTransform.parent = weaponToHolster.transform;
                        weaponToHolster.PhysicalWeapon.SetActive(false);
                    }
                    break;
                case WeaponBase.WeaponStowSpots.LEFT_HIP:
                    if(attributes.LeftHipWeaponAttach) {
                        weaponTransform.parent = attributes.WeaponAttachHipL.locationParent;
                        weaponTransform.localRotation = attributes.WeaponAttachHipL.rotation;
                        weaponTransform.localPosition = attributes.WeaponAttachHipL.position;
                    }else {
                        weaponTransform.parent = weaponToHolster.transform;
                        weaponToHolster.PhysicalWeapon.SetActive(false);
                    }
                    break;
                case WeaponBase.WeaponStowSpots.ON_BIKE:
                    weaponTransform.parent = weaponToHolster.transform;
                    weaponToHolster.PhysicalWeapon.SetActive(false);
                    break;
                // ON_HAND weapons go on the left forearm at the rider's thanosGauntlet position
                // and Euler rotation, with no attach-point check. They stay visible, since
                // AcquireNewWeapon does not deactivate ON_HAND weapons.
                case WeaponBase.WeaponStowSpots.ON_HAND:
                    weaponTransform.parent = riderAttributes.WeaponAttachLeftForearm.locationTransform;
                    weaponTransform.localPosition = attributes.thanosGauntletPositionOnHand;
                    Quaternion thanosRot = Quaternion.Euler(attributes.thanosGauntletRotationOnHand.x, attributes.thanosGauntletRotationOnHand.y, attributes.thanosGauntletRotationOnHand.z);
                    weaponTransform.localRotation = thanosRot;
                    break;
                case WeaponBase.WeaponStowSpots.NONE:
                    weaponTransform.parent = weaponToHolster.transform;
                    weaponToHolster.PhysicalWeapon.SetActive(false);
                    break;
            }
        }
    }

    /// <summary>
    /// Players with the matching attach point get the draw animation for the stow spot; a missing
    /// attach point logs and puts the weapon in the right hand at once. AI always skips animations.
    /// ON_HAND has no case, so that model stays on the forearm where holstering put it.
    /// </summary>
    private void UnholsterWeaponAnimation() {
        
        RRRiderAttributes attributes = associatedActor.RiderAttributes;

        if(associatedActor.IsPlayer) {
            //if our rider doesn't have a spineWeaponAttach
            switch (currentWeaponSelected.weaponStowSpot){
                case WeaponBase.WeaponStowSpots.BACK:
                    
                        if(attributes.SpineWeaponAttach != null) {
                            riderAnimationScript.DrawWeaponFromRiderBack();
                        }else { 
                            BradaNo.Tools.PDLogger.LogWarningFormat(associatedActor.RiderAttributes, "Rider doesn't have his spineweaponAttach setup properly.\nRider: '{0}'", associatedActor.RiderAttributes.name);
                            MakePhysicalWeaponKinematicAndPutInRightHand();
                        }
                    
                    break;
                case WeaponBase.WeaponStowSpots.RIGHT_HIP:
                    if(attributes.RightHipWeaponAttach != null) {
                        riderAnimationScript.DrawWeaponFromRiderRightHip();
                    }else {
                        BradaNo.Tools.PDLogger.LogWarningFormat(associatedActor.RiderAttributes, "Rider doesn't have his rightHipWeaponAttach setup properly.\nRider: '{0}'", associatedActor.RiderAttributes.name);
                        MakePhysicalWeaponKinematicAndPutInRightHand();
                    }
                    break;
                case WeaponBase.WeaponStowSpots.LEFT_HIP:
                    if(attributes.LeftHipWeaponAttach != null) {
                        riderAnimationScript.DrawWeaponFromRiderLeftHip();
                    }else {
                        BradaNo.Tools.PDLogger.LogWarningFormat(associatedActor.RiderAttributes, "Rider doesn't have his leftHipWeaponAttach setup properly.\nRider: '{0}'", associatedActor.RiderAttributes.name);
                        MakePhysicalWeaponKinematicAndPutInRightHand();
                    }
                    break;
                case WeaponBase.WeaponStowSpots.ON_BIKE:
                    riderAnimationScript.DrawWeaponFromBike();
                    break;
                case WeaponBase.WeaponStowSpots.NONE:
                    MakePhysicalWeaponKinematicAndPutInRightHand();
                    break;
            }
        }else { //is AI.
            MakePhysicalWeaponKinematicAndPutInRightHand();
        }
    }

    /// <summary>
    /// Player weapons with a ThanosSnapCombatController return at once and stay where they are.
    /// Otherwise the model is shown, frozen and its ground collider switched off. It is then moved
    /// to the right hand and its select sound played, but only when it is in neither hand already,
    /// so a weapon in the left hand keeps its place and repeat calls stay silent.
    /// </summary>
    public void MakePhysicalWeaponKinematicAndPutInRightHand() {
        if(associatedActor.IsPlayer) {
            var thanosScript = currentWeaponSelected.GetComponent<ThanosSnapCombatController>();
            if(thanosScript) {
                return;
            }
        }

        if(currentWeaponSelected == null || currentWeaponSelected.PhysicalWeapon == null) {
            return;
        }

        GameObject phyWep = currentWeaponSelected.PhysicalWeapon;
        if(!phyWep.activeSelf) {
            phyWep.SetActive(true);
        }
        if(currentWeaponSelected.PhysicalWeaponDroppedRigidbody != null) {
            currentWeaponSelected.PhysicalWeaponDroppedRigidbody.isKinematic = true; //freezes the weapon's position
            currentWeaponSelected.PhysicalWeaponDroppedRigidbody.interpolation = RigidbodyInterpolation.None;
        }else { 
            PDLogger.LogWarningFormat(currentWeaponSelected, "The rider's weapon '{0}' doesn't have a rigidbody, for when the weapon drops from the rider's hand.", currentWeaponSelected.name);
        }
        if(currentWeaponSelected.PhysicalWeaponDroppedOnGroundCollider != null) {
            currentWeaponSelected.PhysicalWeaponDroppedOnGroundCollider.enabled = false;
        }else {
            PDLogger.LogWarning(currentWeaponSelected, "Weapon " + currentWeaponSelected.name + " does not have its physical weapon drop collider setup properly.");
        }

        //---Putting weapon model into right hand
        bool shouldPutInRightHand;
        // DEBUG_IsOptimized picks which hand parents to compare against: the attach points on the
        // riderAttributes field, or the parents of the two hand transform fields. This matches the
        // choice made in PutPhysicalWeaponInRightHand and PutPhysicalWeaponInLeftHand.
        if(associatedActor.RiderAttributes.DEBUG_IsOptimized) {
            shouldPutInRightHand = phyWep.transform.parent != riderAttributes.WeaponAttachL.locationParent &&
                phyWep.transform.parent != riderAttributes.WeaponAttachR.locationParent;
        }else {
            shouldPutInRightHand = phyWep.transform.parent != leftHandWeaponTransform.parent &&
                phyWep.transform.parent != rightHandWeaponTransform.parent;
        }
        if(shouldPutInRightHand) {
            PutPhysicalWeaponInRightHand();
            PlayCurrentWeaponSelectedSound();
        }
        //-------------------------------------
        
    }

    /// <summary>
    /// Needs currentWeaponSelected with a physical model. In the optimized path the model gets the
    /// attach point's local rotation and position; otherwise it is parented like the hand transform
    /// and takes that transform's world pose. Throwable melee weapons then override the local
    /// rotation with a fixed Euler (0, 0, −9) in both paths.
    /// </summary>
    public void PutPhysicalWeaponInRightHand() {
        if(!currentWeaponSelected.PhysicalWeapon.activeSelf) {
            currentWeaponSelected.PhysicalWeapon.SetActive(true);
        }
        Transform phyWepTransform = currentWeaponSelected.PhysicalWeapon.transform;
        if(associatedActor.RiderAttributes.DEBUG_IsOptimized) {
            phyWepTransform.parent = riderAttributes.WeaponAttachR.locationParent;
            phyWepTransform.localRotation = riderAttributes.WeaponAttachR.rotation;
            phyWepTransform.localPosition = riderAttributes.WeaponAttachR.position;

            if(currentWeaponSelected is ThrowableMeleeWeapon) {
                Quaternion queue = Quaternion.Euler(0, 0, -9f);
                phyWepTransform.localRotation = queue;
            }

        }else { 
            phyWepTransform.parent = rightHandWeaponTransform.parent;
            phyWepTransform.rotation = rightHandWeaponTransform.rotation;
            phyWepTransform.position = rightHandWeaponTransform.position;

            if(currentWeaponSelected is ThrowableMeleeWeapon) {
                Quaternion queue = Quaternion.Euler(0, 0, -9f);
                phyWepTransform.localRotation = queue;
            }
        }
    }

    /// <summary>
    /// Mirror of PutPhysicalWeaponInRightHand for the left hand, with the fixed throwable rotation
    /// Euler (77, 17, 176) instead.
    /// </summary>
    public void PutPhysicalWeaponInLeftHand() {
        if(!currentWeaponSelected.PhysicalWeapon.activeSelf) {
            currentWeaponSelected.PhysicalWeapon.SetActive(true);
        }
        Transform phyWepTransform = currentWeaponSelected.PhysicalWeapon.transform;
        if(associatedActor.RiderAttributes.DEBUG_IsOptimized) {
            phyWepTransform.parent = riderAttributes.WeaponAttachL.locationParent;
            phyWepTransform.localRotation = riderAttributes.WeaponAttachL.rotation;
            phyWepTransform.localPosition = riderAttributes.WeaponAttachL.position;

            if(currentWeaponSelected is ThrowableMeleeWeapon) {
                Quaternion queue = Quaternion.Euler(77f, 17, 176);
                phyWepTransform.localRotation = queue;
            }

        }else {
            phyWepTransform.parent = leftHandWeaponTransform.parent;
            phyWepTransform.rotation = leftHandWeaponTransform.rotation;
            phyWepTransform.position = leftHandWeaponTransform.position;

            if(currentWeaponSelected is ThrowableMeleeWeapon) {
                Quaternion queue = Quaternion.Euler(77f, 17, 176);
                phyWepTransform.localRotation = queue;
            }
        }
    }

    /// <summary>
    /// Finds the current weapon by reference, drops it, then runs SelectInitialWeapon to pick a
    /// replacement. When the current weapon is null or not in the array, nothing is dropped but the
    /// selection still runs.
    /// </summary>
    public void DropCurrentlySelectedOutOfAmmoWeaponFromInventory() {
        for(int i = 0; i < allWeaponsInInventory.Length; i++) {
            if(currentWeaponSelected != null && currentWeaponSelected == allWeaponsInInventory[i]) {
                DropAWeaponFromInventory(i);
                break;
            }
        }
        SelectInitialWeapon();
    }
    
    /// <summary>
    /// StartCoroutine runs each body up to its first yield at once. With a zero wait the drop
    /// coroutine finishes immediately, and ShutDownWeapon_Permanently shuts the weapon down,
    /// clearing currentWeaponSelected if it was current, leaving only the delayed destroy pending.
    /// The index has to hold a weapon, since that entry's transform is used below.
    /// </summary>
    public void DropAWeaponFromInventory(int weaponInventoryPosition) {

        WeaponBase weaponJustDropped = allWeaponsInInventory[weaponInventoryPosition];
        if(weaponJustDropped != null) {
            StartCoroutine(DropPhysicalWeaponObjectFromRidersBody(weaponJustDropped, 0));
            StartCoroutine(ShutDownWeapon_Permanently(weaponJustDropped));
        }

        allWeaponsInInventory[weaponInventoryPosition].transform.parent = null; //move it to root transform, so that when it's destroyed it won't destroy its parent... esp for the pipebomb!
        allWeaponsInInventory[weaponInventoryPosition] = null;

        // Network-controlled actors online stop after the array entry is cleared; their slot lists
        // and HUD are not touched.
        if(OnlineMultiplayerController.onlineModeOn && associatedActor != null) {
            if(associatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK) {
                return;
            }
        }

        //---Updating our player's visual inventory-----------------------------------------------------------------------------------
        //Note:  In mulitplayer, this script doesn't exist on client actors, so their inventories are not updated with this step. 
        //       We handle that in PlayerActorOnline for clients.
        if(associatedActor != null && associatedActor.IsPlayer && weaponJustDropped != null) {
            // Players also lose the weapon from the slot list of its hudInventoryLocation, cast to
            // 0 to 3. The array is not repacked, so a hole remains until the next AcquireNewWeapon
            // rebuild.
            switch((int)weaponJustDropped.hudInventoryLocation) {
                case 0:
                    slotZeroWeaponsList.Remove(weaponJustDropped);
                    break;
                case 1:
                    slotOneWeaponsList.Remove(weaponJustDropped);
                    break;
                case 2:
                    slotTwoWeaponsList.Remove(weaponJustDropped);
                    break;
                case 3:
                    slotThreeWeaponsList.Remove(weaponJustDropped);
                    break;
            }
            associatedActor.AssociatedPlayer.rrHUD.UpdateWeaponsInventoryDisplay(IDofWeaponListCurrentlySelected);
        }
        //-----------------------------------------------------------------------------------------------------------------------------
    }

    /// <summary>
    /// Drops every non-null entry in index order. Each drop clears its own entry, so no weapon is
    /// dropped twice.
    /// </summary>
    public void DropAllWeapons() {
        for(int i = 0; i < allWeaponsInInventory.Length; i++) {
            if(allWeaponsInInventory[i] == null) {
                continue;
            }
            DropAWeaponFromInventory(i);
        }
    }

    /// <summary>
    /// Size of the impulse torque, about world right, given to each dropped model.
    /// </summary>
    private float physicalWeaponDropSpinTorque = 10;
    /// <summary>
    /// With a zero wait there is no yield, so the whole body runs inside StartCoroutine. Nothing
    /// happens for a missing weapon, physical model or actor. Otherwise the model is parented to
    /// the actor, its ground collider enabled and its rigidbody made dynamic and interpolated. It
    /// takes the bike's velocity, or the crashed bike model's when knocked off, plus a spin of
    /// physicalWeaponDropSpinTorque.
    /// </summary>
    public IEnumerator DropPhysicalWeaponObjectFromRidersBody(WeaponBase weaponToDrop, float WaitTimeBeforeActuallyDroppingTheWeapon) {
        if(weaponToDrop != null) {
            if(weaponToDrop.PhysicalWeapon != null) {
                if(associatedActor != null) {
                    GameObject weaponObject = weaponToDrop.PhysicalWeapon;
                    Collider weaponObjectColl = weaponToDrop.PhysicalWeaponDroppedOnGroundCollider;
                    Rigidbody weaponObjectBody = weaponToDrop.PhysicalWeaponDroppedRigidbody;

                    //set the weapon that's dropping to wait before showing up (if need be, mostly for the pipebomb!)
                    if(WaitTimeBeforeActuallyDroppingTheWeapon > 0) {
                        yield return new WaitForSeconds(WaitTimeBeforeActuallyDroppingTheWeapon);
                    }

                    weaponObject.transform.SetParent(associatedActor.transform); //Have the weapon transform (and its collider / particlesystem) be controlled by the rider that had it.

                    if(weaponObjectColl != null) { //Enable physical weapon's collider so it may collide with world objects and hit things
                        weaponObjectColl.enabled = true;
                    }

                    if(weaponObjectBody != null) { //Enable physical weapon's rigidbody so it may collide with world objects and hit things
                        weaponObjectBody.isKinematic = false;
                        weaponObjectBody.interpolation = RigidbodyInterpolation.Interpolate;
                        if(!associatedActor.UnchangingElements.myBikeScript.IsKnockedOffBike) {
                            weaponObjectBody.velocity = associatedActor.UnchangingElements.myBikeScript.Rigidbody.velocity;
                        }else {
                            weaponObjectBody.velocity = associatedActor.UnchangingElements.myBikeScript.crashedBikePhysicsModel.velocity;
                        }
                        
                        weaponObjectBody.AddTorque(Vector3.right * physicalWeaponDropSpinTorque, ForceMode.Impulse);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Used when switching away: the same shutdown as a permanent drop, without the destroy.
    /// </summary>
    void ShutDownCurrentlySelectedWeapon_Temporarily() {
        ShutdownWeaponUnifiedBehavior(currentWeaponSelected);
    }

    /// <summary>
    /// Seconds before the first destroy check in ShutDownWeapon_Permanently and between each later
    /// one.
    /// </summary>
    private const float TimeToWaitAfterWeaponShutDownToDestroy = 3;
    /// <summary>
    /// Shuts the weapon down at once, then every 3 seconds checks whether to destroy it and its
    /// physical model. With no current game mode both go at once; otherwise they go only once the
    /// model's position is off camera, so a weapon lying in view stays. The loop ends once either
    /// object is destroyed, since Unity's null test turns false after destruction, or when
    /// StopAllCoroutines runs in RRDeactuateWeaponSelector.
    /// </summary>
    public IEnumerator ShutDownWeapon_Permanently(WeaponBase weaponToDestroy) {
        if(weaponToDestroy != null && weaponToDestroy.PhysicalWeapon != null && weaponToDestroy.PhysicalWeapon.transform != null) {
            Transform transformOfPhysicalWeaponToDestroy = weaponToDestroy.PhysicalWeapon.transform;
            ShutdownWeaponUnifiedBehavior(weaponToDestroy);
            yield return new WaitForSeconds(TimeToWaitAfterWeaponShutDownToDestroy);
            while(weaponToDestroy && transformOfPhysicalWeaponToDestroy) {
                if(RRGameMode.Current == null) {
                    Object.Destroy(transformOfPhysicalWeaponToDestroy.gameObject);
                    Object.Destroy(weaponToDestroy.gameObject);
                } else {
                    if(RRUtility.IsPointNotOnCamera_Simple(transformOfPhysicalWeaponToDestroy.position)) {
                        Object.Destroy(transformOfPhysicalWeaponToDestroy.gameObject);
                        Object.Destroy(weaponToDestroy.gameObject);
                        break;
                    }
                }
                yield return new WaitForSeconds(TimeToWaitAfterWeaponShutDownToDestroy);
            }
        }
    }

    /// <summary>
    /// Clears currentWeaponSelected only when the shut-down weapon is current and a
    /// GeneralCombatController is found, after cancelling its combat action. Player-controlled
    /// actors then release an in-hand expendable copy or unselect a grappling hook, and disable the
    /// player controller. Other actors stop and disable the AI controller; a null actor also takes
    /// this AI path.
    /// </summary>
    void ShutdownWeaponUnifiedBehavior(WeaponBase weaponToShutDown) {
        if(weaponToShutDown != null) {
            if(weaponToShutDown == currentWeaponSelected) {
                var combatScript = GetComponent<GeneralCombatController>();
                if(combatScript != null) {
                    combatScript.CancelCurrentCombatAction();
                    currentWeaponSelected = null;
                }
            }
            if(associatedActor != null && associatedActor.IsPlayerControlled) {
                var currentWeaponCombatScript = weaponToShutDown.GetComponent<PlayerCombatController>();
                if(currentWeaponCombatScript != null) {
                    PlayerExpendablesCombatController isExpendableWeapon = weaponToShutDown.GetComponent<PlayerExpendablesCombatController>(); //this only gets added to the pickup bomb
                    PlayerGrapplingHookCombatController isGrapplingWeapon = weaponToShutDown.GetComponent<PlayerGrapplingHookCombatController>();
                    if(isExpendableWeapon != null) {
                        if(isExpendableWeapon.IsACopyOfThePhysicalWeaponInHand) {
                            isExpendableWeapon.ReleaseCopyOfPhysicalWeaponInHand(); //Don't want pipebomb copy to remain in our hand!"
                        }
                    }else if(isGrapplingWeapon != null) {
                        isGrapplingWeapon.GrapplingHookUnselected();
                    }
                    currentWeaponCombatScript.enabled = false;
                }
            }else { //is ai
                var aiCombatScript = weaponToShutDown.GetComponent<AICombatControllerBase>();
                if(aiCombatScript != null) {
                    aiCombatScript.StopAllCoroutines(); //prevents the ai from going through its morph from the end of one attack into the onset of the next
                    aiCombatScript.enabled = false;
                }
            }

        }
    }

    /// <summary>
    /// Online, actors controlled by this computer get the persistent chosen weapons. Offline, a
    /// game mode with StartWithRandomWeapons, unless RRDebug.IgnoreGameModeStartingWeapons is set,
    /// builds a list from the character's weapons and save options. Otherwise the actor's
    /// startingWeapons are used, with the THANOS profile receiving its gauntlet first. All go
    /// through AttemptToAcquireNewWeapon without messages, so the per-slot cap and full-inventory
    /// check apply.
    /// </summary>
    public void SetupStartingWeaponsForPlayerActor() {
        if(associatedActor == null) {
            return;
        }
        if(OnlineMultiplayerController.onlineModeOn && associatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER) {
            GiveOnlinePlayerStartingWeapons();
        }
        else { //offline player
            if(!RRDebug.IgnoreGameModeStartingWeapons && RRGameMode.Current != null && RRGameMode.Current.StartWithRandomWeapons) {
                SkillTreeDataContainer.WeaponPrefabs standardWeapons = Manager<RROverseer>.Instance.SkillTreeData.StartingWeaponPrefabs;
                List<WeaponBase> weaponsToGiveToPlayer = associatedActor.AssociatedPlayer.AssignCharacterSpecificWeapons();
                // Basic weapons are upgraded only for riders with skills and only when
                // startWithBasicWeapon is set: Wrench to WarHammer, Pipe to NailBat, BroomHandle
                // to Shovel. Each swap removes the first occurrence and appends the upgrade at the
                // end of the list.
                if(associatedActor.AssociatedPlayer.RiderNamesWithNoSkills.Contains(associatedActor.AssociatedPlayer.riderPrefab.playerProfile) || SavedDataManager.CurrentProfile.CurrentSave.startWithBasicWeapon == false) {
                    //default to normal configuration
                } else {
                    if(weaponsToGiveToPlayer.Contains(standardWeapons.Wrench)) {
                        weaponsToGiveToPlayer.Remove(standardWeapons.Wrench);
                        weaponsToGiveToPlayer.Add(standardWeapons.WarHammer);
                    }
                    if(weaponsToGiveToPlayer.Contains(standardWeapons.Pipe)) {
                        weaponsToGiveToPlayer.Remove(standardWeapons.Pipe);
                        weaponsToGiveToPlayer.Add(standardWeapons.NailBat);
                    }
                    if(weaponsToGiveToPlayer.Contains(standardWeapons.BroomHandle)) {
                        weaponsToGiveToPlayer.Remove(standardWeapons.BroomHandle);
                        weaponsToGiveToPlayer.Add(standardWeapons.Shovel);
                    }
                }
                // A gun is added only when the save allows it, the rider has skills and the
                // profile is none of those listed. unlockTwoStarGuns gives the Magnum and raises
                // the pistol group level; otherwise the NineMM is given.
                if(SavedDataManager.CurrentProfile.CurrentSave.startWithGun
                    && !associatedActor.AssociatedPlayer.RiderNamesWithNoSkills.Contains(associatedActor.AssociatedPlayer.riderPrefab.playerProfile)
                    && associatedActor.AssociatedPlayer.riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.NO_GUNS
                    && associatedActor.AssociatedPlayer.riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.SHOVEL_KNIGHT
                    && associatedActor.AssociatedPlayer.riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.SANTA
                    && associatedActor.AssociatedPlayer.riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.ZOMBIE
                    && associatedActor.AssociatedPlayer.riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA) {
                    if(SavedDataManager.CurrentProfile.CurrentSave.unlockTwoStarGuns) {
                        weaponsToGiveToPlayer.Add(standardWeapons.Magnum);
                        associatedActor.AssociatedPlayer.stats.IncrementGroupLevelForGroup(Manager<RROverseer>.Instance.GeneralData.pistolWeaponGroup);
                    } else {
                        weaponsToGiveToPlayer.Add(standardWeapons.NineMM);
                    }
                }
                // SANTA gets no blade. Others get the ShortSword, plus a short sword group level,
                // when the save allows it and they have skills; everyone else gets the Machette.
                // C4 follows under the same skills and SANTA conditions when startwithC4Rank is
                // above zero.
                if(SavedDataManager.CurrentProfile.CurrentSave.startWithSword && !associatedActor.AssociatedPlayer.RiderNamesWithNoSkills.Contains(associatedActor.AssociatedPlayer.riderPrefab.playerProfile) && associatedActor.AssociatedPlayer.riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.SANTA) {
                    weaponsToGiveToPlayer.Add(standardWeapons.ShortSword);
                    associatedActor.AssociatedPlayer.stats.IncrementGroupLevelForGroup(Manager<RROverseer>.Instance.GeneralData.shortSwordWeaponGroup);
                } else if(associatedActor.AssociatedPlayer.riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.SANTA) {
                    weaponsToGiveToPlayer.Add(standardWeapons.Machette);
                }
                if(SavedDataManager.CurrentProfile.CurrentSave.startwithC4Rank > 0 && !associatedActor.AssociatedPlayer.RiderNamesWithNoSkills.Contains(associatedActor.AssociatedPlayer.riderPrefab.playerProfile) && associatedActor.AssociatedPlayer.riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.SANTA) {
                    weaponsToGiveToPlayer.Add(standardWeapons.C4);
                }
                // Weapons are acquired in list order, so earlier ones claim places first once a
                // slot list reaches four.
                foreach(WeaponBase weapon in weaponsToGiveToPlayer) {
                    AttemptToAcquireNewWeapon(weapon, false);
                }
            } else {
                if(associatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS) {
                    AttemptToAcquireNewWeapon(Manager<RROverseer>.Instance.SkillTreeData.StartingWeaponPrefabs.ThanosGauntlet, false);
                }
                for(int i = 0; i < associatedActor.startingWeapons.Length; i++) {
                    if(associatedActor.startingWeapons[i] != null) {
                        AttemptToAcquireNewWeapon(associatedActor.startingWeapons[i], false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each chosen weapon, the server is first told its AllWeapons index, then the weapon is
    /// acquired locally, in the stored order.
    /// </summary>
    private void GiveOnlinePlayerStartingWeapons() {
        for(int i = 0; i < Manager<RROverseer>.Instance.persistentOnlineData.chosenWeapons.Count; i++) {
            WeaponBase weaponToDeliver = Manager<RROverseer>.Instance.persistentOnlineData.chosenWeapons[i];
            ObscuredInt indexInAllWeapons = GetIndexOfWeaponForOnline(weaponToDeliver);
            associatedActor.myMultiplayerActorControllerScript.myMACAllCostDeliveryScript.CallCmdTellServerMyStartingWeapon(indexInAllWeapons);
            AttemptToAcquireNewWeapon(weaponToDeliver, false);
        }
    }

    /// <summary>
    /// Draws up to startingWeapons.Length random indexes, repeats allowed, and acquires the first
    /// non-null pick, possibly swapped for another weapon; a null pick logs and draws again. An
    /// empty array, or draws that only hit nulls, leave the AI unarmed.
    /// </summary>
    public void ChooseAndSetupWeaponForAIActor() {
        int looptimes = associatedActor.startingWeapons.Length; //So i don't loop infinitely if the starting weapon array contains all nulls. loops as many times as there are elements in array
        for(int i = 0; i < looptimes; i++) {
            int rando = UnityEngine.Random.Range(0, associatedActor.startingWeapons.Length);
            
            if(associatedActor.startingWeapons[rando] != null) { //Only add an AI's starting weapon when its not null. if it's null, loop and get another random one.
                // Online AI never get bullet weapons: the Wrench replaces them.
                if(OnlineMultiplayerController.onlineModeOn) {
                    if(associatedActor.startingWeapons[rando].weaponDamageType == WeaponBase.WeaponDamageType.Bullets) {
                        AttemptToAcquireNewWeapon(Manager<RROverseer>.Instance.SkillTreeData.StartingWeaponPrefabs.Wrench, false);
                        return; //if an online ai actor has a gun, the ai script can't find any targets since online ai actors aren't closed loop. so we change gun to melee
                    }
                }
                else {
                    // In campaign, endless and quick race modes, a bullet weapon becomes a Shovel
                    // when any human rides one of the listed profiles. A STUN_MAN rider also turns
                    // any pick from the energy, stun and pipebomb list into a Shovel.
                    // RRGameMode.Current has to be set when offline.
                    if(RRGameMode.Current.GameType == RRGameMode.Type.Campaign || RRGameMode.Current.GameType == RRGameMode.Type.Campaign_Plus ||
                        RRGameMode.Current.GameType == RRGameMode.Type.Campaign_PlusPlus || RRGameMode.Current.GameType == RRGameMode.Type.Endless || RRGameMode.Current.GameType == RRGameMode.Type.QuickRace) {
                        foreach(RRPlayer player in RRGameMode.Current.Players) {
                            //if human rides a character with nerfed guns or no guns start the ai with a melee weapon instead of a gun for boss progression.
                            if(player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.NO_GUNS || player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.STUN_MAN ||
                                player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SHOVEL_KNIGHT || player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SANTA ||
                                player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.ZOMBIE) {
                                if(associatedActor.startingWeapons[rando].weaponDamageType == WeaponBase.WeaponDamageType.Bullets) {
                                    AttemptToAcquireNewWeapon(Manager<RROverseer>.Instance.SkillTreeData.StartingWeaponPrefabs.Shovel, false);
                                    return;
                                }
                            }
                            if(player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.STUN_MAN && Manager<RROverseer>.Instance.GeneralData.EnergyAndStunAndPipebombWeapons.Contains(associatedActor.startingWeapons[rando])) {
                                AttemptToAcquireNewWeapon(Manager<RROverseer>.Instance.SkillTreeData.StartingWeaponPrefabs.Shovel, false);
                                return;
                            }
                        }
                    }
                }
                AttemptToAcquireNewWeapon(associatedActor.startingWeapons[rando], false);
                return;
            } else { 
                PDLogger.LogWarning("Null entry in starting weapon array of AI actor " + associatedActor.name);
            }
        }
    }

    /// <summary>
    /// True while any of the 16 entries is null, including holes left by drops.
    /// </summary>
    bool DoesEmptyWeaponSlotExist {
        get {
            for(int i = 0; i < allWeaponsInInventory.Length; i++) {
                if(allWeaponsInInventory[i] == null) {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Size of the impulse that knocks a disarmed weapon away.
    /// </summary>
    private float KnockWeaponUpOnDisarmForce = 6;
    /// <summary>
    /// Drops the held model at once and pushes it along world up minus the bike's forward, that is
    /// up and toward the bike's rear, with force 6. The weapon is not shut down or destroyed here.
    /// currentWeaponSelected and the array entry at index IDofWeaponListCurrentlySelected are
    /// cleared, and the slot lists stay unchanged.
    /// </summary>
    public void Disarmed() {
        if(currentWeaponSelected == null) {
            return;
        }
        currentWeaponSelected.DisableAttackAndDeflectWeaponColliders();
        if(currentWeaponSelected is ProjectileWeaponBase) {
            riderAnimationScript.SetAimingGunToggle(false);
        }
        StartCoroutine(DropPhysicalWeaponObjectFromRidersBody(currentWeaponSelected, 0));
        if(currentWeaponSelected.PhysicalWeaponDroppedRigidbody) {
            Vector3 UpAndRightOfBike = Vector3.up - associatedActor.Bike.transform.forward;
            currentWeaponSelected.PhysicalWeaponDroppedRigidbody.AddForce(UpAndRightOfBike * KnockWeaponUpOnDisarmForce, ForceMode.Impulse);
        }
        currentWeaponSelected = null;
        allWeaponsInInventory[IDofWeaponListCurrentlySelected] = null;
    }

    /// <summary>
    /// Network-controlled copies online stay silent; otherwise the select sound plays only when the
    /// weapon has an audio source that is active and enabled.
    /// </summary>
    private void PlayCurrentWeaponSelectedSound() {
        if(OnlineMultiplayerController.onlineModeOn && associatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK) {
            return;
        }
        if(currentWeaponSelected != null && currentWeaponSelected.WeaponSelectAudioSource != null) {
            if(currentWeaponSelected.WeaponSelectAudioSource.isActiveAndEnabled) {
                currentWeaponSelected.WeaponSelectAudioSource.RRPlay(true);
            }
        }
    }
}
