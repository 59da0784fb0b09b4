/*
 * Reads and writes the bike-three upgrade rank on the current profile save, dropping values
 * outside 0 to maxAllowedAmountOfSkill; applying it uses base behaviour only.
 */
using UnityEngine;
using BradaNo.Tools;

public class BikeThreeUpgradeSkillTree : SkillTreeBase
{
    public override int CurrentSkillRank
    {
        get { return SavedDataManager.CurrentProfileSave.bikeThreeUpgradeRank; }
        set
        {
            if (value >= 0 && value <= maxAllowedAmountOfSkill)
            {
                SavedDataManager.CurrentProfileSave.bikeThreeUpgradeRank = value;
            }
        }
    }
}
