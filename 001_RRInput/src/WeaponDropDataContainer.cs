/*
 * Holds the weapon drop tables: one per level, indexed by the current level index in
 * ChooseWeaponToDrop. It also holds two Campaign+ tables, chosen by whether the rooftops scene is
 * current.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponDropDataContainer : ScriptableObject {
	[SerializeField]
	private List<WeaponGroupData> weaponGroupData;
	public List<WeaponGroupData> WeaponGroupData {
		get { return this.weaponGroupData; }
	}

    [Tooltip("Weapon drops on rooftops mission in campaign+")]
    public WeaponGroupData CampaignPlusWeaponDropsRooftops;

    [Tooltip("Weapon drops on non-rooftops mission in campaign+")]
    public WeaponGroupData CampaignPlusWeaponDropsNotRooftops;

}
