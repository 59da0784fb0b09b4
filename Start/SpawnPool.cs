using System.Linq;

namespace Start
{
	/// <summary>
	/// The spawn pool's data in its plainest working form: a few copies of each impact effect, made when a playthrough
	/// starts, handed out where something hits and taken back when the effect ends.
	/// </summary>
	static class SpawnPool
	{
		const int CopiesOfEachEffect = 4;

		internal static void SetData(RRSpawnPool pool, ImpactEffectsManager effects)
		{
			FirstScene.Set(pool, "spawnPoolElements", new[] { "defaultImpactEffectPrefab", "criticalMeleeStrikeEffectPrefab" }.Select(effect =>
				new RRSpawnPool.SpawnPoolElement { prefabToSpawn = (UnityEngine.GameObject)FirstScene.Get(effects, effect), amountToSpawn = CopiesOfEachEffect }).ToArray());
		}
	}
}
