using UnityEngine;

// The part of FaceExplosion that its other piece uses: the hook that may change each fragment's push, the fragments' own motion, and the manager's per-step gravity.
public partial class FaceExplosion : MonoBehaviour
{
    /// <summary>
    /// Lets another script set a fragment's starting velocity and spin before the explosion's own force is added to them.
    /// </summary>
    public delegate void ExplodeForceHandler(ref Vector3 velocity, ref Vector3 angularVelocity, Vector3 fragmentCenter, Vector3 explosionCenter, Fragment fragment, GameObject explodingObject);

    public event ExplodeForceHandler OnExplodeForce;

    public partial class Fragment
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    private partial class FragmentManager : MonoBehaviour
    {
        Vector3 gravity;
    }
}
