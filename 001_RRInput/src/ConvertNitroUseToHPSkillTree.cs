/*
 * Maps the boolean convertsNitroToHealth save flag to rank 1 or 0: any positive write sets the
 * flag, and zero or a negative value clears it. Applying it turns on the player's nitro-to-health
 * ability.
 */
using UnityEngine;
using BradaNo.Tools;

public class ConvertNitroUseToHPSkillTree : SkillTreeBase
{
    public override int CurrentSkillRank
    {
        get { return SavedDataManager.CurrentProfileSave.convertsNitroToHealth ? 1 : 0; }
        set
        {
            SavedDataManager.CurrentProfileSave.convertsNitroToHealth = value > 0;
        }
    }

    public override void ApplySkillToPlayer()
    {
        base.ApplySkillToPlayer();
        player.stats.convertNitroToHealthSkillTreeAbility = true;
    }
}
