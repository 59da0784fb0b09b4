/*
 * Defines one skill-tree node type per upgrade; each ties its rank to a field of the current
 * profile save and applies its effect to this.player. Numeric ranks are written only when the
 * value lies between 0 and maxAllowedAmountOfSkill, and other values are dropped without notice.
 * Yes/no skills store value > 0 in a bool and read it back as 0 or 1. Most ApplySkillToPlayer
 * overrides call the base first and then add amountToAlterStatBy to one stat, so each call stacks
 * another step. Nodes with no overrides rely entirely on SkillTreeBase.
 */
using BradaNo.Tools;
using UnityEngine;

public class FasterCritChargeSkillTree : SkillTreeBase
{
	/// <summary>
	/// The rank lives in the shared profile save, not on the node, so any instance of this class
	/// reads and writes the same value.
	/// </summary>
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.critChargeRateRank;
		}
		set
		{
			// With maxAllowedAmountOfSkill at 5, setting 6 or -1 leaves the stored rank as it was.
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.critChargeRateRank = value;
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		// This override adds amountToAlterStatBy once per call, whatever the current rank is.
		base.ApplySkillToPlayer();
		this.player.stats.currentCritChargeRate += this.amountToAlterStatBy;
	}
}

/// <summary>
/// Adds nothing of its own; its rank and effect come entirely from SkillTreeBase.
/// </summary>
public class GainCritKickSkillTree : SkillTreeBase
{
}

public class HealthGainUpSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.healthGainUpRank;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.healthGainUpRank = value;
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// This is the same HealthGainMultiplier that HealthGainUpEnhancement raises, so the skill
		// and store bonuses add together.
		this.player.stats.HealthGainMultiplier += this.amountToAlterStatBy;
	}
}

public class IncreaseAllyAttackDamageSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.allyAttackUpRank;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.allyAttackUpRank = value;
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// Ally attack is a separate multiplier from the player's own attack damage multiplier.
		this.player.stats.AllyAttackMultiplier += this.amountToAlterStatBy;
	}
}

public class IncreasedAmmoSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.increasedAmmoRank;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.increasedAmmoRank = value;
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// Stacks with AmmoUpEnhancement on the same AmmoMultiplier.
		this.player.stats.AmmoMultiplier += this.amountToAlterStatBy;
	}
}

/// <summary>
/// Adds nothing of its own; its rank and effect come entirely from SkillTreeBase.
/// </summary>
public class IncreaseDisarmChanceSkillTree : SkillTreeBase
{
}

public class IncreasedMissionRewardSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.missionCompletedMoneyGainUpRank;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.missionCompletedMoneyGainUpRank = value;
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// Scales mission cash rewards, which is a separate multiplier from MoneyGainMultiplier.
		this.player.stats.MissionCashRewardMultiplier += this.amountToAlterStatBy;
	}
}

public class IncreasedWeaponDurabilitySkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.increasedWeaponDurabilityRank;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.increasedWeaponDurabilityRank = value;
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// Each call adds one step to WeaponDurabilityMultiplier.
		this.player.stats.WeaponDurabilityMultiplier += this.amountToAlterStatBy;
	}
}

public class KeepXPOnRestartSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.keepXPWhenRestartingRank;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.keepXPWhenRestartingRank = value;
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// Adds to the share of XP kept on restart, one step per call.
		this.player.stats.AmountOfXPToKeepWhenRestartingMultiplier += this.amountToAlterStatBy;
	}
}

public class LessDamageFromCombatSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.combatArmor;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.combatArmor = value;
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// Combat resistance grows additively, so three calls with a 0.05 step add 0.15.
		this.player.stats.combatDmgResistance += this.amountToAlterStatBy;
	}
}

public class LessDamageFromCrashingSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.crashArmor;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.crashArmor = value;
			}
		}
	}
	
	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// Crash resistance is kept apart from the combat and weapon resistances.
		this.player.stats.crashDmgResistance += this.amountToAlterStatBy;
	}
}

/// <summary>
/// One class serves three save fields and three resistances, chosen by weaponArmorType; the getter,
/// setter and apply must branch the same way.
/// </summary>
public class LessDamageFromWeaponSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			if (this.weaponArmorType == LessDamageFromWeaponSkillTree.WeaponArmorType.BluntWeapon)
			{
				return SavedDataManager.CurrentProfileSave.bluntWeaponArmor;
			}
			if (this.weaponArmorType == LessDamageFromWeaponSkillTree.WeaponArmorType.SwordWeapon)
			{
				return SavedDataManager.CurrentProfileSave.swordWeaponArmor;
			}
			// BulletWeapon and any value outside the enum end up here.
			return SavedDataManager.CurrentProfileSave.bulletWeaponArmor;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				if (this.weaponArmorType == LessDamageFromWeaponSkillTree.WeaponArmorType.BluntWeapon)
				{
					SavedDataManager.CurrentProfileSave.bluntWeaponArmor = value;
				}
				else if (this.weaponArmorType == LessDamageFromWeaponSkillTree.WeaponArmorType.SwordWeapon)
				{
					SavedDataManager.CurrentProfileSave.swordWeaponArmor = value;
				}
				else
				{
					SavedDataManager.CurrentProfileSave.bulletWeaponArmor = value;
				}
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// The branch order matches the getter's, so a node's rank and its stat always refer to the
		// same armor type.
		if (this.weaponArmorType == LessDamageFromWeaponSkillTree.WeaponArmorType.BluntWeapon)
		{
			this.player.stats.bluntWeaponDmgResistance += this.amountToAlterStatBy;
		}
		else if (this.weaponArmorType == LessDamageFromWeaponSkillTree.WeaponArmorType.SwordWeapon)
		{
			this.player.stats.swordWeaponDmgResistance += this.amountToAlterStatBy;
		}
		else
		{
			this.player.stats.bulletDmgResistance += this.amountToAlterStatBy;
		}
	}

	public LessDamageFromWeaponSkillTree.WeaponArmorType weaponArmorType;

	public enum WeaponArmorType
	{
		BluntWeapon,
		SwordWeapon,
		BulletWeapon
	}
}

public class MaxHealthUpSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.maxHealthUpRank;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.maxHealthUpRank = value;
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// Uses its own amountToIncreaseMaxHPBy rather than amountToAlterStatBy as the step.
		this.player.stats.currentMaxHealth += this.amountToIncreaseMaxHPBy;

		// With the 2x flag set and UpgradesMenu open, the default 10 is added twice, raising max
		// health by 20.
		if (SavedDataManager.CurrentProfileSave.has2xHealthMultiplier && GUIMenu.CurrentMenu == GUIManager.UpgradesMenu)
		{
			this.player.stats.currentMaxHealth += amountToIncreaseMaxHPBy;
		}
	}

	/// <summary>
	/// Max health step per call, 10 unless set otherwise.
	/// </summary>
	public float amountToIncreaseMaxHPBy = 10f;
}

public class MaxNitroUpSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.maxNitroUpRank;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.maxNitroUpRank = value;
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// Raises only the cap, unlike MaxNitroUpEnhancement, which also adds to current nitro.
		this.player.stats.actualMaxNitro += this.amountToAlterStatBy;
	}
}

/// <summary>
/// Picks one of three profile ranks and one of three gain multipliers by mrResourceType.
/// </summary>
public class MrResourceSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			if (this.mrResourceType == MrResourceSkillTree.MrResourceType.MrHealth)
			{
				return SavedDataManager.CurrentProfileSave.mrHealthMultiplierRank;
			}
			if (this.mrResourceType == MrResourceSkillTree.MrResourceType.MrMoney)
			{
				return SavedDataManager.CurrentProfileSave.mrMoneyMultiplierRank;
			}
			// MrNitro, and any value that is neither MrHealth nor MrMoney, falls through to the
			// nitro rank.
			return SavedDataManager.CurrentProfileSave.mrNitroMultiplierRank;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				if (this.mrResourceType == MrResourceSkillTree.MrResourceType.MrHealth)
				{
					SavedDataManager.CurrentProfileSave.mrHealthMultiplierRank = value;
				}
				else if (this.mrResourceType == MrResourceSkillTree.MrResourceType.MrMoney)
				{
					SavedDataManager.CurrentProfileSave.mrMoneyMultiplierRank = value;
				}
				else
				{
					SavedDataManager.CurrentProfileSave.mrNitroMultiplierRank = value;
				}
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		if (this.mrResourceType == MrResourceSkillTree.MrResourceType.MrHealth)
		{
			this.player.stats.MrHealthGainMultiplier += this.amountToAlterStatBy;
		}
		else if (this.mrResourceType == MrResourceSkillTree.MrResourceType.MrMoney)
		{
			this.player.stats.MrMoneyGainMultiplier += this.amountToAlterStatBy;
		}
		else
		{
			this.player.stats.MrNitroGainMultiplier += this.amountToAlterStatBy;
		}
	}

	public MrResourceSkillTree.MrResourceType mrResourceType;

	public enum MrResourceType
	{
		MrMoney,
		MrNitro,
		MrHealth
	}
}

public class NitroGainUpSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.nitroGainUpRank;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.nitroGainUpRank = value;
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// Stacks with NitroGainUpEnhancement on the same NitroGainMultiplier.
		this.player.stats.NitroGainMultiplier += this.amountToAlterStatBy;
	}
}

/// <summary>
/// Three independent skip flags share this class, and SkillInstance picks which one a node
/// controls.
/// </summary>
public class SkipLevelsSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			// SkillInstance 1 and 2 map to their own flags; every other value, 0 or 7 alike, maps
			// to the third.
			switch (this.SkillInstance)
			{
			case 1:
				return (!SavedDataManager.CurrentProfileSave.skipLevelOne) ? 0 : 1;
			case 2:
				return (!SavedDataManager.CurrentProfileSave.skipLevelTwo) ? 0 : 1;
			default:
				return (!SavedDataManager.CurrentProfileSave.skipLevelThree) ? 0 : 1;
			}
		}
		set
		{
			// There is no range check here: any positive value sets the flag, and zero or a
			// negative value clears it.
			switch (this.SkillInstance)
			{
			case 1:
				SavedDataManager.CurrentProfileSave.skipLevelOne = (value > 0);
				break;
			case 2:
				SavedDataManager.CurrentProfileSave.skipLevelTwo = (value > 0);
				break;
			default:
				SavedDataManager.CurrentProfileSave.skipLevelThree = (value > 0);
				break;
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		// Adds no stat change beyond the base.
		base.ApplySkillToPlayer();
	}

	public int SkillInstance = 1;
}

public class StartWithBasicWeaponSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return (!SavedDataManager.CurrentProfileSave.startWithBasicWeapon) ? 0 : 1;
		}
		set
		{
			// Any positive value sets the flag, and there is no check against
			// maxAllowedAmountOfSkill.
			SavedDataManager.CurrentProfileSave.startWithBasicWeapon = (value > 0);
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// Raises each listed group's level once per call; a null groups array throws at Length.
		for (int i = 0; i < this.groups.Length; i++)
		{
			WeaponGroup group = this.groups[i];
			this.player.stats.IncrementGroupLevelForGroup(group);
		}
	}

	public WeaponGroup[] groups;
}

/// <summary>
/// Only the rank is defined here; applying the skill uses SkillTreeBase as is.
/// </summary>
public class StartWithC4SkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.startwithC4Rank;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.startwithC4Rank = value;
			}
		}
	}
}

public class StartWithFullNitroSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return (!SavedDataManager.CurrentProfileSave.fullNitroAtStart) ? 0 : 1;
		}
		set
		{
			SavedDataManager.CurrentProfileSave.fullNitroAtStart = (value > 0);
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// Sets an ability flag rather than filling nitro directly.
		this.player.stats.startWithFullNitroTreeAbility = true;
	}
}

/// <summary>
/// Only the rank, stored as a flag, is defined here; applying the skill uses SkillTreeBase.
/// </summary>
public class StartWithGunSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return (!SavedDataManager.CurrentProfileSave.startWithGun) ? 0 : 1;
		}
		set
		{
			SavedDataManager.CurrentProfileSave.startWithGun = (value > 0);
		}
	}
}

/// <summary>
/// Only the rank is defined here; applying the skill uses SkillTreeBase.
/// </summary>
public class StartWithJumpjetsSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.startWithJumpJetRank;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.startWithJumpJetRank = value;
			}
		}
	}
}

/// <summary>
/// Its rank is stored in startWithMeleeWeaponRank; applying the skill uses SkillTreeBase.
/// </summary>
public class StartWithPipeSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.startWithMeleeWeaponRank;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.startWithMeleeWeaponRank = value;
			}
		}
	}
}

/// <summary>
/// Adds nothing of its own; its rank and effect come entirely from SkillTreeBase.
/// </summary>
public class StartWithPowershieldSkillTree : SkillTreeBase
{
}

public class StartWithSwordSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return (!SavedDataManager.CurrentProfileSave.startWithSword) ? 0 : 1;
		}
		set
		{
			SavedDataManager.CurrentProfileSave.startWithSword = (value > 0);
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// Works the same way as StartWithBasicWeaponSkillTree: one level per listed group per
		// call.
		for (int i = 0; i < this.groups.Length; i++)
		{
			WeaponGroup group = this.groups[i];
			this.player.stats.IncrementGroupLevelForGroup(group);
		}
	}

	public WeaponGroup[] groups;
}

public class StoreCostDownSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.storeCostDownRank;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.storeCostDownRank = value;
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// Subtracts the step, so each call lowers StoreCostReductionMultiplier, for example from
		// 1.0 to 0.9 with a step of 0.1.
		this.player.stats.StoreCostReductionMultiplier -= this.amountToAlterStatBy;
	}
}

public class StoreFoodHealsMoreSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return (!SavedDataManager.CurrentProfileSave.storeFoodHealsMore) ? 0 : 1;
		}
		set
		{
			SavedDataManager.CurrentProfileSave.storeFoodHealsMore = (value > 0);
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// The rank is only yes or no, but the bonus is still the full amountToAlterStatBy added
		// per call.
		this.player.stats.StoreHealthMultiplier += this.amountToAlterStatBy;
	}
}

public class SuperMoneyGainUpSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.superMoneyGainUpRank;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.superMoneyGainUpRank = value;
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// SuperMoneyGainMultiplier is a separate field from MoneyGainMultiplier, which
		// CashGainUpEnhancement raises.
		this.player.stats.SuperMoneyGainMultiplier += this.amountToAlterStatBy;
	}
}

public class Unlock2StarWeaponsSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return (!SavedDataManager.CurrentProfileSave.unlockTwoStarGuns) ? 0 : 1;
		}
		set
		{
			// This flag also makes EnhancementStoreGenerator skip weapon group ups for groups
			// listed in WeaponGroupsTwoLevels.
			SavedDataManager.CurrentProfileSave.unlockTwoStarGuns = (value > 0);
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// Raises each listed group's level once, in the same way as the other start-with-weapon
		// nodes.
		for (int i = 0; i < this.groups.Length; i++)
		{
			WeaponGroup group = this.groups[i];
			this.player.stats.IncrementGroupLevelForGroup(group);
		}
	}

	public WeaponGroup[] groups;
}

public class XPGainUpSkillTree : SkillTreeBase
{
	public override int CurrentSkillRank
	{
		get
		{
			return SavedDataManager.CurrentProfileSave.xpGainUpRank;
		}
		set
		{
			if (value >= 0 && value <= this.maxAllowedAmountOfSkill)
			{
				SavedDataManager.CurrentProfileSave.xpGainUpRank = value;
			}
		}
	}

	public override void ApplySkillToPlayer()
	{
		base.ApplySkillToPlayer();
		// Stacks with XPGainUpEnhancement on the same ExperienceMultiplier.
		this.player.stats.ExperienceMultiplier += this.amountToAlterStatBy;
	}
}
