using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// The store's data in its plainest working form: the enhancement generator offers one of each kind of enhancement
	/// the game has, the instant-use generator one of each kind of instant-use item, each at its price; the store menu
	/// has a slot for each offer it can make (its four, and one for each rank of the additional-store-items skill). The
	/// weapon-group enhancement is the store's basic blunt weapon enhancement the general data names: it raises the
	/// player's first weapon to a second one of its group.
	/// </summary>
	static class Store
	{
		const int EnhancementPrice = 20;
		const int InstantUsePrice = 10;

		internal static void SetData(RROverseer overseer, StoreMenu menu)
		{
			var enhancements = (List<StoreItemBase>)FirstScene.Get(overseer.EnhancementStoreGenerator, "ListOfAllEnhancements");
			enhancements.AddRange(KindsOf(typeof(EnhancementBase)).Select(kind => Item(kind == typeof(WeaponGroupUpEnhancement)
				? overseer.GeneralData.BasicBluntWeaponEnhancement : Prefabs.Of(kind, kind.Name), EnhancementPrice)));
			var instantUse = overseer.InstantUseItemStoreGenerator;
			FirstScene.Set(overseer.EnhancementStoreGenerator, "instantUseGenerator", instantUse); // the overseer's own
			((List<StoreItemBase>)FirstScene.Get(instantUse, "ListOfAllInstantUseItems"))
				.AddRange(KindsOf(typeof(InstantUseBase)).Select(kind => Item(Prefabs.Of(kind, kind.Name), InstantUsePrice)));

			// Its weapon group, a prefab of its own: the player's first weapon, then a better one; the player starts at its first level.
			WeaponGroup group = Prefabs.Of<WeaponGroup>("Blunt weapon group");
			overseer.GeneralData.BasicBluntWeaponEnhancement.weaponGroupToEnhance = group;
			var better = Prefabs.Of<SwingableMeleeWeapon>("Blunt weapon 2");
			better.weaponDamageType = WeaponBase.WeaponDamageType.Blunt;
			group.weaponsInGroup = new[] { overseer.GeneralData.DefaultPlayerWeapon, better };
			for (int i = 0; i < group.weaponsInGroup.Length; i++) group.weaponsInGroup[i].weaponLevelInGroup = i;
			object level = new WeaponGroupLevel();
			FirstScene.Set(level, "weaponGroup", group);
			var stats = overseer.GeneralData.PlayerActorPrefab.GetComponent<PlayerStats>();
			stats.weaponGroupLevels = stats.weaponGroupLevels.Concat(new[] { (WeaponGroupLevel)level }).ToArray();

			int slots = (int)FirstScene.Get(menu, "baseOfferCount") + SkillTrees.Ranks;
			FirstScene.Set(menu, "offerButtons", Parts<GUIInteractable>(menu, "offerButton", slots));
			FirstScene.Set(menu, "offerDescriptionLabels", Parts<UILabel>(menu, "offerDescriptionLabel", slots));
			FirstScene.Set(menu, "offerPriceLabels", Parts<UILabel>(menu, "offerPriceLabel", slots));
		}

		/// <summary>The kinds of store item of a base class that the game has, by name.</summary>
		static IEnumerable<Type> KindsOf(Type baseClass)
		{
			return baseClass.Assembly.GetTypes().Where(t => t.IsSubclassOf(baseClass) && !t.IsAbstract).OrderBy(t => t.Name);
		}

		static StoreItemBase Item(Component prefab, int price)
		{
			FirstScene.Set(prefab, "description", FirstScene.PlainText(prefab.GetType().Name));
			FirstScene.Set(prefab, "price", price);
			return (StoreItemBase)prefab;
		}

		/// <summary>Parts of a menu on objects of their own, numbered from 1.</summary>
		internal static T[] Parts<T>(Component menu, string name, int count) where T : Component
		{
			return Enumerable.Range(1, count).Select(i => (T)FirstScene.ComponentFor(menu.gameObject, typeof(T), name + i, 1)).ToArray();
		}
	}
}
