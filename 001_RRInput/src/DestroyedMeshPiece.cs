/*
 * Builds a fragment of a broken mesh that stays hidden and kinematic, is thrown outward when hit,
 * and later fades or shrinks. Initialize adds the renderer, rigidbody and either a box or a convex
 * mesh collider, and records the local pose and the material alpha. Activate enables the piece,
 * sets its velocity from the impactor and starts the chosen fade coroutine. FakeDeactivate stops
 * that coroutine, freezes the body and restores the recorded pose for reuse. The isActivated flag
 * makes repeated Activate or FakeDeactivate calls return early.
 */
using System.Collections;
using BradaNo.Tools;
using UnityEngine;
using UnityEngine.Rendering;

public partial class DestroyedMeshPiece : MonoBehaviour {
    enum FadeMethod {
        None,
        FadeAway,
        ShrinkAway
    }

    [SerializeField]
    bool useMeshCollider = false;

    [HideInInspector] [SerializeField]
    MeshFilter meshFilter;

    [HideInInspector] [SerializeField]
    BoxCollider boxCollider;

    [HideInInspector] [SerializeField]
    MeshCollider meshCollider;

    [HideInInspector] [SerializeField]
    float originalAlpha;

    [HideInInspector] [SerializeField]
    bool isActivated;

    [SerializeField]
    [Tooltip("Note: FadeAway requires a material that uses a transparent shader and exposes a color property. Shrink away annihilates performance because it changes the physical size of the objects.")]
    FadeMethod fadeMethod = FadeMethod.ShrinkAway;

    [SerializeField] [HideInInspector]
    Renderer _renderer = null;

    [HideInInspector] [SerializeField]
    Rigidbody _rigidbody = null;

    /// <summary>
    /// Must run before Activate or FakeDeactivate, because both use the components and the original
    /// pose stored here.
    /// </summary>
    public void Initialize(DestroyMeshOnImpact.DestroyableMeshData originalMeshData, Mesh mesh, Material material, LayerMask layerMask, PhysicMaterial physicsMaterial = null) {
        isActivated = false;
        gameObject.SetActive(false);

        originalPosition = transform.localPosition;
        originalRotation = transform.localRotation;
        originalScale = transform.localScale;

        originalAlpha = material.color.a;

        gameObject.layer = RRUtility.GetHighestSetBit(layerMask);
        meshFilter = gameObject.AddComponent<MeshFilter>();
        meshFilter.sharedMesh = mesh;
        _renderer = gameObject.AddComponent<MeshRenderer>();
        _renderer.sharedMaterial = material;
        _renderer.shadowCastingMode = ShadowCastingMode.Off;
        _renderer.receiveShadows = false;
        _renderer.useLightProbes = originalMeshData.renderer.useLightProbes;
        _rigidbody = gameObject.AddComponent<Rigidbody>();
        _rigidbody.mass = 1f;
        _rigidbody.drag = 1f;
        _rigidbody.angularDrag = 0.6f;
        // Kinematic until Activate, so the hidden piece ignores physics.
        _rigidbody.isKinematic = true;

        if(useMeshCollider) {
            gameObject.SetActive(false); // mesh colliders are expensive, don't collide until has been spawned correctly
            meshCollider = gameObject.AddComponent<MeshCollider>();
            meshCollider.sharedMesh = mesh;
            meshCollider.convex = true;
            // Restores the active state from isActivated, which is false at this point.
            gameObject.SetActive(isActivated);

            if(physicsMaterial != null) {
                meshCollider.sharedMaterial = physicsMaterial;
            }
        } else {
            boxCollider = gameObject.AddComponent<BoxCollider>();
            boxCollider.center = mesh.bounds.center;
            // The box is 40% of the mesh bounds, so 1×2×1 bounds give a 0.4×0.8×0.4 box around the
            // same center.
            boxCollider.size = mesh.bounds.size * 0.4f;

            if(physicsMaterial != null) {
                boxCollider.sharedMaterial = physicsMaterial;
            }
        }
    }

    public void Activate(Vector3 impactorVelocity, Vector3 impactorPosition) {
        if(isActivated) {
            return;
        }

        isActivated = true;
        gameObject.SetActive(true);
        StopAllCoroutines();

        // Adds the local bounds center to the world position, ignoring the piece's rotation and
        // scale.
        Vector3 ourPosition = transform.position + meshFilter.sharedMesh.bounds.center;
        Vector3 direction = ourPosition - impactorPosition;
        direction = direction.normalized;
        // Keeps only the part of the impactor velocity that lies along the line from impactor to
        // piece. If the impactor is moving away, the dot product is negative and the vector points
        // back toward it.
        direction = direction * Vector3.Dot(impactorVelocity, direction);
        direction.y = impactorVelocity.y;

        const float conicAngleDegrees = 45f;
        // The inner rotation tilts up to 45° about up, and the outer spins that tilt anywhere
        // around forward. The vertical part is then reset to the unrotated value.
        Vector3 scatterDirection = GetRandomInsideCone(conicAngleDegrees) * direction;
        scatterDirection.y = direction.y;

        _rigidbody.isKinematic = false;
        // Mixes 60% impactor velocity with 40% scatter. An impactor moving at (10,0,0) adds
        // (6,0,0) before scatter.
        _rigidbody.velocity = impactorVelocity * 0.6f
                    + scatterDirection * 0.4f * RRUtility.GlitchyWeirdHacky(1.7f);

        _rigidbody.angularVelocity = Random.onUnitSphere * Random.Range(0.1f, 0.9f);

        switch(fadeMethod) {
            case FadeMethod.None:
                break;

            case FadeMethod.FadeAway:
                StartCoroutine(FadeAway());
                break;

            case FadeMethod.ShrinkAway:
                StartCoroutine(ShrinkAway());
                break;

            default:
                // Reached only by enum values without a case above.
                PDLogger.LogErrorFormat(this, "Unimplemented {0}: {1}", fadeMethod.GetType(), fadeMethod);
                break;
        }
    }

    public void FakeDeactivate() {
        if(isActivated == false) {
            return;
        }

        isActivated = false;
        StopAllCoroutines();
        _rigidbody.isKinematic = true;

        // Re-enables colliders, since ShrinkAway turns them off.
        if(boxCollider != null) boxCollider.enabled = true;
        if(meshCollider != null) meshCollider.enabled = true;

        transform.localPosition = originalPosition;
        transform.localRotation = originalRotation;
        transform.localScale = originalScale;

        if(fadeMethod == FadeMethod.FadeAway) {
            // Writes the alpha recorded in Initialize back to the shared material.
            _renderer.sharedMaterial.SetAlpha(originalAlpha);
        }
    }

    /// <summary>
    /// Waits 3–5 seconds, then lowers alpha linearly over 2 seconds. After 0.5 seconds of fading
    /// the factor is 0.75.
    /// </summary>
    IEnumerator FadeAway() {
        float waitTime = 3f + Random.Range(0f, 2f);
        yield return new WaitForSeconds(waitTime);

        const float duration = 2f;
        float timeLeft = duration;
        while(timeLeft > 0f) {
            yield return true;

            timeLeft -= Time.deltaTime;
            if(timeLeft < 0f) {
                timeLeft = 0f;
            }

            float alphaFactor = timeLeft / duration;

            // have to fetch component again because it may have been shot down already
            GetComponent<Renderer>().material.SetAlpha(alphaFactor * originalAlpha);
        }
    }

    /// <summary>
    /// Waits 4.2–6.2 seconds, freezes the body, disables the collider, then scales the piece down
    /// over 0.8 seconds.
    /// </summary>
    IEnumerator ShrinkAway() {
        float waitTime = 4.2f + Random.Range(0f, 2f);
        yield return new WaitForSeconds(waitTime);

        var rigidbody = GetComponent<Rigidbody>();
        rigidbody.isKinematic = true;

        var collider = GetComponent<Collider>();
        collider.enabled = false;

        const float duration = 0.8f;
        float timeLeft = duration;
        while(timeLeft > 0f) {
            yield return true;

            timeLeft -= Time.deltaTime;
            if(timeLeft < 0f) {
                timeLeft = 0f;
            }

            // At 0.2 seconds in the factor is 0.75. Epsilon keeps the final scale from being
            // exactly zero.
            float scaleFactor = timeLeft / duration + Mathf.Epsilon;

            Transform myTransform = transform;
            myTransform.localScale = scaleFactor * originalScale;
        }
    }

    Quaternion GetRandomInsideCone(float conicAngle) {
        var innerRotation = Quaternion.AngleAxis(Random.Range(0f, conicAngle), Vector3.up);
        var outerRotation = Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.forward);

        var rotation = outerRotation * innerRotation;
        return rotation;
    }
}
