/*
 * The loadout menu of the online join screen: one slider for each weapon kind the chosen rider class starts with,
 * and one for each pickup kind (shotgun, rifle). Hiding it keeps the choices for the next spawn and goes back to the
 * join menu; if the player idled out while it was open, hiding it also leaves the game.
 */
using System;
using System.Collections.Generic;
using BradaNo.Tools;
using UnityEngine;

public class OnlineWeaponSelectMenu : GUIMenu
{
    [SerializeField]
    private OnlineWeaponSelectItem[] startingWeaponItems;
    [SerializeField]
    private OnlineWeaponSelectItem shotgunPickupItem;
    [SerializeField]
    private OnlineWeaponSelectItem riflePickupItem;

    public bool isShowing;
    public bool disconnectAfterHiding;
    public OnlineRider currentRider;

    public void Show(OnlineRider rider)
    {
        currentRider = rider;
        ShowInternal(new Action(Hide), GUIPopup.SystemInputOnly, false);
        isShowing = true;
        RiderChanged();
    }

    public void Hide()
    {
        if (isShowing)
        {
            RROverseer.PersistentOnlineData choices = Manager<RROverseer>.Instance.persistentOnlineData;
            var chosen = new List<WeaponBase>();
            foreach (OnlineWeaponSelectItem item in startingWeaponItems)
            {
                if (item.ActiveSelect)
                {
                    chosen.Add(item.currentWeapon.WeaponPrefab);
                }
            }
            choices.chosenWeapons = chosen;
            if (shotgunPickupItem.ActiveSelect)
            {
                choices.chosenShotgun = shotgunPickupItem.currentWeapon.WeaponPrefab;
                OnlineMultiplayerController.Instance.shotgunPickupWeapon = choices.chosenShotgun;
            }
            if (riflePickupItem.ActiveSelect)
            {
                choices.chosenRifle = riflePickupItem.currentWeapon.WeaponPrefab;
                OnlineMultiplayerController.Instance.automaticGunPickupWeapon = choices.chosenRifle;
            }
            isShowing = false;
            HideGUIPopup(false);
            GUIManager.MultiplayerJoinMenu.Show(); // back to the join menu it was opened from
        }
        if (disconnectAfterHiding)
        {
            disconnectAfterHiding = false;
            OnlineMultiplayerController.Instance.DisconnectFromServer();
        }
    }

    protected override void BackClicked(int playerIndex)
    {
        Hide();
    }

    /// <summary>Shows a slider for each weapon kind of the current rider class, and the pickup sliders.</summary>
    public void RiderChanged()
    {
        List<WeaponGroup> groups = StartingGroups(currentRider);
        for (int i = 0; i < startingWeaponItems.Length; i++)
        {
            startingWeaponItems[i].Deinitialize();
            if (i < groups.Count)
            {
                startingWeaponItems[i].Initialize(groups[i], true);
            }
            else
            {
                startingWeaponItems[i].TurnOff();
            }
        }
        GeneralDataContainer data = Manager<RROverseer>.Instance.GeneralData;
        shotgunPickupItem.Deinitialize();
        shotgunPickupItem.Initialize(data.shotgunWeaponGroup, false);
        riflePickupItem.Deinitialize();
        riflePickupItem.Initialize(data.rifleWeaponGroup, false);
    }

    /// <summary>The rider class's starting weapons: the first weapon of each kind it starts with.</summary>
    public void SetDefaultWeapons(OnlineRider rider)
    {
        var chosen = new List<WeaponBase>();
        foreach (WeaponGroup group in StartingGroups(rider))
        {
            if (group.weaponsInGroup.Length > 0)
            {
                chosen.Add(group.weaponsInGroup[0]);
            }
        }
        Manager<RROverseer>.Instance.persistentOnlineData.chosenWeapons = chosen;
    }

    static List<WeaponGroup> StartingGroups(OnlineRider rider)
    {
        var groups = new List<WeaponGroup>();
        if (rider == null || rider.RiderPrefab == null)
        {
            return groups;
        }
        GeneralDataContainer data = Manager<RROverseer>.Instance.GeneralData;
        OnlineMultiplayerController.OnlineStartingWeapons weapons = rider.RiderPrefab.onlineStartingWeapons;
        if (weapons.axe) groups.Add(data.axeWeaponGroup);
        if (weapons.longAxe) groups.Add(data.longAxeWeaponGroup);
        if (weapons.blunt) groups.Add(data.bluntWeaponGroup);
        if (weapons.longBlunt) groups.Add(data.longBluntWeaponGroup);
        if (weapons.sharp) groups.Add(data.sharpWeaponGroup);
        if (weapons.longSharp) groups.Add(data.longSharpWeaponGroup);
        if (weapons.pistol) groups.Add(data.pistolWeaponGroup);
        return groups;
    }
}
