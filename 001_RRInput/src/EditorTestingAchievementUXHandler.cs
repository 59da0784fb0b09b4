/*
 * Logs achievement completion and progress events to the Unity console instead of showing any UI.
 */
using UnityEngine;

public class EditorTestingAchievementUXHandler : IAchievementUXHandler {

    public bool AchievementCompleted(RRAchievement achievement) {
        Debug.LogFormat("Achievement UX Handler: Received '{0}' completed event.", achievement.AchievementID);
        // Returning true reports every completion as handled.
        return true;
    }

    public void AchievementProgressing(RRAchievement achievement, float progress) {
        Debug.LogFormat("Achievement UX Handler: Progress of '{0}' is {1}%", achievement.AchievementID, progress);
    }
}
