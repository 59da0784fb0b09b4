/*
 * Unlocks when Steam reports that the user owns KF2, after the debug and profile unlock-all
 * checks.
 */
using UnityEngine;

public class LockOwnKF2 : LockCondition {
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
            // Without an initialized Steam manager, ownership is not queried and the item stays
            // locked.
            if(!SteamManager.IsInitialized) {
                return true;
            }
            return !SteamManager.DoesUserOwnKF2();
        }
    }

    public override string UnlockHint {
        get {
            return string.Format(unlockHint.Value);
        }
    }

    public override string UnlockedText {
        get {
            return unlockedText.Value;
        }
    }
}
