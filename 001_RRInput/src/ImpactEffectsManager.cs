using System;
using System.Collections;
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// Shows what happens where two substances meet (sparks, blood, splinters), the bigger effect of a critical melee
/// strike, the short freeze of a hard hit and the slow motion of the final kill of a mission.
/// </summary>
public class ImpactEffectsManager : Manager<ImpactEffectsManager> {

    /// <summary>The effect shown when something hits a substance (matched by the substance's tag type or a base of it).</summary>
    [Serializable]
    public class SubstanceImpactEffect {
        [Tooltip("Name of the TAGSubstance class that is hit, e.g. TAGSubstanceHelmet.")]
        public string substanceTypeName;
        public GameObject effectPrefab;
    }

    [Tooltip("Effects by the substance that was hit; the first match, from the hit tag's own type up to its bases, is used.")]
    [SerializeField] private SubstanceImpactEffect[] impactEffects = new SubstanceImpactEffect[0];
    [Tooltip("Effect when no entry matches.")]
    [SerializeField] private GameObject defaultImpactEffectPrefab;
    [Tooltip("Shown, on top of the impact, when a critical melee strike lands.")]
    [SerializeField] private GameObject criticalMeleeStrikeEffectPrefab;
    [Tooltip("Seconds the spawned effects live.")]
    [SerializeField] private float effectLifetime = 2f;
    [Tooltip("Time scale of the final kill's slow motion.")]
    [SerializeField] private float finalKillTimeScale = 0.2f;
    [Tooltip("Real seconds the final kill's slow motion lasts.")]
    [SerializeField] private float finalKillSlowMoDuration = 1.5f;
    [Tooltip("Time scale during a hit pause.")]
    [SerializeField] private float impactPauseTimeScale = 0.05f;

    /// <summary>With several players on one screen a hit only shakes the hitter's camera: time doesn't freeze for everyone.</summary>
    [NonSerialized] public bool doSpecialSplitscreenImpactPause;

    private Coroutine timeScaleCoroutine;

    public void CreateImpactEffect(TAGSubstance from, TAGSubstance to, Transform parent, Vector3 position, Quaternion rotation) {
        if (to == null) {
            return;
        }
        SpawnEffect(FindEffectFor(to), parent, position, rotation);
    }

    public void CreateCriticalMeleeStrikeEffect(TAGSubstance from, TAGSubstance to, Transform parent, Vector3 position, Quaternion rotation) {
        CreateImpactEffect(from, to, parent, position, rotation);
        SpawnEffect(criticalMeleeStrikeEffectPrefab, parent, position, rotation);
    }

    /// <summary>
    /// A hard hit: the hitter's camera shakes this much, and time nearly stops for this many real seconds
    /// (only the camera shakes when several players share the screen).
    /// </summary>
    public void DoImpactPause(float cameraShakeStrength, float pauseDuration, RRPlayer player) {
        if (player != null && player.rrCamera != null && cameraShakeStrength > 0f && player.rrCamera.CameraShake != null) {
            player.rrCamera.CameraShake.DoShakeSimple(4, Vector3.one, cameraShakeStrength, 67.3f, Mathf.Max(pauseDuration, 0.1f));
        }
        if (doSpecialSplitscreenImpactPause || pauseDuration <= 0f || OnlineMultiplayerController.onlineModeOn) {
            return;
        }
        ChangeTimeScaleFor(impactPauseTimeScale, pauseDuration);
    }

    /// <summary>
    /// Slow motion for the kill that ends the mission.
    /// </summary>
    public void ImpactSlowMoForFinalKill() {
        if (OnlineMultiplayerController.onlineModeOn) {
            return;
        }
        ChangeTimeScaleFor(finalKillTimeScale, finalKillSlowMoDuration);
    }

    private void ChangeTimeScaleFor(float timeScale, float realSeconds) {
        if (RROverseer.IsGamePaused) {
            return;
        }
        if (timeScaleCoroutine != null) {
            StopCoroutine(timeScaleCoroutine);
        }
        timeScaleCoroutine = StartCoroutine(TimeScaleRoutine(timeScale, realSeconds));
    }

    private IEnumerator TimeScaleRoutine(float timeScale, float realSeconds) {
        Time.timeScale = timeScale;
        yield return new WaitForSecondsRealtime(realSeconds);
        if (!RROverseer.IsGamePaused) {
            Time.timeScale = 1f;
        }
        timeScaleCoroutine = null;
    }

    private GameObject FindEffectFor(TAGSubstance substance) {
        for (Type type = substance.GetType(); type != null && type != typeof(TAGSubstance).BaseType; type = type.BaseType) {
            for (int i = 0; i < impactEffects.Length; i++) {
                if (impactEffects[i] != null && impactEffects[i].substanceTypeName == type.Name && impactEffects[i].effectPrefab != null) {
                    return impactEffects[i].effectPrefab;
                }
            }
        }
        return defaultImpactEffectPrefab;
    }

    private void SpawnEffect(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation) {
        if (prefab == null) {
            return;
        }
        GameObject effect = Manager<RRSpawnPool>.Instance != null
            ? Manager<RRSpawnPool>.Instance.Spawn(prefab, position, rotation) as GameObject
            : Instantiate(prefab, position, rotation);
        if (effect == null) {
            return;
        }
        if (parent != null) {
            effect.transform.SetParent(parent, true);
        }
        DestroyAfterTime despawn = effect.GetComponent<DestroyAfterTime>();
        if (despawn == null) {
            despawn = effect.AddComponent<DestroyAfterTime>();
        }
        despawn.TimeBeforeDestroy = effectLifetime;
        despawn.dontAttemptToDespawn = Manager<RRSpawnPool>.Instance == null;
    }
}
