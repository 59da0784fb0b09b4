/*
 * Drives one row of the online weapon picker for a weapon group. Initialize builds the row's
 * weapon list and sets up the slider that steps through it. Each slider change calls
 * SliderValueChanged, which updates the name, lock hint, icon and three normalized stat bars.
 * currentWeapon is whatever list entry sits under the slider position. ActiveSelect records
 * whether the row is live, and Deinitialize does nothing until Initialize has run once.
 */
using UnityEngine;
using BradaNo.Tools;

public class OnlineWeaponSelectItem : MonoBehaviour {

	public OnlineWeapon currentWeapon
	{
		// The slider has one step per list entry, so its Value is used directly as the list index.
		get { return onlineWeapons[slider.Value]; }
	}

    [SerializeField]
    GUISlider slider;

    [SerializeField]
    UILabel sliderLabel;

    [SerializeField]
    UILabel weaponGroupLabel;

    [SerializeField]
    GUIPlainStat[] stats;

    [SerializeField]
    UISprite weaponSprite;

    [SerializeField]
    GameObject lockCondition;

    [SerializeField]
    UILabel lockLabel;

    [SerializeField]
    GUIPlainStat stat1;
    [SerializeField]
    GUIPlainStat stat2;
    [SerializeField]
    GUIPlainStat stat3;

    public bool ActiveSelect;

    public bool isStarting;

    System.Collections.Generic.List<OnlineWeapon> onlineWeapons;

    public WeaponGroup associatedGroup;

    public void Initialize(WeaponGroup group, bool _isStarting)
    {
        gameObject.SetActive(true);
        isStarting = _isStarting;
        associatedGroup = group;
        onlineWeapons = new System.Collections.Generic.List<OnlineWeapon>();
        for (int i = 0; i < associatedGroup.weaponsInGroup.Length; i++)
        {

            // Each base weapon in the group is added, immediately followed by its replacement
            // version when that weapon has a DLC swap the user owns.
            OnlineWeapon originalWeapon = Manager<RROverseer>.Instance.GarageData.GetOnlineWeaponFromBase(associatedGroup.weaponsInGroup[i]);
            onlineWeapons.Add(originalWeapon);

            DLCWeaponPrefabSwap prefabSwapScript = originalWeapon.WeaponPrefab.GetComponent<DLCWeaponPrefabSwap>();
            if (prefabSwapScript && SteamManager.DoesUserOwnDLC(prefabSwapScript.dlcNeeded))
            {
	            onlineWeapons.Add(Manager<RROverseer>.Instance.GarageData.GetOnlineWeaponFromBase(prefabSwapScript.replacementPrefab));
            }
        }

        weaponGroupLabel.text = associatedGroup.groupName.Value;
        // Rows built for non-starting weapons get " Pickups" appended to the group name.
        if (!isStarting)
            weaponGroupLabel.text += " Pickups";

        if (ActiveSelect)
        {
            slider.numberOfSteps = onlineWeapons.Count;
            slider.onValueChange = SliderValueChanged;
            // If the weapon at the slider's current position is among the saved chosen weapons,
            // the slider stays on it; otherwise it goes back to the first entry.
            if (Manager<RROverseer>.Instance.persistentOnlineData.chosenWeapons.Contains(currentWeapon.WeaponPrefab))
            {
                slider.Value = onlineWeapons.IndexOf(currentWeapon);
            }
            else
            {
                slider.Value = 0;
            }
        }
        else
        {
            slider.numberOfSteps = onlineWeapons.Count;
            slider.onValueChange = SliderValueChanged;
            slider.Value = 0;
        }
        // Called directly so the labels and stats are filled even when setting Value did not
        // trigger the callback.
        SliderValueChanged(slider.Value);

        // Set last, so the first Initialize always starts at index 0 and later ones take the
        // saved-choice branch.
        ActiveSelect = true;
    }

    public void Deinitialize()
    {
        if (!ActiveSelect)
        {
            return;
        }
        gameObject.SetActive(false);

        ActiveSelect = false;

        if (onlineWeapons != null)
            onlineWeapons.Clear();
    }

    public void TurnOff()
    {
        gameObject.SetActive(false);
    }

    void SliderValueChanged(int newValue)
    {
        OnlineWeapon onlineWeapon = onlineWeapons[newValue];

        sliderLabel.text = onlineWeapon.ItemName;
        if (onlineWeapon.LockCondition.IsLocked)
        {
            lockCondition.gameObject.SetActive(true);
            lockLabel.text = onlineWeapon.LockCondition.UnlockHint;
        }
        else
        {
            lockCondition.gameObject.SetActive(false);
        }

        weaponSprite.spriteName = onlineWeapon.Sprite.name;

        if (onlineWeapon.WeaponPrefab.GetComponent<SwingableMeleeWeapon>())
        {
            SwingableMeleeWeapon meleeWeapon = onlineWeapon.WeaponPrefab.GetComponent<SwingableMeleeWeapon>();

            float weaponSize;

            // Range comes from the dropped-weapon collider: the box's z size or the capsule's
            // height.
            if (meleeWeapon.PhysicalWeaponDroppedOnGroundCollider is BoxCollider)
            {
                BoxCollider boxCol = (meleeWeapon.PhysicalWeaponDroppedOnGroundCollider as BoxCollider);
                weaponSize = boxCol.size.z;
            }
            else
            {
                CapsuleCollider capCol = (meleeWeapon.PhysicalWeaponDroppedOnGroundCollider as CapsuleCollider);
                weaponSize = capCol.height;
            }

            stat1.Initialize(I2.Loc.ScriptLocalization.Weapons_StatNames.Damage, (float)meleeWeapon.WeaponBaseAttackDamagePtsOnline / Manager<RROverseer>.Instance.GarageData.MaxMeleeDamage);
            stat2.Initialize(I2.Loc.ScriptLocalization.Weapons_StatNames.Range, weaponSize / Manager<RROverseer>.Instance.GarageData.MaxRange);
            // The attack speed setting is converted to an int, so a value of 0 gives 0.25 and a
            // value of 3 gives 1.0.
            stat3.Initialize(I2.Loc.ScriptLocalization.Weapons_StatNames.AttackSpeed, ((int)meleeWeapon.onlinePlayerWpnAttackSpeed + 1f) / 4f);
        }
        else if (onlineWeapon.WeaponPrefab.GetComponent<RayTraceProjectileWeapon>())
        {
            RayTraceProjectileWeapon gunWeapon = onlineWeapon.WeaponPrefab.GetComponent<RayTraceProjectileWeapon>();

            float gunAttackDamage = gunWeapon.rayTraceBulletDamageOnline;
            float gunFireRate = gunWeapon.minTimeBetweenShotsOnline;
            int startingRounds = (int)onlineWeapon.WeaponPrefab.GetComponent<PlayerRaytraceGunWeaponCombatController>().startingRoundsOnline;

            stat1.Initialize(I2.Loc.ScriptLocalization.Weapons_StatNames.Damage, (float)gunAttackDamage / (float)Manager<RROverseer>.Instance.GarageData.MaxGunDamage);
            stat2.Initialize(I2.Loc.ScriptLocalization.Weapons_StatNames.Ammo, (float)startingRounds / (float)Manager<RROverseer>.Instance.GarageData.MaxAmmo);
            // Fire rate is inverted so shorter gaps between shots fill more of the bar, e.g. a
            // maximum of 1 and a gap of 0.25 gives 0.75.
            stat3.Initialize(I2.Loc.ScriptLocalization.Weapons_StatNames.FireRate, (Manager<RROverseer>.Instance.GarageData.MaxFireRate - gunFireRate) / Manager<RROverseer>.Instance.GarageData.MaxFireRate);
        }
    }

    public void ForceDefaultChoice()
    {
        slider.Value = 0;
    }
}
