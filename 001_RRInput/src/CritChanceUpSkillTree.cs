/*
 * Keeps the crit-chance skill rank on the current profile save and ignores writes outside 0 to
 * maxAllowedAmountOfSkill. Applying it adds amountToAlterStatBy to the player's crit percent
 * chance.
 */
using UnityEngine;
using BradaNo.Tools;

public class CritChanceUpSkillTree : SkillTreeBase
{
    public override int CurrentSkillRank
    {
        get { return SavedDataManager.CurrentProfileSave.critChanceUpRank; }
        set
        {
            if (value >= 0 && value <= maxAllowedAmountOfSkill)
            {
                SavedDataManager.CurrentProfileSave.critChanceUpRank = value;
            }
        }
    }

    public override void ApplySkillToPlayer()
    {
        base.ApplySkillToPlayer();

        player.stats.currentCritPercentChance += amountToAlterStatBy;
    }
}
