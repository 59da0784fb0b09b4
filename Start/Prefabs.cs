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

		/// <summary>Whether a prefab is being built (its parts are filled by the prefab's rules).</summary>
		internal static bool Building { get { return building > 0; } }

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
				var actor = prefab as RRActor;
				if (actor != null)
				{
					// A player's actor keeps player stats and a player's health; any other actor an actor's.
					bool player = name.StartsWith("player", StringComparison.OrdinalIgnoreCase);
					actor.actorStats = (ActorStats)go.AddComponent(player ? typeof(PlayerStats) : typeof(ActorStats));
					actor.HealthTrackerScript = (HealthTracker)Of(player ? typeof(PlayerHealthTracker) : typeof(ActorHealthTracker), name + " HealthTrackerScript");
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
			foreach (Type hidden in hiddenUntilShown)
				foreach (Component part in go.GetComponentsInChildren(hidden, true)) part.gameObject.SetActive(false);
			return prefab;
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
				typeof(BikeOnBikeColliderScript), typeof(BikeScriptMultiplayerAI) } },
			{ typeof(Helmet).Name, new[] { typeof(BoxCollider), typeof(HPColliderScript), typeof(TAGSubstanceHelmet), typeof(MeshRenderer) } },
			{ "mainBodyCollider", new[] { typeof(HPColliderScript), typeof(TAGRiderBodyArea), typeof(TAGSubstanceClothing) } },
			{ "mainHeadCollider", new[] { typeof(HPColliderScript), typeof(TAGRiderHeadArea), typeof(TAGSubstanceSkull) } },
			{ "LeftGrabCollider", new[] { typeof(GrabHandCollider) } },
			{ "RightGrabCollider", new[] { typeof(GrabHandCollider) } },
			{ "HUDcanvasPrefab", new[] { typeof(RRHUD) } },
			{ "supplementalPostMissionHUDcanvasPrefab", new[] { typeof(RRPostMissionHUD) } },
		};

		internal static IEnumerable<Type> PartsLookedUpBeside(Component prefab, string name)
		{
			Type[] parts;
			return partsBeside.TryGetValue(name, out parts) || partsBeside.TryGetValue(prefab.GetType().Name, out parts) ? parts : new Type[0];
		}

		public static T Of<T>(string name, params Type[] parts) where T : Component
		{
			return (T)Of(typeof(T), name, parts);
		}
	}
}
