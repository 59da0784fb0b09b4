// Stand-in for the A* Pathfinding Project's spline helper (Pathfinding.AstarSplines): Catmull-Rom interpolation.
using UnityEngine;

namespace Pathfinding
{
	public static class AstarSplines
	{
		// The point at t (0..1) between start and end on the Catmull-Rom curve through prev, start, end, next.
		public static Vector3 CatmullRom(Vector3 previous, Vector3 start, Vector3 end, Vector3 next, float t)
		{
			float t2 = t * t, t3 = t2 * t;
			return 0.5f * (2f * start
				+ (end - previous) * t
				+ (2f * previous - 5f * start + 4f * end - next) * t2
				+ (3f * start - previous - 3f * end + next) * t3);
		}
	}
}
