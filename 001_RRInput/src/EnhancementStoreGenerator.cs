/*
 * Picks one enhancement per call for the store. It passes over items the player already owns up to
 * their cap, items among the last eight returned, cash gain on the final level, and weapon group
 * ups for groups in WeaponGroupsTwoLevels once two-star guns are unlocked. When the player owns
 * nearly everything, or 20 draws find nothing, it hands the request to the instant-use generator
 * instead. Initialize must run first, because it totals the caps that the near-everything check
 * compares against.
 */
using System;
using System.Collections.Generic;
using BradaNo.Tools;
using UnityEngine;

public class EnhancementStoreGenerator : MonoBehaviour
{
	public StoreItemBase GetItemToPutInStore(RRPlayer player)
	{
		bool isGoodEnhancement = false;
		// Only a starting value, since the loop always reassigns it before the method returns.
		EnhancementBase newEnhancement = (EnhancementBase)this.ListOfAllEnhancements[0];
		// Before Initialize the total is 0, so every count is greater than -10 and every call
		// falls back.
		if (player.actor.currentPlayerEnhancementList.Count > this.totalNumberOfEnhancements - 10)
		{
			PDLogger.LogWarning(this, "It seems like our player has almost every available enhancement. This shouldn't be possible.");
			PDLogger.LogWarning(this, "This method is probably putting enhancements in the store that we already have.");
			return this.instantUseGenerator.GetItemToPutInStore(player);
		}

		int attempts = 0;

        while (!isGoodEnhancement)
		{
			// Allows 20 draws; the 21st increment triggers the instant-use fallback.
			if (++attempts > 20)
			{
				return this.instantUseGenerator.GetItemToPutInStore(player);
			}

			int numOfSameEnhsOwned = 0;
            
			newEnhancement = (EnhancementBase) RRUtility.GetStoreItem(this.ListOfAllEnhancements);
			if (lastEnhancements.Contains(newEnhancement))
			{
				continue;
			}

			if (newEnhancement.GetComponent<CashGainUpEnhancement>() && RRGameMode.Current.CurrentLevelIndex == RRGameMode.Current.NumberOfLevels - 1)
			{
				continue;
			}

			WeaponGroupUpEnhancement newWeaponGroupEnh = newEnhancement.GetComponent<WeaponGroupUpEnhancement>();
			if (newWeaponGroupEnh && Manager<RROverseer>.Instance.GeneralData.WeaponGroupsTwoLevels.Contains(newWeaponGroupEnh.weaponGroupToEnhance) && SavedDataManager.CurrentProfileSave.unlockTwoStarGuns)
			{
				continue;
			}

			for (int j = 0; j < player.actor.currentPlayerEnhancementList.Count; j++)
			{
				EnhancementBase enhancement = player.actor.currentPlayerEnhancementList[j];
				if (IsSameEnhancement(enhancement, newEnhancement))
				{
					// A stackable item counts every match, so with a cap of 3 and two owned it
					// gets 2 and passes. A cap-1 item stops at its first match with a count of 1
					// and fails 1 < 1.
					if (newEnhancement.MaxAllowedAmountOfEnhancement > 1)
					{
						numOfSameEnhsOwned++;
					}
					else
					{
						numOfSameEnhsOwned = 1;
						break;
					}
				}
			}

			if (numOfSameEnhsOwned == 0 || numOfSameEnhsOwned < newEnhancement.MaxAllowedAmountOfEnhancement)
			{
				isGoodEnhancement = true;
			}
		}
		
		lastEnhancements.Enqueue(newEnhancement);

		// Keeps only the eight most recent picks for the repeat check.
		if (lastEnhancements.Count > 8)
		{
			lastEnhancements.Dequeue();
		}

		return newEnhancement;
	}

	public bool IsSameEnhancement(EnhancementBase item1, EnhancementBase item2)
	{
        // The same runtime type counts as the same enhancement, except that weapon group ups must
        // also share weaponGroupToEnhance.
        if (item1.GetType() == item2.GetType())
		{
			WeaponGroupUpEnhancement item1IsAWeaponGroupUp = item1 as WeaponGroupUpEnhancement;
			WeaponGroupUpEnhancement item2IsAWeaponGroupUp = item2 as WeaponGroupUpEnhancement;

			if (item1IsAWeaponGroupUp != null)
			{
				if (item1IsAWeaponGroupUp.weaponGroupToEnhance == item2IsAWeaponGroupUp.weaponGroupToEnhance)
				{
					return true;
				}
			}
			else
			{
				return true;
			}
        }

		return false;
	}
	
	public void Initialize()
	{
		if (!this.isInitialized)
		{
			this.InitializeEnhancements();
			this.isInitialized = true;
		}
	}
	

	private void InitializeEnhancements()
	{
		foreach (StoreItemBase storeItem in this.ListOfAllEnhancements)
		{
			EnhancementBase enhancement = storeItem as EnhancementBase;
			if (enhancement != null)
			{
				// Runs each item's Initialize before reading its cap, since
				// WeaponGroupUpEnhancement sets its cap there.
				enhancement.Initialize();
	            this.totalNumberOfEnhancements += enhancement.MaxAllowedAmountOfEnhancement;
            }
		}
	}
	

	[SerializeField]
	private List<StoreItemBase> ListOfAllEnhancements;
	

	[SerializeField]
	private InstantUseStoreGenerator instantUseGenerator;


	private int totalNumberOfEnhancements;


	private bool isInitialized;
	

	private Queue<StoreItemBase> lastEnhancements = new Queue<StoreItemBase>();
}
