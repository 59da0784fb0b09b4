/*
 * Exposes the additional-store-items skill rank kept on the current profile save. Writes outside 0
 * to maxAllowedAmountOfSkill are ignored, and applying the skill does only the base step.
 */
using UnityEngine;
using BradaNo.Tools;

public class AdditionalStoreItemsSkillTree : SkillTreeBase
{
    public override int CurrentSkillRank
    {
        get { return SavedDataManager.CurrentProfileSave.hasAdditionalStoreItems; }
        set
        {
            if (value >= 0 && value <= maxAllowedAmountOfSkill)
            {
                SavedDataManager.CurrentProfileSave.hasAdditionalStoreItems = value;
            }
        }
    }

    public override void ApplySkillToPlayer()
    {
        base.ApplySkillToPlayer();
    }
}
