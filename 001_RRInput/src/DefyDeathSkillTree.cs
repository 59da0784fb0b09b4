/*
 * Maps the boolean hasDefyDeath save flag to rank 1 or 0: a positive write sets it, and zero or a
 * negative value clears it. Applying it enables the player's defy-death ability.
 */
using UnityEngine;
using BradaNo.Tools;

public class DefyDeathSkillTree : SkillTreeBase
{
    public override int CurrentSkillRank
    {
        get { return SavedDataManager.CurrentProfileSave.hasDefyDeath ? 1 : 0; }
        set
        {
            SavedDataManager.CurrentProfileSave.hasDefyDeath = value > 0;
        }
    }

    public override void ApplySkillToPlayer()
    {
        base.ApplySkillToPlayer();
        player.stats.defyDeathSkillTreeAbility = true;
    }
}
