/*
 * Pays out a killed entity's rewards to the actor that killed it, then destroys the drop object.
 * TransferDropsToRecipient is a coroutine that works out per-kill multipliers from the method of
 * death and may grant a weapon picked by ChooseWeaponToDrop. It then applies rider-profile rules
 * that scale, cancel or replace the drops, credits health, nitro and cash at once, and only after
 * that shows the popups in turn with pauses. The serialized drop amounts are scaled in place, so
 * each instance is meant to pay out once. A static scene-teardown event stops the coroutine if the
 * scene goes away mid-run.
 */
using System.Collections;
using BradaNo.Tools;
using UnityEngine;

public partial class ItemDropScript : MonoBehaviour {
	[Tooltip("The amount of health that this entity will drop when he dies")]
	[SerializeField]
	private float healthToDrop = 1f;

	[Tooltip("The amount of nitro that this entity will drop when he dies")]
	[SerializeField]
	private float nitroToDrop = 1f;

	[Tooltip("The amount of money that this entity will drop when he dies")]
	[SerializeField]
	private int moneyToDrop = 1;
	/// <summary>
	/// Offline, only one of these flags takes effect, checked in the order health, money, nitro.
	/// Its amount is scaled by the recipient's matching stat and rounded up.
	/// </summary>
	public bool isMrMoneyMan;
	public bool isMrHealthMan;
	public bool IsMrNitroMan;

	/// <summary>
	/// Pause after the health and nitro popups so the next one does not overlap them; there is no
	/// pause after the money popup.
	/// </summary>
	private const float TimeBetweenEachAdditionalPopup = 0.9f;

	#region Monobehaviours
	private void Awake()
	{
		// TearingDownScene is static, so the handler must be removed in OnDestroy or the event
		// would keep calling into a destroyed component.
		RROverseer.TearingDownScene += SceneTeardownHandler;
	}

	private void OnDestroy()
	{
		RROverseer.TearingDownScene -= SceneTeardownHandler;
	}
	#endregion Monobehaviours

	/// <summary>
	/// Every path that runs to the end destroys this gameObject; only a scene-teardown stop leaves
	/// it alive. The recipient needs an RRActor with an associated player, and without an RRActor
	/// nothing is granted.
	/// </summary>
	public IEnumerator TransferDropsToRecipient(GameObject itemDropRecipientActorObj, ActorHealthTracker.MethodOfActorDeath methodOfDeath = ActorHealthTracker.MethodOfActorDeath.UNDEFINED) {

        Debug.Log("KILLED By: " + methodOfDeath);

        RRActor itemDropRecipientRRActor = itemDropRecipientActorObj.GetComponent<RRActor> ();

		if (itemDropRecipientRRActor == null) {
			Destroy (gameObject);
			yield break;
		}

		RRPlayer playerDropRecipient = itemDropRecipientRRActor.AssociatedPlayer;
         
		// Increase various gains based on the method of death
		float healthGainMultiplier = 1f;
		float nitroGainMultiplier = 1f;
		float cashGainMultiplier = 1f;
		// These multipliers affect only the credited amount and the " xN" popup suffix, not the
		// stored drop amounts. Crash and deathzone kills double health and cash but not nitro.
		// Decapitation applies the shared DecapMultiplier to all three, but only offline. Gun
		// kills and every other method keep 1.
		if (methodOfDeath == ActorHealthTracker.MethodOfActorDeath.KILLED_BY_ACTOR_GUN)
		{
			// No bonus for bullets
		}
		else if (methodOfDeath == ActorHealthTracker.MethodOfActorDeath.KILLED_BY_CRASH_INTO_SOMETHING ||
				methodOfDeath == ActorHealthTracker.MethodOfActorDeath.KILLED_BY_DEATHZONE)
		{
			healthGainMultiplier = 2f;
			cashGainMultiplier = 2f;
		}
		else if (methodOfDeath == ActorHealthTracker.MethodOfActorDeath.KILLED_BY_ACTOR_DECAPITATION && !OnlineMultiplayerController.onlineModeOn)
		{
			healthGainMultiplier = RROverseer.Instance.GeneralData.DecapMultiplier;
			cashGainMultiplier = RROverseer.Instance.GeneralData.DecapMultiplier;
			nitroGainMultiplier = RROverseer.Instance.GeneralData.DecapMultiplier;
		}

		if (!OnlineMultiplayerController.onlineModeOn) {
			// The weapon roll still happens in trailer builds; only the acquisition is skipped
			// there.
			WeaponBase weaponToDrop = ChooseWeaponToDrop (playerDropRecipient);
			if (weaponToDrop != null && !(RROverseer.Instance.isTrailerBuild)) {
				itemDropRecipientRRActor.UnchangingElements.myWeaponSelectScript.AttemptToAcquireNewWeapon (weaponToDrop, true);
			}
		}

		if (OnlineMultiplayerController.onlineModeOn) {
			// Online, nitro is scaled by the race position of the actor local to this machine:
			// positions 0 to 5 map to 0.065 up to 0.99, and any other position leaves it
			// unchanged. For example, 10 nitro at position 2 becomes 4.
			if (OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.syncRacePosition == 0) {
				nitroToDrop *= 0.065f;
			} else if (OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.syncRacePosition == 1) {
				nitroToDrop *= 0.25f;
			} else if (OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.syncRacePosition == 2) {
				nitroToDrop *= 0.4f;
			} else if (OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.syncRacePosition == 3) {
				nitroToDrop *= 0.57f;
			} else if (OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.syncRacePosition == 4) {
				nitroToDrop *= 0.79f;
			} else if (OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.syncRacePosition == 5) {
				nitroToDrop *= 0.99f;
			}
		} else if (isMrHealthMan) {
			// Rounded up, so a drop of 1 with a 1.5 multiplier becomes 2.
			healthToDrop = Mathf.CeilToInt (healthToDrop * itemDropRecipientRRActor.AssociatedPlayer.stats.MrHealthGainMultiplier);
		} else if (isMrMoneyMan) {
			moneyToDrop = Mathf.CeilToInt (moneyToDrop * itemDropRecipientRRActor.AssociatedPlayer.stats.MrMoneyGainMultiplier);
		} else if (IsMrNitroMan) {
			nitroToDrop = Mathf.CeilToInt (nitroToDrop * itemDropRecipientRRActor.AssociatedPlayer.stats.MrNitroGainMultiplier);
		}

         
        // Grows by one per kill while below 100, so it tops out at exactly 100; max health below
        // grows the same way up to 250.
        if (playerDropRecipient.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SHOVEL_KNIGHT &&
           itemDropRecipientRRActor.actorStats.shovelKnightAdditionalComboDamage < 100)
        {
            itemDropRecipientRRActor.actorStats.shovelKnightAdditionalComboDamage += 1;
        }

        if (playerDropRecipient.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.ONE_HEALTH_GROWING &&
           itemDropRecipientRRActor.actorStats.currentMaxHealth < 250)
        {
            itemDropRecipientRRActor.actorStats.currentMaxHealth += 1;
        }

        // Outside boss missions, Santa gets no drops at all. Instead there is a red "Naughty!!!"
        // popup and 3 points of non-interrupting damage, then the object is destroyed.
        if (playerDropRecipient.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SANTA && !RRGameMode.Current.CurrentMission.isThisABossMission)
        {
                PopupNumberCanvas.CreateNewPopup(itemDropRecipientRRActor.VehicleTransform.TransformPoint(popupIndicatorInitialPositionOffset), itemDropRecipientRRActor, "Naughty!!!", Color.red, false, RROverseer.Instance.GeneralData.CritHitPopUpSize + 1f);
                (itemDropRecipientRRActor.HealthTracker as PlayerHealthTracker).NonInterruptingDamageAttempt(3f);

            Destroy(gameObject);
            yield break;
        }

        // Halloween riders are paid only for decapitation kills.
        if (playerDropRecipient.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.HALLOWEEN && 
           methodOfDeath != ActorHealthTracker.MethodOfActorDeath.KILLED_BY_ACTOR_DECAPITATION)
        {
            Destroy(gameObject);
            yield break;
        }

        if (healthToDrop > 0f)
		{
			// Setting the amount to 0 here also suppresses the health popup later.
			if (playerDropRecipient.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.NO_HEALTH_GAIN || playerDropRecipient.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.NO_DROPS_MAN)
			{
				healthToDrop = 0f;
			}
			else
			{
				// Stat and profile scaling change the stored amount that the popup shows; the
				// death-method multiplier touches only the credited value. E.g. 2 health, stat 1,
				// crash kill: 4 is added and the popup reads "+2 x2".
				healthToDrop *= playerDropRecipient.stats.HealthGainMultiplier;

				// Captain America gets 1.4 times on shield kills and 0.35 otherwise. Thanos gets
				// 2.5 on snap kills and 0.7 otherwise. Nitro below has only the Captain America
				// rule, and cash uses 0.75 for the Thanos non-snap case.
				if (playerDropRecipient.actor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA)
				{
					if (methodOfDeath == ActorHealthTracker.MethodOfActorDeath.KILLED_BY_CAPTAIN_AMERICA_SHIELD)
					{
						healthToDrop *= 1.4f;
					}
					else
					{
						healthToDrop *= 0.35f;
					}
				}
				else if (playerDropRecipient.actor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS)
				{
					if (methodOfDeath == ActorHealthTracker.MethodOfActorDeath.KILLED_BY_THANOS_SNAP)
					{
						healthToDrop *= 2.5f;
					}
					else
					{
						healthToDrop *= 0.7f;
					}
				}

				playerDropRecipient.health.AddToCurrentHealth(healthToDrop * healthGainMultiplier);
			}
		}

		// The no-health and no-drops profiles do not zero nitro.
		if (nitroToDrop > 0f)
		{
			nitroToDrop *= playerDropRecipient.stats.NitroGainMultiplier;

			if (playerDropRecipient.actor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA)
			{
				if (methodOfDeath == ActorHealthTracker.MethodOfActorDeath.KILLED_BY_CAPTAIN_AMERICA_SHIELD)
				{
					nitroToDrop *= 1.4f;
				}
				else
				{
					nitroToDrop *= 0.35f;
				}
			}

			playerDropRecipient.stats.AddToNitro(nitroToDrop * nitroGainMultiplier);
		}

		if (moneyToDrop > 0f && playerDropRecipient.riderPrefab.playerProfile != RRRiderAttributes.PlayerProfile.NO_DROPS_MAN)
        {
			float tempMoneyToDropCash = moneyToDrop;
            
			if (playerDropRecipient.actor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA)
			{
				if (methodOfDeath == ActorHealthTracker.MethodOfActorDeath.KILLED_BY_CAPTAIN_AMERICA_SHIELD)
				{
					tempMoneyToDropCash *= 1.4f;
				}
				else
				{
					tempMoneyToDropCash *= 0.35f;
				}
			}
			else if (playerDropRecipient.actor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS)
			{
				if (methodOfDeath == ActorHealthTracker.MethodOfActorDeath.KILLED_BY_THANOS_SNAP)
				{
					tempMoneyToDropCash *= 2.5f;
				}
				else
				{
					tempMoneyToDropCash *= 0.75f;
				}
			}

			// The credited cash includes the death-method multiplier, and moneyToDrop is then
			// overwritten with a display value built from the money stats. E.g. 3 cash, Thanos
			// non-snap, crash kill: 2.25 times 2 rounds up to 5 credited. The popup shows
			// ceil(2.25 × MoneyGainMultiplier × SuperMoneyGainMultiplier) with " x2".
			playerDropRecipient.stats.AddToCash(Mathf.CeilToInt(tempMoneyToDropCash * cashGainMultiplier), true);
            moneyToDrop = Mathf.CeilToInt(tempMoneyToDropCash * playerDropRecipient.stats.MoneyGainMultiplier * playerDropRecipient.stats.SuperMoneyGainMultiplier);

        }
		else
		{
			// Zeroing here keeps the money popup from showing for no-drops riders.
			moneyToDrop = 0;
		}

		// Everything is already credited before this delay; the waits only pace the popups.
		yield return new WaitForSeconds(0.45f);

		if (healthToDrop > 0f)
		{
			// The amount is rounded up for display. When a death multiplier applies, " xN" is
			// added and text size 7 is passed; otherwise 0 is passed.
			string healthPopupText = "+" + Mathf.Ceil(healthToDrop);
			float textSize = 0;
			if (healthGainMultiplier != 1f)
			{
				healthPopupText += " x" + healthGainMultiplier;
				textSize = 7;
			}

			PopupNumberCanvas.CreateNewPopup(itemDropRecipientRRActor.VehicleTransform.TransformPoint(popupIndicatorInitialPositionOffset), itemDropRecipientRRActor, healthPopupText, Color.red, false, textSize);
			RROverseer.Instance.healthPickupAudio.Play();

			yield return new WaitForSeconds(TimeBetweenEachAdditionalPopup);
		}

		if (nitroToDrop > 0f)
		{
			string nitroPopupText = "+" + Mathf.Ceil(nitroToDrop);
			float textSize = 0;
			if (nitroGainMultiplier != 1f)
			{
				nitroPopupText += " x" + nitroGainMultiplier;
				textSize = 7;
			}

			PopupNumberCanvas.CreateNewPopup(itemDropRecipientRRActor.VehicleTransform.TransformPoint(popupIndicatorInitialPositionOffset), itemDropRecipientRRActor, nitroPopupText, PopupNumberCanvas.nitroPopupColor, false, textSize);
			RROverseer.Instance.nitroPickupAudio.Play();

			yield return new WaitForSeconds(TimeBetweenEachAdditionalPopup);
		}

		if (moneyToDrop > 0f)
        {
            string moneyPopupText = "$" + Mathf.Ceil(moneyToDrop);
			float textSize = 0;
			if (cashGainMultiplier != 1f)
			{
				moneyPopupText += " x" + cashGainMultiplier;
				textSize = 7;
			}

			PopupNumberCanvas.CreateNewPopup(itemDropRecipientRRActor.VehicleTransform.TransformPoint(popupIndicatorInitialPositionOffset), itemDropRecipientRRActor, moneyPopupText, Color.green, false, textSize);
			RROverseer.Instance.moneyPickupAudio.Play();
		}

		Destroy(gameObject);
	}

	private void SceneTeardownHandler()
	{
		// Stops coroutines on this component so no popups or sounds play during teardown; the
		// coroutine then never reaches its own Destroy.
		StopAllCoroutines();
	}

	/// <summary>
	/// Returns a weapon prefab for the recipient, or null. The table comes from the current level
	/// index. In Campaign+ and Campaign++ it is replaced by the rooftops or non-rooftops table,
	/// depending on whether the ImminentDeath scene is current.
	/// </summary>
	private WeaponBase ChooseWeaponToDrop(RRPlayer weaponRecipient)
	{
		WeaponGroup selectedWeaponGroup = null;
		WeaponGroupData selectedWeaponGroupData = RROverseer.Instance.WeaponDropData.WeaponGroupData[RRGameMode.Current.CurrentLevelIndex];

		if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign_Plus || RRGameMode.Current.GameType == RRGameMode.Type.Campaign_PlusPlus)
		{
			if (RRScene.ImminentDeath.IsCurrent())
			{
				selectedWeaponGroupData = RROverseer.Instance.WeaponDropData.CampaignPlusWeaponDropsRooftops;
			}
			else
			{
				selectedWeaponGroupData = RROverseer.Instance.WeaponDropData.CampaignPlusWeaponDropsNotRooftops;
			}
		}

        if (selectedWeaponGroupData != null &&
            (
                (selectedWeaponGroupData.weaponGroupsToDropHighChance != null && selectedWeaponGroupData.weaponGroupsToDropHighChance.Length > 0) ||
                (selectedWeaponGroupData.weaponGroupsToDropMediumChance != null && selectedWeaponGroupData.weaponGroupsToDropMediumChance.Length > 0) ||
                (selectedWeaponGroupData.weaponGroupsToDropLowChance != null && selectedWeaponGroupData.weaponGroupsToDropLowChance.Length > 0) ||
                 (selectedWeaponGroupData.weaponGroupsToDropVeryLowChance != null && selectedWeaponGroupData.weaponGroupsToDropVeryLowChance.Length > 0)
            ))
		{
            // One roll picks a tier by cumulative thresholds, and an empty tier falls through to
            // the next wider check. E.g. a roll of 0.05 with an empty low tier lands in medium. If
            // the high tier is reached and is empty, nothing drops.
            float chanceToUseMainList = RUL.Rul.RandFloat();
            if (chanceToUseMainList < 0.025f && selectedWeaponGroupData.weaponGroupsToDropVeryLowChance.Length > 0)
            {
                selectedWeaponGroup = RUL.Rul.RandElement(selectedWeaponGroupData.weaponGroupsToDropVeryLowChance);
            }
            else if (chanceToUseMainList < 0.1f && selectedWeaponGroupData.weaponGroupsToDropLowChance.Length > 0)
            {
                selectedWeaponGroup = RUL.Rul.RandElement(selectedWeaponGroupData.weaponGroupsToDropLowChance);
            }
            else if (chanceToUseMainList < 0.4f && selectedWeaponGroupData.weaponGroupsToDropMediumChance.Length > 0)
            {
                selectedWeaponGroup = RUL.Rul.RandElement(selectedWeaponGroupData.weaponGroupsToDropMediumChance);
            }
            else if (selectedWeaponGroupData.weaponGroupsToDropHighChance.Length > 0)
            {
                selectedWeaponGroup = RUL.Rul.RandElement(selectedWeaponGroupData.weaponGroupsToDropHighChance);
            }
            else
            {
                return null;
            }

			// Pre-checks to account for special weapons that don't work for certain riders

			if ((weaponRecipient.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.NO_GUNS
				|| weaponRecipient.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SHOVEL_KNIGHT
				|| weaponRecipient.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.ZOMBIE)
				|| weaponRecipient.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA)
            {
                // These four profiles refuse bullet weapons and the starting grenade launcher
                // prefab, and Captain America also refuses explosives. A refusal means no weapon
                // at all, not a reroll.
                if (selectedWeaponGroup.GetWeaponPrefabBasedOnPlayerLevel(weaponRecipient).weaponDamageType == WeaponBase.WeaponDamageType.Bullets)
                {
                    return null;   // Don't do anything
                }

                if (selectedWeaponGroup.GetWeaponPrefabBasedOnPlayerLevel(weaponRecipient) == RROverseer.Instance.SkillTreeData.StartingWeaponPrefabs.GrenadeLauncher)
                {
                    return null;   // Don't do anything
                }

				if (weaponRecipient.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA && selectedWeaponGroup.GetWeaponPrefabBasedOnPlayerLevel(weaponRecipient).weaponDamageType == WeaponBase.WeaponDamageType.Explosive)
				{
					return null;   // Don't do anything
				}
			}
			else if (weaponRecipient.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.ONLY_GUNS)
            {
                // ONLY_GUNS accepts only the Bullets, Explosive and Stun damage types.
                if(selectedWeaponGroup.GetWeaponPrefabBasedOnPlayerLevel(weaponRecipient).weaponDamageType != WeaponBase.WeaponDamageType.Bullets
                    && selectedWeaponGroup.GetWeaponPrefabBasedOnPlayerLevel(weaponRecipient).weaponDamageType != WeaponBase.WeaponDamageType.Explosive 
                    && selectedWeaponGroup.GetWeaponPrefabBasedOnPlayerLevel(weaponRecipient).weaponDamageType != WeaponBase.WeaponDamageType.Stun)
                {
                    return null;   // Don't do anything
                }
            }else if(weaponRecipient.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SANTA || weaponRecipient.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.NO_DROPS_MAN)
            {
               // Santa and NO_DROPS_MAN never receive a weapon, even though the roll has already
               // been made.
               return null; // Don't do anything
            }else if(weaponRecipient.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.HALLOWEEN)
            {
                if (selectedWeaponGroup.GetWeaponPrefabBasedOnPlayerLevel(weaponRecipient).weaponDamageType == WeaponBase.WeaponDamageType.Sharp)
                {
                    return null;
                }
            }

			// The specific weapon depends on the recipient's level within the chosen group.
			return selectedWeaponGroup.GetWeaponPrefabBasedOnPlayerLevel(weaponRecipient);
		}

		// Reached when the table is null or all four tiers are empty.
		PDLogger.LogWarningFormat(this, "Setup-Item drop arrays for level {0} are either null or empty.", RRGameMode.Current.CurrentLevelIndex);

		return null;
	}
}
