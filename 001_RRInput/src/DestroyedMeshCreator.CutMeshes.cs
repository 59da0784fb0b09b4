using Exploder;
using System.Collections.Generic;
using UnityEngine;

// The part of DestroyedMeshCreator that its other piece uses: the mesh records and the working sets of the cutter.
public partial class DestroyedMeshCreator : MonoBehaviour
{
	/// <summary>
	/// One piece of a mesh while it is being cut.
	/// </summary>
	public struct CutMesh
	{
		public Mesh mesh;
		public Material material;
		public Transform transform;
		public Transform parent;
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale;
		public Vector3 centroid;
		public int vertices;
		public float distance;
		public int level;
		public int fragments;
		public GameObject original;
		public GameObject skinnedOriginal;
		public ExploderOption option;
	}

	/// <summary>
	/// A renderer's mesh gathered from the object before cutting.
	/// </summary>
	struct MeshData
	{
		public Mesh sharedMesh;
		public Material sharedMaterial;
		public GameObject gameObject;
		public Vector3 centroid;
		public GameObject parentObject;
		public GameObject skinnedBakeOriginal;
	}

	HashSet<CutMesh> meshSet;
	HashSet<CutMesh> newFragments;
	HashSet<CutMesh> meshToRemove;
	List<CutMesh> postList;
	List<CutMesh> islands;
}
