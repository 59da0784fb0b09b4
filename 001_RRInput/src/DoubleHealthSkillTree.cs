/*
 * Maps the has2xHealthMultiplier save flag to rank 1 or 0. Applying it multiplies currentMaxHealth
 * by amountToAlterStatBy, so a value of 2 turns 100 into 200.
 */
using UnityEngine;
using BradaNo.Tools;

public class DoubleHealthSkillTree : SkillTreeBase
{
    public override int CurrentSkillRank
    {
        get { return SavedDataManager.CurrentProfileSave.has2xHealthMultiplier ? 1 : 0; }
        set
        {
            SavedDataManager.CurrentProfileSave.has2xHealthMultiplier = value > 0;
        }
    }

    public override void ApplySkillToPlayer()
    {
        base.ApplySkillToPlayer();
        player.stats.currentMaxHealth *= amountToAlterStatBy;
    }
}
