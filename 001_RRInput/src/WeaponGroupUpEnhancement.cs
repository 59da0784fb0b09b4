/*
 * A store enhancement that raises one weapon group's level for the buyer and, through clones, for
 * every other player, and swaps held weapons of that group for the next tier. Its cap is the
 * group's weapon count minus one. Its price grows with the buyer's current group level, and
 * CanPlaceInStoreThisLevel gates it by game level using the first player's state. Initialize must
 * run before the cap is read, which EnhancementStoreGenerator does.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class WeaponGroupUpEnhancement : EnhancementBase
{
	public override void Initialize()
	{
		// A group of four weapons gives a cap of 3, one purchase per step above the first weapon.
		this.MaxAllowedAmountOfEnhancement = this.weaponGroupToEnhance.weaponsInGroup.Length - 1;
	}

	public override int GetPriceForPlayer(RRPlayer player)
	{
		int priceForPlayer = base.GetPriceForPlayer(player);
		int levelValueForWeaponGroup = player.stats.GetLevelValueForWeaponGroup(this.weaponGroupToEnhance);
		// A base price of 100 at group level 2 costs 300; at level 0 the base price stands.
		return priceForPlayer * (levelValueForWeaponGroup + 1);
	}

	public override bool AddItemToPlayer(RRPlayer player)
	{
		if (!base.AddItemToPlayer(player))
		{
			return false;
		}
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for (int i = 0; i < players.Count; i++)
		{
			if (players[i] == player)
			{
				continue;
			}
			else
			{
				// Each other player gets its own copy, parented under their actor and added to
				// their owned list, so the store's ownership counts include it.
				WeaponGroupUpEnhancement weaponGroupUpEnhancement = UnityEngine.Object.Instantiate<WeaponGroupUpEnhancement>(this);
				weaponGroupUpEnhancement.transform.parent = players[i].actor.transform;
				players[i].actor.currentPlayerEnhancementList.Add(weaponGroupUpEnhancement);
				weaponGroupUpEnhancement.ApplyEnhancementToPlayer(players[i]);
			}
			
		}
		return true;
	}

	public bool CanPlaceInStoreThisLevel()
	{
		RRPlayer player = RRGameMode.Current.Players[0];
		int levelValueForWeaponGroup = player.stats.GetLevelValueForWeaponGroup(this.weaponGroupToEnhance);
		// At or past the end of the table it always returns true. With thresholds [0, 2, 4] at
		// group level 1, it needs a game level index of 2 or more plus an owned weapon from the
		// group.
		return (this.MinimumAllowedLevelForStore.Length <= levelValueForWeaponGroup || (levelValueForWeaponGroup >= 0 && this.MinimumAllowedLevelForStore[levelValueForWeaponGroup] <= RRGameMode.Current.CurrentLevelIndex && player.HasAcquiredWeaponInGroup(this.weaponGroupToEnhance)));
	}

	protected override void ApplyEnhancementToPlayer(RRPlayer player)
	{
		// The returned level is used as the index of the replacement weapon in weaponsInGroup.
		int newWeaponLevel = player.stats.IncrementGroupLevelForGroup(this.weaponGroupToEnhance);
		WeaponSelector weaponSelectScript = player.actor.UnchangingElements.myWeaponSelectScript;
		WeaponBase[] allWeaponsInInventory = weaponSelectScript.allWeaponsInInventory;
		for (int i = 0; i < allWeaponsInInventory.Length; i++)
		{
			if (allWeaponsInInventory[i] == null)
			{
				continue;
			}
			if (this.weaponGroupToEnhance.IsWeaponInThisGroup(allWeaponsInInventory[i]) && allWeaponsInInventory[i].weaponLevelInGroup < newWeaponLevel)
			{
				WeaponBase currentWeapon = allWeaponsInInventory[i];
				List<WeaponBase> slotWeapons;
				switch (currentWeapon.hudInventoryLocation)
				{
				case WeaponBase.WeaponHUDInventoryLocation.SLOT_ZERO:
					slotWeapons = weaponSelectScript.slotZeroWeaponsList;
					break;
				case WeaponBase.WeaponHUDInventoryLocation.SLOT_ONE:
					slotWeapons = weaponSelectScript.slotOneWeaponsList;
					break;
				case WeaponBase.WeaponHUDInventoryLocation.SLOT_TWO:
					slotWeapons = weaponSelectScript.slotTwoWeaponsList;
					break;
				case WeaponBase.WeaponHUDInventoryLocation.SLOT_THREE:
					slotWeapons = weaponSelectScript.slotThreeWeaponsList;
					break;
				default:
					slotWeapons = null;
					break;
				}
				// Recorded before the drop, while the old weapon is still in its slot list.
				bool isWeaponOnTop = false;
				if (slotWeapons[0] == currentWeapon)
				{
					isWeaponOnTop = true;
				}
				weaponSelectScript.DropAWeaponFromInventory(i);
				weaponSelectScript.AcquireNewWeapon(this.weaponGroupToEnhance.weaponsInGroup[newWeaponLevel], false);
				if (!isWeaponOnTop)
				{
					// A weapon that was not first in its slot ends the whole method after this one
					// swap.
					return;
				}
				int numberOfWeapons = 0;
				for (int j = 0; j < slotWeapons.Count; j++)
				{
					if (slotWeapons[j] != null)
					{
						numberOfWeapons++;
					}
				}
				if (numberOfWeapons > 1)
				{
					// With three weapons in the slot, this changes the selection twice.
					for (int k = 0; k < numberOfWeapons - 1; k++)
					{
						weaponSelectScript.AttemptWeaponSelectionChange((int)currentWeapon.hudInventoryLocation);
					}
				}
			}
		}
	}

	[Tooltip("The specific weapon group that we're enhancing.")]
	public WeaponGroup weaponGroupToEnhance;
	

	[Tooltip("Each entry in this array represents a weapon group level and what level in the game will this item start being allowed.")]
	[SerializeField]
	private int[] MinimumAllowedLevelForStore;
}
