/*
 * Lists the tiers of one weapon group, maps a player's level for the group onto a weapon, and
 * matches weapons to the group by name.
 */
using System;
using UnityEngine;

public class WeaponGroup : MonoBehaviour
{
	//The weapons in our group. The higher the array index, the better the weapon.
	[Tooltip("The weapons in our group. The higher the array index, the better the weapon.")]
	public WeaponBase[] weaponsInGroup;

	//The name of this weapon group.
	[Tooltip("The name of this weapon group.")]
	public LocalizedString groupName;


	private void OnValidate()
	{
		// Each non-null entry gets its array index as its level. Reordering the array relevels the
		// weapons, and null slots leave a gap in the numbering.
		if (weaponsInGroup == null) return;
		for (int i = 0; i < weaponsInGroup.Length; i++)
		{
			if (weaponsInGroup[i] != null) weaponsInGroup[i].weaponLevelInGroup = i;
		}
	}

	public WeaponBase GetWeaponPrefabBasedOnPlayerLevel(RRPlayer player)
	{
		int weaponLevel = player.stats.GetLevelValueForWeaponGroup(this);
		// -1 means the player has no level for this group. Any other value indexes the array
		// directly, so a level outside the array throws.
		if (weaponLevel != -1)
		{
			return weaponsInGroup[weaponLevel];
		}
		BradaNo.Tools.PDLogger.LogWarningFormat(player.actor, "Actor '{0}' is being assigned weapon group {1} that he does not have an assigned level for.", new object[] { player.actor.name, this });
		RRUtility.ErrorPause();
		return null;
	}

	public bool IsWeaponInThisGroup(WeaponBase weaponToCheck)
	{
		for (int i = 0; i < this.weaponsInGroup.Length; i++)
		{
            string weaponToCheckName = weaponToCheck.WeaponName;
			string arrayWeaponName = this.weaponsInGroup[i].WeaponName;

            // Compared by WeaponName, so a separate instance with the same name counts as in the
            // group.
            if (weaponToCheckName == arrayWeaponName) return true;

		}
		return false;
	}
}
