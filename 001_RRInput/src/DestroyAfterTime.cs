using System.Collections;
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// Removes its object a while after it appears: back to the spawn pool, or destroyed when it doesn't come from one.
/// The spawn pool restarts the countdown each time it hands the object out again.
/// </summary>
public class DestroyAfterTime : MonoBehaviour {

    [Tooltip("Seconds the object lives.")]
    public float TimeBeforeDestroy = 2f;
    [Tooltip("Destroy the object instead of returning it to the spawn pool.")]
    public bool dontAttemptToDespawn = true;

    private void Start() {
        StartCoroutine(DestroyAfterSeconds());
    }

    public IEnumerator DestroyAfterSeconds() {
        yield return new WaitForSeconds(TimeBeforeDestroy);
        if (this == null || gameObject == null) {
            yield break;
        }
        if (!dontAttemptToDespawn && Manager<RRSpawnPool>.Instance != null) {
            Manager<RRSpawnPool>.Instance.Despawn(gameObject);
        }
        else {
            Destroy(gameObject);
        }
    }
}
