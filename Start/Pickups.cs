using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// The pickups a level holds along its road, in their plainest working form: a health, a nitro and a weapon pickup,
	/// each a trigger with its visible part (the root it hides while it comes back), its sound and effect. And what a kill
	/// hands out: the weapon each campaign level drops, from the one weapon group the pickups and drops give (the
	/// player's starting weapon, at the level the player holds it), a decapitation the same.
	/// </summary>
	static class Pickups
	{
		const int PickupAmount = 25;

		internal static void SetData(RROverseer overseer)
		{
			var group = Prefabs.Of<WeaponGroup>("pickupWeaponGroup");
			group.weaponsInGroup = new[] { overseer.GeneralData.DefaultPlayerWeapon };
			object level = new WeaponGroupLevel(); // the player holds the group's first weapon
			FirstScene.Set(level, "weaponGroup", group);
			var playerStats = (PlayerStats)overseer.GeneralData.PlayerActorPrefab.actorStats;
			playerStats.weaponGroupLevels = playerStats.weaponGroupLevels.Concat(new[] { (WeaponGroupLevel)level }).ToArray();

			var drops = new WeaponGroupData
			{
				weaponGroupsToDropHighChance = new[] { group },
				weaponGroupsToDropMediumChance = new WeaponGroup[0],
				weaponGroupsToDropLowChance = new WeaponGroup[0],
				weaponGroupsToDropVeryLowChance = new WeaponGroup[0],
			};
			WeaponDropDataContainer dropData = overseer.WeaponDropData;
			dropData.WeaponGroupData.AddRange(overseer.GameModeData.CampaignNormalData.levelSequence.Select(l => drops)); // one for each campaign level
			dropData.CampaignPlusWeaponDropsRooftops = drops;
			dropData.CampaignPlusWeaponDropsNotRooftops = drops;
			FirstScene.Set(overseer.GeneralData, "decapMultiplier", 1f); // a decapitation's drops: the least its range allows
		}

		/// <summary>The pickups, on the road ahead of the missions' start, one lane apart.</summary>
		internal static void Place()
		{
			var pickups = new GameObject("Pickups");
			Pickup<ResourcePickup>(pickups, "Health pickup", 0).pickupType = ResourcePickup.PickupType.HEALTH;
			Pickup<ResourcePickup>(pickups, "Nitro pickup", 1).pickupType = ResourcePickup.PickupType.NITRO;
			Pickup<WeaponPickup>(pickups, "Weapon pickup", 2);
		}

		static T Pickup<T>(GameObject parent, string name, int index) where T : PickupBase
		{
			GameObject go = FirstScene.Child(parent, name);
			go.transform.position = new Vector3(Level.LaneSpacing * (index - 1), 2f, Level.MarkerSpacing * (3 + index));
			var trigger = go.AddComponent<BoxCollider>();
			trigger.isTrigger = true;
			trigger.size = new Vector3(2f, 2f, 2f);
			T pickup = go.AddComponent<T>();
			FirstScene.Set(pickup, "pickupVFX", Prefabs.Of<ParticleSystem>("pickupVFX").gameObject);
			if (pickup is WeaponPickup) FirstScene.Set(pickup, "weaponGroup", Prefabs.Of<WeaponGroup>("pickupWeaponGroup"));
			FirstScene.Fill(pickup, go, 0);
			var resource = pickup as ResourcePickup;
			if (resource != null) resource.amountOfResourceToAdd = PickupAmount;
			return pickup;
		}
	}
}
