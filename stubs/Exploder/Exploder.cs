// Stand-in for the Exploder plug-in's components and helpers (namespace Exploder): the per-object options, the
// marker component, showing/hiding an object's renderers, and mesh-island splitting (which splits nothing here).
using System.Collections.Generic;
using UnityEngine;
using Exploder.MeshCutter;

namespace Exploder
{
	public class Explodable : MonoBehaviour { }

	public class ExploderOption : MonoBehaviour
	{
		public bool Plane2D;
		public Color CrossSectionVertexColor = Color.white;
		public Vector4 CrossSectionUV = new Vector4(0f, 0f, 1f, 1f);
		public bool SplitMeshIslands;
	}

	public static class ExploderUtils
	{
		public static void SetVisible(GameObject obj, bool visible)
		{
			foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>(true))
				renderer.enabled = visible;
		}
	}

	public static class MeshUtils
	{
		// No mesh data is split here: null means the mesh is one island, which callers keep as it is.
		public static List<CutterMesh> IsolateMeshIslands(Mesh mesh) { return null; }
	}
}
