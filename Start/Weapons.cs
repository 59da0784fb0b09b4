using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// The weapons' data in its plainest working form: one prefab of each kind of weapon the game has (a blunt and a
	/// sharp swung weapon, a stun baton, a thrown shield, a pistol, an automatic rifle, a shotgun, a grappling hook, a
	/// grenade launcher, a pipe bomb and C4), each in the HUD slot its kind goes in, with the combat scripts that use it;
	/// the skill tree's starting weapons, the weapon groups and their levels, and the player's starting weapons, one in
	/// each HUD slot.
	/// </summary>
	static class Weapons
	{
		/// <summary>What shots and a weapon's rays meet: all but triggers on the layer rays pass through.</summary>
		static readonly LayerMask Shootable = ~LayerMask.GetMask("Ignore Raycast");

		internal static void SetData(RROverseer overseer)
		{
			GeneralDataContainer data = overseer.GeneralData;
			var pipe = (SwingableMeleeWeapon)data.DefaultPlayerWeapon; // the default weapon is the plain blunt one
			Swung(pipe, WeaponBase.WeaponHUDInventoryLocation.SLOT_ONE, 20f);
			SwingableMeleeWeapon machete = Swung(Weapon<SwingableMeleeWeapon>("Machete", WeaponBase.WeaponDamageType.Sharp,
				WeaponBase.WeaponHUDInventoryLocation.SLOT_ZERO), WeaponBase.WeaponHUDInventoryLocation.SLOT_ZERO, 25f);
			StunningMeleeWeapon stunBaton = StunBaton();
			ThrowableMeleeWeapon shield = Shield();
			RayTraceProjectileWeapon pistol = Gun<PlayerRaytraceGunWeaponCombatController>("Pistol", false, 0.3f, RayTraceProjectileWeapon.AutoAimMode.LONG_RANGE);
			RayTraceProjectileWeapon rifle = Gun<PlayerRaytraceGunWeaponCombatController>("Rifle", true, 0.1f, RayTraceProjectileWeapon.AutoAimMode.LONG_RANGE);
			RayTraceProjectileWeapon shotgun = Gun<PlayerShotgunCombatController>("Shotgun", false, 0.8f, RayTraceProjectileWeapon.AutoAimMode.SHORT_RANGE);
			RayTraceProjectileWeapon grapplingHook = GrapplingHook();
			PhysicalProjectileWeapon grenadeLauncher = GrenadeLauncher();
			DroppableExplosiveWeapon pipeBomb = Explosive<PlayerPipeBombCombatController>("Pipe bomb");
			DroppableExplosiveWeapon c4 = C4();
			FirstScene.Set(pipe, "typeOfWeapon", WeaponBase.WeaponType.Bat); // the kinds the kill stats count
			FirstScene.Set(c4, "typeOfWeapon", WeaponBase.WeaponType.C4Explosive);

			// The skill tree's starting weapons: each the weapon of its kind.
			object starting = overseer.SkillTreeData.StartingWeaponPrefabs;
			foreach (string blunt in new[] { "pipe", "nailBat", "broomHandle", "wrench", "shovel", "warHammer", "shovelKnightShovel", "candyCane" })
				FirstScene.Set(starting, blunt, pipe);
			foreach (string sharp in new[] { "machette", "katana", "shortSword", "sabre", "sickle", "battleAxe", "halloweenSword" })
				FirstScene.Set(starting, sharp, machete);
			foreach (string gun in new[] { "nineMM", "magnum", "weakPistolInfiniteAmmo" })
				FirstScene.Set(starting, gun, pistol);
			FirstScene.Set(starting, "submachineGun", rifle);
			FirstScene.Set(starting, "ak47", rifle);
			FirstScene.Set(starting, "shotgun", shotgun);
			FirstScene.Set(starting, "grapplingHook", grapplingHook);
			FirstScene.Set(starting, "grenadeLauncher", grenadeLauncher);
			FirstScene.Set(starting, "captainAmericaShield", shield);
			FirstScene.Set(starting, "pipebomb", pipeBomb);
			FirstScene.Set(starting, "c4", c4);

			// The weapon groups, each holding the weapon of its kind at its first level.
			var groups = new List<WeaponGroup>();
			foreach (KeyValuePair<string, WeaponBase> group in new Dictionary<string, WeaponBase>
			{
				{ "bluntWeaponGroup", pipe }, { "longBluntWeaponGroup", pipe }, { "heavyBluntWeaponGroup", pipe },
				{ "shortSwordWeaponGroup", machete }, { "sharpWeaponGroup", machete }, { "longSharpWeaponGroup", machete },
				{ "axeWeaponGroup", machete }, { "longAxeWeaponGroup", machete },
				{ "pistolWeaponGroup", pistol }, { "shotgunWeaponGroup", shotgun }, { "rifleWeaponGroup", rifle },
			})
			{
				var weaponGroup = (WeaponGroup)FirstScene.Get(data, group.Key);
				weaponGroup.weaponsInGroup = new[] { group.Value };
				groups.Add(weaponGroup);
			}
			((List<WeaponGroup>)FirstScene.Get(data, "weaponGroups")).AddRange(groups); // the lists the data asset reads out when loaded
			var playerStats = (PlayerStats)data.PlayerActorPrefab.actorStats;
			playerStats.weaponGroupLevels = playerStats.weaponGroupLevels.Concat(groups.Select(g =>
			{
				object level = new WeaponGroupLevel(); // the player holds each group's first weapon
				FirstScene.Set(level, "weaponGroup", g);
				return (WeaponGroupLevel)level;
			})).ToArray();

			((List<WeaponBase>)FirstScene.Get(data, "allWeapons")).AddRange(new WeaponBase[] { pipe, machete, stunBaton, shield, pistol, rifle, shotgun, grapplingHook, grenadeLauncher, pipeBomb, c4 });
			data.EnergyAndStunAndPipebombWeapons = new List<WeaponBase> { stunBaton, pipeBomb };

			// The player starts with a weapon in each slot of the HUD.
			data.PlayerActorPrefab.startingWeapons = new WeaponBase[] { pipe, machete, pistol, pipeBomb };
		}

		/// <summary>A weapon prefab of the kind, with the combat scripts that use it beside it.</summary>
		static T Weapon<T>(string name, WeaponBase.WeaponDamageType damage, WeaponBase.WeaponHUDInventoryLocation slot, params Type[] combatScripts) where T : WeaponBase
		{
			T weapon = Prefabs.Of<T>(name, combatScripts);
			weapon.weaponDamageType = damage;
			weapon.hudInventoryLocation = slot;
			return weapon;
		}

		static SwingableMeleeWeapon Swung(SwingableMeleeWeapon weapon, WeaponBase.WeaponHUDInventoryLocation slot, float damage)
		{
			weapon.hudInventoryLocation = slot;
			weapon.WeaponBaseAttackDamagePts = damage;
			weapon.WeaponBaseAttackDamagePtsForAI = damage / 2f;
			weapon.weaponRange = 2f;
			return weapon;
		}

		static StunningMeleeWeapon StunBaton()
		{
			StunningMeleeWeapon baton = Weapon<StunningMeleeWeapon>("Stun baton", WeaponBase.WeaponDamageType.Stun, WeaponBase.WeaponHUDInventoryLocation.SLOT_ZERO,
				typeof(PlayerStunBatonCombatController), typeof(AIStunBatonCombatController));
			// Its attack colliders hand what they touch to the baton's combat scripts.
			foreach (Collider attack in new[] { baton.leftSideMeleeCollider, baton.rightSideMeleeCollider })
			{
				UnityEngine.Object.DestroyImmediate(attack.GetComponent<MeleeColliderScript>());
				StunBatonColliderScript stun = attack.gameObject.AddComponent<StunBatonColliderScript>();
				stun.myParentWeaponScript = baton;
				stun.combatScriptForPlayer = baton.GetComponent<PlayerStunBatonCombatController>();
				stun.combatScriptForAI = baton.GetComponent<AIStunBatonCombatController>();
			}
			return baton;
		}

		static ThrowableMeleeWeapon Shield()
		{
			ThrowableMeleeWeapon shield = Weapon<ThrowableMeleeWeapon>("Shield", WeaponBase.WeaponDamageType.Blunt, WeaponBase.WeaponHUDInventoryLocation.SLOT_ONE,
				typeof(PlayerThrowableMeleeWeaponCombatController));
			Swung(shield, WeaponBase.WeaponHUDInventoryLocation.SLOT_ONE, 20f);
			shield.throwableWeaponType = ThrowableMeleeWeapon.ThrowableWeaponType.CAPTAIN_AMERICA_SHIELD;
			// What flies is the shield's physical object, with the colliders it meets things with while flying.
			shield.weaponObjectRigidbody = shield.PhysicalWeaponDroppedRigidbody;
			shield.throwableWeaponObjectTransform = shield.PhysicalWeapon.transform;
			shield.colliderForWhenFlyingThroughAir_interactingWithEnviron.transform.SetParent(shield.PhysicalWeapon.transform, false);
			shield.colliderForWhenFlyingThroughAir_dealingDamage.transform.SetParent(shield.PhysicalWeapon.transform, false);
			return shield;
		}

		static RayTraceProjectileWeapon Gun<T>(string name, bool fullAuto, float timeBetweenShots, RayTraceProjectileWeapon.AutoAimMode autoAim) where T : PlayerCombatController
		{
			RayTraceProjectileWeapon gun = Weapon<RayTraceProjectileWeapon>(name, WeaponBase.WeaponDamageType.Bullets, WeaponBase.WeaponHUDInventoryLocation.SLOT_TWO,
				typeof(T), typeof(AIProjectileWeaponCombatController));
			gun.fullAuto = fullAuto;
			gun.autoAimMode = autoAim;
			gun.MinTimeBetweenShots = timeBetweenShots;
			gun.SingleShotFireAudioSources = new[] { FirstScene.Child(gun.gameObject, "SingleShotFireAudioSource").AddComponent<AudioSource>() };
			FirstScene.Set(gun.GetComponent<T>(), "ShootableLayers", Shootable);
			return gun;
		}

		static RayTraceProjectileWeapon GrapplingHook()
		{
			RayTraceProjectileWeapon hook = Weapon<RayTraceProjectileWeapon>("Grappling hook", WeaponBase.WeaponDamageType.Bullets, WeaponBase.WeaponHUDInventoryLocation.SLOT_TWO,
				typeof(PlayerGrapplingHookCombatController));
			hook.autoAimMode = RayTraceProjectileWeapon.AutoAimMode.LONG_RANGE;
			FirstScene.Set(hook.GetComponent<PlayerGrapplingHookCombatController>(), "ShootableLayers", Shootable);
			return hook;
		}

		static PhysicalProjectileWeapon GrenadeLauncher()
		{
			PhysicalProjectileWeapon launcher = Weapon<PhysicalProjectileWeapon>("Grenade launcher", WeaponBase.WeaponDamageType.Explosive, WeaponBase.WeaponHUDInventoryLocation.SLOT_TWO,
				typeof(PlayerGrenadeLauncherCombatController));
			launcher.MinTimeBetweenShots = 1f;
			launcher.MaxExplosionBaseDamagePts = 60f;
			launcher.ExplosionDamagePlayerPts = 20f;
			launcher.SingleShotFireAudioSources = new[] { FirstScene.Child(launcher.gameObject, "SingleShotFireAudioSource").AddComponent<AudioSource>() };
			// The grenade and its explosion are prefabs of their own.
			launcher.PhysicalProjectile = Prefabs.Of<Grenade>("PhysicalProjectile");
			launcher.PhysicalProjectile.Explosion = Prefabs.Of<ExplosionScript>("Explosion");
			FirstScene.Set(launcher.GetComponent<PlayerGrenadeLauncherCombatController>(), "RayTraceCollidableLayers", Shootable);
			return launcher;
		}

		static DroppableExplosiveWeapon C4()
		{
			DroppableExplosiveWeapon c4 = Explosive<PlayerC4CombatController>("C4");
			// Its sticky trigger is on the bomb beside its combat script, which hears what it touches; off until the attach reaches out.
			PlayerC4CombatController combat = c4.GetComponent<PlayerC4CombatController>();
			UnityEngine.Object.DestroyImmediate(((Collider)FirstScene.Get(combat, "stickyBombCollider")).gameObject);
			var sticky = c4.gameObject.AddComponent<BoxCollider>();
			sticky.isTrigger = true;
			sticky.enabled = false;
			FirstScene.Set(combat, "stickyBombCollider", sticky);
			return c4;
		}

		static DroppableExplosiveWeapon Explosive<T>(string name) where T : PlayerCombatController
		{
			DroppableExplosiveWeapon bomb = Weapon<DroppableExplosiveWeapon>(name, WeaponBase.WeaponDamageType.Explosive, WeaponBase.WeaponHUDInventoryLocation.SLOT_THREE, typeof(T));
			bomb.MaxExplosionBaseDamagePts = 60f;
			bomb.ExplosionDamagePlayerPts = 20f;
			bomb.explosionObj = Prefabs.Of<ExplosionScript>("Explosion").gameObject;
			// A lit copy of the bomb counts down its fuse.
			bomb.PhysicalWeapon.AddComponent<PipebombAndC4CountDownAndFuse>().parentWeapon = bomb;
			return bomb;
		}
	}
}
