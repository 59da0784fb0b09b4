using System.Collections.Generic;
using System.Collections.ObjectModel;
using BradaNo.Tools;

/// <summary>
/// Finds what got unlocked during a playthrough or match: <see cref="ClearRecentlyUnlocked"/> notes what is locked
/// now, <see cref="UpdateRecentlyUnlocked"/> later lists those of them that have since come unlocked, for the unlock report.
/// </summary>
public class UnlockablesTracker
{
    private readonly List<IUnlockable> lockedAtLastClear = new List<IUnlockable>();
    private readonly List<IUnlockable> recentlyUnlocked = new List<IUnlockable>();
    private ReadOnlyCollection<IUnlockable> recentlyUnlockedRO;

    public ReadOnlyCollection<IUnlockable> RecentlyUnlocked
    {
        get { return recentlyUnlockedRO ?? (recentlyUnlockedRO = recentlyUnlocked.AsReadOnly()); }
    }

    public void ClearRecentlyUnlocked()
    {
        recentlyUnlocked.Clear();
        lockedAtLastClear.Clear();
        foreach (IUnlockable unlockable in AllUnlockables())
        {
            if (IsLocked(unlockable))
            {
                lockedAtLastClear.Add(unlockable);
            }
        }
    }

    public void UpdateRecentlyUnlocked()
    {
        for (int i = lockedAtLastClear.Count - 1; i >= 0; i--)
        {
            IUnlockable unlockable = lockedAtLastClear[i];
            if (!IsLocked(unlockable))
            {
                lockedAtLastClear.RemoveAt(i);
                recentlyUnlocked.Add(unlockable);
                PDLogger.LogFormat("Unlocked: {0}", unlockable.ItemName);
            }
        }
    }

    private static bool IsLocked(IUnlockable unlockable)
    {
        return unlockable.LockCondition != null && unlockable.LockCondition.IsLocked;
    }

    private static IEnumerable<IUnlockable> AllUnlockables()
    {
        RROverseer overseer = Manager<RROverseer>.Instance;
        GarageDataContainer garageData = overseer != null ? overseer.GarageData : null;
        if (garageData == null)
        {
            yield break;
        }

        foreach (IUnlockable unlockable in UnlockablesIn(garageData.SelectableRiders)) yield return unlockable;
        foreach (IUnlockable unlockable in UnlockablesIn(garageData.SelectableBikes)) yield return unlockable;
        foreach (IUnlockable unlockable in UnlockablesIn(garageData.AllMultiplayerBikes)) yield return unlockable;
        foreach (IUnlockable unlockable in UnlockablesIn(garageData.MultiplayerWeapons)) yield return unlockable;
        if (garageData.MultiplayerRiders != null)
        {
            foreach (GarageDataContainer.OnlineRiderAllTeams riders in garageData.MultiplayerRiders)
            {
                if (riders == null)
                {
                    continue;
                }

                foreach (IUnlockable unlockable in UnlockablesIn(new object[] { riders.RedRider, riders.BlueRider })) yield return unlockable;
            }
        }
    }

    private static IEnumerable<IUnlockable> UnlockablesIn<T>(IEnumerable<T> items)
    {
        if (items == null)
        {
            yield break;
        }

        foreach (T item in items)
        {
            IUnlockable unlockable = item as IUnlockable;
            if (unlockable != null)
            {
                yield return unlockable;
            }
        }
    }
}
