using System;
using UnityEngine;

/// <summary>
/// A position and rotation in the world, worked out from a place on a road.
/// </summary>
[Serializable]
public struct WorldPlacement
{
    public Vector3 position;
    public Quaternion rotation;
}
