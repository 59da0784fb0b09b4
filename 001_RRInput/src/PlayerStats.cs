/*
 * Holds the player's per-run stats on top of ActorStats and applies every change to nitro,
 * experience and cash. RRInitialize must run first with the owning RRPlayer, because the nitro and
 * cash methods read player for its actor, rider profile and HUD. Initialization copies each
 * start-of-run value into its current field and builds crash and death-zone HP loss from the first
 * bike variant, the saved upgrade rank and crash armor. Weapon group levels index into each
 * group's weapon list. AddToCash sends a share of raw cash into AddToExperience, and both also
 * update the save profile or RRStats.
 */
using UnityEngine;
using BradaNo.Tools;
using System;

public class PlayerStats : ActorStats {
	public bool hasIdentifyAllDesignerDrugsAbility = false;
	public bool hasExtraLifeAbility = false;
	public bool hasNoBadDesignerDrugsAbility = false;
	public bool hasCrownOfThorns = false;
	/// <summary>
	/// NonSerialized keeps Unity from saving this count, so it starts at its initializer value of
	/// 0.
	/// </summary>
	[System.NonSerialized] public int extraLifeCount = 0;
	[Tooltip ("10% chance to respawn with 25% health when you die")]
	public bool defyDeathSkillTreeAbility = false;
	[Tooltip ("Additional Items Available at the Store")]
	public int additionalStoreItemsSkillTreeAbility = 0;
	[Tooltip ("Keep some experience when you restart the game. Every level lets you keep 10% experience. 7 levels up to 70% experience kept.")]
	public int ExperienceKeptWhenRestartingLevelSkillTreeAbility = 0;
	[Tooltip ("All one shot items can be used twice instead")]
	public bool twoShotItemsSkillTreeAbility = false;
	[Tooltip ("Converts a percentage of nitro used when boosting into health")]
	public bool convertNitroToHealthSkillTreeAbility = false;
	[Tooltip ("Start all levels with a full Nitro meter")]
	public bool startWithFullNitroTreeAbility = false;
	public bool IsRRInitialized { get; private set; } = false;
	/// <summary>
	/// These constants are added to the bike profile's base loss values in RRInitialize, by saved
	/// upgrade rank; rank 2, for example, adds -11 to crash loss and -10 to death-zone loss.
	/// </summary>
	public const float PlayerBikeHPLossOnCrashUpgradeLvl1 = -10f;
	public const float PlayerBikeHPLossOnCrashUpgradeLvl2 = -11f;
	public const float PlayerBikeHPLossOnCrashUpgradeLvl3 = -14f;
	public const float PlayerBikeHPLossOnCrashUpgradeLvl4 = -15f;
	public const float PlayerBikeHPLossOnDeathZoneUpgradeLvl1 = -7.5f;
	public const float PlayerBikeHPLossOnDeathZoneUpgradeLvl2 = -10f;
	public const float PlayerBikeHPLossOnDeathZoneUpgradeLvl3 = -13.5f;
	public const float PlayerBikeHPLossOnDeathZoneUpgradeLvl4 = -14.5f;
	[Tooltip ("This actor's current level within each weapon group (determines what weapon will drop when an enemy is killed.")]
	public WeaponGroupLevel[] weaponGroupLevels;
	RRPlayer player;
	[Tooltip ("How much experience a player gets, based on how much experience the player currently has.")]
	public AnimationCurve playerExperienceCurve;
	public float currentPCMasterRaceNitroMultiplier;
	public float currentPCMasterRaceDamageMultiplier;

	#region Public Methods
	/// <summary>
	/// Linear search over weaponGroupLevels that returns -1 when the group has no entry, so callers
	/// must handle -1.
	/// </summary>
	public int GetLevelValueForWeaponGroup (WeaponGroup weaponGroup) {
		for (int i = 0; i < weaponGroupLevels.Length; i++) {
			if (weaponGroupLevels[i].WeaponGroup == weaponGroup)
				return weaponGroupLevels[i].groupLevel;
		}
		return -1;
	}

	public int IncrementGroupLevelForGroup (WeaponGroup weaponGroup) {
		for (int i = 0; i < weaponGroupLevels.Length; i++) {
			if (weaponGroupLevels[i].WeaponGroup == weaponGroup) {
				// Capped at the last index of the group's weaponsInGroup, so the level always
				// points at a weapon; a group of 4 weapons already at level 3 stays at 3.
				weaponGroupLevels[i].groupLevel = Mathf.Min (weaponGroupLevels[i].groupLevel + 1, weaponGroupLevels[i].WeaponGroup.weaponsInGroup.Length - 1);
				return weaponGroupLevels[i].groupLevel;
			}
		}

		// A missing group logs an error and calls ErrorPause before returning -1.
		PDLogger.LogError ("We are trying to enhance our player's level within group " + weaponGroup + " but the player does not have a defined level for that weapon group!");
		RRUtility.ErrorPause ();
		return -1;
	}

	#endregion

	#region Unity Methods

	void OnValidate () {
	}
	#endregion

	#region IPDInitializable Methods

	/// <summary>
	/// A repeat call returns early, so values are not reset and the first player passed is kept
	/// until RRTeardown runs.
	/// </summary>
	public bool RRInitialize (RRPlayer player) {
		// Doubt this will ever happen, but just in case...
		if (IsRRInitialized)
			return true;

		this.player = player;

		// Set baseline values
		CurrentNitro = startOfRunMaxNitro;
		actualMaxNitro = startOfRunMaxNitro;
		currentAttackDamageMultiplier = startOfRunBaseAttackDamageMultiplier;
		baseDmgResistance = startOfRunBaseDmgResistance;
		currentMaxHealth = startOfRunMaxHealth;
		currentCritPercentChance = startOfRunBaseCritPercentChance;
		currentCritChargeRate = startOfRunBaseCritChargeRate;
		currentHitStunTimeLengthMultiplier = startOfRunBaseHitStunTimeLengthMultiplier;
		currentCritDamageMultiplier = startOfRunBaseCritDamageMultiplier;
		currentChanceOfDisarmingEnemy = startOfRunChanceOfDisarmingEnemy;
		AmmoMultiplier = StartOfRunAmmoMultiplier;
		WeaponDurabilityMultiplier = StartOfRunWeaponDurabilityMultiplier;
		MoneyGainMultiplier = StartOfRunMoneyGainMultiplier;
		SuperMoneyGainMultiplier = StartOfRunSuperMoneyGainMultiplier;
		ExperienceMultiplier = StartOfRunExperienceMultiplier;
		HealthGainMultiplier = StartOfRunHealthGainMultiplier;
		StoreCostReductionMultiplier = StartOfRunStoreCostReductionMultiplier;
		VampiricAttackMultiplier = StartOfRunVampiricAttackMultiplier;
		NitroGainMultiplier = StartOfRunNitroGainMultiplier;
		MissionCashRewardMultiplier = StartOfRunMissionCashRewardMultiplier;
		AmountOfXPToKeepWhenRestartingMultiplier = StartOfRunAmountOfXPToKeepWhenRestartingMultiplier;
		AllyAttackMultiplier = StartOfRunAllyAttackMultiplier;
		combatDmgResistance = startOfRunCombatDmgResistance;
		crashDmgResistance = startOfRunCrashDmgResistance;
		alliesHaveIncreasedHealth = startOfRunAlliesHaveIncreasedHealth;
		MrMoneyGainMultiplier = StartOfRunMrMoneyGainMultiplier;
		MrNitroGainMultiplier = StartOfRunMrNitroGainMultiplier;
		MrHealthGainMultiplier = StartOfRunMrHealthGainMultiplier;
		StoreHealthMultiplier = StartOfRunStoreHealthMultiplier;
		// Base losses always come from motorcycle variant 0, so the actor needs at least one
		// variant prefab.
		actualHPLossOnDeathZone = player.actor.motorcycleVariantsPrefabs[0].bikeProfileForPlayer.PlayerBaseHPLossOnDeathZone;
		ActualHPLossOnCrash = player.actor.motorcycleVariantsPrefabs[0].bikeProfileForPlayer.PlayerBaseHPLossOnCrash;

		// A rank outside 1 to 4, such as 0, leaves the base losses unchanged.
		switch (SavedDataManager.CurrentProfile.CurrentSave.bikeOneUpgradeRank) {
			case 1:
				ActualHPLossOnCrash += PlayerBikeHPLossOnCrashUpgradeLvl1;
				actualHPLossOnDeathZone += PlayerBikeHPLossOnDeathZoneUpgradeLvl1;
				break;
			case 2:
				ActualHPLossOnCrash += PlayerBikeHPLossOnCrashUpgradeLvl2;
				actualHPLossOnDeathZone += PlayerBikeHPLossOnDeathZoneUpgradeLvl2;
				break;
			case 3:
				ActualHPLossOnCrash += PlayerBikeHPLossOnCrashUpgradeLvl3;
				actualHPLossOnDeathZone += PlayerBikeHPLossOnDeathZoneUpgradeLvl3;
				break;
			case 4:
				ActualHPLossOnCrash += PlayerBikeHPLossOnCrashUpgradeLvl4;
				actualHPLossOnDeathZone += PlayerBikeHPLossOnDeathZoneUpgradeLvl4;
				break;
		}
		// Crash armor scales only crash loss, not death-zone loss; a loss of -20 with
		// crashDmgResistance 0.25 becomes -15.
		if (SavedDataManager.CurrentProfile.CurrentSave.crashArmor > 0) {
			ActualHPLossOnCrash *= (1f - crashDmgResistance);
		}

		IsRRInitialized = true;
		return true;
	}

	/// <summary>
	/// Clearing player and the flag lets RRInitialize run again in full.
	/// </summary>
	public bool RRTeardown () {
		if (!IsRRInitialized)
			return true;

		player = null;

		IsRRInitialized = false;
		return true;
	}

	public void RemoveAllNitro () {
		// In online mode, actors controlled over the network return without changing nitro.
		if (OnlineMultiplayerController.onlineModeOn && player.actor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
			return;
		CurrentNitro = 0;
		player.rrHUD.UpdateNitroDisplay ();
	}
	public void AddToNitro (float nitroToAdd) {
		if (OnlineMultiplayerController.onlineModeOn && player.actor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
			return;
		// only applied with positive increase, not negative
		if (player.actor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.PC_MASTER_RACE && nitroToAdd > 0) {
			// Each unit of the multiplier adds 10%; 20 nitro with a multiplier of 2 becomes 20 +
			// 20 × 0.1 × 2 = 24.
			nitroToAdd = nitroToAdd + (nitroToAdd * 0.1f * currentPCMasterRaceNitroMultiplier);
		}
		CurrentNitro += nitroToAdd;
		// The online cap is onlineMaxNitro scaled by the rider's class bonus, and offline uses
		// actualMaxNitro; both clamp negatives at 0.
		if (OnlineMultiplayerController.onlineModeOn) {
			float onlineModeMaxNitro = onlineMaxNitro * player.actor.RiderAttributes.onlineClassBonuses.maxNitro;
			CurrentNitro = Mathf.Clamp (CurrentNitro, 0, onlineModeMaxNitro);
		} else {
			CurrentNitro = Mathf.Clamp (CurrentNitro, 0, actualMaxNitro);
		}
		player.rrHUD.UpdateNitroDisplay ();
	}

	/// <summary>
	/// Multipliers apply only to positive input, but the curve or flat rate and the Campaign+ bonus
	/// apply to negative input too. For example, 10 XP with a multiplier of 1 stays 10; at 500 XP
	/// the curve is read at 5, and a value of 0.8 gives 8; in Campaign_Plus that becomes 12.
	/// </summary>
	public int AddToExperience (int experienceToAdd) {
		if (experienceToAdd > 0f) {
			if (TakeIncreasedDamageForIncreasedCashAndExperienceGain) {
				experienceToAdd = Mathf.CeilToInt (experienceToAdd * ExperienceMultiplier * 1.5f);
			} else {
				experienceToAdd = Mathf.CeilToInt (experienceToAdd * ExperienceMultiplier);
			}
		}

		// Below 2000 XP the curve is sampled at currentXP / 100, from 0 to 20; from 2000 up a flat
		// 0.45 applies.
		if (currentXP < 2000) {
			experienceToAdd = Mathf.CeilToInt (experienceToAdd * playerExperienceCurve.Evaluate (currentXP * 0.01f));
		} else {
			experienceToAdd = Mathf.CeilToInt (experienceToAdd * 0.45f);
		}

		// Campaign+ modes get a 50% XP bonus
		if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign_Plus || RRGameMode.Current.GameType == RRGameMode.Type.Campaign_PlusPlus) {
			experienceToAdd = Mathf.CeilToInt (experienceToAdd * 1.5f);
		}

		// currentXP is floored at 0, but the full scaled amount is still added to RRStats and
		// returned.
		currentXP = Mathf.Max (0, currentXP + experienceToAdd);

		if (Manager<RRStats>.Instance != null) {
			Manager<RRStats>.Instance.XPAmount += experienceToAdd;
		}

		return experienceToAdd;
	}

	public int AddToCash (int moneyToAdd, bool addMoneyToXP = true) {
		if (moneyToAdd > 0f) {
			if (addMoneyToXP) {
				// Experience uses 10% of the raw amount before cash multipliers, rounded up, so 25
				// cash gives 3 XP.
				AddToExperience (Mathf.CeilToInt (moneyToAdd * 0.1f));
			}

			// With 25 cash, MoneyGainMultiplier 1.2 and SuperMoneyGainMultiplier 1, this gives 30;
			// double cash makes it 60, and the increased-damage option makes it 90.
			moneyToAdd = Mathf.CeilToInt (moneyToAdd * MoneyGainMultiplier * SuperMoneyGainMultiplier);

			if (hasDoubleCashThisMission)
				moneyToAdd *= 2;

			if (TakeIncreasedDamageForIncreasedCashAndExperienceGain) {
				moneyToAdd = Mathf.CeilToInt (moneyToAdd * 1.5f);
			}

			if (addMoneyToXP) {
				// Only calls with addMoneyToXP count toward totalMoneyOverEntireRun.
				totalMoneyOverEntireRun += moneyToAdd;
			}
		}

		// Negative amounts skip every multiplier and are subtracted directly, with currentMoney
		// floored at 0.
		currentMoney = Mathf.Max (0, currentMoney + moneyToAdd);
		player.rrHUD.UpdateCashDisplay ();

		// Adding to the saved amount of drugs aquired needs to be done in real time so the player won't lose the drug points if they quit without finishing the mission
		if (moneyToAdd > 0) {
			// Only positive gains are added to the profile's MoneyAcquired.
			SavedDataManager.CurrentProfileSave.MoneyAcquired += moneyToAdd;
		}

		// RRStats may be absent, and then only the player and the save are updated.
		if (Manager<RRStats>.Instance != null && moneyToAdd > 0) {
			Manager<RRStats>.Instance.CashAmountValue += moneyToAdd;
		}

		return moneyToAdd;
	}
	#endregion
}
