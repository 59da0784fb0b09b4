using System.Linq;

namespace Start
{
	/// <summary>
	/// The spawn pool's data in its plainest working form: a few copies of each impact effect and of the baked ragdoll,
	/// made when a playthrough starts, handed out where something hits or a rider falls and taken back after.
	/// </summary>
	static class SpawnPool
	{
		const int CopiesOfEachEffect = 4;

		internal static void SetData(RRSpawnPool pool, ImpactEffectsManager effects, RagdollController ragdoll)
		{
			FirstScene.Set(pool, "spawnPoolElements", new[] { "defaultImpactEffectPrefab", "criticalMeleeStrikeEffectPrefab" }.Select(effect =>
				new RRSpawnPool.SpawnPoolElement { prefabToSpawn = (UnityEngine.GameObject)FirstScene.Get(effects, effect), amountToSpawn = CopiesOfEachEffect })
				.Append(new RRSpawnPool.SpawnPoolElement { prefabToSpawn = ragdoll.gameObject, amountToSpawn = CopiesOfEachEffect, keepEnabled = true }).ToArray());
		}
	}
}
