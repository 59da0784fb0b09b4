/*
 * Keeps the base-damage skill rank on the current profile save and ignores writes outside 0 to
 * maxAllowedAmountOfSkill. Applying it adds amountToAlterStatBy to the player's attack damage
 * multiplier.
 */
using UnityEngine;
using BradaNo.Tools;

public class BaseDamageUpSkillTree : SkillTreeBase
{
    public override int CurrentSkillRank
    {
        get { return SavedDataManager.CurrentProfileSave.baseDamageUpRank; }
        set
        {
            if (value >= 0 && value <= maxAllowedAmountOfSkill)
            {
                SavedDataManager.CurrentProfileSave.baseDamageUpRank = value;
            }
        }
    }

    public override void ApplySkillToPlayer()
    {
        base.ApplySkillToPlayer();

        player.stats.currentAttackDamageMultiplier += amountToAlterStatBy;
    }
}
