/// <summary>
/// The platform side of achievements (Steam, Xbox, the game service, an editor test handler): RRStats passes
/// each achievement event to the handler of the platform the game runs on.
/// </summary>
public interface IAchievementUXHandler
{
    /// <summary>
    /// Reports that the achievement has been earned. Returns whether the report was taken.
    /// </summary>
    bool AchievementCompleted(RRAchievement achievement);

    /// <summary>
    /// Reports progress towards the achievement, 0 to 100.
    /// </summary>
    void AchievementProgressing(RRAchievement achievement, float progress);
}
