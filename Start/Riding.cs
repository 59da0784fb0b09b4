using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// What riding and fighting need of the bikes and riders beyond the fill: a bike's wheels sit their radius above the
	/// ground the bike stands on, its kick range and kick zone are triggers beside it; a rider's body and head sit above
	/// the bike, and his animator runs from riding to the moves the fight asks for: a swing, a kick, a stun baton's jab, a
	/// deflect, a throw, a bomb drop and a C4 attach, whose clips' events make them happen.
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

			// The rider's animator: from riding, each move the game's triggers ask for (the trigger, its side and, for a swing,
			// its weapon's speed) plays its clip, whose events the rider's animation script handles, then riding again.
			var riding = new AnimatorState { name = "Riding" };
			AnimatorState swingLeft = Move("Swing Left", riding, "OnWeaponSwingLeftColliderEnable", "OnEndSwingWeaponLeftAnim");
			AnimatorState swingRight = Move("Swing Right", riding, "OnWeaponSwingRightColliderEnable", "OnEndSwingWeaponRightAnim");
			AnimatorState kickLeft = Move("Kick Left", riding, "OnKickColliderLeftEnable", "OnEndKickLeftAnim");
			AnimatorState kickRight = Move("Kick Right", riding, "OnKickColliderRightEnable", "OnEndKickRightAnim");
			AnimatorState stab = Move("Stab", riding, "OnStunAttackEnable", "OnStunAttackDisable");
			AnimatorState deflect = Move("Deflect", riding);
			AnimatorState throwWeapon = Move("Throw", riding, "OnReleaseThrowableWeaponFromHand");
			AnimatorState dropBomb = Move("Drop Bomb", riding, "OnDropBombAnim");
			AnimatorState attachBomb = Move("Attach Sticky Bomb", riding, "OnAttachStickyStart", "OnAttachStickyEnd");
			Attack<MecanimWeaponSwingAttack>(swingLeft, "weaponSwing", MecanimAttack.SideOfBody.LEFT);
			Attack<MecanimWeaponSwingAttack>(swingRight, "weaponSwing", MecanimAttack.SideOfBody.RIGHT);
			Attack<MecanimKickAttack>(kickLeft, "kick", MecanimAttack.SideOfBody.LEFT);
			Attack<MecanimKickAttack>(kickRight, "kick", MecanimAttack.SideOfBody.RIGHT);
			var riderAnimations = new RuntimeAnimatorController { name = "Rider" };
			riderAnimations.states = new[] { riding, swingLeft, swingRight, kickLeft, kickRight, stab, deflect, throwWeapon, dropBomb, attachBomb };
			riderAnimations.anyStateTransitions = new[]
			{
				To(swingLeft, "HighAttack", "LeftSide", "SlowestWeapon"), To(swingRight, "HighAttack", "RightSide", "SlowestWeapon"),
				To(kickLeft, "Kick", "LeftSide"), To(kickRight, "Kick", "RightSide"), To(kickLeft, "KickSlow", "LeftSide"), To(kickRight, "KickSlow", "RightSide"),
				To(stab, "StabStunBaton", "LeftSide"), To(stab, "StabStunBaton", "RightSide"),
				To(deflect, "Deflect", "LeftSide"), To(deflect, "Deflect", "RightSide"),
				To(dropBomb, "HoldDroppable", "LeftSide"), To(dropBomb, "HoldDroppable", "RightSide"),
				To(attachBomb, "AttachStickyBomb", "LeftSide"), To(attachBomb, "AttachStickyBomb", "RightSide"),
				To(throwWeapon, "ThrowWeaponForwardsLeft"), To(throwWeapon, "ThrowWeaponForwardsRight"), To(throwWeapon, "ThrowWeaponBackwardsLeft"),
				To(throwWeapon, "ThrowWeaponBackwardsRight"), To(throwWeapon, "ThrowWeaponSidewaysLeft"), To(throwWeapon, "ThrowWeaponSidewaysRight"),
				To(throwWeapon, "ThrowWeaponAcrossBodyLeft"), To(throwWeapon, "ThrowWeaponAcrossBodyRight"),
			};
			foreach (GarageRider rider in overseer.GarageData.selectableRiders)
			{
				rider.RiderPrefab.GetComponent<RiderAnimScript>().Animator.runtimeAnimatorController = riderAnimations;
				// The rider sits on his bike: his body and head above it.
				rider.RiderPrefab.mainBodyCollider.transform.localPosition = new Vector3(0f, 1.1f, 0f);
				rider.RiderPrefab.mainHeadCollider.transform.localPosition = new Vector3(0f, 1.75f, 0f);
				rider.RiderPrefab.HelmetAttach.localPosition = new Vector3(0f, 1.75f, 0f);
				rider.RiderPrefab.bodyMeshRenderer.rootBone = rider.RiderPrefab.bones.hips; // his body's mesh hangs from his hips
				rider.RiderPrefab.bodyMeshRenderer.bones = new[] { rider.RiderPrefab.bones.hips, rider.RiderPrefab.bones.head }; // and its head from his head
				rider.RiderPrefab.bodyMeshRenderer.sharedMesh = new Mesh { name = "Body" }; // blank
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

		/// <summary>A move's state: its clip of the same name plays for 0.9 s, its events spread evenly over it, then it goes back.</summary>
		static AnimatorState Move(string name, AnimatorState back, params string[] events)
		{
			const float length = 0.9f;
			var clip = new AnimationClip { name = name, length = length };
			clip.events = events.Select((e, i) => new AnimationEvent { functionName = e, time = length * (i + 1) / (events.Length + 1) }).ToArray();
			var end = new AnimatorStateTransition { destinationState = back, hasExitTime = true };
			return new AnimatorState { name = name, motion = clip, transitions = new[] { end } };
		}

		/// <summary>A transition to the state when all of the triggers are set.</summary>
		static AnimatorStateTransition To(AnimatorState state, params string[] triggers)
		{
			return new AnimatorStateTransition { destinationState = state, conditions = triggers.Select(t => new AnimatorCondition { mode = AnimatorConditionMode.If, parameter = t }).ToArray() };
		}

		/// <summary>An attack's state carries its tag and the behaviour that tells the rider, from its side, what he is doing.</summary>
		static void Attack<T>(AnimatorState state, string tag, MecanimAttack.SideOfBody side) where T : MecanimAttack
		{
			T attack = ScriptableObject.CreateInstance<T>();
			attack.name = state.name;
			FirstScene.Set(attack, "sideOfBody", side);
			state.tag = tag;
			state.behaviours = new StateMachineBehaviour[] { attack };
		}
	}
}
