using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Animates the blur of the GUI's blur camera toward a blur factor, in unscaled time (menus blur a paused game),
/// and calls back when it gets there.
/// </summary>
public class CameraBlurAnimator : MonoBehaviour
{
    private Coroutine animation;

    /// <summary>
    /// The blur the blur camera shows now: 0 is none.
    /// </summary>
    private float currentBlurFactor;

    public void Animate(Camera blurCameraTemplate, Camera blurCamera, float duration, float blurFactor, Action onComplete)
    {
        if (animation != null)
        {
            StopCoroutine(animation);
            animation = null;
        }
        if (duration <= 0f || !isActiveAndEnabled)
        {
            currentBlurFactor = blurFactor;
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }
        animation = StartCoroutine(AnimateBlur(duration, blurFactor, onComplete));
    }

    private IEnumerator AnimateBlur(float duration, float blurFactor, Action onComplete)
    {
        float startBlurFactor = currentBlurFactor;
        float elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.unscaledDeltaTime;
            currentBlurFactor = Mathf.Lerp(startBlurFactor, blurFactor, elapsed / duration);
            yield return null;
        }
        currentBlurFactor = blurFactor;
        animation = null;
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
