/*
 * Keeps the allies-health skill rank on the current profile save and ignores writes outside 0 to
 * maxAllowedAmountOfSkill. Applying it adds amountToAlterStatBy to the player's
 * alliesHaveIncreasedHealth after the base step.
 */
using UnityEngine;
using BradaNo.Tools;

public class AlliesStartIncreasedHealthSkillTree : SkillTreeBase
{
    public override int CurrentSkillRank
    {
        get { return SavedDataManager.CurrentProfileSave.alliesHaveIncreasedHealth; }
        set
        {
            if (value >= 0 && value <= maxAllowedAmountOfSkill)
            {
                SavedDataManager.CurrentProfileSave.alliesHaveIncreasedHealth = value;
            }
        }
    }

    public override void ApplySkillToPlayer()
    {
        base.ApplySkillToPlayer();

        player.stats.alliesHaveIncreasedHealth += amountToAlterStatBy;
    }
}
