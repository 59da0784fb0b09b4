using UnityEngine;

/// <summary>
/// The addition of a script with no other functionality than having a tag is a workaround for not being able
/// to add a Tag at runtime to an empty game object. (Because our colliders for boulders are empty gameobjects).
/// </summary>
public class TAGVehicle : MonoBehaviour {}
