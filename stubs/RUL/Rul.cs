// Stand-in for the RUL random-utility library (RUL.Rul): random numbers from the engine's seeded Random, so runs repeat.
using System.Collections.Generic;

namespace RUL
{
	public static class Rul
	{
		// 0..1.
		public static float RandFloat() { return UnityEngine.Random.value; }

		// A random element of a non-empty list.
		public static T RandElement<T>(this IList<T> list) { return list[UnityEngine.Random.Range(0, list.Count)]; }
	}
}
