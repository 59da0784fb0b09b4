/*
 * Implements the achievement UX hooks with no effect, and completion always reports false.
 */
using BradaNo.Tools;

public class XboneAchievementHandler : IAchievementUXHandler
{

    public XboneAchievementHandler()
    {
    }

    public bool AchievementCompleted(RRAchievement achievement)
    {
        return false;
    }

    public void AchievementProgressing(RRAchievement achievement, float progress)
    {

    }
}
