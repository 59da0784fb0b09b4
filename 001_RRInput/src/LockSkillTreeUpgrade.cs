using UnityEngine;

public class LockSkillTreeUpgrade : LockCondition {
    [SerializeField] private int bikeRankNeeded; // checks which rank you've completed to see if you should unlock a certain lock condition i.e. do you have a TRex.
    [SerializeField] private LocalizedString unlockHint;
    [SerializeField] private LocalizedString unlockedText;

    public override bool IsLocked {
        get {
            // Depending on the rank you're trying to unlock (i.e. lvl 2 unlocks TRex) see if bikeOneUpgradeRank has been incremented.
            if (bikeRankNeeded == 1) {
                // If bikeOneUpgradeRank == 0 (i.e. you haven't upgraded the Street Rod), return Locked = True
                return SavedDataManager.CurrentProfileSave.bikeOneUpgradeRank == 0;
            }
            else if (bikeRankNeeded == 2) {
                return SavedDataManager.CurrentProfileSave.bikeTwoUpgradeRank == 0;
            }
            else if (bikeRankNeeded == 3) {
                return SavedDataManager.CurrentProfileSave.bikeThreeUpgradeRank == 0;
            }
            else if (bikeRankNeeded == 4) {
                return SavedDataManager.CurrentProfileSave.bikeFourUpgradeRank == 0;
            }
                return SavedDataManager.CurrentProfileSave.bikeFiveUpgradeRank == 0;
        }
    }

    public override string UnlockHint {
        get {
            return string.Format(unlockHint.Value, bikeRankNeeded.ToString());
        }
    }

    public override string UnlockedText {
        get {
            return unlockedText.Value;
        }
    }
}
