using UnityEngine;

namespace Start
{
	/// <summary>
	/// What riding and fighting need of the bikes and riders beyond the fill: a bike's wheels sit their radius above the
	/// ground the bike stands on, its kick range and kick zone are triggers beside it; a rider's body and head sit above
	/// the bike, and his animator has the riding state, the weapon swing states and the kick states, each side's carrying
	/// the behaviour that tells the rider what he is doing.
	/// </summary>
	static class Riding
	{
		/// <summary>How far the wheels sit ahead of and behind the bike's center.</summary>
		const float WheelBase = 0.7f;
		/// <summary>A bike and its rider weigh this many kilograms.</summary>
		const float BikeMass = 300f;

		internal static void SetData(RROverseer overseer)
		{
			RRActorUnchangingElements elements = overseer.GeneralData.ActorUnchangingElementsPrefab;
			RRBike bike = elements.myBikeScript;
			bike.Rigidbody.mass = BikeMass;
			FirstScene.Set(bike, "crashInFrontRayTraceMask", (LayerMask)~LayerMask.GetMask("Ignore Raycast")); // it crashes into what it meets, but triggers
			bike.wheelColliderFront.transform.localPosition = new Vector3(0f, bike.wheelColliderFront.radius, WheelBase);
			bike.wheelColliderRear.transform.localPosition = new Vector3(0f, bike.wheelColliderRear.radius, -WheelBase);
			// Beside the bike: the range its rider kicks in, and the zone where an AI rider is close enough to kick it.
			FirstScene.Set(Trigger<KickRangeAndCarOnBikeTriggerScript>(elements, "kickRange"), "meleeCombatScript", elements.myMeleeCombatScript);
			Trigger<KickZone>(elements, "kickZone");

			var riderAnimations = new RuntimeAnimatorController { name = "Rider" };
			riderAnimations.states = new[]
			{
				new AnimatorState { name = "Riding" },
				Attack<MecanimWeaponSwingAttack>("Swing Left", "weaponSwing", MecanimAttack.SideOfBody.LEFT),
				Attack<MecanimWeaponSwingAttack>("Swing Right", "weaponSwing", MecanimAttack.SideOfBody.RIGHT),
				Attack<MecanimKickAttack>("Kick Left", "kick", MecanimAttack.SideOfBody.LEFT),
				Attack<MecanimKickAttack>("Kick Right", "kick", MecanimAttack.SideOfBody.RIGHT),
			};
			foreach (GarageRider rider in overseer.GarageData.selectableRiders)
			{
				rider.RiderPrefab.GetComponent<RiderAnimScript>().Animator.runtimeAnimatorController = riderAnimations;
				// The rider sits on his bike: his body and head above it.
				rider.RiderPrefab.mainBodyCollider.transform.localPosition = new Vector3(0f, 1.1f, 0f);
				rider.RiderPrefab.mainHeadCollider.transform.localPosition = new Vector3(0f, 1.75f, 0f);
				rider.RiderPrefab.HelmetAttach.localPosition = new Vector3(0f, 1.75f, 0f);
				rider.RiderPrefab.bodyMeshRenderer.rootBone = rider.RiderPrefab.bones.hips; // his body's mesh hangs from his hips
			}
		}

		/// <summary>
		/// A level's riding zones, each a trigger box with its script, and an obstacle: a boost zone across the road halfway
		/// along it, a shortcut zone off its left side, a death zone (a drop) off its right side, the zone too far from the
		/// track beyond that, and a crash barrier across the road beyond its last marker.
		/// </summary>
		internal static void Build(Transform level)
		{
			Zone<BoostZone>(level, new Vector3(0f, 1f, 1000f), new Vector3(40f, 4f, 10f));
			Zone<ShortcutZone>(level, new Vector3(-40f, 1f, 1000f), new Vector3(40f, 4f, 200f));
			Zone<DeathZone>(level, new Vector3(40f, -5f, 1000f), new Vector3(40f, 10f, 2200f));
			Zone<TooFarFromTrackZone>(level, new Vector3(100f, 0f, 1000f), new Vector3(80f, 40f, 2200f));
			GameObject barrier = FirstScene.Child(level.gameObject, "Crash barrier");
			barrier.transform.position = new Vector3(0f, 0.5f, Level.MarkerSpacing * 20.5f);
			barrier.AddComponent<BoxCollider>().size = new Vector3(40f, 3f, 1f);
			barrier.AddComponent<TAGCrashableObstacle>();
			barrier.AddComponent<TAGSubstanceConcrete>();
		}

		static void Zone<T>(Transform level, Vector3 center, Vector3 size) where T : TriggerZone
		{
			GameObject zone = FirstScene.Child(level.gameObject, typeof(T).Name);
			zone.layer = LayerMask.NameToLayer("Ignore Raycast");
			zone.transform.position = center;
			var box = zone.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = size;
			zone.AddComponent<T>();
		}

		/// <summary>A trigger box a few meters wide around the bike, holding the part that handles it.</summary>
		static T Trigger<T>(Component bike, string name) where T : Component
		{
			GameObject trigger = FirstScene.Child(bike.gameObject, name);
			trigger.layer = LayerMask.NameToLayer("Ignore Raycast"); // shots and rays pass through it
			var box = trigger.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(6f, 2f, 4f);
			return trigger.AddComponent<T>();
		}

		static AnimatorState Attack<T>(string name, string tag, MecanimAttack.SideOfBody side) where T : MecanimAttack
		{
			T attack = ScriptableObject.CreateInstance<T>();
			attack.name = name;
			FirstScene.Set(attack, "sideOfBody", side);
			return new AnimatorState { name = name, tag = tag, behaviours = new StateMachineBehaviour[] { attack } };
		}
	}
}
