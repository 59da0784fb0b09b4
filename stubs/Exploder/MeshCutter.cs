// Stand-in for the Exploder plug-in's mesh cutter (Exploder.MeshCutter): no geometry is cut here, so Cut leaves
// the result list null, which callers read as "the plane missed the mesh".
using System.Collections.Generic;
using UnityEngine;

namespace Exploder.MeshCutter
{
	public struct CutterMesh
	{
		public Mesh mesh;
		public Vector3 centroid;
	}

	public class MeshCutter
	{
		public void Init(int triangleCapacity, int vertexCapacity) { }

		public void Cut(Mesh mesh, Transform meshTransform, Math.Plane plane, bool triangulateHoles, ref List<CutterMesh> meshes,
			Color crossSectionVertexColor, Vector4 crossSectionUV)
		{
		}
	}
}

namespace Exploder.MeshCutter.Math
{
	public class Plane
	{
		readonly Vector3 normal, point;

		public Plane(Vector3 normal, Vector3 point)
		{
			this.normal = normal;
			this.point = point;
		}
	}
}
