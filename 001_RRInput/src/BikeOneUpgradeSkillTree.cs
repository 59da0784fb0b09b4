/*
 * Reads and writes the bike-one upgrade rank on the current profile save, dropping values outside
 * 0 to maxAllowedAmountOfSkill; applying it uses base behaviour only.
 */
using UnityEngine;
using BradaNo.Tools;

public class BikeOneUpgradeSkillTree : SkillTreeBase
{
    public override int CurrentSkillRank
    {
        get { return SavedDataManager.CurrentProfileSave.bikeOneUpgradeRank; }
        set
        {
            if (value >= 0 && value <= maxAllowedAmountOfSkill)
            {
                SavedDataManager.CurrentProfileSave.bikeOneUpgradeRank = value;
            }
        }
    }
}
