/*
 * Reads and writes the bike-two upgrade rank on the current profile save, dropping values outside
 * 0 to maxAllowedAmountOfSkill; applying it uses base behaviour only.
 */
using UnityEngine;
using BradaNo.Tools;

public class BikeTwoUpgradeSkillTree : SkillTreeBase
{
    public override int CurrentSkillRank
    {
        get { return SavedDataManager.CurrentProfileSave.bikeTwoUpgradeRank; }
        set
        {
            if (value >= 0 && value <= maxAllowedAmountOfSkill)
            {
                SavedDataManager.CurrentProfileSave.bikeTwoUpgradeRank = value;
            }
        }
    }
}
