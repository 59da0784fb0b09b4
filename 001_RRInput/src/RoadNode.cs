using System;
using UnityEngine;

/// <summary>
/// One point of a road's spline: where it is, which way the road runs and faces, and how far along the road it lies.
/// </summary>
[Serializable]
public struct RoadNode
{
    public Vector3 position;
    public Vector3 direction;
    public Vector3 normal;
    public float distanceFromStart;
    public bool isOnMainRoad;
    public int index;

    /// <summary>
    /// A copy of <paramref name="node"/> placed at another index of a road, with its direction and distance redone.
    /// </summary>
    public RoadNode(RoadNode node, Vector3 direction, int index, float distanceFromStart)
    {
        position = node.position;
        normal = node.normal;
        isOnMainRoad = node.isOnMainRoad;
        this.direction = direction;
        this.index = index;
        this.distanceFromStart = distanceFromStart;
    }
}
