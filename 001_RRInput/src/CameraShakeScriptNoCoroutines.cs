using UnityEngine;

/// <summary>
/// Shakes the camera it sits on by offsetting its local position for a moment, frame by frame. A new shake
/// replaces the one in progress when it is stronger.
/// </summary>
public class CameraShakeScriptNoCoroutines : MonoBehaviour {

    private int shakesLeft;
    private int totalShakes;
    private Vector3 shakeAxes;
    private float shakeDistance;
    private float shakeSpeed;
    private float shakeDuration;
    private float shakeStartTime;
    private Vector3 appliedOffset;

    /// <summary>
    /// Shakes back and forth this many times along the axes (scaled per axis), this far, at this speed, settling
    /// over the decay time.
    /// </summary>
    public void DoShakeSimple(int numberOfShakes, Vector3 axes, float distance, float speed, float decayTime = 0.4f) {
        float remainingStrength = shakesLeft > 0 ? shakeDistance * CurrentFraction() : 0f;
        if (distance < remainingStrength) {
            return;
        }
        totalShakes = Mathf.Max(1, numberOfShakes);
        shakesLeft = totalShakes;
        shakeAxes = axes;
        shakeDistance = distance;
        shakeSpeed = Mathf.Max(0.01f, speed);
        shakeDuration = Mathf.Max(decayTime, totalShakes * (float)System.Math.PI / shakeSpeed);
        shakeStartTime = Time.time;
    }

    private float CurrentFraction() {
        return shakeDuration <= 0f ? 0f : Mathf.Clamp01(1f - (Time.time - shakeStartTime) / shakeDuration);
    }

    private void LateUpdate() {
        transform.localPosition -= appliedOffset;
        appliedOffset = Vector3.zero;
        if (shakesLeft <= 0) {
            return;
        }
        float fraction = CurrentFraction();
        if (fraction <= 0f) {
            shakesLeft = 0;
            return;
        }
        float elapsed = Time.time - shakeStartTime;
        shakesLeft = totalShakes - Mathf.FloorToInt(elapsed * shakeSpeed / (float)System.Math.PI);
        float wave = Mathf.Sin(elapsed * shakeSpeed);
        appliedOffset = new Vector3(shakeAxes.x * wave, shakeAxes.y * Mathf.Cos(elapsed * shakeSpeed), shakeAxes.z * wave) * (shakeDistance * fraction);
        transform.localPosition += appliedOffset;
    }
}
