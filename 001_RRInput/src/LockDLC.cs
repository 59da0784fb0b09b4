/*
 * Locks an item until Steam reports that the user owns the configured DLC. No debug or profile
 * unlock-all flag is checked here.
 */
using UnityEngine;

public class LockDLC : LockCondition {
    [Tooltip("The DLC needed to unlock this thing.")]
    [SerializeField] private SteamManager.DLCs dlc;
    [Tooltip("The localized string name of the DLC this item is locked by")]
    [SerializeField] private LocalizedString DLCname;
    [SerializeField] private LocalizedString unlockHint;
    [SerializeField] private LocalizedString unlockedText;

    public override bool IsLocked {
        get {
            return !SteamManager.DoesUserOwnDLC(dlc);
        }
    }

    public override string UnlockHint {
        get {
            // The localized DLC name fills {0} of the hint.
            return string.Format(unlockHint.Value, DLCname.Value);
        }
    }

    public override string UnlockedText {
        get {
            return unlockedText.Value;
        }
    }
}
