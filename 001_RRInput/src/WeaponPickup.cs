/*
 * Gives the touching player a weapon picked from a weapon group by that player's level, after
 * filtering by rider profile. RRInitialize hides the pickup in single-player runs when the profile
 * cannot use the weapon, and CheckIfPlayerIsEligibleForResource applies the same rules at pickup
 * time. GiveResourceToPlayer sets the ammo for the grant and asks the weapon selector to acquire
 * the weapon. In online mode it also swaps in the chosen shotgun or rifle and reports the pickup
 * to the server for verification. When online mode is on, pickups register with the online
 * controller in Start.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;
using UnityEngine;

public class WeaponPickup : PickupBase {

    /// <summary>
    /// If this is null, RRInitialize returns false and GiveResourceToPlayer grants nothing; both
    /// log a warning.
    /// </summary>
    [SerializeField, Tooltip("The weapon group associated with this pickup. When the player hits it, they'll get a corresponding weapon that matches his level."), PDHeader("Weapon Pickup")]
    private WeaponGroup weaponGroup;
    /// <summary>
    /// Ammo the pickup grants. Offline it only raises a weapon's StartingRounds; online it is
    /// scaled by race position.
    /// </summary>
    [SerializeField]
    private int rounds;

    public WeaponPickupType weaponPickupType_online;

    /// <summary>
    /// Adds this pickup to the online controller's list when online mode is on; offline nothing is
    /// registered.
    /// </summary>
    void Start()
    {
        if (OnlineMultiplayerController.onlineModeOn)
        {
            OnlineMultiplayerController.Instance.weaponPickups.Add(this);
        }
    }

    public enum WeaponPickupType
    {
        AK47,
        PIPEBOMB,
        GRAPPLE,
        GRENADE

    }

    public bool IsRRInitialized { get; private set; }
    public bool RRInitialize() {
        // Profile filtering here runs only when there is exactly one player. With several players
        // every pickup stays active, and filtering happens per player at pickup time.
        if (weaponGroup != null && RRGameMode.Current != null && RRGameMode.Current.Players.Count == 1)
        {
            foreach (RRPlayer player in RRGameMode.Current.Players)
            {
                // Gun-free profiles lose pickups whose weapon fires bullets or is the starting
                // grenade launcher. SANTA is not filtered here, but eligibility rejects it later.
                if (player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.NO_GUNS || player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SHOVEL_KNIGHT || player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.ZOMBIE || player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA)
                {
                    WeaponBase weapon = weaponGroup.GetWeaponPrefabBasedOnPlayerLevel(player);
                    if (weapon.weaponDamageType == WeaponBase.WeaponDamageType.Bullets)
                    {
                        gameObject.SetActive(false);
                    }
                    if (weapon == Manager<RROverseer>.Instance.SkillTreeData.StartingWeaponPrefabs.GrenadeLauncher) { gameObject.SetActive(false); }
                } else if (player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.ONLY_GUNS || player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SPEEDRACER)
                {
                    // Gun-only profiles keep only bullet, explosive and stun weapons.
                    WeaponBase weapon = weaponGroup.GetWeaponPrefabBasedOnPlayerLevel(player);
                    if (weapon.weaponDamageType != WeaponBase.WeaponDamageType.Bullets && weapon.weaponDamageType != WeaponBase.WeaponDamageType.Explosive 
                        && weapon.weaponDamageType != WeaponBase.WeaponDamageType.Stun)
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }
        // Returns false when there is no weapon group; the filtering above is skipped in that
        // case.
        if (weaponGroup == null) {
            PDLogger.LogWarningFormat(this, "WeaponPickup is missing WeaponGroup\nPickup: '{0}', Mission: '{1}', Scene: '{2}'", name, (RRGameMode.Current != null && RRGameMode.Current.CurrentMission != null) ? RRGameMode.Current.CurrentMission.name : "null", RRSceneExtensions.GetCurrentName());
            return false;
        } else {
            return true;
        }
    }

    /// <summary>
    /// Uses the same profile rules as RRInitialize, and adds SANTA, which can take no weapon. Every
    /// other profile is eligible for anything.
    /// </summary>
    protected override bool CheckIfPlayerIsEligibleForResource(RRPlayer player) {
        if (player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.NO_GUNS || player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SHOVEL_KNIGHT || player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.ZOMBIE || player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA)
        {
            WeaponBase weapon = weaponGroup.GetWeaponPrefabBasedOnPlayerLevel(player);
            if (weapon.weaponDamageType == WeaponBase.WeaponDamageType.Bullets)
            {
                return false;
            }
           
            if (weapon == Manager<RROverseer>.Instance.SkillTreeData.StartingWeaponPrefabs.GrenadeLauncher) { return false; }
        } else if (player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.ONLY_GUNS || player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SPEEDRACER)
        {
            WeaponBase weapon = weaponGroup.GetWeaponPrefabBasedOnPlayerLevel(player);
            if (weapon.weaponDamageType != WeaponBase.WeaponDamageType.Bullets && weapon.weaponDamageType != WeaponBase.WeaponDamageType.Explosive
                        && weapon.weaponDamageType != WeaponBase.WeaponDamageType.Stun)
            {
                return false;
            }
        } else if (player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SANTA)
        {
            return false;
        }
        return true;
    }

    protected override void GiveResourceToPlayer(RRPlayer player) {
        // With no group nothing is granted, but the base step below still runs.
        if (weaponGroup == null) {
            PDLogger.LogWarningFormat(this, "WeaponPickup is missing WeaponGroup\nPickup: '{0}', Mission: '{1}', Scene: '{2}'", name, (RRGameMode.Current != null && RRGameMode.Current.CurrentMission != null) ? RRGameMode.Current.CurrentMission.name : "null", RRSceneExtensions.GetCurrentName());
        } else 
        {
            WeaponBase weaponToGiveToPlayer = weaponGroup.GetWeaponPrefabBasedOnPlayerLevel(player);
            if (OnlineMultiplayerController.onlineModeOn)
            {

                // Online, the shotgun and rifle groups give the weapon chosen in persistent online
                // data instead of the level-based one.
                if (weaponGroup == Manager<RROverseer>.Instance.GeneralData.shotgunWeaponGroup)
                {
                    weaponToGiveToPlayer = Manager<RROverseer>.Instance.persistentOnlineData.chosenShotgun;
                }
                if (weaponGroup == Manager<RROverseer>.Instance.GeneralData.rifleWeaponGroup)
                {
                    weaponToGiveToPlayer = Manager<RROverseer>.Instance.persistentOnlineData.chosenRifle;
                }
                
                // Sends the pickup position and the weapon's online index to the server for
                // verification; the local grant below still goes ahead.
                ObscuredVector3 worldLocation = gameObject.transform.position;
                ObscuredInt weaponIndex = OnlineMultiplayerController.Instance.GetIndexOfWeaponForOnline(weaponToGiveToPlayer.WeaponName);
                OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.CallCmdTellServerIHitAWeaponPickupForVerification(worldLocation, weaponIndex);

            }
            PlayerCombatController weaponToGiveToPlayerCombat = weaponToGiveToPlayer.GetComponent<PlayerCombatController>();
            // -1 means StartingRounds was not overridden, so there is nothing to restore.
            int originalStartingRounds = -1;
            if (OnlineMultiplayerController.onlineModeOn)
            {

                // Ammo grows by one ninth of rounds per race position. With rounds 10 and position
                // 3, the bonus is about 1.333 and ceil(13.33) gives 14; position 0 leaves rounds
                // unchanged.
                int racePosition = (int)(player.actor.myMultiplayerActorControllerScript.syncRacePosition);
                float bonusAmmo = 1f + ((float)racePosition * 0.111111111f);
                int numberOfAmmoFromThisPickup = Mathf.CeilToInt(rounds * bonusAmmo);
                
                // Written onto the weapon component every time and not restored afterward.
                weaponToGiveToPlayerCombat.startingRoundsOnline = numberOfAmmoFromThisPickup;
            } else
            {
                // Offline, a pickup only ever raises ammo. If rounds is zero, or the weapon
                // already starts with at least rounds, StartingRounds stays as it is.
                if (rounds > 0 && weaponToGiveToPlayerCombat.StartingRounds < rounds)
                {
                    originalStartingRounds = weaponToGiveToPlayerCombat.StartingRounds;
                    weaponToGiveToPlayerCombat.StartingRounds = rounds;
                }
            }


            WeaponSelector weaponSelector = player.actor.UnchangingElements.myWeaponSelectScript;
            // The raised StartingRounds lasts only for this call; the old value is put back right
            // after.
            weaponSelector.AttemptToAcquireNewWeapon(weaponToGiveToPlayer);
            if (originalStartingRounds >= 0)
            {
                weaponToGiveToPlayerCombat.StartingRounds = originalStartingRounds;
            }
            
        }
        // Runs in every case, including a missing weapon group.
        base.GiveResourceToPlayer(player);
    }
}
