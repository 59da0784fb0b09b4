/*
 * Reads and writes the bike-four upgrade rank on the current profile save, dropping values outside
 * 0 to maxAllowedAmountOfSkill; applying it uses base behaviour only.
 */
using UnityEngine;
using BradaNo.Tools;

public class BikeFourUpgradeSkillTree : SkillTreeBase
{
    public override int CurrentSkillRank
    {
        get { return SavedDataManager.CurrentProfileSave.bikeFourUpgradeRank; }
        set
        {
            if (value >= 0 && value <= maxAllowedAmountOfSkill)
            {
                SavedDataManager.CurrentProfileSave.bikeFourUpgradeRank = value;
            }
        }
    }
}
