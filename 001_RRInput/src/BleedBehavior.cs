using UnityEngine;

/// <summary>
/// The full-screen blood on a player's camera: each hit the player takes splashes it on the screen at full strength,
/// and it fades out again. The strength drives the overlay material's blood amount.
/// </summary>
public class BleedBehavior : MonoBehaviour
{
    private const string BloodAmountProperty = "_BloodAmount";

    [Tooltip("The material of the full-screen overlay that shows the blood.")]
    [SerializeField]
    private Material bloodOverlayMaterial;

    [Tooltip("How strong the blood is right after a hit (0-1).")]
    [SerializeField]
    private float strengthOnHit = 1f;

    [Tooltip("Seconds the blood takes to fade from full strength to nothing.")]
    [SerializeField]
    private float fadeDuration = 1.5f;

    private float bloodAmount;

    /// <summary>
    /// Splashes the blood on the screen; it fades out over the fade duration.
    /// </summary>
    public void DoFullScreenDamageEffect()
    {
        bloodAmount = Mathf.Max(bloodAmount, Mathf.Clamp01(strengthOnHit));
        ApplyBloodAmount();
    }

    private void Update()
    {
        if (bloodAmount <= 0f)
        {
            return;
        }
        bloodAmount = fadeDuration > 0f ? Mathf.Max(0f, bloodAmount - Time.deltaTime / fadeDuration) : 0f;
        ApplyBloodAmount();
    }

    private void ApplyBloodAmount()
    {
        if (bloodOverlayMaterial != null)
        {
            bloodOverlayMaterial.SetFloat(BloodAmountProperty, bloodAmount);
        }
    }
}
