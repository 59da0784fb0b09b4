/*
 * Keeps the money-gain skill rank on the current profile save and ignores writes outside 0 to
 * maxAllowedAmountOfSkill. Applying it adds amountToAlterStatBy to the player's
 * MoneyGainMultiplier.
 */
using UnityEngine;
using BradaNo.Tools;

public class CashGainUpSkillTree : SkillTreeBase
{
    public override int CurrentSkillRank
    {
        get { return SavedDataManager.CurrentProfileSave.moneyGainUpRank; }
        set
        {
            if (value >= 0 && value <= maxAllowedAmountOfSkill)
            {
                SavedDataManager.CurrentProfileSave.moneyGainUpRank = value;
            }
        }
    }

    public override void ApplySkillToPlayer()
    {
        base.ApplySkillToPlayer();

        player.stats.MoneyGainMultiplier += amountToAlterStatBy;
    }
}
