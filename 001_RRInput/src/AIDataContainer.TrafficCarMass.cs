using UnityEngine;

// The part of AIDataContainer that its properties read: the traffic cars' mass layout.
public partial class AIDataContainer : ScriptableObject
{
    [SerializeField]
    [Tooltip("Centre of mass given to every traffic car's rigidbody")]
    private Vector3 trafficCarCenterOfMass = Vector3.zero;

    [SerializeField]
    [Tooltip("Inertia tensor given to every traffic car's rigidbody")]
    private Vector3 trafficCarInertiaTensor = Vector3.one;

    [SerializeField]
    [Tooltip("Inertia tensor rotation given to every traffic car's rigidbody")]
    private Quaternion trafficCarInertiaTensorRotation = Quaternion.identity;
}
