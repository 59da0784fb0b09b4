/*
 * Keeps an item locked until enough riders are recorded as having beaten the chosen campaign, with
 * the debug and profile unlock-all flags overriding everything else.
 */
using System.Collections.Generic;
using UnityEngine;

public class LockBeatGameModeWithRiderCount : LockCondition {
    private enum GameModeType {Campaign, CampaignPlus}
    [SerializeField] private GameModeType gameMode;
    [SerializeField] private LocalizedString unlockHint;
    [SerializeField] private LocalizedString unlockedText;
    /// <summary>
    /// Compared against the length of the chosen rider list: with 3, the lock opens once that list
    /// holds 3 entries.
    /// </summary>
    [SerializeField] private int requiredRiderCount = 1;

    public override bool IsLocked {
        get {
            if (RRDebug.UnlockAllRiders) {
                return false;
            }
            if (SavedDataManager.CurrentProfileSave.unlockAllRidersAndBikes) {
                return false;
            }
            List<string> countableRiders;
            switch (gameMode) {
                case GameModeType.Campaign:
                    countableRiders = SavedDataManager.CurrentProfileSave.ridersUsedToBeatCampaign;
                    break;
                case GameModeType.CampaignPlus:
                    countableRiders = SavedDataManager.CurrentProfileSave.ridersUsedToBeatCampaignPlus;
                    break;
                // Any other enum value logs an error and keeps the item locked.
                default:
                    BradaNo.Tools.PDLogger.LogErrorFormat(this, "Unimplemented {0}: {1}", gameMode.GetType(), gameMode);
                    return true;
            }

            // A required count of exactly 9 is forced locked while the current game is Endless,
            // and UnlockHint shows a matching message for the same case.
            if(RRGameMode.Current != null && requiredRiderCount == 9 && RRGameMode.Current.GameType == RRGameMode.Type.Endless) {
                return true;
            }

            return countableRiders.Count < requiredRiderCount;
        }
    }

    public override string UnlockHint {
        get {
            if(RRGameMode.Current != null && requiredRiderCount == 9 && RRGameMode.Current.GameType == RRGameMode.Type.Endless) {
                return "Disabled in Endless Mode";
            }
            // The localized hint receives the game mode name as {0} and the required count as {1}.
            return string.Format(unlockHint.Value, gameMode, requiredRiderCount);
        }
    }

    public override string UnlockedText {
        get {
            return unlockedText.Value;
        }
    }
}
