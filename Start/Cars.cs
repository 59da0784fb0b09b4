using System;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// The cars of a level, each a prefab in its plainest working form: a body (the car's script, rigidbody, main
	/// collider, health and references) with four wheels, the collider bikes crash into (around the body, on while a
	/// rider's zone holds the car), a mesh with one door that takes damage
	/// and falls off, and the AI prefab that drives it: a traffic car's, a police or gang car's (an advanced car that
	/// side-swipes riders) or a run-over car's.
	/// </summary>
	static class Cars
	{
		/// <summary>A traffic car, driven by the plain car AI.</summary>
		internal static RRCar Traffic { get { return Car<RRCar>("Traffic car", typeof(RRCarAIController), typeof(CarHealthTracker)); } }

		/// <summary>A police car: an advanced car that keeps to a lane and runs the riders beside it off the road.</summary>
		internal static RRAdvancedCar Police { get { return Car<RRAdvancedCar>("Police car", typeof(RRAdvancedCarAIController), typeof(AdvancedCarHealthTracker)); } }

		/// <summary>A car that drives straight at a player to run him over.</summary>
		internal static RRRunOverPlayerCar RunOver { get { return Car<RRRunOverPlayerCar>("Run-over car", typeof(RRAdvancedCarRunOverTargetAIController), typeof(AdvancedCarHealthTracker)); } }

		static T Car<T>(string name, Type ai, Type health) where T : Component
		{
			T prefab = Prefabs.Of<T>(name, typeof(RRCar), health, typeof(Rigidbody), typeof(BoxCollider), typeof(CarMainColliderScript), typeof(TAGSubstanceMetalBlunt),
				typeof(TAGVehicle), typeof(RRCarReferences)); // what a rider's zones and the level's find a car by
			GameObject body = prefab.gameObject;
			RRCar car = body.GetComponent<RRCar>();
			if (car.CarMainColors.Count > 0) return prefab; // built before
			Component aiPrefab = Prefabs.Of(ai, name + " carAIPrefab");
			FirstScene.Set(car, "carAIPrefab", aiPrefab.gameObject);
			var advancedAI = aiPrefab as RRAdvancedCarAIController;
			if (advancedAI != null) advancedAI.leftSideDetectionScript = FirstScene.Child(aiPrefab.gameObject, "leftSideDetectionScript").AddComponent<AdjacentRRBikeDetector>(); // a side of its own
			car.CarMainColors.Add(Color.white);
			car.carSteerCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
			car.engineAudioSource.clip = (AudioClip)Prefabs.BlankArt(typeof(AudioClip), "engine");
			body.GetComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 4.5f);
			car.carOnWorldColliders = new Collider[] { body.GetComponent<BoxCollider>() };
			FirstScene.Set(body.GetComponent<CarHealthTracker>(), "carMainColliderScripts", new HPColliderScript[] { body.GetComponent<CarMainColliderScript>() });
			car.carOnBikeCollider.gameObject.AddComponent<CarOnBikeColliderScript>();
			((BoxCollider)car.carOnBikeCollider).size = new Vector3(2.2f, 1.5f, 4.7f); // around the body: what a bike beside it crashes into

			// Four wheels, the front ones first.
			WheelCollider[] wheels = new[] { "Front left", "Front right", "Rear left", "Rear right" }.Select((wheel, i) =>
			{
				GameObject wheelObject = FirstScene.Child(body, wheel + " wheel");
				wheelObject.transform.localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0f, i < 2 ? 1.4f : -1.4f);
				return wheelObject.AddComponent<WheelCollider>();
			}).ToArray();
			car.allWheelColliders = wheels;
			car.frontWheelColliders = wheels.Take(2).ToArray();
			car.frontWheels = wheels.Take(2).Select(wheel => wheel.transform).ToArray();
			car.rearWheels = wheels.Skip(2).Select(wheel => wheel.transform).ToArray();

			// The car's mesh, and its door: the door's hitbox takes the damage, and at none left the door falls off.
			car.carMeshGameObject.AddComponent<MeshRenderer>();
			GameObject door = FirstScene.Child(car.carMeshGameObject, "Door");
			door.AddComponent<MeshRenderer>();
			GameObject hitbox = FirstScene.Child(door, "Door hitbox");
			hitbox.AddComponent<BoxCollider>();
			hitbox.AddComponent<HPColliderScript>();
			hitbox.AddComponent<TAGSubstanceMetalBlunt>();
			CarPartHealthTracker part = hitbox.AddComponent<CarPartHealthTracker>();
			FirstScene.Set(part, "damageMeshType", CarPartHealthTracker.DamageMeshType.RIGIDBODY_DAMAGE_MESH_WITHOUT_HP);
			FirstScene.Set(part, "gameObjectsToActivateWhenMeshFallsOff", new GameObject[0]);
			part.damagedMesh = FirstScene.Child(door, "Damaged door");
			foreach (Type piece in new[] { typeof(MeshRenderer), typeof(Rigidbody), typeof(BoxCollider), typeof(DamagedCarPart) }) part.damagedMesh.AddComponent(piece);
			Prefabs.Furnish(prefab);

			var advancedCar = prefab as RRAdvancedCar;
			if (advancedCar != null) advancedCar.attackAudioClips.Add((AudioClip)Prefabs.BlankArt(typeof(AudioClip), "attack"));
			return prefab;
		}
	}
}
