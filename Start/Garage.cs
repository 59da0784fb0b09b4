using System;
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// The garage's data in its plainest working form: two bikes and two riders, each a prefab built in code. The
	/// second bike is locked until the player has died once (a new profile hasn't), the second rider by the expansion DLC.
	/// </summary>
	static class Garage
	{
		/// <summary>The first bike and rider of the garage, which the game's AI riders ride too.</summary>
		internal static RRBikeAttributes FirstBike { get { return Prefabs.Of<RRBikeAttributes>("Bike 1"); } }
		internal static RRRiderAttributes FirstRider { get { return Prefabs.Of<RRRiderAttributes>("Rider 1"); } }

		internal static void SetData(GarageDataContainer garage)
		{
			var bikes = (List<GarageBike>)FirstScene.Get(garage, "selectableBikes");
			bikes.Add(Entry<GarageBike>("bikePrefab", Named<RRBikeAttributes>("Bike 1", "bikeName"), null));
			bikes.Add(Entry<GarageBike>("bikePrefab", Named<RRBikeAttributes>("Bike 2", "bikeName"), Lock<LockDeathCount>()));

			var riders = garage.selectableRiders;
			riders.Add(Rider("Rider 1", null));
			LockDLC dlcLock = Lock<LockDLC>();
			FirstScene.Set(dlcLock, "dlc", SteamManager.DLCs.ExpansionPack);
			riders.Add(Rider("Rider 2", dlcLock));

			// A gameplay scene played straight away gets the first bike and rider.
			garage.debugBike = bikes[0];
			garage.debugRider = riders[0];
		}

		static GarageRider Rider(string name, LockCondition lockCondition)
		{
			// The parts the game looks up beside a rider's attributes; his animator sends its events to his animation script beside it.
			// He is baked: his ragdoll is the overseer's pooled ragdoll prefab, not a part of his own.
			RRRiderAttributes rider = Named<RRRiderAttributes>(name, "riderName", typeof(RiderAnimScript), typeof(RiderLookAtScript), typeof(Animator));
			rider.DEBUG_IsOptimized = true;
			FirstScene.Set(rider, "riderGUID", name);
			GarageRider entry = Entry<GarageRider>("riderPrefab", rider, lockCondition);
			FirstScene.Set(entry, "helmetPrefab", Prefabs.Of(typeof(Helmet), name + " helmetPrefab"));
			return entry;
		}

		/// <summary>A prefab of its own whose name field reads the given name.</summary>
		static T Named<T>(string name, string nameField, params Type[] parts) where T : Component
		{
			T prefab = Prefabs.Of<T>(name, parts);
			FirstScene.Set(prefab, nameField, FirstScene.PlainText(name));
			return prefab;
		}

		static T Entry<T>(string prefabField, Component prefab, LockCondition lockCondition) where T : new()
		{
			var entry = new T();
			FirstScene.Set(entry, prefabField, prefab);
			FirstScene.Set(entry, "lockCondition", lockCondition);
			return entry;
		}

		static T Lock<T>() where T : LockCondition
		{
			return (T)ScriptableObject.CreateInstance(typeof(T), asset => { asset.name = typeof(T).Name; FirstScene.Fill(asset, null, 1); });
		}
	}
}
