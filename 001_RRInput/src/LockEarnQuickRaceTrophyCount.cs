/*
 * Locks an item until enough quick race results finish at or above the position the chosen trophy
 * type requires. Only the profile unlock-all flag bypasses this lock.
 */
using System.Linq;
using UnityEngine;

public class LockEarnQuickRaceTrophyCount : LockCondition {
    [SerializeField] private LocalizedString unlockHint;
    [SerializeField] private LocalizedString unlockedText;
    [SerializeField] private QuickRaceTrophy trophyType = QuickRaceTrophy.Gold;
    [SerializeField] private int requiredTrophyCount = 1;

    public override bool IsLocked {
        get {
            if (SavedDataManager.CurrentProfileSave.unlockAllRidersAndBikes) {
                return false;
            }
            var results = SavedDataManager.CurrentProfileSave.quickRaceResults;
            int requiredPosition = TrophyUtility.RequiredPositionForTrophy(trophyType);
            // Each stored result counts when its finish position is at most the required one. If
            // the required position is 3, finishes of 1, 2 or 3 count and 4 does not.
            int trophiesEarned = results.Count(kvp => {
                return kvp.Value.finishPosition <= requiredPosition;
            });
            return trophiesEarned < requiredTrophyCount;
        }
    }

    private string LocalizeTrophyName() {
        if (trophyType == QuickRaceTrophy.Gold) {
            return I2.Loc.ScriptLocalization.Misc.GoldTrophyName;
        }
        else if (trophyType == QuickRaceTrophy.Silver) {
            return I2.Loc.ScriptLocalization.Misc.SilverTrophyName;
        }
        else if (trophyType == QuickRaceTrophy.Bronze) {
            return I2.Loc.ScriptLocalization.Misc.BronzeTrophyName;
        }
        // Any other trophy value gives an empty name in the hint.
        return string.Empty;
    }

    public override string UnlockHint {
        get {
            // The required count fills {0} and the trophy name fills {1}.
            return string.Format(unlockHint.Value, requiredTrophyCount, LocalizeTrophyName());
        }
    }

    public override string UnlockedText {
        get {
            return unlockedText.Value;
        }
    }
}
