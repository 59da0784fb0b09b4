/*
 * Online experience and levels: the experience a level takes grows with the level; experience gained is added to
 * the current profile, which goes up a level each time the bar fills, and is saved.
 */
using UnityEngine;

public class OnlineExperienceGain : MonoBehaviour
{
    [SerializeField]
    private int experienceForFirstLevel = 1000;
    [SerializeField]
    private int extraExperiencePerLevel = 250;

    public int ExperienceToGainPerLevel(int level)
    {
        return experienceForFirstLevel + extraExperiencePerLevel * Mathf.Max(0, level - 1);
    }

    public void AddExperienceToPlayer(int experience)
    {
        SavedDataManager.PlayerSettings settings = SavedDataManager.CurrentProfileSettings;
        if (settings == null)
        {
            return;
        }
        settings.onlinePlayerExperience += experience;
        while (settings.onlinePlayerExperience >= ExperienceToGainPerLevel(settings.onlinePlayerLevel))
        {
            settings.onlinePlayerExperience -= ExperienceToGainPerLevel(settings.onlinePlayerLevel);
            settings.onlinePlayerLevel++;
        }
        SavedDataManager.SaveSettingsAsync();
    }
}
