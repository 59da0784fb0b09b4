using UnityEngine;

/// <summary>
/// A grenade shot from a launcher. It knows the launcher it came from and its explosion; when it goes away its
/// smoke trail is left to fade on its own.
/// </summary>
public class Grenade : MonoBehaviour {

    [Tooltip("The explosion this grenade makes.")]
    public ExplosionScript Explosion;
    [Tooltip("The smoke trail, left behind to fade when the grenade goes away.")]
    [SerializeField] private ParticleSystem smokeTrail;

    [System.NonSerialized] public WeaponBase WeaponThatGrenadeCameFrom;

    public void DestroyGrenadeAndDetachSmokeTrail() {
        if (smokeTrail != null) {
            smokeTrail.transform.parent = null;
            smokeTrail.Stop();
            DestroyAfterTime trailTimer = smokeTrail.gameObject.AddComponent<DestroyAfterTime>();
            trailTimer.TimeBeforeDestroy = 3f;
            trailTimer.dontAttemptToDespawn = true;
        }
        Destroy(gameObject);
    }
}
