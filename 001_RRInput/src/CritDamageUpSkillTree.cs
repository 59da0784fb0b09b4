/*
 * Keeps the crit-damage skill rank on the current profile save and ignores writes outside 0 to
 * maxAllowedAmountOfSkill. Applying it adds amountToAlterStatBy to the player's crit damage
 * multiplier.
 */
using UnityEngine;
using BradaNo.Tools;

public class CritDamageUpSkillTree : SkillTreeBase
{
    public override int CurrentSkillRank
    {
        get { return SavedDataManager.CurrentProfileSave.critDamageUpRank; }
        set
        {
            if (value >= 0 && value <= maxAllowedAmountOfSkill)
            {
                SavedDataManager.CurrentProfileSave.critDamageUpRank = value;
            }
        }
    }

    public override void ApplySkillToPlayer()
    {
        base.ApplySkillToPlayer();

        player.stats.currentCritDamageMultiplier += amountToAlterStatBy;
    }
}
