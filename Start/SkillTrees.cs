using System;
using System.Linq;
using System.Reflection;

namespace Start
{
	/// <summary>
	/// The skill tree's data in its plainest working form: one skill of each skill-tree class the game has, by name, each
	/// with three ranks that alter its stat by a tenth each (the double-health skill doubles it, the max-nitro skill adds
	/// ten); the upgrades menu has a button and a rank label for each, and the ranks cost 5, 10 and 15 XP. The campaigns and
	/// the endless mode, whose playthroughs end in the upgrades menu, use the skill tree; the riders then start with the
	/// weapons it names.
	/// </summary>
	static class SkillTrees
	{
		internal const int Ranks = 3;
		static readonly int[] XPCostPerRank = { 5, 10, 15 };

		internal static void SetData(RROverseer overseer, UpgradesMenu menu)
		{
			SkillTreeBase[] skills = typeof(SkillTreeBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(SkillTreeBase)) && !t.IsAbstract).OrderBy(t => t.Name)
				.Select(kind => Skill(kind, kind == typeof(DoubleHealthSkillTree) ? 2f : kind == typeof(MaxNitroUpSkillTree) ? 10f : 0.1f)).ToArray();
			FirstScene.Set(overseer.SkillTreeData, "skillTreeItems", skills);
			FirstScene.Set(menu, "skillButtons", Store.Parts<GUIInteractable>(menu, "skillButton", skills.Length));
			FirstScene.Set(menu, "skillRankLabels", Store.Parts<UILabel>(menu, "skillRankLabel", skills.Length));
			FirstScene.Set(menu, "xpCostPerRank", XPCostPerRank);
			// The weapons a rider starts with under the skill tree (by rider, and by the starting-weapon skills): those the
			// weapons' data (Start/Weapons.cs) leaves empty are the plain weapon.
			SkillTreeDataContainer.WeaponPrefabs weapons = overseer.SkillTreeData.StartingWeaponPrefabs;
			foreach (FieldInfo field in weapons.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
				if ((field.GetValue(weapons) as UnityEngine.Object) == null) field.SetValue(weapons, overseer.GeneralData.DefaultPlayerWeapon);

			GameModeDataContainer modes = overseer.GameModeData;
			foreach (GameModeDataContainer.GameModeData mode in new[] { modes.CampaignNormalData, modes.CampaignHalloweenData, modes.CampaignPlusData,
				modes.CampaignPlusPlusData, modes.CampaignEndlessData })
			{
				FirstScene.Set(mode, "useSkillTree", true);
			}
		}

		static SkillTreeBase Skill(Type kind, float amountPerRank)
		{
			var skill = (SkillTreeBase)Prefabs.Of(kind, kind.Name);
			FirstScene.Set(skill, "maxAllowedAmountOfSkill", Ranks);
			FirstScene.Set(skill, "amountToAlterStatBy", amountPerRank);
			return skill;
		}
	}
}
