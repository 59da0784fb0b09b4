/*
 * Locks an item until the online player level in the profile settings reaches playerLevelNeeded.
 * No unlock-all flag is checked.
 */
using UnityEngine;

public class LockPlayerLevel : LockCondition {
    [SerializeField] private int playerLevelNeeded;
    [SerializeField] private LocalizedString unlockedText;
    [SerializeField] private LocalizedString unlockHint;     // Used to inform the player why an actor cannot be used yet.   
 
     public override bool IsLocked {
        get {
            // Inclusive: with 5 needed, level 5 unlocks and level 4 stays locked.
            if (SavedDataManager.CurrentProfileSettings.onlinePlayerLevel >= playerLevelNeeded) {
                return false;
            }
            else {
                return true;
            }
        }
    }

    public override string UnlockedText {
        get {
            return unlockedText.Value;
        }
    }

    public override string UnlockHint {
        get {
            // The needed level fills {0} of the hint.
            return string.Format(unlockHint.Value, playerLevelNeeded);
        }
    }
}
