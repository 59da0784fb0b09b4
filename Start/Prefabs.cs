using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// The prefabs the game's data names (a field named "...Prefab"), built in code the way FirstScene builds the first
	/// scene, since prefab files aren't part of the project: the component on an object of its own, its serialized
	/// references filled the plainest way, blank art. Each is built once.
	/// </summary>
	public static class Prefabs
	{
		static readonly Dictionary<string, Component> built = new Dictionary<string, Component>();
		static int building;

		/// <summary>Whether a prefab or a level is being built (its parts are filled by the prefab's rules).</summary>
		internal static bool Building { get { return building > 0; } }

		/// <summary>Builds a level's objects by the prefab's rules.</summary>
		internal static void BuildBy(Action build)
		{
			building++;
			try
			{
				build();
			}
			finally
			{
				building--;
			}
		}

		/// <summary>The prefab of the given component type that a field of that name holds, with the other parts given beside it.</summary>
		public static Component Of(Type type, string name, params Type[] parts)
		{
			string key = type.FullName + "/" + name;
			Component prefab;
			if (built.TryGetValue(key, out prefab)) return prefab;
			GameObject go = GameObject.CreatePrefab(name);
			prefab = go.AddComponent(type);
			built[key] = prefab;
			building++;
			try
			{
				FirstScene.AddRequired(go, type);
				foreach (Type part in parts.Concat(PartsLookedUpBeside(prefab, name)))
				{
					go.AddComponent(part);
					FirstScene.AddRequired(go, part);
				}
				var weapon = prefab as WeaponBase;
				if (weapon != null)
				{
					// The weapon the rider holds: its mesh, and the body and collider it falls with when dropped.
					GameObject physical = FirstScene.Child(go, "PhysicalWeaponObject");
					foreach (Type part in new[] { typeof(MeshRenderer), typeof(MeshFilter), typeof(Rigidbody), typeof(BoxCollider), typeof(CosmeticRigidbodyColliderScript) })
						physical.AddComponent(part);
					FirstScene.Set(weapon, "PhysicalWeaponObject", physical);
					FirstScene.Set(weapon, "PhysicalWeaponDroppedCollider", physical.GetComponent<BoxCollider>());
					weapon.PhysicalWeaponDroppedRigidbody = physical.GetComponent<Rigidbody>();
					FirstScene.Set(weapon, "weaponName", FirstScene.PlainText(name));
				}
				var actor = prefab as RRActor;
				if (actor != null)
				{
					// A player's actor keeps player stats and a player's health; any other actor an actor's.
					bool player = name.StartsWith("player", StringComparison.OrdinalIgnoreCase);
					actor.actorStats = (ActorStats)go.AddComponent(player ? typeof(PlayerStats) : typeof(ActorStats));
					actor.HealthTrackerScript = (HealthTracker)Of(player ? typeof(PlayerHealthTracker) : typeof(ActorHealthTracker), name + " HealthTrackerScript");
					var playerStats = actor.actorStats as PlayerStats;
					if (playerStats != null) playerStats.playerExperienceCurve = AnimationCurve.Linear(0f, 1f, 20f, 1f); // as much XP as cash
				}
				foreach (Component part in go.GetComponents<Component>())
				{
					if (!(part is Transform)) FirstScene.Fill(part, go, 0);
				}
			}
			finally
			{
				building--;
			}
			Furnish(prefab);
			foreach (Type hidden in hiddenUntilShown)
				foreach (Component part in go.GetComponentsInChildren(hidden, true)) part.gameObject.SetActive(false);
			return prefab;
		}

		/// <summary>
		/// What a prefab holds beyond its references: blank art for its renderers and for the HUD's weapon levels, and one
		/// entry for each of the four local players in the lists the game indexes by player.
		/// </summary>
		internal static void Furnish(Component prefab)
		{
			foreach (MultiIndicator indicator in prefab.GetComponentsInChildren<MultiIndicator>(true))
			{
				var perPlayer = (List<Transform>)FirstScene.Get(indicator, "indicatorsSeenByEachPlayer");
				for (int i = perPlayer.Count + 1; i <= 4; i++)
				{
					GameObject seen = FirstScene.Child(indicator.gameObject, "indicator P" + i);
					seen.AddComponent<MeshRenderer>();
					perPlayer.Add(seen.transform);
				}
				if (indicator.defaultPlayerTextures.Length == 0) indicator.defaultPlayerTextures = PerPlayer<Texture2D>("defaultPlayerTexture");
			}
			foreach (RRHUD hud in prefab.GetComponentsInChildren<RRHUD>(true))
			{
				if (hud.progressBarPlayerIcons.Length == 0) hud.progressBarPlayerIcons = PerPlayer<Sprite>("progressBarPlayerIcon");
				if (hud.weaponLevelSprites.Length == 0) hud.weaponLevelSprites = Enumerable.Range(1, 3).Select(i => (Sprite)BlankArt(typeof(Sprite), "weaponLevelSprite " + i)).ToArray(); // a weapon's three levels
			}
			foreach (Renderer renderer in prefab.GetComponentsInChildren<Renderer>(true))
			{
				if (renderer.sharedMaterial == null) renderer.sharedMaterial = (Material)BlankArt(typeof(Material), "Blank");
			}
		}

		static T[] PerPlayer<T>(string name) where T : UnityEngine.Object
		{
			return Enumerable.Range(1, 4).Select(i => (T)BlankArt(typeof(T), name + " P" + i)).ToArray();
		}

		/// <summary>A blank placeholder for missing art: a texture, sprite, material or sound with nothing in it.</summary>
		internal static UnityEngine.Object BlankArt(Type type, string name)
		{
			UnityEngine.Object art = type == typeof(Material) ? new Material(Shader.Find("Standard"))
				: type == typeof(Sprite) ? new Sprite()
				: type == typeof(AudioClip) ? AudioClip.Create(name, 0, 1, 44100, false)
				: (UnityEngine.Object)new Texture2D { width = 1, height = 1 };
			art.name = name;
			return art;
		}

		/// <summary>Parts that a prefab holds inactive until the game shows them (their Show activates them).</summary>
		static readonly Type[] hiddenUntilShown = { typeof(KickPlayerVotePopup) };

		/// <summary>
		/// The components the game looks up beside a prefab's own (GetComponent on the instance, or on the transform
		/// the instance is known by). The actor's unchanging elements are its vehicle: the bike's script, body and
		/// collider, and the scripts that share the bike's body.
		/// </summary>
		static readonly Dictionary<string, Type[]> partsBeside = new Dictionary<string, Type[]>
		{
			{ typeof(RRActorUnchangingElements).Name, new[] { typeof(RRBike), typeof(Rigidbody), typeof(BoxCollider), typeof(BikeColliderScript),
				typeof(BikeOnBikeColliderScript), typeof(BikeScriptMultiplayerAI), typeof(TAGBike) } },
			{ typeof(RRCamera).Name, new[] { typeof(Camera), typeof(RRCameraSettings), typeof(UnityStandardAssets.ImageEffects.CameraMotionBlur), typeof(BleedBehavior),
				typeof(UnityStandardAssets.ImageEffects.DepthOfField), typeof(UnityStandardAssets.ImageEffects.ColorCorrectionCurves), typeof(CameraShakeScriptNoCoroutines),
				typeof(UnityStandardAssets.CinematicEffects.TonemappingColorGrading) } },
			{ typeof(Helmet).Name, new[] { typeof(BoxCollider), typeof(Rigidbody), typeof(HPColliderScript), typeof(TAGSubstanceHelmet), typeof(MeshRenderer) } },
			{ "mainBodyCollider", new[] { typeof(HPColliderScript), typeof(TAGRiderBodyArea), typeof(TAGSubstanceClothing), typeof(TAGAimAssistGunTarget),
				typeof(TAGAimAssistGrapplingHookTarget) } },
			{ "mainHeadCollider", new[] { typeof(HPColliderScript), typeof(TAGRiderHeadArea), typeof(TAGSubstanceSkull) } },
			{ "LeftGrabCollider", new[] { typeof(GrabHandCollider) } },
			{ "RightGrabCollider", new[] { typeof(GrabHandCollider) } },
			{ "myCombatObject", new[] { typeof(GeneralCombatController), typeof(WeaponSelector), typeof(MeleeCombatScript), typeof(DontHurtYourselfScript) } },
			{ "skidMarkRendererFront", new[] { typeof(TrailRenderer) } },
			{ "skidMarkRendererRear", new[] { typeof(TrailRenderer) } },
			{ "roadContactRenderer", new[] { typeof(TrailRenderer) } },
			{ "BigThrusterEffect", new[] { typeof(ParticleSystemLightScript) } },
			{ "SmallThrusterEffect", new[] { typeof(ParticleSystemLightScript) } },
			{ "associatedLight", new[] { typeof(LightFadeScript) } },
			{ typeof(MeshFilter).Name, new[] { typeof(MeshRenderer) } }, // a mesh is drawn by its renderer
			{ "leftSideDeflectCollider", new[] { typeof(MeshFilter), typeof(TAGSubstanceMetalBlunt), typeof(DeflectCollider) } },
			{ "rightSideDeflectCollider", new[] { typeof(MeshFilter), typeof(TAGSubstanceMetalBlunt), typeof(DeflectCollider) } },
			{ "leftSideMeleeCollider", new[] { typeof(TAGSubstanceMetalBlunt), typeof(MeleeColliderScript) } },
			{ "rightSideMeleeCollider", new[] { typeof(TAGSubstanceMetalBlunt), typeof(MeleeColliderScript) } },
			{ "kickLeftCollider", new[] { typeof(KickObjectScript), typeof(TAGSubstanceShoe) } },
			{ "kickRightCollider", new[] { typeof(KickObjectScript), typeof(TAGSubstanceShoe) } },
			{ "colliderForWhenFlyingThroughAir_dealingDamage", new[] { typeof(ThrowableWeaponCollider_dealingDamage) } },
			{ "colliderForWhenFlyingThroughAir_interactingWithEnviron", new[] { typeof(ThrowableWeaponCollider_EnvironmentInteractions) } },
			{ "grapplingHookTetherMesh", new[] { typeof(MeshRenderer) } },
			{ "HUDcanvasPrefab", new[] { typeof(RRHUD) } },
			{ "UI_EnemyIconOnMissionProgressBarPrefab", new[] { typeof(DEBUGHudEnemyIconActorReference) } },
			{ "supplementalPostMissionHUDcanvasPrefab", new[] { typeof(RRPostMissionHUD) } },
		};

		internal static IEnumerable<Type> PartsLookedUpBeside(Component prefab, string name)
		{
			Type[] parts;
			return partsBeside.TryGetValue(name, out parts) || partsBeside.TryGetValue(prefab.GetType().Name, out parts) ? parts : new Type[0];
		}

		/// <summary>An object of a level, built as a prefab is (the component with the parts looked up beside it), then woken.</summary>
		internal static T SceneObject<T>(string name) where T : Component
		{
			var go = new GameObject(name);
			go.SetActive(false);
			T component = go.AddComponent<T>();
			foreach (Type part in PartsLookedUpBeside(component, name)) FirstScene.AddRequired(go, part, true);
			FirstScene.AddRequired(go, typeof(T));
			foreach (Component part in go.GetComponents<Component>())
			{
				if (!(part is Transform)) FirstScene.Fill(part, go, 0);
			}
			Furnish(component);
			go.SetActive(true);
			return component;
		}

		public static T Of<T>(string name, params Type[] parts) where T : Component
		{
			return (T)Of(typeof(T), name, parts);
		}
	}
}
