/*
 * Unlocks once the profile's melee kill count passes 600, unless a debug or profile unlock-all
 * flag opens it sooner.
 */
using UnityEngine;

public class LockMeleeKills : LockCondition {
    [SerializeField] private LocalizedString unlockHint;
    [SerializeField] private LocalizedString unlockedText;

    public override bool IsLocked {
        get {
            if (RRDebug.UnlockAllRiders) {
                return false;
            }
            if (SavedDataManager.CurrentProfileSave.unlockAllRidersAndBikes) {
                return false;
            }
            // Strictly greater: 600 kills stay locked and 601 unlocks.
            if (SavedDataManager.CurrentProfileSave.MeleeKills > 600) {
                return false;
            }
            return true;
        }
    }

    public override string UnlockHint {
        get {
            // The hint is formatted with no arguments.
            return string.Format(unlockHint.Value);
        }
    }

    public override string UnlockedText {
        get {
            return unlockedText.Value;
        }
    }
}
