using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cuts the head off a rider's skinned body mesh (the overseer holds the one used for every rider). The vertices that
/// follow the head bones at least as much as the chop threshold make the head: it becomes a mesh object of its own, in
/// the pose it had, placed on the head bone. The body keeps the rest. The triangles the cut runs through are drawn with
/// the chop fill material on both pieces, as the neck's stump.
/// </summary>
public class RiderSkinnedMeshDecapitation : MonoBehaviour
{
    [Tooltip("How much (0-1) a vertex has to follow the head bones to come off with the head.")]
    public float chopThreshold = 0.5f;
    [Tooltip("The material of the cut surfaces.")]
    public Material chopfill;
    [Tooltip("The blood effect that is put on the cut head.")]
    public GameObject decapBloodPrefab;

    /// <summary>
    /// Cuts the rider's head off its body mesh and returns the head, a new object at the head bone whose up axis points
    /// away from the neck.
    /// </summary>
    public GameObject DecapitateRagdoll(RRRiderAttributes rider, float chopThreshold, Material chopfill)
    {
        SkinnedMeshRenderer bodyRenderer = rider.bodyMeshRenderer;
        Transform headBone = rider.bones.head;
        Mesh bodyMesh = bodyRenderer.sharedMesh;

        bool[] isHeadVertex = FindHeadVertices(bodyMesh.boneWeights, bodyMesh.vertexCount, bodyRenderer.bones, headBone, chopThreshold);

        // Sort the triangles: all corners on the head, none on it, or cut through (the stump).
        int subMeshCount = bodyMesh.subMeshCount;
        List<int>[] headTriangles = new List<int>[subMeshCount];
        List<int>[] bodyTriangles = new List<int>[subMeshCount];
        List<int> stumpTriangles = new List<int>();
        for (int subMesh = 0; subMesh < subMeshCount; subMesh++)
        {
            headTriangles[subMesh] = new List<int>();
            bodyTriangles[subMesh] = new List<int>();
            int[] triangles = bodyMesh.GetTriangles(subMesh);
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int cornersOnHead = (isHeadVertex[triangles[i]] ? 1 : 0) + (isHeadVertex[triangles[i + 1]] ? 1 : 0) + (isHeadVertex[triangles[i + 2]] ? 1 : 0);
                List<int> piece = cornersOnHead == 3 ? headTriangles[subMesh] : cornersOnHead == 0 ? bodyTriangles[subMesh] : stumpTriangles;
                piece.Add(triangles[i]);
                piece.Add(triangles[i + 1]);
                piece.Add(triangles[i + 2]);
            }
        }

        Material[] materials = WithChopFill(bodyRenderer.sharedMaterials, chopfill);
        GameObject head = MakeHead(rider, bodyRenderer, headBone, headTriangles, stumpTriangles, materials);

        // The body keeps its skinning, without the head.
        Mesh headlessBody = new Mesh();
        headlessBody.name = bodyMesh.name + " (headless)";
        headlessBody.vertices = bodyMesh.vertices;
        headlessBody.normals = bodyMesh.normals;
        headlessBody.uv = bodyMesh.uv;
        headlessBody.boneWeights = bodyMesh.boneWeights;
        headlessBody.bindposes = bodyMesh.bindposes;
        SetSubMeshes(headlessBody, bodyTriangles, stumpTriangles);
        headlessBody.RecalculateBounds();
        bodyRenderer.sharedMesh = headlessBody;
        bodyRenderer.sharedMaterials = materials;

        return head;
    }

    /// <summary>
    /// The head as a mesh object: the body's current pose of the head triangles, placed on the head bone.
    /// </summary>
    private static GameObject MakeHead(RRRiderAttributes rider, SkinnedMeshRenderer bodyRenderer, Transform headBone, List<int>[] headTriangles, List<int> stumpTriangles, Material[] materials)
    {
        GameObject head = new GameObject(rider.name + " head");
        Transform headTransform = head.transform;
        headTransform.position = headBone.position;
        headTransform.rotation = headBone.rotation;

        Mesh posedBody = new Mesh();
        bodyRenderer.BakeMesh(posedBody);
        Vector3[] vertices = posedBody.vertices;
        Vector3[] normals = posedBody.normals;
        Transform bodyTransform = bodyRenderer.transform;
        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i] = headTransform.InverseTransformPoint(bodyTransform.TransformPoint(vertices[i]));
        }
        for (int i = 0; i < normals.Length; i++)
        {
            normals[i] = headTransform.InverseTransformDirection(bodyTransform.TransformDirection(normals[i]));
        }

        Mesh headMesh = new Mesh();
        headMesh.name = rider.name + " head";
        headMesh.vertices = vertices;
        headMesh.normals = normals;
        headMesh.uv = posedBody.uv;
        SetSubMeshes(headMesh, headTriangles, stumpTriangles);
        headMesh.RecalculateBounds();

        head.AddComponent<MeshFilter>().sharedMesh = headMesh;
        head.AddComponent<MeshRenderer>().sharedMaterials = materials;
        return head;
    }

    /// <summary>
    /// Which vertices follow the head bone and the bones under it by at least the threshold.
    /// </summary>
    private static bool[] FindHeadVertices(BoneWeight[] boneWeights, int vertexCount, Transform[] bones, Transform headBone, float threshold)
    {
        bool[] isHeadBone = new bool[bones.Length];
        for (int i = 0; i < bones.Length; i++)
        {
            isHeadBone[i] = bones[i] != null && (bones[i] == headBone || bones[i].IsChildOf(headBone));
        }

        bool[] isHeadVertex = new bool[vertexCount];
        for (int i = 0; i < vertexCount && i < boneWeights.Length; i++)
        {
            BoneWeight weight = boneWeights[i];
            float headWeight = HeadWeight(isHeadBone, weight.boneIndex0, weight.weight0) + HeadWeight(isHeadBone, weight.boneIndex1, weight.weight1)
                + HeadWeight(isHeadBone, weight.boneIndex2, weight.weight2) + HeadWeight(isHeadBone, weight.boneIndex3, weight.weight3);
            isHeadVertex[i] = headWeight >= threshold;
        }
        return isHeadVertex;
    }

    private static float HeadWeight(bool[] isHeadBone, int boneIndex, float weight)
    {
        return boneIndex >= 0 && boneIndex < isHeadBone.Length && isHeadBone[boneIndex] ? weight : 0f;
    }

    /// <summary>
    /// The piece's triangles by their sub-meshes, and the stump as a last sub-mesh.
    /// </summary>
    private static void SetSubMeshes(Mesh mesh, List<int>[] triangles, List<int> stumpTriangles)
    {
        mesh.subMeshCount = triangles.Length + 1;
        for (int i = 0; i < triangles.Length; i++)
        {
            mesh.SetTriangles(triangles[i].ToArray(), i);
        }
        mesh.SetTriangles(stumpTriangles.ToArray(), triangles.Length);
    }

    private static Material[] WithChopFill(Material[] materials, Material chopfill)
    {
        Material[] withChopFill = new Material[materials.Length + 1];
        materials.CopyTo(withChopFill, 0);
        withChopFill[materials.Length] = chopfill;
        return withChopFill;
    }
}
